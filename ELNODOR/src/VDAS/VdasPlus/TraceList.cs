using System.Collections.ObjectModel;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A list of traces; code enumerating it from another thread locks SyncObj.
    /// </summary>
    public class TraceList<T> : Collection<T>
    {
        public object SyncObj { get; } = new object();
    }
}
