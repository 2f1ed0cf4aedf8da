/*
 * Lists the tables and fields of a data set as a tree and lets the user pick one field, for use in
 * a Windows Forms editor drop-down. The first assignment to SelectedField builds the tree from the
 * DataSet of the selected field, or of ThisField if none is selected. Building filters out hidden,
 * unexported, text and bookkeeping columns and prunes empty groups; later assignments only move
 * the highlight. Each node shows a rich-text label that the tree's Paint handler draws over the
 * node's blank text, and MouseDown hit-tests those labels to select nodes. Only field nodes can be
 * selected, and selection changes raise SelectedFieldChanged.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using ELNODOR.UI;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Collections;

namespace ELNODOR.Data
{
	/// <summary>
	/// Keeps the control out of the designer toolbox.
	/// </summary>
	[ToolboxItem(false)]
	public class FieldTreeView : UserControl
	{
		/// <summary>
		/// Tree node whose own text is a single space; its visible caption comes from an HTMLLabel
		/// drawn by treeView1_Paint. Tag holds either a TQDataTable or a TQField.
		/// </summary>
		private class TreeNodeXML : System.Windows.Forms.TreeNode
		{
			
			private Gobicode.Win.HTMLLabel tqLabel;
			/// <summary>
			/// Units are appended in an Arial font tag, so caption "Speed" with units "m/s" gives
			/// "Speed&lt;font face=\"Arial\"&gt; m/s&lt;/font&gt;". Empty units leave the caption
			/// alone. Units must be non-null because its Length is read.
			/// </summary>
			public TreeNodeXML(string caption, string units, System.Drawing.Font f) : base(" ") {
			
				tqLabel = new Gobicode.Win.HTMLLabel();
				tqLabel.BackColor = System.Drawing.Color.Transparent;
				tqLabel.AutoSize = false;
				tqLabel.VerticalAlignment = Gobicode.Win.VerticalContentAlignment.Middle;
				tqLabel.Font = f;
				tqLabel.Height = 16;
				if (units.Length > 0)
					tqLabel.Text = caption + "<font face=\"Arial\"> " + units + "</font>";
				else
					tqLabel.Text = caption;
			}

			public System.Drawing.Color BackgroundColor  {
				get { return this.BackColor; }
				// The node colour is written only when it differs, but the label always receives
				// the value, so both paint in the same colours.
				set { if (BackColor != value) this.BackColor = value; tqLabel.BackColor = value; }
			}

			public System.Drawing.Color FontColor {
				get { return this.ForeColor; }
				set { if (ForeColor != value) this.ForeColor = value; tqLabel.ForeColor = value; }
			}

			/// <summary>
			/// Sizes the label to the target rectangle, fills that rectangle with the label's back
			/// colour, then renders the label into it. The brush is released even if the fill
			/// throws.
			/// </summary>
			public void PaintTQLabel(System.Drawing.Graphics g, System.Drawing.Rectangle ClipRectangle) {
				tqLabel.Height = ClipRectangle.Height;
				tqLabel.Width = ClipRectangle.Width;
				System.Drawing.Brush b = new SolidBrush(tqLabel.BackColor);
				try {
				g.FillRectangle(b, ClipRectangle);
				} finally { 
				b.Dispose();
				}
				tqLabel.RenderTo(g, ClipRectangle);
			}

			public int GetXMLWidth() {
				return tqLabel.PreferredWidth;
			}

			public int GetXMLHeight() {
				// Adds two pixels of padding; treeView1_Paint uses this to grow the row height.
				return tqLabel.PreferredHeight+2;
			}
		}

		private TreeViewWithPaint treeView1;
		private Panel panel1;
		private Button button1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// selectedField is the current pick. thisField is left out of the list and is the fallback
		/// source of the DataSet when nothing is selected yet.
		/// </summary>
		private TQField selectedField, thisField;
		private IWindowsFormsEditorService edSvc;
		private bool onlyShowExportedFields;
		private TQDataSource dataSource;
		public event System.EventHandler SelectedFieldChanged;
		/// <summary>
		/// Built from the data source's header font name at this control's size. Used for table
		/// nodes and for the fields of tables that have no existing parent node.
		/// </summary>
		private System.Drawing.Font fontHeader;

		public FieldTreeView() {
			// ResizeRedraw repaints everything on resize, since the labels are laid out from the
			// current width.
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			InitializeComponent();
			// Wired after InitializeComponent so that treeView1 exists.
			treeView1.DoubleClick += new EventHandler(treeView1_DoubleClick);
			treeView1.Paint += new PaintEventHandler(treeView1_Paint);
		}

		/// <summary>
		/// Set this before the tree is built, because the table nodes take the header font created
		/// here.
		/// </summary>
		public TQDataSource DataSource {
			get { return dataSource; }
			set {
				dataSource = value;
				if (dataSource != null)
					fontHeader = new Font(dataSource.DefaultHeaderFontName, this.Font.SizeInPoints);
			}
		}

		public bool ShowExportedOnly {
			get { return onlyShowExportedFields; }
			set { onlyShowExportedFields = value;}

		}

		public TQField ThisField {
			get { return thisField; }
			set { thisField = value;}

		}

		public TQField SelectedField {
			get { return selectedField; }
			set {
				selectedField = value;
				TreeNodeXML newNode= null;
				// Once the tree exists, assignments only change the highlight; the tree is never
				// rebuilt here.
				if (treeView1.Nodes.Count !=0) {
					HighLightSelectedField();
				} else if (treeView1.Nodes.Count==0 & (selectedField !=null | thisField != null)) {
					treeView1.Nodes.Clear();
				System.Data.DataSet ds;
					if (selectedField!= null) {
						// The selected field wins over ThisField as the source of the tables.
						ds = selectedField.Table.DataSet;
					} else
						ds = thisField.Table.DataSet;

					TreeNodeXML tableNode, columnNode;
					string tableName;
					foreach (TQDataTable t in ds.Tables) {
						// Scope-trace tables are skipped entirely.
						if 	(!t.ScopeTrace) {
						tableName = t.Caption;
						tableNode = new TreeNodeXML(tableName,"", fontHeader);
						tableNode.Tag = t;
						bool objectFound=false;
						// add parent object if any
						if (t.ParentTable == null) {
							// search for a top-level table match
							bool objectAlreadyExists = false;
							// A top-level table reuses a root node with the same TableName, for
							// example a placeholder made earlier for a child table. Its fields
							// then join that node instead of creating a duplicate root.
							foreach (TreeNodeXML q in treeView1.Nodes) {
								if ( ((TQDataTable)q.Tag).TableName == t.TableName) {
									objectAlreadyExists = true;
									tableNode = q;
									break;
								}
							}
							if (!objectAlreadyExists) {
								treeView1.Nodes.Add(tableNode);
							}
						} else {
						// A child table is nested under its parent's root node. objectFound is
						// true only when that root already existed, and then the fields get the
						// normal font at the font choice below.
						foreach (TreeNode objNode in treeView1.Nodes) {
							if (((TQDataTable)objNode.Tag).TableName == t.ParentTable.TableName) {
								objNode.Nodes.Add(tableNode);
								objectFound=true;
								break;
							}
						}

						// The parent has no root yet, so a placeholder root tagged with the parent
						// table is created. The parent's own pass later finds and reuses it.
						if (!objectFound) {
							TreeNodeXML newObjectNode;
							newObjectNode = new TreeNodeXML(t.ParentTable.Caption, "", fontHeader);
							newObjectNode.Tag = t.ParentTable;
							treeView1.Nodes.Add(newObjectNode);
							newObjectNode.Nodes.Add(tableNode);
						}
						}

					// Calculate whether or not table contains something to export
					bool tableContainsValidFields = false;
				
					// add columns to each group
					foreach (TQField f in t.Columns) {

						// Excludes ThisField, the columns named "Series" and "RowIndex", and
						// text-field columns.
						if (f != thisField && f.ColumnName !="Series" && f.ColumnName != "RowIndex"  && !(f is ELNODOR.UI.TQTextField)) {

							// The value of the onlyShowExportedFields depends on whether the view
							// is in OutDataSelector (True) or in TQDataTableEditor (False)
							if (!onlyShowExportedFields || f.ExportValue ) {
								
								// A field is shown only if it has no ParentControl or that control
								// and its Parent are both visible. The same rule applies to its
								// SourceField's control.
								if (f.ParentControl == null || (f.ParentControl.Visible && f.ParentControl.Parent.Visible))
									if (f.SourceField == null || (f.SourceField.ParentControl == null || (f.SourceField.ParentControl.Visible && f.SourceField.ParentControl.Parent.Visible))){
										// Omit non numeric text typed fields
										if (ELNODOR.UI.IDEHelper.RunningInVS || (!(f.MapToText && !f.TextMapCollection.TreatAsNumeric) && !(f.DataType == typeof(string)))) {
											// The normal font is used when the table was placed
											// under an existing parent node; the header font is
											// used otherwise.
											if (objectFound)
												columnNode = new TreeNodeXML(f.Caption, f.Units,this.Font);
												else
												columnNode = new TreeNodeXML(f.Caption, f.Units,fontHeader);
											columnNode.Tag = f;
											tableNode.Nodes.Add(columnNode);
											tableContainsValidFields = true;
											// Remembers the node for the field being selected, so
											// it can be highlighted after the build.
											if (selectedField == f)
												newNode = columnNode;
										}
									}
							
						}// field was not thisField and was exported
						}
						}
					// A table with no listed fields is still kept if the first table naming it as
					// parent has any exported field. Only ExportValue is checked there, not the
					// visibility filters.
					if (!tableContainsValidFields) {
						foreach (TQDataTable t2 in ds.Tables) {
							if (t2.ParentTable !=null && t2.ParentTable.TableName == t.TableName) {
								foreach (TQField f2 in t2.Columns) {
									if (f2.ExportValue) {
										tableContainsValidFields=true;
										break;
									}
								}
								break;
							}
						}
						
					}
						// remove empty tables
						if (!tableContainsValidFields) {
							// Removes the empty table node from the roots or from whichever root
							// it was nested under.
							if (treeView1.Nodes.Contains(tableNode))
								treeView1.Nodes.Remove(tableNode);
							 else// removed empty grouping in object
								foreach (TreeNode parentNode in treeView1.Nodes) {
									if (parentNode.Nodes.Contains(tableNode)) {
										parentNode.Nodes.Remove(tableNode);
										break;
									}
          								}
						}
					}// not a scope trace table
					}// for loop

					// Remove empty grouping objects (parent set with no children)
					for (int i = treeView1.Nodes.Count -1; i >= 0; i--) {
						// Walks backwards so that removing a root does not skip the next one. This
						// drops placeholder roots whose child tables were all removed.
						TreeNode objectNode = treeView1.Nodes[i];
						if (objectNode.Nodes.Count == 0)
							treeView1.Nodes.Remove(objectNode);
					
					}

				// Everything is expanded so every field row is visible to the painting code.
				treeView1.ExpandAll();

					// Highlight existing select field if any, else blank selection
					if (newNode != null)
						treeView1.SelectedNode = newNode;
					else
						treeView1.SelectedNode = null;
				}

	
				// Raised on every assignment, whether the tree was built, re-highlighted, or left
				// empty.
				if (SelectedFieldChanged != null)
					SelectedFieldChanged(this, null);
			}
		}

		/// <summary>
		/// Searches the second and third levels for the node whose Tag is the same object as
		/// SelectedField; roots hold tables and are not checked. If no node matches, the current
		/// selection stays. Assigning SelectedNode passes through the BeforeSelect and AfterSelect
		/// handlers.
		/// </summary>
		private void HighLightSelectedField() {
				// search for tables 
				foreach (TreeNode tableNode in treeView1.Nodes) {
					foreach (TreeNode objNode in tableNode.Nodes) {
						if (objNode.Tag is TQField & objNode.Tag == this.SelectedField){
							treeView1.SelectedNode = objNode;
							return;}
						else {
							foreach (TreeNode colNode in objNode.Nodes) {
								if (colNode.Tag is TQField & colNode.Tag == this.SelectedField){
									treeView1.SelectedNode = colNode;
									return;}

							}
						}
					}
				}
		}


		/// <summary>
		/// When set, button1_Click closes the editor's drop-down through it.
		/// </summary>
		public IWindowsFormsEditorService EditorService {
			get { return edSvc; }
			set { edSvc = value;}

		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The header font belongs to this control and is released with it.
				if (fontHeader != null)
					fontHeader.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeView1 = new TreeViewWithPaint();
			this.panel1 = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Dock = DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = -1;
			this.treeView1.ItemHeight = 16;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.RightToLeft = RightToLeft.No;
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(160, 192);
			this.treeView1.TabIndex = 0;
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeSelect);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.button1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(160, 32);
			this.panel1.TabIndex = 1;
			this.panel1.Visible = false;
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.button1.Location = new System.Drawing.Point(94, 4);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(64, 24);
			this.button1.TabIndex = 0;
			this.button1.Text = "Select";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// FieldTreeView
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.treeView1);
			this.Name = "FieldTreeView";
			this.Size = new System.Drawing.Size(160, 192);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// panel1 starts hidden, so this button only acts if the panel is shown. It commits the
		/// highlighted node's field, or null, notifies listeners, and closes the drop-down if an
		/// editor service is set.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode !=  null) {
				selectedField = (TQField) treeView1.SelectedNode.Tag;
			} else	
			selectedField = null;
			// tell the editor the field changed
			if (SelectedFieldChanged != null)
				SelectedFieldChanged(this, null);
			// done editing this field
			if (edSvc != null)
				edSvc.CloseDropDown();
		}

		private void treeView1_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Refuses any node not tagged with a field, so table and group nodes cannot be
			// selected and clicking them keeps the previous selection.
			e.Cancel = !(e.Node.Tag is TQField);

		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// A field selection is copied into selectedField; anything else clears it. Listeners
			// are notified in both cases.
			if (treeView1.SelectedNode !=  null & treeView1.SelectedNode.Tag is TQField) {
				selectedField = (TQField) treeView1.SelectedNode.Tag;
			} else	
				selectedField = null;
			// tell the editor the field changed
			if (SelectedFieldChanged != null)
				SelectedFieldChanged(this, null);
		}

		/// <summary>
		/// Draws the rich-text labels over the tree's native rows. Roots are cleared to the right
		/// edge and painted. Deeper nodes are painted at their label's preferred width, or the full
		/// tree width when that width is -1, in highlight colours when selected.
		/// </summary>
		private void treeView1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r;
			Brush b;
			b = new SolidBrush(treeView1.BackColor);
			
			// Every node here is a TreeNodeXML; the cast gives null when nothing is selected.
			TreeNodeXML selectedNode = (TreeNodeXML) this.treeView1.SelectedNode;
			// do for first level (database object)
			foreach (TreeNodeXML tableNode in treeView1.Nodes) {
				if (tableNode.IsVisible == true) {r = tableNode.Bounds;
					// calculate clip rect limits by width and height
					r = new Rectangle(r.X,r.Y, treeView1.Width - r.X, r.Height);
					// clear
					g.FillRectangle(b, r);
					// Clipping to the row keeps a label from spilling into neighbouring rows.
					g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Replace);
					// paint
					tableNode.PaintTQLabel(g,r);

					// Row height only grows, up to 32. A label with PreferredHeight 20 gives 22
					// and raises ItemHeight from 16 to 22; PreferredHeight 40 gives 42, capped at
					// 32.
					if (treeView1.ItemHeight < Math.Min(32,tableNode.GetXMLHeight()))
					treeView1.ItemHeight = Math.Min(32,tableNode.GetXMLHeight());
				}

				// 2nd level
				if (tableNode.Nodes.Count > 0) {
					foreach (TreeNodeXML objNode in tableNode.Nodes) {
						if (objNode.IsVisible == true) {
							if (objNode.GetXMLWidth() == -1)
								r = new Rectangle(objNode.Bounds.X,objNode.Bounds.Y, treeView1.Width, objNode.Bounds.Height);
							else
								r = new Rectangle(objNode.Bounds.X,objNode.Bounds.Y, objNode.GetXMLWidth(), objNode.Bounds.Height);


							if (objNode == selectedNode) {
								objNode.FontColor = System.Drawing.SystemColors.HighlightText;
								objNode.BackgroundColor = System.Drawing.SystemColors.Highlight;
							} else {
								objNode.FontColor = System.Drawing.SystemColors.WindowText;
								objNode.BackgroundColor = treeView1.BackColor;
							} 

							g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Replace);
							objNode.PaintTQLabel(g, r);
							// update row height based on font
							if (treeView1.ItemHeight < Math.Min(32,objNode.GetXMLHeight()))
								treeView1.ItemHeight = Math.Min(32,objNode.GetXMLHeight());
						}

						foreach (TreeNodeXML columnNode in objNode.Nodes) {
							if (columnNode.IsVisible == true) {
								if (columnNode.GetXMLWidth() == -1)
									r = new Rectangle(columnNode.Bounds.X,columnNode.Bounds.Y, treeView1.Width, columnNode.Bounds.Height);
								else
									r = new Rectangle(columnNode.Bounds.X,columnNode.Bounds.Y, columnNode.GetXMLWidth(), columnNode.Bounds.Height);
								
							if (columnNode == selectedNode) {
								columnNode.FontColor = System.Drawing.SystemColors.HighlightText;
								columnNode.BackgroundColor = System.Drawing.SystemColors.Highlight;
							} else {
								columnNode.FontColor = System.Drawing.SystemColors.WindowText;
								columnNode.BackgroundColor = treeView1.BackColor;
							} 
							
							g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Replace);
								columnNode.PaintTQLabel(g, r);
								// update row height based on font
								if (treeView1.ItemHeight < Math.Min(32,columnNode.GetXMLHeight()))
									treeView1.ItemHeight = Math.Min(32,columnNode.GetXMLHeight());
							}
						}
					}
				}

				
			}

			// Restores the event's clip region after the per-node clipping.
			g.SetClip(e.ClipRectangle, System.Drawing.Drawing2D.CombineMode.Replace);
			b.Dispose();
		
		}

		/// <summary>
		/// Because node text is a single space, clicks on the drawn labels are hit-tested here. A
		/// field row is checked before its parent row, the first hit wins, and the tree is
		/// repainted to show the highlight. BeforeSelect still refuses non-field nodes.
		/// </summary>
		private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Point mousePoint = new Point(e.X, e.Y);
			Rectangle r;
			bool selectionFound = false;

			// do for first level (database object)
			foreach (TreeNodeXML tableNode in treeView1.Nodes) {
				// 2nd level
					foreach (TreeNodeXML objNode in tableNode.Nodes) {
						foreach (TreeNodeXML columnNode in objNode.Nodes) {
							// A preferred width of -1 gives a rectangle with negative width, which
							// contains no point.
							r = new Rectangle(columnNode.Bounds.X, columnNode.Bounds.Y, columnNode.GetXMLWidth(), columnNode.Bounds.Height);
							if (r.Contains(mousePoint)) {
								treeView1.SelectedNode = columnNode;
								selectionFound = true;
								treeView1.Invalidate();
								break;
							}
						}
						if (selectionFound) break;
						// Check the parent object node
						r = new Rectangle(objNode.Bounds.X, objNode.Bounds.Y, objNode.GetXMLWidth(), objNode.Bounds.Height);
						if (r.Contains(mousePoint)) {
							treeView1.SelectedNode = objNode;
							selectionFound = true;
							treeView1.Invalidate();
							break;
								}
					}
					// Stops after a hit; otherwise the next root's children are tried.
					if (selectionFound) return;
				
			}

		}

		private void treeView1_DoubleClick(object sender, EventArgs e)
		{
			// Re-raises the tree's double-click as this control's own DoubleClick, so subscribers
			// of the control receive it.
			this.OnDoubleClick(e);
		}
	}
}
