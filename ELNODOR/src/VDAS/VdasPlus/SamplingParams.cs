namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// How the scope samples: what starts sampling and the time between samples.
    /// </summary>
    public class SamplingParams
    {
        /// <summary>Auto runs free; with PersistentSampleClock the screen is held on a trigger edge.</summary>
        public enum SampleEvent { Auto, PersistentSampleClock }

        /// <summary>Time between samples.</summary>
        public enum Timebase { _50uS, _100uS, _200uS, _500uS, _1mS, _2mS, _5mS, _10mS, _20mS, _50mS, _100mS }

        public SampleEvent SampleTrigger { get; set; }
        public Timebase SampleTimebase { get; set; } = Timebase._10mS;

        /// <summary>Seconds between samples, read from the timebase's name.</summary>
        public double SampleInterval
        {
            get
            {
                string s = SampleTimebase.ToString();
                return double.Parse(s.Substring(1, s.Length - 3)) * (s[s.Length - 2] == 'u' ? 1e-6 : 1e-3);
            }
        }
    }
}
