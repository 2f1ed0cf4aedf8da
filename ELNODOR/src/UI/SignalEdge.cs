namespace ELNODOR.UI
{
    /// <summary>
    /// Specifies the signal edge to measure
    /// </summary>
    public enum SignalEdge
    {
        /// <summary>
        /// Rising is the default, 0.
        /// </summary>
        Rising,
        Falling,
    } 
}
