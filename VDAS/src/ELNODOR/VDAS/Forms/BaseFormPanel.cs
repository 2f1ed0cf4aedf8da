/*
 * Panel with a transparent background that checks each child control as it is added. When
 * ReduceSize is on, an added TQPanelGroup or TQPanel child is switched to reduced size as well. In
 * design mode, any child that is not one of the listed container types is removed again and a
 * message box is shown. BasePanelDesigner applies the same type list when the designer places
 * controls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using ELNODOR.UI.Containers;
using ELNODOR.UI;


namespace ELNODOR.VDAS.Forms
{
	[Designer(typeof(BasePanelDesigner), typeof(IDesigner))]
	public class BaseFormPanel : TQPanel, ISupportInitialize
	{
		public BaseFormPanel()
		{
			// WinForms rejects a Transparent BackColor unless this style is set first, so the
			// order of these two lines matters.
			SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			BackColor = System.Drawing.Color.Transparent;

			this.ControlAdded += BaseFormPanel_ControlAdded;
		}

		private void BaseFormPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			if (this.ReduceSize) {
				// TQPanelGroup is switched with a method call, and TQPanel through its property.
				if (e.Control is TQPanelGroup) {
					(e.Control as TQPanelGroup).ReduceSize(true);
				} else if (e.Control is TQPanel) {
					(e.Control as TQPanel).ReduceSize = true;
				}
			}

			if (!this.DesignMode) {
				// Do nothing
			} else if (e.Control is BaseFormPanel | e.Control is ELNODOR.UI.Containers.TQPanelGroup | e.Control is ELNODOR.UI.TQSplitter | e.Control is PictureBox | e.Control is TQPanel | e.Control is VbPowerPack.BlendPanel) {
			// it's a good type
			} else {
				//it's not one of the approved types, remove it
				this.Controls.Remove(e.Control);
				MessageBox.Show("Only controls of type BaseFormPanel, TQPanelGroup, TQSplitter, PictureBox, TQPanel and BlendPanel can be added.  Use the context menu.");
			}
		}
		/// <summary>
		/// Reading this always returns Transparent, and any color assigned is replaced with
		/// Transparent.
		/// </summary>
		public override System.Drawing.Color BackColor {
			get { return System.Drawing.Color.Transparent; }
			set { base.BackColor = System.Drawing.Color.Transparent; }
		}
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
