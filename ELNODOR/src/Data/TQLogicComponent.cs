using System;
using System.ComponentModel;
using System.Windows.Forms;
using ELNODOR.Communications;
using ELNODOR.Communications.USB;

namespace ELNODOR.Data
{
    /// <summary>
    /// Joins a comms component, the protocol parser of a derived class and the data source: the
    /// comms events are routed to DataReceived/DataOverrun, and the parser passes each decoded
    /// frame to dataSrc.NewData.
    /// </summary>
    public class TQLogicComponent : Component
    {
        protected delegate void NoParamDelegate();

        protected TQCommsComponent comms;
        /// <summary>
        /// The receive buffer of comms (the same array), read by the parser.
        /// </summary>
        protected byte[] inBuffer;
        protected TQDataSource dataSrc;
        protected TQUSB usbComms;
        protected Form parentForm;

        /// <summary>
        /// Raised when the instrument has answered (see DeviceFound).
        /// </summary>
        public event EventHandler DeviceFoundEvent;

        /// <summary>
        /// The options dialog while it tests a port; null otherwise.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommsOptionsDialog OptionsFormDialog { get; set; }

        public TQCommsComponent CommsComponent
        {
            get { return comms; }
            set
            {
                if (comms != null)
                {
                    comms.DataAvailableEvent -= DataReceived;
                    comms.DataOverrunEvent -= DataOverrun;
                }
                comms = value;
                inBuffer = null;
                if (comms != null)
                {
                    comms.DataAvailableEvent += DataReceived;
                    comms.DataOverrunEvent += DataOverrun;
                    inBuffer = comms.GetBufferPtr();
                }
            }
        }

        public TQDataSource DataSource
        {
            get { return dataSrc; }
            set { dataSrc = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TQUSB USBComms
        {
            get { return usbComms; }
            set
            {
                if (usbComms != null)
                    usbComms.DataAvailableEvent -= usbComms_DataAvailableEvent;
                usbComms = value;
                if (usbComms != null)
                    usbComms.DataAvailableEvent += usbComms_DataAvailableEvent;
            }
        }

        public void AssignParentForm(Form form)
        {
            parentForm = form;
        }

        /// <summary>
        /// Tells the owner that the instrument answered.
        /// </summary>
        protected void DeviceFound()
        {
            if (DeviceFoundEvent != null)
                DeviceFoundEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// New bytes are in inBuffer between comms.ProcessedPosition and comms.BufferPosition. The
        /// base has no protocol, so it marks them all processed.
        /// </summary>
        protected virtual void DataReceived(object sender, EventArgs e)
        {
            comms.ProcessedPosition = comms.BufferPosition;
        }

        /// <summary>
        /// comms dropped its pending bytes; a parser resets its scan state here.
        /// </summary>
        protected virtual void DataOverrun(object sender, EventArgs e)
        {
        }

        public virtual void StartComms()
        {
        }

        /// <summary>
        /// Starts comms on COM port number portNumber.
        /// </summary>
        public virtual void StartComms(int portNumber)
        {
            comms.ComPort = "COM" + portNumber;
            StartComms();
        }

        public virtual void StopComms()
        {
        }

        public virtual void StartCollectingUSBData()
        {
            if (usbComms != null)
                usbComms.StartCollectingUSBData();
        }

        public virtual void StopCollectingUSBData()
        {
            if (usbComms != null)
                usbComms.StopCollectingUSBData();
        }

        /// <summary>
        /// A USB report arrived; a derived class decodes it and passes the payload to dataSrc.
        /// </summary>
        protected virtual void usbComms_DataAvailableEvent(ref byte[] srcData, byte reportID)
        {
        }
    }
}
