/*
 * Builds the calculation dialog in code on every edit and shows it through the property grid's
 * editor service. The inputs are edited as a list of copied letter-to-field pairs, so the field's
 * current equation stays untouched until OK validates the text and inputs and builds a new one
 * bound to the field. Cancel returns the old value unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ELNODOR.Data
{
    /// <summary>
    /// Property-grid editor of a field's calculation: a dialog with the equation text, a tree of
    /// the other fields and the list of inputs (an input letter assigned to a field). OK returns
    /// a new bound TQEquation, or null when the text is empty (no calculation).
    /// </summary>
    public class TQCalculationEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The edited object must be a TQField; it becomes the new equation's parent field and
            // the tree's current field.
            TQField field = (TQField)context.Instance;
            TQEquation old = (TQEquation)value;
            // Working copies of the inputs, kept sorted by letter so that their indices match the
            // rows of inputList.
            List<RefFieldItem> inputs = new List<RefFieldItem>();
            // Stays null unless OK accepts non-empty text, so OK on blank text returns null and
            // clears the calculation.
            TQEquation result = null;

            Form form = new Form();
            form.Text = "Calculation Definition";
            form.Size = new Size(560, 420);
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = form.MaximizeBox = false;

            // Later-added controls dock first, so the hint ends up above the equation text, the
            // OK/Cancel row spans the full width, and the tree, added first, fills the space that
            // is left.
            FieldTreeView tree = new FieldTreeView();
            tree.Dock = DockStyle.Fill;
            form.Controls.Add(tree);

            Panel right = new Panel();
            right.Dock = DockStyle.Right;
            right.Width = 220;
            ListBox inputList = new ListBox();
            inputList.Dock = DockStyle.Fill;
            right.Controls.Add(inputList);
            FlowLayoutPanel inputButtons = new FlowLayoutPanel();
            inputButtons.Dock = DockStyle.Bottom;
            inputButtons.Height = 34;
            ComboBox letter = new ComboBox();
            letter.DropDownStyle = ComboBoxStyle.DropDownList;
            letter.Width = 40;
            // The items are boxed chars, read back by the cast in assignField.
            for (char c = 'A'; c <= 'Z'; c++)
                letter.Items.Add(c);
            letter.SelectedIndex = 0;
            Button assign = new Button();
            assign.Text = "Assign";
            Button remove = new Button();
            remove.Text = "Remove";
            inputButtons.Controls.AddRange(new Control[] { letter, assign, remove });
            right.Controls.Add(inputButtons);
            form.Controls.Add(right);

            FlowLayoutPanel bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 34;
            bottom.FlowDirection = FlowDirection.RightToLeft;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            bottom.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.Add(bottom);

            TextBox equationText = new TextBox();
            equationText.Dock = DockStyle.Top;
            form.Controls.Add(equationText);
            Label hint = new Label();
            hint.Dock = DockStyle.Top;
            hint.Height = 34;
            hint.Text = "Equation, e.g. sqrt(2*A/B). Inputs are the capital letters A to Z; assign each one a field from the list.";
            form.Controls.Add(hint);
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            Action showInputs = delegate
            {
                inputList.Items.Clear();
                foreach (RefFieldItem item in inputs)
                    inputList.Items.Add(RefFieldConverter.Text(item));
            };
            EventHandler assignField = delegate
            {
                if (tree.SelectedField == null)
                    return;
                char v = (char)letter.SelectedItem;
                // Assigning a letter again replaces its old field rather than adding a second
                // entry.
                inputs.RemoveAll(i => i.VariableName == v);
                RefFieldItem item = new RefFieldItem();
                item.VariableName = v;
                item.Field = tree.SelectedField;
                inputs.Add(item);
                inputs.Sort((a, b) => a.VariableName.CompareTo(b.VariableName));
                showInputs();
                // Moves on to the next letter for the next assignment, for example from A to B
                // after assigning A; it stays on Z at the end.
                if (letter.SelectedIndex < letter.Items.Count - 1)
                    letter.SelectedIndex++;
            };
            assign.Click += assignField;
            tree.DoubleClick += assignField;
            remove.Click += delegate
            {
                // The list index is also the index into inputs, since showInputs lists them in the
                // same order.
                if (inputList.SelectedIndex >= 0)
                    inputs.RemoveAt(inputList.SelectedIndex);
                showInputs();
            };
            // The OK button has no DialogResult, so the dialog closes only through the assignment
            // at the end; each failed check returns and leaves it open for correction.
            ok.Click += delegate
            {
                if (equationText.Text.Trim().Length > 0)
                {
                    TQEquation eq = new TQEquation();
                    eq.EquationText = equationText.Text;
                    foreach (RefFieldItem item in inputs)
                        eq.RefFieldsCollection.Add(item);
                    string fault;
                    if (!eq.TryDecodeEquation(out fault))
                    {
                        MessageBox.Show(form, fault, "Invalid Equation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (!eq.AllInputsHaveRefFields())
                    {
                        MessageBox.Show(form, "Each letter in the equation needs a field, and each assigned letter must appear in the equation.",
                            "Invalid Equation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // Parenting and binding happen only after both checks pass.
                    eq.AssignParentField(field);
                    eq.BindData();
                    result = eq;
                }
                form.DialogResult = DialogResult.OK;
            };

            // Copies are used rather than the old items, so removing or reassigning here leaves
            // the old equation's inputs alone.
            if (old != null)
            {
                equationText.Text = old.EquationText;
                foreach (RefFieldItem item in old.RefFieldsCollection)
                {
                    RefFieldItem copy = new RefFieldItem();
                    copy.VariableName = item.VariableName;
                    copy.Field = item.Field;
                    inputs.Add(copy);
                }
                showInputs();
            }
            // A field outside any table leaves the tree without a data source.
            TQDataSource ds = field.Table == null ? null : ((TQDataTable)field.Table).TQDataSource;
            if (ds != null)
                tree.DataSource = ds;
            tree.ShowExportedOnly = false;
            tree.ThisField = field;
            tree.SelectedField = null;

            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            using (form)
            {
                // The form is disposed either way; any result but OK gives back the original
                // value.
                return service.ShowDialog(form) == DialogResult.OK ? result : value;
            }
        }
    }
}
