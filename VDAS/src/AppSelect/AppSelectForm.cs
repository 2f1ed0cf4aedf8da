/*
 * Shows the modules found in a single-selection list. Choosing one by OK, Enter or double-click
 * writes its form name back to the AppEnumerator that opened the dialog and closes it with OK,
 * while Cancel or Escape closes it and leaves that name untouched.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AppSelect
{
	/// <summary>
	/// Lists the modules found (name, range, description, version); OK sets the owner's NewFormName to
	/// the chosen module's FormName.
	/// </summary>
	public class AppSelectForm : Form
	{
		private Label labelPrompt;
		private ListView listViewModules;
		private ColumnHeader columnName;
		private ColumnHeader columnRange;
		private ColumnHeader columnDescription;
		private ColumnHeader columnVersion;
		private Button buttonOK;
		private Button buttonCancel;
		private AppEnumerator owner;

		public AppSelectForm( ArrayList modules, AppEnumerator owner )
		{
			InitializeComponent( );
			this.owner = owner;
			foreach( VDASFormReference module in modules )
			{
				ListViewItem item = new ListViewItem( new string[] { module.FormName, module.Category, module.Description, Convert.ToString( module.Version ) } );
				item.Tag = module;
				listViewModules.Items.Add( item );
			}
			// Selecting the first row enables OK from the start and gives Enter something to
			// confirm.
			listViewModules.Items[0].Selected = true;
		}

		private void InitializeComponent( )
		{
			this.labelPrompt = new Label( );
			this.listViewModules = new ListView( );
			this.columnName = new ColumnHeader( );
			this.columnRange = new ColumnHeader( );
			this.columnDescription = new ColumnHeader( );
			this.columnVersion = new ColumnHeader( );
			this.buttonOK = new Button( );
			this.buttonCancel = new Button( );
			this.SuspendLayout( );
			// 
			// labelPrompt
			// 
			this.labelPrompt.Location = new System.Drawing.Point( 12, 9 );
			this.labelPrompt.Size = new System.Drawing.Size( 800, 20 );
			this.labelPrompt.Text = "Select the application to run:";
			// 
			// listViewModules
			// 
			this.listViewModules.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listViewModules.Columns.AddRange( new ColumnHeader[] { this.columnName, this.columnRange, this.columnDescription, this.columnVersion } );
			this.listViewModules.FullRowSelect = true;
			this.listViewModules.HideSelection = false;
			this.listViewModules.Location = new System.Drawing.Point( 12, 32 );
			this.listViewModules.MultiSelect = false;
			this.listViewModules.Size = new System.Drawing.Size( 980, 280 );
			this.listViewModules.View = View.Details;
			this.listViewModules.SelectedIndexChanged += new EventHandler( this.listViewModules_SelectedIndexChanged );
			this.listViewModules.DoubleClick += new EventHandler( this.buttonOK_Click );
			this.columnName.Text = "Name";
			this.columnName.Width = 240;
			this.columnRange.Text = "Range";
			this.columnRange.Width = 110;
			this.columnDescription.Text = "Description";
			this.columnDescription.Width = 540;
			this.columnVersion.Text = "Version";
			this.columnVersion.Width = 70;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point( 836, 322 );
			this.buttonOK.Size = new System.Drawing.Size( 75, 26 );
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point( 917, 322 );
			this.buttonCancel.Size = new System.Drawing.Size( 75, 26 );
			this.buttonCancel.Text = "Cancel";
			// 
			// AppSelectForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size( 1004, 360 );
			this.Controls.Add( this.labelPrompt );
			this.Controls.Add( this.listViewModules );
			this.Controls.Add( this.buttonOK );
			this.Controls.Add( this.buttonCancel );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = true;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Select Application";
			this.ResumeLayout( false );
		}

		private void listViewModules_SelectedIndexChanged( object sender, EventArgs e )
		{
			buttonOK.Enabled = listViewModules.SelectedItems.Count > 0;
		}

		private void buttonOK_Click( object sender, EventArgs e )
		{
			// A double-click or Enter with nothing selected keeps the dialog open without a
			// choice.
			if (listViewModules.SelectedItems.Count == 0)
			{
				return;
			}
			owner.NewFormName = ((VDASFormReference)listViewModules.SelectedItems[0].Tag).FormName;
			DialogResult = DialogResult.OK;
		}
	}
}
