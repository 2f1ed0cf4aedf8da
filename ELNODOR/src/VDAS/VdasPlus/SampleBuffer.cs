using System;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The samples of a channel: the newest Capacity values, addressed by absolute index (0 is the
    /// first sample since the last Clear).
    /// </summary>
    public class SampleBuffer
    {
        double[] values;
        int next;

        public SampleBuffer(int capacity)
        {
            values = new double[capacity];
        }

        /// <summary>Raised after Add and Clear.</summary>
        public event EventHandler ValuesAdded;

        public int Capacity { get { return values.Length; } }
        public int ValueCount { get { return Math.Min(next, values.Length); } }
        public int LastValueIndex { get { return next - 1; } }
        public int FirstValueIndex { get { return next - ValueCount; } }
        public double this[int index] { get { return values[index % values.Length]; } }

        /// <summary>index moved by delta, kept within the held samples.</summary>
        public int AdjustIndex(int index, int delta)
        {
            return Math.Max(FirstValueIndex, Math.Min(LastValueIndex, index + delta));
        }

        public void Add(params double[] samples)
        {
            foreach (double v in samples)
                values[next++ % values.Length] = v;
            ValuesAdded?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            next = 0;
            ValuesAdded?.Invoke(this, EventArgs.Empty);
        }
    }
}
