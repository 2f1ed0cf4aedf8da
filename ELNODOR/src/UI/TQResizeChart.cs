/*
 * Provides WinForms display controls built on ZedGraph and GDI+. TQResizeChart either scrolls a
 * rolling time window of incoming values as a line or shows a fixed row of bars, and keeps an 11:6
 * width-to-height ratio when resized. HorizonalBarGauge paints a bar that grows from zero toward a
 * value. TQCurve is the line item the chart uses. There is also a designer verb that adds a
 * TQDataControl beside the designed control, and a text/value pair for combo boxes. The chart
 * keeps its data in one PointPairList field, replaced by CreateNewCurve or CreateNewBars, which
 * NewValue and UpdateBarValue then write into.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ZedGraph;

namespace ELNODOR.UI
{
    /// <summary>
    /// ZedGraph control with two modes: a time-stamped line curve (the default set up by the
    /// constructor) and fixed bars.
    /// </summary>
    class TQResizeChart : ZedGraphControl
    {
        /// <summary>
        /// Last size seen by OnResize, compared against the new size to tell whether the width or
        /// the height was changed.
        /// </summary>
        private double currentHeight;
        private double currentWidth;
        /// <summary>
        /// Setting Width or Height inside OnResize raises OnResize again; this flag turns the
        /// nested SetWidth/SetHeight call into a no-op so the two do not keep correcting each
        /// other.
        /// </summary>
        private bool beingResizedInternally = false;
        /// <summary>
        /// Data list of whichever mode was created last; UpdateBarValue and NewValue index and
        /// append into it.
        /// </summary>
        private PointPairList ppl;
        private TQCurve curve;

        public TQResizeChart()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Captured before any resize so the first OnResize has a size to compare against.
            this.currentHeight = this.Height;
            this.currentWidth = this.Width;

            BackColor = Color.Transparent;
            MasterPane.Fill.Color = Color.Transparent;
            GraphPane.Title.IsVisible = false;
            GraphPane.YAxis.Title.Text = "";
            GraphPane.XAxis.Title.Text = "";
            GraphPane.XAxis.Scale.IsVisible = false;
            GraphPane.XAxis.Scale.IsUseTenPower = false;
            GraphPane.Chart.Border.IsVisible = true;  //This is the border around the chart area
            GraphPane.Border.IsVisible = false;       //Border around the pane
            MasterPane.Border.IsVisible = false;      //Border around the masterpane
            GraphPane.Fill.Color = Color.Transparent; //The chart area fill color
            GraphPane.YAxis.Scale.FontSpec.Size = 25;
            GraphPane.Margin.Top = 20;                //Keeps the values from being clipped off on the upper end.
            
            // NewValue and CreateNewBars set the X bounds explicitly, so automatic X scaling is
            // switched off here.
            GraphPane.XAxis.Scale.MaxAuto = false;    //Stops the x-axis from adjusting for the ptlist curve.
            GraphPane.XAxis.Scale.MinAuto = false;
            GraphPane.XAxis.Scale.MagAuto = true;
            GraphPane.YAxis.Scale.MajorStepAuto = true;
            GraphPane.YAxis.Scale.MinorStepAuto = true;

            GraphPane.XAxis.Scale.IsPreventLabelOverlap = false;  //Don't manually increase gap between axis labels
            GraphPane.YAxis.Scale.IsPreventLabelOverlap = false;
            GraphPane.Y2Axis.Scale.IsPreventLabelOverlap = false;

            //These can be turned off so the user don't have to control them
            IsEnableZoom = false; // Can zoom in / out with a square around the middle on the selection to zoom in / out
            IsZoomOnMouseCenter = false; // Zoom in / out centered at the mouse position
            IsShowPointValues = false; //When selected it'll pop up the value of the point being selected
            IsEnableVPan = false; //Scroll up and down
            IsEnableHPan = false; //Scroll side to side (when zoomed in and you need to see part of the graph
            HScroll = false;
            VScroll = false;

            // Builds the curve now so ppl is never null when NewValue is first called.
            CreateNewCurve();
        }

        /// <summary>
        /// Clears every existing curve or bar, then attaches a fresh empty list to a new TQCurve.
        /// The Y scale labels stay hidden until NewValue receives its first numeric value.
        /// </summary>
        public void CreateNewCurve()
        {
            GraphPane.CurveList.Clear();
            ppl = new PointPairList();
            curve = new TQCurve("");
            curve.Points = ppl;
            curve.Color = Color.Red;
            curve.Symbol.Type = ZedGraph.SymbolType.Circle;
            // Size 0 makes TQCurve.Draw skip symbols, so only the connecting line is painted.
            curve.Symbol.Size = 0;
            curve.IsVisible = true;
            GraphPane.CurveList.Add(curve);

            GraphPane.YAxis.Scale.IsVisible = false;
            GraphPane.YAxis.MinorTic.IsOutside = false;
            GraphPane.YAxis.MajorTic.IsOutside = false;
            MasterPane.Margin.All = 0;
            GraphPane.Margin.All = 10;
            GraphPane.YAxis.Scale.LabelGap = 0;
        }

        /// <summary>
        /// Bars are placed at x = 1..numBars, all starting at height 0, with the X axis fixed to
        /// 0..numBars+1. For numBars = 4 the points sit at 1, 2, 3 and 4 on an axis from 0 to 5,
        /// leaving one unit of space on each side. The Y axis is pinned to minValue..maxValue.
        /// </summary>
        public void CreateNewBars(int numBars, double minValue, double maxValue)
        {
            GraphPane.CurveList.Clear();
            ppl = new PointPairList();
            for (int i = 0; i < numBars; i++)
            {
                double x = (double)i + 1;
                ppl.Add(x, 0);
            }
            BarItem myBar = GraphPane.AddBar("", ppl, Color.Blue);
            GraphPane.XAxis.Scale.MagAuto = false;
            GraphPane.YAxis.Scale.MagAuto = false;

            GraphPane.XAxis.Scale.Max = numBars + 1;
            GraphPane.XAxis.Scale.Min = 0;
            GraphPane.YAxis.Scale.Max = maxValue;
            GraphPane.YAxis.Scale.Min = minValue;
            GraphPane.XAxis.Scale.MajorStepAuto = true;

            GraphPane.XAxis.Scale.IsVisible = false;
            GraphPane.XAxis.MinorTic.IsAllTics = false;
            GraphPane.XAxis.MajorTic.IsOpposite = false;
            GraphPane.XAxis.MajorTic.IsInside = false;
            GraphPane.XAxis.Scale.MajorStep = 1;

            GraphPane.YAxis.MinorTic.IsOutside = false;
            GraphPane.YAxis.MajorTic.IsOutside = false;
            MasterPane.Margin.All = 0;
            GraphPane.Margin.All = 10;
            GraphPane.YAxis.Scale.LabelGap = 0;
        }

        /// <summary>
        /// barIndex is 0-based, so index 2 updates the bar drawn at x = 3. Only double and decimal
        /// are converted; any other value, including null, sets the bar to 0. An index outside the
        /// list throws from the list indexer. No AxisChange is called, because the bar Y range was
        /// fixed in CreateNewBars.
        /// </summary>
        public void UpdateBarValue(int barIndex, object val)
        {
            double yDouble;
            if (val is double)
                yDouble = (double)val;
            else if (val is decimal)
                yDouble = decimal.ToDouble((decimal)val);
            else
                yDouble = 0.0;

            ppl[barIndex].Y = yDouble;
            this.Invalidate();
        }

        /// <summary>
        /// Each setter calls AxisChange so ZedGraph recomputes the axis layout for the new bound.
        /// </summary>
        public double YMin
        {
            get
            {
                return GraphPane.YAxis.Scale.Min;
            }
            set
            {
                GraphPane.YAxis.Scale.Min = value;
                AxisChange();
            }
        }
        public double YMax
        {
            get
            {
                return GraphPane.YAxis.Scale.Max;
            }
            set
            {
                GraphPane.YAxis.Scale.Max = value;
                AxisChange();
            }
        }

        /// <summary>
        /// Appends the value stamped with the current time in seconds, advances a 45 second window,
        /// trims points that have scrolled out, and repaints. A value that is not a double or
        /// decimal is stored as double.MaxValue, which ZedGraph treats as a missing point, so the
        /// line breaks there.
        /// </summary>
        public void NewValue(object val)
        {
            const double HistoryDuration = 45.0; //- For improved look of automatic x axis scaling

            double y;
            double xscaleAdd = 0;

            // Ticks of the local clock converted to seconds; only differences between these values
            // matter for the window.
            double curr_time = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds;
            if (val is double)
            {
                y = (double)val;
                ppl.Add(curr_time, y);
                if (!GraphPane.YAxis.Scale.IsVisible)
                    GraphPane.YAxis.Scale.IsVisible = true;
            }
            else if(val is decimal)
            {
                y = decimal.ToDouble((decimal)val);
                ppl.Add(curr_time, y);
                if (!GraphPane.YAxis.Scale.IsVisible)
                    GraphPane.YAxis.Scale.IsVisible = true;
            }
            else
            {
                ppl.Add(curr_time, double.MaxValue);
            }

            // The first point in the list is the oldest, because points are only ever appended.
            PointPair pt = ppl[0];
            // Keep x axis the same size while it fills up
            double age = curr_time - pt.X;
            // While the history is shorter than 45 s, the window is padded so it keeps a constant
            // width. Example: the first point is at t0 and now is t0+10, so age = 10 and xscaleAdd
            // = 35. The window is then Min = t0 and Max = t0+50. Once age reaches 45, the window
            // slides as now-45..now+5.
            if (age < HistoryDuration)
                xscaleAdd = HistoryDuration - age;

            GraphPane.XAxis.Scale.Max = curr_time + 5 + xscaleAdd;
            GraphPane.XAxis.Scale.Min = curr_time - HistoryDuration + xscaleAdd;

            // Make sure points that are off the left side are not left around
            while (pt.X < GraphPane.XAxis.Scale.Min - 5)
            {
                // Removes points more than 5 s left of the visible edge. The loop cannot empty the
                // list, because the point just added is at curr_time, which is always greater than
                // Min - 5.
                ppl.RemoveAt(0);
                pt = ppl[0];
            }

            // Recomputes the Y auto-range for the points that remain, using TQCurve.GetRange.
            AxisChange();

            // Make sure the axes change doesn't change the chart size
            if (GraphPane.Chart.IsRectAuto && ppl.Count > 0)
            {
                // Freezes the chart rectangle after the first layout, so changing Y label widths
                // do not shift the plot area on each value. OnResize turns it back on.
                GraphPane.Chart.IsRectAuto = false;
            }

            this.Invalidate();
        }

        //These overridden methods are for realtive resizing of the chart control.
        protected override void OnResize(EventArgs e)
        {
            // Re-enabling the automatic rectangle lets the plot area be laid out again for the new
            // control size.
            if(GraphPane != null)
                GraphPane.Chart.IsRectAuto = true;
            base.OnResize(e);

            // A width change takes priority and recomputes the height; only a pure height change
            // recomputes the width.
            if (this.Width != this.currentWidth)
                SetHeight();
            else if (this.Height != this.currentHeight)
                SetWidth();

            // Recorded after the adjustment, so the nested OnResize raised by the adjustment also
            // ends with the final size stored.
            this.currentWidth = this.Width;
            this.currentHeight = this.Height;
        }

        /// <summary>
        /// Adjust the width of the control if it's not currently being resized
        /// </summary>
        private void SetWidth()
        {
            if (this.beingResizedInternally == false)
            {
                this.beingResizedInternally = true;
                // Integer division truncates before multiplying: a height of 305 gives 305/6 = 50,
                // and 50*11 = 550.
                this.Width = this.Height / 6 * 11;
                this.beingResizedInternally = false;
            }
        }

        /// <summary>
        /// Adjust the height of the control if it's not currently being resized
        /// </summary>
        private void SetHeight()
        {
            if (this.beingResizedInternally == false)
            {
                this.beingResizedInternally = true;
                // Width 560 gives 560/11 = 50, and 50*6 = 300, so the ratio holds only to the
                // nearest multiple of 11 and 6.
                this.Height = this.Width / 11 * 6;
                this.beingResizedInternally = false;
            }
        }
    }
    /// <summary>
    /// Custom-painted gauge: a black outline, a blue fill from the zero line toward Value clamped
    /// to Min..Max, a zero marker when the range spans zero, and the Min and Max text inside the
    /// bar.
    /// </summary>
    class HorizonalBarGauge : UserControl
    {
        /// <summary>
        /// Layout constants in pixels, shared by every instance. With lineAboveBelow at 0, the end
        /// lines sit flush with the top and bottom lines.
        /// </summary>
        static float barTop = 3;
        static float barHeight = 18;
        static float leftRightPadding = 5;
        static float lineAboveBelow = 0f;

        private double value;
        private double min = -100;
        private double max = 100;
        private Point barTopLeft = new Point((int)leftRightPadding, (int)(barTop-lineAboveBelow));
        private SolidBrush barBrush = new SolidBrush(Color.FromArgb(255,0,194,255));

        public HorizonalBarGauge()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // 3 + 18 + 0 + 5 gives a control 26 pixels high.
            Height = (int)(barTop + barHeight + lineAboveBelow) + 5;
        }

        protected override void Dispose(bool disposing)
        {
            // The brush is set to null after disposal, and OnPaint checks for null before filling.
            if(barBrush != null)
            {
                barBrush.Dispose();
                barBrush = null;
            }
            base.Dispose(disposing);
        }

        public double Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
                Invalidate();
            }
        }

        public double Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                Invalidate();
            }
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                // Repaints only when the value actually changes; the Min and Max setters always
                // repaint.
                if (this.value != value)
                {
                    this.value = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Accepts only double; any other type is ignored and the gauge keeps its previous value.
        /// It writes the field directly, so it repaints even when the value is unchanged.
        /// </summary>
        public void NewValue(object val)
        {
            if (val is double)
            {
                value = (double)val;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            float rangeDiff = (float)(max-min);
            // Percent is the value given converted to percent of the total range
            float percent = (float)((value-min)/rangeDiff);
            // Example with the default range -100..100 and value 50: percent = 150/200 = 0.75.
            // Values outside the range pin the bar to an end.
            if (percent < 0)
                percent = 0;
            else if (percent > 1)
                percent = 1;

            // If 0 is in the range we need to start the bar at 0 not min.  
            // zeroPercent will keep track of where to draw the 0 line if needed.
            float zeroPercent = 0;
            float xZeroPercent = 0;
            // Only a range that spans zero gets a zero position. Otherwise xZeroPercent stays 0
            // and the bar grows from the left edge, which is Min. For -100..100, zero sits at 0.5.
            if (min < 0 && max > 0)
            {
                xZeroPercent = (float)Math.Abs(min) / rangeDiff;
                zeroPercent = xZeroPercent;
            }
            if (xZeroPercent < 0)
                xZeroPercent = 0;
            else if (xZeroPercent > 1)
                xZeroPercent = 1;

            float drawableWidth;
            RectangleF barRect;

            // Bar should always start at 0.  So if the value is less than 0
            // start there and draw in the direction of where the value is.
            if(percent < xZeroPercent)
            {
                // Swap so we start at the 0.
                float temp = percent;
                // For value -50 in -100..100, percent 0.25 is below zero's 0.5, so the ends swap
                // and the bar covers 0.25..0.5, drawing left from zero.
                percent = xZeroPercent;
                xZeroPercent = temp;
            }

            // drawableWidth is the entire width between the left and right border.
            drawableWidth = Width - 2 * leftRightPadding;
            // Make the bar.
            barRect = new RectangleF(xZeroPercent * drawableWidth + leftRightPadding + 1, barTop + 1, (percent - xZeroPercent) * drawableWidth - 1, barHeight - 1);
            // The +1 and -1 offsets in barRect keep the fill just inside the black outline drawn
            // next.
            if(barBrush != null)    
                e.Graphics.FillRectangle(barBrush, barRect);

            // draw the bounding box with lines
            e.Graphics.DrawLine(Pens.Black, leftRightPadding, barTop, leftRightPadding + drawableWidth, barTop);
            e.Graphics.DrawLine(Pens.Black, leftRightPadding, barTop + barHeight, leftRightPadding + drawableWidth, barTop + barHeight);
            e.Graphics.DrawLine(Pens.Black, leftRightPadding, barTop - lineAboveBelow, leftRightPadding, barTop + barHeight + lineAboveBelow);
            e.Graphics.DrawLine(Pens.Black, leftRightPadding + drawableWidth, barTop - lineAboveBelow, leftRightPadding + drawableWidth, barTop + barHeight + lineAboveBelow);
            
            // Draw the middle vertical line if the range includes 0.
            if (min < 0 && max > 0)
            {
                // Zero marker at the same fraction as the bar origin, extended one pixel beyond
                // the box at top and bottom.
                e.Graphics.DrawLine(Pens.Black, leftRightPadding + zeroPercent * drawableWidth, barTop - lineAboveBelow -1, leftRightPadding + zeroPercent * drawableWidth, barTop + barHeight + lineAboveBelow + 1);
            }

            // Min and max text inside the bar
            float yText = barTop;
            // Far alignment right-aligns the Max text so it ends 2 pixels inside the right edge,
            // mirroring the Min text on the left.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;  //right alignment
            e.Graphics.DrawString(min.ToString(), this.Font, Brushes.Black, new PointF(leftRightPadding + 2, yText));
            e.Graphics.DrawString(max.ToString(), this.Font, Brushes.Black, new PointF(leftRightPadding + drawableWidth - 2, yText), format);
            format.Dispose();
        }
    }

    /// <summary>
    /// Line item whose range report follows the pane's current Y scale rather than the data.
    /// </summary>
    class TQCurve : LineItem
    {
        public TQCurve(string title) : base(title)
        {
            Symbol.Size = 0;
        }

        /// <summary>
        /// Draws the line and, only when Symbol.Size is above 0, the symbols; the chart sets size
        /// 0, so only the line appears.
        /// </summary>
        public override void Draw(Graphics g, GraphPane pane, int pos, float scaleFactor)
        {
            if (IsVisible)
            {
                Line.Draw(g, pane, this, scaleFactor);

                if (Symbol.Size > 0)
                    Symbol.Draw(g, pane, this, scaleFactor, false);
            }
        }

        /// <summary>
        /// X range is taken from the first and last points, which relies on NewValue appending in
        /// time order. Y is reported as the pane's current Y scale, so the stored double.MaxValue
        /// gap markers never reach the range. With no points, the inverted MaxValue/MinValue pair
        /// reports no data.
        /// </summary>
        public override void GetRange(out double xMin, out double xMax, out double yMin, out double yMax, bool ignoreInitial, bool isBoundedRanges, GraphPane pane)
        {
            if (base.Points.Count > 0)
            {
                PointPair pt = base.Points[0];
                xMin = pt.X;
                pt = base.Points[base.Points.Count - 1];
                xMax = pt.X;
                yMin = pane.YAxis.Scale.Min;
                yMax = pane.YAxis.Scale.Max;
            }
            else
            {
                xMin = yMin = double.MaxValue;
                xMax = yMax = double.MinValue;
            }
        }
    }

    /// <summary>
    /// Design-time designer offering one verb that creates a TQDataControl and adds it to the
    /// parent of the designed control, inside a designer transaction.
    /// </summary>
    public class TQDataControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        Control MyControl;
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            // Kept so the verb handler can reach the designed control's parent.
            MyControl = (Control)component;
        }

        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                // A new collection is built on every read of Verbs.
                System.ComponentModel.Design.DesignerVerbCollection myVerbs = new System.ComponentModel.Design.DesignerVerbCollection();
                myVerbs.Add(new System.ComponentModel.Design.DesignerVerb("Add TQDataControl to group", new EventHandler(AddDCVerbHandler)));
                return myVerbs;
            }
        }

        private void AddDCVerbHandler(object sender, EventArgs e)
        {
            System.ComponentModel.Design.IDesignerHost idh = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
            System.ComponentModel.Design.DesignerTransaction  dt;
            System.ComponentModel.Design.IComponentChangeService ccs = (System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));

            try
            {
                dt = idh.CreateTransaction("Add TQDataControl to group");
            }
            catch (System.ComponentModel.Design.CheckoutException)
            {
                // CreateTransaction failed with a checkout refusal, so the handler returns before
                // creating or adding anything.
                return;
            }

            TQDataControl newDC = (TQDataControl)idh.CreateComponent(typeof(TQDataControl));
            // The changing/changed notifications around Controls.Add tell the designer that the
            // parent's contents changed; Commit then closes the transaction.
            ccs.OnComponentChanging(MyControl.Parent, null);
            MyControl.Parent.Controls.Add(newDC);
            ccs.OnComponentChanged(MyControl.Parent, null, null, null);
            dt.Commit();
        }
    }

    /// <summary>
    /// Pairs display text with a typed value. ToString returns the text, because a ComboBox shows
    /// items through ToString when no DisplayMember is set. Text is private, so ToString is its
    /// only reader outside the class.
    /// </summary>
    public class ComboBoxItem<T>
    {
        private string Text { get; set; }
        public T Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
        public ComboBoxItem(string text, T value)
        {
            Text = text;
            Value = value;
        }
    }
}
