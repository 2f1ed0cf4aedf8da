/*
 * Stores the settings of one data field as a serializable memento and turns them back into a
 * TQField through ConstructReferencedOb. The caller either passes an existing TQField, which is
 * updated in place, or null, in which case a new TQField is created whose value type follows
 * DataType. The field initializers and the DefaultValue attributes on the properties carry the
 * same defaults, so the two must be changed together.
 */
using System;
using System.Collections.Generic;
using ELNODOR.VDAS.Serialization;
using System.ComponentModel;


namespace ELNODOR.Data
{
    [Serializable]
    public class FieldMemento : Memento
    {
        #region Private Members

        private string caption;
        private string units;
        private int dataBitOffset;
        private int dataBitCount;
        /// <summary>
        /// Starts at -1 rather than 0, matching the DefaultValue(-1) on DataByteOffset.
        /// </summary>
        private int dataByteOffset = -1;
        private double dataMultiplier = 1;
        private double dataOffset;
        /// <summary>
        /// The default range runs from -100 to 100, and both bounds are copied to the TQField as
        /// given.
        /// </summary>
        private double minValue = -100;
        private double maxValue = 100;
        private DataValueType dataValueType;
        private NegativeValueType negativeValueType = NegativeValueType.MostSignificantBit;
        private string columnName;
        private bool exportValue = true;
        private int decimalPlaces = 2;
        private EquationMemento equation;
        private FieldDataType dataType;
        /// <summary>
        /// Stays null until assigned; ConstructReferencedOb copies no option texts while it is null
        /// or empty.
        /// </summary>
        private List<string> selectionOptions;
        #endregion

        #region Constructors

        public FieldMemento() 
        {
        
        }
        
        #endregion

        #region Properties

        public List<string> SelectionOptions
        {
            get { return selectionOptions; }
            set { selectionOptions = value; }
        }

        /// <summary>
        /// No field initializer is needed because Double is the first member of FieldDataType and
        /// so the zero value of dataType.
        /// </summary>
        [DefaultValue(FieldDataType.Double)]
        public FieldDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }         

        /// <summary>
        /// Mathematical equation pased on other values
        /// </summary>
        public EquationMemento Equation
        {
            get { return equation; }
            set { equation = value; }
        }

        [DefaultValue(2)]
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; }

        }


        [DefaultValue(true)]
        public bool ExportValue
        {
            get { return exportValue; }
            set { exportValue = value; }
        }

        /// <summary>
        /// Regular is the first member of DataValueType, so the uninitialized field already matches
        /// this default.
        /// </summary>
        [DefaultValue(DataValueType.Regular)]
        public DataValueType DataValueType
        {
            get { return dataValueType; }
            set { dataValueType = value; }

        }

        [DefaultValue(NegativeValueType.MostSignificantBit)]
        public NegativeValueType NegativeValueType
        {
            get { return negativeValueType; }
            set { negativeValueType = value; }
        }

      
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string Units
        {
            get { return units; }
            set { units = value; }

        }

        [DefaultValue(-1)]
        public int DataByteOffset
        {
            get { return dataByteOffset; }
            set { dataByteOffset = value; }
        }

        [DefaultValue(0)]
        public int DataBitOffset
        {
            get { return dataBitOffset; }
            set { dataBitOffset = value; }
        }

        [DefaultValue(0)]
        public int DataBitCount
        {
            get { return dataBitCount; }
            set { dataBitCount = value; }
        }

        [DefaultValue(1)]
        public double DataMultiplier
        {
            get { return dataMultiplier; }
            set { dataMultiplier = value; }
        }

        [DefaultValue(0)]
        public double DataOffset
        {
            get { return dataOffset; }
            set { dataOffset = value; }
        }


        [DefaultValue(-100)]
        public double Minimum
        {
            get { return minValue; }
            set { minValue = value; }
        }

        [DefaultValue(100)]
        public double Maximum
        {
            get { return maxValue; }
            set { maxValue = value; }
            
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }

        }
        
        #endregion

        /// <summary>
        /// Convert Memento to object that it represents
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public override Object ConstructReferencedOb(object field)
        {
            TQField fld = null;
            Type referencedType;
            // Picks the value type for a newly created TQField: Double gives double, String gives
            // string, and DateTime or any other value falls through to DateTime.
            switch (dataType)
            {
                case FieldDataType.Double:
                    referencedType = typeof(double);
                    break;
                case FieldDataType.String:
                    referencedType = typeof(string);
                    break;
                default:
                    referencedType = typeof(DateTime);
                    break;
            }
                        
            // The chosen type is used only when a new TQField is created; a field passed in keeps
            // its own type, and a non-TQField argument makes the cast throw InvalidCastException.
            if (field == null)
                fld = new TQField(referencedType);
            else
                fld = (TQField)field;

            // ColumnName is written only when it differs from the current name, so an unchanged
            // name is never reassigned.
            if (fld.ColumnName != columnName)
                fld.ColumnName = columnName;
            
            fld.Caption = caption;
            fld.Units = units;
            fld.DataBitCount = dataBitCount;
            fld.DataBitOffset = dataBitOffset;
            fld.DataByteOffset = dataByteOffset;
            fld.DataMultiplier = dataMultiplier;
            fld.ExportValue = exportValue;
            fld.ValueProcessing = dataValueType;
            fld.DecimalPlaces =decimalPlaces;
            fld.Maximum = maxValue;
            fld.Minimum = minValue;
           
            fld.NegativeValue = negativeValueType;
            fld.Units = units;


            // The equation memento is built with this TQField as its argument; with no equation,
            // any Calculation the field already had is cleared.
            if (equation != null)
                fld.Calculation = (TQEquation)equation.ConstructReferencedOb(fld);
            else
                fld.Calculation = null;
            
            fld.DataOffset = dataOffset;
        

            //Transfer enumerations if available

            if (fld.TextMapCollection != null && selectionOptions != null && selectionOptions.Count > 0 && fld.TextMapCollection.Count == selectionOptions.Count)
            {
                // Option texts are copied by position, and only when the field already has a text
                // map of exactly the same length; for example, three options against a map of four
                // entries leaves every entry unchanged.
                for (int i = 0; i < selectionOptions.Count; i++)
                {
                    fld.TextMapCollection[i].Text = selectionOptions[i];

                }
            }


            // Returns the same object that was passed in when one was given, otherwise the newly
            // created field.
            return fld;
        }
    }
}
