/*
 * Text box that, after normal key handling, treats Enter, Escape or Tab as a request to leave
 * editing and calls SelectCheckBox on the nearest enclosing TQDataControl.
 */
using System.Windows.Forms;

namespace ELNODOR.UI
{
    public class TQEditTextBox : TextBox
    {
        public TQEditTextBox() : base()
        {

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (e.KeyChar == '\r' || e.KeyChar == (char)Keys.Escape || e.KeyChar == (char)Keys.Tab)
            {
                Control ctrl = this;
                // The loop stops with ctrl.Parent set to the nearest TQDataControl, or to null
                // when there is none, in which case nothing happens.
                while (ctrl.Parent != null)
                {
                    if (ctrl.Parent is TQDataControl)
                    {
                        break;
                    }
                    ctrl = ctrl.Parent;
                }

                if (ctrl.Parent != null)
                {
                    TQDataControl dc = ctrl.Parent as TQDataControl;
                    if (dc != null)
                    {
                        dc.SelectCheckBox();
                    }
                }
            }
        }
    }
}
