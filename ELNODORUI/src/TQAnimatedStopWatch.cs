/*
 * Control that draws a stopwatch picture from an embedded resource, with a hand that turns one
 * full revolution every four seconds while Animating is true. A one-shot thread-pool timer
 * invalidates the control 50 ms after animation starts. Each paint computes the hand angle from
 * the elapsed time and re-arms the timer, so painting and the timer keep each other going until
 * Animating is set false. In design mode the timer is never started and the hand stays at its
 * start position.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Threading;

namespace ELNODOR.UI
{
    public class TQAnimatedStopWatch : System.Windows.Forms.Control
    {
        private bool animating;
        /// <summary>
        /// Pivot of the hand in pixels from the control's top-left corner; it can be changed
        /// through CenterPt.
        /// </summary>
        private PointF centerPt = new PointF(14, 20);
        private float handLength = 8;
        private Pen p = new Pen(Color.Black, 1.6f);
        Image animatedImage;
        System.Threading.Timer timer1;
        DateTime startTime;
        private System.ComponentModel.IContainer components;

        public TQAnimatedStopWatch()
        {
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            Stream strm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ELNODOR.UI.Resources.stopwatch.png");
            if (strm!=null)
            {
                this.animatedImage = Image.FromStream(strm);
            }
            // Created stopped; Animating and OnPaint arm it with Change.
            this.timer1 = new System.Threading.Timer(this.timer1_Tick, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread and only requests a repaint.
        /// </summary>
        void timer1_Tick(Object state)
        {
            this.Invalidate();
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle | 0x20;
                return cp;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            timer1.Dispose();
            // OnPaint checks the pen and the image for null, so painting after this point draws
            // neither.
            if (p != null)
            {
                p.Dispose();
                p = null;
            }
            if (animatedImage != null)
            {
                animatedImage.Dispose();
                animatedImage = null;
            }
        }

        public bool Animating
        {
            set
            {
                this.animating = value;
                if (value)
                {
                    // Restarts the elapsed time so the hand begins from the top.
                    this.startTime = DateTime.Now;
                    if (!DesignMode)
                        this.timer1.Change(50, Timeout.Infinite);
                }
                else
                {
                    this.timer1.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            get { return animating; }
        }
        public PointF CenterPt
        {
            set
            {
                centerPt = value;
            }
            get
            {
                return centerPt;
            }
        }
        /// <summary>
        /// Left empty, so the background is never erased before OnPaint draws.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (animatedImage != null)
            {
                e.Graphics.DrawImage(this.animatedImage, 0, 0);
            }
            double angle=0;
            if (this.animating && !DesignMode)
            {
                DateTime endTime = DateTime.Now;
                double diffMs = endTime.Subtract(startTime).TotalMilliseconds;
                // One turn per 4000 ms: after 1000 ms the angle is π/2 and the hand points right.
                angle = 2*Math.PI * (diffMs/4000);
            }

            float x1, y1, x2, y2;
            x1 = (float)(handLength * Math.Sin(angle));
            y1 = (float)(handLength * Math.Cos(angle));
            // The tail is 0.3 of the hand length and points the opposite way. Y is subtracted
            // below because screen Y grows downward, so angle 0 points straight up.
            x2 = (float)(0.3 * handLength * Math.Sin(angle+Math.PI));
            y2 = (float)(0.3 * handLength * Math.Cos(angle + Math.PI));
            e.Graphics.InterpolationMode = InterpolationMode.High;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            if (p != null)
            {
                e.Graphics.DrawLine(p, this.centerPt.X + x2, this.centerPt.Y - y2,
                    this.centerPt.X + x1, this.centerPt.Y - y1);
            }
            if (this.animating && !DesignMode)
                this.timer1.Change(50, 0);
        }
        public void Redraw()
        {
            this.RecreateHandle();
        }
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // Every move gets a new window handle, as Redraw does on demand.
            this.RecreateHandle();
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
