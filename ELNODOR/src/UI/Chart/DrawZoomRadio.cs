using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.UI.Chart
{
    /// <summary>
    /// Two radio buttons choosing what a drag on the chart does: draw a user line or zoom.
    /// Zoom is chosen at the start.
    /// </summary>
    public class DrawZoomRadio : UserControl
    {
        private readonly RadioButton radioDraw = new RadioButton();
        private readonly RadioButton radioZoom = new RadioButton();

        public DrawZoomRadio()
        {
            radioDraw.Text = "Draw";
            radioZoom.Text = "Zoom";
            radioDraw.Bounds = new Rectangle(2, 0, 60, 24);
            radioZoom.Bounds = new Rectangle(64, 0, 60, 24);
            radioZoom.Checked = true;
            radioZoom.CheckedChanged += delegate { ZoomChanged?.Invoke(this, EventArgs.Empty); };
            Controls.Add(radioDraw);
            Controls.Add(radioZoom);
            Size = new Size(126, 24);
        }

        /// <summary>
        /// Raised when the choice switches between Draw and Zoom.
        /// </summary>
        public event EventHandler ZoomChanged;

        /// <summary>
        /// The toolbar host places this control: the form's font scaling (Mono scales the hosted
        /// control as a child of the tool strip) may size it but must not move it.
        /// </summary>
        protected override void ScaleCore(float dx, float dy)
        {
            Size = new Size((int)(Width * dx), (int)(Height * dy));
            foreach (Control c in Controls)
                c.Scale(dx, dy);
        }

        public bool Zoom
        {
            get { return radioZoom.Checked; }
        }
    }
}
