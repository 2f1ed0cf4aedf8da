/*
 * A NumericUpDown whose read-only mode also disables the spin buttons, and which draws a grey
 * one-pixel border while it is editable.
 */
using System.Windows.Forms;

namespace ELNODOR.UI
{
    using System.Drawing;

    public class FixedNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// Declared with new, not override, so setting ReadOnly through a NumericUpDown reference
        /// skips the button handling.
        /// </summary>
        public new bool ReadOnly
        {
            get { return base.ReadOnly; }
            set
            {
                base.ReadOnly = value;
                // Every child except the text box is disabled while read-only, so the arrows
                // cannot change the value.
                foreach (Control ctrl in this.Controls)
                {
                    if (!(ctrl is TextBoxBase))
                    {
                        ctrl.Enabled = !value;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!this.ReadOnly)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(255, 112, 112, 112), ButtonBorderStyle.Solid);
            }
        }
    }
}
