// Stand-in for the third-party VbPowerPack library (TaskFrame), written from this repository's callers
// (TQPanelGroup, TQDataGridView, GT100RSForm and the group box derived from it): a collapsible frame whose
// caption bar is a separate control that the TaskPane places just above it. Clicking the bar collapses the frame
// to height 0 or expands it back to ExpandedHeight, animated while shown; the body is painted with the
// BlendPanel theme gradient over the expanded height.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VbPowerPack
{
	public class TaskFrame : Panel
	{
		public enum ActiveState
		{
			Expanded,
			Collapsed,
			Expanding,
			Collapsing
		}

		internal const int CaptionHeight = 21;
		private const int AnimationSteps = 8;
		private readonly CaptionBar captionBar;
		private ActiveState state = ActiveState.Expanded;
		private int expandedHeight;
		private Timer timer;

		public TaskFrame()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			captionBar = new CaptionBar(this);
			expandedHeight = Height;
		}

		/// <summary>The bar showing Caption above the frame; a click on it toggles Expanded.</summary>
		public Control CaptionBarCtrl
		{
			get { return captionBar; }
		}

		public virtual string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>Expanded or expanding; setting it animates when the frame is shown, otherwise jumps.</summary>
		public bool Expanded
		{
			get { return state == ActiveState.Expanded || state == ActiveState.Expanding; }
			set
			{
				if (value != Expanded)
					SetExpanded(value, IsHandleCreated && Visible);
			}
		}

		/// <summary>Fully expanded; setting it changes the state at once, without animation.</summary>
		public bool IsExpanded
		{
			get { return state == ActiveState.Expanded; }
			set { SetExpanded(value, false); }
		}

		public ActiveState ExpandedState
		{
			get { return state; }
		}

		/// <summary>Height of the frame when expanded; it follows Height while expanded.</summary>
		public int ExpandedHeight
		{
			get { return expandedHeight; }
			set
			{
				expandedHeight = value;
				if (state == ActiveState.Expanded)
					Height = value;
			}
		}

		/// <summary>Height the pane leaves for the frame: 0 when collapsed, whatever the window reports.</summary>
		internal int LayoutHeight
		{
			get { return state == ActiveState.Collapsed ? 0 : Height; }
		}

		private void SetExpanded(bool expand, bool animate)
		{
			if (timer != null)
				timer.Stop();
			state = expand ? ActiveState.Expanding : ActiveState.Collapsing;
			if (animate)
			{
				if (timer == null)
				{
					timer = new Timer();
					timer.Interval = 15;
					timer.Tick += new EventHandler(timer_Tick);
				}
				timer.Start();
			}
			else
			{
				Height = expand ? expandedHeight : 0;
				state = expand ? ActiveState.Expanded : ActiveState.Collapsed;
			}
			captionBar.Invalidate();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			int step = Math.Max(4, expandedHeight / AnimationSteps);
			bool expanding = state == ActiveState.Expanding;
			int h = expanding ? Math.Min(expandedHeight, Height + step) : Math.Max(0, Height - step);
			Height = h;
			if (h == (expanding ? expandedHeight : 0))
			{
				timer.Stop();
				state = expanding ? ActiveState.Expanded : ActiveState.Collapsed;
				captionBar.Invalidate();
			}
		}

		/// <summary>
		/// While expanded a new height becomes ExpandedHeight; while collapsed a height above 0 is kept as
		/// ExpandedHeight and the frame stays at 0.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (state == ActiveState.Expanded)
			{
				expandedHeight = height;
			}
			else if (state == ActiveState.Collapsed && height > 0 && (specified & BoundsSpecified.Height) != 0)
			{
				expandedHeight = height;
				height = 0;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			captionBar.Invalidate();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (Width <= 0 || expandedHeight <= 0)
				return;
			BlendPanel.PaintTheme(e.Graphics, new Rectangle(0, 0, Width, expandedHeight));
			using (Pen border = new Pen(BlendPanel.HeaderColor))
			{
				e.Graphics.DrawRectangle(border, 0, -1, Width - 1, Height);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (timer != null)
					timer.Dispose();
				captionBar.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Caption bar: header-colour gradient, bold caption and a chevron showing the state.</summary>
		private class CaptionBar : Control
		{
			private readonly TaskFrame frame;

			public CaptionBar(TaskFrame frame)
			{
				this.frame = frame;
				SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
					| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
				BackColor = Color.Transparent;
				Cursor = Cursors.Hand;
				Height = CaptionHeight;
			}

			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				frame.Expanded = !frame.Expanded;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				Rectangle r = ClientRectangle;
				if (r.Width <= 2 || r.Height <= 2)
					return;
				Graphics g = e.Graphics;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				TaskPane pane = Parent as TaskPane;
				using (GraphicsPath path = new GraphicsPath())
				using (LinearGradientBrush b = new LinearGradientBrush(r, BlendPanel.HeaderColor, Color.White, 0f))
				{
					if (pane != null && pane.CornerStyle == TaskFrameCornerStyle.Square)
					{
						path.AddRectangle(r);
					}
					else
					{
						// Rounded top corners of radius 5, square bottom meeting the frame.
						path.AddArc(r.X, r.Y, 10, 10, 180, 90);
						path.AddArc(r.Right - 11, r.Y, 10, 10, 270, 90);
						path.AddLine(r.Right - 1, r.Bottom, r.X, r.Bottom);
						path.CloseFigure();
					}
					g.FillPath(b, path);
				}
				using (Font font = new Font(frame.Font, FontStyle.Bold))
				{
					Rectangle text = new Rectangle(6, 0, r.Width - 30, r.Height);
					TextRenderer.DrawText(g, frame.Caption, font, text, frame.ForeColor,
						TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
				}
				// Chevron at the right: pointing up to collapse when expanded, down to expand when collapsed.
				int cx = r.Right - 14, cy = r.Height / 2, dir = frame.Expanded ? -1 : 1;
				using (Pen circle = new Pen(BlendPanel.HeaderColor))
				using (Pen p = new Pen(BlendPanel.HeaderColor, 2f))
				{
					g.DrawEllipse(circle, cx - 7, cy - 7, 14, 14);
					g.DrawLines(p, new Point[] { new Point(cx - 4, cy - 2 * dir), new Point(cx, cy + 2 * dir), new Point(cx + 4, cy - 2 * dir) });
				}
				base.OnPaint(e);
			}
		}
	}
}
