using System;
using System.Windows.Forms;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The computed values of a post-processed trace, at the source channel's sample indices.
    /// NotifyIndexReached is raised on the thread that added the samples.
    /// </summary>
    public class PostProcessOutput
    {
        double[] values;

        public PostProcessOutput(int capacity)
        {
            values = new double[capacity];
        }

        public event EventHandler NotifyIndexReached;

        /// <summary>The control that shows this output; RefreshControl repaints it.</summary>
        public Control Control { get; set; }

        internal double this[int index]
        {
            get { return values[index % values.Length]; }
            set { values[index % values.Length] = value; }
        }

        internal void IndexReached()
        {
            NotifyIndexReached?.Invoke(this, EventArgs.Empty);
        }

        public void RefreshControl()
        {
            Control?.Invalidate(true);
        }
    }
}
