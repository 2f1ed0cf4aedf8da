// Stand-in for the third-party VbPowerPack library (TaskPane and its designer), written from this repository's
// callers (TQPanelGroup, GT100RSForm): an explorer-bar column that stacks its TaskFrames top to bottom, each under
// its caption bar, Padding pixels apart, and scrolls when they are taller than the pane.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace VbPowerPack
{
	public enum TaskFrameCornerStyle
	{
		SystemDefault,
		Rounded,
		Square
	}

	[Designer(typeof(Design.TaskPaneDesigner))]
	public class TaskPane : Panel, ISupportInitialize
	{
		private int padding = 12;
		private TaskFrameCornerStyle cornerStyle = TaskFrameCornerStyle.SystemDefault;
		private bool initializing;

		public TaskPane()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.AllPaintingInWmPaint, true);
			BackColor = Color.Transparent;
			Dock = DockStyle.Left;
			AutoScroll = true;
		}

		/// <summary>Space in pixels around and between the frames.</summary>
		public new int Padding
		{
			get { return padding; }
			set { padding = value; PerformLayout(); }
		}

		public TaskFrameCornerStyle CornerStyle
		{
			get { return cornerStyle; }
			set
			{
				cornerStyle = value;
				foreach (Control c in Controls)
					c.Invalidate();
			}
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			PerformLayout();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			TaskFrame frame = e.Control as TaskFrame;
			if (frame != null)
				Controls.Add(frame.CaptionBarCtrl);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			TaskFrame frame = e.Control as TaskFrame;
			if (frame != null)
				Controls.Remove(frame.CaptionBarCtrl);
			base.OnControlRemoved(e);
		}

		/// <summary>
		/// Places the frames in Controls order, each caption bar directly above its frame and the frame keeping its
		/// own (possibly animating) height; the scroll range covers the last frame plus Padding. When that shows or
		/// hides the vertical scroll bar the frames are placed again for the new width.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if (initializing)
			{
				base.OnLayout(levent);
				return;
			}
			for (int pass = 0; pass < 2; pass++)
			{
				Point origin = AutoScrollPosition;
				int y = origin.Y + padding;
				int width = Math.Max(0, DisplayRectangle.Width - 2 * padding);
				foreach (Control c in Controls)
				{
					TaskFrame frame = c as TaskFrame;
					if (frame == null)
						continue;
					frame.CaptionBarCtrl.SetBounds(origin.X + padding, y, width, TaskFrame.CaptionHeight);
					y += TaskFrame.CaptionHeight;
					frame.SetBounds(origin.X + padding, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
					y += frame.LayoutHeight + padding;
				}
				AutoScrollMinSize = new Size(0, y - origin.Y);
				base.OnLayout(levent);
				if (Math.Max(0, DisplayRectangle.Width - 2 * padding) == width)
					break;
			}
		}
	}
}

namespace VbPowerPack.Design
{
	/// <summary>Designer whose "Add Task Frame" verb adds a frame to the pane as one undoable step.</summary>
	public class TaskPaneDesigner : ParentControlDesigner
	{
		private DesignerVerbCollection verbs;

		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
					verbs = new DesignerVerbCollection(new DesignerVerb[] { new DesignerVerb("Add Task Frame", new EventHandler(OnAdd)) });
				return verbs;
			}
		}

		protected virtual void OnAdd(object sender, EventArgs e)
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;
			Control pane = (Control)Component;
			MemberDescriptor md = TypeDescriptor.GetProperties(pane).Find("Controls", false);
			DesignerTransaction transaction = host.CreateTransaction("TaskFrame.Add");
			try
			{
				RaiseComponentChanging(md);
				TaskFrame frame = (TaskFrame)host.CreateComponent(typeof(TaskFrame));
				frame.Text = frame.Name;
				pane.Controls.Add(frame);
				RaiseComponentChanged(md, null, null);
			}
			finally
			{
				transaction.Commit();
			}
		}
	}
}
