using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.UI
{
    /// <summary>
    /// Modal property editor: a PropertyGrid on one object, whose TypeConverter decides which
    /// properties are listed; F1 opens the help topic given by SetHelpFile.
    /// </summary>
    public class PropertyForm : Form
    {
        private PropertyGrid propertyGrid = new PropertyGrid();
        private HelpProvider helpProvider = new HelpProvider();

        public PropertyForm()
        {
            Button close = new Button();
            close.Text = "&Close";
            close.Dock = DockStyle.Bottom;
            close.DialogResult = DialogResult.OK;
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.ToolbarVisible = false;
            Controls.Add(propertyGrid);
            Controls.Add(close);
            AcceptButton = close;
            CancelButton = close;
            Text = "Customise";
            ClientSize = new Size(340, 420);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        public object EditObject
        {
            get { return propertyGrid.SelectedObject; }
            set { propertyGrid.SelectedObject = value; }
        }

        public void SetHelpFile(string helpFile, string topicId)
        {
            helpProvider.HelpNamespace = helpFile;
            helpProvider.SetHelpNavigator(this, HelpNavigator.TopicId);
            helpProvider.SetHelpKeyword(this, topicId);
        }

        /// <summary>
        /// Re-reads every value shown, e.g. after the edited object changed one property itself.
        /// </summary>
        public void RefreshGrid()
        {
            propertyGrid.Refresh();
        }
    }
}
