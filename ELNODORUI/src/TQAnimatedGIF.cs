/*
 * Control that paints a possibly animated Bitmap at its top-left corner with one chosen color made
 * transparent. ImageAnimator calls OnFrameChange when a frame is due, and that invalidates the
 * control. OnPaint then advances to the current frame, copies it into a reusable bitmap, applies
 * the transparent color and draws the copy. Setting Image detaches the old image from
 * ImageAnimator and reapplies the current Animating state to the new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.UI
{
	public class TQAnimatedGIF : System.Windows.Forms.Control
	{
		private Bitmap animatedImage = null;
		/// <summary>
		/// Set by Animating; OnPaint advances frames only when this is true.
		/// </summary>
		bool canAnimate;
		bool animating = true;
		private Color transparentColor;
		private Bitmap tmpBMP=null;

		public Color TransparentColor
		{
			set
			{
				transparentColor = value;
			}
			get
			{
				return transparentColor;
			}
		}

		public Bitmap Image
		{
			set
			{
				// A new delegate for the same method and instance compares equal, so this detaches
				// the handler registered earlier.
				ImageAnimator.StopAnimate(this.animatedImage, new EventHandler(OnFrameChange));
				this.animatedImage = value;
				// The cached copy is rebuilt at the new image's size by the next paint.
				if (tmpBMP!=null)
				{
					tmpBMP.Dispose();
					tmpBMP=null;
				}
				// Reapplies the stored flag, so the new image starts animating, or stays stopped,
				// as the old one did.
				Animating = animating;
			}
			get
			{
				return animatedImage;
			}
		}

		public bool Animating
		{
			set
			{
				animating = value;
				if (this.animatedImage!=null)
				{
					if (ImageAnimator.CanAnimate (this.animatedImage))
					{
						this.canAnimate = true;
						if (value)
						{
							ImageAnimator.Animate (this.Image, new EventHandler(OnFrameChange));
						}
						else
						{
							ImageAnimator.StopAnimate (this.animatedImage, new EventHandler(OnFrameChange));
						}
                    }
					else
					{
						this.canAnimate = false;
					}
				}
				this.Invalidate();
			}
			get
			{
				return animating;
			}
		}

		public TQAnimatedGIF():base()
		{
			SetStyle ( ControlStyles.ResizeRedraw, true );
			SetStyle ( ControlStyles.AllPaintingInWmPaint, true);
			SetStyle ( ControlStyles.UserPaint, true);
			SetStyle ( ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle ( ControlStyles.SupportsTransparentBackColor, true);
		}

		private void OnFrameChange(Object sender, EventArgs e)
		{
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (animatedImage!=null)
			{
				if (canAnimate)
					ImageAnimator.UpdateFrames (this.Image);
				
				// The copy is made at the current image's size and is reused by later paints.
				if (tmpBMP==null)
				{
                    tmpBMP = new Bitmap(animatedImage, animatedImage.Width, animatedImage.Height);
				}
				else
				{
					Graphics g = Graphics.FromImage(tmpBMP);
					g.DrawImage(animatedImage, 0, 0, animatedImage.Width, animatedImage.Height);
					g.Dispose();
				}
				tmpBMP.MakeTransparent(transparentColor);
			
				e.Graphics.DrawImage (tmpBMP, 0, 0);
			}
		}
		protected override void Dispose(bool disposing)
		{
			ImageAnimator.StopAnimate(this.animatedImage, new EventHandler(OnFrameChange));
			if (tmpBMP!=null)
			{
				tmpBMP.Dispose();
				tmpBMP=null;
			}
			base.Dispose (disposing);
		}
	}
}
