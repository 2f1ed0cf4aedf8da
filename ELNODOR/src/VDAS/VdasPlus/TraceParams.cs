using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Settings of one scope trace (name, colour, scale, offset, visibility), its value under the
    /// mouse, its store of recorded traces and the vertical auto-scale operations. A value v is drawn
    /// (v + YOffset) / ValuePerVerticalDiv divisions above the bottom of the 10-division screen.
    /// PropertyChanged is raised only on a real change.
    /// </summary>
    public abstract class TraceParams : INotifyPropertyChanged
    {
        public enum FitCurveType { Straight, Polynomial, Exponential, InvertedExponential }

        string name = "";
        Color color;
        SolidBrush brush;
        bool enabled = true;
        double valuePerVerticalDiv = 1, yOffset;
        List<RecordedTraceData> recorded = new List<RecordedTraceData>();

        protected TraceParams(VdasPlusData owner)
        {
            Owner = owner;
            UniqueID = Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal VdasPlusData Owner { get; }
        public VdasPlusVerticalUnits Units { get; set; }
        public string UniqueID { get; set; }
        public bool Removed { get; set; }
        public int StorageColCount { get; set; }
        /// <summary>Top of this trace's row in MidPositionValuesVertical; -1 while not laid out.</summary>
        public int ValueStrTopPos { get; set; } = -1;
        /// <summary>The trace's value under the mouse; float.MaxValue when there is none.</summary>
        public float CursorY { get; internal set; } = float.MaxValue;
        public virtual bool LinkedToCh1 { get { return false; } }
        public Brush Brush { get { return brush ?? (brush = new SolidBrush(color)); } }
        public float Brightness { get { return color.GetBrightness(); } }

        public string Name { get { return name; } set { if (name != value) { name = value; Changed("Name"); } } }
        public bool Enabled { get { return enabled; } set { if (enabled != value) { enabled = value; Changed("Enabled"); } } }
        public double YOffset { get { return yOffset; } set { if (yOffset != value) { yOffset = value; Changed("YOffset"); } } }

        public double ValuePerVerticalDiv
        {
            get { return valuePerVerticalDiv; }
            set { if (valuePerVerticalDiv != value) { valuePerVerticalDiv = value; Changed("ValuePerVerticalDiv"); } }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                if (color == value)
                    return;
                color = value;
                brush = null;
                Changed("Color");
            }
        }

        void Changed(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>Values at absolute sample indices first .. first+count-1; NaN where there is none.</summary>
        internal abstract double[] GetValues(int first, int count);

        /// <summary>The values of the samples on screen.</summary>
        internal double[] ScreenValues()
        {
            return GetValues(Owner.Renderer.ScrollPoint, Owner.Parameters.Display.SamplePerScreen);
        }

        bool Range(out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            foreach (double v in ScreenValues())
            {
                if (!double.IsNaN(v))
                {
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
            }
            return min <= max;
        }

        /// <summary>
        /// Sets the smallest scale step (from Units.Values, else the 1-2-5 series) of at least perDiv
        /// and puts value mid at the centre line. A flat trace keeps its scale.
        /// </summary>
        void Scale(double perDiv, double mid)
        {
            if (perDiv > 0)
            {
                double step = Units.Values == null ? 0 : Array.Find(Units.Values, v => v >= perDiv);
                if (step == 0)
                {
                    double p = Math.Pow(10, Math.Floor(Math.Log10(perDiv)));
                    step = perDiv <= p ? p : perDiv <= 2 * p ? 2 * p : perDiv <= 5 * p ? 5 * p : 10 * p;
                }
                ValuePerVerticalDiv = step;
            }
            YOffset = 5 * ValuePerVerticalDiv - mid;
        }

        /// <summary>
        /// Scales the samples on screen into the middle 8 divisions, centred. Returns their mid level
        /// (a trigger threshold), or double.MaxValue when there are none.
        /// </summary>
        public double ShiftIntoView()
        {
            double min, max;
            if (!Range(out min, out max))
                return double.MaxValue;
            Scale((max - min) / 8, (min + max) / 2);
            return (min + max) / 2;
        }

        /// <summary>Puts zero (5 V when the units display volts) at the centre line and scales the samples to fit.</summary>
        public void ZeroOffsetAndScale()
        {
            double min, max, zero = Units.DisplayVolts ? 5 : 0;
            if (Range(out min, out max))
                Scale(Math.Max(max - zero, zero - min) / 4.5, zero);
        }

        /// <summary>Puts zero at the bottom line and scales the samples to fit.</summary>
        public void ZeroBottomAndScale()
        {
            double min, max;
            if (Range(out min, out max))
            {
                Scale(max / 9.5, 0);
                YOffset = 0;
            }
        }

        /// <summary>Keeps a copy of the samples on screen; returns its id (a trace table row's TraceStoreIndex).</summary>
        public short StoreRecordedData()
        {
            SamplingParams s = Owner.Parameters.Sampling;
            double[] v = Array.FindAll(ScreenValues(), d => !double.IsNaN(d));
            recorded.Add(new RecordedTraceData { data = v, Count = v.Length, XInterval = s.SampleInterval, XUnits = Owner.Parameters.Display.XUnits, YUnits = Units.Units });
            return (short)(recorded.Count - 1);
        }

        /// <summary>The description of a stored trace; its samples come with PopulateSpecificRecordedTraceData.</summary>
        public RecordedTraceData GetRecordedData(short id)
        {
            RecordedTraceData r = recorded[id];
            return new RecordedTraceData { Id = id, Count = r.Count, XInterval = r.XInterval, XUnits = r.XUnits, YUnits = r.YUnits };
        }

        /// <summary>Fills data with at most maxCount samples (-1: all) of its stored trace.</summary>
        public void PopulateSpecificRecordedTraceData(RecordedTraceData data, int maxCount)
        {
            double[] v = recorded[data.Id].data;
            data.Count = maxCount < 0 ? v.Length : Math.Min(maxCount, v.Length);
            data.data = new double[data.Count];
            Array.Copy(v, data.data, data.Count);
        }
    }
}
