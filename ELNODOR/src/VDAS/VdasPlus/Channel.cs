/*
 * Describes one scope input channel as a trace. Its name, colour and units follow from whether it
 * is input A or B, and its samples are held in a SampleBuffer built with 65536 and read back
 * through GetValues.
 */
using System.Drawing;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A physical input channel of the scope and its samples.
    /// </summary>
    public class Channel : TraceParams
    {
        public enum VdasPlusInput { CHANNEL_A, CHANNEL_B }

        public Channel(VdasPlusData owner, VdasPlusInput input) : base(owner)
        {
            ChannelInput = input;
            // UniqueID is the enum name, e.g. CHANNEL_A.
            UniqueID = input.ToString();
            // LinkedToCh1 reads only ChannelInput, which is set two lines above, so this virtual
            // call already gives the right answer inside the constructor.
            Name = LinkedToCh1 ? "Channel A" : "Channel B";
            Color = LinkedToCh1 ? Color.Yellow : Color.Cyan;
            Units = new VdasPlusVerticalUnits("V", true, 0.01, 5);
        }

        public VdasPlusInput ChannelInput { get; }
        public SampleBuffer Data { get; } = new SampleBuffer(65536);
        public bool DisplayTriggerButton { get; set; } = true;
        /// <summary>The level a trigger edge on this channel crosses.</summary>
        public double LevelThreshold { get; set; }
        /// <summary>Seconds between samples.</summary>
        public double SampleInterval { get { return Owner.Parameters.Sampling.SampleInterval; } }
        public override bool LinkedToCh1 { get { return ChannelInput == VdasPlusInput.CHANNEL_A; } }

        internal override double[] GetValues(int first, int count)
        {
            double[] v = new double[count];
            for (int k = 0; k < count; k++)
                v[k] = first + k >= Data.FirstValueIndex && first + k <= Data.LastValueIndex ? Data[first + k] : double.NaN;
            return v;
        }
    }
}
