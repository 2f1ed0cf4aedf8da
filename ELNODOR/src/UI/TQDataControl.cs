using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Data;
using ELNODOR.Data;
using ZedGraph;
using ELNODOR.VDAS.Serialization;

namespace ELNODOR.UI
{
  [Designer(typeof(ELNODOR.UI.TQDataControlDesigner))]
  public class TQDataControl : UserControl, ELNODOR.Data.ITQDataControl, ISupportInitialize, IMementoSerializable
  {

    /// <summary>
    /// Runs once per type, before the first instance is built. Every embedded resource whose name
    /// ends in "ttf" in any case is loaded into the HTMLLabel font collection, so the caption and
    /// units labels can draw with those faces without any font being installed on the machine.
    /// </summary>
    static TQDataControl()
    {
      Assembly asm = Assembly.GetExecutingAssembly();
      string[] names = asm.GetManifestResourceNames();
      foreach (string name in names)
      {
        if (name.ToLower(CultureInfo.InvariantCulture).EndsWith("ttf"))
        {
          Stream ffStream = asm.GetManifestResourceStream(name);
          // The buffer is sized from the stream length and filled by one Read call. The int cast
          // limits a font resource to int.MaxValue bytes.
          byte[] fontData = new byte[ffStream.Length];
          ffStream.Read(fontData, 0, (int)ffStream.Length);
          ffStream.Close();
          // The unmanaged copy is never freed: the static collection reads the font data from it
          // for as long as the collection lives, which is the whole process.
          IntPtr ptrData = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * fontData.Length);
          Marshal.Copy(fontData, 0, ptrData, fontData.Length);
          Gobicode.Win.HTMLLabel.FontCollection.AddMemoryFont(ptrData, fontData.Length);
        }
      }
    }

    override protected void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
    }

    protected ELNODOR.Data.TQField _field;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;
    private ContextMenuStrip contextMenu1;

    private decimal upDownIncrement = (decimal)1.0;
    private bool useUpDownControl = false;
    private FixedNumericUpDown numericUpDownControl;
    private Control editControl;
    private bool addedByUserAtRuntime = false;

    private CheckBox LogCheckBox;
    private Gobicode.Win.HTMLLabel UnitsLbl;
    private Gobicode.Win.HTMLLabel FieldLbl;
    private TQPanel topPanel;

    private int ctrlHeight = 32;
    private decimal defaultDataVal = 0;
    private string _defaultText = "Your text here";

    private bool gaugeVisible = false;
    private bool liveGraphVisible = false;
    private NeedleGauge gaugeCtrl;
    private TQPanel tqPanel1;
    private TQTextBox textBox1;
    private TQSplitter splitter1;
    private TQResizeChart liveGraph;
    private ComboBoxNoF4 comboBox;
    private TQEditTextBox regularTextBox;

    [Category("ELNODOR Data")]
    [Description("field defining data associated with control")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ELNODOR.Data.TQField Field
    {
      get { return _field; }
    }

    /// <summary>
    /// The default constructor gives the control a fresh TQField so that Field is never null.
    /// </summary>
    public TQDataControl()
      : this(new TQField())
    {
    }

    public TQDataControl(TQField f)
    {
      // The field is told its parent before any child control exists. Field-side code may
      // therefore reach this control while it is still only partly built.
      f.SetParent(this);
      _field = f;
      // Height is set both before and after InitializeComponent. The designer code sets Size to
      // 32, and the later assignment from ctrlHeight decides the final height.
      this.Height = 32;
      InitializeComponent();
      this.SetStyle(ControlStyles.ResizeRedraw, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.UserPaint, true);
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      this.SetStyle(ControlStyles.ContainerControl, true);
      this.SetStyle(ControlStyles.FixedHeight, true);
      this.BackColor = Color.Transparent;
      this.splitter1.BackColor = Color.Transparent;
      this.textBox1.BorderStyle = BorderStyle.FixedSingle;
      this.textBox1.AutoSize = false;
      this.textBox1.Height = 20;
      this.editControl = this.textBox1;
      this.Resize += new EventHandler(this.TQDataControl_Resize);

      // labels are rendered by the paint handler rather than displayed as child controls
      this.UnitsLbl = new Gobicode.Win.HTMLLabel();
      this.FieldLbl = new Gobicode.Win.HTMLLabel();
      this.FieldLbl.BeginInit();
      this.UnitsLbl.BeginInit();
      this.FieldLbl.Visible = false;
      this.UnitsLbl.Visible = false;
      this.FieldLbl.Font = this.Font;
      this.UnitsLbl.Font = this.Font;
      this.FieldLbl.ForeColor = this.ForeColor;
      this.UnitsLbl.ForeColor = this.ForeColor;
      this.FieldLbl.Dock = DockStyle.None;
      this.UnitsLbl.Dock = DockStyle.None;
      this.FieldLbl.AutoSize = false;
      this.UnitsLbl.AutoSize = false;
      this.FieldLbl.SuperSubscriptFromFont = false;
      this.FieldLbl.SuperSubscriptSize = 0.7f;
      this.UnitsLbl.SuperSubscriptFromFont = false;
      this.UnitsLbl.SuperSubscriptSize = 0.7f;

      this.UnitsLbl.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      this.UnitsLbl.AutoSize = false;
      this.UnitsLbl.BackColor = Color.Transparent;
      this.UnitsLbl.ContextMenuStrip = this.contextMenu1;
      this.UnitsLbl.Dock = DockStyle.Left;
      this.UnitsLbl.Location = new Point(14, 0);
      this.UnitsLbl.Name = "UnitsLbl";
      this.UnitsLbl.Size = new Size(2, ctrlHeight);
      this.UnitsLbl.TabIndex = 5;
      this.UnitsLbl.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Middle;
      this.UnitsLbl.WordWrapDelimiters = "";

      this.FieldLbl.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      this.FieldLbl.AutoSize = false;
      this.FieldLbl.BackColor = Color.Transparent;
      this.FieldLbl.ContextMenuStrip = this.contextMenu1;
      this.FieldLbl.Dock = DockStyle.Left;
      this.FieldLbl.Location = new Point(6, 0);
      this.FieldLbl.Name = "FieldLbl";
      this.FieldLbl.Size = new Size(2, ctrlHeight);
      this.FieldLbl.TabIndex = 6;
      this.FieldLbl.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Middle;
      this.FieldLbl.WordWrapDelimiters = "";

      // The labels take the Segoe UI font here before the FontChanged handler is attached, so this
      // change does not fire the handler. The labels were given the font directly just above.
      this.Font = new Font("Segoe UI", 9.75f);
      this.FieldLbl.Font = this.Font;
      this.UnitsLbl.Font = this.Font;
      this.FontChanged += new EventHandler(this.TQDataControl_FontChanged);
      this.FieldLbl.Enabled = true;
      this.UnitsLbl.Enabled = true;
      this.FieldLbl.EndInit();
      this.UnitsLbl.EndInit();

      this.topPanel.MouseEnter += new EventHandler(this.TQDataControl_MouseEnter);
      this.topPanel.MouseClick += new MouseEventHandler(this.topPanel_MouseClick);
      this.Paint += new PaintEventHandler(this.TQDataControl_Paint);
      // Only the children that exist at construction time get the MouseEnter hook. The gauge, bar,
      // chart, large view and edit controls added later attach their own handler where they are
      // created.
      foreach (Control c in this.topPanel.Controls)
      {
        c.MouseEnter += new EventHandler(this.TQDataControl_MouseEnter);
      }
      this.LogCheckBox.GotFocus += new EventHandler(this.LogCheckBox_FocusChange);
      this.LogCheckBox.LostFocus += new EventHandler(this.LogCheckBox_FocusChange);
      this.AssignToolTip("Right click to display shortcut menu");
      // Height is applied again after the labels are set up. InitializeComponent set Size with the
      // designer height, and ctrlHeight is the value that counts.
      this.Height = ctrlHeight;
      // The export checkbox is bound now. The value bindings are made later in BindDataControl,
      // once initialization has ended.
      this.PerformDataBinding();
      this.contextMenu1.Opening += new CancelEventHandler(this.contextMenu1_Opening);
    }

    private void contextMenu1_Opening(object sender, CancelEventArgs e)
    {
      // Opening is handled twice: once in InitializeComponent, which refills the menu, and once
      // here. This handler only leaves the event uncancelled.
      e.Cancel = false;
    }

    private void topPanel_MouseClick(object sender, MouseEventArgs e)
    {
      // Any click on the top strip moves focus to the checkbox. Focus on the checkbox is what the
      // paint code treats as this control being selected.
      this.LogCheckBox.Select();
    }

    /// <summary>
    /// Clears and recreates the label and checkbox bindings, so it can be called again without
    /// stacking duplicates. The checkbox pushes its value into the field's ExportValue.
    /// </summary>
    public void PerformDataBinding()
    {
      this.FieldLbl.DataBindings.Clear();
      this.UnitsLbl.DataBindings.Clear();
      this.LogCheckBox.DataBindings.Clear();
      this.LogCheckBox.DataBindings.Add("Checked", _field, "ExportValue");
      // The MapToText hook is attached only when running inside the designer. Each call adds one
      // more handler, and nothing here removes it.
      if (IDEHelper.RunningInVS)
      {
        _field.MapToTextChanged += new EventHandler(_field_MapToTextChanged);
      }
    }

    /// <summary>
    /// Detaches the bar meter and disposes it. It does not adjust the height; the callers run
    /// AdjustHeight afterwards.
    /// </summary>
    private void FreeHorizontalBar()
    {
      if (this.horizontalBar != null)
      {
        this.horizontalBar.MouseEnter -= new System.EventHandler(this.TQDataControl_MouseEnter);
        this.horizontalBar.DataBindings.Clear();
        this.horizontalBar.DataBindings.Clear();
        this.horizontalBar.Dispose();
        this.horizontalBar = null;
      }
    }

    private void FreeLiveChart()
    {
      if (this.liveGraph != null)
      {
        // The field keeps a delegate to this control. Unsubscribing before disposal stops new data
        // from reaching a disposed chart and stops the field from keeping this control alive.
        _field.ProcessNewData -= new ELNODOR.Data.TQField.ProcessDataHandler(_field_ProcessNewData);
        this.liveGraph.MouseEnter -= new System.EventHandler(this.TQDataControl_MouseEnter);
        this.liveGraph.ContextMenuBuilder -= new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(this.liveGraph_ContextMenuBuilder);
        this.liveGraph.DataBindings.Clear();
        this.liveGraph.DataBindings.Clear();
        // Curves are cleared before Dispose, so the chart's data is released even though the field
        // outlives it.
        this.liveGraph.GraphPane.CurveList.Clear();
        this.liveGraph.Dispose();
        this.liveGraph = null;
      }
    }

    /// <summary>
    /// Detachable parts are freed here. The labels get explicit disposal because they were never
    /// added to Controls, so the base class would not dispose them with the children.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.gaugeCtrl != null)
        {
          this.gaugeCtrl.DataBindings.Clear();
          this.gaugeCtrl.Dispose();
          this.gaugeCtrl = null;
        }
        this.FreeLiveChart();
        this.FreeHorizontalBar();
        if (this.editControl != null)
        {
          this.editControl.DataBindings.Clear();
          this.editControl.Dispose();
          this.editControl = null;
        }
        if (this.FieldLbl != null)
        {
          this.FieldLbl.DataBindings.Clear();
          this.FieldLbl.Dispose();
          this.FieldLbl = null;
        }
        if (this.UnitsLbl != null)
        {
          this.UnitsLbl.DataBindings.Clear();
          this.UnitsLbl.Dispose();
          this.UnitsLbl = null;
        }
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }


    private HorizonalBarGauge horizontalBar;
    private bool initializing = false;

    private bool reduceSize = false;
    /// <summary>
    /// Reduce size of this control
    /// </summary>
    /// <param name="reduce">True: reduces the height of the control.</param>
    public void ReduceSize(bool reduce)
    {
      reduceSize = reduce;

      if (reduce)
      {
        // The checkbox is touched before the null check below. This method therefore assumes the
        // checkbox already exists.
        LogCheckBox.Width = 15;
        ctrlHeight = 26;
      }
      else
      {
        LogCheckBox.Width = 25;
        ctrlHeight = 32;
      }
      
      if (FieldLbl != null)
      {
        FieldLbl.Height = ctrlHeight;
      }

      if (UnitsLbl != null)
      {
        UnitsLbl.Height = ctrlHeight;
      }

      if (LogCheckBox != null)
      {
        LogCheckBox.Height = ctrlHeight;
      }

      topPanel.Height = ctrlHeight;

      this.AdjustHeight();
      if (editControl != null)
      {
        int yPos = 0;
        // Centres the edit control vertically in its panel. A gap of exactly 1 pixel goes on top,
        // since half of it would round down to 0. Example: panel 32, control 20 gives (32 - 20) /
        // 2 = 6.
        if ((tqPanel1.Height - editControl.Height) == 1)
          yPos = 1;
        else
          yPos = Math.Max(0, (tqPanel1.Height - editControl.Height) / 2);
        editControl.Location = new Point(0, yPos);
      }

    }

    /// <summary>
    /// Write-only. The font is applied to the caption label and to whichever string or list editors
    /// exist. The numeric up-down control is left alone.
    /// </summary>
    public Font LabelFont
    {
      set 
      { 
        Label.Font = value;
        if(regularTextBox != null)
        {
            regularTextBox.Font = value;
        }
        if (comboBox != null)
        {
            comboBox.Font = value;
        }
      }
    }

    /// <summary>
    /// Variable to handle changes in TQUIControls to keep backward compatability for field customization
    /// </summary>
    [DefaultValue(.7f)]
    public float SuperSubScaleFactor
    {
      // Only the caption label is read and written. The units label keeps its own scale of 0.7.
      get { return FieldLbl.SuperSubscriptSize; }
      set
      {
        FieldLbl.SuperSubscriptSize = value;
        Invalidate();
      }
    }

    private bool largeView = false;
    private TQTextFitLabel largeViewPanel;
    public event EventHandler GaugeVisibilityChanged;

    public event ComboSelectionHandler ComboSelectionChanged;// The invocation method



    private bool readOnly = false;

    [DefaultValue(false)]
    public bool ReadOnly
    {
      get { return this.readOnly; }
      set
      {
        this.readOnly = value;
        // Only the numeric up-down editor has ReadOnly applied. The other editors keep only the
        // stored flag.
        if (this.editControl is NumericUpDown)
        {
          (this.editControl as FixedNumericUpDown).ReadOnly = value;
        }
      }
    }

    [Browsable(false)]
    [DefaultValue(typeof(Color), "Transparent")]
    public new Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
      }
    }

    [DefaultValue(false)]
    public bool LargeView
    {
      get
      {
        return this.largeView;
      }
      set
      {
        // Setting true builds a new panel each time without disposing any earlier one. The setter
        // is meant to toggle between true and false.
        this.largeView = value;
        if (value)
        {
          this.largeViewPanel = new TQTextFitLabel();
          this.largeViewPanel.TextAlign = ContentAlignment.MiddleRight;
          this.largeViewPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
          this.largeViewPanel.MouseEnter += new System.EventHandler(this.TQDataControl_MouseEnter);
          // The large readout is 64 pixels tall and docked to the top. AdjustHeight counts this
          // height on top of the row and any meter.
          this.largeViewPanel.Height = 64;
          this.largeViewPanel.Dock = DockStyle.Top;
          this.Controls.Add(this.largeViewPanel);
          this.largeViewPanel.BringToFront();
          // No binding is made while initializing or in the designer. EndInit adds the text
          // binding afterwards if LargeView is still set.
          if (!this.DesignMode && !this.initializing)
          {
            Binding textBinding = new Binding("Text", this._field.Table, this._field.ColumnName);
            textBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleToString);
            this.largeViewPanel.Visible = true;
            this.largeViewPanel.DataBindings.Add(textBinding);
          }
        }
        else
        {
          // free up the large display if one exists
          if (this.largeViewPanel != null)
          {
            this.largeViewPanel.MouseEnter -= new System.EventHandler(this.TQDataControl_MouseEnter);
            this.largeViewPanel.DataBindings.Clear();
            this.largeViewPanel.Dispose();
            this.largeViewPanel = null;
          }
        }
        this.AdjustHeight();
        if (this.GaugeVisibilityChanged != null)
        {
          this.GaugeVisibilityChanged(this, new System.EventArgs());
        }
      }
    }
    
    /// <summary>
    /// The total height is the top row plus at most one meter (dial, then chart, then bar, in that
    /// order of precedence) plus the large readout. Example: 32 + gauge 150 + readout 64 = 246. The
    /// meter is sent to the back so it docks below the other parts.
    /// </summary>
    private void AdjustHeight()
    {
      int labelHgt = 0;
      if (this.largeViewPanel != null)
      {
        labelHgt = this.largeViewPanel.Height;
      }
      if (this.gaugeCtrl != null)
      {
        this.Height = this.topPanel.Height + this.gaugeCtrl.Height + labelHgt;
        this.gaugeCtrl.SendToBack();
      }
      else if (this.liveGraph != null)
      {
        this.Height = this.topPanel.Height + this.liveGraph.Height + labelHgt;
        this.liveGraph.SendToBack();

      }
      else if (horizontalBar != null)
      {
        this.Height = this.topPanel.Height + this.horizontalBar.Height + labelHgt;
        this.horizontalBar.SendToBack();
      }
      else
      {
        this.Height = this.topPanel.Height + labelHgt;
      }
    }

    [Description("The incrimental value used by the UpDownControl")]
    [DefaultValue(typeof(decimal), "1.0")]
    public decimal UpDownIncrement
    {
      get
      {
        return upDownIncrement;
      }
      set
      {
        this.upDownIncrement = value;
        if (this.numericUpDownControl != null)
        {
          this.numericUpDownControl.Increment = value;
        }
      }
    }
    private bool horizonalBarGaugeVisible = false;
    [Description("Controls whether or not the Live Graph (chart) is displayed")]
    [DefaultValue(false)]
    public bool HorizontalBarGaugeVisible
    {
      get
      {
        return this.horizonalBarGaugeVisible;
      }
      set
      {
        this.horizonalBarGaugeVisible = value;
        if (value)
        {
          // Only one meter may show at a time, so the other two are switched off first. Each of
          // those calls recomputes the height and raises GaugeVisibilityChanged for itself.
          if (this.GaugeVisible)
            this.GaugeVisible = false;
          if (this.GraphVisible)
            this.GraphVisible = false;
          this.horizontalBar = new HorizonalBarGauge();
          this.horizontalBar.MouseEnter += new System.EventHandler(this.TQDataControl_MouseEnter);
          this.horizontalBar.Dock = DockStyle.Bottom;
          this.Controls.Add(this.horizontalBar);
          this.horizontalBar.SendToBack();
          // The bar's Min is pulled below the field's Maximum before Max is set. This keeps Min at
          // or below Max at each step, so a gauge that checks its range is not given Min greater
          // than Max.
          if (this.horizontalBar.Min > this._field.Maximum)
            this.horizontalBar.Min = this._field.Maximum - 1;
          this.horizontalBar.Max = this._field.Maximum;
          this.horizontalBar.Min = this._field.Minimum;
          // Plain bindings keep the bar's range in step with later changes to the field's Minimum
          // and Maximum.
          this.horizontalBar.DataBindings.Add("Max", this._field, "Maximum");
          this.horizontalBar.DataBindings.Add("Min", this._field, "Minimum");
          if (!this.DesignMode && !this.initializing)
          {
            Binding gaugeBinding = new Binding("Value", this._field.Table, this._field.ColumnName);
            // DoubleInRange formats each table value before it reaches the bar.
            gaugeBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleInRange);
            this.horizontalBar.DataBindings.Add(gaugeBinding);
          }
        }
        else
        {
          // free up the gauge if one exists
          if (this.horizontalBar != null)
            this.FreeHorizontalBar();
        }
        this.AdjustHeight();
        if (this.GaugeVisibilityChanged != null)
        {
          this.GaugeVisibilityChanged(this, new System.EventArgs());
        }
      }
    }
    [Description("Controls whether or not the Live Graph (chart) is displayed")]
    [DefaultValue(false)]
    public bool GraphVisible
    {
      get
      {
        return this.liveGraphVisible;
      }
      set
      {
        liveGraphVisible = value;
        if (value)
        {
          if (this.GaugeVisible)
            this.GaugeVisible = false;
          if (this.horizonalBarGaugeVisible)
            this.HorizontalBarGaugeVisible = false;
          this.liveGraph = new TQResizeChart();
          this.liveGraph.MouseEnter += new System.EventHandler(this.TQDataControl_MouseEnter);
          this.liveGraph.ContextMenuBuilder += new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(this.liveGraph_ContextMenuBuilder);
          // The chart shares the gauge's resize handler, so resizing the chart also recomputes the
          // control's height.
          this.liveGraph.Resize += new System.EventHandler(NeedleGauge_Resize);
          this.liveGraph.Dock = DockStyle.Bottom;
          this.Controls.Add(this.liveGraph);
          this.liveGraph.SendToBack();
          // Same ordering as for the bar meter: the axis minimum is lowered before YMax and YMin
          // are assigned.
          if (this.liveGraph.GraphPane.YAxis.Scale.Min > this._field.Maximum)
            this.liveGraph.GraphPane.YAxis.Scale.Min = this._field.Maximum - 1;
          this.liveGraph.YMax = this._field.Maximum;
          this.liveGraph.YMin = this._field.Minimum;
          this.liveGraph.DataBindings.Add("YMax", this._field, "Maximum");
          this.liveGraph.DataBindings.Add("YMin", this._field, "Minimum");
          this.liveGraph.GraphPane.XAxis.Title.IsVisible = false;
          // Unlike the gauges, the chart is not bound to the table column. It receives each sample
          // through the field's ProcessNewData event.
          _field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(_field_ProcessNewData);
        }
        else
        {
          // free up the chart if one exists
          if (this.liveGraph != null)
            this.FreeLiveChart();
        }
        this.AdjustHeight();
        if (this.GaugeVisibilityChanged != null)
        {
          this.GaugeVisibilityChanged(this, new System.EventArgs());
        }
      }
    }

    public void ClearChart()
    {
      // Starts a new curve on the live chart. Nothing happens when no chart is shown.
      if (this.liveGraph != null)
        this.liveGraph.CreateNewCurve();
    }

    [Description("Controls whether or not the Dial Gauge is displayed")]
    [DefaultValue(false)]
    public bool GaugeVisible
    {
      get
      {
        return this.gaugeVisible;
      }
      set
      {
        this.gaugeVisible = value;
        if (value)
        {
          if (this.GraphVisible)
            this.GraphVisible = false;
          if (this.horizonalBarGaugeVisible)
            this.HorizontalBarGaugeVisible = false;
          this.gaugeCtrl = new NeedleGauge();
          this.gaugeCtrl.BorderStyle = BorderStyle.None;
          this.gaugeCtrl.AutoDivisions = true;
          this.gaugeCtrl.Enabled = true;
          this.gaugeCtrl.MouseEnter += new System.EventHandler(this.TQDataControl_MouseEnter);
          // The gauge's Minimum is moved below the field's Maximum before the range bindings push
          // Maximum and Minimum across.
          if (this.gaugeCtrl.Minimum >= this._field.Maximum)
            this.gaugeCtrl.Minimum = this._field.Maximum - 1;
          this.gaugeCtrl.DataBindings.Add("Maximum", this._field, "Maximum");
          this.gaugeCtrl.DataBindings.Add("Minimum", this._field, "Minimum");
          // The initial needle position comes from the current value, and a null or DBNull value
          // shows as 0. The direct cast to double works only when the stored value is boxed as a
          // double.
          object valobj = this._field.DBValue;
          if (valobj == DBNull.Value || valobj == null)
          {
            gaugeCtrl.Value = 0;
          }
          else
          {
            gaugeCtrl.Value = (double)valobj;
          }
          this.gaugeCtrl.Dock = DockStyle.Bottom;
          this.Controls.Add(this.gaugeCtrl);
          // The Resize handler is attached after the gauge has been added and docked, so the first
          // layout does not run it before the gauge is in place.
          this.gaugeCtrl.Resize += new System.EventHandler(NeedleGauge_Resize);
          if (!this.DesignMode && !this.initializing)
          {
            Binding gaugeBinding = new Binding("Value", this._field.Table, this._field.ColumnName);
            gaugeBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleInRange);
            this.gaugeCtrl.DataBindings.Add(gaugeBinding);
          }
          this.gaugeCtrl.Invalidate();
        }
        else
        {
          // free up the gauge if one exists
          if (this.gaugeCtrl != null)
          {
            this.gaugeCtrl.DataBindings.Clear();
            this.gaugeCtrl.MouseEnter -= new System.EventHandler(this.TQDataControl_MouseEnter);
            this.gaugeCtrl.Resize -= new System.EventHandler(NeedleGauge_Resize);
            this.gaugeCtrl.Dispose();
            this.gaugeCtrl = null;
          }
        }

        this.AdjustHeight();
        if (this.GaugeVisibilityChanged != null)
        {
          this.GaugeVisibilityChanged(this, new System.EventArgs());
        }
      }
    }

    /// <summary>
    /// Draws the caption and units labels into this control's surface. The text, width and height
    /// are corrected on each paint, so changes to Caption and Units appear at the next repaint.
    /// </summary>
    private void TQDataControl_Paint(object sender, PaintEventArgs e)
    {
      if (this.FieldLbl.Text != _field.Caption)
      {
        this.FieldLbl.Text = _field.Caption;
      }
      if (this.FieldLbl.Width != this.FieldLbl.PreferredWidth)
      {
        this.FieldLbl.Width = this.FieldLbl.PreferredWidth;
      }
      
      if(this.FieldLbl.Height != this.ctrlHeight)
      {
        this.FieldLbl.Height = ctrlHeight;
      }
      Rectangle fieldNameRectangle = new Rectangle(2, topPanel.Location.Y, this.FieldLbl.PreferredWidth + 2, ctrlHeight);
      // The caption is drawn only when the invalidated area starts left of its right edge. This
      // avoids rendering HTML text for repaints that fall entirely to its right.
      if (e.ClipRectangle.X < fieldNameRectangle.Right)
      {
        this.FieldLbl.RenderTo(e.Graphics, fieldNameRectangle);
      }

      if (this.UnitsLbl.Text != _field.Units)
      {
          this.UnitsLbl.Text = _field.Units;
      }
      if (this.UnitsLbl.Width != this.UnitsLbl.PreferredWidth)
      {
          this.UnitsLbl.Width = this.UnitsLbl.PreferredWidth;
      }
      if (this.UnitsLbl.Height != this.ctrlHeight)
      {
          this.UnitsLbl.Height = ctrlHeight;
      }


      // The units label starts 4 pixels after the caption's drawn area, which itself starts at x =
      // 2 and is caption width + 2 wide. Example: caption 100 gives a caption area from 2 to 104
      // and units starting at 106.
      Rectangle unitNameRectangle = new Rectangle(this.FieldLbl.PreferredWidth + 6, topPanel.Location.Y, this.UnitsLbl.PreferredWidth, ctrlHeight);
      if (e.ClipRectangle.X < unitNameRectangle.Right)
      {
        if (e.ClipRectangle.Right > unitNameRectangle.Left)
        {
          this.UnitsLbl.RenderTo(e.Graphics, unitNameRectangle);
        }
      }

      // While any meter or the readout is shown, a frame is drawn round the whole control. A
      // dotted pen marks the focused control.
      if (gaugeVisible || largeView || liveGraphVisible || horizonalBarGaugeVisible)
      {
        Pen pen;
        if (this.IsFocus())
        {
          pen = new Pen(System.Drawing.Color.Black);
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        }
        else
        {
          pen = new Pen(System.Drawing.Color.Black);
        }
        // The top edge is skipped when the previous sibling shows a dial or large readout. That
        // sibling's bottom line already occupies this edge, so two stacked frames share one line.
        // The code uses this.Parent without a null check and so assumes a parent exists while
        // painting.
        int index = this.Parent.Controls.IndexOf(this);
        bool drawTopLine = true;

        if (index > 0)
        {
          Control c = this.Parent.Controls[index - 1];
          TQDataControl tQDataControl = c as TQDataControl;
          if (tQDataControl != null)
          {
            if (tQDataControl.GaugeVisible || tQDataControl.LargeView)
            {
              drawTopLine = false;
            }
          }
        }
        if (drawTopLine)
        {
          e.Graphics.DrawLine(pen, new Point(0, 0), new Point(this.Width, 0));
        }
        e.Graphics.DrawLine(pen, new Point(0, 0), new Point(0, this.Height));
        e.Graphics.DrawLine(pen, new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height));
        e.Graphics.DrawLine(pen, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));
        pen.Dispose();
      }
      else 
      if (this.IsFocus())
      {
        // if there's a gauge then it shows the selection around the gauge instead
        ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, ButtonBorderStyle.Dotted);
      }
    }

    private bool IsFocus()
    {
      // Focus on either the export checkbox or the active editor counts as the control being
      // focused.
      return (this.LogCheckBox.Focused || ((this.editControl != null) && this.editControl.Focused));
    }

    [Description("Default string to appear in TextBox")]
    [DefaultValue("Your text here")]
    public string DefaultText
    {
      get 
      {
        return this._defaultText; 
      }
      set 
      { 
        this._defaultText = value;
        if (this.regularTextBox != null)
        {
            this.regularTextBox.Text = value;
        }
        // When the field holds a string, the default text is also written to the first table row,
        // which this control treats as the current value.
        if (this._field.Table != null && this._field.Table.Rows.Count > 0   && this._field.DataType == typeof(string))
        {
            DataRow row = this._field.Table.Rows[0];
            row.BeginEdit();
            row[this._field] = value;
            row.EndEdit();
        }
      }
    }

    [Description("If using UpDownControl, this is the default value for the field")]
    [DefaultValue(0)]
    public decimal DefaultDataVal
    {
      get
      {
        return defaultDataVal;
      }
      set
      {
        defaultDataVal = value;
        if (numericUpDownControl != null)
        {
          // The up-down range is widened to take in the default, since setting Value outside
          // Minimum and Maximum throws. Only one bound is widened, because a value cannot lie
          // beyond both.
          if (value > numericUpDownControl.Maximum)
          {
            numericUpDownControl.Maximum = value;
          }
          else if (value < numericUpDownControl.Minimum)
          {
            numericUpDownControl.Minimum = value;
          }

          numericUpDownControl.Value = value;
        }
        if (_field.MapToText && comboBox != null)
        {
          // For a text-mapped field, the default selects the nearest entry that allows selection.
          int i = this._field.ClosestSelectableTextMapIndex((double)defaultDataVal);
          comboBox.SelectedIndex = i;
        }
      }
    }

    [Browsable(false)]
    public Control DisplayControl
    {
      get
      {
        return editControl;
      }
    }

    [Browsable(false)]
    [DefaultValue(false)]
    public bool AddedByUserAtRuntime
    {
      get
      {
        return addedByUserAtRuntime;
      }
      set
      {
        addedByUserAtRuntime = value;

        if (value)
        {
          AssignToolTip("Right click to display shortcut menu");
        }
      }
    }

    /// <summary>
    /// The width is that of the right-docked panel that holds the editor.
    /// </summary>
    [DefaultValue(84)]
    public int EditControlWidth
    {
      get { return tqPanel1.Width; }
      set { tqPanel1.Size = new System.Drawing.Size(value, tqPanel1.Height); }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    public bool UserControl
    {
      get { return useUpDownControl; }
      set
      {
        useUpDownControl = value;
        _field.UserEditable = value || Field.Calculation != null;
        if (value)
          this.AssignToolTip("Right click to display shortcut menu");
        if (useUpDownControl)
        {
            // String fields get a free-text box, text-mapped fields a drop-down list, and all
            // other fields a numeric up-down. Each editor is created once and reused when this is
            // switched on again.
            if (this._field.DataType == typeof(string))
            {
                if (regularTextBox == null)
                {
                    regularTextBox = new TQEditTextBox();
                    regularTextBox.BorderStyle = BorderStyle.FixedSingle;
                    regularTextBox.Font = this.Font;
                    regularTextBox.Size = this.textBox1.Size;
                    regularTextBox.TextAlign = HorizontalAlignment.Right;
                    // The MouseClick and LostFocus handlers written for the up-down are reused for
                    // the string editor, so a click or focus loss is reported to the hosting form
                    // in the same way.
                    regularTextBox.MouseDown += regularTextBox_MouseDown;
                    regularTextBox.TextChanged += regularTextBox_TextChanged;
                    regularTextBox.MouseClick += new MouseEventHandler(numericUpDownControl_MouseClick);
                    regularTextBox.LostFocus += new EventHandler(numericUpDownControl_LostFocus);
                }
                regularTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                regularTextBox.Parent = tqPanel1;
                int yPos = 0;
                if ((tqPanel1.Height - regularTextBox.Height) == 1)
                    yPos = 1;
                else
                    yPos = Math.Max(0, (tqPanel1.Height - regularTextBox.Height) / 2);
                regularTextBox.Location = new Point(0, yPos);

                regularTextBox.Show();
                this.textBox1.Hide();
                regularTextBox.ReadOnly = false;
                this.editControl = regularTextBox;
            }
            else if (this._field.MapToText)
            {
                // create the combo box if it hasn't already been created
                if (comboBox == null)
                {
                  comboBox = new ComboBoxNoF4();
                  comboBox.MouseEnter += new EventHandler(TQDataControl_MouseEnter);

                  comboBox.SelectedIndexChanged += new EventHandler(this.comboBox_SelectedIndexChanged);
                  comboBox.TabStop = false;
                  comboBox.MouseClick += new MouseEventHandler(comboBox_MouseClick);
                  comboBox.LostFocus += new EventHandler(numericUpDownControl_LostFocus);
                  comboBox.Margin = new System.Windows.Forms.Padding(0);
                  comboBox.Font = Font;
                }
                // The list is rebuilt every time, so edits to the text map take effect when this
                // is switched on again.
                comboBox.Items.Clear();
                int longestWidth = 0;
                Graphics gr = comboBox.CreateGraphics();
                try
                {
                  // only text map entries that allow selection are offered in the combo box
                  if (this._field.TextMapCollection != null)
                  {
                    for (int i = 0; i < this._field.TextMapCollection.Count; i++)
                    {
                      if (this._field.TextMapCollection[i].SelectionAllowed)
                      {
                        comboBox.Items.Add(new ComboBoxItem<double>(this._field.TextMapCollection[i].Text, this._field.TextMapCollection[i].Value));

                        int sz = (int)gr.MeasureString(this._field.TextMapCollection[i].Text, this.Font).Width;
                        if (sz > longestWidth)
                        {
                          longestWidth = sz;
                        }
                      }
                    }
                  }
                }
                finally
                {
                  gr.Dispose();
                }

                // 18 pixels are added beyond the longest measured entry text to leave room for the
                // drop-down button. Example: widest entry 70 gives 88, and that is used only if it
                // exceeds the text box width.
                longestWidth += 18;

                // Anchoring is removed while the size is set and restored afterwards, so the panel
                // resize does not stretch the combo box at the same time.
                comboBox.Anchor = AnchorStyles.None;
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                if (longestWidth <= textBox1.Width)
                {
                  this.comboBox.Size = this.textBox1.Size;
                }
                else
                {
                  comboBox.Size = new Size(longestWidth, textBox1.Height);
                }
                // The holding panel grows to the combo width plus 4 pixels, so a wide list also
                // widens EditControlWidth.
                tqPanel1.Size = new System.Drawing.Size(comboBox.Width + 4, tqPanel1.Height);
                comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                comboBox.Parent = tqPanel1;
                int yPos = 0;
                if ((tqPanel1.Height - comboBox.Height) == 1)
                  yPos = 1;
                else
                  yPos = Math.Max(0, (tqPanel1.Height - comboBox.Height) / 2);
                comboBox.Location = new Point(0, yPos);
                int i2 = this._field.ClosestSelectableTextMapIndex((double)defaultDataVal);
                // The closest index is counted over selectable entries. An index beyond the list
                // clears the selection instead of throwing.
                if (i2 < comboBox.Items.Count)
                {
                  comboBox.SelectedIndex = i2;
                }
                else
                {
                  comboBox.SelectedIndex = -1;
                }
                this.editControl = comboBox;
              }
            else
            {
                if (numericUpDownControl == null)
                {
                    // create the numeric up-down control if it hasn't already been created
                    numericUpDownControl = new FixedNumericUpDown();
                    numericUpDownControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                    numericUpDownControl.Parent = tqPanel1;

                    // Under Mono right-aligned digits sit under the spin buttons.
#if !__MonoCS__
                    numericUpDownControl.TextAlign = HorizontalAlignment.Right;
#endif
                    // The range is set before Value. The numeric up-down throws when Value falls
                    // outside Minimum and Maximum, so defaultDataVal has to lie in the field's
                    // range here.
                    numericUpDownControl.Minimum = (decimal)_field.Minimum;
                    numericUpDownControl.Maximum = (decimal)_field.Maximum;
                    numericUpDownControl.Increment = this.upDownIncrement;
                    numericUpDownControl.DecimalPlaces = this._field.DecimalPlaces;
                    numericUpDownControl.Value = defaultDataVal;
                    numericUpDownControl.Size = this.textBox1.Size;
                    int yPos = 0;
                    if ((tqPanel1.Height - numericUpDownControl.Height) == 1)
                        yPos = 1;
                    else
                        yPos = Math.Max(0, (tqPanel1.Height - numericUpDownControl.Height) / 2);
                    numericUpDownControl.Location = new Point(0, yPos);
                    numericUpDownControl.ValueChanged += new EventHandler(this.numericUpDownControl_ValueChanged);
                    numericUpDownControl.Validating += new System.ComponentModel.CancelEventHandler(this.numericUpDownControl_Validating);
                    numericUpDownControl.MouseEnter += new EventHandler(TQDataControl_MouseEnter);
                    numericUpDownControl.TabStop = false;  // do not remove this otherwise number is not committed properly to the grid
                    numericUpDownControl.MouseClick += new MouseEventHandler(numericUpDownControl_MouseClick);
                    numericUpDownControl.KeyPress += new KeyPressEventHandler(numericUpDownControl_KeyPress);
                    numericUpDownControl.LostFocus += new EventHandler(numericUpDownControl_LostFocus);
                    // These subscriptions keep the range tooltip current. They are removed when
                    // the up-down is dropped.
                    _field.MinimumChanged += new EventHandler(_field_MinimumChanged);
                    _field.MaximumChanged += new EventHandler(_field_MaximumChanged);
                    SetUpDownToolTip();
                }
                editControl = numericUpDownControl;
            }

            // clear any bindings to the textbox
            this.textBox1.DataBindings.Clear();

            // display the edit control
            editControl.Show();
        }
        else
        {
          // use the text box
          editControl = this.textBox1;
          // The text box goes back to read-only display with the caption's font.
          textBox1.Font = Label.Font;
          textBox1.ReadOnly = true;

          // hide the numeric up-down control if it was created         
          if (numericUpDownControl != null)
          {
            numericUpDownControl.DataBindings.Clear();
            numericUpDownControl.Hide();
            numericUpDownControl.ValueChanged -= new EventHandler(this.numericUpDownControl_ValueChanged);
            numericUpDownControl.Validating -= new System.ComponentModel.CancelEventHandler(this.numericUpDownControl_Validating);
            numericUpDownControl.MouseEnter -= new EventHandler(TQDataControl_MouseEnter);
            _field.MinimumChanged  -= new EventHandler(_field_MinimumChanged);
            _field.MaximumChanged -= new EventHandler(_field_MaximumChanged);
            // When the up-down is dropped, it is disposed and its reference cleared. A later
            // switch back creates a new one.
            numericUpDownControl.Dispose();
            numericUpDownControl = null;
          }

          if (comboBox != null)
          {
            comboBox.DataBindings.Clear();
            comboBox.Hide();
          }
        }

        this.textBox1.Visible = !this.useUpDownControl;
        this.editControl.BringToFront();
        if (this.numericUpDownControl != null)
        {
          this.numericUpDownControl.Visible = this.useUpDownControl;
        }
        // The binding follows the choice of editor: the text box binds to the column, and the
        // other editors write their value into the row instead.
        this.BindDataControl();
        if (_field.DataType == typeof(string))
        {
            // An empty default is used when the caption font is not Segoe UI. The resulting text
            // is always written into the first row outside the designer, which needs that row to
            // exist.
            if (this.Label.Font.Name != "Segoe UI")
            {
                this._defaultText = "";
            }
            if (this.regularTextBox != null)
            {
                this.regularTextBox.Text = this._defaultText;
            }
            if (!this.DesignMode)
            {
                DataRow row = _field.Table.Rows[0];
                row.BeginEdit();
                row[_field] = this._defaultText;
                row.EndEdit();
            }
        }
      }
    }

    /// <summary>
    /// Hides Control.Update without the new keyword, and moves focus to the checkbox instead of
    /// forcing a repaint. Calls made through a Control reference still run the base method.
    /// </summary>
    public void Update()
    {
      this.LogCheckBox.Focus();
    }

    /// <summary>
    /// Causes the data to be sychronized between the data control
    /// and appropriate field value
    /// </summary>
    public void UpdateFieldValue()
    {
      // Writes the current value back onto itself inside an edit, so the row's change handling
      // runs without changing the value. Needs at least one row.
      DataRow row = _field.Table.Rows[0];
      row.BeginEdit();
      row[_field] = row[_field];
      row.EndEdit();
    }

    /// <summary>
    /// Losing focus tells the hosting form about the focus change and repaints the focus frame.
    /// </summary>
    private void numericUpDownControl_LostFocus(object sender, EventArgs e)
    {
      this.NotifyFormAboutChange();
      this.Invalidate();
    }

    private void comboBox_MouseClick(object sender, MouseEventArgs e)
    {
      NotifyFormAboutChange();
    }

    private void numericUpDownControl_KeyPress(object sender, KeyPressEventArgs e)
    {
      //Selection lost! DataGrid loses selection upon enter key
      //hence I have to manually select LogCheckbox to keep
      //datagrid selection active.

      if (e.KeyChar == (char)Keys.Return || e.KeyChar == (char)Keys.Escape)
      {
        this.LogCheckBox.Focus();
      }
    }

    private void numericUpDownControl_MouseClick(object sender, MouseEventArgs e)
    {
      NotifyFormAboutChange();
    }

    #region ITQDataControl Members

    [Browsable(false)]
    public bool DesignTime
    {
      get
      {
        return this.DesignMode;
      }
    }

    public TQTextBox TextBox
    {
      get { return textBox1; }
    }
    [Browsable(false)]
    public override System.Windows.Forms.AnchorStyles Anchor
    {
      get
      {
        return base.Anchor;
      }
      set
      {
        base.Anchor = value;
      }
    }

    [Browsable(false)]
    public override System.Windows.Forms.DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        base.Dock = value;
      }
    }

    [Browsable(true)]
    public override System.Drawing.Color ForeColor
    {
      get
      {
        return base.ForeColor;
      }
      set
      {
        base.ForeColor = value;
        this.FieldLbl.ForeColor = value;
        this.UnitsLbl.ForeColor = value;
      }
    }

    public Control Label
    {
      get
      {
        return FieldLbl;
      }
    }

    public void SelectCheckBox()
    {
      LogCheckBox.Focus();
    }

    #endregion
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.contextMenu1 = new ContextMenuStrip(this.components);
      this.topPanel = new TQPanel();
      this.splitter1 = new TQSplitter();
      this.tqPanel1 = new TQPanel();
      this.textBox1 = new TQTextBox();
      this.LogCheckBox = new System.Windows.Forms.CheckBox();
      this.topPanel.SuspendLayout();
      this.tqPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // contextMenu1
      // 
      this.contextMenu1.Name = "contextMenu1";
      this.contextMenu1.Size = new System.Drawing.Size(61, 4);
      this.contextMenu1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu1_Popup);

      // 
      // topPanel
      // 
      this.topPanel.BackColor = System.Drawing.Color.Transparent;
      this.topPanel.ContextMenuStrip = this.contextMenu1;
      this.topPanel.Controls.Add(this.splitter1);
      this.topPanel.Controls.Add(this.tqPanel1);
      this.topPanel.Controls.Add(this.LogCheckBox);
      this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.topPanel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.topPanel.Location = new System.Drawing.Point(0, 0);
      this.topPanel.Name = "topPanel";
      this.topPanel.Size = new System.Drawing.Size(232, 32);
      this.topPanel.TabIndex = 5;
      this.topPanel.DoubleClick += new EventHandler(TQDataControl_DoubleClick);
      // 
      // splitter1
      // 
      this.splitter1.BackColor = System.Drawing.SystemColors.Control;
      this.splitter1.Cursor = System.Windows.Forms.Cursors.VSplit;
      this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
      this.splitter1.Location = new System.Drawing.Point(120, 0);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 32);
      this.splitter1.TabIndex = 10;
      this.splitter1.TabStop = false;
      // 
      // tqPanel1
      // 
      this.tqPanel1.ContextMenuStrip = this.contextMenu1;
      this.tqPanel1.Controls.Add(this.textBox1);
      this.tqPanel1.Dock = System.Windows.Forms.DockStyle.Right;
      this.tqPanel1.Location = new System.Drawing.Point(123, 0);
      this.tqPanel1.Name = "tqPanel1";
      this.tqPanel1.Size = new System.Drawing.Size(84, 32);
      this.tqPanel1.TabIndex = 9;
      this.tqPanel1.DoubleClick += new EventHandler(TQDataControl_DoubleClick);
      // 
      // textBox1
      // 
      this.textBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.textBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
      this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.textBox1.ContextMenuStrip = this.contextMenu1;
      this.textBox1.Cursor = System.Windows.Forms.Cursors.Default;
      this.textBox1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBox1.Location = new System.Drawing.Point(0, 6);
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.Size = new System.Drawing.Size(80, 18);
      this.textBox1.TabIndex = 5;
      this.textBox1.TabStop = false;
      this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.textBox1.WordWrap = false;
      this.textBox1.DoubleClick += new System.EventHandler(this.TQDataControl_DoubleClick);
      // 
      // LogCheckBox
      // 
      this.LogCheckBox.ContextMenuStrip = this.contextMenu1;
      this.LogCheckBox.Dock = System.Windows.Forms.DockStyle.Right;
      this.LogCheckBox.Location = new System.Drawing.Point(207, 0);
      this.LogCheckBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
      this.LogCheckBox.Name = "LogCheckBox";
      this.LogCheckBox.Size = new System.Drawing.Size(25, 32);
      this.LogCheckBox.TabIndex = 3;
      this.toolTip1.SetToolTip(this.LogCheckBox, "The checkbox indicates whether or not this data is to be exported");
      this.LogCheckBox.Click += new System.EventHandler(this.LogCheckBox_Click_1);
      // 
      // TQDataControl
      // 
      this.ContextMenuStrip = this.contextMenu1;
      this.Controls.Add(this.topPanel);
      this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
      this.Name = "TQDataControl";
      this.Size = new System.Drawing.Size(232, 32);
      this.DoubleClick += new System.EventHandler(this.TQDataControl_DoubleClick);
      this.topPanel.ResumeLayout(false);
      this.tqPanel1.ResumeLayout(false);
      this.tqPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
    #region ISupportInitialize Members

    /// <summary>
    /// Notify data control that the field value has been initialized and can be used for data binding.
    /// </summary>
    public void BeginInit()
    {
      this.initializing = true;
    }

    /// <summary>
    /// Notify data control that initialization is complete allowing data binding to proceed.
    /// </summary>
    public void EndInit()
    {
      this.initializing = false;
      if (!this.DesignMode)
      {
        // Values given in the designer are applied only now that initialization has ended, so the
        // up-down gets its default once the range bindings are in place.
        if (this.useUpDownControl && (this.numericUpDownControl != null))
        {
          this.numericUpDownControl.Value = defaultDataVal;
        }
        // A calculated field binds its inputs and computes once. Because this runs before the
        // bindings below, the first bound value already shows the result.
        if (this._field.Calculation != null)
        {
          this._field.Calculation.BindData();
          this._field.Calculation.Calculate();
        }
        // Bindings were skipped while initializing, so each shown view binds here. The setters and
        // this method both add a binding, so this one stands alone only when the setter ran during
        // initialization.
        if (!this.DesignMode && !this.initializing)
        {
          if(this.gaugeVisible)
          {
            Binding gaugeBinding = new Binding("Value", this._field.Table, this._field.ColumnName);
            gaugeBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleInRange);
            this.gaugeCtrl.DataBindings.Add(gaugeBinding);
          }
          if (this.horizonalBarGaugeVisible)
          {
            Binding gaugeBinding = new Binding("Value", this._field.Table, this._field.ColumnName);
            gaugeBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleInRange);
            this.horizontalBar.DataBindings.Add(gaugeBinding);
          }
          if (this.largeView)
          {
            Binding textBinding = new Binding("Text", this._field.Table, this._field.ColumnName);
            textBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleToString);
            this.largeViewPanel.DataBindings.Clear();
            this.largeViewPanel.Visible = true;
            this.largeViewPanel.DataBindings.Add(textBinding);
          }
        }

        // create data bindings for the text box and up/down required for TQDataseries class
        // which doesn't allow data binding to occur when the field properties are created (NOTE this is a hack)
        this.BindDataControl();
      }
    }
    #endregion

    public void UnBindDataControl()
    {
      // Uses the non-short-circuit & between the first two tests, so both are always evaluated.
      // Both are simple reads, so the result is unchanged.
      if (!this.DesignMode & (editControl != null) && !initializing)
      {
        // if the old edit control is the numeric up-down control then these data bindings not cleared
        if (this.editControl is TextBox)
        {
          // NOTE up/down control is bound to the text box not the data object; this is the case so that user can edit parameters controlled by auto-menu
          if (this.numericUpDownControl != null)
          {
            this.numericUpDownControl.DataBindings.Clear();
          }
          this.editControl.DataBindings.Clear();
        }
        else if (this.editControl is NumericUpDown)
        {
          textBox1.DataBindings.Clear();
          this.editControl.DataBindings.Clear();
        }
        else
        {
          textBox1.DataBindings.Clear();
          this.editControl.DataBindings.Clear();
        }
      }
      if (useUpDownControl && !this._field.MapToText && this.numericUpDownControl != null)
      {
        numericUpDownControl.DataBindings.Clear();
      }
    }
    /// <summary>
    /// Only the read-only text box is bound to the table column. The up-down and combo box write
    /// their current value into row 0 once and then update it from their own change handlers.
    /// </summary>
    public void BindDataControl()
    {
      // create data bindings for the text box and up/down required for TQDataseries class
      // which doesn't allow data binding to occur when the field properties are created (NOTE this is a hack)
      if (!this.DesignMode && (this.editControl != null) && !initializing)
      {
        if (this.editControl is TextBox)
        {
          // NOTE up/down control is bound to the text box not the data object; this is the case so that user can edit parameters controlled by auto-menu
          if (this.numericUpDownControl != null)
          {
            this.numericUpDownControl.DataBindings.Clear();
          }
          this.editControl.DataBindings.Clear();
          this.editControl.Visible = true;
          Binding textBinding = new Binding("Text", this._field.Table, this._field.ColumnName);
          // Display only: under Mono a validating close would write the shown text back and fail.
          textBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;

          // Text fields are shown as they are. Other fields go through DoubleToString formatting.
          if (!(this._field is TQTextField))
          {
            textBinding.Format += new System.Windows.Forms.ConvertEventHandler(this._field.DoubleToString);
          }
          
          // don't bind the editable text box to the data field
          if (!(this.editControl is TQEditTextBox))
          {
              this.editControl.DataBindings.Add(textBinding);
          }
        }
        else if (this.editControl is NumericUpDown)
        {
          textBox1.DataBindings.Clear();
          if (this._field.ColumnName.Length != 0)
          {
            // The up-down's value is pushed into the row here, so the field starts from what the
            // editor shows and not the other way round.
            this._field.Table.Rows[0][this._field.ColumnName] = this.numericUpDownControl.Value;
          }
          this.editControl.DataBindings.Clear();
          this.editControl.Visible = true;
        }
        else  // check for combo box
        {
          textBox1.DataBindings.Clear();
          if (this._field.ColumnName.Length != 0)
          {
              if (this.comboBox != null && comboBox.SelectedIndex >= 0)
              {
                  this._field.Table.Rows[0][this._field.ColumnName] = (this.comboBox.SelectedItem as ComboBoxItem<double>).Value;
              }
          }
          this.editControl.DataBindings.Clear();
          this.editControl.Visible = true;
        }
      }
      // DecimalPlaces is bound first, then Minimum and Maximum, following the note below about
      // clamping.
      if (useUpDownControl && !this._field.MapToText && this.numericUpDownControl != null)
      {
        // NOTE: it's important to bind the minimum and maximum last because databinding 
        // can cause min max value conversion to be clamped inappropriately
        numericUpDownControl.DataBindings.Add("DecimalPlaces", _field, "DecimalPlaces");
        numericUpDownControl.DataBindings.Add("Minimum", _field, "Minimum");
        numericUpDownControl.DataBindings.Add("Maximum", _field, "Maximum");
      }
    }

    private void contextMenu1_Popup(object sender, System.EventArgs e)
    {
      PopulateContextMenu(this.contextMenu1);
    }

    /// <summary>
    /// Rebuilds the menu each time it opens. Separators are added only when the group before them
    /// added items, tracked by startIndex.
    /// </summary>
    private void PopulateContextMenu(ContextMenuStrip popupMenu)
    {
      popupMenu.Items.Clear();
      ToolStripItem mi;
      mi = new UserDrawMenuStripItem(Label.Font.Name, _field.Caption);
      popupMenu.Items.Add(mi);

      // ----------------------------------------------------------------------------------
      popupMenu.Items.Add(new ToolStripSeparator());
      int startIndex = popupMenu.Items.Count;
      if (GaugeVisible)
      {
        mi = new ToolStripMenuItem("Hide Dial Meter");
        mi.Click += new EventHandler(this.ShowHideGauge);
        popupMenu.Items.Add(mi);
      }
      else if (!_field.MapToText && _field.DataType != typeof(string))
      {
        mi = new ToolStripMenuItem("Show Dial Meter");
        mi.Click += new EventHandler(this.ShowHideGauge);
        popupMenu.Items.Add(mi);
      }
      if (this.horizonalBarGaugeVisible)
      {
        mi = new ToolStripMenuItem("Hide Bar Meter");
        mi.Click += new EventHandler(this.ShowHideBarGauge);
        popupMenu.Items.Add(mi);
      }
      else if (!_field.MapToText && _field.DataType != typeof(string))
      {
        mi = new ToolStripMenuItem("Show Bar Meter");
        mi.Click += new EventHandler(this.ShowHideBarGauge);
        popupMenu.Items.Add(mi);
      }
      if (liveGraphVisible)
      {
        mi = new ToolStripMenuItem("Hide Time Plot");
        mi.Click += new EventHandler(ShowHideChart);
        popupMenu.Items.Add(mi);
      }
      else if (!_field.MapToText && _field.DataType != typeof(string))
      {
        mi = new ToolStripMenuItem("Show Time Plot");
        mi.Click += new EventHandler(ShowHideChart);
        popupMenu.Items.Add(mi);
      }

      mi = null;
      if (LargeView)
      {
        mi = new ToolStripMenuItem("Hide Large Display");
      }
      else if (this._field.DataType != typeof(string))
      {
      mi = new ToolStripMenuItem("Show Large Display");
      }
      if (mi != null)
      {
          mi.Click += new EventHandler(this.ShowHideLargeView);
          popupMenu.Items.Add(mi);
      }      
      if (popupMenu.Items.Count > startIndex)
        popupMenu.Items.Add("-");
      // Zeroing is offered only for calculated fields with a nonzero value before the shift, and
      // only when the row holds a value. Field settings decide whether the item may appear at all.
      if (Field.AllowCalibration || addedByUserAtRuntime)
      {
        if (Field.Calculation != null && Field.PreShiftValue != 0 && Field.Table.Rows[0][Field.ColumnName] != System.DBNull.Value)
        {
          mi = new ToolStripMenuItem("Set zero offset");
          mi.Click += new EventHandler(this.CalibateZero);
          popupMenu.Items.Add(mi);
        }
      }
      if (Field.Calculation != null && Field.DataOffset != 0)
      {
        mi = new ToolStripMenuItem("Reset zero offset");
        mi.Click += new EventHandler(this.ResetCalibation);
        popupMenu.Items.Add(mi);

      }
      startIndex = popupMenu.Items.Count;
      mi = new ToolStripMenuItem("Customise field");
      mi.Click += new EventHandler(this.CustimizeClick);
      popupMenu.Items.Add(mi);
      if (addedByUserAtRuntime)
      {
        mi = new ToolStripMenuItem("Delete field");
        mi.Click += new EventHandler(this.DeleteFieldClick);
        popupMenu.Items.Add(mi);
      }
      if (popupMenu.Items.Count > startIndex)
        popupMenu.Items.Add("-");
      startIndex = popupMenu.Items.Count;
      ((TQDataTable)_field.Table).TQDataSource.SetupMenuChartOptions(_field, popupMenu);
      if (popupMenu.Items.Count > startIndex)
        popupMenu.Items.Add("-");
      mi = new ToolStripMenuItem("Select All Fields");
      mi.Click += new EventHandler(this.SelectAllClick);
      popupMenu.Items.Add(mi);
      mi = new ToolStripMenuItem("Deselect All Fields");
      mi.Click += new EventHandler(this.DeSelectAllClick);
      popupMenu.Items.Add(mi);

    }

    private void SelectDeselectAllFields(bool select)
    {
      // Export selection covers every table in the data set. Only controls placed directly in a
      // TQGroupBox that owns a table are reached.
      foreach (TQDataTable dt in _field.Table.DataSet.Tables)
      {
        if (dt.ParentCtrl != null)
        {
          Control ctrl = (Control)dt.ParentCtrl;
          ELNODOR.UI.Containers.TQGroupBox group = ctrl as ELNODOR.UI.Containers.TQGroupBox;
          if (group != null)
          {
            foreach (Control c in group.Controls)
            {
              if (c is TQDataControl)
              {
                (c as TQDataControl)._field.ExportValue = select;
              }
              else if (c is TQDataGridXHTML)
              {
                (c as TQDataGridXHTML).ExportAll(select);
              }
            }
          }
        }
      }
    }
    
    private void SelectAllClick(object sender, System.EventArgs e)
    {
      this.SelectDeselectAllFields(true);
    }
    private void DeSelectAllClick(object sender, System.EventArgs e)
    {
      this.SelectDeselectAllFields(false);
    }

    private void ShowHideGauge(object sender, System.EventArgs e)
    {
      this.GaugeVisible = !this.GaugeVisible;
    }

    private void ShowHideBarGauge(object sender, System.EventArgs e)
    {
      this.HorizontalBarGaugeVisible = !this.HorizontalBarGaugeVisible;
    }

    private void ShowHideChart(object sender, System.EventArgs e)
    {
      this.GraphVisible = !this.GraphVisible;
    }

    private void ShowHideLargeView(object sender, System.EventArgs e)
    {
      this.LargeView = !this.LargeView;
    }
    private void CalibateZero(object sender, System.EventArgs e)
    {
      if (_field.Calculation != null && _field.PreShiftValue != 0 && _field.Table.Rows[0][_field.ColumnName] != System.DBNull.Value)
      {
        // The offset cancels the raw value. Example: a value of 2.5 before the shift gives an
        // offset of -2.5, so the recalculated reading is zero.
        _field.DataOffset = -1 * _field.PreShiftValue;
        _field.Calculation.Calculate();
      }
    }
    private void ResetCalibation(object sender, System.EventArgs e)
    {
      _field.DataOffset = 0;
      _field.Calculation.Calculate();
    }


    PropertyForm propertyForm;
    private void CustimizeClick(object sender, System.EventArgs e)
    {
      propertyForm = new PropertyForm();
      propertyForm.SetHelpFile(((TQDataTable)this._field.Table).TQDataSource.HelpFile, "19");
      propertyForm.Icon = ((TQDataTable)this._field.Table).TQDataSource.Icon;
      propertyForm.EditObject = this._field;
      // While the dialog is open, changes to the range refresh its property grid. The finally
      // block unhooks them even when the dialog throws.
      this._field.MinimumChanged += new EventHandler(this._field_PropertyMinimumChanged);
      this._field.MaximumChanged += new EventHandler(this._field_PropertyMaximumChanged);
      try
      {
        propertyForm.ShowDialog();
      }
      finally 
      {
        this._field.MinimumChanged -= new EventHandler(this._field_PropertyMinimumChanged);
        this._field.MaximumChanged -= new EventHandler(this._field_PropertyMaximumChanged);
        propertyForm = null;
      }
      // After editing, editable plain fields get an editor and calculated fields drop theirs. A
      // field that is no longer editable keeps its current mode.
      if (this._field.UserEditable)
      {
        if (Field.Calculation == null)
        {
          if (!this.UserControl)
          {
            this.UserControl = true;
          }
        }
        else if (Field.Calculation != null && this.UserControl)
        {
          this.UserControl = false;
        }
      }
      this.Invalidate();
    }

    private void _field_PropertyMaximumChanged(object sender, EventArgs e)
    {
      if (this.propertyForm != null)
      {
        this.propertyForm.RefreshGrid();
      }
    }

    private void _field_PropertyMinimumChanged(object sender, EventArgs e)
    {
      if (this.propertyForm != null)
      {
        this.propertyForm.RefreshGrid();
      }
    }

    private void DeleteFieldClick(object sender, System.EventArgs e)
    {
      bool fieldInUse = false;
      TQDataSource ds = ((TQDataTable)_field.Table).TQDataSource;
      // A field that any calculation refers to cannot be deleted. The breaks stop the search at
      // the first reference found.
      foreach (TQDataTable dt in ds.TQDataSet.Tables)
      {
        foreach (TQField f in dt.Columns)
        {
          if(f.Calculation != null)
          {
            foreach (RefFieldItem item in f.Calculation.RefFieldsCollection)
            {
              if (item.Field == _field)
              {
                fieldInUse = true;
                break;
              }
            }
            if(fieldInUse)
            {
              break;
            }
          }
        }
        if (fieldInUse)
        {
          break;
        }
      }
      if (fieldInUse)
      {
        MessageBox.Show("The field can not be deleted as it is referenced by a calculated field.", "Unable to Delete Field", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
      if (MessageBox.Show( "Are you sure that you want to delete this field?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
      {
        // The control is unbound and its dial removed before it leaves its parent. The data source
        // then resynchronizes its tables and marks the settings as changed, and the control is
        // disposed.
        this.UnBindDataControl();
        this.GaugeVisible = false;
        TQDataTable table = (TQDataTable)_field.Table;
        this.Parent.Controls.Remove(this);
        if (table != null)
        {
          table.TQDataSource.SyncTables();
          table.TQDataSource.FieldPropertyChanged = true;
        }
        this.Dispose();
                }
            }
    private void AssignToolTip(string tip)
    {
      this.toolTip1.SetToolTip(this, tip);
      this.toolTip1.SetToolTip(this.topPanel, tip);
      this.toolTip1.SetToolTip(this.textBox1, tip);
    }

    private bool doNotAffectChangedFlag;
    [DefaultValue(false)]
    public bool DoNotAffectChangedFlag
    {
      get { return doNotAffectChangedFlag; }
      set { doNotAffectChangedFlag = value; }
    }


    public event InputChangeEventHandler UserInputChange;
    public delegate void InputChangeEventHandler(object sender, InputChangeArgs e);
    public delegate void ComboSelectionHandler(object sender, int index);



    private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Every change to the selection, including one made in code, writes the value to row 0 and
      // marks the data source as changed unless DoNotAffectChangedFlag is set.
      ComboBox cb = sender as ComboBox;
      if (cb != null)
      {
        if (this.comboBox.SelectedIndex >= 0 )
        {
          if (_field != null && _field.Table != null && _field.Table.Rows.Count > 0)
          {
            
            DataRow row = _field.Table.Rows[0];
            row.BeginEdit();
            double val = (this.comboBox.SelectedItem as ComboBoxItem<double>).Value;
            row[_field] = val;
            row.EndEdit();

            if (this.liveGraph != null)
            {
              // Pass the value through the fields ProcessNewData event handler
              _field.FireProcessNewData(this.comboBox.SelectedIndex);
            }

            if (Parent is Containers.TQGroupBox)
            {
              Containers.TQGroupBox grp = Parent as Containers.TQGroupBox;
              grp.AnimateGear();
            }

                        if (doNotAffectChangedFlag == false)
                        {
              ((TQDataTable)_field.Table).TQDataSource.FieldPropertyChanged = true;
            }

            if (this.ComboSelectionChanged != null)
            {
              this.ComboSelectionChanged(this, cb.SelectedIndex);
            }
          }
        }
      }
    }

    private void numericUpDownControl_ValueChanged(object sender, System.EventArgs e)
    {
      NumericUpDown nd = sender as NumericUpDown;
      if (nd != null)
      {
        // get the value from the up/down control (note that we use the decimal
        // value so we don't round off to an integer as the generic form does
        decimal olddval = nd.Value;

        // Subscribers may replace the value. Their result is written back to the control, which
        // raises ValueChanged again for the new value.
        if (this.UserInputChange != null)
        {
          InputChangeArgs e1 = new InputChangeArgs(olddval);
          UserInputChange(this, e1);
          if (olddval != e1.NewValue)
          {
            nd.Value = e1.NewValue;
          }
          olddval = e1.NewValue;
        }

        if ((_field != null) && (_field.Table != null) && (_field.Table.Rows.Count > 0))
        {
          DataRow row = _field.Table.Rows[0];
          row.BeginEdit();
          row[_field] = olddval;
          row.EndEdit();

          if (this.liveGraph != null)
          {
            // Pass the value through the fields ProcessNewData event handler
            _field.FireProcessNewData(olddval);
          }
          if (Parent is Containers.TQGroupBox)
          {
            Containers.TQGroupBox grp = Parent as Containers.TQGroupBox;
            grp.AnimateGear();
          }

          if (doNotAffectChangedFlag == false)
          {
            ((TQDataTable)_field.Table).TQDataSource.FieldPropertyChanged = true;
          }
        }
      }
    }
    /// <summary>
    /// Text that does not parse is replaced by "0" before the control commits it, so the committed
    /// value falls back to zero.
    /// </summary>
    private void numericUpDownControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      NumericUpDown nd = (NumericUpDown)sender;
      if (!IsNumber(nd.Text) )
      {
        nd.Text = "0";
      }
    }

    private static bool IsNumber(String theValue)
    {
      if (theValue.Length == 0)
        return false;
      try
      {
        double val;
        // TryParse uses the current culture, since the provider is null. The catch does not
        // normally run, because TryParse reports failure through its return value.
        return System.Double.TryParse(theValue, System.Globalization.NumberStyles.Number, null, out val);
      }
      catch
      {
        return false;
      }
    }

    public int GetComboIndex()
    {
      if (this.comboBox != null)
      {
        return this.comboBox.SelectedIndex;
      }
      return -1;
    }

    #region IMementoSerializable Members

    public Memento CreateMemento()
    {
      DataControlMemento m = new DataControlMemento();
      this.PopulateMemento(m);
      m.Field = (FieldMemento)this._field.CreateMemento();
      return m;
    }


    /// <summary>
    /// For an editable control the stored default is the live editor value. A text-mapped field
    /// stores 0 when nothing is selected.
    /// </summary>
    protected void PopulateMemento(DataControlMemento m)
    {
      m.AddedByUserAtRuntime = this.AddedByUserAtRuntime;
      if (this.UserControl)
      {
        if (this._field.MapToText)
        {
          if (this.comboBox.Items.Count > 0 && this.comboBox.SelectedIndex >= 0)
          {
            m.DefaultDataVal = (decimal)(this.comboBox.SelectedItem as ComboBoxItem<double>).Value;
          }
          else
          {
            m.DefaultDataVal = 0;
          }
        }
        else if (this.numericUpDownControl != null)
        {
          m.DefaultDataVal = this.numericUpDownControl.Value;
        }

        if (this._field.DataType == typeof(string))
        {
          if (this.regularTextBox != null)
          {
            m.DefaultText = this.regularTextBox.Text;
          }
        }

      }
      else
      {
        m.DefaultDataVal = DefaultDataVal;
      }
      m.UseUpDownControl = this.UserControl;
      m.GaugeVisible = GaugeVisible;
      m.LiveChartVisible = this.GraphVisible;
      m.LargeView = this.LargeView;
      m.HorizontalBarGaugeVisible = this.HorizontalBarGaugeVisible;
      m.EditControlWidth = EditControlWidth;
    }

    public Type GetMementoType()
    {
      return typeof(DataControlMemento);
    }

    #endregion

    // TQDataControl - pops-up the context menu at the cursor position
    private void TQDataControl_DoubleClick(object sender, System.EventArgs e)
    {
      Point p = this.PointToClient(Cursor.Position);
      this.contextMenu1.Show(this, p);
    }

    // NeedleGauge - Resize resizes the entire TQDataControl
    private void NeedleGauge_Resize(object sender, System.EventArgs e)
    {
      // The control's height follows the dial or chart as it resizes. The bar meter is not counted
      // here.
      if ((this.gaugeCtrl != null) || (this.liveGraph != null))
      {
        int newHgt;
        if (this.gaugeCtrl != null)
        {
          newHgt = this.gaugeCtrl.Height + this.topPanel.Height;
        }
        else
        {
          newHgt = this.liveGraph.Height + this.topPanel.Height;
        }
        if (this.largeViewPanel != null)
        {
          newHgt += this.largeViewPanel.Height;
        }
        if (newHgt != this.Height)
        {
          this.Height = newHgt;
        }
      }
    }

    private void TQDataControl_Resize(object sender, EventArgs e)
    {
      if (this.gaugeCtrl != null)
      {
        if (this.gaugeCtrl.Width != Width)
        {
          this.gaugeCtrl.Width = Width;
        }
      }
    }

    private void TQDataControl_FontChanged(object sender, EventArgs e)
    {
      // propogate the font to all the controls
      this.FieldLbl.Font = this.Font;
      this.UnitsLbl.Font = this.Font;
    }

    private void LogCheckBox_Click_1(object sender, EventArgs e)
    {
      // The bound field is updated as soon as the box is clicked, not when focus later moves away.
      LogCheckBox.DataBindings["Checked"].BindingManagerBase.EndCurrentEdit();
    }

    private void TQDataControl_MouseEnter(object sender, EventArgs e)
    {
      //if the parent has a focus event update the focus style
      if (this.TopLevelControl != null && (this.TopLevelControl as IContainerControl).ActiveControl is TQDataControl) //form focus is moved from parents control
      {
        // check to see if the object that has the focus has data that needs to be commited
        TQDataControl c = (this.TopLevelControl as IContainerControl).ActiveControl as TQDataControl;
        if (c.UserControl && c.editControl != null && !(c.editControl is ComboBox) && c.editControl.Focused)
        {
          return;
        }
        c.Invalidate();
      }

      // don't change the focus if an up/down control
      if (ActiveControl is NumericUpDown)
        return;

      // don't change the focus if it's the same control
      if (this.ActiveControl == this.editControl)
        return;

      Control ctrl = ActiveControl;

      for (Control c = this.Parent; (ctrl == null) && (c != null); c = c.Parent)
      {
        ContainerControl c1 = c as ContainerControl;
        if (c1 != null)
        {
          ctrl = c1.ActiveControl;
        }
      }

      TQTextDataControl ctqdc = ctrl as TQTextDataControl;

      if (ctqdc != null)
      {
        TextBox txtbox = ctqdc.editControl as TextBox;
        if (txtbox != null && txtbox.Focused)
        {
          return;
        }
      }

      // Hovering selects the checkbox, which makes this control the focused one, unless an editor
      // or text entry elsewhere is in use.
      this.LogCheckBox.Select();
    }

    private void LogCheckBox_FocusChange(object sender, EventArgs e)
    {
      // notify parent form that the active ctrl has changed - form should then pass notification to the custom form requested by field
      NotifyFormAboutChange();
      this.Invalidate();  // repaint the data control
    }

    private void NotifyFormAboutChange()
    {
      // Walks up to the first container that takes notifications and reports whether this control
      // now holds focus.
      Control parent = this;
      while (parent.Parent != null)
      {
        parent = parent.Parent;
        INotifiable n = parent as INotifiable;
        if (n != null)
        {
          bool focus = LogCheckBox.Focused || (editControl != null && editControl.Focused);
          n.ChildFocusChange(this, focus);
          this.Invalidate();      // triggers repaint of the border
          break;
        }
      }
    }

    public bool IsMouseOver
    {
      get
      {
        return (this.LogCheckBox.Focused);
      }
    }



    #region live chart new data processing
    private object _field_ProcessNewData(object sender, object val)
    {
      if (this.liveGraph != null)
      {
        this.liveGraph.NewValue(val);
      }

      return val;
    }

    private void liveGraph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menu, Point mousePt, ZedGraphControl.ContextMenuObjectState state)
    {
      PopulateContextMenu(menu);
    }

    private void _field_MapToTextChanged(object sender, EventArgs e)
    {
      if (this.useUpDownControl)
      {
        // Turning the editor off and on again rebuilds it to match the field's new text mapping.
        this.UserControl = false;
        this.UserControl = true;
      }
    }

    private void _field_MinimumChanged(object sender, EventArgs e)
    {
      this.SetUpDownToolTip();
    }
    private void _field_MaximumChanged(object sender, EventArgs e)
    {
      this.SetUpDownToolTip();
    }

    private void SetUpDownToolTip()
    {

      if (this.numericUpDownControl != null)
      {
        // The range tooltip uses the up-down's decimal places. Example: with 2 places it shows
        // "Range : 0.00 - 10.00". It is applied to the inner parts too, so it appears anywhere
        // over the control.
        string f = "N" + this.numericUpDownControl.DecimalPlaces.ToString();
        string tip = "Range : " + _field.Minimum.ToString(f) + " - " + _field.Maximum.ToString(f);
        this.toolTip1.SetToolTip(this.numericUpDownControl, tip);
        foreach (Control c in this.numericUpDownControl.Controls)
        {
          this.toolTip1.SetToolTip(c, tip);
        }
      }
    }

    private void regularTextBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        (sender as TextBox).Capture = true;
    }

    private void regularTextBox_TextChanged(object sender, EventArgs e)
    {
      if (_field.Table != null)
      {
        TextBox tb = sender as TextBox;
        if (tb != null)
        {
          // Each keystroke writes the text to row 0 and marks the data source as changed, so text
          // edits are saved without any separate commit.
          DataRow row = _field.Table.Rows[0];
          row.BeginEdit();
          row[this._field] = tb.Text;
          row.EndEdit();
        }
        ((TQDataTable)_field.Table).TQDataSource.FieldPropertyChanged = true;
      }
    }
    #endregion
  }

}
