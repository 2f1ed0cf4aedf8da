using System.Windows.Forms;

namespace ELNODOR.Data
{
    /// <summary>
    /// Provides an interface to alert parent controls that a new control has been added dynamically.
    /// </summary>
    public interface INotifyParentOfNewCtrl
    {
        /// <summary>
        /// Called with the control that was just added dynamically.
        /// </summary>
        void NewControlAdded(Control ctrl);
    }
}
