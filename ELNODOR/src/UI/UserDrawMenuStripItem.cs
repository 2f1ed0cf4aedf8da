/*
 * Shows a bold, centred, HTML-formatted caption as a tool strip item by painting a label that is
 * never added as a control onto the item's surface.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using Gobicode.Win;

namespace ELNODOR.UI
{
	public class UserDrawMenuStripItem : ToolStripItem	
	{
		HTMLLabel lbl;

		public UserDrawMenuStripItem(string fntName, string caption)
		{
			lbl = new HTMLLabel();
			// Keeps the item's own point size and changes only the typeface.
			lbl.Font = new Font(fntName, Font.SizeInPoints, FontStyle.Bold);
			lbl.Text = caption;
			lbl.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			lbl.VerticalAlignment = VerticalContentAlignment.Center;
			lbl.Justification = TextJustification.Center;
			BackColor = Color.Silver;
		}

		public string Caption
		{
			get
			{
                return lbl.Text;
			}
			set
			{
				lbl.Text = value;
			}
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Parent.Renderer.DrawItemBackground(new ToolStripItemRenderEventArgs(e.Graphics, this)); 
			Rectangle r = this.ContentRectangle;
			// Text is drawn 5 pixels below the top of the content area.
			r.Offset(0, 5);
			lbl.RenderTo(e.Graphics, r);
		}

		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
		{
			// Adds 10 pixels in each direction to the label's preferred size.
			return new Size(10 + lbl.PreferredWidth, 10 + lbl.PreferredHeight);
		}

	}

}
