/*
 * Paints sheet tabs in the tab strip using GDI+ and Windows theme drawing. DrawSheetTab first
 * resolves the tab's colors, fonts and name from the TabStrip and hands the trapezoid to the
 * control's RaisePaintTabStripTab hook. If that hook returns false, it tries a
 * VisualStyleRenderer, then a cached theme-handle path, and falls back to a flat filled polygon;
 * it then draws the optional image and the centered name. DrawSheetTabEdge paints the small edge
 * piece beside a tab, but only when no visual style is used. PaintSheetTabContent delegates to
 * InterfaceRenderer while temporarily overriding a FlatInterfaceRenderer font style. The
 * isFiltering, isDragging and isEditingCell flags suppress hover highlighting, and
 * tabStripPlacement flips every shape vertically.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The Spread control's primary view.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Draws the tab of sheetIndex inside the box x, y, width, height; hotSheetIndex is -1 when
        /// no tab is under the mouse, and an index outside sheetViews makes the method return
        /// without drawing.
        /// </summary>
        private void DrawSheetTab(System.Drawing.Graphics graphics, int x, int y, int width, int height, int sheetIndex, int hotSheetIndex)
        {
            // Draw the sheet tab

            if ((sheetIndex < 0) || (sheetIndex >= this.sheetViews.Count)) return;
            // When the owner is disabled, the back and dark colors below become
            // SystemColors.Control and ControlDark instead of the tab strip's colors.
            bool owner_enabled = this.Owner.Enabled;

            // The hover look is dropped while filtering, dragging or editing a cell, even if the
            // mouse is over this tab.
            bool isHot = (hotSheetIndex != -1) && (sheetIndex == hotSheetIndex) && !this.isFiltering && !this.isDragging && !this.isEditingCell;
            TabStrip tabStrip = Owner.TabStrip;
            // worksheetVisible is false only for ProtectionMode.Full; it is passed to every font,
            // color and image lookup so those lookups can style fully protected sheets
            // differently.
            bool worksheetVisible = ((GrapeCity.Spreadsheet.Worksheet)sheetViews[sheetIndex].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Full;

            // DisabledFont and the two TabStrip colors below serve tabs that are not both enabled
            // and active; ActiveFont and the resolved colors serve enabled active tabs (see the
            // brush and font choices further down).
            System.Drawing.Font DisabledFont = tabStrip.GetTabFont(sheetIndex, isHot, worksheetVisible, out bool customFont);
            System.Drawing.Color TabStripColor = owner_enabled ? tabStrip.GetTabBackColor(sheetIndex, true, isHot, worksheetVisible) : System.Drawing.SystemColors.Control;
            System.Drawing.Color TabStripDarkColor = owner_enabled ? tabStrip.GetTabForeColor(sheetIndex, true, isHot, worksheetVisible) : System.Drawing.SystemColors.ControlDark;
            System.Drawing.Font ActiveFont = tabStrip.ResolveTabFont(sheetIndex, isHot, worksheetVisible, out customFont);
            // ActiveForeColor becomes the background brush of an enabled active tab and
            // DisabledForeColor its text brush.
            System.Drawing.Color ActiveForeColor = tabStrip.ResolveTabBackColor(sheetIndex, isHot, worksheetVisible);
            System.Drawing.Color DisabledForeColor = tabStrip.ResolveTabForeColor(sheetIndex, true, isHot, worksheetVisible);
            string sheetName = sheetViews[sheetIndex].SheetName;

            // A sheet counts as selected only when its Visible value is SheetVisibility.Visible
            // and its view has TabSelected set.
            bool isSheetVisible = ((GrapeCity.Spreadsheet.Worksheet)sheetViews[sheetIndex].Worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible &&
                                  ((GrapeCity.Spreadsheet.Worksheet)sheetViews[sheetIndex].Worksheet).View.TabSelected;

            // Besides the active index, any selected visible sheet is drawn as active, so several
            // tabs can look active at once; the non-short-circuit | gives the same result as ||
            // here.
            bool activeSheet = sheetIndex == ActiveSheetIndex | isSheetVisible;

            if (!activeSheet)
            {
                // Inactive tabs are drawn 2 pixels shorter, and halfHeight below comes from the
                // reduced height, e.g. height 20 becomes 18 and the slant inset becomes 9.
                height -= 2;
            }

            // Null SheetName is not allowed, so replace it to non-null name even if the original SheetName is null, just in case.
            if (sheetName == null || sheetName.Length == 0) sheetName = "Sheet" + (sheetIndex + 1).ToString(CultureInfo.InvariantCulture);

            // halfHeight is the horizontal inset of each slanted side; for x=0, y=0, width=80,
            // height=20 with top placement the points are (0,19), (9,0), (70,0), (79,19).
            int halfHeight = height / 2;
            System.Drawing.Point[] xPoints;
            if (this.tabStripPlacement == TabStripPlacement.Top)
            {
                // Top placement: the wide edge lies along the bottom and the narrow edge along y;
                // the points run bottom-left, top-left, top-right, bottom-right, and the base line
                // drawn last joins points 0 and 3.
                xPoints = new System.Drawing.Point[4] { new System.Drawing.Point(x, y + height - 1), new System.Drawing.Point(x + halfHeight - 1, y), new System.Drawing.Point(x + width - halfHeight, y), new System.Drawing.Point(x + width - 1, y + height - 1) };
            }
            else
            {
                // Bottom placement mirrors the shape vertically, so the wide edge is at y and the
                // narrow edge at y + height - 1.
                xPoints = new System.Drawing.Point[4] { new System.Drawing.Point(x, y), new System.Drawing.Point(x + halfHeight - 1, y + height - 1), new System.Drawing.Point(x + width - halfHeight, y + height - 1), new System.Drawing.Point(x + width - 1, y) };
            }

            bool flag = false;
            SheetView sv = GetSheetView();
            // The control's default visual style applies unless the view from GetSheetView sets a
            // value other than Auto.
            VisualStyles vsTabStrip = this.defaultVisualStyles;
            if (sv != null && sv.VisualStyles != VisualStyles.Auto)
                vsTabStrip = sv.VisualStyles;
            // The polygon path is given to the paint hook so a handler can fill or clip to the
            // same trapezoid.
            GraphicsPath gp = new GraphicsPath();
            gp.AddPolygon(xPoints);

            // A true result from the hook means the handler has painted the tab, so nothing else
            // is drawn.
            if (spreadControl.RaisePaintTabStripTab(this, graphics, sheetIndex, new Rectangle(x, y, width, height), gp))
                return;

            // The HDC is released at once because the Graphics cannot be drawn on while its HDC is
            // held.
            IntPtr hdc = graphics.GetHdc();
            // The VisualStyleRenderer route is tried only when this device capability query
            // returns 1; otherwise the theme-handle branch below still gets a chance.
            bool flag2 = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            graphics.ReleaseHdc(hdc);
            if (flag2)
            {
                flag = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsTabStrip);
            }
            // flag ends up meaning that a themed background was painted; when it is false, the
            // flat polygon fill below paints the tab instead.
            if (flag && flag2)
            {
                var bounds = new System.Drawing.Rectangle(x, y, width, height);
                var pressed = false;
                // pressed is fixed to false, so the element is TabItem.Hot for hot or active tabs
                // and TabItem.Normal otherwise.
                VisualStyleElement tabItem = (pressed ? VisualStyleElement.Tab.TabItem.Pressed : ((isHot || activeSheet) ? VisualStyleElement.Tab.TabItem.Hot : VisualStyleElement.Tab.TabItem.Normal));
                // If the current theme does not define the element, flag is cleared and the flat
                // fallback draws the tab; the theme-handle branch is not tried in that case.
                if (VisualStyleRenderer.IsElementDefined(tabItem))
                {
                    var renderer = new FpVisualStyleRenderer(tabItem);
                    if (this.tabStripPlacement == TabStripPlacement.Top)
                    {
                        renderer.DrawBackground(graphics, bounds);
                    }
                    else
                    {
                        // For bottom placement the themed tab is rendered upright into an
                        // offscreen bitmap, then flipped vertically (Rotate180FlipX equals a
                        // vertical flip) so that it opens downward.
                        var bmp = new System.Drawing.Bitmap(width, height); // rotate the control
                        using (var gx = Graphics.FromImage(bmp))
                        {
                            renderer.DrawBackground(gx, new Rectangle(0, 0, width, height));
                            bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                            // The source rectangle matches the destination size in pixels, so the
                            // image is copied without scaling.
                            graphics.DrawImage(bmp, bounds, new Rectangle(0, 0, bounds.Width, bounds.Height), GraphicsUnit.Pixel);
                            gx.Dispose();
                        }
                    }
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                // Second route: draw through the cached theme handle on Win32NT at or above the
                // given version when visual styles are not Off.
                PlatformID oSPlatform = Environment.OSVersion.Platform; // may not use VS without at least WinXP
                Version oSVersion = Environment.OSVersion.Version;
                Version minVersion = new Version("5.1.2600.0");
                if (oSVersion >= minVersion && oSPlatform == PlatformID.Win32NT && vsTabStrip != VisualStyles.Off)
                {
                    IntPtr hTheme = IntPtr.Zero;
                    IntPtr zero = new IntPtr(0);
                    // The theme object is created on first use and kept in tabTheme for later
                    // calls.
                    if (tabTheme == null)
                    {
                        tabTheme = new VisualStyleTheme("Tab");
                    }
                    // flag stays true only if a theme is active and the handle is not IntPtr.Zero.
                    flag = tabTheme.IsThemeActive;
                    if (flag)
                    {
                        if (flag)
                        {
                            hTheme = tabTheme.hTheme;
                            if (hTheme.Equals(IntPtr.Zero))
                            {
                                flag = false;
                            }
                        }
                    }
                    if (flag)
                    {
                        VisualStyle.RECT drawRect;
                        VisualStyle.RECT bkgndRect;
                        // The DPI multipliers are truncated integers: 96 and 144 dpi both give 1,
                        // and 192 dpi gives 2.
                        int multiX = (int)(graphics.DpiX / 96f);
                        int multiY = (int)(graphics.DpiY / 96f);
                        // For top placement the rectangles are in the target's coordinates; for
                        // bottom placement they are relative to the offscreen bitmap's origin.
                        if (this.tabStripPlacement == TabStripPlacement.Top)
                        {
                            drawRect.left = x;
                            drawRect.top = y;
                            drawRect.bottom = y + height;
                            drawRect.right = x + width;
                            bkgndRect.left = x;
                            bkgndRect.top = y;
                            bkgndRect.bottom = y + height;
                            bkgndRect.right = x + width;
                        }
                        else
                        {
                            drawRect.left = 0;
                            drawRect.top = 0;
                            drawRect.bottom = height;
                            drawRect.right = width;
                            bkgndRect.left = 0;
                            bkgndRect.top = 0;
                            // For the bitmap path, the background rectangle extends to the right
                            // and bottom of the target's current clip bounds.
                            bkgndRect.bottom = Convert.ToInt32(graphics.ClipBounds.Bottom);
                            bkgndRect.right = Convert.ToInt32(graphics.ClipBounds.Right);
                        }
                        // Every edge is scaled by the multipliers, e.g. at 192 dpi a right edge of
                        // 80 becomes 160.
                        drawRect.left *= multiX;
                        drawRect.top *= multiY;
                        drawRect.bottom *= multiY;
                        drawRect.right *= multiX;
                        bkgndRect.left *= multiX;
                        bkgndRect.top *= multiY;
                        bkgndRect.bottom *= multiY;
                        bkgndRect.right *= multiX;

                        System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(x, y, width, height);
                        if (this.tabStripPlacement == TabStripPlacement.Top)
                        {
                            IntPtr hDC = graphics.GetHdc();
                            // Part 1 is drawn with state 2 for hot or active tabs and state 1
                            // otherwise.
                            VisualStyle.DrawThemeBackground(hTheme, hDC, 1, (isHot || activeSheet) ? 2 : 1, ref drawRect, ref bkgndRect);
                            graphics.ReleaseHdc(hDC);
                        }
                        else
                        {
                            // Bottom placement uses the same bitmap-and-flip approach as the
                            // renderer route above.
                            var bitmap = new System.Drawing.Bitmap(width, height);
                            using (var tabGraphics = Graphics.FromImage(bitmap))
                            {
                                IntPtr zero3 = tabGraphics.GetHdc();
                                VisualStyle.DrawThemeBackground(hTheme, zero3, 1, (isHot || activeSheet) ? 2 : 1, ref drawRect, ref bkgndRect);
                                tabGraphics.ReleaseHdc(zero3);
                                bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                                graphics.DrawImage(bitmap, rect2, new Rectangle(0, 0, rect2.Width, rect2.Height), GraphicsUnit.Pixel);
                                tabGraphics.Dispose();
                            }
                        }
                    }
                }
            }
            // Enabled active tabs use the resolved back and fore colors; all other tabs use
            // TabStripColor and TabStripDarkColor, which are system colors when the owner is
            // disabled.
            SolidBrush brFore;
            SolidBrush brBack;
            if (owner_enabled && activeSheet)
            {
                brBack = new SolidBrush(ActiveForeColor);
                brFore = new SolidBrush(DisabledForeColor);
            }
            else
            {
                brBack = new SolidBrush(TabStripColor);
                brFore = new SolidBrush(TabStripDarkColor);
            }
            // Flat fallback: fill the trapezoid, draw the left slant light and the right slant
            // dark, and draw the narrow edge light for top placement or dark for bottom placement.
            if (!flag)
            {
                graphics.FillPolygon(brBack, xPoints);
                graphics.DrawLine(SystemPens.ControlLightLight, xPoints[0].X, xPoints[0].Y, xPoints[1].X, xPoints[1].Y);
                graphics.DrawLine(this.tabStripPlacement == TabStripPlacement.Top ? SystemPens.ControlLightLight : SystemPens.ControlDark, xPoints[1].X, xPoints[1].Y, xPoints[2].X, xPoints[2].Y);
                graphics.DrawLine(SystemPens.ControlDark, xPoints[2].X, xPoints[2].Y, xPoints[3].X, xPoints[3].Y);
            }
            // The name stays on one line, centered both ways, and is cut with an ellipsis when it
            // does not fit.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            // The image state compares against the activeSheet field, not the local flag, so a
            // selected but non-active tab asks for the non-active image.
            Image image = spreadControl.TabStrip.GetTabImage(sheetIndex, sheetIndex == this.activeSheet, isHot, worksheetVisible);
            // ActiveFont is used only for an enabled active tab, and Owner.Font is used when the
            // chosen font is null.
            var sheetCanvasFont = owner_enabled & activeSheet ? ActiveFont : DisabledFont;
            sheetCanvasFont = sheetCanvasFont ?? Owner.Font;
            var tabFont = sheetCanvasFont;
            // On Win32NT with a major version below 6, a 9-point font of the same family is used
            // and text is laid out over the full tab width; otherwise the slanted ends are
            // excluded first.
            if (Environment.OSVersion.Version.Major < 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                tabFont = new Font(tabFont.FontFamily, 9f);
                if (image != null)
                {
                    // The tab's own ImageAlign is used when that tab has an entry; otherwise the
                    // default sheet tab's ImageAlign is used.
                    System.Drawing.ContentAlignment defaultSheetTabImageAlign = (spreadControl.TabStrip[sheetIndex] != null)
                            ? spreadControl.TabStrip[sheetIndex].ImageAlign
                            : spreadControl.TabStrip.DefaultSheetTab.ImageAlign;

                    // The padding reserves room for the image on its aligned side; the measured
                    // text plus that padding is centered, and the image goes in the aligned part
                    // of that box.
                    Padding imageMargin = TabItemBounds.GetAlignmentPadding(defaultSheetTabImageAlign);
                    // The text is always measured with DisabledFont, even when a different font
                    // draws it.
                    SizeF measureStringF = graphics.MeasureString(sheetName,
                            DisabledFont, new SizeF(width, height),
                            format);

                    RectangleF imageRect = TabItemBounds.GetAlignedRectangle(defaultSheetTabImageAlign,
                            GetCenteredContentRect(measureStringF, imageMargin, x, y, width, height));

                    if (imageRect.Width > 0 && imageRect.Height > 0)
                    {
                        graphics.DrawImage(image, imageRect);
                    }

                    // Shrinking the text box by the same padding keeps the name from overlapping
                    // the image.
                    x += imageMargin.Left;
                    y += imageMargin.Top;
                    width -= (imageMargin.Left + imageMargin.Right);
                    height -= (imageMargin.Top + imageMargin.Bottom);
                }

                var textRect = new RectangleF(x, y, width, height);
                // If the padding consumes the whole box, the name is not drawn.
                if (textRect.Width > 0 && textRect.Height > 0)
                {
                    graphics.DrawString(sheetName, tabFont, brFore, textRect, format);
                }
            }
            else
            {
                // The text area excludes both slanted ends, e.g. x=0, width=80, halfHeight=10
                // gives x=10, width=61.
                x += halfHeight;
                width -= (2 * halfHeight) - 1;
                if (image != null)
                {
                    // This branch always uses the default sheet tab's ImageAlign, not a per-tab
                    // value.
                    System.Drawing.ContentAlignment contentAlignment = (spreadControl.TabStrip.DefaultSheetTab.ImageAlign);
                    Padding padding = TabItemBounds.GetAlignmentPadding(contentAlignment);
                    SizeF sizeF = graphics.MeasureString(sheetName, DisabledFont, new SizeF(width, height), format);
                    RectangleF rectangle = TabItemBounds.GetAlignedRectangle(contentAlignment,
                           GetCenteredContentRect(sizeF, padding, x, y, width, height));
                    if (rectangle.Width > 0f && rectangle.Height > 0f)
                    {
                        graphics.DrawImage(image, rectangle);
                    }
                    x += padding.Left;
                    y += padding.Top;
                    width -= (padding.Left + padding.Right);
                    height -= (padding.Top + padding.Bottom);
                }
                RectangleF rectangle2 = new RectangleF(x, y, width, height);
                if (rectangle2.Width > 0f && rectangle2.Height > 0f)
                {
                    graphics.DrawString(sheetName, tabFont, brFore, rectangle2, format);
                }
            }
            // The format and both brushes are created on every call, so they are disposed here.
            format.Dispose();
            brBack.Dispose();
            brFore.Dispose();

            // Without a theme, the base line is drawn light between the inset corners for active
            // tabs (Control when the owner is disabled) and dark across its full length for
            // inactive tabs.
            if (!flag)
            {
                if (activeSheet)
                {
                    graphics.DrawLine(owner_enabled ? Pens.White : SystemPens.Control, xPoints[0].X + 1, xPoints[0].Y, xPoints[3].X - 1, xPoints[3].Y);
                }
                else
                {
                    graphics.DrawLine(SystemPens.ControlDark, xPoints[0].X, xPoints[0].Y, xPoints[3].X, xPoints[3].Y);
                }
            }
        }

        /// <summary>
        /// Adds the padding to the measured size, clamps each side to the box, and centers the
        /// result; e.g. size 40x12, left padding 16, box 0,0,80,20 gives (12, 4, 56, 12).
        /// </summary>
        internal static System.Drawing.RectangleF GetCenteredContentRect(SizeF measureSize, Padding padding, int leftPoint, int topPoint, int width, int height)
        {
            measureSize.Width += padding.Left + padding.Right;
            measureSize.Width = Math.Min(width, measureSize.Width);
            measureSize.Height += padding.Top + padding.Bottom;
            measureSize.Height = Math.Min(height, measureSize.Height);
            return new RectangleF(leftPoint + (width - measureSize.Width) / 2, topPoint + (height - measureSize.Height) / 2, measureSize.Width, measureSize.Height);
        }

        /// <summary>
        /// Paints the piece next to a tab: a triangle at the left of the box for left-to-right
        /// layout, or a four-point shape at its right otherwise. It returns without painting when
        /// visual styles are in use or when the paint hook returns true.
        /// </summary>
        private void DrawSheetTabEdge(System.Drawing.Graphics graphics, int x, int y, int width, int height, int sheetIndex, int hotSheetIndex)
        {
            // Draw the edge of the sheet tab
            bool owner_enabled = Owner.Enabled;

            bool isHot = (hotSheetIndex != -1) && (sheetIndex == hotSheetIndex) && !this.isFiltering && !this.isDragging && !this.isEditingCell;
            bool worksheetVisible = ((GrapeCity.Spreadsheet.Worksheet)sheetViews[sheetIndex].Worksheet).ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Full;

            System.Drawing.Color TabStripColor = owner_enabled ? Owner.TabStrip.GetTabBackColor(sheetIndex, true, isHot, worksheetVisible) : System.Drawing.SystemColors.Control;
            System.Drawing.Color ActiveForeColor = Owner.TabStrip.ResolveTabBackColor(sheetIndex, isHot, worksheetVisible);

            int halfHeight = height / 2;
            // Unlike DrawSheetTab, only the active index counts as active here; TabSelected sheets
            // do not.
            bool isActiveSheet = sheetIndex == this.ActiveSheetIndex;
            bool flag = false;

            System.Drawing.Point[] xPoints;
            if (IsLeftToRight())
            {
                if (this.tabStripPlacement == TabStripPlacement.Top)
                {
                    // For x=0, y=0, height=20 with top placement, the triangle is (0,19), (0,0),
                    // (9,19), filling the gap left of the tab's slant.
                    xPoints = new System.Drawing.Point[3] { new System.Drawing.Point(x, y + height - 1), new System.Drawing.Point(x, y), new System.Drawing.Point(x + halfHeight - 1, y + height - 1) };
                }
                else
                {
                    xPoints = new System.Drawing.Point[3] { new System.Drawing.Point(x, y), new System.Drawing.Point(x, y + height - 1), new System.Drawing.Point(x + halfHeight - 1, y) };
                }
                VisualStyles vsTabStrip = this.defaultVisualStyles;

                SheetView sv = GetSheetView();
                if (sv != null && sv.VisualStyles != VisualStyles.Auto)
                    vsTabStrip = sv.VisualStyles;

                GraphicsPath gp = new GraphicsPath();
                gp.AddPolygon(xPoints);

                if (spreadControl.RaisePaintTabStripTab(this, graphics, sheetIndex, new Rectangle(x, y, width, height), gp))
                    return;

                IntPtr hdc = graphics.GetHdc();
                bool flag2 = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
                graphics.ReleaseHdc(hdc);
                if (flag2)
                {
                    flag = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsTabStrip);
                }
                // When the visual-style route applies, the edge is left unpainted.
                if (flag && flag2)
                {
                    return;
                }

                SolidBrush brBack;
                if (owner_enabled && isActiveSheet)
                {
                    brBack = new SolidBrush(ActiveForeColor);
                }
                else
                {
                    brBack = new SolidBrush(TabStripColor);
                }
                graphics.FillPolygon(brBack, xPoints);
                // The slant runs from the top corner to the far base point and is drawn dark.
                graphics.DrawLine(SystemPens.ControlDark, xPoints[1].X, xPoints[1].Y, xPoints[2].X, xPoints[2].Y);

                // The base line matches DrawSheetTab's: light and inset by one pixel for the
                // active tab, dark for the others.
                if (isActiveSheet)
                {
                    graphics.DrawLine(owner_enabled ? Pens.White : SystemPens.Control, xPoints[0].X + 1, xPoints[0].Y, xPoints[2].X - 1, xPoints[2].Y);
                }
                else
                {
                    graphics.DrawLine(SystemPens.ControlDark, xPoints[0].X, xPoints[0].Y, xPoints[2].X, xPoints[2].Y);
                }
                brBack.Dispose();
            }
            else
            {
                if (this.tabStripPlacement == TabStripPlacement.Top)
                {
                    // Right-to-left: the shape spans from x + width - halfHeight to x + width,
                    // mirroring the left-to-right triangle onto the other side.
                    xPoints = new System.Drawing.Point[4] { new System.Drawing.Point(x + width - halfHeight, y + height - 1), new System.Drawing.Point(x + width - 1, y), new System.Drawing.Point(x + width, y), new System.Drawing.Point(x + width, y + height - 1) };
                }
                else
                {
                    xPoints = new System.Drawing.Point[4] { new System.Drawing.Point(x + width - halfHeight, y), new System.Drawing.Point(x + width - 1, y + height - 1), new System.Drawing.Point(x + width, y + height - 1), new System.Drawing.Point(x + width, y) };
                }
                VisualStyles vsTabStrip = this.defaultVisualStyles;
                SheetView sv = GetSheetView();
                if (sv != null && sv.VisualStyles != VisualStyles.Auto)
                    vsTabStrip = sv.VisualStyles;

                GraphicsPath gp = new GraphicsPath();
                gp.AddPolygon(xPoints);

                if (spreadControl.RaisePaintTabStripTab(this, graphics, sheetIndex, new Rectangle(x, y, width, height), gp))
                    return;

                IntPtr hdc = graphics.GetHdc();
                bool flag2 = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
                graphics.ReleaseHdc(hdc);
                if (flag2)
                {
                    flag = VisualStyle.UseVisualStyles(Application.VisualStyleState, vsTabStrip);
                }
                if (flag && flag2)
                {
                    return;
                }

                SolidBrush brBack;
                if (owner_enabled && isActiveSheet)
                {
                    brBack = new SolidBrush(ActiveForeColor);
                }
                else
                {
                    brBack = new SolidBrush(TabStripColor);
                }
                graphics.FillPolygon(brBack, xPoints);
                graphics.DrawLine(SystemPens.ControlLightLight, xPoints[0].X, xPoints[0].Y, xPoints[1].X, xPoints[1].Y);

                if (isActiveSheet)
                {
                    graphics.DrawLine(owner_enabled ? Pens.White : SystemPens.Control, xPoints[0].X + 1, xPoints[0].Y, xPoints[3].X - 1, xPoints[3].Y);
                }
                else
                {
                    // In this branch the inactive base line stops one pixel before the last point.
                    graphics.DrawLine(SystemPens.ControlDark, xPoints[0].X, xPoints[0].Y, xPoints[3].X - 1, xPoints[3].Y);
                }
                brBack.Dispose();
            }
        }

        /// <summary>
        /// Paints a tab through InterfaceRenderer, adding the tab image for simple renderers. A
        /// FlatInterfaceRenderer's ActiveFontStyle is temporarily replaced by the custom font's
        /// style and restored at the end.
        /// </summary>
        private void PaintSheetTabContent(System.Drawing.Graphics graphics, int sheetIndex, string sheetName, int x, int y, int width, int height, bool isHot, bool worksheetVisible, bool isActive, TabStripPlacement placement, bool rightToLeft, bool enabled, System.Drawing.Font font, System.Drawing.Font activeFont, bool hasCustomFont, bool hasCustomActiveFont)
        {
            // Back up FlatInterfaceRenderer font style.
            FlatInterfaceRenderer currentFlatRenderer = this.InterfaceRenderer as FlatInterfaceRenderer;
            // The current style is saved so the restore below can undo the override.
            FontStyle currentFlatRendererFontStyle = FontStyle.Regular;
            if (currentFlatRenderer != null)
            {
                currentFlatRendererFontStyle = currentFlatRenderer.ActiveFontStyle;
                // The active tab takes the style of a custom active font, and other tabs take the
                // style of a custom font; without a custom font the style is left as it is.
                if (isActive)
                {
                    if (hasCustomActiveFont)
                    {
                        currentFlatRenderer.ActiveFontStyle = activeFont.Style;
                    }
                }
                else if (hasCustomFont)
                {
                    currentFlatRenderer.ActiveFontStyle = font.Style;
                }
            }

            Image image;
            // The image lookup happens inside the condition, so a non-simple renderer never
            // requests an image.
            if (IsSimpleRenderer() && (image = this.spreadControl.TabStrip.GetTabImage(sheetIndex, sheetIndex == this.activeSheet, isHot, worksheetVisible)) != null)
            {
                System.Drawing.ContentAlignment defaultSheetTabImageAlign = (this.spreadControl.TabStrip[sheetIndex] != null)
                        ? this.spreadControl.TabStrip[sheetIndex].ImageAlign
                        : this.spreadControl.TabStrip.DefaultSheetTab.ImageAlign;

                // TabPadding is set before measuring and painting so the text area leaves room for
                // the image, and it is reset to Padding.Empty afterward so later tabs are not
                // affected.
                ITabStripLayout skin = (ITabStripLayout)this.InterfaceRenderer;
                skin.TabPadding = TabItemBounds.GetAlignmentPadding(defaultSheetTabImageAlign);
                // The text area is measured before painting, and the image is then aligned inside
                // it.
                RectangleF rectTextArea = skin.MeasureTabText(graphics, sheetIndex, sheetName, x, y, width, height, isHot, isActive, placement, rightToLeft, enabled, font, activeFont);
                this.InterfaceRenderer.PaintSheetTab(graphics, sheetIndex, sheetName, x, y, width, height, isHot, isActive, placement, rightToLeft, enabled, font, activeFont);

                RectangleF imageRect = TabItemBounds.GetAlignedRectangle(defaultSheetTabImageAlign, rectTextArea);
                if (imageRect.Width > 0 && imageRect.Height > 0)
                {
                    graphics.DrawImage(image, imageRect);
                }

                skin.TabPadding = Padding.Empty;
            }
            else
            {
                this.InterfaceRenderer.PaintSheetTab(graphics, sheetIndex, sheetName, x, y, width, height, isHot, isActive, placement, rightToLeft, enabled, font, activeFont);
            }

            // Restore FlatInterfaceRenderer font style.
            if (currentFlatRenderer != null)
            {
                // The saved style is written back after painting, so the override lasts for this
                // tab only.
                currentFlatRenderer.ActiveFontStyle = currentFlatRendererFontStyle;
            }
        }
    }
}
