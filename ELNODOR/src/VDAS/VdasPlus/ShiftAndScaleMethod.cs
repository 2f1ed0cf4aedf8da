namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Method to setup vertical display parameters;
    /// </summary>
    public enum ShiftAndScaleMethod
    {

        /// <summary>
        /// Move trace to bottom third of graph, then scale to full scale
        /// </summary>
        ShiftAndScale,

        /// <summary>
        /// Zero the axes, then scale to full scale
        /// </summary>
        ZeroAndScale,

        /// <summary>
        /// Same as ZeroAndScale, but bottom value is the minimum level of the scale, not zero
        /// </summary>
        ZeroBottomAndScale

    }
}
