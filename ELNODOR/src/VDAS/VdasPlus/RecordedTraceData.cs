namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A trace kept in a TraceParams' store: its id there, sample interval, samples and units.
    /// </summary>
    public class RecordedTraceData
    {
        public short Id;
        public double XInterval;
        public int Count;
        public double[] data;
        public string XUnits, YUnits;
    }
}
