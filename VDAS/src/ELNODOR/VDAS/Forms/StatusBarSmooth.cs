/*
 * Status bar that redraws fully on resize and paints double-buffered to limit flicker, and it
 * accepts transparent colors.
 */
using System.Windows.Forms;

namespace ELNODOR.VDAS.Forms
{
	public class StatusBarSmooth : StatusBar
	{

		public StatusBarSmooth()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
	}
}
