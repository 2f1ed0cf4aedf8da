/*
 * Lets the user change the filter width of a post-processed trace with a track bar. Slider
 * positions map to odd widths as width = 2 × position + 1, and each change goes to
 * PostProcessParams.AdjustFilterSize along with indexes read from the owning trace control. The
 * dialog subscribes to the output array's NotifyIndexReached event to refresh it, skips those
 * refreshes while a resize is under way, and Closing must be called to unsubscribe.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Gobicode.Win;

namespace ELNODOR.UI
{
	/// <summary>
	/// Panel for adjusting the filter width of a processed trace.
	/// </summary>
	public class TraceProcessingDialog : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TrackBar trackBar1;

		private ELNODOR.VDAS.VdasPlus.PostProcessParams postProcess;
		private System.Windows.Forms.Panel panel3;
		private ELNODOR.VDAS.VdasPlus.VdasPlusTraceCtrl parent;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// True only while trackBar1_ValueChanged is resizing the filter. The index-reached handler
		/// checks it, possibly from another thread, and skips refreshing while it is set.
		/// </summary>
		bool changedAgain;
		private Gobicode.Win.HTMLLabel htmlLabel8;
		private TQHelpProvider helpProvider;

		#region Form_Code
		public TraceProcessingDialog(ELNODOR.VDAS.VdasPlus.PostProcessParams postProcess, ELNODOR.VDAS.VdasPlus.VdasPlusTraceCtrl parent, string helpNameSpace)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.postProcess = postProcess;
			this.parent = parent;
			// Keeps the minimum height tall enough to show the whole slider panel plus 5 pixels.
			this.MinimumSize = new Size(MinimumSize.Width, panel3.Bottom +5);

			// This is the inverse of the width mapping: a filter size of 7 puts the slider at (7 -
			// 1) / 2 = 3.
			trackBar1.Value = (this.postProcess.FilterSize - 1) / 2;
			label1.Text = this.postProcess.FilterSize.ToString();
	
			this.postProcess.OutputArray.NotifyIndexReached += new EventHandler( OutputArray_NotifyIndexReachedRepaint);
			// For derivative processing the slider floor rises: FilterDerivative 2 gives a minimum
			// position of 5 (width 11), and 1 gives 2 (width 5).
			if (this.postProcess.Method == ELNODOR.VDAS.VdasPlus.PostProcessParams.ProcessMethod.Derivative)
			{
				if (this.postProcess.FilterDerivative == 2)
					trackBar1.Minimum = 5;
				else if (this.postProcess.FilterDerivative == 1)
					trackBar1.Minimum = 2;
			}

			helpProvider.HelpNamespace = helpNameSpace;
			helpProvider.SetHelpKeyword(this, "57");
			helpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
		}

		/// <summary>
		/// Leaves postProcess and parent unset, so the event handlers need the other constructor.
		/// </summary>
		public TraceProcessingDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion //Form_Code

		#region EventHandlers
		/// <summary>
		/// Draws a grey line across the middle of the sender, inset 5 pixels on each side.
		/// </summary>
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Control ctrl = sender as Control;
			e.Graphics.DrawLine(System.Drawing.Pens.DimGray, 5, ctrl.Height / 2, ((Control)sender).Width - 5, ctrl.Height / 2) ;
		}

		private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			// Position 3 gives width 7; every width is odd.
			int	newSize = trackBar1.Value *2 + 1;
			if (postProcess.FilterSize != newSize)
			{
				changedAgain = true;
				int	index;
				ELNODOR.VDAS.VdasPlus.VdasPlusData data = parent.VdasPlusData;
				index = parent.RepaintIndex;
				// Once acquisition has stopped, a repaint index at or past the last value is
				// pulled back through AdjustIndex. With width 7 the offset is -7 / 2 - 1 = -4.
				if (!data.AcquiringData)
				{
					int	maxIndex = postProcess.SourceChannel.Data.LastValueIndex;
					if (index >= maxIndex)
						index = postProcess.SourceChannel.Data.AdjustIndex(maxIndex, -newSize / 2 - 1);
				}
				postProcess.AdjustFilterSize(newSize, parent.DisplayIndex, index, false);
				// Cleared only after AdjustFilterSize returns, so index-reached refreshes stay
				// suppressed for the whole resize.
				changedAgain = false;
				label1.Text = newSize.ToString();
			}
		}

		/// <summary>
		/// Releasing the mouse reruns the change check with null arguments, which the handler
		/// ignores, and then forces a refresh.
		/// </summary>
		private void trackBar1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			trackBar1_ValueChanged(null, null);
			postProcess.OutputArray.RefreshControl();
		}

		/// <summary>
		/// The same as mouse release, so that keyboard changes also end with a refresh.
		/// </summary>
		private void trackBar1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			trackBar1_ValueChanged(null, null);
			postProcess.OutputArray.RefreshControl();
		}


		/// <summary>
		/// Off the UI thread, the handler queues itself with BeginInvoke and returns. changedAgain
		/// is tested again when the queued call runs.
		/// </summary>
		private void OutputArray_NotifyIndexReachedRepaint(object sender, EventArgs e)
		{
			if (!changedAgain)
			{
				if (this.InvokeRequired)
				{
					BeginInvoke(new System.EventHandler( OutputArray_NotifyIndexReachedRepaint), new object[]{sender, null});
					return;
				}
				postProcess.OutputArray.RefreshControl();
			}
		}
		/// <summary>
		/// A new delegate for the same method and target matches the subscribed one, so this
		/// removes it. Until it runs, the output array's event keeps a reference to this dialog.
		/// </summary>
		public void Closing()
		{
			postProcess.OutputArray.NotifyIndexReached -= new EventHandler(OutputArray_NotifyIndexReachedRepaint);
			postProcess.OutputArray.RefreshControl();
		}
		#endregion //EventHandlers

		#region Windows Form Designer generated code

		#region Windows Designer
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		private System.ComponentModel.IContainer components=null;

		protected override void Dispose( bool disposing )
		{
			if(disposing )
			{
				if(components!=null )
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel3 = new System.Windows.Forms.Panel();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.panel4 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.htmlLabel8 = new Gobicode.Win.HTMLLabel();
			this.helpProvider = new ELNODOR.UI.TQHelpProvider();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel8)).BeginInit();
			this.SuspendLayout();
			// 
			// panel3
			// 
			this.panel3.AutoSize = true;
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.trackBar1);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 15);
			this.panel3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(1);
			this.panel3.Size = new System.Drawing.Size(171, 64);
			this.panel3.TabIndex = 61;
			// 
			// trackBar1
			// 
			this.trackBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.trackBar1.Location = new System.Drawing.Point(1, 16);
			this.trackBar1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 2);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(167, 45);
			this.trackBar1.TabIndex = 58;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBar1.Value = 3;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar1_KeyUp);
			this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.SystemColors.Control;
			this.panel4.Controls.Add(this.label1);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(1, 1);
			this.panel4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(167, 15);
			this.panel4.TabIndex = 60;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(13, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "5";
			// 
			// htmlLabel8
			// 
			this.htmlLabel8.AutoSize = false;
			this.htmlLabel8.BackColor = System.Drawing.Color.Transparent;
			this.htmlLabel8.Dock = System.Windows.Forms.DockStyle.Top;
			this.htmlLabel8.Location = new System.Drawing.Point(0, 0);
			this.htmlLabel8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.htmlLabel8.Name = "htmlLabel8";
			this.htmlLabel8.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.htmlLabel8.Size = new System.Drawing.Size(171, 15);
			this.htmlLabel8.TabIndex = 67;
			this.htmlLabel8.Text = "<b>Filter Width</b>";
			this.htmlLabel8.UseCompatibleTextRendering = false;
			this.htmlLabel8.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Center;
			// 
			// TraceProcessingDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.htmlLabel8);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(171, 94);
			this.Name = "TraceProcessingDialog";
			this.Size = new System.Drawing.Size(171, 94);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel8)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	
		#endregion
	}
}
