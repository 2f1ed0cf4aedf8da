using System.Drawing;
using ELNODOR.UI;
using Xunit;

namespace Tests
{
    public class GaugeTests
    {
        [Fact]
        public void ZonesAreClampedIntoTheDialRange()
        {
            using (var gauge = new NeedleGauge())
            {
                gauge.Minimum = 0;
                gauge.Maximum = 100;
                var zone = new Zone(-20, 150, Color.Red);
                gauge.Zones.Add(zone);
                Assert.Equal(0, zone.StartValue);
                Assert.Equal(100, zone.EndValue);

                gauge.Maximum = 80;
                Assert.Equal(80, zone.EndValue);
                Assert.Equal(1, gauge.Zones.Count);
            }
        }
    }
}
