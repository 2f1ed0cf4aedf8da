using System;
using System.Collections.Generic;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// The unit of a trace and the values per vertical division offered for it (ascending).
    /// DisplayVolts marks a raw 0-10 V input, whose mid-point is 5 V.
    /// </summary>
    public class VdasPlusVerticalUnits
    {
        string units;

        public VdasPlusVerticalUnits(string units, bool displayVolts, double min, double max)
        {
            this.units = units;
            DisplayVolts = displayVolts;
            // The 1-2-5 series from min to max.
            var v = new List<double>();
            for (double p = min; p <= max * 1.001; p *= 10)
                foreach (double m in new[] { 1, 2, 5 })
                    if (m * p <= max * 1.001)
                        v.Add(Math.Round(m * p, 12));
            Values = v.ToArray();
        }

        public event EventHandler UnitsChanged;

        public bool DisplayVolts { get; }
        public double[] Values { get; }
        public string[] ValuesStrings { get { return Array.ConvertAll(Values, v => v.ToString("G4") + " " + units); } }

        public string Units
        {
            get { return units; }
            set
            {
                if (units != value)
                {
                    units = value;
                    UnitsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
