using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.UI
{
	/// <summary>
	/// This is a modal Form that displays list of component's fields and allows user to
	/// choose one field to plot as a curbe.
	/// </summary>
	public class AddCurveDialog : System.Windows.Forms.Form
	{
		private ELNODOR.Data.FieldTreeView FieldsTree;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	    private ELNODOR.Data.TQField field;
		private System.ComponentModel.Container components = null;
        private TQHelpProvider helpProvider;

        //---------------------------------------------
        // Public Methods
        //---------------------------------------------

        // Default constructor allows initial field specification
        public AddCurveDialog(ELNODOR.Data.TQField f, string title, ELNODOR.Data.TQDataSource ds)
        {
            InitializeComponent();

            // The title replaces the designer text "Select Field for Charting".
            this.Text = title;
            field = f;
            FieldsTree.ShowExportedOnly = true;

            // Must set data source after settiung other low level 
            // properties since it uses them to build tree view.
            FieldsTree.DataSource = ds;
        }

        public ELNODOR.Data.TQField SelectedField
        {
            // Returns the tree's current selection whatever the dialog result, so check
            // DialogResult first.
            get { return(FieldsTree.SelectedField); }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}


        private void InitializeComponent() 
        {
            this.FieldsTree = new ELNODOR.Data.FieldTreeView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.helpProvider = new TQHelpProvider();
            this.SuspendLayout();
            // 
            // FieldsTree
            // 
            this.FieldsTree.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.FieldsTree.EditorService = null;
            this.FieldsTree.Location = new System.Drawing.Point(8, 8);
            this.FieldsTree.Name = "FieldsTree";
            this.FieldsTree.SelectedField = null;
            this.FieldsTree.ShowExportedOnly = false;
            this.FieldsTree.Size = new System.Drawing.Size(280, 216);
            this.FieldsTree.TabIndex = 10;
            this.FieldsTree.ThisField = null;
            this.FieldsTree.DoubleClick += new System.EventHandler(this.FieldsTree_DoubleClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(112, 232);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "&OK";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(208, 232);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "&Cancel";
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "";
            // 
            // AddCurveDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(296, 262);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.FieldsTree);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddCurveDialog";
            this.Text = "Select Field for Charting";
            this.Load += new System.EventHandler(this.AddCurveDialog_Load);
            this.ResumeLayout(false);
        }

        private void AddCurveDialog_Load(object sender, System.EventArgs e)
        {
            // The initial field is applied on Load. A null field leaves the tree's own selection.
            if (field != null)
                FieldsTree.SelectedField = field;
        }

        // this gimmick helps the dialog to be smart about double-clicks.
        // If user double-click on a field, the dialog is closed and
        // selected field is returned as user field selection result.
        private void FieldsTree_DoubleClick(object sender, System.EventArgs e)
        {
            // Only a field can be selected, so a double-click on the selected row is one on a
            // field; one on a category node or on empty space leaves the dialog open.
            TreeView tree = (TreeView)FieldsTree.GetChildAtPoint(FieldsTree.PointToClient(MousePosition), GetChildAtPointSkip.Invisible);
            Point p = tree.PointToClient(MousePosition);
            if (tree.SelectedNode == null || p.Y < tree.SelectedNode.Bounds.Top || p.Y >= tree.SelectedNode.Bounds.Bottom)
                return;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
