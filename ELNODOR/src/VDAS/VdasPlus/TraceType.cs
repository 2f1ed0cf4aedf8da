namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Internal type of trace - used by VdasPlusGraph to manage traces
    /// </summary>
    public enum TraceType
    {
        /// <summary>
        /// Trace is a channel
        /// </summary>
        Channel,

        /// <summary>
        /// Trace is a static reference, acquired
        /// </summary>
        Reference,

        /// <summary>
        /// Trace is a post-processing trace
        /// </summary>
        PostProcess
    }
}
