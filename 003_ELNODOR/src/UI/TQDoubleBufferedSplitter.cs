namespace ELNODOR.UI
{
    using System.Windows.Forms;
    /// <summary>
    /// Splitter that draws through an off-screen buffer to cut flicker while dragging.
    /// </summary>
    public class TQDoubleBufferedSplitter : Splitter
    {
        public TQDoubleBufferedSplitter()
            : base()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }
        
    }
}
