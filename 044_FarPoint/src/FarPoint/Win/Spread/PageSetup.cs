/*
 * Edits the print settings of one sheet of a RalraNo control in a four-tab dialog. The constructor
 * copies the sheet's PrintInfo and worksheet page setup into the controls, and ApplySettings
 * copies them back. OK first checks margins, references and the first page number. The Print and
 * Preview buttons apply the settings and print straight away. The ExcelCompatiblePrinting feature
 * decides which Sheet-tab controls stay: reference text boxes written to the worksheet page setup,
 * or start/end numbers and the current selection written to PrintInfo. Change flags set by
 * handlers attached after loading make some settings written only when the user edited them.
 */
using GrapeCity.Spreadsheet.Printing;
using System;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.DPISupporting;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The controls hold the pending values until ApplySettings runs; besides them the form keeps
	/// only a few change flags, the tab index used for validation and the printer settings used for
	/// paper sizes.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PageSetup : ModelessFormBase
	{
		/// <summary>
		/// Set by PageOrder_CheckedChanged, which the constructor calls once to draw the icon, so
		/// it is true before the user touches anything.
		/// </summary>
		private bool pageOrderChanged;
		/// <summary>
		/// Set only by Orientation_CheckedChanged, which is attached after the initial radio state
		/// is loaded, so it means the user changed orientation.
		/// </summary>
		private bool orientationChanged;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int printSheet;
		/// <summary>
		/// Source of the paper list: either passed to the internal constructor or taken from a new
		/// PrintDocument. ApplySettings and ValidateMargins match the selected paper name against
		/// this same list.
		/// </summary>
		private System.Drawing.Printing.PrinterSettings printerSettings;
		/// <summary>
		/// This flag and the three below are set by handlers that the constructor attaches only
		/// after the boxes are filled, so loading never sets them.
		/// </summary>
		private bool printErrorsChanged;
		private bool printTitleColumnsChanged;
		private bool printTitleRowsChanged;
		private bool printAreaChanged;
		/// <summary>
		/// Tab the user is on as tabControl_Selecting sees it; it picks the validation run when
		/// leaving a tab and is updated only when that validation passes.
		/// </summary>
		private int currentTabIndex;
		/// <summary>
		/// Holds the margin or first-page-number message; inside ValidateMargins the out parameter
		/// of the same name hides this field.
		/// </summary>
		private string errorMessage;
		/// <summary>
		/// Resource manager for the fallback texts passed to Localizer; the constructor sets it
		/// before RegisterText uses it.
		/// </summary>
		private ResourceManager resourceManager;
		private IContainer components;
		/// <summary>
		/// Header/footer tab content. It is loaded from the worksheet page setup and written back
		/// to that page setup in Excel-compatible mode, or into PrintInfo otherwise.
		/// </summary>
		private global::HeaderFooterSettings headerFooterSettings;
		private TableLayoutPanel tblMainLayout;
		private TableLayoutPanel tblPagePrintPreviewButtons;
		private TableLayoutPanel tblMarginsPrintPreviewButtons;
		private TableLayoutPanel tblHeaderFooterPrintPreviewButtons;
		private TableLayoutPanel tblSheetPrintPreviewButtons;
		private Button btnPagePreview;
		private Button btnMarginsPreview;
		private Button btnHeaderFooterPreview;
		private Button btnSheetPreview;
		private Button btnPagePrint;
		private Button btnMarginsPrint;
		private Button btnHeaderFooterPrint;
		private Button btnSheetPrint;
		private TableLayoutPanel tblOkCancel;
		private TableLayoutPanel tblPageMainLayout;
		private TableLayoutPanel tblPageOrientation;
		private TableLayoutPanel tblPageScaling;
		private TableLayoutPanel tblPagePaperSize;
		private TableLayoutPanel tblPageFirstPageNumber;
		private TableLayoutPanel tblMarginsMainLayout;
		private TableLayoutPanel tblMargins;
		private TableLayoutPanel tblMarginsCenterOnPage;
		/// <summary>
		/// Margin diagram painted by DrawPreview and repainted when a margin box gains or loses
		/// focus.
		/// </summary>
		private global::PrintPreviewPanel pnlPreview;
		private TableLayoutPanel tblHeaderFooterMainLayout;
		private TableLayoutPanel tblSheetMainLayout;
		private TableLayoutPanel tblSheetPrintType;
		/// <summary>
		/// The Ex tables hold the reference text boxes; they share layout cells with
		/// tblSheetPrintType and tblSheetPrintTitles, and the constructor removes whichever pair
		/// does not apply.
		/// </summary>
		private TableLayoutPanel tblSheetPrintTypeEx;
		private TableLayoutPanel tblSheetPrintTitles;
		private TableLayoutPanel tblSheetPrintTitlesEx;
		private TableLayoutPanel tblSheetPrint;
		private TableLayoutPanel tblSheetPrintOptions;
		private TableLayoutPanel tblSheetPageOrder;
		private TabControl tabControl;
		private TabPage tabPage;
		private TabPage tabMargins;
		private TabPage tabHeaderFooter;
		private TabPage tabSheet;
		private Button btnOk;
		private Button btnCancel;
		/// <summary>
		/// Scaling choices; their CheckedChanged handlers enable only the number boxes of the
		/// checked option.
		/// </summary>
		private RadioButton rdoFitTo;
		private RadioButton rdoAdjustTo;
		private Label pbPortrait;
		private Label lblPageTall;
		private Label lblPageWide;
		private Label lblSizePercent;
		private NumericUpDown nmPagesTall;
		private NumericUpDown nmPagesWide;
		private NumericUpDown nmAdjustPercent;
		private RadioButton rdoLandscape;
		private Label pbLandscape;
		private RadioButton rdoPortrait;
		private CheckBox chkCenterOnPageVertical;
		private CheckBox chkCenterOnPageHorizontal;
		/// <summary>
		/// Margin boxes show PrintInfo margins divided by 100 and step by 0.25; ApplySettings
		/// multiplies by 100 and rounds.
		/// </summary>
		private global::SuffixNumericUpDown nmMarginFooter;
		private global::SuffixNumericUpDown nmMarginHeader;
		private global::SuffixNumericUpDown nmMarginBottom;
		private global::SuffixNumericUpDown nmMarginRight;
		private global::SuffixNumericUpDown nmMarginTop;
		private global::SuffixNumericUpDown nmMarginLeft;
		private Label lblFooter;
		private Label lblHeader;
		private Label lblBottom;
		private Label lblTop;
		private Label lblRight;
		private Label lblLeft;
		private global::UnderlinedLabel lblPrintType;
		private global::UnderlinedLabel lblPrintTitles;
		private global::UnderlinedLabel lblPrint;
		private global::UnderlinedLabel lblPageOrder;
		private global::UnderlinedLabel lblCenterOnPage;
		private global::UnderlinedLabel lblOrientation;
		private global::UnderlinedLabel lblScaling;
		private global::UnderlinedLabel lblPageSeparator;
		private RadioButton rdoPrintSelected;
		private RadioButton rdoPrintAll;
		/// <summary>
		/// Repeat rows and columns for the non-Excel model, limited to -1..32767 in
		/// InitializeComponent and copied to PrintInfo as integers.
		/// </summary>
		private NumericUpDown nmRepeatColumnEnd;
		private NumericUpDown nmRepeatColumnStart;
		private NumericUpDown nmRepeatRowEnd;
		private NumericUpDown nmRepeatRowStart;
		private Label lblColEnd;
		private Label lblColStart;
		private Label lblRowEnd;
		private Label lblRowStart;
		private Label lblColsToRepeat;
		private Label lblRowsToRepeat;
		/// <summary>
		/// Its item index is cast directly to and from PrintNotes, so the three items added in
		/// RegisterText follow the enum's order.
		/// </summary>
		private ComboBox cbbPrintNotes;
		/// <summary>
		/// Four items whose index is cast to the PrintErrors enum through a byte.
		/// </summary>
		private ComboBox cbbPrintErrors;
		private Label lblComments;
		private Label lblPrintErrors;
		private CheckBox chkPrintRowHeaders;
		private CheckBox chkPrintBW;
		private CheckBox chkPrintGridlines;
		private CheckBox chkPrintColumnHeaders;
		private RadioButton rdoPageOrderDown;
		private RadioButton rdoPageOrderOver;
		private ComboBox cmbPaperSize;
		private Label lblPaperSize;
		/// <summary>
		/// Shows the page-order icon as a stretched background image that PageOrder_CheckedChanged
		/// replaces.
		/// </summary>
		private global::PrintPreviewPanel pnlPageOrder;
		private Label lblPrintArea;
		/// <summary>
		/// Reference boxes parsed in A1 or R1C1 form according to the workbook calculation engine's
		/// ReferenceStyle.
		/// </summary>
		private ModelessTextBox txtPrintArea;
		private Label lblPrintTitleRows;
		private Label lblPrintTitleColumns;
		private ModelessTextBox txtPrintTitleRows;
		private ModelessTextBox txtPrintTitleColumns;
		private Label lblFirstPageNumber;
		/// <summary>
		/// Accepted text is empty, the localized default word in any case, or an Int32; see
		/// IsFirstPageNumberValid.
		/// </summary>
		private TextBox txtFirstPageNumber;
		private ToolTip toolTip;

		/// <summary>
		/// Values are cast straight to tabControl.SelectedIndex, so their order matches the order
		/// tabs are added: Page 0, Margins 1, HeaderFooter 2, Sheet 3.
		/// </summary>
		public enum PageSetupTab
		{ 
			Page,
			Margins,
			HeaderFooter,
			Sheet
        }

		/// <summary>
		/// InitializeComponent starts these boxes disabled with adjust-to checked; this handler
		/// enables them only while fit-to is chosen.
		/// </summary>
		private void rdoFitTo_CheckedChanged(object sender, System.EventArgs e)
		{
			nmPagesTall.Enabled = rdoFitTo.Checked;
			nmPagesWide.Enabled = rdoFitTo.Checked;
		}

		private void rdoAdjustTo_CheckedChanged(object sender, System.EventArgs e)
		{
			nmAdjustPercent.Enabled = rdoAdjustTo.Checked;
		}

		/// <summary>
		/// KeyPreview is on, so Escape reaches the form even while a child control has focus;
		/// setting DialogResult closes a modal form.
		/// </summary>
		private void PageSetup_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Creates a page setup dialog
		/// </summary>
		/// <param name="spread">RalraNo</param>
		/// <param name="sheet">Sheet Index</param>
		/// <param name="showPrintButton">Whether to show the "Print" button or not</param>
		/// <param name="showPreviewButton">Whether to show the "Preview" button or not</param>
		public PageSetup(RalraNo spread, int sheet, bool showPrintButton, bool showPreviewButton, PageSetupTab activeTab = PageSetupTab.Page)
			: this(spread, sheet, showPrintButton, showPreviewButton, null, false, activeTab, false)
		{
		}

		/// <summary>
		/// Loads the controls in a fixed order. The fields come first because InitializeComponent
		/// reads spread.Sheets[printSheet]. RegisterText runs next so the notes combo has items
		/// before its index is set. Event handlers come last so loading marks nothing as changed. A
		/// null settings falls back to the default printer. disablePrintRange turns off the
		/// reference boxes. printSelection preselects the selected-range print type.
		/// </summary>
		internal PageSetup(RalraNo spread, int sheet, bool showPrintButton, bool showPreviewButton, System.Drawing.Printing.PrinterSettings settings = null, bool disablePrintRange = false, PageSetupTab activeTab = PageSetupTab.Page, bool printSelection = false)
		{
			this.spread = spread;
			this.printSheet = sheet;
			InitializeComponent();
			// currentTabIndex starts equal to the shown tab, so the first tab switch validates
			// that tab.
			tabControl.SelectedIndex = (int)activeTab;
			currentTabIndex = tabControl.SelectedIndex;

			resourceManager = global::SpreadResources.ResourceManager;

			RegisterText();

			pbPortrait.BackColor = System.Drawing.Color.Transparent;
			pbLandscape.BackColor = System.Drawing.Color.Transparent;

            // For the orientation icons to be DPI aware.
			// Currently icon files fixed 32x32 size, so needs to set same as size to GetIcon.
			int iconWidth = (int)( 32 * DPIUtils.ScaleFactor ) ;
			// The icon is fetched at the scaled size and stretched over the label; for example, at
			// a scale of 1.5, iconWidth is 48.
			pbPortrait.BackgroundImage =  (Image)DPIUtils.GetIcon( typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageLayout.PageSetup.Orientation.Portrait.ico", iconWidth ).ToBitmap();
			pbPortrait.BackgroundImageLayout = ImageLayout.Stretch;
			pbLandscape.BackgroundImage = (Image)DPIUtils.GetIcon( typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageLayout.PageSetup.Orientation.Landscape.ico", iconWidth ).ToBitmap();
			pbLandscape.BackgroundImageLayout = ImageLayout.Stretch;

			SheetView view = spread.Sheets[printSheet];
			// Chart sheets hide fit-to, lock scaling at 100%, disable centering and give the Sheet
			// tab a chart caption.
			bool isChart = ((ISheet)view.Worksheet).Type == WorksheetType.ChartSheet;
			if (isChart)
			{
				nmPagesTall.Visible = false;
				lblPageTall.Visible = false;
				nmPagesWide.Visible = false;
				lblPageWide.Visible = false;
				rdoFitTo.Visible = false;
				rdoAdjustTo.Enabled = false;
				chkCenterOnPageHorizontal.Enabled = false;
				chkCenterOnPageVertical.Enabled = false;
				nmAdjustPercent.Enabled = false;
				nmAdjustPercent.Value = new decimal(100);
				lblSizePercent.Enabled = false;
				tabSheet.Text = Localizer.Instance.GetLocalizedText(this, "PageSetup.ChartTab", global::ResourceHolder.Resources.GetString("PageSetup.ChartTab"));
			}
			else
			{
				// A PrintInfo ZoomFactor of 0 falls back to the sheet's ZoomFactor; 1.25 shows as
				// 125. The box accepts 10 to 400, and NumericUpDown throws when Value is set
				// outside its range.
				float zoomfactor = (spread.Sheets[printSheet].PrintInfo.ZoomFactor == 0) ? spread.Sheets[printSheet].ZoomFactor : spread.Sheets[printSheet].PrintInfo.ZoomFactor;
				nmAdjustPercent.Value = System.Convert.ToDecimal(zoomfactor * 100f);
				// Maximum is raised first so a larger stored count can be shown, and Math.Max
				// lifts counts below the minimum to 1; for example, a stored 0 shows as 1.
				if (spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall > nmPagesTall.Maximum)
					nmPagesTall.Maximum = spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall;
				nmPagesTall.Value = Math.Max(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall, nmPagesTall.Minimum);
				if (spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide > nmPagesWide.Maximum)
					nmPagesWide.Maximum = spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide;
				nmPagesWide.Value = Math.Max(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide, nmPagesWide.Minimum);

				// Checking one radio button clears the other and fires the handlers that enable
				// the matching number boxes.
				if (spread.Sheets[printSheet].PrintInfo.UseSmartPrint == true)
				{
					rdoFitTo.Checked = true;
				}
				else
				{
					rdoAdjustTo.Checked = true;
				}
			}
			// The enum value is used as the item index, which works only because RegisterText has
			// already added the items.
			cbbPrintNotes.SelectedIndex = System.Convert.ToInt32(spread.Sheets[printSheet].PrintInfo.PrintNotes);
			chkPrintGridlines.Checked = spread.Sheets[printSheet].PrintInfo.ShowGrid;
			chkPrintColumnHeaders.Checked = spread.Sheets[printSheet].PrintInfo.GetShowColumnHeader(spread.Sheets[printSheet].ColumnHeaderVisible);
			chkPrintRowHeaders.Checked = spread.Sheets[printSheet].PrintInfo.GetShowRowHeader(spread.Sheets[printSheet].RowHeaderVisible);
			// Black-and-white is the inverse of ShowColor, and ApplySettings inverts it back.
			chkPrintBW.Checked = !spread.Sheets[printSheet].PrintInfo.ShowColor;
			// printSelection takes priority over the stored type; if neither applies, no
			// print-type button is checked, and ApplySettings then leaves PrintType unchanged.
			if (spread.Features.ExcelCompatiblePrinting == false)
			{
				if (printSelection)
				{
					rdoPrintSelected.Checked = true;
				}
				else
				{
					if (spread.Sheets[printSheet].PrintInfo.PrintType == PrintType.All)
					{
						rdoPrintAll.Checked = true;
					}
				}
            }
			// Stored margins are integers shown divided by 100; for example, a Bottom of 75
			// appears as 0.75.
			nmMarginBottom.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Bottom) / 100);
			nmMarginFooter.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Footer) / 100);
			nmMarginHeader.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Header) / 100);
			nmMarginLeft.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Left) / 100);
			nmMarginRight.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Right) / 100);
			nmMarginTop.Value = Convert.ToDecimal(((double)spread.Sheets[printSheet].PrintInfo.Margin.Top) / 100);
			// Centering.Both checks both boxes; ApplySettings rebuilds the enum from the two
			// boxes.
			chkCenterOnPageHorizontal.Checked = ((spread.Sheets[printSheet].PrintInfo.Centering == Centering.Horizontal) || (spread.Sheets[printSheet].PrintInfo.Centering == Centering.Both));
			chkCenterOnPageVertical.Checked = ((spread.Sheets[printSheet].PrintInfo.Centering == Centering.Vertical) || (spread.Sheets[printSheet].PrintInfo.Centering == Centering.Both));
			// Default order is shown as down-then-over.
			rdoPageOrderDown.Checked = spread.Sheets[printSheet].PrintInfo.PageOrder == PrintPageOrder.Default || spread.Sheets[printSheet].PrintInfo.PageOrder == PrintPageOrder.DownThenOver;
			rdoPageOrderOver.Checked = spread.Sheets[printSheet].PrintInfo.PageOrder == PrintPageOrder.OverThenDown;
			if (spread.Features.ExcelCompatiblePrinting == false)
			{
				// Assigned straight to boxes limited to -1..32767; a stored value outside that
				// range makes NumericUpDown throw.
				nmRepeatColumnEnd.Value = spread.Sheets[printSheet].PrintInfo.RepeatColEnd;
				nmRepeatColumnStart.Value = spread.Sheets[printSheet].PrintInfo.RepeatColStart;
				nmRepeatRowEnd.Value = spread.Sheets[printSheet].PrintInfo.RepeatRowEnd;
				nmRepeatRowStart.Value = spread.Sheets[printSheet].PrintInfo.RepeatRowStart;
			}
			
			// The PrintDocument exists only to reach the default printer settings and is disposed
			// once the paper list is filled.
			System.Drawing.Printing.PrintDocument printDoc = null;
			if (settings == null)
			{
				// create a print document to obtain the default printer settings
				printDoc = new System.Drawing.Printing.PrintDocument();
				settings = printDoc.PrinterSettings;
			}
			this.printerSettings = settings;

			int newIndex = -1;
			int i = 0;
			System.Drawing.Printing.PaperSize pp = spread.Sheets[printSheet].PrintInfo.PaperSize;

			// Adds every paper name and remembers the index of the one matching the stored
			// PaperSize on kind, raw kind, width and height; if several match, the last one wins.
			foreach (System.Drawing.Printing.PaperSize paper in this.printerSettings.PaperSizes)
			{
				cmbPaperSize.Items.Add(paper.PaperName);

				if (pp != null && 
					pp.Kind == paper.Kind &&
					pp.Width == paper.Width && 
					pp.Height == paper.Height && 
					pp.RawKind == paper.RawKind)
				{
						newIndex = i;
				}
				i = i + 1;
			}

			// Without a match or a stored size, the printer's default paper is chosen by name;
			// FindString returns -1 if the name is absent, which leaves nothing selected.
			if (newIndex >= 0)
			{
				cmbPaperSize.SelectedIndex = newIndex;
			}
			else
			{
				cmbPaperSize.SelectedIndex = cmbPaperSize.FindString(this.printerSettings.DefaultPageSettings.PaperSize.PaperName);
			}

			if (printDoc != null)
			{
				printDoc.Dispose();
			}

			// Chart sheets treat everything except Portrait, Default included, as landscape. Other
			// sheets use landscape for Landscape, or for Default while the printer's default page
			// is landscape.
			if (isChart)
			{
				if (spread.Sheets[printSheet].PrintInfo.Orientation == PrintOrientation.Portrait)
				{
					rdoLandscape.Checked = false;
				}
				else
				{
					rdoLandscape.Checked = true;
				}
			}
			else
			{
				if (spread.Sheets[printSheet].PrintInfo.Orientation == PrintOrientation.Landscape
				|| ((spread.Sheets[printSheet].PrintInfo.Orientation == PrintOrientation.Default)
				&& this.printerSettings.DefaultPageSettings.Landscape))
				{
					// "Landscape" orientation
					rdoLandscape.Checked = true;
				}
				else
				{
					rdoLandscape.Checked = false;
				}
			}
			
			// Unchecking landscape does not check portrait by itself, so portrait is set
			// explicitly.
			if (rdoLandscape.Checked == false)
			{
				rdoPortrait.Checked = true;
			}
			
			// Each tab has one Print and one Preview button; all four of each kind share
			// visibility and click handler.
			btnPagePrint.Visible = btnMarginsPrint.Visible = btnHeaderFooterPrint.Visible = btnSheetPrint.Visible = showPrintButton;
			btnPagePreview.Visible = btnMarginsPreview.Visible = btnHeaderFooterPreview.Visible = btnSheetPreview.Visible = showPreviewButton;

			// Header and footer are loaded from the worksheet page setup in both printing models.
			headerFooterSettings.LoadSettings(view.Worksheet, view.Worksheet.PageSetup);

            //Initial preview update
            PageOrder_CheckedChanged(null, null);

			// Both sets of Sheet-tab controls were added to the same cells for non-chart sheets.
			// Excel-compatible mode removes the print type and start/end title tables and fills
			// the reference boxes; the other mode removes the reference tables.
			if (!isChart)
			{
				if (spread.Features.ExcelCompatiblePrinting)
				{
					tblSheetMainLayout.Controls.Remove(lblPrintType);
					tblSheetMainLayout.Controls.Remove(tblSheetPrintType);
					tblSheetMainLayout.Controls.Remove(tblSheetPrintTitles);
					txtPrintArea.Enabled = !disablePrintRange;
					txtPrintTitleRows.Enabled = txtPrintTitleColumns.Enabled = !disablePrintRange;

					IPageSetup pSetup = view.Worksheet.PageSetup;
					// An empty reference leaves the box blank; otherwise it is written out in the
					// workbook's current A1 or R1C1 style, the same style ValidateReferences and
					// ApplySettings parse.
					if (!pSetup.PrintArea.IsEmpty())
					{
						Reference rf = pSetup.PrintArea;
						txtPrintArea.Text = view.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1
							? FormulaEngine.UnparseA1Reference((RangeReference)rf)
							: FormulaEngine.UnparseR1C1Reference((RangeReference)rf);
					}
					// Attached after the text is loaded, so printAreaChanged stays false unless
					// the user edits the box, and an unedited box is neither validated nor
					// written.
					txtPrintArea.TextBox.TextChanged += new EventHandler(txtPrintArea_TextChanged);

					if (!pSetup.PrintTitleRows.IsEmpty())
					{
						Reference rf = pSetup.PrintTitleRows;
						txtPrintTitleRows.TextBox.Text = view.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 
							? FormulaEngine.UnparseA1Reference((RangeReference)rf)
							: FormulaEngine.UnparseR1C1Reference((RangeReference)rf);
					}
					txtPrintTitleRows.TextBox.TextChanged += new EventHandler(txtPrintTitleRows_TextChanged);

					if (!pSetup.PrintTitleColumns.IsEmpty())
					{
						Reference rf = pSetup.PrintTitleColumns;
						txtPrintTitleColumns.Text = view.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 
							? FormulaEngine.UnparseA1Reference((RangeReference)rf)
							: FormulaEngine.UnparseR1C1Reference((RangeReference)rf);
					}
					txtPrintTitleColumns.TextBox.TextChanged += new EventHandler(txtPrintTitleColumns_TextChanged);
				}
				else
				{
					tblSheetMainLayout.Controls.Remove(tblSheetPrintTypeEx);
					tblSheetMainLayout.Controls.Remove(tblSheetPrintTitlesEx);
				}
			}

			// Print errors are offered only with the enhanced shape engine and flattened styles,
			// which also rename the notes label and third item; otherwise the errors label and
			// combo are removed.
			if (spread.Features.EnhancedShapeEngine && view.Worksheet.Workbook.Styles.IsFlattenStyles)
			{
				lblComments.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.Print.Comments", global::ResourceHolder.Resources.GetString("PageSetup.CommentsAndNote"));
				cbbPrintNotes.Items[2] = Localizer.Instance.GetLocalizedText(this, "Sheet.Print.Comments.NotesDisplayedOnSheet", global::ResourceHolder.Resources.GetString("PageSetup.NotesDisplayedOnSheet"));
				// The enum value is used as the index, and the handler is attached afterwards so
				// this selection does not set printErrorsChanged.
				cbbPrintErrors.SelectedIndex = (int)view.Worksheet.PageSetup.PrintErrors;
				cbbPrintErrors.SelectedIndexChanged += new EventHandler(cbbPrintErrors_SelectedIndexChanged);
			}
			else
			{
				// hide PrintErrors area.
				tblSheetPrint.Controls.Remove(lblPrintErrors);
				tblSheetPrint.Controls.Remove(cbbPrintErrors);
			}

			// The stored number is shown as text, so 0 appears as "0".
			txtFirstPageNumber.Text = spread.Sheets[printSheet].PrintInfo.FirstPageNumber.ToString();
			// A margin box gaining or losing focus repaints the diagram; DrawPreview draws arrows
			// for whichever margin box is active.
			nmMarginBottom.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginFooter.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginHeader.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginLeft.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginRight.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginTop.GotFocus += new EventHandler(Margin_FocusChanged);
			nmMarginBottom.LostFocus += new EventHandler(Margin_FocusChanged);
			nmMarginFooter.LostFocus += new EventHandler(Margin_FocusChanged);
			nmMarginHeader.LostFocus += new EventHandler(Margin_FocusChanged);
			nmMarginLeft.LostFocus += new EventHandler(Margin_FocusChanged);
			nmMarginRight.LostFocus += new EventHandler(Margin_FocusChanged);
			nmMarginTop.LostFocus += new EventHandler(Margin_FocusChanged);

			// Page-order and orientation handlers are attached only after the initial radio state
			// is set.
			rdoPageOrderDown.CheckedChanged += new EventHandler(PageOrder_CheckedChanged);
			rdoPageOrderOver.CheckedChanged += new EventHandler(PageOrder_CheckedChanged);
			pnlPreview.Paint += new PaintEventHandler(pnlPreview_Paint);
			rdoLandscape.CheckedChanged += new EventHandler(Orientation_CheckedChanged);
			rdoPortrait.CheckedChanged += new EventHandler(Orientation_CheckedChanged);
			rdoPageOrderDown.CheckedChanged += new EventHandler(PageOrder_CheckedChanged);
			rdoPageOrderOver.CheckedChanged += new EventHandler(PageOrder_CheckedChanged);
		}

		/// <summary>
		/// Fires for both buttons on each change; it only records that the user edited orientation.
		/// </summary>
		private void Orientation_CheckedChanged(object sender, System.EventArgs e)
		{
			orientationChanged = true;
		}

		/// <summary>
		/// Set only by user changes because the handler is attached after the initial selection.
		/// </summary>
		private void cbbPrintErrors_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			printErrorsChanged = true;
		}

		/// <summary>
		/// This and the next two handlers record edits to the reference boxes; ValidateReferences
		/// and ApplySettings act only on edited boxes.
		/// </summary>
		private void txtPrintTitleColumns_TextChanged(object sender, System.EventArgs e)
		{
			printTitleColumnsChanged = true;
		}

		private void txtPrintTitleRows_TextChanged(object sender, System.EventArgs e)
		{
			printTitleRowsChanged = true;
		}

		private void txtPrintArea_TextChanged(object sender, System.EventArgs e)
		{
			printAreaChanged = true;
		}


        /// <summary>
        ///	 This method just updates the information displayed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageOrder_CheckedChanged(object sender, System.EventArgs e)
        {
			pageOrderChanged = true;

			// The icon is requested at 74 scaled units, rounded half away from zero (74 × 1.25 =
			// 92.5 gives 93), and is stretched to the panel.
			int iconWidth = (int)Math.Round(74 * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
            string resourceName = rdoPageOrderDown.Checked ? "FarPoint.Win.Spread.Resources.Icons.DownThenOver.ico" : "FarPoint.Win.Spread.Resources.Icons.OverThenDown.ico";
			pnlPageOrder.BackgroundImage = (Image)DPIUtils.GetIcon( typeof(RalraNo).Assembly, resourceName, iconWidth ).ToBitmap();
            return;
        }

		/// <summary>
		/// All drawing is delegated to DrawPreview using this event's Graphics.
		/// </summary>
		private void pnlPreview_Paint( object sender, PaintEventArgs e )
		{
			DrawPreview( e );
		}

		/// <summary>
		/// Invalidating defers drawing to the next Paint, where ActiveControl decides which arrows
		/// appear.
		/// </summary>
		private void Margin_FocusChanged(object sender, System.EventArgs e)
		{
            pnlPreview.Invalidate();
        }

		/// <summary>
		/// Draws a fixed page sketch in 96-dpi units times the DPI scale. Guide lines sit at 18 and
		/// 27 for header and top, 119 and 128 for bottom and footer, and 23 and 86 for left and
		/// right. Grey text rows follow, then arrows for the focused margin and a border. At a
		/// scale of 1.5 the top guide is at y = 40.
		/// </summary>
		private void DrawPreview(PaintEventArgs e)
		{
			Graphics graph = e.Graphics;
			Rectangle clientRect = pnlPreview.ClientRectangle;
			float scale = DPIUtils.ScaleFactor;

			// A negative inflate shrinks every side; at scale 1 a 108×145 panel gives a page at
			// (9,9) sized 90×127.
			int offset = (int)( 9 * scale ); // 9/96inch
			int left = clientRect.Left;
			clientRect.Inflate( -offset, -offset );

			// paint background;
			graph.FillRectangle( Brushes.White, clientRect );

			int y;

			offset = (int)( 18 * scale ); // 18/96inch
			graph.DrawLine( Pens.LightGray, new Point( clientRect.X, offset ), new Point( clientRect.Right, offset ) );
			offset = (int)( 27 * scale ); //27/96inch
			graph.DrawLine( Pens.LightGray, new Point( clientRect.X, offset ), new Point( clientRect.Right, offset ) );
			// Twelve grey rows 5 units apart start below the top guide and run from x=23 to x=86
			// (held in the variable named top); at scale 1 the last row is at y=87.
			int x = (int)( 23 * scale ); // 23/96inch
			int top = (int)( 86 * scale ); // 86/96inch
			y = offset;

			for ( int i = 0 ; i < 12 ; i++ )
			{
				y += (int)( 5 * scale );
				graph.DrawLine( Pens.LightGray, new Point( x, y ), new Point( top, y ) );
			}

			// Four grey verticals every 13 units from x=23 (36, 49, 62 and 75 at scale 1) run from
			// y=27 to y=83; x here holds a y value.
			x = (int)( 27 * scale ); // 27/96inch
			int bottom = (int)( 83 * scale ); // 83/96inch
			left = (int)( 23 * scale ); // 23/96inch
			for ( int i = 0 ; i < 4 ; i++ )
			{
				left += (int)( 13 * scale );
				graph.DrawLine( Pens.LightGray, new Point( left, x ), new Point( left, bottom ) );
			}

			// Page-wide guides for the bottom and footer margins, then full-height guides for left
			// and right.
			y = (int)( 119 * scale ); // 119/96inch
			graph.DrawLine( Pens.LightGray, new Point( clientRect.X, y ), new Point( clientRect.Right, y ) );
			offset = (int)( 128 * scale ); // 128/96inch
			graph.DrawLine( Pens.LightGray, new Point( clientRect.X, offset ), new Point( clientRect.Right, offset ) );
			left = (int)( 23 * scale ); // 23/96inch
			graph.DrawLine( Pens.LightGray, new Point( left, clientRect.Y ), new Point( left, clientRect.Bottom ) );
			left = (int)( 86 * scale ); // 86/96inch
			graph.DrawLine( Pens.LightGray, new Point( left, clientRect.Y ), new Point( left, clientRect.Bottom ) );

			// The offsets reuse the guide positions above, so the black arrow line lies on the
			// guide of the focused margin.
			global::SuffixNumericUpDown control = ActiveControl as global::SuffixNumericUpDown;
			if ( control != null )
			{
				bool horizontal = true;
				offset = (int)( 9 * scale ); // 9/96inch
				left = clientRect.Left;
				if ( control == nmMarginHeader )
				{
					offset = (int)( 18 * scale ); // 18/96inch
				}
				else if ( control == nmMarginTop )
				{
					offset = (int)( 27 * scale ); // 27/96inch
				}
				else if ( control == nmMarginBottom )
				{
					offset = (int)( 119 * scale ); // 119/96inch
				}
				else if ( control == nmMarginFooter )
				{
					offset = (int)( 128 * scale ); // 128/96inch
				}
				else if ( control == nmMarginLeft )
				{
					left = (int)( 23 * scale ); // 23/96inch
					horizontal = false;
				}
				else if ( control == nmMarginRight )
				{
					left = (int)( 86 * scale ); // 86/96inch
					horizontal = false;
				}

				// Horizontal margins use only offset, and left/right margins use only left.
				DrawArrows( graph, clientRect, left, offset, horizontal );
			}

			// The border is drawn last so it covers the guide ends; the using block disposes the
			// pen.
			using ( Pen blackPen = new Pen( Color.Black, 2f ) )
			{
				graph.DrawRectangle( blackPen, clientRect );
			}
		}

		/// <summary>
		/// Draws a black line through the page plus a filled triangle at each end pointing onto the
		/// page edge. Triangle sizes are fixed pixels, not DPI-scaled, and only yOff or xOff is
		/// used depending on horizontal.
		/// </summary>
		private void DrawArrows( Graphics graph, Rectangle clientRect, int xOff, int yOff, bool horizontal = true )
		{
			if ( horizontal )
			{
				graph.DrawLine( Pens.Black, new Point( clientRect.X, yOff ), new Point( clientRect.Right, yOff ) );

				// left
				Point[] arrow = new Point[3];
				// Math.Sign gives only direction: tip is right of end, so the base lies 5 pixels
				// left of the edge and the triangle points right.
				Point tip = new Point( clientRect.X, yOff );
				Point end = new Point( clientRect.X - 7, yOff );
				arrow[0] = tip;
				arrow[1] = new Point( tip.X - 5 * Math.Sign( tip.X - end.X ), tip.Y - 3 );
				arrow[2] = new Point( tip.X - 5 * Math.Sign( tip.X - end.X ), tip.Y + 3 );
				graph.DrawPolygon( Pens.Black, arrow );
				graph.FillPolygon( Brushes.Black, arrow );

				// right
				arrow = new Point[3];
				// Here tip is right of end, the sign is -1, and the base sits at Right+5, so the
				// triangle points left onto the right edge.
				tip = new Point( clientRect.Right + 6, yOff );
				end = new Point( clientRect.Right, yOff );
				arrow[0] = end;
				arrow[1] = new Point( end.X - 5 * Math.Sign( end.X - tip.X ), end.Y - 3 );
				arrow[2] = new Point( end.X - 5 * Math.Sign( end.X - tip.X ), end.Y + 3 );
				graph.DrawPolygon( Pens.Black, arrow );
				graph.FillPolygon( Brushes.Black, arrow );
			}
			else
			{
				graph.DrawLine( Pens.Black, new Point( xOff, clientRect.Y ), new Point( xOff, clientRect.Bottom ) );

				// top
				Point[] arrow = new Point[3];
				// Apex at Y-1, base at Y-6 (tip Y-9 plus 3), so the triangle points down onto the
				// top edge.
				Point tip = new Point( xOff, clientRect.Y - 9 );
				Point end = new Point( xOff, clientRect.Y - 1 );
				arrow[0] = end;
				arrow[1] = new Point( tip.X - 3, tip.Y - 3 * Math.Sign( tip.Y - end.Y ) );
				arrow[2] = new Point( tip.X + 3, tip.Y - 3 * Math.Sign( tip.Y - end.Y ) );
				graph.DrawPolygon( Pens.Black, arrow );
				graph.FillPolygon( Brushes.Black, arrow );

				// bottom
				arrow = new Point[3];
				// Apex on the bottom edge with the base 5 pixels below, pointing up.
				tip = new Point( xOff, clientRect.Bottom + 6 );
				end = new Point( xOff, clientRect.Bottom );
				arrow[0] = end;
				arrow[1] = new Point( end.X - 3, end.Y - 5 * Math.Sign( end.Y - tip.Y ) );
				arrow[2] = new Point( end.X + 3, end.Y - 5 * Math.Sign( end.Y - tip.Y ) );
				graph.DrawPolygon( Pens.Black, arrow );
				graph.FillPolygon( Brushes.Black, arrow );
			}
		}

		/// <summary>
		/// Each text comes from Localizer by key, with the resource string as fallback.
		/// </summary>
		private void RegisterText()
		{
			this.Text = Localizer.Instance.GetLocalizedText(this, "Caption", this.resourceManager.GetString("PageSetup.Title"));
			this.tabPage.Text = Localizer.Instance.GetLocalizedText(this, "Page", this.resourceManager.GetString("TabPage.Page"));
			this.tabMargins.Text = Localizer.Instance.GetLocalizedText(this, "Margins", this.resourceManager.GetString("TabPage.Margins"));
			this.tabHeaderFooter.Text = Localizer.Instance.GetLocalizedText(this, "HeaderFooter", this.resourceManager.GetString("TabPage.HeaderFooter"));
			this.tabSheet.Text = Localizer.Instance.GetLocalizedText(this, "Sheet", this.resourceManager.GetString("TabPage.Sheet"));
			this.lblOrientation.Text = Localizer.Instance.GetLocalizedText(this, "Page.Orientation", this.resourceManager.GetString("GroupBox.Orientation"));
			this.lblScaling.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling", this.resourceManager.GetString("GroupBox.Scaling"));
			this.rdoPortrait.Text = Localizer.Instance.GetLocalizedText(this, "Page.Orientation.Portrait", this.resourceManager.GetString("RadioButton.Portrait"));
			this.rdoLandscape.Text = Localizer.Instance.GetLocalizedText(this, "Page.Orientation.Landscape", this.resourceManager.GetString("RadioButton.Landscape"));
			this.rdoAdjustTo.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling.Adjust", this.resourceManager.GetString("RadioButton.Adjust"));
			this.lblSizePercent.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling.SizePercent", this.resourceManager.GetString("Label.SizePercent"));
			this.rdoFitTo.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling.FitTo", this.resourceManager.GetString("Label.FitTo"));
			this.lblPageWide.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling.PageWide", this.resourceManager.GetString("Label.FitTo2"));
			this.lblPageTall.Text = Localizer.Instance.GetLocalizedText(this, "Page.Scaling.PageTall", this.resourceManager.GetString("Label.FitTo3"));
			this.lblPaperSize.Text = Localizer.Instance.GetLocalizedText(this, "Page.PaperSize", this.resourceManager.GetString("Label.PaperSize"));
			this.lblFirstPageNumber.Text = Localizer.Instance.GetLocalizedText(this, "Page.FirstPageNumber", global::ResourceHolder.Resources.GetString("PageSetup.FirstPageNumber"));
			this.btnOk.Text = Localizer.Instance.GetLocalizedText(this, "Page.OK", this.resourceManager.GetString("Button.OK"));
			this.btnCancel.Text = Localizer.Instance.GetLocalizedText(this, "Page.Cancel", this.resourceManager.GetString("Button.Cancel"));
			this.lblTop.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Top", this.resourceManager.GetString("Label.Top"));
			this.lblHeader.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Header", this.resourceManager.GetString("Label.Header"));
			this.lblLeft.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Left", this.resourceManager.GetString("Label.Left"));
			this.lblRight.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Right", this.resourceManager.GetString("Label.Right"));
			this.lblBottom.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Bottom", this.resourceManager.GetString("Label.Bottom"));
			this.lblFooter.Text = Localizer.Instance.GetLocalizedText(this, "Margins.Footer", this.resourceManager.GetString("Label.Footer"));
			this.lblCenterOnPage.Text = Localizer.Instance.GetLocalizedText(this, "Margins.CenterOnPage", this.resourceManager.GetString("GroupBox.CenterOnPage"));
			this.chkCenterOnPageHorizontal.Text = Localizer.Instance.GetLocalizedText(this, "Margins.CenterOnPage.Horizontal", this.resourceManager.GetString("CheckBox.Horizontal"));
			this.chkCenterOnPageVertical.Text = Localizer.Instance.GetLocalizedText(this, "Margins.CenterOnPage.Vertical", this.resourceManager.GetString("CheckBox.Vertical"));
			// One localized text is shared by all four Print buttons, and likewise for all four
			// Preview buttons.
			this.btnPagePrint.Text = this.btnMarginsPrint.Text = this.btnHeaderFooterPrint.Text = this.btnSheetPrint.Text = Localizer.Instance.GetLocalizedText(this, "Page.Print", this.resourceManager.GetString("Button.Print"));
			this.btnPagePreview.Text = this.btnMarginsPreview.Text = this.btnHeaderFooterPreview.Text = this.btnSheetPreview.Text = Localizer.Instance.GetLocalizedText(this, "Page.PrintPreview", this.resourceManager.GetString("Button.Preview"));
			this.lblPrintTitleRows.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintTitles.RowsToRepeatAtTop", global::ResourceHolder.Resources.GetString("PageSetup.SheetRows"));
			this.lblPrintTitleColumns.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintTitles.ColumnsToRepeatAtLeft", global::ResourceHolder.Resources.GetString("PageSetup.SheetColumns"));
			this.lblPrintArea.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintArea", global::ResourceHolder.Resources.GetString("PageSetup.SheetPrintArea"));
			this.lblPrintType.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintType", this.resourceManager.GetString("GroupBox.PrintType"));
			this.lblPrintTitles.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintTitles", this.resourceManager.GetString("GroupBox.PrintTitles"));
			this.lblPrint.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.Print", this.resourceManager.GetString("GroupBox.Print"));
			this.lblPageOrder.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PageOrder", this.resourceManager.GetString("GroupBox.PageOrder"));
			this.rdoPrintAll.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintType.All", this.resourceManager.GetString("RadioButton.All"));
			this.rdoPrintSelected.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintType.Selected", this.resourceManager.GetString("RadioButton.Selected"));
			this.lblRowsToRepeat.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.RowToRepeat", this.resourceManager.GetString("Label.RowToRepeat"));
			this.lblRowStart.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.RowStart", this.resourceManager.GetString("Label.RowStart"));
			this.lblRowEnd.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.RowEnd", this.resourceManager.GetString("Label.RowEnd"));
			this.lblColsToRepeat.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.ColToRepeat", this.resourceManager.GetString("Label.ColToRepeat"));
			this.lblColStart.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.ColStart", this.resourceManager.GetString("Label.ColStart"));
			this.lblColEnd.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.ColEnd", this.resourceManager.GetString("Label.ColEnd"));
			this.chkPrintGridlines.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PrintGridLines", this.resourceManager.GetString("CheckBox.Gridlines"));
			this.chkPrintBW.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.Print.BlackAndWhite", this.resourceManager.GetString("CheckBox.BW"));
			this.chkPrintRowHeaders.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.RowHeader", this.resourceManager.GetString("CheckBox.RowHeadings"));
			this.chkPrintColumnHeaders.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.ColumnHeader", this.resourceManager.GetString("CheckBox.ColHeading"));
			this.lblComments.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.Comments", this.resourceManager.GetString("Label.Comment"));
			this.rdoPageOrderDown.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PageOrder.DownThenOver", this.resourceManager.GetString("RadioButton.DownNOver"));
			this.rdoPageOrderOver.Text = Localizer.Instance.GetLocalizedText(this, "Sheet.PageOrder.OverThenDown", this.resourceManager.GetString("RadioButton.OverNDown"));
			// Item order matches PrintNotes, because the selected index is cast to that enum.
			this.cbbPrintNotes.Items.AddRange(new object[]
			{
				Localizer.Instance.GetLocalizedText(this, "Sheet.Print.Comments.NotesNone", global::ResourceHolder.Resources.GetString("PageSetup.NotesNone")),
				Localizer.Instance.GetLocalizedText(this, "Sheet.Print.Comments.NotesEnd", global::ResourceHolder.Resources.GetString("PageSetup.NotesEnd")),
				Localizer.Instance.GetLocalizedText(this, "Sheet.Print.Comments.NotesDisplayed", global::ResourceHolder.Resources.GetString("PageSetup.NotesDisplayed"))
			});
		}

		/// <summary>
		/// Writes the controls to the sheet without the checks btnOk_Click runs, then prints with
		/// Preview off; the dialog stays open.
		/// </summary>
		void btnPrint_Click(object sender, System.EventArgs e)
		{
			ApplySettings();
			spread.Sheets[printSheet].PrintInfo.Preview = false;
			spread.PrintSheet(printSheet);
		}

		/// <summary>
		/// Same as printing, but with Preview set before PrintSheet.
		/// </summary>
		void btnPrintPreview_Click(object sender, System.EventArgs e)
		{
			ApplySettings();
			spread.Sheets[printSheet].PrintInfo.Preview = true;
			spread.PrintSheet(printSheet);
		}

		/// <summary>
		/// Checks run as margins, then references, then first page number; the first failure shows
		/// a message and keeps the dialog open, and only full success applies and closes with OK.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			errorMessage = null;
			// A false result with a null message occurs when the selected paper name is not in the
			// printer's list.
			bool isReference = ValidateMargins(out errorMessage);
			if (!isReference)
			{
				MessageBox.Show(errorMessage, "RalraNo", MessageBoxButtons.OK);
				return;
			}

			ModelessTextBox focus;
			string s;
			// On failure, focus is the offending box; its text is selected so the user can retype
			// it.
			if (ValidateReferences(out focus, out s) == false)
			{
				MessageBox.Show(s, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				focus.TextBox.SelectAll();
				focus.Focus();
				return;
			}

			if (!IsFirstPageNumberValid())
			{
				s = Localizer.Instance.GetLocalizedText(this, "TabPage.InvalidFirstPageNumber", this.resourceManager.GetString("TabPage.InvalidFirstPageNumber"));
				MessageBox.Show(s, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				txtFirstPageNumber.Focus();
				txtFirstPageNumber.SelectAll();
				return;
			}
			ApplySettings();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Runs only while the print area box is enabled and checks only edited boxes; empty text
		/// passes because ApplySettings treats it as clearing. Outside Excel-compatible mode the
		/// flags are never set, so nothing is checked.
		/// </summary>
		private bool ValidateReferences(out ModelessTextBox focus, out string s)
		{
			bool b = true;
			focus = null;
			s = null;
			if (txtPrintArea.Enabled == true)
			{
				// check printarea
				if (printAreaChanged == true)
				{
					var ws = spread.Sheets[printSheet].Worksheet;
					var rf = RangeReference.Empty;
					// The A1 or R1C1 choice follows the workbook's calculation engine, as in the
					// constructor and ApplySettings.
					bool isA1Style = ws.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
					if (txtPrintArea.Text.Length > 0)
					{
						// A reference fails if it does not parse, or if it parses with both Row2
						// and Column2 equal to int.MinValue.
						b = isA1Style
						? FormulaEngine.TryParseA1Reference(txtPrintArea.Text, 0, 0, ref rf)
						: FormulaEngine.TryParseR1C1Reference(txtPrintArea.Text, ref rf);
						if (!b || (rf.Row2 == int.MinValue && rf.Column2 == int.MinValue))
						{
							focus = txtPrintArea;
							// b is true only in the int.MinValue case, which gets
							// ReferenceInvalid; a parse failure gets the print-area message.
							s = Localizer.Instance.GetLocalizedText(this,
								b ? "TabPage.ReferenceInvalid" : "TabPage.PrintAreaReferenceInvalid",
								b ? this.resourceManager.GetString("TabPage.ReferenceInvalid") : this.resourceManager.GetString("TabPage.PrintAreaReferenceInvalid"));
							return false;
						}
					}
				}

				// check print title rows
				if (printTitleRowsChanged == true)
				{
					// Same checks as the print area, with InvalidPrintArea as the parse-failure
					// message.
					var ws = spread.Sheets[printSheet].Worksheet;
					var rf = RangeReference.Empty;
					bool isA1Style = ws.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
					if (txtPrintTitleRows.Text.Length > 0)
					{
						b = isA1Style
						? FormulaEngine.TryParseA1Reference(txtPrintTitleRows.Text, 0, 0, ref rf) // 0, 0 just for dummy.
						: FormulaEngine.TryParseR1C1Reference(txtPrintTitleRows.Text, ref rf);
						if (!b || (rf.Row2 == int.MinValue && rf.Column2 == int.MinValue))
						{
							focus = txtPrintTitleRows;
							s = Localizer.Instance.GetLocalizedText(this,
								b ? "TabPage.ReferenceInvalid" : "TabPage.InvalidPrintArea",
								b ? this.resourceManager.GetString("TabPage.ReferenceInvalid") : this.resourceManager.GetString("TabPage.InvalidPrintArea"));
							return false;
						}
					}
				}

				// check print title columns
				if (printTitleColumnsChanged == true)
				{
					// Same checks again for the title columns.
					var ws = spread.Sheets[printSheet].Worksheet;
					var rf = RangeReference.Empty;
					bool isA1Style = ws.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
					if (txtPrintTitleColumns.Text.Length > 0)
					{
						b = isA1Style
						? FormulaEngine.TryParseA1Reference(txtPrintTitleColumns.Text, 0, 0, ref rf) // 0, 0 just for dummy.
						: FormulaEngine.TryParseR1C1Reference(txtPrintTitleColumns.Text, ref rf);
						if (!b || (rf.Row2 == int.MinValue && rf.Column2 == int.MinValue))
						{
							focus = txtPrintTitleColumns;
							s = Localizer.Instance.GetLocalizedText(this,
								b ? "TabPage.ReferenceInvalid" : "TabPage.InvalidPrintArea",
								b ? this.resourceManager.GetString("TabPage.ReferenceInvalid") : this.resourceManager.GetString("TabPage.InvalidPrintArea"));
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Excel-compatible mode first writes header/footer and the edited references to the
		/// worksheet page setup. Both modes then write scaling, notes, grid, headers, colour, first
		/// page number, margins, centering, page order, paper size and an edited orientation to
		/// PrintInfo. The other mode also writes print type, repeat ranges and finally
		/// header/footer.
		/// </summary>
		private void ApplySettings()
        {
			var view = spread.Sheets[printSheet];
			if (spread.Features.ExcelCompatiblePrinting)
			{
				IPageSetup pageSetup = view.Worksheet.PageSetup;
				Worksheet ws = spread.Sheets[printSheet].Worksheet;
				headerFooterSettings.ApplyTo(pageSetup);

				//Print range area
				if (txtPrintArea.Enabled == true)
				{
					// Empty text clears the area and sets PrintType.All; parsed text stores it
					// with PrintType.CellRange; unparsable text changes nothing.
					RangeReference rf = RangeReference.Empty;
					bool isA1Style = ws.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
					if (printAreaChanged == true)
					{
						if (txtPrintArea.Text.Length == 0)
						{
							spread.Sheets[printSheet].PrintInfo.PrintType = PrintType.All;
							pageSetup.PrintArea = Reference.Empty;
						}
						else if (isA1Style ? FormulaEngine.TryParseA1Reference(txtPrintArea.Text, 0, 0, ref rf) : FormulaEngine.TryParseR1C1Reference(txtPrintArea.Text, ref rf))
						{
							spread.Sheets[printSheet].PrintInfo.PrintType = PrintType.CellRange;
							pageSetup.PrintArea = (Reference)rf;
						}
                    }

					//Print range rows
					if (printTitleRowsChanged == true)
					{
						// Empty text clears the title rows; unparsable text keeps the previous
						// value.
						if (txtPrintTitleRows.Text.Length == 0)
						{
							pageSetup.PrintTitleRows = Reference.Empty;
						}
						else
						{
							if (isA1Style
								? FormulaEngine.TryParseA1Reference(txtPrintTitleRows.Text, 0, 0, ref rf)
								: FormulaEngine.TryParseR1C1Reference(txtPrintTitleRows.Text, ref rf))
							{
								pageSetup.PrintTitleRows = (Reference)rf;
							}
						}
					}

					//Print range cols
					if (printTitleColumnsChanged == true)
					{
						if (txtPrintTitleColumns.Text.Length == 0)
						{
							pageSetup.PrintTitleColumns = Reference.Empty;
						}
						else
						{
							if (isA1Style
								? FormulaEngine.TryParseA1Reference(txtPrintTitleColumns.Text, 0, 0, ref rf)
								: FormulaEngine.TryParseR1C1Reference(txtPrintTitleColumns.Text, ref rf))
							{
								pageSetup.PrintTitleColumns = (Reference)rf;
							}
						}
					}
				}

				// PrintErrors
				if (ws.Workbook.Styles.IsFlattenStyles && printErrorsChanged == true)
				{
					// The flag can be set only when the constructor attached its handler, which
					// also required the enhanced shape engine.
					pageSetup.PrintErrors = (GrapeCity.Spreadsheet.Printing.PrintErrors)((byte)cbbPrintErrors.SelectedIndex);
				}
			}

			// Adjust-to stores the percentage as a factor (150 becomes 1.5); fit-to stores the
			// page counts and leaves ZoomFactor as it was.
			if (rdoAdjustTo.Checked)
			{
				spread.Sheets[printSheet].PrintInfo.UseSmartPrint = false;
				spread.Sheets[printSheet].PrintInfo.ZoomFactor = Convert.ToSingle(nmAdjustPercent.Value / 100);
			}
			else
			{
				spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall = Convert.ToInt32(nmPagesTall.Value);
				spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide = Convert.ToInt32(nmPagesWide.Value);
				spread.Sheets[printSheet].PrintInfo.UseSmartPrint = true;
			}
            spread.Sheets[printSheet].PrintInfo.PrintNotes = (PrintNotes)cbbPrintNotes.SelectedIndex;
			spread.Sheets[printSheet].PrintInfo.ShowGrid = chkPrintGridlines.Checked;
			spread.Sheets[printSheet].PrintInfo.SetShowColumnHeader(chkPrintColumnHeaders.Checked);
			spread.Sheets[printSheet].PrintInfo.SetShowRowHeader(chkPrintRowHeaders.Checked);
			spread.Sheets[printSheet].PrintInfo.ShowColor = !chkPrintBW.Checked;

			// If neither print-type button is checked, PrintType keeps its value.
			if (spread.Features.ExcelCompatiblePrinting == false)
			{
				if (rdoPrintAll.Checked == true)
				{ 
					spread.Sheets[printSheet].PrintInfo.PrintType = PrintType.All;
                }
				else if (rdoPrintSelected.Checked == true)
				{   
					spread.Sheets[printSheet].PrintInfo.PrintType = PrintType.CellRange;
					
					// Uses the first selection with inclusive ends, so Row 2 with RowCount 3 gives
					// rows 2 to 4; with no selection the old bounds remain.
					CellRange range = spread.Sheets[printSheet].GetSelection(0);
					if (range != null)
					{
						spread.Sheets[printSheet].PrintInfo.RowStart = range.Row;
						spread.Sheets[printSheet].PrintInfo.RowEnd = range.Row + range.RowCount - 1;
						spread.Sheets[printSheet].PrintInfo.ColStart = range.Column;
						spread.Sheets[printSheet].PrintInfo.ColEnd = range.Column + range.ColumnCount - 1;
					}
				}
			}
            
			int firstPageNumber;
			// Empty text and the localized default word fail to parse and are stored as 0.
			if (!Int32.TryParse(txtFirstPageNumber.Text, out firstPageNumber))
			{
				firstPageNumber = 0;
			}
			spread.Sheets[printSheet].PrintInfo.FirstPageNumber = firstPageNumber;

			// Multiplied back by 100 and rounded with Math.Round's default to-even rule; for
			// example, 0.125 gives 12.5, which rounds to 12.
			int margintop = (int)(Math.Round(100 * ((double)nmMarginTop.Value)));
			int marginbottom = (int)(Math.Round(100 * ((double)nmMarginBottom.Value)));
			int marginright = (int)(Math.Round(100 * ((double)nmMarginRight.Value)));
			int marginleft = (int)(Math.Round(100 * ((double)nmMarginLeft.Value)));
			int marginheader = (int)(Math.Round(100 * ((double)nmMarginHeader.Value)));
			int marginfooter = (int)(Math.Round(100 * ((double)nmMarginFooter.Value)));

			spread.Sheets[printSheet].PrintInfo.Margin = new PrintMargin(marginleft, margintop, marginright, marginbottom, marginheader, marginfooter);

			// Both boxes give Both, one box gives that direction, and neither gives None.
			if (chkCenterOnPageHorizontal.Checked && chkCenterOnPageVertical.Checked)
			{
				spread.Sheets[printSheet].PrintInfo.Centering = Centering.Both;
			}
			else if (chkCenterOnPageHorizontal.Checked)
			{
				spread.Sheets[printSheet].PrintInfo.Centering = Centering.Horizontal;
			}
			else if (chkCenterOnPageVertical.Checked)
			{
				spread.Sheets[printSheet].PrintInfo.Centering = Centering.Vertical;
			}
			else
			{
				spread.Sheets[printSheet].PrintInfo.Centering = Centering.None;
			}
			
            // Default is never written back; one explicit order is always stored.
            if (rdoPageOrderDown.Checked == true)
            {
                spread.Sheets[printSheet].PrintInfo.PageOrder = PrintPageOrder.DownThenOver;
            }
            else
            {
                spread.Sheets[printSheet].PrintInfo.PageOrder = PrintPageOrder.OverThenDown;
            }

            if (spread.Features.ExcelCompatiblePrinting == false)
			{
				spread.Sheets[printSheet].PrintInfo.RepeatColEnd = Convert.ToInt32(nmRepeatColumnEnd.Value);
				spread.Sheets[printSheet].PrintInfo.RepeatColStart = Convert.ToInt32(nmRepeatColumnStart.Value);
				spread.Sheets[printSheet].PrintInfo.RepeatRowEnd = Convert.ToInt32(nmRepeatRowEnd.Value);
				spread.Sheets[printSheet].PrintInfo.RepeatRowStart = Convert.ToInt32(nmRepeatRowStart.Value);
			}

			if (pageOrderChanged == true)
			{
				if (rdoPageOrderDown.Checked == true)
				{
					spread.Sheets[printSheet].PrintInfo.PageOrder = PrintPageOrder.DownThenOver;
				}
				else
				{
					spread.Sheets[printSheet].PrintInfo.PageOrder = PrintPageOrder.OverThenDown;
				}
			}

			// The constructor always sets printerSettings, so this fallback normally does not run
			// and the stored list is reused.
			System.Drawing.Printing.PrintDocument printDoc = null;
			if (printerSettings == null)
			{
				printDoc = new System.Drawing.Printing.PrintDocument();
				printerSettings = printDoc.PrinterSettings;
			}

			// Matches by name, so papers sharing a name resolve to the last one; no match leaves
			// PaperSize unchanged.
			foreach (System.Drawing.Printing.PaperSize pp in printerSettings.PaperSizes)
			{
				if (string.Compare(cmbPaperSize.SelectedItem.ToString(), pp.PaperName) == 0)
				{
					spread.Sheets[printSheet].PrintInfo.PaperSize = pp;
				}
			}

			// Written only after a user change, so an unedited Default stays Default even while
			// the landscape button is shown checked.
			if (orientationChanged == true)
			{
				if (rdoLandscape.Checked == true)
				{
					spread.Sheets[printSheet].PrintInfo.Orientation = PrintOrientation.Landscape;
                }
				else
				{
					spread.Sheets[printSheet].PrintInfo.Orientation = PrintOrientation.Portrait;
                }
			}

			if (printDoc != null)
			{
				printDoc.Dispose();
			}

			// Post-processing of Header Footer
            if (spread.Features.ExcelCompatiblePrinting == false)
			{
				// In the non-Excel model the header/footer tab is copied into PrintInfo after
				// every other PrintInfo change.
				IPageSetup pageSetup = view.Worksheet.PageSetup;
				headerFooterSettings.ApplyToPrintInfo(pageSetup, spread.Sheets[printSheet].PrintInfo);
			}			
		}

		/// <summary>
		/// Nothing has been written to the sheet unless Print or Preview was used earlier.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// cancel click, set dialog result and close the dialog.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Validates the tab being left, as named by currentTabIndex; Margins and Sheet failures
		/// show a message and set e.Cancel.
		/// </summary>
		private void tabControl_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
		{			
			if (currentTabIndex == 1)//Margins tab
			{
				errorMessage = null;
				if (!ValidateMargins(out errorMessage))
				{
					MessageBox.Show(errorMessage, "RalraNo", MessageBoxButtons.OK);
					e.Cancel = true;
					return;
				}
				// Records tabControl.SelectedIndex as the current tab once the check has passed.
				currentTabIndex = tabControl.SelectedIndex;
            }
			else if (currentTabIndex == 3)//Sheet tab
            {
				ModelessTextBox focus;
				string s;
				if (ValidateReferences(out focus, out s) == false)
				{
					MessageBox.Show(s, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
					focus.TextBox.SelectAll();
					focus.Focus();
					return;
				}
				currentTabIndex = tabControl.SelectedIndex;
			}
			else if (currentTabIndex == 0)
			{
				// A bad first page number shows a warning and moves focus to the box, leaving
				// currentTabIndex unchanged.
				if (!IsFirstPageNumberValid())
				{
					errorMessage = Localizer.Instance.GetLocalizedText(this, "TabPage.InvalidFirstPageNumber", this.resourceManager.GetString("TabPage.InvalidFirstPageNumber"));
					MessageBox.Show(errorMessage, "RalraNo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					txtFirstPageNumber.Focus();
					txtFirstPageNumber.SelectAll();
					return;
				}
				currentTabIndex = tabControl.SelectedIndex;
			}
			else
			{
				currentTabIndex = tabControl.SelectedIndex;
			}
		}
		
		/// <summary>
		/// "3" and "-1" pass, "1.5" fails, and empty text or the default word passes without
		/// parsing.
		/// </summary>
		private bool IsFirstPageNumberValid()
		{
			if (!string.IsNullOrEmpty(txtFirstPageNumber.Text) && txtFirstPageNumber.Text.ToLowerInvariant() != global::ResourceHolder.Resources.GetString("PageSetup.FirstPageNumber_Default").ToLowerInvariant() && !Int32.TryParse(txtFirstPageNumber.Text, out int fpnCheck))
				return false;
			return true;
        }

		/// <summary>
		/// Finds the selected paper by name. Top+bottom and header+footer are compared with
		/// pageWidth, and left+right with pageHeight. Those come from the paper's Width and Height
		/// as-is when landscape and swapped when portrait. A missing paper returns false with a
		/// null message.
		/// </summary>
		private bool ValidateMargins(out string errorMessage)
		{
			System.Drawing.Printing.PrintDocument printDoc = null;
			// Same fallback as ApplySettings; the temporary PrintDocument is disposed once the
			// list has been read.
			if (printerSettings == null)
			{
				printDoc = new System.Drawing.Printing.PrintDocument();
				printerSettings = printDoc.PrinterSettings;
			}

			decimal pageWidth;
			decimal pageHeight;
			System.Drawing.Printing.PaperSize ppColl = null;
			foreach (System.Drawing.Printing.PaperSize pp in printerSettings.PaperSizes)
			{
				if (string.Compare(cmbPaperSize.SelectedItem.ToString(), pp.PaperName) == 0)
				{
					ppColl = pp;
				}
			}

			if (printDoc != null)
			{
				printDoc.Dispose();
			}

			if (ppColl == null)
			{
				errorMessage = null;
				return false;
			}

			if (rdoLandscape.Checked)
			{
				pageWidth = ppColl.Width;
				pageHeight = ppColl.Height;
			}
			else
			{
				pageWidth = ppColl.Height;
				pageHeight = ppColl.Width;
			}

			if (nmMarginTop.Value + nmMarginBottom.Value > pageWidth)
			{
				errorMessage = Localizer.Instance.GetLocalizedText(this, "TabPage.InvalidTopBottom", this.resourceManager.GetString("TabPage.InvalidTopBottom"));
				return false;
			}

			if (nmMarginHeader.Value + nmMarginFooter.Value > pageWidth)
			{
				errorMessage = Localizer.Instance.GetLocalizedText(this, "TabPage.InvalidHeaderFooter", this.resourceManager.GetString("TabPage.InvalidHeaderFooter"));
				return false;
			}

			if (nmMarginRight.Value + nmMarginLeft.Value > pageHeight)
			{
				errorMessage = Localizer.Instance.GetLocalizedText(this, "TabPage.InvalidRightLeft", this.resourceManager.GetString("TabPage.InvalidRightLeft"));
				return false;
			}
			
			errorMessage = null;
			return true;
		}

		/// <summary>
		/// components owns the tooltip created in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the four tab pages above an OK/Cancel row. It reads spread.Sheets[printSheet] so
		/// that chart sheets get no print type, titles, page order, gridline, header or notes
		/// controls. It sets the control ranges: zoom 10 to 400, page counts from 1, margin steps
		/// of 0.25 and repeat values from -1 to 32767. The form scales by DPI from a 96-dpi design.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new ToolTip(this.components);
			this.tabControl = new TabControl();
			this.tabPage = new TabPage();
			this.lblPaperSize = new Label();
			this.lblFirstPageNumber = new Label();
			this.txtFirstPageNumber = new TextBox();
			this.cmbPaperSize = new ComboBox();
			this.lblPageTall = new Label();
			this.lblPageWide = new Label();
			this.lblSizePercent = new Label();
			this.nmPagesTall = new NumericUpDown();
			this.nmPagesWide = new NumericUpDown();
			this.nmAdjustPercent = new NumericUpDown();
			this.rdoFitTo = new RadioButton();
			this.rdoAdjustTo = new RadioButton();
			this.rdoLandscape = new RadioButton();
			this.pbLandscape = new Label();
			this.rdoPortrait = new RadioButton();
			this.pbPortrait = new Label();
			this.tabMargins = new TabPage();
			this.btnPagePreview = new Button();
			this.btnMarginsPreview = new Button();
			this.btnHeaderFooterPreview = new Button();
			this.btnSheetPreview = new Button();
			this.btnPagePrint = new Button();
			this.btnMarginsPrint = new Button();
			this.btnHeaderFooterPrint = new Button();
			this.btnSheetPrint = new Button();
			this.nmMarginFooter = new global::SuffixNumericUpDown();
			this.nmMarginHeader = new global::SuffixNumericUpDown();
			this.nmMarginBottom = new global::SuffixNumericUpDown();
			this.nmMarginRight = new global::SuffixNumericUpDown();
			this.nmMarginTop = new global::SuffixNumericUpDown();
			this.nmMarginLeft = new global::SuffixNumericUpDown();
			this.lblFooter = new Label();
			this.lblHeader = new Label();
			this.lblBottom = new Label();
			this.lblTop = new Label();
			this.lblRight = new Label();
			this.lblLeft = new Label();
			this.chkCenterOnPageVertical = new CheckBox();
			this.chkCenterOnPageHorizontal = new CheckBox();
			this.tabHeaderFooter = new TabPage();
			this.tabSheet = new TabPage();
			this.rdoPageOrderOver = new RadioButton();
			this.rdoPageOrderDown = new RadioButton();
			this.chkPrintColumnHeaders = new CheckBox();
			this.cbbPrintNotes = new ComboBox();
			this.cbbPrintErrors = new ComboBox();
			this.lblComments = new Label();
			this.lblPrintErrors = new Label();
			this.chkPrintRowHeaders = new CheckBox();
			this.chkPrintBW = new CheckBox();
			this.chkPrintGridlines = new CheckBox();
			this.nmRepeatColumnEnd = new NumericUpDown();
			this.nmRepeatColumnStart = new NumericUpDown();
			this.nmRepeatRowEnd = new NumericUpDown();
			this.nmRepeatRowStart = new NumericUpDown();
			this.lblColEnd = new Label();
			this.lblColStart = new Label();
			this.lblRowEnd = new Label();
			this.lblRowStart = new Label();
			this.lblColsToRepeat = new Label();
			this.lblRowsToRepeat = new Label();
			this.rdoPrintSelected = new RadioButton();
			this.rdoPrintAll = new RadioButton();
			this.lblPrintType = new global::UnderlinedLabel();
			this.lblPageOrder = new global::UnderlinedLabel();
			this.lblPrint = new global::UnderlinedLabel();
			this.lblPrintTitles = new global::UnderlinedLabel();
			this.lblCenterOnPage = new global::UnderlinedLabel();
			this.lblOrientation = new global::UnderlinedLabel();
			this.lblScaling = new global::UnderlinedLabel();
			this.lblPageSeparator = new global::UnderlinedLabel();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.tblMainLayout = new TableLayoutPanel();
			this.tblPageMainLayout = new TableLayoutPanel();
			this.tblPagePrintPreviewButtons = new TableLayoutPanel();
			this.tblMarginsPrintPreviewButtons = new TableLayoutPanel();
			this.tblHeaderFooterPrintPreviewButtons = new TableLayoutPanel();
			this.tblSheetPrintPreviewButtons = new TableLayoutPanel();
			this.tblOkCancel = new TableLayoutPanel();
			this.tblPageOrientation = new TableLayoutPanel();
			this.tblPageScaling = new TableLayoutPanel();
			this.tblPagePaperSize = new TableLayoutPanel();
			this.tblPageFirstPageNumber = new TableLayoutPanel();
			this.tblMarginsMainLayout = new TableLayoutPanel();
			this.tblMargins = new TableLayoutPanel();
			this.tblMarginsCenterOnPage = new TableLayoutPanel();
			this.headerFooterSettings = new global::HeaderFooterSettings();
			this.tblHeaderFooterMainLayout = new TableLayoutPanel();
			this.tblSheetMainLayout = new TableLayoutPanel();
			this.tblSheetPageOrder = new TableLayoutPanel();
			this.tblSheetPrint = new TableLayoutPanel();
			this.tblSheetPrintOptions = new TableLayoutPanel();
			this.tblSheetPrintTitles = new TableLayoutPanel();
			this.tblSheetPrintTitlesEx = new TableLayoutPanel();
			this.tblSheetPrintType = new TableLayoutPanel();
			this.tblSheetPrintTypeEx = new TableLayoutPanel();
			this.lblPrintArea = new Label();
			this.txtPrintArea = new ModelessTextBox();
			this.lblPrintTitleRows = new Label();
			this.lblPrintTitleColumns = new Label();
			this.txtPrintTitleRows = new ModelessTextBox();
			this.txtPrintTitleColumns = new ModelessTextBox();
			this.pnlPreview = new global::PrintPreviewPanel();
			this.pnlPageOrder = new global::PrintPreviewPanel();

			SheetView sheetView = spread.Sheets[printSheet];
			bool isChart = ((ISheet)sheetView.Worksheet).Type == WorksheetType.ChartSheet;

			this.pnlPageOrder.SuspendLayout();
			this.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPage.SuspendLayout();
			((ISupportInitialize)this.nmPagesTall).BeginInit();
			((ISupportInitialize)this.nmPagesWide).BeginInit();
			((ISupportInitialize)this.nmAdjustPercent).BeginInit();
			this.tabMargins.SuspendLayout();
			((ISupportInitialize)this.nmMarginFooter).BeginInit();
			((ISupportInitialize)this.nmMarginHeader).BeginInit();
			((ISupportInitialize)this.nmMarginBottom).BeginInit();
			((ISupportInitialize)this.nmMarginRight).BeginInit();
			((ISupportInitialize)this.nmMarginTop).BeginInit();
			((ISupportInitialize)this.nmMarginLeft).BeginInit();
			this.tabHeaderFooter.SuspendLayout();
			this.tabSheet.SuspendLayout();
			((ISupportInitialize)this.nmRepeatColumnEnd).BeginInit();
			((ISupportInitialize)this.nmRepeatColumnStart).BeginInit();
			((ISupportInitialize)this.nmRepeatRowEnd).BeginInit();
			((ISupportInitialize)this.nmRepeatRowStart).BeginInit();
			this.tblMainLayout.SuspendLayout();
			this.tblMarginsMainLayout.SuspendLayout();
			this.tblMargins.SuspendLayout();
			this.tblMarginsCenterOnPage.SuspendLayout();
			this.tblPagePrintPreviewButtons.SuspendLayout();
			this.tblMarginsPrintPreviewButtons.SuspendLayout();
			this.tblHeaderFooterPrintPreviewButtons.SuspendLayout();
			this.tblSheetPrintPreviewButtons.SuspendLayout();
			this.tblOkCancel.SuspendLayout();
			this.tblPageOrientation.SuspendLayout();
			this.tblPageMainLayout.SuspendLayout();
			this.tblPageScaling.SuspendLayout();
			this.tblPagePaperSize.SuspendLayout();
			this.tblPageFirstPageNumber.SuspendLayout();
			this.headerFooterSettings.SuspendLayout();
			this.tblHeaderFooterMainLayout.SuspendLayout();
			this.tblSheetMainLayout.SuspendLayout();
			this.tblSheetPageOrder.SuspendLayout();
			this.tblSheetPrint.SuspendLayout();
			this.tblSheetPrintTitles.SuspendLayout();
			this.tblSheetPrintTitlesEx.SuspendLayout();
			this.tblSheetPrintType.SuspendLayout();
			this.tblSheetPrintTypeEx.SuspendLayout();
			this.tblSheetPrintOptions.SuspendLayout();
			// 
			// tblMainLayout
			// 
			this.tblMainLayout.AutoSize = true;
			this.tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMainLayout.ColumnCount = 1;
			this.tblMainLayout.ColumnStyles.Add(new ColumnStyle());
			this.tblMainLayout.Controls.Add(this.tabControl, 0, 0);
			this.tblMainLayout.Controls.Add(this.tblOkCancel, 0, 1);
			this.tblMainLayout.Dock = DockStyle.Fill;
			this.tblMainLayout.Name = "tblMainLayout";
			this.tblMainLayout.RowCount = 2;
			this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblMainLayout.RowStyles.Add(new RowStyle());
			this.tblMainLayout.TabIndex = 0;
			// 
			// tblPagePrintPreviewButtons
			// 
			this.tblPagePrintPreviewButtons.AutoSize = true;
			this.tblPagePrintPreviewButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPagePrintPreviewButtons.ColumnCount = 3;
			this.tblPagePrintPreviewButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblPagePrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblPagePrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblPagePrintPreviewButtons.Controls.Add(this.btnPagePrint, 0, 0);
			this.tblPagePrintPreviewButtons.Controls.Add(this.btnPagePreview, 1, 0);
			this.tblPagePrintPreviewButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.tblPagePrintPreviewButtons.Name = "tblPrintPreviewButtons";
			this.tblPagePrintPreviewButtons.RowCount = 1;
			this.tblPagePrintPreviewButtons.RowStyles.Add(new RowStyle());
			this.tblPagePrintPreviewButtons.TabIndex = 17;
			this.tblPagePrintPreviewButtons.Padding = new Padding(3);
			// 
			// tblMarginsPrintPreviewButtons
			// 
			this.tblMarginsPrintPreviewButtons.AutoSize = true;
			this.tblMarginsPrintPreviewButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMarginsPrintPreviewButtons.ColumnCount = 3;
			this.tblMarginsPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblMarginsPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblMarginsPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblMarginsPrintPreviewButtons.Controls.Add(this.btnMarginsPrint, 0, 0);
			this.tblMarginsPrintPreviewButtons.Controls.Add(this.btnMarginsPreview, 1, 0);
			this.tblMarginsPrintPreviewButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.tblMarginsPrintPreviewButtons.Name = "tblPrintPreviewButtons";
			this.tblMarginsPrintPreviewButtons.RowCount = 1;
			this.tblMarginsPrintPreviewButtons.RowStyles.Add(new RowStyle());
			this.tblMarginsPrintPreviewButtons.TabIndex = 17;
			this.tblMarginsPrintPreviewButtons.Padding = new Padding(3);
			// 
			// tblHeaderFooterPrintPreviewButtons
			// 
			this.tblHeaderFooterPrintPreviewButtons.AutoSize = true;
			this.tblHeaderFooterPrintPreviewButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblHeaderFooterPrintPreviewButtons.ColumnCount = 3;
			this.tblHeaderFooterPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblHeaderFooterPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblHeaderFooterPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblHeaderFooterPrintPreviewButtons.Controls.Add(this.btnHeaderFooterPrint, 0, 0);
			this.tblHeaderFooterPrintPreviewButtons.Controls.Add(this.btnHeaderFooterPreview, 1, 0);
			this.tblHeaderFooterPrintPreviewButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.tblHeaderFooterPrintPreviewButtons.Name = "tblPrintPreviewButtons";
			this.tblHeaderFooterPrintPreviewButtons.RowCount = 1;
			this.tblHeaderFooterPrintPreviewButtons.RowStyles.Add(new RowStyle());
			this.tblHeaderFooterPrintPreviewButtons.TabIndex = 17;
			this.tblHeaderFooterPrintPreviewButtons.Padding = new Padding(3);
			// 
			// tblSheetPrintPreviewButtons
			// 
			this.tblSheetPrintPreviewButtons.AutoSize = true;
			this.tblSheetPrintPreviewButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblSheetPrintPreviewButtons.ColumnCount = 3;
			this.tblSheetPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblSheetPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintPreviewButtons.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintPreviewButtons.Controls.Add(this.btnSheetPrint, 0, 0);
			this.tblSheetPrintPreviewButtons.Controls.Add(this.btnSheetPreview, 1, 0);
			this.tblSheetPrintPreviewButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.tblSheetPrintPreviewButtons.Name = "tblPrintPreviewButtons";
			this.tblSheetPrintPreviewButtons.RowCount = 1;
			this.tblSheetPrintPreviewButtons.RowStyles.Add(new RowStyle());
			this.tblSheetPrintPreviewButtons.TabIndex = 17;
			this.tblSheetPrintPreviewButtons.Padding = new Padding(3);
			// 
			// tblOkCancel
			// 
			this.tblOkCancel.AutoSize = true;
			this.tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblOkCancel.ColumnCount = 3;
			this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
			this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
			this.tblOkCancel.Controls.Add(this.btnOk, 0, 0);
			this.tblOkCancel.Controls.Add(this.btnCancel, 1, 0);
			this.tblOkCancel.Anchor = AnchorStyles.Right;
			this.tblOkCancel.Name = "tblOkCancel";
			this.tblOkCancel.RowCount = 1;
			this.tblOkCancel.RowStyles.Add(new RowStyle());
			this.tblOkCancel.Padding = new Padding(3);
			this.tblOkCancel.TabIndex = 2;
			// 
			// tblPageOrientation
			// 
			this.tblPageOrientation.AutoSize = true;
			this.tblPageOrientation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPageOrientation.ColumnCount = 8;
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle());
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16f));
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle());
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16f));
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle());
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16f));
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle());
			this.tblPageOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblPageOrientation.Controls.Add(this.pbPortrait, 0, 0);
			this.tblPageOrientation.Controls.Add(this.rdoPortrait, 2, 0);
			this.tblPageOrientation.Controls.Add(this.pbLandscape, 4, 0);
			this.tblPageOrientation.Controls.Add(this.rdoLandscape, 6, 0);
			this.tblPageOrientation.Dock = DockStyle.Top;
			this.tblPageOrientation.Name = "tblPageOrientation";
			this.tblPageOrientation.RowCount = 1;
			this.tblPageOrientation.RowStyles.Add(new RowStyle());
			this.tblPageOrientation.Padding = new Padding(9, 3, 3, 3);
			// 
			// tblPagePaperSize
			// 
			this.tblPagePaperSize.AutoSize = true;
			this.tblPagePaperSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPagePaperSize.ColumnCount = 2;
			this.tblPagePaperSize.ColumnStyles.Add(new ColumnStyle());
			this.tblPagePaperSize.ColumnStyles.Add(new ColumnStyle());
			this.tblPagePaperSize.Controls.Add(this.lblPaperSize, 0, 0);
			this.tblPagePaperSize.Controls.Add(this.cmbPaperSize, 1, 0);
			this.tblPagePaperSize.Dock = DockStyle.Top;
			this.tblPagePaperSize.Name = "tblPagePaperSize";
			this.tblPagePaperSize.RowCount = 1;
			this.tblPagePaperSize.RowStyles.Add(new RowStyle());
			this.tblPagePaperSize.Margin = new Padding(0);
			// 
			// tblPageFirstPageNumber
			// 
			this.tblPageFirstPageNumber.AutoSize = true;
			this.tblPageFirstPageNumber.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPageFirstPageNumber.ColumnCount = 2;
			this.tblPageFirstPageNumber.ColumnStyles.Add(new ColumnStyle());
			this.tblPageFirstPageNumber.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblPageFirstPageNumber.Controls.Add(this.lblFirstPageNumber, 0, 0);
			this.tblPageFirstPageNumber.Controls.Add(this.txtFirstPageNumber, 1, 0);
			this.tblPageFirstPageNumber.Dock = DockStyle.Top;
			this.tblPageFirstPageNumber.Name = "tblPageFirstPageNumber";
			this.tblPageFirstPageNumber.RowCount = 1;
			this.tblPageFirstPageNumber.RowStyles.Add(new RowStyle());
			this.tblPageFirstPageNumber.Margin = new Padding(0);
			// 
			// tblPageScaling
			// 
			this.tblPageScaling.AutoSize = true;
			this.tblPageScaling.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPageScaling.ColumnCount = 5;
			this.tblPageScaling.ColumnStyles.Add(new ColumnStyle());
			this.tblPageScaling.ColumnStyles.Add(new ColumnStyle());
			this.tblPageScaling.ColumnStyles.Add(new ColumnStyle());
			this.tblPageScaling.ColumnStyles.Add(new ColumnStyle());
			this.tblPageScaling.ColumnStyles.Add(new ColumnStyle());
			this.tblPageScaling.Controls.Add(this.rdoAdjustTo, 0, 0);
			this.tblPageScaling.Controls.Add(this.nmAdjustPercent, 1, 0);
			this.tblPageScaling.Controls.Add(this.lblSizePercent, 2, 0);
			this.tblPageScaling.Controls.Add(this.rdoFitTo, 0, 2);
			this.tblPageScaling.Controls.Add(this.nmPagesWide, 1, 2);
			this.tblPageScaling.Controls.Add(this.lblPageWide, 2, 2);
			this.tblPageScaling.Controls.Add(this.nmPagesTall, 3, 2);
			this.tblPageScaling.Controls.Add(this.lblPageTall, 4, 2);
			this.tblPageScaling.Dock = DockStyle.Top;
			this.tblPageScaling.Name = "tblPageScaling";
			this.tblPageScaling.RowCount = 4;
			this.tblPageScaling.RowStyles.Add(new RowStyle());
			this.tblPageScaling.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
			this.tblPageScaling.RowStyles.Add(new RowStyle());
			this.tblPageScaling.RowStyles.Add(new RowStyle(SizeType.Absolute, 6f));
			// 
			// tblPageMainLayout
			// 
			this.tblPageMainLayout.AutoSize = true;
			this.tblPageMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblPageMainLayout.ColumnCount = 1;
			this.tblPageMainLayout.ColumnStyles.Add(new ColumnStyle());
			this.tblPageMainLayout.Controls.Add(this.lblOrientation, 0, 0);
			this.tblPageMainLayout.Controls.Add(this.tblPageOrientation, 0, 1);
			this.tblPageMainLayout.Controls.Add(this.lblScaling, 0, 2);
			this.tblPageMainLayout.Controls.Add(this.tblPageScaling, 0, 3);
			this.tblPageMainLayout.Controls.Add(this.lblPageSeparator, 0, 4);
			this.tblPageMainLayout.Controls.Add(this.tblPagePaperSize, 0, 5);
			this.tblPageMainLayout.Controls.Add(this.tblPageFirstPageNumber, 0, 6);
			this.tblPageMainLayout.Controls.Add(this.tblPagePrintPreviewButtons, 0, 7);
			this.tblPageMainLayout.Dock = DockStyle.Fill;
			this.tblPageMainLayout.Name = "tblPageMainlayout";
			this.tblPageMainLayout.RowCount = 8;
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle());
			this.tblPageMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblPageMainLayout.Margin = new Padding(6);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPage);
			this.tabControl.Controls.Add(this.tabMargins);
			this.tabControl.Controls.Add(this.tabHeaderFooter);
			this.tabControl.Controls.Add(this.tabSheet);
			this.tabControl.Name = "tabControl1";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Padding = new System.Drawing.Point(10, 3);
			this.tabControl.AutoSize = true;
			this.tabControl.Size = new System.Drawing.Size(520, 409);
			this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tabControl.TabIndex = 0;
			this.tabControl.Selecting += new TabControlCancelEventHandler(this.tabControl_Selecting);
			// 
			// tabPage
			// 
			this.tabPage.Controls.Add(this.tblPageMainLayout);
			this.tabPage.Location = new System.Drawing.Point(4, 22);
			this.tabPage.Name = "tabPage1";
			this.tabPage.TabIndex = 0;
			this.tabPage.AutoSize = true;
			// 
			// lblPaperSize
			// 
			this.lblPaperSize.AutoSize = true;
			this.lblPaperSize.Name = "lblPaperSize";
			this.lblPaperSize.TabIndex = 5;
			this.lblPaperSize.Dock = DockStyle.Left;
			this.lblPaperSize.Margin = new Padding(0, 3, 3, 3);
			this.lblPaperSize.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblFirstPageNumber
			// 
			this.lblFirstPageNumber.AutoSize = true;
			this.lblFirstPageNumber.Name = "lblFirstPageNumber";
			this.lblFirstPageNumber.TabIndex = 8;
			this.lblFirstPageNumber.Dock = DockStyle.Left;
			this.lblFirstPageNumber.Margin = new Padding(0, 3, 3, 3);
			this.lblFirstPageNumber.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtFirstPageNumber
			// 
			this.txtFirstPageNumber.Width = 70;
			this.txtFirstPageNumber.TabIndex = 9;
			// 
			// cmbPaperSize
			// 
			this.cmbPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPaperSize.Name = "cmbPaperSize";
			this.cmbPaperSize.Width = 150;
			this.cmbPaperSize.TabIndex = 7;
			this.cmbPaperSize.Dock = DockStyle.Fill;
			// 
			// lblPageTall
			// 
			this.lblPageTall.AutoSize = true;
			this.lblPageTall.Dock = DockStyle.Left;
			this.lblPageTall.TextAlign = ContentAlignment.MiddleLeft;
			this.lblPageTall.Name = "lblPageTall";
			this.lblPageTall.TabIndex = 7;
			this.lblPageTall.Margin = new Padding(0, 0, 0, 0);
			// 
			// lblPageWide
			// 
			this.lblPageWide.AutoSize = true;
			this.lblPageWide.Dock = DockStyle.Left;
			this.lblPageWide.TextAlign = ContentAlignment.MiddleLeft;
			this.lblPageWide.Name = "lblPageWide";
			this.lblPageWide.TabIndex = 6;
			this.lblPageWide.Margin = new Padding(0, 0, 0, 0);
			// 
			// lblSizePercent
			// 
			this.lblSizePercent.AutoSize = true;
			this.lblSizePercent.Dock = DockStyle.Left;
			this.lblSizePercent.TextAlign = ContentAlignment.MiddleLeft;
			this.lblSizePercent.Name = "lblSizePercent";
			this.lblSizePercent.TabIndex = 5;
			this.lblSizePercent.Margin = new Padding(0);
			// 
			// nmPagesTall
			// 
			this.nmPagesTall.Enabled = false;
			this.nmPagesTall.Size = new System.Drawing.Size(66, 20);
			this.nmPagesTall.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nmPagesTall.Name = "nmPagesTall";
			this.nmPagesTall.TabIndex = 6;
			this.nmPagesTall.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.nmPagesTall.Margin = new Padding(0, 0, 0, 0);
			// 
			// nmPagesWide
			// 
			this.nmPagesWide.Enabled = false;
			this.nmPagesWide.Size = new System.Drawing.Size(66, 20);
			this.nmPagesWide.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nmPagesWide.Name = "nmPagesWide";
			this.nmPagesWide.TabIndex = 5;
			this.nmPagesWide.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.nmPagesWide.Margin = new Padding(0, 0, 0, 0);
			// 
			// nmAdjustPercent
			// 
			this.nmAdjustPercent.Location = new System.Drawing.Point(130, 18);
			this.nmAdjustPercent.Size = new System.Drawing.Size(66, 20);
			this.nmAdjustPercent.Maximum = new decimal(new int[] { 400, 0, 0, 0 });
			this.nmAdjustPercent.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
			this.nmAdjustPercent.Name = "nmAdjustPercent";
			this.nmAdjustPercent.TabIndex = 3;
			this.nmAdjustPercent.Value = new decimal(new int[] { 10, 0, 0, 0 });
			this.nmAdjustPercent.Margin = new Padding(0);
			// 
			// rdoFitTo
			// 
			this.rdoFitTo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.rdoFitTo.AutoSize = true;
			this.rdoFitTo.Name = "rdoFitTo";
			this.rdoFitTo.TabIndex = 4;
			this.rdoFitTo.CheckedChanged += new EventHandler(this.rdoFitTo_CheckedChanged);
			this.rdoFitTo.Margin = new Padding(9, 0, 0, 0);
			// 
			// rdoAdjustTo
			// 
			this.rdoAdjustTo.Checked = true;
			this.rdoAdjustTo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.rdoAdjustTo.AutoSize = true;
			this.rdoAdjustTo.Name = "rdoAdjustTo";
			this.rdoAdjustTo.TabIndex = 2;
			this.rdoAdjustTo.TabStop = true;
			this.rdoAdjustTo.CheckedChanged += new EventHandler(this.rdoAdjustTo_CheckedChanged);
			this.rdoAdjustTo.Margin = new Padding(9, 0, 0, 0);
			// 
			// rdoLandscape
			// 
			this.rdoLandscape.Location = new System.Drawing.Point(200, 26);
			this.rdoLandscape.Name = "landscape";
			this.rdoLandscape.Size = new System.Drawing.Size(90, 17);
			this.rdoLandscape.AutoSize = true;
			this.rdoLandscape.TabIndex = 1;
			this.rdoLandscape.TabStop = true;
			// 
			// pbLandscape
			// 
			this.pbLandscape.Padding = new Padding(3);
			this.pbLandscape.Name = "pbLandscape";
			this.pbLandscape.Text = "A";
			this.pbLandscape.Font = new Font(this.pbPortrait.Font.FontFamily.Name, 16f);
			this.pbLandscape.AutoSize = true;
			this.pbLandscape.TextAlign = ContentAlignment.MiddleCenter;
			this.pbLandscape.TabIndex = 2;
			this.pbLandscape.TabStop = false;
			this.pbLandscape.BackColor = SystemColors.Window;
			// 
			// rdoPortrait
			// 
			this.rdoPortrait.Checked = true;
			this.rdoPortrait.Location = new System.Drawing.Point(67, 26);
			this.rdoPortrait.Name = "rdoPortrait";
			this.rdoPortrait.Size = new System.Drawing.Size(90, 17);
			this.rdoPortrait.AutoSize = true;
			this.rdoPortrait.TabIndex = 0;
			this.rdoPortrait.TabStop = true;
			// 
			// pbPortrait
			// 
			this.pbPortrait.Padding = new Padding(3);
			this.pbPortrait.Text = "A";
			this.pbPortrait.Font = new Font(this.pbPortrait.Font.FontFamily.Name, 16f);
			this.pbPortrait.TextAlign = ContentAlignment.MiddleCenter;
			this.pbPortrait.AutoSize = true;
			this.pbPortrait.Name = "pbPortrait";
			this.pbPortrait.TabIndex = 0;
			this.pbPortrait.TabStop = false;
			this.pbPortrait.BackColor = SystemColors.Window;
			// 
			// tblMarginsMainLayout
			// 
			this.tblMarginsMainLayout.AutoSize = true;
			this.tblMarginsMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMarginsMainLayout.ColumnCount = 1;
			this.tblMarginsMainLayout.ColumnStyles.Add(new ColumnStyle());
			this.tblMarginsMainLayout.Controls.Add(this.tblMargins, 0, 0);
			this.tblMarginsMainLayout.Controls.Add(this.tblMarginsCenterOnPage, 0, 1);
			this.tblMarginsMainLayout.Controls.Add(this.tblMarginsPrintPreviewButtons, 0, 2);
			this.tblMarginsMainLayout.Dock = DockStyle.Fill;
			this.tblMarginsMainLayout.Name = "tblMarginsMainlayout";
			this.tblMarginsMainLayout.RowCount = 3;
			this.tblMarginsMainLayout.RowStyles.Add(new RowStyle());
			this.tblMarginsMainLayout.RowStyles.Add(new RowStyle());
			this.tblMarginsMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblMarginsMainLayout.Margin = new Padding(6);
			this.tblMarginsMainLayout.TabIndex = 0;
			// 
			// pnlPreview
			// 
			this.pnlPreview.Size = new System.Drawing.Size(108, 145);
			this.pnlPreview.Margin = new Padding(9);
			// 
			// tblMargins
			// 
			this.tblMargins.TabIndex = 1;
			this.tblMargins.AutoSize = true;
			this.tblMargins.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMargins.ColumnCount = 9;
			this.tblMargins.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tblMargins.ColumnStyles.Add(new ColumnStyle());
			this.tblMargins.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
			this.tblMargins.ColumnStyles.Add(new ColumnStyle());
			this.tblMargins.ColumnStyles.Add(new ColumnStyle());
			this.tblMargins.ColumnStyles.Add(new ColumnStyle());
			this.tblMargins.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
			this.tblMargins.ColumnStyles.Add(new ColumnStyle());
			this.tblMargins.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tblMargins.Controls.Add(this.lblTop, 4, 0);
			this.tblMargins.Controls.Add(this.nmMarginTop, 4, 1);
			this.tblMargins.Controls.Add(this.lblHeader, 7, 0);
			this.tblMargins.Controls.Add(this.nmMarginHeader, 7, 1);
			this.tblMargins.Controls.Add(this.pnlPreview, 3, 2);
			this.tblMargins.SetRowSpan(this.pnlPreview, 2);
			this.tblMargins.SetColumnSpan(this.pnlPreview, 3);
			this.tblMargins.Controls.Add(this.lblLeft, 1, 2);
			this.tblMargins.Controls.Add(this.nmMarginLeft, 1, 3);
			this.tblMargins.Controls.Add(this.lblRight, 7, 2);
			this.tblMargins.Controls.Add(this.nmMarginRight, 7, 3);
			this.tblMargins.Controls.Add(this.lblBottom, 4, 4);
			this.tblMargins.Controls.Add(this.nmMarginBottom, 4, 5);
			this.tblMargins.Controls.Add(this.lblFooter, 7, 4);
			this.tblMargins.Controls.Add(this.nmMarginFooter, 7, 5);
			this.tblMargins.Dock = DockStyle.Fill;
			this.tblMargins.Name = "tblMargins";
			this.tblMargins.RowCount = 6;
			this.tblMargins.RowStyles.Add(new RowStyle());
			this.tblMargins.RowStyles.Add(new RowStyle());
			this.tblMargins.RowStyles.Add(new RowStyle());
			this.tblMargins.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblMargins.Margin = new Padding(0);
			// 
			// tblMarginsCenterOnPage
			// 
			this.tblMarginsCenterOnPage.AutoSize = true;
			this.tblMarginsCenterOnPage.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMarginsCenterOnPage.ColumnCount = 1;
			this.tblMarginsCenterOnPage.ColumnStyles.Add(new ColumnStyle());
			this.tblMarginsCenterOnPage.Controls.Add(this.lblCenterOnPage, 0, 0);
			this.tblMarginsCenterOnPage.Controls.Add(this.chkCenterOnPageHorizontal, 0, 1);
			this.tblMarginsCenterOnPage.Controls.Add(this.chkCenterOnPageVertical, 0, 2);
			this.tblMarginsCenterOnPage.Dock = DockStyle.Fill;
			this.tblMarginsCenterOnPage.Name = "tblMarginsCenterOnPage";
			this.tblMarginsCenterOnPage.RowCount = 3;
			this.tblMarginsCenterOnPage.RowStyles.Add(new RowStyle());
			this.tblMarginsCenterOnPage.RowStyles.Add(new RowStyle());
			this.tblMarginsCenterOnPage.RowStyles.Add(new RowStyle());
			this.tblMarginsCenterOnPage.TabIndex = 14;
			this.tblMarginsCenterOnPage.Margin = new Padding(0);
			// 
			// tabMargins
			// 
			this.tabMargins.Controls.Add(this.tblMarginsMainLayout);
			this.tabMargins.Location = new System.Drawing.Point(4, 22);
			this.tabMargins.Name = "tabPage2";
			this.tabMargins.TabIndex = 1;
			this.tabMargins.AutoSize = true;
			// 
			// btnPagePreview
			// 
			this.btnPagePreview.Anchor = AnchorStyles.Right;
			this.btnPagePreview.Name = "btnPrintPreview";
			this.btnPagePreview.AutoSize = true;
			this.btnPagePreview.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnPagePreview.TabIndex = 19;
			this.btnPagePreview.Click += new EventHandler(this.btnPrintPreview_Click);
			this.btnPagePreview.Margin = new Padding(3, 0, 3, 0);
			// 
			// btnMarginsPreview
			// 
			this.btnMarginsPreview.Anchor = AnchorStyles.Right;
			this.btnMarginsPreview.Name = "btnPrintPreview";
			this.btnMarginsPreview.AutoSize = true;
			this.btnMarginsPreview.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnMarginsPreview.TabIndex = 19;
			this.btnMarginsPreview.Click += new EventHandler(this.btnPrintPreview_Click);
			this.btnMarginsPreview.Margin = new Padding(3, 0, 3, 0);
			// 
			// btnHeaderFooterPreview
			// 
			this.btnHeaderFooterPreview.Anchor = AnchorStyles.Right;
			this.btnHeaderFooterPreview.Name = "btnPrintPreview";
			this.btnHeaderFooterPreview.AutoSize = true;
			this.btnHeaderFooterPreview.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnHeaderFooterPreview.TabIndex = 19;
			this.btnHeaderFooterPreview.Click += new EventHandler(this.btnPrintPreview_Click);
			this.btnHeaderFooterPreview.Margin = new Padding(3, 0, 3, 0);
			// 
			// btnSheetPreview
			// 
			this.btnSheetPreview.Anchor = AnchorStyles.Right;
			this.btnSheetPreview.Name = "btnPrintPreview";
			this.btnSheetPreview.AutoSize = true;
			this.btnSheetPreview.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnSheetPreview.TabIndex = 19;
			this.btnSheetPreview.Click += new EventHandler(this.btnPrintPreview_Click);
			this.btnSheetPreview.Margin = new Padding(3, 0, 3, 0);
			// 
			// btnPagePrint
			// 
			this.btnPagePrint.Anchor = AnchorStyles.Right;
			this.btnPagePrint.AutoSize = true;
			this.btnPagePrint.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnPagePrint.Name = "btnPrint";
			this.btnPagePrint.Width = 85;
			this.btnPagePrint.TabIndex = 18;
			this.btnPagePrint.Margin = new Padding(3, 0, 3, 0);
			this.btnPagePrint.Click += new EventHandler(this.btnPrint_Click);
			// 
			// btnMarginsPrint
			// 
			this.btnMarginsPrint.Anchor = AnchorStyles.Right;
			this.btnMarginsPrint.AutoSize = true;
			this.btnMarginsPrint.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnMarginsPrint.Name = "btnPrint";
			this.btnMarginsPrint.Width = 85;
			this.btnMarginsPrint.TabIndex = 18;
			this.btnMarginsPrint.Margin = new Padding(3, 0, 3, 0);
			this.btnMarginsPrint.Click += new EventHandler(this.btnPrint_Click);
			// 
			// btnHeaderFooterPrint
			// 
			this.btnHeaderFooterPrint.Anchor = AnchorStyles.Right;
			this.btnHeaderFooterPrint.AutoSize = true;
			this.btnHeaderFooterPrint.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnHeaderFooterPrint.Name = "btnPrint";
			this.btnHeaderFooterPrint.Width = 85;
			this.btnHeaderFooterPrint.TabIndex = 18;
			this.btnHeaderFooterPrint.Margin = new Padding(3, 0, 3, 0);
			this.btnHeaderFooterPrint.Click += new EventHandler(this.btnPrint_Click);
			// 
			// btnSheetPrint
			// 
			this.btnSheetPrint.Anchor = AnchorStyles.Right;
			this.btnSheetPrint.AutoSize = true;
			this.btnSheetPrint.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnSheetPrint.Name = "btnPrint";
			this.btnSheetPrint.Width = 85;
			this.btnSheetPrint.TabIndex = 18;
			this.btnSheetPrint.Margin = new Padding(3, 0, 3, 0);
			this.btnSheetPrint.Click += new EventHandler(this.btnPrint_Click);
			// 
			// nmMarginFooter
			// 
			this.nmMarginFooter.Location = new System.Drawing.Point(195, 97);
			this.nmMarginFooter.CurrencyFormat = true;
			this.nmMarginFooter.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginFooter.DecimalPlaces = 16;
			this.nmMarginFooter.Name = "nmMarginFooter";
			this.nmMarginFooter.Width = 56;
			this.nmMarginFooter.TabIndex = 13;
			this.nmMarginFooter.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginFooter.Margin = new Padding(2, 0, 0, 0);
			// 
			// nmMarginHeader
			// 
			this.nmMarginHeader.Location = new System.Drawing.Point(81, 97);
			this.nmMarginHeader.Name = "nmMarginHeader";
			this.nmMarginHeader.CurrencyFormat = true;
			this.nmMarginHeader.DecimalPlaces = 16;
			this.nmMarginHeader.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginHeader.Width = 56;
			this.nmMarginHeader.TabIndex = 11;
			this.nmMarginHeader.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginHeader.Margin = new Padding(2, 0, 0, 0);
			// 
			// nmMarginBottom
			// 
			this.nmMarginBottom.Location = new System.Drawing.Point(195, 59);
			this.nmMarginBottom.CurrencyFormat = true;
			this.nmMarginBottom.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginBottom.DecimalPlaces = 16;
			this.nmMarginBottom.Name = "nmMarginBottom";
			this.nmMarginBottom.Width = 56;
			this.nmMarginBottom.TabIndex = 5;
			this.nmMarginBottom.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginBottom.Margin = new Padding(2, 0, 0, 0);
			// 
			// nmMarginRight
			// 
			this.nmMarginRight.Location = new System.Drawing.Point(81, 59);
			this.nmMarginRight.Name = "nmMarginRight";
			this.nmMarginRight.CurrencyFormat = true;
			this.nmMarginRight.DecimalPlaces = 16;
			this.nmMarginRight.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginRight.Width = 56;
			this.nmMarginRight.TabIndex = 9;
			this.nmMarginRight.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginRight.Margin = new Padding(2, 0, 0, 0);
			// 
			// nmMarginTop
			// 
			this.nmMarginTop.Location = new System.Drawing.Point(195, 21);
			this.nmMarginTop.Name = "nmMarginTop";
			this.nmMarginTop.CurrencyFormat = true;
			this.nmMarginTop.DecimalPlaces = 16;
			this.nmMarginTop.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginTop.Width = 56;
			this.nmMarginTop.TabIndex = 3;
			this.nmMarginTop.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginTop.Margin = new Padding(2, 0, 0, 0);
			// 
			// nmMarginLeft
			// 
			this.nmMarginLeft.Location = new System.Drawing.Point(81, 21);
			this.nmMarginLeft.Name = "nmMarginLeft";
			this.nmMarginLeft.CurrencyFormat = true;
			this.nmMarginLeft.DecimalPlaces = 16;
			this.nmMarginLeft.Increment = new decimal(25, 0, 0, false, 2);
			this.nmMarginLeft.Width = 56;
			this.nmMarginLeft.TabIndex = 7;
			this.nmMarginLeft.Maximum = new decimal(-1, -1, -1, false, 0);
			this.nmMarginLeft.Margin = new Padding(2, 0, 0, 0);
			// 
			// lblFooter
			// 
			this.lblFooter.AutoSize = true;
			this.lblFooter.Dock = DockStyle.Left;
			this.lblFooter.TextAlign = ContentAlignment.MiddleLeft;
			this.lblFooter.Name = "lblFooter";
			this.lblFooter.TabIndex = 12;
			this.lblFooter.Margin = new Padding(0, 0, 0, 0);
			// 
			// lblHeader
			// 
			this.lblHeader.AutoSize = true;
			this.lblHeader.Dock = DockStyle.Left;
			this.lblHeader.TextAlign = ContentAlignment.MiddleLeft;
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.TabIndex = 10;
			this.lblHeader.Margin = new Padding(0, 0, 0, 0);
			// 
			// lblBottom
			// 
			this.lblBottom.AutoSize = true;
			this.lblBottom.Dock = DockStyle.Left;
			this.lblBottom.TextAlign = ContentAlignment.MiddleLeft;
			this.lblBottom.Name = "lblBottom";
			this.lblBottom.TabIndex = 4;
			this.lblBottom.Margin = new Padding(0);
			// 
			// lblTop
			// 
			this.lblTop.AutoSize = true;
			this.lblTop.Dock = DockStyle.Left;
			this.lblTop.TextAlign = ContentAlignment.MiddleLeft;
			this.lblTop.Name = "lblTop";
			this.lblTop.TabIndex = 2;
			this.lblTop.Margin = new Padding(0);
			// 
			// lblRight
			// 
			this.lblRight.AutoSize = true;
			this.lblRight.Dock = DockStyle.Left;
			this.lblRight.TextAlign = ContentAlignment.MiddleLeft;
			this.lblRight.Name = "lblRight";
			this.lblRight.TabIndex = 8;
			this.lblRight.Margin = new Padding(0, 45, 0, 0);
			// 
			// lblLeft
			// 
			this.lblLeft.AutoSize = true;
			this.lblLeft.Dock = DockStyle.Left;
			this.lblLeft.TextAlign = ContentAlignment.MiddleLeft;
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.TabIndex = 6;
			this.lblLeft.Margin = new Padding(0, 45, 3, 2);
			// 
			// chkCenterOnPageVertical
			// 
			this.chkCenterOnPageVertical.Name = "chkCenterOnPageVertical";
			this.chkCenterOnPageVertical.AutoSize = true;
			this.chkCenterOnPageVertical.TabIndex = 16;
			this.chkCenterOnPageVertical.Margin = new Padding(12, 0, 0, 0);
			// 
			// chkCenterOnPageHorizontal
			// 
			this.chkCenterOnPageHorizontal.Name = "chkCenterOnPageHorizontal";
			this.chkCenterOnPageHorizontal.AutoSize = true;
			this.chkCenterOnPageHorizontal.TabIndex = 15;
			this.chkCenterOnPageHorizontal.Margin = new Padding(12, 0, 0, 0);
			// 
			// headerFooterSettings
			// 
			this.headerFooterSettings.Dock = DockStyle.Fill;
			this.headerFooterSettings.AutoSize = true;
			this.headerFooterSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			// 
			// tblHeaderFooterMainLayout
			// 
			this.tblHeaderFooterMainLayout.AutoSize = true;
			this.tblHeaderFooterMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblHeaderFooterMainLayout.ColumnCount = 1;
			this.tblHeaderFooterMainLayout.ColumnStyles.Add(new ColumnStyle());
			this.tblHeaderFooterMainLayout.Controls.Add(this.headerFooterSettings, 0, 0);
			this.tblHeaderFooterMainLayout.Controls.Add(this.tblHeaderFooterPrintPreviewButtons, 0, 1);
			this.tblHeaderFooterMainLayout.Dock = DockStyle.Fill;
			this.tblHeaderFooterMainLayout.Name = "tblHeaderFooterMainlayout";
			this.tblHeaderFooterMainLayout.RowCount = 2;
			this.tblHeaderFooterMainLayout.RowStyles.Add(new RowStyle());
			this.tblHeaderFooterMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblHeaderFooterMainLayout.Margin = new Padding(6);
			// 
			// tabHeaderFooter
			// 
			this.tabHeaderFooter.Controls.Add(this.tblHeaderFooterMainLayout);
			this.tabHeaderFooter.Location = new System.Drawing.Point(4, 22);
			this.tabHeaderFooter.AutoSize = true;
			this.tabHeaderFooter.Name = "tabPage3";
			this.tabHeaderFooter.TabIndex = 2;
			// 
			// tblSheetPrintType
			// 
			this.tblSheetPrintType.AutoSize = true;
			this.tblSheetPrintType.ColumnCount = 3;
			this.tblSheetPrintType.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintType.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16f));
			this.tblSheetPrintType.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintType.Controls.Add(this.rdoPrintAll, 0, 0);
			this.tblSheetPrintType.Controls.Add(this.rdoPrintSelected, 2, 0);
			this.tblSheetPrintType.Dock = DockStyle.Fill;
			this.tblSheetPrintType.Name = "tblSheetPrintType";
			this.tblSheetPrintType.RowCount = 1;
			this.tblSheetPrintType.RowStyles.Add(new RowStyle());
			this.tblSheetPrintType.Padding = new Padding(9, 0, 0, 0);
			this.tblSheetPrintType.Margin = new Padding(0);
			// 
			// tblSheetPrintTypeEx
			// 
			this.tblSheetPrintTypeEx.AutoSize = true;
			this.tblSheetPrintTypeEx.ColumnCount = 2;
			this.tblSheetPrintTypeEx.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTypeEx.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTypeEx.Controls.Add(this.lblPrintArea, 0, 0);
			this.tblSheetPrintTypeEx.Controls.Add(this.txtPrintArea, 1, 0);
			this.tblSheetPrintTypeEx.Dock = DockStyle.Fill;
			this.tblSheetPrintTypeEx.Name = "tblSheetPrintTypeEx";
			this.tblSheetPrintTypeEx.RowCount = 1;
			this.tblSheetPrintTypeEx.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTypeEx.Margin = new Padding(0, 9, 0, 0);
			// 
			// lblPrintArea
			// 
			this.lblPrintArea.AutoSize = true;
			this.lblPrintArea.Dock = DockStyle.Left;
			this.lblPrintArea.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtPrintArea
			// 
			this.txtPrintArea.Width = 200;
			this.txtPrintArea.Dock = DockStyle.Fill;
			this.txtPrintArea.AutoExcludeSheetName = true;
			this.txtPrintArea.AutoIncludeEqualSign = false;
			this.txtPrintArea.DisableText = "";
			this.txtPrintArea.FormulaAsRelative = false;
			this.txtPrintArea.IsCompact = false;
			this.txtPrintArea.LastText = "";
			this.txtPrintArea.Name = "txtSheetPrintArea";
			this.txtPrintArea.PreferModifyRangeReference = false;
			this.txtPrintArea.SeparatorChar = ',';
			// 
			// tblSheetPrintTitlesEx
			// 
			this.tblSheetPrintTitlesEx.AutoSize = true;
			this.tblSheetPrintTitlesEx.ColumnCount = 2;
			this.tblSheetPrintTitlesEx.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitlesEx.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitlesEx.Controls.Add(this.lblPrintTitleRows, 0, 0);
			this.tblSheetPrintTitlesEx.Controls.Add(this.txtPrintTitleRows, 1, 0);
			this.tblSheetPrintTitlesEx.Controls.Add(this.lblPrintTitleColumns, 0, 1);
			this.tblSheetPrintTitlesEx.Controls.Add(this.txtPrintTitleColumns, 1, 1);
			this.tblSheetPrintTitlesEx.Dock = DockStyle.Fill;
			this.tblSheetPrintTitlesEx.Name = "tblSheetPrintTitlesEx";
			this.tblSheetPrintTitlesEx.RowCount = 2;
			this.tblSheetPrintTitlesEx.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitlesEx.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitlesEx.Padding = new Padding(9, 0, 0, 0);
			this.tblSheetPrintTitlesEx.Margin = new Padding(0);
			// 
			// lblPrintTitleRows
			// 
			this.lblPrintTitleRows.AutoSize = true;
			this.lblPrintTitleRows.Dock = DockStyle.Left;
			this.lblPrintTitleRows.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblPrintTitleColumns
			// 
			this.lblPrintTitleColumns.AutoSize = true;
			this.lblPrintTitleColumns.Dock = DockStyle.Left;
			this.lblPrintTitleColumns.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtPrintTitleRows
			// 
			this.txtPrintTitleRows.Width = 160;
			this.txtPrintTitleRows.TextBox.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
			this.txtPrintTitleRows.Dock = DockStyle.Fill;
			this.txtPrintTitleRows.AutoExcludeSheetName = true;
			this.txtPrintTitleRows.AutoIncludeEqualSign = false;
			this.txtPrintTitleRows.DisableText = "";
			this.txtPrintTitleRows.FormulaAsRelative = false;
			this.txtPrintTitleRows.IsCompact = false;
			this.txtPrintTitleRows.LastText = "";
			this.txtPrintTitleRows.Name = "txtSheetPrintArea";
			this.txtPrintTitleRows.PreferModifyRangeReference = false;
			this.txtPrintTitleRows.SeparatorChar = ',';
			// 
			// txtPrintTitleColumns
			// 
			this.txtPrintTitleColumns.Width = 160;
			this.txtPrintTitleColumns.TextBox.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Column;
			this.txtPrintTitleColumns.Dock = DockStyle.Fill;
			this.txtPrintTitleColumns.AutoExcludeSheetName = true;
			this.txtPrintTitleColumns.AutoIncludeEqualSign = false;
			this.txtPrintTitleColumns.DisableText = "";
			this.txtPrintTitleColumns.FormulaAsRelative = false;
			this.txtPrintTitleColumns.IsCompact = false;
			this.txtPrintTitleColumns.LastText = "";
			this.txtPrintTitleColumns.Name = "txtSheetPrintArea";
			this.txtPrintTitleColumns.PreferModifyRangeReference = false;
			this.txtPrintTitleColumns.SeparatorChar = ',';
			// 
			// tblSheetPrintTitles
			// 
			this.tblSheetPrintTitles.AutoSize = true;
			this.tblSheetPrintTitles.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblSheetPrintTitles.ColumnCount = 7;
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4f));
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4f));
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrintTitles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblSheetPrintTitles.Controls.Add(this.lblRowsToRepeat, 0, 0);
			this.tblSheetPrintTitles.Controls.Add(this.lblRowStart, 1, 1);
			this.tblSheetPrintTitles.Controls.Add(this.nmRepeatRowStart, 2, 1);
			this.tblSheetPrintTitles.Controls.Add(this.lblRowEnd, 4, 1);
			this.tblSheetPrintTitles.Controls.Add(this.nmRepeatRowEnd, 5, 1);
			this.tblSheetPrintTitles.Controls.Add(this.lblColsToRepeat, 0, 2);
			this.tblSheetPrintTitles.Controls.Add(this.lblColStart, 1, 3);
			this.tblSheetPrintTitles.Controls.Add(this.nmRepeatColumnStart, 2, 3);
			this.tblSheetPrintTitles.Controls.Add(this.lblColEnd, 4, 3);
			this.tblSheetPrintTitles.Controls.Add(this.nmRepeatColumnEnd, 5, 3);
			this.tblSheetPrintTitles.Dock = DockStyle.Top;
			this.tblSheetPrintTitles.Name = "tblSheetPrintTitles";
			this.tblSheetPrintTitles.RowCount = 4;
			this.tblSheetPrintTitles.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitles.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitles.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitles.RowStyles.Add(new RowStyle());
			this.tblSheetPrintTitles.Margin = new Padding(0);
			this.tblSheetPrintTitles.SetColumnSpan(this.lblRowsToRepeat, 7);
			this.tblSheetPrintTitles.SetColumnSpan(this.lblColsToRepeat, 7);
			// 
			// tblSheetPrint
			// 
			this.tblSheetPrint.AutoSize = true;
			this.tblSheetPrint.ColumnCount = 4;
			this.tblSheetPrint.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrint.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6f));
			this.tblSheetPrint.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrint.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPrint.Controls.Add(this.tblSheetPrintOptions, 0, 0);
			if (!isChart)
			{
				this.tblSheetPrint.Controls.Add(this.lblComments, 2, 0);
				this.tblSheetPrint.Controls.Add(this.cbbPrintNotes, 3, 0);
				this.tblSheetPrint.Controls.Add(this.lblPrintErrors, 2, 1);
				this.tblSheetPrint.Controls.Add(this.cbbPrintErrors, 3, 1);
			}
			this.tblSheetPrint.Dock = DockStyle.Fill;
			this.tblSheetPrint.Name = "tblSheetPrint";
			this.tblSheetPrint.RowCount = 3;
			this.tblSheetPrint.RowStyles.Add(new RowStyle());
			this.tblSheetPrint.RowStyles.Add(new RowStyle());
			this.tblSheetPrint.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tblSheetPrint.Padding = new Padding(9, 0, 0, 0);
			this.tblSheetPrint.Margin = new Padding(3, 0, 3, 3);
			this.tblSheetPrint.SetRowSpan(this.tblSheetPrintOptions, 2);
			// 
			// tblSheetPrintOptions
			// 
			this.tblSheetPrintOptions.AutoSize = true;
			this.tblSheetPrintOptions.ColumnCount = 1;
			this.tblSheetPrintOptions.ColumnStyles.Add(new ColumnStyle());
			if (!isChart)
			{
				this.tblSheetPrintOptions.Controls.Add(this.chkPrintGridlines, 0, 0);
			}
			this.tblSheetPrintOptions.Controls.Add(this.chkPrintBW, 0, 1);
			if (!isChart)
			{
				this.tblSheetPrintOptions.Controls.Add(this.chkPrintRowHeaders, 0, 2);
				this.tblSheetPrintOptions.Controls.Add(this.chkPrintColumnHeaders, 0, 3);
			}
			this.tblSheetPrintOptions.Dock = DockStyle.Fill;
			this.tblSheetPrintOptions.Name = "tblSheetPrintOptions";
			this.tblSheetPrintOptions.RowCount = 4;
			this.tblSheetPrintOptions.RowStyles.Add(new RowStyle());
			this.tblSheetPrintOptions.RowStyles.Add(new RowStyle());
			this.tblSheetPrintOptions.RowStyles.Add(new RowStyle());
			this.tblSheetPrintOptions.RowStyles.Add(new RowStyle());
			this.tblSheetPrintOptions.Margin = new Padding(0);
			// 
			// tblSheetPageOrder
			// 
			this.tblSheetPageOrder.AutoSize = true;
			this.tblSheetPageOrder.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblSheetPageOrder.ColumnCount = 3;
			this.tblSheetPageOrder.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPageOrder.ColumnStyles.Add(new ColumnStyle());
			this.tblSheetPageOrder.Controls.Add(this.rdoPageOrderDown, 0, 0);
			this.tblSheetPageOrder.Controls.Add(this.rdoPageOrderOver, 0, 1);
			this.tblSheetPageOrder.Controls.Add(this.pnlPageOrder, 1, 0);
			this.tblSheetPageOrder.SetRowSpan(this.pnlPageOrder, 2);
			this.tblSheetPageOrder.Name = "tblSheetPageOrder";
			this.tblSheetPageOrder.RowCount = 2;
			this.tblSheetPageOrder.RowStyles.Add(new RowStyle());
			this.tblSheetPageOrder.RowStyles.Add(new RowStyle());
			this.tblSheetPageOrder.Margin = new Padding(12, 0, 0, 0);
			this.tblSheetPageOrder.Dock = DockStyle.Top;
			// 
			// pnlPageOrder
			// 
			this.pnlPageOrder.Size = new System.Drawing.Size(74, 64);
			this.pnlPageOrder.BackgroundImageLayout = ImageLayout.Stretch;
			this.pnlPageOrder.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.pnlPageOrder.Margin = new Padding(9, 0, 0, 0);
			// 
			// tblSheetMainLayout
			// 
			this.tblSheetMainLayout.AutoSize = true;
			this.tblSheetMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblSheetMainLayout.ColumnCount = 1;
			this.tblSheetMainLayout.ColumnStyles.Add(new ColumnStyle());
			if (!isChart)
			{
				this.tblSheetMainLayout.Controls.Add(this.lblPrintType, 0, 0);
				this.tblSheetMainLayout.Controls.Add(this.tblSheetPrintType, 0, 1);
				this.tblSheetMainLayout.Controls.Add(this.lblPrintTitles, 0, 2);
				this.tblSheetMainLayout.Controls.Add(this.tblSheetPrintTitles, 0, 3);
				this.tblSheetMainLayout.Controls.Add(this.tblSheetPrintTypeEx, 0, 1);
				this.tblSheetMainLayout.Controls.Add(this.tblSheetPrintTitlesEx, 0, 3);
			}
			this.tblSheetMainLayout.Controls.Add(this.lblPrint, 0, 4);
			this.tblSheetMainLayout.Controls.Add(this.tblSheetPrint, 0, 5);
			if (!isChart)
			{
				this.tblSheetMainLayout.Controls.Add(this.lblPageOrder, 0, 6);
				this.tblSheetMainLayout.Controls.Add(this.tblSheetPageOrder, 0, 7);
			}
			this.tblSheetMainLayout.Controls.Add(this.tblSheetPrintPreviewButtons, 0, 8);
			this.tblSheetMainLayout.Dock = DockStyle.Fill;
			this.tblSheetMainLayout.Name = "tblSheetMainlayout";
			this.tblSheetMainLayout.RowCount = 9;
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.RowStyles.Add(new RowStyle());
			this.tblSheetMainLayout.Margin = new Padding(6, 6, 6, 0);
			// 
			// tabSheet
			// 
			this.tabSheet.Controls.Add(this.tblSheetMainLayout);
			this.tabSheet.Location = new System.Drawing.Point(4, 22);
			this.tabSheet.Name = "tabPage4";
			this.tabSheet.TabIndex = 3;
			this.tabSheet.AutoSize = true;
			this.tabSheet.Margin = new Padding(0);
			this.tabSheet.Padding = new Padding(0);
			// 
			// lblPageOrder
			// 
			this.lblPageOrder.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPageOrder.Margin = new Padding(3, 1, 3, 1);
			// 
			// lblCenterOnPage
			// 
			this.lblCenterOnPage.Text = "Center on page";
			this.lblCenterOnPage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPageOrder.Margin = new Padding(3, 1, 3, 1);
			// 
			// rdoPageOrderOver
			// 
			this.rdoPageOrderOver.Name = "pageOrderOver";
			this.rdoPageOrderOver.AutoSize = true;
			this.rdoPageOrderOver.TabIndex = 11;
			this.rdoPageOrderOver.TabStop = true;
			this.rdoPageOrderOver.Margin = new Padding(0);
			this.rdoPageOrderOver.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			// 
			// rdoPageOrderDown
			// 
			this.rdoPageOrderDown.Name = "pageOrderDown";
			this.rdoPageOrderDown.AutoSize = true;
			this.rdoPageOrderDown.TabIndex = 11;
			this.rdoPageOrderDown.TabStop = true;
			this.rdoPageOrderDown.Margin = new Padding(0, 13, 0, 0);
			this.rdoPageOrderDown.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			// 
			// lblPrint
			// 
			this.lblPrint.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPrint.Margin = new Padding(3, 1, 3, 1);
			// 
			// chkPrintColumnHeaders
			// 
			this.chkPrintColumnHeaders.Name = "chkPrintColumnHeaders";
			this.chkPrintColumnHeaders.AutoSize = true;
			this.chkPrintColumnHeaders.TabIndex = 9;
			this.chkPrintColumnHeaders.Text = global::ResourceHolder.Resources.GetString("PageSetup.ColumnHeadings");
			this.chkPrintColumnHeaders.Margin = new Padding(3, 0, 0, 0);
			// 
			// cbbPrintNotes
			// 
			this.cbbPrintNotes.Name = "cbbPrintNotes";
			this.cbbPrintNotes.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbbPrintNotes.Width = 150;
			this.cbbPrintNotes.TabIndex = 11;
			this.cbbPrintNotes.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// 
			// cbbPrintErrors
			// 
			this.cbbPrintErrors.Items.AddRange(new object[]
			{
				global::ResourceHolder.Resources.GetString("PageSetup.CellErrors.Displayed"),
				"<" + global::ResourceHolder.Resources.GetString("PageSetup.CellErrors.Blank") + ">",
				"--",
				global::ResourceHolder.Resources.GetString("PageSetup.CellErrors.NA")
			});
			this.cbbPrintErrors.Name = "cbbPrintNotes";
			this.cbbPrintErrors.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbbPrintErrors.Width = 150;
			this.cbbPrintErrors.TabIndex = 11;
			this.cbbPrintErrors.Dock = DockStyle.Fill;
			this.cbbPrintErrors.SelectedIndex = 0;
			this.cbbPrintErrors.Visible = false;
			// 
			// lblComments
			// 
			this.lblComments.AutoSize = true;
			this.lblComments.TextAlign = ContentAlignment.MiddleLeft;
			this.lblComments.Dock = DockStyle.Left;
			this.lblComments.Name = "lblComments";
			this.lblComments.TabIndex = 10;
			// 
			// lblPrintErrors
			// 
			this.lblPrintErrors.AutoSize = true;
			this.lblPrintErrors.Dock = DockStyle.Left;
			this.lblPrintErrors.TextAlign = ContentAlignment.MiddleLeft;
			this.lblPrintErrors.Name = "lblComments";
			this.lblPrintErrors.TabIndex = 10;
			this.lblPrintErrors.Visible = false;
			// 
			// chkPrintRowHeaders
			// 
			this.chkPrintRowHeaders.Name = "chkPrintRowHeaders";
			this.chkPrintRowHeaders.AutoSize = true;
			this.chkPrintRowHeaders.TabIndex = 8;
			this.chkPrintRowHeaders.Margin = new Padding(3, 0, 0, 0);
			// 
			// chkPrintBW
			// 
			this.chkPrintBW.Name = "chkPrintBW";
			this.chkPrintBW.AutoSize = true;
			this.chkPrintBW.TabIndex = 7;
			this.chkPrintBW.Margin = new Padding(3, 0, 0, 0);
			// 
			// chkPrintGridlines
			// 
			this.chkPrintGridlines.Name = "chkPrintGridlines";
			this.chkPrintGridlines.AutoSize = true;
			this.chkPrintGridlines.TabIndex = 6;
			this.chkPrintGridlines.Margin = new Padding(3, 0, 0, 0);
			// 
			// lblPrintTitles
			// 
			this.lblPrintTitles.Text = "Print Titles";
			this.lblPrintTitles.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPrintTitles.Dock = DockStyle.Fill;
			this.lblPrintTitles.Margin = new Padding(3, 1, 3, 1);
			// 
			// nmRepeatColumnEnd
			// 
			this.nmRepeatColumnEnd.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
			this.nmRepeatColumnEnd.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			this.nmRepeatColumnEnd.Name = "repeatColumnEnd";
			this.nmRepeatColumnEnd.Size = new System.Drawing.Size(66, 20);
			this.nmRepeatColumnEnd.TabIndex = 9;
			this.nmRepeatColumnEnd.Margin = new Padding(0);
			// 
			// nmRepeatColumnStart
			// 
			this.nmRepeatColumnStart.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
			this.nmRepeatColumnStart.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			this.nmRepeatColumnStart.Name = "repeatColumnStart";
			this.nmRepeatColumnStart.Size = new System.Drawing.Size(66, 20);
			this.nmRepeatColumnStart.TabIndex = 7;
			this.nmRepeatColumnStart.Margin = new Padding(0);
			// 
			// nmRepeatRowEnd
			// 
			this.nmRepeatRowEnd.Location = new System.Drawing.Point(245, 40);
			this.nmRepeatRowEnd.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
			this.nmRepeatRowEnd.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			this.nmRepeatRowEnd.Name = "repeatRowEnd";
			this.nmRepeatRowEnd.Size = new System.Drawing.Size(66, 20);
			this.nmRepeatRowEnd.Margin = new Padding(0);
			this.nmRepeatRowEnd.TabIndex = 5;
			// 
			// nmRepeatRowStart
			// 
			this.nmRepeatRowStart.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
			this.nmRepeatRowStart.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			this.nmRepeatRowStart.Margin = new Padding(0);
			this.nmRepeatRowStart.Name = "repeatRowStart";
			this.nmRepeatRowStart.Size = new System.Drawing.Size(66, 20);
			this.nmRepeatRowStart.TabIndex = 3;
			// 
			// lblColEnd
			// 
			this.lblColEnd.AutoSize = true;
			this.lblColEnd.Dock = DockStyle.Left;
			this.lblColEnd.Margin = new Padding(9, 0, 0, 0);
			this.lblColEnd.TextAlign = ContentAlignment.MiddleLeft;
			this.lblColEnd.Name = "lblColEnd";
			this.lblColEnd.TabIndex = 8;
			// 
			// lblColStart
			// 
			this.lblColStart.AutoSize = true;
			this.lblColStart.Dock = DockStyle.Left;
			this.lblColStart.Margin = new Padding(9, 0, 0, 0);
			this.lblColStart.TextAlign = ContentAlignment.MiddleLeft;
			this.lblColStart.Name = "lblColStart";
			this.lblColStart.Size = new System.Drawing.Size(68, 13);
			this.lblColStart.TabIndex = 6;
			// 
			// lblRowEnd
			// 
			this.lblRowEnd.AutoSize = true;
			this.lblRowEnd.Dock = DockStyle.Left;
			this.lblRowEnd.TextAlign = ContentAlignment.MiddleLeft;
			this.lblRowEnd.Margin = new Padding(9, 0, 0, 0);
			this.lblRowEnd.Name = "lblRowEnd";
			this.lblRowEnd.TabIndex = 4;
			// 
			// lblRowStart
			// 
			this.lblRowStart.AutoSize = true;
			this.lblRowStart.Dock = DockStyle.Left;
			this.lblRowStart.TextAlign = ContentAlignment.MiddleLeft;
			this.lblRowStart.Margin = new Padding(9, 0, 0, 0);
			this.lblRowStart.Name = "lblRowStart";
			this.lblRowStart.TabIndex = 2;
			// 
			// lblColsToRepeat
			// 
			this.lblColsToRepeat.Name = "lblColsToRepeat";
			this.lblColsToRepeat.Dock = DockStyle.Left;
			this.lblColsToRepeat.Margin = new Padding(9, 1, 1, 1);
			this.lblColsToRepeat.TextAlign = ContentAlignment.MiddleLeft;
			this.lblColsToRepeat.AutoSize = true;
			this.lblColsToRepeat.TabIndex = 15;
			// 
			// lblRowsToRepeat
			// 
			this.lblRowsToRepeat.AutoSize = true;
			this.lblRowsToRepeat.Location = new System.Drawing.Point(0, 0);
			this.lblRowsToRepeat.Name = "lblRowsToRepeat";
			this.lblRowsToRepeat.TabIndex = 14;
			this.lblRowsToRepeat.Margin = new Padding(9, 0, 0, 1);
			this.lblRowsToRepeat.Dock = DockStyle.Left;
			this.lblRowsToRepeat.TextAlign = ContentAlignment.MiddleLeft;
			this.lblRowsToRepeat.Visible = true;
			// 
			// lblPrintType
			// 
			this.lblPrintType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPrintType.Dock = DockStyle.Fill;
			this.lblPrintType.Margin = new Padding(3, 1, 3, 1);
			// 
			// lblOrientation
			// 
			this.lblOrientation.Text = "Orientation";
			this.lblOrientation.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblOrientation.Dock = DockStyle.Fill;
			this.lblOrientation.Margin = new Padding(0, 1, 0, 1);
			// 
			// lblScaling
			// 
			this.lblScaling.Text = "Scaling";
			this.lblScaling.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblScaling.Dock = DockStyle.Fill;
			this.lblScaling.Margin = new Padding(0, 1, 0, 1);
			// 
			// lblPageSeparator
			// 
			this.lblPageSeparator.Text = "";
			this.lblPageSeparator.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblPageSeparator.Dock = DockStyle.Fill;
			this.lblPageSeparator.Margin = new Padding(0);
			// 
			// rdoPrintSelected
			// 
			this.rdoPrintSelected.Location = new System.Drawing.Point(88, 16);
			this.rdoPrintSelected.Name = "rdoPrintSelected";
			this.rdoPrintSelected.Size = new System.Drawing.Size(90, 17);
			this.rdoPrintSelected.AutoSize = true;
			this.rdoPrintSelected.TabIndex = 1;
			this.rdoPrintSelected.TabStop = true;
			this.rdoPrintSelected.Margin = new Padding(3, 0, 0, 0);
			// 
			// rdoPrintAll
			// 
			this.rdoPrintAll.Location = new System.Drawing.Point(18, 16);
			this.rdoPrintAll.Name = "rdoPrintAll";
			this.rdoPrintAll.Size = new System.Drawing.Size(80, 17);
			this.rdoPrintAll.AutoSize = true;
			this.rdoPrintAll.TabIndex = 0;
			this.rdoPrintAll.TabStop = true;
			this.rdoPrintAll.Margin = new Padding(3, 0, 0, 0);
			// 
			// btnOk
			// 
			this.btnOk.Name = "btnOk";
			this.btnOk.Width = 85;
			this.btnOk.TabIndex = 1;
			this.btnOk.AutoSize = true;
			this.btnOk.Size = new System.Drawing.Size(85, 23);
			this.btnOk.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnOk.Text = "OK";
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.AutoSize = true;
			this.btnCancel.MinimumSize = new System.Drawing.Size(85, 0);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Anchor = AnchorStyles.Right;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// PageSetup
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Font = new Font("Meiryo UI", 9f);
			this.ShowIcon = false;
			this.AutoScaleDimensions = new SizeF(96f, 96f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tblMainLayout);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PageSetup";
			this.Text = "PageSetup";
			this.KeyDown += new KeyEventHandler(this.PageSetup_KeyDown);
			((ISupportInitialize)this.nmPagesTall).EndInit();
			((ISupportInitialize)this.nmPagesWide).EndInit();
			((ISupportInitialize)this.nmAdjustPercent).EndInit();
			((ISupportInitialize)this.nmMarginFooter).EndInit();
			((ISupportInitialize)this.nmMarginHeader).EndInit();
			((ISupportInitialize)this.nmMarginBottom).EndInit();
			((ISupportInitialize)this.nmMarginRight).EndInit();
			((ISupportInitialize)this.nmMarginTop).EndInit();
			((ISupportInitialize)this.nmMarginLeft).EndInit();
			((ISupportInitialize)this.nmRepeatColumnEnd).EndInit();
			((ISupportInitialize)this.nmRepeatColumnStart).EndInit();
			((ISupportInitialize)this.nmRepeatRowEnd).EndInit();
			((ISupportInitialize)this.nmRepeatRowStart).EndInit();
			this.tblOkCancel.ResumeLayout(false);
			this.tblPagePrintPreviewButtons.ResumeLayout(false);
			this.tblMarginsPrintPreviewButtons.ResumeLayout(false);
			this.tblHeaderFooterPrintPreviewButtons.ResumeLayout(false);
			this.tblSheetPrintPreviewButtons.ResumeLayout(false);
			this.tblPageOrientation.ResumeLayout(false);
			this.tblPagePaperSize.ResumeLayout(false);
			this.tblPageFirstPageNumber.ResumeLayout(false);
			this.tblPageScaling.ResumeLayout(false);
			this.tblPageMainLayout.ResumeLayout(false);
			this.pnlPreview.ResumeLayout(false);
			this.tblMarginsCenterOnPage.ResumeLayout(false);
			this.tblMargins.ResumeLayout(false);
			this.tblMarginsMainLayout.ResumeLayout(false);
			this.headerFooterSettings.ResumeLayout(false);
			this.tblHeaderFooterMainLayout.ResumeLayout(false);
			this.tblSheetPrintOptions.ResumeLayout(false);
			this.tblSheetPrint.ResumeLayout(false);
			this.tblSheetPrintType.ResumeLayout(false);
			this.tblSheetPrintTitles.ResumeLayout(false);
			this.tblSheetPrintTypeEx.ResumeLayout(false);
			this.tblSheetPrintTitlesEx.ResumeLayout(false);
			this.pnlPageOrder.ResumeLayout(false);
			this.tblSheetPageOrder.ResumeLayout(false);
			this.tblSheetMainLayout.ResumeLayout(false);
			this.tabPage.ResumeLayout(false);
			this.tabMargins.ResumeLayout(false);
			this.tabHeaderFooter.ResumeLayout(false);
			this.tabSheet.ResumeLayout(false);
			this.tblMainLayout.ResumeLayout(false);
			this.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
