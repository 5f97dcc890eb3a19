/*
 * Shows a modal dialog for editing the levels of a multi-level spreadsheet sort and writes the
 * edited levels back as a new Sort. Each level is a SortingItemControl stacked vertically inside
 * pnSortInfo, and the order of that panel's Controls collection is the order of the levels, so
 * add, copy, delete and move all rebuild that collection and then restack the items by their
 * preferred heights. The constructors collect one (column, label) pair and one FilterData per
 * column of the source range before building the controls. On OK a fresh Sort is filled from the
 * levels, checked for duplicate keys and, when deferApply is false, copied into the original sort
 * and applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread.Table
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SortingForm : Form
	{
		/// <summary>
		/// Holds the move-up and move-down hints set in InitLocalizedText.
		/// </summary>
		private ToolTip toolTip = new ToolTip();
		/// <summary>
		/// The sort passed in at construction; after OK it is replaced by the sort built from the
		/// dialog, so callers read the result through Sort.
		/// </summary>
		private GrapeCity.Spreadsheet.Sort sort;
		/// <summary>
		/// Ratio of the current DPI to 96, e.g. 1.5 at 144 DPI; used to scale the scrollbar column
		/// and the button icons.
		/// </summary>
		private float scaleFactor;
		private SheetView sheetView;
		private const int ScrollBarSize = 18;
		/// <summary>
		/// Number of levels to create on open, taken from the source sort's SortFields count or
		/// from maxSortCount; zero gives one empty level.
		/// </summary>
		private int sortFieldCount;
		public const int GWL_STYLE = -16;
		public const int WS_VSCROLL = 2097152;
		public const int WS_HSCROLL = 1048576;
		private bool hasVerticalScrollBar = false;
		/// <summary>
		/// Re-entrancy guard for LayoutSortItems, whose width changes raise SizeChanged on the
		/// items and call it again.
		/// </summary>
		private bool isLayingOut = false;
		private const int WM_SETREDRAW = 11;
		/// <summary>
		/// One entry per sortable column: Item1 is the sheet column index, Item2 the label shown in
		/// the level's column list and in the duplicate-key message.
		/// </summary>
		private Tuple<int, string>[] columns;
		/// <summary>
		/// Filter data per column, in the same order as columns, handed to every
		/// SortingItemControl.
		/// </summary>
		private List<FilterData> dataInfos;
		/// <summary>
		/// When false, OK also copies the result into the original sort and applies it; when true
		/// the caller applies it.
		/// </summary>
		private bool deferApply = true;
		private SortingItemControl selectedSortField;
		private ResourceManager resourceManager;
		private System.ComponentModel.IContainer components;
		private DropDownPickerButton btAddLevel;
		private DropDownPickerButton btDeleteLevel;
		private DropDownPickerButton btCopyLevel;
		private System.Windows.Forms.Button btMoveUp;
		private System.Windows.Forms.Button btMoveDown;
		private System.Windows.Forms.CheckBox cbMyDataHasHeader;
		private AutoScrollFlowPanel pnSortInfoMainLayout;
		private System.Windows.Forms.Panel pnSortInfo;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label lblSortOn;
		private System.Windows.Forms.Label lblSortBy;
		private System.Windows.Forms.Label lblOrder;
		private System.Windows.Forms.TableLayoutPanel tblButtons;
		private System.Windows.Forms.TableLayoutPanel tblMain;
		private System.Windows.Forms.TableLayoutPanel tblGridView;

		public GrapeCity.Spreadsheet.Sort Sort
		{
			get
			{
				return this.sort;
			}
			set
			{
				this.sort = value;
			}
		}

		/// <summary>
		/// The setter returns the previous level to the panel background and refreshes the buttons;
		/// callers paint the new selection themselves, with Highlight or Control.
		/// </summary>
		internal SortingItemControl SelectedSortField
		{
			get { return selectedSortField; }
			set
			{
				if (selectedSortField != value)
				{
					if (selectedSortField != null)
						selectedSortField.BackColor = this.pnSortInfo.BackColor;
					selectedSortField = value;
					UpdateButtonStates();
				}
			}
		}

		/// <summary>
		/// Switching on adds a fourth fixed column as wide as a scaled scrollbar, e.g. 18 × 1.5 =
		/// 27 px, and lets lblOrder span it so the header row lines up over the scrolled list;
		/// switching off removes that column again.
		/// </summary>
		private bool HasVerticalScrollBar
		{
			get { return hasVerticalScrollBar; }
			set
			{
				if (value != hasVerticalScrollBar)
				{
					if (value)
					{
						tblGridView.ColumnCount = 4;
						tblGridView.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, (int)Math.Round(18f*this.scaleFactor, MidpointRounding.AwayFromZero)));
						tblGridView.SetColumnSpan(lblOrder, 2);

						tblGridView.SetColumnSpan(pnSortInfoMainLayout, 4);
					}
					else
					{
						tblGridView.ColumnCount = 3;
						tblGridView.ColumnStyles.RemoveAt(3);
						tblGridView.SetColumnSpan(lblOrder, 1);
						tblGridView.SetColumnSpan(pnSortInfoMainLayout, 3);
					}
				}
				hasVerticalScrollBar = value;
			}
		}

		/// <summary>
		/// Base constructor for the others: sets the default font and takes the scale from the
		/// current auto-scale width, e.g. 120 / 96 = 1.25.
		/// </summary>
		internal SortingForm()
		{
			Font = FontDefaults.GetDefaultFont();
			scaleFactor = CurrentAutoScaleDimensions.Width / 96f;
		}

		/// <summary>
		/// Public entry point: OK applies the result to the passed sort at once, because deferApply
		/// is false.
		/// </summary>
		public SortingForm(ISort sort)
			: this(sort, false) { }

		/// <summary>
		/// Builds the column list from the sort's owner, which may be a worksheet, an AutoFilter or
		/// a Table; for any other owner no columns are collected. The members must be filled before
		/// InitializeComponent and InitSortItems run, because the item controls read them.
		/// </summary>
		internal SortingForm(ISort source, bool deferApply = true)
			: this()
		{
			this.deferApply = deferApply;
			var sort = (GrapeCity.Spreadsheet.Sort) source;
			var dataInfos = new List<FilterData>();
			var columns = new List<Tuple<int, string>>();
			var domainOwner = sort.GetSortOwner();
			var tableHeader = false;
			var worksheet = domainOwner as GrapeCity.Spreadsheet.Worksheet;
			// Worksheet owner: labels come from the bottom column-header row, prefixed by the
			// table column-name resource; an empty header label falls back to the column number.
			if (worksheet != null)
			{
				var domain = (SpreadWorksheet2) domainOwner;
				this.sheetView = domain.SheetView;
				var cellRange = new CellRange(sort.Range);
				for (int i = 0; i < cellRange.ColumnCount; i++)
				{
					int column = i + cellRange.Column;
					var columnLabel = this.sheetView.GetColumnLabel(this.sheetView.ColumnHeader.RowCount - 1, column);
					if (string.IsNullOrEmpty(columnLabel))
					{
						columnLabel = SpreadResources.ResourceStrings2.GetString("Table.ColumnNamePrefix") + " " + column;
					}
					else
					{
						columnLabel = SpreadResources.ResourceStrings2.GetString("Table.ColumnNamePrefix") + " " + columnLabel;
					}

					// A worksheet owner is not an AutoFilter, so this cast gives null here; the
					// worksheet's own AutoFilter is used only when the sort range's Row is -1,
					// otherwise filter data is read straight from the range rows.
					GrapeCity.Spreadsheet.AutoFilter autoFilter = domainOwner as GrapeCity.Spreadsheet.AutoFilter;
					if (autoFilter == null)
					{
						if (sort.Range.Row == -1)
						{
							autoFilter = worksheet.AutoFilter;
						}
						else
						{
							autoFilter = null;
						}
					}

					FilterData filterData;
					if (autoFilter != null)
					{
						filterData = ResourceStrings3.GetFilterData(this.sheetView, autoFilter, column);
					}
					else
					{
						var range = sort.Range;
						// Reads filter data from rows Row to Row2 of this column, with
						// Int32.MaxValue passed as the count limit.
						filterData = AutoFilterColumn.GetFilterData(worksheet, column, range.Row, range.Row2, Int32.MaxValue, true);
					}

					dataInfos.Add(filterData);
					columns.Add(new Tuple<int, string>(column, columnLabel));
				}
			}
			else if (domainOwner is GrapeCity.Spreadsheet.AutoFilter)
			{
				var autoFilterOwner = (GrapeCity.Spreadsheet.AutoFilter) domainOwner;
				var domain = ((AutoFilterAdapter) domainOwner).Domain;
				this.sheetView = domain.SheetView;
				var cellRange = new CellRange(sort.Range);
				int rowHeader = autoFilterOwner.Range.Row;
				for (int i = 0; i < cellRange.ColumnCount; i++)
				{
					int column = i + cellRange.Column;
					var columnLabel = rowHeader == -1 ? null : this.sheetView.GetText(rowHeader, column);
					if (string.IsNullOrEmpty(columnLabel))
					{
						// An AutoFilter that belongs to a Table falls back to the prefix plus the
						// column number; any other AutoFilter uses the sheet's column-header text.
						if (autoFilterOwner.Container is GrapeCity.Spreadsheet.Table)
						{
							columnLabel = SpreadResources.ResourceStrings2.GetString("Table.ColumnNamePrefix") + " " + column;
						}
						else
						{
							columnLabel = FilterHelpers.GetColumnHeaderText(this.sheetView, column);
						}
					}

					FilterData filterData = ResourceStrings3.GetFilterData(this.sheetView, autoFilterOwner, column);
					dataInfos.Add(filterData);
					columns.Add(new Tuple<int, string>(column, columnLabel));
				}
			}
			else if (domainOwner is GrapeCity.Spreadsheet.Table)
			{
				var tableContainer = (TableHandle) domainOwner;
				TableView tableView = tableContainer.TableView;
				CellRange datatable = tableView.DataRange;
				this.sheetView = ((SpreadWorksheet2) GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(tableContainer)).SheetView;
				for (int i = 0, count = tableView.TableColumns.Count; i < count; i++)
				{
					columns.Add(new Tuple<int, string>(i + datatable.Column, tableView.TableColumns[i].Name));
					FilterData filterData = ResourceStrings3.GetFilterData(this.sheetView, tableContainer.AutoFilter, tableView.DataRange.Column + i);
					dataInfos.Add(filterData);
				}
				tableHeader = tableView.HeaderRowVisible;
			}
			this.sortFieldCount = source.SortFields.Count;
			this.dataInfos = dataInfos;
			this.columns = columns.ToArray();
			this.sort = sort;

			// From here on the order matters: controls must exist before the checkbox is set and
			// the items are created, and InitLocalizedText must set resourceManager before
			// UpdateLevelLabels reads it.
			this.InitializeComponent();
			this.cbMyDataHasHeader.Checked = tableHeader;
			this.InitSortItems();
			this.InitLocalizedText();
			this.UpdateLevelLabels();
			this.UpdateButtonImages();
		}

		/// <summary>
		/// Takes ready-made columns and filter data and opens with maxSortCount levels read from
		/// the given sort; deferApply keeps its default of true.
		/// </summary>
		public SortingForm(List<FilterData> dataInfos, Tuple<int, string>[] columns, GrapeCity.Spreadsheet.Sort sort, bool headerChecked, SheetView sheetView, int maxSortCount)
			: this()
		{
			this.sortFieldCount = maxSortCount;
			this.dataInfos = dataInfos;
			this.columns = columns;
			this.sort = sort;
			this.sheetView = sheetView;

			this.InitializeComponent();
			this.cbMyDataHasHeader.Checked = headerChecked;
			this.InitSortItems();
			this.InitLocalizedText();
			this.UpdateLevelLabels();
			this.UpdateButtonImages();
		}

		/// <summary>
		/// Win32 call used by HasVerticalScroll to read a window's style bits.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		/// <summary>
		/// Win32 SendMessage, used here only to send WM_SETREDRAW.
		/// </summary>
		[DllImport("user32.dll", SetLastError = false)]
		public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, Int32 lParam);

		/// <summary>
		/// Sets the captions and tooltips from the resource strings; resourceManager is assigned
		/// here on first use and then reused by UpdateLevelLabels.
		/// </summary>
		private void InitLocalizedText()
		{
			if (this.resourceManager == null)
				this.resourceManager = SpreadResources.ResourceStrings2;

			this.btAddLevel.Text = this.resourceManager.GetString("SortingForm.btAddLevel");
			this.btDeleteLevel.Text = this.resourceManager.GetString("SortingForm.btDeleteLevel");
			this.btCopyLevel.Text = this.resourceManager.GetString("SortingForm.btCopyLevel");
			this.btOk.Text = this.resourceManager.GetString("SortingForm.btOk");
			this.btCancel.Text = this.resourceManager.GetString("SortingForm.btCancel");
			this.cbMyDataHasHeader.Text = this.resourceManager.GetString("SortingForm.cbMyDataHasHeader");
			this.lblSortBy.Text = this.resourceManager.GetString("SortingForm.Column");
			this.lblSortOn.Text = this.resourceManager.GetString("SortingForm.SortOn");
			this.lblOrder.Text = this.resourceManager.GetString("SortingForm.Order");
			this.Text = this.resourceManager.GetString("SortingForm.Text");
			this.toolTip.SetToolTip(this.btMoveUp, this.resourceManager.GetString("SortingForm.MoveUp"));
			this.toolTip.SetToolTip(this.btMoveDown, this.resourceManager.GetString("SortingForm.MoveDown"));
		}

		/// <summary>
		/// Squares the arrow buttons to the height of Add Level once the layout has settled and the
		/// form is visible.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.btMoveUp.Size = this.btMoveDown.Size = new Size(this.btAddLevel.Height, this.btAddLevel.Height);
		}

		/// <summary>
		/// Adds each level to the sort in display order, stopping at the first level whose
		/// ApplySort returns false so that OK can abort; every child of pnSortInfo is taken to be a
		/// SortingItemControl.
		/// </summary>
		private bool FillSort(GrapeCity.Spreadsheet.Sort sort)
		{
			foreach (Control control in this.pnSortInfo.Controls)
			{
				if (!((SortingItemControl)control).ApplySort(sort))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The first level is labelled with the SortBy string and every later one with the ThenBy
		/// string; must run again after any reorder, add or delete.
		/// </summary>
		private void UpdateLevelLabels()
		{
			for (var index = 0; index < this.pnSortInfo.Controls.Count; ++index)
			{
				var control = this.pnSortInfo.Controls[index] as SortingItemControl;
				if (control != null)
				{
					if (index > 0)
						control.LabelText = resourceManager.GetString("SortingForm.ThenBy");
					else
						control.LabelText = resourceManager.GetString("SortingForm.SortBy");
				}
			}
		}

		/// <summary>
		/// The images are loaded again at the current scale, so earlier bitmaps are disposed before
		/// they are replaced.
		/// </summary>
		private void UpdateButtonImages()
		{
			// The icons are embedded resources of the grid assembly (this form's),
			// loaded at the current scale; old images are disposed first because each rescale
			// replaces them.
			Assembly assembly = typeof(SortingForm).Assembly;
			if (this.btAddLevel.Image != null)
				this.btAddLevel.Image.Dispose();
			if (this.btDeleteLevel.Image != null)
				this.btDeleteLevel.Image.Dispose();
			if (this.btCopyLevel.Image != null)
				this.btCopyLevel.Image.Dispose();
			this.btAddLevel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btAddLevel.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Spread.Table.Icons.AddLevel.png", this.scaleFactor);
			this.btAddLevel.ImageAlign = ContentAlignment.MiddleLeft;
			this.btDeleteLevel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btDeleteLevel.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Spread.Table.Icons.DeleteLevel.png", this.scaleFactor);
			this.btDeleteLevel.ImageAlign = ContentAlignment.MiddleLeft;
			this.btCopyLevel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btCopyLevel.Image = DPIUtils.GetBitmap(assembly, "FarPoint.Win.Spread.Table.Icons.CopyLevel.png", this.scaleFactor);
			this.btCopyLevel.ImageAlign = ContentAlignment.MiddleLeft;
		}

		/// <summary>
		/// Runs when the form is DPI-scaled; a new width factor reloads the icons, but only once
		/// the buttons exist.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			if (this.scaleFactor != factor.Width)
			{
				this.scaleFactor = factor.Width;
				if (this.btAddLevel != null)
					this.UpdateButtonImages();
			}
		}

		/// <summary>
		/// An empty probe level measures the width one level needs; the form's minimum width is
		/// raised to fit it, and when there are no saved fields the probe becomes the single empty
		/// level.
		/// </summary>
		private void InitSortItems()
		{
			SortingItemControl selectedItem = null;
			SortingItemControl item = new SortingItemControl(this.columns, this.dataInfos, null, null, this.sheetView);
			int preferredWidth = item.PreferredSize.Width + this.tblMain.Margin.Left + this.tblMain.Margin.Right;
			if (preferredWidth != this.ClientSize.Width)
			{
				int minWidth = Math.Max(preferredWidth, this.ClientSize.Width);
				MinimumSize = new System.Drawing.Size(minWidth, MinimumSize.Height);
				pnSortInfo.Width = pnSortInfoMainLayout.ClientSize.Width - pnSortInfo.Margin.Left - pnSortInfo.Margin.Right;
			}
			// One level per existing sort field, each wired to the form's click, resize,
			// navigation and drop-down handlers; their locations are set again by LayoutSortItems
			// below.
			if (this.sortFieldCount > 0)
			{
				int top = 0;
				for (int index = 0; index < this.sortFieldCount; ++index)
				{
					item = new SortingItemControl(this.columns, this.dataInfos, this.sort, ((ISort)this.sort).SortFields[index], this.sheetView);
					item.Click += new EventHandler(OnSortItemClick);
					item.SizeChanged += new EventHandler(OnSortItemSizeChanged);
					item.NavigationRequested += new SortingItemControl.NavigationHandler(OnNavigationRequested);
					item.DropDownOpening += new SortingItemControl.DropDownHandler(OnSortItemDropDownOpening);
					item.Location = new System.Drawing.Point(0, top + item.GetPreferredHeight());
					this.pnSortInfo.Controls.Add(item);
					top += item.Height;
				}
				selectedItem = (SortingItemControl) this.pnSortInfo.Controls[0];
			}
			else
			{
				item.Location = new System.Drawing.Point(0, 0);
				item.Click += new EventHandler(OnSortItemClick);
				item.SizeChanged += new EventHandler(OnSortItemSizeChanged);
				item.NavigationRequested += new SortingItemControl.NavigationHandler(OnNavigationRequested);
				item.DropDownOpening += new SortingItemControl.DropDownHandler(OnSortItemDropDownOpening);
				this.pnSortInfo.Controls.Add(item);
				selectedItem = item;
			}
			this.LayoutSortItems();
			// The first level starts selected, drawn in the Control colour rather than Highlight.
			this.SelectedSortField = selectedItem;
			if (this.SelectedSortField != null)
			{
				this.SelectedSortField.BackColor = SystemColors.Control;
			}
		}

		private void InsertSortItem(SortingItemControl item)
		{
			this.AddSortItem(item, true);
		}

		/// <summary>
		/// Rebuilds the level list with the new item either appended or, when a level is selected
		/// and afterSelected is true, placed right after it. Example: levels A, B, C with B
		/// selected give A, B, new, C.
		/// </summary>
		private void AddSortItem(SortingItemControl item, bool afterSelected)
		{
			Control[] controlArray = new Control[this.pnSortInfo.Controls.Count + 1];
			int index1 = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
			// Takes the panel width so the new item matches the levels already shown.
			item.Width = this.pnSortInfo.ClientSize.Width;
			if (this.SelectedSortField == null || !afterSelected)
			{
				this.pnSortInfo.Controls.CopyTo(controlArray, 0);
				this.pnSortInfo.Controls.Clear();
				controlArray[controlArray.Length - 1] = item;
				this.pnSortInfo.Controls.AddRange(controlArray);
			}
			else
			{
				for (int index2 = 0; index2 <= index1; ++index2)
					controlArray[index2] = this.pnSortInfo.Controls[index2];
				controlArray[index1 + 1] = item;
				for (int index2 = index1 + 1; index2 < this.pnSortInfo.Controls.Count; ++index2)
					controlArray[index2 + 1] = this.pnSortInfo.Controls[index2];
				this.pnSortInfo.Controls.Clear();
				this.pnSortInfo.Controls.AddRange(controlArray);
			}
			this.SelectedSortField = item;
			this.SelectedSortField.BackColor = SystemColors.Control;
			// Restacks every level by its preferred height so the inserted one pushes the rest
			// down.
			int y = 0;
			for (int index2 = 0; index2 < this.pnSortInfo.Controls.Count; ++index2)
			{
				this.pnSortInfo.Controls[index2].Location = new System.Drawing.Point(0, y);
				y += ((SortingItemControl) this.pnSortInfo.Controls[index2]).GetPreferredHeight();
			}
			this.UpdateScrollLayout();
			this.UpdateButtonStates();
			this.UpdateLevelLabels();
			this.SelectedSortField = item;
			this.SelectedSortField.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Scrolls only when the list can scroll and the selected level starts above the visible
		/// area; the offset is the sum of the preferred heights of the levels above it, e.g. 25 +
		/// 25 = 50 for the third level when each is 25 high.
		/// </summary>
		internal void ScrollSelectedIntoView()
		{
			if (this.pnSortInfo.VerticalScroll.Enabled)
			{
				int index = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
				int num = 0;
				for (int index1 = 0; index1 < index; ++index1)
					num += ((SortingItemControl) this.pnSortInfo.Controls[index1]).GetPreferredHeight();
				if (this.pnSortInfo.VerticalScroll.Value > this.pnSortInfo.Controls[index].Location.Y)
					this.pnSortInfo.VerticalScroll.Value = num;
				this.SelectedSortField.Focus();
			}
		}

		/// <summary>
		/// With no levels only Add works; otherwise Move Up is disabled on the first level and Move
		/// Down on the last, so one level disables both.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (this.pnSortInfo.Controls.Count == 0)
			{
				this.btDeleteLevel.Enabled = false;
				this.btCopyLevel.Enabled = false;
				this.btMoveDown.Enabled = false;
				this.btMoveUp.Enabled = false;
			}
			else
			{
				this.btDeleteLevel.Enabled = true;
				this.btCopyLevel.Enabled = true;
				this.btMoveDown.Enabled = true;
				this.btMoveUp.Enabled = true;
				if (this.pnSortInfo.Controls.Count >= 1)
				{
					if (this.pnSortInfo.Controls.IndexOf(this.SelectedSortField) == 0)
						this.btMoveUp.Enabled = false;
					if (this.pnSortInfo.Controls.IndexOf(this.SelectedSortField) == this.pnSortInfo.Controls.Count - 1)
						this.btMoveDown.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Tab from the last enabled toolbar button goes into the selected level's "lbSortBy"
		/// control, and Shift+Tab from OK goes back to the level's order box, preferring the
		/// visible "cbOrderBy2" over "cbOrderBy1".
		/// </summary>
		protected override bool ProcessTabKey(bool forward)
		{
			if (forward)
			{
				if ((this.ActiveControl == this.btMoveDown && !this.btMoveUp.Enabled || this.ActiveControl == this.btMoveUp || (this.ActiveControl == this.btCopyLevel && !this.btMoveDown.Enabled && !this.btMoveUp.Enabled)) && this.SelectedSortField != null)
				{
					this.SelectedSortField.BackColor = SystemColors.Highlight;
					Control control = this.SelectedSortField.FindControlByName("lbSortBy");
					if (control != null)
						this.ActiveControl = control;
					return true;
				}
			}
			else if (this.ActiveControl == this.btOk && this.SelectedSortField != null)
			{
				this.SelectedSortField.BackColor = SystemColors.Control;
				Control control1 = this.SelectedSortField.FindControlByName("cbOrderBy1");
				Control control2 = this.SelectedSortField.FindControlByName("cbOrderBy2");
				if (control2 != null && control2.Visible)
					this.ActiveControl = control2;
				else if (control1 != null)
					this.ActiveControl = control1;
				return true;
			}
			return base.ProcessTabKey(forward);
		}

		/// <summary>
		/// Tests the WS_VSCROLL bit of the window style, which is set while the control is showing
		/// a vertical scrollbar.
		/// </summary>
		private bool HasVerticalScroll(Control control)
		{
			int windowLong = SortingForm.GetWindowLong(control.Handle, GWL_STYLE);
			return (windowLong & WS_VSCROLL) != 0;
		}

		/// <summary>
		/// Stacks the levels top to bottom at the panel's client width and sets the panel height to
		/// their total, so the outer auto-scroll panel knows when to scroll; the panel is narrowed
		/// by one scaled scrollbar width while the scrollbar is shown.
		/// </summary>
		private void LayoutSortItems()
		{
			if (this.isLayingOut)
				return;

			// scaleFactor can still be zero if this runs before the constructor has set it, so it
			// is derived here from the auto-scale width.
			if (scaleFactor == 0)
			{
				scaleFactor = CurrentAutoScaleDimensions.Width / 96f;
			}
			this.isLayingOut = true;
			var width = (int)Math.Round(18f * scaleFactor, MidpointRounding.AwayFromZero);
			this.pnSortInfo.Width = this.pnSortInfoMainLayout.Width - (this.HasVerticalScrollBar ? width : 0);
			int num = 0;
			foreach (Control control in this.pnSortInfo.Controls)
			{
				control.Width = this.pnSortInfo.ClientSize.Width;
				control.Location = new Point(0, num);
				num += ((SortingItemControl) control).GetPreferredHeight();
			}
			this.pnSortInfo.Height = num;
			this.isLayingOut = false;
		}

		/// <summary>
		/// Turns off repainting of the control by sending WM_SETREDRAW with false; each call must
		/// be paired with ResumeDrawing.
		/// </summary>
		public static void SuspendDrawing(Control parent)
		{
			SendMessage(parent.Handle, SortingForm.WM_SETREDRAW, false, 0);
		}

		/// <summary>
		/// Turns repainting back on and forces a repaint of what changed while it was off.
		/// </summary>
		public static void ResumeDrawing(Control parent)
		{
			SendMessage(parent.Handle, SortingForm.WM_SETREDRAW, true, 0);
			parent.Refresh();
		}

		/// <summary>
		/// Lays out twice: the first pass sets the content height that decides whether the outer
		/// panel scrolls, and the second pass uses the column width that follows from that. Drawing
		/// is suspended around both passes to avoid flicker.
		/// </summary>
		private void UpdateScrollLayout()
		{
			SuspendDrawing(this);
			this.LayoutSortItems();
			this.HasVerticalScrollBar = this.HasVerticalScroll(this.pnSortInfoMainLayout);
			this.LayoutSortItems();
			ResumeDrawing(this);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.UpdateScrollLayout();
		}

		private void OnSortItemSizeChanged(object o, EventArgs e)
		{
			this.LayoutSortItems();
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Builds a new Sort covering the whole worksheet, from (0, 0) to the last row and column,
		/// and fills it from the levels; if any level refuses, the dialog stays open.
		/// </summary>
		private void OnOkClick(object sender, EventArgs e)
		{
			SpreadWorksheet2 worksheet = this.sheetView.Worksheet;
			this.sheetView.GetFirstOwnerSpread().GetRootWorkbook();
			GrapeCity.Spreadsheet.Sort sort = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.WorkbookImpl.Factory).GetSort((GrapeCity.Spreadsheet.Worksheet)worksheet);
			sort.Range = new Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);
			bool flag = this.FillSort(sort);
			if (!flag)
				return;
			// Two levels clash when they share a column and a SortOn kind: always for Value, and
			// for Background, Foreground or Icon only when the fill, colour or icon is also equal.
			// Example: levels on columns 2, 5 and 2, all by Value, make the first level match the
			// third, so a warning names column 2's label and the dialog stays open.
			int index1 = 0;
			int index2;
			for (index1 = 0; index1 < sort.Count; ++index1)
			{
				int num = 0;
				ISortField sortField1 = ((ISort)sort).SortFields[index1];
				int key1 = sortField1.Key.Column;
				for (index2 = 0; index2 < sort.Count; ++index2)
				{
					ISortField sortField2 = ((ISort)sort).SortFields[index2];
					int key2 = sortField2.Key.Column;
					if (index1 != index2 && key1 == key2 && sortField1.SortOn == sortField2.SortOn)
					{
						if (sortField1.SortOn != SortOn.Value)
						{
							if (sortField1.SortOn != SortOn.Background || !GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToFill((IInterior)sortField1.SortOnValue).Equals(GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToFill((IInterior)sortField2.SortOnValue)))
							{
								if (sortField1.SortOn != SortOn.Foreground || !((GrapeCity.Spreadsheet.Color) sortField1.SortOnValue).Equals((GrapeCity.Spreadsheet.Color) sortField2.SortOnValue))
								{
									if (sortField1.SortOn != SortOn.Icon)
										continue;
									if (!((CfIcon) sortField1.SortOnValue).Equals((CfIcon) sortField2.SortOnValue))
										continue;
								}
							}
						}
						++num;
						break;
					}
				}
				if (num > 0)
				{
					int column = ((ISort)sort).SortFields[index1].Key.Column;
					var tuple = Array.Find(this.columns, item => item.Item1 == column);
					if (tuple != null)
					{
						MessageBox.Show(string.Format(SpreadResources.ResourceStrings2.GetString("Table.SortInfoDuplicate"), tuple.Item2), "Spread", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					return;
				}
			}

			// Only an immediate-apply dialog writes into the original sort; in both modes Sort
			// then returns the newly built sort and the dialog closes with OK.
			if (!this.deferApply && this.sort != null)
			{
				SortApplier.CopySort(this.sort, sort, true);
				((ISort)this.sort).Apply();
			}
			this.sort = sort;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Adds an empty level after the selected one, or at the end when nothing is selected, and
		/// keeps focus on the Add Level button so it can be pressed again.
		/// </summary>
		private void OnAddLevelClick(object sender, EventArgs e)
		{
			SortingItemControl item = new SortingItemControl(this.columns, this.dataInfos, null, null, this.sheetView);
			item.Click += new EventHandler(OnSortItemClick);
			item.SizeChanged += new EventHandler(OnSortItemSizeChanged);
			item.NavigationRequested += new SortingItemControl.NavigationHandler(OnNavigationRequested);
			item.DropDownOpening += new SortingItemControl.DropDownHandler(OnSortItemDropDownOpening);
			this.AddSortItem(item, true);
			this.ActiveControl = this.btAddLevel;
		}

		/// <summary>
		/// Up and Down move the selection between levels; with Ctrl they move the selected level
		/// itself. These keys are consumed at form level, so child controls don't receive them.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Up | Keys.Control:
					this.OnNavigationRequested(this, true, true);
					return true;
				case Keys.Up:
					this.OnNavigationRequested(this, true, false);
					return true;
				case Keys.Down | Keys.Control:
					this.OnNavigationRequested(this, false, true);
					return true;
				case Keys.Down:
					this.OnNavigationRequested(this, false, false);
					return true;
				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		/// <summary>
		/// With changePosition the level is moved through the move handlers and stays highlighted;
		/// without it the selection steps one level and stops at either end, e.g. Down on the last
		/// of three levels keeps index 2.
		/// </summary>
		private void OnNavigationRequested(object o, bool goUp, bool changePosition)
		{
			if (changePosition)
			{
				if (goUp)
				{
					this.OnMoveUpClick(this.btMoveUp, new System.EventArgs());
				}
				else
				{
					this.OnMoveDownClick(this.btMoveDown, new System.EventArgs());
				}
				if (this.SelectedSortField != null)
				{
					this.SelectedSortField.BackColor = SystemColors.Highlight;
				}
			}
			else
			{
				if (this.pnSortInfo.Controls.Count == 0)
					return;
				int index1 = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
				if (goUp)
				{
					this.SelectedSortField = (SortingItemControl)this.pnSortInfo.Controls[index1 > 0 ? index1 - 1 : 0];
				}
				else
				{
					index1 = index1 < this.pnSortInfo.Controls.Count - 1 ? index1 + 1 : this.pnSortInfo.Controls.Count - 1;
					this.SelectedSortField = (SortingItemControl)this.pnSortInfo.Controls[index1];
				}
				this.ScrollSelectedIntoView();
				this.UpdateButtonStates();
				this.UpdateLevelLabels();
				// Gives focus to the first child of the newly selected level.
				this.SelectedSortField.ActiveControl = this.SelectedSortField.Controls[0];
				this.SelectedSortField.ActiveControl.Focus();
				this.SelectedSortField.BackColor = SystemColors.Highlight;
			}
		}

		/// <summary>
		/// Unhooks the handlers before removing the selected level, then selects the level that
		/// took its place, or the one before it, or the only one left; once none remain the
		/// selection is null.
		/// </summary>
		private void OnDeleteLevelClick(object sender, EventArgs e)
		{
			if (this.pnSortInfo.Controls.Count > 0)
			{
				int index = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
				this.SelectedSortField.Click -= new EventHandler(OnSortItemClick);
				this.SelectedSortField.SizeChanged -= new EventHandler(OnSortItemSizeChanged);
				this.SelectedSortField.NavigationRequested -= new SortingItemControl.NavigationHandler(OnNavigationRequested);
				this.SelectedSortField.DropDownOpening -= new SortingItemControl.DropDownHandler(OnSortItemDropDownOpening);
				this.pnSortInfo.Controls.Remove(this.SelectedSortField);
				if (this.pnSortInfo.Controls.Count > index)
					this.SelectedSortField = (SortingItemControl) this.pnSortInfo.Controls[index];
				else if (index > 1)
					this.SelectedSortField = (SortingItemControl) this.pnSortInfo.Controls[index - 1];
				else if (this.pnSortInfo.Controls.Count == 1)
					this.SelectedSortField = (SortingItemControl) this.pnSortInfo.Controls[0];
				this.SelectedSortField.BackColor = SystemColors.Control;
				if (this.pnSortInfo.Controls.Count == 0)
					this.SelectedSortField = null;
			}

			this.UpdateScrollLayout();
			this.UpdateButtonStates();
			this.UpdateLevelLabels();

			// Restacks the remaining levels so no gap is left where the deleted one was.
			int y = 0;
			for (int index = 0; index < this.pnSortInfo.Controls.Count; ++index)
			{
				this.pnSortInfo.Controls[index].Location = new Point(0, y);
				y += ((SortingItemControl) this.pnSortInfo.Controls[index]).GetPreferredHeight();
			}
			if (this.SelectedSortField != null)
				this.SelectedSortField.Focus();
		}

		/// <summary>
		/// Copies the selected level with the SortingItemControl copy constructor and inserts the
		/// copy right after it; there must be a selected level.
		/// </summary>
		private void OnCopyLevelClick(object sender, EventArgs e)
		{
			SortingItemControl item = new SortingItemControl(this.SelectedSortField);
			item.Click += new EventHandler(OnSortItemClick);
			item.SizeChanged += new EventHandler(OnSortItemSizeChanged);
			item.NavigationRequested += new SortingItemControl.NavigationHandler(OnNavigationRequested);
			item.DropDownOpening += new SortingItemControl.DropDownHandler(OnSortItemDropDownOpening);
			this.InsertSortItem(item);
			this.ActiveControl = this.btCopyLevel;
			this.UpdateLevelLabels();
		}

		/// <summary>
		/// Swaps the selected level with the one above by rebuilding the control order, e.g. A, B,
		/// C, D with C selected become A, C, B, D; the selection stays on the moved level.
		/// </summary>
		private void OnMoveUpClick(object sender, EventArgs e)
		{
			int index1 = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
			if (index1 <= 0)
				return;
			Control[] controlArray = new Control[this.pnSortInfo.Controls.Count];
			for (int index2 = 0; index2 < index1 - 1; ++index2)
				controlArray[index2] = this.pnSortInfo.Controls[index2];
			controlArray[index1 - 1] = this.pnSortInfo.Controls[index1];
			controlArray[index1] = this.pnSortInfo.Controls[index1 - 1];
			for (int index2 = index1 + 1; index2 < this.pnSortInfo.Controls.Count; ++index2)
				controlArray[index2] = this.pnSortInfo.Controls[index2];
			this.pnSortInfo.Controls.Clear();
			this.pnSortInfo.Controls.AddRange(controlArray);
			int num = 0;
			for (int index2 = 0; index2 < this.pnSortInfo.Controls.Count; ++index2)
			{
				this.pnSortInfo.Controls[index2].Location = new Point(0, num);
				num += ((SortingItemControl) this.pnSortInfo.Controls[index2]).GetPreferredHeight();
			}
			this.SelectedSortField.BackColor = SystemColors.Control;
			this.UpdateButtonStates();
			this.UpdateLevelLabels();
		}

		/// <summary>
		/// Mirror of OnMoveUpClick: swaps the selected level with the one below, and does nothing
		/// on the last level or when no level is selected.
		/// </summary>
		private void OnMoveDownClick(object sender, EventArgs e)
		{
			int index1 = this.pnSortInfo.Controls.IndexOf(this.SelectedSortField);
			if (index1 >= this.pnSortInfo.Controls.Count - 1 || index1 < 0)
				return;
			Control[] controlArray = new Control[this.pnSortInfo.Controls.Count];
			for (int index2 = 0; index2 < index1; ++index2)
				controlArray[index2] = this.pnSortInfo.Controls[index2];
			controlArray[index1] = this.pnSortInfo.Controls[index1 + 1];
			controlArray[index1 + 1] = this.pnSortInfo.Controls[index1];
			for (int index2 = index1 + 2; index2 < this.pnSortInfo.Controls.Count; ++index2)
				controlArray[index2] = this.pnSortInfo.Controls[index2];
			this.pnSortInfo.Controls.Clear();
			this.pnSortInfo.Controls.AddRange(controlArray);
			int num = 0;
			for (int index2 = 0; index2 < this.pnSortInfo.Controls.Count; ++index2)
			{
				this.pnSortInfo.Controls[index2].Location = new Point(0, num);
				num += ((SortingItemControl) this.pnSortInfo.Controls[index2]).GetPreferredHeight();
			}
			this.SelectedSortField.BackColor = SystemColors.Control;
			this.UpdateButtonStates();
			this.UpdateLevelLabels();
		}

		/// <summary>
		/// A click selects the level and paints it with the highlight colour.
		/// </summary>
		private void OnSortItemClick(object sender, EventArgs e)
		{
			this.SelectedSortField = (SortingItemControl) sender;
			this.SelectedSortField.BackColor = SystemColors.Highlight;
			this.UpdateButtonStates();
		}

		/// <summary>
		/// Opening a drop-down in a level selects it but paints it in the Control colour rather
		/// than the highlight.
		/// </summary>
		private void OnSortItemDropDownOpening(object sender)
		{
			this.SelectedSortField = (SortingItemControl) sender;
			this.SelectedSortField.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Disposes the designer container when there is one, then the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: a toolbar row, a bordered grid of column headers above the scrolling
		/// level list, and OK and Cancel in the bottom row. The header checkbox starts hidden, but
		/// the constructors still set its Checked state; the 96 DPI auto-scale base makes
		/// ScaleControl receive the DPI ratio.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSortOn = new System.Windows.Forms.Label();
			this.lblSortBy = new System.Windows.Forms.Label();
			this.lblOrder = new System.Windows.Forms.Label();
			this.tblMain = new System.Windows.Forms.TableLayoutPanel();
			this.tblGridView = new System.Windows.Forms.TableLayoutPanel();
			this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btMoveUp = new System.Windows.Forms.Button();
			this.btMoveDown = new System.Windows.Forms.Button();
			this.cbMyDataHasHeader = new System.Windows.Forms.CheckBox();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.pnSortInfoMainLayout = new AutoScrollFlowPanel();
			this.pnSortInfo = new System.Windows.Forms.Panel();
			this.btCopyLevel = new DropDownPickerButton();
			this.btDeleteLevel = new DropDownPickerButton();
			this.btAddLevel = new DropDownPickerButton();
			this.tblGridView.SuspendLayout();
			this.tblMain.SuspendLayout();
			this.tblButtons.SuspendLayout();
			this.pnSortInfoMainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSortBy
			// 
			this.lblSortBy.AutoSize = true;
			this.lblSortBy.MinimumSize = new System.Drawing.Size(0, 17);
			this.lblSortBy.Name = "lblSortBy";
			this.lblSortBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblSortBy.Dock = DockStyle.Bottom;
			// 
			// lblSortOn
			// 
			this.lblSortOn.AutoSize = true;
			this.lblSortOn.MinimumSize = new System.Drawing.Size(0, 17);
			this.lblSortOn.Name = "lblSortOn";
			this.lblSortOn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblSortOn.Dock = DockStyle.Bottom;
			// 
			// lblOrder
			// 
			this.lblOrder.AutoSize = true;
			this.lblOrder.MinimumSize = new System.Drawing.Size(0, 17);
			this.lblOrder.Name = "lblOrder";
			this.lblOrder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.lblOrder.Dock = DockStyle.Bottom;
			// 
			// btMoveUp
			// 
			this.btMoveUp.Location = new System.Drawing.Point(297, 7);
			this.btMoveUp.Anchor = AnchorStyles.None;
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(25, 25);
			this.btMoveUp.TabIndex = 4;
			this.btMoveUp.Text = "▲";
			this.btMoveUp.UseVisualStyleBackColor = true;
			this.btMoveUp.Click += new System.EventHandler(this.OnMoveUpClick);
			// 
			// btMoveDown
			// 
			this.btMoveDown.Location = new System.Drawing.Point(327, 7);
			this.btMoveDown.Anchor = AnchorStyles.None;
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(25, 25);
			this.btMoveDown.TabIndex = 3;
			this.btMoveDown.Text = "▼";
			this.btMoveDown.UseVisualStyleBackColor = true;
			this.btMoveDown.Click += new System.EventHandler(this.OnMoveDownClick);
			// 
			// cbMyDataHasHeader
			// 
			this.cbMyDataHasHeader.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbMyDataHasHeader.AutoSize = true;
			this.cbMyDataHasHeader.Location = new System.Drawing.Point(455, 11);
			this.cbMyDataHasHeader.Name = "cbMyDataHasHeader";
			this.cbMyDataHasHeader.Size = new System.Drawing.Size(125, 17);
			this.cbMyDataHasHeader.TabIndex = 6;
			this.cbMyDataHasHeader.Text = "My data has &headers";
			this.cbMyDataHasHeader.UseVisualStyleBackColor = true;
			this.cbMyDataHasHeader.Visible = false;
			// 
			// btOk
			// 
			this.btOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btOk.Location = new System.Drawing.Point(407, 205);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(83, 25);
			this.btOk.TabIndex = 9;
			this.btOk.Text = "&Ok";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new System.EventHandler(this.OnOkClick);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(496, 205);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(83, 25);
			this.btCancel.TabIndex = 10;
			this.btCancel.Text = "C&ancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// pnSortInfoMainLayout
			// 
			this.pnSortInfoMainLayout.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.pnSortInfoMainLayout.AutoScroll = true;
			this.pnSortInfoMainLayout.BackColor = System.Drawing.SystemColors.Window;
			this.pnSortInfoMainLayout.Controls.Add(this.pnSortInfo);
			this.pnSortInfoMainLayout.Margin = new System.Windows.Forms.Padding(0);
			this.pnSortInfoMainLayout.Name = "pnSortInfoMainLayout";
			this.pnSortInfoMainLayout.Size = new System.Drawing.Size(572, 162);
			this.pnSortInfoMainLayout.TabIndex = 8;
			// 
			// pnSortInfo
			// 
			this.pnSortInfo.BackColor = System.Drawing.SystemColors.Window;
			this.pnSortInfo.Location = new System.Drawing.Point(0, 0);
			this.pnSortInfo.Margin = new System.Windows.Forms.Padding(0);
			this.pnSortInfo.Name = "pnSortInfo";
			this.pnSortInfo.Size = new System.Drawing.Size(572, 162);
			this.pnSortInfo.TabIndex = 8;
			// 
			// btCopyLevel
			// 
			this.btCopyLevel.AutoSize = true;

			this.btCopyLevel.Location = new System.Drawing.Point(200, 7);
			this.btCopyLevel.Name = "btCopyLevel";
			this.btCopyLevel.Size = new System.Drawing.Size(95, 25);
			this.btCopyLevel.TabIndex = 2;
			this.btCopyLevel.Text = "&Copy Level";
			this.btCopyLevel.UseVisualStyleBackColor = true;
			this.btCopyLevel.Padding = new Padding(3, 0, 3, 0);
			this.btCopyLevel.Click += new System.EventHandler(this.OnCopyLevelClick);
			// 
			// btDeleteLevel
			// 
			this.btDeleteLevel.AutoSize = true;
			this.btDeleteLevel.Location = new System.Drawing.Point(103, 7);
			this.btDeleteLevel.Name = "btDeleteLevel";
			this.btDeleteLevel.Size = new System.Drawing.Size(93, 25);
			this.btDeleteLevel.TabIndex = 1;
			this.btDeleteLevel.Text = "&Delete Level";
			this.btDeleteLevel.UseVisualStyleBackColor = true;
			this.btDeleteLevel.Padding = new Padding(3, 0, 3, 0);
			this.btDeleteLevel.Click += new System.EventHandler(this.OnDeleteLevelClick);
			// 
			// btAddLevel
			// 
			this.btAddLevel.AutoSize = true;
			this.btAddLevel.Location = new System.Drawing.Point(6, 7);
			this.btAddLevel.Name = "btAddLevel";
			this.btAddLevel.Size = new System.Drawing.Size(93, 25);
			this.btAddLevel.TabIndex = 0;
			this.btAddLevel.Text = "&Add Level";
			this.btAddLevel.UseVisualStyleBackColor = true;
			this.btAddLevel.Padding = new Padding(3, 0, 3, 0);
			this.btAddLevel.Click += new System.EventHandler(this.OnAddLevelClick);
			// 
			// tblButtons
			// 
			this.tblButtons.Padding = new Padding(3, 0, 3, 0);
			this.tblButtons.Dock = DockStyle.Top;

			this.tblButtons.AutoSize = true;
			this.tblButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblButtons.ColumnCount = 7;
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.Name = "tblButtons";
			this.tblButtons.Controls.Add(this.btAddLevel, 0, 0);
			this.tblButtons.Controls.Add(this.btDeleteLevel, 1, 0);
			this.tblButtons.Controls.Add(this.btCopyLevel, 2, 0);
			this.tblButtons.Controls.Add(this.btMoveUp, 3, 0);
			this.tblButtons.Controls.Add(this.btMoveDown, 4, 0);
			this.tblButtons.Controls.Add(this.cbMyDataHasHeader, 6, 0);
			this.tblButtons.RowCount = 1;
			this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			// 
			// tblMain
			// 
			this.tblMain.Dock = DockStyle.Fill;

			this.tblMain.AutoSize = true;
			this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tblMain.ColumnCount = 3;
			this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblMain.Name = "tblMain";
			this.tblMain.Controls.Add(this.tblButtons, 0, 0);
			this.tblMain.Controls.Add(this.tblGridView, 0, 1);
			this.tblMain.Controls.Add(this.btOk, 1, 2);
			this.tblMain.Controls.Add(this.btCancel, 2, 2);
			this.tblMain.SetColumnSpan(this.tblButtons, 3);
			this.tblMain.SetColumnSpan(this.tblGridView, 3);
			this.tblMain.RowCount = 3;
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			// 
			// tblGridView
			// 
			this.tblGridView.Dock = DockStyle.Fill;
			this.tblGridView.AutoSize = true;
			this.tblGridView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tblGridView.ColumnCount = 3;
			this.tblGridView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
			this.tblGridView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tblGridView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37F));
			this.tblGridView.Name = "tblGridView";
			this.tblGridView.Controls.Add(this.lblSortBy, 0, 0);
			this.tblGridView.Controls.Add(this.lblSortOn, 1, 0);
			this.tblGridView.Controls.Add(this.lblOrder, 2, 0);
			this.tblGridView.Controls.Add(this.pnSortInfoMainLayout, 0, 1);
			this.tblGridView.SetColumnSpan(this.pnSortInfoMainLayout, 3);
			this.tblGridView.RowCount = 2;
			this.tblGridView.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblGridView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblGridView.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			this.tblGridView.BackColor = SystemColors.Window;
			// 
			// SortingForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btCancel;
			this.Controls.Add(this.tblMain);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(547, 275);
			this.Name = "SortingForm";
			this.ShowIcon = false;
			this.Text = "Sort";
			this.tblButtons.ResumeLayout(false);
			this.tblButtons.PerformLayout();
			this.pnSortInfoMainLayout.ResumeLayout(false);
			this.pnSortInfoMainLayout.PerformLayout();
			this.tblGridView.ResumeLayout(false);
			this.tblGridView.PerformLayout();
			this.tblMain.ResumeLayout(false);
			this.tblMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}


	}
}
