using System;
using System.Text;
using System.Data;
using System.Globalization;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
#if !__MonoCS__
using USB;
#else
#endif
using ELNODOR.Communications;
using ELNODOR.UI;

namespace ELNODOR.Data
{	
	/// <summary>
	/// Summary description for VDASLogicComponent.
	/// </summary>
	public class VDASLogicComponent : TQLogicComponent
	{
		private enum scanTypeEnum { none, tag, tagData };
		private scanTypeEnum scanType = scanTypeEnum.none;
		private enum dataTypeEnum { dataHUB, dataID, dataERR, dataDEVICE };
		byte port = 0;
		int devID = -1;
		int devInstance = -1;
		int tagEnd = -1;
		int tagDataLength = 0;
		int blockStart = 0;
		string hubVersion = "";
		VDASLogicComponent.dataTypeEnum dataWaitType = VDASLogicComponent.dataTypeEnum.dataHUB;

		[ Browsable( false )]
		public string HubVersion
		{
			get { return hubVersion; }
		}

		public VDASLogicComponent( )
		{
			
		}

		public override void StartCollectingUSBData( )
		{
			usbComms.StartCollectingUSBData( );		// this will control the USB device
		}


		private void ResetData( )
		{
			this.tagDataLength = 0;
			devID = -1;
			devInstance = -1;
			tagEnd = -1;
			port = 0;
		}

		/// <summary>
		/// Restart the TAG scan after the buffer has overrun
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DataOverrun( object sender, EventArgs e )
		{
			scanType = scanTypeEnum.none;
			blockStart = 0;
		}

		/// <summary>
		/// Open serial port for communication with the MathProcess
		/// </summary>
		public override void StartComms( )
		{
			ResetData( );

			int portID = int.Parse( comms.ComPort.Substring( 3 ), CultureInfo.InvariantCulture );
			comms.OpenPort( portID, 19200, 8, TQCommsComponent.SerialParity.None, TQCommsComponent.SerialStopBits.One, false, false, false );

			comms.WriteCharToPort( ' ' );
		}

		public override void StopComms( )
		{
			ResetData( );
		}

		/// <summary>
		/// This routine is called when some serial data has been received by the Microcontroller
		/// Used to detect the various message prologues.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DataReceived( object sender, EventArgs e )
		{
			int bytesInBuffer = comms.BufferPosition - comms.ProcessedPosition;
			int blockLength = comms.ProcessedPosition - blockStart;
			int idx;
			int mask = TQCommsComponent.BitMask;
			if (bytesInBuffer < 0)
			{
				bytesInBuffer += inBuffer.Length;
			}
			if (blockLength < 0)
			{
				blockLength += inBuffer.Length;
			}

			// find a TAG without disturbing the present buffer position
			// if the data pointer follows TAG then a new block startpoint will be needed for data washing machine
			if (scanType == scanTypeEnum.none && ( blockLength + bytesInBuffer ) > 2)
			{
				// two Tag length backward plus three character pattern - if an incomplete Tag might be found then wind tail back onto data
				for( int i= Math.Min( 2, blockLength ) * -1; i< bytesInBuffer - 2; i++ )
				{
					idx = comms.ProcessedPosition + i;
					if (idx < 0)
					{
						idx += inBuffer.Length;
					}
					else
					{
						idx &= mask;
					}
					if (inBuffer[idx] == (byte)'T' && inBuffer[(idx+1)&mask] == (byte)'A' && inBuffer[(idx+2)&mask] == (byte)'G')
					{
						// send data from previous block
						// assumes there is at least one byte between the start of the data block and the TAG
						// might not always be true
						if (dataSrc != null && idx != blockStart && devID != -1 && devInstance != -1)
						{
							int length = idx - blockStart;
							if (length < 0) length += inBuffer.Length;
							if (length > 0)
							{
								byte[] newBuffer = new byte[length];
								if (idx - blockStart < 0)
								{
									Array.Copy( inBuffer, blockStart, newBuffer, 0, inBuffer.Length - blockStart );
									Array.Copy( inBuffer, 0, newBuffer, inBuffer.Length - blockStart, length - ( inBuffer.Length - blockStart ) );
								}
								else
								{
									Array.Copy( inBuffer, blockStart, newBuffer, 0, length );
								}
								if (!comms.TestPortMode)
								{
									dataSrc.NewData( newBuffer, devID, devInstance, port );
								}
								devID = -1;
								devInstance = -1;
							}
						}
						scanType = scanTypeEnum.tag;
						tagEnd = ( idx + 3 ) & mask;
						comms.ProcessedPosition = tagEnd;
						break;
					}
				}
			}
			if (scanType == scanTypeEnum.tag)
			{
				bool tagFound = false;
				bytesInBuffer = comms.BufferPosition - comms.ProcessedPosition;
				if (bytesInBuffer < 0) bytesInBuffer += inBuffer.Length;
				if (bytesInBuffer >= 3)
				{
					idx = comms.ProcessedPosition;
					if (inBuffer[idx] == (byte)'H' && inBuffer[(idx+1)&mask] == (byte)'U' && inBuffer[(idx+2)&mask] == (byte)'B')
					{
						tagFound = true;
						tagDataLength = 5;
						dataWaitType = VDASLogicComponent.dataTypeEnum.dataHUB;
					}
					else if( inBuffer[idx] == (byte)'D' && inBuffer[(idx+1)&mask] == (byte)'E' && inBuffer[(idx+2)&mask] == (byte)'V' )
					{
						tagFound = true;
						tagDataLength = 3;
						dataWaitType = VDASLogicComponent.dataTypeEnum.dataID;
					}
					else if( inBuffer[idx] == (byte)'E' && inBuffer[(idx+1)&mask] == (byte)'R' && inBuffer[(idx+2)&mask] == (byte)'R' )
					{
						tagFound = true;
						tagDataLength = 0;
						dataWaitType = VDASLogicComponent.dataTypeEnum.dataERR;
						ResetData( );
					}
					if( inBuffer[idx] == (byte)'P' && inBuffer[(idx+1)&mask] == (byte)'W' && inBuffer[(idx+2)&mask] == (byte)'R' )
					{
						tagFound = true;
						tagDataLength = 0;
						ResetData( );
					}
					if( inBuffer[idx] == (byte)'D' && inBuffer[(idx+1)&mask] == (byte)'O' && inBuffer[(idx+2)&mask] == (byte)'G' )
					{
						tagFound = true;
						tagDataLength = 0;
						ResetData( );
					}
					if (!tagFound)
					{
						scanType = scanTypeEnum.none;	// unknown tag: look for the next TAG
						DataReceived( null, null );
					}
				}
				if (tagFound)
				{
					comms.ProcessedPosition += 3;
					comms.ProcessedPosition &= mask;
					if (tagDataLength == 0)
					{
						scanType = scanTypeEnum.none;
					}
					else
					{
						scanType = scanTypeEnum.tagData;
					}
				}
			}
			if (scanType == scanTypeEnum.tagData)
			{
				bytesInBuffer = comms.BufferPosition - comms.ProcessedPosition;
				if (bytesInBuffer < 0) bytesInBuffer += inBuffer.Length;
				if (bytesInBuffer >= tagDataLength)
				{
					idx = comms.ProcessedPosition;
					switch (dataWaitType)
					{
					case dataTypeEnum.dataHUB:
						Encoding asc = System.Text.Encoding.ASCII;
						// check for wrap around
						if (idx + 4 < inBuffer.Length)
						{
							hubVersion = asc.GetString( inBuffer, idx, 5 );
						}
						else
						{
							int part1 = inBuffer.Length - idx;
							hubVersion = asc.GetString( inBuffer, idx, part1 );
							hubVersion += asc.GetString( inBuffer, 0, 5 - part1 );
						}

						comms.ProcessedPosition += 5;
						comms.ProcessedPosition &= mask;
						blockStart = comms.ProcessedPosition;
						scanType = scanTypeEnum.none;

						if (comms.TestPortMode && OptionsFormDialog != null)
						{
							if (OptionsFormDialog.InvokeRequired)
							{
								OptionsFormDialog.Invoke( new NoParamDelegate( OptionsFormDialog.DeviceFound ) );
							}
							else
							{
								OptionsFormDialog.DeviceFound( );
							}
						}
						else
						{
							comms.WriteCharToPort( ' ' );	// once only, after HUB
							DeviceFound( );
						}
						break;
					case dataTypeEnum.dataID:
						port = inBuffer[idx];
						byte d1 = inBuffer[(idx+1)&mask];
						byte d2 = inBuffer[(idx+2)&mask];
						devID = d1;
						devID |= (d2 & 0x80)<<1;
						devInstance = (d2 & 0xF);
						comms.ProcessedPosition += 3;
						comms.ProcessedPosition &= mask;
						blockStart = comms.ProcessedPosition;
						scanType = scanTypeEnum.none;
						break;
					case dataTypeEnum.dataERR:
						break;
					}
					DataReceived( null, null );
				}
			}
			comms.WriteCharToPort( ' ' );	// could do better if in only request a new reading after a grab run
		}

		protected override void usbComms_DataAvailableEvent( ref byte[] srcData, byte reportID )
		{
			// details of the data fields are given in the reflex and USB interface specifications
			if (srcData == null || srcData.Length < 5)
			{
				return;
			}
			byte port = (byte)( srcData[2] & 0x07 );
			int devID = srcData[3];
			if (srcData[2] > 0x7F)
			{
				devID += 0x100;
			}
			byte devInstance = (byte)( ( srcData[2] & 0x38 ) >>3 );
			int length = srcData[4];
			if (length > srcData.Length - 5)
			{
				return;
			}
			
			byte[] data = new byte[length];
			Array.Copy( srcData, 5, data, 0, length );

			dataSrc.NewData( data, devID, devInstance, port );
		}
	}
}
