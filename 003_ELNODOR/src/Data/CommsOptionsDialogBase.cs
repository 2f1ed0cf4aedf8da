using System.Windows.Forms;

namespace ELNODOR.Data
{
    /// <summary>
    /// Base of the communications options dialog. While it tests a port it sets itself as
    /// TQLogicComponent.OptionsFormDialog, and the logic component calls DeviceFound when the
    /// instrument answers.
    /// </summary>
    public abstract class CommsOptionsDialogBase : Form
    {
        public abstract void DeviceFound();
    }
}
