using System.Windows.Forms;

namespace ELNODOR.UI
{
    /// <summary>
    /// Interface to push notification to children when control focus has changed
    /// </summary>
    public interface INotifiable
    {
        /// <summary>
        /// The focused flag is true when the child gained focus and false when it lost it.
        /// </summary>
        void ChildFocusChange(Control sender, bool focused);
    }
}
