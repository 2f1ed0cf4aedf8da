namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The scope's model: its parameters and traces, and the renderer that places them on screen.
    /// </summary>
    public class VdasPlusData
    {
        public VdasPlusData()
        {
            Parameters = new VdasPlusParams(this);
            Renderer = new Render(this);
        }

        public VdasPlusParams Parameters { get; }
        public Render Renderer { get; }
        /// <summary>True while samples are arriving.</summary>
        public bool AcquiringData { get; set; }
    }
}
