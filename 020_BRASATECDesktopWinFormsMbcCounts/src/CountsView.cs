/*
 * A user control that shows a counts settings panel beside a report grid and forwards its
 * IReportGrid members to that grid, so result-writing code fills the grid directly. The Run and
 * Save toolbar buttons are exposed as events, the precision drop-down keeps its check marks in
 * step with a stored precision, and a popup button opens the report in a separate form. After
 * Initialize, Clear and FinishedWriting, the save and popup buttons are re-enabled only when the
 * grid holds at least one tab.
 */
using BRASATEC.Analysis.Mbc.Counts;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Counts;
using BRASATEC.Desktop.WinForms.ReportGrid.FarPoint;
using BRASATEC.Shared.ReportGrid.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Mbc.Counts
{
	[ExcludeFromCodeCoverage]
	public partial class CountsView : UserControl, IReportGrid
	{
		/// <summary>
		/// Number of report popups currently open. The popup button is enabled only while this is
		/// zero, so a second popup can't be opened.
		/// </summary>
		private int _popupCount;
		/// <summary>
		/// Decimal places shown as checked in the precision menu; values 0 to 10 each match one
		/// menu item.
		/// </summary>
		private int _precision = 2;

		/// <summary>
		/// Initializes a new instance of the <see cref="CountsView"/> class.
		/// </summary>
		public CountsView()
		{
			InitializeComponent();

			// Set through the property, after InitializeComponent, because the setter updates menu
			// items that must already exist.
			Precision = 2;
		}

		/// <summary>
		/// Handlers attach straight to the button's Click, so the sender they receive is the
		/// toolbar button rather than this view.
		/// </summary>
		public event EventHandler RunCounts
		{
			add { tsbtRunCounts.Click += value; }
			remove { tsbtRunCounts.Click -= value; }
		}

		public event EventHandler SaveResultsClicked
		{
			add { tsbtSaveCounts.Click += value; }
			remove { tsbtSaveCounts.Click -= value; }
		}

		/// <summary>
		/// Read from the settings panel on each access; SaveResults uses it to pick the suggested
		/// file name.
		/// </summary>
		public CountsReportType ReportType => viewCountsSettings.ReportType;

		public IEnumerable<int> SelectedDependentVariables => viewCountsSettings.SelectedDependentVariables;

		/// <summary>
		/// Gets or sets the max numeric precision.
		/// </summary>
		/// <value>The numeric precision.</value>
		[DefaultValue(2)]
		public int Precision
		{
			get { return _precision; }
			set
			{
				// No range check: a value outside 0 to 10 leaves every precision item unchecked.
				_precision = value;
				UpdatePrecisionMenu();
			}
		}

		/// <summary>
		/// True once the grid has at least one tab, which is when there are results to save or
		/// show.
		/// </summary>
		public bool ShowSaveResultsMenu => viewCountsReport.TabCount > 0;

		public void Initialize(ICountsSettings settings, IVariableInfo varinfo)
		{
			viewCountsSettings.Initialize(settings, varinfo);

			tsbtSaveCounts.Enabled = ShowSaveResultsMenu;
			tsbtPopup.Enabled = ShowSaveResultsMenu && _popupCount == 0;
		}

		public void SaveResults(string strFolder)
		{
			using (var dlgExport = new SaveFileDialog())
			{
				dlgExport.Title = "Save as";
				dlgExport.Filter = "Microsoft Excel (*.xlsx)|*.xlsx";

				// Any other report type leaves the file name empty.
				switch (ReportType)
				{
					case CountsReportType.OneWayFrequencies:
						dlgExport.FileName = "One Way Frequencies Report.xlsx";
						break;
					case CountsReportType.EffectsIVonDV:
						dlgExport.FileName = "IV Effects Report.xlsx";
						break;
					case CountsReportType.MostFreqCombo:
						dlgExport.FileName = "Most Frequent Combinations Report.xlsx";
						break;
				}

				dlgExport.InitialDirectory = strFolder;

				if (dlgExport.ShowDialog(this) == DialogResult.OK)
				{
					Cursor = Cursors.WaitCursor;

					viewCountsReport.SaveExcel(dlgExport.FileName);

					Cursor = Cursors.Default;

					// The offer to open the workbook appears only if a file exists at the chosen
					// path after SaveExcel returns.
					if (File.Exists(dlgExport.FileName) && MessageBox.Show("The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						Process.Start(dlgExport.FileName);
					}
				}
			}
		}

		/*
		 * IReportGrid Methods
		 */

		public void Clear()
		{
			viewCountsReport.Clear();

			tsbtSaveCounts.Enabled = ShowSaveResultsMenu;
			tsbtPopup.Enabled = ShowSaveResultsMenu && _popupCount == 0;
		}

		public void BeginWriting(bool addTab, string title = "")
		{
			viewCountsReport.BeginWriting(addTab, title);
		}

		public void AddTab(string title = "")
		{
			viewCountsReport.AddTab(title);
		}

		public void SetCurrentTab(string tabName)
		{
			viewCountsReport.SetCurrentTab(tabName);
		}

		public void SetPosition(int r, int c)
		{
			viewCountsReport.SetPosition(r, c);
		}

		public int Row => viewCountsReport.Row;

		public int Column => viewCountsReport.Column;

		public void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment horizontalAlignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null)
		{
			viewCountsReport.Write(data, contentType, numericPrecision, horizontalAlignment, cellStyle, fontSize, fontStyle, fontColor, cellColor);
		}

		public void WriteArrayFormula(string formula, int arrayLength)
		{
			viewCountsReport.WriteArrayFormula(formula, arrayLength);
		}

		public void MergeCells(int startRow, int startColumn, int rowCount, int columnCount)
		{
			viewCountsReport.MergeCells(startRow, startColumn, rowCount, columnCount);
		}

		public void SetFrozenRowColumnCounts(int rowCount = 0, int columnCount = 0) => viewCountsReport.SetFrozenRowColumnCounts(rowCount, columnCount);

		public void NextColumn(int columnCount = 1)
		{
			viewCountsReport.NextColumn(columnCount);
		}

		public void LineFeed(int rowCount = 1)
		{
			viewCountsReport.LineFeed(rowCount);
		}

		public void FinishedWriting()
		{
			viewCountsReport.FinishedWriting();

			// Writing may have added tabs, so the button states are recomputed here.
			tsbtSaveCounts.Enabled = ShowSaveResultsMenu;
			tsbtPopup.Enabled = ShowSaveResultsMenu && _popupCount == 0;
		}

		private void Popup_Click(object sender, EventArgs e)
		{
			var frm = new CountsReportPopupForm();

			// Attached before the count check. Only a form that is shown can close, so only a
			// shown form gives the count back.
			frm.FormClosed += (s, fe) =>
			{
				_popupCount--;
				tsbtPopup.Enabled = ShowSaveResultsMenu && _popupCount == 0;
			};

			// When a popup is already open, the new form is never shown and the click only
			// refreshes the button state.
			if (_popupCount == 0)
			{
				_popupCount++;

				Cursor = Cursors.WaitCursor;

				frm.Initialize(viewCountsReport);
				frm.Show();

				Cursor = Cursors.Default;
			}

			tsbtPopup.Enabled = ShowSaveResultsMenu && _popupCount == 0;
		}

		/// <summary>
		/// Each menu handler writes the field directly and then resyncs the check marks.
		/// CheckOnClick toggles only the clicked item. For example, if 2 is checked and the user
		/// clicks 5, 5 becomes checked, _precision becomes 5, and UpdatePrecisionMenu unchecks 2.
		/// If the user clicks the already-checked 2, it toggles off and UpdatePrecisionMenu checks
		/// it again.
		/// </summary>
		private void MenuItemPrecision0_Click(object sender, EventArgs e)
		{
			_precision = 0;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision1_Click(object sender, EventArgs e)
		{
			_precision = 1;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision2_Click(object sender, EventArgs e)
		{
			_precision = 2;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision3_Click(object sender, EventArgs e)
		{
			_precision = 3;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision4_Click(object sender, EventArgs e)
		{
			_precision = 4;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision5_Click(object sender, EventArgs e)
		{
			_precision = 5;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision6_Click(object sender, EventArgs e)
		{
			_precision = 6;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision7_Click(object sender, EventArgs e)
		{
			_precision = 7;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision8_Click(object sender, EventArgs e)
		{
			_precision = 8;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision9_Click(object sender, EventArgs e)
		{
			_precision = 9;

			UpdatePrecisionMenu();
		}

		private void MenuItemPrecision10_Click(object sender, EventArgs e)
		{
			_precision = 10;

			UpdatePrecisionMenu();
		}

		/// <summary>
		/// Makes the item matching _precision the only checked one.
		/// </summary>
		private void UpdatePrecisionMenu()
		{
			menuItemPrecision0.Checked = _precision == 0;
			menuItemPrecision1.Checked = _precision == 1;
			menuItemPrecision2.Checked = _precision == 2;
			menuItemPrecision3.Checked = _precision == 3;
			menuItemPrecision4.Checked = _precision == 4;
			menuItemPrecision5.Checked = _precision == 5;
			menuItemPrecision6.Checked = _precision == 6;
			menuItemPrecision7.Checked = _precision == 7;
			menuItemPrecision8.Checked = _precision == 8;
			menuItemPrecision9.Checked = _precision == 9;
			menuItemPrecision10.Checked = _precision == 10;
		}
	}
}
