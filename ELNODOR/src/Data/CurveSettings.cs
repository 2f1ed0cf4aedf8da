using System.Drawing;
using ZedGraph;

namespace ELNODOR.Data
{
	/// <summary>
	/// The look of one chart curve, as listed in the curve dialogs.
	/// </summary>
	public class CurveSettings
	{
		public TQLineItem Curve { get; set; }
		public Color Color { get; set; }
		public bool JoinPoints { get; set; }
		public SymbolType Symbol { get; set; }
		public float SymbolSize { get; set; }
		public bool RightAxis { get; set; }
	}
}
