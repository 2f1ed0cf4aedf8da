/*
 * Control that draws its Bitmap with color saturation set by ImageIntensity, one chosen color made
 * transparent, and alpha reduced to 70%. Each distinct intensity key gets its own adjusted bitmap,
 * which OnPaint builds and keeps in a BitmapHashTable. Setting Image disposes that cache and
 * starts a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ELNODOR.UI
{
	public class TQIntensityImage :System.Windows.Forms.Control
	{
		protected float intensity = 1.0f;
		private Bitmap sourceImage = null;
		private Color transparentColor;
		BitmapHashTable imageCache = new BitmapHashTable();
		public float ImageIntensity
		{
			set
			{
				this.intensity = value;
				this.Invalidate();
			}
			get
			{
				return this.intensity;
			}
		}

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
				sourceImage = value;
				// Disposes the bitmaps built from the previous image. The control is resized to
				// match the new image.
				foreach (Bitmap b in imageCache.Values)
					b.Dispose();
				imageCache = new BitmapHashTable();
				if (value!=null)
				{
					this.Size = value.Size;
				}
				Invalidate();
			}
			get
			{
				return this.sourceImage;
			}
		}

		public TQIntensityImage():base()
		{
			SetStyle ( ControlStyles.ResizeRedraw, true );
			SetStyle ( ControlStyles.AllPaintingInWmPaint, true);
			SetStyle ( ControlStyles.UserPaint, true);
			SetStyle ( ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle ( ControlStyles.SupportsTransparentBackColor, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.sourceImage==null)
				return;
			
			System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo ("en-US");

			provider.NumberFormat.CurrencyDecimalDigits=1;
			provider.NumberFormat.CurrencyDecimalSeparator=".";
			provider.NumberFormat.CurrencyGroupSeparator="";
			// "F" without a precision uses the provider's NumberDecimalDigits, which is two for
			// en-US, so 0.3f gives "0.30" and intensities that round to the same value share one
			// cached bitmap.
			String lookupKey = this.intensity.ToString("F", provider);
			Bitmap bmp=null;
			if (!this.DesignMode)
				bmp = imageCache[lookupKey] as Bitmap;
			if (bmp==null)
			{
				// Each row adds one input channel's luminance share, times 1 - intensity, to all
				// three outputs, plus intensity to its own channel. An intensity of 1 leaves
				// colors unchanged, 0 gives grey, and values above 1 boost saturation. The fourth
				// row scales alpha by 0.7. At 0.3, red's row is 0.516, 0.216, 0.216.
				float tmp = 1-intensity;
				float lumR = 0.3086f*tmp; //Weight for red component luminance
				float lumG = 0.6094f*tmp; //Weight for green component luminance
				float lumB = 0.0820f*tmp; //Weight for blue component luminance
				ColorMatrix cm = new ColorMatrix(new float[][]{new float[]{lumR+intensity,lumR,lumR,0, 0},
															  new float[]{lumG,lumG+intensity,lumG,0, 0},
															  new float[]{lumB,lumB,lumB+intensity,0, 0},
															  new float[]{0, 0, 0, 0.7f, 0},
															  new float[]{0, 0, 0, 0, 1}});
				ImageAttributes ia = new ImageAttributes();
				ia.SetColorMatrix(cm);
				bmp = new Bitmap(sourceImage);
				Graphics g = Graphics.FromImage(bmp);
				g.DrawImage(sourceImage, new Rectangle(0,0,sourceImage.Width,sourceImage.Height),
					0,0,sourceImage.Width, sourceImage.Height,
					GraphicsUnit.Pixel,ia);
				g.Dispose();
				ia.Dispose();
				bmp.MakeTransparent(this.transparentColor);
				if (!this.DesignMode)
					imageCache.Add(lookupKey, bmp);
			}
			Rectangle r = new Rectangle(0,0,sourceImage.Width,sourceImage.Height);
			e.Graphics.DrawImage(bmp, r);
			// In design mode nothing is cached, so the bitmap is built on every paint and disposed
			// once drawn.
			if (this.DesignMode)
				bmp.Dispose();
		}
	}
}
