/*
 * Covers four areas of the spreadsheet control: PDF page output, IME mode and sentence-mode
 * tracking, touch manipulation and the touch strip, and workbook structure protection with custom
 * calc functions. PrintPage draws one page's header and footer unless a PrintHeaderFooterArea
 * handler takes them. It then draws a background bitmap through PrintPageBitmap and the cells, and
 * finally advances PrintInfo.currentPageIndex, so calls must follow page order. The IME members
 * share imeModeBase, focusedImeOverride, imeSentenceMode, imeSentenceSaved, CurrentImeSentenceMode
 * and ActiveImeSentenceMode. While the control lacks focus, requested modes are parked in these
 * fields, and they are written to the window's IME through spreadImeHelper when focus and the
 * effective mode allow. Protection checks can be suspended by a depth counter that
 * ThrowIfProtectedStructure consults before throwing.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.PDF;
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Touch;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Printing;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Prints one sheet page to PDF: footer, then header, then the background bitmap, then the
        /// cell content. PrintInfo.currentPageIndex is the current page index and is advanced at the end, so each
        /// call consumes exactly one page.
        /// </summary>
        private void PrintPage(PdfGraphics pdfGraphics, SheetView sheet, bool reserved)
        {
            // Header and footer scaling applies only when ExcelCompatiblePrinting is on and the
            // sheet asks for ScaleWithDocHeaderFooter; otherwise a zoom of 1 is passed to the
            // drawing calls below.
            bool scaleHeaderFooter = this.Features.ExcelCompatiblePrinting ? sheet.PrintInfo.ScaleWithDocHeaderFooter : false;
            pdfGraphics.HighQuality = sheet.PrintInfo.PdfQualityMode == System.Drawing.Drawing2D.QualityMode.High;
            // The range starts at the session page's model start row and column, while its counts
            // come from view indices with the end inclusive; for example, an end row at view index
            // 29 and a start row at view index 10 give 29 - 10 + 1 = 20 rows. The range is only
            // handed to the header/footer area event.
            FarPoint.Win.Spread.Model.CellRange pageRange = new FarPoint.Win.Spread.Model.CellRange(sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartRow, sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartColumn, sheet.GetViewRowFromModelRow(sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].EndRow) - sheet.GetViewRowFromModelRow(sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartRow) + 1, sheet.GetViewColumnFromModelColumn(sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].EndColumn) - sheet.GetViewColumnFromModelColumn(sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartColumn) + 1);
            bool excelLayout = this.IsExcelLayout;
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // The total page count is passed to header and footer drawing alongside the page
            // number.
            int pageCount = this.CountPrintPages(null);
            // Page setup is looked up by totalPages plus currentPageIndex, combining the pages
            // already counted with the current index; the header and footer areas are fetched with
            // the same combined index.
            GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup = this.GetPageSetupForPage(sheet.Worksheet, sheet.PrintInfo.totalPages + sheet.PrintInfo.currentPageIndex);
            // A true result from the event means a handler took this area, so default drawing is
            // skipped. The page number given to the handler is 1-based (currentPageIndex + 1).
            if (!this.RaisePrintHeaderFooterArea(this.ActiveView, global::GraphicsRenderer.MeasureGraphics, true, new System.Drawing.Rectangle(SpreadView.RoundToInt(sheet.PrintInfo.HeaderAreaBounds.X), SpreadView.RoundToInt(sheet.PrintInfo.HeaderAreaBounds.Y), SpreadView.RoundToInt(sheet.PrintInfo.HeaderAreaBounds.Width), sheet.PrintInfo.headerHeightValue), sheet.PrintInfo.currentPageIndex + 1, pageRange))
            {
                // GetHeaderFooterText with true selects the footer text for this page's setup;
                // only the non-Excel branch uses it, while the Excel branch draws from the page
                // setup directly.
                string footerText = sheet.PrintInfo.GetHeaderFooterText(pageSetup, true);
                System.Drawing.RectangleF footerArea = this.GetFooterArea(sheet, sheet.PrintInfo.totalPages + sheet.PrintInfo.currentPageIndex);
                if (excelLayout)
                {
                    // The printed page number adds FirstPageNumber to the combined index; for
                    // example, totalPages 3, currentPageIndex 1 and FirstPageNumber 1 give 5. When
                    // scaling is on, a non-zero printZoomOverride takes precedence over
                    // PrintingZoomFactor.
                    this.DrawHeaderFooter(pdfGraphics, (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup, footerArea, this.Font, ((sheet.PrintInfo.totalPages + sheet.PrintInfo.currentPageIndex) + sheet.PrintInfo.FirstPageNumber), pageCount, scaleHeaderFooter ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, sheet.Worksheet, true);
                }
                else
                {
                    // Non-Excel layout renders the text through PrintPageHeaderFooter, measuring
                    // with the shared measuring graphics and drawing on pdfGraphics.
                    this.PrintPageHeaderFooter(global::GraphicsRenderer.MeasureGraphics, sheet, footerText, footerArea, scaleHeaderFooter ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, false, pdfGraphics, pageCount);
                }
            }
            // Second area event, raised with false and built from FirstPageBounds and
            // footerHeightValue; the same skip-on-true rule applies.
            if (!this.RaisePrintHeaderFooterArea(this.ActiveView, global::GraphicsRenderer.MeasureGraphics, false, new System.Drawing.Rectangle(SpreadView.RoundToInt(sheet.PrintInfo.FirstPageBounds.X), SpreadView.RoundToInt(sheet.PrintInfo.FirstPageBounds.Y), SpreadView.RoundToInt(sheet.PrintInfo.FirstPageBounds.Width), sheet.PrintInfo.footerHeightValue), sheet.PrintInfo.currentPageIndex + 1, pageRange))
            {
                string headerText = sheet.PrintInfo.GetHeaderFooterText(pageSetup, false);
                System.Drawing.RectangleF headerArea = this.GetHeaderArea(sheet, sheet.PrintInfo.totalPages + sheet.PrintInfo.currentPageIndex);
                if (excelLayout)
                {
                    this.DrawHeaderFooter(pdfGraphics, (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup, headerArea, this.Font, ((sheet.PrintInfo.totalPages + sheet.PrintInfo.currentPageIndex) + sheet.PrintInfo.FirstPageNumber), pageCount, scaleHeaderFooter ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, sheet.Worksheet, false);
                }
                else
                {
                    this.PrintPageHeaderFooter(global::GraphicsRenderer.MeasureGraphics, sheet, headerText, headerArea, scaleHeaderFooter ? ((this.printZoomOverride != 0f) ? this.printZoomOverride : sheet.PrintInfo.PrintingZoomFactor) : 1f, false, pdfGraphics, pageCount);
                }
            }
            // Offsets stay 0 when Centering excludes that direction, so the body sits at the
            // printable origin.
            int offsetX = 0;
            int offsetY = 0;
            // Centering offset is half of the printable width left over after the page content.
            // For example, (SpanBounds + PrintableBounds + CurrentRow) - (SpanBounds + CurrentRow + 600) with PrintableBounds = 800 gives (800 - 600) / 2 =
            // 100.
            if ((sheet.PrintInfo.Centering == Centering.Both) || (sheet.PrintInfo.Centering == Centering.Horizontal))
            {
                offsetX = SpreadView.RoundToInt((float)((((sheet.PrintInfo.SpanBounds.Width + sheet.PrintInfo.PrintableBounds.Width) + sheet.PrintInfo.CurrentRow) - ((sheet.PrintInfo.SpanBounds.Width + sheet.PrintInfo.CurrentRow) + sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Width)) / 2f));
            }
            // Each vertical case reduces to (available height - page height) / 2 because the
            // shared terms cancel. For example, an available height of 1000 and a page height of
            // 700 give (1000 - 700) / 2 = 150. The cases differ only in which pair of bounds
            // supplies the available height.
            if ((sheet.PrintInfo.Centering == Centering.Both) || (sheet.PrintInfo.Centering == Centering.Vertical))
            {
                if (excelLayout)
                {
                    // Excel layout uses ShapeBounds and PrintableBounds, the same pair as the
                    // final fallback.
                    offsetY = SpreadView.RoundToInt((float)((((sheet.PrintInfo.ShapeBounds.Height + sheet.PrintInfo.PrintableBounds.Height) + sheet.PrintInfo.CurrentColumn) - ((sheet.PrintInfo.ShapeBounds.Height + sheet.PrintInfo.CurrentColumn) + sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Height)) / 2f));
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && (sheet.PrintInfo.currentPageIndex == 0))
                {
                    // With DifferentFirstPageHeaderFooter, index 0 (the first page) centers
                    // against CornerBounds and PageBodyBounds instead.
                    offsetY = SpreadView.RoundToInt((float)((((sheet.PrintInfo.CornerBounds.Height + sheet.PrintInfo.PageBodyBounds.Height) + sheet.PrintInfo.CurrentColumn) - ((sheet.PrintInfo.CornerBounds.Height + sheet.PrintInfo.CurrentColumn) + sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Height)) / 2f));
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((sheet.PrintInfo.currentPageIndex % 2) == 1))
                {
                    // With OddAndEvenPagesHeaderFooter, odd indices, which are the second, fourth
                    // and later 1-based pages, use ContentAreaBounds and PageMarginBounds.
                    offsetY = SpreadView.RoundToInt((float)((((sheet.PrintInfo.ContentAreaBounds.Height + sheet.PrintInfo.PageMarginBounds.Height) + sheet.PrintInfo.CurrentColumn) - ((sheet.PrintInfo.ContentAreaBounds.Height + sheet.PrintInfo.CurrentColumn) + sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Height)) / 2f));
                }
                else
                {
                    offsetY = SpreadView.RoundToInt((float)((((sheet.PrintInfo.ShapeBounds.Height + sheet.PrintInfo.PrintableBounds.Height) + sheet.PrintInfo.CurrentColumn) - ((sheet.PrintInfo.ShapeBounds.Height + sheet.PrintInfo.CurrentColumn) + sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Height)) / 2f));
                }
            }
            // Top comes from this page's body bounds shifted by the vertical offset; the cast
            // truncates the float Y toward zero.
            int top = ((int)this.GetBodyBounds(sheet, sheet.PrintInfo.currentPageIndex, false).Y) + offsetY;
            // Width and height are the session page size truncated to int; PrintPageBitmap skips a
            // rectangle under 1 pixel in either direction.
            System.Drawing.Rectangle bodyBounds = new System.Drawing.Rectangle((((int)sheet.PrintInfo.PrintableBounds.X) + offsetX), top, ((int)sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Width), ((int)sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].Height));
            // The background is drawn before the cells, so cell content painted afterwards lands
            // on top of it in the PDF.
            this.PrintPageBitmap(sheet, pdfGraphics, bodyBounds);
            // Cells are painted onto pdfGraphics, while measurement still goes through the shared
            // measuring graphics.
            this.spreadView.PaintSheetPage(global::GraphicsRenderer.MeasureGraphics, sheet, null, pdfGraphics);
            // Advancing currentPageIndex must stay last, since every step above reads the current page through
            // it.
            sheet.PrintInfo.currentPageIndex++;
        }
        /// <summary>
        /// Raises the print-background event into an offscreen bitmap the size of bounds and
        /// lightens its pixels by PrintInfo.Opacity. It draws the result into the PDF at the
        /// location of bounds only if at least one pixel is not fully transparent.
        /// </summary>
        private void PrintPageBitmap(SheetView sheet, PdfGraphics pdfGraphics, System.Drawing.Rectangle bounds)
        {
            // A Bitmap cannot be created with zero width or height, so empty bounds skip the whole
            // background step.
            if ((bounds.Width >= 1) && (bounds.Height >= 1))
            {
                using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // Shifting by -X and -Y lets handlers draw in page coordinates, with the
                        // top-left of bounds landing on bitmap pixel (0, 0).
                        graphics.TranslateTransform((float)-bounds.X, (float)-bounds.Y);
                        // The event receives the full page rectangle and the 1-based page number.
                        this.RaisePrintBackground(this.ActiveView, graphics, bounds, sheet.PrintInfo.currentPageIndex + 1);
                    }
                    // The Graphics is disposed before the bits are locked, so the handler's
                    // drawing is complete in the bitmap. Only this branch reaches DrawImage, so
                    // with an Opacity of 255 or more no background is added to the page.
                    if (sheet.PrintInfo.Opacity < 0xff)
                    {
                        // Locking as Format32bppArgb gives a 4-bytes-per-pixel layout whatever the
                        // bitmap's internal format.
                        System.Drawing.Imaging.BitmapData bitmapdata = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        IntPtr scan = bitmapdata.Scan0;
                        // Stride times Height covers every row including any row padding; the loop
                        // steps 4 bytes per pixel.
                        byte[] destination = new byte[bitmapdata.Stride * bitmapdata.Height];
                        Marshal.Copy(scan, destination, 0, destination.Length);
                        bool flag = false;
                        for (int i = 0; i < destination.Length; i += 4)
                        {
                            // In Format32bppArgb memory the bytes run blue, green, red, alpha, so
                            // i + 3 is the alpha of the pixel starting at i.
                            if (destination[i + 3] != 0)
                            {
                                if (!flag)
                                {
                                    // The flag records that at least one pixel carries something
                                    // visible; a fully transparent bitmap is never drawn.
                                    flag = true;
                                }
                                if (sheet.PrintInfo.Opacity > 0)
                                {
                                    // Each color channel moves toward 255 by Opacity: channel *
                                    // (255 - Opacity) / 255 + Opacity. For channel 100 and Opacity
                                    // 51, 100 * 204 / 255 = 80, plus 51 gives 131; a channel of
                                    // 255 stays 255, so the result fits in a byte.
                                    destination[i] = (byte)(((destination[i] * (0xff - sheet.PrintInfo.Opacity)) / 0xff) + sheet.PrintInfo.Opacity);
                                    destination[i + 1] = (byte)(((destination[i + 1] * (0xff - sheet.PrintInfo.Opacity)) / 0xff) + sheet.PrintInfo.Opacity);
                                    destination[i + 2] = (byte)(((destination[i + 2] * (0xff - sheet.PrintInfo.Opacity)) / 0xff) + sheet.PrintInfo.Opacity);
                                }
                            }
                            else if (destination[i + 3] == 0)
                            {
                                // Fully transparent pixels get white color bytes but keep alpha 0.
                                destination[i] = 0xff;
                                destination[i + 1] = 0xff;
                                destination[i + 2] = 0xff;
                            }
                        }
                        // The adjusted bytes are copied back before UnlockBits so the bitmap holds
                        // them when it is drawn.
                        Marshal.Copy(destination, 0, scan, destination.Length);
                        bitmap.UnlockBits(bitmapdata);
                        bitmapdata = null;
                        if (flag)
                        {
                            pdfGraphics.DrawImage(bitmap, bounds.X, bounds.Y);
                        }
                    }
                }
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// An Inherit mode with a parent reports the parent's ImeMode; without a parent, Inherit
        /// itself is returned.
        /// </summary>
        protected override System.Windows.Forms.ImeMode ImeModeBase
        {
            get
            {
                if ((this.imeModeBase == System.Windows.Forms.ImeMode.Inherit) && (this.Parent != null))
                {
                    return this.Parent.ImeMode;
                }
                return this.imeModeBase;
            }
            set
            {
                // PreviousImeMode is updated only when it already holds a value; a null one stays
                // null.
                if (this.PreviousImeMode.HasValue)
                {
                    this.PreviousImeMode = new System.Windows.Forms.ImeMode?(value);
                }
                // OnImeModeChanged passes change notifications on only while this flag is set.
                // Notifications raised by this setter therefore reach ImeModeChanged, and those
                // raised elsewhere, such as in ApplyImeMode, are dropped.
                this.isSettingImeMode = true;
                this.imeModeBase = value;
                // The base is changed only when the value differs, but imeModeBase is stored and
                // SetAutoImeMode runs either way.
                if (value != base.ImeModeBase)
                {
                    System.Windows.Forms.ImeMode previousMode = base.ImeModeBase;
                    base.ImeModeBase = value;
                    // Leaving Disable while focused restores the sentence mode parked in
                    // imeSentenceSaved. When CurrentImeSentenceMode is unset and imeSentenceMode
                    // is a real mode, the live IME sentence mode is first captured into
                    // CurrentImeSentenceMode so it can be restored later.
                    if (base.Focused && (previousMode == System.Windows.Forms.ImeMode.Disable))
                    {
                        if ((this.imeSentenceSaved != ImeSentenceMode.Inherit) && (this.imeSentenceSaved != ImeSentenceMode.NoControl))
                        {
                            if ((this.CurrentImeSentenceMode == ImeSentenceMode.NoControl) || (this.CurrentImeSentenceMode == ImeSentenceMode.Inherit))
                            {
                                if ((this.imeSentenceMode != ImeSentenceMode.NoControl) && (this.imeSentenceMode != ImeSentenceMode.Inherit))
                                {
                                    this.CurrentImeSentenceMode = spreadImeHelper.GetImeSentenceMode(base.Handle);
                                }
                            }
                            spreadImeHelper.SetImeSentenceMode(base.Handle, this.imeSentenceSaved);
                        }
                        // The parked value is then cleared to Inherit, which these members treat
                        // as nothing saved.
                        this.imeSentenceSaved = ImeSentenceMode.Inherit;
                    }
                    // Without focus the value becomes focusedImeOverride, which
                    // GetEffectiveImeMode reports ahead of the base; with focus the base already
                    // holds it, so the override is cleared.
                    if (!base.ContainsFocus)
                    {
                        this.focusedImeOverride = new System.Windows.Forms.ImeMode?(value);
                    }
                    else
                    {
                        this.focusedImeOverride = null;
                    }
                }
                this.isSettingImeMode = false;
                this.spreadView.SetAutoImeMode();
            }
        }

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode of the control.
        /// </summary>
        [FpDescription("RalraNo.ImeMode"), DefaultValue(System.Windows.Forms.ImeMode.NoControl), Category("Behavior")]
        public new System.Windows.Forms.ImeMode ImeMode
        {
            get
            {
                // Both accessors pass straight through to base.ImeMode; the new declaration adds
                // the designer attributes above.
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        /// <summary>
        /// With the effective IME mode not Disable, a focused control reads the sentence mode live
        /// from its window handle, and an unfocused one returns imeSentenceSaved unless that is
        /// Inherit. Every other case yields NoControl.
        /// </summary>
        internal ImeSentenceMode CurrentSentenceMode
        {
            get
            {
                if (this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)
                {
                    if (base.Focused)
                    {
                        return spreadImeHelper.GetImeSentenceMode(base.Handle);
                    }
                    if (this.imeSentenceSaved != ImeSentenceMode.Inherit)
                    {
                        return this.imeSentenceSaved;
                    }
                }
                return ImeSentenceMode.NoControl;
            }
            set
            {
                // The setter mirrors the getter. A focused control writes a real mode to the IME
                // and ignores NoControl and Inherit, while an unfocused one parks any value in
                // imeSentenceSaved, NoControl and Inherit included. Nothing changes while the
                // effective mode is Disable.
                if (this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)
                {
                    if (base.Focused)
                    {
                        if ((value != ImeSentenceMode.NoControl) && (value != ImeSentenceMode.Inherit))
                        {
                            spreadImeHelper.SetImeSentenceMode(base.Handle, value);
                        }
                    }
                    else
                    {
                        this.imeSentenceSaved = value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes to the live IME only when the control is focused, the current input language is
        /// Japanese ("jpn") and the effective mode is not Disable. It skips the call when the IME
        /// already has that mode or the mode is NoControl.
        /// </summary>
        internal void ApplySentenceMode(ImeSentenceMode mode)
        {
            if ((base.Focused && "jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName)) && (this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable))
            {
                if ((mode != ImeSentenceMode.NoControl) && (mode != spreadImeHelper.GetImeSentenceMode(base.Handle)))
                {
                    spreadImeHelper.SetImeSentenceMode(base.Handle, mode);
                }
            }
            else if (mode != ImeSentenceMode.NoControl)
            {
                // Outside that case, a real mode is parked in imeSentenceSaved for later.
                this.imeSentenceSaved = mode;
            }
            else if ((this.imeSentenceSaved != ImeSentenceMode.Inherit) && (this.imeSentenceSaved != ImeSentenceMode.NoControl))
            {
                // NoControl replaces the parked value only when it holds a real mode, turning it
                // into NoControl; a parked Inherit or NoControl is left as is.
                this.imeSentenceSaved = mode;
            }
        }

        /// <summary>
        /// Gets or sets the sentence mode.
        /// </summary>
        [FpDescription("RalraNo.ImeSentenceMode"), DefaultValue(ImeSentenceMode.NoControl), Category("Behavior")]
        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                // Returns the stored request, not the live IME value that CurrentSentenceMode
                // reads.
                return this.imeSentenceMode;
            }
            set
            {
                // A real mode, neither NoControl nor Inherit, is applied now if the control
                // contains focus and is otherwise parked in imeSentenceSaved.
                if ((value != ImeSentenceMode.NoControl) && (value != ImeSentenceMode.Inherit))
                {
                    if (base.ContainsFocus)
                    {
                        if (((this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable) && (value != ImeSentenceMode.NoControl)) && (value != ImeSentenceMode.Inherit))
                        {
                            // When switching from no requested mode to a real one, the mode to
                            // return to later is remembered in CurrentImeSentenceMode. That is
                            // ActiveImeSentenceMode if it is real, otherwise the live mode unless
                            // it reads NoControl.
                            if ((this.imeSentenceMode == ImeSentenceMode.NoControl) || (this.imeSentenceMode == ImeSentenceMode.Inherit))
                            {
                                if ((this.ActiveImeSentenceMode != ImeSentenceMode.Inherit) && (this.ActiveImeSentenceMode != ImeSentenceMode.NoControl))
                                {
                                    this.CurrentImeSentenceMode = this.ActiveImeSentenceMode;
                                }
                                else
                                {
                                    ImeSentenceMode currentMode = this.CurrentSentenceMode;
                                    if (currentMode != ImeSentenceMode.NoControl)
                                    {
                                        this.CurrentImeSentenceMode = currentMode;
                                    }
                                }
                            }
                        }
                        // Clearing the parked value first means CurrentSentenceMode's setter
                        // either writes to the IME when the control itself is focused, or parks
                        // the value again when focus sits on a child.
                        this.imeSentenceSaved = ImeSentenceMode.Inherit;
                        this.CurrentSentenceMode = value;
                    }
                    else
                    {
                        this.imeSentenceSaved = value;
                    }
                    // ActiveImeSentenceMode follows the new value only when it already holds
                    // something other than Inherit.
                    if (this.ActiveImeSentenceMode != ImeSentenceMode.Inherit)
                    {
                        this.ActiveImeSentenceMode = value;
                    }
                }
                else if (this.imeSentenceSaved != ImeSentenceMode.Inherit)
                {
                    // Resetting to NoControl or Inherit with a value parked replaces it with the
                    // remembered CurrentImeSentenceMode, or with NoControl when that is Inherit.
                    if (this.CurrentImeSentenceMode == ImeSentenceMode.Inherit)
                    {
                        this.imeSentenceSaved = ImeSentenceMode.NoControl;
                    }
                    else
                    {
                        this.imeSentenceSaved = this.CurrentImeSentenceMode;
                    }
                }
                // With a handle, focus and the IME enabled, resetting to NoControl or Inherit
                // writes the remembered mode back to the IME, unless ActiveImeSentenceMode holds a
                // real mode.
                if (((base.IsHandleCreated && base.ContainsFocus) && (this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)) && ((value == ImeSentenceMode.NoControl) || (value == ImeSentenceMode.Inherit)))
                {
                    if ((this.ActiveImeSentenceMode == ImeSentenceMode.Inherit) || (this.ActiveImeSentenceMode == ImeSentenceMode.NoControl))
                    {
                        spreadImeHelper.SetImeSentenceMode(base.Handle, this.CurrentImeSentenceMode);
                    }
                }
                // The field is stored only after the steps above, which compare against the
                // previous imeSentenceMode; SetAutoImeMode is skipped in the designer.
                this.imeSentenceMode = value;
                if (!base.DesignMode)
                {
                    this.spreadView.SetAutoImeMode();
                }
            }
        }

        /// <summary>
        /// A pending focusedImeOverride wins over the base mode; the IME members use this result to
        /// decide whether the IME counts as disabled.
        /// </summary>
        internal System.Windows.Forms.ImeMode GetEffectiveImeMode()
        {
            if (this.focusedImeOverride.HasValue)
            {
                return this.focusedImeOverride.Value;
            }
            return base.ImeModeBase;
        }

        /// <summary>
        /// With focus, the mode goes to the live IME. Without focus it is only stored, in the base
        /// and as focusedImeOverride, so GetEffectiveImeMode reports it.
        /// </summary>
        internal void ApplyImeMode(System.Windows.Forms.ImeMode mode)
        {
            if (base.ContainsFocus)
            {
                // The effective mode is captured before the base changes so that the
                // Disable-to-enabled transition below can be detected.
                System.Windows.Forms.ImeMode imeMode = this.GetEffectiveImeMode();
                // Before the IME is disabled, a remembered real CurrentImeSentenceMode is written
                // back to it.
                if (((this.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable) && (mode == System.Windows.Forms.ImeMode.Disable)) && ((this.CurrentImeSentenceMode != ImeSentenceMode.Inherit) && (this.CurrentImeSentenceMode != ImeSentenceMode.NoControl)))
                {
                    spreadImeHelper.SetImeSentenceMode(base.Handle, this.CurrentImeSentenceMode);
                }
                base.ImeModeBase = mode;
                // NoControl leaves the IME status untouched; any other mode is pushed to the
                // handle.
                if (mode != System.Windows.Forms.ImeMode.NoControl)
                {
                    spreadImeHelper.SetImeStatus(mode, base.Handle);
                }
                // On the Disable-to-enabled transition, the live sentence mode may be captured
                // into CurrentImeSentenceMode and a parked real mode is restored. A real
                // activeImeSentenceMode is also refreshed from the IME when no mode is requested.
                if ((mode != System.Windows.Forms.ImeMode.Disable) && (imeMode == System.Windows.Forms.ImeMode.Disable))
                {
                    if (((this.CurrentImeSentenceMode == ImeSentenceMode.Inherit) && ((this.imeSentenceMode != ImeSentenceMode.Inherit) && (this.imeSentenceMode != ImeSentenceMode.NoControl))) || ((this.ActiveImeSentenceMode != ImeSentenceMode.Inherit) && (this.imeSentenceSaved != ImeSentenceMode.Inherit)))
                    {
                        this.CurrentImeSentenceMode = spreadImeHelper.GetImeSentenceMode(base.Handle);
                    }
                    if ((this.imeSentenceSaved != ImeSentenceMode.Inherit) && (this.imeSentenceSaved != ImeSentenceMode.NoControl))
                    {
                        spreadImeHelper.SetImeSentenceMode(base.Handle, this.imeSentenceSaved);
                    }
                    if ((this.activeImeSentenceMode != ImeSentenceMode.Inherit) && (this.activeImeSentenceMode != ImeSentenceMode.NoControl) && ((this.imeSentenceMode == ImeSentenceMode.NoControl) || (this.imeSentenceMode == ImeSentenceMode.Inherit)))
                    {
                        this.activeImeSentenceMode = spreadImeHelper.GetImeSentenceMode(base.Handle);
                    }
                }
                // An existing override is kept in step with the new mode; none is created while
                // focused.
                if (this.focusedImeOverride.HasValue)
                {
                    this.focusedImeOverride = new System.Windows.Forms.ImeMode?(mode);
                }
            }
            else
            {
                base.ImeModeBase = mode;
                this.focusedImeOverride = new System.Windows.Forms.ImeMode?(mode);
            }
        }

        protected override void OnImeModeChanged(EventArgs e)
        {
            // Change notifications reach the base, and through it ImeModeChanged handlers, only
            // while the ImeModeBase setter runs.
            if (this.isSettingImeMode)
            {
                base.OnImeModeChanged(e);
            }
        }

        private bool ShouldSerializeAccessibleDescription()
        {
            // The designer serializes AccessibleDescription only when it is non-null and
            // non-empty.
            return ((base.AccessibleDescription != null) && (base.AccessibleDescription.Length > 0));
        }

        [FpDescription("RalraNo.AllowEditorReservedLocations"), Browsable(true), DefaultValue(true), Category("Behavior")]
        public bool AllowEditorReservedLocations
        {
            get
            {
                // The value lives on spreadView; this control holds no copy of its own.
                return this.spreadView.AllowEditorReservedLocations;
            }
            set
            {
                this.spreadView.AllowEditorReservedLocations = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the child SpreadView automatically changes to 
        /// the IME MODE specified by ImeMode when it is focused.
        /// </summary>
        [FpDescription("RalraNo.AutoImeMode"), Browsable(true), DefaultValue(true), Category("Behavior")]
        public bool AutoImeMode
        {
            get
            {
                return this.spreadView.AutoImeMode;
            }
            set
            {
                this.spreadView.AutoImeMode = value;
            }
        }
        /// <summary>
        /// Occurs when the selection in a filter bar drop-down is changing.
        /// </summary>
        [FpDescription("RalraNo.FilterBarDropDownSelectionChanging")]
        public event FilterBarDropDownSelectionChangingEventHandler FilterBarDropDownSelectionChanging
        {
            add
            {
                // Subscription uses a compare-and-swap loop. The combined list is stored only if
                // the field still holds the list that was read, and if another thread replaced it
                // in between, the loop retries with the newer list. Removal and the other events
                // below use the same loop.
                FilterBarDropDownSelectionChangingEventHandler handler2 = this.filterBarSelectionChangingHandlers;
                FilterBarDropDownSelectionChangingEventHandler handler3;
                do
                {
                    handler3 = handler2;
                    FilterBarDropDownSelectionChangingEventHandler value2 = (FilterBarDropDownSelectionChangingEventHandler)Delegate.Combine(handler3, value);
                    handler2 = Interlocked.CompareExchange<FilterBarDropDownSelectionChangingEventHandler>(ref this.filterBarSelectionChangingHandlers, value2, handler3);
                }
                while (handler2 != handler3);
            }
            remove
            {
                FilterBarDropDownSelectionChangingEventHandler handler2 = this.filterBarSelectionChangingHandlers;
                FilterBarDropDownSelectionChangingEventHandler handler3;
                do
                {
                    handler3 = handler2;
                    FilterBarDropDownSelectionChangingEventHandler value2 = (FilterBarDropDownSelectionChangingEventHandler)Delegate.Remove(handler3, value);
                    handler2 = Interlocked.CompareExchange<FilterBarDropDownSelectionChangingEventHandler>(ref this.filterBarSelectionChangingHandlers, value2, handler3);
                }
                while (handler2 != handler3);
            }
        }
        internal void RaiseFilterBarSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
        {
            // A null list means no subscribers, so nothing is called.
            if (this.filterBarSelectionChangingHandlers != null)
            {
                this.filterBarSelectionChangingHandlers(sender, e);
            }
        }

        ManipulationModes IManipulationEvents.GetManipulationMode(Control control)
        {
            // Returns the same mode set for any control passed in: translation on both axes, rails
            // on both axes, scaling and translation inertia.
            return (ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.TranslateRailsX | ManipulationModes.TranslateRailsY | ManipulationModes.Scale | ManipulationModes.TranslateInertia);
        }

        void IManipulationEvents.OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            // IsEditFormulaActive, which IsTouchStatus reports, is set unless the touch lands on
            // the tab strip; a null hit result counts as off the tab strip.
            HitTestInformation information = this.HitTest(e.Position.X, e.Position.Y);
            if (information == null || information.TabStripInfo == null)
            {
                this.IsEditFormulaActive = true;
            }
            this.spreadView.OnManipulationStarting(e);
        }

        void IManipulationEvents.OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            // Once the manipulation has actually started, the flag is set regardless of where it
            // began.
            this.IsEditFormulaActive = true;
            this.spreadView.OnManipulationStarted(e);
        }

        void IManipulationEvents.OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            // Delta, inertia and completion go straight to spreadView with no handling here.
            this.spreadView.OnManipulationDelta(e);
        }

        void IManipulationEvents.OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e)
        {
            this.spreadView.OnInertiaStarting(e);
        }

        void IManipulationEvents.OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            this.spreadView.OnManipulationCompleted(e);
        }
        /// <summary>
        /// Occurs before the touch strip is opened.
        /// </summary>
        [FpDescription("RalraNo.TouchStripOpening")]
        public event EventHandler<TouchStripOpeningEventArgs> TouchStripOpening
        {
            add
            {
                EventHandler<TouchStripOpeningEventArgs> handler2 = this.touchStripOpeningHandlers;
                EventHandler<TouchStripOpeningEventArgs> handler3;
                do
                {
                    handler3 = handler2;
                    EventHandler<TouchStripOpeningEventArgs> eventArgs = (EventHandler<TouchStripOpeningEventArgs>)Delegate.Combine(handler3, value);
                    handler2 = Interlocked.CompareExchange<EventHandler<TouchStripOpeningEventArgs>>(ref this.touchStripOpeningHandlers, eventArgs, handler3);
                }
                while (handler2 != handler3);
            }
            remove
            {
                EventHandler<TouchStripOpeningEventArgs> handler2 = this.touchStripOpeningHandlers;
                EventHandler<TouchStripOpeningEventArgs> handler3;
                do
                {
                    handler3 = handler2;
                    EventHandler<TouchStripOpeningEventArgs> eventArgs = (EventHandler<TouchStripOpeningEventArgs>)Delegate.Remove(handler3, value);
                    handler2 = Interlocked.CompareExchange<EventHandler<TouchStripOpeningEventArgs>>(ref this.touchStripOpeningHandlers, eventArgs, handler3);
                }
                while (handler2 != handler3);
            }
        }

        protected virtual void OnTouchStripOpening(TouchStripOpeningEventArgs e)
        {
            if (this.touchStripOpeningHandlers != null)
            {
                // Handlers receive this control as sender; RaiseTouchStripOpening routes through
                // this virtual method, so an override sees every raise.
                this.touchStripOpeningHandlers(this, e);
            }
        }

        internal void RaiseTouchStripOpening(TouchStripOpeningEventArgs e)
        {
            this.OnTouchStripOpening(e);
        }

        [FpDescription("RalraNo.TouchDropDownScale"), Category("Behavior"), DefaultValue(1.5f)]
        public float TouchDropDownScale
        {
            get
            {
                return this.scaleFactor;
            }
            set
            {
                // Accepted values are 0 or the range 1 to 4 inclusive: 0.5 and 4.5 throw, while 0,
                // 1, 1.5 and 4 pass.
                if ((value < 1f && value != 0.0f) || value > 4f)
                {
                    throw new ArgumentOutOfRangeException("TouchDropDownScale", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.TouchDropDownScaleOutOfRange"));
                }
                // The change event fires only when the stored value actually changes, so setting
                // the same value twice raises it once.
                if (this.scaleFactor != value)
                {
                    this.scaleFactor = value;
                    this.RaiseTouchDropDownScaleChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Occurs after changing the drop down scale.
        /// </summary>
        [FpDescription("RalraNo.TouchDropDownScaleChanged")]
        public event EventHandler<EventArgs> TouchDropDownScaleChanged
        {
            add
            {
                EventHandler<EventArgs> handler2 = this.touchDropDownScaleChangedHandlers;
                EventHandler<EventArgs> handler3;
                do
                {
                    handler3 = handler2;
                    EventHandler<EventArgs> eventArgs = (EventHandler<EventArgs>)Delegate.Combine(handler3, value);
                    handler2 = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.touchDropDownScaleChangedHandlers, eventArgs, handler3);
                }
                while (handler2 != handler3);
            }
            remove
            {
                EventHandler<EventArgs> handler2 = this.touchDropDownScaleChangedHandlers;
                EventHandler<EventArgs> handler3;
                do
                {
                    handler3 = handler2;
                    EventHandler<EventArgs> eventArgs = (EventHandler<EventArgs>)Delegate.Remove(handler3, value);
                    handler2 = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.touchDropDownScaleChangedHandlers, eventArgs, handler3);
                }
                while (handler2 != handler3);
            }
        }

        protected virtual void OnTouchDropDownScaleChanged(EventArgs e)
        {
            if (this.touchDropDownScaleChangedHandlers != null)
            {
                this.touchDropDownScaleChangedHandlers(this, e);
            }
        }

        internal void RaiseTouchDropDownScaleChanged(EventArgs e)
        {
            this.OnTouchDropDownScaleChanged(e);
        }

        [Browsable(false)]
        public InputDeviceType InputDeviceType
        {
            get
            {
                // No tracker means no device information, so Mouse is reported; device types other
                // than Touch and Keyboard also map to Mouse.
                if (this.mouseTapStylusTracker == null)
                {
                    return FarPoint.Win.Spread.InputDeviceType.Mouse;
                }
                switch (this.mouseTapStylusTracker.DeviceType)
                {
                    case MessageDeviceType.Touch:
                        return FarPoint.Win.Spread.InputDeviceType.Touch;

                    case MessageDeviceType.Keyboard:
                        return FarPoint.Win.Spread.InputDeviceType.Keyboard;
                }
                return FarPoint.Win.Spread.InputDeviceType.Mouse;
            }
        }

        bool ITouchStatusProvider.IsTouchStatus
        {
            get
            {
                // Touch status is the IsEditFormulaActive flag that manipulation start sets.
                return this.IsEditFormulaActive;
            }
        }

        internal void ShowTouchStrip(Point position, int startOffset, int endOffset, TouchStripShowingArea showingArea, bool isActive, int distance, bool isPressed)
        {
            // The arguments are stored on clickTimer.Tag, and the header mouse-down waits until
            // the timer ticks; a second call before the tick replaces the stored state.
            this.clickTimer.Tag = new TouchState
            {
                ShowingArea = showingArea,
                EndOffset = endOffset,
                IsActive = isActive,
                Position = position,
                StartOffset = startOffset,
                Distance = distance,
                IsPressed = isPressed
            };
            this.clickTimer.Start();
        }

        internal void HideTouchStrip()
        {
            // Stopping before the tick drops the deferred mouse-down entirely.
            this.clickTimer.Stop();
        }

        private void OnTouchStripTimerTick(object sender, EventArgs e)
        {
            // Replays the stored arguments on the active view's HandleHeaderMouseDown, then stops
            // the timer so each ShowTouchStrip produces one replay.
            TouchState tag = (TouchState)this.clickTimer.Tag;
            this.GetActiveSpreadView().HandleHeaderMouseDown(tag.Position, tag.StartOffset, tag.EndOffset, tag.ShowingArea, tag.IsActive, tag.Distance, tag.IsPressed);
            this.clickTimer.Stop();
        }

        internal void OnTouchStripClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The closed strip is unhooked and forgotten, so a later SetTouchStrip starts with no
            // reference to it.
            if (this.touchStrip != null)
            {
                this.touchStrip.Closed -= new ToolStripDropDownClosedEventHandler(this.OnTouchStripClosed);
                this.touchStrip = null;
            }
            // touchStripPending survives only when the strip closed because the application was
            // clicked, it was already pending, and the pointer is over a grid area; every other
            // close clears it.
            if ((e.CloseReason != ToolStripDropDownCloseReason.AppClicked) || (!this.touchStripPending || !this.IsPointerOverGrid()))
            {
                this.touchStripPending = false;
            }
        }

        private bool IsPointerOverGrid()
        {
            // The mouse position is converted from screen to client coordinates; a point outside
            // the control's size is not over the grid.
            Point pt = this.PointToClient(System.Windows.Forms.Control.MousePosition);
            if (!new System.Drawing.Rectangle(new Point(0, 0), this.Size).Contains(pt))
            {
                return false;
            }
            HitTestInformation information = this.HitTest(pt.X, pt.Y);
            // A hit on any area other than headers, footers, viewport, corner or filter bars
            // counts as off the grid; a null hit result counts as on the grid.
            if ((((information != null) && (((information.Type != HitTestType.ColumnHeader) && (information.HitType != HitTestType.ColumnFooter)) && ((information.HitType != HitTestType.RowHeader) && (information.HitType != HitTestType.Viewport)))) && (((information.HitType != HitTestType.Corner) && (information.HitType != HitTestType.FilterCellBar)) && (information.HitType != HitTestType.FilterHeaderBar))))
            {
                return false;
            }
            return true;
        }

        internal void SetTouchStrip(SpreadTouchStrip strip)
        {
            // The old strip is unhooked before replacement so its Closed event no longer reaches
            // this control.
            if (this.touchStrip != null)
            {
                this.touchStrip.Closed -= new ToolStripDropDownClosedEventHandler(this.OnTouchStripClosed);
            }
            this.touchStrip = strip;
            if (this.touchStrip != null)
            {
                // Removing before adding keeps a single subscription when the same strip is passed
                // again.
                this.touchStrip.Closed -= new ToolStripDropDownClosedEventHandler(this.OnTouchStripClosed);
                this.touchStrip.Closed += new ToolStripDropDownClosedEventHandler(this.OnTouchStripClosed);
            }
        }

        [Browsable(false)]
        public TableStyleCollection TableStyleCollection
        {
            get
            {
                return this.tableStyles;
            }
            internal set
            {
                // Only an unowned collection is attached to this workbook, and an owned one is
                // used as is. Null is accepted and handed to every sheet.
                if ((value != null) && (value.Owner == null))
                {
                    value.AttachWorkbook(this.Workbook);
                }
                this.tableStyles = value;
                // Each sheet receives the same collection instance.
                foreach (SheetView view in this.Sheets)
                {
                    view.TableStyleCollection = value;
                }
            }
        }


        public TableStyle CreateTableStyle(string styleName, string sourceStyleName)
        {
            // The source style is resolved by name through GetTableStyle and copied under the new
            // name.
            return new TableStyle(styleName, this.GetTableStyle(sourceStyleName));
        }

        internal TableStyle GetTableStyle(string styleName)
        {
            // The lookup runs on the collection, which also receives this control along with the
            // name.
            return this.tableStyles.GetTableStyle(styleName, this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal void SuspendCheckProtectedStructure()
        {
            // Each Suspend raises the depth, and protection exceptions stay off until a matching
            // number of Resume calls bring it back to 0.
            this.protectedStructureDepth++;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal void ResumeCheckProtectedStructure()
        {
            this.protectedStructureDepth--;
            // Extra Resume calls are clamped at 0, so a later Suspend still takes effect at once.
            if (this.protectedStructureDepth < 0)
            {
                this.protectedStructureDepth = 0;
            }
        }

        internal bool ShouldCheckProtection()
        {
            // True means enforcement is switched off: while suspended or in the designer,
            // ThrowIfProtectedStructure does not throw.
            return ((this.protectedStructureDepth > 0) || this.DesignMode);
        }


        [DefaultValue(false), Browsable(false), FpDescription("RalraNo.IsProtectedStructure")]
        public bool IsProtectedStructure
        {
            get
            {
                // Structure counts as protected only when a workbook exists, its protection is not
                // None, and the LockStructure bit is set in Locks.
                return ((this.Workbook != null) && (this.Workbook.Protection != ProtectionMode.None) && (0 != (this.Workbook.Locks & WorkbookLocks.LockStructure)));
            }
        }

        internal void CheckProtectedStructure()
        {
            this.ThrowIfProtectedStructure(false);
        }

        internal void ThrowIfProtectedStructure(bool reset)
        {
            // Throws only when checks are not suspended, the structure is protected and
            // BypassProtection is off; reset selects the message used for reset operations.
            if (!this.ShouldCheckProtection() && (this.IsProtectedStructure && !this.BypassProtection))
            {
                if (reset)
                {
                    throw new Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ProtectedStructure_Reset"));
                }
                throw new Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ProtectedStructure"));
            }
        }

        internal byte[] LegacyPassword
        {
            get
            {
                return this.Workbook.GetLegacyPassword();
            }
        }

        /// <summary>
        /// Protects or unprotects the structure of the workbook.
        /// </summary>
        /// <param name="protect">
        /// true to protect the workbook structure; false to unprotect it.
        /// </param>
        /// <param name="password">
        /// The password used to protect or unprotect the workbook structure.
        /// </param>
        /// <returns>The result of the protect or unprotect operation.</returns>
        public bool SetProtect(bool protect, string password)
        {
            // Protecting locks only the structure; unprotecting passes the password to
            // Workbook.Unprotect and returns its result.
            if (protect)
            {
                return this.Workbook.Protect(WorkbookLocks.LockStructure, password);
            }
            return this.Workbook.Unprotect(password);
        }

        /// <summary>
        /// Adds custom functions by specific function.
        /// </summary>
        /// <param name="function"></param>
        public void AddCustomFunction(Function function)
        {
            // Custom functions are held by CalcFunctionResolver, and these four methods forward
            // add, remove, clear and lookup to it.
            this.CalcFunctionResolver.AddFunction(function);
        }

        /// <summary>
        /// Removes custom functions by specific function name.
        /// </summary>
        /// <param name="name"></param>
        public void RemoveCustomFunction(string name)
        {
            this.CalcFunctionResolver.RemoveFunction(name);
        }

        /// <summary>
        /// Clears All Custom Functions.
        /// </summary>
        public void ClearCustomFunctions()
        {
            this.CalcFunctionResolver.ClearFunctions();
        }

        /// <summary>
        /// Gets the custom function by specific name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Function GetCustomFunction(string name)
        {
            return this.CalcFunctionResolver.GetFunction(name);
        }
    }
}
