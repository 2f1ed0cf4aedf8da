/*
 * Drives the scope trace strips of a shown VdasPlusGraph by calling their private handlers and
 * fields through reflection, then checks the trace parameters, strip controls, read-outs and
 * plotted pixels. xUnit builds a new instance for each test, so the constructor gives each test a
 * fresh form with channel A loaded, and Dispose closes it. The helpers find a trace's strip by its
 * TraceParams, add processed traces through a strip's add menu, read a trace's screen samples back
 * through its recorded-data store, and count exact-colour plot pixels. Handlers run on the test
 * thread, so modal dialogs are answered from Application.Idle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using ELNODOR.Data;
using ELNODOR.TriggerBox;
using ELNODOR.UI;
using ELNODOR.VDAS.Serialization;
using ELNODOR.VDAS.VdasPlus;
using Xunit;
using static Tests.Ui;
using ZedGraph;

namespace Tests
{
    /// <summary>
    /// The scope trace jobs, on a shown VdasPlusGraph whose channel A holds one screen (1000
    /// samples, 1 ms apart) of 2.5 + 2 sin(2 pi 5 t) V. The strips' handlers are called as their
    /// buttons and menus call them.
    /// </summary>
    public class TraceTests : IDisposable
    {
        /// <summary>
        /// Instance members of any visibility, so private handlers and fields can be reached;
        /// static members are not matched.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        readonly Form form = new Form { ClientSize = new Size(900, 600) };
        /// <summary>
        /// Docked to fill the form, so the plot's size follows the form's fixed client size.
        /// </summary>
        readonly VdasPlusGraph graph = new VdasPlusGraph { Dock = DockStyle.Fill };
        readonly MidPositionValuesVertical mid = new MidPositionValuesVertical();
        readonly VdasPlusParams p;
        /// <summary>
        /// The graph's private plot control, used for pixel counts and as the sender of mouse
        /// events.
        /// </summary>
        readonly Control plot;

        public TraceTests()
        {
            graph.MidPositionValues = mid;
            form.Controls.Add(graph);
            p = graph.VDASPlusData.Parameters;
            // At 1 ms per sample, a 1000-sample screen spans 1 s, so Signal's sine shows 5 periods
            // of 200 samples.
            p.Sampling.SampleTimebase = SamplingParams.Timebase._1mS;
            p.Display.AssignDisplayParams(1000, 100, "s");
            // Adding the whole array fills exactly one screen.
            p.ChannelA.Data.Add(Signal(2.5, 2, 0));
            plot = Get<Control>(graph, "plot");
            // Showing the form and pumping messages creates the window handles and lets layout run
            // before any test draws or reads pixels.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Sample i is offset + amplitude·sin(2π·5·i/1000) plus uniform noise in ±noise/2, for
        /// example Signal(2.5, 2, 0) gives 4.5 at i = 50 and 0.5 at i = 150; the fixed seed makes
        /// the noise repeat from run to run.
        /// </summary>
        static double[] Signal(double offset, double amplitude, double noise)
        {
            var r = new Random(1);
            return Enumerable.Range(0, 1000).Select(i => offset + amplitude * Math.Sin(2 * Math.PI * 5 * i / 1000.0) + noise * (r.NextDouble() - 0.5)).ToArray();
        }

        static object Call(object o, string method, params object[] args)
        {
            // GetMethod returns null for an unknown name, which fails here with
            // NullReferenceException, and throws AmbiguousMatchException if the name is
            // overloaded; exceptions from the handler come back wrapped in
            // TargetInvocationException.
            return o.GetType().GetMethod(method, All).Invoke(o, args);
        }

        VdasPlusTraceCtrl Strip(TraceParams tp)
        {
            // Single throws unless exactly one strip holds these parameters.
            return graph.FlowLayoutPanel.Controls.OfType<VdasPlusTraceCtrl>().Single(c => c.TraceParams == tp);
        }

        /// <summary>Clicks the strip's "Add processed trace" menu item (0 reference, 1 smoothed, 2 and 3 derivatives).</summary>
        TraceParams AddTrace(TraceParams parent, int item)
        {
            var add = Get<ToolStripDropDownButton>(Strip(parent), "toolStripDropDownAdd");
            Call(Strip(parent), "toolStripDropDownButton1_DropDownItemClicked", add, new ToolStripItemClickedEventArgs(add.DropDownItems[item]));
            // The new trace's strip is expected directly after its parent's strip in the flow
            // panel.
            return ((VdasPlusTraceCtrl)graph.FlowLayoutPanel.Controls[graph.FlowLayoutPanel.Controls.GetChildIndex(Strip(parent)) + 1]).TraceParams;
        }

        /// <summary>The trace's samples on screen, through its recorded-data store.</summary>
        static double[] Screen(TraceParams tp)
        {
            // The trace is stored, and the store index that comes back is used at once to fetch
            // the stored copy.
            RecordedTraceData data = tp.GetRecordedData(tp.StoreRecordedData());
            tp.PopulateSpecificRecordedTraceData(data, -1);
            return data.data;
        }

        int PlotPixels(Color c)
        {
            // Only pixels whose ARGB matches exactly are counted, so blended edge pixels do not
            // count; callers use thresholds such as more than 500.
            using (var bmp = new Bitmap(plot.Width, plot.Height))
            {
                plot.DrawToBitmap(bmp, new Rectangle(Point.Empty, plot.Size));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
                            n++;
                return n;
            }
        }

        [Fact]
        public void RenameAndRecolourATrace()
        {
            VdasPlusTraceCtrl strip = Strip(p.ChannelA);
            Call(strip, "DownButtonName_Click", null, EventArgs.Empty);
            var dlg = Get<TracePropertiesDialog>(strip, "propertiesDlg");
            // The properties dialog takes the graph's font.
            Assert.Equal(graph.Font, dlg.Font);
            var name = Get<TextBox>(dlg, "textBoxName");
            name.Text = "Pressure";
            // The typed name is applied only when the drop-down closes, to both the channel and
            // the strip's button.
            Call(strip, "DownButtonName_DropDownClosed", null, EventArgs.Empty);
            Assert.Equal("Pressure", p.ChannelA.Name);
            Assert.Equal("Pressure", Get<ToolStripDropDownButton>(strip, "DownButtonName").Text);
            name.Text = "Typo";
            // Escape puts back the last applied name, not the text that was typed.
            Call(dlg, "textBoxName_PreviewKeyDown", name, new PreviewKeyDownEventArgs(Keys.Escape));
            Assert.Equal("Pressure", name.Text);

            // The user picks red in the colour dialog and presses OK.
            EventHandler idle = null;
            // buttonColour_Click blocks in a modal loop, which raises Idle; the handler waits
            // until a modal form is open, unhooks itself so it runs once, then sets the colour and
            // presses OK.
            idle = (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                Application.Idle -= idle;
                Get<ColorDialog>(dlg, "colorDialog1").Color = Color.Red;
                dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            Application.Idle += idle;
            Call(dlg, "buttonColour_Click", null, EventArgs.Empty);
            Assert.Equal(Color.Red, p.ChannelA.Color);
            Assert.True(PlotPixels(Color.Red) > 500);
            // Channel A draws yellow before the recolour, as the visibility test shows, so no
            // yellow pixels may remain.
            Assert.Equal(0, PlotPixels(Color.Yellow));
            Get<ColorDialog>(dlg, "colorDialog1").Dispose();
        }

        [Fact]
        public void HideAndShowATrace()
        {
            VdasPlusTraceCtrl strip = Strip(p.ChannelA);
            var shift = Get<ToolStripButton>(strip, "toolStripButtonShift");
            // The first click hides the trace and its shift button and erases it from the plot;
            // the second click restores all three.
            Call(strip, "toolStripButtonVisible_Click", null, EventArgs.Empty);
            Assert.False(p.ChannelA.Enabled);
            Assert.False(shift.Available);
            Assert.Equal(0, PlotPixels(Color.Yellow));

            Call(strip, "toolStripButtonVisible_Click", null, EventArgs.Empty);
            Assert.True(p.ChannelA.Enabled);
            Assert.True(shift.Available);
            Assert.True(PlotPixels(Color.Yellow) > 500);
        }

        [Fact]
        public void DeleteAnAddedTrace()
        {
            TraceParams reference = AddTrace(p.ChannelA, 0);
            reference.Color = Color.Red;
            Assert.True(PlotPixels(Color.Red) > 500);
            // A channel's own strip offers no remove button; only added traces can be deleted.
            Assert.False(Get<ToolStripButton>(Strip(p.ChannelA), "toolStripButtonRemove").Available);

            Call(Strip(reference), "toolStripButtonRemove_Click", null, EventArgs.Empty);
            Assert.True(reference.Removed);
            // The reference's strip leaves the panel, so the count falls back to two.
            Assert.Equal(2, graph.FlowLayoutPanel.Controls.Count);
            Assert.Equal(0, PlotPixels(Color.Red));
        }

        [Theory]
        [InlineData("toolStripMenuItemShiftAndScale_Click", 100)]
        [InlineData("toolStripMenuItemScaleOnly_Click", 5)]
        [InlineData("toolStripMenuItemZeroBottomAndScale_Click", double.NaN)]
        public void ShiftAndScaleBringsTheSamplesOnScreen(string item, double centre)
        {
            // A second screen, swinging 80 to 120 around 100, follows the first.
            p.ChannelA.Data.Add(Signal(100, 20, 0));
            Channel a = p.ChannelA;
            // The ScaleOnly handler's menu item field is named ZeroAndScale, so the field name is
            // derived from the handler name by that swap.
            Call(Strip(a), item, Get<ToolStripMenuItem>(Strip(a), item.Replace("ScaleOnly", "ZeroAndScale").Replace("_Click", "")), EventArgs.Empty);
            foreach (double v in Screen(a))
                Assert.InRange((v + a.YOffset) / a.ValuePerVerticalDiv, 0, 10);
            if (double.IsNaN(centre))
                Assert.Equal(0, a.YOffset);
            else
                Assert.Equal(centre, 5 * a.ValuePerVerticalDiv - a.YOffset, 6);
            // Only shift-and-scale sets the trigger level, to the mid level of the samples.
            Assert.Equal(item.Contains("Shift") ? 100 : 0, a.LevelThreshold, 6);
        }

        [Fact]
        public void UnitsPerDivisionFromTheDropDown()
        {
            VdasPlusTraceCtrl strip = Strip(p.ChannelA);
            var units = Get<ToolStripDropDownButton>(strip, "toolStripComboBoxUnits");
            // Channel A starts at 1 V per division.
            Assert.Equal("1 V", units.Text);
            ToolStripItem item = units.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "0.5 V");
            Call(strip, "toolStripComboBoxUnits_DropDownItemClicked", units, new ToolStripItemClickedEventArgs(item));
            Assert.Equal(0.5, p.ChannelA.ValuePerVerticalDiv);
            Assert.Equal("0.5 V", units.Text);
            // The chosen entry becomes the button's text and is ticked.
            Assert.True(((ToolStripMenuItem)item).Checked);
        }

        [Theory]
        [InlineData(0, 4.5, 0.5)]
        [InlineData(1, 4.5, 0.5)]
        [InlineData(2, 20 * Math.PI, -20 * Math.PI)]
        [InlineData(3, 200 * Math.PI * Math.PI, -200 * Math.PI * Math.PI)]
        public void AddReferenceSmoothedAndDerivativeTraces(int item, double max, double min)
        {
            TraceParams tp = AddTrace(p.ChannelA, item);
            Assert.IsType(item == 0 ? typeof(ReferenceTraceParams) : typeof(PostProcessParams), tp);
            double[] v = Screen(tp);
            // The result may be up to 99 samples shorter than the 1000 on screen.
            Assert.True(v.Length > 900);
            // The tolerance grows with the peak, about 21 for the 2nd derivative.
            Assert.Equal(max, v.Max(), 1.5 + max * 0.01);
            Assert.Equal(min, v.Min(), 1.5 + max * 0.01);
        }

        [Fact]
        public void FilterWidthOfASmoothedTraceChangesItsOutput()
        {
            // The clean screen is swapped for one with ±0.5 V of noise.
            p.ChannelA.Data.Clear();
            p.ChannelA.Data.Add(Signal(2.5, 2, 1));
            var smooth = (PostProcessParams)AddTrace(p.ChannelA, 1);
            Func<double> roughness = () =>
            {
                double[] v = Screen(smooth);
                // The sum of squared second differences; the sine alone adds only about 0.002 per
                // sample, so noise dominates it.
                return Enumerable.Range(1, v.Length - 2).Sum(i => Math.Pow(v[i - 1] - 2 * v[i] + v[i + 1], 2));
            };
            double before = roughness();

            VdasPlusTraceCtrl strip = Strip(smooth);
            strip.DisplayProcessingPopup();
            var dlg = Get<TraceProcessingDialog>(strip, "processingDlg");
            Get<TrackBar>(dlg, "trackBar1").Value = 20;
            // A track bar value of 20 is expected to give a 41-point filter, shown in label1 too,
            // and the smoothed output must become over 20 times smoother.
            Assert.Equal(41, smooth.FilterSize);
            Assert.Equal("41", Get<System.Windows.Forms.Label>(dlg, "label1").Text);
            Assert.True(roughness() < before / 20);
            // Closes the popup that DisplayProcessingPopup opened.
            Get<ContextMenuStrip>(strip, "processingPopup").Close();
        }

        [Fact]
        public void ResetAReferenceTrace()
        {
            TraceParams reference = AddTrace(p.ChannelA, 0);
            p.ChannelA.Data.Add(Signal(10, 5, 0));
            // A reference keeps the samples it was made from until refreshed; refreshing takes the
            // new 5 to 15 V screen.
            Assert.Equal(4.5, Screen(reference).Max(), 3);
            Call(Strip(reference), "toolStripButtonRefresh_Click", null, EventArgs.Empty);
            Assert.Equal(15, Screen(reference).Max(), 3);
        }

        [Fact]
        public void SmoothedTraceStartsOnItsParentAndA2ndDerivativeShowsItsScale()
        {
            p.ChannelA.YOffset = 3;
            // A new smoothed trace takes its parent's offset.
            Assert.Equal(3, AddTrace(p.ChannelA, 1).YOffset);
            // 1000 samples 100 µs apart: a 50 Hz sine, whose 2nd derivative fits at 50000 per division.
            p.Sampling.SampleTimebase = SamplingParams.Timebase._100uS;
            TraceParams d2 = AddTrace(p.ChannelA, 3);
            Call(Strip(d2), "toolStripMenuItemShiftAndScale_Click", Get<ToolStripMenuItem>(Strip(d2), "toolStripMenuItemShiftAndScale"), EventArgs.Empty);
            // The 2nd derivative peaks at 2·(2π·50)² ≈ 197000; 10 divisions of 50000 span 500000,
            // which covers the 394000 swing, while 20000 per division would not.
            Assert.Equal(50000, d2.ValuePerVerticalDiv);
            Assert.Equal("5E+04 V/s²", Get<ToolStripDropDownButton>(Strip(d2), "toolStripComboBoxUnits").Text);
        }

        [Fact]
        public void ScopeTriggerButtonChoosesItsChannelAndTheScreenHoldsOnItsEdge()
        {
            // With the persistent sample clock, after Reconfigure, the strips show trigger
            // buttons.
            p.Sampling.SampleTrigger = SamplingParams.SampleEvent.PersistentSampleClock;
            graph.Reconfigure(false, true);
            VdasPlusTraceCtrl a = Strip(p.ChannelA), b = Strip(p.ChannelB);
            Assert.True(Get<ToolStripButton>(a, "toolStripButtonTrigger").Available);
            Call(b, "toolStripButtonTrigger_Click", null, EventArgs.Empty);
            Assert.Equal(Trigger.TriggerSource.Channel2, p.Trigger.TriggerSrc);
            // Choosing another channel as the source starts on the rising edge; clicking the
            // current source's button again, as the loop's second pass does, switches to falling.
            Assert.Equal(Edge.Rising, p.Trigger.TriggerEdge);
            // The threshold equals the sine's offset, so crossings fall at whole and half periods.
            p.ChannelA.LevelThreshold = 2.5;
            double[] noisy = Signal(2.5, 2, 0.5);
            p.ChannelA.Data.Add(noisy);
            foreach (Edge edge in new[] { Edge.Rising, Edge.Falling })
            {
                Call(a, "toolStripButtonTrigger_Click", null, EventArgs.Empty);
                Assert.Equal(Trigger.TriggerSource.Channel1, p.Trigger.TriggerSrc);
                Assert.Equal(edge, p.Trigger.TriggerEdge);
                // The sine (200 samples a period) rises through 2.5 V at whole periods, falls at half ones.
                foreach (double v in noisy)
                {
                    p.ChannelA.Data.Add(v);
                    // After each sample, ScrollPoint plus the pre-trigger length gives the sample
                    // the screen is held on.
                    int t = graph.VDASPlusData.Renderer.ScrollPoint + p.Display.PreTrigger;
                    // Rising edges at multiples of 200 are shifted by 100 so both edges are tested
                    // as 100 mod 200, within ±50 samples to allow noise, for example t = 400 gives
                    // 500 % 200 = 100.
                    Assert.InRange((t + (edge == Edge.Rising ? 100 : 0)) % 200, 50, 150);
                }
            }
        }

        [Fact]
        public void YAndDeltaYReadOuts()
        {
            VdasPlusTraceCtrl strip = Strip(p.ChannelA);
            var y = Get<VdasPlusGraph.ToolStripLabelNew>(strip, "toolStripLabelY");
            var delta = Get<VdasPlusGraph.ToolStripLabelNew>(strip, "labelDelta");
            Call(graph, "Plot_MouseMove", plot, new MouseEventArgs(MouseButtons.None, 0, 0, 10, 0));
            // At x = 0 the cursor reads sample 0, where the sine is at its 2.5 V offset.
            Assert.Equal("Y = 2.50", y.Txt);
            Call(graph, "Plot_MouseMove", plot, new MouseEventArgs(MouseButtons.None, 0, (plot.ClientSize.Width - 1) / 4, 10, 0));
            // A quarter of the plot width is about sample 250, a peak at 4.5 V; Substring(4) skips
            // "Y = ".
            Assert.Equal(4.5, double.Parse(y.Txt.Substring(4)), 1);
            // OnMouseLeave is called on the plot itself, which resets the read-out to dashes.
            Call(plot, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal("Y = --", y.Txt);

            int h = plot.ClientSize.Height;
            Call(graph, "Plot_MouseDown", plot, new MouseEventArgs(MouseButtons.Left, 1, 5, h - 20, 0));
            Call(graph, "Plot_MouseMove", plot, new MouseEventArgs(MouseButtons.Left, 0, 5, h / 2, 0));
            Assert.True(delta.Available);
            // A left drag from h − 20 to h / 2 over 10 divisions of 1 V gives, for h = 500,
            // 10·230/500 = 4.6; Substring(5) skips the label's prefix.
            Assert.Equal(10.0 * (h - 20 - h / 2) / h, double.Parse(delta.Txt.Substring(5)), 2);
            // A right click hides the delta read-out.
            Call(graph, "Plot_MouseDown", plot, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Assert.False(delta.Available);
        }

        [Fact]
        public void CentreLineValuesFollowTheOffsetAndDraggingAValueChangesIt()
        {
            Func<Bitmap> draw = () =>
            {
                var bmp = new Bitmap(mid.Width, mid.Height);
                mid.DrawToBitmap(bmp, new Rectangle(Point.Empty, mid.Size));
                return bmp;
            };
            // Two bitmaps are equal only if every pixel matches.
            Func<Bitmap, Bitmap, bool> same = (x, z) => Enumerable.Range(0, x.Width * x.Height).All(i => x.GetPixel(i % x.Width, i / x.Width) == z.GetPixel(i % x.Width, i / x.Width));
            Bitmap shown = draw();
            p.ChannelA.YOffset = 2;
            Assert.False(same(shown, draw()));
            p.ChannelA.YOffset = 0;
            Assert.True(same(shown, draw()));

            // Two rows: a drag on channel B's row moves channel B only.
            p.ChannelB.Enabled = true;
            // Drawing lays out the rows, which sets ValueStrTopPos from its -1.
            draw();
            int top = p.ChannelB.ValueStrTopPos, h = mid.DisplayRectangle.Height;
            Assert.NotEqual(-1, top);
            Call(mid, "MidPositionValuesVertical_MouseDown", mid, new MouseEventArgs(MouseButtons.Left, 1, 10, top + 2, 0));
            Call(mid, "MidPositionValuesVertical_MouseUp", mid, new MouseEventArgs(MouseButtons.Left, 0, 10, top + 2 + h / 5, 0));
            // Dragging down h/5 pixels lowers the offset by two divisions' worth, for example h =
            // 400 moves 80 px to -2.0, using integer division.
            Assert.Equal(-10.0 * (h / 5) / h, p.ChannelB.YOffset, 5);
            Assert.Equal(0, p.ChannelA.YOffset);

            // A long value widens the strip, and a repaint of another row alone keeps it wide.
            AddTrace(p.ChannelA, 0).YOffset = -1e9;
            Application.DoEvents();
            int width = mid.Width, resized = 0, y = p.ChannelA.ValueStrTopPos + 2;
            // A press and release at the same point on channel A's row, after the -1e9 value has
            // been drawn.
            Call(mid, "MidPositionValuesVertical_MouseDown", mid, new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
            Call(mid, "MidPositionValuesVertical_MouseUp", mid, new MouseEventArgs(MouseButtons.Left, 0, 10, y, 0));
            Application.DoEvents();
            Assert.True(width > 80);
            mid.Resize += (s, e) => resized++;
            p.ChannelA.YOffset = 1;
            Application.DoEvents();
            Assert.Equal(0, resized);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RecordedTraceDisplayPlotsARowOfATraceTable(bool stored)
        {
            var table = new TQDataTable(p.ChannelA) { Caption = "Pressure trace" };
            // The new table already holds a row, so Rows[0] exists without adding one.
            for (int i = 0; i < 5; i++)
                table.Columns.Add(new TQField(typeof(double)) { ColumnName = "S" + i });
            var row = table.Rows[0];
            row["RowIndex"] = 7;
            // A stored index makes the display plot channel A's stored samples; -1 makes it use
            // the row's own columns.
            row["TraceStoreIndex"] = stored ? p.ChannelA.StoreRecordedData() : (short)-1;
            row["SampleInterval"] = 0.5;
            row["IntervalUnits"] = "s";
            row["Units"] = "bar";
            // A row ending early: three samples, then empty columns.
            row["S0"] = 1.0;
            row["S1"] = 2.0;
            row["S2"] = 3.0;
            using (var display = new RecordedTraceDisplay(table, 7))
            {
                GraphPane pane = Get<ZedGraphControl>(display, "chart").GraphPane;
                Assert.Equal("Pressure trace", pane.Title.Text);
                Assert.Equal(stored ? 1000 : 3, pane.CurveList[0].Points.Count);
                // Stored: 1000 samples 1 ms apart end at 0.999 s, in the channel's volts; from the
                // row: 3 samples 0.5 s apart end at 1.0 s, in bar, and the empty S3 and S4 are
                // left out.
                Assert.Equal(stored ? 0.999 : 1.0, pane.XAxis.Scale.Max, 6);
                Assert.Equal(stored ? "V" : "bar", pane.YAxis.Title.Text);
            }
        }

        [Fact]
        public void ScopeLayoutRestoresDisplaySettingsAndTraces()
        {
            var layout = new VdasPlusGraphMemento
            {
                SampleEvent = SamplingParams.SampleEvent.PersistentSampleClock,
                SampleTimebase = SamplingParams.Timebase._100uS,
                SamplesPerScreen = 500,
                TraceDisplayMode = Render.DisplayMode.Dots,
                FillColour = Color.Navy,
                GridColour = Color.Gray,
            };
            layout.Traces.Add(new VdasPlusTraceMemento { TraceType = TraceType.Channel, ChannelInput = Channel.VdasPlusInput.CHANNEL_A, UniqueID = "A", Name = "Speed", ValuePerVerticalDiv = 2, YOffset = 1, Colour = Color.Red });
            // Traces are linked to their parents through UniqueID and ParentUniqueID.
            layout.Traces.Add(new VdasPlusTraceMemento { TraceType = TraceType.PostProcess, ParentUniqueID = "A", UniqueID = "D", Name = "Acceleration", ValuePerVerticalDiv = 50, FilterDerivative = 1, FilterSize = 15, FilterPolynomial = 4, Colour = Color.Lime });
            layout.Traces.Add(new VdasPlusTraceMemento { TraceType = TraceType.Reference, ParentUniqueID = "A", UniqueID = "R", Name = "Old", ValuePerVerticalDiv = 2, Removed = true });
            // Through a layout file: the memento base class must know the scope mementos.
            var xml = new XmlSerializer(typeof(Memento));
            var file = new StringWriter();
            xml.Serialize(file, layout);
            // Serialising and reading back through the base type checks that the layout survives a
            // file.
            var restored = (Memento)xml.Deserialize(new StringReader(file.ToString()));

            restored.ConstructReferencedOb(graph);
            // Compared as ARGB because Color equality also compares whether a colour is named.
            Assert.Equal(Color.Navy.ToArgb(), graph.GraphFillColor.ToArgb());
            Assert.Equal(500, p.Display.SamplePerScreen);
            Assert.Equal(SamplingParams.Timebase._100uS, p.Sampling.SampleTimebase);
            Assert.Equal(Render.DisplayMode.Dots, graph.VDASPlusData.Renderer.TraceDisplyMode);
            // The restored persistent sample clock brings back the trigger buttons.
            Assert.True(Get<ToolStripButton>(Strip(p.ChannelA), "toolStripButtonTrigger").Available);
            Assert.Equal("Speed", Get<ToolStripDropDownButton>(Strip(p.ChannelA), "DownButtonName").Text);
            Assert.Equal("2 V", Get<ToolStripDropDownButton>(Strip(p.ChannelA), "toolStripComboBoxUnits").Text);
            Assert.Equal(1, p.ChannelA.YOffset);

            var d = (PostProcessParams)Strip(p.PostProcessors.Single()).TraceParams;
            // Compared as boxed objects, so the int and double types must match as well as the
            // values.
            Assert.Equal(new object[] { "Acceleration", "D", 1, 15, 4, 50.0 }, new object[] { d.Name, d.UniqueID, d.FilterDerivative, d.FilterSize, d.FilterPolynomial, d.ValuePerVerticalDiv });
            ReferenceTraceParams old = p.ReferenceTraces.Single();
            Assert.True(old.Removed);
            // The two channels' strips and the derivative's; the removed reference gets none.
            Assert.Equal(3, graph.FlowLayoutPanel.Controls.Count);
        }
    }
}
