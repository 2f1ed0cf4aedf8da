using System.Drawing;
using System.Windows.Forms;

namespace ELNODOR.VDAS.VdasPlus
{
	/// <summary>
	/// Trace colour table.
	/// Gradient colours for linked traces are fixed so only trace colour effects gradient on trace controls.
	/// </summary>
	public class MyColorTable : ProfessionalColorTable
	{
		private TraceParams traceParams;
		private bool colorAtBottom=true;

		private Color colorGradBegin = Color.FromArgb( 255, 252, 252, 252 );
		private Color colorGradMiddle = Color.FromArgb( 255, 248, 248, 248 );

		public MyColorTable(TraceParams tp)
		{
			traceParams=tp;
			if (tp!=null)
			{
				// Traces linked to Ch1 put their colour at the bottom of the gradient; others put
				// it at the top.
				colorAtBottom=tp.LinkedToCh1;
			}
		}

		/// <summary>
		/// Without TraceParams, falls back to the base table's end colour.
		/// </summary>
		private Color EndColour
		{
			get
			{
				if ( traceParams!=null)
				{
					return traceParams.Color;
				}

				// No TraceParams associated with control, so should retain original colour table values.
				return base.ToolStripGradientEnd;
			}
		}

        public override Color ToolStripGradientEnd
		{
			get
			{
				if (colorAtBottom)
				{
					return EndColour;
				}
				else
				{
					return colorGradBegin;
				}
			}
		}

		public bool ColorAtBottom
		{
			get
			{
				return colorAtBottom;
			}
			set
			{
				colorAtBottom=value;
			}
		}

        /// <summary>
        /// Begin and end swap with colorAtBottom, keeping the trace colour at one edge and the
        /// fixed light colour at the other.
        /// </summary>
        public override Color ToolStripGradientBegin
		{
			get
			{
				if (colorAtBottom)
				{
					return colorGradBegin;
				}
				else
				{
					return EndColour;
				}
			}
		}

        public override Color ToolStripGradientMiddle
		{
			get
			{
				return colorGradMiddle;
			}
		}
	}
}
