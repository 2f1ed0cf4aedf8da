/*
 * Exposes the current foreground window as an IWin32Window through one shared instance, and Handle
 * asks user32 afresh on every read.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ELNODOR.VDAS.Forms
{
	public sealed class DesktopWindow : IWin32Window
	{

		private static DesktopWindow m_DesktopWindow = new DesktopWindow();
		private DesktopWindow()
		{
		}

		public static IWin32Window Instance {
			get { return m_DesktopWindow; }
		}

		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();

		IntPtr System.Windows.Forms.IWin32Window.Handle {
			get {
				return GetForegroundWindow();
			}
		}
	}
}
