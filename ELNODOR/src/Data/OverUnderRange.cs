namespace ELNODOR.Data
{
    /// <summary>
    /// Over-under ranging of data
    /// </summary>
    internal enum OverUnderRange
    {
        /// <summary>
        /// Safe is 0, so an unset value counts as within range.
        /// </summary>
        Safe,
        OverRange,
        UnderRange
    }
}
