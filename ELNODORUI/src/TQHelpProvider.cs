/*
 * A HelpProvider subclass adding static ShowPopup and ShowHelp methods that take a parent control;
 * their bodies are empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.UI
{
	public class TQHelpProvider: HelpProvider
	{
		public TQHelpProvider ()
		{
			
		}
		
		public static void ShowPopup(Control parent, string caption, Point location)
		{
		}
		
		public static void ShowHelp(Control parent, String url, HelpNavigator command, Object param)
		{
		}
	}
}
