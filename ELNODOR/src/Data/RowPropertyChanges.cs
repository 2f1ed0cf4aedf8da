/*
 * One entry in a column's decimal-place history, meaning that from RowNumber onward the column
 * uses DecimalPlaces. The parameterless constructor and public setters let XmlSerializer rebuild
 * it, and the DefaultValue attributes let the serializer omit default values.
 */
using System.ComponentModel;

namespace ELNODOR.Data
{
	public class RowPropertyChanges
	{
		private int rowNumber;
		private PropertyChanged properties = PropertyChanged.DecimalPlaces;
		private int decimalPlaces = 2;
		
		public RowPropertyChanges()
		{
			
		}

		public RowPropertyChanges(int rowNum, PropertyChanged prop)
		{
			rowNumber = rowNum;
			properties = prop;
		}

		[DefaultValue(2)]
		public int DecimalPlaces
		{
			get {return decimalPlaces;}
			set {decimalPlaces = value;}
		}
		public int RowNumber
		{
			get {return rowNumber;}
			set {rowNumber = value;}
		}
		[DefaultValue(PropertyChanged.DecimalPlaces)]
		public PropertyChanged Properties
		{
			get {return properties;}
			set {properties = value;}
		}
	}
}
