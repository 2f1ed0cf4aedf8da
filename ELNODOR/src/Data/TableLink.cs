/*
 * Links one series-filtered DataView to one ColumnLink per data column, skipping the Series and
 * RowIndex columns. It listens to the view's ListChanged event. An added row passes the int in its
 * first column to every ColumnLink's RowAdded, and an added or removed column resyncs the link
 * list. The table and column names are stored, so that links restored from XML can be re-attached
 * to a new view with AssignView, matching columns by name. ClearDPInfo unsubscribes the handler
 * and drops all column links.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization; 
using System.Collections;
using System.Data;


namespace ELNODOR.Data
{
	[Serializable()]
	public class TableLink
	{
		DataView view;
		DataTable table;
		string tableName;
		ArrayList columnLinks = new System.Collections.ArrayList();


		public TableLink()
		{
			
		}

		public TableLink(DataView v)
		{
			if(v == null) 
			{
				throw new ArgumentNullException("v");
			}

			view = v;
			table = v.Table;
			tableName = table.TableName;

			ColumnLink c;

			// Each column is cast to TQField, so a table with any other column type throws
			// InvalidCastException.
			foreach(TQField f in table.Columns)
			{
				if(f.ColumnName != "Series" && f.ColumnName != "RowIndex")
				{
					c = new ColumnLink(f);
					columnLinks.Add(c);
				}
			}

			view.ListChanged += new ListChangedEventHandler(view_ListChanged);
		}

		public void SuspendEvents()
		{
			// Requires an attached view, so this must not run after ClearDPInfo or on a restored
			// link before AssignView.
			view.ListChanged -= new ListChangedEventHandler(view_ListChanged);
		}

		public void ResumeEvents()
		{
			view.ListChanged += new ListChangedEventHandler(view_ListChanged);

		}

		[XmlIgnore()]
		public ArrayList Columns
		{
			get
			{
				return columnLinks;
			}
		}

		[XmlElement()]
		public ColumnLink[] ColumnLinkArray
		{
			get
			{
				return (ColumnLink[])(columnLinks.ToArray(typeof(ColumnLink)));
			}
			set
			{
				if(value == null) 
				{
					columnLinks = new ArrayList();
				}
				else
				{
					columnLinks = new ArrayList(value);
				}
			}
		}

		public string TableName
		{
			get 
			{
				if(table != null) {return table.TableName;}
				else {return tableName;}
			}
			set {tableName = value;}
		}
		public void AssignView(DataView view)
		{
			if(view == null) 
			{
				throw new ArgumentNullException("view");
			}

			this.view = view;
			this.table = view.Table;
			this.tableName = this.table.TableName;
			
			this.view.ListChanged += new ListChangedEventHandler(view_ListChanged);

			// Stored column links with no matching column keep no field and report 0 decimal
			// places.
			foreach(DataColumn c in table.Columns)
			{
				foreach(ColumnLink clink in columnLinks)
				{
					if(clink.ColumnName == c.ColumnName)
					{
						clink.AssignColumn(c);
						break;
					}
				}
			}
		}

		public void ClearDPInfo()
		{
			if(view != null)
			{
				view.ListChanged -= new ListChangedEventHandler(view_ListChanged);
				view = null;
			}
			table = null;

			foreach(ColumnLink link in columnLinks)
			{
				link.ClearDPInfo();
			}
			columnLinks.Clear();
		}

		private void view_ListChanged(object sender, ListChangedEventArgs e)
		{
			DataView changedView = (DataView)sender;
			if(changedView != null) 
			{
				// Tables flagged with ScopeTrace skip all decimal-place tracking. The cast throws
				// if the table is not a TQDataTable.
				TQDataTable t = (TQDataTable)changedView.Table;
				if(t != null && t.ScopeTrace) 
				{
					return;
				}
			}


			if(e.ListChangedType == ListChangedType.ItemAdded)
			{
				int newRowIndex = 0;

				// The new row's index is read from its first column, wherever it lands in the view.
				if(e.NewIndex >= 0) 
				{
					// The row is read from the stored view rather than the sender. Its first
					// column must hold an int for the unboxing cast to succeed.
					DataRowView row = view[e.NewIndex];
					newRowIndex = (int)row[0];
				}
				else 
				{
					// Events with no valid new index are recorded against row 0.
					newRowIndex = 0;
				}
			
				foreach(ColumnLink cl in columnLinks)
				{
					cl.RowAdded(newRowIndex);
				}
			}
			else if ((e.ListChangedType == ListChangedType.PropertyDescriptorAdded) ||
				(e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)) 
			{
				SyncColumns();
			}
		}

		// Adds and removes Columns from the List to ensure that the Series are consistant
		// with the underlying data.
		private void SyncColumns() 
		{
			ColumnLink c;

			// Walk the list backwards deleting any columns that are no longer needed:
			for(int i = columnLinks.Count - 1; i >=0; i--) 
			{
				c = (ColumnLink)columnLinks[i];

				// Example: if column "Temp" was dropped from the table, its ColumnLink and
				// decimal-place history are discarded.
				if(table.Columns.IndexOf(c.ColumnName) == -1) 
				{
					columnLinks.RemoveAt(i);
				}
			}

			foreach(DataColumn dp in table.Columns) 
			{
				if(dp.ColumnName == "Series" || dp.ColumnName == "RowIndex")
				{
					continue;
				}
				else
				{
					c = null;

					foreach(ColumnLink cp in columnLinks)
					{
						if(cp.ColumnName == dp.ColumnName) 
						{
							c = cp;
							break;
						}
					}
					
					if(c == null)
					{
						// A newly added column starts with an empty history, so its next RowAdded
						// records an entry.
						c = new ColumnLink(dp);
						columnLinks.Add(c);
					}
				}
			}
		}
	}
}
