using System.Drawing;
using ZedGraph;

namespace ELNODOR.Data
{
	/// <summary>
	/// A chart curve whose label is HTML (captions, units, equations), drawn by TQGraphPane.
	/// Tag is the plotted TQField; a null Tag marks the user-drawn line.
	/// </summary>
	public class TQLineItem : LineItem
	{
		/// <summary>
		/// The legend draws the curve's HTML label in the font's family and style, at the legend's
		/// usual size.
		/// </summary>
		public TQLineItem(Font font, string label, IPointList points, Color color, SymbolType symbol)
			: base(label, points, color, symbol)
		{
			base.Label.FontSpec = new FontSpec(font.Name, Legend.Default.FontSize, Color.Black, font.Bold, font.Italic, font.Underline);
		}

		/// <summary>
		/// The HTML legend text; hides ZedGraph's Label object so a string can be assigned.
		/// </summary>
		public new string Label
		{
			get { return base.Label.Text; }
			set { base.Label.Text = value; }
		}

		/// <summary>
		/// Formats a number with 4 significant digits; large and small values become a power of
		/// ten, e.g. 12345 gives "1.235x10&lt;sup&gt;4&lt;/sup&gt;".
		/// </summary>
		public string ScientificToHTML(double value)
		{
			string s = value.ToString("G4");
			int e = s.IndexOf('E');
			return e < 0 ? s : s.Substring(0, e) + "x10<sup>" + int.Parse(s.Substring(e + 1)) + "</sup>";
		}
	}
}
