using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace ELNODOR.Data
{
	/// <summary>
	/// The chart control of the chart window. In draw mode (IsDrawStraightLine) the owner draws a
	/// user line with the mouse, and the cursor is a cross over the plot area.
	/// </summary>
	public class TQChart : ZedGraphControl
	{
		public bool IsDrawStraightLine { get; set; }

		/// <summary>
		/// Sets the cursor for a mouse position in client coordinates.
		/// </summary>
		public new void SetCursor(Point mousePt)
		{
			if (IsDrawStraightLine)
				Cursor = MasterPane.FindChartRect(mousePt) != null ? Cursors.Cross : Cursors.Default;
			else
				base.SetCursor(mousePt);
		}

		/// <summary>
		/// Drops every zoom and scales all axes automatically so that all points show.
		/// </summary>
		public void fitAllPoints()
		{
			foreach (GraphPane pane in MasterPane.PaneList)
			{
				pane.ZoomStack.Clear();
				foreach (Axis a in new Axis[] { pane.XAxis, pane.YAxis, pane.Y2Axis })
					a.Scale.MinAuto = a.Scale.MaxAuto = a.Scale.MajorStepAuto = a.Scale.MinorStepAuto = true;
			}
			AxisChange();
			Invalidate();
		}
	}
}
