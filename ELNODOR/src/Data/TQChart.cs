using System;
using System.Drawing;
using System.Reflection;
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
		private static readonly FieldInfo isZooming = typeof(ZedGraphControl).GetField("_isZooming", BindingFlags.Instance | BindingFlags.NonPublic);
		private Point dragStart;
		private Rectangle zoomFrame;

		public bool IsDrawStraightLine { get; set; }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			dragStart = e.Location;
			base.OnMouseDown(e);
		}

		/// <summary>
		/// ZedGraph draws its zoom rectangle through gdi32, which Mono does not have, so while it
		/// zooms the rectangle is drawn here as a reversible frame (clamped to the plot) instead.
		/// The zoom itself is done by ZedGraph on the mouse-up.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!(bool)isZooming.GetValue(this))
			{
				base.OnMouseMove(e);
				return;
			}
			EraseZoomFrame();
			RectangleF r = GraphPane.Chart.Rect;
			Point end = new Point((int)Math.Max(r.Left, Math.Min(r.Right, e.X)), (int)Math.Max(r.Top, Math.Min(r.Bottom, e.Y)));
			zoomFrame = RectangleToScreen(Rectangle.FromLTRB(Math.Min(dragStart.X, end.X), Math.Min(dragStart.Y, end.Y), Math.Max(dragStart.X, end.X), Math.Max(dragStart.Y, end.Y)));
			ControlPaint.DrawReversibleFrame(zoomFrame, BackColor, FrameStyle.Dashed);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			EraseZoomFrame();
			base.OnMouseUp(e);
		}

		private void EraseZoomFrame()
		{
			if (!zoomFrame.IsEmpty)
				ControlPaint.DrawReversibleFrame(zoomFrame, BackColor, FrameStyle.Dashed);
			zoomFrame = Rectangle.Empty;
		}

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
