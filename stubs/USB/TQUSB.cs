// Stand-in for the link to the USB data hub (the hub and its Windows USB driver are not here): no device is
// ever attached, so collecting does nothing and DataAvailableEvent is never raised.
namespace ELNODOR.Communications.USB
{
	/// <summary>
	/// A report from the hub: data holds the report bytes, reportID its report number.
	/// </summary>
	public delegate void USBDataAvailableHandler(ref byte[] data, byte reportID);

	public class TQUSB
	{
		public event USBDataAvailableHandler DataAvailableEvent;

		public bool IsDeviceAttached
		{
			get { return false; }
		}

		public void StartCollectingUSBData()
		{
		}

		public void StopCollectingUSBData()
		{
		}
	}
}
