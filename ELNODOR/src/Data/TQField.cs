/*
 * A DataColumn subclass that turns a bit field cut from a raw byte array into a number kept in the
 * first row of its table, and that formats such values for display. NewDataValue gathers
 * DataBitCount bits starting at DataByteOffset and DataBitOffset. It interprets them per
 * ValueProcessing and NegativeValue, applies DataMultiplier and DataOffset, can flag over- and
 * under-range sentinels, passes the result through any ProcessNewData handler and writes it to row
 * 0. The formatting methods then read the range condition that decoding left behind, the text map
 * and the decimal places. Setters raise per-property events and mark the owning data source
 * through OnPropertyChanged, while Units and ExportValue are stored in ExtendedProperties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Xml.Serialization;
using ELNODOR.UI;
using ELNODOR.VDAS.Serialization;
using System.Collections.Generic;
using System.Reflection;



namespace ELNODOR.Data
{
	/// <summary>
	/// Summary description for TQField.
	/// DataColumn types can only be one of the following Bool, Char, DateTime, Decimal, Double, Int16, Int32, 
	/// Int64, SByte, Single, String, TimeSpan, UInt16, UInt32, or UInt64. Derived from System.Data.Object if no 
	/// other match.
	/// </summary>
	/// 
	[Serializable()]
    [TypeConverter(typeof(TQFieldConverter))]
    [ToolboxItem(false)]
	public class TQField : DataColumn , IMementoSerializable , ICustomTypeDescriptor
	{
        /// <summary>
        /// Public, and exposed read-only through Index; starts at -1.
        /// </summary>
        public int itemIndex = -1;

		/// <summary>
		/// -1 turns decoding off: NewDataValue only gathers bits when this is above -1 and
		/// dataBitCount is above 0.
		/// </summary>
		int dataByteOffset = -1;
		/// <summary>
		/// Bit position inside the first data byte, counted from the most significant bit (0) to
		/// the least (7).
		/// </summary>
		int dataBitOffset = 0;
		/// <summary>
		/// 0 turns decoding off; the DataBitCount setter replaces anything above 64 with 0.
		/// </summary>
		int dataBitCount = 0;
		/// <summary>
		/// Decoded values are raw * dataMultiplier + dataOffset; the LegacyGT path also divides by
		/// 3276.8 before the offset.
		/// </summary>
		double dataMultiplier = 1;
		double dataOffset = 0;
        /// <summary>
        /// minValue and maxValue are kept apart by their setters: each one pushes the other so that
        /// Minimum stays below Maximum.
        /// </summary>
        double minValue = -100;
        double maxValue = 100;

        /// <summary>
        /// True while the stored value is null or was just nulled, so NewDataValue holds an old
        /// value over only the first unreadable sample after a good one.
        /// </summary>
        bool lastValueNull = true;
        int decimalPlaces = 2;

        NegativeValueType negativeValueType = NegativeValueType.MostSignificantBit;
        
		/// <summary>
		/// Set by the constructor or SetParent; used to repaint on caption or unit changes, to
		/// color alarms and to find a container for the calculation's components.
		/// </summary>
		Control parentControl;

		TQEquation tqequation;

		/// <summary>
		/// Ordered value/text pairs; the nearest-match searches below stop early, so they expect
		/// entries sorted by Value.
		/// </summary>
		TQTextMapCollection textMapCollection = new TQTextMapCollection();
		bool inAlarm;
		
		/// <summary>
		/// When set, the formatting methods consult this field's text mapping instead of this
		/// field's own.
		/// </summary>
		TQField sourceField;

        string overRangeText = "over range";
        string underRangeText = "under range";

        /// <summary>
        /// Caption the designer treats as the default; see ShouldSerializeCaption.
        /// </summary>
        string defaultCaption = "";

		private bool allowCalibration = false;

		private bool mapText = false;

		/// <summary>
		/// Chooses which decoding branch NewDataValue takes.
		/// </summary>
		DataValueType dataValueType = DataValueType.Regular;

        /// <summary>
        /// Written by NewDataValue and read by DoubleToString and ValueAsDoubleOrString to pick a
        /// text for a DBNull value.
        /// </summary>
        OverUnderRange overUnderRangeCondition = OverUnderRange.Safe;

        bool overAndUnderRangeCheck = false;

        bool userEditable = false;

	    /// <summary>
	    /// The decoded value after the multiplier but before dataOffset is added; the Mitutoyo
	    /// branch leaves it unchanged.
	    /// </summary>
	    double valueBeforeShift;

	    public event EventHandler CalculationChanged;
        public event EventHandler DecimalPlacesChanged;
        public event EventHandler MinimumChanged;
        public event EventHandler MaximumChanged;
        public event EventHandler ExportValueChanged;
       
        public event EventHandler CaptionChanged;
        public event EventHandler UnitsChanged;
        public event EventHandler MapToTextChanged;

        /// <summary>
        /// Sets the data source's FieldPropertyChanged flag when the field sits in a TQDataTable
        /// with a data source; with no table it does nothing.
        /// </summary>
        private void OnPropertyChanged()
	    {
	        TQDataTable parentTable = (TQDataTable)Table;
            if (parentTable != null && parentTable.TQDataSource != null)
	            parentTable.TQDataSource.FieldPropertyChanged = true;
	    }

		#region  Text Mapping Properties
        [Category("Mapping")] 
		[Browsable(true)]
		[DefaultValue( false )]
		public bool MapToText
		{
			get{ return mapText; }
			set{ 
				// MapToTextChanged is raised on every assignment, even when the value is the same,
				// with null event args.
				mapText = value;
                if (MapToTextChanged != null)
                    MapToTextChanged(this, null);
                
            }
		}

		/// <summary>
		/// Returns null rather than an empty array when the map holds no entries.
		/// </summary>
		public string[] GetTextLabels()
		{
			int count = textMapCollection.Count;
			if( count >0 )
			{
				string[] labels = new string[count];
				for(int t=0; t< count; t++)
				{
					labels[t] = textMapCollection[t].Text;
				}

				return labels;
			}
			else
				return null;
		}

		/// <summary>
		/// Only a getter: the collection object is fixed, and Content visibility makes the designer
		/// serialize its items rather than the reference.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(System.ComponentModel.Design.CollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public TQTextMapCollection TextMapCollection
		{
			get{ return textMapCollection; }
		}
		#endregion

	    [Browsable(true)]
	    [DefaultValue(false)]	
		public bool AllowCalibration
		{
			get{ return allowCalibration; }
			set{ allowCalibration = value; }
		}

		[Browsable(false)]
		[DefaultValue(null)]
		public TQField SourceField
		{
			get{return sourceField;}
			set{sourceField = value;}
		}

        [DefaultValue(0), Browsable(false)]
        public double PreShiftValue 
        {
            get { return valueBeforeShift; }
            set { valueBeforeShift = value; }
        }

		/// <summary>
		/// Walks the map and stops at the first entry that is no closer than the one before, so it
		/// finds the true nearest only when entries are sorted by Value. Example: values 0, 10, 20
		/// and val 12 give distances 12, 2, 8; the scan stops at 20 and returns 1. An empty map
		/// returns 0.
		/// </summary>
		public int ClosestTextMapIndex(double val)
		{
			double minvalue = 0;
			double temp;
			int minindex = 0;

			for(int i=0;i< TextMapCollection.Count; i++)
			{
				NumberText item = TextMapCollection[i];
				if(i==0)
				{
					minvalue = Math.Abs(val - item.Value);
					minindex = i;
				}
				else
				{
					temp = Math.Abs(val - item.Value);
					if(temp < minvalue)
					{
						minvalue = temp;
						minindex = i;
					}
					else
						break;
				}
			}
			return minindex;
		}

		/// <summary>
		/// Looks only at entries with SelectionAllowed and scans all of them with no early stop.
		/// The result is the position among selectable entries, not the collection index. Example:
		/// A=0 (selectable), B=5 (not), C=10 (selectable) and val 9 give 1, which is C's place in
		/// the selectable list. Ties keep the earlier entry, and with none selectable it returns 0.
		/// </summary>
		public int ClosestSelectableTextMapIndex(double val)
		{
			double minvalue = 0;
			double temp;
			int minindex = 0;
			int index=0;

			for(int i=0;i< TextMapCollection.Count; i++)
			{
				NumberText item = TextMapCollection[i];
				if(item.SelectionAllowed)
				{
					index++;

					// The first selectable entry seeds the running minimum.
					if(index == 1)
					{
						minvalue = Math.Abs(val - item.Value);
						minindex = 0;
					}
					else
					{
						temp = Math.Abs(val - item.Value);
						if(temp < minvalue)
						{
							minvalue = temp;
							minindex = index-1;
						}
					
					}
				}
			}
			return minindex;
		}

		/// <summary>
		/// Same early-stopping search as ClosestTextMapIndex, but returns the matched entry's
		/// numeric value.
		/// </summary>
		public double ClosestTextMapValue(double val)
		{
			double minvalue = 0;
			double temp;
			int minindex = 0;

			for(int i=0;i< TextMapCollection.Count; i++)
			{
				NumberText item = TextMapCollection[i];
				if(i==0)
				{
					minvalue = Math.Abs(val - item.Value);
					minindex = i;
				}
				else
				{
					temp = Math.Abs(val - item.Value);
					if(temp < minvalue)
					{
						minvalue = temp;
						minindex = i;
					}
					else
						break;
				}
			}
			return TextMapCollection[minindex].Value;
		}

		/// <summary>
		/// Same early-stopping search, returning the matched entry's text; used by the formatting
		/// methods when mapping is on.
		/// </summary>
		public string MapText(double val)
		{
			double minvalue = 0;
			double temp;
			int minindex = 0;

			for(int i=0;i< TextMapCollection.Count; i++)
			{
				NumberText item = TextMapCollection[i];
				if(i==0)
				{
					minvalue = Math.Abs(val - item.Value);
					minindex = i;
				}
				else
				{
					temp = Math.Abs(val - item.Value);
					if(temp < minvalue)
					{
						minvalue = temp;
						minindex = i;
					}
					else
						break;
				}
			}
			return TextMapCollection[minindex].Text;
		}

        /// <summary>
        /// When true, NewDataValue leaves the field alone, and the Calculation setter accepts null
        /// at run time.
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        public bool UserEditable
        {
            get { return userEditable; }
            set { userEditable = value; }
        }

        /// <summary>
        /// Reads only row 0, the single row NewDataValue writes; returns null when there is no
        /// table or it has no rows.
        /// </summary>
        public object DBValue
        {
            get 
            { 
                if(Table!=null && Table.Rows.Count>0)
                    return Table.Rows[0][this];
                else
                    return null;
            }
        }

    
        #region Data Conversion Properties

        [Category("Data Conversion"),
        Description("Used when converting bytes to a value."), PropertyDisplay(false),DefaultValue(DataValueType.Regular ) ]
		public DataValueType ValueProcessing
		{
			get { return dataValueType; }
            // Choosing PicBasic32bit or Mitutoyo forces the bit count those formats need (32 and
            // 52). Switching back to another type leaves the count as it was.
            set 
            { 
                dataValueType = value; 
                if(value == DataValueType.PicBasic32bit)
                    DataBitCount = 32;
                else if(value == DataValueType.Mitutoyo)
                    DataBitCount = 52;
            }
		}

        [Category("Data Conversion"),
         Description("Determines how negative values are processed. Only applicable when ValueProcessing is 'Regular', Select 'MostSignificantBit' if the msb is a sign bit with other bits unaffected.  Select 'RegularSignedBinary' if the value uses two’s complement representation."),
        PropertyDisplay(false), DefaultValue(NegativeValueType.MostSignificantBit)]
        public NegativeValueType NegativeValue
        {
            get { return negativeValueType; }
            set { negativeValueType = value; }
        }

        [Category("Data Conversion"),
        Description("Enable or disable Over Range and Under Range checks."),
        PropertyDisplay(false),DefaultValue(false)]
        public bool OverUnderRangeCheck
        { 
            get { return overAndUnderRangeCheck; }
            set { overAndUnderRangeCheck = value; }
        }

        [Category("Data Conversion"),
        Description("Text to appear when the value is Over Range."),
        PropertyDisplay(false),DefaultValue("over range")]
        public string OverRangeText
        {
            get { return overRangeText; }
            set { overRangeText = value; }
        }

        [Category("Data Conversion"),
        Description("Text to appear when the value is Under Range."),
        PropertyDisplay(false), DefaultValue("under range")]
        public string UnderRangeText
        {
            get { return underRangeText; }
            set { underRangeText = value; }
        }


		[Editor(typeof(TQCalculationEditor),typeof(UITypeEditor)),
	    Category("Calculation"),
        Description("Calculation equation and reference fields"),
        DefaultValue(null),
	    Browsable(true),PropertyDisplay(true,"Calculation Definition",true),
        NotifyParentProperty( true)]
		public TQEquation Calculation
		{
			get{		return tqequation;		}
			// Replaces the equation behind this field, moves its components into a container,
			// resets DataOffset and, at run time, binds and evaluates it.
			set
			{
                // Any exception in these steps is caught and discarded, so the setter never
                // throws; steps done before the failure stay done.
                try
                {
                    // Assigning the current equation again does nothing and raises no event.
                    if (value == tqequation)
                        return;
                    OnPropertyChanged();
                    
                    if ( value == null )
                    {
                        // At run time, on a field users cannot edit, a null assignment is ignored
                        // and the equation is kept. The data source has already been flagged by
                        // OnPropertyChanged at this point.
                        if (!userEditable && !IDEHelper.DesignTime && !IDEHelper.RunningInVS)
                        {
                            return;
                        }
                        else // if running in the VS IDE window then remove all items
                        {
                            // In the designer or for editable fields, null detaches the old
                            // equation from its data and from this field.
                            if (tqequation != null)
                            {
                                tqequation.UnBindData();
                                tqequation.AssignParentField(null);
                            }
                        }
                    }
                    // The old equation always stops listening to data before being replaced.
                    if (tqequation != null)
                    {
                        tqequation.UnBindData();
                    }

                    tqequation = value;

                    //Get the bottom most parent of the ctrl that has a container
                    //and add the items in the TQEquation to that container
                    Control bottomContainerParent = parentControl;
                    // Climbs from the parent control to the nearest control that has a container
                    // (a designer container when sited).
                    while (bottomContainerParent != null && bottomContainerParent.Container == null)
                    {
                        bottomContainerParent = bottomContainerParent.Parent;
                    }
                    IContainer ctrlContainer = null;
                    if (bottomContainerParent != null)
                        ctrlContainer = bottomContainerParent.Container;

                    if (ctrlContainer != null && tqequation != null)
                    {
                        // The equation and each reference field are added only when not yet in a
                        // container, so reassigning does not add them twice.
                        if (tqequation.Container == null)
                            ctrlContainer.Add(tqequation);

                        foreach (RefFieldItem item in tqequation.RefFieldsCollection)
                        {
                            if (item.Container == null)
                                ctrlContainer.Add(item);
                        }
                    }

                    // Any assignment that gets this far, null included, zeroes DataOffset.
                    DataOffset = 0;

                    if (tqequation != null)
                    {
                        tqequation.AssignParentField(this);

                        // Binding and the first calculation happen only outside the designer, so
                        // design-time edits do not pull live data.
                        if (!IDEHelper.DesignTime && !IDEHelper.RunningInVS)
                        {
                            tqequation.BindData();
                            tqequation.Calculate();
                        }
                    }
                    // Raised last, after the new equation is bound and calculated.
                    OnCalculationChanged();
                }
                catch (Exception)
                {
                }
			}
		}

        /// <summary>
        /// Public so code that changes the equation in place can notify listeners.
        /// </summary>
        public void OnCalculationChanged()
        {
            if (CalculationChanged != null)
                CalculationChanged(this, new System.EventArgs());
        }

        /// <summary>
        /// Unlike assigning null to Calculation, this does not detach the parent field, reset
        /// DataOffset or raise CalculationChanged.
        /// </summary>
        public void RemoveEquation()
        {
            if (tqequation != null)
            {
                tqequation.UnBindData();
                tqequation = null;
            }
        }

        /// <summary>
        /// The re-declared DataColumn members from here down to AllowDBNull all forward to the base
        /// member and exist to change designer attributes. Code holding a DataColumn reference
        /// calls the base member directly, with the same result.
        /// </summary>
        [Browsable(false),DefaultValue(typeof(double))]
		public new Type DataType
		{
			get{ return base.DataType; }
			set
			{
				base.DataType = value;
			}
		}

        [DefaultValue(""), Browsable(false)]
        public new string Namespace
        {
            get { return base.Namespace; }
            set { base.Namespace = value; }
        }

        [Browsable(false), XmlIgnore]
		public new ISite Site
		{
			get{ return base.Site; }
			set{ base.Site = value; }
		}

		[DefaultValue(false), Browsable(false)]
        public new bool ReadOnly
		{
			get{ return base.ReadOnly; }
			set
			{
				base.ReadOnly = value;
			}
		}

        [Browsable(false)]
        public new bool Unique
        {
            get { return base.Unique; }
            set { base.Unique = value; }
        }
		
        [Browsable(false), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string ColumnName
		{
			get{ return base.ColumnName; }
			set{ base.ColumnName = value; }
		}

        [Browsable(false)]
        public new string Prefix
        {
            get { return base.Prefix; }
            set { base.Prefix = value; }
        }

        [Browsable(false)]
        public new MappingType ColumnMapping
        {
            get { return base.ColumnMapping; }
            set { base.ColumnMapping = value; }
        }

        [Browsable(false)]
        public new long AutoIncrementStep
        {
            get { return base.AutoIncrementStep; }
            set { base.AutoIncrementStep = value; }
        }
        [Browsable(false)]
        public new long AutoIncrementSeed
        {
            get { return base.AutoIncrementSeed; }
            set { base.AutoIncrementSeed = value; }
        }

        [Browsable(false)]
        public new bool AutoIncrement
        {
            get { return base.AutoIncrement; }
            set { base.AutoIncrement = value; }
        }

        [Browsable(false)]
        public new bool AllowDBNull
        {
            get { return base.AllowDBNull; }
            set { base.AllowDBNull = value; }
        }

        #region convert from raw to doubles
        /// <summary>
        /// The stored control comes from the constructor or SetParent.
        /// </summary>
        [Browsable(false), XmlIgnore]
		public Control ParentControl
		{
			get{ return parentControl; }
			set
			{
			}
		}

		public void SetParent( Control ctrl)
		{
			parentControl = ctrl;
		}

		

		[PropertyDisplay(false), Category("Data Conversion"),
        Description("Used when converting bytes to a value. Offset of first data byte within byte array.  -1 indicates not used"),
        DefaultValue(-1)]
		public int DataByteOffset
		{
			get{return dataByteOffset;}
			set{dataByteOffset = value;}
		}

		/// <summary>
		/// NewDataValue masks the first byte with 255 &gt;&gt; DataBitOffset, so values from 0 to 7
		/// are meaningful.
		/// </summary>
		[PropertyDisplay(false), Category("Data Conversion"),
         Description("Used when converting bytes to a value. Offset of first bit within the byte pointed to be DataByteOffset 0=msb ... 7=lsb"), 
        DefaultValue(0)]
		public int DataBitOffset
		{
			get{return dataBitOffset;}
			set{dataBitOffset = value;}
		}

		[PropertyDisplay(false), Category("Data Conversion"),
    Description("Used when converting data bits to a value. Number of bits within byte array to convert. 64 bits max. 0 indicates not used"),
        DefaultValue(0)]
		public int DataBitCount
		{
			get{return dataBitCount; }
			set
			{
				// Counts above 64 cannot fit the 64-bit accumulator, so they become 0, which turns
				// decoding off; negative counts also leave decoding off.
				if(value <= 64)
					dataBitCount = value;
				else
					dataBitCount = 0;
			}
		}

		[PropertyDisplay(false), Category("Data Conversion"),
        Description("Multipler used when converting bytes to a value"), DefaultValue(1.0)]
		public double DataMultiplier
		{
			get{return dataMultiplier; }
			set{ dataMultiplier = value; }
		}

		/// <summary>
		/// The Calculation setter sets this back to 0 whenever it assigns an equation.
		/// </summary>
		[PropertyDisplay(false), Category("Data Conversion"),
         Description("Offset used when converting bytes to a value, added after DataMultiplier is applied"),
        DefaultValue(0.0)]
		public double DataOffset
		{
			get{return dataOffset; }
			set{ dataOffset = value; }
		}


		#region Properties for user defined Fields

		[Category("Data Logging"), Bindable(true),PropertyDisplay(true,"Export this field",true),
        Description("True if this value is to be included when exporting data"), DefaultValue(true)]
		public bool ExportValue
		{
			// Stored as the text of a bool in ExtendedProperties (seeded "True" by the
			// constructor), so the getter compares against bool.TrueString.
			get{ 
				//convert to a bool
                return (ExtendedProperties["ExportValue"].ToString()) == bool.TrueString;
			}
			set
			{
                // Compared as text, so ExportValueChanged fires only on a real change.
                if ((string)ExtendedProperties["ExportValue"] != value.ToString())
                {
                    ExtendedProperties["ExportValue"] = value.ToString();
                    if (ExportValueChanged != null)
                        ExportValueChanged(this, null);
                }
			}
		}

		/// <summary>
		/// minValue applies only used by spin-box and dial gauge 
		/// </summary>
        [Category("Data Presentation"), Bindable(true),PropertyDisplay(true,"Minimum",true),
        Description("Minimum allowable value, only applies to user defined spin-box and dial gauge"), DefaultValue(-100.0)]
		public double Minimum
		{
			get{return minValue; }
			set
			{				
				minValue = value;
				// Pushes Maximum above a new minimum that reaches it. Example: Minimum = 100 while
				// Maximum is 100 sets Maximum to 101. Maximum's setter then finds 101 above 100
				// and does not push back, and MaximumChanged fires before MinimumChanged.
				if(value >= maxValue)
					Maximum = value+1;
                if (MinimumChanged != null)
                    MinimumChanged(this, new EventArgs());
                OnPropertyChanged();
			}
		}

		/// <summary>
		/// maxValue applies only used by spin-box and dial gauge 
		/// </summary>
		[Category("Data Presentation"), Bindable(true),PropertyDisplay(true,"Maximum",true),
        Description("Maximum allowable value, only applies to user defined spin-box and dial gauge"), DefaultValue(100.0)]
		public double Maximum
		{
			get{return maxValue; }
			set
			{
				maxValue = value;
				// Mirror of Minimum. Example: Maximum = -100 while Minimum is -100 sets Minimum to
				// -101.
				if(value <= minValue)
					Minimum = value-1;
                if (MaximumChanged != null)
                    MaximumChanged(this, new EventArgs());
                OnPropertyChanged();
			}
		}


		/// <summary>
		/// number of decimal places to round to
		/// </summary>
		[Category("Data Presentation"),PropertyDisplay(true,"Decimal Places"), DefaultValue(2),
         Description("Values are rounded to this many decimal places"),Bindable(true)]
		public int DecimalPlaces
		{
			get{return decimalPlaces; }
			set
			{
                
				// check to see if value changed
				if( decimalPlaces != value) 
				{
                    OnPropertyChanged();
					decimalPlaces = value;
					//force a data update by calling ColChanged
				    if (Table != null)
				    {
				        // Assumes the owning table is a TQDataTable.
				        TQDataTable parentTable = (TQDataTable) Table;
				        if (parentTable.Rows.Count > 0)
				        {
				            // Replays a column change for row 0 with its current value so bound
				            // displays reformat with the new precision.
				            DataRow row = parentTable.Rows[0];
				                //get the reference to the row for this data update
				            DataColumnChangeEventArgs dcea = new DataColumnChangeEventArgs(
				                row, this,row[this]);
				            parentTable.ColChanged(dcea);
				        }
				    }
				    if (DecimalPlacesChanged != null)
                        DecimalPlacesChanged(this, new EventArgs());
                    // Recalculates the equation after listeners have seen the new precision.
                    if (Calculation != null)
                        Calculation.Calculate();
				}
			}
		}
        /// <summary>
        /// Records the caption as the default so the designer leaves it out while the caption still
        /// equals it.
        /// </summary>
        public void SetDefaultCaption(string caption)
        {
            this.defaultCaption = caption;
            Caption = caption;
        }
        /// <summary>
        /// Follows the designer's ShouldSerialize convention. Example: default "Load" with Caption
        /// "Load" gives false; after renaming to "Load 2" it gives true; with an empty default it
        /// is always true.
        /// </summary>
        public bool ShouldSerializeCaption()
        {
            if (defaultCaption != "" && defaultCaption == this.Caption)
                return false;
            else
                return true;
        }
        [PropertyDisplay(true, "Caption", true, true)]
        [Category("Presentation"), 
            Description("HTML fragment used to display the Caption text"),
            RefreshProperties(RefreshProperties.All) ]
        public new string Caption
		{
			get{ return base.Caption; }
			set
			{
                // The caption is an HTML fragment, so an ampersand between spaces is escaped.
                // Example: "Force & Load" becomes "Force &amp; Load". Re-assigning the escaped
                // text finds no " & " and is stored unchanged.
                if (value.Contains(" & "))
                    value = value.Replace(" & ", " &amp; ");
                // The data source is flagged even when the caption does not change.
                OnPropertyChanged();
                if (base.Caption != value)
                {
                    base.Caption = value;
                    if (this.CaptionChanged != null)
                        CaptionChanged(this, new EventArgs());
                    if (parentControl != null)
                        parentControl.Invalidate();
                        
                }
			}
		}

		[PropertyDisplay(true,"Units",true,true), DefaultValue(""), 
		Category("Presentation"), 
		Description("HTML fragment used to display the Units text"),
		RefreshProperties( RefreshProperties.All ) ]
		public string Units
		{
			// Read from ExtendedProperties, which the constructor seeds with an empty string.
			get{ return ExtendedProperties["Units"].ToString(); }
			set
			{
                // Same spaced-ampersand escaping as Caption.
                if (value.Contains(" & "))
                    value = value.Replace(" & ", " &amp; ");
                OnPropertyChanged();
                if (ExtendedProperties["Units"].ToString() != value)
                {
                    ExtendedProperties["Units"] = value;
                    if (UnitsChanged != null)
                        UnitsChanged(this, new EventArgs());
                    if (parentControl != null)
                        parentControl.Invalidate();
                }
			}
		}

        #endregion

	

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Each constructor chains to the (Control, Type) one, with double as the default type and
        /// no parent.
        /// </summary>
        public TQField( Type t )
			:
			this(null,t)
		{
		}
				
		public TQField( Control parent )
			: 
			this(parent,typeof(double))
		{
		}

		public TQField( )
			: 
			this(null,typeof(double))
		{
		}

		public TQField( Control parent, Type t )
		{
			this.DataType = t;
			// At construction the field has no table, so this Caption assignment's
			// OnPropertyChanged does nothing.
			this.Caption = "";
			this.ReadOnly = false;
			// Seeds the ExtendedProperties keys that the ExportValue and Units getters read.
			this.ExtendedProperties.Add("ExportValue",true.ToString());
			ExtendedProperties.Add("Units", "");

			parentControl = parent;
            // The list-change hook exists only when running inside Visual Studio, so text map
            // edits raise MapToTextChanged only there.
            if (IDEHelper.RunningInVS)
            {
                textMapCollection.ListChanged += new EventHandler(textMapCollection_ListChanged);
            }
		}
        #endregion

		[Browsable(false) ]
		public int Index
		{
			get{ return itemIndex; }
		}

		/// <summary>
		/// Receives the field and its freshly decoded value (possibly DBNull) and returns the value
		/// to store.
		/// </summary>
		public delegate object ProcessDataHandler( object sender,  object val  );
		public event ProcessDataHandler ProcessNewData;

		/// <summary>
		/// With no handler attached the value is returned untouched.
		/// </summary>
		public object FireProcessNewData(object val)
		{
			if(ProcessNewData != null )
				return ProcessNewData( this, val);
			else
				return val;
		}

		/// <summary>
		/// Reverses the order of the low four bits; the high four are ignored. Example: 0x1 (0001)
		/// gives 0x8 (1000), and 0x3 (0011) gives 0xC (1100).
		/// </summary>
		private static byte MitutoyoReverseNibble( byte src )
		{
			byte dest = 0;
			for(int i = 0; i<4; ++i)
			{
				bool bit = ((src & (1<<i)) != 0);
				if(bit)
				dest |= (byte)(0x08 >> i);
			}
			return dest;
		}

        /// <summary>
        /// Shallow copy: the clone shares the text map, equation, parent control and event handler
        /// references with this field.
        /// </summary>
        public new object MemberwiseClone()
        {
            return base.MemberwiseClone();
        }
		
		/// <summary>
		/// Must be called in the main thread 
		/// </summary> 
		public bool NewDataValue( byte[] data)
		{
			// Editable fields and the columns named "Series" and "RowIndex" are never overwritten
			// from raw data; false is returned with row 0 untouched.
			if(this.UserEditable || ColumnName == "Series" || ColumnName == "RowIndex")
				return false;

			// Needs the table to have a row already; only row 0 is read and written.
			DataRow row = Table.Rows[0];
			// save last data value incase the new value can not be computed
			object oldValue = row[this];

            // Stays DBNull when decoding is off or the value type is not handled, so such fields
            // rely on ProcessNewData or on the null handling below.
            object dataValue = DBNull.Value;
			bool updated = false;

			int currentOffset = dataByteOffset ; 
			
			try
			{
			    // Both conditions are always evaluated (non-short-circuit &); either failing skips
			    // decoding.
			    if( currentOffset > -1 & dataBitCount >0)
				{
                    #region Assign bits temporaily to u_int64 var
			        ulong rawData = 0;

					int shiftCount = 0;
				    // Number of bytes the field touches. Example: DataBitOffset 3 with
				    // DataBitCount 10 spans 13 bits, 13 / 8 = 1 plus 1 for the remainder, so 2
				    // bytes.
				    int byteCount = (dataBitCount + dataBitOffset)/8 ;
				    if(((dataBitCount+dataBitOffset) % 8) !=0)
						byteCount++;

					// Thrown here and caught below, which writes DBNull and returns false.
					if(data.Length < currentOffset + byteCount)
						throw new DataException("Data conversion not possible as DataOffset and DataByteCount require a larger byte array");

					rawData = data[currentOffset++];
					// Clears the bits before the offset. Example: offset 3 keeps the low five bits
					// (mask 0x1F).
					rawData &= (byte)(255>>dataBitOffset);

					// A field that ends inside the first byte is right-aligned. Example: offset 2,
					// count 3 masks with 0x3F and shifts right by 8 - 2 - 3 = 3, leaving the three
					// wanted bits.
					if(dataBitCount< (8 - dataBitOffset) )
					{
						rawData>>= (8-dataBitOffset-dataBitCount);
						shiftCount = dataBitCount;
					}
					else
						shiftCount = (8 - dataBitOffset);


					// Appends the top delta bits of each following byte, most significant first.
					// Example: offset 3, count 10 takes 5 bits from the first byte; the next byte
					// gives delta 5, so the accumulator shifts left 5, the byte shifts right 3,
					// and the two are ORed.
					while(shiftCount < dataBitCount)
					{
						byte temp =  data[currentOffset++];
						int delta = Math.Min(8,dataBitCount-shiftCount);
					
						rawData <<= delta;
						temp >>= (8-delta);
					
						rawData |= temp;
						
						shiftCount += delta;
						
						}
                    #endregion
					// Unaltered copy for the range checks, since sign handling below changes
					// rawData.
					ulong rawValue = rawData;
					bool isNegative = false;
					//check the processing type
					switch(dataValueType)
					{
						// Swaps the two lowest bytes of the accumulator before reading them as a
						// 16-bit signed integer. On a little-endian platform, 0x0102 reads as
						// 0x0201 (513). No range check applies on this path.
						case DataValueType.LegacyGT:
							byte[] buff = BitConverter.GetBytes(rawData);
							Array.Reverse(buff,0,2);
							Int16 val = BitConverter.ToInt16(buff,0);
							dataValue = val * dataMultiplier / 3276.8;
                            valueBeforeShift = (double)dataValue;
                            dataValue = (double)dataValue + dataOffset;
                            updated = true;
							break;
						case DataValueType.Regular:
							// The top bit of the field is set. Example: with 10 bits, rawData >> 9
							// is non-zero when bit 9 is set. NoNegatives leaves the value as read.
							if( (rawData >> (dataBitCount-1)) > 0)
							{
								switch(negativeValueType)
								{
									case NegativeValueType.NoNegatives:
										break;
									case NegativeValueType.MostSignificantBit:
										// Sign-and-magnitude: clear the sign bit and keep the rest
										// as the size. Example: 8 bits, 0x85 becomes 5, then -5
										// after the multiplier.
										rawData -= 1UL << (dataBitCount-1);
										isNegative = true;
										break;
									case NegativeValueType.RegularSignedBinary:
										// Two's complement: invert the field's bits and add one.
										// Example: 8 bits, 0xFB becomes 0x04 + 1 = 5, then -5.
										rawData ^= (1UL << dataBitCount) - 1;
										rawData += 1;
										isNegative = true;
										break;
								}
							}

							if(isNegative)
								dataValue = rawData * dataMultiplier * -1;
							else
								dataValue = rawData * dataMultiplier;

                            // Saved before the offset so PreShiftValue holds the scaled value
                            // without DataOffset.
                            valueBeforeShift = (double)dataValue;
                            dataValue = (double)dataValue + dataOffset;

                            // Compares the raw pattern with the reserved over- and under-range
                            // codes for the chosen sign scheme.
                            if (overAndUnderRangeCheck)
                            {
                                ulong positiveRange = 0;
                                ulong negativeRange=0;

                                
                                switch(negativeValueType)
                                {
                                    // Both codes are all ones (0x3FF for 10 bits); the over test
                                    // runs first, so all ones always reports OverRange.
                                    case NegativeValueType.NoNegatives:
                                        // for dataBitCount = 10. 1023 (0x3FF)
                                        for(int i =0; i< dataBitCount ; i++)
                                            positiveRange = (positiveRange << 1) | 0x01;
                                        
                                        negativeRange = positiveRange;
                                        
                                        break;
                                    // Over is the largest magnitude, 0x1FF for 10 bits; under is
                                    // the sign bit plus that magnitude, 0x3FF.
                                    case NegativeValueType.MostSignificantBit:
                                        // for dataBitCount = 10. 511 (0x1FF)
                                        for(int i =0; i< dataBitCount -1; i++)
                                            positiveRange = (positiveRange << 1) | 0x01;

                                        negativeRange = (positiveRange << 1) | 0x01;

                                        break;
                                    // Over is the largest positive value, 0x1FF for 10 bits; under
                                    // is the most negative, 0x200.
                                    case NegativeValueType.RegularSignedBinary:
                                        // for dataBitCount = 10. 511 (0x1FF)
                                        for(int i =0; i< dataBitCount -1; i++)
                                            positiveRange = (positiveRange << 1) | 0x01;
                                                                                                
                                        negativeRange = 1UL << (dataBitCount-1);

                                        break;
                                }

                                // On a match, lastValueNull is set before the null handling below
                                // runs, so DBNull is stored at once instead of the previous value
                                // being held.
                                if(rawValue == positiveRange )
                                {    
                                    overUnderRangeCondition = OverUnderRange.OverRange;
                                    dataValue = DBNull.Value;
                                    lastValueNull = true;
                                }
                                else if(rawValue == negativeRange)
                                {
                                    overUnderRangeCondition = OverUnderRange.UnderRange;
                                    dataValue = DBNull.Value;
                                    lastValueNull = true;
                                }
                                else 
                                    overUnderRangeCondition = OverUnderRange.Safe;
                            }
							updated = true;
							break;

						case DataValueType.PicBasic32bit:
                            #region Micros Pic Basic Sins
							// Uses the lowest four bytes of the accumulator; byte 2's top bit is
							// read as the sign before the bytes are rebuilt.
							byte[] array = BitConverter.GetBytes(rawData) ;
							// only has four bytes.
							bool sign = (array[2] > 127);

                            // The range codes need bytes 0, 1 and 3 all 0xFF; byte 2 then picks
                            // UnderRange (0xFF) or OverRange (0x7F), and break leaves the switch
                            // with DBNull.
                            if (overAndUnderRangeCheck)
                            {
                                // 32bit data type special overflow flag
                                // 0xFFFF3FFF under
                                // 0xFFFF7FFF over
                                if (array[0] == 0xFF && array[1] == 0xFF && array[3] == 0xFF)
                                {
                                    if (array[2] == 0xFF)
                                    {
                                        overUnderRangeCondition = OverUnderRange.UnderRange;
                                        dataValue = DBNull.Value;

                                        lastValueNull = true;
                                        break;
                                    }
                                    else if (array[2] == 0x7F)
                                    {
                                        overUnderRangeCondition = OverUnderRange.OverRange;
                                        dataValue = DBNull.Value;

                                        lastValueNull = true;
                                        break;
                                    }
                                }
                                else
                                    overUnderRangeCondition = OverUnderRange.Safe;
                            }
							//mask off over/under range bits.
							array[2] = (byte)((array[2] & 0x7F) | ( (array[3] & 0x01) << 7));

							// Byte 2's top bit now holds byte 3's lowest bit. Shifting byte 3
							// right and giving it the saved sign moves the top-byte exponent down
							// one bit and the sign from bit 23 to bit 31. That is the IEEE 754
							// single layout BitConverter.ToSingle reads.
							array[3] >>= 1;
							if(sign)
								array[3] |= 0x80;

							
							float temp = BitConverter.ToSingle(array,0);
							dataValue = temp * dataMultiplier;
                            valueBeforeShift = (double)dataValue;
                            dataValue = (double)dataValue + dataOffset;

							updated = true;
                            #endregion
							break;
						// Reads a 52-bit frame from the least significant end: a unit nibble, a
						// decimal-point nibble, six digit nibbles, a sign nibble and a 16-bit
						// header in bits 36 to 51.
						case DataValueType.Mitutoyo:
							#region Mitutoyo SPC Calipers
							double mtyReading = 0;
							ushort mtyHeader = (ushort)((rawData >> 36) & 0xFFFF);
							// Break exits the switch with updated still false. Header 0xBFFF keeps
							// the previous value, and any header other than 0xFFFF gives DBNull.
							if(mtyHeader != 0xFFFF)
							{
								if(mtyHeader == 0xBFFF)
								{
									dataValue = oldValue;
								}
								else
								{
									dataValue = DBNull.Value;
								}
								break;
							}

							byte mtyTemp = (byte)(rawData & 0x0F);
							// A non-zero low nibble selects the inch branch below.
							bool mtyIsIn = (mtyTemp != 0x0);
							rawData >>= 4;
							
							mtyTemp = (byte)(rawData & 0x0F);
							// Digit nibbles arrive bit-reversed, so each is flipped before use;
							// this one gives the power of ten to divide by.
							mtyTemp = MitutoyoReverseNibble(mtyTemp);
							double divisor =  Math.Pow(10, mtyTemp);
							if(mtyIsIn)
							{
								// In the inch branch the displayed precision is two less than the
								// decimal-point nibble. Example: nibble 4 gives 2 decimal places.
								mtyTemp -= 2;
							}
							// Goes through the DecimalPlaces setter, so when the digit count
							// changes it refreshes row 0, raises DecimalPlacesChanged and
							// recalculates.
							DecimalPlaces = mtyTemp;

							// Six digits, least significant first. Example: reversed digits 5, 2,
							// 1, 0, 0, 0 give 125; with a point nibble of 2 that is 1.25.
							for(int i = 0; i < 6; ++i)
							{	
								rawData>>=4;
								mtyTemp = (byte)(rawData & 0x0F);
								mtyTemp = MitutoyoReverseNibble(mtyTemp);
								mtyReading += (Math.Pow(10, i)*mtyTemp);
							}
							rawData>>=4;
							mtyTemp = (byte)(rawData & 0x0F);
							// Any non-zero sign nibble makes the reading negative.
							if(mtyTemp != 0)
							{
								isNegative = true;
							}

							if(overAndUnderRangeCheck)
							{
								// An all-nines reading is the range code; the sign nibble picks
								// under or over.
								if(mtyReading == 999999)
								{
									if(isNegative)
									{
										overUnderRangeCondition = OverUnderRange.UnderRange;
										dataValue = DBNull.Value;

										lastValueNull = true;
										break;
									}
									else
									{
										overUnderRangeCondition = OverUnderRange.OverRange;
										dataValue = DBNull.Value;

										lastValueNull = true;
										break;
									}
								}
								else
								{
									overUnderRangeCondition = OverUnderRange.Safe;
								}
							}
							mtyReading /= divisor;
							// Inch readings are multiplied by 25.4 before scaling. Example: 1.25
							// becomes 31.75.
							if(mtyIsIn)
								mtyReading *= 25.4;
							if(isNegative)
							{
								dataValue = (mtyReading * -1 * dataMultiplier) + dataOffset;
							}
							else
							{
								dataValue = (mtyReading * dataMultiplier) + dataOffset;
							}
							updated = true;
							#endregion
							break;
						// Unhandled value types store nothing decoded: dataValue stays DBNull and
						// updated is false.
						default:
							updated = false;
							break;
					}
				}

				if(dataValue == DBNull.Value)
				{
					// After a good value, the first unreadable sample repeats it so charts and
					// tables have no gap. Example: 5.0 then two failed samples store 5.0, then
					// DBNull.
					if(!lastValueNull)
					{
						lastValueNull = true;
						// use the last value so charting or tables do not have a gap
						dataValue = oldValue;
					}
				}
				else
				{
					lastValueNull = false;
				}

				// ProcessNewData lets user code clear counters or combine
				// interleaved frames into a logical unit.
				if(ProcessNewData != null)
				{
					// The handler can replace any value, including DBNull, and its presence always
					// counts as an update.
					dataValue = ProcessNewData(this, dataValue); // call back to user 
					updated = true;
				}

				// Writing the row raises the table's column change events for row 0.
				row[this] = dataValue;
				return updated;

			}
			catch
			{
				// Any failure, including a too-short array or a failed callback, stores DBNull and
				// reports no update; lastValueNull is not changed.
				row[this] = DBNull.Value;
				return false;
			}
		}


		/// <summary>
		/// Matches ConvertEventHandler, so it can serve as a binding Format or Parse handler that
		/// clamps doubles into Minimum..Maximum.
		/// </summary>
		public void DoubleInRange(object sender , ConvertEventArgs cevent)
		{
			if(cevent == null )
			{
				throw new ArgumentNullException("cevent");
			}
			// Conversions to other types pass through untouched.
			if(cevent.DesiredType != typeof(double))
				return;

			// DBNull values can not be checked, convert them to 0
 			if(cevent.Value.Equals(DBNull.Value))
			{
				// DBNull becomes 0 without a limit check.
				cevent.Value = 0d;
				return;
			}
			try
			{
				// Example: with limits -100 and 100, 150 becomes 100 and -150 becomes -100. A
				// boxed value that is not a double fails to unbox and becomes 0.
				double tempValue = (double)cevent.Value;
                //check high limit
                if (tempValue > this.Maximum)
                    cevent.Value = this.Maximum;
                //check low limit
                else if (tempValue < this.Minimum)
                    cevent.Value = this.Minimum;
			}
			catch
			{
				cevent.Value = 0d;
			}
		}

        public void DoubleToString(object sender, ConvertEventArgs cevent)
        {
            // -1 tells the three-argument overload to use DecimalPlaces.
            DoubleToString(sender, cevent, -1);
        }

        public void DoubleToString(object sender, ConvertEventArgs cevent, int decPlaces)
        {
            // A DBNull shows the range text only when range checks are on and the last decode set
            // a range condition; otherwise it shows " -- ".
            if (cevent.Value.Equals(DBNull.Value))
            {
                if (overAndUnderRangeCheck)
                {
                    if (this.overUnderRangeCondition == OverUnderRange.OverRange)
                    {
                        cevent.Value = this.overRangeText;
                    }
                    else if (this.overUnderRangeCondition == OverUnderRange.UnderRange)
                    {
                        cevent.Value = this.underRangeText;
                    }
                    else
                        cevent.Value = " -- ";
                }
                else
                    cevent.Value = " -- ";
                return;
            }

            // A set SourceField takes precedence: if it does not map to text, this field's own
            // MapToText is not consulted and the number is formatted.
            if (this.SourceField != null)
            {
                if (this.SourceField.MapToText)
                {
                    cevent.Value = this.SourceField.MapText((double)cevent.Value);
                    return;
                }
            }
            else
                if (mapText)
                {
                    cevent.Value = MapText((double)cevent.Value);
                    return;
                }

            try
            {
                int decPl;
                // -1 stands for the field's own DecimalPlaces.
                if (decPlaces == -1)
                    decPl = decimalPlaces;
                else
                    decPl = decPlaces;

                string formatStr;

                //parse int convert the decimal places textbox to an integer to precision decimal value
                if (decPl == 1)
                    formatStr = "0.0";
                else if (decPl == 2)
                    formatStr = "0.00";
                else if (decPl == 3)
                    formatStr = "0.000";
                else if (decPl > 0)
                {
                    formatStr = "0.";
                    // Pads to two characters plus one zero per place. Example: 5 places gives
                    // "0.00000".
                    formatStr = formatStr.PadRight(decPl + 2, '0');
                }
                else
                    formatStr = "0";

                // Rounds half away from zero and formats with the invariant culture, so the
                // separator is always a dot. Example: 0.125 at 2 places gives "0.13". A negative
                // or over-large place count makes Math.Round throw, giving "".
                cevent.Value = Math.Round((double)cevent.Value, decPl,MidpointRounding.AwayFromZero ).ToString(formatStr, CultureInfo.InvariantCulture );

            }
            catch
            {
                cevent.Value = "";
            }

        }

        /// <summary>
        /// Returns text for DBNull or mapped values, and a boxed rounded double otherwise, so
        /// callers get a number they can compute with.
        /// </summary>
        public object ValueAsDoubleOrString(object value, int decPlaces)
        {
            string result;
            if (value.Equals(DBNull.Value))
            {
                if (overAndUnderRangeCheck)
                {
                    if (this.overUnderRangeCondition == OverUnderRange.OverRange)
                    {
                        result = this.overRangeText;
                    }
                    else if (this.overUnderRangeCondition == OverUnderRange.UnderRange)
                    {
                        result = this.underRangeText;
                    }
                    else
                        result = " -- ";

                }
                else
                    result = " -- ";
                return result;
            }

            // Same SourceField precedence as DoubleToString.
            if (this.SourceField != null)
            {
                if (this.SourceField.MapToText)
                {
                    result = this.SourceField.MapText((double)value);
                    return result;
                }
            }
            else
            if (mapText)
            {
                result = MapText((double)value);
                return result;
            }

            double decResult;
             try
            {
                // Unlike DoubleToString, -1 is not replaced by DecimalPlaces; a negative count
                // throws and an empty string is returned.
                decResult = Math.Round((double) value, decPlaces, MidpointRounding.AwayFromZero);
            }
            catch
            {
                result = "";
                return result;
            }
            return decResult;


        }





		/// <summary>
		/// Formats a plain double the way DoubleToString formats a non-null value, with the same
		/// text mapping, -1 handling and rounding.
		/// </summary>
		public string DoubleToStringNoNull( double val, int decPlaces  )
		{
			if(this.SourceField != null)
			{
				if(this.SourceField.mapText)
				{
					return this.SourceField.MapText(val);
				}
			}
			else{
				if(mapText)
				{
					return MapText(val);
				}
			}
			
			try
			{
				int decPl;
				if(decPlaces == -1)
					decPl = decimalPlaces;
				else
					decPl = decPlaces;

				string formatStr;

				//parse int convert the decimal places textbox to an integer to precision decimal value
				if(decPl == 1)
					formatStr = "0.0";
				else if(decPl ==2)
					formatStr = "0.00"; 
				else if(decPl ==3)
					formatStr = "0.000";
				else if(decPl > 0)
				{
					formatStr = "0.";
					formatStr = formatStr.PadRight(decPl+2,'0');
				}
				else
					formatStr = "0";

				double dbl = Math.Round(val,decPl,MidpointRounding.AwayFromZero);
				return dbl.ToString(formatStr,CultureInfo.InvariantCulture);
			}
			catch
			{
				return "";
			}
		}

		public bool InAlarm()
		{
			return inAlarm;
		}

		/// <summary>
		/// Repeated calls do nothing; the first turns the parent control's text red.
		/// </summary>
		public void StartAlarm()
		{
			if(inAlarm == true)
				return;

			inAlarm = true;

			if(ParentControl!= null)
				ParentControl.ForeColor = Color.Red;
		}

		/// <summary>
		/// A Field is in alarm state when an interlock becomes true if and only if the reason
		/// for starting the Interlock is this Field. Ex. a motor's actual position becomes
		/// greater than it's high limit and InterlockOnLimitIfActuator is true.
		/// When this method is called, the Field is taken out of alarm state.
		/// </summary>
		public void StopAlarm()
		{
			// Restores the control's text color from its own parent's text color.
			if(inAlarm != true)
				return;

			inAlarm = false;

			if(ParentControl != null)
				ParentControl.ForeColor = ParentControl.Parent.ForeColor;
		}

		/// <summary>
		/// Assigns an event handler to be called when the "Assign as x-axis" context menu item is selected.
		/// </summary>
		public void AssignChartXAxis( object sender , System.EventArgs e  )
		{
			// The three Assign handlers differ only in the axis passed; nothing happens when the
			// field has no table.
			TQDataTable dataTable = (TQDataTable)Table;
			if(dataTable != null)
				dataTable.TQDataSource.AssignFieldToChart(this,TQDataSource.ChartAxis.xAxis,true ,true);
		}

		/// <summary>
		/// Assigns an event handler to be called when the "Assign as y-axis" context menu item is selected.
		/// </summary>
		public void AssignChartYAxis( object sender , System.EventArgs e  )
		{
			TQDataTable dataTable = (TQDataTable)Table;
			if(dataTable != null)
				dataTable.TQDataSource.AssignFieldToChart(this,TQDataSource.ChartAxis.yAxis,true ,true);
		}

		/// <summary>
		/// Assigns an event handler to be called when the "Assign as y2-axis" context menu item is selected.
		/// </summary>
        public void AssignChartY2Axis(object sender, System.EventArgs e)
        {
            TQDataTable dataTable = (TQDataTable)Table;
            if (dataTable != null)
                dataTable.TQDataSource.AssignFieldToChart(this, TQDataSource.ChartAxis.y2Axis, true, true);
        }
        #region IMementoSerializable Members

        /// <summary>
        /// Snapshot of the field's settings for saving.
        /// </summary>
        public Memento CreateMemento()
        {
            FieldMemento mem = new FieldMemento();
            PopulateMemento(mem);
            return mem;
        }

        protected void PopulateMemento(FieldMemento m)
        {
            m.Caption = Caption;
            m.Units = Units;

            // Only double and string are told apart; any other column type is recorded as
            // DateTime.
            if (DataType == typeof(double))
                m.DataType = FieldDataType.Double;
            else if (DataType == typeof(string))
                m.DataType = FieldDataType.String;
            else
                m.DataType = FieldDataType.DateTime; //defaults to DateTime

            
            m.ColumnName = this.ColumnName;
            m.DataBitCount = dataBitCount;
            m.DataBitOffset = dataBitOffset;
            m.DataByteOffset = dataByteOffset;
            m.DataMultiplier = dataMultiplier;
            m.DataOffset = dataOffset;
            m.DataValueType = dataValueType;
            m.DecimalPlaces = DecimalPlaces;
            m.ExportValue = ExportValue;
            m.Maximum = maxValue;
            m.Minimum = minValue;
            m.NegativeValueType = NegativeValue;
            // The equation supplies its own memento, cast to EquationMemento.
            if(this.Calculation != null)
                m.Equation = (EquationMemento)this.Calculation.CreateMemento();
            // Only the texts of the map entries are saved, not their numeric values.
            if(TextMapCollection.Count >0)
            {
                List<string> items = new List<string>();
                for (int i = 0; i < TextMapCollection.Count; i++)
                {
                    items.Add(this.TextMapCollection[i].Text);
                }
                m.SelectionOptions = items;
            }
        }

        #endregion

        #region IMementoSerializable Members

        public Type GetMementoType()
        {
            return typeof(FieldMemento);
        }

        #endregion
        #region ICustomTypeDescriptor Members

        /// <summary>
        /// The descriptor members pass true for noCustomTypeDesc, so TypeDescriptor ignores this
        /// class's own descriptor and does not call back into it.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // DesignMode depends on the field's site; in the designer the plain descriptors are
            // returned.
            if (this.DesignMode)
            {
                return TypeDescriptor.GetProperties(this, attributes, true);

            }
            else
            {
                // Get the list of properties from the type wrapper.
                PropertyDescriptorCollection pdc =
                    TypeDescriptor.GetProperties(this, attributes, true);

                // Create a new collection and start it empty.
                PropertyDescriptorCollection globalPdc =
                    new PropertyDescriptorCollection(null);

                // Wrap each property in a globalized descriptor.
                foreach (PropertyDescriptor pd in pdc)
                {
                    // Outside the designer every property is wrapped in a
                    // GlobalizedPropertyDescriptor; the parameterless GetProperties does no
                    // wrapping.
                    globalPdc.Add(new GlobalizedPropertyDescriptor(pd));
                }
               return globalPdc;

            }
            
        }
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
        /// <summary>
        /// Relays text map edits as MapToTextChanged; hooked only when running in Visual Studio.
        /// </summary>
        private void textMapCollection_ListChanged(object sender, EventArgs e)
        {
            if (MapToTextChanged != null)
                MapToTextChanged(this, null);
        }
	}
}
