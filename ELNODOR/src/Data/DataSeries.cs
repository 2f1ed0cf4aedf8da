/*
 * Represents one numbered series inside a shared DataSet, made up of the rows whose Series column
 * equals its number. The DataSet is wrapped in a DataViewManager whose view settings are kept
 * filtered to that number. One filtered, read-only DataView per table is cached in tableViewList,
 * and each table gets a TableLink in dplist that tracks per-column decimal places. Name and number
 * changes are reported to the owning DataSeriesCollection through Parent. AssignDataSet
 * re-attaches existing TableLinks by table name, for example after the links were restored from
 * XML.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization; 


namespace ELNODOR.Data
{
	[Serializable()]
	public class DataSeries
	{
		private short seriesNumber;
		private	string seriesName;
		private DataSeriesCollection parent;
		private DataViewManager seriesDataSet;
		/// <summary>
		/// Maps each DataTable to its cached series-filtered DataView.
		/// </summary>
		private Hashtable tableViewList = new System.Collections.Hashtable();
		/// <summary>
		/// TableLinks indexed by the tableIndex passed to DecimalPlaces.
		/// </summary>
		private ArrayList dplist = new System.Collections.ArrayList();
		private bool timeUsed;
		private DateTime startTime = DateTime.MinValue;

		public DataSeries(short number, DataSet ds)
		{
			if(ds == null)
			{
				throw new ArgumentNullException("ds");
			}

			seriesNumber = number;
			seriesDataSet = new DataViewManager(ds);

			seriesDataSet.ListChanged += new ListChangedEventHandler(seriesDataSet_ListChanged);
			// Called with null arguments so the view settings get filtered without the dplist sync
			// that runs only for real events.
			seriesDataSet_ListChanged(null, null);

			TableLink tl;
			DataView view;
			foreach(DataTable theTable in ds.Tables) 
			{
				view = GetView(theTable);
				
				tl = new TableLink(view);
				dplist.Add(tl);
			}
		}

		public DataSeries()
		{
		}

		public bool TimeUsed
		{
			get {return timeUsed;}
			set {timeUsed = value;}
		}

		public DateTime StartTime
		{
			get {return startTime;}
			set {startTime = value;}
		}

		public void SuspendEvents()
		{
			// A freshly created delegate for the same method and target compares equal, so it
			// removes the subscription. Calls must pair with ResumeEvents, or the handler gets
			// added twice.
			seriesDataSet.ListChanged -= new ListChangedEventHandler(seriesDataSet_ListChanged);
			foreach(TableLink l in dplist) 
			{
				l.SuspendEvents();
			}
		}

		public void ResumeEvents()
		{
			foreach(TableLink l in dplist) 
			{
				l.ResumeEvents();
			}
			seriesDataSet.ListChanged += new ListChangedEventHandler(seriesDataSet_ListChanged);

		}

		public int RowCount
		{
			get
			{
				// The row count comes only from the first table's view. It is 0 when no view has
				// been cached or the DataSet has no tables.
				if(tableViewList.Count == 0 || seriesDataSet.DataSet.Tables.Count == 0)
				{
					return 0;
				}
				else 
				{
					DataTable t = seriesDataSet.DataSet.Tables[0];

					DataView view = (DataView)tableViewList[t];

					return view.Count;
				}
			}
		}


		public void AssignDataSet(DataSet ds)
		{
			if(ds == null)
			{
				throw new ArgumentNullException("ds");
			}

			seriesDataSet = new DataViewManager(ds);

			seriesDataSet.ListChanged += new ListChangedEventHandler(seriesDataSet_ListChanged);
			seriesDataSet_ListChanged(null, null);

			DataView view;
			foreach(DataTable theTable in ds.Tables) 
			{
				// Only tables whose name matches an existing TableLink are re-linked here. Other
				// tables get a link when a ListChanged event runs SyncTablesInDPList.
				foreach(TableLink table in dplist) 
				{
					if(table.TableName == theTable.TableName)
					{
						view = GetView(theTable);
						table.AssignView(view);
						break;
					}
				}
			}
		}

		[XmlElement()]
		public TableLink[] TableLinkArray
		{
			get
			{

				return (TableLink[])(dplist.ToArray(typeof(TableLink)));
			}
			set 
			{
				dplist = new ArrayList(value);			
			}
		}

		public void ClearDPList()
		{
			foreach(TableLink l in dplist) 
			{
				l.ClearDPInfo();
			}
			dplist.Clear();
		}

		public int DecimalPlaces(int tableIndex, int columnIndex, int rowIndex)
		{
			if(dplist.Count > tableIndex) 
			{
				TableLink table = (TableLink)dplist[tableIndex];
				// The column index is offset by 2. Example: columnIndex 3 reads Columns[1].
				// Indexes 0 and 1, an out-of-range column, or an out-of-range table all fall
				// through to the default of 2.
				if(table.Columns.Count > columnIndex - 2 && (columnIndex > 1)) 
				{
					ColumnLink c = (ColumnLink)table.Columns[columnIndex - 2];
					
					return c.DecimalPlaces(rowIndex);
				}
			}
			return 2;
		}

		public DataView GetView(DataTable t) 
		{
			if(tableViewList.Contains(t)) 
			{
				return (DataView)tableViewList[t];
			}
			else 
			{
				DataView view;
				// The filter is built once per table. Later number changes are applied to the
				// cached views by the SeriesNumber setter.
				string filter = "[Series] = " + seriesNumber;
				string sort = "";

				view = new DataView(t, 
					filter, 
					sort, DataViewRowState.CurrentRows);

				view.AllowNew = false;
				view.AllowEdit = false;

				tableViewList.Add(t, view);
				return view;
			}
		}

		public void DeleteSeriesData()
		{

			// All the Column Links that are tied to views in the data will get messed up,
			// So it will be necessary to clear them after this operation.
			ClearDPList();

			foreach(DataView view in tableViewList.Values) 
			{
				// Removing the data row by row can be very slow.
				// If the entire data set is being removed, it will be MUCH faster
				// to just clear the table.
				
				if(view.Count == view.Table.Rows.Count) 
				{
					view.Table.Clear();
				}
				else
				{
					DataTable table = view.Table;
					
					table.BeginLoadData();

					view.Dispose();

					// Select applies the same series filter, and each matched row is then deleted
					// one by one.
					DataRow[] rows = table.Select("Series = " + seriesNumber.ToString());

					foreach(DataRow r in rows) 
					{
						r.Delete();
					}
					table.EndLoadData();
				}
			}
			// Emptying the cache makes GetView build fresh filtered views on its next call.
			tableViewList.Clear();
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeriesCollection Parent 
		{
			get { return parent; }
			set { parent = value; }
		}
		
		public short SeriesNumber 
		{
			get
			{
				return seriesNumber;
			}
			// Changing the number refilters every view setting and cached view so the series shows
			// rows of its new number.
			set
			{
				seriesNumber = value;
				if(seriesDataSet != null)
				{
					foreach(DataViewSetting s in seriesDataSet.DataViewSettings) 
					{
						s.RowFilter = "[Series] = " + value.ToString();
					}
					foreach(DataView v in tableViewList.Values)
					{
						v.RowFilter = "[Series] = " + value.ToString();
					}
					// Notification happens only once a DataSet is attached, whereas the SeriesName
					// setter always notifies.
					DataSeriesChanged();
				}
			}
		}

		public string SeriesName 
		{
			get
			{
				return seriesName;
			}
			set
			{
				seriesName = value;
				DataSeriesChanged();
			}
		}

		private void DataSeriesChanged()
		{
			if(parent != null) 
			{
				parent.DataSeriesChanged(this);
			}
		}

		private void seriesDataSet_ListChanged(object sender, ListChangedEventArgs e)
		{
			//Keep the view settings in sync with the rest of the data:
			
			string filter = "[Series] = " + seriesNumber;
			foreach(DataViewSetting s in seriesDataSet.DataViewSettings) 
			{
				// Settings that already match are left untouched.
				if(s.RowFilter != filter) 
				{
					s.RowFilter = filter;
				}
			}
		
			if(e != null)
			{
				SyncTablesInDPList();
			}
		}

		private void SyncTablesInDPList()
		{
			TableLink l;

			// Walking backwards keeps RemoveAt from skipping the entry that moves into the removed
			// slot.
			for(int i = dplist.Count - 1; i >= 0; i--) 
			{
				l = (TableLink)dplist[i];
				if(seriesDataSet.DataSet.Tables.IndexOf(l.TableName) == -1)
				{
					dplist.RemoveAt(i);
				}
			}

			foreach(DataTable dp in seriesDataSet.DataSet.Tables) 
			{
				l = null;

				foreach(TableLink cp in dplist)
				{
					if(cp.TableName == dp.TableName) 
					{
						l = cp;
						break;
					}
				}
					
				if(l == null)
				{
					// A missing table gets a link over its cached view, or over a newly created
					// one.
					l = new TableLink(GetView(dp));
					dplist.Add(l);
				}
			}

		}
	}
}
