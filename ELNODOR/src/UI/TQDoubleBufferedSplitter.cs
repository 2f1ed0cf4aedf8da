/*
 * Splitter with double buffering and user painting enabled, so each repaint is composed
 * off-screen; it also accepts a transparent BackColor.
 */
namespace ELNODOR.UI
{
    using System.Windows.Forms;
    public class TQSplitter : Splitter
    {
        public TQSplitter()
            : base()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        
    }
}
