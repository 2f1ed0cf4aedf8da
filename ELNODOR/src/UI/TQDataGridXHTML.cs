/*
 * Shows a group of data fields as a custom-painted grid under an HTML caption and an export
 * checkbox, and can add a live bar chart below the grid. Fields are placed in departments of at
 * most MaxHeadersInGroup fields. In horizontal layout each department takes a header row followed
 * by ValuesPerHeader value rows; vertical layout transposes this into columns. AdjustedLayout
 * sizes the grid from the field count, AutoCellSizes then sets column widths and header row
 * heights, and the Resize handler grows the control to fit, so a layout change passes through
 * these in that order. Cell painting reads each value from the first row of the data table, and
 * mouse movement highlights a field by giving the checkbox focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Data;
using ZedGraph;

using Gobicode.Win;
using ELNODOR.Data;
using ELNODOR.VDAS.Serialization;
using System.Drawing.Drawing2D;

namespace ELNODOR.UI
{
	/// <summary>
    /// Summary description for TQDataGridXHTML.
	/// </summary>
	[TypeConverter(typeof(DataGridXHTMLConverter))]
    public class TQDataGridXHTML : System.Windows.Forms.UserControl, ITQDataGroup, ISupportInitialize, IMementoSerializable
	{
        /// <summary>
        /// Selects whether departments of fields run down the rows (Horizontal, headers across each
        /// row) or across the columns (Vertical, headers down each column).
        /// </summary>
        public enum GridLayout
        {
            Horizontal,
            Vertical
        }


        private GridLayout _layout = GridLayout.Horizontal;
        /// <summary>
        /// Value rows under each header, so each department takes ValuesPerHeader + 1 grid rows, or
        /// columns in vertical layout.
        /// </summary>
        private int _valuesPerHeader = 1;
        /// <summary>
        /// Fields per department; this is used as a divisor in every index calculation, so it must
        /// be positive.
        /// </summary>
        private int _maxHeadersPerGroup = 4;
        private GridFieldCollection _fields;
        private Color _headerColor = Color.FromArgb(255, 51, 51, 51);
        private Color _headerTextColor = Color.White;
        /// <summary>
        /// Alpha applied to HeaderColor when header cells are painted; 255 uses the colour
        /// unchanged.
        /// </summary>
        private byte _headerOpacity = 128;

        /// <summary>
        /// Holds the caption, the recordable flag and the data row whose entries the fields' values
        /// are read from.
        /// </summary>
        private TQDataTable tqDataTable = new TQDataTable();

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBox1;
        private ELNODOR.UI.TQDataGridView grid;
        private TQOwnerDrawPanel panelGrid;
        /// <summary>
        /// Font family for the caption; the size follows the control's Font.
        /// </summary>
        private string captionFontName = "Segoe UI";
        /// <summary>
        /// Bar chart range; the Minimum and Maximum setters keep minValue below maxValue.
        /// </summary>
        private double minValue = -100.0;
        private double maxValue = 100.0;
        
        private HTMLLabel tqLabel1;

        #region ISupportInitialize Members

        /// <summary>
        /// As this control is used on a form as a component rather than an instance,
        /// the layout is still dependent on databound field widths and as such cannot
        /// be configured until this is done at runtime
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Runs once designer initialization is complete: it sizes the caption bar, binds and
        /// calculates field calculations outside design time, then sizes the cells and refits the
        /// control.
        /// </summary>
        public void EndInit()
        {
            // The caption bar height is the rendered label height plus 3, and never less than 25
            // pixels; the Resize handler and Title apply the same rule.
            Size s = tqLabel1.GetRenderSize(tqLabel1.Width);
            panel1.Height = Math.Max(s.Height + 3, 25);

            if (!DesignMode)
            {
                // If any of the fields have the Calculation property set then initialize each
                foreach (GridField f in _fields)
                {
                    if (f.Calculation != null)
                    {
                        // Each calculation is bound before it is first calculated; design-time
                        // instances skip both steps.
                        f.Calculation.BindData();
                        f.Calculation.Calculate();
                    }
                }
            }
            // Cell sizes come first because the Resize handler adds up the row heights they set.
            AutoCellSizes();
            TQDataGridXHTML_Resize(this, null);
        }

        #endregion
        #region ITQDataGroup Members

        [Data.PropertyDisplay(true, "Export these fields", true)]
        [DefaultValue(true)]
        [Category("Data Logging"), Description("True if these values are to be included when exporting data")]
        #region Export
        public bool Export
        {
            get
            {
                // Export is the checkbox state itself; checkBox1_CheckedChanged copies each change
                // to the table's Recordable flag.
                return checkBox1.Checked;
            }
            set
            {
                checkBox1.Checked = value;
            }
        }

        public void ExportAll(bool select)
        {
            // Same as setting Export; the argument sets the state rather than toggling it.
            checkBox1.Checked = select;
        }

        [Browsable(false)]
        public TQDataTable TQDataTable
        {
            get
            {
                return (tqDataTable);
            }
        }

        private TQDataSource tqDataSource;
        [Browsable(false)]
        public TQDataSource TQDataSource
        {
            get
            {
                return (tqDataSource);
            }
            set
            {
                tqDataSource = value;
                // A null source is stored, but it is not passed to the table, which keeps its
                // previous source.
                if (value != null)
                {
                    tqDataTable.TQDataSource = value;
                }
            }
        }
        #endregion

        [Browsable(false)]
        public bool RequiresRepaintOnUpdate
        {
            // Values are only drawn during cell painting, so an update appears only after a
            // repaint.
            get { return true; }
        }

        [DefaultValue("Segoe UI")]
        public string CaptionFontName
        {
            get { return (captionFontName); }
            // Re-assigning Title rebuilds the caption font with the new name. The stored caption
            // is already escaped, and " &amp; " contains no " & ", so it is not escaped a second
            // time.
            set { captionFontName = value; Title = Title; }
        }

        #endregion

        private ToolTip toolTip1;
        private ContextMenuStrip contextMenu1;
        private System.ComponentModel.IContainer components;
        private bool liveGraphVisible = false;
        private PropertyForm propertyForm;

        public TQDataGridXHTML() 
            : base()
		{
            // The field collection and the table's ParentCtrl are set before InitializeComponent.
            // The styles make the control double-buffered, transparent and fully repainted on
            // resize.
            _fields = new GridFieldCollection(this);
            tqDataTable.ParentCtrl = this;
            InitializeComponent();
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            

            // The grid is display only, with no selection headers, editing, scroll bars or tab
            // stop; it is sized to show all its rows instead of scrolling.
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowHeadersVisible = false;
            grid.ReadOnly = true;

            Resize += new EventHandler(TQDataGridXHTML_Resize);

            grid.ScrollBars = ScrollBars.None;
            grid.TabStop = false;
            // Hovering over the control, its direct children or the caption bar's children selects
            // the checkbox through grid_MouseEnter, and that checkbox focus drives the border
            // style and the field outline.
            MouseEnter += new EventHandler(grid_MouseEnter);
            foreach (Control c in Controls)
                c.MouseEnter += new EventHandler(grid_MouseEnter);
            foreach (Control c in this.panel1.Controls)
                c.MouseEnter += new EventHandler(grid_MouseEnter);
            this.checkBox1.GotFocus += new EventHandler(LogCheckBox_FocusChange);
            this.checkBox1.LostFocus += new EventHandler(LogCheckBox_FocusChange);
            // Tracks which field is under the mouse for FocusField and for the outline.
            this.grid.MouseMove += new MouseEventHandler(grid_MouseMove);

            Paint += new PaintEventHandler(TQDataGridXHTML_Paint);

            // This handler is attached after the designer's contextMenu1_Popup, so it runs after
            // the menu has been filled.
            contextMenu1.Opening += new CancelEventHandler(contextMenu1_Opening);
		}

        void contextMenu1_Opening(object sender, CancelEventArgs e)
        {
            // Clears any cancellation so the menu opens with the items that PopulateContextMenu
            // has just added.
            e.Cancel = false;
        }

        #region SelectCheckBox
        public void SelectCheckBox()
        {
            // The checkbox is the control's only focus target, so focusing it focuses the whole
            // control.
            checkBox1.Focus();
        }
        #endregion

        /// <summary>
        /// Draws a dotted border while the checkbox has focus and a solid one otherwise;
        /// LogCheckBox_FocusChange invalidates the control so the border follows each focus change.
        /// </summary>
        void TQDataGridXHTML_Paint(object sender, PaintEventArgs e)
        {
            if (IsFocus())
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Dotted);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
            }
        }

        private bool IsFocus()
        {
            return (checkBox1.Focused);
        }

        #region DefinedEvents
        /// <summary>
        /// Fits the control to its content: the caption bar, a grid one pixel taller than all its
        /// rows, a grid panel 5 pixels taller than the grid, and the chart if there is one. For
        /// example, four rows of 20 give a grid of 81, a panel of 86 and, with a 25-pixel caption,
        /// a height of 111. Setting Height raises Resize and runs this again, but the heights then
        /// match, so nothing changes the second time.
        /// </summary>
        private void TQDataGridXHTML_Resize(object sender, EventArgs e)
        {
            Size s = tqLabel1.GetRenderSize(tqLabel1.Width);
            int h = Math.Max(s.Height + 3, 25);
            if (panel1.Height != h)
                panel1.Height = h;

            int gridHeight = 1;
            foreach (DataGridViewRow row in grid.Rows)
            {
                gridHeight += row.Height;
            }
            if (grid.Height != gridHeight)
            {
                grid.Height = gridHeight;
                panelGrid.Height = gridHeight + 5;
                grid.Invalidate();
            }
            if (liveGraph == null)
            {
                h = panelGrid.Height + panel1.Height;
            }
            else
            {
                h = panelGrid.Height + panel1.Height + liveGraph.Height;
            }
            if (Height != h)
            {
                Height = h;
                // The parent group box is told only when the height has actually changed.
                if (this.Parent is ELNODOR.UI.Containers.TQGroupBox)
                    (this.Parent as ELNODOR.UI.Containers.TQGroupBox).ResizeToAccomodateControls();
            }
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Returns the field last found under the mouse by grid_MouseMove, or null once the
        /// checkbox loses focus and focusHeader returns to -1.
        /// </summary>
        public TQField FocusField
        {
            get
            {
                if (focusHeader != -1)
                    return _fields[focusHeader];

                return null;
            }
        }

        /// <summary>
        /// Index into _fields of the highlighted field, or -1 when there is none.
        /// </summary>
        private int focusHeader = -1;

        /// <summary>
        /// On focus loss, repaints the header and first value cell of the highlighted field so
        /// its black outline is removed.
        /// </summary>
        private void LogCheckBox_FocusChange(object sender, EventArgs e)
        {
            if (!checkBox1.Focused)
            {
                // Horizontal layout maths, transposed in vertical layout; with focusHeader at -1
                // the column is -1, so the invalidation is skipped.
                int gridColumn = focusHeader % _maxHeadersPerGroup;
                int gridRow = (focusHeader / _maxHeadersPerGroup) * (_valuesPerHeader + 1);

                if (gridColumn > -1 && gridRow > -1)
                {
                    bool across = (_layout == GridLayout.Vertical);
                    grid.InvalidateCell(across ? gridRow : gridColumn, across ? gridColumn : gridRow);
                    grid.InvalidateCell(across ? gridRow + 1 : gridColumn, across ? gridColumn : gridRow + 1);
                }
                focusHeader = -1;
            }
            // Only the nearest ancestor that implements INotifiable is told of the focus change.
            Control c = this;
            while (c.Parent != null)
            {
                c = c.Parent;
                INotifiable n = c as INotifiable;
                if (n != null)
                {
                    n.ChildFocusChange(this, this.checkBox1.Focused);
                    break;
                }
            }
            // Repaints the border in its focused or unfocused style.
            Invalidate();
        }

        [Browsable(false)]
        public bool DesignTime
        {
            get { return (DesignMode); }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool UserEditible
        {
            get { return (userEditible); }
            set { userEditible = value; }
        }

        [Category("Grid Presentation"), Description("HTML fragment used to display the Caption text")]
        [Data.PropertyDisplay(true, "Caption", true)]
        #region Title
        public string Title
        {
            get
            {
                return tqDataTable.Caption;
            }
            set
            {
                // The caption is an HTML fragment, so a spaced ampersand is written as an entity:
                // "Flow & Rate" becomes "Flow &amp; Rate". An ampersand without spaces around it
                // is left as it is.
                if (value.Contains(" & "))
                    value = value.Replace(" & ", " &amp; ");

                tqDataTable.Caption = value;
                // A new Font is built on every set, from CaptionFontName at the control's current
                // point size.
                tqLabel1.Font = new Font(captionFontName, this.Font.SizeInPoints);
                tqLabel1.Text = value;

                Size s = tqLabel1.GetRenderSize(tqLabel1.Width);
                panel1.Height = Math.Max(s.Height + 3, 25);

                // The caption height may have changed, so the whole control is refitted.
                TQDataGridXHTML_Resize(this, null);
            }
        }
        #endregion


        public event System.EventHandler MinimumChanged;
        
        /// <summary>
        /// The named property is used to calibrate the Minimum from its initial value
        /// </summary>
        /// <remarks>We have renamed the property because we want the source code fieldID to be unchanged</remarks>
        [Category("Data Presentation"), Description("Minimum value to appear in the bar chart")]
        [Bindable(true), DefaultValue(-100.0)]
        [Data.PropertyDisplay(true, "Minimum", true)]
        public double Minimum
        {
            get
            {
                return minValue;
            }
            set
            {
                // If the new minimum reaches the maximum, the maximum is pushed one above it.
                // Setting Minimum to 150 with Maximum at 100 sets Maximum to 151; that setter
                // finds 151 above 150 and stops, so MaximumChanged fires before MinimumChanged.
                minValue = value;
                if (value >= maxValue)
                    Maximum = value + 1;
                if (MinimumChanged != null)
                    MinimumChanged(this, new EventArgs());
            }
        }

        public event System.EventHandler MaximumChanged;

        /// <summary>
        /// The named property is used to calibrate the Maximum from its initial value
        /// </summary>
        /// <remarks>We have renamed the property because we want the source code fieldID to be unchanged</remarks>
        [Category("Data Presentation"), Description("Maximum value to appear in the bar chart")]
        [Bindable(true), DefaultValue(100.0)]
        [Data.PropertyDisplay(true, "Maximum", true)]
        public double Maximum
        {
            get
            {
                return maxValue;
            }
            set
            {
                // Mirrors Minimum. Setting Maximum to 0 with Minimum at 10 sets Minimum to -1,
                // whose setter stops because -1 is below 0; MinimumChanged therefore fires before
                // MaximumChanged.
                maxValue = value;
                if (value <= minValue)
                    Minimum = value - 1;
                if (MaximumChanged != null)
                    MaximumChanged(this, new EventArgs());
            }
        }

        [Category("Grid Presentation")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Each field's header label takes the new font, so header heights and value text,
                // which is drawn in the header's font, follow it.
                base.Font = value;
                foreach (GridField f in _fields)
                {
                    f.Header.Font = value;
                }
            }
        }

        [Category("Grid Presentation"), Description("Alpha value affecting transparancy of header cells, 255 is fully opaque"),
        DefaultValue(typeof(byte), "128")]
        public byte HeaderOpacity
        {
            get
            {
                return _headerOpacity;
            }
            set
            {
                // Header cells are painted by grid_OwnerDrawCell, so invalidating the grid applies
                // the change.
                _headerOpacity = value;
                grid.Invalidate();
            }
        }

        [Category("Grid Presentation"), Description("Color of header cells"), DefaultValue(typeof(Color), "RoyalBlue")]
        public Color HeaderColor
        {
            get
            {
                return _headerColor;
            }
            set
            {
                _headerColor = value;
                grid.Invalidate();
            }
        }
        /// <summary>
        /// Content serialization makes the designer add the fields into this collection rather than
        /// replace it.
        /// </summary>
        [Category("Grid Presentation"), Description("Collection defining data fields"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridFieldCollection Fields
        {
            get
            {
                return _fields;
            }
        }

        [Category("Grid Presentation"), Description("Grid Layout, horizontal or vertical"), DefaultValue(typeof(GridLayout), "Horizontal")]
        public GridLayout GridDirection
        {
            get
            {
                return _layout;
            }
            set
            {
                // Changing any of the three layout properties rebuilds the rows and columns
                // through AdjustedLayout.
                _layout = value;
                AdjustedLayout();
            }
        }

        [Category("Grid Presentation"), Description("Number of data values associated with each header"), DefaultValue(1)]
        public int ValuesPerHeader
        {
            get
            {
                return _valuesPerHeader;
            }
            set
            {
                _valuesPerHeader = value;
                AdjustedLayout();
            }
        }

        [Category("Grid Presentation"), Description("Maximum number of rows/colums in layout direction before columns are wrapped"), DefaultValue(4)]
        public int MaxHeadersInGroup
        {
            get
            {
                return _maxHeadersPerGroup;
            }
            set
            {
                _maxHeadersPerGroup = value;
                AdjustedLayout();
            }
        }

        [Category("Grid Presentation"), Description("Grid component")]
        public DataGridView Grid
        {
            get
            {
                return grid;
            }
        }

        [Category("Grid Presentation"), Description("Indicates whether fields should be recorded")]
        public CheckState RecordValues
        {
            get
            {
                // Reads and writes the table's flag directly; unlike Export, this does not move
                // the checkbox.
                return (tqDataTable.Recordable);
            }
            set
            {
                tqDataTable.Recordable = value;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // tqDataSource is cleared only during managed disposal when components exists; the
            // chart, if any, is in Controls and is disposed with them by the base class.
            if (disposing && components != null)
            {
                if (tqDataSource != null)
                    tqDataSource = null;
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tqLabel1 = new Gobicode.Win.HTMLLabel();
            this.contextMenu1 = new System.Windows.Forms.ContextMenuStrip();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.grid = new ELNODOR.UI.TQDataGridView();
            this.panelGrid = new TQOwnerDrawPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panelGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.tqLabel1);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(280, 25);
            this.panel1.TabIndex = 3;
            this.tqLabel1.AutoSize = false;
            this.tqLabel1.BackColor = System.Drawing.Color.Transparent;
            this.tqLabel1.Blur = new Gobicode.Win.Blur(false, System.Drawing.Color.Yellow, 3, 0, 0);
            this.tqLabel1.ContextMenuStrip = this.contextMenu1;
            this.tqLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tqLabel1.Location = new System.Drawing.Point(0, 0);
            this.tqLabel1.Name = "tqLabel1";
            this.tqLabel1.Padding = new System.Windows.Forms.Padding(2, 4, 0, 0);
            this.tqLabel1.Size = new System.Drawing.Size(255, 25);
            this.tqLabel1.TabIndex = 3;
            this.tqLabel1.TabStop = false;
            this.tqLabel1.Text = "Title";
            this.tqLabel1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.contextMenu1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu1_Popup);
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.ContextMenuStrip = this.contextMenu1;
            this.checkBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkBox1.Location = new System.Drawing.Point(255, 0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(25, 25);
            this.checkBox1.TabIndex = 4;
            this.toolTip1.SetToolTip(this.checkBox1, "The checkbox indicates whether or not this data is to be exported");
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.ColumnHeadersVisible = false;
            this.grid.ContextMenuStrip = this.contextMenu1;
            this.grid.Location = new System.Drawing.Point(5, 0);
            this.grid.Margin = new System.Windows.Forms.Padding(0);
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 20;
            this.grid.Size = new System.Drawing.Size(270, 132);
            this.grid.TabIndex = 4;
            this.grid.TabStop = false;
            this.grid.DoubleClick += new System.EventHandler(this.grid_DoubleClick);
            this.grid.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.grid_RowPrePaint);
            this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid_OwnerDrawCell);
            this.grid.Resize += new System.EventHandler(this.grid_Resize);
            // 
            // panelGrid
            // 
            this.panelGrid.BackColor = System.Drawing.Color.Transparent;
            this.panelGrid.Controls.Add(this.grid);
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelGrid.Location = new System.Drawing.Point(0, 25);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(280, 137);
            this.panelGrid.TabIndex = 3;
            // 
            // TQDataGridXHTML
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.ContextMenuStrip = this.contextMenu1;
            this.Controls.Add(this.panelGrid);
            this.Controls.Add(this.panel1);
            this.Name = "TQDataGridXHTML";
            this.Size = new System.Drawing.Size(280, 168);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panelGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Normal Private Methods

        void grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Stops the grid painting row backgrounds, selection and focus; every visible cell is
            // drawn by grid_OwnerDrawCell instead.
            e.PaintParts = DataGridViewPaintParts.None;
        }

        public void AdjustedLayout()
        {
            // The department count is the field count divided by MaxHeadersInGroup, rounded up.
            // With 6 fields, 4 per group and 1 value per header, there are 2 departments.
            // Horizontal layout gives 4 columns and 2 × 2 = 4 rows (header, values, header,
            // values); vertical layout gives 4 rows and 4 columns. Cell sizes, the control height
            // and a repaint follow.
            int departments = _fields.Count / _maxHeadersPerGroup;
            if ((_fields.Count % _maxHeadersPerGroup) > 0)
                departments++;

            if (_layout == GridLayout.Horizontal)
            {
                // There are never more columns than fields, so 3 fields in groups of 4 give 3
                // columns.
                grid.ColumnCount = Math.Min(_fields.Count, _maxHeadersPerGroup);
                grid.RowCount = departments * (_valuesPerHeader + 1);
                if (grid.ColumnCount > 1)
                    for (int i = 0; i < grid.ColumnCount - 1; i++)
                        grid.Columns[grid.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                // Only the last column fills the remaining width. With no fields there is no column.
                if (grid.ColumnCount > 0)
                    grid.Columns[grid.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            else
            {
                grid.RowCount = Math.Min(_fields.Count, _maxHeadersPerGroup);
                grid.ColumnCount = departments * (_valuesPerHeader + 1);
            }
            AutoCellSizes();
            TQDataGridXHTML_Resize(this, null);
            grid.Invalidate();
        }

        /// <summary>
        /// Splits the grid width, less 4 pixels, evenly among the columns: a width of 270 with 4
        /// columns gives 66 each. Each header row is then made 4 pixels taller than the tallest
        /// header PreferredHeight among its fields; value rows keep the template height. The rows
        /// this indexes must already exist from AdjustedLayout.
        /// </summary>
        private void AutoCellSizes()
        {
            if (grid.ColumnCount > 0)
            {
                int c;
                for (c = 0; c < grid.ColumnCount; c++)
                {
                    int avwidth = (grid.Width - 4) / grid.ColumnCount;
                    if (grid.Columns[c].Width != avwidth)
                        grid.Columns[c].Width = avwidth;
                }

                int gridRow = 0;
                c = 0;
                int height = 0;
                if (_layout == GridLayout.Horizontal)
                {
                    foreach (GridField f in _fields)
                    {
                        // get height
                        c++;
                        height = Math.Max(height, f.Header.PreferredHeight);
                        // c counts the fields in the current department. A department closes after
                        // MaxHeadersInGroup fields or at the last field, so a part-filled last
                        // department still has its header row sized.
                        if ((c % _maxHeadersPerGroup) == 0 || f == _fields[_fields.Count - 1])
                        {
                            // The header row of department gridRow is at gridRow × (1 +
                            // ValuesPerHeader); a height of zero leaves the row unchanged.
                            if (height > 0)
                                if (grid.Rows[gridRow * (1 + _valuesPerHeader)].Height != (height + 4))
                                    grid.Rows[gridRow * (1 + _valuesPerHeader)].Height = (height + 4);
                            height = 0;
                            c = 0;
                            gridRow++;
                        }
                    }
                }
                else
                {
                    // In vertical layout each grid row holds one header from every department, and
                    // field c × MaxHeadersInGroup + gridRow is the header in department c. The row
                    // height is set once the last department has been checked; rows with no field
                    // keep their height.
                    gridRow = 0;
                    for (; gridRow < grid.Rows.Count; gridRow++)
                    {
                        height = 0;
                        c = 0;
                        for (; c < (grid.ColumnCount / (_valuesPerHeader + 1)); c++)
                        {
                            int fieldNo = c * _maxHeadersPerGroup + gridRow;
                            if (fieldNo < _fields.Count)
                            {
                                GridField f = _fields[fieldNo];
                                height = Math.Max(height, f.Header.PreferredHeight);
                            }
                            if ((c == ((grid.ColumnCount / (_valuesPerHeader + 1)) - 1)) && height > 0 && grid.Rows[gridRow].Height != (height + 4))
                                grid.Rows[gridRow].Height = (height + 4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the cell to a field and paints it. The cell's position within its department block
        /// gives rownum (0 for the header, 1 for the first value). The block index times
        /// MaxHeadersInGroup, plus the position across, gives the field. With 4 per group and 1
        /// value per header, horizontal row 3, column 1 is rownum 1 of field (3 / 2) × 4 + 1 = 5.
        /// </summary>
        private void grid_OwnerDrawCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header row and header column cells (index -1) are left to the grid; both kinds of
            // header are hidden.
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            int fieldNo;
            int rownum;

            bool headerCell = false;
            if (_layout == GridLayout.Horizontal)
            {
                rownum = (e.RowIndex % (1 + _valuesPerHeader));
                headerCell = (rownum == 0);
                fieldNo = (e.RowIndex / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (e.ColumnIndex % _maxHeadersPerGroup);
            }
            else
            {
                rownum = (e.ColumnIndex % (1 + _valuesPerHeader));
                headerCell = (rownum == 0);
                fieldNo = (e.ColumnIndex / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (e.RowIndex % _maxHeadersPerGroup);
            }
            if (fieldNo < _fields.Count)
            {
                HTMLLabel hl = _fields[fieldNo].Header;
                if (headerCell)
                {
                    Color backClr;
                    // Below 255 the opacity replaces HeaderColor's alpha; at 255 HeaderColor is
                    // used with its own alpha.
                    if (_headerOpacity < 255)
                        backClr = Color.FromArgb(_headerOpacity, _headerColor.R, _headerColor.G, _headerColor.B);
                    else
                        backClr = _headerColor;
                    using (SolidBrush sb = new SolidBrush(backClr))
                    {
                        // The fill leaves the cell's last pixel column unpainted; the side lines
                        // below are drawn at Right - 2, the last filled column.
                        Rectangle fillRect = new Rectangle(e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Width - 1, e.CellBounds.Height);
                        e.Graphics.FillRectangle(sb, fillRect);
                    }
                    // The field's header label is sized to the cell, set to the header text
                    // colour, and rendered into the cell's bounds.
                    hl.Size = e.CellBounds.Size;
                    if (hl.ForeColor != _headerTextColor)
                        hl.ForeColor = _headerTextColor;
                    hl.RenderTo(e.Graphics, e.CellBounds);
                }
                else if (rownum == 1)
                {
                    // Value text uses the system default rendering hint and is centred both ways.
                    if (e.Graphics.TextRenderingHint != TextRenderingHint.SystemDefault)
                        e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;

                    using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic))
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;

                        // Extract the string directly from the dataset using a ConvertEventHandler
                        DataRow r = TQDataTable.Rows[0];
                        // The table must hold at least one row. The cell shows the first row's
                        // entry for this field, and DoubleToString must leave a string or null in
                        // cea.Value for the cast below.
                        ConvertEventArgs cea = new ConvertEventArgs(r[_fields[fieldNo]], typeof(String));
                        _fields[fieldNo].DoubleToString(null, cea, -1);
                        string celStr = (string)cea.Value;

                        // Values are drawn in black in the header's font, whatever the header
                        // colour.
                        e.Graphics.DrawString(celStr, hl.Font, Brushes.Black, e.CellBounds, sf);
                    }
                }
                // Only while the checkbox has focus is the highlighted field outlined in black: a
                // top line on its header cell, a bottom line on value cells, and both sides. Other
                // fields get the same lines in white as separators.
                if (focusHeader == fieldNo && checkBox1.Focused)
                {
                    using (Pen blkpen = new Pen(Color.Black))
                    {
                        if (headerCell)
                            e.Graphics.DrawLine(blkpen, e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right - 2, e.CellBounds.Top);
                        else
                            e.Graphics.DrawLine(blkpen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 2, e.CellBounds.Bottom - 1);
                        e.Graphics.DrawLine(blkpen, e.CellBounds.Left, e.CellBounds.Bottom, e.CellBounds.Left, e.CellBounds.Top);
                        e.Graphics.DrawLine(blkpen, e.CellBounds.Right - 2, e.CellBounds.Bottom, e.CellBounds.Right - 2, e.CellBounds.Top);
                    }
                }
                else
                {
                    using (Pen wpen = new Pen(Color.White))
                    {
                        if (headerCell)
                            e.Graphics.DrawLine(wpen, e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right - 2, e.CellBounds.Top);
                        else
                            e.Graphics.DrawLine(wpen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 2, e.CellBounds.Bottom - 1);
                        e.Graphics.DrawLine(wpen, e.CellBounds.Left, e.CellBounds.Bottom, e.CellBounds.Left, e.CellBounds.Top);
                        e.Graphics.DrawLine(wpen, e.CellBounds.Right - 2, e.CellBounds.Bottom, e.CellBounds.Right - 2, e.CellBounds.Top);
                    }
                }
            }
            // The cell is marked handled even when nothing was drawn, so cells past the last field
            // stay blank.
            e.Handled = true;
        }

        private void grid_Resize(object sender, EventArgs e)
        {
            // Column widths follow the grid's width.
            AutoCellSizes();
        }


        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the table's Recordable flag in step with the checkbox, so Export and
            // RecordValues agree after a click.
            if (checkBox1.Checked)
            {
                tqDataTable.Recordable = CheckState.Checked;
            }
            else
            {
                tqDataTable.Recordable = CheckState.Unchecked;
            }

        }

        /// <summary>
        /// Repaints only the first value row of each department in horizontal layout.
        /// </summary>
        public void InvalidateDisplay()
        {
            if (_layout == GridLayout.Horizontal)
            {
                int departments = _fields.Count / _maxHeadersPerGroup;
                int remainder = _fields.Count % _maxHeadersPerGroup;
                if (remainder > 0)
                    departments++;
                for (int i = 0; i < departments; i++)
                {
                    // This is the first value row of department i; with 1 value per header,
                    // departments 0 and 1 give rows 1 and 3.
                    int gridRow = i * (_valuesPerHeader + 1) + 1;
                    grid.InvalidateRow(gridRow);
                }
            }
            else
                Invalidate();
        }

        public void InvalidateGrid()
        {
            Grid.Invalidate();
        }

        public void InvalidateRow(int rowNum)
        {
            // rowNum counts from 1, so a value of 1 repaints grid row 0.
            grid.InvalidateRow(rowNum - 1);
        }

        public void InvalidateByField(TQField f)
        {
            // The cast throws for a TQField that is not a GridField; a field that is not in the
            // list makes the whole grid repaint.
            int i = _fields.IndexOf((GridField)f);
            if (i == -1)
            {
                grid.Invalidate();
                return;
            }

            int gridRow = i / _maxHeadersPerGroup;
            int gridCol = i % _maxHeadersPerGroup;

            // gridRow is the field's department and gridCol its place in it; in vertical layout
            // departments run across the columns.
            if (_layout == GridLayout.Horizontal)
            {
                // Repaints the field's first value cell. For field 5 with 4 per group and 1 value,
                // this is column 1, row 3.
                grid.InvalidateCell(gridCol, gridRow * (_valuesPerHeader + 1) + 1);
            }
            else
            {
                // In vertical layout, field 5 gives column 3, row 1.
                grid.InvalidateCell(gridRow * (_valuesPerHeader + 1) + 1, gridCol);
            }
        }

        private void grid_MouseEnter(object sender, EventArgs e)
        {
            // Selecting the checkbox moves focus into this control on hover, which switches on the
            // dotted border and lets the field outline show.
            if (ActiveControl != checkBox1)
            {
                checkBox1.Select();
            }
        }

        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hti = grid.HitTest(e.X, e.Y);
            int gridColumn = hti.ColumnIndex;
            int gridRow = hti.RowIndex;

            // A point outside any row is ignored. The field is found the same way as in
            // grid_OwnerDrawCell, and cells past the last field are also ignored.
            if (gridRow == -1)
                return;


            int rownum;
            bool headerCell;
            int fldNo;
            if (_layout == GridLayout.Horizontal)
            {
                rownum = (gridRow % (1 + _valuesPerHeader));
                headerCell = (rownum == 0);
                fldNo = (gridRow / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (gridColumn % _maxHeadersPerGroup);
                if (fldNo >= _fields.Count)
                    return;
            }
            else
            {
                rownum = (gridColumn % (1 + _valuesPerHeader));
                headerCell = (rownum == 0);
                fldNo = (gridColumn / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (gridRow % _maxHeadersPerGroup);
                if (fldNo >= _fields.Count)
                    return;
            }
            // Only a change of field repaints: the new field's header and first value, then the
            // old field's.
            if (focusHeader != fldNo)
            {
                int f = focusHeader;
                focusHeader = fldNo;

                // Moves back to the header cell so that it and the next cell cover the header and
                // its first value; in vertical layout the next cell is in the next column.
                bool across = (_layout == GridLayout.Vertical);
                if (!headerCell && across)
                    gridColumn--;
                else if (!headerCell)
                    gridRow--;

                grid.InvalidateCell(gridColumn, gridRow);
                grid.InvalidateCell(across ? gridColumn + 1 : gridColumn, across ? gridRow : gridRow + 1);

                if (f != -1)
                {
                    // The old field's cells by horizontal layout maths, transposed in vertical
                    // layout.
                    gridColumn = f % _maxHeadersPerGroup;
                    gridRow = (f / _maxHeadersPerGroup) * (_valuesPerHeader + 1);
                    grid.InvalidateCell(across ? gridRow : gridColumn, across ? gridColumn : gridRow);
                    grid.InvalidateCell(across ? gridRow + 1 : gridColumn, across ? gridColumn : gridRow + 1);
                }
                // Focus is taken only while this top-level window contains focus. The handler is
                // then called directly, so the parent is told and the border is redrawn even if
                // the checkbox already had focus.
                if (this.TopLevelControl.ContainsFocus)
                {
                    if (!checkBox1.Focused)
                        checkBox1.Focus();

                    this.LogCheckBox_FocusChange(this, null);
                }
            }
        }


        /// <summary>
        /// Forwards each new value to the chart bar at the field's index and returns the value
        /// unchanged; it is subscribed only while the chart exists.
        /// </summary>
        private object _field_ProcessNewData(object sender, object val)
        {
            if (liveGraph != null)
            {
                int i = _fields.IndexOf(sender as GridField);
                liveGraph.UpdateBarValue(i, val);
            }
            return (val);
        }
        /// <summary>
        /// Exists only while GraphVisible is true; it is created and freed by the GraphVisible
        /// setter.
        /// </summary>
        TQResizeChart liveGraph;
        private bool userEditible;

        /// <summary>
        /// Replaces the chart's own context menu with the same menu the grid uses.
        /// </summary>
        private void liveGraph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menu, 
                Point mousePt, ZedGraphControl.ContextMenuObjectState state)
        {
            PopulateContextMenu(menu);
        }

        /// <summary>
        /// The field under the mouse when the menu was last built, or null over the caption or over
        /// empty cells.
        /// </summary>
        private TQField popupField;

        /// <summary>
        /// Rebuilds the menu on each opening. It adds a title item for the field under the mouse
        /// (or the control's caption), that field's chart options from the data source, a Show or
        /// Hide Bar Chart toggle, and Customise. The cursor position at opening is converted to
        /// grid coordinates and mapped to a field as in grid_OwnerDrawCell.
        /// </summary>
        private void PopulateContextMenu(ContextMenuStrip popupMenu)
        {
            popupMenu.Items.Clear();
            ToolStripItem menuItem = null;
            popupField = null;

            Point pt = grid.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hti = grid.HitTest(pt.X, pt.Y);
            int gridRow = hti.RowIndex;
            int gridCol = hti.ColumnIndex;

            if (gridRow > -1)
            {
                int fldNo;
                if (_layout == GridLayout.Horizontal)
                {
                    fldNo = (gridRow / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (gridCol % _maxHeadersPerGroup);
                }
                else
                {
                    fldNo = (gridCol / (1 + _valuesPerHeader)) * _maxHeadersPerGroup + (gridRow % _maxHeadersPerGroup);
                }
                if (fldNo < _fields.Count)
                    popupField = _fields[fldNo];
                else
                    popupField = null;
            }
            else
                popupField = null;

            if (popupField != null)
                menuItem = new UserDrawMenuStripItem(Font.Name, popupField.Caption);
            else
                menuItem = new UserDrawMenuStripItem(CaptionFontName, Title);

            popupMenu.Items.Add(menuItem);
            popupMenu.Items.Add(new ToolStripSeparator());

            if (popupField != null)
            {
                // TQDataSource must be set whenever a field is under the mouse.
                TQDataSource.SetupMenuChartOptions(popupField, popupMenu);
                popupMenu.Items.Add(new ToolStripSeparator());
            }
            if (liveGraphVisible)
            {
                menuItem = new ToolStripMenuItem("Hide Bar Chart");
                menuItem.Click += new EventHandler(ShowHideChart);
                popupMenu.Items.Add(menuItem);
            }
            else
            {
                menuItem = new ToolStripMenuItem("Show Bar Chart");
                menuItem.Click += new EventHandler(ShowHideChart);
                popupMenu.Items.Add(menuItem);
            }
            popupMenu.Items.Add(new ToolStripSeparator());
            menuItem = new ToolStripMenuItem("&Customise");
            menuItem.Click += new EventHandler(mi_Click);
            popupMenu.Items.Add(menuItem);
        }

        void contextMenu1_Popup(object sender, EventArgs e)
        {
            // The sender is the strip being opened, so this one method serves every control that
            // shares contextMenu1.
            PopulateContextMenu(sender as ContextMenuStrip);
        }

        private void mi_Click(object sender, EventArgs e)
        {
            // Opens a modal property editor on this control, with help and icon taken from
            // TQDataSource, and disposes it once it closes.
            propertyForm = new PropertyForm();
            propertyForm.SetHelpFile(TQDataSource.HelpFile, "19");
            propertyForm.Icon = TQDataSource.Icon;
            propertyForm.EditObject = this;
            propertyForm.ShowDialog();
            propertyForm.Dispose();
        }

        private void grid_DoubleClick(object sender, EventArgs e)
        {
            // A double-click opens the same menu at the cursor.
            Point pt = grid.PointToClient(Cursor.Position);
            contextMenu1.Show(grid, pt);
        }

        private void ShowHideChart(object sender, EventArgs e)
        {
            // Toggles through the GraphVisible setter, which builds or frees the chart.
            GraphVisible = !GraphVisible;
        }


        #region GraphVisible
        [Description("Controls whether or not the Live Bar Chart is displayed"), DefaultValue(false)]
        public bool GraphVisible
        {
            get
            {
                return liveGraphVisible;
            }
            set
            {
                liveGraphVisible = value;
                // gridHeight is the caption panel plus the grid panel, without any chart.
                int gridHeight = panelGrid.Height + panel1.Height;

                if (value)
                {
                    // Any existing chart is freed first, so repeated sets do not stack charts or
                    // handlers.
                    FreeLiveChart();
                    liveGraph = new TQResizeChart();
                    liveGraph.Width = ClientRectangle.Width;
                    liveGraph.MouseEnter += new EventHandler(grid_MouseEnter);
                    liveGraph.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(liveGraph_ContextMenuBuilder);
                    Height = gridHeight + liveGraph.Height;
                    Controls.Add(liveGraph);
                    liveGraph.Resize += new EventHandler(Chart_Resize);
                    // WinForms docks controls in reverse z-order, so the chart, brought to the
                    // front, is laid out after the caption and grid panels and sits below them.
                    liveGraph.Dock = DockStyle.Top;
                    liveGraph.BringToFront();
                    grid.BringToFront();

                    foreach (GridField f in _fields)
                    {
                        // Each field now sends its new values to the chart through
                        // _field_ProcessNewData.
                        f.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(_field_ProcessNewData);
                    }

                    liveGraph.GraphPane.XAxis.Title.IsVisible = false;
                    // Keeps the scale minimum below the new maximum before YMax and YMin are
                    // assigned.
                    if (liveGraph.GraphPane.YAxis.Scale.Min > this.Maximum)
                        liveGraph.GraphPane.YAxis.Scale.Min = this.Maximum - 1;
                    liveGraph.YMax = Maximum;
                    liveGraph.YMin = Minimum;

                    // The MaximumChanged and MinimumChanged events let these bindings follow later
                    // changes to the range.
                    liveGraph.DataBindings.Add("YMax", this, "Maximum");
                    liveGraph.DataBindings.Add("YMin", this, "Minimum");
                    // Creates one bar per field and seeds the bars from the first data row in
                    // field order.
                    liveGraph.CreateNewBars(_fields.Count, Minimum, Maximum);
                    DataRow r = TQDataTable.Rows[0];
                    foreach (GridField f in _fields)
                    {
                        int n = _fields.IndexOf(f);
                        liveGraph.UpdateBarValue(n, r[f]);
                    }
                }
                else
                {
                    if (liveGraph != null)
                        FreeLiveChart();
                    // Without a chart, the control shrinks back to the caption and the grid.
                    Height = gridHeight;
                }
                TQDataGridXHTML_Resize(this, null);
                if (this.Parent is ELNODOR.UI.Containers.TQGroupBox)
                    (this.Parent as ELNODOR.UI.Containers.TQGroupBox).ResizeToAccomodateControls();
            }
        }

        private void FreeLiveChart()
        {
            if (liveGraph != null)
            {
                foreach (GridField f in _fields)
                {
                    // Removing a newly made delegate works because delegates are equal when their
                    // target and method match.
                    f.ProcessNewData -= new ELNODOR.Data.TQField.ProcessDataHandler(_field_ProcessNewData);
                }
                liveGraph.MouseEnter -= new EventHandler(grid_MouseEnter);
                liveGraph.ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(liveGraph_ContextMenuBuilder);
                liveGraph.GraphPane.CurveList.Clear();
                liveGraph.Dispose();
                liveGraph = null;
            }
        }
        #endregion


        private void Chart_Resize(object sender, System.EventArgs e)
        {

            // Chart size changes refit the control only while a chart exists.
            if (liveGraph != null)
            {
                TQDataGridXHTML_Resize(this, null);
            }
        }
        #endregion

        public Memento CreateMemento()
        {
            // Captures the caption, export state, table name, range and chart visibility in a
            // DataGridMemento.
            DataGridMemento m = new DataGridMemento();
            PopulateMemento(m);
            return (m);
        }

        protected void PopulateMemento(DataGridMemento m)
        {
            // Title is stored in its escaped form, as held by the table.
            m.Title = Title;
            m.ExportValue = Export;
            m.TableName = tqDataTable.TableName;
            m.Minimum = Minimum;
            m.Maximum = Maximum;
            m.GraphVisible = GraphVisible;
        }

        public Type GetMementoType()
        {
            // Reports the memento type that CreateMemento produces.
            return (typeof(DataGridMemento));
        }
    }
}
