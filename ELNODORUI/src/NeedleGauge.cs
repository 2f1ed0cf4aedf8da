using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace ELNODOR.UI
{
	/// <summary>
	/// A highly customisable needle gauge
	/// </summary>	
	[ToolboxBitmap(typeof(ELNODOR.UI.NeedleGauge))]
	public class NeedleGauge : System.Windows.Forms.UserControl
	{
		#region Enumerations
		/// <summary>
		/// Available styles for index
		/// </summary>
		public enum IndexTypes
		{
			/// <summary>Lines radiating from the centre of the control</summary>
			Lines,
			/// <summary>Circles at the end of the lines</summary>
			Circles
		}
		/// <summary>
		/// Shape of the control
		/// </summary>		
		public enum Shapes
		{
			/// <summary>The control will have a rectangular shape</summary>
			Rectangular,
			/// <summary>The control's shape with depend on the SweepAngle</summary>
			Circular
		}
		/// <summary>
		/// Styles of needle
		/// </summary>
		public enum NeedleStyles
		{
			/// <summary>Needle is a straight line</summary>
			Straight,
			/// <summary>Needle is line with pointed end</summary>
			Pointed
		}
		#endregion //Enumerations

		#region Constants
		/// <summary>
		/// Bottom margin around the gauge
		/// </summary>
		private const int borderBottom = 5; //pixels
		#endregion //Constants

		#region Member Variables
		/// <summary>
		/// Set while SetHeight or SetWidth changes the size, so the Resize they raise cannot adjust
		/// the other dimension again.
		/// </summary>
		private bool	BeingResizedInternally;
		private System.ComponentModel.Container components = null; //Required by Windows.Forms Designer
		/// <summary>
		/// Last size seen by the resize handler, used to tell whether the width or the height
		/// changed.
		/// </summary>
		private double	CurrentHeight;
		private double	CurrentWidth;
		/// <summary>
		/// Kept from the previous calculation, so DrawNeedle can invalidate where the needle was.
		/// </summary>
		private GraphicsPath ExpandedNeedlePath;
		private double	ExtraHeight;
		private bool	m_AntiAliasing;
		private Color	m_BackColorBottomRight;
		private Color	m_BackColorTopLeft;
		private BorderStyle m_BorderStyle;
		private Color	m_HubColor;
		private int		m_HubDiameterPct;
		private IndexTypes m_IndexType;
		private Color	m_InnerArcColor;
		private int		m_InnerArcDiameterPct;
		private int		m_InnerArcThickness;
		private Color	m_MajorIndexColor;
		private int		m_MajorIndexLengthPct;
		private double	m_MajorIndexRange;
		private Color	m_MajorIndexTextColor;
		private int		m_MajorIndexTextDiameterPct;
		private Font	m_MajorIndexTextFont;
		private int		m_MajorIndexThickness;
		private double	m_Max;
		private double	m_Min;
		private Color	m_MinorIndexColor;
		private int		m_MinorIndexLengthPct;
		private double	m_MinorIndexRange;
		private int		m_MinorIndexThickness;
		private Color	m_NeedleColor;
		private int		m_NeedleLengthPct;
		private NeedleStyles m_NeedleStyle;
		private int		m_NeedleThickness;
		private Color	m_OuterArcColor;
		private int		m_OuterArcDiameterPct;
		private int		m_OuterArcThickness;
		private Shapes	m_Shape;
		private bool	m_ShowMajorIndexText;
		private double	m_SweepAngle;
		private string	m_TitleText;
		private Color	m_TitleTextColor;
		private Font	m_TitleTextFont;
		private double	m_Value;
		private ZoneCollection m_Zones;
		/// <summary>
		/// The two halves of the needle on either side of its axis.
		/// </summary>
		private GraphicsPath NeedlePath1;
		private GraphicsPath NeedlePath2;
		private bool SweepAngleChanging;

		private bool autoDivisions;
		/// <summary>
		/// Number of decimals for the major index labels, set by GenerateDivisions.
		/// </summary>
		private int intervalExponent;

		private bool autoCalcDimensions = true;
		/// <summary>
		/// Used in place of the matching Pct properties while autoCalcDimensions is true.
		/// </summary>
		private int fit_OuterArcDiameterPct;
		private int fit_MajorIndexTextDiameterPct;
		private int fit_InnerArcDiameterPct;
		private int fit_NeedleLengthPct;
		/// <summary>
		/// Unscaled size of the major index font.
		/// </summary>
		private float fontSize;

		private bool scaleDimensions = true;
		/// <summary>
		/// Width at which the scale factor Width / scaleWidth is 1.
		/// </summary>
		private int scaleWidth = 250; // the width of gauge such that all param defaults are unchanged from previouse gauge
		#endregion //Member Variables

		#region Constructors & Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public NeedleGauge()
		{
			components = null;

			//The auto divisions property is set to true which means that the Major/Minor index
			//ranges will be calculated based upon the minimum and maximum values
			autoDivisions		= true;

			//Define defaults and initialize variables
			m_TitleText = "";
			m_Min = 0;
			m_Max = 180;
			m_Value = 0;
			m_SweepAngle = 180;
			// These intervals stay in effect until Minimum, Maximum or AutoDivisions is set,
			// because only those setters call GenerateDivisions.
			m_MajorIndexRange = 20;
			m_MinorIndexRange = 5;
			m_NeedleThickness = 4;
			m_MajorIndexThickness = 3;
			m_MinorIndexThickness = 1;
			m_OuterArcThickness = 1;
			m_InnerArcThickness = 1;
			ExtraHeight = 0;
			m_NeedleColor = Color.Red;
			m_MajorIndexColor = Color.Black;
			m_MinorIndexColor = Color.Black;
			m_TitleTextColor = Color.Black;
			m_OuterArcColor = Color.Black;
			m_InnerArcColor = Color.Black;
			m_HubColor = Color.Black;
			m_BackColorTopLeft = Color.White;
			m_BackColorBottomRight = Color.DarkGray;
			m_AntiAliasing = true;
			SweepAngleChanging = false ;
			m_NeedleStyle = NeedleStyles.Straight;
			m_IndexType = IndexTypes.Lines;
			m_Shape = Shapes.Rectangular;
			m_BorderStyle = BorderStyle.Fixed3D;
			m_MajorIndexTextColor = Color.Black;
			m_ShowMajorIndexText = true;
			m_MajorIndexTextDiameterPct = 90;
			m_OuterArcDiameterPct = 82;
			m_InnerArcDiameterPct = 70;
			m_MajorIndexLengthPct = 6;
			m_MinorIndexLengthPct = 6;
			m_NeedleLengthPct = 42;
			m_HubDiameterPct = 2;

			//Used to block unwanted resize events from executing
			BeingResizedInternally = false;

			//Add any initialization after the InitializeComponent() call
			InitializeComponent();
			// Size is set in InitializeComponent before the Resize handler is attached, so the
			// 312×168 default is recorded as it stands.
			CurrentHeight = this.Height;
			CurrentWidth = this.Width;

			//Create fonts and zone collection
			m_MajorIndexTextFont = new Font(this.Font.FontFamily,this.Font.Size);
			fontSize = m_MajorIndexTextFont.Size;
			m_TitleTextFont = new Font(this.Font.FontFamily,this.Font.Size);
			m_Zones = new ZoneCollection();
			// Zones are clamped to Min and Max and repainted whenever one changes.
			m_Zones.ZoneChanged += new EventHandler(OnZoneChanged);

			//Prepare needle paths
			NeedlePath1 = new GraphicsPath();
			NeedlePath2 = new GraphicsPath();
			ExpandedNeedlePath = new GraphicsPath();

			//Some styles for custom controls
			SetStyle(ControlStyles.ResizeRedraw, true);			//When size changes we force a redraw
			SetStyle(ControlStyles.SupportsTransparentBackColor,true);	//We draw the background so can support transparency
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);//To reduce flicker
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);	//To reduce flicker
			SetStyle(ControlStyles.UserPaint, true);			//To give us more control over the redrawing (e.g. faster)

			//This background colour must be set *after* AllPaintingInWmPaint is set, otherwise
			//no painting will happen and the control will be black. Even though this control
			//completely replaces the background we still need to set the backcolor to transparent
			//because otherwise the control's backcolor property will cover its background with a sold rectangle.
			this.BackColor = System.Drawing.Color.Transparent;
			this.Invalidate();
			
			//Calc Dimension For Fit
			CalcDimensionsForFit();

			//Make sure paths are calculated
			CalculateNeedlePaths();
			// Gives the first DrawNeedle an existing region to invalidate.
			CalculateExpandedNeedlePath();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#endregion //Constructors & Destructors

		#region Windows.Forms Designer generated code
		/// <summary>
		/// Required method for Designer support. Don't modify this
		/// method's contents with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "NeedleGauge";
			this.Size = new System.Drawing.Size(312, 168);
			this.Resize += new System.EventHandler(this.NeedleGauge_Resize);
			this.Load += new System.EventHandler(this.NeedleGauge_Load);
		}
		#endregion //Windows.Forms Designer generated code

		#region Methods

		/// <summary>
		/// Based upon sweep angle, calculates how many pixels higher the
		/// control must be to show the full arc. This is necessary for
		/// sweep angles above 180 degrees.
		/// </summary>
		private void CalcExtraHeight()
		{
			// Based on a diameter of 5/11 of the width with integer division. Width 312 gives 28 *
			// 5 = 140.
			double oldExtraHeight = ExtraHeight;

			//Calculate what the diameter of the gauge will be based upon the control
			//being 5/11 the size of its width. Use this diameter to calculate how much
			//extra height is needed to show the full arc.
			double diameter = (this.Width/11)*5;
			if (m_SweepAngle > 180)
			{
				if (m_Shape == Shapes.Rectangular)
				{
					// Half the sweep beyond 180 degrees, in radians. Sweep 270 gives 45 degrees,
					// so ExtraHeight = 0.707 * 140 ≈ 99.
					double SubtendedAngle = (m_SweepAngle-180.0)/2.0/57.29577951;
					ExtraHeight = Math.Sin( SubtendedAngle ) * diameter;
				}
				else //Circular
				{
					// Just over a quarter turn in radians, so the sine is effectively 1 and
					// ExtraHeight equals the diameter.
					double SubtendedAngle = 1.5707963268794;
					ExtraHeight = Math.Sin( SubtendedAngle ) * diameter;
				}
			}
			else
				ExtraHeight = 0;

			if (ExtraHeight != oldExtraHeight)
				this.Invalidate();
		}
		
		/// <summary>
		/// Used for invalidating the area around the needle
		/// </summary>
		private void CalculateExpandedNeedlePath()
		{
			double Zero, Diff, R, B, NeedleRad, E;
			double Xc, Yc, Angle1;
			double Xd1, Yd1, X2, Y2, Xd2, Yd2;
			double Y3, X3, Xd3, Yd3;
			double NeedleLengthPct;

			ExpandedNeedlePath.Reset();
			
			//Calculate actual needle angle and position
			Diff			= m_Value- m_Min;
			// Centres the sweep about the vertical. Sweep 180 gives 0, sweep 270 gives -45 (the
			// needle runs -45..225), and sweep 90 gives 45.
			Zero			= (180-m_SweepAngle)/2;
			Xc				= (double)this.Width/2;
			// The hub centre is derived from the width, not the height, and sits borderBottom
			// above half the width. Width 312 gives Yc 151.
			Yc				= (double)this.Width/2-borderBottom;
			if (autoCalcDimensions)
				NeedleLengthPct	= (double)(fit_NeedleLengthPct)/100;
			else
				NeedleLengthPct	= (double)(m_NeedleLengthPct)/100;
			// Maps the value linearly onto the sweep. Angle 0 points left and 90 points straight
			// up. With 0..180, sweep 180 and Value 90 the angle is 90. Max > Min is kept by the
			// Minimum and Maximum setters, so this never divides by zero.
			Angle1			= m_SweepAngle/(m_Max-m_Min) * Diff + Zero;
			// Two pixels longer than the real needle, and three pixels wider on each side below,
			// so the invalidated area fully covers antialiased edges.
			R				= this.Width * NeedleLengthPct + 2;
			NeedleRad		= Angle1/57.29577951;
			X2				= Xc - Math.Cos(NeedleRad)*R;
			Y2				= Yc - Math.Sin(NeedleRad)*R;

			//Adjust centre a little because we don't join the needle at the middle
			//of the hub. We tuck it under to give a stronger 3D appearance
			Xc += Math.Cos(NeedleRad)*3;
			Yc += Math.Sin(NeedleRad)*3;
			

			//Calculate ends of needle
			B				= (double)m_NeedleThickness/2;
			if (scaleDimensions)
				B			*= (1f * this.Width / scaleWidth);

			// The direction at right angles to the needle, used to offset both sides from its
			// axis.
			E				= Angle1-90;
			Xd1				= Xc - Math.Cos(E/57.29577951)*(B+3);
			Yd1				= Yc - Math.Sin(E/57.29577951)*(B+3);
			Xd2 			= Xc + Math.Cos(E/57.29577951)*(B+3);
			Yd2 			= Yc + Math.Sin(E/57.29577951)*(B+3);
			Xd3				= X2 - Math.Cos(E/57.29577951)*(B+3);
			Yd3				= Y2 - Math.Sin(E/57.29577951)*(B+3);
			X3				= X2 + Math.Cos(E/57.29577951)*(B+3);
			Y3				= Y2 + Math.Sin(E/57.29577951)*(B+3);

			//Create needle paths
			ExpandedNeedlePath.AddLine((float)Xd1,(float)Yd1,(float)Xd3,(float)Yd3);
			ExpandedNeedlePath.AddLine((float)Xd3,(float)Yd3,(float)X3,(float)Y3);
			ExpandedNeedlePath.AddLine((float)X3,(float)Y3,(float)Xd2,(float)Yd2);
			ExpandedNeedlePath.AddLine((float)Xd2,(float)Yd2,(float)Xd1,(float)Yd1);
			
		}

		/// <summary>
		/// Calculates the paths for the needle. Used for tracking animations
		/// and better invalidation of control. Also slighlty faster when drawing needle.
		/// </summary>
		private void CalculateNeedlePaths()
		{
			double Zero, Diff, R, B, C;
			double Xc, Yc, Angle1;
			double Xd1, Yd1, X2, Y2, Xd2, Yd2;
			double Xd3, Yd3, Y3, X3;
			double NeedleLengthPct;

			NeedlePath1.Reset();
			NeedlePath2.Reset();

			//Calculate actual needle angle and position
			Diff			= m_Value- m_Min;
			Zero			= (180-m_SweepAngle)/2;
			Xc				= (double)this.Width/2;
			Yc				= (double)this.Width/2-borderBottom;
			if (autoCalcDimensions)
				NeedleLengthPct	= (double)(fit_NeedleLengthPct)/100;
			else
				NeedleLengthPct	= (double)(m_NeedleLengthPct)/100;
			Angle1			= m_SweepAngle/(m_Max-m_Min) * Diff + Zero;
			R				= this.Width * NeedleLengthPct;
			C				= Angle1 / 57.29577951; // convert to radians
			X2				= Xc - Math.Cos(C)*R;
			Y2				= Yc - Math.Sin(C)*R;

			//Calculate ends of needle
			B				= (double)m_NeedleThickness/2;
			if (scaleDimensions)
				B				= (double)m_NeedleThickness/2 * (1f * this.Width / scaleWidth);

			// C is reused here for the perpendicular direction. The needle's own angle is no
			// longer needed.
			C				= (Angle1-90)/57.29577951;
			Xd1				= Xc - Math.Cos(C)*B;
			Yd1				= Yc - Math.Sin(C)*B;
			Xd2 			= Xc + Math.Cos(C)*B;
			Yd2 			= Yc + Math.Sin(C)*B;

			Xd3				= X2 - Math.Cos(C)*B;
			Yd3				= Y2 - Math.Sin(C)*B;
			X3				= X2 + Math.Cos(C)*B;
			Y3				= Y2 + Math.Sin(C)*B;

			//Create needle paths
			if (m_NeedleStyle==NeedleStyles.Straight)
			{
				NeedlePath1.AddLine((float)Xd1,(float)Yd1,(float)Xd3,(float)Yd3);
				NeedlePath1.AddLine((float)Xd3,(float)Yd3,(float)X2,(float)Y2);
				NeedlePath1.AddLine((float)X2,(float)Y2,(float)Xc,(float)Yc);
				NeedlePath1.AddLine((float)Xc,(float)Yc,(float)Xd1,(float)Yd1);
				NeedlePath2.AddLine((float)Xd2,(float)Yd2,(float)X3,(float)Y3);
				NeedlePath2.AddLine((float)X3,(float)Y3,(float)X2,(float)Y2);
				NeedlePath2.AddLine((float)X2,(float)Y2,(float)Xc,(float)Yc);
				NeedlePath2.AddLine((float)Xc,(float)Yc,(float)Xd2,(float)Yd2);
			}
			else
			{
				NeedlePath1.AddLine((float)Xd1,(float)Yd1,(float)X2,(float)Y2);
				NeedlePath1.AddLine((float)X2,(float)Y2,(float)Xc,(float)Yc);
				NeedlePath1.AddLine((float)Xc,(float)Yc,(float)Xd1,(float)Yd1);
				NeedlePath2.AddLine((float)Xd2,(float)Yd2,(float)X2,(float)Y2);
				NeedlePath2.AddLine((float)X2,(float)Y2,(float)Xc,(float)Yc);
				NeedlePath2.AddLine((float)Xc,(float)Yc,(float)Xd2,(float)Yd2);
			}
		}

		/// <summary>
		/// Checks to see if any zones are outside the Maximum range so
		/// appropriate adjustments can be made.
		/// </summary>
		private void CheckForZoneValuesOutsideRange()
		{
			// Limits are applied through an int cast, so fractional Minimum or Maximum values are
			// truncated toward zero here.
			foreach (Zone Zone in m_Zones)
			{
				if (Zone.StartValue < m_Min)
					Zone.StartValue = (int)m_Min;
				if (Zone.StartValue > m_Max)
					Zone.StartValue = (int)m_Max;
				if (Zone.EndValue < m_Min)
					Zone.EndValue = (int)m_Min;
				if (Zone.EndValue > m_Max)
					Zone.EndValue = (int)m_Max;
			}
		}
		
		/// <summary>
		/// Order matters. The expanded region must be invalidated before the paths are
		/// recalculated, because it still holds the old needle position and so erases the old
		/// needle. The new paths are invalidated afterwards so the needle is drawn in its new
		/// place.
		/// </summary>
		private void DrawNeedle()
		{
			//Invalidate an area larger than that used by the needle
			using (Region region = new Region(this.ExpandedNeedlePath))
				this.Invalidate(region);

			//Recalculate needle paths - might have changed due to size/sweepangle/min/max
			//changes or needle has moved in response to value changing
			CalculateNeedlePaths();
			CalculateExpandedNeedlePath();

			using (Region region = new Region(this.NeedlePath1))
				this.Invalidate(region);
			using (Region region = new Region(this.NeedlePath2))
				this.Invalidate(region);
		}
		
		/// <summary>
		/// Gives a shade percentage based upon a value between 0 and 360 degress.
		/// </summary>
		/// <param name="angle">An angle between 0 and 360</param>
		/// <returns>A double representing the shade factor</returns>
		private static double GetShadeFactor(double angle)
		{
            // Returns at most 0.9 for angles in -45..225, the only range a 20..270 sweep can
            // produce. The needle colour channels therefore stay within 0..255. Angle 90 gives
            // 0.45, 135 gives 0, and 180 gives 0.495.
            double retVal = 0.0;
			if (angle >=45 && angle <= 135 )
				retVal = (135 - angle)/100;
			else if(angle > 135 && angle <= 225)
				retVal = (100 - (225 - angle)) / 100 * (1 - 0.1);
			else if (angle < 45)
				retVal = (100 - (45-angle)) / 100 * (1 - 0.1);
			else //angle >225
                retVal = ((225 + 135) - angle)/100;

            return retVal;
		}

		private void NeedleGauge_Load(object sender, System.EventArgs e)
		{
		}

		private void NeedleGauge_Resize(object sender, System.EventArgs e)
		{
			// While SweepAngle adjusts the height it raises Resize. This flag makes that Resize do
			// nothing.
			if (!SweepAngleChanging)
			{
				CalcExtraHeight();

				// A width change takes precedence. Setting Height raises a nested Resize here, and
				// BeingResizedInternally stops SetHeight from adjusting again.
				if (this.Width != CurrentWidth)
					SetHeight();
				else if (this.Height != CurrentHeight)
					SetWidth();

				//Update
				CurrentWidth = this.Width;
				CurrentHeight = this.Height;

				if (autoCalcDimensions)
					CalcDimensionsForFit();

				// Recalculates the needle for the new size and invalidates its area.
				DrawNeedle();
			}
		}

		/// <summary>
		/// Handles paint events of the control. Draws control surface and needle.
		/// </summary>
		/// <param name="e">Graphics data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Prepare text rendering hint for better drawing
			if (e.Graphics.TextRenderingHint != System.Drawing.Text.TextRenderingHint.ClearTypeGridFit)
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

			double Zero, Diff, R, C;
			double Xc, Yc, Angle1, Angle2;
			double Angle3, Angle4;
			double Xd1, Yd1, X2, Y2;
			double MajorIndexRatio, MinorIndexRatio;
			double ShadePct;
			double Radius;

			//Measure the index tick lengths out from pctValue radius of the control
			Zero				= (180-m_SweepAngle)/2;
			Angle2				= Zero+m_SweepAngle; 
			Xc					= (double)this.Width/2;
			Yc					= (double)this.Width/2-borderBottom;
			double outerRing;
			double innerRing;
			if (autoCalcDimensions)
			{
				outerRing			= (double)(fit_OuterArcDiameterPct)/100/2;
				innerRing			= (double)(fit_InnerArcDiameterPct)/100/2;
			}
			else
			{
				outerRing			= (double)(m_OuterArcDiameterPct)/100/2;
				innerRing			= (double)(m_InnerArcDiameterPct)/100/2;
			}
			MajorIndexRatio		= (double)(m_MajorIndexLengthPct)/100;
			MinorIndexRatio		= (double)(m_MinorIndexLengthPct)/100;
			

			// Turn on AntiAliasing for smoother drawing
			if (m_AntiAliasing)
			{
				g.SmoothingMode = SmoothingMode.HighQuality;
			}

			//Draw control background
			{
				Color[] colors = new Color[]{this.BackColorBottomRight};
				System.Drawing.Drawing2D.GraphicsPath path = 
					new System.Drawing.Drawing2D.GraphicsPath();
				path.AddRectangle(this.ClientRectangle);
				PathGradientBrush bg = new PathGradientBrush(path);
				bg.CenterColor = this.BackColorTopLeft;
				bg.SurroundColors = colors;
				// The gradient radiates from the top-left corner out to BackColorBottomRight at
				// the edges.
				bg.CenterPoint = new PointF(0,0);

				// The rectangular gradient is painted only when BackColor is no longer
				// Transparent, which is what the constructor sets.
				if (m_Shape == Shapes.Rectangular)
					{
						//Draw rectangular shape
						if (this.BackColor != System.Drawing.Color.Transparent)
						g.FillRectangle(bg, this.ClientRectangle);
					}
				else//Shape is circular so draw a pie or an ellipse
				{
					if (m_SweepAngle > 180)
					{
						g.FillEllipse(bg, this.ClientRectangle);
					}
					else if (m_SweepAngle <= 180)
					{
						// The pie rectangle is Yc*2 high, so its upper half ends at the hub centre
						// line.
						Rectangle rect = new Rectangle(0, 0, this.Width, (int)Yc*2);
						g.FillPie(bg, rect, 180, 180);

						rect.X = 0;
						// Starts one pixel above the centre line, so the rectangle overlaps the
						// pie below it.
						rect.Y = (int)Yc-1;
						rect.Width = this.Width;
						rect.Height = this.Height - (int)Yc;
						g.FillRectangle(bg, rect);
					}
				}
				bg.Dispose();
				path.Dispose();
			}

			//Draw border
			if (m_BorderStyle == BorderStyle.FixedSingle &&
				m_Shape == Shapes.Rectangular )
			{
				// One-pixel border lines are drawn without smoothing. Smoothing is switched back
				// on below if AntiAliasing is set.
				g.SmoothingMode = SmoothingMode.Default;
				Pen p = new Pen(SystemColors.WindowFrame, 1);
				g.DrawLine(p,0,0,this.Width,0);
				g.DrawLine(p,0,0,0,this.Height);
				g.DrawLine(p,this.Width-1,0,this.Width-1,this.Height);
				g.DrawLine(p,0,this.Height-1,this.Width,this.Height-1);
				p.Dispose();

				if (m_AntiAliasing)
					g.SmoothingMode = SmoothingMode.HighQuality;
			}
			else if (m_BorderStyle == BorderStyle.FixedSingle &&
				m_Shape == Shapes.Circular && m_SweepAngle > 180)
			{
				Pen p = new Pen(SystemColors.WindowFrame, 1);
				g.DrawEllipse(p,0,0,this.Width-1,this.Height-1);
				p.Dispose();
			}
			else if (m_BorderStyle == BorderStyle.FixedSingle &&
				m_Shape == Shapes.Circular && m_SweepAngle <= 180)
			{
				Pen p = new Pen(SystemColors.WindowFrame, 1);
				g.DrawArc(p,0,0,this.Width-1,(float)((Yc-1)*2),180,180);
				g.DrawLine(p,0,this.Height-1,this.Width,this.Height-1);
				g.DrawLine(p,0,(float)Yc,0,this.Height-1);
				g.DrawLine(p,this.Width-1,(float)Yc,this.Width-1,this.Height-1);
				p.Dispose();
			}
			else if (m_BorderStyle == BorderStyle.Fixed3D &&
				m_Shape == Shapes.Rectangular )
			{
				g.SmoothingMode = SmoothingMode.Default;
				Pen p = new Pen(SystemColors.ControlDark, 1);
				g.DrawLine(p,0,0,this.Width,0);
				g.DrawLine(p,0,0,0,this.Height);
				p.Color = SystemColors.WindowFrame;
				g.DrawLine(p,1,1,this.Width,1);
				g.DrawLine(p,1,1,1,this.Height);
				p.Color = SystemColors.ControlLight;
				g.DrawLine(p,this.Width-2,1,this.Width-2,this.Height);
				g.DrawLine(p,1,this.Height-2,this.Width,this.Height-2);
				p.Color = SystemColors.ControlLightLight;
				g.DrawLine(p,0,this.Height-1,this.Width,this.Height-1);
				g.DrawLine(p,this.Width-1,0,this.Width-1,this.Height);
				p.Dispose();

				if (m_AntiAliasing)
					g.SmoothingMode = SmoothingMode.HighQuality;
			}
			else if (m_BorderStyle == BorderStyle.Fixed3D &&
				m_Shape == Shapes.Circular && m_SweepAngle > 180)
			{
				LinearGradientBrush top = new LinearGradientBrush(
                    this.ClientRectangle, 
					SystemColors.ControlDark, 
					SystemColors.ControlLightLight, 
					45f);
				LinearGradientBrush bottom = new LinearGradientBrush(
                    this.ClientRectangle, 
					SystemColors.ControlDarkDark, 
					SystemColors.ControlLight, 
					45f);

				Pen p = new Pen(bottom);
				g.DrawEllipse(p,1,1,this.Width-2,this.Height-2);
				p.Brush = top;
				g.DrawEllipse(p,0,0,this.Width-1,this.Height-1);

				top.Dispose();
				bottom.Dispose();
				p.Dispose();
			}
			else if (m_BorderStyle == BorderStyle.Fixed3D &&
				m_Shape == Shapes.Circular && m_SweepAngle <= 180)
			{
				LinearGradientBrush top = new LinearGradientBrush(
                    this.ClientRectangle, 
					SystemColors.ControlDark, 
					SystemColors.ControlLightLight, 
					45f);
				LinearGradientBrush bottom = new LinearGradientBrush(
                    this.ClientRectangle, 
					SystemColors.ControlDarkDark, 
					SystemColors.ControlLight, 
					45f);

				Pen p = new Pen(bottom);
				g.DrawArc(p,0,0,this.Width-1,(float)((Yc-1)*2),180,180);
				g.DrawLine(p,0,(float)Yc,0,this.Height);
				g.DrawLine(p,this.Width-2,(float)Yc-2,this.Width-2,this.Height);
				p.Brush = top;
				g.DrawArc(p,1,1,this.Width-2,(float)((Yc-2)*2),180,180);
				g.DrawLine(p,1,(float)Yc,1,this.Height);
				g.DrawLine(p,this.Width-1,(float)Yc-2,this.Width-1,this.Height);
				p.Color = SystemColors.ControlLight;
				g.DrawLine(p,1,this.Height-2,this.Width-2,this.Height-2);
				p.Color = SystemColors.ControlLightLight;
				g.DrawLine(p,0,this.Height-1,this.Width,this.Height-1);
	
				top.Dispose();
				bottom.Dispose();
				p.Dispose();
			}

			//Display the title text
			StringFormat sf = new StringFormat();
			SolidBrush brush = new SolidBrush(this.TitleTextColor);
			sf.Alignment= StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			// The title is centred in the area above the hub centre.
			if (m_TitleText.Length > 0)
				g.DrawString(this.TitleText, this.TitleTextFont,brush,new Rectangle(0,0,this.Width,(int)Yc),sf);

			brush.Dispose();
			sf.Dispose();
			
			//Display Zones
			if (m_Zones.Count > 0)
			{
				//Define local variables
				PointF StartPt;
				PointF EndPt;
				PointF StartPt2;
				PointF EndPt2;
				double Radius2;

				double Start;
				double StartRad;
				double End;
				double EndRad;
				GraphicsPath MyPath;
				
				// Zones fill the band between the inner and outer rings.
				Radius = 	this.Width*outerRing;
				Radius2 = 	this.Width*innerRing;
				StartPt = new PointF(0,0);
				EndPt = new PointF(0,0);
				StartPt2 = new PointF(0,0);
				EndPt2 = new PointF(0,0);

				for (int i = 0;i < m_Zones.Count;i++)
				{
					//Create new path to hold colour sector
					MyPath = new GraphicsPath();
			
					//Calculate horizontal (x) and vertical (y) points
					Start = m_Zones[i].StartValue - m_Min;
					End = m_Zones[i].EndValue - m_Min;
					Angle3 = m_SweepAngle/(m_Max-m_Min) * Start + Zero;
					Angle4 = m_SweepAngle/(m_Max-m_Min) * End + Zero;

					StartRad = Angle3/57.29577951;
					EndRad = Angle4/57.29577951;

					StartPt.X = (float)(Xc - Math.Cos(StartRad)*Radius2);
					StartPt.Y = (float)(Yc - Math.Sin(StartRad)*Radius2);
					EndPt.X = (float)(Xc - Math.Cos(StartRad)*Radius);
					EndPt.Y = (float)(Yc - Math.Sin(StartRad)*Radius);
					EndPt2.X = (float)(Xc - Math.Cos(EndRad)*Radius2);
					EndPt2.Y = (float)(Yc - Math.Sin(EndRad)*Radius2);
					StartPt2.X = (float)(Xc - Math.Cos(EndRad)*Radius);
					StartPt2.Y = (float)(Yc - Math.Sin(EndRad)*Radius);

					MyPath.AddLine(StartPt,EndPt);
					// GDI+ measures arc angles clockwise from the positive x axis, but gauge angle
					// 0 points left. Hence the -180: a zone from 120 to 180 becomes start -60,
					// sweep 60.
					MyPath.AddArc((float)(Xc-Radius),(float)(Yc-Radius),(float)(Radius*2),(float)(Radius*2),(float)((float)Angle3-180),(float)(Angle4-Angle3));
					MyPath.AddLine(StartPt2,EndPt2);
					MyPath.AddArc((float)(Xc-Radius2),(float)(Yc-Radius2),(float)(Radius2*2),(float)(Radius2*2),(float)((float)Angle3-180),(float)(Angle4-Angle3));

					SolidBrush sectorBrush = new SolidBrush(m_Zones[i].Color);
					g.FillPath(sectorBrush,MyPath);

					sectorBrush.Dispose();
					MyPath.Dispose();
				}
			}

			//Minor Indexer
			if (m_MinorIndexThickness > 0)
			{
				// Tick step in degrees. With 0..180, sweep 180 and interval 5 it is 5 degrees,
				// giving 37 ticks. MinorIndexInterval only accepts values above 0, so the loop
				// always ends.
				double MinorIndex = m_SweepAngle/(m_Max-m_Min)*m_MinorIndexRange;
				
				if (m_IndexType == IndexTypes.Lines)
				{
					Pen p;
					Radius			= this.Width*outerRing;
					R				= Radius-this.Width*MinorIndexRatio;
					if (scaleDimensions)
						p = new Pen(m_MinorIndexColor, (float)(m_MinorIndexThickness *
							(1f * this.Width / scaleWidth)));
					else
						p = new Pen(m_MinorIndexColor, (float)m_MinorIndexThickness);

					//Generate index lines
					Angle3			= Zero;
					while (Angle3 <= Angle2)
					{
						C				= Angle3/57.29577951;
						X2				= Xc - Math.Cos(C)*R;
						Y2				= Yc - Math.Sin(C)*R;
						Xd1				= Xc - Math.Cos(C)*Radius;
						Yd1				= Yc - Math.Sin(C)*Radius;

						g.DrawLine(p,(float)X2,(float)Y2,(float)Xd1,(float)Yd1);
						Angle3 += MinorIndex;
					}
					p.Dispose();
				}
				else if (m_IndexType == IndexTypes.Circles)
				{
					// Circles sit halfway between the outer and inner ring radii. With rings of
					// 0.41 and 0.35 they sit at 0.38 of the width.
					R				= this.Width*(outerRing-((outerRing - innerRing)/2));
					// Integer halving, so thickness 3 centres by 1 px. Circle sizes are not scaled
					// by ScaleDimensions.
					double CircleThickness = (double)(m_MinorIndexThickness/2);

					SolidBrush sb = new SolidBrush(this.MinorIndexColor);

					Angle3			= Zero;
					while (Angle3 <= Angle2)
					{
						C				= Angle3/57.29577951;
						X2				= Xc - Math.Cos(C)*R;
						Y2				= Yc - Math.Sin(C)*R;

						//Generate index circles
						g.FillEllipse(sb,(float)(X2-CircleThickness),(float)(Y2-CircleThickness),m_MinorIndexThickness,m_MinorIndexThickness);
						Angle3 += MinorIndex;
					}
					sb.Dispose();
				}
			}

			//Major Indexer
			if (m_MajorIndexThickness>0)
			{
				double MajorIndex = m_SweepAngle/(m_Max-m_Min)*m_MajorIndexRange;
				
				if (m_IndexType==IndexTypes.Lines)
				{
					Pen p;
					Radius			= this.Width*outerRing;
					R				= Radius-this.Width*MajorIndexRatio;

					if (scaleDimensions)
						p = new Pen(m_MajorIndexColor, (float)(m_MajorIndexThickness *
							(1f * this.Width / scaleWidth)));
					else
						p = new Pen(m_MajorIndexColor, (float)m_MajorIndexThickness);
					

					//Generate index lines
					Angle3			= Zero;
					while (Angle3 <= Angle2)
					{
						C				= Angle3/57.29577951;
						X2				= Xc - Math.Cos(C)*R;
						Y2				= Yc - Math.Sin(C)*R;
						Xd1				= Xc - Math.Cos(C)*Radius;
						Yd1				= Yc - Math.Sin(C)*Radius;

						g.DrawLine(p,(float)X2,(float)Y2,(float)Xd1,(float)Yd1);

						Angle3 += MajorIndex;
					}
					p.Dispose();
				}
				else if (m_IndexType==IndexTypes.Circles)
				{
					R				= this.Width*(outerRing-((outerRing - innerRing)/2));
					double CircleThickness = (double)(m_MajorIndexThickness/2);

					SolidBrush sb = new SolidBrush(this.MajorIndexColor); 

					Angle3			= Zero;
					while (Angle3 <= Angle2)
					{
						C				= Angle3/57.29577951;
						X2				= Xc - Math.Cos(C)*R;
						Y2				= Yc - Math.Sin(C)*R;

						g.FillEllipse(sb,(float)(X2-CircleThickness),(float)(Y2-CircleThickness),m_MajorIndexThickness,m_MajorIndexThickness);

						Angle3 += MajorIndex;
					}
					sb.Dispose();
				}
			}

			//Text values for the major indexer
			if (MajorIndexInterval>0 && ShowMajorIndexText)
			{
				double MajorIndex = m_SweepAngle/(m_Max-m_Min)*m_MajorIndexRange;
				double RingPct;
				if (autoCalcDimensions)
					RingPct = (double)(fit_MajorIndexTextDiameterPct)/100/2;
				else
					RingPct = (double)(m_MajorIndexTextDiameterPct)/100/2;
				double dist = m_Max - m_Min;
				// PosCountMax is (Max - Min) / MajorIndexInterval, so inc works out equal to
				// MajorIndexInterval. For 0..180 with an interval of 20 the labels are 0, 20 …
				// 180.
				double PosCountMax = m_SweepAngle / MajorIndex;
				double inc = dist / PosCountMax;
				double number = m_Min;
				R				= this.Width*RingPct;

				SolidBrush sb = new SolidBrush(this.MajorIndexTextColor);
				
				//Generate index text
				Angle3			= Zero;
				while (Angle3 <= Angle2)
				{
					
					// Rounding stops accumulated error showing, such as 0.30000000000000004 after
					// three steps of 0.1.
					string numberText = Math.Round(number, intervalExponent).ToString();
					SizeF size = g.MeasureString(numberText,m_MajorIndexTextFont);

					C				= Angle3/57.29577951;
					X2				= Xc - Math.Cos(C)*R;
					Y2				= Yc - Math.Sin(C)*R;
					g.DrawString(numberText,m_MajorIndexTextFont,sb,
						(float)(X2 - size.Width/2),
						(float)(Y2 - size.Height/2));

					number += inc;
					Angle3 += MajorIndex;
				}
				sb.Dispose();
			}

			if (m_OuterArcThickness > 0 && outerRing > 0)
			{
				//Arc behind indexer
				Pen p;
				R				= this.Width*outerRing;

				if (scaleDimensions)
					p = new Pen(m_OuterArcColor, (float)(m_OuterArcThickness *
						(1f * this.Width / scaleWidth)));
				else
					p = new Pen(m_OuterArcColor, (float)m_OuterArcThickness);
				
				// Arc start converted from gauge angles to GDI+ angles, as for the zones.
				g.DrawArc(
					p, 
					(float)(Xc - R),
					(float)(Yc - R),
					(float)(R * 2),
					(float)(R * 2),
					(float)(Zero + 180),
					(float)m_SweepAngle);
				p.Dispose();
			}
				
			if (m_InnerArcThickness > 0 && innerRing > 0)
			{
				//Inner arc
				Pen p;
				R				= this.Width*innerRing;

				if (scaleDimensions)
					p = new Pen(m_InnerArcColor, (float)(m_InnerArcThickness *
						(1f * this.Width / scaleWidth)));
				else
					p = new Pen(m_InnerArcColor, (float)m_InnerArcThickness);
				
				g.DrawArc(
					p, 
					(float)(Xc-R),
					(float)(Yc-R),
					(float)(R*2),
					(float)(R*2),
					(float)(Zero+180),
					(float)m_SweepAngle);	
				p.Dispose();
			}

			//Hub
			if (m_HubDiameterPct > 0)
			{
				Rectangle RectPos;
				double Diameter		= (double)m_HubDiameterPct/100;
				int Width			= (int)(this.Width*Diameter);
				// The value from HubDiameterPct is used as the radius. 2% of 312 is 6 px, drawn 12
				// px across.
				RectPos				= new Rectangle((int)Xc-Width,(int)Yc-Width,Width*2,Width*2);
				SolidBrush sb		= new SolidBrush(this.HubColor);
				g.FillEllipse(sb,RectPos);
				sb.Dispose();
			}

			//Needle
			{
				Diff			= m_Value- m_Min;
				Angle1			= m_SweepAngle/(m_Max-m_Min) * Diff + Zero;

				ShadePct		= GetShadeFactor(Angle1);
				// Built from RGB only, so the needle is always drawn opaque whatever alpha
				// NeedleColor has.
				Color c1 = Color.FromArgb((int)m_NeedleColor.R,(int)m_NeedleColor.G,(int)m_NeedleColor.B);
				SolidBrush brush1 = new SolidBrush(Color.FromArgb(
					(int)((double)m_NeedleColor.R * ShadePct),
					(int)((double)m_NeedleColor.G * ShadePct),
					(int)((double)m_NeedleColor.B * ShadePct)));
				SolidBrush brush2 = new SolidBrush(c1);
				// The shaded half swaps sides at 45 and 225 degrees, so the darker side stays the
				// same way up as the needle turns.
				if (Angle1 > 45 && Angle1 < 225)
				{
					g.FillPath(brush2, NeedlePath1);
					g.FillPath(brush1, NeedlePath2);
				}
				else
				{
					g.FillPath(brush1, NeedlePath1);
					g.FillPath(brush2, NeedlePath2);
				}
				brush1.Dispose();
				brush2.Dispose();
			}
		}

		/// <summary>
		/// Event to handle when a zone has been changed
		/// </summary>
		private void OnZoneChanged(object sender,EventArgs e)
		{
			CheckForZoneValuesOutsideRange();
			this.Invalidate();
		}
		
		/// <summary>
		/// Method for resizing your control's height
		/// </summary>
		private void SetHeight()
		{
			if (!BeingResizedInternally)
			{
				BeingResizedInternally = true;
				// Keeps the 6/11 proportion plus any extra height. Width 312 gives 28 * 6 = 168.
				// With sweep 270 it gives 168 + 98 = 266.
				this.Height = ((this.Width/11)*6 + (int)ExtraHeight);
				BeingResizedInternally = false;
			}
		}

		/// <summary>
		/// Clears the title text
		/// </summary>
		/// <param name="licensed">True if user has a license</param>
		private void SetLicensedFunctionality(bool licensed)
		{
			m_TitleText = "";
			this.Invalidate();
		}
		
		/// <summary>
		/// Method for resizing your control's width
		/// </summary>
		private void SetWidth()
		{
			if (!BeingResizedInternally)
			{
				BeingResizedInternally = true;
				// Inverse of SetHeight, with the same integer division. Height 168 gives 28 * 11 =
				// 308.
				this.Width = ((this.Height - (int)ExtraHeight)/6)*11;
				BeingResizedInternally = false;
			}
		}

		private void GenerateDivisions()
		{
			if (autoDivisions)
			{
				try
				{
					// Aims for about ten major divisions, rounded to one significant digit. Range
					// 180 gives 18, formatted as "2e+001", so the interval is 20. Range 0.37 gives
					// 0.037, "4e-002", so the interval is 0.04.
					double majorInterval = (m_Max - m_Min) / 10 ;
					// ToLower makes sure IndexOf finds the exponent marker whatever case the
					// format produced.
					string exponential = majorInterval.ToString("e0").ToLower() ;
					if (majorInterval < 1.0)
					{
						int loc = exponential.IndexOf('e') ;
						string exp = exponential.Substring(loc + 1) ;
						// For intervals below 1 the exponent becomes the number of decimals for
						// the labels. "4e-002" gives 2.
						this.intervalExponent = Math.Abs( int.Parse(exp) ) ;
					}
					else
						this.intervalExponent = 0;

					this.MajorIndexInterval = Math.Abs( double.Parse(exponential) );
					// Five minor ticks per major division, so 20 gives 4.
					this.MinorIndexInterval = this.MajorIndexInterval / 5;
					// Run again after intervalExponent changes, because the label widths depend on
					// the number of decimals.
					CalcDimensionsForFit();
				}
				catch
				{
					this.MajorIndexInterval = 10 ;
					this.MinorIndexInterval = 2 ;
				}
			}
		}

		#endregion //methods


		#region Control Properties

		/// <summary>
		/// When true the gauge divisions are calculated automatically based upon Min and Max values
		/// </summary>
		[Category("Behavior"),DefaultValue(true),Description("When true the gauge divisions are calculated automatically based upon Min and Max values")]
		public bool AutoDivisions
		{
			get {return autoDivisions;}
			set 
			{
				autoDivisions = value ;
				GenerateDivisions() ;
			}
		}

		/// <summary>
		/// Turns on HQ drawing. May affect performance on slower machines.
		/// </summary>
		[Category("Appearance"),DefaultValue(true),Description("Setting to true enhances drawing quality but may affect performance")]
		public bool AntiAliasing
		{
			get {return m_AntiAliasing;}
			set
			{
				m_AntiAliasing = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of background shading from bottom right
		/// </summary>
		[Category("Appearance"),Description("Color of background shading from bottom right")]
		public Color BackColorBottomRight
		{
			get {return m_BackColorBottomRight;}
			set
			{
				m_BackColorBottomRight = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of background shading from top left
		/// </summary>
		[Category("Appearance"),Description("Color of background shading from top left")]
		public Color BackColorTopLeft
		{
			get {return m_BackColorTopLeft;}
			set
			{
				m_BackColorTopLeft = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The control uses no background image
		/// </summary>
		public override Image BackgroundImage
		{
			get {return null;}
		}

		/// <summary>
		/// Style of the control's border
		/// </summary>
		[Category("Appearance"),DefaultValue(BorderStyle.Fixed3D),Description("Style of the control's border")]
		public BorderStyle BorderStyle
		{
			get {return m_BorderStyle;}
			set
			{
				if (value != m_BorderStyle)
				{
					m_BorderStyle = value;
					this.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Color of hub
		/// </summary>
		[Category("Appearance"),Description("Color of hub")]
		public Color HubColor
		{
			get {return m_HubColor;}
			set
			{
				m_HubColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The diameter of the hub as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(2),Description("The diameter of the hub as a percentage of the control's width")]
		public int HubDiameterPct
		{
			get {return m_HubDiameterPct;}
			set
			{
				// Limited to 0..50. Zero hides the hub.
				if (value < 0)
					m_HubDiameterPct = 0;
				else if (value > 50)
					m_HubDiameterPct = 50;
				else
					m_HubDiameterPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The style of the index
		/// </summary>
		[Category("Appearance"),DefaultValue(IndexTypes.Lines),Description("The style of the needle")]
		public IndexTypes IndexType
		{
			get {return m_IndexType;}
			set
			{
				m_IndexType = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of inner arc
		/// </summary>
		[Category("Appearance"),Description("Color of inner arc")]
		public Color InnerArcColor
		{
			get {return m_InnerArcColor;}
			set
			{
				m_InnerArcColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The diameter of the inner arc as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(70),Description("The diameter of the inner arc as a percentage of the control's width")]
		public int InnerArcDiameterPct
		{
			get {return m_InnerArcDiameterPct;}
			set
			{
				if (value < 1)
					m_InnerArcDiameterPct = 1;
				else if (value > 100)
					m_InnerArcDiameterPct = 100;
				else
					m_InnerArcDiameterPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Thickness of inner arc in pixels
		/// </summary>
		[Category("Appearance"),DefaultValue(1),Description("Thickness of inner arc in pixels. Set to 0 to not show index arc.")]
		public int InnerArcThickness
		{
			get {return m_InnerArcThickness;}
			set
			{
				if (value >= 0)
					m_InnerArcThickness = value;
				else
					m_InnerArcThickness = 0;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of major index
		/// </summary>
		[Category("Appearance"),Description("Color of major index")]
		public Color MajorIndexColor
		{
			get {return m_MajorIndexColor;}
			set
			{
				m_MajorIndexColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Number of units between each Major Index.
		/// </summary>
		[Category("Appearance"),DefaultValue(20),Description("Number of units between each Major Index.")]
		public double MajorIndexInterval
		{
			get {return m_MajorIndexRange;}
			set 
			{
				// Zero or negative values are ignored and the previous interval stays. This keeps
				// the tick and label loops in OnPaint finite.
				if (value >0)
				{
					m_MajorIndexRange = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The length of the major index marks as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(6),Description("The length of the major index marks as a percentage of the control's width")]
		public int MajorIndexLengthPct
		{
			get {return m_MajorIndexLengthPct;}
			set
			{
				if (value < 1)
					m_MajorIndexLengthPct = 1;
				else if (value > 100)
					m_MajorIndexLengthPct = 100;
				else
					m_MajorIndexLengthPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The color of the Major index text
		/// </summary>
		[Category("Appearance"),Description("The color of the Major index text")]
		public Color MajorIndexTextColor
		{
			get {return m_MajorIndexTextColor;}
			set
			{
				m_MajorIndexTextColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The diameter of the arc of Major Index text as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(90),Description("The diameter of the arc of Major Index text as a percentage of the control's width")]
		public int MajorIndexTextDiameterPct
		{
			get {return m_MajorIndexTextDiameterPct;}
			set
			{
				if (value < 1)
					m_MajorIndexTextDiameterPct = 1;
				else if (value > 100)
					m_MajorIndexTextDiameterPct = 100;
				else
					m_MajorIndexTextDiameterPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Font used to display the Major Index text
		/// </summary>
		[Category("Appearance"),Description("Font used to display the Major Index text")]
		public Font MajorIndexTextFont
		{
			get {return m_MajorIndexTextFont;}
			set
			{
				// fontSize keeps the unscaled base size. The getter returns the scaled font, so
				// assigning it back here makes that scaled size the new base.
				fontSize = value.Size;
				m_MajorIndexTextFont = value;
				CalcDimensionsForFit();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Thickness of Major Index marks in pixels
		/// </summary>
		[Category("Appearance"),DefaultValue(3),Description("Thickness of Major Index marks in pixels")]
		public int MajorIndexThickness
		{
			get {return m_MajorIndexThickness;}
			set
			{
				if (value >= 0)
					m_MajorIndexThickness = value;
				else
					m_MajorIndexThickness = 0;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Maximum to which Value can be set
		/// </summary>
		[Category("Behavior"),DefaultValue(180),Description("Maximum to which Value can be set")]
		public double Maximum
		{
			get {return m_Max;}
			set
			{
				if (value != m_Max)
				{
					// Moves Minimum below the new maximum, so Max - Min stays positive for every
					// angle calculation.
					if (value <= m_Min)
						m_Min = value - 1;
					m_Max = value;
					this.Invalidate();
					// Value is kept inside the new range without going through the Value setter.
					if (this.Value>this.Maximum)
						m_Value = Maximum;
					this.CheckForZoneValuesOutsideRange();
					// Measured once with the current decimals, then again inside GenerateDivisions
					// after intervalExponent may have changed.
					this.CalcDimensionsForFit();
					this.GenerateDivisions();
					this.DrawNeedle();
				}
			}
		}

		/// <summary>
		/// Minimum to which Value can be set
		/// </summary>
		[Category("Behavior"),DefaultValue(0),Description("Minimum to which Value can be set")]
		public double Minimum
		{
			get {return m_Min;}
			set
			{
				if (value != m_Min)
				{
					// Moves Maximum above the new minimum, so Max - Min stays positive.
					if (value >= m_Max)
						m_Max = value + 1;
					m_Min = value;
					this.Invalidate();
					if (this.Value<this.Minimum)
						m_Value = Minimum;
					this.CheckForZoneValuesOutsideRange();
					this.CalcDimensionsForFit();
					this.GenerateDivisions();
					this.DrawNeedle();
				}
			}
		}

		/// <summary>
		/// Color of minor index
		/// </summary>
		[Category("Appearance"),Description("Color of minor index")]
		public Color MinorIndexColor
		{
			get {return m_MinorIndexColor;}
			set
			{
				m_MinorIndexColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Number of units between each Minor Index.
		/// </summary>
		[Category("Appearance"),DefaultValue(5),Description("Number of units between each Minor Index. Set to 0 to not show Minor Index.")]
		public double MinorIndexInterval
		{
			get {return m_MinorIndexRange;}
			set 
			{
				// Zero or negative values are ignored, for the same reason as MajorIndexInterval.
				if (value > 0)
				{
					m_MinorIndexRange = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The length of the minor index marks as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(6),Description("The length of the minor index marks as a percentage of the control's width")]
		public int MinorIndexLengthPct
		{
			get {return m_MinorIndexLengthPct;}
			set
			{
				if (value < 1)
					m_MinorIndexLengthPct = 1;
				else if (value > 100)
					m_MinorIndexLengthPct = 100;
				else
					m_MinorIndexLengthPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Thickness of Minor Index marks in pixels
		/// </summary>
		[Category("Appearance"),DefaultValue(1),Description("Thickness of Minor Index marks in pixels")]
		public int MinorIndexThickness
		{
			get {return m_MinorIndexThickness;}
			set
			{
				if (value >= 0)
					m_MinorIndexThickness = value;
				else
					m_MinorIndexThickness = 0;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of needle
		/// </summary>
		[Category("Appearance"),Description("Color of needle")]
		public Color NeedleColor
		{
			get {return m_NeedleColor;}
			set
			{
				m_NeedleColor = value;
				DrawNeedle();
			}
		}

		/// <summary>
		/// The length of the needle as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(42),Description("The length of the needle as a percentage of the control's width")]
		public int NeedleLengthPct
		{
			get {return m_NeedleLengthPct;}
			set
			{
				// Limited to 1..50. Ignored while AutoCalcDimensions is true, when
				// fit_NeedleLengthPct is used instead.
				if (value < 1)
					m_NeedleLengthPct = 1;
				else if (value > 50)
					m_NeedleLengthPct = 50;
				else
					m_NeedleLengthPct = value;
				DrawNeedle();
			}
		}

		/// <summary>
		/// The style of the needle
		/// </summary>
		[Category("Appearance"),DefaultValue(NeedleStyles.Straight),Description("The style of the needle")]
		public NeedleStyles NeedleStyle
		{
			get {return m_NeedleStyle;}
			set
			{
				m_NeedleStyle = value;
				DrawNeedle();
			}
		}

		/// <summary>
		/// Thickness of Needle in pixels
		/// </summary>
		[Category("Appearance"),DefaultValue(4),Description("Thickness of Needle in pixels")]
		public int NeedleThickness
		{
			get {return m_NeedleThickness;}
			set
			{
				// At least 2, so the needle always has width.
				if (value < 2)
					m_NeedleThickness = 2;
				else
					m_NeedleThickness = value;
				DrawNeedle();
			}
		}

		/// <summary>
		/// Color of outer arc
		/// </summary>
		[Category("Appearance"),Description("Color of outer arc")]
		public Color OuterArcColor
		{
			get {return m_OuterArcColor;}
			set
			{
				m_OuterArcColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The diameter of the outer arc as a percentage of the control's width
		/// </summary>
		[Category("Appearance"),DefaultValue(82),Description("The diameter of the outer arc as a percentage of the control's width")]
		public int OuterArcDiameterPct
		{
			get {return m_OuterArcDiameterPct;}
			set
			{
				// Used only while AutoCalcDimensions is false.
				if (value < 1)
					m_OuterArcDiameterPct = 1;
				else if (value > 100)
					m_OuterArcDiameterPct = 100;
				else
					m_OuterArcDiameterPct = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Thickness of outer arc in pixels
		/// </summary>
		[Category("Appearance"),DefaultValue(1),Description("Thickness of outer arc in pixels. Set to 0 to not show index arc.")]
		public int OuterArcThickness
		{
			get {return m_OuterArcThickness;}
			set
			{
				if (value >= 0)
					m_OuterArcThickness = value;
				else
					m_OuterArcThickness = 0;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The shape of the control
		/// </summary>
		[Category("Appearance"),DefaultValue(Shapes.Rectangular),Description("The shape of the control")]
		public Shapes Shape
		{
			get {return m_Shape;}
			set
			{
				m_Shape = value;
				CalcExtraHeight();
				// Unlike SweepAngle, this lets the resize handler run for the height change.
				SetHeight();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether Major Index Text is shown
		/// </summary>
		[Category("Appearance"),DefaultValue(true),Description("Indicates whether Major Index Text is shown")]
		public bool ShowMajorIndexText
		{
			get {return m_ShowMajorIndexText;}
			set
			{
				m_ShowMajorIndexText = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Angle through which needle can move.
		/// </summary>
		[Category("Behavior"),DefaultValue(180),Description("Angle through which needle can move.")]
		public int SweepAngle
		{
			get {return (int)m_SweepAngle;}
			set
			{
				// Limited to 20..270 degrees. Every sweep above 180 adds extra height through
				// CalcExtraHeight.
				if (value < 20)
					m_SweepAngle = 20;
				else if (value > 270)
					m_SweepAngle = 270;
				else
					m_SweepAngle = value;
				CalcExtraHeight();
				// Stops the Resize raised by SetHeight from running the resize handler.
				SweepAngleChanging = true;
				SetHeight();
				SweepAngleChanging = false;
				this.Invalidate();
				DrawNeedle();
			}
		}

		/// <summary>
		/// Text shown as control title
		/// </summary>
		[Category("Appearance"),DefaultValue(""),Description("Text shown as control title")]
		public string TitleText
		{
			get {return m_TitleText;}
			set
			{
				m_TitleText = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color of Title Text
		/// </summary>
		[Category("Appearance"),Description("Color of Title Text")]
		public Color TitleTextColor
		{
			get {return m_TitleTextColor;}
			set
			{
				m_TitleTextColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Font used to display Title Text
		/// </summary>
		[Category("Appearance"),Description("Font used to display Title Text")]
		public Font TitleTextFont
		{
			get {return m_TitleTextFont;}
			set
			{
				m_TitleTextFont = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Value between Minimum and Maximum where needle is pointing.
		/// </summary>
		[Category("Behavior"),DefaultValue(0),Description("Value between Minimum and Maximum where needle is pointing.")]
		public double Value
		{
			get {return m_Value;}
			set
			{
				if (value != m_Value)
				{
					// Out-of-range values are clamped, not rejected. Only the needle area is
					// repainted.
					if (value < m_Min)
						m_Value = m_Min;
					else if (value >m_Max)
						m_Value = m_Max;
					else
						m_Value = value;
					DrawNeedle();
				}
			}
		}

		/// <summary>
		/// Collection of Zone objects
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Collection of Zone objects")]
		public ZoneCollection Zones
		{
			get {return m_Zones;}
		}

		/// <summary>
		/// When true the gauge's dimensions are scaled
		/// </summary>
		[Category("Appearance"),DefaultValue(true),Description("When true the gauge's dimensions are scaled")]
		public bool ScaleDimensions
		{
			get {return this.scaleDimensions;}
			set {this.scaleDimensions = value;}
		}

		/// <summary>
		/// Gauge dimensions are scaled relate to their defaults, the scale factor
		///  is gaugeWidth / scaleWidth 
		/// </summary>
		[Category("Appearance"),DefaultValue(250),Description("Gauge dimensions are scaled relate to their defaults, the scale factor is gaugeWidth / scaleWidth ")]
		public int ScaleWidth
		{
			get {return this.scaleWidth;}
			set {this.scaleWidth = value;}
		}

		/// <summary>
		/// When true the gauge ignores the properties for MajorIndexTextDiameterPct, 
		/// Inner & Outer ArcDiameterPercents.  Instead these are calculated such that
		///  the gauge's curves do not overlap its text
		/// </summary>
		[Category("Behavior"),DefaultValue(true),Description("When true the gauge ignores the properties for MajorIndexTextDiameterPct, Inner & Outer ArcDiameterPercents.  Instead these are calculated such that the gauge's curves do not overlap its text")]
		public bool AutoCalcDimensions
		{
			get {return this.autoCalcDimensions;}
			set {
				autoCalcDimensions = value;
				// Turning this off does not repaint. The stored Pct properties take effect at the
				// next paint.
				if (value)
				{
					this.CalcDimensionsForFit();
					this.Invalidate();
				}
			}
		}


		private void CalcDimensionsForFit()
		{
			Graphics graph  = this.CreateGraphics();
			CalcDimensionsForFit(graph);
			graph.Dispose();
		}


		/// <summary>
		/// Sets the fit_ percentages from the widest of the Minimum and Maximum labels. With Width
		/// 312 and a widest label of 24 px: offset = 24 / 156 * 100 = 15.38, so outer 84, text 92,
		/// inner 72 and needle 43.
		/// </summary>
		private void CalcDimensionsForFit(Graphics g)
		{
			float newFontSize = this.fontSize;

			// The label size follows the width. A base of 8 with Width 500 and ScaleWidth 250
			// gives 16.
			if (this.scaleDimensions)
				newFontSize = (float)this.Width / ((float)this.scaleWidth * 1f) * this.fontSize;

			// The font is rebuilt from fontSize, not from its current size, so repeated calls do
			// not compound the scaling.
			m_MajorIndexTextFont = new Font(m_MajorIndexTextFont.FontFamily, newFontSize, m_MajorIndexTextFont.Style);

			// Labels are measured with as many decimals as they will be drawn with. Exponent 2
			// gives "N2", and 0 keeps the default ToString.
			string labelFormat = "";
			if (this.intervalExponent > 0)
				labelFormat = "N" + this.intervalExponent.ToString();
			string text = this.Minimum.ToString(labelFormat);
			float minOffset = g.MeasureString(text, m_MajorIndexTextFont).Width;
			text = this.Maximum.ToString(labelFormat);
			minOffset = Math.Max(minOffset, g.MeasureString(text, m_MajorIndexTextFont).Width);

			double offsetPercent;

			// If a label is wider than the whole control, the offset is dropped and the rings use
			// 100%.
			if (this.Width < minOffset )
				offsetPercent = 0;
			else
				offsetPercent = minOffset / (this.Width / 2) * 100f;

			fit_OuterArcDiameterPct  = (int)(100 - offsetPercent);
			fit_MajorIndexTextDiameterPct  = (int)(100 - offsetPercent / 2);
			fit_InnerArcDiameterPct = fit_OuterArcDiameterPct - 12;
			// The needle is one percent of the width longer than the outer ring's radius. With
			// outer 84 the ring radius is 42% of the width and the needle is 43%, so the tip just
			// passes the outer arc.
			fit_NeedleLengthPct = fit_OuterArcDiameterPct / 2 + 1;
		}

		#endregion //Properties

	}
}
