/*
 * Builds grid columns as double-typed fields that each carry their own HTML header label, and
 * keeps a collection of them in step with a parent grid. Add copies the grid's font onto the
 * header; the insert hook then parents the field and header to the grid, registers the field in
 * the grid's TQDataTable and binds the header's Text to the field's Caption. Removing or clearing
 * takes fields back out of the table and asks the grid to re-lay itself out. Replacing a field
 * through the indexer runs the remove hook and then the insert hook.
 */
using System;
using ELNODOR.Data;
using System.Collections;
using System.Windows.Forms;
using ELNODOR.UI;
using Gobicode.Win;

namespace ELNODOR.UI
{
	/// <summary>
	/// A grid column field with an HTML header label.
	/// </summary>
	public class GridField : TQField
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so Header and SuperSubSize always
		/// reach the same label.
		/// </summary>
		private	HTMLLabel	header;

		public HTMLLabel Header
		{
			get{
				return header;
			}
		}

		/// <summary>
		/// Passes straight through to the header label; nothing is stored on the field itself.
		/// </summary>
		public float SuperSubSize
		{
			set
			{
				header.SuperSubscriptSize = value;
			}

			get
			{
				return header.SuperSubscriptSize;
			}
		}
		/// <summary>
		/// The header is centred both ways and kept out of the tab order. AutoSize is off, so the
		/// label keeps the size it is given rather than fitting its text.
		/// </summary>
		public GridField() : base(typeof(double))
		{
			header = new HTMLLabel();
			header.VerticalAlignment = VerticalContentAlignment.Center;
			header.Justification = TextJustification.Center;
			header.AutoSize = false;
			header.TabStop = false;
		}

		/// <summary>
		/// Hides the base property, so setting a parent here also moves the header onto the same
		/// control. A field reached through a TQField reference uses the base setter and leaves the
		/// header where it was.
		/// </summary>
		public new Control ParentControl
		{
			get
			{
				return base.ParentControl;
			}
			set
			{
				SetParent(value);
				header.Parent = value;
			}
		}
	}

	public class GridFieldCollection : CollectionBase
	{
		/// <summary>
		/// May be null; the hooks and layout calls check it, but Add reads its Font, so Add needs a
		/// parent grid.
		/// </summary>
		private TQDataGridXHTML	_parentControl;

		public GridFieldCollection(TQDataGridXHTML ctrl)
		{
			_parentControl = ctrl;
		}

		/// <summary>
		/// Runs after List has taken the item. Existing bindings are cleared first so that a field
		/// inserted again does not get a second binding on Text.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			if (_parentControl != null)
			{
				GridField	gfh = (GridField)value;
				gfh.ParentControl = _parentControl;
				_parentControl.TQDataTable.AddField((TQField)value);
				gfh.Header.DataBindings.Clear();
				gfh.Header.DataBindings.Add(new System.Windows.Forms.Binding("Text", gfh, "Caption"));  
			}
		}

		/// <summary>
		/// The table's fields are dropped all at once with RemoveAllFields rather than one by one.
		/// </summary>
		protected override void OnClear()
		{
			base.OnClear ();
			if (_parentControl != null)
			{
				_parentControl.TQDataTable.RemoveAllFields ();
				_parentControl.AdjustedLayout ();
			}
		}

		/// <summary>
		/// Only the table entry is removed; the field's parent and header binding stay as they
		/// were.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (_parentControl != null)
			{
				_parentControl.TQDataTable.RemoveField ((TQField)value);
				_parentControl.AdjustedLayout ();
			}
		}

		/// <summary>
		/// A field set through the indexer replaces the old one in the table as Remove and Insert
		/// would.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// The old field leaves the table before the new one is added, so the table never holds
			// both.
			OnRemoveComplete(index, oldValue);
			OnInsertComplete(index, newValue);
		}
		
		public TQDataGridXHTML ParentControl
		{
			get{
				return _parentControl;
			}
		}

		/// <summary>
		/// The font is set before List.Add so that the header already has it when OnInsertComplete
		/// attaches it.
		/// </summary>
		public void Add(GridField aHeader)
		{
			if (aHeader == null)
				throw new ArgumentNullException("aHeader");
			aHeader.Header.Font = _parentControl.Font;
			List.Add(aHeader);
		}

		/// <summary>
		/// An out-of-range index, such as 3 in a collection of 3, shows a message box and removes
		/// nothing instead of throwing.
		/// </summary>
		public void Remove(int index)
		{
			// Check to see if there is a column at the specified index. 
			if (index > Count - 1 || index < 0)
				// If not, tell the user. 
				System.Windows.Forms.MessageBox.Show("Index not valid!");
			else
			{
				// If it is, remove it.
				List.RemoveAt(index);
				if (_parentControl != null)
					_parentControl.AdjustedLayout();
			}
		}

		public int IndexOf(GridField value)
		{
			// Find the 0 based index of the column. 
			return(List.IndexOf(value));
		}

		/// <summary>
		/// Unlike Add, this does not copy the grid's font onto the header.
		/// </summary>
		public void Insert(int index, GridField value)
		{
			// Insert the item into the collection. 
			List.Insert(index, value);
			if (_parentControl != null)
				_parentControl.AdjustedLayout();
		}

		public bool Contains(GridField value)
		{
			return(List.Contains(value));
		}
		/// <summary>
		/// Reading at or past Count returns null instead of throwing; writing there does nothing.
		/// </summary>
		public GridField this[int index]
		{
			get{
				if (index < List.Count)
					return (GridField)List[index];
				else
					return null;
			}
			set{
				if (index < List.Count)
				{
					List[index] = value;
					if (_parentControl != null)
						_parentControl.AdjustedLayout();
				}
			}
		}


		/// <summary>
		/// Turns the placeholder text " -- " back into DBNull when a bound value is parsed.
		/// </summary>
		private void b_Parse(object sender, System.Windows.Forms.ConvertEventArgs e)
		{
			if ((string)e.Value == " -- ")
				e.Value = DBNull.Value;
		}
	}
}
