using System;
using System.Collections.Generic;
using System.Drawing;
using ELNODOR.TriggerBox;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Places the traces on screen: which samples are shown (ScrollPoint) and how they are drawn.
    /// </summary>
    public class Render
    {
        public enum DisplayMode { Line, Dots }

        readonly VdasPlusData data;

        public Render(VdasPlusData data)
        {
            this.data = data;
        }

        public DisplayMode TraceDisplyMode { get; set; }

        /// <summary>
        /// Absolute index of the first sample on screen: the newest screenful, or, with a persistent
        /// sample clock and a channel trigger, the newest full screenful that starts PreTrigger
        /// samples before the trigger channel crosses its LevelThreshold on the trigger edge, coming
        /// from half a division beyond it on the other side (a hysteresis, so that noise on the other
        /// slope is no edge).
        /// </summary>
        public int ScrollPoint
        {
            get
            {
                VdasPlusParams p = data.Parameters;
                int sps = p.Display.SamplePerScreen, pre = p.Display.PreTrigger;
                SampleBuffer b = p.ChannelA.Data;
                int start = Math.Max(b.FirstValueIndex, b.LastValueIndex + 1 - sps);
                if (p.Sampling.SampleTrigger != SamplingParams.SampleEvent.PersistentSampleClock || p.Trigger.TriggerSrc == Trigger.TriggerSource.InternalDigital)
                    return start;
                Channel ch = p.Trigger.TriggerSrc == Trigger.TriggerSource.Channel1 ? p.ChannelA : p.ChannelB;
                b = ch.Data;
                double level = ch.LevelThreshold, h = ch.ValuePerVerticalDiv / 2;
                bool rising = p.Trigger.TriggerEdge == Edge.Rising;
                int cross = -1;
                for (int i = b.LastValueIndex - sps + 1 + pre; i > b.FirstValueIndex && i - pre >= b.FirstValueIndex; i--)
                {
                    if (rising ? b[i - 1] < level && b[i] >= level : b[i - 1] > level && b[i] <= level)
                        cross = i;
                    if (cross >= 0 && (rising ? b[i - 1] < level - h : b[i - 1] > level + h))
                        return cross - pre;
                }
                return start;
            }
        }

        /// <summary>The traces in drawing order; removed ones are left out.</summary>
        internal IEnumerable<TraceParams> Traces
        {
            get
            {
                VdasPlusParams p = data.Parameters;
                var list = new List<TraceParams> { p.ChannelA, p.ChannelB };
                list.AddRange(p.PostProcessors);
                list.AddRange(p.ReferenceTraces);
                return list.FindAll(t => !t.Removed);
            }
        }

        /// <summary>Draws the enabled traces across r, 10 vertical divisions high.</summary>
        internal void Draw(Graphics g, Rectangle r)
        {
            int first = ScrollPoint, sps = data.Parameters.Display.SamplePerScreen;
            float dx = (r.Width - 1f) / Math.Max(sps - 1, 1);
            g.SetClip(r);
            foreach (TraceParams tp in Traces)
            {
                if (!tp.Enabled)
                    continue;
                double[] v = tp.GetValues(first, sps);
                var pts = new List<PointF>();
                using (Pen pen = new Pen(tp.Color))
                {
                    for (int k = 0; k <= v.Length; k++)
                    {
                        if (k < v.Length && !double.IsNaN(v[k]))
                        {
                            double y = r.Bottom - 1 - (v[k] + tp.YOffset) / tp.ValuePerVerticalDiv * (r.Height - 1) / 10;
                            pts.Add(new PointF(r.Left + k * dx, (float)Math.Max(-1e5, Math.Min(1e5, y))));
                            continue;
                        }
                        // A gap or the end: draw the run so far.
                        if (TraceDisplyMode == DisplayMode.Dots)
                            foreach (PointF pt in pts)
                                g.FillRectangle(tp.Brush, pt.X - 1, pt.Y - 1, 2, 2);
                        else if (pts.Count > 1)
                            g.DrawLines(pen, pts.ToArray());
                        pts.Clear();
                    }
                }
            }
            g.ResetClip();
        }
    }
}
