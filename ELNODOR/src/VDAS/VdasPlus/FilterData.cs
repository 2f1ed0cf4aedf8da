/*
 * Keeps a separate moving average of the last 18 values for each string key. GTFilter creates a
 * FilterData the first time a key is seen, and Clear discards all history.
 */
using System.Collections.Generic;

namespace ELNODOR.VDAS.VdasPlus
{
	public class GTFilter
	{
		private Dictionary<string, FilterData> filterDataCollection = new Dictionary<string, FilterData>();

		public double ProcessValue( string key, double val)
		{
			FilterData data;
			if ( filterDataCollection.ContainsKey( key ) )
			{
				data = filterDataCollection[key];
			}
			else
			{
				data = new FilterData( key );

				filterDataCollection.Add( key, data );
			}

            return data.AddValue(val);
		}

		public void Clear()
		{
			filterDataCollection.Clear();
		}
	}

	internal class FilterData
	{
		private int nextIndex = 0;
		private int valCount = 0;
		private string key;

		private const int filterSize = 18;
		
		private double[] values = new double[filterSize];

		public FilterData(string collectionKey)
		{
			key = collectionKey;
		}

        public double AddValue(double val)
        {
            // Ring buffer: once 18 values are held, each new value overwrites the oldest slot.
            values[nextIndex++] = val;

            if (nextIndex == filterSize)
            {
                nextIndex = 0;
            }

            if (valCount < filterSize)
            {
                valCount++;
            }

            double tot = 0;
            // Summing values[0..valCount) is correct because the array fills from index 0 before
            // wrapping; e.g. inputs 1, 2, 3 give valCount 3 and an average of 2.
            for (int i = 0; i < valCount; i++)
            {
                tot += values[i];
            }

            return tot / valCount;
        }
	}
}
