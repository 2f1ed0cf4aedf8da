using System;

namespace ELNODOR.TriggerBox
{
    /// <summary>
    /// The scope trigger: the channel whose level crossing holds the screen, and the edge.
    /// Changed is raised on every assignment.
    /// </summary>
    public class Trigger
    {
        public enum TriggerSource { Channel1, Channel2, InternalDigital }

        TriggerSource source;
        Edge edge;

        public event EventHandler Changed;

        public TriggerSource TriggerSrc { get { return source; } set { source = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Edge TriggerEdge { get { return edge; } set { edge = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }
}
