namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The screen: samples across it, samples kept before a trigger edge, and the x-axis units.
    /// </summary>
    public class DisplayParams
    {
        public int SamplePerScreen { get; private set; } = 1250;
        public int PreTrigger { get; private set; } = 125;
        public string XUnits { get; private set; } = "s";

        public void AssignDisplayParams(int samplesPerScreen, int preTrigger, string xUnits)
        {
            SamplePerScreen = samplesPerScreen;
            PreTrigger = preTrigger;
            XUnits = xUnits;
        }
    }
}
