namespace ELNODOR.UI
{
    /// <summary>
    /// Raised when a best fit curve has been found
    /// </summary>
    public delegate void BestFitFoundHandler(object sender, ELNODOR.VDAS.VdasPlus.TraceParams.FitCurveType fitType, double[] fitParams);
}
