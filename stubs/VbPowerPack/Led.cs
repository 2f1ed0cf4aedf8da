// Stand-in for the third-party VbPowerPack library (Led), written from this repository's callers
// (CaptureTimerForm): a round LED drawn in LEDColor at a brightness factor; Flash() jumps to BrightIntensity and
// fades back to DullIntensity over BrightToDullTime milliseconds.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VbPowerPack
{
	public enum ColourLED
	{
		Red,
		Green,
		Yellow,
		Blue
	}

	public class Led : Control
	{
		private const int FadeSteps = 15;
		private float intensity = 0.5f;
		private float step;
		private ColourLED ledColor = ColourLED.Red;
		private Timer timer;

		public float BrightIntensity { get; set; } = 2f;
		public float DullIntensity { get; set; } = 0.5f;
		public short BrightToDullTime { get; set; } = 500;

		public Led()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>Brightness factor the LED is drawn at: 1 is its plain colour, below dims, above whitens.</summary>
		public float Intensity
		{
			get { return intensity; }
			set { intensity = value; Invalidate(); }
		}

		/// <summary>Same value as Intensity.</summary>
		public float ImageIntensity
		{
			get { return intensity; }
			set { Intensity = value; }
		}

		public ColourLED LEDColor
		{
			get { return ledColor; }
			set { ledColor = value; Invalidate(); }
		}

		public void Flash()
		{
			if (timer == null)
			{
				timer = new Timer();
				timer.Tick += new EventHandler(timer_Tick);
			}
			Intensity = BrightIntensity;
			step = (BrightIntensity - DullIntensity) / FadeSteps;
			timer.Interval = Math.Max(1, BrightToDullTime / FadeSteps);
			timer.Start();
		}

		/// <summary>Repaints what lies behind the transparent LED as well as the LED itself.</summary>
		public void InvalidateBackground()
		{
			if (Parent != null)
				Parent.Invalidate(Bounds, true);
			Invalidate();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			float next = intensity - step;
			if (next <= DullIntensity)
			{
				next = DullIntensity;
				timer.Stop();
			}
			Intensity = next;
		}

		private static Color Scale(Color c, float k)
		{
			// Above 1 the colour moves towards white, so a bright flash reads as lit rather than just saturated.
			if (k <= 1f)
				return Color.FromArgb((int)(c.R * k), (int)(c.G * k), (int)(c.B * k));
			float w = Math.Min(1f, (k - 1f) / 3f);
			return Color.FromArgb((int)(c.R + (255 - c.R) * w), (int)(c.G + (255 - c.G) * w), (int)(c.B + (255 - c.B) * w));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int d = Math.Min(ClientSize.Width, ClientSize.Height) - 1;
			if (d <= 2)
				return;
			Color baseColor = ledColor == ColourLED.Red ? Color.Red : ledColor == ColourLED.Green ? Color.Lime
				: ledColor == ColourLED.Yellow ? Color.Yellow : Color.DodgerBlue;
			Rectangle r = new Rectangle((ClientSize.Width - d) / 2, (ClientSize.Height - d) / 2, d, d);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(r);
				using (PathGradientBrush b = new PathGradientBrush(path))
				{
					b.CenterPoint = new PointF(r.X + d / 3f, r.Y + d / 3f);
					b.CenterColor = Scale(baseColor, intensity * 1.6f);
					b.SurroundColors = new Color[] { Scale(baseColor, intensity * 0.7f) };
					e.Graphics.FillPath(b, path);
				}
			}
			using (Pen rim = new Pen(Scale(baseColor, 0.35f)))
			{
				e.Graphics.DrawEllipse(rim, r);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && timer != null)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
