// Stand-in for the third-party VbPowerPack library (BlendPanel), written from this repository's callers
// (BestFitDialog, CaptureTimerForm, GT100RSForm, TQDataGridView): a Panel painted with a linear gradient, either
// its own blend (UseInstanceGradient) or the application-wide theme held in the static fields.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VbPowerPack
{
	public enum BlendStyle
	{
		Horizontal,
		Vertical,
		/// <summary>Left to right from the start colour into the caption header colour.</summary>
		BlendToHeaderColor
	}

	public class BlendFill
	{
		public BlendFill(BlendStyle style, Color startColor, Color finishColor)
		{
			Style = style;
			StartColor = startColor;
			FinishColor = finishColor;
		}

		public BlendStyle Style { get; }
		public Color StartColor { get; }
		public Color FinishColor { get; }
	}

	public class BlendPanel : Panel
	{
		/// <summary>Theme shared by every panel without an instance gradient, and by task frames.</summary>
		public static bool useGradient = true;
		public static Color gradientStartColor = Color.White;
		public static Color gradientEndColor = Color.FromArgb(198, 214, 247);
		internal static readonly Color HeaderColor = Color.CornflowerBlue;

		private BlendFill blend = new BlendFill(BlendStyle.Vertical, Color.White, HeaderColor);
		private bool useInstanceGradient;

		public BlendPanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		public BlendStyle BlendDirection
		{
			get { return blend.Style; }
			set { AssignBlend(new BlendFill(value, blend.StartColor, blend.FinishColor)); }
		}

		public bool UseInstanceGradient
		{
			get { return useInstanceGradient; }
			set { useInstanceGradient = value; Invalidate(); }
		}

		public void AssignBlend(BlendFill fill)
		{
			blend = fill;
			Invalidate();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;
			if (r.Width <= 0 || r.Height <= 0)
				return;
			if (!useInstanceGradient)
			{
				PaintTheme(e.Graphics, r);
				return;
			}
			Color end = blend.Style == BlendStyle.BlendToHeaderColor ? HeaderColor : blend.FinishColor;
			float angle = blend.Style == BlendStyle.Vertical ? 90f : 0f;
			using (LinearGradientBrush b = new LinearGradientBrush(r, blend.StartColor, end, angle))
			{
				e.Graphics.FillRectangle(b, r);
			}
		}

		/// <summary>
		/// Fills r top to bottom with the theme gradient, or flat in the start colour when gradients are off.
		/// </summary>
		internal static void PaintTheme(Graphics g, Rectangle r)
		{
			if (!useGradient)
			{
				using (SolidBrush sb = new SolidBrush(gradientStartColor))
					g.FillRectangle(sb, r);
				return;
			}
			using (LinearGradientBrush b = new LinearGradientBrush(r, gradientStartColor, gradientEndColor, 90f))
			{
				g.FillRectangle(b, r);
			}
		}
	}
}
