/*
 * Data grid whose background, when hosted in a TQDataGridXHTML, is painted from the shared
 * VbPowerPack.BlendPanel colour settings so that it matches its container. With gradients on, it
 * renders a vertical gradient sized to the enclosing group box or grandparent into a cached
 * bitmap. It reuses that bitmap while the size and colours still match and draws the slice that
 * lies behind the grid. Dispose frees the cached bitmap.
 */
using System.Windows.Forms;

namespace ELNODOR.UI
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    public class TQDataGridView : DataGridView
    {
        /// <summary>
        /// Cached gradient covering the whole enclosing container, not just the grid; it is rebuilt
        /// whenever its size or either colour stops matching.
        /// </summary>
        private Bitmap background;
        /// <summary>
        /// Colours the cached bitmap was drawn with, compared against the current BlendPanel
        /// colours to detect a change.
        /// </summary>
        private Color backgroundStartColor = Color.Empty;
        private Color backgroundEndColor = Color.Empty;
        public TQDataGridView()
            : base()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Together with the Transparent BackColor, this lets the grid show the background that
            // PaintBackground supplies.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }
        protected override void PaintBackground(Graphics graphics, Rectangle clipBounds, Rectangle gridBounds)
        {
            if (this.Parent is TQDataGridXHTML || this.Parent.Parent is TQDataGridXHTML)
            {
                // Without a third ancestor there is no container to size the gradient against, so
                // nothing is painted in this pass.
                if (this.Parent.Parent.Parent == null)
                {
                    return;
                }
                // With gradients off, the clip area is filled with the start colour alone and no
                // bitmap is used.
                if (VbPowerPack.BlendPanel.useGradient == false)
                {
                    SolidBrush sb = new SolidBrush(VbPowerPack.BlendPanel.gradientStartColor);
                    graphics.FillRectangle(sb, clipBounds);
                    sb.Dispose();
                    return;
                }
                ELNODOR.UI.Containers.TQGroupBox parentGroupBox = this.Parent.Parent.Parent as ELNODOR.UI.Containers.TQGroupBox;

                // Expanded group boxes size the bitmap by ExpandedHeight; collapsed ones, and grids
                // not in a group box, use the grandparent's current height.
                if (parentGroupBox != null && parentGroupBox.ExpandedState == VbPowerPack.TaskFrame.ActiveState.Expanded)
                {
                    if (background != null)
                    {
                        if (background.Size.Width == parentGroupBox.Width && background.Size.Height == parentGroupBox.ExpandedHeight &&
                            backgroundStartColor == VbPowerPack.BlendPanel.gradientStartColor && backgroundEndColor == VbPowerPack.BlendPanel.gradientEndColor)
                        {
                            // Source rows are offset by the grid's Top and its parent's Top to
                            // place the grid within the container's gradient; for example, a grid
                            // at Top 10 inside a parent at Top 30, with a clip top of 0, copies
                            // rows starting at 40.
                            graphics.DrawImage(background, clipBounds, clipBounds.Left, clipBounds.Top + this.Top + this.Parent.Top,
                                clipBounds.Width, clipBounds.Height, GraphicsUnit.Pixel, null);
                            return;
                        }
                    }

                    // dispose of old background
                    if (background != null)
                    {
                        background.Dispose();
                    }


                    LinearGradientBrush brush = null;

                    Rectangle blendRectangle = new Rectangle(0, 0, parentGroupBox.Width, parentGroupBox.ExpandedHeight);
                    background = new Bitmap(blendRectangle.Width, blendRectangle.Height);
                    Graphics backgroundGraphics = Graphics.FromImage(background);
                    // At 90 degrees the gradient runs top to bottom, from the start colour to the
                    // end colour, over the full bitmap height.
                    brush = new LinearGradientBrush(blendRectangle, VbPowerPack.BlendPanel.gradientStartColor, VbPowerPack.BlendPanel.gradientEndColor,
                                                                            90F);

                    try
                    {
                        // The colours are recorded with the new bitmap, so the next paint
                        // recognises it as current.
                        backgroundStartColor = VbPowerPack.BlendPanel.gradientStartColor;
                        backgroundEndColor = VbPowerPack.BlendPanel.gradientEndColor;
                        backgroundGraphics.FillRectangle(brush, blendRectangle);
                    }
                    finally
                    {
                        brush.Dispose();
                    }

                    backgroundGraphics.Dispose();
                    // After a rebuild the whole bitmap is drawn, shifted up by the same offset (y
                    // = -40 for the tops above), rather than only the clip region.
                    graphics.DrawImageUnscaled(background, 0, 0 - this.Top - this.Parent.Top);
                }
                else
                {
                    if (background != null)
                    {
                        // This is the same cache test as above, but it is keyed on the
                        // grandparent's current size, so resizing the grandparent forces a
                        // rebuild.
                        if (background.Size.Width == this.Parent.Parent.Width && background.Size.Height == this.Parent.Parent.Height &&
                            backgroundStartColor == VbPowerPack.BlendPanel.gradientStartColor && backgroundEndColor == VbPowerPack.BlendPanel.gradientEndColor)
                        {
                            graphics.DrawImage(background, clipBounds, clipBounds.Left, clipBounds.Top + this.Top + this.Parent.Top,
                                clipBounds.Width, clipBounds.Height, GraphicsUnit.Pixel, null);
                            return;
                        }
                    }

                    // dispose of old background
                    if (background != null)
                    {
                        background.Dispose();
                    }

                    LinearGradientBrush brush = null;
                    Rectangle blendRectangle = new Rectangle(0, 0, this.Parent.Parent.Width, this.Parent.Parent.Height);
                    background = new Bitmap(blendRectangle.Width, blendRectangle.Height);
                    backgroundStartColor = VbPowerPack.BlendPanel.gradientStartColor;
                    backgroundEndColor = VbPowerPack.BlendPanel.gradientEndColor;

                    // The using blocks release the graphics and the brush even if filling throws.
                    using (Graphics backgroundGraphics = Graphics.FromImage(background))
                    {
                        using (brush = new LinearGradientBrush(blendRectangle, VbPowerPack.BlendPanel.gradientStartColor, VbPowerPack.BlendPanel.gradientEndColor,
                                                                    90F))
                        {
                            backgroundGraphics.FillRectangle(brush, blendRectangle);
                        }
                    }

                    graphics.DrawImageUnscaled(background, 0, 0 - this.Top - this.Parent.Top);
                }
                // Every path for a hosted grid ends here without base painting.
                return;
            }
            // Only grids outside a TQDataGridXHTML reach the base painting here.
            base.PaintBackground(graphics, clipBounds, gridBounds);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the cached bitmap's GDI+ resources and clears the reference before base
            // disposal.
            if (background != null)
            {
                background.Dispose();
                background = null;
            }
            base.Dispose(disposing);
        }
    }
}
