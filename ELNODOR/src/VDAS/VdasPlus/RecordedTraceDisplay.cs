/*
 * Form that plots one stored trace row of a TQDataTable as a single red curve. The constructor
 * finds the row by RowIndex. It then reads the samples either inline from the row's columns
 * (recorded ID -1) or from recorded data fetched through the table's TraceParams. Points are
 * spaced by the X interval, starting at 0, and the axis titles come from the stored units.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using ELNODOR.Data;

namespace ELNODOR.VDAS.VdasPlus
{
	public class RecordedTraceDisplay : System.Windows.Forms.Form
	{
		private TQChart chart;
		private System.ComponentModel.IContainer components;

	
		public RecordedTraceDisplay(TQDataTable storageTable, int rowIndex)
		{
			InitializeComponent();

			// The filter selects the row whose RowIndex column equals rowIndex; CurrentRows
			// excludes deleted rows.
			System.Data.DataView dv = new DataView(storageTable, "RowIndex = " + rowIndex.ToString(),"",System.Data.DataViewRowState.CurrentRows);
			
			// No matching row leaves the form with an empty chart.
			if (dv.Count == 0)
			{
				return;
			}

			System.Data.DataRowView thisRow = dv[0];

			// The unboxing cast throws InvalidCastException unless the column holds a short.
			short recordedTraceID = (short)thisRow[TQDataSource.TRACE_COL_RECORDED_ID_INDEX];

			chart.MasterPane.IsAntiAlias = true;

			chart.GraphPane.Title.Text = storageTable.Caption;

			// X axis title......
			chart.GraphPane.XAxis.Title.IsVisible = true;
			chart.GraphPane.YAxis.Title.IsVisible = true;

			LineItem curve = null;
			PointPairList list = new PointPairList();

			double testY;
			double maxPoint = 0.0f;
			double interval = 1.0d;

			int numPoints;
			// -1 means the samples are stored in the row itself, in the columns after
			// TRACE_TABLE_EXTRA_COLS.
			if (recordedTraceID == -1)
			{
				numPoints = storageTable.Columns.Count;
				interval = (double)thisRow[TQDataSource.TRACE_COL_X_INTERVAL_INDEX];
				
				for (int i=TQDataSource.TRACE_TABLE_EXTRA_COLS; i < numPoints; i++)
				{
					// The first DBNull column ends the trace.
					if (thisRow[i] is System.DBNull)
					{
						numPoints = i;
						break;
					}

					// populate dataset of x-values spreaded on interval
					if (i != TQDataSource.TRACE_TABLE_EXTRA_COLS)
					{	  
						// The first sample sits at x = 0 and each later sample one interval
						// further on; e.g. interval 0.5 with four samples gives 0, 0.5, 1.0, 1.5.
						maxPoint += interval;
					}

					testY = (double)thisRow[i];

					list.Add(maxPoint,testY);
				}

				curve = chart.GraphPane.AddCurve("", list, System.Drawing.Color.Red, SymbolType.XCross);
								
				// AxisChange computes the automatic scales first, so the X range set after it
				// overrides them with 0..maxPoint.
				chart.GraphPane.AxisChange();

				chart.GraphPane.XAxis.Scale.Min = 0.0d;
				chart.GraphPane.XAxis.Scale.Max = maxPoint;

				chart.GraphPane.XAxis.Title.Text = (string)thisRow[TQDataSource.TRACE_COL_X_UNITS_INDEX];
				chart.GraphPane.YAxis.Title.Text = (string)thisRow[TQDataSource.TRACE_COL_Y_UNITS_INDEX];
			}
			else
			{
				

				ELNODOR.VDAS.VdasPlus.TraceParams tp = storageTable.TraceParams;
				ELNODOR.VDAS.VdasPlus.RecordedTraceData data = tp.GetRecordedData(recordedTraceID);
				
				// Called before XInterval, Count and data are read from the recorded data.
				tp.PopulateSpecificRecordedTraceData(data, -1);
							
				interval = data.XInterval;
				int count = data.Count;
				for (int i=0; i<count; i++)
				{
					if (i != 0)
					{	  
						maxPoint += interval;
					}

					testY = data.data[i];

					list.Add(maxPoint,testY);
				}
				
				curve = chart.GraphPane.AddCurve("", list, System.Drawing.Color.Red, SymbolType.XCross);
				
				chart.GraphPane.AxisChange();

				chart.GraphPane.XAxis.Scale.Min = 0.0d;
				chart.GraphPane.XAxis.Scale.Max = maxPoint;

				chart.GraphPane.XAxis.Title.Text = data.XUnits;
				chart.GraphPane.YAxis.Title.Text = data.YUnits;
			}
			
		}
		
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form disposes its controls, including the chart added to Controls.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.chart = new TQChart();
			this.SuspendLayout();
				this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chart.IsAutoScrollRange = true;
			this.chart.IsDrawStraightLine = false;
			this.chart.IsScrollY2 = true;
			this.chart.IsShowPointValues = true;
			this.chart.Location = new System.Drawing.Point(0, 0);
			this.chart.Name = "chart";
			this.chart.ScrollGrace = 0;
			this.chart.ScrollMaxX = 0;
			this.chart.ScrollMaxY = 0;
			this.chart.ScrollMaxY2 = 0;
			this.chart.ScrollMinX = 0;
			this.chart.ScrollMinY = 0;
			this.chart.ScrollMinY2 = 0;
			this.chart.Size = new System.Drawing.Size(470, 326);
			this.chart.TabIndex = 5;
			// 
			// RecordedTraceDisplay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(470, 326);
			this.Controls.Add(this.chart);
			this.Name = "RecordedTraceDisplay";
			this.Text = "Recorded Data";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
