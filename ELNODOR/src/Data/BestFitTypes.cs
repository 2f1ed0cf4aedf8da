namespace ELNODOR.Data
{
    /// <summary>
    /// Types of curves for best fit
    /// </summary>
    public enum BestFitTypes
    {
        /// <summary>
        /// Straight is the default value, 0.
        /// </summary>
        Straight,
        Polynomial,
        Exponential,
        InvertedExponential
    }
}
