/*
 * Shows a vertical strip with one row per enabled trace, giving that trace's value at the centre
 * line (ValuePerVerticalDiv times 5 minus YOffset) and its units, and lets the user pick a row and
 * drag vertically to change its YOffset. AssignParameters or UpdateTraces rebuild the row list and
 * subscribe to each trace's PropertyChanged. OnPaint draws the rows as a block centred vertically
 * and stores each row's top in ValueStrTopPos, which hit-testing and per-row invalidation then
 * read. renderRect caches the painted block so later repaints can be limited to it. Resizing or
 * rebuilding the list resets it to empty, which forces a full repaint.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

namespace ELNODOR.VDAS.VdasPlus {

    public class MidPositionValuesVertical : UserControl {

        // Row height is 1.4 times the font height, giving room for the selection frame. It follows
        // the font however the control gets it: set, inherited or the default.
        float lineHeight {
            get {
                return FontHeight * 1.4f;
            }
        }
        /// <summary>
        /// Rows in display order: channel A, channel B, then enabled post-processors, then enabled
        /// reference traces.
        /// </summary>
        List<TraceParams> traces = new List<TraceParams>();
        /// <summary>
        /// The framed row that a drag moves. After a rebuild with at least one row it is never
        /// null.
        /// </summary>
        TraceParams selectedTrace;
        VdasPlusParams parameters;
        /// <summary>
        /// Block of rows covered by the last paint. Empty means unknown, so callers invalidate the
        /// whole control instead.
        /// </summary>
        Rectangle renderRect = Rectangle.Empty;
        bool hideText;
        /// <summary>
        /// Background fill. The BackColor setter creates it, and InitializeComponent sets
        /// BackColor, so it exists after construction.
        /// </summary>
        SolidBrush brush;
        /// <summary>
        /// Drag snapshot taken on mouse down. The offset is recomputed from it on every move rather
        /// than added step by step, so rounding does not build up.
        /// </summary>
        double startDragOffset;
        int startY;
        bool dragging;

        System.ComponentModel.IContainer components;
        ToolTip toolTip1;

        public MidPositionValuesVertical() {
            // With Opaque and AllPaintingInWmPaint the background is not erased separately;
            // OnPaint fills its clip rectangle itself.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            InitializeComponent();
            DoubleBuffered = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
                // The traces outlive this control, so their handlers are detached from them.
                foreach (TraceParams tp in traces) {
                    tp.PropertyChanged -= tp_PropertyChanged;
                }
                if (brush != null) {
                    brush.Dispose();
                    brush = null;
                }
            }
            base.Dispose(disposing);
        }

        public override Font Font {
            get {
                return base.Font;
            }
            set {
                base.Font = value;
            }
        }

        protected override void OnResize(EventArgs e) {
            // Row positions depend on the height, so the cached block is dropped and the next
            // UpdateValues repaints everything.
            renderRect = Rectangle.Empty;
            base.OnResize(e);
        }

        #region publics

        public void AssignParameters(VdasPlusParams Parameters) {
            parameters = Parameters;
            UpdateTraces();
        }

        /// <summary>
        /// Handlers are removed before the list is cleared and added again afterwards, so each
        /// listed trace ends up subscribed exactly once.
        /// </summary>
        void PopulateTraceList() {
            foreach (TraceParams tp in traces) {
                tp.PropertyChanged -= tp_PropertyChanged;
            }
            traces.Clear();
            if (parameters != null) {
                if (parameters.ChannelA.Enabled)
                    traces.Add(parameters.ChannelA);
                if (parameters.ChannelB.Enabled)
                    traces.Add(parameters.ChannelB);
                // Each shared collection is enumerated under its own SyncObj lock.
                lock (parameters.PostProcessors.SyncObj) {
                    foreach (PostProcessParams ppp in parameters.PostProcessors) {
                        if (ppp.Enabled)
                            traces.Add(ppp);
                    }
                }
                lock (parameters.ReferenceTraces.SyncObj) {
                    foreach (ReferenceTraceParams rtp in parameters.ReferenceTraces) {
                        if (rtp.Enabled)
                            traces.Add(rtp);
                    }
                }
                // -1 marks a row whose position is not yet known. OnPaint then draws it regardless
                // of the clip, and hit-testing skips it until it has been painted.
                foreach (TraceParams tp in traces) {
                    tp.ValueStrTopPos = -1;
                }
            }
            renderRect = Rectangle.Empty;
            foreach (TraceParams tp in traces) {
                tp.PropertyChanged += tp_PropertyChanged;
            }
            // The selection survives only if its trace is still listed. Otherwise its position is
            // reset and the first row, if any, becomes selected.
            if (selectedTrace != null) {
                if (!traces.Contains(selectedTrace)) {
                    selectedTrace.ValueStrTopPos = -1;
                    selectedTrace = null;
                }
            }
            if (selectedTrace == null) {
                if (traces.Count > 0) {
                    selectedTrace = traces[0];
                }
            }
        }

        void tp_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Only YOffset and Color changes repaint. The changed row is invalidated, and so is
            // the selected row when it is a different trace.
            if ((e.PropertyName == "YOffset") || (e.PropertyName == "Color")) {
                InvalidateTraceValue(sender as TraceParams);
                if (selectedTrace != null) {
                    if (selectedTrace != sender)
                        InvalidateTraceValue(selectedTrace);
                }
            }
        }

        public void UpdateTraces() {
            PopulateTraceList();
            Invalidate();
        }

        public void UpdateValues() {
            // When the block is known, only it is repainted, not the whole strip.
            if (renderRect == RectangleF.Empty) {
                Invalidate();
            } else {
                Invalidate(renderRect);
            }
        }

        public VdasPlusParams Parameters {
            get {
                return parameters;
            }
        }

        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
                // The old brush is disposed before it is replaced, so only one is held.
                if (brush != null) {
                    brush.Dispose();
                }
                brush = new SolidBrush(value);
            }
        }

        public bool HideText {
            get {
                return hideText;
            }
            set {
                // Repaints only on an actual change.
                if (hideText != value) {
                    hideText = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region rendering

        protected override void OnPaint(PaintEventArgs e) {
            // The background is a plain fill, so it is drawn with copy mode and fast settings;
            // black is used if no brush exists. The quality settings are raised for the text
            // afterwards.
            e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            if (brush == null)
                e.Graphics.FillRectangle(Brushes.Black, e.ClipRectangle);
            else
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            if (hideText) {
                return;
            }
            e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            int nTraces = traces.Count;
            float validHeight = nTraces * lineHeight;
            // Centres the block. For example, a 187 px height, font height 13 (lineHeight 18.2)
            // and three traces give validHeight 54.6 and topY = 93.5 - 27.3 = 66.2 plus
            // Padding.Top.
            float topY = DisplayRectangle.Height / 2f - validHeight / 2f + Padding.Top;
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Near;
            RectangleF rectInform = new RectangleF(Padding.Left, topY,
               DisplayRectangle.Width, lineHeight);
            try {
                int minW = 0, shown = 0, onScreen = 0;
                foreach (TraceParams tp in traces) {
                    RectangleF highlightRect = new RectangleF(2, rectInform.Top, ClientRectangle.Width - 4, lineHeight);
                    // Rows already placed are drawn only when they meet the clip. Unplaced rows
                    // are always processed so they can receive a position.
                    if ((tp.ValueStrTopPos == -1) || (highlightRect.IntersectsWith(e.ClipRectangle))) {
                        // Traces with Brightness below 0.45 get a white box behind their text.
                        if (tp.Brightness < 0.45) {
                            e.Graphics.FillRectangle(Brushes.White, new RectangleF(4, rectInform.Top + 2,
                                ClientRectangle.Width - 8, lineHeight - 4));
                        }
                        if (tp == selectedTrace) {
                            Pen p = new Pen(Color.White, 0.5f);
                            e.Graphics.DrawRectangle(p, 2,(int)highlightRect.Y , ClientRectangle.Width - 4, lineHeight);
                            p.Dispose();
                        }
                        if (rectInform.IntersectsWith(e.ClipRectangle)) {
                            string fmtStr;
                            // Decimals shrink as the scale grows: at least 1000 uses an exponent
                            // form unless the value is within ±0.1 of zero (then F0); 100 gives
                            // F0, 10 gives F1, 1 gives F2, anything below gives F3. Example: 2 per
                            // division with YOffset 3.5 gives 6.5, shown as "6.50" plus a space
                            // and the units.
                            if (tp.ValuePerVerticalDiv >= 1000.0) {
                                double v = tp.ValuePerVerticalDiv * 5.0 - tp.YOffset;
                                if ((v > -0.1) && (v < 0.1)) {
                                    fmtStr = "F0";
                                } else {
                                    fmtStr = "#0e+0";
                                }
                            } else if (tp.ValuePerVerticalDiv >= 100.0) {
                                fmtStr = "F0";
                            } else if (tp.ValuePerVerticalDiv >= 10.0) {
                                fmtStr = "F1";
                            } else if (tp.ValuePerVerticalDiv >= 1.0) {
                                fmtStr = "F2";
                            } else {
                                fmtStr = "F3";
                            }
                            string valuestr = (tp.ValuePerVerticalDiv * 5.0 - tp.YOffset).ToString(fmtStr) +
                                " " + tp.Units.Units;
                            // Records where this row was drawn. A negative top is stored as -1,
                            // since that value means "unknown", so a row above the top edge cannot
                            // be clicked.
                            tp.ValueStrTopPos = (int)highlightRect.Y;
                            if (tp.ValueStrTopPos < 0) {
                                tp.ValueStrTopPos = -1;
                            }
                            e.Graphics.DrawString(valuestr, Font, tp.Brush, rectInform, sf);
                            if (valuestr.Length > minW)
                                minW = valuestr.Length;
                            shown++;
                            // Only strings longer than 9 characters are measured. If one is wider
                            // than the row, the control widens to the text width plus 12 and the
                            // pass stops; ResizeRedraw then repaints everything at the new width.
                            if (valuestr.Length > 9) {
                                SizeF sz = e.Graphics.MeasureString(valuestr, Font, Int32.MaxValue, sf);
                                if (sz.Width > rectInform.Width) {
                                    int nw = (int)(sz.Width + 12);
                                    if (Width < nw) {
                                        Width = nw;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // onScreen counts rows inside the client area, while shown counts rows whose
                    // text this pass drew. Their equality is what allows the shrink below.
                    if (rectInform.IntersectsWith(ClientRectangle))
                        onScreen++;
                    rectInform.Offset(0, lineHeight);
                }
                // The strip shrinks back to 80 px once every drawn string is under 10 characters. A
                // repaint that left rows out cannot tell, so it asks for all of them first.
                if ((Width > 80) && (minW < 10)) {
                    if (shown == onScreen)
                        Width = 80;
                    else
                        UpdateValues();
                }
            } catch {
            }
            sf.Dispose();
            // The block gets 1 px of margin above and below the rows.
            renderRect = new Rectangle(0, (int)(topY - 1), ClientRectangle.Width,
               (int)(validHeight + 2));
        }

        #endregion

        #region mouse events

        /// <summary>
        /// With a single trace, that trace is returned wherever the mouse is. With several, the
        /// first placed row whose top to top + lineHeight span contains y is returned, or null if
        /// none matches.
        /// </summary>
        TraceParams FindTraceParamsUnderMouse(int y) {
            TraceParams tp = null;
            if (traces.Count == 0) {
                tp = null;
            } else if (traces.Count == 1) {
                tp = traces[0];
            } else {
                tp = null;
                foreach (TraceParams t in traces) {
                    if ((t.ValueStrTopPos != -1) && (y >= t.ValueStrTopPos) && (y <= (t.ValueStrTopPos + lineHeight))) {
                        tp = t;
                        break;
                    }
                }
            }
            return tp;
        }

        /// <summary>
        /// With no selection, the row hit becomes selected, possibly none. Otherwise a hit moves
        /// the selection and repaints both rows, while a miss keeps it. A press anywhere then
        /// starts dragging the selected trace.
        /// </summary>
        void MidPositionValuesVertical_MouseDown(object sender, MouseEventArgs e) {
            if (traces.Count > 0) {
                if (selectedTrace == null) {
                    selectedTrace = FindTraceParamsUnderMouse(e.Y);
                } else {
                    TraceParams tp = FindTraceParamsUnderMouse(e.Y);
                    if (tp != null) {
                        TraceParams previous = selectedTrace;
                        selectedTrace = tp;
                        InvalidateTraceValue(previous);
                        InvalidateTraceValue(selectedTrace);
                    }
                }
                // Stores the start point and offset that the drag is measured from.
                if (selectedTrace != null) {
                    startY = e.Y;
                    startDragOffset = selectedTrace.YOffset;
                    dragging = true;
                    Cursor = Cursors.SizeNS;
                    InvalidateTraceValue(selectedTrace);
                }
            }
        }

        void MidPositionValuesVertical_MouseClick(object sender, MouseEventArgs e) {
        }

        public event EventHandler OffsetChanged;

        int lastY = -1;

        void MidPositionValuesVertical_MouseMove(object sender, MouseEventArgs e) {
            // Over the rows the cursor is the default and the tooltip is active. Elsewhere the
            // tooltip is off and the cursor shows vertical sizing when a trace is selected.
            if (renderRect.Contains(e.X, e.Y)) {
                if (Cursor != Cursors.Default) {
                    Cursor = Cursors.Default;
                }
                if (!toolTip1.Active) {
                    toolTip1.Active = true;
                }
            } else {
                if (toolTip1.Active) {
                    toolTip1.Active = false;
                }
                if (Cursor == Cursors.Default) {
                    if (selectedTrace != null) {
                        Cursor = Cursors.SizeNS;
                    }
                }
            }
            // The full display height counts as 10 divisions. Example: height 200, 0.5 per
            // division, 40 px downward gives d = 40 / 200 × 5 = 1.0, so YOffset drops by 1.0 and
            // the shown value rises by 1.0. Repeated events at the same y are ignored.
            if (dragging && (selectedTrace != null)) {
                if (e.Y != lastY) {
                    lastY = e.Y;
                    int offset = e.Y - startY;
                    double d = (float)offset / (float)DisplayRectangle.Height * (10.0 * selectedTrace.ValuePerVerticalDiv);
                    selectedTrace.YOffset = startDragOffset - d;
                }
            }
        }

        void MidPositionValuesVertical_MouseUp(object sender, MouseEventArgs e) {
            // Applies the release position before the drag ends, so the last movement is not lost.
            MidPositionValuesVertical_MouseMove(sender, e);
            dragging = false;
            if (selectedTrace == null) {
                Cursor = Cursors.Default;
            } else {
                Cursor = Cursors.SizeNS;
            }
        }

        #endregion

        #region privates

        /// <summary>
        /// A placed row invalidates just its strip, with 1 px extra above and below. An unplaced
        /// one falls back to the cached block or the whole control.
        /// </summary>
        void InvalidateTraceValue(TraceParams tp) {
            if (tp != null) {
                int y = tp.ValueStrTopPos;
                if (y == -1) {
                    if (renderRect == RectangleF.Empty) {
                        Invalidate();
                    } else {
                        Invalidate(renderRect);
                    }
                } else {
                    Rectangle r = new Rectangle(0, y - 1, ClientRectangle.Width, (int)lineHeight + 2);
                    Invalidate(r);
                }
            }
        }

        #endregion

        #region designer

        /// <summary>
        /// Setting BackColor here goes through the override and creates the background brush. The
        /// tooltip is later switched on and off by the mouse-move handler.
        /// </summary>
        void InitializeComponent() {
            components = new System.ComponentModel.Container();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            Margin = new Padding(3, 2, 3, 2);
            Name = "MidPositionValuesVertical";
            Size = new Size(50, 187);
            toolTip1.SetToolTip(this, "Y-axis value  at center line for each trace");
            MouseClick += new MouseEventHandler(MidPositionValuesVertical_MouseClick);
            MouseDown += new MouseEventHandler(MidPositionValuesVertical_MouseDown);
            MouseMove += new MouseEventHandler(MidPositionValuesVertical_MouseMove);
            MouseUp += new MouseEventHandler(MidPositionValuesVertical_MouseUp);
            ResumeLayout(false);
        }

        #endregion

    }
}
