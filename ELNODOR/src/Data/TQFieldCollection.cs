/*
 * Keeps a list of TQField objects and the parent group's TQDataTable in step: every insert,
 * replace, removal and clear made through the collection is mirrored by AddField or RemoveField on
 * that table.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;


namespace ELNODOR.Data
{
    /// <summary>
    /// Collection of TQField objects
    /// </summary>
    public class TQFieldCollection : Collection<TQField>
    {

        /// <summary>
        /// The parent control of the data-table.
        /// </summary>
        private ITQDataGroup _parentControl;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ctrl">The control.</param>
        public TQFieldCollection(Control ctrl)
        {
            // The control must implement ITQDataGroup; any other control makes this cast throw
            // InvalidCastException.
            _parentControl = (ITQDataGroup)ctrl;
        }

        
        protected override void InsertItem(int index, TQField newItem)
        {
            base.InsertItem(index, newItem);

            _parentControl.TQDataTable.AddField(newItem);
        }

        protected override void RemoveItem(int index)
        {
            // The table removal happens first, while the item can still be read at this index.
            _parentControl.TQDataTable.RemoveField(this.Items[index]);

            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TQField newItem)
        {
            // The old field leaves the table before its slot is overwritten, and the new one is
            // added afterwards.
            _parentControl.TQDataTable.RemoveField(this.Items[index]);

            base.SetItem(index, newItem);

            _parentControl.TQDataTable.AddField(newItem);
        }

        protected override void ClearItems()
        {
            foreach (TQField f in this.Items)
                _parentControl.TQDataTable.RemoveField(f);

            base.ClearItems();
        }


    }

}
