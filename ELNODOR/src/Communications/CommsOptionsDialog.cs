/*
 * Lets the user choose a serial port for the logic's comms component and test it. Test writes the
 * port into the comms component, registers the dialog with the logic and starts comms in test-port
 * mode. A timer reports failure unless DeviceFound comes first, and EndTest undoes the
 * registration and closes the port. Closing always ends any running test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELNODOR.Data;

namespace ELNODOR.Communications
{
    /// <summary>
    /// Communication options: the serial port of a logic component's comms. Test opens the chosen
    /// port with this dialog as the logic's OptionsFormDialog, and the logic calls DeviceFound when
    /// the instrument answers; OK stores the port in the settings file.
    /// </summary>
    public class CommsOptionsDialog : Form
    {
        private Label portLabel;
        private ComboBox portBox;
        private Button testButton;
        private Label statusLabel;
        private Button okButton;
        private Button cancelButton;
        private Timer testTimer;
        private TQLogicComponent logic;
        private TQCommsComponent comms;
        /// <summary>
        /// The port when the dialog opened; Test overwrites comms.ComPort, so closing without OK
        /// puts this value back.
        /// </summary>
        private string oldPort;

        public CommsOptionsDialog(TQLogicComponent logic)
        {
            this.logic = logic;
            comms = logic.CommsComponent;
            oldPort = comms.ComPort;
            InitializeComponent();
            // The logic parses the number after "COM"; under Mono SerialPort.GetPortNames gives
            // /dev/tty* names, and COMn is opened as a file (link) in the working folder.
            for (int i = 1; i <= 16; i++)
                portBox.Items.Add("COM" + i);
            // A saved port outside COM1 to COM16 is added so that it can still be shown and kept.
            if (!portBox.Items.Contains(oldPort))
                portBox.Items.Add(oldPort);
            portBox.SelectedItem = oldPort;
        }

        private void InitializeComponent()
        {
            portLabel = new Label();
            portBox = new ComboBox();
            testButton = new Button();
            statusLabel = new Label();
            okButton = new Button();
            cancelButton = new Button();
            testTimer = new Timer();
            portLabel.AutoSize = true;
            portLabel.Location = new Point(12, 16);
            portLabel.Text = "COM &port:";
            portBox.DropDownStyle = ComboBoxStyle.DropDownList;
            portBox.Location = new Point(90, 12);
            portBox.Width = 100;
            testButton.Location = new Point(205, 11);
            testButton.Size = new Size(75, 25);
            testButton.Text = "&Test";
            testButton.Click += new EventHandler(testButton_Click);
            statusLabel.Location = new Point(12, 48);
            statusLabel.Size = new Size(270, 36);
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(124, 92);
            okButton.Size = new Size(75, 25);
            okButton.Text = "OK";
            okButton.Click += new EventHandler(okButton_Click);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(205, 92);
            cancelButton.Size = new Size(75, 25);
            cancelButton.Text = "Cancel";
            testTimer.Interval = 2000;
            testTimer.Tick += new EventHandler(testTimer_Tick);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(294, 129);
            Controls.AddRange(new Control[] { portLabel, portBox, testButton, statusLabel, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Communication Options";
        }

        /// <summary>
        /// Called by the logic component when the instrument answers on the port under test.
        /// </summary>
        public void DeviceFound()
        {
            EndTest();
            statusLabel.Text = "Device found on " + comms.ComPort + ".";
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            EndTest();
            // The port goes into the comms component before StartComms, and registering the dialog
            // lets the logic call DeviceFound; the timer gives the device 2000 ms to answer.
            comms.ComPort = (string)portBox.SelectedItem;
            statusLabel.Text = "Testing " + comms.ComPort + "...";
            logic.OptionsFormDialog = this;
            comms.TestPortMode = true;
            try
            {
                logic.StartComms();
                testTimer.Start();
            }
            catch (Exception ex)
            {
                // If StartComms throws, for example on a port that cannot open, the test ends at
                // once and the status shows the exception text.
                EndTest();
                statusLabel.Text = "No device found on " + comms.ComPort + ". " + ex.Message;
            }
        }

        private void testTimer_Tick(object sender, EventArgs e)
        {
            EndTest();
            statusLabel.Text = "No device found on " + comms.ComPort + ".";
        }

        private void EndTest()
        {
            testTimer.Stop();
            // Only a test this dialog started is torn down, so DeviceFound, the timer, a new Test
            // and closing can all call this while comms stop at most once.
            if (logic.OptionsFormDialog == this)
            {
                logic.OptionsFormDialog = null;
                comms.TestPortMode = false;
                logic.StopComms();
                comms.ClosePort();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // OnFormClosed then sees OK and keeps this port instead of restoring the old one.
            comms.ComPort = (string)portBox.SelectedItem;
            comms.SaveConfigFile();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            EndTest();
            if (DialogResult != DialogResult.OK)
                comms.ComPort = oldPort;
            base.OnFormClosed(e);
        }
    }
}
