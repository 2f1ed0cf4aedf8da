/*
 * Shows a modal form where the user picks one visible chart curve and a best-fit model (straight
 * line, polynomial of order k, or exponential with a horizontal asymptote), and checks that choice
 * before closing with OK. The constructor fills an owner-drawn list from the chart's curve list,
 * selects the first entry and syncs which inputs are enabled. MeasureItem and DrawItem each build
 * a temporary HTML label from the field caption and units, and DrawItem also paints a sample of
 * the curve's symbol and line. The Calculate handler validates the data and sets DialogResult,
 * after which the caller reads SelectedCurve, BestFitType, PolyOrder and
 * ExponentialHorizontalAsym.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELNODOR.Data
{
    /// <summary>
    /// Summary description for BestFitDialog.
    /// </summary>
    class BestFitDialog : System.Windows.Forms.Form
    {
        private VbPowerPack.BlendPanel blendPanel3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel1;
        private VbPowerPack.BlendPanel blendPanel1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// The designer never creates this control; the constructor points it at the caller's
        /// chart, whose GraphPane supplies both the list entries and the pane used when drawing
        /// symbols.
        /// </summary>
        private ZedGraph.ZedGraphControl chart;
        private ELNODOR.Data.TQListBox curvesListBox;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton exponentialButton;
        private System.Windows.Forms.RadioButton pollyButton;
        private System.Windows.Forms.RadioButton straightButton;
        private Gobicode.Win.HTMLLabel tqLabel3;
        private System.Windows.Forms.NumericUpDown polyUpDown;
        private System.Windows.Forms.NumericUpDown exponentUpDown;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private Gobicode.Win.HTMLLabel tqLabel1;
        private Gobicode.Win.HTMLLabel tqLabel2;
        private ELNODOR.UI.TQHelpProvider helpProvider;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Built from the data source's header font name at the form's point size, shared by
        /// MeasureItem and DrawItem, and released in Dispose.
        /// </summary>
        private System.Drawing.Font headerFont;

        /// <summary>
        /// InitializeComponent must run first, because every control used in the later steps is
        /// created there.
        /// </summary>
        public BestFitDialog(ZedGraph.ZedGraphControl chart, TQDataSource ds)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.headerFont = new System.Drawing.Font(ds.DefaultHeaderFontName, this.Font.SizeInPoints);
            this.helpProvider.HelpNamespace = ds.HelpFile;
            // The help keyword is only attached when a help file is named; with the TopicId
            // navigator the keyword is read as a topic id.
            if (ds.HelpFile.Length > 0)
            {
                this.helpProvider.SetHelpKeyword(this, "33");
                this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TopicId);
            }

            // Must be assigned before PopulateCurveSettings, which walks this chart's curve list.
            this.chart = chart;

            this.PopulateCurveSettings();
            if (this.curvesListBox.Items.Count > 0)
            {
                this.curvesListBox.SelectedIndex = 0;
            }
            // Called directly because setting SelectedIndex raises no event when the list is
            // empty; this leaves Calculate disabled in that case.
            this.curvesListBox_SelectedIndexChanged(null, null);
            this.straightButton.Checked = true;
            // Setting Checked in code does not raise Click, so the handler is called here to
            // enable only the inputs that belong to the checked fit type.
            this.straightButton_Click(null, null);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose; headerFont is set to null
            // so a second call skips it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (this.headerFont != null)
                {
                    this.headerFont.Dispose();
                    this.headerFont = null;
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.blendPanel3 = new VbPowerPack.BlendPanel();
            this.label6 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.curvesListBox = new ELNODOR.Data.TQListBox();
            this.blendPanel1 = new VbPowerPack.BlendPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tqLabel2 = new Gobicode.Win.HTMLLabel();
            this.tqLabel1 = new Gobicode.Win.HTMLLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.tqLabel3 = new Gobicode.Win.HTMLLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.polyUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.exponentUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.exponentialButton = new System.Windows.Forms.RadioButton();
            this.pollyButton = new System.Windows.Forms.RadioButton();
            this.straightButton = new System.Windows.Forms.RadioButton();
            this.helpProvider = new ELNODOR.UI.TQHelpProvider();
            this.blendPanel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.blendPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.polyUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exponentUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // blendPanel3
            // 
            this.blendPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.blendPanel3.AssignBlend(new VbPowerPack.BlendFill(VbPowerPack.BlendStyle.Horizontal, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.White));
            this.blendPanel3.Controls.Add(this.label6);
            this.blendPanel3.Location = new System.Drawing.Point(8, 136);
            this.blendPanel3.Name = "blendPanel3";
            this.blendPanel3.Size = new System.Drawing.Size(360, 24);
            this.blendPanel3.TabIndex = 36;
            this.blendPanel3.UseInstanceGradient = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(8, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(111, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Best-Fit Curve Type";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(288, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 35;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(192, 376);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 34;
            this.btnOK.Text = "Ca&lculate";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.curvesListBox);
            this.panel1.Location = new System.Drawing.Point(8, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 88);
            this.panel1.TabIndex = 42;
            // 
            // curvesListBox
            // 
            this.curvesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.curvesListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.curvesListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.curvesListBox.Location = new System.Drawing.Point(8, 8);
            this.curvesListBox.Name = "curvesListBox";
            this.curvesListBox.Size = new System.Drawing.Size(344, 72);
            this.curvesListBox.TabIndex = 22;
            this.curvesListBox.TabStop = false;
            this.curvesListBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.curvesListBox_MeasureItem);
            this.curvesListBox.SelectedIndexChanged += new System.EventHandler(this.curvesListBox_SelectedIndexChanged);
            this.curvesListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.curvesListBox_DrawItem);
            // 
            // blendPanel1
            // 
            this.blendPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.blendPanel1.AssignBlend(new VbPowerPack.BlendFill(VbPowerPack.BlendStyle.Horizontal, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.White));
            this.blendPanel1.Controls.Add(this.label2);
            this.blendPanel1.Location = new System.Drawing.Point(8, 8);
            this.blendPanel1.Name = "blendPanel1";
            this.blendPanel1.Size = new System.Drawing.Size(360, 24);
            this.blendPanel1.TabIndex = 43;
            this.blendPanel1.UseInstanceGradient = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Data To Fit";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.tqLabel2);
            this.panel2.Controls.Add(this.tqLabel1);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.tqLabel3);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.polyUpDown);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.exponentUpDown);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.exponentialButton);
            this.panel2.Controls.Add(this.pollyButton);
            this.panel2.Controls.Add(this.straightButton);
            this.panel2.Location = new System.Drawing.Point(8, 168);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(360, 200);
            this.panel2.TabIndex = 45;
            // 
            // tqLabel2
            // 
            this.tqLabel2.AutoSize = false;
            this.tqLabel2.BackColor = System.Drawing.Color.Transparent;
            this.tqLabel2.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tqLabel2.Location = new System.Drawing.Point(128, 40);
            this.tqLabel2.Name = "tqLabel2";
            this.tqLabel2.Size = new System.Drawing.Size(264, 21);
            this.tqLabel2.TabIndex = 58;
            this.tqLabel2.Text = "[y = c + A<sub>1</sub>.x + A<sub>2</sub>.x<sup> 2</sup> + ... + A<sub>k</sub>.x<sup" +
                "> k</sup>]";
            this.tqLabel2.Text = "[y = c + A<sub>1</sub>.x + A<sub>2</sub>.x<sup> 2</sup> + ... + A<sub>k</sub>.x<sup" +
                "> k</sup>]";
            // 
            // tqLabel1
            // 
            this.tqLabel1.AutoSize = false;
            this.tqLabel1.BackColor = System.Drawing.Color.Transparent;
            this.tqLabel1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tqLabel1.Location = new System.Drawing.Point(128, 8);
            this.tqLabel1.Name = "tqLabel1";
            this.tqLabel1.Size = new System.Drawing.Size(88, 21);
            this.tqLabel1.TabIndex = 57;
            this.tqLabel1.Text = "[y = m.x + c]";
            this.tqLabel1.Text = "[y = m.x + c]";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(40, 168);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(232, 18);
            this.label5.TabIndex = 56;
            this.label5.Text = "Inverted if points are below Asymptote";
            // 
            // tqLabel3
            // 
            this.tqLabel3.AutoSize = false;
            this.tqLabel3.BackColor = System.Drawing.Color.Transparent;
            this.tqLabel3.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tqLabel3.Location = new System.Drawing.Point(128, 96);
            this.tqLabel3.Name = "tqLabel3";
            this.tqLabel3.Size = new System.Drawing.Size(120, 21);
            this.tqLabel3.TabIndex = 49;
            this.tqLabel3.Text = "[y = a + b.e<sup> c.x</sup>]";
            this.tqLabel3.Text = "[y = a + b.e<sup> c.x</sup>]";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(40, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(277, 18);
            this.label4.TabIndex = 55;
            this.label4.Text = "Growth / Decay if points are above Asymptote";
            // 
            // polyUpDown
            // 
            this.polyUpDown.Location = new System.Drawing.Point(152, 64);
            this.polyUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.polyUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.polyUpDown.Name = "polyUpDown";
            this.polyUpDown.Size = new System.Drawing.Size(48, 22);
            this.polyUpDown.TabIndex = 50;
            this.polyUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(40, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(208, 23);
            this.label3.TabIndex = 53;
            this.label3.Text = "Highest Order k =";
            // 
            // exponentUpDown
            // 
            this.exponentUpDown.DecimalPlaces = 2;
            this.exponentUpDown.Location = new System.Drawing.Point(200, 120);
            this.exponentUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.exponentUpDown.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
            this.exponentUpDown.Name = "exponentUpDown";
            this.exponentUpDown.Size = new System.Drawing.Size(72, 22);
            this.exponentUpDown.TabIndex = 51;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 120);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(155, 18);
            this.label1.TabIndex = 52;
            this.label1.Text = "Horizontal Asymptote a =";
            // 
            // exponentialButton
            // 
            this.exponentialButton.Location = new System.Drawing.Point(8, 96);
            this.exponentialButton.Name = "exponentialButton";
            this.exponentialButton.Size = new System.Drawing.Size(232, 24);
            this.exponentialButton.TabIndex = 2;
            this.exponentialButton.Text = "Exponential";
            this.exponentialButton.Click += new System.EventHandler(this.straightButton_Click);
            // 
            // pollyButton
            // 
            this.pollyButton.Location = new System.Drawing.Point(8, 40);
            this.pollyButton.Name = "pollyButton";
            this.pollyButton.Size = new System.Drawing.Size(224, 24);
            this.pollyButton.TabIndex = 1;
            this.pollyButton.Text = "Polynomial";
            this.pollyButton.Click += new System.EventHandler(this.straightButton_Click);
            // 
            // straightButton
            // 
            this.straightButton.Checked = true;
            this.straightButton.Location = new System.Drawing.Point(8, 8);
            this.straightButton.Name = "straightButton";
            this.straightButton.Size = new System.Drawing.Size(128, 24);
            this.straightButton.TabIndex = 0;
            this.straightButton.TabStop = true;
            this.straightButton.Text = "Straight Line";
            this.straightButton.Click += new System.EventHandler(this.straightButton_Click);
            // 
            // BestFitDialog
            // 
            this.helpProvider.HelpNamespace = "";
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(376, 406);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.blendPanel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.blendPanel3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(232, 304);
            this.Name = "BestFitDialog";
            this.Text = "Data Fitting";
            this.blendPanel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.blendPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.polyUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exponentUpDown)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Rebuilds the list from scratch, adding one CurveSettings snapshot per eligible curve so
        /// DrawItem can paint a sample without going back to the chart.
        /// </summary>
        private void PopulateCurveSettings()
        {
            this.curvesListBox.Items.Clear();
            CurveSettings setting;

            // The foreach casts every entry to TQLineItem, so each curve in the pane must be of
            // that type.
            foreach (TQLineItem curve in chart.GraphPane.CurveList)
            {
                if (curve.IsVisible)
                {
                    if (curve.Tag is TQField)
                    {
                        TQField field = (TQField)curve.Tag;
                        // Keeps fields that are not mapped to text, plus text-mapped fields
                        // flagged to be treated as numeric.
                        if (!field.SourceField.MapToText || field.SourceField.TextMapCollection.TreatAsNumeric)
                        {
                            setting = new CurveSettings();

                            setting.Curve = curve;
                            setting.Color = curve.Color;
                            setting.JoinPoints = curve.Line.IsVisible;
                            setting.Symbol = curve.Symbol.Type;
                            setting.SymbolSize = curve.Symbol.Size;
                            setting.RightAxis = curve.IsY2Axis;

                            this.curvesListBox.Items.Add(setting);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sizes each row from a throwaway label: height is 1.2 times its preferred height, width
        /// is 1.2 times its preferred width plus 30 pixels for the symbol column. For example, a
        /// preferred size of 100 by 20 gives a row 150 wide and 24 high.
        /// </summary>
        private void curvesListBox_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            CurveSettings setting;
            Gobicode.Win.HTMLLabel curvesLabel = new Gobicode.Win.HTMLLabel();
            TQField field;

            try
            {
                curvesLabel.AutoSize = true;
                setting = (CurveSettings)this.curvesListBox.Items[e.Index];
                field = (TQField)setting.Curve.Tag;
                curvesLabel.Font = this.headerFont;
                // Fields of a top-level table show the caption in the header font and only the
                // units in Arial; fields of a child table are drawn wholly in Arial. DrawItem uses
                // the same rule so measured and drawn text match.
                if ((field.Table as TQDataTable).ParentTable == null)
                {
                    curvesLabel.Text = field.Caption + "<font face=\"Arial\"> " + field.Units + "</font>";
                }
                else
                {
                    curvesLabel.Text = "<font face=\"Arial\">" + field.Caption + " " + field.Units + "</font>";
                }


                e.ItemHeight = (int)(1.2 * curvesLabel.PreferredHeight);
                e.ItemWidth = (int)(1.2 * curvesLabel.PreferredWidth + 30);
            }
            finally
            {
                // The label is only a measuring tool, so it is disposed even if a cast above
                // throws.
                curvesLabel.Dispose();
            }

        }
        private void curvesListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // An index of -1 is passed when there is nothing to draw, such as an empty list.
            if (e.Index == -1)
            {
                return;
            }

            // Clipping before DrawBackground limits the background and selection highlight to the
            // text area, 25 pixels in from the left edge.
            RectangleF textClip = new RectangleF(e.Bounds.X + 25, e.Bounds.Y, e.Bounds.Width - 25, e.Bounds.Height);

            e.Graphics.SetClip(textClip);
            e.DrawBackground();
            Gobicode.Win.HTMLLabel curvesLabel = new Gobicode.Win.HTMLLabel();
            CurveSettings setting;
            TQField field;

            try
            {
                curvesLabel.AutoSize = true;
                setting = (CurveSettings)this.curvesListBox.Items[e.Index];
                field = (TQField)setting.Curve.Tag;
                curvesLabel.Font = this.headerFont;
                // White text is used over the selection highlight and black otherwise.
                if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
                {
                    curvesLabel.ForeColor = Color.White;
                }
                else
                {
                    curvesLabel.ForeColor = Color.Black;
                }
                if ((field.Table as TQDataTable).ParentTable == null)
                {
                    curvesLabel.Text = field.Caption + "<font face=\"Arial\"> " + field.Units + "</font>";
                }
                else
                {
                    curvesLabel.Text = "<font face=\"Arial\">" + field.Caption + " " + field.Units + "</font>";
                }

                curvesLabel.Width = e.Bounds.Width - 30;
                curvesLabel.Height = e.Bounds.Height;
                curvesLabel.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Center;
                // The text is rendered 30 pixels from the left, past the symbol column.
                Rectangle drawRect = new Rectangle(e.Bounds.X + 30, e.Bounds.Y, e.Bounds.Width - 30, e.Bounds.Height);
                curvesLabel.RenderTo(e.Graphics, drawRect);

                // The clip is then moved to the left 30 pixels so the symbol and line sample can't
                // spill into the text.
                textClip = new RectangleF(e.Bounds.X, e.Bounds.Y, 30, e.Bounds.Height);
                e.Graphics.SetClip(textClip);

                // draw some symbols
                ZedGraph.Symbol symbol = new ZedGraph.Symbol();
                symbol.Type = setting.Symbol;
                symbol.Border.Color = setting.Color;

                // The symbol is centred 15 pixels in and halfway down the row, using the chart
                // pane so it is drawn as it is on the chart.
                symbol.DrawSymbol(e.Graphics, chart.GraphPane, e.Bounds.X + 15, (int)(e.Bounds.Y + e.Bounds.Height / 2f), 1f, false, null);
                if (setting.JoinPoints)
                {
                    Pen dashPen = new Pen(setting.Color);

                    try
                    {
                        int midY = e.Bounds.Y + e.Bounds.Height / 2;
                        // The sample line runs from 4 to 26 pixels in at mid-height; for a row at
                        // Y 48 with height 24 it is drawn at Y 60.
                        e.Graphics.DrawLine(dashPen, e.Bounds.X + 4, midY, e.Bounds.X + 26, midY);
                    }
                    finally
                    {
                        dashPen.Dispose();
                    }
                }
                // Resets the clip afterwards so later drawing with this Graphics is not limited
                // to the symbol column.
                e.Graphics.ResetClip();
            }
            finally
            {
                curvesLabel.Dispose();
            }
        }
        /// <summary>
        /// Shared Click handler for all three fit-type radio buttons: the order box is usable only
        /// for Polynomial, the asymptote box only for Exponential.
        /// </summary>
        private void straightButton_Click(object sender, EventArgs e)
        {
            this.polyUpDown.Enabled = this.pollyButton.Checked;
            this.exponentUpDown.Enabled = this.exponentialButton.Checked;
        }

        private void curvesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Calculate is enabled only while a curve is selected.
            this.btnOK.Enabled = this.curvesListBox.SelectedIndex > -1;
        }

        /// <summary>
        /// btnOK has no DialogResult of its own, so the form closes only when this handler sets OK;
        /// leaving or setting None keeps it open after a message.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.straightButton.Checked || this.pollyButton.Checked)
            {
                if (this.SelectedCurve != null)
                {
                    // A fit of order k needs k + 1 points, so a straight line (order 1) needs 2
                    // and a cubic needs 4.
                    int numPoints = this.PolyOrder + 1;            // Minimum number of data points required

                    if (this.SelectedCurve.Points.Count >= numPoints)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Insufficient data points for calculation", "Unable to perform calculation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.DialogResult = DialogResult.None;
                    }
                }
            }
            else if (this.exponentialButton.Checked)                       // Validate exponential input data
            {
                // An exponential fit needs at least two points.
                if (this.SelectedCurve.Points.Count < 2)
                {
                    System.Windows.Forms.MessageBox.Show("Insufficient data points for calculation", "Unable to perform calculation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.DialogResult = DialogResult.None;
                    return;
                }

                if (this.SelectedCurve != null)
                {
                    double a = (double)this.exponentUpDown.Value;       // Horizontal asymptote;
                    double yMin = 0;                                    // Minimum value of y;
                    double yMax = 0;                                    // Maximum value of y;
                    ZedGraph.PointPair point;
                    bool isOk = true;
                    // A single pass tracks the running minimum and maximum and stops as soon as
                    // points fall on both sides of the asymptote. With a = 5 and Y values 7, 8, 3,
                    // the 3 makes yMin 3 while yMax is 8, so the check fails.
                    for (int i = 0; i < this.SelectedCurve.Points.Count; i++)
                    {
                        point = this.SelectedCurve.Points[i];
                        if (i == 0)
                        {
                            yMin = point.Y;
                            yMax = yMin;
                        }
                        if (point.Y < yMin)
                        {
                            yMin = point.Y;
                            if ((yMax > a) && (yMin < a))
                            {
                                isOk = false;
                                break;
                            }
                        }
                        else if (point.Y > yMax)
                        {
                            yMax = point.Y;
                            if ((yMax > a) && (yMin < a))
                            {
                                isOk = false;
                                break;
                            }
                        }
                    }
                    // A minimum or maximum exactly equal to the asymptote also fails, so points 5,
                    // 6, 7 with a = 5 are rejected.
                    if (isOk && (yMin != a) && (yMax != a))
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.None;
                        System.Windows.Forms.MessageBox.Show("All data points must either be above or below the Asymptote", "Unable to Calculate Best-Fit Exponential Curve", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            else
            {
                // Reached only if no fit type is checked.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns null when nothing is selected, otherwise the curve stored in the selected
        /// CurveSettings.
        /// </summary>
        public TQLineItem SelectedCurve
        {
            get
            {
                if (this.curvesListBox.SelectedIndex == -1)
                {
                    return null;
                }
                else
                {
                    CurveSettings setting = (CurveSettings)this.curvesListBox.SelectedItem;
                    return setting.Curve;
                }
            }
        }
        /// <summary>
        /// Straight Line counts as order 1; any other checked type returns the order box value (2
        /// to 10), even when Exponential is chosen.
        /// </summary>
        public int PolyOrder
        {
            get
            {
                if (this.straightButton.Checked)
                {
                    return 1;
                }
                else
                {
                    return (int)this.polyUpDown.Value;
                }
            }
        }
        /// <summary>
        /// Returns the raw decimal from the box, which the designer limits to ±1,000,000 with two
        /// decimal places.
        /// </summary>
        public decimal ExponentialHorizontalAsym
        {
            get
            {
                return this.exponentUpDown.Value;
            }
        }
        /// <summary>
        /// Falls back to Straight when no radio button is checked.
        /// </summary>
        public BestFitTypes BestFitType
        {
            get
            {
                if (this.straightButton.Checked)
                {
                    return BestFitTypes.Straight;
                }
                else if (this.pollyButton.Checked)
                {
                    return BestFitTypes.Polynomial;
                }
                else if (this.exponentialButton.Checked)
                {
                    return BestFitTypes.Exponential;
                }
                else
                {
                    return BestFitTypes.Straight;
                }
            }
        }
    }
}
