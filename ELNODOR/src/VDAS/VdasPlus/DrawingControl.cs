using System;
using System.Windows.Forms;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Turns window redraw off and on through the Win32 WM_SETREDRAW message, so many child changes
    /// repaint once.
    /// </summary>
    class DrawingControl
    {
        private const int WM_SETREDRAW = 11;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,
                                             int wMsg, bool wParam, int lParam);

        public static void SuspendDrawing(Control parent)
        {
#if __MonoCS__
            // No user32 under Mono: layout is suspended instead.
            parent.SuspendLayout();
#else
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
#endif
        }

        public static void ResumeDrawing(Control parent)
        {
#if __MonoCS__
            parent.ResumeLayout();
#else
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
#endif
            // With redraw re-enabled, the window does not repaint invalidated regions on its own,
            // so Refresh forces a full repaint.
            parent.Refresh();
        }
    }
}
