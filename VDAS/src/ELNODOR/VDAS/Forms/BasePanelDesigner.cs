/*
 * Design-time support for BaseFormPanel. CanParent limits which controls the designer may drop
 * onto the panel. Verbs adds context-menu commands that create a TQPanelGroup, TQSplitter or
 * TQPanel inside it. Each command opens a designer transaction, creates the component through the
 * host, and brackets the change to the panel's Controls with change notifications so it is
 * serialized and undoable. It then commits the transaction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ELNODOR.UI.Containers;
using ELNODOR.UI;

namespace ELNODOR.VDAS.Forms
{
	public class BasePanelDesigner : ScrollableControlDesigner
	{
		/// <summary>
		/// Set in Initialize and used by the verb handlers as the parent for new controls.
		/// </summary>
		Control MyControl;

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);

			MyControl = (Control)component;
		}

		/// <summary>
		/// This is the same type list that BaseFormPanel enforces at run time when a control is
		/// added.
		/// </summary>
		public override bool CanParent(Control in_control)
		{
			if (in_control is BaseFormPanel | in_control is ELNODOR.UI.Containers.TQPanelGroup) {
				return true;
			} else if (in_control is ELNODOR.UI.TQSplitter | in_control is PictureBox | in_control is TQPanel | in_control is VbPowerPack.BlendPanel) {
				return true;
			}

			// Only supported types of controls
			return false;
		}

		/// <summary>
		/// A new collection is built on every read, and each verb is bound to one of the handlers
		/// below.
		/// </summary>
		public override DesignerVerbCollection Verbs {
			get { return new DesignerVerbCollection(new DesignerVerb[] {
					new DesignerVerb ("Add TQPanelGroup", AddPGVerbHandler),
					new DesignerVerb ("Add TQSplitter", AddSplitterVerbHandler),
					new DesignerVerb ("Add TQPanel", AddPanelVerbHandler) 
				});
			}
		}

		private void AddPanelVerbHandler(object sender, EventArgs e)
		{
			IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			DesignerTransaction transaction;
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			try {
				transaction = designerHost.CreateTransaction("Add TQPanel");
			} catch (CheckoutException ex) {
				return;
			}

			TQPanel NewControl = ((TQPanel)designerHost.CreateComponent(typeof(TQPanel)));
			// The changing and changed notifications around the Controls change let the designer
			// record undo and re-serialize the panel.
			changeService.OnComponentChanging(MyControl, null);
			
			
			MyControl.Controls.Add(NewControl);
			// WinForms docks controls in reverse z-order, so the front-most Top-docked control is
			// laid out last and sits below the earlier top-docked siblings.
			NewControl.BringToFront();

			NewControl.Dock = DockStyle.Top;

			changeService.OnComponentChanged(MyControl, null, null, null);

			transaction.Commit();
		}
		private void AddSplitterVerbHandler(object sender, EventArgs e)
		{
			IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			DesignerTransaction transaction;
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			try {
				transaction = designerHost.CreateTransaction("Add TQSplitter");
			} catch (CheckoutException ex) {
				return;
			}

			// Unlike the TQPanel handler, this one leaves Dock unchanged.
			TQSplitter NewControl = ((TQSplitter)designerHost.CreateComponent(typeof(TQSplitter)));
			changeService.OnComponentChanging(MyControl, null);
			
			
			MyControl.Controls.Add(NewControl);
			NewControl.BringToFront();

			changeService.OnComponentChanged(MyControl, null, null, null);

			transaction.Commit();
		}
		//try to put a panel group in it.
		private void AddPGVerbHandler(object sender, EventArgs e)
		{
			IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			DesignerTransaction transaction;

			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));

			try {
				transaction = designerHost.CreateTransaction("Add TQPanelGroup");
			} catch (CheckoutException ex) {
				//transaction was cancelled, no biggie
				return;
			}

			ELNODOR.UI.Containers.TQPanelGroup NewControl = ((TQPanelGroup)designerHost.CreateComponent(typeof(ELNODOR.UI.Containers.TQPanelGroup)));
			changeService.OnComponentChanging(MyControl, null);
			MyControl.Controls.Add(NewControl);

			NewControl.BringToFront();

			changeService.OnComponentChanged(MyControl, null, null, null);

			transaction.Commit();
		}
	}
}
