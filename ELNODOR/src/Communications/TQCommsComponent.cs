using System;
using System.ComponentModel;
using System.IO;
using AMS.Profile;
using System.IO.Ports;


namespace ELNODOR.Communications
{
    /// <summary>
    /// Component used to implement somein/out buffer handling and 
    /// other RS232 communications. The actual comms are performed by
    /// a derived class. This allows us to swap different vendor's
    /// communications DLLs in seamlessly.
    /// 
    /// Note: the original design only allowed for one receive buffer,
    ///       no transmit buffer, and did not make allowance for
    ///       different radios with different protocols.
    ///       
    ///       My strategy will be to use a larger
    ///       receive buffer and use an index into it to determine where
    ///       the next read will occur. As each message is processed, I will
    ///       update the index to show that it has been processed.
    ///       The transmit buffer is not needed since most of the
    ///       messages will be small and we can just send it right now...
    ///       Note: message size is limited to about 2K bytes and that 
    ///       the receive buffer is circular.
    /// </summary>
    public class TQCommsComponent : Component
	{


        #region Constructor

        /// <summary>
        /// The container disposes this component along with itself. This constructor always reads
        /// the settings file.
        /// </summary>
        public TQCommsComponent(System.ComponentModel.IContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            container.Add(this);
            InitializeComponent();
            LoadConfigFile();
        }

        /// <summary>
        /// Without a container, settings are read only when the application has a product name.
        /// </summary>
        public TQCommsComponent()
        {
            InitializeComponent();
            // FlushCommsBuffers also clears these two trailing bytes; keep both places in step.
            inBuffer[inBuffer.Length - 1] = 0;
            inBuffer[inBuffer.Length - 2] = 0;
            if (!DesignMode && System.Windows.Forms.Application.ProductName.Length > 0)
                LoadConfigFile();
        }

        #endregion


        #region Serial Port Enums

        public enum SerialParity
        {
            Odd, Even, None, Mark, Space
        }
        public enum SerialStopBits
        {
            One, OnePointFive, Two
        }
        public enum SerialBaudRate { rate9600 = 9600 }
        public enum SerialDataBits { eight = 8 }


        #endregion


        #region Members

        private System.ComponentModel.Container components;

        public event EventHandler DataAvailableEvent;
        public event EventHandler DataOverrunEvent;
        /// <summary>
        /// Each instance sizes its buffer from bitMask + 1 (4096 bytes) when it is created.
        /// Changing BitMask later only affects instances created afterwards.
        /// </summary>
        static int bitMask = 4095;

        protected byte[] inBuffer = new byte[bitMask + 1];
        /// <summary>
        /// bufferOffset is where the next received byte goes, and processedOffset is where reading
        /// resumes. Equal values mean no bytes are pending.
        /// </summary>
        protected int bufferOffset;
        protected int processedOffset;
        /// <summary>
        /// Set on overrun. The serial reader ignores input from then on, and only OpenPort clears
        /// it.
        /// </summary>
        protected bool commsError;
        private bool testPortMode;
        private const int PORTCOUNT = 10;


        /// <summary>
        /// True to show only developer debug COM ports (TEST_1, TEST_2)
        /// in comm port selector
        /// </summary>
        [Browsable(false),
        System.ComponentModel.DefaultValue(false)]
        public bool TestPortMode
        {
            get { return testPortMode; }
            set { testPortMode = value; }
        }

        private bool[] validComPorts = new bool[PORTCOUNT];
        // Private fields for component properties
        private string comPort = "COM1";
        private bool onlyUseUSB = true;


        #endregion Members


        #region Properties


        public byte[] GetBufferPtr()
        {
            return inBuffer;
        }

        [Browsable(false),
        System.ComponentModel.DefaultValue(1023)]
        public static int BitMask
        {
            get { return TQCommsComponent.bitMask; }
            set { TQCommsComponent.bitMask = value; }
        }

        [Browsable(false),
        System.ComponentModel.DefaultValue(0)]
        public int BufferPosition
        {
            get { return bufferOffset; }
            set { bufferOffset = value; }
        }

        [Browsable(false),
        System.ComponentModel.DefaultValue(0)]
        public int ProcessedPosition
        {
            get { return processedOffset; }
            set { processedOffset = value; }
        }

        [Browsable(false),
        System.ComponentModel.DefaultValue(true)]
        public bool OnlyUseUSB
        {
            get { return onlyUseUSB; }
        }

        // Added function to help designer not save even the default value!
        public void SetOnlyUseUSB(bool value)
        {
            onlyUseUSB = value;
        }
        /// <summary>
        /// The designer never writes OnlyUseUSB, so its value comes only from the settings file.
        /// </summary>
        public bool ShouldSerializeOnlyUseUSB()
        {
            return false;
        }

        [
        Category("Comms"),
        Browsable(true),
        DefaultValue("COM1"),
        Description("Serial communication port (COM1, COM2, COM3 or COM4)")
        ]
        public virtual string ComPort
        {
            get
            {
                return comPort;
            }
            set
            {
                comPort = value;
            }
        }

        public int ByteCount
        {
            get
            {
                // Worked example with 4096 bytes: writer at 10 and reader at 4090 gives 10 - 4090
                // + 4096 = 16 pending bytes.
                int count = bufferOffset - processedOffset;
                // Make allowances for circular nature of the buffer...
                if (count < 0) count += inBuffer.Length;
                return count;
            }

        }



        #endregion Properties


        #region Virtual Methods
  
        public virtual void OpenPort(int commNumber, int baud, int dataBits, 
            SerialParity parity, SerialStopBits stopBits, bool enableRTS, bool enableDTR,
            bool useCtsRtsHandshaking)
        {
            // Clearing the flag here is what lets reading resume after an overrun.
            commsError = false;
             
        }
        public void OpenPort(int commNumber, SerialBaudRate baud, SerialDataBits dataBits, SerialParity parity,
            SerialStopBits stopBits, bool enableRTS, bool enableDTR, bool useCtsRtsHandshaking)
        {
            OpenPort(commNumber, (int)baud, (int)dataBits, parity, stopBits, enableRTS, enableDTR, useCtsRtsHandshaking);
        }
        public virtual void ClosePort()
        {
        }
        public virtual bool WriteCharToPort(char cChar)
        {
            return false;
        }
        public virtual bool IsPortAvailable(int commNumber)
        {
            throw new NotSupportedException();
        }
        public virtual bool IsConnected()
        {
            return false;
        }
        public virtual void FlushPort(bool Discard)
        {
        }
        /// <summary>
        /// Function to transmit a break (usually used by MATION ESC commands)
        /// </summary>
        public virtual void TransmitBreak(int mseconds)
        {
        }
        public virtual void SetDTR(bool state)
        {
        }
        public virtual void SetRTS(bool state)
        {
        }

        #endregion Virtual Methods


        #region Methods

        /// <summary>
        /// Flush the port and reset the receive buffer pointers.
        /// </summary>
        public void FlushCommsBuffers()
        {
            // commsError is left as it is, so after an overrun only OpenPort restarts reading.
            FlushPort(true);
            processedOffset = 0;
            bufferOffset = 0;
            inBuffer[inBuffer.Length - 1] = 0;
            inBuffer[inBuffer.Length - 2] = 0;
        }

        public bool QueryPortAvail(int Port)
        {
            // Port is 1-based and runs from 1 to PORTCOUNT (10). Any other value throws
            // IndexOutOfRangeException. Under Mono GetPortNames gives /dev/tty* names and "COMn"
            // is opened as a file (link) in the working folder.
            string name = "COM" + Port;
            validComPorts[Port - 1] = Array.IndexOf(SerialPort.GetPortNames(), name) != -1 || File.Exists(name);
            return validComPorts[Port - 1];
        }

        public static bool GetValidPorts()
        {
            // True when at least one serial port name exists. No particular port is checked.
            string[] portNames = SerialPort.GetPortNames();
            if (portNames.Length != 0)
                return true;
            return false;
        }

        public static bool IsValidPort()
        {
            string[] portNames = SerialPort.GetPortNames();
            // Same test as GetValidPorts.
            if (portNames.Length != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Read the com port settings from the configuration file,
        /// falling back to defaults when missing or unreadable.
        /// </summary>
        public void LoadConfigFile()
        {
            try
            {
                // Any failure in this block falls back to COM1 with OnlyUseUSB false.
                Xml profile = new Xml(true);
                if (File.Exists(profile.Name))
                {
                    try
                    {
                        // Each setting falls back on its own, so a bad Com Port entry does not
                        // affect Only Use USB.
                        comPort = (string)profile.GetValue("Communications Options", "Com Port");
                        if (comPort == null)
                            comPort = "COM1";
                    }
                    catch
                    {
                        comPort = "COM1";
                    }
                    try
                    {
                        string useUsb = (string)profile.GetValue("Communications Options", "Only Use USB");
                        // Only the text TRUE, in any case, keeps USB-only on. A missing or
                        // different entry turns it off, even though the field starts as true.
                        if (useUsb != null)
                            onlyUseUSB = useUsb.ToUpper() == "TRUE";
                        else
                            onlyUseUSB = false;
                    }
                    catch
                    {
                        onlyUseUSB = false;
                    }
                }
                else
                {
                    comPort = "COM1";
                    onlyUseUSB = false;
                }
            }
            catch
            {
                comPort = "COM1";
                onlyUseUSB = false;
            }
        }

        /// <summary>
        /// Save the com port settings to the configuration file.
        /// </summary>
        public void SaveConfigFile()
        {
            // Write failures are shown to the user rather than thrown, so callers cannot tell
            // whether the settings were saved.
            Xml profile = new Xml(true);
            try
            {
                profile.SetValue("Communications Options", "Com Port", ComPort);
                profile.SetValue("Communications Options", "Only Use USB", onlyUseUSB);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error saving configuration file " + profile.Name + ". " + ex.Message,
                    "File Write Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Call this function to process new data that has been put into
        /// the inBuffer by the derived class.
        /// IMPORTANT: Make sure that the bufferOffset has been updated
        /// by the derived class so that we know how far to look ahead
        /// for new data.
        /// </summary>
        protected void ProcessNewData()
        {
            // Handlers receive null EventArgs.
            if (DataAvailableEvent != null)
                DataAvailableEvent(this, null);

        }

        /// <summary>
        /// Call this function before you append data to the inBuffer to make sure
        /// that there is enough space there to add the new data. If not, then
        /// flush the buffer. You most likely have a major performance issue with
        /// your app.
        /// </summary>
        /// <param name="newByteCount">Number of bytes you are adding</param>
        /// <returns>True if flushed</returns>
        protected bool CheckForBufferOverrun(int newByteCount)
        {
            bool flushed = false;

            // Figure out how many bytes are remaining in our buffer. Types "unprocessed"
            int unprocessed = bufferOffset - processedOffset;
            // Make allowances for circular nature of the buffer...
            if (unprocessed < 0) unprocessed += inBuffer.Length;

            // Using >= keeps at least one byte free, so a full buffer never makes both offsets
            // equal and look empty. Example: 4000 pending plus 96 new is 4096, which forces a
            // reset.
            if (unprocessed + newByteCount >= inBuffer.Length)
            {
                // We could trash the remaining bytes and start all over,
                // or reset our pointers and use the first part of our circular
                // buffer. Let's do the brutal thing and start over...
                flushed = true;
                commsError = true;
                // Pending bytes are dropped, not moved, and both reader and writer restart at the
                // buffer start.
                processedOffset = 0;
                bufferOffset = 0;

                // Raise error event just to let that app know that something bad has happened...
                if (DataOverrunEvent != null)
                    DataOverrunEvent(this, null);
            }

            return flushed;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion Methods
    }
}
