using System;
using System.Collections.Generic;
using System.Drawing;
using Gobicode.Win;
using ZedGraph;

namespace ELNODOR.Data
{
	/// <summary>
	/// A graph pane whose pane title, axis titles and legend are HTML (captions with units such as
	/// m.s&lt;sup&gt;-1&lt;/sup&gt;). ZedGraph's own axis titles and legend are switched off; the titles
	/// are drawn inside the plot area (Y top-left, Y2 top-right, X bottom-right) with the legend
	/// below the Y title.
	/// </summary>
	public class TQGraphPane : GraphPane
	{
		public TQGraphPane()
		{
			Legend.IsVisible = false;
			XAxis.Title.IsVisible = YAxis.Title.IsVisible = Y2Axis.Title.IsVisible = false;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			float sf = CalcScaleFactor(), pad = 4 * sf;
			RectangleF r = Chart.Rect;
			using (HTMLLabel l = new HTMLLabel())
			{
				if (Title.IsVisible)
					Html(g, l, Title.Text, Title.FontSpec.GetFont(sf), Color.Black, Rect.Left + Rect.Width / 2, Rect.Top + Margin.Top * sf, 0.5f, 0, true);
				float top = r.Top + pad;
				if (YAxis.IsVisible)
					top += Html(g, l, YAxis.Title.Text, YAxis.Title.FontSpec.GetFont(sf), YAxis.Color, r.Left + pad, top, 0, 0, true).Height;
				if (Y2Axis.IsVisible)
					Html(g, l, Y2Axis.Title.Text, Y2Axis.Title.FontSpec.GetFont(sf), Y2Axis.Color, r.Right - pad, r.Top + pad, 1, 0, true);
				Html(g, l, XAxis.Title.Text, XAxis.Title.FontSpec.GetFont(sf), XAxis.Color, r.Right - pad, r.Bottom - pad, 1, 1, true);

				// Legend: one row per visible labelled curve, the key (line and symbol) left of the text.
				List<CurveItem> curves = CurveList.FindAll(c => c.IsVisible && c.Label.IsVisible && !string.IsNullOrEmpty(c.Label.Text));
				if (curves.Count == 0)
					return;
				float key = 2 * Legend.FontSpec.GetHeight(sf), w = 0, h = 0;
				List<SizeF> sizes = curves.ConvertAll(c => Html(g, l, c.Label.Text, LabelFont(c, sf), Color.Black, 0, 0, 0, 0, false));
				sizes.ForEach(s => { w = Math.Max(w, s.Width); h += s.Height; });
				RectangleF box = new RectangleF(r.Left + pad, top + pad, key + 4 * pad + w, h + 2 * pad);
				Legend.Fill.Draw(g, box);
				Legend.Border.Draw(g, this, sf, box);
				float y = box.Top + pad;
				for (int i = 0; i < curves.Count; i++)
				{
					curves[i].DrawLegendKey(g, this, new RectangleF(box.Left + pad, y + sizes[i].Height / 4f, key, sizes[i].Height / 2f), sf);
					Html(g, l, curves[i].Label.Text, LabelFont(curves[i], sf), Color.Black, box.Left + 2 * pad + key, y, 0, 0, true);
					y += sizes[i].Height;
				}
			}
		}

		private Font LabelFont(CurveItem c, float sf)
		{
			return (c.Label.FontSpec ?? Legend.FontSpec).GetFont(sf);
		}

		/// <summary>
		/// Measures (and draws if asked) HTML text at (x, y), moved left and up by the fractions
		/// ax and ay of its size. Empty text has no size. The text may draw a little wider than
		/// measured, so it gets some room to spare. The label lays out in pixels at 96 dpi; a
		/// Graphics of another resolution is a printer page in hundredths of an inch, so there the
		/// text is drawn on a bitmap that is scaled onto the page.
		/// </summary>
		private static SizeF Html(Graphics g, HTMLLabel l, string text, Font font, Color color, float x, float y, float ax, float ay, bool draw)
		{
			if (string.IsNullOrEmpty(text))
				return SizeF.Empty;
			l.Font = font;
			l.ForeColor = color;
			l.Text = text;
			Size s = l.GetRenderSize(int.MaxValue);
			float k = g.DpiY == 96 ? 1 : 100f / 96;
			Rectangle r = new Rectangle(0, 0, s.Width + s.Height / 2, s.Height);
			x -= ax * s.Width * k;
			y -= ay * s.Height * k;
			if (draw && k == 1)
				l.RenderTo(g, new Rectangle((int)x, (int)y, r.Width, r.Height));
			else if (draw)
				using (Bitmap b = new Bitmap(r.Width, r.Height))
				{
					using (Graphics bg = Graphics.FromImage(b))
						l.RenderTo(bg, r);
					g.DrawImage(b, x, y, r.Width * k, r.Height * k);
				}
			return new SizeF(s.Width * k, s.Height * k);
		}
	}
}
