using System;
using System.Drawing;
using System.Windows.Forms;
using ELNODOR.UI;
using Gobicode.Win;
using ZedGraph;

namespace ELNODOR.Data
{
	/// <summary>
	/// The chart window's "Modify Curves" dialog: chooses the X axis field, adds curves on the left
	/// or right Y axis, removes curves, and sets a curve's colour, symbol, joining line and axis.
	/// Fields are added through the data source; every change goes to the chart at once.
	/// </summary>
	internal class CurvesDialog : Form
	{
		private readonly TQChart chart;
		private readonly TQDataSource dataSource;
		private readonly TQListBox curvesList = new TQListBox();
		private readonly HTMLLabel xLabel = new HTMLLabel();
		private readonly Button colorButton, removeButton;
		private readonly ComboBox symbolCombo = new ComboBox();
		private readonly NumericUpDown sizeUpDown = new NumericUpDown();
		private readonly CheckBox joinCheck = new CheckBox(), rightCheck = new CheckBox();
		private bool loading;

		public CurvesDialog(TQChart chart, TQDataSource ds)
		{
			this.chart = chart;
			dataSource = ds;
			Text = "Modify Curves";
			ClientSize = new Size(440, 290);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			Add(new System.Windows.Forms.Label { Text = "X axis:", AutoSize = true }, 8, 12);
			xLabel.Size = new Size(264, 22);
			xLabel.VerticalAlignment = VerticalContentAlignment.Center;
			Add(xLabel, 56, 8);
			AddButton("X Axis...", 328, 8, delegate { PickField(dataSource.ChartXField, "Select Field for X Axis", TQDataSource.ChartAxis.xAxis); });
			curvesList.DrawMode = DrawMode.OwnerDrawFixed;
			curvesList.ItemHeight = 22;
			curvesList.Size = new Size(312, 158);
			curvesList.DrawItem += curvesList_DrawItem;
			curvesList.SelectedIndexChanged += curvesList_SelectedIndexChanged;
			Add(curvesList, 8, 40);
			AddButton("Add Y...", 328, 40, delegate { PickField(FirstField(), "Select Field for Y Axis", TQDataSource.ChartAxis.yAxis); });
			AddButton("Add Y2...", 328, 72, delegate { PickField(FirstField(), "Select Field for Y2 Axis", TQDataSource.ChartAxis.y2Axis); });
			removeButton = AddButton("Remove", 328, 104, delegate
			{
				// The curve's best-fit curves (tagged with it) go with it.
				chart.GraphPane.CurveList.RemoveAll(c => c == Selected || c.Tag == Selected);
				// Assigning the same X field again replots, so the data source retitles the axes.
				if (dataSource.ChartXField != null)
					dataSource.AssignFieldToChart(dataSource.ChartXField, TQDataSource.ChartAxis.xAxis, false, true);
				FillList();
				UpdateChart();
			});

			colorButton = AddButton("Colour...", 8, 212, colorButton_Click);
			symbolCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (SymbolType t in Enum.GetValues(typeof(SymbolType)))
				symbolCombo.Items.Add(t);
			symbolCombo.Width = 110;
			Add(new System.Windows.Forms.Label { Text = "Symbol:", AutoSize = true }, 116, 216);
			Add(symbolCombo, 170, 213).SelectedIndexChanged += Apply;
			sizeUpDown.Minimum = 1;
			sizeUpDown.Maximum = 30;
			sizeUpDown.Width = 50;
			Add(sizeUpDown, 288, 213).ValueChanged += Apply;
			joinCheck.Text = "Join points";
			rightCheck.Text = "Right (Y2) axis";
			joinCheck.AutoSize = rightCheck.AutoSize = true;
			Add(joinCheck, 8, 250).CheckedChanged += Apply;
			Add(rightCheck, 116, 250).CheckedChanged += Apply;
			Button close = AddButton("Close", 328, 256, null);
			close.DialogResult = DialogResult.OK;
			AcceptButton = CancelButton = close;
			FillList();
		}

		private TQLineItem Selected
		{
			get { return curvesList.SelectedItem as TQLineItem; }
		}

		private T Add<T>(T control, int x, int y) where T : Control
		{
			control.Location = new Point(x, y);
			Controls.Add(control);
			return control;
		}

		private Button AddButton(string text, int x, int y, EventHandler click)
		{
			Button b = Add(new Button { Text = text, Width = 100 }, x, y);
			if (click != null)
				b.Click += click;
			return b;
		}

		/// <summary>
		/// The field tree is built from the data set of its first field, so a plotted field (or
		/// else the X field) starts it.
		/// </summary>
		private TQField FirstField()
		{
			foreach (CurveItem c in chart.GraphPane.CurveList)
				if (c.Tag is TQField)
					return (TQField)c.Tag;
			return dataSource.ChartXField;
		}

		private void PickField(TQField initial, string title, TQDataSource.ChartAxis axis)
		{
			using (AddCurveDialog d = new AddCurveDialog(initial, title, dataSource))
			{
				d.Icon = Icon;
				if (d.ShowDialog(this) != DialogResult.OK || d.SelectedField == null)
					return;
				dataSource.AssignFieldToChart(d.SelectedField, axis, false, true);
			}
			FillList();
			UpdateChart();
		}

		/// <summary>
		/// Lists the chart's curves, keeping the selected row where it can.
		/// </summary>
		private void FillList()
		{
			TQField x = dataSource.ChartXField;
			xLabel.Text = x == null ? "" : x.Caption + " " + x.Units;
			int index = curvesList.SelectedIndex;
			curvesList.Items.Clear();
			foreach (TQLineItem c in chart.GraphPane.CurveList)
				curvesList.Items.Add(c);
			curvesList.SelectedIndex = Math.Min(Math.Max(index, 0), curvesList.Items.Count - 1);
			curvesList_SelectedIndexChanged(null, null);
		}

		private void curvesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			TQLineItem c = Selected;
			foreach (Control ctl in new Control[] { removeButton, colorButton, symbolCombo, sizeUpDown, joinCheck, rightCheck })
				ctl.Enabled = c != null;
			if (c == null)
				return;
			loading = true;
			colorButton.BackColor = c.Color;
			symbolCombo.SelectedItem = c.Symbol.Type;
			sizeUpDown.Value = Math.Max(sizeUpDown.Minimum, Math.Min(sizeUpDown.Maximum, (decimal)c.Symbol.Size));
			joinCheck.Checked = c.Line.IsVisible;
			rightCheck.Checked = c.IsY2Axis;
			loading = false;
		}

		private void curvesList_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			TQLineItem c = (TQLineItem)curvesList.Items[e.Index];
			TQField f = c.Tag as TQField;
			e.DrawBackground();
			c.DrawLegendKey(e.Graphics, chart.GraphPane, new RectangleF(e.Bounds.X + 2, e.Bounds.Y + e.Bounds.Height / 4f, 26, e.Bounds.Height / 2f), 1f);
			using (HTMLLabel l = new HTMLLabel())
			{
				l.Font = Font;
				l.ForeColor = e.ForeColor;
				l.VerticalAlignment = VerticalContentAlignment.Center;
				l.Text = string.IsNullOrEmpty(c.Label) && f != null ? f.Caption + " " + f.Units : c.Label;
				l.RenderTo(e.Graphics, new Rectangle(e.Bounds.X + 32, e.Bounds.Y, e.Bounds.Width - 32, e.Bounds.Height));
			}
			e.DrawFocusRectangle();
		}

		private void colorButton_Click(object sender, EventArgs e)
		{
			using (ColorDialog d = new ColorDialog { Color = Selected.Color })
			{
				if (d.ShowDialog(this) != DialogResult.OK)
					return;
				Selected.Color = Selected.Symbol.Border.Color = colorButton.BackColor = d.Color;
			}
			UpdateChart();
		}

		/// <summary>
		/// Copies the symbol, size, joining line and axis choices to the selected curve.
		/// </summary>
		private void Apply(object sender, EventArgs e)
		{
			TQLineItem c = Selected;
			if (loading || c == null)
				return;
			c.Symbol.Type = (SymbolType)symbolCombo.SelectedItem;
			c.Symbol.Size = (float)sizeUpDown.Value;
			c.Line.IsVisible = joinCheck.Checked;
			// A field's curve changes axis through the data source, which also retitles the axes.
			if (c.IsY2Axis != rightCheck.Checked && c.Tag is TQField)
				dataSource.AssignFieldToChart((TQField)c.Tag, rightCheck.Checked ? TQDataSource.ChartAxis.y2Axis : TQDataSource.ChartAxis.yAxis, false, true);
			c.IsY2Axis = rightCheck.Checked;
			UpdateChart();
		}

		/// <summary>
		/// The right axis shows while a curve uses it; the left one unless every curve is on the right.
		/// </summary>
		private void UpdateChart()
		{
			GraphPane p = chart.GraphPane;
			p.Y2Axis.IsVisible = p.CurveList.Exists(c => c.IsY2Axis);
			p.YAxis.IsVisible = !p.Y2Axis.IsVisible || p.CurveList.Exists(c => !c.IsY2Axis);
			chart.AxisChange();
			chart.Invalidate();
			curvesList.Invalidate();
		}
	}
}
