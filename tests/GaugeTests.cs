/*
 * Checks NeedleGauge zone clamping and proportional sizing, that TQLED fades on the window thread,
 * and that TQAnimatedGIF redraws fully after an image is replaced, each on a control built in the
 * test.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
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
                // A zone from -20 to 150 is clamped to 0–100 as it is added.
                var zone = new Zone(-20, 150, Color.Red);
                gauge.Zones.Add(zone);
                Assert.Equal(0, zone.StartValue);
                Assert.Equal(100, zone.EndValue);

                // Lowering Maximum clamps the existing zone's end to 80 and keeps the zone in
                // place instead of removing it.
                gauge.Maximum = 80;
                Assert.Equal(80, zone.EndValue);
                Assert.Equal(1, gauge.Zones.Count);
            }
        }

        [Fact]
        public void AWideSweepGaugeKeepsItsShapeWhenOnlyTheHeightChanges()
        {
            using (var gauge = new NeedleGauge())
            {
                gauge.SweepAngle = 270; // 312 x 266: 168 plus 98 for the arc below the hub
                gauge.Height = 270;
                Assert.Equal(308, gauge.Width); // (270 - 98) / 6 * 11
            }
        }

        [Fact]
        public void LedFadesOnTheWindowThread()
        {
            using (var form = new Form())
            {
                var led = new TQLED { Image = new Bitmap(8, 8), BrightToDullTime = 150 };
                form.Controls.Add(led);
                form.Show();
                int ui = Thread.CurrentThread.ManagedThreadId;
                bool elsewhere = false;
                // The |= keeps the flag true once any invalidation has run off the window thread.
                led.Invalidated += (s, e) => elsewhere |= Thread.CurrentThread.ManagedThreadId != ui;
                led.Flash();
                // The wait lasts up to 2 s for the 150 ms fade to finish, after which the
                // intensity must rest at the dull value.
                Assert.True(Ui.PumpUntil(() => !led.Animate, 2000));
                Assert.False(elsewhere);
                Assert.Equal(led.DullIntensity, led.ImageIntensity);
            }
        }

        [Fact]
        public void AnimatedGifShowsAllOfALargerImageThatReplacesASmallerOne()
        {
            using (var gif = new TQAnimatedGIF { Size = new Size(20, 20) })
            using (var small = new Bitmap(10, 10))
            using (var large = new Bitmap(20, 20))
            using (var shot = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(large))
                    g.Clear(Color.Blue);
                gif.Image = small;
                // Drawing with the small image first makes the later draw a replacement. Pixel
                // (15,15) lies outside the 10x10 image, so blue there shows all of the larger
                // image was drawn.
                gif.DrawToBitmap(shot, new Rectangle(0, 0, 20, 20));
                gif.Image = large;
                gif.DrawToBitmap(shot, new Rectangle(0, 0, 20, 20));
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(15, 15).ToArgb());
            }
        }
    }
}
