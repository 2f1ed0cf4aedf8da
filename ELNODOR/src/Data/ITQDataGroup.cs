using System.Windows.Forms;

namespace ELNODOR.Data
{
    /// <summary>
    /// ELNODOR data group (container class)
    /// </summary>
    public interface ITQDataGroup
    {
        /// <summary>
        /// Gets ELNODOR Data Table
        /// </summary>
        TQDataTable TQDataTable
        {
            // TQFieldCollection adds fields to this table and removes them from it as its items
            // change.
            get;
        }
        
        /// <summary>
        /// Gets/sets ELNODOR data source
        /// </summary>
        TQDataSource TQDataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets flag indiciating if user editing is supported
        /// </summary>
        bool UserEditible
        {
            get;
            set;
        }

        /// <summary>
        /// Gets flag indiciating if in design-time mode
        /// </summary>
        bool DesignTime
        {
            // TQFieldConverter reads this when the group is a field's parent control.
            get;
        }

        /// <summary>
        /// Gets flag indicating if repaint is required on update
        /// </summary>
        bool RequiresRepaintOnUpdate
        {
            get;
        }

        /// <summary>
        /// Redraws only what shows the given field.
        /// </summary>
        void InvalidateByField(TQField field);
        /// <summary>
        /// Redraws the whole display.
        /// </summary>
        void InvalidateDisplay();
    }
}
