// Stand-in for the third-party Gobicode HTMLLabel library: a label control that lays out and draws
// the small HTML subset this program's captions use (<b>, <sup>, <sub>, <font face="...">, plain text
// and entities such as &amp;), with optional word wrap, alignment and a glow. Written from this
// repository's callers only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Gobicode.Win
{
	/// <summary>Vertical placement of the text block; Middle is another name for Center.</summary>
	public enum VerticalContentAlignment
	{
		Top,
		Center,
		Bottom,
		Middle = Center
	}

	/// <summary>Horizontal placement of each line.</summary>
	public enum TextJustification
	{
		Left,
		Center,
		Right
	}

	/// <summary>A soft glow of the given colour and radius drawn behind the text, moved by the offsets.</summary>
	public class Blur
	{
		public Blur(bool enabled, Color color, int size, int offsetX, int offsetY)
		{
			Enabled = enabled;
			Color = color;
			Size = size;
			OffsetX = offsetX;
			OffsetY = offsetY;
		}

		public bool Enabled { get; }
		public Color Color { get; }
		public int Size { get; }
		public int OffsetX { get; }
		public int OffsetY { get; }
	}

	public class HTMLLabel : Control, ISupportInitialize
	{
		/// <summary>Families a &lt;font face&gt; tag can name without the font being installed.</summary>
		public static PrivateFontCollection FontCollection = new PrivateFontCollection();

		private static readonly Regex tagRegex = new Regex(@"<(/?)(\w+)([^>]*)>");
		private static readonly Regex faceRegex = new Regex(@"face\s*=\s*[""']?([^""'>]+)", RegexOptions.IgnoreCase);
		private static readonly Graphics measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
		private static readonly StringFormat format = MakeFormat();

		private bool initializing;
		private float superSubscriptSize = 0.7f;
		private bool superSubscriptFromFont;
		private VerticalContentAlignment verticalAlignment = VerticalContentAlignment.Top;
		private TextJustification justification = TextJustification.Left;
		private string wordWrapDelimiters = " ";
		private TextRenderingHint textRenderingHint = TextRenderingHint.SystemDefault;
		private Blur blur;

		/// <summary>One run of text in one font, ending at a word-wrap point when Break is set.</summary>
		private sealed class Item
		{
			public string Text;
			public Font Font;
			public float Shift, X, Width, Top;
			public bool Break;
		}

		private sealed class Line
		{
			public List<Item> Items = new List<Item>();
			public float X, Width, Ascent, Descent;
		}

		public HTMLLabel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public float SuperSubscriptSize { get { return superSubscriptSize; } set { Set(ref superSubscriptSize, value); } }
		/// <summary>When set, super- and subscripts take the usual typographic size (0.65 em) instead of SuperSubscriptSize.</summary>
		public bool SuperSubscriptFromFont { get { return superSubscriptFromFont; } set { Set(ref superSubscriptFromFont, value); } }
		public VerticalContentAlignment VerticalAlignment { get { return verticalAlignment; } set { Set(ref verticalAlignment, value); } }
		public TextJustification Justification { get { return justification; } set { Set(ref justification, value); } }
		/// <summary>Characters after which a line may break; "" turns word wrap off.</summary>
		public string WordWrapDelimiters { get { return wordWrapDelimiters; } set { Set(ref wordWrapDelimiters, value ?? ""); } }
		public TextRenderingHint TextRenderingHint { get { return textRenderingHint; } set { Set(ref textRenderingHint, value); } }
		public Blur Blur { get { return blur; } set { Set(ref blur, value); } }
		/// <summary>Kept for the designer; the text is always drawn with GDI+.</summary>
		public bool UseCompatibleTextRendering { get; set; }

		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; FitSize(); }
		}

		/// <summary>Width of the text on one line (no wrapping), padding included.</summary>
		public int PreferredWidth { get { return GetRenderSize(int.MaxValue).Width; } }
		/// <summary>Height of the text on one line (no wrapping), padding included.</summary>
		public int PreferredHeight { get { return GetRenderSize(int.MaxValue).Height; } }

		/// <summary>Size of the text wrapped to the given width, padding included.</summary>
		public Size GetRenderSize(int width)
		{
			Dictionary<string, Font> fonts = new Dictionary<string, Font>();
			try
			{
				measureGraphics.TextRenderingHint = textRenderingHint;
				List<Line> lines = Layout(measureGraphics, Parse(fonts), width == int.MaxValue ? float.MaxValue : width - Padding.Horizontal);
				float w = 0, h = 0;
				foreach (Line l in lines)
				{
					w = Math.Max(w, l.Width);
					h += l.Ascent + l.Descent;
				}
				return new Size((int)Math.Ceiling(w) + Padding.Horizontal, (int)Math.Ceiling(h) + Padding.Vertical);
			}
			finally
			{
				foreach (Font f in fonts.Values)
					f.Dispose();
			}
		}

		/// <summary>Draws the text (not the background) into bounds less the padding, clipped to bounds.</summary>
		public void RenderTo(Graphics g, Rectangle bounds)
		{
			Rectangle r = new Rectangle(bounds.Left + Padding.Left, bounds.Top + Padding.Top,
				bounds.Width - Padding.Horizontal, bounds.Height - Padding.Vertical);
			Dictionary<string, Font> fonts = new Dictionary<string, Font>();
			GraphicsState state = g.Save();
			try
			{
				g.IntersectClip(bounds);
				g.TextRenderingHint = textRenderingHint;
				List<Line> lines = Layout(g, Parse(fonts), r.Width);
				float h = 0;
				foreach (Line l in lines)
					h += l.Ascent + l.Descent;
				float y = r.Top;
				if (verticalAlignment != VerticalContentAlignment.Top)
					y += (r.Height - h) / (verticalAlignment == VerticalContentAlignment.Center ? 2 : 1);
				float across = justification == TextJustification.Left ? 0 : justification == TextJustification.Center ? 0.5f : 1;
				using (SolidBrush textBrush = new SolidBrush(ForeColor))
				using (SolidBrush glowBrush = blur != null && blur.Enabled ? new SolidBrush(blur.Color) : null)
				{
					foreach (Line l in lines)
					{
						float x = r.Left + (r.Width - l.Width) * across;
						float baseline = y + l.Ascent;
						if (glowBrush != null)
							foreach (Item it in l.Items)
								DrawGlow(g, it, glowBrush, x + it.X, baseline + it.Top);
						foreach (Item it in l.Items)
							g.DrawString(it.Text, it.Font, textBrush, x + it.X, baseline + it.Top, format);
						y = baseline + l.Descent;
					}
				}
			}
			finally
			{
				g.Restore(state);
				foreach (Font f in fonts.Values)
					f.Dispose();
			}
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			FitSize();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return GetRenderSize(int.MaxValue);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RenderTo(e.Graphics, ClientRectangle);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			FitSize();
			Invalidate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			FitSize();
			Invalidate();
		}

		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			FitSize();
			Invalidate();
		}

		private void Set<T>(ref T field, T value)
		{
			field = value;
			FitSize();
			Invalidate();
		}

		private void FitSize()
		{
			if (AutoSize && !initializing)
				Size = GetRenderSize(int.MaxValue);
		}

		/// <summary>
		/// Glow: the text is stamped faintly at every offset within the blur radius, so the colour builds
		/// up near the glyphs and fades outwards.
		/// </summary>
		private void DrawGlow(Graphics g, Item it, SolidBrush brush, float x, float y)
		{
			int n = blur.Size;
			List<Point> offsets = new List<Point>();
			for (int dx = -n; dx <= n; dx++)
				for (int dy = -n; dy <= n; dy++)
					if (dx * dx + dy * dy <= n * n)
						offsets.Add(new Point(dx + blur.OffsetX, dy + blur.OffsetY));
			brush.Color = Color.FromArgb(Math.Min(255, Math.Max(8, 3 * blur.Color.A / offsets.Count)), blur.Color);
			foreach (Point p in offsets)
				g.DrawString(it.Text, it.Font, brush, x + p.X, y + p.Y, format);
		}

		/// <summary>
		/// Splits Text into runs: tags change bold, script level and face; whitespace collapses to one
		/// space as in HTML; entities are decoded; a run ends after each word-wrap delimiter.
		/// </summary>
		private List<Item> Parse(Dictionary<string, Font> fonts)
		{
			List<Item> items = new List<Item>();
			Stack<string> faces = new Stack<string>();
			Stack<float[]> scripts = new Stack<float[]>();
			string face = null;
			int bold = 0;
			float scale = 1, shift = 0;
			string text = Regex.Replace(Text ?? "", @"\s+", " ");
			int pos = 0;
			foreach (Match m in tagRegex.Matches(text + "<end>"))
			{
				string run = WebUtility.HtmlDecode(text.Substring(pos, Math.Min(m.Index, text.Length) - pos));
				Font font = run.Length > 0 ? GetFont(fonts, face, bold > 0, scale) : null;
				int start = 0;
				for (int i = 0; i < run.Length; i++)
				{
					if (i == run.Length - 1 || wordWrapDelimiters.IndexOf(run[i]) >= 0)
					{
						items.Add(new Item { Text = run.Substring(start, i + 1 - start), Font = font, Shift = shift,
							Break = wordWrapDelimiters.IndexOf(run[i]) >= 0 });
						start = i + 1;
					}
				}
				pos = m.Index + m.Length;
				bool close = m.Groups[1].Value == "/";
				switch (m.Groups[2].Value.ToLowerInvariant())
				{
					case "b":
						bold = close ? Math.Max(0, bold - 1) : bold + 1;
						break;
					case "sup":
					case "sub":
						if (!close)
						{
							scripts.Push(new[] { scale, shift });
							// Superscripts rise 0.4 em of the surrounding text, subscripts drop 0.2 em.
							shift += (m.Groups[2].Value.ToLowerInvariant() == "sup" ? -0.4f : 0.2f) * scale;
							scale *= superSubscriptFromFont ? 0.65f : superSubscriptSize;
						}
						else if (scripts.Count > 0)
						{
							float[] s = scripts.Pop();
							scale = s[0];
							shift = s[1];
						}
						break;
					case "font":
						if (!close)
						{
							faces.Push(face);
							Match f = faceRegex.Match(m.Groups[3].Value);
							if (f.Success)
								face = f.Groups[1].Value.Trim();
						}
						else if (faces.Count > 0)
							face = faces.Pop();
						break;
				}
			}
			return items;
		}

		/// <summary>
		/// The control's font, bold and scaled as asked; a face found in FontCollection uses that family
		/// (in a style it has), any other face is looked up among the installed fonts.
		/// </summary>
		private Font GetFont(Dictionary<string, Font> fonts, string face, bool bold, float scale)
		{
			string key = face + "|" + bold + "|" + scale;
			Font font;
			if (fonts.TryGetValue(key, out font))
				return font;
			FontStyle style = bold ? Font.Style | FontStyle.Bold : Font.Style;
			float size = Font.Size * scale;
			FontFamily family = face == null ? null
				: Array.Find(FontCollection.Families, f => string.Equals(f.Name, face, StringComparison.OrdinalIgnoreCase));
			try
			{
				if (family != null)
				{
					style = Array.Find(new[] { style, FontStyle.Regular, FontStyle.Bold, FontStyle.Italic }, family.IsStyleAvailable);
					family.GetEmHeight(style);
					font = new Font(family, size, style, Font.Unit);
				}
			}
			catch (ArgumentException)
			{
				// libgdiplus (Mono) lists the families of a private collection but cannot measure or draw
				// them; the installed font of that name (or the system's substitute) is used instead.
			}
			if (font == null)
				font = new Font(face ?? Font.Name, size, style, Font.Unit);
			fonts.Add(key, font);
			return font;
		}

		/// <summary>
		/// Places the runs on lines no wider than maxWidth, breaking only between words (a word that does
		/// not fit alone keeps its own line). Each line is at least as tall as the control's font; a
		/// run's Top is its cell top relative to the line's baseline.
		/// </summary>
		private List<Line> Layout(Graphics g, List<Item> items, float maxWidth)
		{
			float emPx = Font.SizeInPoints * g.DpiY / 72f;
			float baseAscent, baseDescent;
			Metrics(g, Font, out baseAscent, out baseDescent);
			List<Line> lines = new List<Line>();
			Line line = new Line { Ascent = baseAscent, Descent = baseDescent };
			lines.Add(line);
			bool wrap = wordWrapDelimiters.Length > 0;
			for (int start = 0; start < items.Count;)
			{
				int end = start;
				while (end < items.Count - 1 && !items[end].Break)
					end++;
				float w = 0;
				for (int i = start; i <= end; i++)
					w += items[i].Width = g.MeasureString(items[i].Text, items[i].Font, PointF.Empty, format).Width;
				Item last = items[end];
				string trimmed = last.Text.TrimEnd(' ');
				float trail = trimmed.Length == last.Text.Length ? 0
					: last.Width - g.MeasureString(trimmed, last.Font, PointF.Empty, format).Width;
				if (wrap && line.Items.Count > 0 && line.X + w - trail > maxWidth)
				{
					line = new Line { Ascent = baseAscent, Descent = baseDescent };
					lines.Add(line);
				}
				for (int i = start; i <= end; i++)
				{
					Item it = items[i];
					float ascent, descent;
					Metrics(g, it.Font, out ascent, out descent);
					float shiftPx = it.Shift * emPx;
					it.Top = shiftPx - ascent;
					it.X = line.X;
					line.X += it.Width;
					line.Ascent = Math.Max(line.Ascent, ascent - shiftPx);
					line.Descent = Math.Max(line.Descent, descent + shiftPx);
					line.Items.Add(it);
				}
				line.Width = line.X - trail;
				start = end + 1;
			}
			return lines;
		}

		/// <summary>
		/// The ascent is the foot of an "H" as the renderer lays it out (GDI+ and libgdiplus put the
		/// baseline of some fonts at different depths); the rest of the font's line height is descent.
		/// </summary>
		private static void Metrics(Graphics g, Font font, out float ascent, out float descent)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddString("H", font.FontFamily, (int)font.Style, font.SizeInPoints * g.DpiY / 72f, PointF.Empty, format);
				ascent = path.GetBounds().Bottom;
			}
			descent = font.GetHeight(g) - ascent;
		}

		private static StringFormat MakeFormat()
		{
			StringFormat f = (StringFormat)StringFormat.GenericTypographic.Clone();
			f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return f;
		}
	}
}

namespace Gobicode.Win.Gradient
{
	// TQDataGridXHTML.cs imports this namespace but uses none of its types; a namespace is only seen
	// across assemblies through a type, so this one holds an empty marker.
	internal static class NamespaceMarker
	{
	}
}
