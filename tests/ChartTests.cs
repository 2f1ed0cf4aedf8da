/*
 * Each test builds a data source with recorded readings through Source, opens the chart the way a
 * field's menu does, then invokes the form's private toolbar handlers by reflection through Call.
 * Opening a modal dialog blocks the caller, so OnModal arms a WinForms timer first; its tick runs
 * inside the dialog's message loop, acts on the dialog, and stores any exception in the shared
 * static failure, which Call rethrows once the handler returns. Dispose closes every form still
 * open so no window carries over to the next test.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELNODOR.Data;
using ELNODOR.UI.Chart;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The chart window as a field's "Assign as ..." menu opens it (TQDataSource.AssignFieldToChart),
    /// over recorded readings x = 0..9 of a line, a quadratic and two exponentials with asymptote 5.
    /// Its commands run through the handlers its toolbar calls; modal dialogs are driven from a timer.
    /// </summary>
    public class ChartTests : IDisposable
    {
        /// <summary>
        /// Names[i] pairs with Fn[i] and column 0 is x itself, so for curve number column (1 to 4)
        /// Fn[column] gives its expected y.
        /// </summary>
        static readonly string[] Names = { "x", "line", "quad", "grow", "below" };
        /// <summary>
        /// Worked values at x = 9: line gives 19 and quad gives 1 - 18 + 40.5 = 23.5.
        /// </summary>
        static readonly Func<double, double>[] Fn = { x => x, x => 2 * x + 1, x => 1 - 2 * x + 0.5 * x * x, x => 5 + 2 * Math.Exp(0.3 * x), x => 5 - 2 * Math.Exp(0.3 * x) };
        /// <summary>
        /// Lets reflection reach non-public members such as OnMouseDown and the form's *_Click
        /// handlers.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Series 1 has 10 readings; a second series, when asked for, has readings at x = 10, 11, ...
        /// </summary>
        static TQDataSource Source(int series2Rows)
        {
            var ds = new TQDataSource();
            var t = new TQDataTable { TableName = "Engine", Caption = "Engine" };
            foreach (string n in Names)
                t.Columns.Add(new TQField(typeof(double)) { ColumnName = n, Caption = n, Units = "(V)" });
            t.TQDataSource = ds;
            ds.SyncStorageColumns();
            // One pass per series; on the second pass a new series is added and made active, so
            // its rows land there and the chart later opens on it.
            for (int s = 0; s < (series2Rows > 0 ? 2 : 1); s++)
            {
                if (s == 1)
                    ds.ActiveSeries = ds.DataSeriesCollection.AddNewSeries();
                for (int r = 0; r < (s == 0 ? 10 : series2Rows); r++)
                {
                    for (int i = 0; i < Names.Length; i++)
                        t.Rows[0][i + 2] = Fn[i](r + 10 * s);
                    ds.StoreDataValues(TQDataSource.StoreTimeEnum.SystemTime, 0);
                }
            }
            return ds;
        }

        static Form OpenChart(TQDataSource ds, params string[] ys)
        {
            DataTable live = ds.TQDataSet.Tables["Engine"];
            // x must be assigned before the y fields are added.
            ds.AssignFieldToChart((TQField)live.Columns["x"], TQDataSource.ChartAxis.xAxis, false, false);
            foreach (string y in ys)
                ds.AssignFieldToChart((TQField)live.Columns[y], TQDataSource.ChartAxis.yAxis, true, true);
            Form form = Get<Form>(ds, "chartForm");
            // Pumps pending messages so the new chart window is shown and laid out before the test
            // reads it.
            Application.DoEvents();
            return form;
        }

        static TQChart Chart(Form form) => Get<TQChart>(form, "chart");

        /// <summary>
        /// Written by an OnModal tick and read by the next Call; cleared on read so one failure is
        /// reported only once.
        /// </summary>
        static Exception failure;

        /// <summary>
        /// Calls a member as the UI does, then throws what went wrong in a dialog it opened.
        /// </summary>
        static void Call(object o, string method, params object[] args)
        {
            // Returns only after any modal dialog the method opened has closed, which is why
            // failure is read afterwards.
            o.GetType().GetMethod(method, Any).Invoke(o, args);
            Exception e = failure;
            failure = null;
            if (e != null)
                throw e;
        }

        /// <summary>
        /// Depth-first search by Text, checking root before its children; texts keep their mnemonic
        /// ampersands, e.g. "Ca&amp;lculate", and null means no match.
        /// </summary>
        static Control Find(Control root, string text) =>
            root.Text == text ? root : root.Controls.Cast<Control>().Select(c => Find(c, text)).FirstOrDefault(c => c != null);

        /// <summary>
        /// PerformClick is called by reflection, so a failure in a nested dialog also surfaces
        /// through failure.
        /// </summary>
        static void Click(Control root, string text) => Call(Find(root, text), "PerformClick");

        /// <summary>
        /// Runs act on the next modal dialog (of that class when named) once it is open.
        /// </summary>
        static void OnModal(Action<Form> act, string type = null)
        {
            // Polls every 300 ms until the dialog exists, because it only appears after the
            // blocking call has started.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // LastOrDefault takes the most recently opened matching modal form, which is the
                // innermost when dialogs are nested.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && (type == null || x.GetType().Name == type));
                if (f == null)
                    return;
                // Disposed before act runs, so each OnModal handles exactly one dialog.
                timer.Dispose();
                try { act(f); }
                catch (Exception e)
                {
                    failure = e;
                    // Closing the dialog lets the blocked call return, so Call can rethrow the
                    // stored exception.
                    f.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            // Copied with ToList because closing a form changes OpenForms while it is enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Close();
        }

        /// <summary>
        /// setting goes to polyUpDown for Polynomial and to exponentUpDown otherwise; the fit's Tag
        /// is its source curve, its last X is 9 because readings run x = 0..9, and each point
        /// matches Fn to 6 decimals.
        /// </summary>
        [Theory]
        [InlineData(1, "Straight Line", 0, "y = 2.x + 1")]
        [InlineData(2, "Polynomial", 2, "y = 1 - 2.x + 0.5.x<sup>2</sup>")]
        [InlineData(3, "Exponential", 5, "y = 5 + 2.e<sup>0.3x</sup>")]
        [InlineData(4, "Exponential", 5, "y = 5 - 2.e<sup>0.3x</sup>")]
        public void BestFitLineAddsTheFittedCurveWithItsEquation(int column, string type, double setting, string label)
        {
            Form form = OpenChart(Source(0), "line", "quad", "grow", "below");
            OnModal(d =>
            {
                Get<ListBox>(d, "curvesListBox").SelectedIndex = column - 1;
                Click(d, type);
                Get<NumericUpDown>(d, type == "Polynomial" ? "polyUpDown" : "exponentUpDown").Value = (decimal)setting;
                Click(d, "Ca&lculate");
            }, "BestFitDialog");
            Call(form, "bestFitCommand_Click", null, EventArgs.Empty);

            var curves = Chart(form).GraphPane.CurveList;
            var fit = (TQLineItem)curves.Last();
            Assert.Same(curves[column - 1], fit.Tag);
            Assert.Equal(label, fit.Label);
            Assert.Equal(9, fit.Points[fit.Points.Count - 1].X);
            for (int i = 0; i < fit.Points.Count; i++)
                Assert.Equal(Fn[column](fit.Points[i].X), fit.Points[i].Y, 6);
        }

        /// <summary>
        /// Page Setup, then Print to the PDF printer, Print Preview and Print again: each page goes
        /// where it was asked for (Mono's dialogs leave their print controllers on the document).
        /// </summary>
        [Fact]
        public void PrintWritesAPdfAndPreviewShowsThePage()
        {
            Form form = OpenChart(Source(0), "line");
            var doc = Get<PrintDocument>(form, "printDocument1");
            int printed = 0, previewed = 0;
            // Counts a page as previewed or printed by whether the document's print controller is
            // a preview controller when the page is drawn.
            doc.PrintPage += (s, e) => { if (doc.PrintController.IsPreview) previewed++; else printed++; };
            // Files that appear in this folder after the snapshot are taken as the PDF printer's
            // output.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(dir);
            string[] before = Directory.GetFiles(dir);

            // Page Setup and Print are each accepted with OK.
            OnModal(d => Click(d, "OK"));
            Call(form, "pageSetupCommand_Click", null, EventArgs.Empty);
            OnModal(d => Click(d, "OK"));
            Call(form, "printChartCommand_Click", null, EventArgs.Empty);
            OnModal(d =>
            {
                // The preview page is made when the dialog first paints.
                for (int i = 0; i < 50 && previewed == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                d.Close();
            }, "PrintPreviewDialog");
            Call(form, "previewChartCommand_Click", null, EventArgs.Empty);
            // After one print and one preview each counter is 1, so the preview did not reach the
            // printer.
            Assert.Equal(1, printed);
            Assert.Equal(1, previewed);
            OnModal(d => Click(d, "OK"));
            Call(form, "printChartCommand_Click", null, EventArgs.Empty);
            Assert.Equal(2, printed);

            // Waits up to 60 × 0.5 s = 30 s for both PDFs, since they are written after the print
            // call returns.
            for (int i = 0; i < 60 && Directory.GetFiles(dir).Except(before).Count() < 2; i++)
                Thread.Sleep(500);
            string[] pdfs = Directory.GetFiles(dir).Except(before).ToArray();
            Assert.Equal(2, pdfs.Length);
            Assert.All(pdfs, p => Assert.StartsWith("%PDF", File.ReadAllText(p).Substring(0, 4)));
            foreach (string p in pdfs)
                File.Delete(p);
        }

        static void Drag(Control c, float x0, float y0, float x1, float y1)
        {
            // Positions are fractions of the plot rectangle: with Left 50 and Width 400, x0 = 0.2
            // gives pixel 130; y grows downward, so 0.8 to 0.3 moves upward.
            RectangleF r = ((TQChart)c).GraphPane.Chart.Rect;
            int ax = (int)(r.Left + r.Width * x0), ay = (int)(r.Top + r.Height * y0), bx = (int)(r.Left + r.Width * x1), by = (int)(r.Top + r.Height * y1);
            // A press, a single move and a release make up the whole drag.
            Call(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, ax, ay, 0));
            Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, bx, by, 0));
            Call(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, bx, by, 0));
        }

        [Fact]
        public void DrawModeDrawsTheUserLineAndZoomModeZooms()
        {
            Form form = OpenChart(Source(0), "line");
            TQChart chart = Chart(form);
            DrawZoomRadio radio = Get<ToolStripDrawZoomRadio>(form, "toolStripDrawZoomRadio1").RadioBox;
            ((RadioButton)Find(radio, "Draw")).Checked = true;
            Assert.True(chart.IsDrawStraightLine);
            Drag(chart, 0.2f, 0.8f, 0.7f, 0.3f);
            var line = (TQLineItem)chart.GraphPane.CurveList[0];
            // The drawn line has no source field, so it carries no Tag.
            Assert.Null(line.Tag);
            // Label shaped as "y = slope(x) + intercept", where the "+ " is optional.
            Assert.Matches(@"^y = \S+\(x\) (\+ )?\S+$", line.Label);

            ((RadioButton)Find(radio, "Zoom")).Checked = true;
            Assert.False(chart.IsDrawStraightLine);
            double max = chart.GraphPane.XAxis.Scale.Max;
            Drag(chart, 0.2f, 0.2f, 0.5f, 0.6f);
            // A zoom box spanning 0.2 to 0.5 of the width lowers the X maximum.
            Assert.True(chart.GraphPane.XAxis.Scale.Max < max);
            Call(form, "fitPointsCommand_Click", null, EventArgs.Empty);
            // Fit Points restores exactly the maximum from before the zoom.
            Assert.Equal(max, chart.GraphPane.XAxis.Scale.Max);
        }

        /// <summary>
        /// Removing a fitted curve in Modify Curves takes its fit along; a new x field ("Assign as
        /// x-axis") drops the other fit and the user line, which stay at the old x values.
        /// </summary>
        [Fact]
        public void RemovingACurveOrChangingTheXFieldDropsTheStaleFits()
        {
            var ds = Source(0);
            Form form = OpenChart(ds, "line", "quad");
            TQChart chart = Chart(form);
            var curves = chart.GraphPane.CurveList;
            // Fits each field curve in turn; no fit type is clicked, so the dialog's default type
            // is used.
            foreach (int i in new[] { 0, 1 })
            {
                OnModal(d => { Get<ListBox>(d, "curvesListBox").SelectedIndex = i; Click(d, "Ca&lculate"); }, "BestFitDialog");
                Call(form, "bestFitCommand_Click", null, EventArgs.Empty);
            }
            ((RadioButton)Find(Get<ToolStripDrawZoomRadio>(form, "toolStripDrawZoomRadio1").RadioBox, "Draw")).Checked = true;
            Drag(chart, 0.2f, 0.8f, 0.7f, 0.3f);
            // The drawn line takes index 0, as in the draw test, so index 1 is the line field's
            // curve.
            var line = curves[1];
            // Two field curves, two fits and the drawn line.
            Assert.Equal(5, curves.Count);

            OnModal(d =>
            {
                Get<ListBox>(d, "curvesList").SelectedItem = line;
                Click(d, "Remove");
                Click(d, "Close");
            }, "CurvesDialog");
            Call(form, "curveDialogCommand_Click", null, EventArgs.Empty);
            Assert.Equal(3, curves.Count);
            // Removing the curve also removes the fit tagged with it: 5 - 2 = 3.
            Assert.DoesNotContain(curves, c => c == line || c.Tag == line);

            ((TQField)ds.TQDataSet.Tables["Engine"].Columns["grow"]).AssignChartXAxis(null, EventArgs.Empty);
            // Only the quad field's curve is left; its fit and the drawn line were computed
            // against the old x.
            Assert.Equal("quad", ((TQField)Assert.Single(curves).Tag).ColumnName);
        }

        [Fact]
        public void SeriesSelectorShowsTheChosenSeries()
        {
            // With 4 readings in series 2, which is active, the chart opens on series 2.
            Form form = OpenChart(Source(4), "line");
            ComboBox combo = Get<ToolStripComboBox>(form, "toolStripComboBox1").ComboBox;
            Assert.Equal(new[] { "Data Series 1", "Data Series 2" }, combo.Items.Cast<string>());
            Assert.Equal(4, Chart(form).GraphPane.CurveList[0].Points.Count);
            combo.SelectedIndex = 0;
            var points = Chart(form).GraphPane.CurveList[0].Points;
            Assert.Equal(10, points.Count);
            // Series 1 has x = 0..9, so its last line value is 2 * 9 + 1 = 19.
            Assert.Equal(19, points[9].Y);
            Assert.Equal("Chart - Data Series 1", form.Text);
        }

        [Fact]
        public void ViewRecordedDataShowsTheActiveSeriesRows()
        {
            Form form = OpenChart(Source(4), "line");
            Call(form, "dataTableCommand_Click", null, EventArgs.Empty);
            // The window title names the active series.
            Form view = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Recorded Data - Data Series 2");
            var tabs = (TabControl)view.Controls[0];
            tabs.SelectedIndex = 1;
            // Pumps messages so the newly selected tab shows its bound grid.
            Application.DoEvents();
            var grid = (DataGridView)tabs.TabPages[1].Controls[0];
            Assert.Equal(4, grid.RowCount);
            // Row 3 of series 2 has x = 13, giving line = 27.
            Assert.Equal(27.0, ((DataRowView)grid.Rows[3].DataBoundItem)["line"]);
        }

        [Fact]
        public void ModifyCurvesAddsTheFieldPickedInTheTree()
        {
            var ds = Source(0);
            Form form = OpenChart(ds, "line");
            // Taken from StorageDataSet because the tree's node Tags are matched by reference
            // against it.
            var quad = (TQField)ds.StorageDataSet.Tables["Engine"].Columns["quad"];
            OnModal(curves =>
            {
                // Armed inside the outer dialog before Add Y is clicked, so it catches the
                // AddCurveDialog that click opens.
                OnModal(pick =>
                {
                    var tree = (TreeView)Get<FieldTreeView>(pick, "FieldsTree").Controls.Cast<Control>().Single(c => c is TreeView);
                    // A double-click on the table's node, as to fold it, leaves the dialog open.
                    Cursor.Position = tree.PointToScreen(new Point(tree.Nodes[0].Bounds.X + 2, tree.Nodes[0].Bounds.Y + 2));
                    Call(tree, "OnDoubleClick", EventArgs.Empty);
                    Assert.Equal(DialogResult.None, pick.DialogResult);
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Tag == quad);
                    Click(pick, "&OK");
                }, "AddCurveDialog");
                Click(curves, "Add Y...");
                Click(curves, "Close");
            }, "CurvesDialog");
            Call(form, "curveDialogCommand_Click", null, EventArgs.Empty);
            // The picked field is added as a curve on the primary y axis.
            Assert.Contains(Chart(form).GraphPane.CurveList, c => c.Tag == quad && !c.IsY2Axis);
        }
    }
}
