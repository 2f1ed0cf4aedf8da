namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// Settings of one scope trace, stored by the trace tables of TQDataTable.
    /// </summary>
    public class TraceParams
    {
    }
}
