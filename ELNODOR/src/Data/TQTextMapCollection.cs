/*
 * Keeps a list of NumberText items re-sorted by their default ordering after every add, insert,
 * set and remove, and raises ListChanged each time. Changes made through List run the
 * On...Complete hooks, so the sort and the event happen there too. TreatAsNumeric is only stored
 * here.
 */
using System;
using System.ComponentModel;

namespace ELNODOR.Data
{
	[Serializable]
	public class TQTextMapCollection : System.Collections.CollectionBase
	{

		private bool treatAsNumeric;

		[DefaultValue(false)]
		public bool TreatAsNumeric {
			get { return treatAsNumeric; }
			set { treatAsNumeric = value; }
		}

	/// <summary>
	/// Raised with null event args; any exception a handler throws is caught and dropped.
	/// </summary>
	public event System.EventHandler ListChanged;


		
		// Add
		public void Add(ELNODOR.Data.NumberText value)
		{
			// List.Add already runs OnInsertComplete, which sorts and raises ListChanged, so one
			// Add raises the event twice.
			List.Add(value);
			InnerList.Sort();
			if (ListChanged != null)
				try {
					ListChanged(this, null);
				} catch {}

		}

		// IndexOf
		public int IndexOf(ELNODOR.Data.NumberText value)
		{
			return List.IndexOf(value);
		}

		// Insert
		public void Insert(int index, ELNODOR.Data.NumberText value)
		{
			// Because of the sort, the item need not stay at index.
			List.Insert(index, value);
			InnerList.Sort();
			if (ListChanged != null)
				try {
					ListChanged(this, null);
				} catch {}

		}

		// Contains
		public bool Contains(ELNODOR.Data.NumberText value)
		{
			return List.Contains(value);
		}

		public ELNODOR.Data.NumberText this[int index]
		{
			get
			{
				return (ELNODOR.Data.NumberText)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Clear neither sorts nor raises ListChanged.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			InnerList.Sort();
			if (ListChanged != null)
				try {
					ListChanged(this, null);
				} catch {}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			InnerList.Sort();

			if (ListChanged != null)
				try {
					ListChanged(this, null);
				} catch {}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			InnerList.Sort();
			if (ListChanged != null)
				try {
					ListChanged(this, null);
				} catch {}
		}

	}
}
