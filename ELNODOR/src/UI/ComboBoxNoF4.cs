/*
 * Provides an EventArgs carrying a decimal new value, and a combo box that swallows F4: the key is
 * marked handled and base.OnKeyDown is skipped, so KeyDown subscribers never see it.
 */
using System;
using System.Windows.Forms;

namespace ELNODOR.UI
{
    public class InputChangeArgs : EventArgs
    {
        decimal newValue;
        public InputChangeArgs(decimal newVal)
            : base()
        {
            this.newValue = newVal;
        }

        public decimal NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }
    }
    public class ComboBoxNoF4 : ComboBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.F4))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
