/*
 * Drives printing of the control's sheets and a few related services: showing online help, loading
 * plugin cell types, closing the abort dialog and checking PDF output settings. BeginPrintSheet
 * and PrintQueuedSheets start printing on a suitable thread: through Invoke from another thread,
 * directly when a handle exists, or else on a worker thread. OnPrintPage then runs once per page
 * and moves on to the next printable sheet when one runs out of pages. OnEndPrint resets each
 * sheet's print state, raises the end and cancel events and closes the abort dialog. These members
 * share fields such as printSheetIndex, hoverIndex (a running page counter), IsPrintCancelled,
 * IsLayoutSuspended2, abortDialog and printQueue.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Diagnostics;
	using System.Collections;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Threading;
	using System.Drawing.Drawing2D;
	using System.Runtime.CompilerServices;

	public partial class RalraNo : Control, ISerializeSupport, FarPoint.Win.Spread.ISerializeSettings, FarPoint.Win.Spread.ISerializeStyles, 
		FarPoint.Win.Spread.ISerializeData, FarPoint.Win.Spread.ISerializePresentation2, FarPoint.Win.Spread.ISerializePresentation, FarPoint.Win.Spread.IInternalCommunication, 
		ISupportInitialize, FarPoint.Win.ISerializeSupport3, FarPoint.Win.Spread.ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls,
		FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		/// <summary>
		/// Builds a help address and opens it with the shell. With no helpUrl, the address comes
		/// from a resource string. A non-empty rsTopicSuffixKey replaces topic with the resource
		/// string under that key. Any failure to launch is ignored.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public static void DisplayHelp(object owner, string topic, string rsTopicSuffixKey = null, string helpUrl = null)
		{
			if (string.IsNullOrEmpty(helpUrl))
			{
				helpUrl = global::SpreadResources.ResourceStrings2.GetString("Spread_Online_Help_Url");
			}
			if (!string.IsNullOrEmpty(rsTopicSuffixKey))
			{
				topic = global::SpreadResources.ResourceStrings2.GetString(rsTopicSuffixKey);
			}
			// An empty topic falls back to the overview page, so a base of "x/" with no topic
			// gives "x/overview.html".
			helpUrl = $"{helpUrl}{(string.IsNullOrEmpty(topic) ? "overview.html" : topic)}";
			try
			{
				System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(helpUrl)
				{
					UseShellExecute = true
				};
				System.Diagnostics.Process.Start(processStartInfo);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handles the end of a print job. It clears the cached paging state of every sheet listed
		/// in PageSheetIndexes so the next job starts from page 0, then restores the document's
		/// default page settings and clears IsPrinting.
		/// </summary>
		private void OnEndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			int[] sheetIndexes = PageSheetIndexes;
			// Each sheet named by PageSheetIndexes is reset.
			for (int i = 0; i < sheetIndexes.Length; i++)
			{
				SheetView sheetView = Sheets[sheetIndexes[i]];
				sheetView.ClearMeasureCaches();
				sheetView.PrintInfo.CapturePrintingZoom();
				sheetView.PrintInfo.currentPageIndex = 0;
				sheetView.PrintInfo.useBestFitCols = false;
				sheetView.PrintInfo.ColumnHeaderBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.SpanBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.PrintableBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.HeaderAreaBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.FirstPageBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.SheetBounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
				sheetView.PrintInfo.CurrentColumn = 0;
				sheetView.PrintInfo.CurrentRow = 0;
				sheetView.PrintInfo.RowsOnPage = 0;
				sheetView.PrintInfo.ColumnsOnPage = 0;
				sheetView.PrintInfo.col1 = 0;
				sheetView.PrintInfo.row1 = 0;
				sheetView.PrintInfo.col2 = 0;
				sheetView.PrintInfo.row2 = 0;
				sheetView.PrintInfo.tempCol1 = 0;
				sheetView.PrintInfo.tempRow1 = 0;
				sheetView.PrintInfo.currentCol = 0;
				sheetView.PrintInfo.drawingObjects = null;
				sheetView.PrintInfo.totalPages = 0;
				// These three fields belong to the control, not the sheet, so they end up the same
				// whatever the sheet count, as long as at least one sheet is listed.
				HasPdfSplitPages = false;
				lastClickRow = -1;
				lastClickColumn = -1;
				sheetView.PrintInfo.HeaderOffset = 0f;
				sheetView.PrintInfo.FooterOffset = 0f;
				// Outside Excel layout, the page region rectangles and content sizes are also
				// cleared.
				if (!IsExcelLayout)
				{
					sheetView.PrintInfo.PaperBounds = (sheetView.PrintInfo.PageBodyBounds = (sheetView.PrintInfo.FooterAreaBounds = (sheetView.PrintInfo.EvenPageBounds = (sheetView.PrintInfo.HeaderBodyBounds = (sheetView.PrintInfo.HeaderBodyBounds = System.Drawing.RectangleF.Empty)))));
					sheetView.PrintInfo.ContentWidth = 0f;
					sheetView.PrintInfo.SpreadBounds = (sheetView.PrintInfo.PageMarginBounds = (sheetView.PrintInfo.ContentBounds = (sheetView.PrintInfo.OddPageBounds = (sheetView.PrintInfo.FooterBodyBounds = (sheetView.PrintInfo.HeaderBodyBounds = System.Drawing.RectangleF.Empty)))));
					sheetView.PrintInfo.ContentHeight = 0f;
				}
			}
			// Chooses the sheet whose print session decides event raising. A set FirstPrintSheet
			// (not -1) wins; otherwise sheet 0 is used for EntireWorkbook and the active sheet for
			// other print areas.
			int sheetIndex = ((FirstPrintSheet != -1) ? FirstPrintSheet : ((printArea != FarPoint.Win.Spread.PrintArea.EntireWorkbook) ? ActiveSheetIndex : 0));
			FarPoint.Win.Spread.SheetView sheetView2 = Sheets[sheetIndex];
			bool cancelled = e.Cancel || IsPrintCancelled;
			// End events need a print session. For a preview they are raised only once a first
			// page has been printed.
			bool raiseEvents = sheetView2.PrintInfo.printSession != null && (e.PrintAction != System.Drawing.Printing.PrintAction.PrintToPreview || hasPrintedFirstPage);
			if (raiseEvents)
			{
				// hoverIndex - 1 is the zero-based index of the last page emitted. The handler's
				// return value replaces e.Cancel.
				e.Cancel = RaisePrintDocument(currentPrintAction, PrintDocumentEventType.EndPrintDocument, currentPrintPass, hoverIndex - 1, cancelled, cachedActiveRow);
			}
			if (e.Cancel)
			{
				RaisePrintCancelled(ActiveView);
			}
			// skipAbortMessage suppresses the closing message even when events are raised.
			if (raiseEvents && !skipAbortMessage)
			{
				RaisePrintMessageBox(ActiveView, sheetView2.PrintInfo.AbortMessage, cachedActiveRow, false, e.PrintAction == System.Drawing.Printing.PrintAction.PrintToPreview);
			}
			// When an abort was requested, the dialog is closed on its own thread and the field is
			// dropped. Otherwise SafeAbort closes it but leaves the field set, and any error is
			// shown in a message box.
			if (abortRequested)
			{
				if (abortDialog != null)
				{
					try
					{
						// Close must run on the dialog's UI thread. A dialog already disposed, or
						// a thread that has ended, raises an exception that is ignored here.
						if (abortDialog.InvokeRequired)
						{
							abortDialog.Invoke(new MethodInvoker(abortDialog.Close));
						}
						else
						{
							abortDialog.Close();
						}
					}
					catch (ObjectDisposedException)
					{
					}
					catch (InvalidAsynchronousStateException)
					{
					}
					abortDialog = null;
				}
			}
			else
			{
				try
				{
					SafeAbort(this);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			IsPrintCancelled = false;
			// Undoes the layout suspension counted while the job ran.
			if (IsLayoutSuspended2)
			{
				AdjustSuspendCount(false);
			}
			// Event handlers stay attached only when KeepPrintDocument is set, so the document can
			// be reused.
			if (!KeepPrintDocument && printDocument != null)
			{
				UnsubscribePrintEvents();
			}
			if (printDocument != null)
			{
				printDocument.DefaultPageSettings.Landscape = PageState.IsCustomPaper;
				printDocument.DefaultPageSettings.PaperSize = PageState.PaperSize;
				printDocument.DefaultPageSettings.PaperSource = PageState.PaperSource;
			}
			IsPrinting = false;
		}

		/// <summary>
		/// Gathers plugin cell-type settings. The assembly list starts with one built-in name and
		/// adds the AssemblyName attribute of each child of /configuration/Plugins in the designer
		/// config file next to the startup path. Exported types with a matching interface are
		/// created and returned. Errors while reading the config, or anywhere outside the
		/// per-assembly handlers, return null rather than an empty list.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public static System.Collections.ArrayList LoadInputManPluginCellType()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			try
			{
				System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
				list.Add("GrapeCity.Win.PluginInputMan");
				try
				{
					System.Configuration.ConfigXmlDocument configXmlDocument = new System.Configuration.ConfigXmlDocument();
					// With no resolver, loading the config resolves no external DTDs or entities.
					configXmlDocument.XmlResolver = null;
					string startupPath = Convert.ToString(System.Windows.Forms.Application.StartupPath);
					if (System.IO.File.Exists(startupPath + "/FarPoint.Win.Spread.Design.dll.config"))
					{
						configXmlDocument.Load(startupPath + "/FarPoint.Win.Spread.Design.dll.config");
						System.Xml.XmlNode xmlNode = configXmlDocument.DocumentElement.SelectSingleNode("/configuration/Plugins");
						if (xmlNode != null && xmlNode.HasChildNodes)
						{
							for (int i = 0; i <= xmlNode.ChildNodes.Count - 1; i++)
							{
								System.Xml.XmlNode xmlNode2 = xmlNode.ChildNodes[i];
								if (xmlNode2 != null)
								{
									// A child node without an AssemblyName attribute makes this
									// throw, so the whole method returns null.
									string item = Convert.ToString(xmlNode2.Attributes["AssemblyName"].Value);
									list.Add(item);
								}
							}
						}
					}
				}
				catch (Exception)
				{
					return null;
				}
				for (int j = 0; j <= list.Count - 1; j++)
				{
					string assemblyName = Convert.ToString(list[j]);
					System.Reflection.Assembly assembly = null;
					try
					{
						// Loading by display name comes first, with a partial-name load as
						// fallback. An assembly that fails both, or loads as null, is skipped.
						assembly = System.Reflection.Assembly.Load(assemblyName);
					}
					catch (Exception)
					{
						try
						{
							assembly = System.Reflection.Assembly.LoadWithPartialName(assemblyName);
						}
						catch (Exception)
						{
							continue;
						}
					}
					if (assembly == null)
					{
						continue;
					}
					System.Type[] exportedTypes = assembly.GetExportedTypes();
					for (int k = 0; k <= exportedTypes.Length - 1; k++)
					{
						System.Type type = exportedTypes[k];
						System.Type[] interfaces = type.GetInterfaces();
						for (int l = 0; l <= interfaces.Length - 1; l++)
						{
							System.Type interfaceType = interfaces[l];
							// Matching is by substring of the interface's full name, not by type
							// identity.
							if (interfaceType != null && interfaceType.FullName != null && interfaceType.FullName.IndexOf("FarPoint.Win.Spread.CellType.IPluginCellTypeSetting") >= 0)
							{
								FarPoint.Win.Spread.CellType.IPluginCellTypeSetting pluginCellTypeSetting = null;
								try
								{
									// Creation is first tried by assembly name, then from the
									// assembly's file location. A type that cannot be created
									// either way is left out.
									pluginCellTypeSetting = (FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)Activator.CreateInstance(assemblyName, type.FullName).Unwrap();
								}
								catch (Exception)
								{
									try
									{
										pluginCellTypeSetting = (FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)Activator.CreateInstanceFrom(assembly.Location, type.FullName).Unwrap();
									}
									catch (Exception)
									{
									}
								}
								if (pluginCellTypeSetting != null)
								{
									arrayList.Add(pluginCellTypeSetting);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
			return arrayList;
		}

		/// <summary>
		/// Closes the abort dialog of the given control, not of this instance, marshalling to the
		/// dialog's thread when needed. The abortDialog field is left as it was.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SafeAbort(FarPoint.Win.Spread.RalraNo spread)
		{
			if (spread.abortDialog != null)
			{
				try
				{
					if (spread.abortDialog.InvokeRequired)
					{
						spread.abortDialog.Invoke(new MethodInvoker(spread.abortDialog.Close));
					}
					else
					{
						spread.abortDialog.Close();
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (InvalidAsynchronousStateException)
				{
				}
			}
		}

		/// <summary>
		/// Prints one sheet without the second PrintSheets option. It is the Invoke target for
		/// PrintQueuedSheets.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SafePrint(FarPoint.Win.Spread.RalraNo spread, int sheet)
		{
			spread.PrintSheets(sheet, false);
		}

		/// <summary>
		/// Private wrapper around SafePrint, used as the Invoke target by BeginPrintSheet.
		/// </summary>
		private void PrintSheetSafely(FarPoint.Win.Spread.RalraNo spread, int sheet)
		{
			SafePrint(spread, sheet);
		}

		/// <summary>
		/// Worker-thread entry point. state must be an object array of the control and a sheet
		/// index. If printing created the window handle, the handle is destroyed afterwards so the
		/// control returns to having none. Errors while destroying it are ignored.
		/// </summary>
		private void PrintSheetThreadProc(object state)
		{
			object[] args = (object[])state;
			FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)args[0];
			int sheet = (int)args[1];
			bool isHandleCreated = ralraNo.IsHandleCreated;
			ralraNo.PrintSheets(sheet, false);
			if (!isHandleCreated && ralraNo.IsHandleCreated)
			{
				try
				{
					ralraNo.DestroyHandle();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Same as PrintSheetThreadProc, but also removes the printed sheet. The index must still
		/// name the same sheet after printing for the right one to be removed.
		/// </summary>
		private void RemoveSheetThreadProc(object state)
		{
			object[] args = (object[])state;
			FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)args[0];
			int sheet = (int)args[1];
			bool isHandleCreated = ralraNo.IsHandleCreated;
			ralraNo.PrintSheets(sheet, false);
			ralraNo.Sheets.RemoveAt(sheet);
			if (!isHandleCreated && ralraNo.IsHandleCreated)
			{
				try
				{
					ralraNo.DestroyHandle();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Prints printSheetIndex by one of three routes: Invoke when called off the UI thread,
		/// directly when a handle exists, or on a new worker thread when there is no handle. That
		/// worker thread is not joined, so this can return before printing finishes.
		/// </summary>
		internal void BeginPrintSheet()
		{
			try
			{
				// IsLayoutSuspended2 stays set until OnPrintPage finishes the last page;
				// OnEndPrint then adjusts the suspend count.
				IsLayoutSuspended2 = true;
				abortRequested = false;
				if (InvokeRequired)
				{
					Invoke(new SheetRemovalHandler(PrintSheetSafely), new object[2] { this, printSheetIndex });
				}
				else if (IsHandleCreated)
				{
					PrintSheets(printSheetIndex, false);
				}
				else
				{
					ParameterizedThreadStart start = new ParameterizedThreadStart(PrintSheetThreadProc);
					System.Threading.Thread thread = new System.Threading.Thread(start);
					thread.Start(new object[2] { this, printSheetIndex });
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Prints queued sheets in order. Each index is peeked, printed, then dequeued, so it stays
		/// in the queue while it prints. The lock is held only around queue access, and the count
		/// is read again after each dequeue, so sheets added meanwhile are printed too. For
		/// example, a queue of 2 then 5 prints 2, dequeues to a count of 1, prints 5 and returns at
		/// a count of 0.
		/// </summary>
		internal void PrintQueuedSheets()
		{
			int count = 0;
			int sheet = -1;
			try
			{
				lock (printQueue)
				{
					count = printQueue.Count;
					if (count == 0)
					{
						return;
					}
				}
				while (count > 0)
				{
					sheet = printQueue.Peek();
					abortRequested = false;
					if (InvokeRequired)
					{
						Invoke(new SheetRemovalHandler(SafePrint), new object[2] { this, sheet });
					}
					else if (IsHandleCreated)
					{
						PrintSheets(sheet, false);
					}
					else
					{
						ParameterizedThreadStart start = new ParameterizedThreadStart(PrintSheetThreadProc);
						System.Threading.Thread thread = new System.Threading.Thread(start);
						thread.Start(new object[2] { this, sheet });
						// Joining makes sheets print one after another even on worker threads.
						thread.Join();
					}
					lock (printQueue)
					{
						printQueue.Dequeue();
						count = printQueue.Count;
						if (count == 0)
						{
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// After any failure the error is shown and the rest of the queue is discarded.
				MessageBox.Show(ex.Message, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				lock (printQueue)
				{
					printQueue.Clear();
					return;
				}
			}
		}

		internal void ClearPrintState()
		{
		}

		/// <summary>
		/// Closes an open preview dialog when the owner form closes.
		/// </summary>
		private void OnOwnerFormClosing(object sender, CancelEventArgs e)
		{
			if (printPreviewDialog != null)
			{
				printPreviewDialog.Close();
			}
		}

		/// <summary>
		/// Handles one page of the print document per call and sets HasMorePages. It also moves
		/// printSheetIndex to the next printable sheet when the current one is done. Per-page begin
		/// and end events can cancel the job, and hoverIndex counts the pages emitted, one-based.
		/// </summary>
		private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// -1 means no sheet is selected, so the job ends at once.
			if (printSheetIndex == -1)
			{
				e.HasMorePages = false;
				return;
			}
			PageSettings pageSettings = e.PageSettings;
			bool enhancePreview = PageState.PrintInfo.EnhancePreview;
			FarPoint.Win.Spread.SheetView sheetView = Sheets[printSheetIndex];
			// A session with no entries and no pending row is skipped by moving to the next
			// printable sheet before drawing. If there is none, the job ends.
			if (sheetView.PrintInfo.printSession != null && sheetView.PrintInfo.printSession.Count + sheetView.PrintInfo.currentRow == 0)
			{
				if (FindNextPrintSheet(PrintSheetCount, ref CurrentPrintPage, out var nextSheet))
				{
					printSheetIndex = nextSheet;
					sheetView = Sheets[printSheetIndex];
					pageSettings.Landscape = PageState.GetSheetVisible(CurrentPrintPage);
					ApplyPaperSettings(pageSettings, sheetView.PrintInfo);
				}
				else
				{
					e.HasMorePages = false;
					return;
				}
			}
			int pageStart = 1;
			int pageEnd = -1;
			// A kept document with enhanced preview and no suspension always covers every page:
			// start 1, end -1 (no limit).
			if (KeepPrintDocument && !IsLayoutSuspended2 && enhancePreview)
			{
				pageStart = 1;
				pageEnd = -1;
			}
			else
			{
				// CurrentPageIndex -2 means the range comes from PrintInfo: PageStart to PageEnd
				// for PageRange, else 1 to -1. Any other value gives the start and uses
				// CurrentSheetIndex as the end. For example, PageRange 3 to 5 prints pages 3, 4
				// and 5.
				pageStart = ((PageState.CurrentPageIndex == -2) ? ((PageState.PrintInfo.PrintType == FarPoint.Win.Spread.PrintType.PageRange) ? PageState.PrintInfo.PageStart : 1) : PageState.CurrentPageIndex);
				pageEnd = ((PageState.CurrentPageIndex == -2) ? ((PageState.PrintInfo.PrintType == FarPoint.Win.Spread.PrintType.PageRange) ? PageState.PrintInfo.PageEnd : (-1)) : PageState.CurrentSheetIndex);
			}
			// Moves the counter to just before the range start. With start 3 it becomes 2, and the
			// first page printed raises it to 3.
			if (hoverIndex < 0 || (pageStart > 0 && hoverIndex < pageStart - 1))
			{
				hoverIndex = pageStart - 1;
				sheetView.PrintInfo.currentPageIndex = hoverIndex;
			}
			global::ItemCollection session = sheetView.PrintInfo.printSession;
			if (session != null && session.Count > 0)
			{
				// The counter rises before the begin-page event, which receives the zero-based
				// index. A cancel raises the matching end-page event marked cancelled and stops
				// the job.
				hoverIndex++;
				if (RaisePrintDocumentByFlag(currentPrintAction, true, hoverIndex - 1, currentPrintPass, e.Cancel || IsPrintCancelled, printSheetIndex) || IsPrintCancelled)
				{
					RaisePrintDocumentByFlag(currentPrintAction, false, hoverIndex - 1, currentPrintPass, true, printSheetIndex);
					e.HasMorePages = false;
					e.Cancel = true;
					IsPrintCancelled = true;
					return;
				}
			}
			// isPrinting is true only for the first page after a sheet is set up, so page settings
			// are applied once per sheet.
			if (isPrinting)
			{
				ApplyPageSettings(pageSettings, Sheets[printSheetIndex]);
				HasPdfSplitPages = sheetView.PrintInfo.PrintNotes == FarPoint.Win.Spread.PrintNotes.AtEnd && sheetView.PrintInfo.currentRow > 0;
			}
			if (sheetView.PrintInfo.printSession == null)
			{
				e.HasMorePages = false;
				if (IsLayoutSuspended2)
				{
					IsLayoutSuspended2 = false;
				}
				return;
			}
			PageState.ClipRegion = e.PageBounds;
			// This 96-DPI graphics wrapper is disposed on every later exit path.
			GrapeCity.Spreadsheet.Win.SpreadWindowGraphics spreadWindowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics, 96);
			bool excelLayout = IsExcelLayout;
			GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
			// A page is drawn only while the session has pages left and, unless the range is
			// unbounded, hoverIndex has not passed pageEnd.
			if (sheetView.PrintInfo.currentPageIndex < sheetView.PrintInfo.printSession.Count && ((KeepPrintDocument && !IsLayoutSuspended2 && sheetView.PrintInfo.EnhancePreview) || pageEnd < 0 || hoverIndex <= pageEnd))
			{
				RectangleF rectangleF = GetPrintableArea(pageSettings);
				bool landscape = pageSettings.Landscape;
				if (isPrinting)
				{
					// The sheet's printing zoom replaces printZoomOverride only while this page
					// renders and is restored afterwards.
					float prvPrintingZoomFactor = printZoomOverride;
					printZoomOverride = sheetView.PrintInfo.PrintingZoomFactor;
					int x = (int)Math.Round(rectangleF.X, MidpointRounding.AwayFromZero);
					int y = (int)Math.Round(rectangleF.Y, MidpointRounding.AwayFromZero);
					Rectangle floorPrintArea = GetPageRectangle(rectangleF, pageSettings, out var proRect);
					RectangleF rectangleF2 = proRect;
					Margins margins = pageSettings.Margins;
					// A document that is not kept counts as a real printer. Otherwise the
					// controller's IsPreview decides, or, for other senders, a device capability
					// read from the graphics' device context.
					bool isRealPrinter = !KeepPrintDocument;
					if (!isRealPrinter)
					{
						if (sender is PrintDocument)
						{
							PrintDocument printDocument = (PrintDocument)sender;
							isRealPrinter = !printDocument.PrintController.IsPreview;
						}
						else
						{
							// The device context must be released before the Graphics is used
							// again.
							IntPtr hdc = e.Graphics.GetHdc();
							isRealPrinter = FarPoint.Win.VisualStyle.GetDeviceCaps(hdc, 2) == 2;
							e.Graphics.ReleaseHdc();
						}
					}
					if (isRealPrinter)
					{
						// On a real printer the page moves back by the smaller of its own offset
						// and the printable-area offset in 96-DPI pixels. For example, an X of 25
						// hundredths of an inch is 0.25 inch, or 24 pixels.
						x = Math.Min(floorPrintArea.X, (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels(rectangleF.X / 100.0, 96), MidpointRounding.AwayFromZero));
						y = Math.Min(floorPrintArea.Y, (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels(rectangleF.Y / 100.0, 96), MidpointRounding.AwayFromZero));
						floorPrintArea.Offset(-x, -y);
						rectangleF2.Offset(-x, -y);
					}
					RenderPage(e.Graphics, floorPrintArea, sheetView);
					if (excelLayout)
					{
						bool alignMarginsHeaderFooter = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).PageSetup.AlignMarginsHeaderFooter;
						// With AlignMarginsHeaderFooter set, header and footer are inset by the
						// side margins in pixels; otherwise by 0. A 75-hundredths margin gives 72
						// pixels.
						int xOffset = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((alignMarginsHeaderFooter ? margins.Left : 0) / 100.0, 96), MidpointRounding.AwayFromZero);
						int xOffset2 = (int)Math.Round(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels((alignMarginsHeaderFooter ? margins.Right : 0) / 100.0, 96), MidpointRounding.AwayFromZero);
						// Header and footer heights are the sheet's margins less the top offset y,
						// never below 0.
						int headerHeight = Math.Max(0, sheetView.PrintInfo.Margin.Header - y);
						int footerHeight = Math.Max(0, sheetView.PrintInfo.Margin.Footer - y);
						SetHeaderFooterRects(rectangleF2, sheetView, xOffset, xOffset2, headerHeight, footerHeight);
					}
					// GetPageEnds gives a vertical offset per page, indexed by currentPageIndex.
					// Each branch sets one pair of bounds to the other bounds' bottom plus that
					// offset, minus its own height, plus CurrentColumn. Excel layout and the
					// default case use the column-header pair. A different first page uses the
					// column-footer pair on page 0. Odd and even headers use the row-header pair
					// on odd indexes.
					System.Collections.Generic.List<float> listFloat = GetPageEnds(sheetView, false, false);
					if (listFloat != null)
					{
						if (excelLayout)
						{
							sheetView.PrintInfo.ColumnHeaderBounds.Y = sheetView.PrintInfo.ShapeBounds.Y + sheetView.PrintInfo.ShapeBounds.Height + listFloat[sheetView.PrintInfo.currentPageIndex] - sheetView.PrintInfo.ColumnHeaderBounds.Height + (float)sheetView.PrintInfo.CurrentColumn;
							sheetView.PrintInfo.RowFooterBounds.Y = sheetView.PrintInfo.ColumnHeaderBounds.Y;
						}
						else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheetView.PrintInfo.currentPageIndex == 0)
						{
							sheetView.PrintInfo.ColumnFooterBounds.Y = sheetView.PrintInfo.CornerBounds.Y + sheetView.PrintInfo.CornerBounds.Height + listFloat[sheetView.PrintInfo.currentPageIndex] - sheetView.PrintInfo.ColumnFooterBounds.Height + (float)sheetView.PrintInfo.CurrentColumn;
							sheetView.PrintInfo.TitleBounds.Y = sheetView.PrintInfo.ColumnFooterBounds.Y;
						}
						else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && sheetView.PrintInfo.currentPageIndex % 2 == 1)
						{
							sheetView.PrintInfo.RowHeaderBounds.Y = sheetView.PrintInfo.ContentAreaBounds.Y + sheetView.PrintInfo.ContentAreaBounds.Height + listFloat[sheetView.PrintInfo.currentPageIndex] - sheetView.PrintInfo.RowHeaderBounds.Height + (float)sheetView.PrintInfo.CurrentColumn;
							sheetView.PrintInfo.SubtitleBounds.Y = sheetView.PrintInfo.RowHeaderBounds.Y;
						}
						else
						{
							sheetView.PrintInfo.ColumnHeaderBounds.Y = sheetView.PrintInfo.ShapeBounds.Y + sheetView.PrintInfo.ShapeBounds.Height + listFloat[sheetView.PrintInfo.currentPageIndex] - sheetView.PrintInfo.ColumnHeaderBounds.Height + (float)sheetView.PrintInfo.CurrentColumn;
							sheetView.PrintInfo.RowFooterBounds.Y = sheetView.PrintInfo.ColumnHeaderBounds.Y;
						}
					}
					printZoomOverride = prvPrintingZoomFactor;
				}
				// Headers and footers are drawn for every page in range, not just the first of a
				// sheet.
				PrintPageWithHeaderFooter(spreadWindowGraphics, sheetView, e.Graphics, landscape);
			}
			else if (sheetView.PrintInfo.PrintNotes == FarPoint.Win.Spread.PrintNotes.AtEnd && HasPdfSplitPages)
			{
				// Past the session's pages, notes printed at the end go through TryPrintPage,
				// whose result says whether more remain.
				HasPdfSplitPages = TryPrintPage(e.Graphics, sheetView, false);
			}
			// The abort check can set IsPrintCancelled through the reference.
			RaisePrintAbort(ActiveView, ref IsPrintCancelled);
			isPrinting = false;
			// The job stops on cancel or once hoverIndex reaches pageEnd; with an end of 5 it
			// stops after the fifth page.
			if (IsPrintCancelled || (pageEnd >= 0 && hoverIndex >= pageEnd))
			{
				e.HasMorePages = false;
				if (IsLayoutSuspended2)
				{
					IsLayoutSuspended2 = false;
				}
			}
			else if (sheetView.PrintInfo.currentPageIndex >= sheetView.PrintInfo.printSession.Count)
			{
				if (sheetView.PrintInfo.PrintNotes == FarPoint.Win.Spread.PrintNotes.AtEnd && HasPdfSplitPages)
				{
					e.HasMorePages = true;
				}
				else if (FindNextPrintSheet(PrintSheetCount, ref CurrentPrintPage, out var followingSheet))
				{
					// Moves to the next sheet for the next call: clears caches, resets its page
					// index and applies its orientation and paper. It returns early, so no
					// end-page event is raised for this page.
					isPrinting = true;
					printSheetIndex = followingSheet;
					e.HasMorePages = true;
					sheetView = Sheets[printSheetIndex];
					sheetView.ClearMeasureCaches();
					sheetView.PrintInfo.currentPageIndex = 0;
					pageSettings.Landscape = PageState.GetSheetVisible(CurrentPrintPage);
					ApplyPaperSettings(pageSettings, sheetView.PrintInfo);
					spreadWindowGraphics.Dispose();
					return;
				}
				else
				{
					e.HasMorePages = false;
					if (IsLayoutSuspended2)
					{
						IsLayoutSuspended2 = false;
					}
				}
			}
			else
			{
				e.HasMorePages = true;
			}
			// The end-page event after each page can still cancel the job.
			if (sheetView.PrintInfo.printSession != null && (RaisePrintDocumentByFlag(currentPrintAction, false, hoverIndex - 1, currentPrintPass, e.Cancel || IsPrintCancelled, printSheetIndex) || IsPrintCancelled))
			{
				e.HasMorePages = false;
				e.Cancel = true;
				IsPrintCancelled = true;
				spreadWindowGraphics.Dispose();
			}
			else
			{
				spreadWindowGraphics.Dispose();
			}
		}

		/// <summary>
		/// Rounds the printable area's edges away from zero and takes width and height from the
		/// rounded edges, swapping them for landscape. pageRect receives that rectangle; the return
		/// value is the same with margins applied, then truncated. For example, X 12.5 and Right
		/// 812.4 give left 13 and width 799.
		/// </summary>
		internal Rectangle GetPageRectangle(RectangleF printableArea, PageSettings pageSettings, out Rectangle pageRect)
		{
			int left = (int)Math.Round(printableArea.X, MidpointRounding.AwayFromZero);
			int top = (int)Math.Round(printableArea.Y, MidpointRounding.AwayFromZero);
			int width = (int)Math.Round(printableArea.Right, MidpointRounding.AwayFromZero) - left;
			int height = (int)Math.Round(printableArea.Bottom, MidpointRounding.AwayFromZero) - top;
			if (pageSettings.Landscape)
			{
				int swap = width;
				width = height;
				height = swap;
			}
			pageRect = new Rectangle(left, top, width, height);
			return Rectangle.Truncate(ApplyMarginsToRectangle(pageRect, pageSettings));
		}

		/// <summary>
		/// Shows a modal abort dialog for the sheet at index cachedActiveRow, using the job name
		/// and abort message. An OK result marks the job cancelled. ShowDialog blocks until closed,
		/// which OnEndPrint or SafeAbort do from another thread through Invoke.
		/// </summary>
		internal void ShowAbortDialog()
		{
			try
			{
				FarPoint.Win.Spread.SheetView sheetView = Sheets[cachedActiveRow];
				abortDialog = new global::PrintAbortDialog();
				abortDialog.Text = sheetView.PrintInfo.JobName;
				abortDialog.AbortLabel.Text = sheetView.PrintInfo.AbortMessage;
				if (abortDialog.ShowDialog() == DialogResult.OK)
				{
					IsPrintCancelled = true;
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
		}

		/// <summary>
		/// Creates or overwrites the file and saves the export into it. The stream is closed even
		/// if Save throws.
		/// </summary>
		private void WriteToFile(global::PdfExporter exporter, string fileName)
		{
			System.IO.Stream stream = null;
			try
			{
				stream = System.IO.File.Create(fileName);
				exporter.Save(stream);
			}
			finally
			{
				stream?.Close();
			}
		}

		/// <summary>
		/// Checks PDF output settings only when PdfWriteMode is New. For File it rejects a null or
		/// empty PdfFileName; for Stream it rejects a null PdfStream. Each problem goes to
		/// RaiseErrorWithDefaults first and is thrown only when that returns false. Other
		/// PdfWriteTo values pass unchecked.
		/// </summary>
		private void ValidatePdfOutput(FarPoint.Win.Spread.PrintInfo printInfo)
		{
			switch (printInfo.PdfWriteTo)
			{
			case FarPoint.Win.Spread.PdfWriteTo.File:
				if (printInfo.PdfFileName == null && printInfo.PdfWriteMode == FarPoint.Win.Spread.PdfWriteMode.New)
				{
					System.ArgumentException ex = new System.ArgumentNullException("PdfFileName");
					if (!RaiseErrorWithDefaults(spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex.Message, ex, false))
					{
						throw ex;
					}
				}
				if (printInfo.PdfFileName != null && printInfo.PdfFileName.Length == 0 && printInfo.PdfWriteMode == FarPoint.Win.Spread.PdfWriteMode.New)
				{
					System.ArgumentException ex2 = new System.ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "PdfFileName");
					if (!RaiseErrorWithDefaults(spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex2.Message, ex2, false))
					{
						throw ex2;
					}
				}
				break;
			case FarPoint.Win.Spread.PdfWriteTo.Stream:
				if (printInfo.PdfStream == null && printInfo.PdfWriteMode == FarPoint.Win.Spread.PdfWriteMode.New)
				{
					System.ArgumentException ex3 = new System.ArgumentNullException("PdfStream");
					if (!RaiseErrorWithDefaults(spreadView, false, default(FarPoint.Win.Spread.EditError), -1, -1, ex3.Message, ex3, false))
					{
						throw ex3;
					}
				}
				break;
			}
		}

		private bool IsStreamClosed(System.IO.Stream stream)
		{
			// A null stream counts as not closed.
			if (stream == null)
			{
				return false;
			}
			try
			{
				// Any exception from Length counts as closed, which includes streams that cannot
				// report a length.
				long length = stream.Length;
			}
			catch
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns, in order, the indexes of sheets whose visibility is Visible, optionally only
		/// those with a selected tab. With no match it returns an empty array.
		/// </summary>
		internal int[] GetVisibleSheetIndexes(bool selectedOnly)
		{
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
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
		/// Replaces PageState's per-sheet arrays, each sized to the current sheet count, with every
		/// sheet's repeat row and column bounds and frozen row and column counts. Under
		/// ExcelCompatiblePrinting the frozen entries are stored as 0.
		/// </summary>
		internal void CapturePrintSettings()
		{
			bool excelCompatiblePrinting = Features.ExcelCompatiblePrinting;
			int count = Sheets.Count;
			PageState.RowBreaks = new int[count];
			PageState.ColumnBreaks = new int[count];
			PageState.RowStarts = new int[count];
			PageState.ColumnStarts = new int[count];
			PageState.ColumnWidths = new int[count];
			PageState.RowHeights = new int[count];
			PageState.DrawingObjects = new global::RangeIndex<GrapeCity.Spreadsheet.Drawing.DrawingObject>[count];
			for (int i = 0; i < count; i++)
			{
				FarPoint.Win.Spread.SheetView sheetView = Sheets[i];
				PageState.RowBreaks[i] = sheetView.PrintInfo.RepeatColStart;
				PageState.ColumnBreaks[i] = sheetView.PrintInfo.RepeatColEnd;
				PageState.RowStarts[i] = sheetView.PrintInfo.RepeatRowStart;
				PageState.ColumnStarts[i] = sheetView.PrintInfo.RepeatRowEnd;
				PageState.ColumnWidths[i] = (excelCompatiblePrinting ? 0 : sheetView.FrozenRowCount);
				PageState.RowHeights[i] = (excelCompatiblePrinting ? 0 : sheetView.FrozenColumnCount);
			}
		}
	}
}
