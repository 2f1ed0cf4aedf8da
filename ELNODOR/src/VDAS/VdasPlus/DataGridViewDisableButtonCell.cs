/*
 * A DataGridView button cell that can be shown disabled. While Enabled is false it paints its own
 * background, border, disabled-style button and grey text in place of the normal button.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ELNODOR.VDAS.VdasPlus
{
	/// <summary>
	/// A button cell that draws a greyed button while Enabled is false.
	/// </summary>
	public class DataGridViewDisableButtonCell : DataGridViewButtonCell
	{
		public bool Enabled { get; set; } = true;

		/// <summary>
		/// DataGridView clones cells, e.g. from a column's template, and base.Clone does not copy
		/// Enabled, so it is copied here.
		/// </summary>
		public override object Clone()
		{
			var cell = (DataGridViewDisableButtonCell)base.Clone();
			cell.Enabled = Enabled;
			return cell;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			if (Enabled)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}
			using (Brush b = new SolidBrush(cellStyle.BackColor))
				graphics.FillRectangle(b, cellBounds);
			PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
			// The button is inset by 2 pixels on each side, so a 100x22 cell gets a 96x18 button.
			Rectangle r = Rectangle.Inflate(cellBounds, -2, -2);
			ButtonRenderer.DrawButton(graphics, r, PushButtonState.Disabled);
			// formattedValue is cast with as, so a value that is not a string passes null as the
			// text.
			TextRenderer.DrawText(graphics, formattedValue as string, cellStyle.Font, r, SystemColors.GrayText);
		}
	}
}
