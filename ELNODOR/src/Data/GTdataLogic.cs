/*
 * Runs a serial device through a startup handshake, then pulls 64-byte data frames out of a
 * circular receive buffer that it shares with the comms component. StartComms opens the port,
 * stops sampling and sends '3'. After that, each DataReceived call moves the state machine held in
 * `waiting` along: a colon, then a version marker, then repeated 'K'-led frames, each handed to
 * dataSrc.NewData. The buffer indexing relies on BitMask being inBuffer.Length - 1.
 */
using System;
using System.Globalization;

using ELNODOR.Communications;

namespace ELNODOR.Data
{
	public class GTdataLogic : TQLogicComponent
	{
		/// <summary>
		/// Seven-byte sequence that the unit outputs on startup; finding it in the stream restarts
		/// the handshake.
		/// </summary>
		private byte[] pattern = {82,101,97,100,121,46,46};

		enum waitingForDataEnum
		{
			waitingForNothing=0,
			waitingForColon,
			waitingForVersion,
			waitingForK,
			waitingForAllBytes
		}

		/// <summary>
		/// Handshake and framing state, advanced only inside DataReceived and reset by StartComms.
		/// </summary>
		private waitingForDataEnum waiting = waitingForDataEnum.waitingForNothing;
		/// <summary>
		/// Buffer index of the most recent 'K' byte; the frame payload starts one byte after it.
		/// </summary>
		private int dataStart = 0;
		private bool timerExpired = false;

		/// <summary>
		/// read the data port, and find the patterns that the unit outputs when it
		/// starts up.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event Arguments</param>
		protected override void DataReceived(object sender, EventArgs e)
		{
			int newPos;

			int BufferMask = TQCommsComponent.BitMask;

			// Unread byte count across the wrap, e.g. buffer 1024, BufferPosition 10,
			// ProcessedPosition 1020: 10 - 1020 + 1024 = 14.
			int newChars = comms.BufferPosition - comms.ProcessedPosition;

			if (newChars < 0)
			{
				newChars += inBuffer.Length;
			}

			// The startup pattern is searched for only when more than 200 bytes are unprocessed.
			if (newChars > 200)
			{
				bool found=false;
				int testPlace = comms.ProcessedPosition;

				for (int i=0; i<newChars-7; i++)
				{
					found = true;

					for (int k=0; k<7; k++)
					{
						if (inBuffer[(testPlace+k)& BufferMask] != pattern[k])
						{
							found = false;
							break;
						}
					}

					if (found)
					{
						// Skip past the pattern and recount so the loop below scans only the bytes
						// after it.
						comms.ProcessedPosition = (testPlace + 7) & BufferMask;
						newChars = comms.BufferPosition - comms.ProcessedPosition;
						
						if (newChars < 0)
						{
							newChars += inBuffer.Length;
						}

						StopSampling();
						waiting = waitingForDataEnum.waitingForColon;
						comms.WriteCharToPort('3');
						break;
					}
				
					// Not found so advance pointer.
					testPlace++;
				}
			}
			

			// Loop through the new data in the buffer, looking for identifiers.
			for (int i=0; i<newChars; i++)
			{
				newPos = comms.ProcessedPosition + i;

				if (newPos<0)
				{
					newPos += inBuffer.Length;
				}
				else
				{
					newPos = newPos & BufferMask;
				}

				// The colon answers the '3'; the device is then sent "4g" and the version marker
				// is awaited.
				if ((waiting == waitingForDataEnum.waitingForColon) && (inBuffer[newPos] == ':'))
				{
					comms.ProcessedPosition = (newPos + 1) & BufferMask;
					waiting = waitingForDataEnum.waitingForVersion;
					comms.WriteCharToPort('4');
					comms.WriteCharToPort('g');
					return;
				}
				else if ((waiting == waitingForDataEnum.waitingForVersion) && (inBuffer[newPos]=='m') && (newChars - i >= 8))
				{
					// The version marker is 'm' followed by the bytes 0xa9 and 0x0f.
					if ((inBuffer[(newPos+1) & BufferMask] == 0xa9) && (inBuffer[(newPos+2) & BufferMask] == 0xf))
					{
						// When the options dialog is open, the handshake ends after reporting the
						// device, and sampling is not started.
						if (OptionsFormDialog!=null)
						{
							waiting = waitingForDataEnum.waitingForNothing;

							OptionsFormDialog.DeviceFound();
							comms.ProcessedPosition = (newPos + 3) & BufferMask;

							return;
						}
						else
						{
							// Otherwise the device is configured and sampling is restarted, and
							// the scan waits for frame headers.
							waiting = waitingForDataEnum.waitingForK;

							DeviceFound();

							InitComms();
							StopSampling();
							StartSampling();

						}
					}
				}

				if (waiting == waitingForDataEnum.waitingForAllBytes)
				{
					// The frame length is counted from the 'K', so a complete frame needs 65
					// bytes: the header plus 64 payload bytes.
					int dataLen = comms.BufferPosition - dataStart;

					
					if (dataLen < 0)
					{
						dataLen += inBuffer.Length;
					}

					// Partial frame: wait for the next event; dataStart and the state persist.
					if (dataLen < 65)
					{
						break;
					}

					comms.ProcessedPosition = dataStart + 65 & BufferMask;
					waiting = waitingForDataEnum.waitingForK;
					dataStart++;

					byte[] buff = new byte[64];

					// The payload wraps, e.g. buffer 1024, dataStart 1000: 24 bytes come from the
					// end and 40 from the start.
					if (dataStart + 64 > inBuffer.Length)
					{
						Array.Copy(inBuffer, dataStart, buff, 0, inBuffer.Length - dataStart);
						Array.Copy(inBuffer, 0, buff, inBuffer.Length - dataStart, 64 - (inBuffer.Length - dataStart));
					}
					else
					{
						Array.Copy(inBuffer, dataStart, buff, 0, 64);
					}


					newChars = comms.BufferPosition - comms.ProcessedPosition;
						
					if (newChars < 0)
					{
						newChars += inBuffer.Length;
					}

					// Restart the scan from the new ProcessedPosition, because newPos is computed
					// relative to it.
					i = -1;

					dataSrc.NewData( buff, 1, 0, 0 );
				}
				else
				{
					if ((waiting == waitingForDataEnum.waitingForK) && (inBuffer[newPos]=='K'))
					{
						dataStart = newPos;

						waiting = waitingForDataEnum.waitingForAllBytes;
						comms.ProcessedPosition = (newPos + 1) & BufferMask;
					}
				}
			}
		}

		private void InitiatingComms()
		{
			if (OnStartingComms!=null)
			{
				OnStartingComms(this,null);
			}
		}

		public event System.EventHandler OnStartingComms;

		public override void StartComms()
		{
			// Takes the number after a three-character prefix, e.g. "COM5" gives 5; int.Parse
			// throws if the rest is not numeric.
			String num = comms.ComPort.Substring(3, comms.ComPort.Length - 3);
			int portNumber = int.Parse(num, CultureInfo.InvariantCulture);

			InitiatingComms();
			StartComms(portNumber);
		}

		public override void StartComms(int portNumber)
		{
			comms.OpenPort(portNumber, ELNODOR.Communications.TQCommsComponent.SerialBaudRate.rate9600,
				ELNODOR.Communications.TQCommsComponent.SerialDataBits.eight,
				ELNODOR.Communications.TQCommsComponent.SerialParity.Odd,
				ELNODOR.Communications.TQCommsComponent.SerialStopBits.One,
				true,
				true,
				false);

            // Same handshake start as after the startup pattern: stop sampling, then send '3' and
            // wait for the colon.
            StopSampling();
            waiting = waitingForDataEnum.waitingForColon;
            comms.WriteCharToPort('3');
        }


		/// <summary>
		/// Sends five '4'-prefixed configuration commands with their argument bytes, before
		/// sampling starts.
		/// </summary>
		private void InitComms()
		{
			comms.WriteCharToPort('4');
			comms.WriteCharToPort('e');
			comms.WriteCharToPort('d');
			comms.WriteCharToPort((char)0);


			comms.WriteCharToPort('4');
			comms.WriteCharToPort('h');
			comms.WriteCharToPort((char)0xff);
			comms.WriteCharToPort((char)0xff);


			comms.WriteCharToPort('4');
			comms.WriteCharToPort('b');
			comms.WriteCharToPort((char)0x20);


			comms.WriteCharToPort('4');
			comms.WriteCharToPort('a');
			comms.WriteCharToPort((char)0x04);


			comms.WriteCharToPort('4');
			comms.WriteCharToPort('s');
			comms.WriteCharToPort((char)0);
		}

		private void StartSampling()
		{
			comms.WriteCharToPort('4');
			comms.WriteCharToPort('c');
		}

		private void StopSampling()
		{
			comms.WriteCharToPort('4');
			comms.WriteCharToPort('d');
		}

		protected override void DataOverrun(object sender, EventArgs e) 
		{
			
		}


		public override void StopComms()
		{
			StopSampling();
		}

		public override void StartCollectingUSBData() 
		{
		}

		public override void StopCollectingUSBData() 
		{
		}
	}
}
