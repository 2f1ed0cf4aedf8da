/*
 * A bindable, typed list of DataSeries that all share one storage DataSet. CollectionBase hooks
 * set each series' Parent when it is inserted or set, and clear it when it is removed or the list
 * is cleared. The same hooks raise ListChanged as ItemAdded, ItemDeleted, ItemChanged or Reset.
 * Series call DataSeriesChanged back through Parent when their name or number changes, which
 * raises ItemChanged at their index. Adding, editing and removing are reported as allowed, while
 * searching and sorting are not, and the sort and index members throw NotSupportedException.
 */
using System;
using System.Xml.Serialization;
using System.Collections; 
using System.ComponentModel;
using System.Data;

namespace ELNODOR.Data
{
	[Serializable()]
	public class DataSeriesCollection : CollectionBase, IBindingList 
	{	
		private ListChangedEventHandler onListChanged;
		private DataSet storageDataSet;
		/// <summary>
		/// A single Reset event-args object is reused for every clear.
		/// </summary>
		private ListChangedEventArgs resetEvent =
			new ListChangedEventArgs(ListChangedType.Reset, -1);




		public DataSeriesCollection(DataSet ds) 
		{
			// The DataSet may be null here, but AddNewSeries then fails, since the DataSeries
			// constructor throws ArgumentNullException.
			storageDataSet = ds;
		}

		public DataSeriesCollection()
		{
		}


		public void AssignDataSet(DataSet ds)
		{
			storageDataSet = ds;
			foreach(DataSeries s in List) 
			{
				s.AssignDataSet(ds);
			}

		}

		public void ClearAllTables()
		{
			// This is much faster than deleting each
			// row individually!
		
			foreach(DataTable t in storageDataSet.Tables)
			{
				// Empties every table's rows for all series at once. The series objects themselves
				// are left in place.
				t.Clear();
			}
		}

		public DataSeries this[int index] 
		{
			get 
			{
				return ((DataSeries)(List[index]));
			}
		}

		public int Add(DataSeries value) 
		{
			return List.Add(value);
		}

		public DataSeries AddNew() 
		{
			// The explicit IBindingList.AddNew below returns null, so this method always returns
			// null.
			return (DataSeries)((IBindingList)this).AddNew();
		}

		public DataSeries AddNewSeries(short seriesNumber) 
		{
			// -1 means take the series number from the highest existing one + 1
			// Otherwise, use the given number.
			
			short highestNumber = 0;

			// Examples: a request for 4 sets highest to 3, giving series 4. A request for -1 with
			// existing series 1 and 3 gives 4. A request for -1 on an empty list gives 1.
			if(seriesNumber > -1)
			{
				// Subtracting one here cancels the +1 below, so the new series gets seriesNumber
				// unchanged.
				highestNumber = (short)(seriesNumber - 1);
			}
			else
			{
				foreach(DataSeries s in List) 
				{
					highestNumber = (short)Math.Max(highestNumber, s.SeriesNumber);
				}
			}

			// The short cast wraps, so a highest number of 32767 yields -32768.
			DataSeries series = new DataSeries((short)(highestNumber + 1), storageDataSet);
			// The name is set before the series is added, while Parent is still null, so only the
			// ItemAdded event from List.Add is raised.
			series.SeriesName = "Data Series " + series.SeriesNumber;
			List.Add(series);
			return series;
		}

		public DataSeries GetFromIndex(int index) 
		{
			return ((DataSeries)(List[index]));
		}

		public int IndexOf(DataSeries ds) 
		{
			return List.IndexOf(ds);
		}


		public void Remove(DataSeries item) 
		{
			List.Remove(item);
		}

		public void Insert(int index, DataSeries item) 
		{
			List.Insert(index, item);
		}

		public virtual void OnListChanged(ListChangedEventArgs ev) 
		{
			if (onListChanged != null) 
			{
				onListChanged(this, ev);
			}
		}

		protected override void OnClear() 
		{
			// Clear does not run OnRemoveComplete per item, so Parent is detached here, before the
			// items go.
			foreach(DataSeries s in List) 
			{
				s.Parent = null;
			}
		}

		protected override void OnClearComplete() 
		{
			OnListChanged(resetEvent);
		}

		protected override void OnInsertComplete(int index, object value) 
		{
			DataSeries series = (DataSeries)value;
			series.Parent = this;
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		protected override void OnRemoveComplete(int index, object value) 
		{
			DataSeries series = (DataSeries)value;
			series.Parent = null;
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue) 
		{
			// This is a reference comparison, so storing the same series again raises nothing.
			if (oldValue != newValue) 
			{
				DataSeries oldSeries = (DataSeries)oldValue;
				DataSeries newSeries = (DataSeries)newValue;

				oldSeries.Parent = null;
				newSeries.Parent = this;

				OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
			}
		}

		internal void DataSeriesChanged(DataSeries item)
		{
			// A series that is not in the list produces an ItemChanged event with index -1.
			int i = List.IndexOf(item);
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, i));
		}

		bool IBindingList.AllowEdit 
		{
			get 
			{
				return true;
			}
		}
		
		bool IBindingList.AllowNew 
		{
			get 
			{
				return true;
			}
		}
		

		bool IBindingList.AllowRemove
		{
			get 
			{
				return true;
			}
		}

		bool IBindingList.SupportsChangeNotification 
		{
			get 
			{
				return true;
			}
		}
		
		bool IBindingList.SupportsSearching
		{
			get 
			{
				return false;
			}
		}
		
		bool IBindingList.SupportsSorting 
		{
			get 
			{
				return false;
			}
		}
		
		public event ListChangedEventHandler ListChanged 
		{
			add 
			{
				onListChanged += value;
			}
			remove 
			{
				onListChanged -= value;
			}
		}

		object IBindingList.AddNew() 
		{
			return null;
		}
		
		bool IBindingList.IsSorted 
		{
			get 
			{
				throw new NotSupportedException();
			}
		}
		
		ListSortDirection IBindingList.SortDirection 
		{
			get 
			{
				throw new NotSupportedException();
			}
		}
		
		PropertyDescriptor IBindingList.SortProperty 
		{
			get 
			{
				throw new NotSupportedException();
			}
		}
		
		void IBindingList.AddIndex(PropertyDescriptor property) 
		{
			throw new NotSupportedException();
		}
		
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) 
		{
			throw new NotSupportedException();
		}
		
		int IBindingList.Find(PropertyDescriptor property, object key) 
		{
			throw new NotSupportedException();
		}
		
		void IBindingList.RemoveIndex(PropertyDescriptor property) 
		{
			throw new NotSupportedException();
		}
		
		void IBindingList.RemoveSort() 
		{
			throw new NotSupportedException();
		}
	}
}
