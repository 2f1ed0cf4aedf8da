/*
 * Borderless text box that keeps Enabled opposite to ReadOnly. While it is read-only, it paints
 * its own text right-aligned over a control-coloured background instead of using the normal text
 * box drawing.
 */
using System;
using System.Windows.Forms;
namespace ELNODOR.UI
{
    using System.Drawing;
    public class TQTextBox : TextBox
    {
        public TQTextBox()
            : base()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.BorderStyle = BorderStyle.None;
        }

        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);

            // Enabled is changed only when it disagrees with ReadOnly: ReadOnly true gives Enabled
            // false, and ReadOnly false gives Enabled true.
            if (this.Enabled == this.ReadOnly)
            {
                this.Enabled = !this.ReadOnly;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.ReadOnly)
            {
                Brush b;
                if (this.ReadOnly)
                {
                    b = System.Drawing.SystemBrushes.Control;
                }
                else
                {
                    b = System.Drawing.SystemBrushes.Window;
                }
                e.Graphics.FillRectangle(b, ClientRectangle);

                using (SolidBrush br = new SolidBrush(ForeColor))
                {
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Far;
                        sf.LineAlignment = StringAlignment.Center;
                        // The text area is inset 2 pixels at the top, bottom and right; a 100 by
                        // 20 client area yields a 98 by 16 rectangle starting at y 2, with the
                        // text vertically centred in it.
                        Rectangle r = new Rectangle(0, 2, ClientRectangle.Width - 2, ClientRectangle.Height - 4);
                        e.Graphics.DrawString(this.Text, this.Font, br, r, sf);
                        // The constructor sets BorderStyle to None, so a border is drawn here only
                        // after a caller chooses FixedSingle or Fixed3D.
                        if (this.BorderStyle == BorderStyle.FixedSingle)
                        {
                            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(255, 112, 112, 112), ButtonBorderStyle.Solid);
                        }
                        else if (this.BorderStyle == BorderStyle.Fixed3D)
                        {
                            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
                        }

                    }
                }
            }
            else
            {
                // Editable boxes use the standard TextBox painting.
                base.OnPaint(e);
            }
        }
    }

}
