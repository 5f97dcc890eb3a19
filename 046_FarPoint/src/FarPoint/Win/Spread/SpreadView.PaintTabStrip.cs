/*
 * Paints a spreadsheet view's sheet tab strip into a Graphics object. It draws the strip
 * background, then the special tab at the end when allowColumnDrag is set. It then draws the
 * non-active sheet tabs from the last bar to the first, and the active tab last. After that come
 * the navigation buttons and, while a tab is being dragged, a red drop marker. Each part is drawn
 * either by InterfaceRenderer or by the view's own drawing methods. Per-tab colors are written
 * into the renderer's shared color properties, which are saved first and restored after each tab
 * or after the loop. The clip and the horizontal translation are saved with g.Save and undone with
 * g.Restore.
 */
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Shadow styling
        /// <summary>
        /// Only the parts of the strip that fall inside g.ClipBounds are painted. Nothing at all is
        /// drawn when the strip body has no width or height or lies outside the clip.
        /// </summary>
        private void PaintTabStrip(Graphics g)
        {
            TabStrip tabStrip = Owner.TabStrip;
            // A Color.Empty back color on the tab strip falls back to the system control color.
            Color backColor = tabStrip.BackColor == Color.Empty ? SystemColors.Control : tabStrip.BackColor;
            // The brush is disposed at the very end, after the body block, so it is released
            // whether or not the strip was painted.
            Brush backBrush = new SolidBrush(backColor);
            // The body rectangle of this layout is used as the clip, as the background area and as
            // the rectangle passed to the paint event.
            GridLayout2 tripleTabStripRect = GetViewportLayout(true);
            // This layout supplies each tab's bounds by position or by point, the number of bars
            // and the button hit areas.
            TabLayoutMap standardTabStripRect = GetDrawingLayer();
            TabLayoutBounds shadowTabRect;
            // The clip is truncated to whole pixels. Each tab and button is tested against it so
            // that areas not being repainted are skipped.
            Rectangle tabStripBounds = Rectangle.Truncate(g.ClipBounds);
            // These flags are filled by the out parameters of the font lookups and are passed on
            // to PaintSheetTabItem.
            bool fontUnderline = false, fontStrikeout = false;

            // All three tests must pass: a non-empty width, a non-empty height, and overlap with
            // the clip.
            if (tripleTabStripRect.BodyWidth > 0 && tripleTabStripRect.BodyHeight > 0 && tripleTabStripRect.IntersectsBody(tabStripBounds))
            {
                Point point = Point.Empty;
                TabLayoutBounds infoTabHit = null;
                // Hover state is worked out at paint time from the current cursor position,
                // converted to client coordinates. The same point is reused later to hit-test the
                // navigation buttons.
                point = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);
                infoTabHit = standardTabStripRect.FindBarRing(point.X, point.Y);
                // A value of -1 means no tab is under the cursor. The built-in DrawSheetTab calls
                // receive this value for their hover look.
                int infoTabHitIndex = infoTabHit != null ? infoTabHit.SheetIndex : -1;
                // The saved state covers both the clip set on the next line and the translation
                // set further down. Both are undone by g.Restore near the end.
                GraphicsState state = g.Save();
                // Clipping to the body keeps tabs and markers from being drawn outside the strip.
                g.IntersectClip(new Rectangle(tripleTabStripRect.BodyX, tripleTabStripRect.BodyY, tripleTabStripRect.BodyWidth, tripleTabStripRect.BodyHeight));

                if (InterfaceRenderer != null)
                {
                    // The height is one pixel short, which matches the fallback branch below that
                    // keeps one row for the dark border line.
                    InterfaceRenderer.PaintTabStripBackground(g, tripleTabStripRect.BodyX, tripleTabStripRect.BodyY, tripleTabStripRect.BodyWidth, tripleTabStripRect.BodyHeight - 1, tabPlacement);
                }
                else
                {
                    // Strip
                    if (tabPlacement == TabStripPlacement.Top)
                    {
                        // For Top placement, the dark line goes on the bottom row and the fill
                        // goes above it. For example, with BodyY 100 and BodyHeight 20, the line
                        // sits at y 119 and the fill covers y 100 to 118.
                        g.FillRectangle(SystemBrushes.ControlDark, tripleTabStripRect.BodyX, tripleTabStripRect.BodyY + tripleTabStripRect.BodyHeight - 1, tripleTabStripRect.BodyWidth, 1);
                        g.FillRectangle(backBrush, tripleTabStripRect.BodyX, tripleTabStripRect.BodyY, tripleTabStripRect.BodyWidth, tripleTabStripRect.BodyHeight - 1);
                    }
                    else
                    {
                        // For other placements, the dark line takes the top row and the fill
                        // starts one pixel lower.
                        g.FillRectangle(SystemBrushes.ControlDark, tripleTabStripRect.BodyX, tripleTabStripRect.BodyY, tripleTabStripRect.BodyWidth, 1);
                        g.FillRectangle(backBrush, tripleTabStripRect.BodyX, tripleTabStripRect.BodyY + 1, tripleTabStripRect.BodyWidth, tripleTabStripRect.BodyHeight - 1);
                    }
                }

                // All tab drawing is shifted left by paintTimerTicks along X. The clip rectangle
                // is shifted right by the same amount, so IsIntersect tests stay in layout
                // coordinates. For example, with a value of 30 a tab at X 40 is drawn at 10, and a
                // clip of 0 to 200 becomes 30 to 230.
                g.TranslateTransform(-this.paintTimerTicks, 0);
                tabStripBounds.Offset(this.paintTimerTicks, 0);

                // Handlers of this event draw with g already clipped and translated, after the
                // background and before any tab.
                spreadControl.RaisePaintTabStrip(this, g, new Rectangle(tripleTabStripRect.BodyX, tripleTabStripRect.BodyY, tripleTabStripRect.BodyWidth, tripleTabStripRect.BodyHeight - 1));

                // The saved colors capture the renderer's values before any per-tab override, so
                // they can be put back once the non-active tabs are done.
                bool hasActiveTabColor = false, hasCustomColor = false;
                Color savedForeColor = Color.Empty;
                Color savedTopBorderColor = Color.Empty;
                ICustomizeActiveTabColor activeTabColorRenderer = null;
                ICustomizeColor customizeColorRender = null;
                if (InterfaceRenderer is ICustomizeActiveTabColor)
                {
                    hasActiveTabColor = true;
                    activeTabColorRenderer = (ICustomizeActiveTabColor)InterfaceRenderer;
                    savedForeColor = activeTabColorRenderer.ActiveForeColor;
                    savedTopBorderColor = activeTabColorRenderer.ActiveTopBorderColor;
                }

                if (InterfaceRenderer is ICustomizeColor)
                {
                    hasCustomColor = true;
                    customizeColorRender = (ICustomizeColor)InterfaceRenderer;
                    // When the renderer implements both interfaces, savedForeColor holds
                    // ActiveForeColor. The plain ForeColor is taken only if that value is Empty.
                    if (savedForeColor == Color.Empty)
                    {
                        savedForeColor = customizeColorRender.ForeColor;
                    }
                }
                // With allowColumnDrag, the last bar is treated as a special tab when its
                // SheetIndex equals sheetViews.Count, which is one past the last sheet. With three
                // sheets, for example, the special tab has SheetIndex 3.
                if (allowColumnDrag)
                {
                    shadowTabRect = standardTabStripRect.GetBarRing(standardTabStripRect.CountOfBars - 1);
                    if ((shadowTabRect.IsIntersect(tabStripBounds)) && shadowTabRect.SheetIndex == sheetViews.Count)
                    {
                        if (InterfaceRenderer != null)
                        {
                            int hitIndex = -1;
                            if (infoTabHit != null)
                            {
                                hitIndex = infoTabHit.SheetIndex;
                            }
                            bool hitIndexExcludeDS = false;
                            // The special tab shows its hover look only when the cursor is on it
                            // and no cell edit, row resize, drag, filter bar edit or annotation
                            // tracking or editing is in progress.
                            bool enabled = !EditMode && hitIndex == sheetViews.Count && !isResizingRow && !isDragging && !isDraggingViewport && !FilterBarEditMode && !this.spreadControl.AnnotationHandler.IsTracking && !this.spreadControl.AnnotationHandler.IsEditing;

                            // Both fonts are looked up for index 0 with the protection flag false,
                            // whatever the special tab's own index.
                            Font enabledFont = Owner.TabStrip.GetTabFont(0, enabled, hitIndexExcludeDS, out fontUnderline);
                            Font activeFont = Owner.TabStrip.ResolveTabFont(0, enabled, hitIndexExcludeDS, out fontStrikeout);

                            Color activeLowerColor = Color.Empty;
                            Color normalLowerColor = Color.Empty;
                            Color normalUpperColor = Color.Empty;
                            Color tabLineColor = Color.Empty;
                            Color lowerForeColor = Color.Empty;
                            Color upperForeColor = Color.Empty;
                            bool customizeColor = false;

                            // Per-tab colors are applied only when the strip has an entry for this
                            // index and the renderer exposes ICustomizeColor.
                            if (InterfaceRenderer != null & hasCustomColor && tabStrip[shadowTabRect.SheetIndex] != null)
                            {
                                lowerForeColor = tabStrip.GetTabBackColor(shadowTabRect.SheetIndex, false, enabled, hitIndexExcludeDS);
                                upperForeColor = tabStrip.GetTabForeColor(shadowTabRect.SheetIndex, false, enabled, hitIndexExcludeDS);
                                // If either color is set, the four renderer values are saved here
                                // and restored right after the special tab is painted.
                                bool hasCustomColors = lowerForeColor != Color.Empty || upperForeColor != Color.Empty;
                                customizeColor = hasCustomColors;
                                if (hasCustomColors)
                                {
                                    activeLowerColor = customizeColorRender.SheetTabLowerActiveColor;
                                    normalLowerColor = customizeColorRender.SheetTabLowerNormalColor;
                                    normalUpperColor = customizeColorRender.SheetTabUpperNormalColor;
                                    tabLineColor = customizeColorRender.ForeColor;
                                    if (upperForeColor != Color.Empty)
                                    {
                                        customizeColorRender.ForeColor = upperForeColor;
                                    }
                                    if (lowerForeColor != Color.Empty)
                                    {
                                        customizeColorRender.SheetTabLowerActiveColor = lowerForeColor;
                                        customizeColorRender.SheetTabLowerNormalColor = lowerForeColor;
                                        // The upper normal color is a much lighter tint of the
                                        // lower color, made by ControlPaint.LightLight.
                                        customizeColorRender.SheetTabUpperNormalColor = ControlPaint.LightLight(lowerForeColor);
                                    }
                                }
                            }

                            // The enhanced renderer interface also receives specialTabImage. The
                            // plain renderer call gets everything else.
                            if (InterfaceRenderer is IEnhancedInterfaceRenderer)
                            {
                                ((IEnhancedInterfaceRenderer)InterfaceRenderer).PaintSpecialSheetTab(g, shadowTabRect.X, shadowTabRect.Y,
                                    shadowTabRect.Width, shadowTabRect.Height, enabled, tabPlacement, IsLeftToRight(), spreadControl.Enabled,
                                    enabledFont, activeFont, specialTabImage);
                            }
                            else
                            {
                                InterfaceRenderer.PaintSpecialSheetTab(g, shadowTabRect.X, shadowTabRect.Y,
                                shadowTabRect.Width, shadowTabRect.Height, enabled, tabPlacement, IsLeftToRight(), spreadControl.Enabled,
                                enabledFont, activeFont);
                            }

                            if (customizeColor)
                            {
                                customizeColorRender.SheetTabLowerActiveColor = activeLowerColor;
                                customizeColorRender.SheetTabLowerNormalColor = normalLowerColor;
                                customizeColorRender.SheetTabUpperNormalColor = normalUpperColor;
                                customizeColorRender.ForeColor = tabLineColor;
                            }
                        }
                        else
                        {
                            // Without a renderer, the special tab is drawn by PaintTabItem, with
                            // the same hover rule as above.
                            int hitIndex = infoTabHit != null ? infoTabHit.SheetIndex : -1;
                            bool selected = !EditMode && hitIndex == sheetViews.Count && !isResizingRow && !isDragging && !isDraggingViewport && !FilterBarEditMode && !this.spreadControl.AnnotationHandler.IsTracking && !this.spreadControl.AnnotationHandler.IsEditing;

                            PaintTabItem(g, shadowTabRect.X, shadowTabRect.Y,
                                shadowTabRect.Width, shadowTabRect.Height, selected, false);
                        }
                    }
                }

                // Bars are walked from last to first. Lower layout positions are therefore painted
                // later and cover the overlapping edges of the bars after them.
                for (int index = standardTabStripRect.CountOfBars - 1; index >= 0; index--)
                {
                    // When allowColumnDrag is set, the last bar is left to the block above.
                    if (!allowColumnDrag || index != standardTabStripRect.CountOfBars - 1)
                    {
                        shadowTabRect = standardTabStripRect.GetBarRing(index);
                        if (shadowTabRect.IsIntersect(tabStripBounds))
                        {
                            if (InterfaceRenderer != null)
                            {
                                int hitIndex = -1;
                                if (infoTabHit != null)
                                {
                                    hitIndex = infoTabHit.SheetIndex;
                                }
                                // An empty or null sheet name falls back to "Sheet" plus the
                                // one-based index, formatted invariantly. For example, index 2
                                // becomes "Sheet3".
                                string tagText = sheetViews[shadowTabRect.SheetIndex].SheetName;
                                if (tagText == null || tagText.Length == 0)
                                {
                                    tagText = "Sheet" + (shadowTabRect.SheetIndex + 1).ToString(CultureInfo.InvariantCulture);
                                }
                                // Unlike the special tab, a sheet tab's hover state ignores edit,
                                // filter and annotation modes. It checks only the hit index and
                                // the resize and drag flags.
                                bool enabled = hitIndex == shadowTabRect.SheetIndex && !isResizingRow && !isDragging && !isDraggingViewport;
                                // This flag is true when the worksheet's ProtectionMode is
                                // anything other than None. It feeds the font and color lookups
                                // and the painting call.
                                bool columnHeadersEnabled = ((Worksheet)sheetViews[shadowTabRect.SheetIndex].Worksheet).ProtectionMode != ProtectionMode.None;
                                System.Drawing.Font enabledFont = Owner.TabStrip.GetTabFont(shadowTabRect.SheetIndex, enabled, columnHeadersEnabled, out fontUnderline);
                                System.Drawing.Font activeFont = Owner.TabStrip.ResolveTabFont(shadowTabRect.SheetIndex, enabled, columnHeadersEnabled, out fontStrikeout);
                                // The active tab is skipped here and painted on its own after the
                                // loop, so it ends up on top of its neighbours.
                                if (shadowTabRect.SheetIndex != ActiveSheetIndex)
                                {
                                    Color activeLowerColor = Color.Empty;
                                    Color normalLowerColor = Color.Empty;
                                    Color normalUpperColor = Color.Empty;
                                    Color lowerForeColor = Color.Empty;
                                    Color upperForeColor = Color.Empty;
                                    Color tabLineColor = Color.Empty;
                                    bool customizeColor = false;
                                    // TabSelected from the worksheet view lets a non-active tab be
                                    // drawn with the selected look.
                                    bool selected = ((Worksheet)sheetViews[shadowTabRect.SheetIndex].Worksheet).View.TabSelected;
                                    if (InterfaceRenderer != null & hasCustomColor && tabStrip[shadowTabRect.SheetIndex] != null)
                                    {
                                        lowerForeColor = tabStrip.GetTabBackColor(shadowTabRect.SheetIndex, false, enabled, columnHeadersEnabled);
                                        upperForeColor = tabStrip.GetTabForeColor(shadowTabRect.SheetIndex, false, enabled, columnHeadersEnabled);
                                        // For selected tabs, the renderer's active fore color
                                        // takes the tab's own fore color, or else the renderer's
                                        // ForeColor. It is not restored per tab but only after the
                                        // loop.
                                        if (selected && hasActiveTabColor)
                                        {
                                            activeTabColorRenderer.ActiveForeColor = upperForeColor == Color.Empty ? customizeColorRender.ForeColor : upperForeColor;
                                            // For selected tabs, the top border is given the
                                            // renderer's left border color.
                                            activeTabColorRenderer.ActiveTopBorderColor = activeTabColorRenderer.ActiveLeftBorderColor;
                                        }
                                        bool hasCustomColors = lowerForeColor != Color.Empty || upperForeColor != Color.Empty;
                                        customizeColor = hasCustomColors;
                                        if (hasCustomColors)
                                        {
                                            // The four values saved here are written back right
                                            // after PaintSheetTabItem, so the next tab starts from
                                            // the renderer's own colors.
                                            activeLowerColor = customizeColorRender.SheetTabLowerActiveColor;
                                            normalLowerColor = customizeColorRender.SheetTabLowerNormalColor;
                                            normalUpperColor = customizeColorRender.SheetTabUpperNormalColor;
                                            tabLineColor = customizeColorRender.ForeColor;
                                            // As with the "new sheet" tab, the fore color is
                                            // assigned only when it is not empty.
                                            if (upperForeColor != Color.Empty)
                                            {
                                                customizeColorRender.ForeColor = upperForeColor;
                                            }
                                            if (lowerForeColor != Color.Empty)
                                            {
                                                customizeColorRender.SheetTabLowerActiveColor = lowerForeColor;
                                                customizeColorRender.SheetTabLowerNormalColor = lowerForeColor;
                                                customizeColorRender.SheetTabUpperNormalColor = ControlPaint.LightLight(lowerForeColor);
                                            }
                                        }
                                    }

                                    PaintSheetTabItem(g, shadowTabRect.SheetIndex, tagText, shadowTabRect.X, shadowTabRect.Y,
                                    shadowTabRect.Width, shadowTabRect.Height, enabled, columnHeadersEnabled, selected, tabPlacement,
                                     IsLeftToRight(), spreadControl.Enabled, enabledFont, activeFont, fontUnderline, fontStrikeout);

                                    if (customizeColor)
                                    {
                                        customizeColorRender.SheetTabLowerActiveColor = activeLowerColor;
                                        customizeColorRender.SheetTabLowerNormalColor = normalLowerColor;
                                        customizeColorRender.SheetTabUpperNormalColor = normalUpperColor;
                                        customizeColorRender.ForeColor = tabLineColor;
                                    }
                                }

                                // The hover state is recomputed for the sheet just before this
                                // one, for use by the partial tab drawn next.
                                enabled = hitIndex == shadowTabRect.SheetIndex - 1 && !isResizingRow && !isDragging && !isDraggingViewport;
                                // When the first bar shown is not sheet 0, the preceding sheet is
                                // drawn as a partial tab in the same bounds. Its name falls back
                                // to "Sheet" plus this bar's SheetIndex, which is the previous
                                // sheet's one-based number. For example, SheetIndex 4 gives
                                // previous index 3 and the name "Sheet4".
                                if (index == 0 && shadowTabRect.SheetIndex > 0)
                                {
                                    tagText = sheetViews[shadowTabRect.SheetIndex - 1].SheetName;
                                    if (tagText == null || tagText.Length == 0)
                                    {
                                        tagText = "Sheet" + (shadowTabRect.SheetIndex).ToString(CultureInfo.InvariantCulture);
                                    }
                                    // The partial tab reuses the fonts looked up for the current
                                    // bar rather than fonts for the previous sheet.
                                    InterfaceRenderer.PaintSheetTabPartial(g, shadowTabRect.SheetIndex - 1, tagText, shadowTabRect.X, shadowTabRect.Y,
                                        shadowTabRect.Width, shadowTabRect.Height, enabled, shadowTabRect.SheetIndex - 1 == ActiveSheetIndex, tabPlacement, IsLeftToRight(), spreadControl.Enabled,
                                        enabledFont, activeFont);
                                }
                            }
                            else
                            {
                                // Without a renderer, the same order holds: non-active tabs are
                                // drawn by DrawSheetTab, and the first bar also gets the preceding
                                // sheet's background.
                                if (shadowTabRect.SheetIndex != ActiveSheetIndex)
                                {
                                    DrawSheetTab(g, shadowTabRect.X, shadowTabRect.Y,
                                    shadowTabRect.Width, shadowTabRect.Height, shadowTabRect.SheetIndex, infoTabHitIndex);
                                }

                                if (index == 0 && shadowTabRect.SheetIndex > 0)
                                {
                                    DrawSheetTabBackground(g, shadowTabRect.X, shadowTabRect.Y,
                                        shadowTabRect.Width, shadowTabRect.Height, shadowTabRect.SheetIndex - 1, infoTabHitIndex);
                                }
                            }
                        }
                    }
                }

                // The colors are put back after all non-active tabs. When the renderer implements
                // ICustomizeActiveTabColor, only the active colors are restored.
                if (hasActiveTabColor)
                {
                    activeTabColorRenderer.ActiveForeColor = savedForeColor;
                    activeTabColorRenderer.ActiveTopBorderColor = savedTopBorderColor;
                }
                else if (hasCustomColor)
                {
                    customizeColorRender.ForeColor = savedForeColor;
                }

                // The active tab is looked up by sheet index. A null result, or bounds outside the
                // clip, means the active tab is not painted.
                shadowTabRect = standardTabStripRect.FindBarRing(ActiveSheetIndex);
                if (shadowTabRect != null && (shadowTabRect.IsIntersect(tabStripBounds)))
                {
                    int tabWidth = -1;
                    int tabX = shadowTabRect.X;

                    // A default size of -1 keeps the layout width. Any other value is first
                    // replaced by the layout width if it is not positive, then grows by twice half
                    // the height plus 6. For example, height 21 and width 60 give 60 + 20 + 6 =
                    // 86. The X position stays the same, so the active tab extends past its slot.
                    tabWidth = spreadControl.TabStrip.GetDefaultTabSize(ActiveSheetIndex);
                    if (tabWidth == -1)
                    {
                        tabWidth = shadowTabRect.Width;
                    }
                    else
                    {
                        if (tabWidth <= 0)
                        {
                            tabWidth = shadowTabRect.Width;
                        }
                        tabWidth += 2 * (shadowTabRect.Height / 2) + 6;
                    }


                    if (InterfaceRenderer != null)
                    {
                        
                        // Hover, protection and fonts are worked out by the same rules as for the
                        // other sheet tabs.
                        int hitIndex = -1;
                        if (infoTabHit != null)
                        {
                            hitIndex = infoTabHit.SheetIndex;
                        }
                        String tagText = sheetViews[shadowTabRect.SheetIndex].SheetName;
                        bool enabled = hitIndex == shadowTabRect.SheetIndex && !isResizingRow && !isDragging && !isDraggingViewport;
                        bool columnHeadersEnabled = ((Worksheet)this.sheetViews[shadowTabRect.SheetIndex].Worksheet).ProtectionMode != ProtectionMode.None;
                        Font enabledFont = Owner.TabStrip.GetTabFont(shadowTabRect.SheetIndex, enabled, columnHeadersEnabled, out fontUnderline);
                        Font activeFont = Owner.TabStrip.ResolveTabFont(shadowTabRect.SheetIndex, enabled, columnHeadersEnabled, out fontStrikeout);

                        // The same name fallback applies: "Sheet" plus the one-based index.
                        if (tagText == null || tagText.Length == 0)
                        {
                            tagText = "Sheet" + (shadowTabRect.SheetIndex + 1).ToString(CultureInfo.InvariantCulture);
                        }
                        Color activeLowerColor = Color.Empty;
                        Color normalLowerColor = Color.Empty;
                        Color normalUpperColor = Color.Empty;
                        Color lowerForeColor = Color.Empty;
                        Color upperForeColor = Color.Empty;
                        bool customizeColor = false;
                        if (InterfaceRenderer != null & hasCustomColor && tabStrip[shadowTabRect.SheetIndex] != null)
                        { 
                            // The active tab takes its colors from the Resolve lookups, where the
                            // other tabs use the Get lookups.
                            lowerForeColor = tabStrip.ResolveTabBackColor(shadowTabRect.SheetIndex, enabled, columnHeadersEnabled);
                            upperForeColor = tabStrip.ResolveTabForeColor(shadowTabRect.SheetIndex, false, enabled, columnHeadersEnabled);
                            bool hasCustomColors = lowerForeColor != Color.Empty || upperForeColor != Color.Empty;
                            customizeColor = hasCustomColors;
                            if (hasCustomColors)
                            {
                                activeLowerColor = customizeColorRender.SheetTabLowerActiveColor;
                                normalLowerColor = customizeColorRender.SheetTabLowerNormalColor;
                                normalUpperColor = customizeColorRender.SheetTabUpperNormalColor;

                                // With ICustomizeActiveTabColor, the fore color override goes to
                                // ActiveForeColor, and otherwise to ForeColor. savedForeColor is
                                // reused to hold whichever value is replaced.
                                if (hasActiveTabColor)
                                {
                                    savedForeColor = activeTabColorRenderer.ActiveForeColor;
                                    if (upperForeColor != Color.Empty)
                                    {
                                        activeTabColorRenderer.ActiveForeColor = upperForeColor;
                                    }
                                }
                                else
                                {
                                    savedForeColor = customizeColorRender.ForeColor;
                                    if (upperForeColor != Color.Empty)
                                    {
                                        customizeColorRender.ForeColor = upperForeColor;
                                    }
                                }
                                // A non-empty back color sets both lower colors and a lightened
                                // upper color, as for the other tabs.
                                if (lowerForeColor != Color.Empty)
                                {
                                    customizeColorRender.SheetTabLowerActiveColor = lowerForeColor;
                                    customizeColorRender.SheetTabLowerNormalColor = lowerForeColor;
                                    customizeColorRender.SheetTabUpperNormalColor = ControlPaint.LightLight(lowerForeColor);
                                }
                            }
                        }

                        // The active tab is painted at the widened width computed above, not at
                        // the layout width.
                        PaintSheetTabItem(g, shadowTabRect.SheetIndex, tagText, tabX, shadowTabRect.Y,
                    tabWidth, shadowTabRect.Height, enabled, columnHeadersEnabled, shadowTabRect.SheetIndex == ActiveSheetIndex, tabPlacement, IsLeftToRight(), spreadControl.Enabled,
                        enabledFont, activeFont, fontUnderline, fontStrikeout);

                        // The lower and upper colors and the fore color are put back, so the
                        // renderer is left as it was before the active tab.
                        if (customizeColor)
                        {
                            customizeColorRender.SheetTabLowerActiveColor = activeLowerColor;
                            customizeColorRender.SheetTabLowerNormalColor = normalLowerColor;
                            customizeColorRender.SheetTabUpperNormalColor = normalUpperColor;
                            if (hasActiveTabColor)
                            {
                                activeTabColorRenderer.ActiveForeColor = savedForeColor;
                            }
                            else
                            {
                                customizeColorRender.ForeColor = savedForeColor;
                            }
                        }
                    }
                    else
                    {
                        // Without a renderer, the active tab is drawn by DrawSheetTab at the
                        // widened width.
                        DrawSheetTab(g, tabX, shadowTabRect.Y,
                    tabWidth, shadowTabRect.Height, shadowTabRect.SheetIndex, infoTabHitIndex);
                    }
                }

                // The translation and the clip offset are undone before the buttons, so buttons
                // are drawn and hit-tested in untranslated coordinates.
                g.TranslateTransform(this.paintTimerTicks, 0);
                tabStripBounds.Offset(-this.paintTimerTicks, 0);

                // Buttons are shown when the policy is Always, or when it is AsNeeded and there is
                // more than one sheet.
                if (tabStrip.ButtonPolicy == TabStripButtonPolicy.Always || (Owner.Sheets.Count > 1 && tabStrip.ButtonPolicy == TabStripButtonPolicy.AsNeeded))
                {
                    if (standardTabStripRect != null)
                    {
                        foreach (TabButtonHitArea t in standardTabStripRect.GetButtonRectList())
                        {
                            if (t.IsIntersect(tabStripBounds))
                            {
                                // The cursor point from the start of painting is tested directly
                                // against each button rectangle.
                                bool tabButtonHit = t.IsInside(point.X, point.Y);
                                // A button is drawn pressed only if a button is pressed, the press
                                // is still armed, and it is this button.
                                bool tabButtonPressed = buttonPressed && this.buttonArmed && t.FarPointButton == this.pressedButton;
                                if (InterfaceRenderer != null)
                                {
                                    // The renderer receives the hover, pressed and mouse-over
                                    // states along with the text direction.
                                    InterfaceRenderer.PaintButton(g, t.RectX, t.RectY, t.RectWidth, t.RectHeight, t.FarPointButton, tabButtonHit, tabButtonPressed, IsLeftToRight(), t.MouseOver);
                                }
                                else if (!this.spreadControl.RaisePaintTabStripButton(this, g, new Rectangle(t.RectX, t.RectY, t.RectWidth, t.RectHeight), t.FarPointButton, buttonPressed && pressedButton == t.FarPointButton))
                                {
                                    PaintTabButtonArrow(g, t.RectX, t.RectY, t.RectWidth, t.RectHeight, t.FarPointButton);
                                }
                            }
                        }
                    }
                }

                // The drop marker is drawn only while the mouse is tracking and the control's
                // cursor equals CurrentCursor.
                if (IsMouseTracking && this.spreadControl.Cursor == CurrentCursor)
                {
                    TabLayoutBounds stab = null;
                    // The bar at the drop index is used when that index lies inside the layout.
                    if (this.dropTabIndex < standardTabStripRect.CountOfBars)
                    {
                        stab = standardTabStripRect.GetBarRing(this.dropTabIndex);
                    }
                    // When TabStripInsertTab is set, the last bar cannot be a drop target, so the
                    // highest position is one lower. For example, with 5 bars the limit is 4. A
                    // dropTabIndex of 7 is written back to the field as 4.
                    int maxPos = TabStripInsertTab ? standardTabStripRect.CountOfBars - 1 : standardTabStripRect.CountOfBars;
                    if (this.dropTabIndex >= maxPos)
                    {
                        this.dropTabIndex = maxPos;
                    }
                    // Dropping at the highest position puts the marker at the far end of the bar
                    // before that position.
                    bool lastTab = this.dropTabIndex == maxPos;
                    if (lastTab)
                    {
                        stab = standardTabStripRect.GetBarRing(this.dropTabIndex - 1);
                    }
                    Pen dragPen = new System.Drawing.Pen(Color.Red, 3);
                    Point[] pts;
                    if (IsLeftToRight())
                    {
                        if (stab != null)
                        {
                            // For left-to-right layouts, a small downward triangle four pixels
                            // wide and four high sits on the bar's left edge. For the last
                            // position it moves to X + Width - Height/2. For example, X 100, width
                            // 80 and height 20 put the apex at x 170.
                            pts = new Point[] { new Point(stab.X - 2, stab.Y), new Point(stab.X + 2, stab.Y), new Point(stab.X, stab.Y + 4) };
                            if (lastTab)
                            {
                                pts = new Point[] { new Point(stab.X + stab.Width - stab.Height / 2 - 2, stab.Y), new Point(stab.X + stab.Width - stab.Height / 2 + 2, stab.Y), new Point(stab.X + stab.Width - stab.Height / 2, stab.Y + 4) };
                            }
                        }
                        else
                        {
                            // Without a bar, the marker is placed at the right end of the last bar
                            // in the layout.
                            stab = standardTabStripRect.GetBarRing(standardTabStripRect.CountOfBars - 1);
                            pts = new Point[] { new Point(stab.X + stab.Width - 4, stab.Y), new Point(stab.X + stab.Width, stab.Y), new Point(stab.X + stab.Width - 2, stab.Y + 4), new Point(stab.X + stab.Width - 4, stab.Y) };
                        }
                    }
                    else
                    {
                        if (stab != null)
                        {
                            // Right-to-left layouts mirror this: the triangle goes on the bar's
                            // right edge. For the last position it goes Height/2 in from the left
                            // edge.
                            pts = new Point[] { new Point(stab.X + stab.Width - 2, stab.Y), new Point(stab.X + stab.Width + 2, stab.Y), new Point(stab.X + stab.Width, stab.Y + 4), new Point(stab.X + stab.Width - 2, stab.Y) };
                            if (lastTab)
                            {
                                pts = new Point[] { new Point(stab.X + stab.Height / 2 - 2, stab.Y), new Point(stab.X + stab.Height / 2 + 2, stab.Y), new Point(stab.X + stab.Height / 2, stab.Y + 4) };
                            }
                        }
                        else
                        {
                            stab = standardTabStripRect.GetBarRing(standardTabStripRect.CountOfBars - 1);
                            // Without a bar in right-to-left mode, the marker sits on the left
                            // edge of the last bar.
                            pts = new Point[] { new Point(stab.X - 2, stab.Y), new Point(stab.X + 2, stab.Y), new Point(stab.X, stab.Y + 4), new Point(stab.X - 2, stab.Y) };
                        }
                    }
                    // The triangle is outlined with a 3-pixel red pen. Thin black lines are then
                    // drawn one pixel wider at the top and three pixels deeper at the apex.
                    g.DrawPolygon(dragPen, pts);

                    g.DrawLine(Pens.Black, pts[0].X - 1, pts[0].Y, pts[1].X + 1, pts[1].Y);
                    g.DrawLine(Pens.Black, pts[1].X + 1, pts[1].Y, pts[2].X, pts[2].Y + 3);
                    g.DrawLine(Pens.Black, pts[2].X, pts[2].Y + 3, pts[0].X - 1, pts[0].Y);
                    // The pen is created for each marker, so it is disposed once the marker is
                    // drawn.
                    dragPen.Dispose();
                }

                // Restoring the state removes the body clip and any transform left from the saved
                // point.
                g.Restore(state);
            }
            // The brush is released on every path that reaches this line, whether or not the strip
            // body was painted.
            backBrush.Dispose();
        }
        #endregion
    }
}
