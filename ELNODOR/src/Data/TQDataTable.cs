/*
 * Keeps the values of one live data row in a DataTable whose columns are TQField objects, and
 * arranges such tables in a tree of child field groups. NewData passes each incoming byte array to
 * the table's uncalculated fields, which update row 0. It then passes the array to every child
 * table and reports any change through ProcessedNewData and a repaint of the parent control.
 * Setting TQDataSource on a table adds it and its whole subtree to the source's DataSet, and child
 * tables read the source through their ParentTable. PropertyDisplayAttribute is a separate marker
 * that holds display settings for a property.
 */
using ELNODOR.VDAS.VdasPlus;
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ELNODOR.Data
{
    /// <summary>
    /// Data table compatible with WinForm designer, including ability to fold multiple field group instances into this
    /// version of TQDataTable.
    /// </summary>
    public class TQDataTable : DataTable
    {

        // This is a post-creation index of fields, which is exported in this order. 
        public int ExportLeftColumnIndex = -1;


        /// <summary>
        /// Raised only when the outermost BeginUpdate starts a batch, and its partner when the
        /// nesting count returns to zero.
        /// </summary>
        public event EventHandler OnBeginUpdate;
        public event EventHandler OnEndUpdate;
        /// <summary>
        /// Nesting depth of BeginUpdate calls that have not yet been matched by EndUpdate.
        /// </summary>
        private int updateCount = 0;
        private bool allowNull = true;
        private string caption = "Caption";

        private int deviceID = -1;
        private int deviceIDAlternative = -1;

        // Scope-trace options
        private TraceParams traceParams = null;
        public void BeginUpdate()
        {
            // The post-increment tests the old value, so only the step from 0 to 1 raises the
            // event; two nested BeginUpdate calls raise it once.
            if (updateCount++ == 0 && OnBeginUpdate != null)
                OnBeginUpdate.Invoke(this, EventArgs.Empty);
        }

        public void EndUpdate()
        {
            // The guard keeps the count from going below zero; an unmatched EndUpdate at depth
            // zero leaves it at zero and still raises OnEndUpdate.
            if (updateCount > 0)
                updateCount--;

            if (updateCount == 0 && OnEndUpdate != null)
                OnEndUpdate.Invoke(this, EventArgs.Empty);
        }

        internal TraceParams TraceParams
        {
            get { return traceParams; }
        }

        /// <summary>
        /// True only when the constructor received trace parameters; nothing else assigns
        /// traceParams.
        /// </summary>
        public bool ScopeTrace
        {
            get { return (traceParams != null); }
        }

        public bool AllowNull
        {
            get { return allowNull; }
            set { this.allowNull = value; }
        }

        /// <summary>
        /// Exposes the protected OnColumnChanged so code outside the table can raise ColumnChanged
        /// for an edit it made.
        /// </summary>
        public void ColChanged(DataColumnChangeEventArgs args)
        {
            base.OnColumnChanged(args);
        }

        /// <summary>
        /// The cast selects the TraceParams overload, so a default-built table gets only the
        /// RowIndex and Series columns.
        /// </summary>
        public TQDataTable() : this((TraceParams)null) { }

        public TQDataTable(TraceParams traceParams)
        {
            this.MinimumCapacity = 1;

            // The single row is added before any column exists; NewData reads and writes this row
            // as Rows[0].
            if (!DesignMode)
            {
                // Add this for a proper data row. 
                DataRow dr = this.NewRow();
                this.Rows.Add(dr);
            }

            // Column order matters: RowIndex is column 0 and Series is column 1, and the
            // TQDataSource setter writes the series number by index 1.
            TQField f;
            f = new TQField();
            f.DataType = typeof(int);
            f.Caption = "Row Index";
            f.Units = " ";
            f.ColumnName = "RowIndex";
            f.ExportValue = false;
            this.Columns.Add(f);

            f = new TQField();
            f.DataType = typeof(short);
            f.Caption = "Series Number";
            f.Units = " ";
            f.ColumnName = "Series";
            f.ExportValue = false;
            f.DefaultValue = (short)0;
            this.Columns.Add(f);

            // Trace columns are added only when trace parameters are given, and they follow the
            // two base columns.
            if (traceParams != null)
            {
                this.traceParams = traceParams;

                f = new TQField();
                f.DataType = typeof(short);
                f.Caption = "Trace Store Index";
                f.Units = " ";
                f.ColumnName = "TraceStoreIndex";
                f.ExportValue = false;
                f.DefaultValue = (short)0;
                this.Columns.Add(f);

                f = new TQField();
                f.DataType = typeof(double);
                f.Caption = "Sample Interval";
                f.Units = " ";
                f.ColumnName = "SampleInterval";
                // SampleInterval is the only trace column that is exported by default.
                f.ExportValue = true;
                f.DefaultValue = 0.00004;
                this.Columns.Add(f);

                f = new TQField();
                f.DataType = typeof(string);
                f.Caption = "Sample Interval Units";
                f.Units = " ";
                f.ColumnName = "IntervalUnits";
                f.ExportValue = false;
                f.DefaultValue = "s";
                this.Columns.Add(f);

                f = new TQField();
                f.DataType = typeof(string);
                f.Caption = "Signal Units";
                f.Units = " ";
                f.ColumnName = "Units";
                f.ExportValue = false;
                f.DefaultValue = "V";
                this.Columns.Add(f);
            }
        }

        public CheckState Recordable
        {
            get
            {
                int exportedCols = 0;
                // The loop casts every column to TQField, so all columns must be TQField instances
                // or an InvalidCastException is thrown.
                foreach (TQField f in this.Columns)
                    if (f.ExportValue)
                        exportedCols++;

                // Assumes two non-exported columns. For example, 2 base columns plus 3 exported
                // fields gives 3 == 5 - 2, which is Checked; clearing one field gives 2, which is
                // Indeterminate.
                if (exportedCols == Columns.Count - 2) // 1 (row index count) + 1 (series number)
                    return CheckState.Checked;
                if (exportedCols == 0)
                    return CheckState.Unchecked;
                else
                    return CheckState.Indeterminate;
            }
            set
            {
                bool propVal;

                // Indeterminate cannot be applied to the fields, so the setter returns without
                // changing anything.
                if (value == CheckState.Checked)
                    propVal = true;
                else if (value == CheckState.Unchecked)
                    propVal = false;
                else
                    return;

                foreach (TQField f in this.Columns)
                {
                    // Matches the two base columns by name, so trace columns and added fields all
                    // take the new export flag.
                    if (f.ColumnName != "RowIndex" && f.ColumnName != "Series")
                        f.ExportValue = propVal;
                }
            }
        }

        public int OutputIndex
        {
            get { return outputIndex; }
            set { outputIndex = value; }
        }
        int outputIndex;

        /// <summary>
        /// NewData asks this control to repaint after an update when RequiresRepaintOnUpdate is
        /// set.
        /// </summary>
        public ITQDataGroup ParentCtrl
        {
            get { return parentCtrl; }
            set { parentCtrl = value; }
        }
        ITQDataGroup parentCtrl;

        // Holds IDs in order to create new rows
        public int DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        public int DeviceIDAlternative
        {
            get { return deviceIDAlternative; }
            set { deviceIDAlternative = value; }
        }

        /// <summary>
        /// Passed to DataReceived together with DeviceID each time NewData runs.
        /// </summary>
        public int DeviceInstance
        {
            get { return deviceInstance; }
            set { deviceInstance = value; }
        }

        int deviceInstance;

        public TQDataSource TQDataSource
        {
            get
            {
                // A child table ignores its own stored source and returns the root table's source,
                // reached by walking up ParentTable.
                if (parentTable == null)
                    return tqDataSource;
                else
                    return parentTable.TQDataSource;
            }
            set
            {
                // The value is stored even when the table has a parent, but the getter only
                // returns it from a root table.
                tqDataSource = value;
                if (tqDataSource == null)
                {
                    // Revoke connection to data source
                    this.AssignDataSet(null);
                }
                else
                {
                    this.AssignDataSet(value.TQDataSet);

                    // Initialise the series number field
                    if (this.Rows.Count > 0)
                        this.Rows[0][1] = tqDataSource.SeriesNumber;
                }
            }
        }

        /// <summary>
        /// Child tables registered through AddDataControl; AssignDataSet, UnAssignDataSet and
        /// NewData all walk this list recursively.
        /// </summary>
        List<TQDataTable> allFieldGroups = new List<TQDataTable>();
        TQDataSource tqDataSource;


        public event EventHandler TableCaptionChanged;
        /// <summary>
        /// TableCaptionChanged is raised only when the new caption differs from the current one.
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption != value)
                {
                    caption = value;
                    if (TableCaptionChanged != null)
                    {
                        TableCaptionChanged(this, new EventArgs());
                    }
                }
            }
        }

        public TQDataTable ParentTable
        {
            get { return parentTable; }
            set { parentTable = value; }
        }

        /// <summary>
        /// Assigned by AddDataControl when this table is registered as another table's child.
        /// </summary>
        TQDataTable parentTable;

        /// <summary>
        /// Tells data source to place all TQField/TQFieldGroup children into
        /// its data set.
        /// </summary>
        public void AssignDataSet(DataSet ds)
        {
            if (ds != null)
            {
                // The IndexOf check keeps a repeated call from adding the same table to the
                // DataSet twice.
                if (ds.Tables.IndexOf(this) == -1)
                    ds.Tables.Add(this);
            }
            else
            {
                // With a null set the table leaves whichever DataSet currently holds it.
                if (this.DataSet != null)
                    this.DataSet.Tables.Remove(this);
            }

            // Each descendant receives the same DataSet, so the whole subtree joins or leaves it
            // together.
            foreach (TQDataTable childGroup in allFieldGroups)
            {
                childGroup.AssignDataSet(ds);
            }
        }

        /// <summary>
        /// Tells data source to remove all TQField/TQDataTable children from
        /// its DataSet.
        /// </summary>
        public void UnAssignDataSet(DataSet ds)
        {
            // Removes the table only when the given DataSet holds it; a null set just passes down
            // to the children.
            if (ds != null && ds.Tables.IndexOf(this) != -1)
            {
                ds.Tables.Remove(this);
            }

            foreach (TQDataTable childGroup in allFieldGroups)
            {
                childGroup.UnAssignDataSet(ds);
            }
        }

        public void AddField(TQField f)
        {
            // Adding a field that is already present does nothing.
            if (Columns.IndexOf(f) == -1)
            {
                Columns.Add(f);
            }
        }

        public void RemoveAllFields()
        {
            // Removes every column, including the RowIndex and Series columns built by the
            // constructor.
            Columns.Clear();
        }

        public void RemoveField(TQField f)
        {
            if (f == null)
                throw new ArgumentNullException("f");

            // The calculation is unbound and detached before the column is removed from the table.
            if (f.Calculation != null)
            {
                f.Calculation.UnBindData();
                f.Calculation = null;
            }

            if (Columns.IndexOf(f) != -1)
            {
                Columns.Remove(f);
            }

        }

        public TQField GetFieldByCaption(string caption)
        {
            TQField fieldOut = null;
            // Returns the first field whose caption matches exactly, using case-sensitive ordinal
            // comparison, or null if none does.
            foreach (TQField f in Columns)
            {
                if (f.Caption == caption)
                {
                    fieldOut = f;
                    break;
                }
            }
            return fieldOut;
        }

        public delegate void ProcessedDataHandler(object sender);
        public event ProcessedDataHandler ProcessedNewData;
        public event TQDataSource.NewDataDelegate DataReceived;

        public bool NewData(ref byte[] dataArray)
        {
            bool updated = false;

            // Subscribers see the raw array with the device ID and instance before any field is
            // updated.
            if (DataReceived != null)
                DataReceived(dataArray, deviceID, deviceInstance, 0);

            // Recreates the live row if it has been removed, so that Rows[0] exists for the edit
            // below.
            if (Rows.Count == 0)
            {
                DataRow dr = this.NewRow();
                Rows.Add(dr);
            }

            // All field writes for this array are grouped into one edit of row 0.
            Rows[0].BeginEdit();
            if (Columns.Count > 0)
            {
                foreach (TQField f in Columns)
                {
                    // Fields with a Calculation are not fed the raw array here.
                    if (f.Calculation == null)
                    {
                        if (f.NewDataValue(dataArray))
                        {
                            updated = true;
                        }
                    }
                }
            }

            Rows[0].EndEdit();

            // Update children
            if (allFieldGroups.Count > 0)
            {
                // Children run even when this table changed nothing, and any child reporting a
                // change marks the whole call as updated.
                foreach (TQDataTable fg in allFieldGroups)
                {
                    if (fg.NewData(ref dataArray))
                    {
                        updated = true;
                    }
                }
            }

            if (updated && ProcessedNewData != null)
                ProcessedNewData.Invoke(this);

            // Repainting happens only when something changed and the parent control asks for it.
            if (updated && parentCtrl != null && parentCtrl.RequiresRepaintOnUpdate)
                parentCtrl.InvalidateDisplay();

            return updated;
        }

        public void AddDataControl(Control c)
        {
            // A control that implements neither interface is ignored.
            if (c is ITQDataControl)
            {
                ITQDataControl dataControl = (ITQDataControl)c;
                this.AddField(dataControl.Field);
            }
            else if (c is ITQDataGroup)
            {
                ITQDataGroup fieldGroup = (ITQDataGroup)c;
                // Registering the same group twice is ignored. A new child gets this table as its
                // parent and joins this table's DataSet at once if there is one.
                if (!allFieldGroups.Contains(fieldGroup.TQDataTable))
                {
                    allFieldGroups.Add(fieldGroup.TQDataTable);
                    fieldGroup.TQDataTable.ParentTable = this;

                    if (DataSet != null)
                    {
                        fieldGroup.TQDataTable.AssignDataSet(DataSet);
                    }
                }
            }
        }

        public void RemoveDataControl(Control c)
        {
            if (c is ITQDataControl)
            {
                ITQDataControl dataControl = (ITQDataControl)c;
                this.RemoveField(dataControl.Field);
            }
            else if (c is ITQDataGroup)
            {
                ITQDataGroup fieldGroup = (ITQDataGroup)c;
                // The group leaves the child list, and its subtree also leaves this table's
                // DataSet when the table is in one.
                if (allFieldGroups.Contains(fieldGroup.TQDataTable))
                {
                    allFieldGroups.Remove(fieldGroup.TQDataTable);
                }
                if (DataSet != null)
                {
                    fieldGroup.TQDataTable.UnAssignDataSet(DataSet);
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property), ]
    public sealed class PropertyDisplayAttribute : Attribute
    {
        private bool _display;
        private string _displayName = "";
        private bool _displayWhenNotEditable;
        private bool _displayForTextField;

        /// <summary>
        /// The shorter constructors default to an empty display name and false for the remaining
        /// flags.
        /// </summary>
        public PropertyDisplayAttribute(bool display) : this(display, "", false, false) { }
        public PropertyDisplayAttribute(bool display, string displayName) : this(display, displayName, false, false) { }
        public PropertyDisplayAttribute(bool display, string displayName, bool displayWhenNotEditable) : this(display, displayName, displayWhenNotEditable, false) { }

        public PropertyDisplayAttribute(bool display, string displayName, bool displayWhenNotEditable, bool displayForTextField)
        {
            _display = display;
            _displayName = displayName;
            _displayWhenNotEditable = displayWhenNotEditable;
            _displayForTextField = displayForTextField;
        }

        public bool DisplayForTextField {get {return _displayForTextField;}}
        public bool DisplayWhenNotEditable { get { return _displayWhenNotEditable; } }
        public bool Display { get { return _display; } }
        public string DisplayName { get { return _displayName; } }
    }
}
