using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The scope display: draws the enabled traces over a grid of 10 by 10 divisions, holds one
    /// VdasPlusTraceCtrl strip per trace in its FlowLayoutPanel, and shows the centre-line values in
    /// MidPositionValues when one is given. Moving the mouse over the traces shows each trace's
    /// value there (Y); a left drag places two horizontal cursors whose distance each strip shows
    /// (delta Y); a right click removes them.
    /// </summary>
    public class VdasPlusGraph : UserControl
    {
        /// <summary>A tool strip label that draws its Txt itself, so a new text does not lay the strip out again.</summary>
        public class ToolStripLabelNew : ToolStripLabel
        {
            public string Txt { get; set; }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                TextRenderer.DrawText(e.Graphics, Txt, Font, new Rectangle(Point.Empty, Size), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }

        class Plot : Panel
        {
            public Plot()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
            }
        }

        static readonly Color[] colours = { Color.Lime, Color.Magenta, Color.Orange, Color.DeepSkyBlue, Color.White, Color.Red };

        readonly Plot plot = new Plot { Dock = DockStyle.Fill };
        MidPositionValuesVertical midValues;
        Color fillColor = Color.Black, gridColor = Color.DimGray;
        string timebase;
        // Horizontal cursors as fractions of the plot height from the top; float.MaxValue: none.
        float cursor1 = float.MaxValue, cursor2 = float.MaxValue;
        bool dragging;
        int newTraces;

        public VdasPlusGraph()
        {
            VDASPlusData = new VdasPlusData();
            FlowLayoutPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            Controls.Add(plot);
            Controls.Add(FlowLayoutPanel);
            plot.Paint += Plot_Paint;
            plot.MouseMove += Plot_MouseMove;
            plot.MouseDown += Plot_MouseDown;
            plot.MouseUp += (s, e) => dragging = false;
            plot.MouseLeave += (s, e) => UpdateYValues(-1);

            VdasPlusParams p = VDASPlusData.Parameters;
            p.Trigger.Changed += (s, e) => Reconfigure(false, false);
            p.ChannelA.Data.ValuesAdded += (s, e) => plot.Invalidate();
            p.ChannelB.Data.ValuesAdded += (s, e) => plot.Invalidate();
            AddStrip(p.ChannelA, null);
            AddStrip(p.ChannelB, null);
            DisplayTimebase();
        }

        public VdasPlusData VDASPlusData { get; }
        public FlowLayoutPanel FlowLayoutPanel { get; }
        public string HelpNamespace { get; set; }

        public Color GraphFillColor
        {
            get { return fillColor; }
            set { fillColor = value; plot.Invalidate(); }
        }

        public Color GraphGridColor
        {
            get { return gridColor; }
            set { gridColor = value; plot.Invalidate(); }
        }

        /// <summary>The centre-line value strip, placed at the right of the traces.</summary>
        public MidPositionValuesVertical MidPositionValues
        {
            get { return midValues; }
            set
            {
                midValues = value;
                value.Dock = DockStyle.Right;
                value.Width = 80;
                value.Font = Font;
                Controls.Add(value);
                // Docked after the strips, so it is as high as the traces.
                Controls.SetChildIndex(value, 1);
                value.AssignParameters(VDASPlusData.Parameters);
            }
        }

        /// <summary>Makes the smoothed, derivative or reference trace of parent, with its strip after parentCtrl's.</summary>
        public TraceParams AddTrace(VdasPlusTraceCtrl parentCtrl, TraceParams parent, VdasPlusTraceCtrl.NewTraceType type, string uniqueID)
        {
            VdasPlusParams p = VDASPlusData.Parameters;
            Color c = colours[newTraces++ % colours.Length];
            TraceParams tp;
            if (type == VdasPlusTraceCtrl.NewTraceType.Reference)
            {
                var r = new ReferenceTraceParams(parent, null, 0);
                r.Color = c;
                p.ReferenceTraces.Add(r);
                tp = r;
            }
            else
            {
                // Smooth, Derivative_1st and Derivative_2nd are 0, 1 and 2: the derivative order.
                int d = (int)type;
                var pp = new PostProcessParams((Channel)parent, c, d == 0 ? PostProcessParams.ProcessMethod.Filtering : PostProcessParams.ProcessMethod.Derivative, d == 0 ? 7 : 10 * d + 1, 2, d, 0);
                p.PostProcessors.Add(pp);
                tp = pp;
            }
            if (uniqueID != null)
                tp.UniqueID = uniqueID;
            AddStrip(tp, parentCtrl);
            UpdateDeltaValues();
            midValues?.UpdateTraces();
            ForceRender();
            return tp;
        }

        void AddStrip(TraceParams tp, VdasPlusTraceCtrl after)
        {
            var ctrl = new VdasPlusTraceCtrl(Font);
            if (tp is PostProcessParams)
            {
                ctrl.AssignPostProcessor(this, (PostProcessParams)tp, VDASPlusData);
                ((PostProcessParams)tp).OutputArray.Control = plot;
            }
            else if (tp is ReferenceTraceParams)
                ctrl.AssignReference(this, (ReferenceTraceParams)tp);
            else
                ctrl.AssignChannel(this, tp);
            ctrl.UpdateYValue(false);
            ctrl.AddTraceHandler += (s, t, type) => AddTrace(s, t, type, null);
            ctrl.RemoveTraceHandler += RemoveTrace;
            ctrl.RefreshTraceHandler += s =>
            {
                ((ReferenceTraceParams)s.TraceParams).Reset();
                ForceRender();
            };
            tp.PropertyChanged += Trace_PropertyChanged;
            FlowLayoutPanel.Controls.Add(ctrl);
            // Mono lays out the tool strip before the strip shows the buttons of its trace kind.
            ctrl.Controls[0].PerformLayout();
            if (after != null)
                FlowLayoutPanel.Controls.SetChildIndex(ctrl, FlowLayoutPanel.Controls.GetChildIndex(after) + 1);
        }

        /// <summary>A removed trace stays listed (a layout keeps it) but is hidden and loses its strip.</summary>
        void RemoveTrace(VdasPlusTraceCtrl ctrl)
        {
            TraceParams tp = ctrl.TraceParams;
            tp.PropertyChanged -= Trace_PropertyChanged;
            tp.Enabled = false;
            tp.Removed = true;
            FlowLayoutPanel.Controls.Remove(ctrl);
            ctrl.Dispose();
            midValues?.UpdateTraces();
            ForceRender();
        }

        void Trace_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Enabled")
                midValues?.UpdateTraces();
            else if (e.PropertyName == "ValuePerVerticalDiv")
                midValues?.UpdateValues();
            else if (e.PropertyName == "Color")
                FlowLayoutPanel.Invalidate(true);
            plot.Invalidate();
        }

        public void ForceRender()
        {
            plot.Invalidate();
            plot.Update();
            midValues?.UpdateValues();
        }

        public void ForceReconfigure()
        {
            Reconfigure(false, true);
        }

        /// <summary>
        /// Brings the strips, centre-line values and timebase in line with the parameters; clearData
        /// drops the samples, render repaints at once.
        /// </summary>
        public void Reconfigure(bool clearData, bool render)
        {
            VdasPlusParams p = VDASPlusData.Parameters;
            if (clearData)
            {
                p.ChannelA.Data.Clear();
                p.ChannelB.Data.Clear();
            }
            foreach (VdasPlusTraceCtrl c in FlowLayoutPanel.Controls)
            {
                c.UpdateVerticalDivUnits();
                c.TraceVisibilityChanged();
            }
            midValues?.UpdateTraces();
            DisplayTimebase();
            if (render)
                ForceRender();
        }

        /// <summary>Shows the time per division (samples per screen times the sample interval, over 10).</summary>
        public void DisplayTimebase()
        {
            VdasPlusParams p = VDASPlusData.Parameters;
            double div = p.Sampling.SampleInterval * p.Display.SamplePerScreen / 10;
            timebase = div >= 1 ? div.ToString("G3") + " s/div" : div >= 1e-3 ? (div * 1e3).ToString("G3") + " ms/div" : (div * 1e6).ToString("G3") + " µs/div";
            plot.Invalidate();
        }

        void Plot_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = new Rectangle(0, 0, plot.ClientSize.Width - 1, plot.ClientSize.Height - 1);
            g.Clear(fillColor);
            using (Pen dotted = new Pen(gridColor) { DashStyle = DashStyle.Dot })
            using (Pen solid = new Pen(gridColor))
            {
                for (int i = 1; i < 10; i++)
                {
                    Pen pen = i == 5 ? solid : dotted;
                    g.DrawLine(pen, r.Left + r.Width * i / 10, r.Top, r.Left + r.Width * i / 10, r.Bottom);
                    g.DrawLine(pen, r.Left, r.Top + r.Height * i / 10, r.Right, r.Top + r.Height * i / 10);
                }
                g.DrawRectangle(solid, r);
            }
            VDASPlusData.Renderer.Draw(g, r);
            if (cursor1 != float.MaxValue)
            {
                using (Pen pen = new Pen(Color.White) { DashStyle = DashStyle.Dash })
                {
                    g.DrawLine(pen, r.Left, cursor1 * r.Height, r.Right, cursor1 * r.Height);
                    g.DrawLine(pen, r.Left, cursor2 * r.Height, r.Right, cursor2 * r.Height);
                }
            }
            using (Brush b = new SolidBrush(gridColor))
                g.DrawString(timebase, Font, b, r.Left + 4, r.Bottom - Font.Height - 2);
        }

        void Plot_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                cursor1 = cursor2 = (float)e.Y / plot.ClientSize.Height;
                dragging = true;
            }
            else
                cursor1 = cursor2 = float.MaxValue;
            UpdateDeltaValues();
        }

        void Plot_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
            {
                cursor2 = (float)e.Y / plot.ClientSize.Height;
                UpdateDeltaValues();
            }
            UpdateYValues(e.X);
        }

        /// <summary>Each strip shows its trace's value at plot x (none when x is -1 or the trace is hidden).</summary>
        void UpdateYValues(int x)
        {
            int sps = VDASPlusData.Parameters.Display.SamplePerScreen;
            int index = VDASPlusData.Renderer.ScrollPoint + (int)Math.Round(x * (sps - 1.0) / Math.Max(plot.ClientSize.Width - 1, 1));
            foreach (VdasPlusTraceCtrl c in FlowLayoutPanel.Controls)
            {
                double v = x < 0 || !c.TraceParams.Enabled ? double.NaN : c.TraceParams.GetValues(index, 1)[0];
                c.TraceParams.CursorY = double.IsNaN(v) ? float.MaxValue : (float)v;
                c.UpdateYValue(true);
            }
        }

        void UpdateDeltaValues()
        {
            foreach (VdasPlusTraceCtrl c in FlowLayoutPanel.Controls)
                c.UpdateDeltaYvalue(cursor1 == float.MaxValue ? float.MaxValue : cursor1 - cursor2, true);
            plot.Invalidate();
        }
    }
}
