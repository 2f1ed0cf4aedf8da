/*
 * Keeps a field's calculated value in step with the table columns its formula reads, and saves and
 * restores that link as mementos. A TQEquation holds the formula text, a list of RefFieldItem
 * entries mapping one-character variables to columns, and the field it writes to. BindData
 * subscribes to ColumnChanged on each table those columns belong to; on a change the handler
 * pushes the rounded row-0 value into the formula and, when the formula accepts it, CalcField
 * writes the result into the parent field's row 0. Restoring goes the other way: EquationMemento
 * rebuilds the equation, resolving each reference by table and column name, parks unresolved ones
 * for ProcessUnhookedReferences, and then binds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using ELNODOR.Equations;
using ELNODOR.VDAS.Serialization;
using ELNODOR.UI.Containers;

#pragma warning disable

namespace ELNODOR.Data
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [TypeConverter(typeof(TQEquationConverter))]
    public class TQEquation : System.ComponentModel.Component, IMementoSerializable
    {
        private TQField parentField;
        private ReferencedFieldsCollection refFieldsCollection;
        private Equation equation = new Equation();
        /// <summary>
        /// References restored before their table or column existed; lazily created and reset to
        /// null by UnBindData.
        /// </summary>
        private ArrayList unHookedReferences;

        [Browsable(false)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string EquationText
        {
            get { return equation.Text; }
            set { equation.Text = value; }
        }

        public bool TryDecodeEquation(out string faultInfo)
        {
            return equation.TryDecodeEquationText(out faultInfo);
        }

        #region Constructors....
        public TQEquation()
        {
            refFieldsCollection = new ReferencedFieldsCollection();
        }
        #endregion

        public void AddUnHookedReference(RefFieldMemento m)
        {
            if (unHookedReferences == null)
                unHookedReferences = new ArrayList();
            unHookedReferences.Add(m);
        }
        [Browsable(false)]
        public int UnHookedReferencesCount
        {
            get
            {
                if (unHookedReferences == null)
                    return 0;
                return unHookedReferences.Count;
            }
        }
        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited. Returns false if any
        /// memento still resolves to null; those stay pending for a later call. BindData runs
        /// either way, so references that did resolve start receiving changes now.
        /// </summary>
        public bool ProcessUnhookedReferences()
        {
            if (unHookedReferences == null)
                return true;

            bool res = true;
            for (int i = unHookedReferences.Count - 1; i >= 0; i--)
            {
                RefFieldMemento m = (RefFieldMemento)unHookedReferences[i];
                RefFieldItem refIt = (RefFieldItem)m.ConstructReferencedOb(parentField);
                if (refIt == null)
                    res = false;
                else
                {
                    RefFieldsCollection.Add(refIt);
                    unHookedReferences.RemoveAt(i);
                }
            }
            BindData();
            return res;
        }

        #region Public Properties....
        /// <summary>
        /// Unbinding first detaches the handler from the tables, which would otherwise keep calling
        /// into this disposed equation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnBindData();
            base.Dispose(disposing);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TQField ParentField
        {
            get { return parentField; }
        }
        public void AssignParentField(TQField fld)
        {
            parentField = fld;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public ReferencedFieldsCollection RefFieldsCollection
        {
            get
            {
                return refFieldsCollection;
            }
        }
        #endregion
        #region Public Methods....
        public bool ContainsField(TQField field)
        {
            bool ret = false;
            foreach (RefFieldItem refF in RefFieldsCollection)
                if (refF.Field == field)
                {
                    ret = true;
                    break;
                }
            return ret;
        }
        /// <summary>
        /// With no references the formula has only constants, so it is evaluated once directly.
        /// Otherwise a change event is simulated for each referenced column. The proposed value is
        /// left null because the handler reads row 0 itself. Each simulated event may recalculate,
        /// so two references can mean two writes to the parent field.
        /// </summary>
        public void Calculate()
        {
            if (RefFieldsCollection.Count == 0)
            {
                CalcField();
                return;
            }
            foreach (RefFieldItem refF in RefFieldsCollection)
                if ((refF.Field != null) && (refF.Field.Table != null))
                {
                    DataColumnChangeEventArgs e = new DataColumnChangeEventArgs(
                        refF.Field.Table.Rows[0], refF.Field, null);
                    this.Table_ColumnChanged(null, e);
                }
        }
        /// <summary>
        /// If the text does not decode, the method returns before touching subscriptions, and any
        /// existing ones stay in place.
        /// </summary>
        public void BindData()
        {
            string faultInfo;
            if (!equation.TryDecodeEquationText(out faultInfo))
                return;
            // Removing the handler from every table in the parent's data set first lets BindData
            // be called repeatedly without stacking duplicate handlers.
            if (parentField.Table != null)
                foreach (TQDataTable table in parentField.Table.DataSet.Tables)
                    table.ColumnChanged -= Table_ColumnChanged;

            // Several references can share a table; collecting distinct tables means each gets one
            // subscription, so one change produces one handler call.
            var list = new ArrayList();
            foreach (RefFieldItem refF in RefFieldsCollection)
                if (!list.Contains(refF.Field.Table)
                    && (refF.Field.Table != null))
                    list.Add(refF.Field.Table);
            foreach (TQDataTable table in list)
                table.ColumnChanged += Table_ColumnChanged;
        }
        public void UnBindData()
        {
            if (parentField != null && parentField.Table != null &&
                parentField.Table.DataSet  != null )
                foreach (TQDataTable table in parentField.Table.DataSet.Tables)
                    table.ColumnChanged -= Table_ColumnChanged;
            // Clearing the references, and those still pending, here means a rebind afterwards
            // starts from an empty set, as ConstructReferencedOb relies on when it refills an
            // existing equation.
            this.refFieldsCollection.Clear();
            unHookedReferences = null;
        }

        /// <summary>
        /// Compares sets, so duplicates and order do not matter. For example, references a and b
        /// against a formula using a, b and c give false, as do references a, b and c against a
        /// formula using only a and b.
        /// </summary>
        public bool AllInputsHaveRefFields()
        {
            var fromReferences = new System.Collections.Generic.HashSet<char>();
            foreach (RefFieldItem refF in RefFieldsCollection)
                fromReferences.Add(refF.VariableName);

            System.Collections.Generic.HashSet<char> fromEquation =
                equation.InputIdentifiersToHashSet(); 
            return fromReferences.SetEquals(fromEquation);
        }

        #endregion

        #region Protected handlers....
        /// <summary>
        /// Fires for any column of a subscribed table; only columns matching a reference are used.
        /// The value always comes from row 0, so these tables are treated as holding their current
        /// values in their first row.
        /// </summary>
        private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            bool calcRequired = false;
            foreach (RefFieldItem refF in RefFieldsCollection)
                if (refF.Field == e.Column)
                {
                    object value = e.Column.Table.Rows[0][e.Column];
                    // Rounds to the referenced field's precision before the formula sees it:
                    // 3.14159 with 2 decimal places becomes 3.14. Values that are not double, such
                    // as DBNull, pass through unchanged.
                    if ((value != null) && (value is double))
                    {
                        value = Math.Round((double)value, refF.Field.DecimalPlaces);
                    }
                    // Recalculation happens only if at least one matching input was accepted by
                    // the equation, and only once per event even if several references point at
                    // this column.
                    if (equation.UpdateInputValue(refF.VariableName.ToString(), value))
                        calcRequired = true;
                }
            if (calcRequired)
                CalcField();
        }
        #endregion
        #region Private Methods....
        /// <summary>
        /// Without a parent field or its table there is nowhere to write the result, so nothing
        /// happens.
        /// </summary>
        private void CalcField()
        {
            if (parentField == null)
                return;
            if (parentField.Table == null)
                return;
            try
            {
                // The raw result is kept separately from the stored value. For example, a result
                // of 10 with a DataOffset of 2 stores 12. That value is then passed to
                // FireProcessNewData, and whatever it returns replaces the cell.
                parentField.PreShiftValue = (double)equation.Calculate();
                parentField.Table.Rows[0][parentField] = parentField.PreShiftValue + parentField.DataOffset;
                parentField.Table.Rows[0][parentField] = parentField.FireProcessNewData(parentField.Table.Rows[0][parentField]);
            }
            catch (Exception)
            {
                parentField.PreShiftValue = 0;
                parentField.Table.Rows[0][parentField] = DBNull.Value;
                parentField.FireProcessNewData(DBNull.Value);
            }
            InvalidateParentByField();

            // When the parent control sits inside a TQGroupBox, AnimateGear is called on that
            // group box after every recalculation, whether it succeeded or failed.
            if (parentField?.ParentControl?.Parent is TQGroupBox)
            {
                var g = parentField.ParentControl.Parent as TQGroupBox;
                g?.AnimateGear();
            }
        }

        /// <summary>
        /// Repaints only through ITQDataGroup controls that ask for it, and only for this field.
        /// </summary>
        private void InvalidateParentByField()
        {
            if ((parentField.ParentControl != null) && (parentField.ParentControl is ITQDataGroup))
                if ((parentField.ParentControl as ITQDataGroup).RequiresRepaintOnUpdate)
                    (parentField.ParentControl as ITQDataGroup).InvalidateByField(parentField);
        }
        #endregion

        #region IMementoSerializable Implementation....
        /// <summary>
        /// References whose field or table is null are skipped because RefFieldItem.CreateMemento
        /// reads the column and table names through them.
        /// </summary>
        public Memento CreateMemento()
        {
            EquationMemento e = new EquationMemento();
            e.EquationText = EquationText;

            FieldRefMementoList ml = new FieldRefMementoList();
            foreach (RefFieldItem refF in refFieldsCollection)
                if ((refF.Field != null) && (refF.Field.Table != null))
                    ml.List.Add(refF.CreateMemento());
            e.Mementos = ml;
            return e;
        }
        public Type GetMementoType()
        {
            return typeof(EquationMemento);
        }
        #endregion
    }
    #region Serialization memento for TQEquation....
    [Serializable]
    public class EquationMemento : Memento
    {
        private string equationText;
        private FieldRefMementoList mementos;

        #region Constructors...
        public EquationMemento()
        {
        }
        #endregion
        #region Public Properties....
        public FieldRefMementoList Mementos
        {
            get { return mementos; }
            set { mementos = value; }
        }
        public string EquationText
        {
            get { return equationText; }
            set { equationText = value; }
        }
        #endregion
        #region Overridables Implementations....
        /// <summary>
        /// Reuses the field's existing equation if it has one; UnBindData clears that equation's
        /// references so the restored list replaces the old one rather than adding to it.
        /// References that cannot be found yet are kept as unhooked for ProcessUnhookedReferences.
        /// The parent must be assigned before BindData, which reads the parent's table.
        /// </summary>
        public override object ConstructReferencedOb(object f)
        {
            TQField field = (TQField)f;
            if (field == null)
                throw new ArgumentNullException("field");
            TQEquation eq = null;
            if (field.Calculation != null)
            {
                eq = field.Calculation;
                eq.UnBindData();
            }
            else
                eq = new TQEquation();

            eq.EquationText = equationText;
            foreach (RefFieldMemento refF in mementos.List)
            {
                RefFieldItem f2 = (RefFieldItem)refF.ConstructReferencedOb(field);
                if (f2 == null)
                    eq.AddUnHookedReference(refF);
                else
                    eq.RefFieldsCollection.Add(f2);
            }

            eq.AssignParentField(field);
            eq.BindData();
            return eq;
        }
        #endregion
    }
    /// <summary>
    /// Each entry is serialized as a FieldRef element inside a References array.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Equation.References")]
    public class FieldRefMementoList
    {
        [System.Xml.Serialization.XmlArray("References")]
        [System.Xml.Serialization.XmlArrayItem("FieldRef", typeof(Memento))]
        public ArrayList List = new ArrayList();
        public FieldRefMementoList()
        {
        }
    }
    #endregion
    #region RefFieldsCollection class....
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [TypeConverter(typeof(RefFieldConverter))]
    public class RefFieldItem : System.ComponentModel.Component, IMementoSerializable
    {
        private TQField field;
        private char variableName;

        [Browsable(false)]
        public int Index
        {
            get { return itemIndex; }
        }
        /// <summary>
        /// Starts at -1, and Index returns it.
        /// </summary>
        public int itemIndex = -1;

        #region Constructors....
        public RefFieldItem()
        {
        }
        #endregion
        #region Public Properties....
        public TQField Field
        {
            get { return field; }
            set { field = value; }
        }
        public char VariableName
        {
            get { return variableName; }
            set { variableName = value; }
        }
        #endregion
        #region IMementoSerializable Implementation....
        /// <summary>
        /// Needs Field and its Table to be set; it stores only names, so restoring depends on those
        /// names still matching.
        /// </summary>
        public Memento CreateMemento()
        {
            RefFieldMemento r = new RefFieldMemento();
            r.Variable = VariableName;
            r.ColumnName = field.ColumnName;
            r.TableName = field.Table.TableName;
            return r;
        }
        public Type GetMementoType()
        {
            return typeof(RefFieldMemento);
        }
        #endregion
    }
    [Serializable]
    public class RefFieldMemento : Memento
    {
        private char variableName;
        private string tableName;
        private string columnName;

        #region Constructors....
        public RefFieldMemento()
        {
        }
        #endregion
        #region Public Properties....
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }
        public char Variable
        {
            get { return variableName; }
            set { variableName = value; }
        }
        #endregion
        #region Overridables Implementations....
        /// <summary>
        /// Searches the data set of the passed field's table for the named table, then its columns
        /// for the named column. The loop stops after the first table with a matching name, even if
        /// the column is not found there. Returns null when nothing matches, and callers treat that
        /// as a reference still to be resolved.
        /// </summary>
        public override object ConstructReferencedOb(object field)
        {
            TQField tqField=(TQField)field;
            foreach (DataTable table in tqField.Table.DataSet.Tables)
            {
                if (table.TableName == TableName)
                {
                    foreach (TQField fld in table.Columns)
                    {
                        if (fld.ColumnName == ColumnName)
                        {
                            RefFieldItem item = new RefFieldItem();
                            item.VariableName = variableName;
                            item.Field = fld;
                            return item;
                        }
                    }
                    break;
                }
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Strongly typed collection of RefField.
    /// </summary>
    [Serializable]
    public class ReferencedFieldsCollection : System.Collections.CollectionBase
    {
        #region Public methods....
        /// <summary>
        /// Any exception thrown by the underlying list is caught and discarded, so a rejected item
        /// is left out and the caller is not told.
        /// </summary>
        public void Add(RefFieldItem refField)
        {
            try
            {
                this.List.Add(refField);
            }
            catch
            {
            }
        }
        public int IndexOf(RefFieldItem value)
        {
            return List.IndexOf(value);
        }
        public void Insert(int index, RefFieldItem value)
        {
            List.Insert(index, value);
        }
        public bool Contains(RefFieldItem value)
        {
            // If value is not of type RefFieldItem, this will return false.
            return List.Contains(value);
        }

        #endregion

        #region Public Properties....

        /// <summary>
        /// Indexer property called Item.
        /// </summary>
        public RefFieldItem this[int index]
        {
            // The getter returns an element of type RefFieldItem at the specified
            // index in the internal List.
            get { return (RefFieldItem)List[index]; }

            // The setter overwrites an element of type RefFieldItem at the
            // specified index in the internal List.
            set
            {
                // As in Add, a failed assignment is swallowed and the caller is not told; the
                // existing element stays in place.
                try
                {
                    List[index] = value;
                }
                catch
                {
                }
            }

        }

        #endregion
    }

    #endregion
}
