/*
 * Tests a Windows Forms data-display stack. Each test builds a form, an outer panel, a panel
 * group, a group box and data controls, all wired to one data source, then pushes byte frames
 * through NewData and checks the decoded values, calculations, menu actions, dialogs, stored
 * series, charts and saved layouts. xUnit creates a fresh instance for every test, so the readonly
 * control fields are never shared between tests, and Dispose frees them afterwards. When a click
 * opens a modal dialog, the test first queues a timer with OnDialog that acts on the dialog and
 * closes it, and any failure is parked in dialogFault for the test to assert. Layout round trips
 * serialize a memento from one instance and restore it onto a second instance built the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using Xunit;
using static Tests.Ui;
using ZedGraph;

namespace Tests
{
    /// <summary>
    /// Implements IDisposable so that xUnit calls Dispose after each test, which frees the form and
    /// data source that the constructor's field initialisers created.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// A host form that carries the diagnostic flag. DiagnosticModeAddsTheTwoTestBoxes flips
        /// the flag to make the panel menu offer its test-box items.
        /// </summary>
        class DiagForm : Form, IDiagnosticForm
        {
            public bool DiagnosticMode { get; set; }
        }

        /// <summary>
        /// Everything in the tree is added under this form, so disposing it in Dispose disposes the
        /// child controls too.
        /// </summary>
        readonly DiagForm form = new DiagForm();
        /// <summary>
        /// The single source that every group in the tree reads frames from, and the owner of the
        /// storage dataset and series.
        /// </summary>
        readonly TQDataSource src = new TQDataSource();
        /// <summary>
        /// The root whose CreateMemento the layout tests serialize. Its name is set here so that a
        /// restored memento can be matched against a second instance.
        /// </summary>
        readonly TQPanel outer = new TQPanel { Name = "outer", Dock = DockStyle.Fill };
        /// <summary>
        /// The group container whose old-style ContextMenu offers Add Group and the diagnostic test
        /// boxes.
        /// </summary>
        readonly TQPanelGroup panel = new TQPanelGroup();
        /// <summary>
        /// Build sets DeviceID 1 on this box, so only frames sent for device 1, or for the
        /// alternative id set in the routing test, reach its fields.
        /// </summary>
        readonly TQGroupBox box = new TQGroupBox();

        public CoreTests()
        {
            // DesignTime is read through the type, not an instance, so it is reset for every new
            // instance, including the second instance the memento tests create.
            IDEHelper.DesignTime = false;
        }

        public void Dispose()
        {
            // Disposing the form takes the whole control tree with it; the data source is disposed
            // on its own.
            form.Dispose();
            src.Dispose();
        }

        // Builds the panel, a device-1 group and n data controls in the designer's order: BeginInit,
        // properties (setup), children added, EndInit.
        TQDataControl[] Build(int n, Action<TQDataControl[]> setup)
        {
            // n may be 0: the grid tests build with no data controls and add their own controls in
            // setup.
            var dcs = Enumerable.Range(0, n).Select(i => new TQDataControl()).ToArray();
            ((ISupportInitialize)panel).BeginInit();
            // Every component is put into initialisation before any property is set, matching the
            // designer's generated code.
            box.BeginInit();
            foreach (var dc in dcs) dc.BeginInit();
            // The tree is attached to the form before the data source is assigned, so the panel
            // already has its parents when it receives the source.
            form.Controls.Add(outer);
            outer.Controls.Add(panel);
            panel.DataSource = src;
            panel.Name = "panel";
            box.Caption = "Temperatures";
            box.Name = "box";
            box.DeviceID = 1;
            box.Expanded = true;
            // Docking is set before setup, so a setup delegate can still override it.
            foreach (var dc in dcs) dc.Dock = DockStyle.Bottom;
            // setup runs after the box is configured but before the controls join it, so field
            // settings made here are already in place when the controls are added.
            setup(dcs);
            // AddRange with an empty array, which happens when n is 0, leaves the box with only
            // what setup added.
            box.Controls.AddRange(dcs);
            // The box takes the same source as the panel, which gives it a table in the source's
            // dataset.
            box.TQDataSource = src;
            panel.Controls.Add(box);
            ((ISupportInitialize)panel).EndInit();
            box.EndInit();
            foreach (var dc in dcs) dc.EndInit();
            return dcs;
        }

        /// <summary>
        /// Describes a 16-bit LegacyGT field. The expected values in these tests scale linearly:
        /// 16384 becomes 1000, 8192 becomes 500, 0x0148 (328) becomes 20.02, and 0x0290 (656)
        /// becomes 40.04.
        /// </summary>
        static void Legacy(TQDataControl dc, int offset)
        {
            dc.Field.DataBitCount = 16;
            dc.Field.DataByteOffset = offset;
            dc.Field.DataMultiplier = 200;
            dc.Field.ValueProcessing = DataValueType.LegacyGT;
        }

        // Two LegacyGT inputs (offsets 40, 42) and their average, the equation assigned before its
        // references are filled, as GT100RSForm's designer code does.
        TQDataControl[] BuildAverage()
        {
            // d[2] has no byte offset or bit count, so its value comes only from the calculation.
            return Build(3, d =>
            {
                Legacy(d[0], 40);
                Legacy(d[1], 42);
                // The equation text names A and B before any reference defines them, so the
                // calculation must cope with an assignment that precedes its references.
                var eq = new TQEquation { EquationText = "(A+B)/2" };
                d[2].Field.Calculation = eq;
                eq.RefFieldsCollection.Add(new RefFieldItem { Field = d[0].Field, VariableName = 'A' });
                eq.RefFieldsCollection.Add(new RefFieldItem { Field = d[1].Field, VariableName = 'B' });
            });
        }

        // A 64-byte frame holding 16-bit raw values low byte first: (34, 0x0148) puts 48 01 at 34.
        static byte[] Frame(params (int offset, short raw)[] values)
        {
            // The frame is fixed at 64 bytes, so an offset above 62 would throw. Bytes that are
            // not set stay zero.
            var frame = new byte[64];
            foreach (var (offset, raw) in values)
            {
                // The cast keeps the low byte: for 0x4000 this writes 00 at the offset and 40 at
                // the next byte.
                frame[offset] = (byte)raw;
                frame[offset + 1] = (byte)(raw >> 8);
            }
            return frame;
        }

        TQDataControl AddUserField()
        {
            // Single requires exactly one runtime-added control in the box, so this helper can run
            // only once per test.
            box.ManuAddUserField();
            return box.Controls.OfType<TQDataControl>().Single(c => c.AddedByUserAtRuntime);
        }

        [Fact]
        public void FrameReachesTheFieldsOfItsDeviceGroup()
        {
            var dc = Build(1, d => Legacy(d[0], 34))[0];
            // The frame comes from device 1 at instance 0: raw 0x0148 decodes to 20.02.
            src.NewData(Frame((34, 0x0148)), 1, 0, 0);
            Assert.Equal(20.02, (double)dc.Field.DBValue, 2);
            // A frame for device 2 carries 0 at the same offset but is ignored, so the value stays
            // 20.02.
            src.NewData(Frame((34, 0)), 2, 0, 0);
            Assert.Equal(20.02, (double)dc.Field.DBValue, 2);
        }

        [Fact]
        public void CalculatedFieldFollowsItsInputs()
        {
            var d = BuildAverage();
            // A is 16384, which gives 1000, and B is 0, so (1000 + 0) / 2 = 500.
            src.NewData(Frame((40, 16384), (42, 0)), 1, 0, 0);
            Assert.Equal(500.0, (double)d[2].Field.DBValue, 6);
            // B changes to 8192, which gives 500, so the average becomes (1000 + 500) / 2 = 750
            // without any extra call.
            src.NewData(Frame((40, 16384), (42, 8192)), 1, 0, 0);
            Assert.Equal(750.0, (double)d[2].Field.DBValue, 6);
        }

        [Fact]
        public void DisposedCalculationLeavesItsContainer()
        {
            var eq = BuildAverage()[2].Field.Calculation;
            var components = new Container();
            // The equation is put in a container so the test can check that disposing it removes
            // it from that container.
            components.Add(eq);
            bool disposed = false;
            eq.Disposed += (s, e) => disposed = true;
            eq.Dispose();
            Assert.True(disposed);
            // The container is empty afterwards, so the disposed equation is no longer listed
            // there.
            Assert.Empty(components.Components);
        }

        // Opens the control's context menu as a right click does and clicks the item with that text.
        static void Click(Control c, string text)
        {
            ContextMenuStrip menu = c.ContextMenuStrip;
            // The menu is shown before its items are searched, so they are in the state a right
            // click leaves them in.
            menu.Show(c, Point.Empty);
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == text);
            // The menu is closed before the click, so the item's action runs with no menu on
            // screen.
            menu.Close();
            // The message names the missing item, so a renamed menu text shows up plainly in the
            // failure.
            Assert.True(item != null, "no menu item " + text);
            item.PerformClick();
        }

        [Fact]
        public void ContextMenuShowsAndHidesTheViews()
        {
            var dc = Build(1, d => Legacy(d[0], 34))[0];
            form.Show();
            // The height with no view shown; the views below must grow the control, and hiding
            // them must return to this height.
            int height = dc.Height;
            // One meter at a time: each one shown replaces the last; the large display adds to it.
            Click(dc, "Show Dial Meter");
            var dial = All(dc).OfType<NeedleGauge>().Single();
            // The dial reads 0 until the first frame arrives.
            Assert.Equal(0.0, dial.Value);   // no value yet
            src.NewData(Frame((34, 0x0148)), 1, 0, 0);
            Assert.Equal(20.02, dial.Value, 2);
            Click(dc, "Show Bar Meter");
            // Choosing the bar meter hides the dial.
            Assert.True(dc.HorizontalBarGaugeVisible && !dc.GaugeVisible);
            Click(dc, "Show Time Plot");
            // The time plot replaces the bar meter.
            Assert.True(dc.GraphVisible && !dc.HorizontalBarGaugeVisible);
            src.NewData(Frame((34, 0x0290)), 1, 0, 0);
            // The plot's first point is 40.04, not the earlier 20.02, so only frames that arrive
            // after the plot is shown are plotted.
            Assert.Equal(40.04, All(dc).OfType<ZedGraphControl>().Single().GraphPane.CurveList[0].Points[0].Y, 2);
            Click(dc, "Show Large Display");
            Assert.True(dc.LargeView && dc.GraphVisible);
            // The large display is a direct child of the data control and shows the current value
            // with two decimals.
            var large = dc.Controls.OfType<TQTextFitLabel>().Single();
            Assert.Equal("40.04", large.Text);
            // Paints in the embedded "ELNODOR LCD" font; without it the label has no font and throws.
            using (var bmp = new Bitmap(large.Width, large.Height))
                large.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
            // The large display and the plot make the control taller, and the box, holding only
            // this control, follows to the same height.
            Assert.True(dc.Height > height);
            Assert.Equal(dc.Height, box.Height);
            Click(dc, "Hide Time Plot");
            Click(dc, "Hide Large Display");
            // With the plot and the large display hidden, and the bar meter already replaced, both
            // heights return to the starting value.
            Assert.Equal(height, dc.Height);
            Assert.Equal(height, box.Height);
        }

        /// <summary>
        /// Set by the OnDialog and ClickPanelMenu catch blocks. Tests assert that it is null after
        /// the click, because an exception inside a dialog's message loop would otherwise go
        /// unseen.
        /// </summary>
        Exception dialogFault;

        // Once a modal dialog that matches is shown, runs act on it and closes it (a timer ticks in
        // the dialog's message loop); a failure is kept for the test to report.
        void OnDialog(Func<Form, bool> match, Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread's message loop, and a modal ShowDialog
            // runs that loop, so the tick fires while the dialog blocks the click that opened it.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms are matched: a dialog can already be in OpenForms before it
                // is shown.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x));
                // If nothing matches, the handler returns and the timer tries again in 50 ms.
                if (f == null)
                    return;
                // The timer is disposed at the first match, so act runs once. A nested OnDialog
                // inside act gets its own timer.
                timer.Dispose();
                // The exception is caught so it cannot escape into the dialog's loop. The form is
                // closed either way, so the modal call always returns.
                try { act(f); }
                catch (Exception ex) { dialogFault = ex; }
                f.Close();
            };
            timer.Start();
        }

        void AnswerMessageBox(DialogResult answer)
        {
            // Setting DialogResult on a modal form ends its modal loop. The Close that follows
            // then has nothing more to end.
            OnDialog(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = answer);
        }

        [Fact]
        public void ZeroOffsetCancelsAndRestoresACalculatedValue()
        {
            // The average of 1000 and 0 gives 500 before calibration.
            var d = BuildAverage();
            d[2].Field.AllowCalibration = true;
            form.Show();
            src.NewData(Frame((40, 16384), (42, 0)), 1, 0, 0);
            // Setting the zero offset stores the negated current value, -500, so the shown value
            // becomes 500 + (-500) = 0.
            Click(d[2], "Set zero offset");
            Assert.Equal(0.0, (double)d[2].Field.DBValue, 6);
            Assert.Equal(-500.0, d[2].Field.DataOffset, 6);
            Click(d[2], "Reset zero offset");
            // Resetting the offset brings back the uncalibrated 500, even on a calculated field.
            Assert.Equal(500.0, (double)d[2].Field.DBValue, 6);
        }

        /// <summary>
        /// The editor service that a property grid normally supplies. ShowDialog runs the editor's
        /// dialog modally so that an OnDialog timer can drive it; the drop-down members do nothing
        /// because the calculation editor is a dialog.
        /// </summary>
        class EditorService : IWindowsFormsEditorService
        {
            public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
        }

        // The property rows of a PropertyForm's grid, by their shown name.
        static Dictionary<string, GridItem> GridItems(Form propertyForm)
        {
            // The grid may select any row, so the walk climbs to the root first.
            GridItem root = propertyForm.Controls.OfType<PropertyGrid>().Single().SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            // The first level below the root is treated as categories and their children as the
            // properties. A repeated label would make ToDictionary throw.
            return root.GridItems.Cast<GridItem>().SelectMany(g => g.GridItems.Cast<GridItem>()).ToDictionary(g => g.Label);
        }

        [Fact]
        public void CustomiseFieldEditsItThroughThePropertyForm()
        {
            Build(1, d => Legacy(d[0], 34));
            var dc = AddUserField();
            form.Show();
            // The flag is cleared first, so the final assertion proves that the dialog's edits set
            // it.
            src.FieldPropertyChanged = false;
            OnDialog(f => f is PropertyForm, f =>
            {
                var items = GridItems(f);
                // The values are set through the row's property descriptor, as typing into the
                // grid does, so any handlers tied to the descriptor run.
                items["Caption"].PropertyDescriptor.SetValue(dc.Field, "Flow");
                items["Units"].PropertyDescriptor.SetValue(dc.Field, "(L/min)");
                items["Decimal Places"].PropertyDescriptor.SetValue(dc.Field, 3);
            });
            // Click blocks in the PropertyForm's modal loop until the OnDialog action above closes
            // it.
            Click(dc, "Customise field");
            Assert.Null(dialogFault);
            Assert.Equal("Flow (L/min) 3", $"{dc.Field.Caption} {dc.Field.Units} {dc.Field.DecimalPlaces}");
            Assert.True(src.FieldPropertyChanged);
        }

        [Fact]
        public void CustomiseFieldGivesAUserFieldACalculation()
        {
            var input = Build(1, d => Legacy(d[0], 34))[0];
            var dc = AddUserField();
            form.Show();
            OnDialog(f => f is PropertyForm, f =>
            {
                GridItem calc = GridItems(f)["Calculation Definition"];
                // This handler is registered before EditValue opens the Calculation Definition
                // dialog, so its timer ticks inside that dialog's loop, which itself runs inside
                // the PropertyForm's loop.
                OnDialog(e => e.Text == "Calculation Definition", e =>
                {
                    All(e).OfType<FieldTreeView>().Single().SelectedField = input.Field;
                    // Assign binds the selected field to a variable, and the text box then
                    // receives the equation "2*A".
                    All(e).OfType<Button>().Single(b => b.Text == "Assign").PerformClick();
                    e.Controls.OfType<TextBox>().Single().Text = "2*A";
                    All(e).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                });
                var editor = (System.Drawing.Design.UITypeEditor)calc.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                // As the grid's "..." button does: the editor gets the row and the grid's dialog service.
                var services = new System.ComponentModel.Design.ServiceContainer();
                services.AddService(typeof(IWindowsFormsEditorService), new EditorService());
                // The row is passed as the context, since the grid's rows implement
                // ITypeDescriptorContext, and the value the editor returns is written back to the
                // field.
                calc.PropertyDescriptor.SetValue(dc.Field, editor.EditValue((ITypeDescriptorContext)calc, services, calc.Value));
            });
            Click(dc, "Customise field");
            Assert.Null(dialogFault);
            // Once the field has a calculation, it is no longer a control the user types values
            // into.
            Assert.False(dc.UserControl);
            src.NewData(Frame((34, 0x0148)), 1, 0, 0);
            // The input decodes 0x0148 to 20.02, so 2 * A gives 40.04.
            Assert.Equal(40.04, (double)dc.Field.DBValue, 2);
        }

        [Fact]
        public void DeleteFieldRemovesAUserField()
        {
            Build(1, d => Legacy(d[0], 34));
            var dc = AddUserField();
            string column = dc.Field.ColumnName;
            form.Show();
            // The storage table gets the new field's column only after this sync, which makes the
            // deletion below provable.
            src.SyncStorageColumns();
            Assert.NotNull(src.StorageDataSet.Tables[box.TQDataTable.TableName].Columns[column]);
            // The confirmation is modal, so the Yes answer must be queued before the click.
            AnswerMessageBox(DialogResult.Yes);
            Click(dc, "Delete field");
            Assert.Null(dialogFault);
            Assert.DoesNotContain(dc, box.Controls.Cast<Control>());
            // The column goes from the live table and from the storage table alike.
            Assert.Null(box.TQDataTable.Columns[column]);
            Assert.Null(src.StorageDataSet.Tables[box.TQDataTable.TableName].Columns[column]);
        }

        [Fact]
        public void FieldCollectionKeepsItsGroupTableInStep()
        {
            // Build(0) is used only to give the box its table.
            Build(0, d => { });
            var fields = new TQFieldCollection(box);
            TQField a = new TQField(), b = new TQField();
            fields.Add(a);
            // Replacing an item through the indexer detaches the old field, leaving its Table
            // null, and attaches the new one to the box's table.
            fields[0] = b;
            Assert.Null(a.Table);
            Assert.Same(box.TQDataTable, b.Table);
            // Clear detaches every field it removes.
            fields.Clear();
            Assert.Null(b.Table);
        }

        [Fact]
        public void SelectAndDeselectAllFieldsForExport()
        {
            var d = Build(2, x => { });
            form.Show();
            // Deselect on one control and Select on the other each act on every field in the
            // group, not only the clicked one.
            Click(d[0], "Deselect All Fields");
            Assert.All(d, dc => Assert.False(dc.Field.ExportValue));
            Click(d[1], "Select All Fields");
            Assert.All(d, dc => Assert.True(dc.Field.ExportValue));
        }

        // Opens the panel's menu as a right click on the panel does (Show runs the menu's own message
        // loop until it closes); a message posted before clicks the item with that text in that loop
        // and hides the menu.
        void ClickPanelMenu(Control c, string text)
        {
            // The old-style menu's Show blocks in its own loop, so the click cannot come after it
            // the way it does in Click.
            ContextMenu menu = c.ContextMenu;
            MenuItem item = null;
            // BeginInvoke posts the delegate before Show starts, so the delegate runs inside the
            // menu's loop.
            c.BeginInvoke((Action)(() =>
            {
                // item is captured for the null check after Show returns. PerformClick is skipped
                // when no item matches.
                item = menu.MenuItems.Cast<MenuItem>().FirstOrDefault(i => i.Text == text);
                try { item?.PerformClick(); }
                catch (Exception ex) { dialogFault = ex; }
                // Mono's menu loop ends when its popup window (Menu.Wnd, internal) hides.
                var wnd = typeof(Menu).GetField("Wnd", BindingFlags.NonPublic | BindingFlags.Instance);
                ((Control)wnd.GetValue(menu)).Hide();
            }));
            // Show returns once the posted delegate has hidden the popup window.
            menu.Show(c, Point.Empty);
            Assert.True(item != null, "no menu item " + text);
            Assert.Null(dialogFault);
        }

        [Fact]
        public void AddGroupAddsAUserGroupWithAField()
        {
            Build(1, d => Legacy(d[0], 34));
            form.Show();
            // The flag is cleared so that the assertion below shows adding a group sets it.
            src.FieldPropertyChanged = false;
            ClickPanelMenu(panel, "Add &Group");
            // The added group is a new box next to the designed one.
            var added = panel.Controls.OfType<TQGroupBox>().Single(g => g != box);
            Assert.True(added.AddedByUserAtRuntime);
            Assert.Equal("User Defined", added.Caption);
            // The new group's table joins the source's dataset, the same dataset the designed
            // groups use.
            Assert.Same(src.TQDataSet, added.TQDataTable.DataSet);
            var user = added.Controls.OfType<TQDataControl>().Single(c => c.AddedByUserAtRuntime && c.UserControl);
            Assert.True(src.FieldPropertyChanged);
            // A typed value is written straight to the field.
            All(user).OfType<NumericUpDown>().Single().Value = 12.5m;   // the user types a value
            Assert.Equal(12.5, Convert.ToDouble(user.Field.DBValue));
            // A panel with no data source yet adds the group and its field all the same.
            var bare = new TQPanelGroup();
            // The bare panel gets no DataSource, which is the case being checked.
            outer.Controls.Add(bare);
            ClickPanelMenu(bare, "Add &Group");
            Assert.Single(bare.Controls.OfType<TQGroupBox>().Single().Controls.OfType<TQDataControl>());
        }

        [Fact]
        public void UserInputOutsideAGroupBoxIsWrittenToItsField()
        {
            // A table outside any group box, bound to the source directly.
            var table = new TQDataTable { TableName = "Loose", TQDataSource = src };
            var field = new TQField(typeof(double)) { ColumnName = "setpoint" };
            table.AddField(field);
            var holder = new Panel();
            form.Controls.Add(holder);
            // A fresh control has no table yet; the other shows a field of a table.
            foreach (var dc in new[] { new TQDataControl(), new TQDataControl(field) })
            {
                holder.Controls.Add(dc);
                dc.UserControl = true;
                All(dc).OfType<NumericUpDown>().Single().Value = 7m;
            }
            // Both controls were given 7, and the bound field holds 7.
            Assert.Equal(7.0, Convert.ToDouble(field.DBValue));
        }

        [Fact]
        public void DiagnosticModeAddsTheTwoTestBoxes()
        {
            Build(1, d => Legacy(d[0], 34));
            form.Show();
            // Before diagnostic mode, the menu, as rebuilt by that show, lists no test-box item.
            ClickPanelMenu(panel, "Add &Group");
            Assert.Null(panel.ContextMenu.MenuItems.Cast<MenuItem>().FirstOrDefault(i => i.Text.StartsWith("Add Test Box")));
            form.DiagnosticMode = true;
            ClickPanelMenu(panel, "Add Test Box - Temperature and Flow");
            // The diagnostic item adds two boxes for device 41, with instances 2 and 3.
            var boxes = panel.Controls.OfType<TQGroupBox>().Where(g => g.DeviceID == 41).ToArray();
            Assert.Equal(new[] { 2, 3 }, boxes.Select(g => g.DeviceInstance).OrderBy(i => i));
            var cold = boxes.Single(g => g.DeviceInstance == 3);
            var hot = boxes.Single(g => g.DeviceInstance == 2);
            var frame = new byte[10];
            // This frame writes the high byte first, unlike Frame.
            frame[0] = 0x01; frame[1] = 0x2C;   // 300 x 0.1 = 30.0 degrees
            frame[8] = 0x03; frame[9] = 0xE8;   // 1000 x 0.01 = 10.0 L/min
            // The frame is sent for device 41, instance 3, so only the instance-3 box decodes it.
            src.NewData(frame, 41, 3, 0);
            Assert.Equal(30.0, (double)cold.TQDataTable.GetFieldByCaption("Temperature 1").DBValue, 6);
            Assert.Equal(10.0, (double)cold.TQDataTable.GetFieldByCaption("Flow").DBValue, 6);
            // The instance-2 box never received a frame, so its field stays DBNull.
            Assert.Equal(DBNull.Value, hot.TQDataTable.GetFieldByCaption("Flow").DBValue);
        }

        [Fact]
        public void TestBoxesGrowToHoldTheirFieldsAndCanBeScrolledTo()
        {
            Build(1, d => Legacy(d[0], 34));
            form.DiagnosticMode = true;
            form.Show();
            ClickPanelMenu(panel, "Add Test Box - Temperature and Flow");
            var boxes = panel.Controls.OfType<TQGroupBox>().Where(g => g.DeviceID == 41).ToArray();
            // Each box's height equals the sum of its children's heights, so no field is clipped.
            Assert.All(boxes, g => Assert.Equal(g.Controls.Cast<Control>().Sum(c => c.Height), g.Height));
            // Scrolled as far as the bar goes, the box added last is wholly in view.
            panel.VerticalScroll.Value = panel.VerticalScroll.Maximum - panel.VerticalScroll.LargeChange + 1;
            Assert.InRange(boxes.Last().Bottom, 0, panel.ClientSize.Height);
        }

        [Fact]
        public void StoreDataValuesRecordsARowPerCallIntoTheActiveSeries()
        {
            var dc = Build(1, d => Legacy(d[0], 34))[0];
            // The sync creates the storage tables looked up next.
            src.SyncStorageColumns();
            var stored = src.StorageDataSet.Tables[box.TQDataTable.TableName];
            var time = src.StorageDataSet.Tables["TimeTable"];
            DataSeries first = src.ActiveSeries;
            src.NewData(Frame((34, 0x0148)), 1, 0, 0);
            // Each call appends one row per table to the active series, holding the values decoded
            // at that moment.
            src.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
            src.NewData(Frame((34, 0x0290)), 1, 0, 0);
            src.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
            Assert.Equal(2, first.RowCount);
            // The two stored rows hold 20.02 and then 40.04, matching the two frames.
            Assert.Equal(new[] { 20.02, 40.04 }, first.GetView(stored).Cast<DataRowView>().Select(r => Math.Round((double)r[dc.Field.ColumnName], 2)));
            var times = first.GetView(time).Cast<DataRowView>().Select(r => (double)r["RelativeTime"]).ToArray();
            // With system time, the first row's relative time is 0 and later rows count up from
            // it.
            Assert.True(times[0] == 0 && times[1] >= 0, string.Join(",", times));

            // Making a new series active directs later rows to it, and the first series keeps its
            // two rows.
            src.ActiveSeries = src.DataSeriesCollection.AddNewSeries();
            src.StoreDataValues(TQDataSource.StoreTimeEnum.SpecifiedTime, 5);
            Assert.Equal(1, src.ActiveSeries.RowCount);
            Assert.Equal(2, first.RowCount);
            // With SpecifiedTime, the given 5 is stored as the relative time.
            Assert.Equal(5.0, (double)src.ActiveSeries.GetView(time)[0]["RelativeTime"]);
            // The live table's row carries the current series number in its Series column, as a
            // short.
            Assert.Equal(src.SeriesNumber, (short)box.TQDataTable.Rows[0]["Series"]);

            // A renumbered series shows the rows of its new number; deleting an earlier series
            // keeps the active one.
            first.SeriesNumber = 9;
            // The first series now counts 0 rows: no stored row carries the number 9.
            Assert.Equal(0, first.RowCount);
            DataSeries second = src.ActiveSeries;
            // Deleting a series that is not active leaves the active series unchanged.
            src.DataSeriesCollection.DeleteSeries(first, true);
            Assert.Same(second, src.ActiveSeries);
        }

        [Fact]
        public void AssignedAxesOpenTheChartAndModifyCurvesChangesIt()
        {
            var d = Build(2, x => { Legacy(x[0], 34); Legacy(x[1], 36); });
            form.Show();
            src.SyncStorageColumns();
            // Field 0 reads 20.02 and field 1 reads 40.04, and the second stored row swaps them,
            // so the expected points below are easy to tell apart.
            src.NewData(Frame((34, 0x0148), (36, 0x0290)), 1, 0, 0);
            src.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
            src.NewData(Frame((34, 0x0290), (36, 0x0148)), 1, 0, 0);
            src.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
            // A chart window opened without curves offers the curve dialog at once.
            bool offered = false;
            // This is queued before the click because the curve dialog appears as soon as the
            // chart window opens.
            OnDialog(f => f.GetType().Name == "CurvesDialog", f => offered = true);
            Click(d[0], "Assign as x-axis");
            // The chart window does not block Click, so messages are pumped for up to 100 × 20 ms,
            // about two seconds, to let the timer tick.
            for (int i = 0; i < 100 && !offered; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(offered);
            Click(d[1], "Assign as y-axis");
            // Single would fail if an earlier chart window were still open, which is why the
            // finally block closes this one.
            Form chart = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "ChartForm");
            try
            {
                var pane = All(chart).OfType<ZedGraphControl>().Single().GraphPane;
                var curve = (TQLineItem)pane.CurveList.Single();
                Assert.Equal(d[1].Field.Caption, curve.Label);
                // X comes from field 0 and Y from field 1 for each stored row, giving (20.02,
                // 40.04) and then (40.04, 20.02).
                Assert.Equal(new[] { (20.02, 40.04), (40.04, 20.02) }, Enumerable.Range(0, curve.Points.Count)
                    .Select(i => (Math.Round(curve.Points[i].X, 2), Math.Round(curve.Points[i].Y, 2))));
                Assert.False(curve.IsY2Axis);
                OnDialog(f => f.GetType().Name == "CurvesDialog", f =>
                {
                    All(f).OfType<CheckBox>().Single(c => c.Text == "Right (Y2) axis").Checked = true;
                    All(f).OfType<CheckBox>().Single(c => c.Text == "Join points").Checked = false;
                });
                // The toolbar button opens the curve dialog modally. The queued action ticks the
                // two boxes, and the curve picks the changes up once the dialog closes.
                All(chart).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(t => t.Text == "Modify Curves").PerformClick();
                Assert.Null(dialogFault);
                Assert.True(curve.IsY2Axis);
                Assert.False(curve.Line.IsVisible);
            }
            finally
            {
                // The chart is a separate open form, so it is closed even when an assertion fails.
                chart.Close();
            }
        }

        [Fact]
        public void LayoutMementoRestoresSizesControlsAndCalculation()
        {
            var d = BuildAverage();
            form.Show();
            // The panel's own width is recorded in the memento and restored as 180.
            panel.Width = 180;   // docked left: the width is the panel's own
            d[0].Field.Caption = "Inlet";
            d[2].GaugeVisible = true;
            // The added group is saved as well and must reappear, with its user field, in the
            // second instance.
            ClickPanelMenu(panel, "Add &Group");
            var xml = new StringWriter();
            // The memento goes through XML and back, so only what survives XmlSerializer is
            // restored.
            new XmlSerializer(typeof(TQPanelMemento)).Serialize(xml, outer.CreateMemento());
            var memento = (TQPanelMemento)new XmlSerializer(typeof(TQPanelMemento)).Deserialize(new StringReader(xml.ToString()));

            // The second instance is built the same designer way and starts with no user group.
            // Disposing it frees its form and source.
            using (var other = new CoreTests())
            {
                var e = other.BuildAverage();
                // The memento is restored onto the second form and returns that instance's outer
                // panel.
                Assert.Same(other.outer, memento.ConstructReferencedOb(other.form));
                Assert.Equal(180, other.panel.Width);
                Assert.Equal("Inlet", e[0].Field.Caption);
                Assert.True(e[2].GaugeVisible);
                var user = other.panel.Controls.OfType<TQGroupBox>().Single(g => g.AddedByUserAtRuntime);
                Assert.Single(user.Controls.OfType<TQDataControl>(), c => c.AddedByUserAtRuntime);
                Assert.Same(other.src.TQDataSet, user.TQDataTable.DataSet);
                // The restored calculation still averages 1000 and 500 to 750.
                other.src.NewData(Frame((40, 16384), (42, 8192)), 1, 0, 0);
                Assert.Equal(750.0, (double)e[2].Field.DBValue, 6);
            }
        }

        /// <summary>
        /// Renders the control into a BMP and returns its bytes. Equal arrays mean identical
        /// rendering.
        /// </summary>
        static byte[] Pixels(Control c)
        {
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                var ms = new MemoryStream();
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                return ms.ToArray();
            }
        }

        // A two-field grid (LegacyGT at 34 and 36) and a text control (byte 5) in the group.
        (TQDataGridXHTML, TQTextDataControl) BuildGridAndText()
        {
            var grid = new TQDataGridXHTML();
            var text = new TQTextDataControl();
            // Build(0) adds no data controls. The grid and text control join the box during setup
            // and are counted as its only two children.
            Build(0, d =>
            {
                // Initialisation of these two starts inside Build but ends after Build's own
                // EndInit calls, so they finish initialising last.
                grid.BeginInit();
                text.BeginInit();
                grid.Title = "Temperatures";
                for (int i = 0; i < 2; i++)
                    grid.Fields.Add(new GridField { Caption = "T" + i, DataBitCount = 16, DataByteOffset = 34 + 2 * i, DataMultiplier = 200, ValueProcessing = DataValueType.LegacyGT });
                grid.MaxHeadersInGroup = 2;
                text.Field.Caption = "Status";
                text.Field.DataBitCount = 8;
                text.Field.DataByteOffset = 5;
                box.Controls.Add(grid);
                box.Controls.Add(text);
            });
            grid.EndInit();
            text.EndInit();
            return (grid, text);
        }

        [Fact]
        public void GridAndTextControlShowTheGroupsLiveValues()
        {
            var (grid, text) = BuildGridAndText();
            form.Show();
            var frame = Frame((34, 0x0148), (36, 0x0290));
            // The status byte at offset 5 is outside both 16-bit values.
            frame[5] = 42;
            src.NewData(frame, 1, 0, 0);
            Application.DoEvents();
            // T1 reads 0x0290 at 36, which gives 40.04.
            Assert.Equal(40.04, (double)grid.Fields[1].DBValue, 2);
            Assert.Equal("42", text.TextBox.Text);
            byte[] shown = Pixels(grid.Grid);
            src.NewData(Frame((34, 0x0290), (36, 0x0148)), 1, 0, 0);
            Application.DoEvents();
            // The second frame leaves byte 5 at zero, so the text becomes "0".
            Assert.Equal("0", text.TextBox.Text);
            Assert.NotEqual(shown, Pixels(grid.Grid));
            src.NewData(frame, 1, 0, 0);
            // Sending the first frame again renders pixel for pixel as before, with no message
            // pumping needed.
            Assert.Equal(shown, Pixels(grid.Grid));
            grid.ValuesPerHeader = 2;
            // Two values per header and one header per group move T1's value to row 4 and make the
            // box taller.
            grid.MaxHeadersInGroup = 1;   // T1's value is in row 4, and the box grows
            Assert.Equal(Pixels(grid.Grid), Pixels(grid.Grid));   // a new gradient, then the same reused
            Application.DoEvents();
            var repainted = new List<int>();
            // Only rows whose cell bounds fall inside the painted area are counted as repainted.
            grid.Grid.CellPainting += (s, e) => { if (e.ClipBounds.IntersectsWith(e.CellBounds)) repainted.Add(e.RowIndex); };
            src.NewData(Frame((34, 0x0290), (36, 0x0148)), 1, 0, 0);
            Application.DoEvents();
            // New data repaints row 4, where T1's value now is.
            Assert.Contains(4, repainted);
            form.Dispose();
            // Disposing the form also disposes the grid's inner grid.
            Assert.True(grid.Grid.IsDisposed);
        }

        // T0 (LegacyGT at 34) and T1 = 2 x T0 in a vertical grid.
        [Fact]
        public void VerticalGridShowsACalculatedField()
        {
            var grid = new TQDataGridXHTML();
            Build(0, d =>
            {
                grid.BeginInit();
                grid.Fields.Add(new GridField { Caption = "T0", DataBitCount = 16, DataByteOffset = 34, DataMultiplier = 200, ValueProcessing = DataValueType.LegacyGT });
                var eq = new TQEquation { EquationText = "A*2" };
                // T1 has only a calculation. Its reference is added after the field joins the
                // grid, as in BuildAverage.
                grid.Fields.Add(new GridField { Caption = "T1", Calculation = eq });
                eq.RefFieldsCollection.Add(new RefFieldItem { Field = grid.Fields[0], VariableName = 'A' });
                grid.MaxHeadersInGroup = 2;
                grid.GridDirection = TQDataGridXHTML.GridLayout.Vertical;
                box.Controls.Add(grid);
            });
            grid.EndInit();
            src.NewData(Frame((34, 0x0148)), 1, 0, 0);
            // T0 decodes 0x0148 to 20.02, and A*2 gives 40.04 in the vertical layout too.
            Assert.Equal(40.04, (double)grid.Fields[1].DBValue, 2);
        }

        // A grid straight on the form, its layout set before it has fields, and a field replaced.
        [Fact]
        public void GridOnAFormTakesItsLayoutFirstAndAReplacedField()
        {
            // The layout is set before any field exists.
            var grid = new TQDataGridXHTML { GridDirection = TQDataGridXHTML.GridLayout.Horizontal };
            var old = new GridField { Caption = "T0" };
            grid.Fields.Add(old);
            // Replacing the field through the indexer must detach the old one and attach the new
            // one to the grid's own table.
            grid.Fields[0] = new GridField { Caption = "T1" };
            form.Controls.Add(grid);
            form.Show();
            Assert.Null(old.Table);
            Assert.Same(grid.TQDataTable, grid.Fields[0].Table);
            Assert.Equal("T1", grid.Fields[0].Header.Text);
            // A grid without a group box still renders.
            Assert.NotEmpty(Pixels(grid.Grid));
        }

        // ---- Rules, branches and error paths the jobs rest on ----

        [Theory]
        [InlineData(1, 0, true)]    // the group's device and instance
        [InlineData(7, 0, true)]    // its alternative device id
        [InlineData(1, 1, false)]   // another instance of the device
        [InlineData(2, 0, false)]   // another device
        public void FramesAreRoutedByDeviceAlternativeIdAndInstance(int device, int instance, bool reached)
        {
            var dc = Build(1, d => Legacy(d[0], 34))[0];
            // The alternative id is set after Build, on the box's table.
            box.TQDataTable.DeviceIDAlternative = 7;
            src.NewData(Frame((34, 0x0148)), device, instance, 0);
            // A field that was reached holds a double; one that was not holds no double.
            Assert.Equal(reached, dc.Field.DBValue is double);
        }

        [Fact]
        public void FrameFromAnotherThreadIsHandledOnTheUiThread()
        {
            var dc = Build(1, d => Legacy(d[0], 34))[0];
            int uiThread = Thread.CurrentThread.ManagedThreadId, handledOn = -1;
            // Records the thread that processes the frame.
            box.TQDataTable.ProcessedNewData += sender => handledOn = Thread.CurrentThread.ManagedThreadId;
            var worker = new Thread(() => src.NewData(Frame((34, 0x0148)), 1, 0, 0));
            worker.Start();
            worker.Join();
            // After the worker finishes, the handler has not run yet: the frame was handed to the
            // UI thread rather than processed on the worker.
            Assert.Equal(-1, handledOn);
            // Pumping messages runs the queued processing on the test's UI thread.
            Application.DoEvents();
            Assert.Equal(uiThread, handledOn);
            Assert.Equal(20.02, (double)dc.Field.DBValue, 2);
        }

        [Fact]
        public void ShortFrameNullsTheFieldAndItsCalculation()
        {
            var d = BuildAverage();
            // The average of 1000 and 0 gives 500.
            src.NewData(Frame((40, 16384), (42, 0)), 1, 0, 0);
            Assert.Equal(500.0, (double)d[2].Field.DBValue, 6);
            // The 42-byte frame covers offsets 40 and 41 but not 42 and 43.
            src.NewData(new byte[42], 1, 0, 0);   // holds the first input, not the second
            Assert.Equal(DBNull.Value, d[1].Field.DBValue);
            // A missing input turns the calculated field to DBNull, and its pre-shift value
            // becomes 0.
            Assert.Equal(DBNull.Value, d[2].Field.DBValue);
            Assert.Equal(0.0, d[2].Field.PreShiftValue);
        }

        [Theory]
        [InlineData(NegativeValueType.NoNegatives, 0, 10, 0x3FE, 1022.0)]
        [InlineData(NegativeValueType.MostSignificantBit, 0, 10, 0x201, -1.0)]
        [InlineData(NegativeValueType.MostSignificantBit, 0, 10, 0x0C5, 197.0)]
        [InlineData(NegativeValueType.RegularSignedBinary, 0, 10, 0x3FF, -1.0)]
        [InlineData(NegativeValueType.RegularSignedBinary, 0, 10, 0x200, -512.0)]
        [InlineData(NegativeValueType.RegularSignedBinary, 3, 6, 0x3F, -1.0)]   // bits 3..8: spans two bytes
        public void RegularValuesDecodeTheirSign(NegativeValueType sign, int bitOffset, int bits, int raw, double expected)
        {
            var dc = Build(1, d =>
            {
                // Each case reads from byte 2 with multiplier 0.5 and offset 1, so the expected
                // value is decoded * 0.5 + 1: for -1 that is 0.5.
                d[0].Field.DataByteOffset = 2;
                d[0].Field.DataBitOffset = bitOffset;
                d[0].Field.DataBitCount = bits;
                d[0].Field.DataMultiplier = 0.5;
                d[0].Field.DataOffset = 1;
                d[0].Field.NegativeValue = sign;
            })[0];
            // The field's bits, most significant first, from bit bitOffset of byte 2.
            uint word = (uint)raw << (32 - bitOffset - bits);
            var frame = new byte[8];
            for (int i = 0; i < 4; i++)
                frame[2 + i] = (byte)(word >> (24 - 8 * i));
            src.NewData(frame, 1, 0, 0);
            Assert.Equal(expected * 0.5 + 1, (double)dc.Field.DBValue, 9);
        }

        [Theory]
        [InlineData(NegativeValueType.NoNegatives, 0x3FF, "over range")]
        [InlineData(NegativeValueType.MostSignificantBit, 0x1FF, "over range")]
        [InlineData(NegativeValueType.MostSignificantBit, 0x3FF, "under range")]
        [InlineData(NegativeValueType.RegularSignedBinary, 0x1FF, "over range")]
        [InlineData(NegativeValueType.RegularSignedBinary, 0x200, "under range")]
        [InlineData(NegativeValueType.RegularSignedBinary, 0x1FE, "510.00")]
        [InlineData(NegativeValueType.NoNegatives, unchecked((int)0xFF7FFFFF), "over range", DataValueType.PicBasic32bit)]
        [InlineData(NegativeValueType.NoNegatives, -1, "under range", DataValueType.PicBasic32bit)]
        public void RangeSentinelsShowOverAndUnderRange(NegativeValueType sign, int raw, string shown,
            DataValueType type = DataValueType.Regular)
        {
            // Regular fields are 10 bits wide and PicBasic32bit fields 32 bits. A 32-bit field
            // gets a shift of 0 below, so raw fills the word.
            int bits = type == DataValueType.PicBasic32bit ? 32 : 10;
            var dc = Build(1, d =>
            {
                d[0].Field.DataByteOffset = 0;
                d[0].Field.DataBitCount = bits;
                d[0].Field.ValueProcessing = type;
                d[0].Field.NegativeValue = sign;
                // With range checking on, sentinel raw values show as text instead of numbers. The
                // neighbouring case 0x1FE shows as the regular "510.00".
                d[0].Field.OverUnderRangeCheck = true;
            })[0];
            // The form is shown and messages pumped so that the text box receives the value.
            form.Show();
            uint word = (uint)raw << (32 - bits);
            // The 4-byte frame is written high byte first, with the field at bit 0 of byte 0.
            src.NewData(new[] { (byte)(word >> 24), (byte)(word >> 16), (byte)(word >> 8), (byte)word }, 1, 0, 0);
            Application.DoEvents();
            Assert.Equal(shown, dc.TextBox.Text);
        }


        [Fact]
        public void GridAndTextControlLayoutsRoundTrip()
        {
            var (grid, text) = BuildGridAndText();
            // The title, export flag, caption and large view are set after building, so only the
            // memento can carry them to the second instance.
            grid.Title = "Cooling";
            grid.Export = false;
            text.Field.Caption = "State";
            text.LargeView = true;
            var xml = new StringWriter();
            new XmlSerializer(typeof(TQPanelMemento)).Serialize(xml, outer.CreateMemento());
            var memento = (TQPanelMemento)new XmlSerializer(typeof(TQPanelMemento)).Deserialize(new StringReader(xml.ToString()));
            using (var other = new CoreTests())
            {
                var (grid2, text2) = other.BuildGridAndText();
                memento.ConstructReferencedOb(other.form);
                Assert.Equal("Cooling", grid2.Title);
                Assert.False(grid2.Export);
                Assert.Equal("State", text2.Field.Caption);
                Assert.True(text2.LargeView);
                // The box keeps exactly its grid and text control; restoring adds no duplicates.
                Assert.Equal(2, other.box.Controls.Count);
            }
        }

        [Fact]
        public void DeleteFieldIsRefusedForAFieldACalculationUses()
        {
            var d = BuildAverage();
            // Marking the control as user-added makes Delete field a candidate. d[0] is still
            // input A of the average.
            d[0].AddedByUserAtRuntime = true;
            form.Show();
            // The timer for this answer keeps polling if no message box appears.
            AnswerMessageBox(DialogResult.Yes);   // would confirm a deletion if one were asked
            Click(d[0], "Delete field");
            Assert.Null(dialogFault);
            // The control remains in the box and its field in the table, because the average still
            // references it.
            Assert.Contains(d[0], box.Controls.Cast<Control>());
            Assert.Same(box.TQDataTable, d[0].Field.Table);
        }

        [Fact]
        public void CustomiseShowsFewerPropertiesForADesignedField()
        {
            var designed = Build(1, d => Legacy(d[0], 34))[0];
            var user = AddUserField();
            form.Show();
            // Queues an action that collects the PropertyForm's row labels, opens the dialog
            // through the control's menu, and returns the labels sorted.
            string[] Rows(TQDataControl dc)
            {
                string[] rows = null;
                OnDialog(f => f is PropertyForm, f => rows = GridItems(f).Keys.OrderBy(k => k).ToArray());
                Click(dc, "Customise field");
                return rows;
            }
            // A designed field lists exactly these six rows.
            Assert.Equal(new[] { "Calculation Definition", "Caption", "Export this field", "Maximum", "Minimum", "Units" }, Rows(designed));
            // A user field also offers Decimal Places.
            Assert.Contains("Decimal Places", Rows(user));
        }
    }
}
