/*
 * Runs a dialog that edits page header or footer content for up to three page variants: the main
 * or odd page, the even page and the first page. Configure must run first: it stores the worksheet
 * that OwnerSpread reads, picks which of the three tabs stay, and uses the owner spread's
 * ExcelCompatiblePrinting feature to choose the panels. With that feature on,
 * PageSetupHeaderFooterForm panels are bound to a cloned IPageSetup; with it off,
 * HeaderFooterEditor panels are loaded from PrintInfo. After the dialog closes, ApplyPageSetup
 * repeats the same branching on the stored flags, so each tab writes back to the target it was
 * loaded from. The tab Leave handlers record the form whose sections are validated when the
 * selection changes.
 */
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;

partial class PageSetupHeaderFooterForm2 : Form
{
	#region member fields
	/// <summary>
	/// Created in the constructor and used to look up the caption and tab titles that Configure
	/// falls back to.
	/// </summary>
	private ResourceManager _resources = null;
	/// <summary>
	/// Configure fills this with a clone of the caller's page setup, so edits made in the forms
	/// stay off the original until the caller uses them.
	/// </summary>
	private IPageSetup _pageSetup = null;
	/// <summary>
	/// Configure fills this with a clone of the PrintInfo it is given.
	/// </summary>
	private PrintInfo _printInfo = null;
	/// <summary>
	/// Holds the form of the tab page most recently left; it stays null until a tab page raises
	/// Leave.
	/// </summary>
	private PageSetupHeaderFooterForm _activeForm = null;
#pragma warning disable CS0414
	/// <summary>
	/// Configure stores these three flags so ApplyPageSetup takes the same branch and writes each
	/// tab back to the target it was loaded from.
	/// </summary>
	private bool _isHeader = false;
	private bool _differentOddEven = false;
	private bool _differentFirstPage = false;
#pragma warning restore
	/// <summary>
	/// Configure sets this, and OwnerSpread depends on it, so the dialog must be configured before
	/// OwnerSpread is read, including in OnShown.
	/// </summary>
	private IWorksheet _worksheet = null;
	#endregion

	#region properties

	/// <summary>
	/// Returns the clone made in Configure, which the forms were initialized with; it is null
	/// before Configure runs.
	/// </summary>
	public  IPageSetup PageSetup
	{
		get
		{
			return _pageSetup;
		}
	}

	/// <summary>
	/// The button captions are localized here, after InitializeComponent has set its plain
	/// defaults, and the Click handlers set DialogResult and close the form.
	/// </summary>
	public PageSetupHeaderFooterForm2()
	{
		InitializeComponent();
		_resources = new MultilingualResourcesManager(typeof(PageSetupHeaderFooterForm2));
		_okButton.Text = Localizer.Instance.GetLocalizedText(this, "OK", SpreadResources.ResourceStrings2.GetString("RalraNo.OK"));
		_cancelButton.Text = Localizer.Instance.GetLocalizedText(this, "Cancel", SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel"));
		_okButton.Click += new System.EventHandler(this.OnOkClick);
		_cancelButton.Click += new System.EventHandler(this.OnCancelClick);
	}

	/// <summary>
	/// Reaches the owning control by casting the stored worksheet to SpreadWorksheet2, so any other
	/// worksheet type makes the cast throw.
	/// </summary>
	private RalraNo OwnerSpread
	{
		get
		{
			return ((SpreadWorksheet2)_worksheet).SheetView.RalraNo;
		}
	}

	#endregion

	/// <summary>
	/// Only one panel per tab is made visible: the forms when ExcelCompatiblePrinting is on, the
	/// editors when it is off. Tabs are titled and unused tabs removed by the two flags. For
	/// example, a header with differentOddEven true and differentFirstPage false keeps tab 1 for
	/// the main setup and tab 2 for EvenPage, and removes tab 3.
	/// </summary>
	public void Configure(Worksheet sheet, PrintInfo printInfo, IPageSetup pageSetup, bool isHeader = true, bool differentOddEven = false, bool differentFirstPage = false)
	{
		_worksheet = sheet;
		var fp = OwnerSpread;
		var excelcompatibleprint = fp.Features.ExcelCompatiblePrinting;

		// The page setup and print info are cloned before any panel is bound, so that Cancel
		// leaves the caller's objects untouched by the forms.
		_pageSetup = ((ICloneable<IPageSetup>)pageSetup).Clone();
		_printInfo = (PrintInfo)printInfo.Clone();

		_isHeader = isHeader;
		_differentOddEven = differentOddEven;
		_differentFirstPage = differentFirstPage;

		if (isHeader)
		{
			Text = Localizer.Instance.GetLocalizedText(this, "Caption", _resources.GetString("HeaderText"));

			// With both flags set, the tab order is first page, main (odd) page, then even page;
			// the branches below keep the same order.
			if (differentOddEven)
			{
				if (differentFirstPage)
				{
					_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "FirstPageHeader", _resources.GetString("FirstPageHeader"));
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "OddPageHeader", _resources.GetString("OddPageHeader"));
					_tabPage3.Text = Localizer.Instance.GetLocalizedText(this, "EvenPageHeader", _resources.GetString("EvenPageHeader"));

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;
						_headerFooterForm3.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;
						_headerFooterEditor3.Visible = false;

						// The forms take the FirstPage and EvenPage sub-setups of the clone, while
						// the main clone itself serves the odd or only page.
						_headerFooterForm1.Initialize(sheet, _pageSetup.FirstPage, true);
						_headerFooterForm2.Initialize(sheet, _pageSetup, true);
						_headerFooterForm3.Initialize(sheet, _pageSetup.EvenPage, true);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;
						_headerFooterForm3.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;
						_headerFooterEditor3.Visible = true;

						// The editors load from the printInfo argument, not from the clone. The
						// last two flags mark the tab: (true, false) for the first-page tab,
						// (false, true) for the even tab and (false, false) for the main tab.
						_headerFooterEditor1.Load(sheet, printInfo, isHeader, true, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor3.Load(sheet, printInfo, isHeader, false, true);
					}

				}
				else
				{
					_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "OddPageHeader", _resources.GetString("OddPageHeader"));
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "EvenPageHeader", _resources.GetString("EvenPageHeader"));

					// With odd/even only, two tabs stay, so the third is removed from the tab
					// control while its controls remain on the form.
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;

						_headerFooterForm1.Initialize(sheet, _pageSetup, true);
						_headerFooterForm2.Initialize(sheet, _pageSetup.EvenPage, true);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;

						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, false, true);
					}
				}
			}
			else
			{
				// Without differing odd and even pages, tab 1 edits the main header and
				// differentFirstPage decides whether a second tab exists.
				_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "Header", _resources.GetString("HeaderText"));

				if (differentFirstPage)
				{
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "FirstPageHeader", _resources.GetString("FirstPageHeader"));
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;

						_headerFooterForm1.Initialize(sheet, _pageSetup, true);
						_headerFooterForm2.Initialize(sheet, _pageSetup.FirstPage, true);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;

						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, true, false);
					}
				}
				else
				{
					// With neither flag set, only the single main tab is shown.
					_tabControl.Controls.Remove(_tabPage2);
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterEditor1.Visible = false;
						_headerFooterForm1.Initialize(sheet, _pageSetup, true);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterEditor1.Visible = true;
						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
					}
				}
			}
		}
		else
		{
			// The footer branch mirrors the header branch: it passes false where that branch
			// passes true to Initialize, and passes isHeader as false to the editors.
			Text = Localizer.Instance.GetLocalizedText(this, "Caption", _resources.GetString("FooterText"));

			if (differentOddEven)
			{
				if (differentFirstPage)
				{
					_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "FirstPageHeader", _resources.GetString("FirstPageHeader"));
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "OddPageHeader", _resources.GetString("OddPageHeader"));
					_tabPage3.Text = Localizer.Instance.GetLocalizedText(this, "EvenPageHeader", _resources.GetString("EvenPageHeader"));

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;
						_headerFooterForm3.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;
						_headerFooterEditor3.Visible = false;

						_headerFooterForm1.Initialize(sheet, _pageSetup.FirstPage, false);
						_headerFooterForm2.Initialize(sheet, _pageSetup, false);
						_headerFooterForm3.Initialize(sheet, _pageSetup.EvenPage, false);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;
						_headerFooterForm3.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;
						_headerFooterEditor3.Visible = true;

						_headerFooterEditor1.Load(sheet, printInfo, isHeader, true, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor3.Load(sheet, printInfo, isHeader, false, true);
					}
				}
				else
				{
					_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "OddPageHeader", _resources.GetString("OddPageHeader"));
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "EvenPageHeader", _resources.GetString("EvenPageHeader"));
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;

						_headerFooterForm1.Initialize(sheet, _pageSetup, false);
						_headerFooterForm2.Initialize(sheet, _pageSetup.EvenPage, false);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;

						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, false, true);
					}
				}
			}
			else
			{
				// Tab 1 is titled with the footer text, and tab 2 with the first-page footer text
				// when differentFirstPage is set.
				_tabPage1.Text = Localizer.Instance.GetLocalizedText(this, "Footer", _resources.GetString("FooterText"));

				if (differentFirstPage)
				{
					_tabPage2.Text = Localizer.Instance.GetLocalizedText(this, "FirstPageFooter", _resources.GetString("FirstPageFooter"));
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterForm2.Visible = true;

						_headerFooterEditor1.Visible = false;
						_headerFooterEditor2.Visible = false;

						_headerFooterForm1.Initialize(sheet, _pageSetup, false);
						_headerFooterForm2.Initialize(sheet, _pageSetup.FirstPage, false);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterForm2.Visible = false;

						_headerFooterEditor1.Visible = true;
						_headerFooterEditor2.Visible = true;

						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
						_headerFooterEditor2.Load(sheet, printInfo, isHeader, true, false);
					}
				}
				else
				{
					_tabControl.Controls.Remove(_tabPage2);
					_tabControl.Controls.Remove(_tabPage3);

					if (excelcompatibleprint)
					{
						_headerFooterForm1.Visible = true;
						_headerFooterEditor1.Visible = false;
						_headerFooterForm1.Initialize(sheet, _pageSetup, false);
					}
					else
					{
						_headerFooterForm1.Visible = false;
						_headerFooterEditor1.Visible = true;
						_headerFooterEditor1.Load(sheet, printInfo, isHeader, false, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets DialogResult before closing so a caller using ShowDialog gets Cancel back.
	/// </summary>
	private void OnCancelClick(object sender, System.EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	/// <summary>
	/// Closes with OK; nothing is written back here, and the caller must call ApplyPageSetup to
	/// copy the edits over.
	/// </summary>
	private void OnOkClick(object sender, System.EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
		this.Close();
	}

	/// <summary>
	/// Writes to the objects passed in, not to the dialog's clones. Each tab is paired with the
	/// same target Configure used, for example form 1 to FirstPage and form 3 to EvenPage when both
	/// flags are set. The feature flag is read again here, so it must match its value during
	/// Configure for the visible panels to be the ones applied.
	/// </summary>
	internal void ApplyPageSetup(PrintInfo printInfo, IPageSetup pageSetup)
	{
		var fp = OwnerSpread;
		var excelcompatibleprinting = fp.Features.ExcelCompatiblePrinting;

		// When the feature is on, only forms are applied to pageSetup and printInfo is left alone;
		// otherwise only editors write into printInfo.
		if (excelcompatibleprinting)
		{
			if (_isHeader)
			{
				if (_differentOddEven)
				{
					if (_differentFirstPage)
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup.FirstPage);
						_headerFooterForm2.ApplyToPageSetup(pageSetup);
						_headerFooterForm3.ApplyToPageSetup(pageSetup.EvenPage);
					}
					else
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
						_headerFooterForm2.ApplyToPageSetup(pageSetup.EvenPage);
					}
				}
				else
				{
					if (_differentFirstPage)
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
						_headerFooterForm2.ApplyToPageSetup(pageSetup.FirstPage);
					}
					else
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
					}
				}
			}
			else
			{
				if (_differentOddEven)
				{
					if (_differentFirstPage)
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup.FirstPage);
						_headerFooterForm2.ApplyToPageSetup(pageSetup);
						_headerFooterForm3.ApplyToPageSetup(pageSetup.EvenPage);
					}
					else
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
						_headerFooterForm2.ApplyToPageSetup(pageSetup.EvenPage);
					}
				}
				else
				{
					if (_differentFirstPage)
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
						_headerFooterForm2.ApplyToPageSetup(pageSetup.FirstPage);
					}
					else
					{
						_headerFooterForm1.ApplyToPageSetup(pageSetup);
					}
				}
			}
		}
		else
		{
			if (_isHeader)
			{
				if (_differentOddEven)
				{
					if (_differentFirstPage)
					{
						// The editor flag pairs repeat those in Configure, so editor 1 writes the
						// first-page content here just as it loaded it.
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, true, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor3.ApplyToPrintInfo(printInfo, _isHeader, false, true);
					}
					else
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, false, true);
					}
				}
				else
				{
					if (_differentFirstPage)
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, true, false);
					}
					else
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
					}
				}
			}
			else
			{
				if (_differentOddEven)
				{
					if (_differentFirstPage)
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, true, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor3.ApplyToPrintInfo(printInfo, _isHeader, false, true);
					}
					else
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, false, true);
					}
				}
				else
				{
					if (_differentFirstPage)
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
						_headerFooterEditor2.ApplyToPrintInfo(printInfo, _isHeader, true, false);
					}
					else
					{
						_headerFooterEditor1.ApplyToPrintInfo(printInfo, _isHeader, false, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sizes the dialog from its content once it is shown, using the first tab's visible panel type
	/// as the reference size for every tab.
	/// </summary>
	protected override void OnShown(System.EventArgs e)
	{
		base.OnShown(e);

		int width = 0;
		int height = 0;
		var fp = OwnerSpread;
		var excext = fp.Features.ExcelCompatiblePrinting;

		// The feature flag picks which panel type on tab 1 was made visible in Configure, and that
		// panel's preferred size is used.
		if (excext)
		{
			width = _headerFooterForm1.PreferredSize.Width;
			height = _headerFooterForm1.PreferredSize.Height;
		}
		else
		{
			width = _headerFooterEditor1.PreferredSize.Width;
			height = _headerFooterEditor1.PreferredSize.Height;
		}

		// Setting the client size of the tab control makes the page area fit the panel, which then
		// drives the main layout's preferred size.
		_tabControl.ClientSize = new Size(width, height);

		// The window's client size is set from the layouts' preferred sizes, after the tab control
		// has been resized above.
		this.ClientSize = new Size(_mainLayout.PreferredSize.Width + _okCancelLayout.PreferredSize.Height, _mainLayout.PreferredSize.Height + _okCancelLayout.PreferredSize.Height);
	}

	/// <summary>
	/// Validates the sections of the form recorded by the last Leave handler.
	/// </summary>
	private void OnTabSelectedIndexChanged(object sender, System.EventArgs e)
	{
		_activeForm.ValidateSections();
	}

	/// <summary>
	/// Each Leave handler records only its page's PageSetupHeaderFooterForm, never the editor, as
	/// the form to validate.
	/// </summary>
	private void OnTabPage3Leave(object sender, System.EventArgs e)
	{
		_activeForm = this._headerFooterForm3;
	}

	private void OnTabPage2Leave(object sender, System.EventArgs e)
	{
		_activeForm = this._headerFooterForm2;
	}

	private void OnTabPage1Leave(object sender, System.EventArgs e)
	{
		_activeForm = this._headerFooterForm1;
	}
}
