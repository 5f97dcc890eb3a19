/*
 * Renders the spreadsheet's context and auto-filter menus. Auto-sizing AutoFilterMenu strips get a
 * gradient grip strip with a size grip at the bottom. Check marks become a rounded box with a
 * drawn tick, and disabled items' images are greyed. Combo boxes and labels get a flat drop-down
 * background, and submenu arrows are placed near the right edge. In right-to-left strips that host
 * a control, several overrides shift text, image and margin rectangles 20 pixels left.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;

namespace FarPoint.Win.Spread
{
    internal class ModernMenuRenderer : ImageRenderHelper
    {
        public ModernMenuRenderer()
        {
        }

        /// <summary>
        /// Colours of the grip strip's vertical gradient and of the line drawn just above it.
        /// </summary>
        private Color gripGradientBegin = Color.White;
        private Color gripGradientEnd = Color.FromArgb(225, 234, 240);
        private Color gripLineColor = Color.FromArgb(221, 231, 238);
        // The border of the check box and the width (at 96 DPI) of the first stroke of its tick.
        private Color checkBorderColor = Color.FromArgb(50, 51, 118);
        private float penWidth = 1.5f;

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBorder(e);

            // Only an AutoFilterMenu whose AutoSizeItems is set gets the grip strip; other strips
            // keep the base border alone.
            if (e.ToolStrip is AutoFilterMenu smart && ((PaddedContextMenu)smart).AutoSizeItems)
            {
                RectangleF bounds = e.AffectedBounds;

                int height = ((PaddedContextMenu)smart).GripWidth;

                Graphics g = e.Graphics;

                bounds.Inflate(-1, -1);

                // The strip covers the bottom GripWidth pixels of the inset bounds, one pixel
                // shorter; e.g. inset bounds (1,1,198,298) and GripWidth 12 give (1,287,198,11).
                Rectangle rectInner = new Rectangle((int)bounds.X, (int)bounds.Bottom - height, (int)bounds.Width, height - 1);
                bounds = rectInner;
                bounds.Height -= 0.0001f;
                using (Brush b = new LinearGradientBrush(bounds, gripGradientBegin, gripGradientEnd, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(b, rectInner);
                }

                using (Pen p = new Pen(gripLineColor))
                {
                    // Separator line one pixel above the strip, across its width.
                    g.DrawLine(p, rectInner.X, rectInner.Y - 1, rectInner.Right - 1, rectInner.Y - 1);
                }

                GraphicsState state = null;
                Bitmap image = null;
                // In right-to-left strips the grip is drawn into a bitmap, rotated and drawn
                // unscaled, with the graphics state saved here and restored afterwards.
                bool rotatedImage = e.ToolStrip.RightToLeft == RightToLeft.Yes;

                if (rotatedImage)
                {
                    state = g.Save();
                }

                if (Application.RenderWithVisualStyles)
                {
                    VisualStyleRenderer vsr = new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
                    Size gripSize = vsr.GetPartSize(g, ThemeSizeType.True);
                    // The themed grip takes its true part size and sits at the strip's bottom
                    // right, or at X 0 in right-to-left layout.
                    rectInner.Y += rectInner.Height - gripSize.Height + 1;
                    if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
                    {
                        rectInner.X = 0;
                    }
                    else
                    {
                        rectInner.X += rectInner.Width - gripSize.Width;
                    }
                    rectInner.Width = gripSize.Width;
                    rectInner.Height = gripSize.Height;

                    if (rotatedImage)
                    {
                        image = new Bitmap(gripSize.Width, gripSize.Height);
                        using (Graphics gImg = Graphics.FromImage(image))
                        {
                            vsr.DrawBackground(gImg, new Rectangle(Point.Empty, gripSize));
                        }
                    }
                    else
                    {
                        vsr.DrawBackground(g, rectInner);
                    }
                }
                else
                {
                    if (rotatedImage)
                    {
                        // Without visual styles the right-to-left grip is a fixed 11x11 bitmap
                        // placed at the strip's own X and Y.
                        rectInner.Size = new Size(11, 11);
                        image = new Bitmap(rectInner.Width, rectInner.Height);
                        using (Graphics gImg = Graphics.FromImage(image))
                        {
                            ControlPaint.DrawSizeGrip(gImg, gripGradientBegin, 0, 0, rectInner.Width, rectInner.Height);
                        }
                    }
                    else
                    {
                        // The left-to-right classic grip is drawn over the whole strip, nudged 1
                        // pixel down and 1 left, on a transparent background.
                        rectInner.Y += 1;
                        rectInner.X -= 1;

                        ControlPaint.DrawSizeGrip(g, Color.Transparent, rectInner);
                    }
                }

                if (rotatedImage)
                {
                    // Rotating 90 degrees clockwise turns the grip's lines to face the bottom-left
                    // corner.
                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    g.DrawImageUnscaled(image, rectInner.X, rectInner.Y);
                    image.Dispose();
                    g.Restore(state);
                }
            }
        }

        protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Combo boxes and labels get a flat fill of their content rectangle in the drop-down
            // background colour instead of the base item background.
            if (e.Item is ToolStripComboBox || e.Item is ToolStripLabel)
            {
                using (SolidBrush brush = new SolidBrush(this.ColorTable.ToolStripDropDownBackground))
                {
                    e.Graphics.FillRectangle(brush, e.Item.ContentRectangle);
                }
            }
            else
            {
                base.OnRenderItemBackground(e);
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            if (e.Image == null)
            {
                return;
            }
            // Disabled items are drawn through grayscale attributes, which are disposed after
            // drawing; enabled items use none.
            ImageAttributes attr = e.Item.Enabled ? null : SpreadMenuRenderer.CreateGrayscaleAttributes();

            DrawImage(e, attr, e.ImageRectangle);

            attr?.Dispose();
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // An AutoFilterMenu paints its image margin only when KeepOpenOnClick is set; every
            // other strip always does.
            if (e.ToolStrip is AutoFilterMenu smartTool)
            {
                if (!((PaddedContextMenu)smartTool).KeepOpenOnClick)
                {
                    return;
                }
            }

            base.OnRenderImageMargin(e);
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            // Scales up to 1.25 count as 1, so 96 to 120 DPI keep a 17-pixel box. At 144 DPI
            // (scale 1.5) the box is 25 pixels, moved up and left by 3.75 and 5.25 but not below
            // 2.5 and 3.5, then shrunk to 23.
            float dpiScale = e.Graphics.DpiX / 96;

            if (dpiScale <= 1.25f)
            {
                dpiScale = 1f;
            }

            int size = (int)(17f * dpiScale);

            Rectangle displayRectangle = new Rectangle(e.ImageRectangle.X, e.ImageRectangle.Top, size, size);

            if (dpiScale > 1)
            {
                displayRectangle = new Rectangle((int)Math.Max(e.ImageRectangle.Left - 2.5f * dpiScale, 2.5f),
                                                 (int)Math.Max(3.5f, e.ImageRectangle.Top - dpiScale * 3.5f),
                                                 size, size);

                displayRectangle.Inflate(-1, -1);
            }

            Graphics g = e.Graphics;
            using (Pen pen = new Pen(checkBorderColor))
            {
                GraphicsState save = e.Graphics.Save();
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Rounded 2-pixel corners, filled with the colour table's check background and
                // then outlined.
                using (GraphicsPath borderPath = DrawingHelpers.CreateRoundedRectPath(displayRectangle, 2f, 2f, 2f, 2f))
                {
                    using (SolidBrush brush = new SolidBrush(ColorTable.CheckBackground))
                    {
                        e.Graphics.FillPath(brush, borderPath);
                    }

                    e.Graphics.DrawPath(pen, borderPath);
                }

                // The tick is left off when the item is a SpreadMenuItemBase with
                // SuppressCheckMark set; the box is still drawn.
                bool isHighContrastTheme = e.Item is SpreadMenuItemBase menu && menu.SuppressCheckMark;

                if (!isHighContrastTheme)
                {
                    using (Pen ticksPen = new Pen(Color.FromArgb(50, 51, 118), penWidth * dpiScale))
                    {
                        // The tick is two strokes in 17-unit box coordinates, (6,9) to (8,14) and
                        // then (8,14) to (12.5,4) with a heavier 1.75 pen, all scaled.
                        e.Graphics.DrawLine(ticksPen, displayRectangle.X + 6 * dpiScale, displayRectangle.Y + 9 * dpiScale, displayRectangle.X + 8 * dpiScale, displayRectangle.Y + 14 * dpiScale);
                        ticksPen.Width = 1.75f * dpiScale;
                        e.Graphics.DrawLine(ticksPen, displayRectangle.X + 8 * dpiScale, displayRectangle.Y + 14 * dpiScale, displayRectangle.X + 12.5f * dpiScale, displayRectangle.Y + 4 * dpiScale);
                    }
                }

                // Restores the smoothing mode changed above.
                e.Graphics.Restore(save);
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            Rectangle bounds = e.Item.Owner.ClientRectangle;

            // The arrow's left edge is set 1.5 arrow widths in from the owner's right edge; e.g.
            // owner right 200 and width 8 give X 188.
            e.ArrowRectangle = new Rectangle(bounds.Right - 3 * e.ArrowRectangle.Width / 2, e.ArrowRectangle.Y, e.ArrowRectangle.Width, e.ArrowRectangle.Height);


            // An arrow with no width or height is not drawn.
            if (e.ArrowRectangle.Width <= 0)
            {
                return;
            }

            if (e.ArrowRectangle.Height <= 0)
            {
                return;
            }

            bounds = e.ArrowRectangle;

            if (e.Item.Owner.RightToLeft == RightToLeft.Yes && e.Item.Owner is AutoFilterMenu smartTool)
            {
                // Right-to-left auto-filter menus pin the arrow at X 4.
                bounds.X = 4;
            }

            // New event args are built only when X changed; otherwise the original args go to the
            // base.
            if (bounds.X != e.ArrowRectangle.X)
            {
                ToolStripArrowRenderEventArgs tmpEvent = new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, bounds, e.ArrowColor, e.Direction);
                base.OnRenderArrow(tmpEvent);
                return;
            }

            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Right-to-left strips holding any ToolStripControlHost narrow the text rectangle by 20;
        /// the args are replaced through the ref parameter.
        /// </summary>
        protected override void AdjustTextForRightToLeft(ref ToolStripItemTextRenderEventArgs e)
        {
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
            {
                bool hasControlHost = false;
                foreach (ToolStripItem item in e.ToolStrip.Items)
                {
                    if (item is ToolStripControlHost)
                    {
                        hasControlHost = true;
                        break;
                    }
                }

                if (hasControlHost)
                {
                    Rectangle bounds = e.TextRectangle;
                    bounds.Width -= 20;

                    e = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, bounds,
                                                             e.TextColor, e.TextFont, e.TextFormat);
                }
            }
        }

        /// <summary>
        /// Under the same right-to-left condition the image rectangle moves 20 pixels left.
        /// </summary>
        protected override Rectangle GetImageRectangleForRightToLeft(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle displayRectangle = e.ImageRectangle;
         
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
            {
                bool hasControlHost = false;
                foreach (ToolStripItem item in e.ToolStrip.Items)
                {
                    if (item is ToolStripControlHost)
                    {
                        hasControlHost = true;
                        break;
                    }
                }

                if (hasControlHost)
                {
                    displayRectangle.X -= 20;
                }
            }

            return displayRectangle;
        }

        /// <summary>
        /// Moves the given rectangle 20 pixels left, but only for a right-to-left AutoFilterMenu
        /// holding a control host.
        /// </summary>
        protected override Rectangle AdjustMarginBounds(Rectangle arrowRectangle, ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes && e.ToolStrip is AutoFilterMenu smartTool)
            {
                bool hasControlHost = false;
                foreach (ToolStripItem item in e.ToolStrip.Items)
                {
                    if (item is ToolStripControlHost)
                    {
                        hasControlHost = true;
                        break;
                    }
                }

                if (hasControlHost)
                {
                    arrowRectangle.X -= 20;
                }
            }

            return arrowRectangle;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Stretches the text rectangle to the full item height and clears HidePrefix so
            // mnemonic underlines are shown.
            e.TextRectangle = new Rectangle(e.TextRectangle.Location, new Size(e.TextRectangle.Width, e.Item.Height));
            e.TextFormat &= ~TextFormatFlags.HidePrefix;
            base.OnRenderItemText(e);
        }
    }
}
