namespace ELNODOR.UI
{
    /// <summary>
    /// Specifies the start condition for a VDAS+ card
    /// </summary>
    public enum VdasPlusStartCondition
    {
        /// <summary>
        /// Specifies that the acquisition begins due to user interaction
        /// </summary>
        UserInitiated,

        /// <summary>
        /// Specifies that the acquisition begins because of an analogue threshold signal on channel A
        /// </summary>
        AnalogueThresholdChannelA,

        /// <summary>
        /// Specifies that the acquisition begins because of an analogue threshold signal on channel B
        /// </summary>
        AnalogueThresholdChannelB,

        /// <summary>
        /// Specifies that the acquisition starts because of a digital signal on GPIO A
        /// </summary>
        DigitalA,

        /// <summary>
        /// Specifies that the acquisition starts because of a digital signal on GPIO B
        /// </summary>
        DigitalB
    }

    /// <summary>
    /// Specifies the end condition of a VDAS+ device
    /// </summary>
    public enum VdasPlusEndCondition
    {
        /// <summary>
        /// Specifies that acquisition occurs until the user terminates it
        /// </summary>
        UserTerminated,

        /// <summary>
        /// Specifies that acquisition occurs for a pre-determined number of samples
        /// </summary>
        NumSamples,

        /// <summary>
        /// Specifies that acquisition occurs for a set time
        /// </summary>
        TimeElapsed
    }

    /// <summary>
    /// Specifies the sampling trigger for a VDAS+ device
    /// </summary>
    public enum VdasPlusSamplingTrigger
    {
        /// <summary>
        /// Specifies that samples are taken at a gated interval
        /// </summary>
        Timer,

        /// <summary>
        /// Specifies that samples are taken when switching digital I/O A
        /// </summary>
        DigitalA,

        /// <summary>
        /// Specifies that samples are taken when switching digital I/O B
        /// </summary>
        DigitalB
    }

    /// <summary>
    /// Specifies the trace to be used as trigger information for display
    /// </summary>
    public enum VdasPlusDisplayTrigger
    {
        /// <summary>
        /// Specifies ChannelA is the trigger source
        /// </summary>
        ChannelA,

        /// <summary>
        /// Specifies ChannelB is the trigger source
        /// </summary>
        ChannelB,

        /// <summary>
        /// Specifies no trigger is the source
        /// </summary>
        None
    }




}
