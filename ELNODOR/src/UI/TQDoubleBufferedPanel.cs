/*
 * Panel that enables double buffering and user painting, so each repaint is composed off-screen
 * and shown at once.
 */
using System.Windows.Forms;
namespace ELNODOR.UI
{
    public class TQDoubleBufferedPanel : Panel
    {
        public TQDoubleBufferedPanel()
            : base()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

    }
}
