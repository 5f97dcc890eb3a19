/*
 * Builds and tears down the spreadsheet control and resets it to defaults. The main constructor
 * validates the license and creates the feature set and the workbook with its formula resolver. It
 * then creates the view, named styles, tab strip, clipboard formats, touch tracking, click timer,
 * status bar elements and table styles, and applies property defaults last. Dispose undoes this
 * once, guarded by BypassProtection. It then unregisters the UI manager or closes the workbook,
 * depending on how many workbooks share its set. ResetInternal ends pending edits, resets or
 * replaces the workbook while keeping calculation settings, and restores field defaults, with
 * isResetting set for the whole run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		#region fields

		private System.Windows.Forms.BorderStyle borderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		internal int cachedActiveRow = -1;
		internal int printSheetIndex = -1;
		internal int requestedPrintSheet = -1;
		internal int CurrentPrintPage = -1;
		internal int FirstPrintSheet = -1;
		InputScopeNameValue inputScope = DefaultInputScope;
		bool allowEditing = true;
		bool abortRequested = true;
		/// <summary>
		/// Ten slots; each element stays null until something assigns a font to it.
		/// </summary>
		System.Drawing.Font[] HeaderFooterFonts = new System.Drawing.Font[10];
		int lastClickRow = -1;
		int lastClickColumn = -1;
		/// <summary>
		/// Keeps this initial value unless the constructor runs on an STA thread, where it is
		/// replaced by the registered Text clipboard format id.
		/// </summary>
		uint cellClipboardFormat = 1;
		bool showStatusBar = DefaultStatusBarVisible;
		bool clearCustomNamesOnLoad = true;
		bool allowHorizontalScroll = true;
		/// <summary>
		/// NonSerialized applies only to the field directly below it, so of the fields here only
		/// hasPrintedFirstPage and hoverIndex are excluded from binary serialization.
		/// </summary>
		[NonSerialized]
		bool hasPrintedFirstPage = true;
		[NonSerialized]
		int hoverIndex = -1;
		/// <summary>
		/// Starts at 1.0, which leaves widths unscaled.
		/// </summary>
		float scaleWidth = 1.0f;
		Queue<int> printQueue = new Queue<int>();
		bool allowSelection = true;
		bool selectionEnabled = DefaultSelectionEnabled;
		int cellPadding = DefaultCellPadding;
		System.Drawing.Color gridColor = DefaultGridColor;
		System.Drawing.Color gripperBackColorValue = DefaultSelectionColor;
		bool showHorizGrid = DefaultShowHorizontalGrid;
		/// <summary>
		/// Initialized from the vertical grid default, and ResetInternal restores it from the same
		/// constant.
		/// </summary>
		bool showGrippersFlag = DefaultShowVerticalGrid;
		bool allowZoom = DefaultAllowZoom;
		SpreadPanningMode panningMode = DefaultPanningMode;
		ResizeZeroIndicator resizeIndicatorValue = DefaultResizeZeroMode;
		BoundaryFeedbackMode boundaryMode = DefaultBoundaryFeedback;
		bool touchFeedback = DefaultTouchFeedback;
		/// <summary>
		/// Starts empty and is emptied again by ResetInternal.
		/// </summary>
		List<float> columnWidths = new List<float>();
		/// <summary>
		/// Seeded from the zoom factor default here and again in ResetInternal.
		/// </summary>
		float snapDistanceValue = DefaultZoomFactor;
		bool allowResizing = true;
		bool allowMoving = true;
		int headerAdjustValue = DefaultRowHeaderWidth;
		private ImeSentenceMode imeSentenceMode = ImeSentenceMode.NoControl;
		float scaleFactor = DefaultScaleFactor;
		/// <summary>
		/// Created with the field, configured in the constructor, and set to null by Dispose, which
		/// is why Dispose checks it for null first.
		/// </summary>
		private Timer clickTimer = new Timer();
		#endregion

		#region ContentChanged

		/// <summary>
		/// Lock-free accessors: read the current delegate, build the combined list, and store it
		/// only if the field still holds the value that was read. If another thread changed it in
		/// between, CompareExchange returns the newer value, which differs from prevHandler, and
		/// the loop retries from it.
		/// </summary>
		internal event EventHandler ContentChanged
		{
			add
			{
				EventHandler pHandler = contentChanged;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref contentChanged, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
			// Delegate.Remove drops the last matching entry from the list and yields null once the
			// list is empty, so removing the last subscriber leaves the field null.
			remove
			{
				EventHandler pHandler = contentChanged;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref contentChanged, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
		}

		/// <summary>
		/// With no subscribers the field is null and nothing is raised; the caller's sender and
		/// args are passed through unchanged.
		/// </summary>
		internal void RaiseContentChanged(object sender, EventArgs e)
		{
			if (contentChanged != null)
			{
				contentChanged(sender, e);
			}
		}

		#endregion

		/// <summary>
		/// Reads spreadView without a null check, so it is usable only once the constructor has
		/// assigned the view.
		/// </summary>
		internal SpreadView ActiveView2
		{
			get { return spreadView.activeSpreadView; }
		}

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RalraNo"/> class.
		/// </summary>
		public RalraNo() : this(LegacyBehaviors.All)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RalraNo"/> class.
		/// </summary>
		/// <param name="legacyBehaviors">A collection of behaviors to enable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RalraNo(LegacyBehaviors legacyBehaviors, object resourceData)
			: this(legacyBehaviors)
		{
			// Runs after the chained constructor has built the workbook, so the data is applied to
			// a fully set-up control.
			WorkbookData = resourceData;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RalraNo"/> class.
		/// </summary>
		/// <param name="legacyBehaviors">A collection of behaviors to enable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RalraNo(LegacyBehaviors legacyBehaviors, object resourceData, bool enhancedShapeEngine)
			: this(legacyBehaviors, resourceData, enhancedShapeEngine, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RalraNo"/> class.
		/// </summary>
		/// <param name="legacyBehaviors">A collection of behaviors to enable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RalraNo(LegacyBehaviors legacyBehaviors, object resourceData, bool enhancedShapeEngine, bool enhanceChartEngine)
			: this(legacyBehaviors)
		{
			// Runs after the single-argument constructor, so Features is the instance it created;
			// the three-argument overload reaches this point with enhanceChartEngine set to false.
			this.Features.EnhancedChartEngine = enhanceChartEngine;
			this.Features.EnhancedShapeEngine = enhancedShapeEngine;
			WorkbookData = resourceData;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RalraNo"/> class.
		/// </summary>
		/// <param name="legacyBehaviors">A collection of behaviors to enable.</param>
		public RalraNo(LegacyBehaviors legacyBehaviors)
			: base()
		{
			// License validation is the first step, before any workbook or view exists.
			license = new GrapeCity.Common.SA3.SA3License(GrapeCity.Common.SpreadLicenseProvider.ValidateLicense(this, typeof(RalraNo)));
			this.legacyBehaviors = legacyBehaviors;
			// Reset recreates this only when resetControl is true, so Reset(false) keeps the
			// current feature settings.
			FeatureSet = new Features(this);
			EnhancedShapeBehaviors = EnhancedShapeBehaviors.TextEditing;

			// Created before the workbook so the following cast can register it with the
			// workbook's formula engine.
			this.CalcFunctionResolver = new SpreadFunctionResolver();
			this.Workbook = LegacyWorkbookFactory.CreateWorkbook(this, legacyBehaviors);
			Workbook.AttachSpread(this, this.spreadView);

			((GrapeCity.Spreadsheet.WorkbookBase)Workbook).FormulaEngine.AddResolver(CalcFunctionResolver);
			this.defaultSkin = new DefaultSpreadSkin(this);
			this.spreadView = new SpreadView(this);
			// Bound to this workbook; ResetInternal calls ReplaceWorkbook after it swaps in a new
			// workbook.
			namedStyles = new NamedStyleCollection((GrapeCity.Spreadsheet.Win.SpreadWorkbook)Workbook);
			spreadView.ApplyHorizontalScrollBars(false, true, false);
			spreadView.UpdateScrollBars(false, true, false);

			// Lets the control receive focus through the form's tab order.
			base.TabStop = true;

			// ResizeRedraw repaints on every resize; the double-buffer, AllPaintingInWmPaint and
			// UserPaint styles make the control draw everything itself into an offscreen buffer
			// during WM_PAINT.
			base.SetStyle(ControlStyles.ResizeRedraw, true);
			base.SetStyle(ControlStyles.DoubleBuffer, true);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			base.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			base.SetStyle(ControlStyles.UserPaint, true);
			// With standard click handling off, the framework does not raise Click and DoubleClick
			// for this control, so click timing rests on the control's own handling and
			// clickTimer.
			base.SetStyle(ControlStyles.StandardClick, false);
			base.SetStyle(ControlStyles.StandardDoubleClick, false);

			tabStrip = new TabStrip(this);

			// Clipboard format ids are looked up only on STA threads; elsewhere these fields keep
			// their existing values, and cellClipboardFormat stays 1.
			if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
			{
				cellClipboardFormat = (uint)DataFormats.GetFormat(DataFormats.Text).Id;
				oemTextFormatId = (uint)DataFormats.GetFormat(DataFormats.OemText).Id;

				// RegisterClipboardFormat returns the existing id when the name is already
				// registered, so processes that register the same names share the same ids.
				richClipboardFormat = RegisterClipboardFormat(StringTypeName);
				cellInfoFormatId = RegisterClipboardFormat(CellInfoFormatName);
				biffClipboardFormat = RegisterClipboardFormat(ShapeFormatName);
			}

			// Has effect only when not in design mode and IsInitialized is false.
			UpdateAccessibleDescription();

			touchProcessor = TouchEventsProcessorWrapper.AttachProcessorWrapper(this, typeof(RalraNo), this);

			// Handlers are hooked before Attach so changes reported from attaching onward reach
			// them; Dispose detaches and unhooks them in the same pairing.
			mouseTapStylusTracker = new MouseTapStylusStatusTracker();
			mouseTapStylusTracker.DeviceTypeChanged += new EventHandler(OnTouchDeviceChanged);
			mouseTapStylusTracker.IsMouseActiveChanged += new EventHandler(OnMouseActiveChanged);
			// Formula editing starts active only when the current device type is a pen.
			IsEditFormulaActive = mouseTapStylusTracker.DeviceType == MessageDeviceType.Pen;
			mouseTapStylusTracker.Attach();

			// Uses the system double-click time, falling back to 500 ms when it is zero or
			// negative; for example, 400 gives 400 and 0 gives 500.
			clickTimer.Interval = (SystemInformation.DoubleClickTime <= 0) ? 500 : SystemInformation.DoubleClickTime;
			clickTimer.Tick += new EventHandler(OnTouchStripTimerTick);

			// One chained assignment gives showStatusBar and the bar's Visible the same default,
			// and it must come before AddStatusBarElements, which reads showStatusBar.
			StatusBar2 = new FpStatusBar();
			showStatusBar = StatusBar.Visible = DefaultStatusBarVisible;
			AddStatusBarElements();

			this.TableStyleCollection = new TableStyleCollection(Workbook);
			// Any change to the table style collection triggers a repaint through
			// OnTableStylesChanged.
			tableStyles.CollectionChanged += new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);

			// When the legacy Style flag is set, the workbook's default font is set with null;
			// otherwise the control Font comes from the workbook's Normal style, converted to a
			// GDI font at scale 1. ResetInternal repeats the second branch.
			if ((legacyBehaviors & LegacyBehaviors.Style) != 0)
			{
				Workbook.SetDefaultSpreadFont(null);
			}
			else
			{
				Font = workbook.Styles.NormalStyle.Font.ToGdiFont(workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, 1f, 0) as System.Drawing.Font;
			}
			// The first argument is whether the legacy PropertyDefaults flag is set; the
			// constructor always passes true as the second, while ResetInternal passes
			// resetWorkbook.
			ApplyPropertyDefaults((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, true);

			// ResetInternal reads AnnotationHandler without a null check, so it must be assigned
			// here.
			AnnotationHandler = new ShapeEditor(this);

			CellFocusMode = FocusCellMode.None;
			// ResetInternal sets CellFocusMode and DefaultSchemeColor to these same values.
			DefaultSchemeColor = GrapeCity.Core.SchemeColor.CreateArgbColor(ChecksumSeed);
		}

		/// <summary>
		/// Adds eight right-aligned elements in this order: average, count, numerical count,
		/// minimum, maximum, sum, zoom slider and zoom. The numerical count, minimum and maximum
		/// elements start hidden. It is called from the constructor and, after
		/// ReinitializeElements, from ResetInternal.
		/// </summary>
		internal void AddStatusBarElements()
		{
			IFpStatusBarElement averageElement = new FpStatusBarAverageElement();
			averageElement.Align = ElementAlign.Right;
			averageElement.Visible = true;
			StatusBar.Elements.Add(averageElement);

			IFpStatusBarElement countElement = new FpStatusBarCountElement();
			countElement.Align = ElementAlign.Right;
			countElement.Visible = true;
			StatusBar.Elements.Add(countElement);

			IFpStatusBarElement countNumberElement = new FpStatusBarNumericalCountElement();
			countNumberElement.Align = ElementAlign.Right;
			countNumberElement.Visible = false;
			StatusBar.Elements.Add(countNumberElement);

			IFpStatusBarElement minimumElement = new FpStatusBarMinElement();
			minimumElement.Align = ElementAlign.Right;
			minimumElement.Visible = false;
			StatusBar.Elements.Add(minimumElement);

			IFpStatusBarElement maximumElement = new FpStatusBarMaxElement();
			maximumElement.Align = ElementAlign.Right;
			maximumElement.Visible = false;
			StatusBar.Elements.Add(maximumElement);

			IFpStatusBarElement sumElement = new FpStatusBarSumElement();
			sumElement.Align = ElementAlign.Right;
			sumElement.Visible = true;
			StatusBar.Elements.Add(sumElement);

			IFpStatusBarElement zoomSliderElement = new ZoomSliderStatusBarElement();
			zoomSliderElement.Align = ElementAlign.Right;
			zoomSliderElement.Visible = true;
			StatusBar.Elements.Add(zoomSliderElement);

			IFpStatusBarElement zoomElement = new ZoomStatusBarElement();
			zoomElement.Align = ElementAlign.Right;
			zoomElement.Visible = true;
			StatusBar.Elements.Add(zoomElement);

			// The skin is applied only when the bar is shown and the active skin has a status bar
			// skin; otherwise the elements are left as created.
			if (this.showStatusBar)
			{
				var SS = ActiveSkin.StatusBarSkin;
				if (SS != null)
				{
					StatusBar.ApplySkin(SS);
				}
			}
		}
		void OnTableStylesChanged(object sender, TableStyleCollectionChangedEventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// CanInteract follows the tracker's mouse-active state each time it changes.
		/// </summary>
		private void OnMouseActiveChanged(object sender, EventArgs e)
		{
			this.CanInteract = mouseTapStylusTracker.IsMouseActive;
		}

		/// <summary>
		/// Dispose(false) skips the whole teardown block and reaches only base.Dispose(false).
		/// </summary>
		~RalraNo()
		{
			Dispose(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Indicates whether the unmanaged resources should also be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// BypassProtection doubles as a run-once guard: the first Dispose(true) sets it,
				// so a second call skips the teardown and goes straight to the base class.
				if (!BypassProtection)
				{
					this.BypassProtection = true;
					SuspendLayout();
					this.EditModePermanent = false;

					// Dispose owned objects.
					if (spreadView != null)
					{
						// An active cut or copy marquee is cleared while the view still exists,
						// just before the view is disposed.
						var b1 = Workbook;
						if (b1 != null && b1.WorkbookSet.CutCopyMode != GrapeCity.Spreadsheet.CutCopyMode.None)
							spreadView.ClearCopyingSelection();
						spreadView.Dispose();
					}

					TouchEventsProcessorWrapper.DetachProcessorWrapper(touchProcessor, false);
					mouseTapStylusTracker.Detach();

					// Unsubscribing with new delegate instances works because delegate equality
					// compares target and method.
					mouseTapStylusTracker.DeviceTypeChanged -= new EventHandler(OnTouchDeviceChanged);
					mouseTapStylusTracker.IsMouseActiveChanged -= new EventHandler(OnMouseActiveChanged);

					if (clickTimer != null)
					{
						clickTimer.Tick -= new EventHandler(OnTouchStripTimerTick);
						clickTimer.Dispose();
						clickTimer = null;
					}

					tableStyles.CollectionChanged -= new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);

					if (StatusBar != null)
					{
						// The bar is detached from its owner and removed from Controls before
						// being disposed.
						StatusBar2.Owner = null;
						Controls.Remove(StatusBar2);
						statusBar.Dispose();
					}

					ReleaseClipboardNotifier(false);

					if (namedStyles != null)
						namedStyles.DetachWorkbook();

					if (mouseToolTip != null)
						mouseToolTip.Dispose();

					// if the workbookSet only has 1 workbook
					// clear the uimanager, otherwise close the workbook.
					GrapeCity.Spreadsheet.Workbook wb = Workbook;

					// When this is the set's only workbook, the UI manager is unregistered and the
					// workbook stays attached. When other workbooks share the set, UI processing
					// is suspended while this control lets go of its workbook and closes it, then
					// resumes. For example, a set of three workbooks is left with two.
					if (wb != null)
					{
						CustomWorkbookSet wbSet = (CustomWorkbookSet)wb.WorkbookSet;
						if (wbSet.Workbooks.Count == 1)
						{
							// prevent the uimanager from accessing disposed objects
							wbSet.RegisterUIManager(null);
							// Only clears the local variable; the Workbook property still holds
							// the workbook in this branch.
							wb = null;
						}
						else
						{
							SpreadWinUIManager uiManager = wbSet.WinUIManager;
							if (uiManager != null)
							{
								uiManager.SuspendProcessUIManager();
							}
							this.Workbook = null;

							// close the workbook and raise any events.
							wb.Close(false, null, true);
							if (uiManager != null)
							{
								uiManager.ResumeProcessUIManager();
							}
						}
					}

					// Called only after a full teardown, so the finalizer does not run for an
					// explicitly disposed control.
					GC.SuppressFinalize(this);
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Parses the assembly full name. For "Name, Version=a.b.c.d, Culture=…", "Version=" is
		/// found, 8 is added to skip its eight characters, and the text up to the next comma is
		/// taken, giving "a.b.c.d" and then "a_b_c_d". It returns an empty string if either marker
		/// is missing.
		/// </summary>
		internal string GetAssemblyVersionTag()
		{
			string ver = string.Empty;

			System.Reflection.Assembly thisExe;
			thisExe = typeof(RalraNo).Assembly;

			string fullname = thisExe.FullName;
			int i = fullname.IndexOf("Version=");
			if (i > 0)
			{
				i += 8;
				int i2 = fullname.IndexOf(",", i);
				if (i2 > 0)
				{
					ver = fullname.Substring(i, i2 - i);
					ver = ver.Trim();
					ver = ver.Replace(".", "_");
				}
			}
			return ver;
		}

		/// <summary>
		/// Builds one of three texts: the control name alone; name and sheet name; or, when the
		/// sheet has rows, columns and visibility info, also the active cell, for example "spread1,
		/// Sheet1, Row 3, Column 2".
		/// </summary>
		private void UpdateAccessibleDescription()
		{
			if (!this.DesignMode && !IsInitialized)
			{
				if (ActiveSheet != null)
				{
					SheetView sheet = ActiveSheet;
					if (sheet.RowCount > 0 && sheet.ColumnCount > 0 && sheet.IsRowVisibleAvailable && sheet.IsColumnVisibleAvailable)
						this.AccessibleDescription = this.Name + ", " + sheet.SheetName + ", Row " + sheet.ActiveRowIndex.ToString() + ", Column " + sheet.ActiveColumnIndex.ToString();
					else
						this.AccessibleDescription = this.Name + ", " + sheet.SheetName;
				}
				else
					this.AccessibleDescription = this.Name;
			}
		}

		#endregion

		#region methods

		/// <summary>
		///  Resets the RalraNo.
		/// </summary>
		public void Reset()
		{
			// With no sheets, or a worksheet first, a default sheet is added during the reset.
			// Otherwise the reset adds no sheet, and a new sheet view is appended afterward by
			// AddNewSheetView with -1 arguments.
			if (Sheets.Count == 0 || Sheets[0].IsWorksheet)
				ResetSheets(true);
			else
			{
				ResetSheets(false);
				AddNewSheetView(-1, null, -1, -1, true, false);
			}
			this.cachedState = null;
		}

		/// <summary>
		/// Always resets the workbook and, through the optional parameter's default, the control as
		/// well.
		/// </summary>
		internal void ResetSheets(bool addDefaultSheet)
		{
			ResetInternal(addDefaultSheet, true);
		}

		/// <summary>
		/// Resets the objects in the RalraNo to their default conditions.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset(bool resetControl)
		{
			// A default sheet is always added and the workbook always reset; only the
			// control-level reset depends on the argument.
			ResetInternal(true, true, resetControl);
		}

		internal void ResetInternal(bool addDefaultSheet, bool resetWorkbook, bool resetControl = true)
		{
			// Set for the whole run and cleared in the finally block, including on the early
			// return below.
			isResetting = true;
			ResetProtectionData();

			cachedState = null;

			try
			{
				SuspendLayout();

				this.IsEditFormulaActive = false;

				if (EditMode)
				{
					// If the editor refuses to stop, the reset is abandoned. The finally block
					// still clears isResetting and resumes layout, but nothing else has been
					// reset.
					if (!StopCellEditing())
					{
						return;
					}
				}

				// At most one annotation state is ended, checked in this order: pending text
				// update, formula edit, then other pending edits.
				if (AnnotationHandler.IsPendingUpdate)
				{
					AnnotationHandler.EndTextEdit(null, true);
				}
				else if (AnnotationHandler.IsFormulaEditing)
				{
					AnnotationHandler.EndFormulaEdit(null, true);
				}
				else if (AnnotationHandler.HasPendingUpdate)
				{
					AnnotationHandler.ClearEditingShape();
				}

				// The child control is deactivated only when one is active and the active sheet
				// has a control container.
				if ((ActiveChildControl != null) && (ActiveSheet != null) && ActiveSheet.ControlContainer != null)
				{
					ActiveSheet.ControlContainer.DeactivateChildControl(null);
				}

				this.ChildControlHost = null;
				this.AllowChildControlDesign = false;

				this.namedStyles.Clear();

				if (resetControl)
				{
					FeatureSet = new Features(this);
				}
				EnhancedShapeBehaviors = EnhancedShapeBehaviors.TextEditing;

				var wb = workbook;
				var wbSet = wb.WorkbookSet;

				// If this workbook is the source of the set's pending cut or copy, that mode is
				// cancelled before the workbook is reset or replaced.
				if (wbSet.CopyingWorkbook == wb)
					wbSet.CutCopyMode = GrapeCity.Spreadsheet.CutCopyMode.None;

				// When the set holds other workbooks, only this one is reset in place, with sheet
				// events suppressed while its sheets change.
				if (wbSet.Workbooks.Count > 1)
				{
					// Preserve other workbooks. Just reset this workbook.
					wb.suppressSheetEvents = true;
					wb.Reset();
					wb.Sheets[0].Delete();
					wb.suppressSheetEvents = false;

				}
				else
				{
					// For a sole workbook, the UI manager, calculation features, cache options,
					// suspend flag and language package are read first and copied onto the new
					// workbook's set, so these settings survive the reset.
					var uiManager = wbSet.UIManager;
					var calcFeatures = wbSet.CalculationEngine.CalcFeatures;
					var cache = wbSet.CalculationEngine.CacheOptions;
					bool suspend = wbSet.CalculationEngine.SuspendCalculation;
					var language = wbSet.LanguagePackage;

					var wb1 = LegacyWorkbookFactory.CreateWorkbook(this, legacyBehaviors);

					wb1.WorkbookSet.LanguagePackage = language;
					wb1.WorkbookSet.CalculationEngine.CalcFeatures = calcFeatures;
					wb1.WorkbookSet.CalculationEngine.CacheOptions = cache;
					wb1.WorkbookSet.CalculationEngine.SuspendCalculation = suspend;

					SetWorkbook(wb1, resetWorkbook);

					var sWinUIManager = uiManager as SpreadWinUIManager;
					if (sWinUIManager != null)
					{
						sWinUIManager.WorkbookSet = wb1.WorkbookSet;
					}
					// The new set's registration is cleared with null before the preserved UI
					// manager is registered on it.
					wb1.WorkbookSet.RegisterUIManager(null);
					wb1.WorkbookSet.RegisterUIManager(uiManager);

					Workbook.AttachSpread(this, this.spreadView);

				}
				// Runs after either branch, so named styles always point at the current workbook.
				this.namedStyles.ReplaceWorkbook(Workbook);

				// Hosted child controls are disposed and the dictionary is dropped, leaving
				// childControls null until something creates it again.
				if (null != this.childControls)
				{
					foreach (Control ctrl in this.childControls.Values)
					{
						ctrl.Dispose();
					}
					this.childControls.Clear();
					this.childControls = null;
				}

				// Set default value to RalraNo's properties

				RightToLeft = RightToLeft.Inherit;
				DataBindings.Clear();
				// A null Font makes the control inherit its parent's font; when the legacy Style
				// flag is clear, the Normal style font replaces it near the end.
				Font = null;
				this.ScrollOffset = 0;

				// The third argument is true when the control is being reset or the control is
				// sited in design mode.
				this.spreadView.ResetView(addDefaultSheet, resetWorkbook, resetControl || (this.Site != null && this.Site.DesignMode));
				this.selectionEnabled = DefaultSelectionEnabled;
				cellPadding = DefaultCellPadding;
				this.gridColor = DefaultGridColor;
				this.gripperBackColorValue = DefaultSelectionColor;
				this.showHorizGrid = DefaultShowHorizontalGrid;
				this.showGrippersFlag = DefaultShowVerticalGrid;
				this.allowZoom = DefaultAllowZoom;
				this.resizeIndicatorValue = DefaultResizeZeroMode;
				this.inputScope = DefaultInputScope;
				this.panningMode = DefaultPanningMode;
				this.boundaryMode = DefaultBoundaryFeedback;
				this.touchFeedback = DefaultTouchFeedback;
				this.snapDistanceValue = DefaultZoomFactor;
				this.headerAdjustValue = DefaultRowHeaderWidth;
				this.scaleFactor = DefaultScaleFactor;
				this.columnWidths.Clear();

				this.allowResizing = true;
				this.allowMoving = true;
				this.activeCellPaintFlag = false;
				this.CellFocusMode = FocusCellMode.None;
				this.DefaultSchemeColor = GrapeCity.Core.SchemeColor.CreateArgbColor(ChecksumSeed);
				this.allowScrollChaining = false;
				tableStyles.Clear();
				tableStyles.Owner = Workbook;
				// DataSource and DataMember are cleared only when at least one sheet exists.
				if (Sheets.Count > 0)
					DataSource = DataMember = null;

				if (resetControl)
				{
					// In the designer, every resettable property is reset except design-only ones,
					// Location, Size and LegacyBehaviors, so placement and legacy mode survive.
					if (this.Site != null && this.Site.DesignMode)
					{
						PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(this);
						DesignOnlyAttribute designOnlyAttr = new DesignOnlyAttribute(true);
						foreach (PropertyDescriptor pd in propertyDescriptorCollection)
						{
							if (!pd.Attributes.Contains(designOnlyAttr)
								 && !pd.Name.Equals("Location")
								 && !pd.Name.Equals("Size")
								 && pd.CanResetValue(this)
								 && !pd.Name.Equals("LegacyBehaviors")
								)
							{
								pd.ResetValue(this);
							}
						}
					}
					BackColor = Color.Empty;
					AllowDrop = false;
					Enabled = true;
					CausesValidation = true;
					AccessibleRole = System.Windows.Forms.AccessibleRole.Default;
					TabStop = true;
					Visible = true;
					UseWaitCursor = false;
				}
				if (this.printPreviewDialog != null)
					this.printPreviewDialog = null;
				BackgroundImage = null;
				BackgroundImageLayout = ImageLayout.Tile;

				this.defaultSkin = new DefaultSpreadSkin(this);
				this.SkinOverride = null;
				ImeMode = ImeMode.NoControl;

				// Applied only while focused; a focused control already has a window handle, so
				// reading Handle does not create one.
				if (Focused)
					spreadImeHelper.SetImeSentenceMode(Handle, this.CurrentImeSentenceMode);
				this.activeImeSentenceMode = ImeSentenceMode.Inherit;
				ImeSentenceMode = ImeSentenceMode.NoControl;
				// An empty Nullable means no focused IME override.
				this.focusedImeOverride = new Nullable<ImeMode>();
				this.clearCustomNamesOnLoad = true;

				this.AllowRowMoveDataAllowAddNew = false;
				this.AllowEditorReservedLocations = true;

				// The status bar's elements are reinitialized and the eight defaults re-added only
				// on a control reset.
				if (resetControl)
				{
					StatusBar2.ReinitializeElements();
					AddStatusBarElements();
					this.StatusBarVisible = DefaultStatusBarVisible;
				}
				ApplyPropertyDefaults((this.legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, resetWorkbook);

				if ((this.LegacyBehaviors & LegacyBehaviors.Style) == 0)
				{
					Font = Workbook.Styles.NormalStyle.Font.ToGdiFont(Workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, 1f, 0) as System.Drawing.Font;
				}
			}
			finally
			{
				// The empty catch keeps a failure while resuming layout from replacing any
				// exception thrown by the main body.
				this.isResetting = false;

				// Repaint the RalraNo.
				try
				{
					ResumeLayout();
					this.spreadView.ResetLayout();
				}
				catch { }
			}

		}

		internal object CustomData
		{
			get { return this.customDataValue; }
			set { this.customDataValue = value; }
		}

		internal object ActiveState
		{
			get { return this.customStateValue; }
			set { this.customStateValue = value; }
		}

		#endregion

		#region Protection

		/// <summary>
		/// Called at the start of ResetInternal, so protection data is reset on the workbook that
		/// is about to be reset or replaced.
		/// </summary>
		void ResetProtectionData()
		{
			Workbook.ResetProtectionData();
		}


		/// <summary>
		/// Gets the Search dialog box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SearchDialog SearchDialog
		{
			get { return this.searchDialog; }
		}

		/// <summary>
		/// Shows a modeless form to manage custom names, or to add a new custom name.
		/// </summary>
		public Form ShowListCustomNameForm(Form parentForm, bool showNewNameForm = false)
		{
			// True opens the new-name form anchored at the active cell, which needs a non-null
			// ActiveSheet; false opens the name manager. Both forms are modeless, owned by
			// parentForm and returned to the caller.
			if (showNewNameForm)
			{
				var frm = new EditCustomNameForm(this, ActiveSheet.ActiveRowIndex, ActiveSheet.ActiveColumnIndex);
				frm.Show(parentForm);
				return frm;
			}
			else
			{
				var frm = new NameManagerForm(this);
				frm.Show(parentForm);
				return frm;
			}
		}

		/// <summary>
		/// Shows a modeless form to edit a custom name.
		/// </summary>
		public Form ShowEditForm(Form parentForm, int baseRowm, int baseColumn)
		{
			var frm = new EditCustomNameForm(this, baseRowm, baseColumn);
			frm.Show(parentForm);
			return frm;
		}

		internal SearchDialog SearchDialogInstance
		{
			get { return this.searchDialog; }
			set { this.searchDialog = value; }
		}

		internal bool IsSearchPending
		{
			get { return this.searchPending; }
			set { this.searchPending = value; }
		}

		#endregion

		#region ChartIndicator

		/// <summary>
		/// Gets the indicator of the currently active chart within the current sheet view.
		/// </summary>
		[Browsable(false)]
		public FarPoint.Win.Spread.Chart.IIndicator ActiveChartIndicator
		{
			// Reads the view's indicator directly, so it needs spreadView to be assigned.
			get { return spreadView.ActiveIndicator; }
		}


		/// <summary>
		/// Occurs when Chart Indicator activated.
		/// </summary>
		[FpDescription("RalraNo.ChartIndicatorActivated")]
		public event EventHandler ChartIndicatorActivated
		{
			// Uses the same compare-and-retry pattern as ContentChanged.
			add
			{
				EventHandler pHandler = chartIndicatorActivated;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref chartIndicatorActivated, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
			remove
			{
				EventHandler pHandler = chartIndicatorActivated;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref chartIndicatorActivated, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
		}

		/// <summary>
		/// Occurs when Chart Indicator deactivated.
		/// </summary>
		[FpDescription("RalraNo.ChartIndicatorDeactivated")]
		public event EventHandler ChartIndicatorDeactivated
		{
			add
			{
				EventHandler pHandler = chartIndicatorDeactivated;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref chartIndicatorDeactivated, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
			remove
			{
				EventHandler pHandler = chartIndicatorDeactivated;
				EventHandler prevHandler;

				do
				{
					prevHandler = pHandler;
					EventHandler newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
					pHandler = System.Threading.Interlocked.CompareExchange(ref chartIndicatorDeactivated, newHandler, prevHandler);
				} while (pHandler != prevHandler);
			}
		}

		/// <summary>
		/// Nothing is raised while SuppressChartEvents is set or when there are no handlers; the
		/// sender is always this control, with empty args.
		/// </summary>
		internal void RaiseChartIndicatorActivated()
		{
			if (SuppressChartEvents)
				return;

			if (chartIndicatorActivated != null)
			{
				chartIndicatorActivated(this, EventArgs.Empty);
			}
		}

		internal void RaiseChartIndicatorDeactivated()
		{
			if (SuppressChartEvents)
				return;

			if (chartIndicatorDeactivated != null)
			{
				chartIndicatorDeactivated(this, EventArgs.Empty);
			}

		}

		/// <summary>
		/// Does nothing when the control is not on a form, and only ModelessForm instances are
		/// closed. The loop runs from the end because each pass re-reads OwnedForms; removing a
		/// form shifts only the higher indexes, which have already been visited.
		/// </summary>
		internal void CloseOwnedModelessForms()
		{
			Form owner = FindForm();
			if (owner != null)
			{
				for (int i = owner.OwnedForms.Length - 1; i >= 0; i--)// iterate in reverse order
				{
					Form theForm = owner.OwnedForms[i];
					if (theForm is ModelessForm)
					{
						((ModelessForm)theForm).CloseForm();
						theForm.Dispose();
					}
				}
			}
		}
		#endregion

	}
}
