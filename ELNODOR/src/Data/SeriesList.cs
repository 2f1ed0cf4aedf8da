using System;
using System.Xml.Serialization;
using System.Data;
using System.Windows.Forms;


namespace ELNODOR.Data
{
	/// <summary>
	/// Holds the series collection and the index of the active series; -1 means no active series.
	/// </summary>
	[Serializable()]
	public class SeriesList
	{
		private DataSeriesCollection seriesCollection;
		int activeSeriesIndex = 0;


		public SeriesList(DataSet ds)
		{
			seriesCollection = new DataSeriesCollection(ds);
		}

		public SeriesList()
		{
			
		}

		public void SuspendEvents()
		{
			foreach(DataSeries s in seriesCollection) 
			{
				s.SuspendEvents();
			}
		}

		public void ResumeEvents()

		{
			foreach(DataSeries s in seriesCollection) 
			{
				s.ResumeEvents();
			}
		}

		public void AssignDataSet(DataSet ds)
		{
			seriesCollection.AssignDataSet(ds);
		}

		public DataSeries ActiveSeries()
		{
			// An index left past the end after removals is treated as no active series.
			if(seriesCollection == null || activeSeriesIndex == -1 || activeSeriesIndex >= seriesCollection.Count) 
			{
				return null;
			}
			else 
			{
				return seriesCollection.GetFromIndex(activeSeriesIndex);
			}
		}

		public void SetActiveSeries(DataSeries ds)
		{
			if(ds != null) 
			{
				activeSeriesIndex = seriesCollection.IndexOf(ds);
			}
			else 
			{
				activeSeriesIndex = -1;
			}

		}

		public void Add(DataSeries ds)
		{
			seriesCollection.Add(ds);
		}

		public DataSeries AddNewSeries()
		{

			return seriesCollection.AddNewSeries(-1);
		}
	
		public DataSeriesCollection SeriesCollection
		{
			get { return seriesCollection; }
			set { seriesCollection = value; }
		}
	
		public int ActiveSeriesIndex
		{
			get { return activeSeriesIndex; }
			set { activeSeriesIndex = value; }
		}

		/// <summary>
		/// Tables are cleared once up front so each DeleteSeriesData call finds them empty; series
		/// are then removed from the last index down so remaining indexes stay valid.
		/// </summary>
		public void Clear(bool ensureOneSeriesRemains)
		{
			seriesCollection.ClearAllTables();

			for(int i = seriesCollection.Count - 1; i >= 0; i--) 
			{
				DataSeries s = seriesCollection[i];
				s.DeleteSeriesData();
				
				// Have to call DeleteSeries to set the Active Series Index properly!
				DeleteSeries(s, ensureOneSeriesRemains);

			}
		}

		/// <summary>
		/// If the active series is removed, the next active one is the following series when it was
		/// first, otherwise the preceding one; removing the only series creates series number 1
		/// when ensureOneSeriesRemains is set.
		/// </summary>
		public void DeleteSeries(DataSeries ds, bool ensureOneSeriesRemains)
		{
			
			if(ds == null)
			{
				throw new ArgumentNullException("ds");
			}

			DataSeries newActiveSeries = null;

			int removeIndex = seriesCollection.IndexOf(ds);

			if(removeIndex == activeSeriesIndex) 
			{
				if(seriesCollection.Count == 1) 
				{
					// If they remove the last series, they might want to add a new one for all they know.
					if(ensureOneSeriesRemains) 
					{
						newActiveSeries = seriesCollection.AddNewSeries(1);
					}
				}
				else if(activeSeriesIndex == 0) 
				{
					newActiveSeries = seriesCollection[1];
				}
				else 
				{
					// Make the preceeding series this new series.
					newActiveSeries = seriesCollection[activeSeriesIndex - 1];
				}

				if(newActiveSeries != null) 
				{
					SetActiveSeries(newActiveSeries);
				}
			}


			// Removing a series COULD, in some cases, cause a big delay.  To speed this up
			// we will first suspend events, then remove the data.

			ds.SuspendEvents();
		
			seriesCollection.RemoveAt(removeIndex);
			ds=null;
			
			// The index is set again after removal because removing an earlier entry shifts the
			// new active series, or the untouched active one, down by one.
			if(newActiveSeries != null)
			{
				SetActiveSeries(newActiveSeries);
			}
			else if(removeIndex < activeSeriesIndex)
			{
				activeSeriesIndex--;
			}
		}
	}

}
