/*
 * Keeps one column's decimal-place history as a list of row-indexed entries, so that each row can
 * later be given the decimal places that were in force when it was added. RowAdded appends an
 * entry only when the current decimal places differ from the last recorded entry. DecimalPlaces
 * walks the list and returns the value of the last entry at or before the requested row. The
 * column is held as a TQField cast from a DataColumn. ColumnName falls back to the stored name
 * while no field is attached, so links restored from XML can be matched by name.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Data;


namespace ELNODOR.Data
{
	[Serializable()]
	public class ColumnLink
	{
		TQField field;
		string columnName;
		ArrayList rowPropertyChanges = new ArrayList();

		public ColumnLink()
		{
		}

		public void ClearDPInfo()
		{
			rowPropertyChanges.Clear();
			field = null;
		}

		public ColumnLink(DataColumn c)
		{
			if(c == null) 
			{
				throw new ArgumentNullException("c");
			}
			// The cast throws InvalidCastException if the column is not a TQField.
			this.field = (TQField)c;

			columnName = c.ColumnName;
		}

		public string ColumnName
		{
			get 
			{
				if(field != null) {return field.ColumnName;}
				else {return columnName;}
			}
			set {columnName = value;}
		}

		public void AssignColumn(DataColumn c)
		{
			if(c == null) 
			{
				throw new ArgumentNullException("c");
			}
			this.field = (TQField)c;
			columnName = c.ColumnName;
		}

		[XmlIgnore()]
		public ArrayList RowPropertyChanges
		{
			get
			{
				return rowPropertyChanges;
			}
		}

		[XmlElement()]
		public RowPropertyChanges[] RowChangesArray
		{
			get
			{
				return (RowPropertyChanges[])(rowPropertyChanges.ToArray(typeof(RowPropertyChanges)));
			}
			set
			{
				if(value != null) 
				{
					rowPropertyChanges = new ArrayList(value);
				}
			}
		}

		public void RowAdded(int rowIndex)
		{
			// Requires an attached field, since field is dereferenced here. Calculated source
			// fields record nothing, because DecimalPlaces answers for them from the source field
			// directly.
			if(field.SourceField != null && field.SourceField.Calculation != null) 
			{
				return;
			}

			// With an empty list, -1 makes the first added row record an entry for any
			// non-negative decimal places.
			int lastChangeMade = -1;
			if(rowPropertyChanges.Count > 0) 
			{
				RowPropertyChanges row;
				row = (RowPropertyChanges)rowPropertyChanges[rowPropertyChanges.Count -1];
				lastChangeMade = row.DecimalPlaces;
			}

			// Example: with entries (row 0, 2) and (row 5, 3), a new row 8 at 3 places adds
			// nothing, while a new row 8 at 4 places appends (row 8, 4).
			if(field.SourceField != null && lastChangeMade != field.SourceField.DecimalPlaces) 
			{
				RowPropertyChanges row = new RowPropertyChanges(rowIndex, PropertyChanged.DecimalPlaces);
				row.DecimalPlaces = field.SourceField.DecimalPlaces;
				rowPropertyChanges.Add(row);
			} 
			else if (field.SourceField == null && lastChangeMade != field.DecimalPlaces)
			{
				RowPropertyChanges row = new RowPropertyChanges(rowIndex, PropertyChanged.DecimalPlaces);
				row.DecimalPlaces = field.DecimalPlaces;
				rowPropertyChanges.Add(row);
			}
		}

		public int DecimalPlaces(int rowIndex)
		{
			// A detached link, for example after ClearDPInfo, reports 0 places.
			if(field == null) 
			{
				return 0;
			}

			if(field.SourceField != null && field.SourceField.Calculation != null) 
			{
				return field.SourceField.DecimalPlaces;
			}

			int decplaces = 0;

			// Relies on entries being in ascending row order. Example: with entries (0, 2) and (5,
			// 3), row 4 gives 2, row 7 gives 3, and a row before the first entry gives 0.
			foreach(RowPropertyChanges p in rowPropertyChanges) 
			{
				if(p.RowNumber > rowIndex) 
				{
					break;
				}

				decplaces=p.DecimalPlaces;
			}

			return decplaces;
		}
	}
}
