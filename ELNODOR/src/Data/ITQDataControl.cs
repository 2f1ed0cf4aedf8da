using System.Windows.Forms;

namespace ELNODOR.Data
{
    /// <summary>
    /// Interface for TQDataControls
    /// </summary>
    public interface ITQDataControl
    {

        /// <summary>
        /// Gets associated ITQDataField
        /// </summary>
        TQField Field
        {
            // The field shown by this control.
            get;
        }

        /// <summary>
        /// Gets flag indiciating if this is at design time
        /// </summary>
        bool DesignTime
        {
            // TQFieldConverter reads this to choose between the full and the filtered property
            // list.
            get;
        }


        /// <summary>
        /// Gets display control
        /// </summary>
        Control DisplayControl
        {
            get;
        }
    }
}
