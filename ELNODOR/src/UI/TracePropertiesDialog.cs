/*
 * Edits a trace's name and colour directly on its TraceParams. The colour button opens a colour
 * dialog seeded with the current colour and, on OK, writes the choice to the trace and the button,
 * then asks the owning trace control to re-render. The name is committed only on Return and
 * reverted on Escape; other edits stay in the text box until one of those keys is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ELNODOR.VDAS.VdasPlus;
using Gobicode.Win;

namespace ELNODOR.UI
{
	/// <summary>
	/// Panel for editing a trace's name and colour.
	/// </summary>
	public class TracePropertiesDialog : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button buttonColour;
		private System.Windows.Forms.Panel panel3;
		/// <summary>
		/// Internal rather than private, so other code in the same assembly can reach the box.
		/// </summary>
		internal System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private TraceParams	traceParams;
		private ELNODOR.VDAS.VdasPlus.VdasPlusTraceCtrl parent;
		private Gobicode.Win.HTMLLabel htmlLabel8;
		private Gobicode.Win.HTMLLabel htmlLabel1;

		#region Form_Code
		/// <summary>
		/// The fields are filled from tp after InitializeComponent, which replaces the designer's
		/// placeholder name.
		/// </summary>
		public TracePropertiesDialog(TraceParams tp, ELNODOR.VDAS.VdasPlus.VdasPlusTraceCtrl parent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.traceParams = tp;
			this.parent = parent;
			this.textBoxName.Text = tp.Name;
			this.buttonColour.BackColor = tp.Color;
		}

		/// <summary>
		/// Leaves traceParams and parent null, so the handlers need the other constructor.
		/// </summary>
		public TracePropertiesDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion //Form_Code

		#region EventHandlers
		private void buttonColour_Click(object sender, System.EventArgs e)
		{
			// Cancel leaves the trace, the button and the rendering unchanged.
			colorDialog1.Color = traceParams.Color;
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				traceParams.Color = colorDialog1.Color;
				buttonColour.BackColor = colorDialog1.Color;
				// Invalidate followed by Update repaints this panel at once, before the trace
				// control re-renders.
				Invalidate();
				Update();
				// find base parent and just ForceRender.
				parent.ForceRender();
			}
		}

		private void radioButtonLeft_Click(object sender, System.EventArgs e)
		{

		}
		/// <summary>
		/// PreviewKeyDown sees Return and Escape before the text box acts on them.
		/// </summary>
		private void textBoxName_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				traceParams.Name = textBoxName.Text;
			}
			else 
				if (e.KeyCode == Keys.Escape)
				textBoxName.Text = traceParams.Name;
		}

		/// <summary>
		/// Draws a grey line across the middle of the sender, inset 5 pixels on each side.
		/// </summary>
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Control ctrl = sender as Control;
			e.Graphics.DrawLine(System.Drawing.Pens.DimGray, 5, ctrl.Height / 2, ((Control)sender).Width - 5, ctrl.Height / 2) ;
		}

		#endregion //EventHandlers	
			
			
		#region Windows Form Designer generated code
		#region Windows_Designer_Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		private System.ComponentModel.IContainer components=null;

			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components!=null )
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this.buttonColour = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.htmlLabel8 = new Gobicode.Win.HTMLLabel();
			this.htmlLabel1 = new Gobicode.Win.HTMLLabel();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.buttonColour);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 70);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(150, 31);
			this.panel2.TabIndex = 52;
			// 
			// buttonColour
			// 
			this.buttonColour.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColour.Location = new System.Drawing.Point(11, 4);
			this.buttonColour.Name = "buttonColour";
			this.buttonColour.Size = new System.Drawing.Size(43, 22);
			this.buttonColour.TabIndex = 42;
			this.buttonColour.UseVisualStyleBackColor = true;
			this.buttonColour.Click += new System.EventHandler(this.buttonColour_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.textBoxName);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 20);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(150, 30);
			this.panel3.TabIndex = 53;
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxName.Location = new System.Drawing.Point(8, 4);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(134, 20);
			this.textBoxName.TabIndex = 45;
			this.textBoxName.Text = "Name";
			this.textBoxName.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxName_PreviewKeyDown);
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
			this.htmlLabel8.Size = new System.Drawing.Size(150, 20);
			this.htmlLabel8.TabIndex = 68;
			this.htmlLabel8.Text = "<b>Name</b>";
			this.htmlLabel8.UseCompatibleTextRendering = false;
			this.htmlLabel8.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Center;
			// 
			// htmlLabel1
			// 
			this.htmlLabel1.AutoSize = false;
			this.htmlLabel1.BackColor = System.Drawing.Color.Transparent;
			this.htmlLabel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.htmlLabel1.Location = new System.Drawing.Point(0, 50);
			this.htmlLabel1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.htmlLabel1.Name = "htmlLabel1";
			this.htmlLabel1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.htmlLabel1.Size = new System.Drawing.Size(150, 20);
			this.htmlLabel1.TabIndex = 69;
			this.htmlLabel1.Text = "<b>Colour</b>";
			this.htmlLabel1.UseCompatibleTextRendering = false;
			this.htmlLabel1.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Center;
			// 
			// TracePropertiesDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.htmlLabel1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.htmlLabel8);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(150, 98);
			this.Name = "TracePropertiesDialog";
			this.Size = new System.Drawing.Size(150, 101);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.htmlLabel1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	
		#endregion
	}
}
