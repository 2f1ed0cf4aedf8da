using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Crad.Windows.Forms.Actions;
using ELNODOR.UI;
using ZedGraph;


namespace ELNODOR.Data
{
	/// <summary>
	/// Summary description for ChartForm.
	/// </summary>
	internal class ChartForm : Form
	{
		#region Private Variables
		private ELNODOR.UI.ToolStripEx toolStrip1;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private TQChart chart;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PrintDialog printDialog1;
		private ELNODOR.Data.TQDataSource dataSource;
		private ELNODOR.UI.TQHelpProvider helpProvider;
		private Crad.Windows.Forms.Actions.ActionList actionList1;
		private Crad.Windows.Forms.Actions.Action actionPageSetup;
		private Crad.Windows.Forms.Actions.Action actionPrint;
		private Crad.Windows.Forms.Actions.Action actionPrintPreview;
		private Crad.Windows.Forms.Actions.Action actionCurveDialog;
		private Crad.Windows.Forms.Actions.Action actionBestFit;
		private Crad.Windows.Forms.Actions.Action actionFitPoints;
		private Crad.Windows.Forms.Actions.Action actionDataTable;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripButton toolStripButton2;
		private System.Windows.Forms.ToolStripButton toolStripButton3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButton4;
		private System.Windows.Forms.ToolStripButton toolStripButton5;
		private System.Windows.Forms.ToolStripButton toolStripButton6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton toolStripButton7;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
		private ELNODOR.UI.Chart.ToolStripDrawZoomRadio toolStripDrawZoomRadio1;

		private bool ignoreIndexChange = false;
		private bool skipDisplayingCurveDialog = false;

		#endregion
		#region Public properties

		public bool IgnoreIndexChange
		{
			get { return ignoreIndexChange; }
			set { ignoreIndexChange = value; }
		}
		#endregion

		#region User Drawing Variables
		Point startPoint = new Point(0, 0);
		Point endPoint = new Point(0, 0);
		bool drawingLine = false;
		bool isDragPoint = false;
		int dragPtIndex = -1;
		TQLineItem drawLine = null;
		#endregion

		#region Construction and Destruction
		public ChartForm(TQDataSource ds, bool displayCurveDialog=true)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			toolStrip1.ClickThrough = true;

			skipDisplayingCurveDialog = !displayCurveDialog;

			toolStripComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;

			dataSource = ds;

			if (ds.HelpFile.Length != 0)
			{
				helpProvider.HelpNamespace = ds.HelpFile;
				helpProvider.SetHelpKeyword(this, "32");
				helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TopicId);
			}
			
			//create a chart panel with default settings
			TQGraphPane chartPane = new TQGraphPane();

			// The default pane is replaced by a TQGraphPane. AxisChange and DoLayout need a
			// Graphics, which is taken from this form and disposed straight away.
			chart.MasterPane.PaneList.RemoveAt(0); //remove default pane
			System.Drawing.Graphics g = this.CreateGraphics();

			chartPane.AxisChange(g);
			chart.MasterPane.Add(chartPane);
			chart.MasterPane.DoLayout(g);
			g.Dispose();
			g = null;
			
			//modify axis and position axis labels to be inside the chart
			chart.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Transparent;
			chart.GraphPane.Y2Axis.Title.FontSpec.FontColor = Color.Transparent;
			chart.GraphPane.XAxis.Title.FontSpec.FontColor = Color.Transparent;
		
			chart.GraphPane.YAxis.MajorTic.IsOpposite = false;
			chart.GraphPane.Y2Axis.MajorTic.IsOpposite = false;
			chart.GraphPane.YAxis.MinorTic.IsOpposite = false;
			chart.GraphPane.Y2Axis.MinorTic.IsOpposite = false;

			chart.GraphPane.YAxis.Scale.MagAuto=false;
			chart.GraphPane.Y2Axis.Scale.MagAuto=false;

			//set page margins
			printDocument1.DefaultPageSettings.Margins.Top=40;
			printDocument1.DefaultPageSettings.Margins.Left=40;
			printDocument1.DefaultPageSettings.Margins.Bottom=50;
			printDocument1.DefaultPageSettings.Margins.Right=50;

			//adjust the font colors to be visible
			chart.GraphPane.Legend.FontSpec.FontColor = System.Drawing.Color.Transparent;
			chart.GraphPane.Title.FontSpec.FontColor = System.Drawing.Color.Transparent;
			chart.GraphPane.Margin.Bottom = 20;

			toolStripComboBox1.ComboBox.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
			toolStripDrawZoomRadio1.RadioBox.ZoomChanged += new EventHandler(radioZoom_Click);
		}

		public TQChart Chart
		{
			get {return chart;}
		}

		/// <summary>
		/// The combo handler was attached by hand in the constructor, so it is detached here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (dataSource != null)
				{
					toolStripComboBox1.ComboBox.SelectedIndexChanged -= new EventHandler(comboBox1_SelectedIndexChanged);
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartForm));
			this.toolStrip1 = new ELNODOR.UI.ToolStripEx();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDrawZoomRadio1 = new ELNODOR.UI.Chart.ToolStripDrawZoomRadio();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
			this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.helpProvider = new ELNODOR.UI.TQHelpProvider();
			this.actionList1 = new Crad.Windows.Forms.Actions.ActionList();
			this.actionPageSetup = new Crad.Windows.Forms.Actions.Action();
			this.actionPrint = new Crad.Windows.Forms.Actions.Action();
			this.actionPrintPreview = new Crad.Windows.Forms.Actions.Action();
			this.actionCurveDialog = new Crad.Windows.Forms.Actions.Action();
			this.actionBestFit = new Crad.Windows.Forms.Actions.Action();
			this.actionFitPoints = new Crad.Windows.Forms.Actions.Action();
			this.actionDataTable = new Crad.Windows.Forms.Actions.Action();
			this.chart = new ELNODOR.Data.TQChart();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.actionList1)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.ClickThrough = true;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripButton3,
            this.toolStripSeparator1,
            this.toolStripButton4,
            this.toolStripButton5,
            this.toolStripButton6,
            this.toolStripSeparator2,
            this.toolStripDrawZoomRadio1,
            this.toolStripSeparator3,
            this.toolStripButton7,
            this.toolStripComboBox1});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.toolStrip1.ShowItemToolTips = false;
			this.toolStrip1.Size = new System.Drawing.Size(689, 39);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 43;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButton1
			// 
			this.actionList1.SetAction(this.toolStripButton1, this.actionPageSetup);
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
			this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton1.Text = "Page Setup";
			this.toolStripButton1.ToolTipText = "Page Setup";
			// 
			// toolStripButton2
			// 
			this.actionList1.SetAction(this.toolStripButton2, this.actionPrint);
			this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
			this.toolStripButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton2.Text = "Print";
			this.toolStripButton2.ToolTipText = "Print";
			// 
			// toolStripButton3
			// 
			this.actionList1.SetAction(this.toolStripButton3, this.actionPrintPreview);
			this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
			this.toolStripButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton3.Name = "toolStripButton3";
			this.toolStripButton3.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton3.Text = "Print Preview";
			this.toolStripButton3.ToolTipText = "Print Preview";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
			// 
			// toolStripButton4
			// 
			this.actionList1.SetAction(this.toolStripButton4, this.actionCurveDialog);
			this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
			this.toolStripButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton4.Name = "toolStripButton4";
			this.toolStripButton4.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton4.Text = "Modify Curves";
			this.toolStripButton4.ToolTipText = "Modify Curves";
			// 
			// toolStripButton5
			// 
			this.actionList1.SetAction(this.toolStripButton5, this.actionBestFit);
			this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton5.Image")));
			this.toolStripButton5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton5.Name = "toolStripButton5";
			this.toolStripButton5.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton5.Text = "Best Fit Line";
			this.toolStripButton5.ToolTipText = "Best Fit Line";
			// 
			// toolStripButton6
			// 
			this.actionList1.SetAction(this.toolStripButton6, this.actionFitPoints);
			this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
			this.toolStripButton6.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton6.Name = "toolStripButton6";
			this.toolStripButton6.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton6.Text = "Fit chart to show all data";
			this.toolStripButton6.ToolTipText = "Fit chart to show all data";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
			// 
			// toolStripDrawZoomRadio1
			// 
			this.toolStripDrawZoomRadio1.BackColor = System.Drawing.Color.Transparent;
			this.toolStripDrawZoomRadio1.Name = "toolStripDrawZoomRadio1";
			this.toolStripDrawZoomRadio1.Size = new System.Drawing.Size(126, 36);
			this.toolStripDrawZoomRadio1.Text = "toolStripDrawZoomRadio1";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 39);
			// 
			// toolStripButton7
			// 
			this.actionList1.SetAction(this.toolStripButton7, this.actionDataTable);
			this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton7.Image")));
			this.toolStripButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton7.Name = "toolStripButton7";
			this.toolStripButton7.Size = new System.Drawing.Size(36, 36);
			this.toolStripButton7.Text = "View recorded data";
			this.toolStripButton7.ToolTipText = "View recorded data";
			// 
			// toolStripComboBox1
			// 
			this.toolStripComboBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.toolStripComboBox1.Name = "toolStripComboBox1";
			this.toolStripComboBox1.Size = new System.Drawing.Size(121, 39);
			// 
			// printDocument1
			// 
			this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
			this.printDocument1.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_EndPrint);
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// pageSetupDialog1
			// 
			this.pageSetupDialog1.Document = this.printDocument1;
			this.pageSetupDialog1.EnableMetric = true;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 408);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.statusBarPanel2});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(689, 22);
			this.statusBar1.TabIndex = 8;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Name = "statusBarPanel1";
			this.statusBarPanel1.ToolTipText = "X and Y position of the mouse cursor";
			this.statusBarPanel1.Width = 300;
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.Name = "statusBarPanel2";
			this.statusBarPanel2.Text = "Right click to display shortcut menu";
			this.statusBarPanel2.Width = 1000;
			// 
			// printDialog1
			// 
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			// 
			// helpProvider
			// 
			this.helpProvider.HelpNamespace = "";
			// 
			// actionList1
			// 
			this.actionList1.Actions.Add(this.actionPageSetup);
			this.actionList1.Actions.Add(this.actionPrint);
			this.actionList1.Actions.Add(this.actionPrintPreview);
			this.actionList1.Actions.Add(this.actionCurveDialog);
			this.actionList1.Actions.Add(this.actionBestFit);
			this.actionList1.Actions.Add(this.actionFitPoints);
			this.actionList1.Actions.Add(this.actionDataTable);
			this.actionList1.ContainerControl = this;
			// 
			// actionPageSetup
			// 
			this.actionPageSetup.Image = ((System.Drawing.Image)(resources.GetObject("actionPageSetup.Image")));
			this.actionPageSetup.Text = "Page Setup";
			this.actionPageSetup.ToolTipText = "Page Setup";
			this.actionPageSetup.Execute += new System.EventHandler(this.pageSetupCommand_Click);
			// 
			// actionPrint
			// 
			this.actionPrint.Image = ((System.Drawing.Image)(resources.GetObject("actionPrint.Image")));
			this.actionPrint.Text = "Print";
			this.actionPrint.ToolTipText = "Print";
			this.actionPrint.Execute += new System.EventHandler(this.printChartCommand_Click);
			// 
			// actionPrintPreview
			// 
			this.actionPrintPreview.Image = ((System.Drawing.Image)(resources.GetObject("actionPrintPreview.Image")));
			this.actionPrintPreview.Text = "Print Preview";
			this.actionPrintPreview.ToolTipText = "Print Preview";
			this.actionPrintPreview.Execute += new System.EventHandler(this.previewChartCommand_Click);
			// 
			// actionCurveDialog
			// 
			this.actionCurveDialog.Image = ((System.Drawing.Image)(resources.GetObject("actionCurveDialog.Image")));
			this.actionCurveDialog.Text = "Modify Curves";
			this.actionCurveDialog.ToolTipText = "Modify Curves";
			this.actionCurveDialog.Execute += new System.EventHandler(this.curveDialogCommand_Click);
			// 
			// actionBestFit
			// 
			this.actionBestFit.Image = ((System.Drawing.Image)(resources.GetObject("actionBestFit.Image")));
			this.actionBestFit.Text = "Best Fit Line";
			this.actionBestFit.ToolTipText = "Best Fit Line";
			this.actionBestFit.Execute += new System.EventHandler(this.bestFitCommand_Click);
			// 
			// actionFitPoints
			// 
			this.actionFitPoints.Image = ((System.Drawing.Image)(resources.GetObject("actionFitPoints.Image")));
			this.actionFitPoints.Text = "Fit chart to show all data";
			this.actionFitPoints.ToolTipText = "Fit chart to show all data";
			this.actionFitPoints.Execute += new System.EventHandler(this.fitPointsCommand_Click);
			// 
			// actionDataTable
			// 
			this.actionDataTable.Image = ((System.Drawing.Image)(resources.GetObject("actionDataTable.Image")));
			this.actionDataTable.Text = "View recorded data";
			this.actionDataTable.ToolTipText = "View recorded data";
			this.actionDataTable.Execute += new System.EventHandler(this.dataTableCommand_Click);
			// 
			// chart
			// 
			this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chart.IsAutoScrollRange = true;
			this.chart.IsDrawStraightLine = false;
			this.chart.IsScrollY2 = true;
			this.chart.IsShowPointValues = true;
			this.chart.Location = new System.Drawing.Point(0, 39);
			this.chart.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.chart.Name = "chart";
			this.chart.ScrollGrace = 0;
			this.chart.ScrollMaxX = 0;
			this.chart.ScrollMaxY = 0;
			this.chart.ScrollMaxY2 = 0;
			this.chart.ScrollMinX = 0;
			this.chart.ScrollMinY = 0;
			this.chart.ScrollMinY2 = 0;
			this.chart.Size = new System.Drawing.Size(689, 369);
			this.chart.TabIndex = 4;
			this.chart.ZoomEvent += new ZedGraph.ZedGraphControl.ZoomEventHandler(this.chart_ZoomEvent);
			this.chart.MouseDownEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.chart_MouseDownEvent);
			this.chart.MouseUpEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.chart_MouseUpEvent);
			this.chart.MouseMoveEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.chart_MouseMoveEvent);
			this.chart.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chart_KeyDown);
			this.chart.MouseEnter += new System.EventHandler(this.chart_MouseEnter);
			this.chart.MouseLeave += new System.EventHandler(this.chart_MouseLeave);
			// 
			// ChartForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(689, 430);
			this.Controls.Add(this.chart);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "ChartForm";
			this.Text = "Chart";
			this.Load += new System.EventHandler(this.ChartForm_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.actionList1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Command Handlers
		//	This function will handle printing
		private void printChartCommand_Click(object sender, System.EventArgs e)
		{
			// Printing, preview and page setup all need at least one installed printer for the
			// page settings.
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				MessageBox.Show("No printers are installed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Mono's print dialog and preview each wrap the document's controller and leave it
			// there, so a later print or preview would go to the other one's output.
			printDocument1.PrintController = new StandardPrintController();
			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				printDocument1.Print();
			}
		}
		private void printDocument1_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
		}
		/// <summary>
		/// Lays the whole pane out on the page's margin bounds. The on-screen rectangle is parked
		/// in chart.Tag first so printDocument1_EndPrint can put it back once the job ends.
		/// </summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			if (e == null) { return; }
			if (e.Graphics == null) { return; }

			chart.Tag = chart.GraphPane.Rect;
			// On a real printer the Graphics origin sits at the printable-area corner, so the hard
			// margins are subtracted. Preview draws from the paper corner, so there the margin
			// bounds are used as they are.
			if (!printDocument1.PrintController.IsPreview)
				chart.GraphPane.Rect = new RectangleF(e.MarginBounds.X - printDocument1.DefaultPageSettings.HardMarginX, 
					                                  e.MarginBounds.Y - printDocument1.DefaultPageSettings.HardMarginY,
					                                  e.MarginBounds.Width, e.MarginBounds.Height);
			else 
				chart.GraphPane.Rect = new RectangleF(
				                                      e.MarginBounds.X,
				                                      e.MarginBounds.Y,
				                                      e.MarginBounds.Width, e.MarginBounds.Height);

#if __MonoCS__
			// Mono draws text on a printer page at about 96/72 of its measured place, so ZedGraph's
			// measured boxes cut the scale numbers. The pane is drawn instead on an image at three
			// times the page's resolution (lines and text alike), which is scaled onto the page.
			RectangleF r = chart.GraphPane.Rect;
			using (Bitmap image = new Bitmap((int)r.Width * 3, (int)r.Height * 3))
			{
				using (Graphics g = Graphics.FromImage(image))
				{
					g.ScaleTransform(3, 3);
					g.TranslateTransform(-r.X, -r.Y);
					chart.GraphPane.Draw(g);
				}
				e.Graphics.DrawImage(image, r);
			}
#else
			chart.GraphPane.Draw(e.Graphics);
#endif

			// The chart always fits on a single page.
			e.HasMorePages = false;
		}

		/// <summary>
		/// Restores the screen rectangle saved by PrintPage. Tag is cleared afterwards so a second
		/// EndPrint without a PrintPage leaves the layout alone.
		/// </summary>
		private void printDocument1_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			if (chart.Tag != null)
			{
				chart.GraphPane.Rect = (RectangleF)chart.Tag;
				chart.Tag = null;
			}
		}
		// This function displays a preview of the print output
		private void previewChartCommand_Click(object sender, System.EventArgs e)
		{
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				MessageBox.Show("No printers are installed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			PrintPreviewDialog previewDialog;

			previewDialog = new PrintPreviewDialog();
			try
			{
				previewDialog.Icon = this.Icon;
				previewDialog.Document = printDocument1;
				printDocument1.PrintController = new StandardPrintController();

				previewDialog.ShowDialog();
			}
			finally
			{
				previewDialog.Dispose();
				previewDialog = null;
			}
		}
		//	This function displays the standard windows page setup dialog
		private void pageSetupCommand_Click(object sender, System.EventArgs e)
		{
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				MessageBox.Show("No printers are installed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); 
				return;
			}
            Margins previous = pageSetupDialog1.Document.DefaultPageSettings.Margins;
		    RegionInfo info = RegionInfo.CurrentRegion;
            // The runtime version check is true only on a 1.x runtime; otherwise the dialog is
            // shown with no margin conversion.
            if (info.IsMetric && Environment.Version.Major == 1)
			{
                // Mostly a workaround to display metric units in a Metric Region.
                // Thisis no longer needed for .NET 2.0
			    pageSetupDialog1.Document.DefaultPageSettings.Margins = PrinterUnitConvert.Convert(pageSetupDialog1.Document.DefaultPageSettings.Margins, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
				if (pageSetupDialog1.ShowDialog() != DialogResult.OK)
				{
                    // A cancelled dialog restores the margins as they were before the conversion.
                    pageSetupDialog1.Document.DefaultPageSettings.Margins = previous;
					return;
				}
			}
			else
			{
				pageSetupDialog1.ShowDialog();
			}
		}

	    // This function will update the status bar passed to it
		public void UpdateStatusBar(string szString)
		{
			statusBarPanel1.Text = szString;
		}
		// This function will update the chart combo box passed to it
		public void UpdateComboBox(int index)
		{
			toolStripComboBox1.ComboBox.SelectedIndex = index;
		}
		// curve dialog command handlers

		private void curveDialogCommand_Click(object sender, System.EventArgs e)
		{
			ShowCurveDialog();
			chart.Invalidate();
		}
		public event EventHandler BestFit;

		private void bestFitCommand_Click(object sender, System.EventArgs e)
		{
			if (BestFit != null)
			    BestFit(sender, null);
		}
		#endregion
		#region Chart Events
		/// <summary>
		/// A zoom changes the scale that startPoint was taken under, so any line in progress is
		/// dropped.
		/// </summary>
		private void chart_ZoomEvent(ZedGraph.ZedGraphControl sender, ZedGraph.ZoomState oldState, ZedGraph.ZoomState newState)
		{
			if (drawingLine)
			{
				drawingLine = false;
				startPoint = new System.Drawing.Point(0,0);
				endPoint = new System.Drawing.Point(0,0);
			}
			this.Invalidate();
		}
		#endregion

		#region Helper Routines
		private void ShowCurveDialog()
		{
			CurvesDialog dialog;
			dialog = new CurvesDialog(chart, dataSource);
			try
			{
				dialog.Icon = dataSource.Icon;
				dialog.ShowDialog(this);
				chart.Invalidate();
			}
			finally
			{
				dialog.Dispose();
				dialog = null;
			}
		}
		#endregion

		// After this form is loaded, display the dialog to set the curve
		// properties.
		private void ChartForm_Load(object sender, System.EventArgs e)
		{
			if (Chart.GraphPane.CurveList.Count == 0 && !skipDisplayingCurveDialog)
			{
				//Must use an async load call to force DisplayCurveDialog to appear
				//over this dialog.  If calling the function directly, it will appear
				//under the ChartForm
				BeginInvoke(new showCurveDialogDelegate(ShowCurveDialog));
			}
		}
		private void fitPointsCommand_Click(object sender, System.EventArgs e)
		{
			chart.fitAllPoints();
		}
		/// <summary>
		/// Focus moves to the tool strip before the tables open. The cursor is reset only if
		/// ViewDataTables returns normally.
		/// </summary>
		private void dataTableCommand_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			toolStrip1.Focus();
			dataSource.ViewDataTables();
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Maps the combo position straight to a series index, so the combo order must match
		/// SeriesCollection order.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ignoreIndexChange)
				return;
			dataSource.ActiveSeries = dataSource.DataSeriesCollection.SeriesCollection.GetFromIndex(toolStripComboBox1.ComboBox.SelectedIndex);
			this.Text = "Chart - " + dataSource.ActiveSeries.SeriesName;
		}
		public int getSelectedIndex()
		{
			return toolStripComboBox1.ComboBox.SelectedIndex;
		}
		/// <summary>
		/// ignoreIndexChange stays set for the whole refresh, so items changing or being removed
		/// never switch dataSource.ActiveSeries through the combo handler. The finally block always
		/// clears it.
		/// </summary>
		public void PopulateComboBox(bool assignIndex)
		{
			ignoreIndexChange = true;
			try
			{
				if (dataSource != null)
				{
					int count = 0;

					ComboBox combo = toolStripComboBox1.ComboBox;
					foreach (DataSeries d in this.dataSource.DataSeriesCollection.SeriesCollection)
					{
						count++;
						// don't replace if same name already exists.  Doing so will clear
						// the selection
						if (combo.Items.Count < count)
						{
							combo.Items.Add(d.SeriesName);
						}
						else if ((String)combo.Items[count-1] != d.SeriesName)
						{
							combo.Items[count-1] = d.SeriesName;
						}
					}
					// remove extraneous old items if count of new items less than old list
					if (combo.Items.Count > count)
					{
						// The selection is moved inside the new range before the surplus items are
						// removed.
						if (combo.SelectedIndex > count - 1)
						{
							combo.SelectedIndex = count - 1;
						}
						for (int i = combo.Items.Count - 1; i >= count; i--)
						{
							combo.Items.RemoveAt(i);
						}
					}
					if (assignIndex)
					{
						toolStripComboBox1.ComboBox.SelectedIndex = this.dataSource.DataSeriesCollection.ActiveSeriesIndex;
						this.Text = "Chart - " + dataSource.ActiveSeries.SeriesName;
					}
				}
			}
			finally
			{
				ignoreIndexChange = false;
				if (dataSource != null)
					this.Text = "Chart - " + dataSource.ActiveSeries.SeriesName;
			}
		}

#region User Drawing Routines

		/// <summary>
		/// The rubber-band line is drawn with reversible (XOR) painting, so drawing the same screen
		/// line a second time erases it. This must run before endPoint changes, or the old line
		/// stays on screen.
		/// </summary>
		void RemoveLastDrawnLine()
		{
			// if drawing a line, handle removal of last line first
			System.Drawing.Point point = chart.PointToScreen(new System.Drawing.Point(0,0));
			// An empty endPoint means nothing has been drawn yet, so there is nothing to erase.
			if (!endPoint.IsEmpty)
			{
				Point startPt = new Point(point.X + startPoint.X, point.Y + startPoint.Y);
				Point endPt = new Point(point.X + endPoint.X, point.Y + endPoint.Y);

				ControlPaint.DrawReversibleLine(startPt, endPt, Color.Black);
			}
		}

		/// <summary>
		/// Clamps a point onto the rectangle's edges. For example, with a rect of X=50, Width=200,
		/// a point at X=300 becomes X=250.
		/// </summary>
		static PointF BoundPointToRect(PointF mousePt, RectangleF rect)
		{
			if (mousePt.X < rect.X)
				mousePt.X = rect.X;
			if (mousePt.X > rect.Right)
				mousePt.X = rect.Right;
			if (mousePt.Y < rect.Y)
				mousePt.Y = rect.Y;
			if (mousePt.Y > rect.Bottom)
				mousePt.Y = rect.Bottom;
			return mousePt;
		}


		private void chart_MouseLeave(object sender, System.EventArgs e)
		{
			if (!toolStripDrawZoomRadio1.Draw) return;

			chart.Capture = false;
			if (drawingLine)
			{
				RemoveLastDrawnLine();
				drawingLine = false;
				endPoint = new Point (0,0);
				chart.Invalidate();
			}
		}

		private void chart_MouseEnter(object sender, System.EventArgs e)
		{
			if (!toolStripDrawZoomRadio1.Draw) return;
			chart.Capture = true;
		}

		/// <summary>
		/// Returning true consumes the press so ZedGraph does not start its own zoom or pan while
		/// in draw mode.
		/// </summary>
		private bool chart_MouseDownEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!toolStripDrawZoomRadio1.Draw)
				return false;

			if (e.Button == MouseButtons.Left)
			{
				GraphPane  graphPane = chart.MasterPane.FindChartRect(new PointF(e.X, e.Y));
				if (graphPane != null)
				{
					if (!graphPane.YAxis.IsVisible)
					{
						// if the active y axis index is 1, ie y2 axis, then don't allow drawing.
						// this is because the measurements are interpreted based on the
						// y1 axis, and if the active axis is 2, the drawing scale will be 
						// incorrect.
						MessageBox.Show("Data must be assigned to the left axis before a user defined line can be drawn", "Drawing Error"); 
						return true;
					}
					// find an unassigned line to use for vertical lateral shift drawing
					drawLine = null;
					foreach (TQLineItem chartItem in graphPane.CurveList)
					{
						if (chartItem.Tag == null)
						{
							drawLine = chartItem;
							break;
						}
					}
					if (drawLine != null)
					{
						// then test for a hot drag point on the line

						PointF pt1 = new PointF((float) drawLine.Points[0].X, (float) drawLine.Points[0].Y);
						PointF pt2 = new PointF((float) drawLine.Points[1].X, (float) drawLine.Points[1].Y);
						PointF p1, p2;

						if (drawLine.IsY2Axis)
						{
							p1 = new PointF( graphPane.XAxis.Scale.Transform( pt1.X ), graphPane.Y2Axis.Scale.Transform( pt1.Y ) );
							p2 = new PointF( graphPane.XAxis.Scale.Transform( pt2.X ), graphPane.Y2Axis.Scale.Transform( pt2.Y ) );
						}
						else
						{
							p1 = new PointF( graphPane.XAxis.Scale.Transform( pt1.X ), graphPane.YAxis.Scale.Transform( pt1.Y ) );
							p2 = new PointF( graphPane.XAxis.Scale.Transform( pt2.X ), graphPane.YAxis.Scale.Transform( pt2.Y ) );
						}

						Point mousePt = new Point(e.X, e.Y);
						dragPtIndex = -1;
                        
                        // Pressing within 10 pixels of an endpoint drags that endpoint instead of
                        // starting a new line. The first point is tested first, so it wins when
                        // both points lie inside the radius.
                        if (Pt1NearPt2(p1, mousePt, 10))
                        {
                            dragPtIndex = 0;
                        }
                        else if (Pt1NearPt2(p2, mousePt, 10))
                        {
                            dragPtIndex = 1;
                        }                      

						if (dragPtIndex > -1)
							isDragPoint = true;
					}
				
					startPoint = new Point(e.X, e.Y);
					drawingLine = true;
					chart.SetCursor(startPoint);
					return true;
				}
			}
			else if (drawingLine)
			{
				RemoveLastDrawnLine();
				drawingLine = false;
				endPoint = new Point(0,0);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tests Euclidean distance, and the bound is inclusive. For example, (0,0) and (6,8) are
		/// exactly 10 apart, so this returns true for a margin of 10.
		/// </summary>
		private static bool Pt1NearPt2(PointF pt1, PointF pt2, int margin)
		{
			double diffX = pt1.X - pt2.X;
			double diffY = pt1.Y - pt2.Y;

			double distance = Math.Sqrt(diffX*diffX + diffY*diffY);
			return distance <= margin;
		}

		private bool chart_MouseUpEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Ends an endpoint drag. The release point is clamped to the plot area so the endpoint
			// cannot leave the visible axes.
			if (toolStripDrawZoomRadio1.Draw && isDragPoint)
			{
				double x, x2, y, y2;
				PointF curPt = new PointF(e.X, e.Y);
				curPt = BoundPointToRect(curPt, chart.GraphPane.Chart.Rect);

				if (drawLine != null)
				{
					chart.GraphPane.ReverseTransform(curPt, out x, out x2, out y, out y2);

					// ReverseTransform yields both Y scales, and the one matching the line's axis
					// is kept.
					if (drawLine.IsY2Axis)
						y = y2;

					PointPair newPt = new PointPair(x, y);
					(drawLine.Points as PointPairList)[dragPtIndex] = newPt;
					chart.Refresh();

					isDragPoint = false;
					drawingLine = false;

					UpdateLineLabel(drawLine, drawLine.Points[0].X, drawLine.Points[1].X,
						drawLine.Points[0].Y, drawLine.Points[1].Y);

					return true;
				}
				return false;
			}
			else if (toolStripDrawZoomRadio1.Draw &&  drawingLine && e.Button == MouseButtons.Left)
			{
				double dist;

				int deltaX = e.X - startPoint.X;
				int deltaY = e.Y - startPoint.Y;

				dist = Math.Sqrt(deltaX*deltaX + deltaY*deltaY);
				// A release less than 10 pixels from the press counts as a click, not a line, and
				// any preview is erased.
				if (dist < 10)
				{ // So mouse down followed by mouse up puts the line back
					if (!endPoint.IsEmpty)
					{
						RemoveLastDrawnLine();
					}
					drawingLine = false;
					startPoint = new Point(0, 0);
					endPoint = new Point(0, 0);
					return true;
				}
				System.Drawing.Point point = chart.PointToScreen(new System.Drawing.Point(0,0));
				Point p1 = new Point(point.X + startPoint.X, point.Y + startPoint.Y);

				RemoveLastDrawnLine();
				Point p2;
				PointF pt = BoundPointToRect(new PointF(e.X, e.Y), chart.GraphPane.Chart.Rect);
				p2 = new Point(point.X + (int)pt.X, point.Y + (int)pt.Y);

				double x1, y1, y2, x2, startX2, startY2, endX2, endY2;
				PointPairList points = new PointPairList();
				// endPoint holds the last position clamped by the mouse-move handler, which is in
				// the same client coordinates as startPoint.
				chart.GraphPane.ReverseTransform((PointF)startPoint, out x1, out startX2, out y1, out startY2);
				chart.GraphPane.ReverseTransform((PointF)endPoint, out x2, out endX2, out y2, out endY2);

				points.Add(x1, y1);
				points.Add(x2, y2);

				TQLineItem newLine = null;
				// Reuses the existing untagged user line if one is present, so at most one is
				// created here. A new line goes to index 0 of the curve list.
				foreach (TQLineItem chartItem in chart.GraphPane.CurveList)
				{
					if (chartItem.Tag == null)
					{
						newLine = chartItem;
						break;
					}
				}
				bool assignedLine = newLine != null;
				
				if (!assignedLine)
				{
					// no previously assigned user drawn line available, create a new one
					newLine = new TQLineItem(chart.Font, "User Line", points, Color.Blue, SymbolType.Diamond);
				} 
				else 
				{
					newLine.Points = points;
				}
				UpdateLineLabel(newLine, x1, x2, y1, y2);

				if (!assignedLine)
				{
					chart.GraphPane.CurveList.Insert(0, newLine);
				}
				chart.Invalidate();
				
				startPoint = new Point(0, 0);
				endPoint = new Point(0, 0);
				drawingLine = false;
				chart.SetCursor(new Point(e.X, e.Y));
				
				return true;
			} 
			
			// if there is a user drawn line, remove it
			RemoveLastDrawnLine();
			drawingLine = false;
			endPoint = new Point(0,0);
			chart.SetCursor(new Point(e.X, e.Y));
			return false;
		}

		/// <summary>
		/// Builds the line's equation label from two points. For (1,3) and (3,7): m = 4/2 = 2 and b
		/// = 3 - 2*1 = 1, giving "y = 2(x) + 1". Equal y values give a horizontal "y = y1", and
		/// equal x values give a vertical "x = x1".
		/// </summary>
		private static void UpdateLineLabel(TQLineItem line, double x1, double x2, double y1, double y2)
		{
			string lblTxt;
			if (x1 - x2 != 0.0)
			{
				if (y1 - y2 != 0.0)
				{
					double m = (y1 - y2) / (x1 - x2);
					double b = y1 - m * x1;
					lblTxt = "y = " + line.ScientificToHTML(m) + "(x) ";
					// Only a positive intercept gets an explicit "+ "; zero or negative values are
					// appended directly after the slope term.
					if (b > 0)
					{
						lblTxt = lblTxt + "+ " + line.ScientificToHTML(b);
					}  
					else
					{
						lblTxt += line.ScientificToHTML(b);
					}
				}
				else
					lblTxt = "y = " + line.ScientificToHTML(y1);
			}
			else
				lblTxt = "x = " + line.ScientificToHTML(x1);

			line.Label = lblTxt;
		}

		
		private bool chart_MouseMoveEvent(ZedGraph.ZedGraphControl sender, System.Windows.Forms.MouseEventArgs e)
		{
			// While dragging, the screen mouse position is turned into chart-client coordinates
			// and clamped, so the line stays visible even when the pointer leaves the canvas.
			if (toolStripDrawZoomRadio1.Draw && isDragPoint)
			{
				PointF curPt = MousePosition;
				Point origin = chart.PointToScreen(new System.Drawing.Point(0,0));
				// Limit the vertical lateral offset curve such that it is always
				// visible when the mouse moves outside of the chart canvas.
				PointF pt = BoundPointToRect(new PointF(curPt.X - origin.X, curPt.Y - origin.Y), chart.GraphPane.Chart.Rect);
				double x, x2, y, y2;
				if (drawLine != null)
				{
					chart.GraphPane.ReverseTransform(pt, out x, out x2, out y, out y2);
					if (drawLine.IsY2Axis)
						y = y2;
					var newPt = new PointPair(x, y);
					(drawLine.Points as PointPairList)[dragPtIndex] = newPt;

					UpdateLineLabel(drawLine, drawLine.Points[0].X, drawLine.Points[1].X,
						drawLine.Points[0].Y, drawLine.Points[1].Y);

					chart.Refresh();
					return true;
				} 
				return false;
			} 
			else if (e.Button != MouseButtons.Left &&  (e.Button == chart.PanButtons || e.Button == chart.PanButtons2) )
				return false;

			if (toolStripDrawZoomRadio1.Draw)
			{
				if (drawingLine)
				{
					System.Drawing.Point point = chart.PointToScreen(new System.Drawing.Point(0,0));
					PointF pt = BoundPointToRect(new PointF(e.X, e.Y), chart.GraphPane.Chart.Rect);

					Point p1 = new Point( point.X + startPoint.X, point.Y + startPoint.Y );
					// Erases the previous preview before drawing the new one. endPoint is updated
					// in between so the next erase hits this segment.
					RemoveLastDrawnLine();
					endPoint = new Point((int)pt.X,(int)pt.Y);
					Point p2 = new Point(point.X + (int) pt.X, point.Y + (int) pt.Y);
					ControlPaint.DrawReversibleLine(p1, p2, Color.Black);
				}
				chart.SetCursor(new System.Drawing.Point(e.X, e.Y));
				// Mouse capture is released while the pointer is outside the control and taken
				// back when it returns, so move events keep arriving during a draw.
				if ((e.Y < 0 || e.Y > chart.Height || e.X < 0 || e.X > chart.Width))
				{
					if ( chart.Capture)
						chart.Capture = false;
				}
				else if (!chart.Capture)
					chart.Capture = true;

				return true;
			}
			return false;
		}
		
		private void radioZoom_Click(object sender, System.EventArgs e)
		{
			chart.IsDrawStraightLine = toolStripDrawZoomRadio1.Draw;
		}

		/// <summary>
		/// Escape only clears the drag and draw flags; a reversible preview already on screen is
		/// not erased here.
		/// </summary>
		private void chart_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// if ESC pressed, abort drawing line or dragging line
			if (e.KeyCode == Keys.Escape)
			{
				if (isDragPoint)
				{
					isDragPoint = false;
				}
				if (drawingLine)
				{
					drawingLine = false;
					startPoint = new Point(0, 0);
					endPoint = new Point(0, 0);
				}
			}
		}
#endregion
		private delegate void showCurveDialogDelegate();

	}
}
