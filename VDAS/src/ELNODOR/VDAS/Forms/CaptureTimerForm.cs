using System;
using System.Timers;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ELNODOR.Communications;
using ELNODOR.Communications.USB;
using ELNODOR.Data;
using ELNODOR.UI;
using VbPowerPack;

namespace ELNODOR.VDAS.Forms
{
	/// <summary>
	/// Summary description for CaptureTimerForm.
	/// </summary>
	public class CaptureTimerForm : System.Windows.Forms.Form
    {
        #region Events
        public event EventHandler RecordedData;
        public event EventHandler ControllerClick;
        public event EventHandler SetPtClick;
        #endregion

        #region Form Control Members
        private VbPowerPack.BlendPanel blendPanel2;
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Timers.Timer timer1;
		private System.Windows.Forms.Button startBtn;
		private System.Windows.Forms.Button stopBtn;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel configPanel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton radioStopAfterButton;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.Panel terminatePanel;
		private System.Windows.Forms.NumericUpDown limitUpDown;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton readingsBtn;
		private System.Windows.Forms.RadioButton secondsBtn;
		private System.DateTime endTime;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private int readingsCount;
		private System.DateTime nextRecordTime;
		private System.DateTime startRecordTime;
        private TQHelpProvider helpProvider;
        private Button controllerBtn;
        private Image ControllerOnImage;
		private bool recording;
        private Button setPointBtn;
        private bool bControllerOn;
        private DateTime startTime = new DateTime(0);
        private int timeDP;
        private double dLastTime;
        private TQAnimatedStopWatch tqAnimatedStopWatch1;
        private Led led1;
        private Label seclbl;
        private Label ElapsedTimelbl;
		private System.Windows.Forms.StatusBarPanel statusBarPanelTime;
        private string timeFormatSpecifier;
        private System.Timers.Timer timerRecord;
        private int timerInterval;
        #endregion

		#region Properties
		private TQCommsComponent commsComponent;
		/// <summary>
		/// The comms component class to use.
		/// </summary>
		public TQCommsComponent CommsComponent
		{
			get
			{
				return commsComponent;
			}
			set
			{
				commsComponent = value;
			}
		}
        private TQUSB usbComms;
        /// <summary>
        /// The USB Comms Component ot use.
        /// </summary>
        public TQUSB USBComms
        {
            get { return usbComms; }
            set { usbComms = value; }
        }
        private TQDataSource dataSource;
        /// <summary>
        /// The TQDataSource to use
        /// </summary>
        public TQDataSource DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }
		#endregion

		#region Constructors
		public CaptureTimerForm(string helpNameSpace)
        {
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            if (helpNameSpace == null)
                throw new ArgumentNullException("helpNameSpace");

            helpProvider.HelpNamespace = helpNameSpace;
            if (helpNameSpace.Length > 0)
            {
                // A help topic is only attached when a namespace is given; an empty string leaves
                // it unset.
                helpProvider.SetHelpKeyword(this, "54");
                helpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
            }
            tqAnimatedStopWatch1.Animating = true;
            led1.Flash();
            tqAnimatedStopWatch1.Animating = false;
            radioButton1_CheckedChanged_1(null, null);
            ControllerOnImage = controllerBtn.Image;
		}
		#endregion

		#region Event Methods
        private void OnRecordedData(EventArgs e)
        {
            if (RecordedData != null)
                RecordedData(this, e);
        }

        private void OnControllerClicked(EventArgs e)
        {
            if (ControllerClick != null)
                ControllerClick(this, e);
        }

        private void OnSetPtClicked(EventArgs e)
        {
            if (SetPtClick != null)
                SetPtClick(this, e);
        }
		#endregion

		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // The handler is removed so that an Elapsed event queued after disposal does not
                // reach the form.
                if (this.timer1 != null)
                {
                    this.timer1.Stop();
                    this.timer1.Elapsed -= new ElapsedEventHandler(this.timer1_Elapsed);
                }
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptureTimerForm));
			this.startBtn = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.stopBtn = new System.Windows.Forms.Button();
			this.controllerBtn = new System.Windows.Forms.Button();
			this.setPointBtn = new System.Windows.Forms.Button();
			this.timer1 = new System.Timers.Timer();
			this.configPanel = new System.Windows.Forms.Panel();
			this.terminatePanel = new System.Windows.Forms.Panel();
			this.limitUpDown = new System.Windows.Forms.NumericUpDown();
			this.readingsBtn = new System.Windows.Forms.RadioButton();
			this.secondsBtn = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.radioStopAfterButton = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanelTime = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.seclbl = new System.Windows.Forms.Label();
			this.ElapsedTimelbl = new System.Windows.Forms.Label();
			this.helpProvider = new ELNODOR.UI.TQHelpProvider();
			this.led1 = new VbPowerPack.Led();
			this.blendPanel2 = new VbPowerPack.BlendPanel();
			this.tqAnimatedStopWatch1 = new ELNODOR.UI.TQAnimatedStopWatch();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
			this.configPanel.SuspendLayout();
			this.terminatePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.limitUpDown)).BeginInit();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			this.blendPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// startBtn
			// 
			this.startBtn.BackColor = System.Drawing.Color.Transparent;
			this.startBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.startBtn.ForeColor = System.Drawing.Color.Transparent;
			this.startBtn.Image = ((System.Drawing.Image)(resources.GetObject("startBtn.Image")));
			this.startBtn.Location = new System.Drawing.Point(140, 216);
			this.startBtn.Name = "startBtn";
			this.startBtn.Size = new System.Drawing.Size(40, 40);
			this.startBtn.TabIndex = 6;
			this.toolTip1.SetToolTip(this.startBtn, "Start recording data");
			this.startBtn.UseVisualStyleBackColor = false;
			this.startBtn.Click += new System.EventHandler(this.startBtn_Click);
			this.startBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// stopBtn
			// 
			this.stopBtn.BackColor = System.Drawing.Color.Transparent;
			this.stopBtn.Enabled = false;
			this.stopBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.stopBtn.ForeColor = System.Drawing.Color.Transparent;
			this.stopBtn.Image = ((System.Drawing.Image)(resources.GetObject("stopBtn.Image")));
			this.stopBtn.Location = new System.Drawing.Point(198, 216);
			this.stopBtn.Name = "stopBtn";
			this.stopBtn.Size = new System.Drawing.Size(40, 40);
			this.stopBtn.TabIndex = 7;
			this.toolTip1.SetToolTip(this.stopBtn, "Stop recording");
			this.stopBtn.UseVisualStyleBackColor = false;
			this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
			this.stopBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// controllerBtn
			// 
			this.controllerBtn.BackColor = System.Drawing.Color.Transparent;
			this.controllerBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.controllerBtn.ForeColor = System.Drawing.Color.Transparent;
			this.controllerBtn.Image = ((System.Drawing.Image)(resources.GetObject("controllerBtn.Image")));
			this.controllerBtn.Location = new System.Drawing.Point(198, 216);
			this.controllerBtn.Name = "controllerBtn";
			this.controllerBtn.Size = new System.Drawing.Size(40, 40);
			this.controllerBtn.TabIndex = 40;
			this.toolTip1.SetToolTip(this.controllerBtn, "Activate controller output");
			this.controllerBtn.UseVisualStyleBackColor = false;
            this.controllerBtn.Visible = false;
			this.controllerBtn.Click += new System.EventHandler(this.controllerBtn_Click);
			this.controllerBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// setPointBtn
			// 
			this.setPointBtn.BackColor = System.Drawing.Color.Transparent;
			this.setPointBtn.Enabled = false;
			this.setPointBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.setPointBtn.ForeColor = System.Drawing.Color.Transparent;
			this.setPointBtn.Image = ((System.Drawing.Image)(resources.GetObject("setPointBtn.Image")));
			this.setPointBtn.Location = new System.Drawing.Point(198, 216);
			this.setPointBtn.Name = "setPointBtn";
			this.setPointBtn.Size = new System.Drawing.Size(40, 40);
			this.setPointBtn.TabIndex = 41;
			this.toolTip1.SetToolTip(this.setPointBtn, "Trigger set-point");
			this.setPointBtn.UseVisualStyleBackColor = false;
			this.setPointBtn.Visible = false;
			this.setPointBtn.Click += new System.EventHandler(this.setPointBtn_Click);
			this.setPointBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// timer1
			// 
			this.timer1.SynchronizingObject = this;
			this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);
			// 
			// configPanel
			// 
			this.configPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.configPanel.Controls.Add(this.terminatePanel);
			this.configPanel.Controls.Add(this.panel2);
			this.configPanel.Controls.Add(this.numericUpDown1);
			this.configPanel.Controls.Add(this.label3);
			this.configPanel.ForeColor = System.Drawing.Color.Transparent;
			this.configPanel.Location = new System.Drawing.Point(24, 48);
			this.configPanel.Name = "configPanel";
			this.configPanel.Size = new System.Drawing.Size(216, 160);
			this.configPanel.TabIndex = 22;
			// 
			// terminatePanel
			// 
			this.terminatePanel.Controls.Add(this.limitUpDown);
			this.terminatePanel.Controls.Add(this.readingsBtn);
			this.terminatePanel.Controls.Add(this.secondsBtn);
			this.terminatePanel.Location = new System.Drawing.Point(8, 96);
			this.terminatePanel.Name = "terminatePanel";
			this.terminatePanel.Size = new System.Drawing.Size(200, 56);
			this.terminatePanel.TabIndex = 24;
			// 
			// limitUpDown
			// 
			this.limitUpDown.Location = new System.Drawing.Point(24, 8);
			this.limitUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.limitUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.limitUpDown.Name = "limitUpDown";
			this.limitUpDown.Size = new System.Drawing.Size(80, 22);
			this.limitUpDown.TabIndex = 3;
			// Under Mono right-aligned digits sit under the spin buttons.
#if !__MonoCS__
			this.limitUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
#endif
			this.limitUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.limitUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// readingsBtn
			// 
			this.readingsBtn.Checked = true;
			this.readingsBtn.ForeColor = System.Drawing.Color.Black;
			this.readingsBtn.Location = new System.Drawing.Point(120, 8);
			this.readingsBtn.Name = "readingsBtn";
			this.readingsBtn.Size = new System.Drawing.Size(80, 24);
			this.readingsBtn.TabIndex = 4;
			this.readingsBtn.TabStop = true;
			this.readingsBtn.Text = "Readings";
			this.readingsBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// secondsBtn
			// 
			this.secondsBtn.ForeColor = System.Drawing.Color.Black;
			this.secondsBtn.Location = new System.Drawing.Point(120, 32);
			this.secondsBtn.Name = "secondsBtn";
			this.secondsBtn.Size = new System.Drawing.Size(76, 24);
			this.secondsBtn.TabIndex = 5;
			this.secondsBtn.TabStop = true;
			this.secondsBtn.Text = "Seconds";
			this.secondsBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.radioStopAfterButton);
			this.panel2.Controls.Add(this.radioButton1);
			this.panel2.Location = new System.Drawing.Point(8, 40);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 56);
			this.panel2.TabIndex = 23;
			// 
			// radioStopAfterButton
			// 
			this.radioStopAfterButton.ForeColor = System.Drawing.Color.Black;
			this.radioStopAfterButton.Location = new System.Drawing.Point(8, 32);
			this.radioStopAfterButton.Name = "radioStopAfterButton";
			this.radioStopAfterButton.Size = new System.Drawing.Size(144, 24);
			this.radioStopAfterButton.TabIndex = 2;
			this.radioStopAfterButton.TabStop = true;
			this.radioStopAfterButton.Text = "Stop after :";
			this.radioStopAfterButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.ForeColor = System.Drawing.Color.Black;
			this.radioButton1.Location = new System.Drawing.Point(8, 8);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(144, 24);
			this.radioButton1.TabIndex = 1;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Continue Indefinitely";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged_1);
			this.radioButton1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.DecimalPlaces = 1;
			this.numericUpDown1.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.numericUpDown1.Location = new System.Drawing.Point(128, 16);
			this.numericUpDown1.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDown1.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(64, 22);
			this.numericUpDown1.TabIndex = 0;
			// Under Mono right-aligned digits sit under the spin buttons.
#if !__MonoCS__
			this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
#endif
			this.numericUpDown1.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numericUpDown1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(109, 16);
			this.label3.TabIndex = 20;
			this.label3.Text = "Interval (seconds)";
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 263);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelTime,
            this.statusBarPanel2});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(266, 25);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 36;
			// 
			// statusBarPanelTime
			// 
			this.statusBarPanelTime.Name = "statusBarPanelTime";
			this.statusBarPanelTime.Width = 110;
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanel2.MinWidth = 160;
			this.statusBarPanel2.Name = "statusBarPanel2";
			this.statusBarPanel2.Text = "Data rows in Series: 0";
			this.statusBarPanel2.Width = 160;
			// 
			// seclbl
			// 
			this.seclbl.AutoSize = true;
			this.seclbl.BackColor = System.Drawing.Color.Transparent;
			this.seclbl.Location = new System.Drawing.Point(76, 268);
			this.seclbl.Name = "seclbl";
			this.seclbl.Size = new System.Drawing.Size(29, 16);
			this.seclbl.TabIndex = 44;
			this.seclbl.Text = "sec";
			this.seclbl.Visible = false;
			// 
			// ElapsedTimelbl
			// 
			this.ElapsedTimelbl.BackColor = System.Drawing.Color.Transparent;
			this.ElapsedTimelbl.Location = new System.Drawing.Point(24, 268);
			this.ElapsedTimelbl.Name = "ElapsedTimelbl";
			this.ElapsedTimelbl.Size = new System.Drawing.Size(52, 16);
			this.ElapsedTimelbl.TabIndex = 43;
			this.ElapsedTimelbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ElapsedTimelbl.Visible = false;
			// 
			// helpProvider
			// 
			this.helpProvider.HelpNamespace = "";
			// 
			// led1
			// 
			this.led1.BackColor = System.Drawing.Color.Transparent;
			this.led1.BrightIntensity = 2.5F;
			this.led1.BrightToDullTime = ((short)(700));
			this.led1.DullIntensity = 0.5F;
			this.led1.Enabled = false;
			this.led1.ImageIntensity = 0.5F;
			this.led1.Intensity = 0.5F;
			this.led1.LEDColor = VbPowerPack.ColourLED.Green;
			this.led1.Location = new System.Drawing.Point(3, 266);
			this.led1.Name = "led1";
			this.led1.Size = new System.Drawing.Size(18, 18);
			this.led1.TabIndex = 42;
			this.led1.Text = "led1";
			// 
			// blendPanel2
			// 
			this.blendPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.blendPanel2.BlendDirection = VbPowerPack.BlendStyle.BlendToHeaderColor;
			this.blendPanel2.Controls.Add(this.tqAnimatedStopWatch1);
			this.blendPanel2.Controls.Add(this.label1);
			this.blendPanel2.Location = new System.Drawing.Point(8, 8);
			this.blendPanel2.Name = "blendPanel2";
			this.blendPanel2.Size = new System.Drawing.Size(250, 32);
			this.blendPanel2.TabIndex = 6;
			this.blendPanel2.UseInstanceGradient = true;
			// 
			// tqAnimatedStopWatch1
			// 
			this.tqAnimatedStopWatch1.Animating = true;
			this.tqAnimatedStopWatch1.BackColor = System.Drawing.Color.Transparent;
			this.tqAnimatedStopWatch1.CenterPt = new System.Drawing.PointF(14F, 20F);
			this.tqAnimatedStopWatch1.Location = new System.Drawing.Point(0, 0);
			this.tqAnimatedStopWatch1.Name = "tqAnimatedStopWatch1";
			this.tqAnimatedStopWatch1.Size = new System.Drawing.Size(26, 32);
			this.tqAnimatedStopWatch1.TabIndex = 45;
			this.tqAnimatedStopWatch1.Text = "tqAnimatedStopWatch1";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(32, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Timer";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CaptureTimerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(266, 288);
			this.Controls.Add(this.seclbl);
			this.Controls.Add(this.ElapsedTimelbl);
			this.Controls.Add(this.led1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.stopBtn);
			this.Controls.Add(this.startBtn);
			this.Controls.Add(this.configPanel);
			this.Controls.Add(this.blendPanel2);
			this.Controls.Add(this.setPointBtn);
			this.Controls.Add(this.controllerBtn);
			this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CaptureTimerForm";
			this.Text = "Timed Data Capture";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CaptureTimerForm_Closing);
			this.Load += new System.EventHandler(this.CaptureTimerForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CaptureTimerForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
			this.configPanel.ResumeLayout(false);
			this.configPanel.PerformLayout();
			this.terminatePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.limitUpDown)).EndInit();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			this.blendPanel2.ResumeLayout(false);
			this.blendPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion

		#region Control event handling 
        private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			this.terminatePanel.Enabled = this.radioStopAfterButton.Checked;
		}

        private void SetTimerInterval()
        {
			// A zero tick count marks the first call of a run, which sets the grid origin and uses
			// the full interval; startBtn_Click resets it before each run.
			if(this.startTime.Ticks == 0)
            {
                this.startTime = DateTime.Now;
                this.timerRecord.Interval = this.timerInterval;
            }
			else
            {
				TimeSpan ts = DateTime.Now.Subtract(this.startTime);
                // Keeps samples on a fixed grid measured from the first sample rather than
                // drifting by each handler's latency. Example: interval 2000 ms and 4130 ms since
                // start gives a remainder of 130, so the next tick is 1870 ms away.
                double dRemainder = ts.TotalMilliseconds % this.timerInterval;
                int nextInterval = (int)(this.timerInterval - dRemainder);
                // A tick due in under 10 ms is pushed out one whole interval, so a late handler
                // never fires twice almost back to back. With 2000 ms and 1995 ms remaining, 5
                // becomes 2005.
                if (nextInterval < 10)
                    nextInterval += this.timerInterval;
                this.timerRecord.Interval = nextInterval;
            }
			this.timerRecord.Enabled = true;
        }

        private void startBtn_Click(object sender, System.EventArgs e)
        {
            this.configPanel.Enabled = false;
			this.stopBtn.Enabled = true;
			// The 50 ms timer only refreshes the elapsed-time label and checks the connection;
			// readings come from timerRecord.
			this.timer1.Interval = 50;
			this.readingsCount = 0;

			this.dataSource.SyncStorageColumns();
            this.seclbl.Visible = true;
            this.ElapsedTimelbl.Visible = true;
					
            if (this.commsComponent.IsConnected() || (this.USBComms != null && this.USBComms.IsDeviceAttached))
            {
                (this.Owner as VDASBaseForm).StartComms();
                // A series that already holds rows is kept and a new one is started; an empty
                // series is reused with its start time cleared.
                if (this.dataSource.ActiveSeries.RowCount > 0)
                {
                    DataSeries ds = this.dataSource.DataSeriesCollection.AddNewSeries();
                    this.dataSource.ActiveSeries = ds;
                }
                else
                {
                    this.dataSource.ActiveSeries.StartTime = DateTime.MinValue;
                }
                TQField timeField = (TQField)(this.DataSource.StorageDataSet.Tables["TimeTable"].Columns["RelativeTime"]);
                timeField.DecimalPlaces = this.timeDP;
                if (this.dataSource.ChartXField == null)
                {
                    this.dataSource.AssignFieldToChart(timeField, TQDataSource.ChartAxis.xAxis, false, true);
                }

                this.led1.InvalidateBackground();

				this.startBtn.Enabled = false;
                this.tqAnimatedStopWatch1.Animating = true;
                this.timer1.Start();
				this.startRecordTime = DateTime.Now;
                // The seconds limit is measured from the press of Start and is checked only when a
                // reading is taken, so a run can overshoot it by up to one interval.
                this.endTime = DateTime.Now.AddSeconds((double)this.limitUpDown.Value);
                if (this.timerRecord == null)
                {
                    this.timerRecord = new System.Timers.Timer();
                    // Marshals Elapsed onto the UI thread, which the handler needs because it
                    // touches controls and shows message boxes.
                    this.timerRecord.SynchronizingObject = this;
                    this.timerRecord.Elapsed += new ElapsedEventHandler(this.timerRecord_Elapsed);
                    // One-shot timer: SetTimerInterval re-arms it after every reading, so each
                    // period can be recalculated against the grid.
                    this.timerRecord.AutoReset = false;
                }

				this.startTime = new DateTime(0);
				// The interval box holds seconds with a fractional part; the timer works in whole
				// milliseconds, so 0.5 becomes 500.
				this.timerInterval = (int)(this.numericUpDown1.Value * 1000);
				this.recording = true;
                this.SetTimerInterval();

                // The first reading is taken at once rather than after one interval; a false
                // result means the run already ended, so the start state is rolled back.
                if (!this.RecordDataValue())
                {
                    this.recording = false;
                    this.timerRecord.Stop();
                    this.tqAnimatedStopWatch1.Animating = false;
                    this.startBtn.Enabled = true;
                    this.timer1.Stop();
                }
            }
            else
            {
                MessageBox.Show(this, "Device not connected", "Error");
                this.stopBtn_Click(null, null);
            }
        }
        /// <summary>
        /// Stops recording and then overrides the Start button state that stopBtn_Click sets; Start
        /// is left disabled by default.
        /// </summary>
        internal void Stop(bool enableStart = false)
        {
            this.stopBtn_Click(this, null);
            this.startBtn.Enabled = enableStart;
        }
        internal void EnableStart()
        {
            this.startBtn.Enabled = true;
            this.stopBtn.Enabled = false;
        }

		private void stopBtn_Click(object sender, System.EventArgs e)
		{
			this.recording = false;
			if (this.timerRecord != null)
				this.timerRecord.Stop();

			this.stopBtn.Enabled = false;
			this.startBtn.Enabled = true;
			this.configPanel.Enabled = true;
            this.tqAnimatedStopWatch1.Animating = false;
		}

        private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.recording)
            {
                if (this.commsComponent.IsConnected() || (this.USBComms != null && this.USBComms.IsDeviceAttached))
                {
                    DateTime startTime = this.dataSource.ActiveSeries.StartTime;
                    // Elapsed time is taken from the active series start time, not from the Start
                    // press, so it matches the stored relative time.
                    TimeSpan dValue = DateTime.Now - startTime;
                    double dTime = Math.Round(dValue.TotalSeconds, this.timeDP);
                    // The label is only rewritten when the rounded value changes, which avoids
                    // redrawing every 50 ms.
                    if (dTime != this.dLastTime)
                    {
                        this.ElapsedTimelbl.Text = dTime.ToString(this.timeFormatSpecifier);
                        this.dLastTime = dTime; 
                    }
                }
                else
                {
                    // Recording is stopped before the message box is shown, so no further readings
                    // are attempted while the box is open.
                    this.stopBtn_Click(null, null);
                    MessageBox.Show(this, "Can not record data as the device is no longer connected.", "Recording Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Stores one row, updates the row count, raises RecordedData and flashes the LED. Returns
        /// false when not recording or when the stop limit is reached; in the latter case recording
        /// has already been stopped.
        /// </summary>
        private bool RecordDataValue()
		{
            if (!recording)
                return false;

            bool bRetVal = true;
			// The time stamp comes from the system clock, and the 0 is passed through unchanged.
			this.dataSource.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
            this.statusBarPanel2.Text = "Data rows in Series: " + this.dataSource.ActiveSeries.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.readingsCount++;

            this.OnRecordedData(EventArgs.Empty);
            this.led1.Flash();

			if(this.radioStopAfterButton.Checked)
            {
				bool bTerminate = false;
				if (this.readingsBtn.Checked)
                {
					// Counts readings in this run only, including the immediate first one;
					// readingsCount is reset on every Start.
					if ( this.readingsCount >= this.limitUpDown.Value )
						bTerminate = true;
				}
                else
                {
					if ( this.secondsBtn.Checked && System.DateTime.Now > this.endTime )
						bTerminate = true;
				}
				if ( bTerminate )
                {
					this.stopBtn_Click(null, null);
					MessageBox.Show(this, "Data recording complete.", "Recording Completed",
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bRetVal = false;
				}
			}
            return bRetVal;
		}

		#endregion

        /// <summary>
        /// Wired to the "Continue Indefinitely" button; because the two options are exclusive, this
        /// also runs when "Stop after" is chosen. The constructor calls it to set the initial
        /// enabled state.
        /// </summary>
        private void radioButton1_CheckedChanged_1(object sender, EventArgs e)
        {
            this.limitUpDown.Enabled = this.radioStopAfterButton.Checked;
            this.terminatePanel.Enabled = this.radioStopAfterButton.Checked;
        }

        private void CaptureTimerForm_Load(object sender, EventArgs e)
        {
            this.statusBarPanel2.Text = "Data rows in Series: " + this.dataSource.ActiveSeries.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.seclbl.Visible = false;
            this.ElapsedTimelbl.Visible = false;
        }

        /// <summary>
        /// Closing the form always stops recording so that no timer writes to the data source
        /// afterwards.
        /// </summary>
        private void CaptureTimerForm_Closing(object sender, CancelEventArgs e)
        {
            this.stopBtn_Click(null, null);
        }

        /// <summary>
        /// Replaces the interval range set in the designer. timeDP sets the decimal places for the
        /// elapsed-time display and the RelativeTime field, for example 2 gives the format "f2".
        /// </summary>
        public void SetUpDownParameters(decimal val, decimal min, decimal max, decimal increment, int timeDP)
        {
            this.numericUpDown1.Minimum = min;
            this.numericUpDown1.Maximum = max;
            this.numericUpDown1.Increment = increment;
            // Value is set after Minimum and Maximum so that it is checked against the new range
            // and not the old one.
            this.numericUpDown1.Value = val;
            this.timeDP = timeDP;
            this.timeFormatSpecifier = "f" + timeDP.ToString();
        }

        /// <summary>
        /// Lays out the buttons for the given combination. When only the set-point button is
        /// visible, the positions are left unchanged.
        /// </summary>
        public void AddButtons(bool bControlVisible, bool bControlOn, bool bUserSetPtVisible, bool bUserSetPtEnabled)
        {
            // Resets to the off-state image first, so that calling this again with bControlOn true
            // does not swap from an already swapped image.
            this.controllerBtn.Image = this.ControllerOnImage;
            this.toolTip1.SetToolTip(this.controllerBtn, "Activate controller output");

            this.controllerBtn.Visible = bControlVisible;
            this.setPointBtn.Visible = bUserSetPtVisible;
            this.setPointBtn.Enabled = bUserSetPtEnabled;
            if (bControlVisible & bUserSetPtVisible)
            {
                this.startBtn.Left = 24;
                this.stopBtn.Left = 82;
                this.controllerBtn.Left = 140;
            }
            else if (bControlVisible & !bUserSetPtVisible)
            {
                this.startBtn.Left = 82;
                this.stopBtn.Left = 140;
            }
            this.bControllerOn = bControlOn;
            if (this.bControllerOn)
                this.swapControllerImages();
        }

        private void controllerBtn_Click(object sender, EventArgs e)
        {
            this.bControllerOn = !this.bControllerOn;
            this.swapControllerImages();
            this.OnControllerClicked(EventArgs.Empty);
        }

        private void swapControllerImages()
        {
            if (this.bControllerOn)
            {
                // The loaded image replaces the previous one each time the controller is switched
                // on, and is disposed when it is switched off.
                System.IO.Stream istr = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("VDAS.controller-off.png");
                this.controllerBtn.Image = Image.FromStream(istr);
                this.toolTip1.SetToolTip(this.controllerBtn, "Deactivate controller output");
            }
            else
            {
                Image loadedImage = this.controllerBtn.Image;
                this.controllerBtn.Image = this.ControllerOnImage;
                if (loadedImage != this.ControllerOnImage)
                    loadedImage.Dispose();
                this.toolTip1.SetToolTip(this.controllerBtn, "Activate controller output");
            }
        }

        /// <summary>
        /// Takes an object so that a null can be passed, which leaves the button state unchanged.
        /// </summary>
        public void UpdateSetPointBtn(object bEnableBtn)
        {
            if (bEnableBtn != null)
                this.setPointBtn.Enabled = (bool)bEnableBtn;
        }

        private void setPointBtn_Click(object sender, EventArgs e)
        {
            // Disabled until the owner re-enables it through UpdateSetPointBtn, so a set-point
            // cannot be triggered twice.
            this.setPointBtn.Enabled = false;
            this.OnSetPtClicked(EventArgs.Empty);
        }

        private void CaptureTimerForm_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 triggers the set-point from any control on the form while the button is shown
            // and enabled.
            if (e.KeyCode == Keys.F5 && this.setPointBtn.Visible && this.setPointBtn.Enabled)
            {
                this.setPointBtn_Click(null, null);
            }
        }

        private void timerRecord_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.recording)
            {
                if (!this.RecordDataValue())
                {
                    this.timerRecord.Stop();
                    this.stopBtn_Click(null, null);
                }
                else
                    SetTimerInterval();
            }
        }   
	}
}
