/*
 * Button column whose cell template is a DataGridViewDisableButtonCell, so new cells take that
 * type.
 */
using System.Windows.Forms;

namespace ELNODOR.VDAS.VdasPlus
{
	public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
	{
		public DataGridViewDisableButtonColumn()
		{
			this.CellTemplate = new DataGridViewDisableButtonCell();
		}
	}
}
