/*
 * Prints sheets to a printer, to a preview, or to PDF. PrintSheets chooses which sheets to print,
 * builds the shared print state and a PrintDocument, and for each sheet either counts pages for
 * printing or sends them through a PDF job; EndPrintJob then resets the shared state. PrintPage
 * takes one PrintPageEventArgs per page and keeps the current sheet, page, notes and cancel state
 * in instance fields between calls. It lays out the page rectangle only on a sheet's first page,
 * then draws and sets HasMorePages to continue or move to the next sheet. The margin helpers turn
 * printable areas and hard margins into offsets, and for PDF they fall back to NoPrinterSetting
 * when the printer query throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo
	{
		/// <summary>
		/// Each call prints one page. Progress lives in fields rather than locals: printSheetIndex
		/// chooses the sheet, currentPageIndex counts printed pages, isNewSheetPage marks a sheet's
		/// first page, and hasPendingNotes keeps notes pages coming. A printSheetIndex of -1 means
		/// there is nothing to print, so the job ends at once.
		/// </summary>
		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			if (printSheetIndex == -1)
			{
				e.HasMorePages = false;
				return;
			}
			System.Drawing.Printing.PageSettings pageSettings = e.PageSettings;
			bool excelCompatiblePrinting = Features.ExcelCompatiblePrinting;
			bool enhancePreview = LayoutCache.PrintInfo.EnhancePreview;

			var sheetView = Sheets[printSheetIndex];

			// A sheet with no page layouts and no notes start is skipped by moving to the next
			// sheet FindNextPrintSheet returns; if there is none, the job ends here.
			if (sheetView.PrintInfo.printState.Count + sheetView.PrintInfo.pageStartCache == 0)
			{
				int spreadIndex;
				if (FindNextPrintSheet(currentPrintSheet, ref PrintSheetIndex, out spreadIndex))
				{
					printSheetIndex = spreadIndex;
					sheetView = Sheets[printSheetIndex];
					// The orientation and m_ey settings are applied again for the newly chosen
					// sheet before anything is measured.
					pageSettings.Landscape = LayoutCache.GetSheetVisible(PrintSheetIndex);
					m_ey(pageSettings, sheetView.PrintInfo);
				}
				else
				{
					e.HasMorePages = false;
					return;
				}
			}

			int start = 1;
			int end = -1;
			PrinterSettings printerSettings = pageSettings.PrinterSettings;
			// With enhanced preview in an initialized job that has not been aborted, the full
			// range is used: start 1 with end -1, and -1 means no upper bound.
			if (isInitialized && !IsAbortRequested && enhancePreview)
			{
				start = 1;
				end = -1;
			}
			else
			{
				// When CurrentPageIndex is not -2 (the value EndPrintJob resets it to), the range
				// comes from the cache. Otherwise a PageRange job uses PageStart and PageEnd, and
				// every other type prints from 1 with no end. For example, PageRange with
				// PageStart 3 and PageEnd 5 gives start 3 and end 5.
				start = ((LayoutCache.CurrentPageIndex != -2) ? LayoutCache.CurrentPageIndex : ((LayoutCache.PrintInfo.PrintType != PrintType.PageRange) ? 1 : LayoutCache.PrintInfo.PageStart));
				end = ((LayoutCache.CurrentPageIndex != -2) ? LayoutCache.CurrentSheetIndex : ((LayoutCache.PrintInfo.PrintType != PrintType.PageRange) ? (-1) : LayoutCache.PrintInfo.PageEnd));
			}
			// currentPageIndex counts pages already printed, so it jumps to start - 1. For
			// example, start 3 sets both it and pageNumber to 2, and the first page drawn is
			// layout index 2.
			if (currentPageIndex < 0 || (start > 0 && currentPageIndex < start - 1))
			{
				currentPageIndex = start - 1;
				sheetView.PrintInfo.pageNumber = currentPageIndex;
			}
			global::CellLayoutCollection layouts = sheetView.PrintInfo.printState;
			if (layouts != null)
			{
				if (layouts.Count > 0)
				{
					// The counter is raised first, so the event receives the zero-based page. If
					// the handler returns true or cancelPrint is already set, a closing event with
					// the cancel flag is raised, and then the page and the job are cancelled.
					currentPageIndex++;
					if (RaisePrintDocumentWithFlag(printAction, true, currentPageIndex - 1, printPageCount, e.Cancel || cancelPrint, printSheetIndex) || cancelPrint)
					{
						RaisePrintDocumentWithFlag(printAction, false, currentPageIndex - 1, printPageCount, true, printSheetIndex);
						e.HasMorePages = false;
						e.Cancel = true;
						cancelPrint = true;
						return;
					}
				}
			}
			// Only a sheet's first page runs m_ex. Notes stay pending when they print at the end
			// and pageStartCache is positive.
			if (isNewSheetPage)
			{
				m_ex(pageSettings, Sheets[printSheetIndex]);
				hasPendingNotes = sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && sheetView.PrintInfo.pageStartCache > 0;
			}
			// Without layouts there is nothing to draw. The job ends and any abort request is
			// cleared, so the next job starts clean.
			if (sheetView.PrintInfo.printState == null)
			{
				e.HasMorePages = false;
				if (IsAbortRequested)
				{
					IsAbortRequested = false;
				}
				return;
			}
			LayoutCache.ClipRegion = e.PageBounds;
			// Wraps the page Graphics at 96 dpi. It is disposed on every path that follows: the
			// early return at the sheet switch and both branches at the end.
			GrapeCity.Spreadsheet.Win.SpreadWindowGraphics swg = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics, 96);
			bool pdfExport = IsPdfExport;
			GrapeCity.Spreadsheet.Worksheet ws = sheetView.Worksheet;
			// A page is drawn when pageNumber still indexes a layout and either enhanced preview
			// is on or the page lies within end. Otherwise the notes-at-end branch may print notes
			// instead.
			if (sheetView.PrintInfo.pageNumber < sheetView.PrintInfo.printState.Count && ((isInitialized && !IsAbortRequested && sheetView.PrintInfo.EnhancePreview) || (end < 0 || currentPageIndex <= end)))
			{
				RectangleF pageBounds = GetPrintableBounds(pageSettings);
				bool flag9 = pageSettings.Landscape;
				Rectangle rectangle4 = e.PageBounds;
				if (isNewSheetPage)
				{
					// The sheet's zoom replaces printScale only while this layout is computed, and
					// the old value is restored afterwards.
					float savedScale = printScale;
					printScale = sheetView.PrintInfo.EffectiveZoomFactor;
					int num = (int)Math.Round(pageBounds.X, MidpointRounding.AwayFromZero);
					int num2 = (int)Math.Round(pageBounds.Y, MidpointRounding.AwayFromZero);
					Rectangle result = ComputePrintRectangle(pageBounds, pageSettings, out var printingBounds);
					RectangleF rectangleF = printingBounds;
					Margins margins = pageSettings.Margins;
					// flag10 decides whether the printable origin is subtracted. It is true when
					// the control is not initialized, when the PrintDocument controller is not a
					// preview, or, for other senders, from a device capability query on the raw
					// hdc. GetHdc must be paired with ReleaseHdc before the Graphics is used
					// again.
					bool flag10 = !isInitialized;
					if (!flag10)
					{
						if (sender is PrintDocument printDocument)
						{
							flag10 = !printDocument.PrintController.IsPreview;
						}
						else
						{
							IntPtr hdc = e.Graphics.GetHdc();
							flag10 = VisualStyle.GetDeviceCaps(hdc, 2) == 2;
							e.Graphics.ReleaseHdc();
						}
					}
					if (flag10)
					{
						// The shift is the smaller of the computed origin and the printable
						// origin, converted from hundredths of an inch to 96-dpi pixels. For
						// example, pageBounds.X 25 becomes 0.25 in, which is 24 px, so with
						// result.X 25 the shift is 24.
						num = Math.Min(result.X, (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)pageBounds.X / 100.0, 96f), MidpointRounding.AwayFromZero));
						num2 = Math.Min(result.Y, (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)pageBounds.Y / 100.0, 96f), MidpointRounding.AwayFromZero));
						result.Offset(-num, -num2);
						rectangleF.Offset((0f - (float)num), (0f - (float)num2));
					}
					PrintPage(e.Graphics, result, sheetView);
					if (pdfExport)
					{
						bool alignMarginsHeaderFooter = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).PageSetup.AlignMarginsHeaderFooter;
						// With AlignMarginsHeaderFooter on, the left and right page margins become
						// pixel indents for the header and footer; otherwise both are 0. For
						// example, a margin of 100 hundredths becomes 96 px.
						int num3 = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels(((!alignMarginsHeaderFooter) ? 0 : margins.Left) / 100.0, 96f), MidpointRounding.AwayFromZero);
						int num4 = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels(((!alignMarginsHeaderFooter) ? 0 : margins.Right) / 100.0, 96f), MidpointRounding.AwayFromZero);
						// The header and footer distances are both reduced by the vertical shift
						// num2 and clamped at zero.
						int num5 = Math.Max(0, sheetView.PrintInfo.Margin.Header - num2);
						int num6 = Math.Max(0, sheetView.PrintInfo.Margin.Footer - num2);
						SetPrintRegions(rectangleF, sheetView, num3, num4, num5, num6);
					}
					// The page measures are indexed by pageNumber. The header Y is placed below
					// the title by that page's measure, minus the header height, plus
					// printOffsetRow2, and the footer shares the same Y. PDF always uses
					// headerRect and footerRect. Otherwise the first-page pair is used for page 0
					// when DifferentFirstPageHeaderFooter is set, and the odd-even pair for odd
					// zero-based pages (the 2nd, 4th and so on) when OddAndEvenPagesHeaderFooter
					// is set.
					List<float> list = GetPageMeasures(sheetView, false, false);
					if (list != null)
					{
						if (pdfExport)
						{
							sheetView.PrintInfo.headerRect.Y = sheetView.PrintInfo.titleRect.Y + sheetView.PrintInfo.titleRect.Height + list[sheetView.PrintInfo.pageNumber] - sheetView.PrintInfo.headerRect.Height + sheetView.PrintInfo.printOffsetRow2;
							sheetView.PrintInfo.footerRect.Y = sheetView.PrintInfo.headerRect.Y;
						}
						else if (ws.PageSetup.DifferentFirstPageHeaderFooter && sheetView.PrintInfo.pageNumber == 0)
						{
							sheetView.PrintInfo._ad.Y = sheetView.PrintInfo._bv.Y + sheetView.PrintInfo._bv.Height + list[sheetView.PrintInfo.pageNumber] - sheetView.PrintInfo._ad.Height + sheetView.PrintInfo.printOffsetRow2;
							sheetView.PrintInfo._ag.Y = sheetView.PrintInfo._ad.Y;
						}
						else if (ws.PageSetup.OddAndEvenPagesHeaderFooter && sheetView.PrintInfo.pageNumber % 2 == 1)
						{
							sheetView.PrintInfo._ae.Y = sheetView.PrintInfo._bw.Y + sheetView.PrintInfo._bw.Height + list[sheetView.PrintInfo.pageNumber] - sheetView.PrintInfo._ae.Height + sheetView.PrintInfo.printOffsetRow2;
							sheetView.PrintInfo._ah.Y = sheetView.PrintInfo._ae.Y;
						}
						else
						{
							sheetView.PrintInfo.headerRect.Y = sheetView.PrintInfo.titleRect.Y + sheetView.PrintInfo.titleRect.Height + list[sheetView.PrintInfo.pageNumber] - sheetView.PrintInfo.headerRect.Height + sheetView.PrintInfo.printOffsetRow2;
							sheetView.PrintInfo.footerRect.Y = sheetView.PrintInfo.headerRect.Y;
						}
					}
					printScale = savedScale;
				}
				// Runs for every page drawn in range, whether or not the layout above was
				// recomputed. It receives the orientation read before this page's changes.
				m_dv(swg, sheetView, e.Graphics, flag9);
			}
			else if (sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && hasPendingNotes)
			{
				// PrintSheetPage returns whether more notes remain, so notes pages repeat until it
				// returns false.
				hasPendingNotes = PrintSheetPage(e.Graphics, sheetView, false);
			}
			// RaisePrintAbort can set cancelPrint through the ref. Clearing isNewSheetPage keeps
			// the layout step to the first page of each sheet.
			RaisePrintAbort(ActiveView, ref cancelPrint);
			isNewSheetPage = false;
			// Stop once cancelled or once the last requested page is done. For example, with end
			// 5, the fifth page leaves currentPageIndex at 5 and the job ends.
			if (cancelPrint || (end >= 0 && currentPageIndex >= end))
			{
				e.HasMorePages = false;
				if (IsAbortRequested)
				{
					IsAbortRequested = false;
				}
			}
			else if (sheetView.PrintInfo.pageNumber >= sheetView.PrintInfo.printState.Count)
			{
				// The sheet's layouts are used up. Pending end notes keep the job going on this
				// sheet; otherwise the job moves to the next sheet or ends.
				if (sheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && hasPendingNotes)
				{
					e.HasMorePages = true;
				}
				else if (FindNextPrintSheet(currentPrintSheet, ref PrintSheetIndex, out var spreadIndex2))
				{
					// For the next sheet, caches are cleared and pageNumber goes back to 0 before
					// its page settings are applied. The method returns without raising the
					// end-of-page event for this page.
					isNewSheetPage = true;
					printSheetIndex = spreadIndex2;
					e.HasMorePages = true;
					sheetView = Sheets[printSheetIndex];
					sheetView.ClearPrintCaches();
					sheetView.PrintInfo.pageNumber = 0;
					pageSettings.Landscape = LayoutCache.GetSheetVisible(PrintSheetIndex);
					m_ey(pageSettings, sheetView.PrintInfo);
					swg.Dispose();
					return;
				}
				else
				{
					e.HasMorePages = false;
					if (IsAbortRequested)
					{
						IsAbortRequested = false;
					}
				}
			}
			else
			{
				e.HasMorePages = true;
			}
			// The end-of-page event is raised with the flag false. A true return or a pending
			// cancel stops the job and marks the page cancelled.
			if (sheetView.PrintInfo.printState != null && (RaisePrintDocumentWithFlag(printAction, false, currentPageIndex - 1, printPageCount, e.Cancel || cancelPrint, printSheetIndex) || cancelPrint))
			{
				e.HasMorePages = false;
				e.Cancel = true;
				cancelPrint = true;
				swg.Dispose();
			}
			else
			{
				swg.Dispose();
			}
		}

		/// <summary>
		/// Each edge is rounded away from zero before width and height are taken. For example, X
		/// 12.5 and Right 837.5 give 13 and 838, so the width is 825. In landscape, width and
		/// height are swapped. The unswapped-origin rectangle is returned as printingBounds, and
		/// m_ev's result, truncated, is returned.
		/// </summary>
		internal Rectangle ComputePrintRectangle(RectangleF printableArea, PageSettings pageSettings, out Rectangle printingBounds)
		{
			int num = (int)Math.Round(printableArea.X, MidpointRounding.AwayFromZero);
			int num2 = (int)Math.Round(printableArea.Y, MidpointRounding.AwayFromZero);
			int num3 = (int)Math.Round(printableArea.Right, MidpointRounding.AwayFromZero);
			int num4 = (int)Math.Round(printableArea.Bottom, MidpointRounding.AwayFromZero);
			int width2 = num3 - num;
			int height = num4 - num2;
			if (pageSettings.Landscape)
			{
				int width = width2;
				width2 = height;
				height = width;
			}
			printingBounds = new Rectangle(num, num2, width2, height);
			return Rectangle.Truncate(m_ev(printingBounds, pageSettings));
		}

		/// <summary>
		/// Shows a modal dialog for the sheet at printDialogSheetIndex, captioned with its job name
		/// and abort message. An OK result sets cancelPrint, which PrintPage and PrintSheets check
		/// between pages and sheets.
		/// </summary>
		internal void ShowPrintProgressDialog()
		{
			try
			{
				SheetView sheetView = Sheets[printDialogSheetIndex];
				dataCache = new global::PrintAbortDialog();
				dataCache.Text = sheetView.PrintInfo.JobName;
				dataCache.MessageLabel.Text = sheetView.PrintInfo.AbortMessage;
				if (dataCache.ShowDialog() == DialogResult.OK)
				{
					cancelPrint = true;
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
		}

		/// <summary>
		/// File.Create replaces an existing file. The finally block closes the file even when m_l
		/// throws partway through writing.
		/// </summary>
		private void SavePdfToFile(global::PdfPrintJob pdfh, string path)
		{
			Stream output = null;
			try
			{
				output = File.Create(path);
				pdfh.m_l(output);
			}
			finally
			{
				output?.Close();
			}
		}

		/// <summary>
		/// Only Override mode is checked. Each error is first passed to m_kv and is thrown only
		/// when m_kv returns false, so a handled error lets printing continue.
		/// </summary>
		private void ValidatePdfOutput(PrintInfo info)
		{
			switch (info.PdfWriteTo)
			{
			case PdfWriteTo.File:
				if (info.PdfFileName == null && info.PdfWriteMode == PdfWriteMode.Override)
				{
					Exception exception = new ArgumentNullException("PdfFileName");
					if (!m_kv(spreadView, false, EditError.None, -1, -1, exception.Message, exception, false))
					{
						throw exception;
					}
				}
				// Checked only when a name is set, so a null name is reported once.
				else if (info.PdfFileName.Length == 0 && info.PdfWriteMode == PdfWriteMode.Override)
				{
					Exception exception2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "PdfFileName");
					if (!m_kv(spreadView, false, EditError.None, -1, -1, exception2.Message, exception2, false))
					{
						throw exception2;
					}
				}
				break;
			case PdfWriteTo.Stream:
				if (info.PdfStream == null && info.PdfWriteMode == PdfWriteMode.Override)
				{
					Exception exception3 = new ArgumentNullException("PdfStream");
					if (!m_kv(spreadView, false, EditError.None, -1, -1, exception3.Message, exception3, false))
					{
						throw exception3;
					}
				}
				break;
			}
		}

		/// <summary>
		/// A null stream counts as open. Otherwise the stream counts as closed when reading Length
		/// throws an exception of any kind.
		/// </summary>
		private bool IsStreamClosed(Stream stream)
		{
			if (stream == null)
			{
				return false;
			}
			try
			{
				long length = stream.Length;
				return false;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Returns sheet indices in ascending order: visible sheets only, and with selectedOnly
		/// only those whose tab is selected. The result is empty when no sheet qualifies.
		/// </summary>
		internal int[] GetVisibleSheetIndices(bool selectedOnly)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < SheetCount; i++)
			{
				GrapeCity.Spreadsheet.IWorksheet worksheet = Sheets[i].Worksheet;
				if (worksheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible && (!selectedOnly || worksheet.View.TabSelected))
				{
					list.Add(i);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Allocates one entry per sheet in the layout cache and fills it from each sheet's
		/// PrintInfo. Frozen counts are stored only when ExcelCompatiblePrinting is off and are 0
		/// otherwise. PrintSheets calls this before it indexes these arrays by sheet.
		/// </summary>
		internal void InitializeRepeatHeaders()
		{
			bool flag = Features.ExcelCompatiblePrinting;
			int count = Sheets.Count;
			LayoutCache.RowBreaks = new int[count];
			LayoutCache.ColumnBreaks = new int[count];
			LayoutCache.RowStarts = new int[count];
			LayoutCache.ColumnStarts = new int[count];
			LayoutCache.ColumnWidths = new int[count];
			LayoutCache.RowHeights = new int[count];
			LayoutCache.DrawingObjects = new global::RTree<GrapeCity.Spreadsheet.Drawing.DrawingObject>[count];
			for (int i = 0; i < count; i++)
			{
				SheetView sheetView = Sheets[i];
				LayoutCache.RowBreaks[i] = sheetView.PrintInfo.RepeatColStart;
				LayoutCache.ColumnBreaks[i] = sheetView.PrintInfo.RepeatColEnd;
				LayoutCache.RowStarts[i] = sheetView.PrintInfo.RepeatRowStart;
				LayoutCache.ColumnStarts[i] = sheetView.PrintInfo.RepeatRowEnd;
				LayoutCache.ColumnWidths[i] = ((!flag) ? sheetView.FrozenRowCount : 0);
				LayoutCache.RowHeights[i] = ((!flag) ? sheetView.FrozenColumnCount : 0);
			}
		}

		/// <summary>
		/// Returns the total page count summed over the printed sheets, or -1 when a sheet reports
		/// -1. An entire-workbook job with firstSheet -1 loops over every sheet and merges PDF
		/// output. An entire-workbook job with a given sheet, or a selected-sheets job, loops once
		/// and passes the visible-index array to m_fa. Merged PDF is on when that array holds more
		/// than one sheet; for example, three visible sheets turn it on.
		/// </summary>
		private int PrintSheets(int firstSheet, bool pdfWrite)
		{
			pageRowBreaks = null;
			pageColumnBreaks = null;
			cancelPrint = false;
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			bool flag = false;
			int[] array = null;
			bool flag2 = false;
			int requestedSheet = firstSheet;
			int num5 = firstSheet;
			if (printArea == PrintArea.EntireWorkbook)
			{
				if (firstSheet == -1)
				{
					num3 = Sheets.Count;
					firstSheet = (num5 = 0);
					flag2 = true;
				}
				else
				{
					flag = true;
					array = GetVisibleSheetIndices(false);
					num3 = 1;
					flag2 = array.Length > 1;
				}
			}
			else
			{
				if (PrintSelectedSheetsOnly)
				{
					array = GetVisibleSheetIndices(true);
					flag = true;
					num3 = 1;
					num5 = (firstSheet = ActiveSheetIndex);
					flag2 = array.Length > 1;
				}
				else
				{
					num3 = 1;
				}
			}
			// Keeps the caller's firstSheet, because the modes above may rewrite it to 0 or to the
			// active sheet.
			printSheetSelection = requestedSheet;
			// Two PDF jobs collect pages across sheets in merged mode: pdfh for file output and
			// pdfh2 for stream output. text and stream hold the file and stream each one is
			// currently writing to.
			global::PdfPrintJob pdfh = new global::PdfPrintJob();
			global::PdfPrintJob pdfh2 = new global::PdfPrintJob();
			string text = string.Empty;
			Stream stream = null;
			if (LayoutCache == null)
			{
				LayoutCache = new global::PrintState();
			}
			InitializeRepeatHeaders();
			printDocument = new PrintDocument();
			IsPrinting = true;
			for (int i = firstSheet; i < firstSheet + num3 && !cancelPrint; i++)
			{
				// The cached PrintInfo is dropped, and this sheet's repeat settings are refreshed
				// before it is measured.
				LayoutCache.PrintInfo = null;
				SheetView sheetView = Sheets[i];
				LayoutCache.RowBreaks[i] = sheetView.PrintInfo.RepeatColStart;
				LayoutCache.ColumnBreaks[i] = sheetView.PrintInfo.RepeatColEnd;
				LayoutCache.RowStarts[i] = sheetView.PrintInfo.RepeatRowStart;
				LayoutCache.ColumnStarts[i] = sheetView.PrintInfo.RepeatRowEnd;
				try
				{
					sheetView.UpdateBestFitSpans();
					int num6 = sheetView.FrozenColumnCount;
					int num7 = sheetView.FrozenRowCount;
					// PDF is used when this is not already a PDF write, the sheet asks for
					// PrintToPdf, and it is either not a preview or the control is initialized.
					bool flag3 = !pdfWrite && (!sheetView.PrintInfo.Preview || isInitialized) && sheetView.PrintInfo.PrintToPdf;
					if (num6 != 0 || num7 != 0)
					{
						m_fu(sheetView, i, num7, num6);
					}
					if (ContainsSheet(sheetView))
					{
						if (flag3)
						{
							ValidatePdfOutput(sheetView.PrintInfo);
							isClipboardEnabled = true;
							// A negative count skips the sheet, and the finally block still resets
							// its print state.
							num2 = (flag ? m_fa(num5, true, printDocument, array) : m_eu(sheetView, true, printDocument));
							if (num2 < 0)
							{
								continue;
							}
							printDocument.DefaultPageSettings.Landscape = LayoutCache.GetSheetVisible(PrintSheetIndex);
							m_ey(printDocument.DefaultPageSettings, Sheets[printSheetOrder[PrintSheetIndex]].PrintInfo);
							if (flag2)
							{
								global::PdfPrintJob pdf = null;
								PdfWriteTo pdfWriteTo = sheetView.PrintInfo.PdfWriteTo;
								switch (pdfWriteTo)
								{
								// In Override mode, a change of file name first saves the pages
								// collected so far to the previous file. In other modes, the first
								// non-empty name is kept for the rest of the run, and a missing
								// name is reported through m_kv.
								case PdfWriteTo.File:
									pdf = pdfh;
									if (sheetView.PrintInfo.PdfWriteMode == PdfWriteMode.Override)
									{
										if (text != string.Empty && sheetView.PrintInfo.PdfFileName != text)
										{
											SavePdfToFile(pdf, text);
											text = string.Empty;
										}
										text = sheetView.PrintInfo.PdfFileName;
									}
									else if (text == null || text.Length == 0)
									{
										if (sheetView.PrintInfo.PdfFileName != null && sheetView.PrintInfo.PdfFileName.Length > 0)
										{
											text = sheetView.PrintInfo.PdfFileName;
										}
										else if (text == null)
										{
											Exception exception = new ArgumentNullException("PdfFileName");
											if (!m_kv(spreadView, false, EditError.None, -1, -1, exception.Message, exception, false))
											{
												throw exception;
											}
										}
										else if (text.Length == 0)
										{
											Exception exception2 = new ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "PdfFileName");
											if (!m_kv(spreadView, false, EditError.None, -1, -1, exception2.Message, exception2, false))
											{
												throw exception2;
											}
										}
									}
									break;
								case PdfWriteTo.Stream:
									pdf = pdfh2;
									if (sheetView.PrintInfo.PdfWriteMode == PdfWriteMode.Override)
									{
										// In Override mode, a different target stream makes the
										// job call m_m on the old stream before the new one
										// replaces it.
										if (stream != null && sheetView.PrintInfo.PdfStream != stream)
										{
											pdf.m_m(stream, false, true);
											stream = null;
										}
										stream = sheetView.PrintInfo.PdfStream;
									}
									else if (stream == null)
									{
										if (sheetView.PrintInfo.PdfStream != null)
										{
											stream = sheetView.PrintInfo.PdfStream;
										}
										else
										{
											Exception exception3 = new ArgumentNullException("PdfStream");
											if (!m_kv(spreadView, false, EditError.None, -1, -1, exception3.Message, exception3, false))
											{
												throw exception3;
											}
										}
									}
									break;
								}
								// The handlers are attached only for this run and detached
								// afterwards. Otherwise a shared job would call them again for
								// every later sheet.
								pdf.p_a = new global::EditCommitAction(printDocument.DefaultPageSettings);
								pdf.p_i = sheetView.PrintInfo.PdfSecurity;
								pdf.e_b += HandleBeginPrint;
								pdf.e_a += OnPrintPage;
								pdf.e_c += m_dw;
								pdf.m_j();
								pdf.m_i();
								if (stream != null && (object)pdf == pdfh2)
								{
									pdf.m_m(stream, false, false);
								}
								pdf.m_k();
								// A stream found closed is dropped, so later sheets and the final
								// flush do not use it.
								if (IsStreamClosed(stream))
								{
									stream = null;
								}
								pdf.e_b -= HandleBeginPrint;
								pdf.e_a -= OnPrintPage;
								pdf.e_c -= m_dw;
								printSheetIndex = i;
							}
							else
							{
								// Outside merged mode, each sheet gets its own job, which m_a or
								// m_b hands the sheet's own file name or stream.
								global::PdfPrintJob pdfHelper = new global::PdfPrintJob();
								pdfHelper.p_a = new global::EditCommitAction(printDocument.DefaultPageSettings);
								pdfHelper.e_b += HandleBeginPrint;
								pdfHelper.e_a += OnPrintPage;
								pdfHelper.e_c += m_dw;
								pdfHelper.p_i = sheetView.PrintInfo.PdfSecurity;
								printSheetIndex = i;
								if (sheetView.PrintInfo.pageStartCache > 0)
								{
									hasPendingNotes = true;
								}
								switch (sheetView.PrintInfo.PdfWriteTo)
								{
								case PdfWriteTo.File:
									pdfHelper.m_a(sheetView.PrintInfo.PdfFileName);
									break;
								case PdfWriteTo.Stream:
									pdfHelper.m_b(sheetView.PrintInfo.PdfStream);
									break;
								}
							}
							isClipboardEnabled = false;
						}
						else
						{
							num2 = (flag ? m_fa(num5, pdfWrite, printDocument, array) : m_eu(sheetView, pdfWrite, printDocument));
						}
						// -1 stops the whole run: EndPrintJob resets the shared state and -1 is
						// returned instead of the total.
						if (num2 == -1)
						{
							EndPrintJob();
							return num2;
						}
						num += num2;
					}
				}
				finally
				{
					// Runs for every sheet, including skipped sheets and sheets whose printing
					// threw.
					sheetView.ResetPrintState();
				}
			}
			EndPrintJob();
			// In merged mode, the last pending file is saved from pdfh, and m_n is called on pdfh2
			// when a stream is still held.
			if (flag2)
			{
				if (text != string.Empty)
				{
					SavePdfToFile(pdfh, text);
				}
				if (stream != null)
				{
					pdfh2.m_n();
				}
			}
			return num;
		}

		/// <summary>
		/// Shared print state is reset so the next job starts with the PrintType range and
		/// default paper. Runs at the end of every print job, also one that a sheet ended with -1.
		/// </summary>
		private void EndPrintJob()
		{
			IsPrinting = false;
			LayoutCache.OverrideVisible = null;
			LayoutCache.DefaultPaperSize = null;
			LayoutCache.DefaultPaperSource = null;
			LayoutCache.CurrentPageIndex = (LayoutCache.CurrentSheetIndex = -2);
			// The PrintDocument is kept while the control is initialized. Otherwise m_fi runs
			// before it is disposed and cleared.
			if (printDocument != null && !isInitialized)
			{
				m_fi();
				printDocument.Dispose();
				printDocument = null;
			}
		}

		/// <summary>
		/// Each page margin becomes the requested margin minus the printer's offset on that side,
		/// clamped at 0, so the two together match the request. For example, a left margin of 100
		/// with an offset of 25 gives 75.
		/// </summary>
		private void ApplyPrintMargins(PageSettings pageSettings, PrintInfo info, out int left, out int top)
		{
			GetPageMarginOffsets(pageSettings, info, out left, out top, out int right, out int bottom);
			pageSettings.Margins.Left = Math.Max(0, info.Margin.Left - left);
			pageSettings.Margins.Right = Math.Max(0, info.Margin.Right - right);
			pageSettings.Margins.Top = Math.Max(0, info.Margin.Top - top);
			pageSettings.Margins.Bottom = Math.Max(0, info.Margin.Bottom - bottom);
		}

		private void GetPageMarginOffsets(PageSettings pageSettings, PrintInfo info, out int left, out int top, out int right, out int bottom)
		{
			CalculateMarginOffsets(GetPrintableBounds(pageSettings), pageSettings.Landscape, pageSettings.Bounds, info, out left, out top, out right, out bottom);
		}

		/// <summary>
		/// Left and top are the rounded printable origin. Right and bottom are the gaps between the
		/// printable area and the page bounds, measured after width and height are swapped for
		/// landscape. For example, bounds 850×1100 with printable (25,25,800,1050) give 25 on every
		/// side. If the printer query throws, PDF jobs take the same values from NoPrinterSetting;
		/// all other jobs rethrow.
		/// </summary>
		private void CalculateMarginOffsets(RectangleF printableArea, bool landscape, Rectangle bounds, PrintInfo info, out int left, out int top, out int right, out int bottom)
		{
			try
			{
				int num = (int)Math.Round(printableArea.X, MidpointRounding.AwayFromZero);
				int num2 = (int)Math.Round(printableArea.Y, MidpointRounding.AwayFromZero);
				int num3 = (int)Math.Round(printableArea.Width, MidpointRounding.AwayFromZero);
				int num4 = (int)Math.Round(printableArea.Height, MidpointRounding.AwayFromZero);
				if (landscape)
				{
					int num5 = num3;
					num3 = num4;
					num4 = num5;
				}
				Rectangle rectangle = new Rectangle(num, num2, num3, num4);
				left = Convert.ToInt32(rectangle.X);
				top = Convert.ToInt32(rectangle.Y);
				right = bounds.Right - Convert.ToInt32(rectangle.Right);
				bottom = bounds.Bottom - Convert.ToInt32(rectangle.Bottom);
			}
			catch
			{
				if (info.PrintToPdf)
				{
					Rectangle rectangle2 = info.NoPrinterSetting.PrintableArea;
					int num6 = rectangle2.X;
					int num7 = rectangle2.Y;
					int num8 = rectangle2.Width;
					int num9 = rectangle2.Height;
					if (landscape)
					{
						int num10 = num8;
						num8 = num9;
						num9 = num10;
					}
					rectangle2 = new Rectangle(num6, num7, num8, num9);
					left = rectangle2.X;
					top = rectangle2.Y;
					right = info.NoPrinterSetting.Bounds.Right - rectangle2.Right;
					bottom = info.NoPrinterSetting.Bounds.Bottom - rectangle2.Bottom;
				}
				else
				{
					throw;
				}
			}
		}

		internal static RectangleF GetPrintableBounds(PageSettings pageSettings)
		{
			PaperSize paperSize = pageSettings.PaperSize;
			// A RawKind of 0 marks a paper size the printer does not list. Its area is built from
			// the page bounds, shrunk by the hard margins on each side and then swapped for
			// landscape.
			if (paperSize.RawKind != 0)
			{
				return pageSettings.PrintableArea;
			}
			RectangleF result = pageSettings.Bounds;
			int num = SpreadView.ToPixels(pageSettings.HardMarginX);
			int num2 = SpreadView.ToPixels(pageSettings.HardMarginY);
			result.Inflate(-num, -num2);
			if (pageSettings.Landscape)
			{
				float width = result.Width;
				float height = result.Height;
				result = new RectangleF(result.X, result.Y, height, width);
			}
			return result;
		}

		/// <summary>
		/// With a document, the document's default page settings supply the printable area and
		/// bounds. Without one, pageRectangle serves as the printable area, the bounds and the
		/// starting print rectangle, and the orientation comes from PrintInfo.
		/// </summary>
		private bool ComputePageLayout(global::CellPaintingContext context, Graphics graphics, SheetView sheetView, PrintInfo printInfo, PrintDocument document, Rectangle pageRectangle, bool alignMargins, ref RectangleF printRectangle, ref RectangleF clipRectangle, ref int pageWidth, ref int pageHeight, bool renderFlag, bool useGivenRectangle = true)
		{
			if (document != null)
			{
				return LayoutPageContent(context, graphics, sheetView, printInfo, document, GetPrintableBounds(document.DefaultPageSettings), document.DefaultPageSettings.Landscape, document.DefaultPageSettings.Bounds, pageRectangle, alignMargins, ref printRectangle, ref clipRectangle, ref pageWidth, ref pageHeight, renderFlag, useGivenRectangle);
			}
			printRectangle = pageRectangle;
			return LayoutPageContent(context, graphics, sheetView, printInfo, null, pageRectangle, printInfo.Orientation == PrintOrientation.Landscape, pageRectangle, pageRectangle, alignMargins, ref printRectangle, ref clipRectangle, ref pageWidth, ref pageHeight, renderFlag, useGivenRectangle);
		}

		private bool LayoutPageContent(global::CellPaintingContext context, Graphics graphics, SheetView sheetView, PrintInfo printInfo, PrintDocument document, RectangleF printableArea, bool landscape, Rectangle pageBounds, Rectangle pageRectangle, bool alignMargins, ref RectangleF printRectangle, ref RectangleF clipRectangle, ref int pageWidth, ref int pageHeight, bool renderFlag, bool useGivenRectangle = true)
		{
			bool pdfExport = IsPdfExport;
			int left = 0;
			int top = 0;
			int right = 0;
			int bottom = 0;
			CalculateMarginOffsets(printableArea, landscape, pageBounds, printInfo, out left, out top, out right, out bottom);
			// When useGivenRectangle is false, printRectangle is rebuilt from the margins. With a
			// document, the margins are written into its page settings. pageWidth adds the left
			// offset twice plus both margins, converted to 96-dpi pixels. For example, offset 25
			// and margins 75 and 75 give 200 hundredths, which is 192 px; pageHeight is built the
			// same way.
			if (!useGivenRectangle)
			{
				int num = printInfo.Margin.Left;
				int num2 = printInfo.Margin.Top;
				if (document != null)
				{
					ApplyPrintMargins(document.DefaultPageSettings, printInfo, out var appliedLeft, out var appliedTop);
					printRectangle = ComputePrintRectangle(printableArea, document.DefaultPageSettings, out var printingBounds);
					num = left + document.DefaultPageSettings.Margins.Left;
					int num3 = num + left + document.DefaultPageSettings.Margins.Right;
					num2 = top + document.DefaultPageSettings.Margins.Top;
					int num4 = num2 + top + document.DefaultPageSettings.Margins.Bottom;
					pageWidth = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)num3 / 100.0, 96f), MidpointRounding.AwayFromZero);
					pageHeight = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)num4 / 100.0, 96f), MidpointRounding.AwayFromZero);
				}
				else
				{
					// Without a document, the requested margins minus the portrait offsets,
					// clamped at 0, inset the rounded printable area. The width and height never
					// go below 0.
					CalculateMarginOffsets(printableArea, false, pageBounds, printInfo, out var offsetLeft, out var offsetTop, out var offsetRight, out var offsetBottom);
					int num5 = Math.Max(0, num - offsetLeft);
					int num6 = Math.Max(0, num2 - offsetTop);
					int num7 = Math.Max(0, printInfo.Margin.Right - offsetRight);
					int num8 = Math.Max(0, printInfo.Margin.Bottom - offsetBottom);
					int x = (int)Math.Round(printableArea.X, MidpointRounding.AwayFromZero);
					int y = (int)Math.Round(printableArea.Y, MidpointRounding.AwayFromZero);
					int num9 = (int)Math.Round(printableArea.Right, MidpointRounding.AwayFromZero);
					int num10 = (int)Math.Round(printableArea.Bottom, MidpointRounding.AwayFromZero);
					x += num5;
					y += num6;
					num9 -= num7;
					num10 -= num8;
					printRectangle = new RectangleF(x, y, Math.Max(num9 - x, 0), Math.Max(0, num10 - y));
				}
			}
			PrintPage(graphics, printRectangle, sheetView);
			if (pdfExport)
			{
				int num11;
				int num12;
				if (alignMargins)
				{
					int val;
					int val2;
					if (document != null)
					{
						val = document.DefaultPageSettings.Margins.Left;
						val2 = document.DefaultPageSettings.Margins.Right;
					}
					else
					{
						CalculateMarginOffsets(printableArea, false, pageBounds, printInfo, out var offsetLeft, out var offsetTop, out var offsetRight, out var offsetBottom);
						val = Math.Max(0, printInfo.Margin.Left - offsetLeft);
						val2 = Math.Max(0, printInfo.Margin.Right - offsetRight);
					}
					num11 = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)val / 100.0, 96f), MidpointRounding.AwayFromZero);
					num12 = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)val2 / 100.0, 96f), MidpointRounding.AwayFromZero);
				}
				else
				{
					num11 = (num12 = 0);
				}
				// The header and footer distances are both reduced by the top offset converted to
				// 96-dpi pixels and clamped at zero.
				int num15 = Math.Max(0, sheetView.PrintInfo.Margin.Header - (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)top / 100.0, 96f), MidpointRounding.AwayFromZero));
				int num16 = Math.Max(0, sheetView.PrintInfo.Margin.Footer - (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((double)top / 100.0, 96f), MidpointRounding.AwayFromZero));
				SetPrintRegions(printableArea, sheetView, num11, num12, num15, num16);
			}
			// The result comes from m_cx, which runs after m_cw with the same context.
			m_cw(context, sheetView);
			bool result = m_cx(context, renderFlag);
			return result;
		}
	}
}
