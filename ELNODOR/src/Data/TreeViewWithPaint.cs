using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.Data
{
	/// <summary>
	/// A tree view that raises Paint after the native tree has drawn, so its owner can draw over
	/// the nodes. Mono's tree view already raises Paint after its own drawing.
	/// </summary>
	public class TreeViewWithPaint : TreeView
	{
#if !__MonoCS__
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == 0x000F) // WM_PAINT
				using (Graphics g = CreateGraphics())
					OnPaint(new PaintEventArgs(g, ClientRectangle));
		}
#endif
	}
}
