/*
 * Drives the GT100RS module window in this process through its menus and controls, checking timed
 * capture, saving and reopening recorded data, and saving and restoring layouts. Each test gets
 * its own temporary folder as the working directory, plus a 50 ms timer that reads the text of
 * each visible message box and closes it. Dialogs therefore never block, and their texts can be
 * asserted in the order they appeared. Dispose stops the timer, closes the open forms, ends the
 * rig process if one was started, and then restores and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppSelect;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.Forms;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The main window's recording jobs: the timed capture dialog (with the rig stand-in on COM1 in a
    /// temporary working folder), recorded data files and layout files.
    /// </summary>
    public class FileTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps the folders of different tests apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the window thread and only while messages are pumped, so
        /// boxes are closed during PumpUntil or DoEvents.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        private Process rig;

        public FileTests()
        {
            IDEHelper.DesignTime = false;
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // Every message box is read and closed.
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The private text field is read by reflection, and texts are appended in the
                    // order the boxes are found.
                    messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
            // ToList takes a copy, because closing a form removes it from OpenForms during the
            // loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Close();
            // Forms are closed before the rig is killed, so communication has stopped before the
            // rig ends.
            if (rig != null)
            {
                rig.Kill();
                rig.WaitForExit();
                rig.Dispose();
            }
            // The working directory is restored before the folder is deleted.
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        private static void Menu(Form form, string text)
        {
            // Only the first level of each top menu's drop-down is searched. The text must match
            // exactly, including the & mnemonic, and Single throws on zero matches or several.
            form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == text).PerformClick();
        }

        private static GT100RSForm Open()
        {
            GT100RSForm form = new GT100RSForm(new AppEnumerator());
            // DoEvents lets the shown window finish its pending work before the test touches its
            // controls.
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void TimedCaptureRecordsFiveReadingsAtHalfASecondIntoANewSeriesEachStart()
        {
            rig = StartRig(dir, 1, "");
            // Closed by Dispose, which stops communication before the rig ends.
            GT100RSForm form = Open();
            TQDataSource source = Get<TQDataSource>(form, "tqDataSource1");
            Menu(form, "Timed &Data Capture...");
            CaptureTimerForm capture = form.OwnedForms.OfType<CaptureTimerForm>().Single();
            Button start = Get<Button>(capture, "startBtn");
            StatusBarPanel count = Get<StatusBarPanel>(capture, "statusBarPanel2");
            // Under Mono right-aligned digits sit under the spin buttons, so neither box may be right-aligned.
            Assert.All(new[] { "numericUpDown1", "limitUpDown" }, n => Assert.NotEqual(HorizontalAlignment.Right, Get<NumericUpDown>(capture, n).TextAlign));

            // The first start comes before StartComms, so capture is refused with a message
            // instead of recording.
            start.PerformClick();
            Assert.True(PumpUntil(() => messages.Count == 1, 2000));
            Assert.Equal("Device not connected", messages[0]);

            form.StartComms();
            // The readings table is taken to be the first one with more than two columns, and the
            // wait lasts until its column 2 holds a double.
            TQDataTable ambient = (TQDataTable)source.TQDataSet.Tables.Cast<DataTable>().First(t => t.Columns.Count > 2);
            Assert.True(PumpUntil(() => ambient.Rows[0][2] is double, 3000));
            Get<NumericUpDown>(capture, "numericUpDown1").Value = 0.5m;
            Get<RadioButton>(capture, "radioStopAfterButton").Checked = true;
            // An interval of 0.5 s with a limit of 5 stops the capture after five rows.
            Get<NumericUpDown>(capture, "limitUpDown").Value = 5;
            start.PerformClick();
            Assert.True(PumpUntil(() => messages.Count == 2, 8000));
            Assert.Equal("Data recording complete.", messages[1]);
            Assert.Equal("Data rows in Series: 5", count.Text);
            DataSeries first = source.ActiveSeries;
            double[] times = first.GetView(source.StorageDataSet.Tables["TimeTable"]).Cast<DataRowView>().Select(r => (double)r["RelativeTime"]).ToArray();
            // Each time is compared with 0.5*i within ±0.2 s: the fifth reading, expected at 2.0
            // s, is accepted from 1.8 to 2.2 s.
            Assert.All(times.Select((t, i) => t - 0.5 * i), d => Assert.InRange(d, -0.2, 0.2));
            Assert.Equal("RelativeTime", source.ChartXField.ColumnName);
            // Shown with the interval's one decimal place: 0.0, 0.5, 1.0, ...
            Assert.Equal(1, source.ChartXField.DecimalPlaces);
            // Readings of the rig, not empty rows.
            Assert.All(first.GetView(source.StorageDataSet.Tables[ambient.TableName]).Cast<DataRowView>(), r => Assert.IsType<double>(r[2]));

            // A second start with a limit of 1 must open a new series, leaving the first series
            // with its 5 rows.
            Get<NumericUpDown>(capture, "limitUpDown").Value = 1;
            start.PerformClick();
            Assert.True(PumpUntil(() => messages.Count == 3, 3000));
            Assert.Equal(2, source.DataSeriesCollection.SeriesCollection.Count);
            Assert.NotSame(first, source.ActiveSeries);
            Assert.Equal("Data rows in Series: 1", count.Text);
            Assert.Equal(5, first.RowCount);
        }

        /// <summary>
        /// The recorded series (name, number, start, rows) and every stored value with the decimal places the
        /// series' history gives it.
        /// </summary>
        private static string[] Recorded(TQDataSource source)
        {
            // Doubles are written with the round-trip R format, so equal arrays mean exactly equal
            // values. The decimal places are looked up by table index, column index and the row's
            // first column read as int. Comparing two such arrays checks a reload value by value,
            // in series order.
            DataTable[] tables = source.StorageDataSet.Tables.Cast<DataTable>().ToArray();
            return source.DataSeriesCollection.SeriesCollection.Cast<DataSeries>().SelectMany(s =>
                new[] { s.SeriesName + " " + s.SeriesNumber + " " + s.StartTime.Ticks + " " + s.RowCount + " " + (s == source.ActiveSeries) }.Concat(
                tables.SelectMany((t, ti) => s.GetView(t).Cast<DataRowView>().Select(r => t.TableName + ": " + string.Join(" ",
                    t.Columns.Cast<DataColumn>().Select((c, ci) => (r[ci] is double d ? d.ToString("R") : r[ci].ToString()) + "/" + s.DecimalPlaces(ti, ci, (int)r[0]))))))).ToArray();
        }

        [Fact]
        public void SavedRecordingOpensAgainWithItsSeriesRowsAndValuesAlsoAsTheStartArgument()
        {
            string file = Path.Combine(dir, "run.dts");
            string[] saved;
            using (GT100RSForm form = Open())
            {
                TQDataSource source = Get<TQDataSource>(form, "tqDataSource1");
                // The ambient field is found by its caption, and Single fails unless exactly one
                // control has it.
                TQField ta = All(form).OfType<TQDataControl>().Single(c => c.Field.Caption == "Ta - Ambient air").Field;
                // A user group: a window opening the file without it gets its table too.
                TQPanelGroup panel = Get<TQPanelGroup>(form, "tqPanelGroup2");
                // The private add-group handler is invoked with a null sender, just as the panel's
                // menu would call it.
                typeof(TQPanelGroup).GetMethod("MenuAddGroupClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
                TQField user = panel.Controls.OfType<TQGroupBox>().Single(g => g.AddedByUserAtRuntime).Controls.OfType<TQDataControl>().Single().Field;
                user.Table.Rows[0][user] = 7.5;
                // Syncing after the value is written gives the storage a column for the new user
                // field before anything is stored.
                source.SyncStorageColumns();
                // Values run 20.125, 20.458…, up to 21.458, at times 0.0 to 0.4. Decimal places
                // become 3 before the third store, so rows differ in history. A new series before
                // the fourth store puts rows 0–2 in the first series and rows 3–4 in the second.
                for (int i = 0; i < 5; i++)
                {
                    if (i == 2)
                        ta.DecimalPlaces = 3;
                    if (i == 3)
                        source.ActiveSeries = source.DataSeriesCollection.AddNewSeries();
                    ta.Table.Rows[0][ta] = 20.125 + i / 3.0;
                    source.StoreDataValues(TQDataSource.StoreTimeEnum.SpecifiedTime, i * 0.1);
                }
                saved = Recorded(source);
                form.SaveFile(file);
                // A series and row added after saving must vanish on load, which shows that
                // LoadFile replaces the data and does not merge with it.
                source.ActiveSeries = source.DataSeriesCollection.AddNewSeries();
                source.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);

                form.LoadFile(file);
                Assert.Equal(saved, Recorded(source));
            }
            // As Main opens its argument.
            AppEnumerator app = new AppEnumerator();
            // A fresh AppEnumerator loads the file before its form is shown, so the saved user
            // group's table must come from the file.
            Assert.True(app.CreateNewAppForm(new ModuleFinder().GetFormRef(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GT100RS.dll"))));
            app.LoadFile(file);
            using (Form form = app.CurrentActiveForm)
            {
                form.Show();
                Assert.Equal(saved, Recorded(Get<TQDataSource>(form, "tqDataSource1")));
            }
        }

        [Fact]
        public void LayoutBringsBackSizesAndUserGroupsWithTheirCalculationAndIsRefusedForAnotherModule()
        {
            string file = Path.Combine(dir, "gt.lay");
            MethodInfo addGroup = typeof(TQPanelGroup).GetMethod("MenuAddGroupClick", BindingFlags.NonPublic | BindingFlags.Instance);
            using (GT100RSForm form = Open())
            {
                form.Size = new System.Drawing.Size(1100, 760);
                // The splitter position of 300 is read back after restore as the width of
                // tqPanelGroup5.
                Get<TQSplitter>(form, "tqSplitter4").SplitPosition = 300;
                TQPanelGroup panel = Get<TQPanelGroup>(form, "tqPanelGroup2");
                addGroup.Invoke(panel, new object[] { null, EventArgs.Empty });
                Thread.Sleep(20);
                addGroup.Invoke(panel, new object[] { null, EventArgs.Empty });
                TQGroupBox[] user = panel.Controls.OfType<TQGroupBox>().Where(g => g.AddedByUserAtRuntime).ToArray();
                user[0].ManuAddUserField();
                user[0].Controls.OfType<TQDataControl>().First().Field.Caption = "Doubled";
                // The first group's field uses the second group's, whose table a restore adds later.
                TQEquation eq = new TQEquation { EquationText = "2*B" };
                user[0].Controls.OfType<TQDataControl>().First().Field.Calculation = eq;
                // The variable B is bound to the second user group's field.
                eq.RefFieldsCollection.Add(new RefFieldItem { Field = user[1].Controls.OfType<TQDataControl>().Single().Field, VariableName = 'B' });
                form.SaveLayout(file);
            }
            using (GT100RSForm form = Open())
            {
                form.LoadLayout(file);
                Assert.Equal(new System.Drawing.Size(1100, 760), form.Size);
                Assert.Equal(300, Get<TQPanelGroup>(form, "tqPanelGroup5").Width);
                TQGroupBox[] user = Get<TQPanelGroup>(form, "tqPanelGroup2").Controls.OfType<TQGroupBox>().Where(g => g.AddedByUserAtRuntime).ToArray();
                // The first group holds the added User Field renamed Doubled plus one more User
                // Field; the second group holds only its own.
                Assert.Equal(new[] { "Doubled,User Field", "User Field" }, user.Select(g => string.Join(",", g.Controls.OfType<TQDataControl>().Select(c => c.Field.Caption))));
                TQField b = user[1].Controls.OfType<TQDataControl>().Single().Field;
                b.Table.Rows[0][b] = 4.0;
                // Setting B to 4 yields 2*4 = 8, which shows the calculation and its reference
                // survived the restore.
                Assert.Equal(8.0, (double)user[0].Controls.OfType<TQDataControl>().First().Field.DBValue, 6);
            }
            using (VDASBaseForm other = new VDASBaseForm(new AppEnumerator()))
                other.SaveLayout(file);
            using (GT100RSForm form = Open())
            {
                System.Drawing.Size size = form.Size;
                form.LoadLayout(file);
                Assert.Equal("The layout file was saved for a different VDAS product", messages.Single());
                Assert.Equal(size, form.Size);
            }
        }

        [Theory]
        [InlineData(1, "The layout file was saved using an newer version of this form, you should install the latest version of VDAS.")]
        [InlineData(-1, "The layout file was saved using an outdated version of this form, it can not be loaded.")]
        public void LayoutOfAnotherVersionIsRefused(int version, string message)
        {
            string file = Path.Combine(dir, "gt.lay");
            using (GT100RSForm form = Open())
            {
                form.SaveLayout(file);
                // The saved version 0 is rewritten to +1 or -1. The Replace needs the exact text
                // <LayoutVersion>0<, or nothing changes and the test fails.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<LayoutVersion>0<", "<LayoutVersion>" + version + "<"));
                // The size is changed after saving, so an unchanged 900x700 shows the refused
                // layout applied nothing.
                form.Size = new System.Drawing.Size(900, 700);
                form.LoadLayout(file);
                Assert.Equal(message, messages.Single());
                Assert.Equal(new System.Drawing.Size(900, 700), form.Size);
            }
        }
    }
}
