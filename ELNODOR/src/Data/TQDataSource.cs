using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MathNet.Numerics;
using ZedGraph;

namespace ELNODOR.Data
{
    /// <summary>
    /// The program's data: the live DataSet of field-group tables (one row each) fed with device
    /// frames by NewData, and the recording copy StorageDataSet, whose rows are grouped in data
    /// series. It also opens the chart and the table view of the recorded data.
    /// </summary>
    public class TQDataSource : Component
    {
        // Column positions in a scope-trace table (see the TQDataTable(TraceParams) constructor).
        public const int TRACE_COL_RECORDED_ID_INDEX = 2;
        public const int TRACE_COL_X_INTERVAL_INDEX = 3;
        public const int TRACE_COL_X_UNITS_INDEX = 4;
        public const int TRACE_COL_Y_UNITS_INDEX = 5;
        public const int TRACE_TABLE_EXTRA_COLS = 6;

        public delegate void NewDataDelegate(byte[] data, int deviceID, int deviceInstance, int port);

        public enum ChartAxis { xAxis, yAxis, y2Axis }

        /// <summary>
        /// Where StoreDataValues takes the relative time from: the system clock, or its time
        /// argument.
        /// </summary>
        public enum StoreTimeEnum { SystemTime, SpecifiedTime }

        private DataSet tqDataSet = new DataSet("TQDataSet");
        private DataSet storageDataSet = new DataSet("StorageDataSet");
        private TQDataTable timeTable = new TQDataTable();
        private TQField timeField = new TQField(typeof(double));
        private SeriesList seriesList;
        private TQField chartXField;
        private ChartForm chartForm;
        private ColorSymbolRotator rotator = new ColorSymbolRotator();
        private string helpFile = "";
        // Frames that arrive on another thread are passed to the thread that created this source.
        private SynchronizationContext uiContext = SynchronizationContext.Current;
        private int uiThreadId = Thread.CurrentThread.ManagedThreadId;

        public TQDataSource()
        {
            timeTable.TableName = "TimeTable";
            timeTable.Caption = "Time";
            timeTable.Rows.Clear();
            timeField.ColumnName = "RelativeTime";
            timeField.Caption = "Relative Time";
            timeField.Units = "(s)";
            timeTable.Columns.Add(timeField);
            // TimeTable is the first table, so DataSeries.RowCount counts the stored readings.
            storageDataSet.Tables.Add(timeTable);
            seriesList = new SeriesList(storageDataSet);
            seriesList.SetActiveSeries(seriesList.AddNewSeries());
        }

        [Browsable(false)]
        public DataSet TQDataSet
        {
            get { return tqDataSet; }
        }

        [Browsable(false)]
        public DataSet StorageDataSet
        {
            get { return storageDataSet; }
        }

        [Browsable(false)]
        public SeriesList DataSeriesCollection
        {
            get { return seriesList; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSeries ActiveSeries
        {
            get { return seriesList.ActiveSeries(); }
            set
            {
                seriesList.SetActiveSeries(value);
                foreach (DataTable t in tqDataSet.Tables)
                    if (t.Rows.Count > 0)
                        t.Rows[0][1] = SeriesNumber;
                if (chartForm != null)
                {
                    chartForm.PopulateComboBox(true);
                    RefreshChart();
                }
            }
        }

        [Browsable(false)]
        public short SeriesNumber
        {
            get { return ActiveSeries == null ? (short)0 : ActiveSeries.SeriesNumber; }
        }

        /// <summary>
        /// Set when field settings changed and need saving.
        /// </summary>
        [DefaultValue(false)]
        public bool FieldPropertyChanged { get; set; }

        [DefaultValue("")]
        public string HelpFile
        {
            get { return helpFile; }
            set { helpFile = value ?? ""; }
        }

        [DefaultValue(null)]
        public Icon Icon { get; set; }

        [DefaultValue("Segoe UI")]
        public string DefaultHeaderFontName { get; set; } = "Segoe UI";

        /// <summary>
        /// The storage field on the chart's x-axis; null until one is assigned.
        /// </summary>
        [Browsable(false)]
        public TQField ChartXField
        {
            get { return chartXField; }
        }

        /// <summary>
        /// Passes a device frame to each top-level group table of that device and instance (their
        /// nested groups follow), on the thread that created this source.
        /// </summary>
        public void NewData(byte[] data, int deviceID, int deviceInstance, int port)
        {
            if (uiContext != null && Thread.CurrentThread.ManagedThreadId != uiThreadId)
            {
                uiContext.Post(delegate { NewData(data, deviceID, deviceInstance, port); }, null);
                return;
            }
            foreach (TQDataTable t in tqDataSet.Tables)
                if (t.ParentTable == null && (t.DeviceID == deviceID || t.DeviceIDAlternative == deviceID)
                    && t.DeviceInstance == deviceInstance)
                    t.NewData(ref data);
        }

        /// <summary>
        /// Gives every live table a storage table of the same name, and every live field a storage
        /// field (SourceField = the live field) with its caption, units, decimal places and export
        /// flag.
        /// </summary>
        public void SyncStorageColumns()
        {
            foreach (TQDataTable live in tqDataSet.Tables)
            {
                TQDataTable st = (TQDataTable)storageDataSet.Tables[live.TableName];
                bool isNew = st == null;
                if (isNew)
                {
                    st = new TQDataTable(live.TraceParams);
                    st.TableName = live.TableName;
                    st.Rows.Clear();
                }
                st.Caption = live.Caption;
                foreach (TQField f in live.Columns)
                {
                    if (f.ColumnName == "RowIndex" || f.ColumnName == "Series")
                        continue;
                    TQField sf = (TQField)st.Columns[f.ColumnName];
                    if (sf == null)
                    {
                        sf = new TQField(f.DataType);
                        sf.ColumnName = f.ColumnName;
                        st.Columns.Add(sf);
                    }
                    sf.SourceField = f;
                    sf.Caption = f.Caption;
                    sf.Units = f.Units;
                    sf.DecimalPlaces = f.DecimalPlaces;
                    sf.ExportValue = f.ExportValue;
                }
                if (isNew)
                    storageDataSet.Tables.Add(st);
            }
            foreach (TQDataTable live in tqDataSet.Tables)
                if (live.ParentTable != null)
                    ((TQDataTable)storageDataSet.Tables[live.TableName]).ParentTable =
                        (TQDataTable)storageDataSet.Tables[live.ParentTable.TableName];
        }

        /// <summary>
        /// Drops the storage tables and fields whose live table or field is gone, then adds those
        /// of new ones.
        /// </summary>
        public void SyncTables()
        {
            for (int i = storageDataSet.Tables.Count - 1; i >= 0; i--)
            {
                DataTable st = storageDataSet.Tables[i];
                if (st == timeTable)
                    continue;
                DataTable live = tqDataSet.Tables[st.TableName];
                for (int c = st.Columns.Count - 1; c >= 0; c--)
                {
                    TQField sf = (TQField)st.Columns[c];
                    if (sf.SourceField != null && (live == null || sf.SourceField.Table != live))
                    {
                        RemoveFromChart(sf);
                        st.Columns.RemoveAt(c);
                    }
                }
                if (live == null)
                    storageDataSet.Tables.RemoveAt(i);
            }
            SyncStorageColumns();
            RefreshChart();
        }

        /// <summary>
        /// Adds one row to every storage table of the active series: the current values of the
        /// exported fields, and in TimeTable the seconds since the series started (the first row
        /// starts it).
        /// </summary>
        public void StoreDataValues(StoreTimeEnum when, double time)
        {
            DataSeries series = ActiveSeries;
            DateTime now = DateTime.Now;
            if (series.StartTime == DateTime.MinValue)
                series.StartTime = now;
            int rowIndex = series.RowCount;
            foreach (TQDataTable st in storageDataSet.Tables)
            {
                DataRow row = st.NewRow();
                row[0] = rowIndex;
                row[1] = series.SeriesNumber;
                foreach (TQField sf in st.Columns)
                {
                    TQField f = sf.SourceField;
                    if (f != null && f.ExportValue && f.Table != null && f.Table.Rows.Count > 0)
                        row[sf] = f.Table.Rows[0][f];
                }
                if (st == timeTable)
                    row[timeField] = when == StoreTimeEnum.SystemTime ? (now - series.StartTime).TotalSeconds : time;
                st.Rows.Add(row);
            }
            RefreshChart();
        }

        /// <summary>
        /// Puts a field (live or storage) on the chart: the x-axis field, or a curve on the y- or
        /// y2-axis. showChart opens or brings up the chart window; redraw replots it.
        /// </summary>
        public void AssignFieldToChart(TQField field, ChartAxis axis, bool showChart, bool redraw)
        {
            if (field.Table.DataSet != storageDataSet)
            {
                SyncStorageColumns();
                field = (TQField)storageDataSet.Tables[field.Table.TableName].Columns[field.ColumnName];
            }
            // Best-fit curves and the user line stay at the old x values, so a new x field drops them.
            if (axis == ChartAxis.xAxis && field != chartXField && chartForm != null)
                chartForm.Chart.GraphPane.CurveList.RemoveAll(c => !(c.Tag is TQField));
            if (axis == ChartAxis.xAxis)
                chartXField = field;
            if (showChart && chartForm == null)
            {
                chartForm = new ChartForm(this);
                if (Icon != null)
                    chartForm.Icon = Icon;
                chartForm.FormClosed += delegate { chartForm = null; };
                chartForm.BestFit += chartForm_BestFit;
                chartForm.PopulateComboBox(true);
            }
            if (chartForm != null && axis != ChartAxis.xAxis)
            {
                CurveItem curve = null;
                foreach (CurveItem c in chartForm.Chart.GraphPane.CurveList)
                    if (c.Tag == field)
                        curve = c;
                if (curve == null)
                {
                    curve = new TQLineItem(chartForm.Chart.Font, field.Caption, new PointPairList(), rotator.NextColor, rotator.NextSymbol);
                    curve.Tag = field;
                    chartForm.Chart.GraphPane.CurveList.Add(curve);
                }
                curve.IsY2Axis = axis == ChartAxis.y2Axis;
            }
            if (showChart)
            {
                chartForm.Show();
                chartForm.Activate();
            }
            if (redraw)
                RefreshChart();
        }

        /// <summary>
        /// Adds "Assign as x-axis/y-axis/y2-axis" to a field's context menu when the field is
        /// numeric.
        /// </summary>
        public void SetupMenuChartOptions(TQField field, ContextMenuStrip menu)
        {
            if (field.DataType == typeof(string) || (field.MapToText && !field.TextMapCollection.TreatAsNumeric))
                return;
            menu.Items.Add(new ToolStripMenuItem("Assign as x-axis", null, field.AssignChartXAxis));
            menu.Items.Add(new ToolStripMenuItem("Assign as y-axis", null, field.AssignChartYAxis));
            menu.Items.Add(new ToolStripMenuItem("Assign as y2-axis", null, field.AssignChartY2Axis));
        }

        /// <summary>
        /// Opens a window with one read-only grid per recorded table of the active series.
        /// </summary>
        public void ViewDataTables()
        {
            DataSeries series = ActiveSeries;
            Form form = new Form();
            form.Text = "Recorded Data - " + series.SeriesName;
            form.Size = new Size(700, 450);
            if (Icon != null)
                form.Icon = Icon;
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (TQDataTable t in storageDataSet.Tables)
            {
                if (t.Columns.Count <= 2)
                    continue;
                DataGridView grid = new DataGridView();
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = true;
                grid.AllowUserToAddRows = false;
                grid.AllowUserToDeleteRows = false;
                grid.AutoGenerateColumns = false;
                foreach (TQField f in t.Columns)
                {
                    if (f.ColumnName == "Series")
                        continue;
                    DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                    col.DataPropertyName = f.ColumnName;
                    col.HeaderText = PlainText(AxisTitle(f));
                    if (f.DataType == typeof(double))
                        col.DefaultCellStyle.Format = "F" + f.DecimalPlaces;
                    grid.Columns.Add(col);
                }
                grid.DataSource = new DataView(t, "[Series] = " + series.SeriesNumber, "", DataViewRowState.CurrentRows);
                TabPage page = new TabPage(PlainText(t.Caption));
                page.Controls.Add(grid);
                tabs.TabPages.Add(page);
            }
            form.Controls.Add(tabs);
            form.Show();
        }

        /// <summary>
        /// Caption or units text without its HTML tags and entities.
        /// </summary>
        internal static string PlainText(string html)
        {
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
        }

        private static string AxisTitle(TQField f)
        {
            return (f.Caption + " " + f.Units).Trim();
        }

        /// <summary>
        /// The chart's "Best Fit Line": fits the curve chosen in BestFitDialog and adds the fit.
        /// </summary>
        private void chartForm_BestFit(object sender, EventArgs e)
        {
            using (BestFitDialog d = new BestFitDialog(chartForm.Chart, this))
            {
                d.Icon = Icon;
                if (d.ShowDialog(chartForm) == DialogResult.OK)
                    AddBestFit(chartForm.Chart, d.SelectedCurve, d.BestFitType, d.PolyOrder, (double)d.ExponentialHorizontalAsym);
            }
        }

        /// <summary>
        /// Adds to the chart, on the curve's axis, the least-squares fit of the curve's points over
        /// their x range: a straight line y = m.x + c, a polynomial y = c0 + c1.x + ... + ck.x^k, or
        /// y = a + b.e^(c.x) for the asymptote a, from the straight line through ln|y - a|; b is
        /// negative (InvertedExponential) when the points lie below a. The fit's Tag is the curve,
        /// and its label the equation.
        /// </summary>
        private static void AddBestFit(TQChart chart, TQLineItem curve, BestFitTypes type, int order, double a)
        {
            PointPair[] pts = Enumerable.Range(0, curve.Points.Count).Select(i => curve.Points[i]).Where(p => !p.IsInvalid).ToArray();
            double[] xs = pts.Select(p => p.X).ToArray(), ys = pts.Select(p => p.Y).ToArray();
            Func<double, double> f;
            string label;
            if (type == BestFitTypes.Straight || type == BestFitTypes.Polynomial)
            {
                double[] c = Fit.Polynomial(xs, ys, order);
                f = x => Polynomial.Evaluate(x, c);
                if (order == 1)
                    label = "y = " + curve.ScientificToHTML(c[1]) + ".x" + Term(curve, c[0], "");
                else
                {
                    label = "y = " + curve.ScientificToHTML(c[0]);
                    for (int k = 1; k < c.Length; k++)
                        label += Term(curve, c[k], k == 1 ? ".x" : ".x<sup>" + k + "</sup>");
                }
            }
            else
            {
                if (ys[0] < a)
                    type = BestFitTypes.InvertedExponential;
                double sign = type == BestFitTypes.InvertedExponential ? -1 : 1;
                var line = Fit.Line(xs, ys.Select(y => Math.Log(sign * (y - a))).ToArray());
                double b = sign * Math.Exp(line.A), c = line.B;
                f = x => a + b * Math.Exp(c * x);
                label = "y = " + curve.ScientificToHTML(a) + Term(curve, b, ".e<sup>" + curve.ScientificToHTML(c) + "x</sup>");
            }
            PointPairList fitted = new PointPairList();
            double x0 = xs.Min(), x1 = xs.Max();
            for (int i = 0; i <= 100; i++)
            {
                double x = x0 + (x1 - x0) * i / 100;
                fitted.Add(x, f(x));
            }
            TQLineItem fit = new TQLineItem(chart.Font, label, fitted, curve.Color, SymbolType.None);
            fit.Tag = curve;
            fit.IsY2Axis = curve.IsY2Axis;
            fit.Line.Style = System.Drawing.Drawing2D.DashStyle.Dash;
            chart.GraphPane.CurveList.Add(fit);
            chart.AxisChange();
            chart.Invalidate();
        }

        private static string Term(TQLineItem curve, double v, string x)
        {
            return (v < 0 ? " - " : " + ") + curve.ScientificToHTML(Math.Abs(v)) + x;
        }

        private void RemoveFromChart(TQField field)
        {
            if (chartXField == field)
                chartXField = null;
            if (chartForm != null)
                chartForm.Chart.GraphPane.CurveList.RemoveAll(c => c.Tag == field);
        }

        /// <summary>
        /// Replots every field curve from the active series: a point per stored row, x from
        /// ChartXField and y from the curve's field, matched by RowIndex.
        /// </summary>
        private void RefreshChart()
        {
            if (chartForm == null)
                return;
            GraphPane pane = chartForm.Chart.GraphPane;
            DataSeries series = ActiveSeries;
            Hashtable xValues = new Hashtable();
            if (series != null && chartXField != null)
                foreach (DataRowView r in series.GetView(chartXField.Table))
                    if (r[chartXField.Ordinal] is double)
                        xValues[r[0]] = r[chartXField.Ordinal];
            string yTitle = "", y2Title = "";
            foreach (CurveItem c in pane.CurveList)
            {
                TQField f = c.Tag as TQField;
                if (f == null)
                    continue;
                PointPairList points = (PointPairList)c.Points;
                points.Clear();
                if (series != null)
                    foreach (DataRowView r in series.GetView(f.Table))
                    {
                        object x = xValues[r[0]];
                        if (x != null)
                            points.Add((double)x, r[f.Ordinal] is double ? (double)r[f.Ordinal] : PointPair.Missing);
                    }
                if (c.IsY2Axis)
                    y2Title += (y2Title.Length > 0 ? ", " : "") + AxisTitle(f);
                else
                    yTitle += (yTitle.Length > 0 ? ", " : "") + AxisTitle(f);
            }
            pane.XAxis.Title.Text = chartXField == null ? "" : AxisTitle(chartXField);
            pane.YAxis.Title.Text = yTitle;
            pane.Y2Axis.Title.Text = y2Title;
            pane.Y2Axis.IsVisible = y2Title.Length > 0;
            chartForm.Chart.AxisChange();
            chartForm.Chart.Invalidate();
        }
    }
}
