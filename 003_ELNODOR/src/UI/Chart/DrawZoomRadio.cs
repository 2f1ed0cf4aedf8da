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
            Controls.Add(radioDraw);
            Controls.Add(radioZoom);
            Size = new Size(126, 24);
        }

        public bool Zoom
        {
            get { return radioZoom.Checked; }
        }
    }
}
