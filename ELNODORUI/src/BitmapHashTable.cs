/*
 * Hashtable that accepts only Bitmap values and, when finalized, removes and disposes every bitmap
 * it still holds.
 */
using System;
using System.Collections;
using System.Drawing;

namespace ELNODOR.UI
{

	public class BitmapHashTable: Hashtable
	{
		~BitmapHashTable()
		{
			// Keys are copied first because removing entries while enumerating Keys would throw.
			ArrayList removeList = new ArrayList();
			foreach (string key in this.Keys)
			{
				removeList.Add(key);
			}
			foreach (string key in removeList)
			{
				Bitmap b = (Bitmap)this[key];
				this.Remove(key);
				b.Dispose();
			}
		}

		public override void Add(Object key, Object value)
		{
			if (value is Bitmap)
			{
				base.Add(key, value);
			}
			else
			{
				throw new ArgumentException ("The value must be a Bitmap");
			}
		}		
	}
}
