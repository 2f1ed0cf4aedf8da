using System;
using System.Windows.Forms;

namespace ELNODOR.UI
{
    /// <summary>
    /// A ToolStrip that, with ClickThrough set, acts on the first click even when its window is not
    /// active, instead of only activating the window.
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
        public bool ClickThrough { get; set; }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // WM_MOUSEACTIVATE answered with MA_ACTIVATEANDEAT becomes MA_ACTIVATE.
            if (ClickThrough && m.Msg == 0x21 && m.Result == (IntPtr)2)
                m.Result = (IntPtr)1;
        }
    }
}
