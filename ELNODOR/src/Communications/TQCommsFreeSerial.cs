using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ELNODOR.Communications
{
    public class TQCommsFreeSerial : TQCommsComponent
    {
        #region Constructors

        public TQCommsFreeSerial()
            :base()
        {
#if __MonoCS__
            pollTimer.Interval = 20;
            pollTimer.Tick += delegate { if (IsConnected()) ReadData(); };
#endif
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Must be set before data arrives, because DataReady uses it to move reading onto its UI
        /// thread.
        /// </summary>
        public Control SyncObject
        {
            get {return syncObj;}
            set {syncObj = value;}
        }
        public bool ShouldSerializeSyncObject()
        {
            return false;
        }

        public override string ComPort
        {
            get
            {
                return base.ComPort;
            }
            set
            {
                // If we are changing com ports and open, close and
                // remove the event handler
                if (base.ComPort != value)
                {
                    base.ComPort = value;
                    // Only the open port is dropped here. The next OpenPort builds the port name
                    // from its commNumber argument, not from this property.
                    if ((serialObj != null) && (serialObj.IsOpen))
                    {
                        serialObj.DataReceived -= new SerialDataReceivedEventHandler(DataReady);
                        serialObj.Close();
                        serialObj = null;
                    }
                }
            }
        }

        #endregion Properties


        #region Public Delegate Methods

        public delegate void ThreadExceptionDelegate(Exception e);
        public event ThreadExceptionDelegate ThreadException;

        #endregion Public Delegate Methods

        
        #region Methods

        public override bool WriteCharToPort(char cChar)
        {
            if ((serialObj != null) && (serialObj.IsOpen))
            {
                byte[] msg = new byte[1];
                // The cast keeps only the low 8 bits, so U+00E9 sends 0xE9 and U+0141 sends 0x41.
                msg[0] = (byte)cChar;
                serialObj.Write(msg, 0, 1);
                return true;
            }
            return false;
        }

        public override void OpenPort(int commNumber, int baud, int dataBits, 
            SerialParity parity, SerialStopBits stopBits, bool enableRTS, bool enableDTR,
            bool useCtsRtsHandshaking)
        {

            // ClosePort also sets serialObj to null, so a fresh SerialPort is created below.
            if ((serialObj != null) && (serialObj.IsOpen))
                ClosePort();

            // Only create an instance of the object when needed.
            // This will eventually save KBs of memory when not used
            // Don't forget to free it when not needed!
            if (serialObj == null)
            {
                // The handler is attached only when the object is created, so reusing a closed
                // port does not subscribe twice.
                serialObj = new SerialPort();
                serialObj.DataReceived += new SerialDataReceivedEventHandler(DataReady);
            }

            // Do base class first (which really needs no implementation)
            base.OpenPort(commNumber, baud, dataBits, parity, stopBits, enableRTS, enableDTR, useCtsRtsHandshaking);

            // Apply defaults to serial.
            serialObj.PortName = "COM" + commNumber.ToString();
            // The port name above comes from commNumber; for example, 3 gives COM3.
            serialObj.BaudRate = baud;
            serialObj.DataBits = dataBits;
            if (useCtsRtsHandshaking)
                serialObj.Handshake = Handshake.RequestToSend;
            else
                serialObj.Handshake = Handshake.None;
            serialObj.RtsEnable = enableRTS;
            serialObj.DtrEnable = enableDTR;

            // Assign enums and constants (Due to our broad compatibility range,
            // we don't use named parameters. VB only recently added them...)
            switch (parity)
            {
                case TQCommsComponent.SerialParity.None:
                    serialObj.Parity = Parity.None;
                    break;
                case TQCommsComponent.SerialParity.Even:
                    serialObj.Parity = Parity.Even;
                    break;
                case TQCommsComponent.SerialParity.Mark:
                    serialObj.Parity = Parity.Mark;
                    break;
                case TQCommsComponent.SerialParity.Odd:
                    serialObj.Parity = Parity.Odd;
                    break;
                case TQCommsComponent.SerialParity.Space:
                    serialObj.Parity = Parity.Space;
                    break;
                default:
                    serialObj.Parity = Parity.None;
                    break;
            }
            switch (stopBits)
            {
                case TQCommsComponent.SerialStopBits.One:
                    serialObj.StopBits = StopBits.One;
                    break;
                case TQCommsComponent.SerialStopBits.OnePointFive:
                    serialObj.StopBits = StopBits.OnePointFive;
                    break;
                case TQCommsComponent.SerialStopBits.Two:
                    serialObj.StopBits = StopBits.Two;
                    break;
                default:
                    serialObj.StopBits = StopBits.One;
                    break;
            }
            // Open the com port and wait for incoming data
            serialObj.Open();
#if __MonoCS__
            // OpenPort is called on the SyncObject's thread, so the timer ticks there.
            pollTimer.Start();
#endif
        }

        public override void ClosePort()
        {
            // Close port AND Deallocate resources
            if (serialObj != null)
            {
#if __MonoCS__
                pollTimer.Stop();
#endif
                // RTS and DTR are lowered while the port is still open, and 10 ms pass before
                // Close.
                if ((serialObj != null) && (serialObj.IsOpen))
                {
                    // Some experts report that disabling these two after
                    // closing causes lockup with USB serial adapators
                    // by keeping these enabled, we are sure to shut
                    // things off.
                    if (serialObj.RtsEnable)
                        serialObj.RtsEnable = false;
                    if (serialObj.DtrEnable)
                        serialObj.DtrEnable = false;
                    Delay(10);
                }
                // A new delegate for the same method and target still removes the handler attached
                // in OpenPort.
                serialObj.DataReceived -= new SerialDataReceivedEventHandler(DataReady);
                serialObj.Close();
                serialObj = null;
                // delay a little to guarantee things are closed
                // before leaving.
                Delay(50);
            }
        }

        // Reports true if the comm port is opened
        // Note: The "detect busy modem" function used to use
        // this port and then close the port *only* if it
        // was opened by the app. Now we always "open" the port
        // and hope that the app left it open if already opened,
        // just test it and close it if ours)
        public override bool IsConnected()
        {
            return ((serialObj != null) && (serialObj.IsOpen));
        }

        /// <summary>
        ///  Called by Serial component when data is available. Untested in  ELNODOR code
        ///  since the TQMiniVNA runs in Timer Read mode, doesn't use this call.
        /// </summary>
        private void DataReady(object sender, SerialDataReceivedEventArgs e)
        {
            // If we are running on a different thread, use invoker, else call directly
            if (syncObj.InvokeRequired) // is the form running on different thread?
                syncObj.BeginInvoke(new NoParamDelegate(ReadData));
            else
                ReadData();
        }

        /// <summary>
        /// Read ports and report events. Called by data received, but can be called
        /// by app if running timer driven.
        /// </summary>
        private void ReadData()
        {
            // Changes inBuffer and both offsets. DataReady posts this to syncObj's thread from the
            // SerialPort event thread, so those changes stay on one thread.
            int len;
            
            // Don't read anything after a comms error until the port is reopened, nor once a call
            // queued before ClosePort runs after the port is gone
            if (commsError || serialObj == null)
                return;

            len = serialObj.BytesToRead;

            if (len > 0)
            {
                // If we are going to overflow, then throw away the buffer and start over
                if (CheckForBufferOverrun(len))
                    return;

                // Update buffer pointers here for circular buffer
                if (bufferOffset + len <= inBuffer.Length)
                {
                    // We have the space left to add it without rolling over
                    serialObj.Read(inBuffer, bufferOffset, len);
                    // Filling exactly to the end wraps the write position to 0; for example,
                    // offset 4086 plus 10 bytes.
                    bufferOffset += len;
                    if (bufferOffset == inBuffer.Length)
                        bufferOffset = 0;
                }
                else
                {
                    // We need to roll over
                    int count = inBuffer.Length - bufferOffset;
                    // Worked example: offset 4090 with 10 bytes reads 6 into 4090..4095, then 4
                    // into 0..3, leaving bufferOffset at 4.
                    serialObj.Read(inBuffer, bufferOffset, count);

                    // Read the remainder at the beginning of our buffer
                    count = len - count;
                    serialObj.Read(inBuffer, 0, count);
                    bufferOffset = count;
                }

                // OK, we have some new data. Let everyone know about it
                ProcessNewData();
            }
        }
        /// <summary>
        /// Function to transmit a break.
        /// </summary>
        /// <param name="mseconds">Break duration (mS)</param>
        public override void TransmitBreak(int mseconds)
        {
            // The break is held for mseconds while the message loop keeps running.
            serialObj.BreakState = true;
            Delay(mseconds);
            serialObj.BreakState = false;
        }

        private static void Delay(int mseconds)
        {
            // Busy-waits while pumping messages, so UI events, including queued ReadData calls,
            // can run during any delay. Zero or negative values return at once.
            DateTime endTime = DateTime.Now.AddMilliseconds(mseconds);
            while (DateTime.Now < endTime)
                Application.DoEvents();
        }
 
        private delegate void NoParamDelegate();
        private void serialObj_ThreadException(Exception e)
        {
            // Forward exceptions to client
            if (ThreadException != null)
                ThreadException(e);
        }

        #endregion Methods

        // Private fields for component properties
        private Control syncObj;
        SerialPort serialObj;
#if __MonoCS__
        // Mono never raises SerialPort.DataReceived, so while the port is open ReadData is polled.
        private Timer pollTimer = new Timer();
#endif
    }
}
