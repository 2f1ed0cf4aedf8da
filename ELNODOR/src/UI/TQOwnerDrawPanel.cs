/*
 * Transparent, double-buffered container panel that draws nothing in OnPaint. The override skips
 * base.OnPaint, so Paint event handlers are not raised, while OnPaintBackground still lets the
 * base fill the background through the transparent BackColor.
 */
using System.Windows.Forms;

namespace ELNODOR.UI
{
    using System.Drawing;
    public class TQOwnerDrawPanel : Panel
    {
        public TQOwnerDrawPanel()
            : base()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }
    }
}
