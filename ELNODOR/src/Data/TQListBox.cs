namespace ELNODOR.Data
{
	/// <summary>
	/// The list box of the chart dialogs, whose items are drawn by their owners.
	/// </summary>
	public class TQListBox : System.Windows.Forms.ListBox
	{
	}
}
