/*
 * Shows every custom name in the spreadsheet in a sortable, filterable list and lets the user edit
 * a name's formula inline, delete names, or open a separate edit form for new and existing names.
 * BuildNameTable gathers workbook-level names, sheet-level names from each displayed worksheet,
 * and table names into one DataTable. RefreshList turns that table into list items, minus any rows
 * FilterList marks as excluded. The selected item's key in selectedKey and the dirty flag
 * isRefersToDirty are shared by the selection, filter, edit and close paths. ConfirmPendingChanges
 * must run before anything that would discard an edited formula, and it reports the outcome
 * through changesResolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Slicers;

namespace FarPoint.Win.Spread
{
	internal class NameManagerForm : ModelessFormBase
	{
		/// <summary>
		/// InitializeComponent must run first because every later step uses the controls it
		/// creates. IsModelessFormShowing is set on the root workbook here and cleared again in
		/// OnClosed. The list starts sorted ascending on the name column. currentScale is the
		/// form's auto-scale width over 96, the design DPI set in InitializeComponent; for example,
		/// 144 gives 1.5. UpdateImages then loads icons at that scale.
		/// </summary>
		public NameManagerForm(RalraNo ralraNo) : base(ralraNo)
		{
			this.ralraNo = ralraNo;
			this.InitializeComponent();
			this.spread.GetRootWorkbook().IsModelessFormShowing = true;
			this.useStartSheetReferenceStyle = true;
			this.listViewSorter.SortColumn = 0;
			this.listViewSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			this.nameListView.ListViewItemSorter = this.listViewSorter;
			this.filterButton.ItemClicked += this.OnFilterItemClicked;
			this.BuildFilterMenu();
			this.LoadStrings();
			this.filterButton.ImageAlign = ContentAlignment.TopRight;
			this.InitializeColumns();
			base.visibleWhenDisableControlList.Add(this.cancelButton);
			base.visibleWhenDisableControlList.Add(this.updateButton);
			base.HelpButton = false;
			this.currentScale = (base.CurrentAutoScaleDimensions.Width / 96f);
			this.UpdateImages();
		}

		/// <summary>
		/// A name counts as belonging to a slicer when this collection returns a cache for it. Such
		/// names cannot be deleted or edited inline, and their RefersTo cell is left blank.
		/// </summary>
		private ISlicerCaches SlicerCaches
		{
			get
			{
				return spread.AsWorkbook().SlicerCaches;
			}
		}

		/// <summary>
		/// Clearing ActiveTextBox means that a later CompactMode property change has no stale text
		/// box to focus.
		/// </summary>
		internal override void OnBoxLeft()
		{
			base.OnBoxLeft();
			ActiveTextBox = null;
		}

		/// <summary>
		/// Built on first use. Image index 0 is the defined-name icon and index 1 is the table
		/// icon. RefreshList, CanDeleteSelection, OnSelectedIndexChanged and OnEditClick all treat
		/// ImageIndex == 1 as "this item is a table".
		/// </summary>
		private MultiScalingImageListResourcesManager ImageListManager
		{
			get
			{
				if (this.imageListManager == null)
				{
					this.imageListManager = new MultiScalingImageListResourcesManager(new Size(15, 11), false);
					this.imageListManager.AddImage(typeof(NameManagerForm).Assembly, "FarPoint.Win.Spread.SpreadResources.CustomName.nameIcon.png");
					this.imageListManager.AddImage(typeof(NameManagerForm).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.TableNameIcon.png");
				}
				return this.imageListManager;
			}
		}

		/// <summary>
		/// A user drag discards the remembered text box height (-1), so AdjustRefersToLayout refits
		/// the text box to the new lower panel. Moves caused by a form resize or by the layout
		/// routine itself are ignored, so they cannot reset that height.
		/// </summary>
		private void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			if (this.isResizing || this.isAdjustingLayout)
			{
				return;
			}
			this.refersToHeight = -1;
			this.splitContainer.FixedPanel = FixedPanel.None;
			this.AdjustRefersToLayout();
		}

		/// <summary>
		/// isResizing stays true while the base resize and relayout run. Any SplitterMoved raised
		/// meanwhile is then ignored by OnSplitterMoved.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			this.isResizing = true;
			base.OnSizeChanged(e);
			this.AdjustRefersToLayout();
			this.isResizing = false;
		}

		/// <summary>
		/// Sizes the multiline formula box and places the splitter so the box, label and margin fit
		/// under the list. The list panel must keep at least Panel1MinSize. isAdjustingLayout
		/// blocks re-entry, because setting SplitterDistance raises SplitterMoved. The routine does
		/// nothing while the container has zero height, for example before it is laid out.
		/// </summary>
		private void AdjustRefersToLayout()
		{
			if (this.refersToTextBox == null || !this.refersToTextBox.MultilineEnabled || this.isAdjustingLayout)
			{
				return;
			}
			if (this.splitContainer.DisplayRectangle.Height == 0)
			{
				return;
			}
			this.isAdjustingLayout = true;
			int lineHeight;
			// Each pass tries a text box height. When the list panel would shrink below its
			// minimum, the height is cut by one text line and the loop retries while more than one
			// line remains. Example: container 330, box 60, splitter 4, label 15 and margin 9 give
			// a splitter distance of 242, which is at least 100, so the loop stops.
			do
			{
				int num;
				// The remembered height is reused only while the splitter still respects the
				// list's minimum. Otherwise the box is sized to fill the lower panel minus the
				// label and a 9-pixel margin scaled for DPI.
				if (this.refersToHeight > -1 && this.splitContainer.SplitterDistance >= this.splitContainer.Panel1MinSize)
				{
					num = this.refersToHeight;
				}
				else
				{
					num = this.splitContainer.Panel2.DisplayRectangle.Height - this.refersToLabel.Height - (int)(9f * DPIUtils.ScaleFactor);
				}
				int heightByLines = num;
				// The text box picks the height it can actually take for the requested value, and
				// that height becomes the remembered one.
				this.refersToTextBox.Height = this.refersToTextBox.GetHeightForWidth(heightByLines);
				this.refersToHeight = this.refersToTextBox.Height;
				int num2 = this.splitContainer.DisplayRectangle.Height - this.refersToTextBox.Size.Height - this.splitContainer.SplitterWidth - this.refersToLabel.Height - (int)(9f * DPIUtils.ScaleFactor);
				if (num2 >= this.splitContainer.Panel1MinSize)
				{
					this.splitContainer.SplitterDistance = num2;
					break;
				}
				// Runs only when the list would be too short. Shrinking by one measured line lets
				// the next pass try a smaller box.
				lineHeight = NativeMethods.MeasureLineHeight(this.refersToTextBox.TextBox);
				this.refersToHeight -= lineHeight;
			}
			while (this.refersToHeight > lineHeight);
			this.isAdjustingLayout = false;
		}

		/// <summary>
		/// Images are reloaded only when the horizontal scale really changes. The null check covers
		/// scaling that runs before the list view has been created.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			if (this.currentScale != factor.Width)
			{
				this.currentScale = factor.Width;
				if (this.nameListView != null)
				{
					this.UpdateImages();
				}
			}
		}

		/// <summary>
		/// Each old button image is disposed before its replacement is assigned, so repeated DPI
		/// changes do not pile up undisposed images. The list view's small and large image lists
		/// share the same scaled list.
		/// </summary>
		private void UpdateImages()
		{
			Assembly executingAssembly = typeof(NameManagerForm).Assembly;
			this.nameListView.SmallImageList = this.ImageListManager.GetImageList(this.currentScale);
			this.nameListView.LargeImageList = this.nameListView.SmallImageList;
			if (this.updateButton != null)
			{
				if (this.updateButton.Image != null)
				{
					this.updateButton.Image.Dispose();
				}
				this.updateButton.Image = DPIUtils.GetImage(executingAssembly, "FarPoint.Win.Spread.SpreadResources.CustomName.updateIcon.gif", this.currentScale);
				this.updateButton.BackgroundImageLayout = ImageLayout.Stretch;
			}
			if (this.filterButton != null)
			{
				if (this.filterButton.Image != null)
				{
					this.filterButton.Image.Dispose();
				}
				this.filterButton.Image = DPIUtils.GetImage(executingAssembly, "FarPoint.Win.Spread.SpreadResources.CustomName.filterPopup1.gif", this.currentScale);
			}
			if (this.cancelButton != null)
			{
				if (this.cancelButton.Image != null)
				{
					this.cancelButton.Image.Dispose();
				}
				this.cancelButton.Image = DPIUtils.GetImage(executingAssembly, "FarPoint.Win.Spread.SpreadResources.Chart.ChartSelectDataDelete.gif", this.currentScale);
				this.cancelButton.BackgroundImageLayout = ImageLayout.Stretch;
			}
		}

		private ResourceManager StringResources
		{
			get
			{
				return SpreadResources.ResourceStrings2;
			}
		}

		/// <summary>
		/// Maps a column key from ColumnKeys to its localized header text. An unknown key gives an
		/// empty header.
		/// </summary>
		private string GetColumnText(string columnKey, ResourceManager stringResource)
		{
			if (columnKey == tblNameManager.Name.ToString())
			{
				return stringResource.GetString("Column.Name");
			}
			if (columnKey == tblNameManager.Value.ToString())
			{
				return stringResource.GetString("Column.Value");
			}
			if (columnKey == tblNameManager.RefersTo.ToString())
			{
				return stringResource.GetString("Column.RefersTo");
			}
			if (columnKey == tblNameManager.Scope.ToString())
			{
				return stringResource.GetString("Column.Scope");
			}
			if (columnKey == tblNameManager.Comment.ToString())
			{
				return stringResource.GetString("Column.Comment");
			}
			return "";
		}

		/// <summary>
		/// compactTitleSuffix is kept for SetFormTitle, which appends it to the base title when an
		/// error is reported.
		/// </summary>
		private void LoadStrings()
		{
			ResourceManager stringResource = this.StringResources;
			this.editButton.Text = stringResource.GetString("Button.Edit");
			this.newButton.Text = stringResource.GetString("Button.New");
			this.deleteButton.Text = stringResource.GetString("Button.Delete");
			this.filterButton.Text = stringResource.GetString("Button.Filter");
			this.closeButton.Text = stringResource.GetString("Button.Close");
			this.refersToLabel.Text = stringResource.GetString("Label.RefersTo");
			this.Text = stringResource.GetString("ManagerForm.Text");
			this.compactTitleSuffix = this.GetString("Form.CompactRefersTo");
		}

		private string GetString(string key)
		{
			return this.StringResources.GetString(key);
		}

		/// <summary>
		/// The Name given to each menu item is the key that OnFilterItemClicked and
		/// ApplyCurrentFilter look up in filterButton.Items and cast to ToolStripMenuItem. Renaming
		/// an item here breaks those lookups. The items come in three pairs (scope, error state,
		/// name type), and within each pair at most one is kept checked.
		/// </summary>
		private void BuildFilterMenu()
		{
			CueMenuItem value = new CueMenuItem(this.GetString("Menu.ClearFilter"), null, null, "ClearFilter");
			this.filterButton.Items.Add(value);
			this.filterButton.Items.Add(new ToolStripSeparator());
			ToolStripMenuItem value2 = new CueMenuItem(this.GetString("Menu.ScopeWorkSheet"), null, null, "workSheet");
			this.filterButton.Items.Add(value2);
			value2.CheckOnClick = true;
			CueMenuItem value3 = new CueMenuItem(this.GetString("Menu.ScopeWorkbook"), null, null, "workBook");
			this.filterButton.Items.Add(value3);
			value3.CheckOnClick = true;
			this.filterButton.Items.Add(new ToolStripSeparator());
			CueMenuItem value4 = new CueMenuItem(this.GetString("Menu.NameWithError"), null, null, "WithError");
			this.filterButton.Items.Add(value4);
			value4.CheckOnClick = true;
			CueMenuItem value5 = new CueMenuItem(this.GetString("Menu.NameWithOutError"), null, null, "WithoutError");
			value5.CheckOnClick = true;
			this.filterButton.Items.Add(value5);
			this.filterButton.Items.Add(new ToolStripSeparator());
			CueMenuItem value6 = new CueMenuItem(this.GetString("Menu.DefinedNames"), null, null, "DefinedNames");
			this.filterButton.Items.Add(value6);
			value6.CheckOnClick = true;
			CueMenuItem value7 = new CueMenuItem(this.GetString("Menu.TablesNames"), null, null, "TablesNames");
			value7.CheckOnClick = true;
			this.filterButton.Items.Add(value7);
		}

		/// <summary>
		/// Works out the scope, error and type filters from the clicked item and the current check
		/// marks, then rebuilds the list. Within the clicked pair, the other item is unchecked. A
		/// clicked item that is not yet checked sets its filter directly for this pass. Pairs left
		/// at None are read back from the menu's check marks below.
		/// </summary>
		private void OnFilterItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			NameManagerForm.ScopeFilter a = NameManagerForm.ScopeFilter.None;
			NameManagerForm.ErrorFilter b = NameManagerForm.ErrorFilter.None;
			NameManagerForm.TypeFilter c = NameManagerForm.TypeFilter.None;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			string name = e.ClickedItem.Name;
			switch (name)
			{
			case "ClearFilter":
				// Separators are not ToolStripMenuItem, so only real filter items are unchecked.
				// The fallbacks below then find nothing checked and the list is rebuilt without
				// exclusions.
				foreach (object obj in this.filterButton.Items)
				{
					if (obj is ToolStripMenuItem)
					{
						((ToolStripMenuItem)obj).Checked = false;
					}
				}
				break;
			case "workSheet":
			case "workBook":
				if (e.ClickedItem.Name == "workSheet")
				{
					((ToolStripMenuItem)this.filterButton.Items["workBook"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["workSheet"]).Checked)
					{
						a = NameManagerForm.ScopeFilter.Worksheet;
					}
				}
				else if (e.ClickedItem.Name == "workBook")
				{
					((ToolStripMenuItem)this.filterButton.Items["workSheet"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["workBook"]).Checked)
					{
						a = NameManagerForm.ScopeFilter.Workbook;
					}
				}
				break;
			case "WithError":
			case "WithoutError":
				if (e.ClickedItem.Name == "WithError")
				{
					((ToolStripMenuItem)this.filterButton.Items["WithoutError"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["WithError"]).Checked)
					{
						b = NameManagerForm.ErrorFilter.WithError;
					}
				}
				else if (e.ClickedItem.Name == "WithoutError")
				{
					((ToolStripMenuItem)this.filterButton.Items["WithError"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["WithoutError"]).Checked)
					{
						b = NameManagerForm.ErrorFilter.WithoutError;
					}
				}
				break;
			case "TablesNames":
			case "DefinedNames":
				// flag2 records that a type item was clicked. The type fallback below then ignores
				// the menu's check marks and uses only flag or flag3, which are set in this pass
				// when an item is being switched on.
				flag2 = true;
				if (e.ClickedItem.Name == "DefinedNames")
				{
					((ToolStripMenuItem)this.filterButton.Items["TablesNames"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["DefinedNames"]).Checked)
					{
						flag = true;
						c = NameManagerForm.TypeFilter.DefinedNames;
					}
				}
				else if (e.ClickedItem.Name == "TablesNames")
				{
					((ToolStripMenuItem)this.filterButton.Items["DefinedNames"]).Checked = false;
					if (!((ToolStripMenuItem)this.filterButton.Items["TablesNames"]).Checked)
					{
						c = NameManagerForm.TypeFilter.TableNames;
						flag3 = true;
					}
				}
				break;
			}
			if (b == NameManagerForm.ErrorFilter.None)
			{
				if (!((ToolStripMenuItem)this.filterButton.Items["WithoutError"]).Checked && !((ToolStripMenuItem)this.filterButton.Items["WithError"]).Checked)
				{
					b = NameManagerForm.ErrorFilter.None;
				}
				else if (((ToolStripMenuItem)this.filterButton.Items["WithError"]).Checked)
				{
					b = NameManagerForm.ErrorFilter.WithError;
				}
				else
				{
					b = NameManagerForm.ErrorFilter.WithoutError;
				}
			}
			if (a == NameManagerForm.ScopeFilter.None)
			{
				if (!((ToolStripMenuItem)this.filterButton.Items["workBook"]).Checked && !((ToolStripMenuItem)this.filterButton.Items["workSheet"]).Checked)
				{
					a = NameManagerForm.ScopeFilter.None;
				}
				else if (((ToolStripMenuItem)this.filterButton.Items["workSheet"]).Checked)
				{
					a = NameManagerForm.ScopeFilter.Worksheet;
				}
				else
				{
					a = NameManagerForm.ScopeFilter.Workbook;
				}
			}
			if (c == NameManagerForm.TypeFilter.None)
			{
				if (flag)
				{
					c = NameManagerForm.TypeFilter.DefinedNames;
				}
				else if (flag3)
				{
					c = NameManagerForm.TypeFilter.TableNames;
				}
				else if (((ToolStripMenuItem)this.filterButton.Items["DefinedNames"]).Checked && !flag2)
				{
					c = NameManagerForm.TypeFilter.DefinedNames;
				}
				else if (((ToolStripMenuItem)this.filterButton.Items["TablesNames"]).Checked && !flag2)
				{
					c = NameManagerForm.TypeFilter.TableNames;
				}
				else
				{
					c = NameManagerForm.TypeFilter.None;
				}
			}
			// Resets the formula editor and the button states before the list is rebuilt, so no
			// half-edited formula stays tied to an item that may vanish from the filtered list.
			this.OnSelectedIndexChanged(this.nameListView, null);
			if (a == NameManagerForm.ScopeFilter.None && b == NameManagerForm.ErrorFilter.None && c == NameManagerForm.TypeFilter.None)
			{
				this.RefreshList(this.nameTable, null);
			}
			else
			{
				this.FilterList(this.nameTable, b, a, c);
			}
			this.nameListView.Sort();
			this.filterButton.Focus();
		}

		/// <summary>
		/// Rebuilds the name table from the spreadsheet and applies the menu's current filter. It
		/// then selects the item whose key is in selectedKey, falling back to the first item when
		/// that key is gone, for example after a delete or rename.
		/// </summary>
		private void ReloadNames()
		{
			this.nameTable = this.BuildNameTable();
			this.ApplyCurrentFilter();
			if (this.nameListView.Items.Count > 0)
			{
				ListViewItem listViewItem = this.FindItemByKey(this.selectedKey);
				if (listViewItem == null)
				{
					if (!this.nameListView.Items[0].Selected)
					{
						this.nameListView.Items[0].Selected = true;
					}
					this.nameListView.FocusedItem = this.nameListView.Items[0];
				}
				else
				{
					this.nameListView.Items[listViewItem.Index].Selected = true;
					this.nameListView.FocusedItem = this.nameListView.Items[listViewItem.Index];
					this.nameListView.FocusedItem.EnsureVisible();
				}
			}
			this.nameListView.Focus();
		}

		/// <summary>
		/// Reads the filters straight from the menu check marks. If both items of a pair were
		/// checked, the later test wins (worksheet, without-error, defined names). With nothing
		/// checked, the full list is shown.
		/// </summary>
		private void ApplyCurrentFilter()
		{
			NameManagerForm.ScopeFilter a = NameManagerForm.ScopeFilter.None;
			NameManagerForm.ErrorFilter b = NameManagerForm.ErrorFilter.None;
			NameManagerForm.TypeFilter c = NameManagerForm.TypeFilter.None;
			if (((ToolStripMenuItem)this.filterButton.Items["workBook"]).Checked)
			{
				a = NameManagerForm.ScopeFilter.Workbook;
			}
			if (((ToolStripMenuItem)this.filterButton.Items["workSheet"]).Checked)
			{
				a = NameManagerForm.ScopeFilter.Worksheet;
			}
			if (((ToolStripMenuItem)this.filterButton.Items["WithError"]).Checked)
			{
				b = NameManagerForm.ErrorFilter.WithError;
			}
			if (((ToolStripMenuItem)this.filterButton.Items["WithoutError"]).Checked)
			{
				b = NameManagerForm.ErrorFilter.WithoutError;
			}
			if (((ToolStripMenuItem)this.filterButton.Items["TablesNames"]).Checked)
			{
				c = NameManagerForm.TypeFilter.TableNames;
			}
			if (((ToolStripMenuItem)this.filterButton.Items["DefinedNames"]).Checked)
			{
				c = NameManagerForm.TypeFilter.DefinedNames;
			}
			if (a == NameManagerForm.ScopeFilter.None && b == NameManagerForm.ErrorFilter.None && c == NameManagerForm.TypeFilter.None)
			{
				this.RefreshList(this.nameTable, null);
			}
			else
			{
				this.FilterList(this.nameTable, b, a, c);
			}
			this.nameListView.Sort();
		}

		/// <summary>
		/// Editing controls start disabled and are enabled by the first selection. The update and
		/// cancel buttons become squares one text line high. All five text buttons get the widest
		/// preferred width among them.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.editButton.Enabled = false;
			this.deleteButton.Enabled = false;
			this.updateButton.Enabled = false;
			this.cancelButton.Enabled = false;
			this.refersToTextBox.Enabled = false;
			this.refersToLabel.Enabled = false;
			int num = this.refersToTextBox.GetSingleLineHeight();
			this.cancelButton.Size = (this.updateButton.Size = new Size(num, num));
			this.closeButton.Width = (this.filterButton.Width = (this.deleteButton.Width = (this.editButton.Width = (this.newButton.Width = Math.Max(this.closeButton.PreferredSize.Width, Math.Max(this.newButton.PreferredSize.Width, Math.Max(this.filterButton.PreferredSize.Width, Math.Max(this.deleteButton.PreferredSize.Width, this.editButton.PreferredSize.Width))))))));
			// The active cell is captured once. activeRow and activeColumn are then used to
			// evaluate and unparse relative references and are passed to the edit form.
			// originalSheet lets ConfirmPendingChanges switch back if the user changes sheets
			// while picking a range. Without an active sheet, New and Filter are disabled.
			if (this.spread != null && this.spread.ActiveSheet != null)
			{
				this.activeRow = this.spread.ActiveSheet.ActiveRowIndex;
				this.activeColumn = this.spread.ActiveSheet.ActiveColumnIndex;
				this.AttachEvents();
				this.nameTable = this.BuildNameTable();
				this.nameListView.SmallImageList = this.ImageListManager.GetImageList(this.scaleFactor.Width);
				this.nameListView.LargeImageList = this.nameListView.SmallImageList;
				this.RefreshList(this.nameTable, null);
				if (this.spread != null)
				{
					this.spread.StopCellEditing();
				}
				this.spread.ActiveView.IsModelessSelecting = false;
				this.originalSheet = this.spread.ActiveSheet;
			}
			else
			{
				this.newButton.Enabled = false;
				this.filterButton.Enabled = false;
			}
			if (this.nameListView.Items.Count > 0)
			{
				this.nameListView.Items[0].Selected = true;
				this.nameListView.FocusedItem = this.nameListView.Items[0];
				this.nameListView.FocusedItem.EnsureVisible();
				this.nameListView.Focus();
			}
			// baseTitle is captured after LoadStrings has set the localized title, so SetFormTitle
			// can restore it.
			this.baseTitle = base.Text;
			this.normalMinimumSize = this.MinimumSize;
			this.splitContainer.SplitterDistance = this.splitContainer.DisplayRectangle.Height - this.refersToTextBox.GetPreferredSize(this.refersToTextBox.ClientSize).Height - this.refersToLabel.Height;
			this.AdjustRefersToLayout();
		}

		/// <summary>
		/// Used together with DetachListViewEvents so that bulk changes to the list do not raise
		/// selection or checking handlers for each item.
		/// </summary>
		private void AttachListViewEvents()
		{
			this.nameListView.SelectedIndexChanged += this.OnSelectedIndexChanged;
			this.nameListView.MouseDoubleClick += this.OnListViewDoubleClick;
			this.nameListView.ColumnClick += this.OnColumnClick;
			this.nameListView.KeyDown += this.OnListViewKeyDown;
			this.nameListView.ItemChecking += this.OnItemChecking;
		}

		private void DetachListViewEvents()
		{
			this.nameListView.SelectedIndexChanged -= this.OnSelectedIndexChanged;
			this.nameListView.ItemChecking -= this.OnItemChecking;
			this.nameListView.MouseDoubleClick -= this.OnListViewDoubleClick;
			this.nameListView.ColumnClick -= this.OnColumnClick;
			this.nameListView.KeyDown -= this.OnListViewKeyDown;
		}

		/// <summary>
		/// While compact mode is active (compactMinimumSize is not empty), the frozen compact size
		/// is reported. Otherwise the normal minimum is reported. The setter only updates the
		/// normal size, so values assigned in compact mode take effect after ExitCompactMode.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
				if (this.compactMinimumSize.IsEmpty)
				{
					return this.normalMinimumSize;
				}
				return this.compactMinimumSize;
			}
			set
			{
				base.MinimumSize = (this.normalMinimumSize = value);
			}
		}

		/// <summary>
		/// The minimum is lowered first so the base class can shrink the form. Both dimensions are
		/// scaled by the height factor. The split container's bounds and splitter position are
		/// saved for ExitCompactMode. The resulting client size becomes the compact minimum, and
		/// the border is fixed so the user cannot resize it.
		/// </summary>
		internal override void EnterCompactMode()
		{
			this.MinimumSize = new Size((int)(50f * this.scaleFactor.Height), (int)(this.scaleFactor.Height * 22f));
			this.savedSplitBounds = this.splitContainer.Bounds;
			this.savedSplitterDistance = this.splitContainer.SplitterDistance;
			base.EnterCompactMode();
			this.compactMinimumSize = base.ClientSize;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
		}

		/// <summary>
		/// compactMinimumSize is emptied first so that the getter switches back to the normal
		/// minimum. The normal minimum is then reset to the designer's 411 x 345, scaled, and the
		/// saved splitter layout is restored.
		/// </summary>
		internal override void ExitCompactMode()
		{
			this.compactMinimumSize = Size.Empty;
			base.ExitCompactMode();
			this.MinimumSize = new Size((int)(411f * this.scaleFactor.Height), (int)(this.scaleFactor.Height * 345f));
			this.splitContainer.Bounds = this.savedSplitBounds;
			this.splitContainer.SplitterDistance = this.savedSplitterDistance;
			base.FormBorderStyle = FormBorderStyle.Sizable;
			base.SizeGripStyle = SizeGripStyle.Show;
		}

		/// <summary>
		/// Detaching first keeps a repeated call from registering each list handler twice.
		/// </summary>
		private void AttachEvents()
		{
			this.DetachListViewEvents();
			this.AttachListViewEvents();
			base.HelpButtonClicked += this.OnHelpButtonClicked;
		}

		private void DetachEvents()
		{
			this.DetachListViewEvents();
			base.HelpButtonClicked -= this.OnHelpButtonClicked;
		}

		/// <summary>
		/// If the previous check attempt left changes unresolved (a failed save), this call only
		/// resets the flag and repeats the earlier cancel decision. Otherwise it asks about pending
		/// edits and cancels the check change when they could not be saved.
		/// </summary>
		private void OnItemChecking(object sender, ItemCheckingEventArgs e)
		{
			if (this.changesResolved)
			{
				this.ConfirmPendingChanges();
				this.cancelItemChecking = !this.changesResolved;
			}
			else
			{
				this.changesResolved = true;
			}
			e.Cancel = this.cancelItemChecking;
		}

		/// <summary>
		/// Replaces the three designer columns with one column per entry in ColumnKeys. Each
		/// column's Name is its key.
		/// </summary>
		private void InitializeColumns()
		{
			this.nameListView.Columns.Clear();
			ResourceManager stringResource = this.StringResources;
			for (int i = 0; i < this.ColumnKeys.Count; i++)
			{
				System.Windows.Forms.ColumnHeader columnHeader = new System.Windows.Forms.ColumnHeader();
				columnHeader.Text = this.GetColumnText(this.ColumnKeys[i].ToString(), stringResource);
				columnHeader.Name = this.ColumnKeys[i].ToString();
				columnHeader.Width = 100;
				this.nameListView.Columns.Add(columnHeader);
			}
		}

		private void OnHelpButtonClicked(object sender, CancelEventArgs e)
		{
			MessageBox.Show("fads");
			e.Cancel = true;
		}

		/// <summary>
		/// The Delete key behaves like the Delete button, but only when every selected item is
		/// deletable.
		/// </summary>
		private void OnListViewKeyDown(object sender, KeyEventArgs e)
		{
			if (this.CanDeleteSelection && this.nameListView.SelectedItems.Count > 0 && e.KeyCode == Keys.Delete)
			{
				this.OnDeleteClick(null, null);
			}
		}

		/// <summary>
		/// Every header click flips the sort direction, including a click on a different column,
		/// and then sorts on the clicked column.
		/// </summary>
		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (this.listViewSorter.Order == System.Windows.Forms.SortOrder.Ascending)
			{
				this.listViewSorter.Order = System.Windows.Forms.SortOrder.Descending;
			}
			else
			{
				this.listViewSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			this.listViewSorter.SortColumn = e.Column;
			this.nameListView.Sort();
		}

		private void OnListViewDoubleClick(object sender, MouseEventArgs e)
		{
			if (this.nameListView.SelectedItems.Count > 0)
			{
				this.OnEditClick(editButton, null);
			}
		}

		/// <summary>
		/// Linear search on the item Tag, which RefreshList fills with the row's Key value. Returns
		/// null when no item has that key, for example when a filter hides it.
		/// </summary>
		private ListViewItem FindItemByKey(string key)
		{
			foreach (object obj in this.nameListView.Items)
			{
				ListViewItem listViewItem = (ListViewItem)obj;
				if (listViewItem.Tag.ToString() == key)
				{
					return listViewItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Settles an edited but unsaved formula. OK tries to save it, and a failed save sets
		/// changesResolved to false so callers stop. Cancel puts back the formula shown in the list
		/// and clears the dirty state. Either way, the sheet that was active when the form opened
		/// is restored.
		/// </summary>
		private void ConfirmPendingChanges()
		{
			if (this.isRefersToDirty && this.selectedKey.Length > 0)
			{
				if (MessageBox.Show(this.GetString("Message.ConfirmSaveChange"), this.GetString("MessageCaption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
				{
					if (!this.ApplyRefersTo())
					{
						this.changesResolved = false;
					}
				}
				else
				{
					this.cancelButton.Enabled = false;
					this.updateButton.Enabled = false;
					this.refersToTextBox.Text = "";
					string text = this.FindItemByKey(this.selectedKey).SubItems[2].Text;
					this.refersToTextBox.Text = text;
					this.isRefersToDirty = false;
					this.changesResolved = true;
				}
			}
			if (this.originalSheet != null && this.spread.ActiveSheet != this.originalSheet)
			{
				this.spread.ActiveSheet = this.originalSheet;
			}
		}

		/// <summary>
		/// Deletion is refused when any selected item is a table (image index 1) or a slicer name.
		/// With no selection, the focused item decides. With neither, nothing can be deleted.
		/// </summary>
		private bool CanDeleteSelection
		{
			get
			{
				if (this.nameListView == null)
				{
					return false;
				}
				if (this.nameListView.SelectedItems.Count > 0)
				{
					foreach (object obj in this.nameListView.SelectedItems)
					{
						ListViewItem listViewItem = (ListViewItem)obj;
						string text = listViewItem.SubItems[0].Text;
						bool isTable = listViewItem.ImageIndex == 1;
						bool isSlicerName = this.SlicerCaches[text] != null;
						if (isTable | isSlicerName)
						{
							return false;
						}
					}
					return true;
				}
				if (this.nameListView.FocusedItem != null)
				{
					ListViewItem focusedItem = this.nameListView.FocusedItem;
					string text2 = focusedItem.SubItems[0].Text;
					bool isTable2 = focusedItem.ImageIndex == 1;
					bool isSlicerName2 = this.SlicerCaches[text2] != null;
					if (isTable2 | isSlicerName2)
					{
						return false;
					}
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Resets the editor, then loads the formula of the current item. The TextChanged handler
		/// is detached while Text is set by code and reattached afterwards, so only user typing
		/// marks the formula as dirty. With several items selected, only selectedKey is updated and
		/// the editor stays disabled.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			this.changesResolved = true;
			this.refersToTextBox.TextBox.TextChanged -= this.OnRefersToTextChanged;
			this.isRefersToDirty = false;
			this.cancelButton.Enabled = false;
			this.updateButton.Enabled = false;
			this.editButton.Enabled = false;
			this.refersToTextBox.Enabled = false;
			this.refersToTextBox.Text = "";
			this.refersToLabel.Enabled = false;
			this.deleteButton.Enabled = this.CanDeleteSelection;
			ListViewItem listViewItem = this.GetCurrentItem();
			int count = this.nameListView.SelectedItems.Count;
			if (listViewItem != null)
			{
				this.selectedKey = listViewItem.Tag.ToString();
				if (count != 1 && count != 0)
				{
					return;
				}
				string text = listViewItem.SubItems[2].Text;
				string text2 = listViewItem.SubItems[0].Text;
				bool flag = listViewItem.ImageIndex == 1;
				bool flag2 = this.SlicerCaches[text2] != null;
				this.editButton.Enabled = true;
				this.refersToTextBox.Enabled = true;
				this.refersToLabel.Enabled = true;
				this.refersToTextBox.Text = text;
				this.refersToTextBox.TextBox.TextChanged += this.OnRefersToTextChanged;
				// Table and slicer formulas are shown read-only through DisableText and the text
				// box stays disabled. Other names clear DisableText so the text box shows its
				// editable text.
				if (flag || flag2)
				{
					this.refersToTextBox.DisableText = text;
					this.refersToTextBox.Enabled = false;
					return;
				}
				this.refersToTextBox.DisableText = string.Empty;
				return;
			}
			else
			{
				this.selectedKey = "";
				this.refersToTextBox.Enabled = false;
				this.refersToLabel.Enabled = false;
				this.refersToTextBox.Text = "";
				this.editButton.Enabled = false;
				return;
			}
		}

		/// <summary>
		/// Marks the formula as edited and enables Update and Cancel. ConfirmPendingChanges later
		/// uses this flag to decide whether to ask the user.
		/// </summary>
		private void OnRefersToTextChanged(object sender, EventArgs e)
		{
			this.isRefersToDirty = true;
			this.cancelButton.Enabled = true;
			this.updateButton.Enabled = true;
		}

		/// <summary>
		/// Closing is cancelled when the pending formula could not be saved. Without an active
		/// sheet there is nothing to confirm.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (this.spread != null && this.spread.ActiveSheet != null)
			{
				this.ConfirmPendingChanges();
				e.Cancel = !this.changesResolved;
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// Reverses what the constructor and OnShown switched on: the workbook's modeless-form
		/// flag, modeless selection and the list handlers. The spread is then repainted.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			this.spread.GetRootWorkbook().IsModelessFormShowing = false;
			this.spread.ActiveView.IsModelessSelecting = false;
			this.DetachEvents();
			this.spread.Invalidate();
			base.OnClosed(e);
		}

		/// <summary>
		/// Builds the list of rows to hide, not rows to show. Each filter adds the rows that fail
		/// it, so combining filters hides the union and shows the intersection. Example: the
		/// Workbook scope adds rows with a non-empty Scope (sheet-level names), which leaves the
		/// workbook-level names. WithError adds rows whose IsError is false.
		/// </summary>
		private void FilterList(DataTable table, NameManagerForm.ErrorFilter b, NameManagerForm.ScopeFilter a, NameManagerForm.TypeFilter c)
		{
			List<DataRow> list = new List<DataRow>();
			switch (a)
			{
			case NameManagerForm.ScopeFilter.Workbook:
				foreach (DataRow item in table.Select("Scope<>''"))
				{
					list.Add(item);
				}
				break;
			case NameManagerForm.ScopeFilter.Worksheet:
				foreach (DataRow item2 in table.Select("Scope=''"))
				{
					list.Add(item2);
				}
				break;
			}
			switch (b)
			{
			case NameManagerForm.ErrorFilter.WithError:
				foreach (DataRow item3 in table.Select("IsError='false'"))
				{
					list.Add(item3);
				}
				break;
			case NameManagerForm.ErrorFilter.WithoutError:
				foreach (DataRow item4 in table.Select("IsError='true'"))
				{
					list.Add(item4);
				}
				break;
			}
			// DefinedNames hides the table rows, and TableNames hides the defined-name rows.
			if (c != NameManagerForm.TypeFilter.DefinedNames)
			{
				if (c == NameManagerForm.TypeFilter.TableNames)
				{
					foreach (DataRow item5 in table.Select("IsTable='false'"))
					{
						list.Add(item5);
					}
				}
			}
			else
			{
				foreach (DataRow item6 in table.Select("IsTable='true'"))
				{
					list.Add(item6);
				}
			}
			this.RefreshList(this.nameTable, list);
		}

		/// <summary>
		/// Built once, on first access. The key order fixes the column order and so the sub-item
		/// positions read elsewhere: 0 Name, 2 RefersTo, 3 Scope, 4 Comment.
		/// </summary>
		private ArrayList ColumnKeys
		{
			get
			{
				if (this.columnKeys.Count == 0)
				{
					this.columnKeys.Add(tblNameManager.Name.ToString());
					this.columnKeys.Add(tblNameManager.Value.ToString());
					this.columnKeys.Add(tblNameManager.RefersTo.ToString());
					this.columnKeys.Add(tblNameManager.Scope.ToString());
					this.columnKeys.Add(tblNameManager.Comment.ToString());
				}
				return this.columnKeys;
			}
		}

		/// <summary>
		/// Rebuilds every list item from the table, skipping rows in excludedRows (null means skip
		/// none). The editor is cleared and disabled because the selection is about to change. List
		/// handlers are detached while items are added, so selection handling does not run for each
		/// new item.
		/// </summary>
		public void RefreshList(DataTable table, List<DataRow> excludedRows)
		{
			try
			{
				this.editButton.Enabled = false;
				this.deleteButton.Enabled = false;
				this.refersToTextBox.Text = string.Empty;
				this.cancelButton.Enabled = false;
				this.updateButton.Enabled = false;
				this.isRefersToDirty = false;
				this.refersToTextBox.Enabled = false;
				this.refersToLabel.Enabled = false;
				ResourceManager stringResource = this.StringResources;
				if (excludedRows == null)
				{
					excludedRows = new List<DataRow>();
				}
				this.nameListView.Items.Clear();
				this.nameListView.HideSelection = false;
				this.DetachListViewEvents();
				for (int i = 0; i < table.Rows.Count; i++)
				{
					if (!excludedRows.Contains(table.Rows[i]))
					{
						ListViewItem listViewItem = new ListViewItem();
						listViewItem.Tag = table.Rows[i][tblNameManager.Key.ToString()].ToString();
						listViewItem.SubItems[0].Text = table.Rows[i][tblNameManager.Name.ToString()].ToString();
						listViewItem.SubItems[0].Tag = table.Rows[i][tblNameManager.Source.ToString()];
						// Column 0 comes from the item text itself. The remaining columns are
						// added in ColumnKeys order, with special handling for Scope and RefersTo.
						for (int j = 1; j < this.ColumnKeys.Count; j++)
						{
							string columnKey = this.ColumnKeys[j].ToString();
							if (columnKey == tblNameManager.Scope.ToString())
							{
								string text = table.Rows[i][table.Columns[this.ColumnKeys[j].ToString()].ColumnName].ToString();
								// An empty scope marks a workbook-level name and is shown with the
								// localized workbook label. The same column decides the icon: a
								// row whose isTable value prints as "True" gets the table image,
								// index 1.
								if (text == "")
								{
									text = stringResource.GetString("DefaultWorkbook.Text");
								}
								listViewItem.SubItems.Add(text);
								bool flag = string.Compare(table.Rows[i][table.Columns[tblNameManager.isTable.ToString()].ColumnName].ToString(), true.ToString()) == 0;
								if (flag)
								{
									listViewItem.ImageIndex = 1;
								}
								else
								{
									listViewItem.ImageIndex = 0;
								}
							}
							else if (columnKey == tblNameManager.RefersTo.ToString())
							{
								string text2 = table.Rows[i][table.Columns[this.ColumnKeys[j].ToString()].ColumnName].ToString();
								string text3 = listViewItem.SubItems[0].Text;
								bool isSlicerName = this.SlicerCaches[text3] != null;
								// Slicer names get a blank formula cell. Other non-empty formulas
								// are shown with a leading "=". For example, Sheet1!$A$1 appears
								// as =Sheet1!$A$1.
								if (isSlicerName)
								{
									listViewItem.SubItems.Add(string.Empty);
								}
								else if (!string.IsNullOrEmpty(text2))
								{
									listViewItem.SubItems.Add("=" + text2);
								}
							}
							else
							{
								string s = table.Rows[i][table.Columns[this.ColumnKeys[j].ToString()].ColumnName].ToString();
								listViewItem.SubItems.Add(s);
							}
						}
						this.nameListView.Items.Add(listViewItem);
					}
				}
				this.AttachListViewEvents();
				// After the rebuild, the previously selected key is reselected if it is still
				// listed. A pair of window messages is then delivered directly to the list view's
				// window target.
				if (this.nameListView.Items.Count > 0)
				{
					ListViewItem listViewItem2 = this.FindItemByKey(this.selectedKey);
					if (listViewItem2 != null)
					{
						this.nameListView.Items[listViewItem2.Index].Selected = true;
						this.nameListView.FocusedItem = this.nameListView.Items[listViewItem2.Index];
						this.nameListView.FocusedItem.EnsureVisible();
						this.nameListView.Focus();
					}
					int msg = 256;
					int msg2 = 257;
					Message m = Message.Create(this.nameListView.Handle, msg, new IntPtr(17), new IntPtr(0));
					this.nameListView.WindowTarget.OnMessage(ref m);
					Message m2 = Message.Create(this.nameListView.Handle, msg2, new IntPtr(17), new IntPtr(0));
					this.nameListView.WindowTarget.OnMessage(ref m2);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Before deleting, the selection moves to a neighbour: the next item, or the previous one
		/// when the deleted item is last. Example: with three items, deleting index 2 selects index
		/// 1, and deleting index 0 also selects index 1. The matching rows are removed from the
		/// spreadsheet model, and the list item is removed with handlers detached.
		/// </summary>
		private void DeleteItem(ListViewItem item)
		{
			string text = item.Tag.ToString();
			ListViewItem listViewItem = this.FindItemByKey(this.selectedKey);
			int index = item.Index;
			if (this.nameListView.Items.Count > 1)
			{
				index = ((this.nameListView.Items.Count - 1 == index) ? (index - 1) : (index + 1));
			}
			this.selectedKey = this.nameListView.Items[index].Tag.ToString();
			listViewItem = this.FindItemByKey(this.selectedKey);
			foreach (DataRow dataRow in this.nameTable.Select(string.Format("Key='{0}'", text)))
			{
				// Source holds the owning SheetView for sheet-level names and null for
				// workbook-level names. The removal call is chosen to match.
				SheetView sheetView = dataRow[tblNameManager.Source.ToString()] as SheetView;
				string str = (string)dataRow[tblNameManager.Name.ToString()];
				if (sheetView == null)
				{
					this.spread.ActiveSheet.RemoveCustomName(str);
				}
				else
				{
					sheetView.RemoveCustomName(str, true);
				}
			}
			this.DetachListViewEvents();
			this.nameListView.Items.Remove(item);
			this.AttachListViewEvents();
			if (listViewItem != null && this.nameListView.Items.Count > 0 && listViewItem.Index >= 0)
			{
				this.nameListView.Items[listViewItem.Index].Selected = true;
				this.nameListView.FocusedItem = listViewItem;
				this.nameListView.Focus();
			}
		}

		/// <summary>
		/// Appends the localized suffix to the title while an error is reported, and restores the
		/// plain title otherwise.
		/// </summary>
		protected override void SetFormTitle(bool hadError)
		{
			if (hadError)
			{
				this.Text = this.baseTitle + " - " + this.compactTitleSuffix;
				return;
			}
			this.Text = this.baseTitle;
		}

		/// <summary>
		/// The confirmation text shows the first current item's name. Several selected items switch
		/// to the plural message. With no selection, the focused item is deleted. Afterwards the
		/// editor is reset and the list is reloaded from the model, so it reflects the removals.
		/// </summary>
		private void OnDeleteClick(object sender, EventArgs e)
		{
			ResourceManager stringResource = this.StringResources;
			string text = stringResource.GetString("Message.ConfirmDeleteName");
			int count = this.nameListView.SelectedItems.Count;
			ListViewItem listViewItem = this.GetCurrentItem();
			string text2 = listViewItem.Text;
			if (count > 1)
			{
				text = stringResource.GetString("Message.ConfirmDeleteMutilNames");
			}
			if (MessageBox.Show(string.Format(text, text2), this.GetString("MessageCaption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
				if (count > 0)
				{
					foreach (object obj in this.nameListView.SelectedItems)
					{
						ListViewItem selectedItem = (ListViewItem)obj;
						this.DeleteItem(selectedItem);
					}
				}
				else
				{
					this.DeleteItem(listViewItem);
				}
				this.refersToTextBox.Text = "";
				this.cancelButton.Enabled = false;
				this.updateButton.Enabled = false;
				this.isRefersToDirty = false;
				this.ReloadNames();
			}
		}

		private void OnCloseClick(object sender, EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// Proceeds only when pending edits are settled. The manager hides while the edit form is
		/// open, and OnEditFormClosed shows it again. CustomNameChanged updates selectedKey so the
		/// reload selects the affected name.
		/// </summary>
		private void OnNewClick(object sender, EventArgs e)
		{
			this.ConfirmPendingChanges();
			if (this.changesResolved)
			{
				EditCustomNameForm editForm = new EditCustomNameForm(this.spread, this.activeRow, this.activeColumn);
				editForm.FormClosed += this.OnEditFormClosed;
				editForm.Show(this.spread.TopLevelControl);
				editForm.CustomNameChanged += this.OnNameChanged;
				base.Hide();
			}
		}

		private void OnNameChanged(object sender, TextEventArgs e)
		{
			this.selectedKey = e.Text;
		}

		/// <summary>
		/// Returns the first selected item, else the focused item, else null.
		/// </summary>
		private ListViewItem GetCurrentItem()
		{
			if (this.nameListView.SelectedItems.Count == 0)
			{
				if (this.nameListView.FocusedItem != null)
				{
					return this.nameListView.FocusedItem;
				}
			}
			else
			{
				return this.nameListView.SelectedItems[0];
			}
			return null;
		}

		/// <summary>
		/// Unhooks both handlers and disposes the edit form. OK reloads names so the change
		/// appears. Any other result just resets the editor for the current selection. The manager
		/// is then shown again with its previous owner.
		/// </summary>
		private void OnEditFormClosed(object sender, FormClosedEventArgs e)
		{
			EditCustomNameForm editForm = (EditCustomNameForm)sender;
			editForm.FormClosed -= this.OnEditFormClosed;
			editForm.CustomNameChanged -= this.OnNameChanged;
			if (editForm.DialogResult == DialogResult.OK)
			{
				this.ReloadNames();
			}
			else
			{
				this.isRefersToDirty = false;
				this.OnSelectedIndexChanged(null, null);
			}
			editForm.Dispose();
			base.Show(base.Owner);
			this.nameListView.Focus();
		}

		/// <summary>
		/// Passes the current item's name, formula, scope, comment and table flag, read from
		/// sub-items 0, 2, 3 and 4, to the edit form. Nothing happens when no item is current or
		/// pending edits were not settled.
		/// </summary>
		private void OnEditClick(object sender, EventArgs e)
		{
			this.ConfirmPendingChanges();
			ListViewItem listViewItem = this.GetCurrentItem();
			if (listViewItem != null && this.changesResolved)
			{
				EditCustomNameForm editForm = new EditCustomNameForm(this.spread, this.activeRow, this.activeColumn);
				editForm.FormClosed += this.OnEditFormClosed;
				string text = listViewItem.SubItems[0].Text;
				string text2 = listViewItem.SubItems[2].Text;
				string scope = listViewItem.SubItems[3].Text;
				string comment = listViewItem.SubItems[4].Text;
				bool isTable = listViewItem.ImageIndex == 1;
				editForm.ShowForEdit(text, text2, scope, comment, isTable);
				editForm.CustomNameChanged += this.OnNameChanged;
				base.Hide();
			}
		}

		/// <summary>
		/// Writes the edited formula back to the selected name. Returns false, and shows a message
		/// for parse errors, when the change cannot be applied.
		/// </summary>
		private bool ApplyRefersTo()
		{
			bool result;
			try
			{
				ListViewItem listViewItem = this.FindItemByKey(this.selectedKey);
				string text = listViewItem.Tag.ToString();
				string scope = listViewItem.SubItems[3].Text;
				string comment = listViewItem.SubItems[4].Text;
				SheetView sheetView = listViewItem.SubItems[0].Tag as SheetView;
				string nameA = listViewItem.SubItems[0].Text;
				FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
				string text2 = parser.CorrectFormulaExpresstion(this.refersToTextBox.Text.Trim());
				// Text without a leading "=" is stored as a quoted string constant, so abc becomes
				// "abc". A formula is auto-corrected and then stripped of its "=", so =Sheet1!$A$1
				// is stored as Sheet1!$A$1.
				if (!text2.StartsWith("="))
				{
					text2 = string.Format("\"{0}\"", text2);
				}
				else
				{
					text2 = this.AutoCorrectFormula(text2);
					text2 = text2.TrimStart(new char[]
					{
						'='
					});
				}
				// Workbook-level names (no source sheet) are written through the active sheet and
				// sheet-level names through their own sheet. Both use the active cell captured in
				// OnShown.
				if (sheetView == null)
				{
					this.spread.ActiveSheet.AddCustomName(nameA, text2, this.activeRow, this.activeColumn, false, comment);
				}
				else
				{
					sheetView.AddCustomName(nameA, text2, this.activeRow, this.activeColumn, true, comment);
				}
				this.isRefersToDirty = false;
				this.ReloadNames();
				this.cancelButton.Enabled = false;
				this.updateButton.Enabled = false;
				result = true;
			}
			catch (Exception ex)
			{
				// Only parse errors give feedback. A missing parenthesis gets its own message, and
				// the formula text is selected for correction. Any failure returns false.
				if (ex is ParseException)
				{
					string text3 = "";
					ResourceManager stringResource = this.StringResources;
					if (ex.Message.Contains("FormulaParenthesisMissing"))
					{
						text3 = stringResource.GetString("Message.FormulaParenthesisMissing");
					}
					else
					{
						text3 = stringResource.GetString("Message.FormularIsNotValid");
					}
					MessageBox.Show(text3, this.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					this.refersToTextBox.TextBox.Focus();
					this.refersToTextBox.TextBox.SelectAll();
				}
				result = false;
			}
			return result;
		}

		private void OnUpdateClick(object sender, EventArgs e)
		{
			this.ApplyRefersTo();
		}

		/// <summary>
		/// Puts back the formula shown in the list for the current item and clears the dirty state.
		/// </summary>
		private void OnCancelClick(object sender, EventArgs e)
		{
			string text = this.GetCurrentItem().SubItems[2].Text;
			this.refersToTextBox.Text = text;
			this.cancelButton.Enabled = false;
			this.updateButton.Enabled = false;
			this.isRefersToDirty = false;
		}

		/// <summary>
		/// The column order must match the object arrays added in BuildNameTable and AddTableNames.
		/// Source holds a SheetView for sheet-level names. Key holds a hash used as the item Tag.
		/// IsError holds a bool printed as text.
		/// </summary>
		private DataTable CreateNameTable()
		{
			return new DataTable
			{
				Columns = 
				{
					new DataColumn(tblNameManager.Name.ToString(), typeof(string)),
					new DataColumn(tblNameManager.Value.ToString(), typeof(string)),
					new DataColumn(tblNameManager.RefersTo.ToString(), typeof(string)),
					new DataColumn(tblNameManager.Scope.ToString(), typeof(string)),
					new DataColumn(tblNameManager.Comment.ToString(), typeof(string)),
					new DataColumn(tblNameManager.IsError.ToString(), typeof(string)),
					new DataColumn(tblNameManager.Source.ToString(), typeof(object)),
					new DataColumn(tblNameManager.Key.ToString(), typeof(string)),
					new DataColumn(tblNameManager.isTable.ToString(), typeof(bool))
				}
			};
		}

		/// <summary>
		/// Turns an evaluation result into display text and reports whether it contains an error.
		/// Multi-cell arrays and references are listed between the localized prefix and suffix,
		/// with each cell quoted, cells joined by "," and rows joined by ";". A 2x2 block of 1, 2,
		/// 3, 4 gives prefix + "1","2";"3","4" + suffix, each number in quotes.
		/// </summary>
		private object FormatValue(object value, out bool hasError)
		{
			hasError = false;
			if (value is CalcArray)
			{
				List<string> list = new List<string>();
				CalcArray calcArray = (CalcArray)value;
				if (calcArray.RowCount > 1 || calcArray.ColumnCount > 1)
				{
					try
					{
						int num = 0;
						int i = 0;
						while (i < calcArray.RowCount)
						{
							List<string> list2 = new List<string>();
							int j = 0;
							while (j < calcArray.ColumnCount)
							{
								object cellValue = calcArray.GetValue(i, j);
								if (cellValue is CalcError)
								{
									hasError = true;
								}
								list2.Add(string.Format("\"{0}\"", (cellValue != null) ? cellValue.ToString() : ""));
								// The count rises after each cell is added and both loops stop
								// once it passes 180, so at most 181 cells are listed.
								num++;
								if (num > 180)
								{
									break;
								}
								j++;
							}
							list.Add(string.Join(",", list2.ToArray()));
							if (num > 180)
							{
								break;
							}
							i++;
						}
					}
					catch
					{
						list.Clear();
						list.Add(this.GetString("SpecialValue"));
					}
					value = this.GetString("PrefixValue") + string.Join(";", list.ToArray()) + this.GetString("SurfixValue");
				}
				else
				{
					// A single-cell array is shown as its only value rather than in list form.
					value = calcArray.GetValue(0, 0);
				}
			}
			else if (value is CalcReference)
			{
				List<string> list3 = new List<string>();
				CalcReference calcReference = (CalcReference)value;
				if (calcReference.RowCount > 1 || calcReference.ColumnCount > 1)
				{
					try
					{
						int num2 = 0;
						int k = 0;
						while (k < calcReference.RowCount)
						{
							List<string> list4 = new List<string>();
							int l = 0;
							while (l < calcReference.ColumnCount)
							{
								// Reference cells are read at absolute sheet positions, offset
								// from the reference's top-left cell.
								object value2 = calcReference.GetValue(calcReference.Row + k, calcReference.Column + l);
								if (value2 is CalcError)
								{
									hasError = true;
								}
								list4.Add(string.Format("\"{0}\"", (value2 != null) ? value2.ToString() : ""));
								num2++;
								if (num2 > 180)
								{
									break;
								}
								l++;
							}
							list3.Add(string.Join(",", list4.ToArray()));
							if (num2 > 180)
							{
								break;
							}
							k++;
						}
					}
					catch
					{
						list3.Clear();
						list3.Add(this.GetString("SpecialValue"));
					}
					value = this.GetString("PrefixValue") + string.Join(";", list3.ToArray()) + this.GetString("SurfixValue");
				}
				else
				{
					value = calcReference.GetValue(calcReference.Row, calcReference.Column);
				}
			}
			else if (value is CalcError)
			{
				hasError = true;
			}
			if (value == null)
			{
				value = "";
			}
			// Text longer than 255 characters is cut to its first 254.
			if (value.ToString().Length > 255)
			{
				value = value.ToString().Substring(0, 254);
			}
			return value;
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CompactMode")
			{
				this.ActiveTextBox.Focus();
			}
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// Appends one row per table found in the active sheet's data model. Each row's formula is
		/// a reference to the table's range, built relative to the captured active cell and
		/// evaluated at the active cell, clamped to 0. Table rows are workbook-level (Scope ""),
		/// never flagged as errors, and have isTable true. The table is created if it was null.
		/// </summary>
		private DataTable AddTableNames(DataTable table)
		{
			if (this.spread == null || this.spread.ActiveSheet == null)
			{
				return table;
			}
			ITableModelSupport tableModelSupport = this.spread.ActiveSheet.Models.Data as ITableModelSupport;
			if (tableModelSupport != null)
			{
				int row = (this.spread.ActiveSheet.ActiveRowIndex < 0) ? 0 : this.spread.ActiveSheet.ActiveRowIndex;
				int col = (this.spread.ActiveSheet.ActiveColumnIndex < 0) ? 0 : this.spread.ActiveSheet.ActiveColumnIndex;
				Hashtable allTableData = tableModelSupport.GetAllTableData();
				IExpressionSupport2 expressionSupport = this.spread.ActiveSheet.Models.Data as IExpressionSupport2;
				if (allTableData != null && allTableData.Count > 0)
				{
					if (table == null)
					{
						table = this.CreateNameTable();
					}
					foreach (object obj in allTableData.Values)
					{
						ITableRange tableRange = (ITableRange)obj;
						TableReferenceExpression tableReferenceExpression = new TableReferenceExpression(tableRange);
						ExternalReferenceExpression fromRange = TableUtils.CreateExternalReference(this.activeRow, this.activeColumn, tableReferenceExpression.FirstColumnIndex, tableReferenceExpression.LastColumnIndex, tableReferenceExpression.Keyword, tableRange.DataSource, tableRange.DataRange, tableRange.HeaderRowIndex > -1, tableRange.TotalRowIndex > -1);
						object calcObj = expressionSupport.EvaluateExpression(row, col, fromRange);
						bool flag;
						calcObj = this.FormatValue(calcObj, out flag);
						string value = ((IExpressionSupport2)this.spread.ActiveSheet.Models.Data).UnparseFormula(this.activeRow, this.activeColumn, fromRange);
						table.Rows.Add(new object[]
						{
							tableRange.Name,
							(calcObj == null) ? string.Empty : calcObj.ToString(),
							value,
							"",
							tableRange.Comment,
							false.ToString(),
							null,
							this.nameColumn.GetHashCode(),
							true
						});
					}
				}
			}
			return table;
		}

		/// <summary>
		/// Returns null without an active sheet. Otherwise it collects workbook-level names first,
		/// then sheet-level names from each displayed worksheet, then tables. complexValueText, the
		/// localized placeholder, replaces values that are not evaluated here.
		/// </summary>
		private DataTable BuildNameTable()
		{
			if (this.spread == null || this.spread.ActiveSheet == null)
			{
				return null;
			}
			this.complexValueText = this.GetString("PrefixValue") + this.GetString("SpecialValue") + this.GetString("SurfixValue");
			DataTable dataTable = this.CreateNameTable();
			IEnumerator customNameEnumerator = this.spread.ActiveSheet.GetCustomNameEnumerator();
			int row = (this.spread.ActiveSheet.ActiveRowIndex < 0) ? 0 : this.spread.ActiveSheet.ActiveRowIndex;
			int col = (this.spread.ActiveSheet.ActiveColumnIndex < 0) ? 0 : this.spread.ActiveSheet.ActiveColumnIndex;
			// The formula text follows the active sheet's reference style: A1 relative to the
			// active cell, else R1C1.
			bool flag = this.spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
			if (customNameEnumerator != null)
			{
				while (customNameEnumerator.MoveNext())
				{
					object obj = null;
					string value = string.Empty;
					bool flag2 = false;
					string text = customNameEnumerator.Current.ToString();
					string text2 = this.spread.ActiveSheet.GetCustomNameComment(text, false);
					IExpressionSupport2 expressionSupport = this.spread.ActiveSheet.Models.Data as IExpressionSupport2;
					if (expressionSupport != null)
					{
						GrapeCity.Spreadsheet.IName name = this.spread.Workbook.Names[text, null];
						Expression expression = null;
						expression = this.spread.ActiveSheet.GetCustomName(text);
						// The workbook's own name object supplies the formula when it exists.
						// Otherwise the parsed expression is unparsed at the active cell.
						if (name != null)
						{
							value = (flag ? name.GetRefersTo(row, col) : name.RefersToR1C1);
						}
						else
						{
							value = expressionSupport.UnparseFormula(row, col, expression);
						}
						if (string.IsNullOrEmpty(value))
						{
							obj = null;
						}
						else if (expression is NameExpression || expression is ExternalNameExpression)
						{
							bool flag3 = false;
							if (expression is NameExpression)
							{
								NameExpression nameExpression = expression as NameExpression;
								ISheetDataModel dataModel = this.spread.ActiveSheet.DataModel;
								flag3 = (FarPoint.Win.Spread.Model.Parser.HasCommonName(dataModel, nameExpression.Name) || FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel, nameExpression.Name));
							}
							else
							{
								ExternalNameExpression externalNameExpression = expression as ExternalNameExpression;
								IEnhancedCustomNameSupport enhancedCustomNameSupport = externalNameExpression.Source as IEnhancedCustomNameSupport;
								if (enhancedCustomNameSupport != null)
								{
									flag3 = FarPoint.Win.Spread.Model.Parser.HasScopeName(enhancedCustomNameSupport, externalNameExpression.Name);
								}
							}
							if (flag3)
							{
								obj = this.complexValueText;
							}
							else
							{
								flag2 = true;
								obj = CalcError.Name;
							}
						}
						else if (expression is SheetExpression)
						{
							SheetExpression sheetExpression = (SheetExpression)expression;
							string nameA;
							if (sheetExpression.TryGetName(out nameA))
							{
								bool flag4 = false;
								ISheetDataModel dataModel2 = this.spread.ActiveSheet.DataModel;
								if (dataModel2 != null)
								{
									flag4 = (FarPoint.Win.Spread.Model.Parser.HasCommonName(dataModel2, nameA) || FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel2, nameA));
									if (!flag4)
									{
										flag4 = FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel2, nameA);
									}
								}
								if (flag4)
								{
									obj = this.complexValueText;
								}
								else
								{
									flag2 = true;
									obj = CalcError.Name;
								}
							}
							else if (!sheetExpression.IsDirectReference(false))
							{
								obj = this.complexValueText;
							}
							else
							{
								obj = expressionSupport.EvaluateExpression(row, col, expression);
								obj = this.FormatValue(obj, out flag2);
							}
						}
						else if (expression is FunctionExpression)
						{
							obj = this.complexValueText;
						}
						else if (expression is BinaryOperatorExpression && ((BinaryOperatorExpression)expression).Operator is UnionOperatorInfo)
						{
							obj = this.complexValueText;
						}
						else
						{
							obj = expressionSupport.EvaluateExpression(row, col, expression);
							obj = this.FormatValue(obj, out flag2);
						}
					}
					// The key is the hash of the name text. RefreshList stores it as the item Tag,
					// and DeleteItem uses it to find the row.
					dataTable.Rows.Add(new object[]
					{
						text,
						(obj == null) ? string.Empty : obj.ToString(),
						value,
						"",
						text2,
						flag2.ToString(),
						null,
						text.GetHashCode(),
						false
					});
				}
			}
			// Only worksheets that are displayed contribute sheet-level names. Each row records
			// its sheet as Source and SheetName as Scope. The key hashes name!sheet, so equal
			// names on different sheets get different keys.
			foreach (object obj2 in this.spread.Sheets)
			{
				SheetView sheetView = (SheetView)obj2;
				if (sheetView.IsWorksheet)
				{
					IEnumerator customNameEnumerator2 = sheetView.GetCustomNameEnumerator(true);
					if (this.spread.IsSheetDisplayed(sheetView) && customNameEnumerator2 != null)
					{
						while (customNameEnumerator2.MoveNext())
						{
							Expression expression2 = null;
							object obj3 = null;
							string value2 = string.Empty;
							bool flag5 = false;
							string text4 = customNameEnumerator2.Current.ToString();
							string text5 = sheetView.GetCustomNameComment(text4, true);
							GrapeCity.Spreadsheet.IName name2 = sheetView.AsWorksheet().Names[text4, null];
							expression2 = sheetView.GetCustomName(text4, true);
							if (name2 != null)
							{
								value2 = (flag ? name2.GetRefersTo(row, col) : name2.RefersToR1C1);
							}
							else
							{
								value2 = ((IExpressionSupport2)sheetView.Models.Data).UnparseFormula(row, col, expression2);
							}
							flag5 = false;
							if (expression2 is NameExpression || expression2 is ExternalNameExpression)
							{
								bool flag6 = false;
								if (expression2 is NameExpression)
								{
									NameExpression nameExpression2 = expression2 as NameExpression;
									ISheetDataModel dataModel3 = this.spread.ActiveSheet.DataModel;
									flag6 = (FarPoint.Win.Spread.Model.Parser.HasCommonName(dataModel3, nameExpression2.Name) || FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel3, nameExpression2.Name));
								}
								else
								{
									ExternalNameExpression externalNameExpression2 = expression2 as ExternalNameExpression;
									IEnhancedCustomNameSupport enhancedCustomNameSupport2 = externalNameExpression2.Source as IEnhancedCustomNameSupport;
									if (enhancedCustomNameSupport2 != null)
									{
										flag6 = FarPoint.Win.Spread.Model.Parser.HasScopeName(enhancedCustomNameSupport2, externalNameExpression2.Name);
									}
								}
								if (flag6)
								{
									obj3 = this.complexValueText;
								}
								else
								{
									flag5 = true;
									obj3 = CalcError.Name;
								}
							}
							else if (expression2 is SheetExpression)
							{
								SheetExpression sheetExpression2 = (SheetExpression)expression2;
								string nameA2;
								if (sheetExpression2.TryGetName(out nameA2))
								{
									bool flag7 = false;
									ISheetDataModel dataModel4 = this.spread.ActiveSheet.DataModel;
									if (dataModel4 != null)
									{
										flag7 = (FarPoint.Win.Spread.Model.Parser.HasCommonName(dataModel4, nameA2) || FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel4, nameA2));
										if (!flag7)
										{
											flag7 = FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel4, nameA2);
										}
									}
									if (flag7)
									{
										obj3 = this.complexValueText;
									}
									else
									{
										flag5 = true;
										obj3 = CalcError.Name;
									}
								}
								else if (!sheetExpression2.IsDirectReference(false))
								{
									obj3 = this.complexValueText;
								}
								else
								{
									obj3 = ((IExpressionSupport2)sheetView.Models.Data).EvaluateExpression(row, col, expression2);
									obj3 = this.FormatValue(obj3, out flag5);
								}
							}
							else if (expression2 is FunctionExpression)
							{
								obj3 = this.complexValueText;
							}
							else if (expression2 is BinaryOperatorExpression && ((BinaryOperatorExpression)expression2).Operator is UnionOperatorInfo)
							{
								obj3 = this.complexValueText;
							}
							else
							{
								// Other sheet-level expressions are evaluated through a name
								// reference on the owning sheet rather than through the stored
								// expression.
								obj3 = ((IExpressionSupport2)sheetView.Models.Data).EvaluateExpression(row, col, new ExternalNameExpression(sheetView.Models.Data, text4));
								obj3 = this.FormatValue(obj3, out flag5);
							}
							dataTable.Rows.Add(new object[]
							{
								text4,
								(obj3 == null) ? string.Empty : obj3.ToString(),
								value2,
								sheetView.SheetName,
								text5,
								flag5.ToString(),
								sheetView,
								(text4 + "!" + sheetView.SheetName).GetHashCode(),
								false
							});
						}
					}
				}
			}
			this.AddTableNames(dataTable);
			return dataTable;
		}

		/// <summary>
		/// Clears the base class control list, disposes the form font and designer components, and
		/// releases the lazily created image list manager.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (base.visibleWhenDisableControlList != null)
			{
				base.visibleWhenDisableControlList.Clear();
			}
			if (disposing && this.components != null)
			{
				base.Font.Dispose();
				this.components.Dispose();
			}
			if (this.imageListManager != null)
			{
				((IDisposable)this.imageListManager).Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The main layout has three rows: the New/Edit/Delete/Filter header, a horizontal split
		/// container with the name list above and the formula editor below, and the Close button.
		/// The three designer columns are replaced by InitializeColumns. The Close button doubles
		/// as the form's CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer = new SplitContainer();
			this.nameListView = new CheckableListView();
			this.nameColumn = new System.Windows.Forms.ColumnHeader();
			this.valueColumn = new System.Windows.Forms.ColumnHeader();
			this.refersToColumn = new System.Windows.Forms.ColumnHeader();
			this.refersToLabel = new CueLabel();
			this.updateButton = new CueOverrideButton(null, true);
			this.cancelButton = new CueOverrideButton(null, true);
			this.refersToTextBox = new ModelessTextBox();
			this.mainLayout = new TableLayoutPanel();
			this.referLayout = new TableLayoutPanel();
			this.listLayout = new TableLayoutPanel();
			this.headerLayout = new TableLayoutPanel();
			this.newButton = new CueOverrideButton(null, true);
			this.editButton = new CueOverrideButton(null, true);
			this.deleteButton = new CueOverrideButton(null, true);
			this.filterButton = new FilterDropDownButton();
			this.closeButton = new CueOverrideButton(null, true);
			((ISupportInitialize)this.splitContainer).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.mainLayout.SuspendLayout();
			this.referLayout.SuspendLayout();
			this.listLayout.SuspendLayout();
			this.headerLayout.SuspendLayout();
			base.SuspendLayout();
			this.mainLayout.ColumnCount = 1;
			this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.mainLayout.Controls.Add(this.headerLayout, 0, 0);
			this.mainLayout.Controls.Add(this.splitContainer, 0, 1);
			this.mainLayout.Controls.Add(this.closeButton, 0, 2);
			this.mainLayout.Name = "tblMainLayout";
			this.mainLayout.RowCount = 3;
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.mainLayout.Dock = DockStyle.Fill;
			this.headerLayout.ColumnCount = 4;
			this.headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.headerLayout.Controls.Add(this.newButton, 0, 0);
			this.headerLayout.Controls.Add(this.editButton, 1, 0);
			this.headerLayout.Controls.Add(this.deleteButton, 2, 0);
			this.headerLayout.Controls.Add(this.filterButton, 3, 0);
			this.headerLayout.Name = "tblHeader";
			this.headerLayout.RowCount = 1;
			this.headerLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.headerLayout.Dock = DockStyle.Top;
			this.headerLayout.Height = 26;
			this.newButton.Name = "btnNew";
			this.newButton.TabIndex = 0;
			this.newButton.Text = "&New...";
			this.newButton.UseVisualStyleBackColor = true;
			this.newButton.Margin = new Padding(2, 3, 3, 3);
			this.newButton.Click += this.OnNewClick;
			this.editButton.Name = "btnEdit";
			this.editButton.TabIndex = 1;
			this.editButton.Text = "&Edit...";
			this.editButton.UseVisualStyleBackColor = true;
			this.editButton.Click += this.OnEditClick;
			this.deleteButton.Name = "btnDelete";
			this.deleteButton.TabIndex = 2;
			this.deleteButton.Text = "&Delete";
			this.deleteButton.UseVisualStyleBackColor = true;
			this.deleteButton.Click += this.OnDeleteClick;
			this.filterButton.Anchor = AnchorStyles.Right;
			this.filterButton.Name = "filterPopup1";
			this.filterButton.TabIndex = 3;
			this.filterButton.Text = "&Filter";
			this.filterButton.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.filterButton.UseVisualStyleBackColor = true;
			this.listLayout.ColumnCount = 1;
			this.listLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.listLayout.Controls.Add(this.nameListView, 0, 0);
			this.listLayout.Name = "tblListName";
			this.listLayout.RowCount = 1;
			this.listLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.listLayout.Dock = DockStyle.Fill;
			this.listLayout.AutoSize = true;
			this.listLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.nameListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
				this.nameColumn,
				this.valueColumn,
				this.refersToColumn
			});
			this.nameListView.FullRowSelect = true;
			this.nameListView.HideSelection = false;
			this.nameListView.Name = "listView1";
			this.nameListView.ShowItemToolTips = true;
			this.nameListView.TabIndex = 4;
			this.nameListView.UseCompatibleStateImageBehavior = false;
			this.nameListView.View = View.Details;
			this.nameListView.Dock = DockStyle.Fill;
			this.splitContainer.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.splitContainer.Name = "splitContainer1";
			this.splitContainer.Orientation = Orientation.Horizontal;
			this.splitContainer.TabStop = false;
			this.splitContainer.Panel1MinSize = 100;
			this.splitContainer.Panel1.Controls.Add(this.listLayout);
			this.splitContainer.Size = new Size(536, 330);
			this.splitContainer.SplitterDistance = 286;
			this.splitContainer.SplitterMoved += this.OnSplitterMoved;
			this.nameColumn.Name = "name";
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 148;
			this.valueColumn.Name = "value";
			this.valueColumn.Text = "Value";
			this.valueColumn.Width = 121;
			this.refersToColumn.Name = "referTo";
			this.refersToColumn.Text = "&Refer to";
			this.refersToColumn.Width = 146;
			this.splitContainer.Panel2.Controls.Add(this.referLayout);
			this.referLayout.ColumnCount = 3;
			this.referLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.referLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.referLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.referLayout.Controls.Add(this.refersToLabel, 0, 0);
			this.referLayout.Controls.Add(this.cancelButton, 0, 1);
			this.referLayout.Controls.Add(this.updateButton, 1, 1);
			this.referLayout.Controls.Add(this.refersToTextBox, 2, 1);
			this.referLayout.Name = "tblRefer";
			this.referLayout.RowCount = 2;
			this.referLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.referLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.referLayout.Dock = DockStyle.Fill;
			this.referLayout.AutoSize = true;
			this.referLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.referLayout.SetColumnSpan(this.refersToLabel, 3);
			this.referLayout.Margin = default(Padding);
			this.refersToLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
			this.refersToLabel.AutoSize = true;
			this.refersToLabel.Name = "lblReferTo";
			this.refersToLabel.TabIndex = 7;
			this.refersToLabel.Text = "Refer to:";
			this.refersToLabel.TextAlign = ContentAlignment.BottomLeft;
			this.refersToLabel.Margin = new Padding(0, 3, 3, 3);
			this.updateButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
			this.updateButton.Margin = new Padding(2, 0, 0, 0);
			this.updateButton.Name = "btnUpdate";
			this.updateButton.Size = new Size(22, 22);
			this.updateButton.TabIndex = 6;
			this.updateButton.TextImageRelation = TextImageRelation.Overlay;
			this.updateButton.UseVisualStyleBackColor = true;
			this.updateButton.Click += this.OnUpdateClick;
			this.cancelButton.Margin = new Padding(2, 0, 0, 0);
			this.cancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
			this.cancelButton.Name = "btnCancel";
			this.cancelButton.Size = new Size(22, 22);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.TextImageRelation = TextImageRelation.Overlay;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += this.OnCancelClick;
			this.refersToTextBox.AutoExcludeSheetName = false;
			this.refersToTextBox.MultilineEnabled = true;
			this.refersToTextBox.DisableText = "";
			this.refersToTextBox.IsCompact = false;
			this.refersToTextBox.LastText = "";
			this.refersToTextBox.TabIndex = 7;
			this.refersToTextBox.Name = "DataRangeTextBox";
			this.refersToTextBox.Size = new Size(473, 22);
			this.refersToTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.refersToTextBox.Margin = new Padding(6, 0, 0, 0);
			this.closeButton.DialogResult = DialogResult.Cancel;
			this.closeButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.closeButton.Name = "btnClose";
			this.closeButton.Size = new Size(75, 24);
			this.closeButton.TabIndex = 8;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += this.OnCloseClick;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this.closeButton;
			base.Controls.Add(this.mainLayout);
			base.FormBorderStyle = FormBorderStyle.Sizable;
			this.MinimumSize = new Size(411, 345);
			base.Name = "NameManagerForm";
			base.Padding = new Padding(4);
			base.SizeGripStyle = SizeGripStyle.Show;
			this.Text = "Name Manager";
			base.ClientSize = new Size(548, 393);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.headerLayout.ResumeLayout(false);
			this.headerLayout.PerformLayout();
			this.listLayout.ResumeLayout(false);
			this.listLayout.PerformLayout();
			this.referLayout.ResumeLayout(false);
			this.referLayout.PerformLayout();
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			base.ResumeLayout(false);
		}

		private RalraNo ralraNo;

		/// <summary>
		/// The cancel decision from the last ItemChecking, reused once after a failed save.
		/// </summary>
		private bool cancelItemChecking;

		/// <summary>
		/// False only after ApplyRefersTo failed inside ConfirmPendingChanges. New, Edit, close and
		/// item checking stop while it is false.
		/// </summary>
		private bool changesResolved = true;

		/// <summary>
		/// The full set of names behind the list. Filtering only hides its rows and never removes
		/// them.
		/// </summary>
		private DataTable nameTable;

		/// <summary>
		/// The sheet active when the form opened, restored by ConfirmPendingChanges.
		/// </summary>
		private SheetView originalSheet;

		private ListViewItemComparer listViewSorter = new ListViewItemComparer();

		private MultiScalingImageListResourcesManager imageListManager;

		private bool isResizing;

		private bool isAdjustingLayout;

		/// <summary>
		/// Active cell captured in OnShown. It is -1 until then.
		/// </summary>
		private int activeRow = -1;

		private int activeColumn = -1;

		/// <summary>
		/// Horizontal DPI scale that the current images were loaded for.
		/// </summary>
		private float currentScale;

		private Size normalMinimumSize;

		/// <summary>
		/// Empty outside compact mode, which is how the MinimumSize getter detects the mode.
		/// </summary>
		private Size compactMinimumSize;

		private Rectangle savedSplitBounds;

		private int savedSplitterDistance;

		private string baseTitle = "";

		private string compactTitleSuffix = "";

		/// <summary>
		/// The remembered formula box height. -1 means "fit to the lower panel" on the next layout.
		/// </summary>
		private int refersToHeight = -1;

		/// <summary>
		/// Set by user typing in the formula box, and cleared by every save, cancel or reload.
		/// </summary>
		private bool isRefersToDirty;

		/// <summary>
		/// The prefix + placeholder + suffix text shown as the value of names that are not
		/// evaluated.
		/// </summary>
		private string complexValueText;

		/// <summary>
		/// Key of the current item. Empty means none. It lets selection survive rebuilds of the
		/// list.
		/// </summary>
		private string selectedKey = string.Empty;

		private ArrayList columnKeys = new ArrayList();

		private IContainer components;

		private CueOverrideButton newButton;

		private CueOverrideButton editButton;

		private CueOverrideButton deleteButton;

		private CheckableListView nameListView;

		private System.Windows.Forms.ColumnHeader nameColumn;

		private System.Windows.Forms.ColumnHeader valueColumn;

		private System.Windows.Forms.ColumnHeader refersToColumn;

		private ModelessTextBox refersToTextBox;

		private CueLabel refersToLabel;

		private CueOverrideButton closeButton;

		private CueOverrideButton cancelButton;

		private CueOverrideButton updateButton;

		private FilterDropDownButton filterButton;

		private SplitContainer splitContainer;

		private TableLayoutPanel mainLayout;

		private TableLayoutPanel referLayout;

		private TableLayoutPanel listLayout;

		private TableLayoutPanel headerLayout;

		/// <summary>
		/// All three filter enums start at 1, so None is 1 and the default value 0 is not a named
		/// member.
		/// </summary>
		public enum ScopeFilter
		{
			None = 1,
			Workbook,
			Worksheet
		}

		public enum ErrorFilter
		{
			None = 1,
			WithError,
			WithoutError
		}

		internal enum TypeFilter
		{
			None = 1,
			DefinedNames,
			TableNames
		}
	}
}
