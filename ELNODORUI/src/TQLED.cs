/*
 * Image control that flashes. Flash raises the intensity to BrightIntensity, then a timer
 * marshalled to the UI thread lowers it in 15 equal steps, over about BrightToDullTime
 * milliseconds, down to DullIntensity. With the defaults, steps of (2.0 - 0.3) / 15 ≈ 0.113 come
 * every 500 / 15 ≈ 33.3 ms.
 */
using System;
using System.Windows.Forms;

namespace ELNODOR.UI
{
	public class TQLED : TQIntensityImage
	{
		float brightIntensity = 2.0f;
		float dullIntensity = 0.3f;
		int brightToDullTime = 500;
		float intensityStep;
		System.Timers.Timer timer = null;

		public float BrightIntensity 
		{
			set
			{
				brightIntensity = value;
			}
			get
			{
				return brightIntensity;
			}
		}
 
		public float DullIntensity
		{
			set
			{
				dullIntensity = value;
			}
			get
			{
				return dullIntensity;
			}
		}
		
		public int BrightToDullTime
		{
			set
			{
				brightToDullTime = value;
			}
			get
			{
				return brightToDullTime;
			}
		}
		
		public bool Animate
		{
			set
			{
				// Any assigned value, true or false, starts a flash; the getter is true while the
				// fade runs.
				Flash();
			}
			get
			{
				return timer!=null && timer.Enabled;
			}
		}
		
		public void Flash()
		{
			ImageIntensity = brightIntensity;
			if (timer==null)
			{
				timer= new System.Timers.Timer();
				timer.Enabled = false;
				timer.SynchronizingObject = this;
				timer.Elapsed +=new  System.Timers.ElapsedEventHandler(LEDTimer_Tick);
			}
			timer.Interval = brightToDullTime/15.0;
			intensityStep = (brightIntensity-dullIntensity)/15;
			timer.Start();
		}
		private void LEDTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Runs on the UI thread through SynchronizingObject. The last step is clamped so
			// intensity stops exactly at the dull level, and the timer is turned off.
			intensity -= intensityStep;
			if (intensity.CompareTo(dullIntensity)<=0)
			{
				(sender as System.Timers.Timer).Enabled=false;
				intensity=dullIntensity;
			}
			Invalidate();
		}
	}
}
