using System;
using System.Drawing;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A smoothed, first- or second-derivative trace of a channel: a polynomial smoothing filter
    /// (Savitzky-Golay) of FilterSize samples centred on each sample. An output is computed once
    /// its whole window has arrived.
    /// </summary>
    public class PostProcessParams : TraceParams
    {
        public enum ProcessMethod { Filtering, Derivative }

        double[] coefficients;
        int processedTo;

        public PostProcessParams(Channel source, Color colour, ProcessMethod method, int filterSize, int filterPolynomial, int filterDerivative, int startIndex)
            : base(source.Owner)
        {
            SourceChannel = source;
            Method = method;
            FilterPolynomial = filterPolynomial;
            FilterDerivative = filterDerivative;
            Color = colour;
            ValuePerVerticalDiv = source.ValuePerVerticalDiv;
            YOffset = filterDerivative > 0 ? 0 : source.YOffset;
            string[] prefix = { "Smoothed ", "d/dt ", "d²/dt² " };
            Name = prefix[Math.Max(filterDerivative, 0)] + source.Name;
            // A derivative's values per division reach a change of 10 units per sample.
            Units = filterDerivative > 0 ? new VdasPlusVerticalUnits(source.Units.Units + (filterDerivative == 1 ? "/s" : "/s²"), false, 0.01, 10 * Math.Pow(source.SampleInterval, -filterDerivative)) : source.Units;
            OutputArray = new PostProcessOutput(source.Data.Capacity);
            SetFilter(Math.Max(filterSize, 3));
            processedTo = startIndex - 1;
            source.Data.ValuesAdded += (s, e) => Process();
            Process();
        }

        public Channel SourceChannel { get; }
        public ProcessMethod Method { get; }
        public int FilterPolynomial { get; set; }
        /// <summary>0 or -1 smooths; 1 and 2 give the first and second derivative.</summary>
        public int FilterDerivative { get; }
        public int FilterSize { get; private set; }
        public PostProcessOutput OutputArray { get; }

        void SetFilter(int size)
        {
            FilterSize = size | 1;
            int m = FilterSize / 2, d = Math.Max(FilterDerivative, 0), p = Math.Max(d, Math.Min(FilterPolynomial, FilterSize - 1));
            // Least-squares fit of a degree-p polynomial to the window: row d of the solver gives the
            // d-th coefficient at the centre, and d! times it the d-th derivative per sample.
            var a = Matrix<double>.Build.Dense(FilterSize, p + 1, (i, j) => Math.Pow(i - m, j));
            coefficients = (a.PseudoInverse().Row(d) * SpecialFunctions.Factorial(d)).ToArray();
        }

        void Compute(int from, int to)
        {
            SampleBuffer src = SourceChannel.Data;
            int m = FilterSize / 2;
            double scale = Math.Pow(SourceChannel.SampleInterval, -Math.Max(FilterDerivative, 0));
            for (int i = Math.Max(from, src.FirstValueIndex); i <= to; i++)
            {
                double sum = double.NaN;
                if (i - m >= src.FirstValueIndex && i + m <= src.LastValueIndex)
                {
                    sum = 0;
                    for (int j = 0; j < FilterSize; j++)
                        sum += coefficients[j] * src[i - m + j];
                    sum *= scale;
                }
                OutputArray[i] = sum;
            }
        }

        /// <summary>Computes the outputs whose window has arrived since the last call.</summary>
        void Process()
        {
            if (Removed)
                return;
            int last = SourceChannel.Data.LastValueIndex - FilterSize / 2;
            // After a Clear the indices start again.
            if (processedTo > SourceChannel.Data.LastValueIndex)
                processedTo = -1;
            if (last > processedTo)
            {
                Compute(processedTo + 1, last);
                processedTo = last;
                OutputArray.IndexReached();
            }
        }

        /// <summary>
        /// Sets the filter width (sizes under 3 leave it as it is) and computes the outputs again:
        /// all of them when wholeBuffer is set, else those from displayIndex on (the ones before it
        /// keep the old width).
        /// </summary>
        public void AdjustFilterSize(int size, int displayIndex, int repaintIndex, bool wholeBuffer)
        {
            if (size < 3)
                return;
            SetFilter(size);
            int last = SourceChannel.Data.LastValueIndex - FilterSize / 2;
            if (wholeBuffer)
                processedTo = -1;
            else
            {
                last = Math.Min(repaintIndex, last);
                Compute(displayIndex, last);
                processedTo = Math.Min(processedTo, last);
            }
            Process();
        }

        internal override double[] GetValues(int first, int count)
        {
            double[] v = new double[count];
            int to = Math.Min(processedTo, SourceChannel.Data.LastValueIndex);
            for (int k = 0; k < count; k++)
                v[k] = first + k >= SourceChannel.Data.FirstValueIndex && first + k <= to ? OutputArray[first + k] : double.NaN;
            return v;
        }
    }
}
