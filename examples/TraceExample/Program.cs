using System;
using System.Drawing;
using System.Windows.Forms;
using ELNODOR.VDAS.VdasPlus;

namespace TraceExample
{
    /// <summary>
    /// A scope display whose channel A receives a 5 Hz sine around 2.5 V with noise, 1000 samples a
    /// second, triggered on its rising edge. Each trace strip below the traces offers the trace jobs;
    /// the values at the centre line are at the right.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            var graph = new VdasPlusGraph { Dock = DockStyle.Fill };
            graph.MidPositionValues = new MidPositionValuesVertical();
            VdasPlusParams p = graph.VDASPlusData.Parameters;
            p.Sampling.SampleTrigger = SamplingParams.SampleEvent.PersistentSampleClock;
            p.Sampling.SampleTimebase = SamplingParams.Timebase._1mS;
            p.Display.AssignDisplayParams(1000, 100, "s");
            p.ChannelA.LevelThreshold = 2.5;
            p.ChannelB.Enabled = false;
            graph.Reconfigure(false, true);

            var form = new Form { Text = "VDAS+ traces", ClientSize = new Size(1000, 640) };
            form.Controls.Add(graph);

            var random = new Random(1);
            int n = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var v = new double[50];
                for (int i = 0; i < v.Length; i++, n++)
                    v[i] = 2.5 + 2 * Math.Sin(2 * Math.PI * 5 * n * p.Sampling.SampleInterval) + 0.3 * (random.NextDouble() - 0.5);
                p.ChannelA.Data.Add(v);
            };
            graph.VDASPlusData.AcquiringData = true;
            timer.Start();
            Application.Run(form);
        }
    }
}
