/*
 * Holds a scope's whole set-up: sampling, trigger, display and the lists of post-processed and
 * reference traces are created with the object, and the two channels are built from the data
 * passed in.
 */
using ELNODOR.TriggerBox;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Settings of the scope and its traces: the two channels and the traces derived from them.
    /// </summary>
    public class VdasPlusParams
    {
        public enum ScopeMode { Scope, AmortizerShots }

        public VdasPlusParams(VdasPlusData data)
        {
            // Both channels share the one data object and differ only in the input they are given.
            ChannelA = new Channel(data, Channel.VdasPlusInput.CHANNEL_A);
            ChannelB = new Channel(data, Channel.VdasPlusInput.CHANNEL_B);
        }

        public ScopeMode Mode { get; set; }
        public SamplingParams Sampling { get; } = new SamplingParams();
        public Trigger Trigger { get; } = new Trigger();
        public DisplayParams Display { get; } = new DisplayParams();
        public Channel ChannelA { get; }
        public Channel ChannelB { get; }
        public TraceList<PostProcessParams> PostProcessors { get; } = new TraceList<PostProcessParams>();
        public TraceList<ReferenceTraceParams> ReferenceTraces { get; } = new TraceList<ReferenceTraceParams>();
    }
}
