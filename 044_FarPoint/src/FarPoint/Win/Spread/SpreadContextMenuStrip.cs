/*
 * Builds and runs the spreadsheet control's right-click menu. GenerateMenuItems clears the strip,
 * picks a menu kind from the clicked area, the selection and the pivot state, and refills it from
 * item arrays cached per owner. UpdateItemStates then walks the items by Name and sets Visible,
 * Enabled and Text from protection, locks, tables, filters, comments and clipboard state. Click
 * handlers attached during generation, and removed by DetachHandlers on the next one, dispatch on
 * item Name to paste, insert, delete, filter, sort, table, note and shape operations, mostly
 * through the owner's UndoManager. Static helpers select the cell or header under the mouse first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This is the built-in context menu for spread.
    /// </summary>
    [ToolboxItem(false)]
    public class SpreadContextMenuStrip : FarPoint.Win.Spread.Controls.ContextMenuStripEx
    {
        /// <summary>
        /// The spreadsheet control the menu was last generated for. GenerateMenuItems assigns it,
        /// and nearly every handler and state property reads through it. It stays null until the
        /// first generation, which is why CommentsEnabled and IsFormulaEditing test it for null.
        /// </summary>
        private RalraNo _owner;
        /// <summary>
        /// Holds the kind of menu currently shown. GenerateMenuItems resets it to this cast value
        /// before rebuilding and assigns the requested or redirected type only after items are
        /// added, so its early returns leave the reset value. UpdateItemStates switches on it, and
        /// IsCurrentMenuType compares against it.
        /// </summary>
        internal ContextMenuType MenuType = (ContextMenuType)(-1);
        private bool _clickable;
        /// <summary>
        /// Each array caches the items of one menu so they are built once and re-added to Items on
        /// every generation. When the owner changes, GenerateMenuItems nulls the column header, row
        /// header, filter, corner and shape caches. TabStripItems is rebuilt on every TabStrip
        /// generation.
        /// </summary>
        internal ToolStripItem[] ColumnHeaderItems;
        internal ToolStripItem[] RowHeaderItems;
        internal ToolStripItem[] FilterItems;
        internal ToolStripItem[] CornerItems;
        internal ToolStripItem[] ShapeItems;
        internal ToolStripItem[] TabStripItems;
        internal ToolStripItem[] ViewportItems;
        internal ToolStripItem[] PivotItems;
        /// <summary>
        /// Null unless the active cell lies in a pivot table when the Viewport or Corner menu is
        /// generated. It is then true for a non-blank pivot cell and false for a blank one. That
        /// value selects the pivot field menu or the pivot table menu, and UpdateItemStates hands
        /// such menus to PivotContextMenuStrip.
        /// </summary>
        internal bool? MenuToolTip { get; private set; }
        /// <summary>
        /// Plugin cell type settings loaded by AddCellTypesMenu. ApplyCellTypeByName searches them
        /// for the Gc-prefixed names. The field stays null until AddCellTypesMenu has run.
        /// </summary>
        private ArrayList _lazyCellTypeSettingList = null;
        /// <summary>
        /// These keep the exact delegates taken from the active view for the tab strip menu, so
        /// DetachHandlers can unsubscribe the same instances on the next generation.
        /// </summary>
        private CancelEventHandler _tabStripOpening;
        private ToolStripItemClickedEventHandler _tabStripItemClicked;

        /// <summary>
        /// These are distinct bits ORed into the int that GetPasteFlags returns and UpdateGallery
        /// stores in the gallery's Tag. For example, a copy that can be pasted and can also take
        /// the transpose bit yields 1 | 4 = 5. A tag of exactly 16 means plain text is the only
        /// paste form available.
        /// </summary>
        private const int _tag_paste_available = 1;
        private const int _tag_paste_formatting = 2;
        private const int _tag_paste_transpose = 4;
        private const int _tag_paste_available_drawing = 8;
        private const int _tag_paste_keep_text_only = 16;
        private const int _tag_paste_picture_in_cell = 32;
        private const int _tag_paste_merge_conditional_formatting = 64;

        /// <summary>
        /// An upper bound compared against the sheet's row or column count. UpdateItemStates
        /// disables insert items beyond it, and the legacy Insert path skips adding rows or columns
        /// beyond it.
        /// </summary>
        private const int MaxInsertCount = 1073741823;
        /// <summary>
        /// Default context menu strip
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static SpreadContextMenuStrip Default { get => _default; }
        /// <summary>
        /// Snapshots a strip's items into an array. A WinForms item can belong to only one
        /// ToolStrip, and adding it to this menu's Items moves it out of the source strip, so the
        /// copy must exist before the items are re-added.
        /// </summary>
        private ToolStripItem[] ToItemArray(ContextMenuStrip contextMenu)
        {
            ToolStripItem[] a = new ToolStripItem[contextMenu.Items.Count];
            contextMenu.Items.CopyTo(a, 0);
            return a;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadContextMenuStrip" /> class.
        /// </summary>
		public SpreadContextMenuStrip()
        {
            MenuType = (ContextMenuType)(-1);
        }

        /// <summary>
        /// Reacts only to clicks on children of the "ContextMenu.CellTypes" submenu. It builds an
        /// assembly-qualified type name from the item Name: Gc-prefixed names point into the
        /// InputMan plugin assembly, all others into the spread assembly. If the type resolves,
        /// ApplyCellTypeByName opens the dialog. Otherwise CellTypeDialog.ApplyCellTypeToSelection
        /// runs with a null cell type. Either path raises NotifyDataChanged when it reports a
        /// change.
        /// </summary>
        private void OnCellTypeItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            System.Type cellType;
            ToolStripItem clickedItem = e.ClickedItem;
            string name = clickedItem.Name;

            if (clickedItem.OwnerItem != null)
            {
                switch (clickedItem.OwnerItem.Name)
                {
                    case "ContextMenu.CellTypes":

                        String FullName;
                        // An ordinal comparison keeps the "Gc" prefix test independent of the
                        // current culture.
                        if (name.StartsWith("Gc", StringComparison.Ordinal))
                            FullName = "GrapeCity.Win.Spread.InputMan.CellType." + name + ",GrapeCity.Win.PluginInputMan";
                        else
                            FullName = "FarPoint.Win.Spread.CellType." + name + ","  + typeof(RalraNo).Assembly.FullName;
                        // With throwOnError false, Type.GetType returns null for a missing
                        // assembly or type instead of throwing. The last false makes the name
                        // match case-sensitive.
                        cellType = System.Type.GetType(FullName, false, false);
                        if (cellType != null)
                        {
                            if (ApplyCellTypeByName(name))
                                NotifyDataChanged();
                        }
                        else
                        {
                            global::CellTypeDialog.ApplyCellTypeToSelection(_owner, null, false, null);
                            NotifyDataChanged();
                        }
                        break;
                }
            }
        }
        #region IDENTIFY_CONTEXT_TYPE

        /// <summary>
        /// Tells callers whether the menu already built matches a requested type. For Viewport it
        /// also compares pivot state: whether MenuToolTip has a value must match whether the active
        /// cell is in a pivot table. For pivot cells, the stored value must match whether the cell
        /// is a non-blank pivot cell. Example: a menu built on a pivot data cell (MenuToolTip true)
        /// fails once the active cell moves to a blank pivot cell.
        /// </summary>
        internal bool IsCurrentMenuType(ContextMenuType parentType)
        {
            if (parentType != MenuType)
                return false;
            if (parentType == ContextMenuType.Viewport)
            {
                IRange r = _owner.ActiveSheet.AsWorksheet().ActiveCell;
                bool pivotTable = r?.PivotTable != null;
                // A menu built outside a pivot table has no MenuToolTip value, so it cannot serve
                // a pivot cell, and the reverse holds too.
                if (pivotTable != MenuToolTip.HasValue) return false;
                else if (pivotTable)
                {
                    var pc = r.PivotCell;
                    bool dataCell = pc != null && pc.PivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.BlankCell;
                    return dataCell == MenuToolTip;
                }
            }
            return true;
        }        
        /// <summary>
        /// Builds a CellStateEventArgs flagged DataChanged and passes it to _owner.m_ns only when
        /// _owner.m_nt() returns true.
        /// </summary>
        private void NotifyDataChanged()
        {
            var cse = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
            cse.DataChanged = true;
            if (_owner.m_nt())
                _owner.m_ns(cse);
        }

        /// <summary>
        /// Maps a cell type name to a new default instance of that type and hands it to
        /// ShowCellTypeDialog, returning that call's result. An unrecognised name leaves cellType
        /// null, and the dialog opens with null.
        /// </summary>
        private bool ApplyCellTypeByName(object cellTypeKey)
        {
            var cellType = default(FarPoint.Win.Spread.CellType.ICellType);
            var strName = (string)cellTypeKey;
            switch (strName)
            {
                case "GeneralCellType":
                    cellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                    break;
                case "TextCellType":
                    cellType = new FarPoint.Win.Spread.CellType.TextCellType();
                    break;
                case "NumberCellType":
                    cellType = new FarPoint.Win.Spread.CellType.NumberCellType();
                    break;
                case "PercentCellType":
                    cellType = new FarPoint.Win.Spread.CellType.PercentCellType();
                    break;
                case "CurrencyCellType":
                    cellType = new FarPoint.Win.Spread.CellType.CurrencyCellType();
                    break;
                case "RegularExpressionCellType":
                    cellType = new FarPoint.Win.Spread.CellType.RegularExpressionCellType();
                    break;
                case "ButtonCellType":
                    cellType = new FarPoint.Win.Spread.CellType.ButtonCellType();
                    break;
                case "CheckBoxCellType":
                    cellType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                    break;
                case "MultiOptionCellType":
                    cellType = new FarPoint.Win.Spread.CellType.MultiOptionCellType();
                    break;
                case "ComboBoxCellType":
                    cellType = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
                    break;
                case "MultiColumnComboBoxCellType":
                    cellType = new FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType();
                    break;
                case "ListBoxCellType":
                    cellType = new FarPoint.Win.Spread.CellType.ListBoxCellType();
                    break;
                case "RichTextCellType":
                    cellType = new FarPoint.Win.Spread.CellType.RichTextCellType();
                    break;
                case "DateTimeCellType":
                    cellType = new FarPoint.Win.Spread.CellType.DateTimeCellType();
                    break;
                case "ImageCellType":
                    cellType = new FarPoint.Win.Spread.CellType.ImageCellType();
                    break;
                case "ProgressCellType":
                    cellType = new FarPoint.Win.Spread.CellType.ProgressCellType();
                    break;
                case "SliderCellType":
                    cellType = new FarPoint.Win.Spread.CellType.SliderCellType();
                    break;
                case "MaskCellType":
                    cellType = new FarPoint.Win.Spread.CellType.MaskCellType();
                    break;
                case "HyperLinkCellType":
                    cellType = new FarPoint.Win.Spread.CellType.HyperLinkCellType();
                    break;
                case "GcMaskCellType":
                case "GcNumberCellType":
                case "GcTextBoxCellType":
                case "GcCharMaskCellType":
                case "GcComboBoxCellType":
                case "GcDateTimeCellType":
                case "GcTimeSpanCellType":
                    // InputMan type
                    for (int i = 0; i <= _lazyCellTypeSettingList.Count - 1; i++)
                    {
                        var setting = (FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)_lazyCellTypeSettingList[i];
                        String ptypeName = Convert.ToString(setting.GetProperty("DisplayName"));
                        if (((string)cellTypeKey).IndexOf(ptypeName) >= 0)
                        {
                            cellType = setting.CellType;
                            break;
                        }
                    }
                    break;
            }
            return ShowCellTypeDialog(cellType);
        }

        /// <summary>
        /// Requires an active sheet with an active cell or at least one selection. Cell editing is
        /// stopped before the modal cell type dialog opens with this menu as owner, and the method
        /// returns true only when the dialog ends with OK. Without a target it shows the localised
        /// "NoSelectedItemError" warning and returns false.
        /// </summary>
        internal bool ShowCellTypeDialog(FarPoint.Win.Spread.CellType.ICellType cellType)
        {
            if (_owner.ActiveSheet != null && (_owner.ActiveSheet.ActiveCell != null || (_owner.ActiveSheet.GetSelections() != null && _owner.ActiveSheet.GetSelections().Length > 0)))
            {
                if (_owner.EditMode)
                    _owner.StopCellEditing();
                System.Windows.Forms.Form cellTypeForm = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CellTypes(_owner, cellType);
                return cellTypeForm.ShowDialog(this) == DialogResult.OK;
            }
            else
            {
                // A fresh ResourceManager is built on each call; GetResourceManager keeps no
                // cached instance.
                ResourceManager res = GetResourceManager();
                MessageBox.Show(res.GetString ("NoSelectedItemError"), _owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }

        /// <summary>
        /// Inserts the cell types submenu at index to and fills it in a fixed order: the 19
        /// built-in types, then, when plugin settings load, a separator and the 7 InputMan types,
        /// then a separator and the "Clear" item. Icon size is 16 scaled by the DPI factor and
        /// rounded away from zero.
        /// </summary>
        private ToolStripMenuItem AddCellTypesMenu(Controls.ContextMenuStripEx ctm, int to)
        {
            ToolStripMenuItem mainItem = null;
            ResourceManager rm = GetResourceManager();
            
            global::SpreadContextMenuResourceManager rs = CreateImageLoader();
            // Example: a scale factor of 1.25 gives 20 pixels, and 1.5 gives 24.
            int space = (int)Math.Round(16 * DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);

            mainItem = new ToolStripMenuItem(rm.GetString("ContextMenu.CellTypes"), null, null, "ContextMenu.CellTypes");
            ctm.Items.Insert(to, mainItem);

            // arrT and arrP are parallel arrays, so entry i of each describes the same menu item;
            // both must keep the same length and order. A null in arrP means the icon key is built
            // from the type name instead.
            string[] arrT = { "ButtonCellType",
            "CheckBoxCellType",
            "ComboBoxCellType",
            "CurrencyCellType",
            "DateTimeCellType",
            "GeneralCellType",
            "HyperLinkCellType",
            "ImageCellType",
            "ListBoxCellType",
            "MaskCellType",
            "MultiColumnComboBoxCellType",
            "MultiOptionCellType",
            "NumberCellType",
            "PercentCellType",
            "ProgressCellType",
            "RegularExpressionCellType",
            "RichTextCellType",
            "SliderCellType",
            "TextCellType"};
            string[] arrP = { null,
            null,
            null,
            "Home.Number.NumberFormat.Currency",
            null,
            "Home.Number.NumberFormat.General",
            null,
            "Insert.Illustrations.Picture",
            null,
            null,
            null,
            "Developer.FormControls.OptionButton",
            "Home.Number.NumberFormat.Number",
            "Home.Number.NumberFormat.Percentage",
            null,
            "Formulas.FunctionLibrary.Text",
            null,
            null,
            "Home.Number.NumberFormat.Text" };

            ToolStripMenuItem imsItem;
            Bitmap img;

            for (int i = 0; i < arrT.Length; i++)
            {
                string txt = rm.GetString ("ContextMenu.CellTypes." + arrT[i]);
                // Example: i = 3 ("CurrencyCellType") uses the key
                // "Home.Number.NumberFormat.Currency". i = 0 ("ButtonCellType") has no override
                // and uses "Home.CellType.CellTypes.ButtonCellType".
                string key = arrP[i] ?? ("Home.CellType.CellTypes." + arrT[i]);
                img = rs.GetIconBitmap(key, space);
                // Only the first entry goes through AddTallMenuItem, with mainItem as the owning
                // item. The rest are plain menu items appended to mainItem's drop-down.
                if (i == 0)
                {
                    ctm.AddTallMenuItem(txt, img, null, arrT[i], mainItem);
                }
                else
                {
                    imsItem = new ToolStripMenuItem(txt, img, null, arrT[i]);
                    mainItem.DropDownItems.Add(imsItem);
                }                    
            }

            // The loaded list is kept in the field, not a local, because ApplyCellTypeByName reads
            // it later when a Gc item is clicked.
            _lazyCellTypeSettingList = RalraNo.LoadInputManPluginCellType();
            if (_lazyCellTypeSettingList != null && _lazyCellTypeSettingList.Count > 0)
            {
                string[] arrIM = { "GcCharMaskCellType",
                "GcComboBoxCellType",
                "GcDateTimeCellType",
                "GcMaskCellType",
                "GcNumberCellType",
                "GcTextBoxCellType",
                "GcTimeSpanCellType"};
                // This separator appears only when plugin items follow it.
                mainItem.DropDownItems.Add(new ToolStripSeparator());
                for (int i = 0; i < arrIM.Length; i++)
                {
                    string txt = rm.GetString("ContextMenu.CellTypes." + arrIM[i]);
                    string key = "Home.CellType.CellTypes." + arrIM[i];
                    img = rs.GetIconBitmap(key, space);
                    imsItem = new ToolStripMenuItem(txt, img, null, arrIM[i]);
                    mainItem.DropDownItems.Add(imsItem);
                }
            }
            // The trailing separator and "Clear" item are added whether or not plugin types
            // loaded.
            mainItem.DropDownItems.Add(new ToolStripSeparator());
            
            img = rs.GetIconBitmap("Home.CellType.ClearCellType", space);
            imsItem = new ToolStripMenuItem(rm.GetString("ContextMenu.CellTypes.Clear"), img, null, "Clear");
            mainItem.DropDownItems.Add(imsItem);

            return mainItem;
        }

        #endregion

        #region PASTE_COMMANDS

        /// <summary>
        /// Returns the owner's workbook as an IWorkbook. HasFlattenStyles and several paste checks
        /// cast it to the concrete Workbook.
        /// </summary>
        internal GrapeCity.Spreadsheet.IWorkbook UsesDefaultRenderer { get => _owner.AsWorkbook(); }
        internal bool HasFlattenStyles { get => ((GrapeCity.Spreadsheet.Workbook)UsesDefaultRenderer).Styles.IsFlattenStyles; }
        /// <summary>
        /// Tests the Protect bit of the owner's LegacyBehaviors flags. GetFilterState uses it to
        /// keep filtering and sorting enabled under legacy protection.
        /// </summary>
        internal bool IsProtected { get => (_owner.LegacyBehaviors & LegacyBehaviors.Protect) != 0; }
        internal GrapeCity.Spreadsheet.Worksheet ActiveWorksheet { get => ((GrapeCity.Spreadsheet.Workbook)_owner.AsWorkbook()).ActiveSheet; }        
        private bool HasActiveSheet { get => _owner.AsWorkbook().ActiveSheet != null; }        
        /// <summary>
        /// True only when the workbook's styles are flattened and its ShapeEngine compatibility
        /// feature is off. It decides whether GetCellItems adds the comment and note items, and
        /// whether UpdateItemStates classifies the active cell's comment.
        /// </summary>
        internal bool CommentsEnabled
        {
            get
            {
                if (_owner == null) return false;
                var workbook = (GrapeCity.Spreadsheet.Workbook)UsesDefaultRenderer;
                return !workbook.CompatibleFeatures.ShapeEngine && workbook.Styles.IsFlattenStyles;
            }
        }        
        /// <summary>
        /// Returns the table under the active cell. HasCells is checked first, so an empty sheet,
        /// or no sheet, returns null without asking the view for an active cell.
        /// </summary>
        private GrapeCity.Spreadsheet.Table ActiveTable
        {
            get
            {
                var sheet = ActiveWorksheet;
                if (sheet != null && HasCells)
                {
                    sheet.View.GetActiveCell(out int r, out int c);
                    return sheet.Tables.Find(r, c);
                }
                return null;
            }
        }        

        /// <summary>
        /// Bit flags that GetClipboardContent ORs together. None2 (zero) means no format this menu
        /// recognises is on the clipboard.
        /// </summary>
        private enum ClipboardContent
        {
            None2    =   0,
            Shape    =   1,
            Chart    =   2,
            CellData =   4,
            Text     =   8
        }
        /// <summary>
        /// Maps a legacy paste item name to the clipboard bits it needs. Example: with only a
        /// string on the clipboard (Text), "Text" is enabled while "All", "Values" and "Link" are
        /// not. Any name not listed returns false.
        /// </summary>
        private bool IsPasteItemEnabled(string itemName, ClipboardContent clipboardInfo)
        {
            switch (itemName)
            {
                case "Text":
                    return (clipboardInfo & (ClipboardContent.Text | ClipboardContent.CellData)) != 0;
                case "Link":
                case "All":
                case "Values":
                case "Formatting":
                case "Formulas":
                    return (clipboardInfo & ClipboardContent.CellData) != 0;
                case "Shape":
                    return (clipboardInfo & ClipboardContent.Shape) != 0;
                case "Chart":
                    return (clipboardInfo & ClipboardContent.Chart) != 0;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// True when any range of the pending cut or copy intersects a table. Every range is
        /// queried against the worksheet of the first range, after passing through
        /// RefineAccessibleRangeReference. UpdateGalleryItems uses it to hide the "Link" gallery
        /// item.
        /// </summary>
        private bool CopyingRangeHasTable
        {
            get
            {
                var cb = ((GrapeCity.Spreadsheet.Workbook)_owner.AsWorkbook()).WorkbookSet.CopyingWorkbook;
                if (cb != null)
                {
                    var ranges = cb.CopyingRanges;
                    var sheet = (GrapeCity.Spreadsheet.Worksheet)ranges[0].Worksheet;
                    int count = ranges.Length;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            var reference = ranges[i].Range;
                            sheet.RefineAccessibleRangeReference(ref reference);
                            var tables = sheet.Tables.Query(reference, false);
                            if (tables.Length > 0) return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True only when an active sheet exists with at least one row and one column. ActiveTable
        /// and GetPasteFlags rely on it before touching the active cell.
        /// </summary>
        private bool HasCells
        {
            get
            {
                var sheet = (GrapeCity.Spreadsheet.Worksheet)_owner.AsWorkbook().ActiveSheet;
                return sheet != null && sheet.RowCount > 0 && sheet.ColumnCount > 0;
            }
        }
        /// <summary>
        /// Builds the top-level paste gallery, six items per row, with one group of eight items.
        /// Each GalleryItem Name is the key that OnGalleryItemSelected passes on to Paste, so it
        /// must match a case in PasteSpecial. UpdateItemStates looks this gallery up by the name
        /// "Paste" and SetPasteEnabled casts it to ToolStripGallery.
        /// </summary>
        private void AddPasteGallery(Controls.ContextMenuStripEx parent, global::SpreadContextMenuResourceManager rm, ResourceManager res)
        {
            var gallery = new Controls.ToolStripGallery("Paste");
            gallery.Image = rm.GetIconBitmap("Home.Clipboard.Paste", 16);
            gallery.ItemsPerRow = 6;
            gallery.ItemSelected += OnGalleryItemSelected;
            parent.Items.Add(gallery);

            // Paste
            var group = new Controls.ToolStripGallery.Group();
            group.Text = res.GetString("ContextMenu.PasteOptions");
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Paste", Image = rm.GetIconBitmap("Home.Clipboard.Paste", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Paste") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Values", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Values", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Values.Values") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Formulas", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Formulas", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Formulas") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Transpose", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Transpose", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Transpose") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Formatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Formatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.Formatting") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Link", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Link", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.Link") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "KeepTextOnly", Image = rm.GetIconBitmap("Home.Clipboard.Paste.KeepTextOnly", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.KeepTextOnly") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "PictureInCell", Image = rm.GetIconBitmap("Home.Clipboard.Paste.PictureInCell", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.PictureInCell") });

            // The gallery holds a single group here, so the values-group rule that
            // UpdateGalleryItems applies at group index 1 does not apply to this gallery.
            gallery.Groups.Add(group);
        }
        /// <summary>
        /// Adds the "PasteSpecial" item, whose drop-down holds the options gallery and a final
        /// "PasteSpecial" entry that opens the full dialog. The gallery must stay Items[0] of the
        /// drop-down, because OnPasteSpecialDropDownOpening reads it by index, and the drop-down
        /// refreshes the gallery each time it opens.
        /// </summary>
        private void AddPasteSpecialMenu(Controls.ContextMenuStripEx parent, global::SpreadContextMenuResourceManager rm, ResourceManager res)
        {
            var special = parent.AddTallMenuItem(res.GetString("ContextMenu.PasteSpecial"), null, null, "PasteSpecial", null);
            special.DropDownOpening += OnPasteSpecialDropDownOpening;
            parent.Items.Add(special);

            // The cast assumes the drop-down created by AddTallMenuItem is a ContextMenuStripEx.
            // The drop-down's ItemClicked is hooked here rather than the main menu's.
            var menu = (Controls.ContextMenuStripEx)special.DropDown;
            menu.ItemClicked += OnPasteSpecialItemClicked;
            menu.ShowImageMargin = false;

            var gallery = new Controls.ToolStripGallery("PasteSpecialOptions");
            // Example: with a scale factor of 1.5, the left padding is round(3.0) = 3 pixels.
            gallery.Control.Padding = new Padding((int)Math.Round(DPISupporting.DPIUtils.ScaleFactor * 2, MidpointRounding.AwayFromZero), 0, 0, 0);
            gallery.ItemsPerRow = 4;
            gallery.ItemSelected += OnGalleryItemSelected;
            special.DropDownItems.Add(gallery);

            // Paste
            var group = new Controls.ToolStripGallery.Group();
            group.Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste");
            // Group order matters: UpdateGalleryItems treats index 1 as the values group and hides
            // the whole group when cell paste is unavailable. The order must therefore stay Paste,
            // Values, Options.
            gallery.Groups.Add(group);
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Paste", Image = rm.GetIconBitmap("Home.Clipboard.Paste", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Paste") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Formulas", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Formulas", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Formulas") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "FormulasNumberFormatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.FormulasNumberFormatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.FormulasNumberFormatting") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "KeepSourceFormatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.KeepSourceFormatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.KeepSourceFormatting") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "NoBorders", Image = rm.GetIconBitmap("Home.Clipboard.Paste.NoBorders", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.NoBorders") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "KeepSourceColumnWidths", Image = rm.GetIconBitmap("Home.Clipboard.Paste.KeepSourceColumnWidths", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.KeepSourceColumnWidths") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Transpose", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Transpose", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.Transpose") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "MergeConditionalFormatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.MergeConditionalFormatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Paste.MergeConditionalFormatting") });
            
            // Value
            group = new Controls.ToolStripGallery.Group();
            group.Text = res.GetString("ContextMenu.PasteSpecial.Groups.Values");
            gallery.Groups.Add(group);
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Values", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Values", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Values.Values") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "ValuesNumberFormatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.ValuesNumberFormatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Values.ValuesNumberFormatting") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "ValuesSourceFormatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.ValuesSourceFormatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Values.ValuesSourceFormatting") });

            // Options
            group = new Controls.ToolStripGallery.Group();
            group.Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options");
            gallery.Groups.Add(group);
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Formatting", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Formatting", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.Formatting") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Link", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Link", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.Link") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "Picture", Image = rm.GetIconBitmap("Home.Clipboard.Paste.Picture", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.Picture") });
            group.Add(new Controls.ToolStripGallery.GalleryItem() { Name = "LinkedPicture", Image = rm.GetIconBitmap("Home.Clipboard.Paste.LinkedPicture", 24), Text = res.GetString("ContextMenu.PasteSpecial.Groups.Options.LinkedPicture") });

            // The trailing plain item shares the "PasteSpecial" name with its parent.
            // OnPasteSpecialItemClicked matches it by that name to open the dialog.
            special.DropDownItems.Add(new ToolStripSeparator());
            var item = new ToolStripMenuItem(res.GetString("ContextMenu.PasteSpecial"), null, null, "PasteSpecial");
            special.DropDownItems.Add(item);
            parent.SetClickableDropDownItem(special, item);
        }
        /// <summary>
        /// Fires for items of the Paste Special drop-down. Only the plain "PasteSpecial" entry
        /// reacts; gallery choices arrive through OnGalleryItemSelected.
        /// </summary>
        private void OnPasteSpecialItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "PasteSpecial")
                BuiltInDialogs.PasteSpecial(_owner);
        }
        /// <summary>
        /// Computes the paste flags and stores them in gallery.Tag. enableChanged is true when the
        /// tag was unset or differs, so callers relayout only on change. It returns false, leaving
        /// the items untouched, when the flags are 0, meaning nothing can be pasted.
        /// </summary>
        private bool UpdateGallery(Controls.ToolStripGallery gallery, out bool enableChanged)
        {
            int tag = GetPasteFlags(out bool transpose);
            enableChanged = gallery.Tag == null || (int)gallery.Tag != tag;
            gallery.Tag = tag;
            if (tag == 0) return false;
            UpdateGalleryItems(gallery, tag, transpose);
            return true;
        }
        /// <summary>
        /// Sets each gallery item's visibility from the paste flags. The values group (index 1) is
        /// hidden, and its items skipped, when cell paste is unavailable. Every other item is
        /// matched by Name against a flag or a combination of flags.
        /// </summary>
        private void UpdateGalleryItems(Controls.ToolStripGallery gallery, int tag, bool transpose)
        {
            var groups = gallery.Groups;
            bool isPasteOK = (tag & _tag_paste_available) != 0;
            bool isDrawingAvailable = (tag & _tag_paste_available_drawing) != 0;
            for (int g = 0; g < groups.Count; g++)
            {
                var group = groups[g];
                if (g == 1) // values
                {
                    group.Visible = isPasteOK;
                    if (!isPasteOK) continue;
                }
                for (int i = 0, ic = group.Count; i < ic; i++)
                {
                    var item = group[i];
                    var v = item.Name;
                    switch (v)
                    {
                        case "Paste":
                            // "Paste" is hidden only when the tag is exactly the keep-text-only
                            // bit, that is, when plain text is the only form on offer. Because &&
                            // binds tighter than ||, it is enabled when cell paste is possible, or
                            // when drawing paste is possible and no cut or copy is pending.
                            item.Visible = tag != _tag_paste_keep_text_only;
                            if (!item.Visible) continue;
                            item.Enabled = isPasteOK || isDrawingAvailable && UsesDefaultRenderer.WorkbookSet.CutCopyMode == CutCopyMode.None;
                            break;
                        case "Formulas":
                        case "FormulasNumberFormatting":
                        case "KeepSourceFormatting":
                        case "NoBorders":
                        case "KeepSourceColumnWidths":
                        case "ValuesNumberFormatting":
                        case "ValuesSourceFormatting":
                        case "Values":
                            // transpose is true only in Copy mode, so after a Cut these variants
                            // are hidden even when a paste is possible.
                            item.Visible = isPasteOK && transpose;
                            break;
                        case "Link":
                            // Link also requires that none of the copied ranges intersects a
                            // table.
                            item.Visible = isPasteOK && transpose && !CopyingRangeHasTable;
                            break;
                        case "Formatting":
                            item.Visible = (tag & _tag_paste_formatting) != 0;
                            break;
                        case "Transpose":
                            item.Visible = (tag & _tag_paste_transpose) != 0;
                            break;
                        case "LinkedPicture":
                        case "Picture":
                            item.Visible = isDrawingAvailable;
                            break;
                        case "KeepTextOnly":
                            item.Visible = (tag & _tag_paste_keep_text_only) != 0;
                            break;
                        case "PictureInCell":
                            item.Visible = (tag & _tag_paste_picture_in_cell) != 0;
                            break;
                        case "MergeConditionalFormatting":
                            item.Visible = (tag & _tag_paste_merge_conditional_formatting) != 0;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Summarises what can be pasted into the active sheet as the _tag_ bits. It checks
        /// protection, object and formatting locks, the locked state of the active cell, whether an
        /// internal cut or copy is pending and can be pasted into the current selections, and which
        /// clipboard formats exist. The transpose out-value is true only for a pending Copy.
        /// </summary>
        internal int GetPasteFlags(out bool transpose)
        {
            var book = (GrapeCity.Spreadsheet.Workbook)_owner.AsWorkbook();
            var wbSet = book.WorkbookSet;
            // source is true while an internal cut or copy is pending. Transpose-related options
            // apply only to Copy.
            bool source = wbSet.CutCopyMode != GrapeCity.Spreadsheet.CutCopyMode.None;
            transpose = wbSet.CutCopyMode == GrapeCity.Spreadsheet.CutCopyMode.Copy;
            bool bitmapAvailable = GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable(17); // CF_DIBV5
            var sheet = book.ActiveSheet;

            int row_count = sheet.View.SelectionCount;
            // isAvailable is true whenever ProtectionMode is not UserInterface. The lock checks
            // below take effect only in that case, matching IsLockAllowed.
            bool isAvailable = sheet.ProtectionMode != ProtectionMode.UserInterface;
            var locks = sheet.Locks;
            int tag = 0;
            // Drawing paste starts enabled unless locks apply and the Objects lock is set. The
            // branches below can only narrow it.
            bool richPasteEnabled = !isAvailable || (locks & WorksheetLocks.Objects) == 0;
            
            bool isExcelOpen = HasCells;
            // The active cell counts as locked only when the sheet has cells, locks apply, and the
            // cell itself is Locked.
            bool lockedCell = isExcelOpen && isAvailable && sheet.ActiveCell.Locked;

            // A bitmap on the clipboard allows picture-in-cell unless the active cell is locked
            // under protection.
            if (bitmapAvailable)
                if (!isAvailable || !lockedCell)
                    tag |= _tag_paste_picture_in_cell;

            if (source)
            {
                var sourceRanges = wbSet.CopyingWorkbook.CopyingRanges;
                var reference = new Reference[sourceRanges.Length];

                var sourceSheet = sourceRanges[0].Worksheet;
                // Drawing paste also needs the copy source sheet to have rows and columns.
                richPasteEnabled &= sourceSheet.RowCount > 0 && sourceSheet.ColumnCount > 0;

                for (int i = 0; i < sourceRanges.Length; i++)
                    reference[i] = sourceRanges[i].Range;

                var selections = sheet.View.GetSelections(false);
                // CanPaste checks the copied ranges against the current selections with the
                // default paste type. The bit it sets gates every cell-data gallery item.
                bool allowPaste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.CanPaste(sourceSheet, reference, sheet, selections, PasteType.Default, transpose, true, false);
                if (allowPaste) tag |= _tag_paste_available;

                if (isExcelOpen)
                {
                    if (transpose)
                    {
                        // Merge Conditional Formatting
                        if (allowPaste && ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, GrapeCity.Spreadsheet.CfExecutedResult>)sheet.FormatConditions).IsAvailable(false))
                            tag |= _tag_paste_merge_conditional_formatting;

                        // The transpose bit requires more than one copied range or a multi-cell
                        // range. It is dropped if any source range touches a table or contains
                        // sparklines, and it is set only if a second CanPaste call with its last
                        // argument true also succeeds.
                        bool paste_link_available = sourceRanges.Length > 1 || !sourceRanges[0].Range.IsOneCell();
                        if (paste_link_available)
                        {
                            foreach (var i in sourceRanges)
                            {
                                var r = i.Range;
                                var ws = (GrapeCity.Spreadsheet.Worksheet)i.Worksheet;
                                ((GrapeCity.Spreadsheet.WorksheetBase)ws).RefineAccessibleRangeReference(ref r);
                                if (ws.Tables.Query(r, false).Length != 0
                                    || (ws.IsSparklineAvailable() && ((GrapeCity.Spreadsheet.CellMatrix<GrapeCity.Spreadsheet.Sparkline>)ws.Sparklines).IsAvailable(r.Row, r.Column, r.Row2, r.Column2)))
                                {
                                    paste_link_available = false;
                                    break;
                                }
                            }
                            if (paste_link_available && GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.CanPaste(sourceSheet, reference, sheet, selections, PasteType.Default, transpose, true, true))
                                tag |= _tag_paste_transpose;
                        }
                    }
                    // The non-short-circuit & evaluates both operands. Formatting paste needs the
                    // Formatting lock to be open or locks not to apply, and a pending Copy rather
                    // than a Cut.
                    if ((!isAvailable || (locks & WorksheetLocks.Formatting) == 0) & transpose)
                        tag |= _tag_paste_formatting;
                }
            }
            else
            {
                // With no internal source, drawing paste needs either a bitmap or an "Excel 2007
                // Internal Shape" format on the system clipboard.
                richPasteEnabled &= bitmapAvailable || GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape");
            }

            // Drawing and keep-text-only are exclusive. Example: on an unprotected sheet with only
            // Unicode text on the clipboard and nothing copied internally, richPasteEnabled
            // becomes false, so the tag is 16. UpdateGalleryItems then hides "Paste" and shows
            // only KeepTextOnly.
            if (richPasteEnabled)
                tag |= _tag_paste_available_drawing;
            else if (!source && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable(13)) // CF_UNICODETEXT
            {
                // Under protection, keep-text-only also needs a single selection whose active cell
                // is unlocked.
                if (!isAvailable || (row_count == 1 && !lockedCell))
                    tag |= _tag_paste_keep_text_only;
            }
            return tag;
        }
        /// <summary>
        /// Performs one paste choice. An active windowless shape takes priority and pastes the
        /// clipboard shape regardless of the name. Otherwise a null name becomes ClipboardPasteAll
        /// and the key is looked up in the owner's action map. A key the map does not know is
        /// passed to PasteSpecial as a gallery item name.
        /// </summary>
        private bool Paste(object customName)
        {
            {
                RalraNo sp = _owner;
                FarPoint.Win.Spread.DrawingSpace.PSShape shape = sp.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
                if (shape != null)
                {
                    ActiveSheetView.ClipboardPasteShape();
                    return true;
                }
            }

            if (customName == null)
                customName = SpreadActions.ClipboardPasteAll;
            var action = _owner.GetActionMap().Get(customName);
            if (action == null)
                return PasteSpecial((string)customName);
            return _owner.UndoManager.Perform(action);
        }

        /// <summary>
        /// Builds the clipboard command that matches a gallery item name and runs it through the
        /// UndoManager. Only "Transpose" passes transpose true. It returns false when nothing is
        /// built: an unknown name, or "PictureInCell" with no bitmap on the clipboard.
        /// </summary>
        private bool PasteSpecial(string name)
        {
            GrapeCity.Spreadsheet.Commands.Command paste;
            GrapeCity.Spreadsheet.Worksheet sheet = ActiveWorksheet;
            bool transpose_exclusive = false;
            bool transpose = false;
            switch (name)
            {
                case "Paste":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Default, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "MergeConditionalFormatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.MergeConditionalFormatting, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "Formulas":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Formulas, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "FormulasNumberFormatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.FormulasNumberFormatting, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "KeepSourceFormatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.KeepSourceFormatting, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "NoBorders":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.NoBorders, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "KeepSourceColumnWidths":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.KeepSourceColumnWidths(sheet);
                    break;
                case "Transpose":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Default, PasteSpecialOperation.None, transpose_exclusive, true);
                    break;
                case "Values":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Values, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "ValuesNumberFormatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.ValuesNumberFormatting, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "ValuesSourceFormatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.ValuesSourceFormatting, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "Formatting":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Formats, PasteSpecialOperation.None, transpose_exclusive, transpose);
                    break;
                case "Link":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteLink(sheet);
                    break;
                case "LinkedPicture":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PastePicture(sheet, true);
                    break;
                case "Picture":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PastePicture(sheet, false);
                    break;
                case "KeepTextOnly":
                    paste = GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.PasteText(sheet);
                    break;
                case "PictureInCell":
                    {
                        // The bitmap is read when the command is built. If the clipboard yields
                        // none, paste stays null and the method returns false.
                        var stm = GrapeCity.Spreadsheet.UI.Clipboard.GetBitmap(ActiveWorksheet);
                        paste = stm != null ? GrapeCity.Spreadsheet.Commands.CellEditCommand.InsertPicture(ActiveWorksheet, stm) : null;
                        break;
                    }
                default:
                    paste = null;
                    break;
            }

            if (paste != null)
            {
                _owner.UndoManager.Execute(paste);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The drop-down is closed first, so it is gone before a paste command runs and raises any
        /// UI of its own.
        /// </summary>
        private void OnGalleryItemSelected(object sender, QueryValueEventArgs e)
        {
            CloseOwnerDropDown((ToolStripItem)sender);
            Paste(e.CustomName);
        }

        /// <summary>
        /// Refreshes the options gallery, Items[0] of the drop-down, each time the Paste Special
        /// submenu opens. The gallery is disabled when no paste flags are set, and the drop-down is
        /// relaid out only when the flag set changed since the last opening.
        /// </summary>
        private void OnPasteSpecialDropDownOpening(object sender, EventArgs e)
        {
            var parent = (ToolStripMenuItem)sender;
            var gallery = (Controls.ToolStripGallery)parent.DropDown.Items[0];
            gallery.Enabled = UpdateGallery(gallery, out bool galleryChanged);
            
            if (galleryChanged && parent.DropDown is Controls.ContextMenuStripEx menu)
                menu.InvalidateLayout();
        }

        /// <summary>
        /// Builds the "LegacyPaste" submenu used when rich paste is off. Its drop-down is a
        /// General-type strip, and its item Names ("All", "Values", "Text", ...) are the keys that
        /// OnLegacyPasteItemClicked and IsPasteItemEnabled switch on.
        /// </summary>
        private void AddLegacyPasteMenu(Controls.ContextMenuStripEx parent, global::SpreadContextMenuResourceManager rm, ResourceManager res)
        {
            var paste = new ToolStripMenuItem(res.GetString("ContextMenu.Paste"), rm.GetIconBitmap("Home.Clipboard.Paste", 16), null, "LegacyPaste");
            paste.DropDownOpening += OnLegacyPasteDropDownOpening;
            parent.Items.Add(paste);

            var menu = (Controls.ContextMenuStripEx)BuiltInDialogs.GetContextMenuStrip(_owner, ContextMenuType.General);
            menu.ItemClicked += OnLegacyPasteItemClicked;
            paste.DropDown = menu;

            menu.AddTallMenuItem(res.GetString("Home.Clipboard.Paste.All.Text"), rm.GetIconBitmap("Home.Clipboard.Paste", 16), null, "All");
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Values.Text"), rm.GetIconBitmap("Home.Clipboard.Paste.Values", 16), null, "Values"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Formatting.Text"), rm.GetIconBitmap("Home.Clipboard.Paste.Formatting", 16), null, "Formatting"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Formulas.Text"), rm.GetIconBitmap("Home.Clipboard.Paste.Formulas", 16), null, "Formulas"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Link.Text"), rm.GetIconBitmap("Home.Clipboard.Paste.Link", 16), null, "Link"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Text.Text"), null, null, "Text"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Shape.Text"), null, null, "Shape"));
            menu.Items.Add(new ToolStripMenuItem(res.GetString("Home.Clipboard.Paste.Chart.Text"), null, null, "Chart"));
        }
        /// <summary>
        /// Maps a legacy submenu item to a SpreadActions key and pastes it. Shape and Chart share
        /// ClipboardPasteShape, and an unrecognised name does nothing.
        /// </summary>
        private void OnLegacyPasteItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            object action = null;
            switch (e.ClickedItem.Name)
            {
                case "All":
                    action = SpreadActions.ClipboardPasteAll;
                    break;
                case "Values":
                    action = SpreadActions.ClipboardPasteValues;
                    break;
                case "Formatting":
                    action = SpreadActions.ClipboardPasteFormatting;
                    break;
                case "Formulas":
                    action = SpreadActions.ClipboardPasteFormulas;
                    break;
                case "Link":
                    action = SpreadActions.ClipboardPasteAsLink;
                    break;
                case "Text":
                    action = SpreadActions.ClipboardPasteAsString;
                    break;
                case "Shape":
                case "Chart":
                    action = SpreadActions.ClipboardPasteShape;
                    break;
            }
            if (action != null)
                Paste(action);
        }
        /// <summary>
        /// On every opening, enables each legacy paste item against the formats currently on the
        /// system clipboard.
        /// </summary>
        private void OnLegacyPasteDropDownOpening(object sender, EventArgs e)
        {
            var parent = (ToolStripMenuItem)sender;
            var range = GetClipboardContent();
            var items = parent.DropDownItems;
            for (int i = 0, ic = items.Count; i < ic; i++)
            {
                var item = items[i];
                item.Enabled = IsPasteItemEnabled(item.Name, range);
            }
        }
        /// <summary>
        /// Rich paste needs both the owner's RichClipboard feature and flattened styles.
        /// CreateEditMenu chooses between the gallery menus and the legacy submenu with it.
        /// </summary>
        private bool UseRichPaste { get => _owner.Features.RichClipboard && HasFlattenStyles; }
        /// <summary>
        /// Builds the clipboard and edit items shared by the cell and header menus. GetCellItems
        /// passes isColumnBar true and gets the table submenus; CreateHeaderMenu passes false. The
        /// Insert and Delete texts set here are provisional, because UpdateItemStates rewrites both
        /// before each display.
        /// </summary>
        private Controls.ContextMenuStripEx CreateEditMenu(global::SpreadContextMenuResourceManager rm, bool isColumnBar, ResourceManager res)
        {
            var parent = (Controls.ContextMenuStripEx)BuiltInDialogs.GetContextMenuStrip(_owner, ContextMenuType.General);
            parent.AddTallMenuItem(res.GetString("ContextMenu.Cut"), rm.GetIconBitmap("Home.Clipboard.Cut", 16), null, "Cut");
            parent.Items.Add(new ToolStripMenuItem(res.GetString("ContextMenu.Copy"), rm.GetIconBitmap("Home.Clipboard.Copy", 16), null, "Copy"));
            if (UseRichPaste)
            {
                AddPasteGallery(parent, rm, res);
                AddPasteSpecialMenu(parent, rm, res);
            }
            else
            {
                AddLegacyPasteMenu(parent, rm, res);
            }
            parent.Items.Add(new ToolStripSeparator());
            // The cell menu (isColumnBar true) starts with the "ContextMenu.InsertCell" text, and
            // header menus with "ContextMenu.InsertTable".
            string insertText = isColumnBar ? res.GetString("ContextMenu.InsertCell") : res.GetString("ContextMenu.InsertTable");
            var insert = new ToolStripMenuItem(insertText, null, null, "Insert");
            var tableInsert = res.GetString("ContextMenu.InsertTable");
            parent.Items.Add(insert);
            var tableDelete = res.GetString("ContextMenu.CellDelete");
            var sheetDelete = res.GetString("RalraNo.TabStripContextMenu.Delete");
            var delete = new ToolStripMenuItem(isColumnBar ? tableDelete : sheetDelete, null, null, "Delete");
            // The Tag tuple keeps both texts. UpdateItemStates shows Item1 (sheet text) for header
            // and corner menus and Item2 (cell text) otherwise.
            delete.Tag = new Tuple<string, string>(sheetDelete, tableDelete);
            parent.Items.Add(delete);
            if (isColumnBar)
            {
                // The InsertTable children are named "InsertTable.Left/Right/Above/Below".
                // OnInsertTableDropDownOpening looks them up by those keys, so renaming one breaks
                // it.
                var insertTable = parent.AddTallMenuItem(tableInsert, null, null, "InsertTable");

                parent.AddTallMenuItem(res.GetString("ContextMenu.InsertTable.Left"), rm.GetIconBitmap("Home.Cells.Insert.InsertTableColumnLeft", 16), null, "InsertTable.Left", insertTable);
                insertTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.InsertTable.Right"), rm.GetIconBitmap("Home.Cells.Insert.InsertTableColumnRight", 16), null, "InsertTable.Right"));
                insertTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.InsertTable.Above"), rm.GetIconBitmap("Home.Cells.Insert.InsertTableRowAbove", 16), null, "InsertTable.Above"));
                insertTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.InsertTable.Below"), rm.GetIconBitmap("Home.Cells.Insert.InsertTableRowBelow", 16), null, "InsertTable.Below"));
                insertTable.DropDownItemClicked += OnItemClicked;
                insertTable.DropDownOpening += OnInsertTableDropDownOpening;
                parent.Items.Add(insertTable);

                // The DeleteTable parent reuses the sheet delete text. Its children's enabled
                // state is set by OnDeleteTableDropDownOpening.
                var deleteTable = parent.AddTallMenuItem(sheetDelete, null, null, "DeleteTable");

                parent.AddTallMenuItem(res.GetString("ContextMenu.DeleteTable.Columns"), rm.GetIconBitmap("Home.Cells.Delete.DeleteColumns", 16), null, "DeleteTable.Columns", deleteTable);
                deleteTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.DeleteTable.Rows"), rm.GetIconBitmap("Home.Cells.Delete.DeleteRows", 16), null, "DeleteTable.Rows"));
                deleteTable.DropDownItemClicked += OnItemClicked;
                parent.Items.Add(deleteTable);
                deleteTable.DropDownOpening += OnDeleteTableDropDownOpening;

                var selectTable = parent.AddTallMenuItem(res.GetString("ContextMenu.SelectTable"), null, null, "SelectTable");
                parent.AddTallMenuItem(res.GetString("ContextMenu.SelectTable.Column"), null, null, "SelectTable.Column", selectTable);
                selectTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.SelectTable.EntireColumn"), null, null, "SelectTable.EntireColumn"));
                selectTable.DropDownItems.Add(new ToolStripMenuItem(res.GetString("ContextMenu.SelectTable.Row"), null, null, "SelectTable.Row"));
                selectTable.DropDownItemClicked += OnItemClicked;
                parent.Items.Add(selectTable);
            }
            parent.Items.Add(new ToolStripMenuItem(res.GetString("ContextMenu.ClearContents"), null, null, "ClearContents"));
            parent.Items.Add(new ToolStripSeparator());
            return parent;
        }
        /// <summary>
        /// Returns whether a table insert item should be visible, and reports in tableFullRange
        /// whether it should be enabled. A null rightOrBelow only asks whether the active cell is
        /// in a table. Right and Below items are visible only at the table's last column or last
        /// data row.
        /// </summary>
        private bool CanInsertTableItem(IWorksheet sheet, bool isRow, bool? rightOrBelow, out bool tableFullRange)
        {
            tableFullRange = false;

            var s = (GrapeCity.Spreadsheet.Worksheet)sheet;
            int selectionCount = s.View.SelectionCount;
            var table = ActiveTable;
            bool r = table != null;
            if (!r) return false;
            var active = sheet.ActiveCell;
            if (selectionCount < 1 && active == null) return false;
            if (!rightOrBelow.HasValue) return r;         // caller only want to know about wherther it is table or not

            bool dir = rightOrBelow.Value;
            // With no selection, the active cell stands in for the last selection.
            var lastSelection = selectionCount > 0 ? s.View.GetSelection(selectionCount - 1) : new Reference(active.Row, active.Column);

            selectionCount = Math.Max(selectionCount, 1);
            bool singleSelection = selectionCount == 1;

            s.RefineAccessibleRangeReference(ref lastSelection);
            var range = table.Range;
            if (isRow)
            {
                if (dir)
                {
                    // With a totals row, the last data row is one above Row2. Example: a table on
                    // rows 2 to 10 with totals shows "Below" only when the active row is 9.
                    r = !table.ShowTotals ? active.Row == range.Row2 : active.Row == range.Row2 - 1;
                    if (!r) return false;
                }
                // A selected shape leaves the item visible but disabled.
                if (HasSelectedShape)
                    tableFullRange = false;
                else if (singleSelection)
                    tableFullRange = IsFullTableColumnSelection(sheet, lastSelection, range, table.ShowHeaders);
                else
                {
                    // With several selections, every one must fall inside this same single table
                    // and pass the full-column test. The first failure disables the item.
                    for (int i = 0; i < selectionCount; i++)
                    {
                        var selection = s.View.GetSelection(i);
                        var found = s.Tables.Query(selection.Row, selection.Column, selection.Row2, selection.Column2, true);
                        bool isSameTable = found != null && found.Length == 1 && found[0] == ActiveTable;
                        if (!isSameTable)
                        {
                            tableFullRange = false;
                            break;
                        }
                        tableFullRange = IsFullTableColumnSelection(sheet, selection, range, table.ShowHeaders);
                        if (!tableFullRange) break;
                    }
                }
            }
            else
            {
                if (dir)
                {
                    r = active.Column == range.Column2;
                    if (!r) return false;
                }
                if (HasSelectedShape)
                    tableFullRange = false;
                else
                {
                    // Column insert needs a single selection inside the table's rows, starting at
                    // or right of its first column, with room for the new columns. Example: with
                    // 100 columns and a table ending at column 97, a 2-column selection passes (2
                    // + 97 < 100) but a 3-column one fails.
                    bool rowRangeCondition = lastSelection.Row >= range.Row && !(lastSelection.Row2 > range.Row2);
                    bool colRangeCondition = lastSelection.ColumnCount + range.Column2 < s.ColumnCount;
                    tableFullRange = singleSelection && rowRangeCondition
                        && !(lastSelection.Column < range.Column) && colRangeCondition;
                }
            }
            return r;
        }
        /// <summary>
        /// True when the selection lies within the table's columns, starts below the table top (or
        /// below the header row when headers are shown), and the rows fit. Example: a table on rows
        /// 5 to 20 with headers rejects a selection starting at row 5. Rows 6 to 8 pass only if 3 +
        /// 20 is less than the sheet's row count.
        /// </summary>
        private bool IsFullTableColumnSelection(IWorksheet sheet, Reference selection, Reference tableRange, bool showHeaders)
        {
            bool columnCondition = selection.Column >= tableRange.Column && !(selection.Column2 > tableRange.Column2);
            bool rowCondition = selection.Row < tableRange.Row || showHeaders && selection.Row == tableRange.Row;
            bool rowRangeCondition = selection.RowCount + tableRange.Row2 < sheet.RowCount;
            return !rowCondition & columnCondition & rowRangeCondition;
        }
        /// <summary>
        /// Each call recomputes enable, so the four pairs are independent. Visible takes the return
        /// value and Enabled the out value.
        /// </summary>
        private void OnInsertTableDropDownOpening(object sender, EventArgs e)
        {
            var sheet = ActiveWorksheet;
            var insert = (ToolStripMenuItem)sender;
            insert.DropDownItems["InsertTable.Right"].Visible = CanInsertTableItem(sheet, false, true, out bool enable);
            insert.DropDownItems["InsertTable.Right"].Enabled = enable;
            insert.DropDownItems["InsertTable.Below"].Visible = CanInsertTableItem(sheet, true, true, out enable);
            insert.DropDownItems["InsertTable.Below"].Enabled = enable;
            insert.DropDownItems["InsertTable.Left"].Visible = CanInsertTableItem(sheet, false, false, out enable);
            insert.DropDownItems["InsertTable.Left"].Enabled = enable;
            insert.DropDownItems["InsertTable.Above"].Visible = CanInsertTableItem(sheet, true, false, out enable);
            insert.DropDownItems["InsertTable.Above"].Enabled = enable;
        }
        /// <summary>
        /// Enables the table column and row delete items from GetDeleteTableConditions, which
        /// evaluates the current selections.
        /// </summary>
        private void OnDeleteTableDropDownOpening(object sender, EventArgs e)
        {
            GetDeleteTableConditions(ActiveWorksheet, out bool rowCondition, out bool columnCondition);
            ToolStripMenuItem delete = (ToolStripMenuItem)sender;
            delete.DropDownItems["DeleteTable.Columns"].Enabled = columnCondition;
            delete.DropDownItems["DeleteTable.Rows"].Enabled = rowCondition;
        }
        /// <summary>
        /// Both outputs start true and only narrow. With one selection, touching several tables
        /// disables both. So does a table range that intersects the selection without IsOverlapped
        /// holding, and a partial header-row selection disables row delete. With several
        /// selections, any table hit disables column delete, and two different tables disable both.
        /// </summary>
        private void GetDeleteTableConditions(GrapeCity.Spreadsheet.Worksheet s, out bool rowCondition, out bool columnCondition)
        {
            rowCondition = true;
            columnCondition = true;
            GrapeCity.Spreadsheet.Table first = null;
            if (s.View.SelectionCount == 1)
            {
                var selection = s.View.GetSelection(0);
                s.RefineAccessibleRangeReference(ref selection);
                var list = s.Tables.Query(selection.Row, selection.Column, selection.Row2, selection.Column2, true);
                if (list != null && list.Length > 0)
                {
                    if (list.Length > 1)
                    {
                        rowCondition = false;
                        columnCondition = false;
                        return;
                    }
                    first = list[0];
                    var tableRange = first.Range;
                    if (tableRange.IsIntersected(ref selection) && !selection.IsOverlapped(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2))
                    {
                        rowCondition = false;
                        columnCondition = false;
                        return;
                    }
                    // Example: a table on rows 3 and 4 with headers has RowCount 2. Selecting row
                    // 4, its only data row, disables row delete.
                    if (first.ShowHeaders && (selection.Row == tableRange.Row && selection.Row2 != tableRange.Row2 || (tableRange.RowCount == 2 && selection.Row == tableRange.Row2)))
                    {
                        rowCondition = false;
                        return;
                    }
                }
            }
            else
            {
                int selectionCount = s.View.SelectionCount;
                for (int i = 0; i < selectionCount; i++)
                {
                    var selection = s.View.GetSelection(i);
                    var list = s.Tables.Query(selection.Row, selection.Column, selection.Row2, selection.Column2, true);
                    if (list != null && list.Length > 0)
                    {
                        columnCondition = false;
                        if (list.Length > 1)
                        {
                            rowCondition = false;
                            columnCondition = false;
                            return;
                        }
                        if (first != null && list[0] != first)
                        {
                            rowCondition = false;
                            columnCondition = false;
                            return;
                        }
                        first = list[0];
                        var tableRange = first.Range;
                        if (tableRange.IsIntersected(ref selection) && !selection.IsOverlapped(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2))
                        {
                            rowCondition = false;
                            columnCondition = false;
                            return;
                        }
                        // With several selections, only the partial header-row rule is checked.
                        // The two-row table rule applies to a single selection.
                        if (first.ShowHeaders && selection.Row == tableRange.Row && selection.Row2 != tableRange.Row2)
                        {
                            rowCondition = false;
                            return;
                        }
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Header menus are the edit menu without table items, plus FormatCells, either ColumnWidth
        /// or RowHeight, Hide, Unhide and PinUnpin. GenerateMenuItems uses "FormatCells" and
        /// "Unhide" as design-mode insertion anchors. PerformItem's "Header" case tells row from
        /// column menus by which size item is present.
        /// </summary>
        private Controls.ContextMenuStripEx CreateHeaderMenu(bool column)
        {
            var res = GetResourceManager();
            global::SpreadContextMenuResourceManager rm = CreateImageLoader();

            var ctm = CreateEditMenu(rm, false, res);
            ctm.Items.Add(new ToolStripMenuItem(res.GetString("ContextMenu.FormatCells"), rm.GetIconBitmap("Components.ContextMenu.FormatCells", 16), null, "FormatCells"));
            ctm.Items.Add(column ?
                    new ToolStripMenuItem(res.GetString("ContextMenu.ColumnWidth"), null, null, "ColumnWidth")
                    : (ToolStripItem)new ToolStripMenuItem(res.GetString("ContextMenu.RowHeight"), null, null, "RowHeight"));
            ctm.Items.Add(new ToolStripMenuItem(res.GetString("RalraNo.TabStripContextMenu.Hide"), null, null, "Hide"));
            ctm.Items.Add(new ToolStripMenuItem(res.GetString("ContextMenu.Unhide"), null, null, "Unhide"));
            ctm.Items.Add(new ToolStripMenuItem(res.GetString("ContextMenu.Pin"), null, null, "PinUnpin"));

            return ctm;
        }
        /// <summary>
        /// Returns the pivot item arrays, building each once. A true argument, meaning a non-blank
        /// pivot cell, gives the pivot field menu, and false gives the pivot table menu. Unlike the
        /// other getters, it does not add the items to this strip or attach click handlers.
        /// </summary>
        internal ToolStripItem[] GetViewportItems(bool parentIsViewport)
        {
            if (parentIsViewport)
            {
                if (PivotItems is null)
                {
                    var fieldMenu = global::PivotContextMenuStrip.CreatePivotFieldMenu(_owner);
                    PivotItems = ToItemArray(fieldMenu);
                }
                return PivotItems;
            }
            else
            {
                if (ViewportItems is null)
                {
                    var tableMenu = global::PivotContextMenuStrip.CreatePivotTableMenu(_owner);
                    ViewportItems = ToItemArray(tableMenu);
                }
                return ViewportItems;
            }
        }

        /// <summary>
        /// Builds the cell menu once, adds its items to this strip and attaches OnItemClicked.
        /// GenerateMenuItems calls DetachHandlers before this, so the handler does not pile up
        /// across generations.
        /// </summary>
        internal ToolStripItem[] GetCellItems()
        {
            if (this.FilterItems is null)
            {
                ResourceManager rm = GetResourceManager();
                global::SpreadContextMenuResourceManager rs = CreateImageLoader();

                var ctm = CreateEditMenu(rs, true, rm);

                // Filter.Clear must stay the first child and Filter.Reapply the second, because
                // OnFilterDropDownOpening reads them by index.
                var filter = ctm.AddTallMenuItem(rm.GetString("ContextMenu.Filter"), null, null, "Filter");
                ctm.AddTallMenuItem(rm.GetString("ContextMenu.Filter.Clear"), rs.GetIconBitmap("Home.Editing.SortFilter.Clear", 16), null, "Filter.Clear", filter);
                filter.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Filter.Reapply"), rs.GetIconBitmap("Home.Editing.SortFilter.Reapply", 16), null, "Filter.Reapply"));
                filter.DropDownItems.Add(new ToolStripSeparator());
                filter.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Filter.Value"), null, null, "Filter.Value"));
                filter.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Filter.Color"), null, null, "Filter.Color"));
                filter.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Filter.FontColor"), null, null, "Filter.FontColor"));
                filter.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Filter.Icon"), null, null, "Filter.Icon"));
                filter.DropDownItemClicked += OnItemClicked;
                filter.DropDownOpening += OnFilterDropDownOpening;
                ctm.Items.Add(filter);

                var sort = ctm.AddTallMenuItem(rm.GetString("ContextMenu.Sort"), null, null, "Sort");

                ctm.AddTallMenuItem(rm.GetString("ContextMenu.Sort.AtoZ"), rs.GetIconBitmap("Home.Editing.SortFilter.SortAtoZ", 16), null, "Sort.AtoZ", sort);
                sort.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Sort.ZtoA"), rs.GetIconBitmap("Home.Editing.SortFilter.SortZtoA", 16), null, "Sort.ZtoA"));
                sort.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Sort.Color"), null, null, "Sort.Color"));
                sort.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Sort.FontColor"), null, null, "Sort.FontColor"));
                sort.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Sort.Icon"), null, null, "Sort.Icon"));
                sort.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Sort.CustomSort"), rs.GetIconBitmap("Home.Editing.SortFilter.CustomSort", 16), null, "Sort.CustomSort"));
                sort.DropDownItemClicked += OnItemClicked;
                ctm.Items.Add(sort);

                var table = ctm.AddTallMenuItem(rm.GetString("ContextMenu.Table"), null, null, "Table");

                ctm.AddTallMenuItem(rm.GetString("ContextMenu.Table.TotalsRow"), rs.GetIconBitmap("Components.ContextMenu.TotalsRow", 16), null, "Table.TotalsRow", table);
                table.DropDownItems.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Table.ConvertToRange"), rs.GetIconBitmap("TableDesign.Tools.ConvertToRange", 16), null, "Table.ConvertToRange"));
                table.DropDownItemClicked += OnItemClicked;
                ctm.Items.Add(table);

                // Comment and note items exist only if CommentsEnabled is true when the cache is
                // first built. UpdateItemStates then shows each one according to the active cell's
                // comment kind.
                if (CommentsEnabled)
                {
                    var noteSeparator = new ToolStripSeparator();
                    noteSeparator.Name = "NoteSeparator";
                    ctm.Items.Add(noteSeparator);

                    var icon = rs.GetIconBitmap("Components.ContextMenu.NewComment", 16);
                    ctm.Items.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.NewComment"), icon, null, "NewComment"));
                    var item = new ToolStripMenuItem(rm.GetString("ContextMenu.ReplyComment"), icon, null, "ReplyComment");
                    ctm.Items.Add(item);
                    item = new ToolStripMenuItem(rm.GetString("ContextMenu.DeleteComment"), rs.GetIconBitmap("Components.ContextMenu.DeleteComment", 16), null, "DeleteComment");
                    ctm.Items.Add(item);

                    ctm.Items.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.NewNote"), rs.GetIconBitmap("Review.Notes.Notes.New", 16), null, "NewNote"));
                    item = new ToolStripMenuItem(rm.GetString("ContextMenu.EditNote"), rs.GetIconBitmap("Review.Notes.Notes.Edit", 16), null, "EditNote");
                    ctm.Items.Add(item);
                    item = new ToolStripMenuItem(rm.GetString("ContextMenu.DeleteNote"), rs.GetIconBitmap("Review.Notes.Notes.Delete", 16), null, "DeleteNote");
                    ctm.Items.Add(item);
                    item = new ToolStripMenuItem(rm.GetString("ContextMenu.ShowHideNote"), rs.GetIconBitmap("Review.Notes", 16), null, "ShowHideNote");
                    ctm.Items.Add(item);
                }
                ctm.Items.Add(new ToolStripSeparator());
                ctm.Items.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.FormatCells"), rs.GetIconBitmap("Components.ContextMenu.FormatCells", 16), null, "FormatCells"));
                ctm.Items.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.DefineName"), null, null, "DefineName"));
                // The Link item is added only with flattened styles, and UpdateItemStates enables
                // it from locks.
                if (HasFlattenStyles)
                {
                    ctm.Items.Add(new ToolStripSeparator());
                    ctm.Items.Add(new ToolStripMenuItem(rm.GetString("ContextMenu.Link"), rs.GetIconBitmap("Insert.Links", 16), null, "Link"));
                }

                this.FilterItems = ToItemArray(ctm);
            }

            // Adding the cached items here moves them out of the temporary strip they were built
            // in.
            for (int i = 0; i < this.FilterItems.Length; i++)
                this.Items.Add(this.FilterItems[i]);

            this.ItemClicked += OnItemClicked;
            return this.FilterItems;
        }
        /// <summary>
        /// The strings come from the "FarPoint.Win.Spread.OtherStrings" resources of the assembly
        /// that defines RalraNo. A new manager is built on each call.
        /// </summary>
        internal static ResourceManager GetResourceManager()
        {
            return new ResourceManager("FarPoint.Win.Spread.OtherStrings", typeof(RalraNo).Assembly);
        }
        internal static global::SpreadContextMenuResourceManager CreateImageLoader()
        {
            return new global::SpreadContextMenuResourceManager(typeof(RalraNo));
        }
        /// <summary>
        /// Clear and Reapply are both disabled unless the relevant filter (the table's, else the
        /// sheet's) is in filter mode. Clear is enabled only when the active column's filter has
        /// criteria, indexed relative to the range start. Example: a filter starting at column 2
        /// with the active cell in column 5 reads filter[3].
        /// </summary>
        private void OnFilterDropDownOpening(object sender, EventArgs e)
        {
            var parent = (ToolStripMenuItem)sender;
            var clear = parent.DropDownItems[0];
            var reapply = parent.DropDownItems[1];

            var table = ActiveTable;
            var filter = table != null ? table.AutoFilter : ActiveWorksheet.AutoFilter;
            if (filter != null && filter.FilterMode)
            {
                ActiveWorksheet.View.GetActiveCell(out int row, out int column);
                if (table != null)
                {
                    clear.Enabled = filter[column - table.Range.Column].FilterCount > 0;
                }
                else if (filter.Range.Contains(row, column))
                {
                    clear.Enabled = filter[column - filter.Range.Column].FilterCount > 0;
                }
                else
                {
                    clear.Enabled = false;
                }
                reapply.Enabled = true;
            }
            else
            {
                clear.Enabled = reapply.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the row header menu on first use, adds its items and attaches
        /// OnRowHeaderItemClicked. The handler is removed again by DetachHandlers.
        /// </summary>
        internal ToolStripItem[] GetRowHeaderItems()
        {
            if (RowHeaderItems is null)
            {
                var rowheader = CreateHeaderMenu(false);
                RowHeaderItems = ToItemArray(rowheader);
            }
            for (int i = 0; i < RowHeaderItems.Length; i++)
                this.Items.Add(RowHeaderItems[i]);

            this.ItemClicked += OnRowHeaderItemClicked;
            return RowHeaderItems;
        }

        /// <summary>
        /// Same as GetRowHeaderItems, but for the column header menu and OnColumnHeaderItemClicked.
        /// </summary>
        internal ToolStripItem[] GetColumnHeaderItems()
        {
            if (ColumnHeaderItems is null)
            {
                var columnHeader = CreateHeaderMenu(true);
                ColumnHeaderItems = ToItemArray(columnHeader);
            }
            for (int i = 0; i < this.ColumnHeaderItems.Length; i++)
                this.Items.Add(this.ColumnHeaderItems[i]);

            this.ItemClicked += OnColumnHeaderItemClicked;
            return ColumnHeaderItems;
        }
        /// <summary>
        /// Replaces line breaks with spaces, replacing "\r\n" first so it becomes a single space,
        /// then caps the text at 17 characters plus "...". Example: "Quarterly Revenue Total" (23
        /// characters) becomes "Quarterly Revenue...".
        /// </summary>
        private string TruncateHeaderText(string s)
        {
            s = s.Replace("\r\n", " ").Replace('\n', ' ');
            return s.Length > 17 ? s.Substring(0, 17) + "..." : s;
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true when the enhanced shape engine
        /// has at least one selected drawing object, or when any windowless object is active.
        /// </summary>
        internal bool HasSelectedShape
        {
            get
            {
                var sheet = ActiveWorksheet;
                return sheet != null &&
                     (_owner.Features.EnhancedShapeEngine && sheet.IsDrawingObjectAvailable()
                     && sheet.Drawing.SelectedDrawingObjectCount > 0
                 || _owner.ActiveWindowlessObject != null
                     );
            }
        }
        /// <summary>
        /// A worksheet that is not a chart sheet and has rows and columns. UpdateItemStates gates
        /// most cell items with it.
        /// </summary>
        private bool IsCellSheet
        {
            get
            {
                var sheet = ActiveWorksheet;
                return sheet != null && sheet.Type != GrapeCity.Spreadsheet.WorksheetType.Chart && sheet.RowCount > 0 && sheet.ColumnCount > 0;
            }
        }
        private SheetView ActiveSheetView { get => _owner.ActiveSheet; }
        /// <summary>
        /// Decides whether editing is in a formula-like state. GenerateMenuItems shows no menu in
        /// that case. It returns true with no owner, or while editing when the editor text is
        /// empty. For general or UniversalCellType cells, UIHelper decides whether the text is a
        /// formula; for other cell types, a leading '=' does. Outside edit-capable states it
        /// returns false.
        /// </summary>
        internal bool IsFormulaEditing()
        {
            var owner = _owner;
            if (owner == null) return true;
            var sheetView = owner.ActiveSheet;
            if (owner.AllowUserFormulas && HasCells && !HasSelectedShape)
            {
                string text = owner.EditMode ? owner.EditingControl?.Text : null;
                if (string.IsNullOrEmpty(text)) return true;
                var cellType = sheetView.ActiveCell.CellType;
                if (cellType == null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    || cellType is FarPoint.Win.Spread.CellType.UniversalCellType)
                {
                    return GrapeCity.Spreadsheet.UI.UIHelper.IsInputtedFormula(sheetView.AsWorksheet(), 0, 0, text, null, true);
                }
                return text[0] == '=';
            }
            return false;
        }
        internal bool HasLockedCells { get => ActiveWorksheet.ContainsLockedCell(); }
        /// <summary>
        /// True when the active sheet's data model supports grouping. Sorting, PinUnpin and the
        /// header and cell menus are turned off for such data.
        /// </summary>
        private bool IsGroupedData
        {
            get
            {
                var data = ActiveSheetView.Models.Data;
                return data is FarPoint.Win.Spread.Model.IGroupSupport;
            }
        }
        /// <summary>
        /// Computes which filter applies and whether filter and sort are allowed. Permission comes
        /// first: protection not enforced, or legacy Protect set. Sorting additionally accepts an
        /// open Sort lock with no locked cells, and never works on grouped data. The selections
        /// then narrow the result: all must share one table, or none may touch a table.
        /// </summary>
        private void GetFilterState(out GrapeCity.Spreadsheet.AutoFilter filter, out bool filterEnabled, out bool sortEnabled, out bool hasSlicers)
        {
            var sheet = ActiveWorksheet;
            bool legacyProtect = IsProtected;
            filterEnabled = false;
            sortEnabled = false;
            hasSlicers = false;
            filter = null;
            if (sheet == null) return;

            bool isAvailable = sheet.ProtectionMode != ProtectionMode.UserInterface;
            // The non-short-circuit | evaluates both operands; either one enables filtering.
            filterEnabled = !isAvailable | legacyProtect;
            sortEnabled = (!isAvailable | legacyProtect || (sheet.Locks & WorksheetLocks.Sort) == 0 && !HasLockedCells) && !IsGroupedData;
            filter = sheet.AutoFilter;
            if (!(filterEnabled | sortEnabled)) return;

            int selectionCount = sheet.View.SelectionCount;
            if (selectionCount > 0)
            {
                var selections = sheet.View.GetSelections(true);
                GrapeCity.Spreadsheet.Table table = null;
                for (int i = 0; i < selectionCount; i++)
                {
                    var selection = selections[i];
                    var tables = sheet.Tables.Query(selection.Row, selection.Column, selection.Row2, selection.Column2, true);
                    if (tables == null || tables.Length == 0)
                    {
                        // A table-free selection after a table one disables both. The reverse
                        // order is caught below, because i is non-zero and table is still null.
                        if (table != null)
                        {
                            filter = null;
                            filterEnabled = sortEnabled = false;
                            return;
                        }
                    }
                    else
                    {
                        if (tables.Length > 1 || i != 0 && table != tables[0])
                        {
                            filter = null;
                            filterEnabled = sortEnabled = false;
                            return;
                        }
                        table = tables[0];
                        // A selection that touches the table without overlapping its range keeps
                        // the table filter only when the active cell is inside that table, and
                        // disables both commands.
                        if (!table.Range.Overlaps(selection.Row, selection.Column, selection.Row2, selection.Column2))
                        {
                            sheet.View.GetActiveCell(out int activeRow, out int activeColumn);
                            filter = table.Range.Contains(activeRow, activeColumn) ? table.AutoFilter : null;
                            filterEnabled = sortEnabled = false;
                            return;
                        }
                        filter = table.AutoFilter;
                        hasSlicers = ((GrapeCity.Spreadsheet.ITable)table).Slicers.Count > 0;
                    }
                }
                return;
            }
            // With no selection, the active cell's table filter, if any, replaces the sheet
            // filter.
            sheet.View.GetActiveCell(out int row, out int column);
            var activeTable = sheet.Tables.Find(row, column);
            if (activeTable != null)
                filter = activeTable.AutoFilter;
        }
        /// <summary>
        /// Removes every handler that the item getters and the tab strip branch attach, so each
        /// generation starts clean. Removing a handler that is not subscribed is a no-op.
        /// </summary>
        private void DetachHandlers()
        {
            this.ItemClicked -= OnItemClicked;
            this.ItemClicked -= OnRowHeaderItemClicked;
            this.ItemClicked -= OnColumnHeaderItemClicked;
            this.ItemClicked -= OnShapeItemClicked;
            this.Opened -= OnShapeMenuOpened;
            this.Opening -= _tabStripOpening;
            this.ItemClicked -= _tabStripItemClicked;
            _tabStripOpening = null;
            _tabStripItemClicked = null;
        }
        /// <summary>
        /// Creates and initializes Spreads's Context Menu Strip.
        /// </summary>
		public void GenerateMenuItems(RalraNo spread, ContextMenuType contextMenuType, bool designMode)
        {
            // Cached items are built against a specific owner, so a different control discards the
            // header, filter, corner and shape caches.
            if (!ReferenceEquals(spread, _owner))
                ColumnHeaderItems = RowHeaderItems = FilterItems = CornerItems = ShapeItems = null;
            _owner = spread;

            MenuType = (ContextMenuType)(-1);
            // Clearing Items detaches the cached items from this strip; the arrays still hold them
            // for reuse. The reset state and DetachHandlers mean that an early return leaves an
            // empty, unwired menu.
            Items.Clear();
            MenuToolTip = null;
            RightToLeft = _owner.RightToLeft;
            Renderer = _owner.ActiveSkin.ContextMenuRenderer;
            DetachHandlers();
            var res = GetResourceManager();
            var sheet = ActiveWorksheet;                
            // With no active worksheet, the menu stays empty and MenuType keeps its reset value.
            if (sheet == null) return;
            bool isAvailable = sheet.ProtectionMode != ProtectionMode.UserInterface;
            switch (contextMenuType)
            {
                case ContextMenuType.Corner:
                case ContextMenuType.Viewport:
                    // While a formula is being edited, or when the data is grouped, no items are
                    // added.
                    if (_owner.EditMode && IsFormulaEditing()) return;
                    if (ActiveSheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport) return;

                    // A single selection that spans whole rows (Column -1) or whole columns (Row
                    // -1) turns a cell click into the matching header menu.
                    if (sheet.View.SelectionCount == 1)
                    {
                        var reference = sheet.View.GetSelection(0);
                        if (reference.Column == -1 && reference.Row != -1)
                        {
                            contextMenuType = ContextMenuType.RowHeader;
                            GetRowHeaderItems();
                            break;
                        }
                        if (reference.Column != -1 && reference.Row == -1)
                        {
                            contextMenuType = ContextMenuType.ColumnHeader;
                            GetColumnHeaderItems();
                            break;
                        }
                    }
                    var activeCell = sheet.ActiveCell;
                    var pivot = activeCell?.PivotTable;
                    // Pivot cells get pivot menus. MenuType is set before the early return, which
                    // skips the design-mode additions below.
                    if (pivot != null)
                    {
                        MenuToolTip = activeCell.PivotCell.PivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.BlankCell;
                        var items = GetViewportItems(MenuToolTip.Value);
                        this.Tag = _owner;
                        MenuType = contextMenuType;
                        for (int j = 0; j < items.Length; j++)
                            this.Items.Add(items[j]);
                        this.InvalidateLayout();
                        return;
                    }
                    GetCellItems();
                    break;
                case ContextMenuType.ColumnHeader:
                case ContextMenuType.ColumnFooter:
                    if (_owner.EditMode && IsFormulaEditing()) return;
                    if (ActiveSheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport) return;
                    GetColumnHeaderItems();
                    break;
                case ContextMenuType.RowHeader:
                    if (_owner.EditMode && IsFormulaEditing()) return;
                    if (ActiveSheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport) return;
                    GetRowHeaderItems();
                    break;
                // The tab strip menu is rebuilt each time. Its Opening and ItemClicked handlers
                // come from the active view and are remembered so DetachHandlers can remove them.
                case ContextMenuType.TabStrip:
                    if (_owner.EditMode && IsFormulaEditing()) return;
                    var tabstrip = BuiltInDialogs.GetContextMenuStrip(_owner, ContextMenuType.TabStrip);
                    TabStripItems = ToItemArray(tabstrip);
                    _tabStripOpening = _owner.ActiveView.OnTabStripContextMenuOpening;
                    _tabStripItemClicked = _owner.ActiveView.OnTabStripMenuItemClicked;
                    this.Opening += _tabStripOpening;
                    this.ItemClicked += _tabStripItemClicked;
                    for (int z = 0; z < TabStripItems.Length; z++)
                        this.Items.Add(TabStripItems[z]);
                    break;
                case ContextMenuType.Shape:
                    var drawing = _owner.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
                    // Only PSShape objects other than sticky-note comments and data validation
                    // notes get the shape menu. Otherwise the menu stays empty.
                    if (drawing != null && !(drawing is FarPoint.Win.Spread.DrawingSpace.Internal.StickyNoteCommentBase
                                            || drawing is DataValidationNote))
                    {
                        var shape = this.GetShapeItems();
                        for (int j = 0; j < shape.Length; j++)
                            this.Items.Add(shape[j]);
                    }
                    break;
                case ContextMenuType.FilterBar:
                    break;
                case ContextMenuType.Chart:
                    break;
            }
            MenuType = contextMenuType;
            // In design mode, cell and header menus gain a cell types submenu before "FormatCells"
            // and Header and Footer items after "Unhide". Each is added only if it is not already
            // present.
            if (designMode)
            {
                var menu = this;
                bool isCellMenu = contextMenuType == ContextMenuType.Corner || contextMenuType == ContextMenuType.Viewport
                    || contextMenuType == ContextMenuType.RowHeader || contextMenuType == ContextMenuType.ColumnHeader
                    || contextMenuType == ContextMenuType.ColumnFooter;
                if (isCellMenu && menu != null)
                {
                    var ctm = menu;
                    int to = ctm.Items.IndexOfKey("FormatCells");
                    if (to >= 0 && ctm.Items.IndexOfKey("ContextMenu.CellTypes") < 0)
                    {
                        var mainItem = AddCellTypesMenu(ctm, to);
                        mainItem.DropDownItemClicked += OnCellTypeItemClicked;
                    }

                    int index = ctm.Items.IndexOfKey("Unhide");
                    // Both items are inserted at the same index, so Header ends up before Footer.
                    // Example: with "Unhide" at 12, Footer goes to 13, then Header takes 13 and
                    // pushes Footer to 14.
                    if (index > 0)
                    {
                        index++;

                        ToolStripMenuItem miAdd;
                        int found;
                        if (contextMenuType != ContextMenuType.RowHeader)
                        {
                            if ((found = ctm.Items.IndexOfKey("Footer")) < 0)
                            {
                                miAdd = new ToolStripMenuItem(res.GetString("ContextMenu.Footer"), null, null, "Footer");
                                ctm.Items.Insert(index, miAdd);
                            }
                            else
                                miAdd = (ToolStripMenuItem)ctm.Items[found];
                            // Footer is enabled only when protection is not enforced and the sheet
                            // has column footer rows.
                            miAdd.Enabled = (!isAvailable && sheet.ColumnFooter.RowCount > 0);
                        }

                        if ((found = ctm.Items.IndexOfKey("Header")) < 0)
                        {
                            miAdd = new ToolStripMenuItem(res.GetString("ContextMenu.Header"), null, null, "Header");
                            ctm.Items.Insert(index, miAdd);
                        }
                        else
                            miAdd = (ToolStripMenuItem)ctm.Items[found];

                        miAdd.Enabled = !isAvailable && (contextMenuType == ContextMenuType.RowHeader ? sheet.RowHeader.ColumnCount > 0 : sheet.ColumnHeader.RowCount > 0);
                    }
                }
            }          
            this.InvalidateLayout();
        }
        /// <summary>
        /// Refreshes the state of every item before display, according to MenuType. v4 (design-mode
        /// behaviour) overrides most lock checks. Pivot menus are delegated to
        /// PivotContextMenuStrip, and menu types other than header, corner and viewport are left
        /// unchanged.
        /// </summary>
        internal void UpdateItemStates()
        {
            var sheet = ActiveWorksheet;
            if (sheet == null) return;
            bool v4 = _owner != null && _owner.HasDesignModeBehavior;
            bool isRowHeader = false, isColumnHeader = false, isCorner = false, canAddComment = false, hasNote = false, isThreaded = false, isTable = false;
            bool isPinnedView = _owner?.GetRootWorkbook() is SpreadView rootView && (rootView.IsPinnedColumnAvailable() || rootView.IsPinnedRowAvailable());

            switch (MenuType)
            {
                case ContextMenuType.ColumnHeader:
                case ContextMenuType.ColumnFooter:
                    isColumnHeader = true;
                    break;
                case ContextMenuType.RowHeader:
                    isRowHeader = true;
                    break;
                case ContextMenuType.Corner:
                case ContextMenuType.Viewport:
                    isCorner = MenuType == ContextMenuType.Corner;
                    var active = sheet.ActiveCell;
                    if (active != null)
                    {
                        if (CommentsEnabled)
                        {
                            // No comment allows adding one. A plain Comment instance is treated as
                            // a note, and anything else as a threaded comment.
                            var threaded = active.CommentThreaded;
                            if (threaded == null)
                                canAddComment = true;
                            else if (threaded is GrapeCity.Spreadsheet.Comment)
                                hasNote = true;
                            else
                                isThreaded = true;
                        }
                        if (MenuToolTip.HasValue)
                        {
                            global::PivotContextMenuStrip.UpdateMenuState(this);
                            return;
                        }
                        isTable = active.Table != null;
                    }
                    break;
                default:
                    return;
            }

            var res = GetResourceManager();
            bool isAvailable = sheet.ProtectionMode != ProtectionMode.UserInterface;
            // Locked cells count only when protection is enforced.
            bool containsLockedCell = isAvailable && sheet.ContainsLockedCell();
            bool isExcelOpen = IsCellSheet;

            sheet.View.GetActiveCell(out int r, out int c);
            Table table = sheet.Tables.Find(r, c);
            int selectionCount = sheet.View.SelectionCount;
            bool showDeleteTable = false;
            // With several selections, ClearContents is disabled when the active cell or any
            // selection lies in a table.
            if (selectionCount > 1)
            {
                showDeleteTable = table != null;
                if (!showDeleteTable)
                {
                    for (int i = 0; i < selectionCount; i++)
                    {
                        if (sheet.Tables.Query(sheet.View.GetSelection(i), true).Length != 0)
                        {
                            showDeleteTable = true;
                            break;
                        }
                    }
                }
            }

            GetFilterState(out var filter, out var filterEnabled, out var sortEnabled, out var hasSlicers);

            foreach (ToolStripItem item in this.Items)
            {
                bool isInsertOrDelete = false;
                bool isDelete = false;
                bool columnOrTable = false;
                var name = item.Name;
                switch (name)
                {
                    // PinUnpin is hidden for remapped rows or columns, grouped data and range
                    // groups. It is disabled when a merged cell straddles the frozen boundary, or
                    // any selection contains merged cells. Example: with FrozenColumnCount 2, a
                    // merge in column 2 that starts at column 1 disables it.
                    case "PinUnpin":
                        {
                            var sheetView = ActiveSheetView;
                            if (sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet()
                                || sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport
                                || ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(true) > 0 || ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(false) > 0)
                            {
                                item.Visible = false;
                                continue;
                            }
                            item.Visible = true;
                            bool enableIt = true;
                            var layout = sheet.LayoutManager;
                            if (isColumnHeader)
                            {
                                var last = sheetView.FrozenColumnCount;
                                if (last > 0 && layout.FindMergedCell(0, last, sheet.RowCount - 1, last, out var merged) && merged.Column < last)
                                    enableIt = false;
                            }
                            else if (isRowHeader)
                            {
                                var last = sheetView.FrozenRowCount;
                                if (last > 0 && layout.FindMergedCell(last, 0, last, sheet.ColumnCount - 1, out var merged) && merged.Row < last)
                                    enableIt = false;
                            }

                            for (int r1 = 0; enableIt && r1 < selectionCount; r1++)
                            {
                                var refer = sheet.View.GetSelection(r1);
                                sheet.RefineAccessibleRangeReference(ref refer);
                                if (layout.IsMergedCellAvailable(refer.Row, refer.Column, refer.Row2, refer.Column2))
                                {
                                    enableIt = false;
                                    break;
                                }
                            }

                            item.Enabled = enableIt;

                            var getPinnedColumns = isColumnHeader ? ((IWorksheet)sheet).GetPinnedColumns() : ((IWorksheet)sheet).GetPinnedRows();
                            var txt = res.GetString("ContextMenu.Pin");
                            if (getPinnedColumns.Length != 0)
                            {
                                var view = sheet.View;
                                for (int s = 0, sc = view.SelectionCount; s < sc; s++)
                                {
                                    var r0 = view.GetSelection(s);
                                    // Math.Max maps a whole-sheet index of -1 to 0. The text
                                    // switches to Unpin as soon as any selection starts on a
                                    // pinned index.
                                    if (SpreadView.IsIndexPinned(isColumnHeader ? Math.Max(r0.Column, 0) : Math.Max(r0.Row, 0), getPinnedColumns))
                                    {
                                        txt = res.GetString("ContextMenu.Unpin");
                                        break;
                                    }
                                }
                            }
                            item.Text = txt;
                        }
                        break;
                    case "Copy":
                        item.Enabled = IsCopyEnabled(global::PivotContextMenuStrip.MenuNames.Copy, _owner);
                        break;
                    case "Cut":
                        // The non-short-circuit | and & evaluate every operand: Cut is enabled
                        // when there are cells and either no locked cells or design behaviour.
                        item.Enabled = (!containsLockedCell | v4) & isExcelOpen;
                        break;
                    case "PickFromDropDownList":
                    case "DefineName":
                        item.Enabled = !containsLockedCell && isExcelOpen;
                        break;
                    case "ClearContents":
                        item.Enabled = (!containsLockedCell | v4) && isExcelOpen && !showDeleteTable;
                        break;
                    case "Paste":
                        // The isLocked argument matters only on the legacy path. The rich gallery
                        // gets its state from GetPasteFlags instead.
                        SetPasteEnabled(item, containsLockedCell && !v4, isExcelOpen);
                        break;
                    case "LegacyPaste":
                        SetPasteEnabled(item, containsLockedCell && !v4, isExcelOpen, false);
                        break;
                    case "PasteSpecial":
                        // Paste Special is shown only for a pending Copy on a cell sheet that is
                        // not bound to data, and enabled when any paste flag is set.
                        var isPasteSpecialItemVisible = isExcelOpen && !sheet.IsBindingData() && sheet.WorkbookSet.CutCopyMode == GrapeCity.Spreadsheet.CutCopyMode.Copy;
                        item.Visible = isPasteSpecialItemVisible;
                        if (!isPasteSpecialItemVisible)
                            continue;
                        item.Enabled = GetPasteFlags(out _) != 0;
                        break;
                    // Filter needs one selection, cells, no locked cells, and an open AutoFilter
                    // lock unless v4. The Clear child's text names the column it clears. Its Tag
                    // holds the column offset inside the table or filter range, which ClearFilter
                    // later reads through OnItemClicked.
                    case "Filter":
                        {
                            item.Enabled = !containsLockedCell && isExcelOpen
                                && (v4 || IsLockAllowed(sheet, WorksheetLocks.AutoFilter)) && sheet.View.SelectionCount == 1;
                            var parent = (ToolStripMenuItem)item;
                            var earse = (ToolStripMenuItem)parent.DropDownItems["Filter.Clear"];
                            var manager = CreateImageLoader();
                            if (table != null && table.ShowHeaders)
                            {
                                var c0 = table[c - table.Range.Column];
                                var header = TruncateHeaderText(c0.Name);
                                earse.Text = string.Format(res.GetString("ContextMenu.Filter.Clear.From"), header);
                                earse.Tag = c - table.Range.Column;
                                break;
                            }
                            if (table == null)
                            {
                                var filter2 = sheet.AutoFilter;
                                if (filter2 != null && filter2.Range.Overlaps(r, c, r, c))
                                {
                                    int row = filter2.Range.Row;
                                    // A filter range with row -1 yields no header text, so the
                                    // column label is used and wrapped in the "from column"
                                    // format.
                                    string v = row >= 0 ? sheet.Cells[row, c].Text : null;
                                    bool isNull = string.IsNullOrEmpty(v);
                                    if (isNull)
                                        v = _owner.ActiveSheet.ActiveColumn.Label;
                                    if (!string.IsNullOrEmpty(v))
                                    {
                                        v = TruncateHeaderText(v);
                                        if (isNull)
                                            v = "(" + string.Format(res.GetString("ContextMenu.Filter.Clear.From.Column"), v) + ")";
                                    }
                                    earse.Text = string.Format(res.GetString("ContextMenu.Filter.Clear.From"), v);
                                    earse.Tag = c - filter2.Range.Column;
                                    break;
                                }
                            }
                            earse.Text = res.GetString("ContextMenu.Filter.Clear");
                        }
                        break;
                    case "Sort":
                        item.Enabled = sortEnabled;
                        break;
                    case "Link":
                        item.Enabled = !containsLockedCell && isExcelOpen
                            && (v4 || IsLockAllowed(sheet, WorksheetLocks.Hyperlink));
                        break;
                    // Comment and note items are disabled, though possibly visible, while pinned
                    // rows or columns exist. Visibility follows the active cell's comment kind.
                    case "NewComment":
                        item.Enabled = !isPinnedView;
                        item.Visible = canAddComment;
                        break;
                    case "NewNote":
                        item.Enabled = !isPinnedView;
                        item.Visible = canAddComment && (v4 || IsLockAllowed(sheet, WorksheetLocks.Objects));
                        break;
                    case "DeleteComment":
                    case "ReplyComment":
                        item.Enabled = !isPinnedView;
                        item.Visible = isThreaded;
                        break;
                    case "NoteSeparator":
                        item.Visible = CommentsEnabled;
                        break;
                    case "EditNote":
                    case "DeleteNote":
                        item.Enabled = !isPinnedView;
                        item.Visible = hasNote && (v4 || IsLockAllowed(sheet, WorksheetLocks.Objects));
                        break;
                    case "ShowHideNote":
                        item.Enabled = !isPinnedView;
                        item.Visible = hasNote;
                        break;
                    // Chooses the Insert text from the pending clipboard operation. Example: a
                    // Copy of one range, with valid active cell and source coordinates, gives
                    // "ContextMenu.InsertCopiedCells". A -1 coordinate gives the "Direct" variant,
                    // and several copied ranges give plain "ContextMenu.InsertCell".
                    case "Insert":
                        {
                            isInsertOrDelete = true;
                            columnOrTable = isColumnHeader | isRowHeader | isCorner;
                            bool isSheetEmpty = sheet.RowCount == 0 || sheet.ColumnCount == 0;
                            string txt;
                            if (isSheetEmpty)
                            {
                                txt = columnOrTable ? "ContextMenu.InsertTable" : "ContextMenu.InsertCell";
                            }
                            else
                            {
                                var copied = sheet.WorkbookSet.CopyingWorkbook;
                                bool pasteable = true;
                                switch (sheet.WorkbookSet.CutCopyMode)
                                {
                                    case CutCopyMode.Copy:
                                        var from = copied.CopyingRanges[0].Range;
                                        if (r == -1 || c == -1 || from.Row == -1 || from.Column == -1)
                                            pasteable = false;
                                        txt = sheet.WorkbookSet.CopyingWorkbook.CopyingRanges.Length == 1 ?
                                            pasteable ? "ContextMenu.InsertCopiedCells" : "ContextMenu.InsertCopiedCellsDirect" : "ContextMenu.InsertCell";
                                        break;
                                    case CutCopyMode.Cut:
                                        var range = copied.CopyingRanges[0].Range;
                                        // For a Cut, a source sharing the active cell's row or
                                        // column also selects the "Direct" text.
                                        if (r == -1 || c == -1 || range.Row == -1 || range.Column == -1 || range.Row == r || range.Column == c)
                                            pasteable = false;
                                        txt = sheet.WorkbookSet.CopyingWorkbook.CopyingRanges.Length == 1 ?
                                            pasteable ? "ContextMenu.InsertCutCells" : "ContextMenu.InsertCutCellsDirect" : "ContextMenu.InsertCutCells";
                                        break;
                                    default:
                                        txt = columnOrTable ? "ContextMenu.InsertTable" : "ContextMenu.InsertCell";
                                        break;
                                }
                            }
                            item.Text = GetResourceManager().GetString(txt);
                        }
                        break;
                    case "Delete":
                        {
                            isInsertOrDelete = true;
                            isDelete = true;
                            columnOrTable = isColumnHeader | isRowHeader | isCorner;
                            var texts = (Tuple<string, string>)item.Tag;
                            item.Text = columnOrTable ? texts.Item1 : texts.Item2;
                        }
                        break;
                    // Table items appear only when the active cell is in a table, and are enabled
                    // under design behaviour or when protection is not enforced.
                    case "Table":
                    case "InsertTable":
                    case "DeleteTable":
                    case "SelectTable":
                        item.Visible = isTable;
                        if (!isTable) continue;
                        item.Enabled = v4 || !isAvailable;
                        break;
                    // FormatCells is hidden without flattened styles. Locked cells disable it
                    // unless the Formatting lock is open or v4 is set.
                    case "FormatCells":
                        item.Visible = sheet.Workbook.Styles.IsFlattenStyles;
                        if (!sheet.Workbook.Styles.IsFlattenStyles) continue;
                        item.Enabled = isExcelOpen && (v4 || (!containsLockedCell || IsLockAllowed(sheet, WorksheetLocks.Formatting)));
                        break;
                    case "ColumnWidth":
                        item.Visible = isColumnHeader;
                        item.Enabled = (v4 || IsLockAllowed(sheet, WorksheetLocks.SizeColumns)) && sheet.ColumnCount > 0;
                        break;
                    case "RowHeight":
                        item.Visible = isRowHeader;
                        item.Enabled = (v4 || IsLockAllowed(sheet, WorksheetLocks.SizeRows)) && sheet.RowCount > 0;
                        break;
                    case "Hide":
                    case "Unhide":
                        item.Visible = isColumnHeader | isRowHeader;
                        item.Enabled = v4 || !isAvailable;
                        break;
                    case "Header":
                        if (isRowHeader)
                            item.Enabled = sheet.RowCount > 0;
                        else if (isColumnHeader)
                            item.Enabled = sheet.ColumnCount > 0;
                        break;
                    case "Footer":
                        item.Enabled = sheet.ColumnCount > 0;
                        break;
                }
                // Only Insert and Delete continue past this point for the shared rules: hidden in
                // tables, hidden on the cell menu without flattened styles, disabled under
                // protection for header and corner menus, and for inserts disabled when the sheet
                // is larger than MaxInsertCount.
                if (!isInsertOrDelete)
                    continue;

                bool visible = !isTable && (columnOrTable || HasFlattenStyles);
                item.Visible = visible;
                if (!visible)
                    continue;
                if ((isAvailable && !v4) & columnOrTable)
                {
                    item.Enabled = false;
                    continue;
                }
                if (!isDelete && (isColumnHeader ? MaxInsertCount < sheet.ColumnCount : MaxInsertCount < sheet.RowCount))
                {
                    item.Enabled = false;
                    continue;
                }
                // Reached for inserts, or for deletes when unprotected or in design mode. A
                // protected delete outside design mode is disabled. The final state comes from
                // each command's CanExecute, which chooses the shift direction itself when passed
                // null.
                if (!isAvailable | v4 || !isDelete)
                {
                    string message;
                    if (isDelete)
                    {
                        DeleteShiftDirection? deleteDirection = null;
                        item.Enabled = (v4 || !isAvailable) && GrapeCity.Spreadsheet.Commands.DeleteCellsRangeCommand.CanExecute(ActiveWorksheet, out message, ref deleteDirection);
                    }
                    else
                    {
                        InsertShiftDirection? insertDirection = null;
                        if (isColumnHeader)
                            insertDirection = InsertShiftDirection.EntireColumn;
                        else if (isRowHeader)
                            insertDirection = InsertShiftDirection.EntireRow;
                        item.Enabled = v4 || GrapeCity.Spreadsheet.Commands.ClipboardInsertCommand.CanExecute(ActiveWorksheet, out message, ref insertDirection);
                    }
                }
                else
                    item.Enabled = false;
            }
        }
        /// <summary>
        /// Only the Copy action can be enabled. It needs a non-chart sheet with rows and columns,
        /// or the RichClipboard feature turned off.
        /// </summary>
        internal static bool IsCopyEnabled(global::PivotContextMenuStrip.MenuNames action/*copy or cut*/, RalraNo spread)
        {
            var sheet = ((GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook()).ActiveSheet;
            var v = action == global::PivotContextMenuStrip.MenuNames.Copy;
            if (v)
            {
                bool selectionPresent = sheet != null && sheet.Type != GrapeCity.Spreadsheet.WorksheetType.Chart && sheet.RowCount > 0 && sheet.ColumnCount > 0;
                return selectionPresent || !spread.Features.RichClipboard;
            }
            return false;
        }
        /// <summary>
        /// Builds the shape menu once, with items named Properties, Formula, Cut, Copy, Paste, Lock
        /// and Delete. Its Opened and ItemClicked handlers are attached on every call and removed
        /// by DetachHandlers.
        /// </summary>
        internal ToolStripItem[] GetShapeItems()
        {
            if (ShapeItems is null)
            {
                var res = GetResourceManager();
                var rm = CreateImageLoader();
                var menu = BuiltInDialogs.GetContextMenuStrip(_owner, ContextMenuType.General);
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextProperties.Text"), null, null, "Properties"));
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextFormula.Text"), null, null, "Formula"));
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextCut.Text"), null, null, "Cut"));
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextCopy.Text"), null, null, "Copy"));
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextPaste.Text"), null, null, "Paste"));
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextLocked.Text"), null, null, "Lock"));
                menu.Items.Add(new ToolStripMenuItem(res.GetString("shapeContextDelete.Text"), null, null, "Delete"));

                ShapeItems = ToItemArray(menu);
            }

            this.Opened += OnShapeMenuOpened;
            this.ItemClicked += OnShapeItemClicked;

            return this.ShapeItems;
        }
        /// <summary>
        /// Runs after the shape menu opens. Formula is shown only for camera shapes. The Lock check
        /// mirrors the object's Locked state, and Paste is enabled only when a spread shape is on
        /// the system clipboard.
        /// </summary>
        private void OnShapeMenuOpened(object sender, EventArgs e)
        {
            var ctm = this;
            ToolStripItem itemForm = ctm.Items["Formula"];
            ToolStripItem itemPaste = ctm.Items["Paste"];
            ToolStripItem itemLock = ctm.Items["Lock"];

            var s = _owner;
            var ob = s.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSObject;
            itemForm.Visible = ob is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape;

            ((ToolStripMenuItem)itemLock).Checked = ob.Locked;

            var data = System.Windows.Forms.Clipboard.GetDataObject();
            itemPaste.Enabled = data.GetDataPresent("FarPoint.Win.Spread.ShapeClipboardObject");
        }
        /// <summary>
        /// Parent items are ignored and the menu is closed before acting. Properties opens a modal
        /// dialog. Formula opens the camera's data form, which refocuses the shape when it closes.
        /// Lock toggles the lock, and every other name goes to PerformItem, where Delete confirms
        /// before removing the shape.
        /// </summary>
        private void OnShapeItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
            if (item is ToolStripMenuItem dropDown && dropDown.DropDownItems.Count > 0)
                return;
            CloseOwnerDropDown(item);
            FarPoint.Win.Spread.DrawingSpace.PSShape shape = _owner.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;

            switch (item.Name)
            {
                case "Properties":
                    FarPoint.Win.Spread.DrawingSpace.ShapeProps dlg = new FarPoint.Win.Spread.DrawingSpace.ShapeProps(_owner);
                    dlg.Shape = shape;
                    dlg.ShowDialog(_owner.FindForm());
                    break;
                case "Formula":
                    string formula = ((FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)shape).Formula;
                    var form = FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape.ShowSelectDataForm(_owner.FindForm(), _owner, (FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)shape);
                    form.FormClosed += OnSelectDataFormClosed;
                    break;
                case "Lock":
                    ToggleShapeLock();
                    break;
                default:
                    PerformItem(item);
                    break;
            }
        }
        private bool ToggleShapeLock()
        {
            var ob = _owner.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
            ob.Locked = !ob.Locked;
            return true;
        }
        /// <summary>
        /// Asks for confirmation with No as the default button. On Yes the active shape is detached
        /// from its parent and removed from the drawing container, _owner.m_nu() is called, the
        /// active object is cleared and the control repainted.
        /// </summary>
        private bool DeleteShape()
        {
            var res = GetResourceManager();
            if (MessageBox.Show(res.GetString("DeleteShapePrompt"), _owner.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                FarPoint.Win.Spread.DrawingSpace.PSShape shape = _owner.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
                shape.Parent = null;
                ActiveSheetView.DrawingContainer.ContainedObjects.Remove(shape);
                _owner.m_nu();
                _owner.ActiveWindowlessObject = null;
                _owner.Invalidate();
                return true;
            }
            return false;
        }
        /// <summary>
        /// The handler unsubscribes itself, so each form it is attached to triggers it once.
        /// </summary>
        private void OnSelectDataFormClosed(object sender, FormClosedEventArgs e)
        {
            var sp = _owner.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape;
            if (sp != null) sp.Focus(true);
            ((Form)sender).FormClosed -= OnSelectDataFormClosed;
        }
        /// <summary>
        /// Rich mode updates the paste gallery. When inactive, UpdateGallery is skipped, the tag is
        /// forced to 0 and a change is detected against the old tag. A disabled gallery hides every
        /// item through UpdateGalleryItems with tag 0. Legacy mode enables the item when the cells
        /// are unlocked, active, and the clipboard holds any recognised format.
        /// </summary>
        internal void SetPasteEnabled(ToolStripItem item, bool isLocked, bool active, bool rich = true)
        {
            if (rich)
            {
                var gallery = (Controls.ToolStripGallery)item;
                bool tagChanged = false;
                bool enable = active && UpdateGallery(gallery, out tagChanged);
                item.Enabled = enable;
                if (!active)
                {
                    tagChanged = item.Tag == null || (int)item.Tag != 0;
                    item.Tag = 0;
                }
                // Tag 0 hides the values group and all flagged items. "Paste" itself stays visible
                // but disabled, since 0 differs from the keep-text-only tag.
                if (!enable)
                    UpdateGalleryItems(gallery, 0, false);
                if (tagChanged)
                    if (item.Owner is Controls.ContextMenuStripEx menu)
                        menu.InvalidateLayout();
            }
            else
            {
                item.Enabled = !isLocked & active && GetClipboardContent() != ClipboardContent.None2;
            }
        }
        /// <summary>
        /// Forwards mouse events to built in context menu.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static bool HandleMouseDown(RalraNo spread, ContextMenuType contextMenuType, MouseEventArgs e)
        {
            // Corner and viewport clicks return SelectAtPoint's result. Header clicks select but
            // always report true, as do all other menu types.
            switch (contextMenuType)
            {
                case ContextMenuType.Corner:
                case ContextMenuType.Viewport:
                    return SelectAtPoint(spread, e.X, e.Y);
                case ContextMenuType.RowHeader:
                case ContextMenuType.ColumnHeader:
                case ContextMenuType.ColumnFooter:
                    SelectAtPoint(spread, e.X, e.Y); return true;
            }
            return true;
        }
        /// <summary>
        /// Selects what lies under the mouse before the menu opens. Every case first requires
        /// editing to stop successfully. A target that is already selected keeps the current
        /// selection, so right-clicking inside a multi-selection does not collapse it. A click
        /// inside a merged cell selects the whole merge.
        /// </summary>
        private static bool SelectAtPoint(RalraNo spread, int x, int y)
        {
            var sheet = spread.ActiveSheet;
            var worksheet = sheet.Worksheet;
            var model = sheet.Models.Selection;

            var info = spread.HitTest(x, y);
            HeaderHitTestInformation header;

            switch (info.Type)
            {
                case HitTestType.Corner:
                    if (!spread.StopEditing()) return false;

                    return model.IsSelected(-1, -1) || SelectRanges(sheet, spread.GetActiveRowViewportIndex(), spread.GetActiveColumnViewportIndex(), new Reference(-1, -1)) || worksheet.View.SelectionCount > 0;

                case HitTestType.ColumnHeader:
                case HitTestType.ColumnFooter:
                    header = info.HeaderInfo;

                    // While the pointer is on a column resize edge, the column being resized is
                    // used instead of the hit column.
                    int dcol = header.InColumnResize ? header.ResizingColumn : header.Column;
                    int realColumn = sheet.GetModelColumnFromViewColumn(dcol);
                    if (realColumn < 0) return false;

                    if (!spread.StopEditing()) return false;

                    return model.IsSelected(-1, dcol) || SelectRanges(sheet, spread.GetActiveRowViewportIndex(), info.ColumnViewport, new Reference(-1, dcol)) || worksheet.View.SelectionCount > 0;

                case HitTestType.RowHeader:
                    header = info.HeaderInfo;
                    int drow = header.InRowResize ? header.ResizingRow : header.Row;
                    int fileRow = sheet.GetModelRowFromViewRow(drow);
                    if (fileRow < 0) return false;

                    if (!spread.StopEditing()) return false;

                    return model.IsSelected(drow, -1) || SelectRanges(sheet, info.RowViewport, spread.GetActiveColumnViewportIndex(), new Reference(drow, -1)) || worksheet.View.SelectionCount > 0;

                case HitTestType.Viewport:
                    int diColumn = info.ViewportInfo.Column;
                    int diRow = info.ViewportInfo.Row;
                    int viewColumn = sheet.GetModelColumnFromViewColumn(diColumn);
                    int viewRow = sheet.GetModelRowFromViewRow(diRow);
                    if (viewColumn < 0 || viewRow < 0) return false;
                    if (!spread.StopEditing()) return false;

                    if (!model.IsSelected(diRow, diColumn))
                    {
                        GrapeCity.Spreadsheet.Reference itemReference;
                        if (worksheet.LayoutManager.FindMergedCell(diRow, diColumn, out itemReference))
                            return SelectRanges(sheet, info.RowViewport, info.ColumnViewport, itemReference) || worksheet.View.SelectionCount > 0;
                        else
                            return SelectRanges(sheet, info.RowViewport, info.ColumnViewport, new Reference(diRow, diColumn)) || worksheet.View.SelectionCount > 0;
                    }
                    else return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Grouped data is selected through the selection model, with counts computed as end minus
        /// start plus 1 and -1 kept for whole rows or columns. The active cell is clamped to 0 or
        /// more. Other data goes through the worksheet: unless legacy Protect is set, it returns
        /// false when the select locks forbid the range.
        /// </summary>
        private static bool SelectRanges(SheetView sheet, int rowViewport, int columnViewport, params Reference[] reference)
        {
            var owner = sheet.RalraNo;
            var target = (GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet();
            var group = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            if (group != null)
            {
                sheet.ClearSelection();
                foreach (var i in reference)
                {
                    int row = i.Row;
                    int col = i.Column;
                    int row2 = i.Row2;
                    int col2 = i.Column2;
                    sheet.Models.Selection.AddSelection(row, col,
                             row == -1 ? -1 : row2 - row + 1,
                            col == -1 ? -1 : col2 - col + 1);
                }
                int last = reference.Length - 1;
                var sel = reference[last];
                int activeRow = Math.Max(0, sel.Row);
                int activeCol = Math.Max(0, sel.Column);
                sheet.SetActiveCell(activeRow, activeCol);
            }
            else
            {
                if ((((global::RalraNoWorkbook)target.Workbook).EffectiveLegacyBehaviors & LegacyBehaviors.Protect) == 0)
                {
                    foreach (var i in reference)
                    {
                        if (!IsLockAllowed(target, WorksheetLocks.SelectUnlockedCells) || !IsLockAllowed(target, WorksheetLocks.SelectLockedCells) && target.ContainsLockedCell(i.Row, i.Column, i.Row2, i.Column2))
                            return false;
                    }
                }
                target.Range(reference).Select();
            }

            // The viewport and the sheet are activated only after the selection is made, then
            // _owner.m_ns receives a full update.
            owner.SetActiveViewport(rowViewport, columnViewport);
            target.Activate();

            owner.m_ns(GrapeCity.Spreadsheet.UI.CellStateEventArgs.FullUpdateEventArgs);
            return true;
        }
        /// <summary>
        /// An open rich text editor gets the editor variant of Format Cells. Otherwise the modal
        /// dialog opens on the current selection at the last used tab, and the method returns true
        /// only on OK.
        /// </summary>
        private bool ShowFormatCells()
        {
            var last_tab = _owner.LastFormatCellsTab;
            if (_owner.EditingControl2 is FarPoint.Win.Spread.CellType.IRichTextEditor editor)
            {
                BuiltInDialogs.FormatCells(editor);
                return true;
            }
            return BuiltInDialogs.FormatCells(ActiveWorksheet.Selection, last_tab).ShowDialog(_owner.TopLevelControl) == DialogResult.OK;
        }
        /// <summary>
        /// Searches depth-first, the control itself first, and returns the first TextBoxBase that
        /// is not read-only, or null.
        /// </summary>
        private static TextBoxBase FindEditableTextBox(Control control)
        {
            if (control is TextBoxBase box && !box.ReadOnly)
                return box;
            foreach (Control child in control.Controls)
            {
                box = FindEditableTextBox(child);
                if (box != null) return box;
            }
            return null;
        }
        /// <summary>
        /// While a cell editor is open, it cuts from the first editable text box in it and returns
        /// false if there is none. Otherwise it sends Ctrl+X to the root workbook.
        /// </summary>
        private bool Cut()
        {
            var control = _owner.EditingControl2;
            if (control != null)
            {
                var text = FindEditableTextBox(control);
                if (text != null)
                {
                    text.Cut();
                    return true;
                }
                return false;
            }
            _owner.GetRootWorkbook().Execute(new Keystroke(Keys.X, Keys.Control));
            return true;
        }
        /// <summary>
        /// Mirrors Cut, with Copy on the text box or Ctrl+C.
        /// </summary>
        internal static bool CopySelection(RalraNo spread)
        {
            var control = spread.EditingControl2;
            if (control != null)
            {
                var text = FindEditableTextBox(control);
                if (text != null)
                {
                    text.Copy();
                    return true;
                }
                return false;
            }
            spread.GetRootWorkbook().Execute(new Keystroke(Keys.C, Keys.Control));
            return true;
        }
        /// <summary>
        /// While editing, it focuses the text box if needed and pastes into it. Otherwise an active
        /// windowless shape gets a shape paste, and everything else runs the ClipboardPasteAll
        /// action.
        /// </summary>
        private bool PasteFromMenu()
        {
            var control = _owner.EditingControl2;
            if (control != null)
            {
                var text = FindEditableTextBox(control);
                if (text != null)
                {
                    if (!text.ContainsFocus)
                        text.Focus();
                    text.Paste();
                    return true;
                }
                return false;
            }
            else
            {
                RalraNo sp = _owner;
                FarPoint.Win.Spread.DrawingSpace.PSShape shape = sp.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
                if (shape != null)
                {
                    ActiveSheetView.ClipboardPasteShape();
                    return true;
                }
            }
            var action = _owner.GetActionMap().Get(SpreadActions.ClipboardPasteAll);
            if (action == null)
                return PasteSpecial(null);
            return _owner.UndoManager.Perform(action);
        }
        /// <summary>
        /// With flattened styles, a direction argument builds an insert rows, insert columns or
        /// shifted insert cells command; any other argument runs the clipboard insert undo action.
        /// The legacy path edits the sheet directly, outside the UndoManager, so it clears undo
        /// history and sends a viewport update.
        /// </summary>
        private bool Insert(object arg)
        {
            bool performed = false;
            if (HasFlattenStyles)
            {
                if (arg is GrapeCity.Spreadsheet.InsertShiftDirection incremental)
                {
                    var owner = _owner;
                    var sheet = ActiveWorksheet;
                    var spread_view = owner.GetRootWorkbook();
                    GrapeCity.Spreadsheet.Commands.Command insert;
                    switch (incremental)
                    {
                        case GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow:
                            insert = GrapeCity.Spreadsheet.Commands.ClipboardInsertCommand.InsertRows(sheet);
                            break;
                        case GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn:
                            insert = GrapeCity.Spreadsheet.Commands.ClipboardInsertCommand.InsertColumns(sheet);
                            break;
                        default:
                            insert = GrapeCity.Spreadsheet.Commands.ClipboardInsertCommand.InsertCells(sheet, 0, 0, sheet, ManipulationOptions.All, false, incremental, false);
                            break;
                    }

                    performed = spread_view.UndoManager.Execute(insert).Success;
                }
                else
                    performed = _owner.UndoManager.Perform(FarPoint.Win.Spread.UndoRedo.UndoAction.CreateClipboardInsertAction());
            }
            else
            {
                var sheet = _owner.ActiveSheet;
                var rangeRow = sheet.GetSelection(0);
                if (rangeRow == null)
                    rangeRow = new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                if (rangeRow.Row == -1)
                {
                    int pos = rangeRow.Column;
                    if (pos == -1)
                    {
                        GrapeCity.Spreadsheet.InsertShiftDirection direction;
                        if (arg is GrapeCity.Spreadsheet.InsertShiftDirection incremental)
                            direction = incremental;
                        else
                            direction = GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn;

                        int dif;
                        switch (direction)
                        {
                            case GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow:
                                // Inside this branch Row is -1, so dif is always the full count.
                                // Example: a whole-sheet selection of 100 rows calls AddRows(0,
                                // 100). Math.Max(1, dif) adds at least one row to an empty sheet.
                                dif = rangeRow.Row < 0 ? sheet.RowCount : rangeRow.RowCount;
                                if (dif <= MaxInsertCount)
                                    sheet.AddRows(Math.Max(0, rangeRow.Row), Math.Max(1, dif));
                                break;
                            case GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn:
                                dif = rangeRow.Column < 0 ? sheet.ColumnCount : rangeRow.ColumnCount;
                                if (dif <= MaxInsertCount)
                                    sheet.AddColumns(Math.Max(0, rangeRow.Column), Math.Max(1, dif));
                                break;
                        }
                    }
                    else sheet.AddColumns(rangeRow.Column, rangeRow.ColumnCount);
                }
                else
                {
                    sheet.AddRows(rangeRow.Row, rangeRow.RowCount);
                }
                ClearUndoHistory();
                var cse = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                cse.Viewport = true;
                _owner.m_ns(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs.FullUpdateEventArgs.Combine(cse));
            }
            return performed;
        }
        private void ClearUndoHistory()
        {
            _owner.UndoManager.UndoList?.Clear();
            _owner.UndoManager.RedoList?.Clear();
        }
        /// <summary>
        /// Flattened styles run a delete command for a direction, or the DeleteCells action
        /// otherwise. The legacy path removes the selected rows or columns, or, for the whole
        /// sheet, zeroes the chosen dimension.
        /// </summary>
        private bool Delete(object arg)
        {
            bool performed = false;
            if (HasFlattenStyles)
            {
                var owner = _owner;
                var sheet = ActiveWorksheet;
                var spread_view = owner.GetRootWorkbook();
                if (arg is GrapeCity.Spreadsheet.DeleteShiftDirection directional)
                {
                    performed = spread_view.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.DeleteCellsRangeCommand.Create(sheet, directional)).Success;
                }
                else
                {
                    var action = owner.GetActionMap().Get(SpreadActions.DeleteCells);
                    if (action != null)
                        performed = spread_view.UndoManager.Perform(action);
                }
            }
            else
            {
                var sheet = ActiveSheetView;
                bool nodatalink = sheet.RowCount == 0 || sheet.ColumnCount == 0;
                var range = sheet.GetSelection(0);
                if (range == null)
                    range = new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                if (range.Row == -1)
                {
                    int pos = range.Column;
                    if (pos == -1)
                    {
                        GrapeCity.Spreadsheet.DeleteShiftDirection directional;
                        if (arg is GrapeCity.Spreadsheet.DeleteShiftDirection)
                            directional = (GrapeCity.Spreadsheet.DeleteShiftDirection)arg;
                        else
                            directional = GrapeCity.Spreadsheet.DeleteShiftDirection.EntireColumn;
                        switch (directional)
                        {
                            case GrapeCity.Spreadsheet.DeleteShiftDirection.EntireRow:
                                sheet.RowCount = 0;
                                break;
                            case GrapeCity.Spreadsheet.DeleteShiftDirection.EntireColumn:
                                sheet.ColumnCount = 0;
                                break;
                        }
                    }
                    else sheet.RemoveColumns(range.Column, range.ColumnCount);
                }
                else
                {
                    sheet.RemoveRows(range.Row, range.RowCount);
                }
                performed = true;
                ClearUndoHistory();
                // An empty sheet before or after the change sends a dimension update. Otherwise a
                // full data-changed cell update is sent.
                if (nodatalink || sheet.RowCount == 0 || sheet.ColumnCount == 0)
                {
                    var cse = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    cse.Dimensions = true;
                    _owner.m_ns(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs.FullUpdateEventArgs.Combine(cse));
                }
                else
                {
                    var cse = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                    cse.Combine(GrapeCity.Spreadsheet.UI.CellStateEventArgs.FullUpdateEventArgs);
                    cse.DataChanged = true;
                    _owner.m_ns(cse);
                }
            }
            return performed;
        }
        /// <summary>
        /// Clears only the selected text in a rich text editor or a text box. Other editors are
        /// left as they are.
        /// </summary>
        private void ClearSelectedText(Control editor)
        {
            // RichTextEditor has SelectedText
            if (editor is FarPoint.Win.Spread.CellType.IRichTextEditor richEditor)
            {
                richEditor.SelectedText = "";
                return;
            }
            
            if (editor is TextBoxBase box)
            {
                box.SelectedText = "";
                return;
            }
        }
        /// <summary>
        /// While editing, it clears selected text only if the editor has focus. With a shape
        /// selected, a ManipulationOptions argument clears shape text, and a single shape has its
        /// hyperlinks removed; a windowless note or object is removed instead. For cells, flattened
        /// styles build an undoable range command, and the legacy path clears ranges directly.
        /// </summary>
        private bool ClearContents(object arg)
        {
            if (_owner.EditMode)
            {
                var editor = _owner.EditingControl;
                if (editor != null && editor.ContainsFocus)
                {
                    ClearSelectedText(editor);
                    return true;
                }
                return false;
            }

            var sheetView = _owner.ActiveSheet;
            var sheet = ActiveWorksheet;

            GrapeCity.Spreadsheet.Commands.Command clear = null;
            if (HasSelectedShape)
            {
                var shapes = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)((IWorksheet)sheet).Shapes).GetProcessingDrawingObjects();
                if (shapes != null)
                {
                    if (arg is GrapeCity.Spreadsheet.ManipulationOptions manipulation)
                    {
                        // The processing shapes are cloned into a new array before the command
                        // receives them.
                        clear = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(GrapeCity.CalcEngine.ArrayHelper.Clone(shapes, 0, shapes.Length), GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.ClearText);
                    }
                    else if (shapes.Length == 1)
                        clear = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.RemoveHyperlinks(shapes[0]);
                }
                else if (_owner.ActiveWindowlessObject != null)
                {
                    // A sticky-note comment clears the note on its cell. Any other windowless
                    // object is removed by name.
                    if (_owner.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.Internal.StickyNoteCommentBase activeNote)
                    {
                        int rowValue = sheetView.GetNoteRowIndex(activeNote);
                        int colValue = sheetView.GetNoteColumnIndex(activeNote);
                        sheetView.Cells[rowValue, colValue].Note = null;
                    }
                    else
                        _owner.ActiveSheet.RemoveShape(_owner.ActiveWindowlessObject.Name);
                    _owner.ActiveWindowlessObject = null;
                    return true;
                }                
            }
            else
            {
                var applies = sheet.GetAppliedRange(null);
                if (HasFlattenStyles)
                {
                    if (arg is GrapeCity.Spreadsheet.ManipulationOptions manipulation)
                    {
                        clear = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(sheet, applies, manipulation);
                    }
                    else
                    {
                        // String arguments select the hyperlink variants. Any other string builds
                        // no command, and the method returns false.
                        switch ((string)arg)
                        {
                            case "ClearHyperlinks":
                                clear = GrapeCity.Spreadsheet.Commands.RangeActionsCommand.ClearHyperlinks(sheet, applies);
                                break;
                            case "RemoveHyperlinks":
                                clear = GrapeCity.Spreadsheet.Commands.RangeActionsCommand.RemoveHyperlinks(sheet, applies);
                                break;
                        }
                    }
                }
                else
                {
                    // The legacy path must receive a ManipulationOptions argument. Format clears
                    // formatting only and does not flag a data change.
                    var cse = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
                    cse.Combine(GrapeCity.Spreadsheet.UI.CellStateEventArgs.FullUpdateEventArgs);
                    foreach (var item in applies)
                    {
                        switch ((GrapeCity.Spreadsheet.ManipulationOptions)arg)
                        {
                            case GrapeCity.Spreadsheet.ManipulationOptions.Content:
                                _owner.ActiveSheet.ClearRange(item.Row, item.Column, item.RowCount, item.ColumnCount, true);
                                cse.DataChanged = true;
                                break;
                            case GrapeCity.Spreadsheet.ManipulationOptions.Comment:
                                _owner.ActiveSheet.Cells[item.Row, item.Column, item.Row2, item.Column2].Note = null;
                                cse.DataChanged = true;
                                break;
                            case GrapeCity.Spreadsheet.ManipulationOptions.All:
                                _owner.ActiveSheet.ClearRange(item.Row, item.Column, item.RowCount, item.ColumnCount, false);
                                cse.DataChanged = true;
                                break;
                            case GrapeCity.Spreadsheet.ManipulationOptions.Format:
                                _owner.ActiveSheet.ClearRange(item.Row, item.Column, item.RowCount, item.ColumnCount, false, ClipboardCopyOptions.Formatting);
                                break;
                        }
                    }
                    ClearUndoHistory();
                    _owner.m_ns(cse);
                    return true;
                }                
            }
            
            if (clear != null)
                return _owner.UndoManager.Execute(clear).Success;
            return false;
        }
        private bool ShowColumnWidth()
        {
            BuiltInDialogs.ColumnWidth(_owner);
            return true;
        }
        /// <summary>
        /// Runs the action for a leaf item by Name. Items with a drop-down are ignored. Most cases
        /// delegate to the helpers above and ignore their results.
        /// </summary>
        private void PerformItem(ToolStripItem item)
        {
            if (item is ToolStripMenuItem parent && parent.DropDownItems.Count > 0)
                return;

            var result = _owner.ActiveSheet;
            ToolStrip ctm;
            switch (item.Name)
            {
                // Uses the sibling size item to tell menus apart: a menu with RowHeight opens the
                // row header editor, one with ColumnWidth the column header editor. The first
                // match wins.
                case "Header":
                    foreach (var i in item.Owner.Items)
                    {
                        switch (((ToolStripItem)i).Name)
                        {
                            case "RowHeight":
                                var rsf = BuiltInDialogs.HeaderEditorForm(_owner, true);
                                if (rsf == null) return;
                                rsf.ShowDialog(_owner.TopLevelControl);
                                return;
                            case "ColumnWidth":
                                var csf = BuiltInDialogs.HeaderEditorForm(_owner, false);
                                if (csf == null) return;
                                csf.ShowDialog(_owner.TopLevelControl);
                                return;
                        }
                    }
                    break;
                case "Footer":
                    var form = BuiltInDialogs.FooterEditorForm(_owner);
                    form?.ShowDialog(_owner.TopLevelControl);
                    break;
                case "Cut":
                    Cut();
                    break;
                case "Copy":
                    CopySelection(_owner);
                    break;
                case "Paste":
                    PasteFromMenu();
                    break;
                case "Insert":
                    ctm = item.Owner;
                    {
                        GrapeCity.Spreadsheet.Worksheet sheet = (GrapeCity.Spreadsheet.Worksheet)_owner.AsWorkbook().ActiveSheet;
                        GrapeCity.Spreadsheet.CutCopyMode mode = sheet.WorkbookSet.CutCopyMode;
                        bool columnSelection = this.MenuType == ContextMenuType.ColumnHeader || this.MenuType == ContextMenuType.ColumnFooter;
                        bool rowSelection = this.MenuType == ContextMenuType.RowHeader;
                        object cmd = null;
                        // Header menus with no pending cut or copy insert entire rows or columns.
                        // A sheet with no rows or no columns forces a whole-row or whole-column
                        // insert. Otherwise null is passed, and Insert takes its non-direction
                        // path.
                        if (columnSelection && mode == GrapeCity.Spreadsheet.CutCopyMode.None)
                        {
                            cmd = GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn;
                        }
                        else if (rowSelection && mode == GrapeCity.Spreadsheet.CutCopyMode.None)
                        {
                            cmd = GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow;
                        }
                        else if (sheet.RowCount == 0)
                        {
                            cmd = columnSelection ? GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn
                                : GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow;
                        }
                        else if (sheet.ColumnCount == 0)
                        {
                            cmd = rowSelection ? GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow
                                : GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn;
                        }
                        Insert(cmd);
                    }
                    break;
                case "Delete":
                    ctm = item.Owner;
                    if (this.MenuType == ContextMenuType.ColumnHeader || this.MenuType == ContextMenuType.ColumnFooter)
                    {
                        Delete(GrapeCity.Spreadsheet.DeleteShiftDirection.EntireColumn);
                    }
                    else if (this.MenuType == ContextMenuType.RowHeader)
                    {
                        Delete(GrapeCity.Spreadsheet.DeleteShiftDirection.EntireRow);
                    }
                    else
                    {
                        // On the cell menu, an active PSShape is deleted instead of cells.
                        if (_owner.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.PSShape)
                            DeleteShape();
                        else Delete(null);
                    }
                    break;
                case "ClearContents":
                    {
                        ClearContents(GrapeCity.Spreadsheet.ManipulationOptions.Content);
                        break;
                    }
                case "FormatCells":
                    ShowFormatCells();
                    break;
                case "ColumnWidth":
                    ShowColumnWidth();
                    break;
                case "RowHeight":
                    BuiltInDialogs.RowHeight(_owner);
                    break;
                case "Hide":
                    ctm = item.Owner;
                    if (this.MenuType == ContextMenuType.ColumnHeader || this.MenuType == ContextMenuType.ColumnFooter)
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.HideColumns(ActiveWorksheet));
                    else if (this.MenuType == ContextMenuType.RowHeader)
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.HideRows(ActiveWorksheet));
                    break;
                case "Unhide":
                    ctm = item.Owner;
                    if (this.MenuType == ContextMenuType.ColumnHeader || this.MenuType == ContextMenuType.ColumnFooter)
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.UnhideColumns(ActiveWorksheet));
                    else if (this.MenuType == ContextMenuType.RowHeader)
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.UnhideRows(ActiveWorksheet));
                    break;
                case "PinUnpin":
                    ctm = item.Owner;
                    var viewSheet = ActiveWorksheet.View;
                    var p1 = new List<int>();

                    // Collects the model indexes of whole-column selections, skipping duplicates.
                    // A whole-sheet selection replaces the list with every column and stops.
                    // Example: selections of columns 2 to 4 and 3 to 5 give the model indexes of
                    // 2, 3, 4 and 5.
                    if (this.MenuType == ContextMenuType.ColumnHeader || this.MenuType == ContextMenuType.ColumnFooter)
                    {
                        for (int i = 0, ic = viewSheet.SelectionCount; i < ic; i++)
                        {
                            var range = viewSheet.GetSelection(i);
                            if (range.Row == -1)
                            {
                                if (range.Column != -1)
                                {
                                    for (int x = range.Column; x <= range.Column2; x++)
                                    {
                                        int modelLevel = result.GetModelColumnFromViewColumn(x);
                                        if (!p1.Contains(modelLevel))
                                            p1.Add(modelLevel);
                                    }
                                }
                                else
                                {
                                    p1 = new List<int>();
                                    for (int x = 0; x < ActiveWorksheet.ColumnCount; x++)
                                        p1.Add(x);
                                    break;
                                }
                            }
                        }
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.TogglePinnedColumns(ActiveWorksheet, p1.ToArray()));
                    }
                    else if (this.MenuType == ContextMenuType.RowHeader)
                    {
                        for (int i = 0, ic = viewSheet.SelectionCount; i < ic; i++)
                        {
                            var range = viewSheet.GetSelection(i);
                            if (range.Column == -1)
                            {
                                if (range.Row != -1)
                                {
                                    for (int x = range.Row; x <= range.Row2; x++)
                                    {
                                        int modelLevel = result.GetModelRowFromViewRow(x);
                                        if (!p1.Contains(modelLevel))
                                            p1.Add(modelLevel);
                                    }
                                }
                                else
                                {
                                    p1 = new List<int>();
                                    for (int x = 0; x < ActiveWorksheet.RowCount; x++)
                                        p1.Add(x);
                                    break;
                                }
                            }
                        }
                        _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.TogglePinnedRows(ActiveWorksheet, p1.ToArray()));
                    }
                    break;
                case "All":
                case "Values":
                case "Formatting":
                case "Formulas":
                case "Link":
                case "Text":
                case "Shape":
                case "Chart":
                    {
                        object action = SpreadActions.ClipboardPasteAll;
                        switch (item.Name)
                        {
                            case "Values":
                                action = SpreadActions.ClipboardPasteValues;
                                break;
                            case "Formatting":
                                action = SpreadActions.ClipboardPasteFormatting;
                                break;
                            case "Formulas":
                                action = SpreadActions.ClipboardPasteFormulas;
                                break;
                            case "Link":
                                action = SpreadActions.ClipboardPasteAsLink;
                                break;
                            case "Text":
                                action = SpreadActions.ClipboardPasteAsString;
                                break;
                            case "Shape":
                            case "Chart":
                                action = SpreadActions.ClipboardPasteShape;
                                break;
                        }
                        // These names run their paste action here only when the parent item is
                        // named "Paste".
                        if (item.OwnerItem?.Name == "Paste")
                        {
                            var action2 = _owner.GetActionMap().Get(action);
                            _owner.UndoManager.Perform(action2);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        private void OnColumnHeaderItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem clickedItem = e.ClickedItem;
            PerformItem(clickedItem);
        }
        private void OnRowHeaderItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem clickedItem = e.ClickedItem;
            PerformItem(clickedItem);
        }
        /// <summary>
        /// Closes the drop-down that owns the clicked item. A top-level item closes its own strip
        /// instead, which assumes that strip is a ToolStripDropDown.
        /// </summary>
        private void CloseOwnerDropDown(ToolStripItem clickedItem)
        {
            ToolStripDropDownItem viewport;
            switch (clickedItem.OwnerItem)
            {
                case ToolStripDropDownItem drop:
                    viewport = drop;
                    viewport.DropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
                    break;
                default:
                    ((ToolStripDropDown)clickedItem.Owner).Close(ToolStripDropDownCloseReason.ItemClicked);
                    break;
            }
        }
        /// <summary>
        /// Wraps a SpreadView built-in action and performs it through the UndoManager.
        /// </summary>
        private bool PerformBuiltInAction(object handle)
        {
            var action = SpreadView.BuiltInAction.CreateAction((SpreadView.BuiltInAction.Actions)handle, null);
            return _owner.UndoManager.Perform(action);
        }
        private bool AddOrEditNote(bool edit)
        {
            var sheet = ActiveWorksheet;

            if (edit)
                return _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.NoteActionsCommand.Edit(sheet)).Success;
            else
                return _owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.NoteActionsCommand.Add(sheet)).Success;
        }
        /// <summary>
        /// A single selected note shape yields its comment. Otherwise, on a sheet with comment
        /// storage and cells, it yields the active cell's comment, or null.
        /// </summary>
        private GrapeCity.Spreadsheet.CommentBase ActiveComment
        {
            get
            {
                if (HasActiveSheet && CommentsEnabled)
                {
                    var sheet = ActiveWorksheet;
                    if (sheet.IsDrawingObjectAvailable() && sheet.Drawing.SelectedDrawingObjectCount == 1)
                    {
                        var shape = sheet.Drawing.SelectedDrawingObjects[0];
                        if (shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Note)
                            return ((GrapeCity.Spreadsheet.Drawing.CellNote)shape).Comment;
                    }
                    else if (sheet.IsCommentStorageAvailable() && sheet.RowCount > 0 && sheet.ColumnCount > 0)
                    {
                        sheet.View.GetActiveCell(out int r, out int c);
                        return sheet.GetCommentStorage()[r, c];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// With comments enabled, it toggles through an undoable command. Otherwise it switches the
        /// active cell's NoteStyle between sticky and popup.
        /// </summary>
        private bool ToggleNote()
        {
            var p = _owner.ActiveSheet;
            var sheet = ActiveWorksheet;
            sheet.View.GetActiveCell(out int r, out int c);
            if (CommentsEnabled)
            {
                var toggle = GrapeCity.Spreadsheet.Commands.NoteActionsCommand.ToggleNote(sheet);
                return _owner.UndoManager.Execute(toggle).Success;
            }
            else
            {
                var ns = p.Cells[r, c].NoteStyle;
                p.Cells[r, c].NoteStyle = ns != NoteStyle.StickyNote
                    ? NoteStyle.StickyNote : NoteStyle.PopupNote;
                return true;
            }
        }
        /// <summary>
        /// The form is unsubscribed and disposed once closed; it was opened modeless with Show.
        /// </summary>
        private void OnDefineNameFormClosed(object sender, FormClosedEventArgs e)
        {
            var form = (Form)sender;
            form.FormClosed -= OnDefineNameFormClosed;
            form.Dispose();
        }
        /// <summary>
        /// The filter is the active table's, else the sheet's. The column is the explicit index if
        /// given, -1 for Clear, else the active column relative to the filter range when the
        /// selection overlaps it, else relative to the selection. Example: a filter starting at
        /// column 3 with the active cell in column 7 gives column 4.
        /// </summary>
        private void ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions operation, int columnIndex = -1)
        {
            var owner = _owner;
            var sheet = ActiveWorksheet;
            var selection = sheet.View.GetSelection(0);
            sheet.View.GetActiveCell(out int willrow, out int willcol);
            if (selection.IsEmpty()) return;
            sheet.View.GetActiveCell(out int r2, out int c2);
            var tableView = sheet.Tables.Find(r2, c2);
            AutoFilter filter;
            if (tableView != null)
                filter = tableView.AutoFilter;
            else
                filter = sheet.AutoFilter;

            int column;
            if (columnIndex != -1)
                column = columnIndex;
            else if (operation == GrapeCity.Spreadsheet.Commands.AutoFilterActions.Clear)
                column = -1;
            else if (filter != null && filter.Range.Overlaps(selection.Row, selection.Column, selection.Row2, selection.Column2))
                column = willcol - filter.Range.Column;
            else
                column = willcol - selection.Column;

            var param = new GrapeCity.Spreadsheet.Commands.FilterCommand(filter, column, operation, null, GrapeCity.Spreadsheet.AutoFilterOperator.And, null, sheet, selection);
            _owner.UndoManager.Execute(param);
        }

        /// <summary>
        /// Filters by the active cell's value, fill, font colour or icon. When no filter exists and
        /// one cell is selected, the selection first grows to the neighbouring non-empty cells.
        /// </summary>
        private bool FilterBy(object arg)
        {
            var owner = _owner;
            var sheet = ActiveWorksheet;
            var selection = sheet.View.GetSelection(0);
            sheet.View.GetActiveCell(out int r1, out int c1);
            if (selection.IsEmpty())
                return false;
            sheet.View.GetActiveCell(out int r2, out int c2);
            var tableView = sheet.Tables.Find(r2, c2);
            AutoFilter filter;
            if (tableView != null)
                filter = tableView.AutoFilter;
            else
                filter = sheet.AutoFilter;
            // Try to automatically increase filter range
            if (filter == null && selection.IsOneCell())
                selection = sheet.SelectNeighborNonEmptyCells(selection.Row, selection.Column, true);

            bool modernStyle = (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool defaultStyle;
            // Under modern style, a conditional-format result is normalised and used as the style.
            // Otherwise defaultStyle decides whether "no fill" or automatic colour is the
            // criterion.
            if (sheet.Workbook.Styles.GetRenderStyle(sheet, r1, c1, GrapeCity.Spreadsheet.CellRenderOptions.ConditionalFormatting, out GrapeCity.Spreadsheet.CfExecutedResult cellStyle) & modernStyle)
            {
                sheet.Workbook.Styles.Normalize(ref cellStyle);
                defaultStyle = false;
            }
            else
                defaultStyle = cellStyle.Format.IsNormalStyle();
            var parameter = (GrapeCity.Spreadsheet.AutoFilterOperator)arg;
            GrapeCity.Spreadsheet.Commands.FilterCommand function = null;
            switch (parameter)
            {
                case GrapeCity.Spreadsheet.AutoFilterOperator.CellColor:    
                    function = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(filter, sheet, selection, defaultStyle ? GrapeCity.Spreadsheet.Fill.NoFill : cellStyle.Format.Fill);
                    break;
                case GrapeCity.Spreadsheet.AutoFilterOperator.FontColor:
                    function = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(filter, sheet, selection, defaultStyle ? GrapeCity.Spreadsheet.Color.Auto : cellStyle.Format.Font.Color);
                    break;
                case GrapeCity.Spreadsheet.AutoFilterOperator.Icon:
                    function = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(filter, sheet, selection, cellStyle.Icon);
                    break;
                case GrapeCity.Spreadsheet.AutoFilterOperator.Values:
                    function = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(filter, sheet, selection, sheet.Cells[r1, c1].Text);
                    break;
            }
            return _owner.UndoManager.Execute(function).Success;
        }
        /// <summary>
        /// With flattened styles it runs a Clear filter command, using the column offset that
        /// UpdateItemStates stored in the Tag. Otherwise it calls ShowAllData on the table or sheet
        /// filter.
        /// </summary>
        private bool ClearFilter(object arg)
        {
            if (HasFlattenStyles)
            {
                ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions.Clear, arg == null ? -1 : (int)arg);
            }
            else
            {
                var spreadView = _owner;
                var worksheetView = ActiveWorksheet;
                var cellRange = worksheetView.View.GetSelection(0);
                var cell = worksheetView.Cells[cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2];
                var table = ActiveTable;
                var autoFilter = (table != null) ? (GrapeCity.Spreadsheet.IAutoFilter)table.AutoFilter : (GrapeCity.Spreadsheet.IAutoFilter)worksheetView.AutoFilter;
                if (autoFilter != null)
                {
                    bool columnClear = true;
                    if (autoFilter is AutoFilter af)
                    {
                        // A filter range with row -1 is cleared without column-level clearing.
                        if (af.Range.Row == -1)
                            columnClear = false;
                    }
                    autoFilter.ShowAllData(columnClear);
                }
            }
            return true;
        }
        /// <summary>
        /// Runs a Reapply command with flattened styles. Otherwise it reapplies the table or sheet
        /// filter, returning false when neither exists.
        /// </summary>
        private bool ReapplyFilter()
        {
            if (HasFlattenStyles)
            {
                ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions.Reapply);
                return true;
            }

            var spreadView = _owner;
            var worksheetView = ActiveWorksheet;
            var cellRange = worksheetView.View.GetSelection(0);

            var cell = worksheetView.Cells[cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2];

            var table = ActiveTable;

            var autoFilter = (table != null) ? (GrapeCity.Spreadsheet.IAutoFilter)table.AutoFilter : (GrapeCity.Spreadsheet.IAutoFilter)worksheetView.AutoFilter;
            if (autoFilter != null)
            {
                autoFilter.ApplyFilter();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Needs a selection. A null argument opens the custom sort dialog; any other argument
        /// builds a sort undo action and returns false if none is created.
        /// </summary>
        private bool Sort(object arg)
        {
            var owner = _owner;
            var selection = owner.ActiveSheet.GetSelection(0);
            if (selection == null)
                return false;
            if (arg == null)
            {
                FarPoint.Win.Spread.Dialogs.BuiltInDialogs.SortingForm(owner);
                return true;
            }
            else
            {
                var action = FarPoint.Win.Spread.UndoRedo.UndoAction.CreateSortAction(owner, arg);
                if (action == null)
                    return false;
                else
                    return _owner.UndoManager.Perform(action);
            }
        }
        /// <summary>
        /// Maps a table option key to a table action. Only "TableTotalRow" accepts null, which
        /// toggles the current totals row; every other key needs a bool value.
        /// </summary>
        private bool ToggleTableOption(string key, object value)
        {
            var table = ActiveTable;
            if (table == null)
                return false;

            GrapeCity.Spreadsheet.Commands.TableActions option;
            bool enable;
            switch (key)
            {
                case "TableHeaderRow":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.ToggleHeader;
                    enable = (bool)value;
                    break;
                case "TableTotalRow":
                    enable = value == null ? !table.ShowTotals : (bool)value;
                    option = GrapeCity.Spreadsheet.Commands.TableActions.ToggleTotal;
                    break;
                case "TableBandedRows":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.BandRows;
                    enable = (bool)value;
                    break;
                case "TableFirstColumn":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.ToggleFirst;
                    enable = (bool)value;
                    break;
                case "TableLastColumn":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.ToggleLast;
                    enable = (bool)value;
                    break;
                case "TableBandedColumns":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.BandColumns;
                    enable = (bool)value;
                    break;
                case "TableFilterButton":
                    option = GrapeCity.Spreadsheet.Commands.TableActions.ToggleFilterButton;
                    enable = (bool)value;
                    break;
                default:
                    return false;
            }
            var cmd = new GrapeCity.Spreadsheet.Commands.TableActionsCommand(table, option, enable);
            return _owner.UndoManager.Execute(cmd).Success;
        }
        /// <summary>
        /// Asks for confirmation, then performs the conversion of the active cell's table through
        /// the root workbook's UndoManager. Any exception is shown in a message box, and the method
        /// returns false.
        /// </summary>
        private bool ConvertTableToRange()
        {
            var sheet = _owner.ActiveSheet;
            var item = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            var rm = CreateImageLoader();
            try
            {
                if (MessageBox.Show(GetResourceManager().GetString("TableDesign.ConvertToRangeMessage"), _owner.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    var v = _owner.GetRootWorkbook();
                    var action = new FarPoint.Win.Spread.UndoRedo.ConvertTableToRangeUndoAction(_owner, sheet, item.Name);
                    return v.UndoManager.Perform(action);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, _owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        private bool ModifyTable(string key, object value)
        {
            bool rightOrBelow = default;
            GrapeCity.Spreadsheet.Worksheet sheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.Table table = ActiveTable;

            int p;
            if (value is bool)
            {
                rightOrBelow = (bool)value;
                p = 1;
            } 
            else p = 0;

            GrapeCity.Spreadsheet.Commands.RangeActionsCommand cmd;
            // The bit test is true only when value is boolean true (a Right or Below insert),
            // which appends after the table. Example: data rows 5 to 9 give the start index 5.
            if ((p & (rightOrBelow ? 1 : 0)) != 0)
            {
                bool deleteRow = false;
                var row = key == "InsertTableRow";
                int selectionCount = 1;
                int[] startKey = new int[] { row ? table.DataRow2 - table.DataRow + 1 : table.Range.ColumnCount };
                int[] countKey = new int[] { 1 };
                cmd = row ? GrapeCity.Spreadsheet.Commands.TableActionsCommand.InsertRows(table, startKey, countKey)
                    : GrapeCity.Spreadsheet.Commands.TableActionsCommand.InsertColumns(table, startKey[0], countKey[0]);
            }
            else
            {
                // Other cases take start and count from the selections, relative to the table's
                // first data row or first column. Column operations use only the first selection.
                var selection = sheet.View.GetSelections(true);
                int selectionCount = selection.Length;
                int[] startKey = new int[selectionCount];
                int[] countKey = new int[selectionCount];

                bool row;
                bool deleteRow;
                switch (key)
                {
                    case "InsertTableRow":
                    case "DeleteTableRow":
                        row = true;
                        deleteRow = key == "DeleteTableRow";
                        int dataRow = table.DataRow;
                        for (int selectionIndex = 0; selectionIndex < selectionCount; selectionIndex++)
                        {
                            var reference = selection[selectionIndex];
                            startKey[selectionIndex] = reference.Row - dataRow;
                            countKey[selectionIndex] = reference.RowCount;
                        }
                        break;
                    case "InsertTableColumn":
                    case "DeleteTableColumn":
                        row = false;
                        deleteRow = key == "DeleteTableColumn";
                        var v = selection[0];
                        startKey[0] = v.Column - table.Range.Column;
                        countKey[0] = v.ColumnCount;
                        break;
                    default:
                        return false;
                }

                if (row)
                {
                    if (deleteRow)
                    {
                        // Deleting every row of the table in one selection deletes the whole table
                        // range with an upward shift. Example: a table of 6 rows with a 6-row
                        // selection.
                        if (selectionCount == 1 && countKey[0] == table.Range.RowCount)
                            cmd = GrapeCity.Spreadsheet.Commands.DeleteCellsRangeCommand.Create(sheet, GrapeCity.Spreadsheet.DeleteShiftDirection.Up, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2);
                        else
                            cmd = GrapeCity.Spreadsheet.Commands.TableActionsCommand.DeleteRows(table, startKey, countKey);
                    }
                    else
                        cmd = GrapeCity.Spreadsheet.Commands.TableActionsCommand.InsertRows(table, startKey, countKey);
                }
                else if (deleteRow)
                {
                    if (selectionCount == 1 && countKey[0] == table.Range.ColumnCount)
                        cmd = GrapeCity.Spreadsheet.Commands.DeleteCellsRangeCommand.Create(sheet, GrapeCity.Spreadsheet.DeleteShiftDirection.Left, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2);
                    else
                        cmd = GrapeCity.Spreadsheet.Commands.TableActionsCommand.DeleteColumns(table, startKey[0], countKey[0]);
                }
                else
                    cmd = GrapeCity.Spreadsheet.Commands.TableActionsCommand.InsertColumns(table, startKey[0], countKey[0]);
            }
            return _owner.UndoManager.Execute(cmd).Success;
        }
        /// <summary>
        /// Widens each selection that intersects the table. A row request spans all table columns,
        /// a column request spans the data rows, and a column request with true spans every table
        /// row including headers and totals. Selections outside the table are dropped.
        /// </summary>
        private bool SelectTablePart(bool row, object value)
        {
            GrapeCity.Spreadsheet.Worksheet sheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.WorksheetView iv = sheet.View;

            int selectionCount = iv.SelectionCount;
            GrapeCity.Spreadsheet.Table table = (GrapeCity.Spreadsheet.Table)sheet.ActiveCell.Table;
            GrapeCity.Spreadsheet.Reference tableRange = table.Range;
            int dataRowStart = table.DataRow;
            var sel = new List<GrapeCity.Spreadsheet.Reference>();
            int switchOn;
            bool revered = default;
            if (row)
                switchOn = 0;
            else
            {
                int ptr1;
                if (value is bool)
                {
                    revered = (bool)value;
                    ptr1 = 1;
                }
                else ptr1 = 0;
                // Example: value true gives 2 (entire column), and null gives 1 (data rows only).
                switchOn = (ptr1 & (revered ? 1 : 0)) != 0 ? 2 : 1;
            }

            for (int i = 0; i < selectionCount; i++)
            {
                var item = iv.GetSelection(i).IntersectWith(ref tableRange);
                if (!item.IsEmpty())
                {
                    switch (switchOn)
                    {
                        case 0:
                            item.Column = tableRange.Column;
                            item.Column2 = tableRange.Column2;
                            break;
                        case 1:
                            item.Row = dataRowStart;
                            item.Row2 = table.DataRow2;
                            break;
                        default:
                            item.Row = tableRange.Row;
                            item.Row2 = tableRange.Row2;
                            break;
                    }
                    sel.Add(item);
                }
            }
            sheet.Range(sel.ToArray()).Select();
            _owner.m_ns(GrapeCity.Spreadsheet.UI.CellStateEventArgs.FullUpdateEventArgs);
            return true;
        }
        /// <summary>
        /// Handles clicks on the cell menu and its table, filter and sort submenus. Parent items
        /// are ignored, cell menu specific names are handled here, and every other name falls
        /// through to PerformItem.
        /// </summary>
        private void OnItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem clickedItem = e.ClickedItem;
            switch (clickedItem)
            {
                case ToolStripMenuItem parent when parent.DropDownItems.Count > 0:
                    return;

                case ToolStripItem item:
                    switch (item.Name)
                    {
                        case "NewComment":
                        case "ReplyComment":
                            PerformBuiltInAction(SpreadView.BuiltInAction.Actions.CreateCommentThreaded);
                            break;
                        case "NewNote":
                            AddOrEditNote(false);
                            break;
                        case "EditNote":
                            AddOrEditNote(true);
                            break;
                        case "DeleteNote":
                        case "DeleteComment":
                            // A legacy comment is deleted through its shape, and any other comment
                            // through the threaded-comment undo action.
                            var comment = ActiveComment;
                            if (comment == null) break;
                            if (comment.IsLegacyComment())
                            {
                                var function = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Delete(((GrapeCity.Spreadsheet.IComment)comment).Shape);
                                _owner.UndoManager.Execute(function);
                            }
                            else
                            {
                                _owner.UndoManager.PerformUndoAction(FarPoint.Win.Spread.UndoRedo.UndoAction.DeleteThreadedComment());
                            }
                            break;
                        case "ShowHideNote":
                            ToggleNote();
                            break;
                        case "PickFromDropDownList":
                            var script = _owner.GetActionMap().Get(SpreadActions.DataValidationShowList);
                            if (script == null) break;
                            _owner.UndoManager.Perform(script);
                            break;
                        case "DefineName":
                            var define = BuiltInDialogs.NewName(_owner);
                            define.FormClosed += OnDefineNameFormClosed;
                            define.Show(_owner.TopLevelControl);
                            break;
                        case "Link":
                            PerformBuiltInAction(SpreadView.BuiltInAction.Actions.ShowHyperlinkDialog);
                            break;
                        case "Filter.Clear":
                            ClearFilter(e.ClickedItem.Tag);
                            break;
                        case "Filter.Reapply":
                            ReapplyFilter();
                            break;
                        case "Filter.Value":
                            FilterBy(GrapeCity.Spreadsheet.AutoFilterOperator.Values);
                            break;
                        case "Filter.Color":
                            FilterBy(GrapeCity.Spreadsheet.AutoFilterOperator.CellColor);
                            break;
                        case "Filter.FontColor":
                            FilterBy(GrapeCity.Spreadsheet.AutoFilterOperator.FontColor);
                            break;
                        case "Filter.Icon":
                            FilterBy(GrapeCity.Spreadsheet.AutoFilterOperator.Icon);
                            break;
                        case "Sort.AtoZ":
                            Sort(GrapeCity.Spreadsheet.SortOrder.Ascending);
                            break;
                        case "Sort.ZtoA":
                            Sort(GrapeCity.Spreadsheet.SortOrder.Descending);
                            break;
                        case "Sort.Color":
                            Sort(GrapeCity.Spreadsheet.SortOn.Color);
                            break;
                        case "Sort.FontColor":
                            Sort(GrapeCity.Spreadsheet.SortOn.FontColor);
                            break;
                        case "Sort.Icon":
                            Sort(GrapeCity.Spreadsheet.SortOn.Icon);
                            break;
                        case "Sort.CustomSort":
                            Sort(null);
                            break;
                        case "Table.TotalsRow":
                            ToggleTableOption("TableTotalRow", null);
                            break;
                        case "Table.ConvertToRange":
                            ConvertTableToRange();
                            break;
                        case "InsertTable.Left":
                            ModifyTable("InsertTableColumn", null);
                            break;
                        case "InsertTable.Right":
                            ModifyTable("InsertTableColumn", true);
                            break;
                        case "InsertTable.Above":
                            ModifyTable("InsertTableRow", null);
                            break;
                        case "InsertTable.Below":
                            ModifyTable("InsertTableRow", true);
                            break;
                        case "DeleteTable.Rows":
                            ModifyTable("DeleteTableRow", null);
                            break;
                        case "DeleteTable.Columns":
                            ModifyTable("DeleteTableColumn", null);
                            break;
                        case "SelectTable.Row":
                            SelectTablePart(true, null);
                            break;
                        case "SelectTable.Column":
                            SelectTablePart(false, null);
                            break;
                        case "SelectTable.EntireColumn":
                            SelectTablePart(false, true);
                            break;
                        default:
                            PerformItem(item);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reads the system clipboard once and ORs a bit for each recognised format: shapes (the
        /// Excel internal format counts only with the enhanced shape engine), charts, spread cell
        /// data and strings.
        /// </summary>
        private ClipboardContent GetClipboardContent()
        {
            ClipboardContent ret = ClipboardContent.None2;
            var dataObject = System.Windows.Forms.Clipboard.GetDataObject();
            if (dataObject != null)
            {
                if (_owner.Features.EnhancedShapeEngine && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable("Excel 2007 Internal Shape")
                    || dataObject.GetDataPresent("FarPoint.Win.Spread.ShapeClipboardObject"))
                    ret |= ClipboardContent.Shape;
                if (dataObject.GetDataPresent("FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo"))
                    ret |= ClipboardContent.Chart;
                if (dataObject.GetDataPresent(typeof(CellInfoRange)))
                    ret |= ClipboardContent.CellData;
                if (dataObject.GetDataPresent(typeof(string)))
                    ret |= ClipboardContent.Text;
            }
            return ret;
        }
        /// <summary>
        /// True when protection is not enforced (UserInterface mode) or the given lock bit is
        /// clear.
        /// </summary>
        private static bool IsLockAllowed(GrapeCity.Spreadsheet.Worksheet sheet, WorksheetLocks locksType)
        {
            return sheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.UserInterface || (sheet.Locks & locksType) == 0;
        }
        /// <summary>
        /// The shared instance behind Default is created when the class initialises and is named
        /// after the class.
        /// </summary>
        private static SpreadContextMenuStrip _default = new SpreadContextMenuStrip() { Name = nameof(SpreadContextMenuStrip) };
    }    
}
