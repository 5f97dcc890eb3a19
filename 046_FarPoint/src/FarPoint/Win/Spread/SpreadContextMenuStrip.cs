/*
 * Builds and runs the spreadsheet control's right-click menus. GenerateMenuItems picks a menu kind
 * from the clicked area and the active cell, then fills Items from item arrays that are built once
 * per control and reused. It also attaches the click handler for that kind. UpdateMenuItemStates
 * then sets each item's visibility, enabled state and text by its Name, reading sheet protection,
 * selections, tables and clipboard state. Clicks come back through handlers that dispatch on the
 * item Name to paste, insert, delete, filter, sort, table, note and shape operations, most of them
 * run through the control's UndoManager. The static HandleContextClick first moves the selection
 * to the clicked cell or header, so the later state checks see what the user clicked.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using GrapeCity.Spreadsheet;
	using System.Resources;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections;
	using GrapeCity.Spreadsheet.UI;
	using GrapeCity.Spreadsheet.Commands;
	using FarPoint.Win.Spread.Dialogs;
	using FarPoint.Win.Spread.DrawingSpace;
	using FarPoint.Win.Spread.DrawingSpace.Internal;
	using FarPoint.Win.Spread.Controls;
	using System.Collections.Generic;

	/// <summary>
	/// Provides a context menu for the Spread control.
	/// </summary>
	[ToolboxItem( false )]
	public class SpreadContextMenuStrip : ContextMenuStripEx
	{
		/// <summary>
		/// Control the current items were generated for; set by GenerateMenuItems. Almost every
		/// instance member dereferences it, so GenerateMenuItems must run before the state, click
		/// or paste members are used.
		/// </summary>
		RalraNo _spread;
		/// <summary>
		/// Menu kind the current Items belong to, or the -1 reset value before and during
		/// generation. MatchesMenuState compares against it, UpdateMenuItemStates switches on it,
		/// and PerformAction reads it to tell column-header clicks from row-header clicks.
		/// </summary>
		internal ContextMenuType CurrentMenuType;

		// context menus
		internal ToolStripItem[] ColumnHeaderItems;
		/// <summary>
		/// Each array caches the items of one menu kind after its first build, so later openings
		/// re-add the same item objects. GenerateMenuItems sets the header, filter, general and
		/// shape caches to null when it is handed a different control.
		/// </summary>
		internal ToolStripItem[] RowHeaderItems;
		internal ToolStripItem[] FilterBarItems;
		internal ToolStripItem[] GeneralItems;
		internal ToolStripItem[] ShapeItems;
		internal ToolStripItem[] TabStripItems;
		internal ToolStripItem[] PivotItems;
		internal ToolStripItem[] PivotValueItems;

		/// <summary>
		/// Null when the current menu is not a pivot menu; true when the active cell is inside a
		/// pivot table and is not a blank pivot cell; false when it is a blank one.
		/// MatchesMenuState and UpdateMenuItemStates read it through ToolTipInstance.
		/// </summary>
		private bool? _pivotCellState;
		/// <summary>
		/// Plugin cell-type settings loaded by CreateCellTypeMenu. ApplyCellTypeByName searches
		/// them for the Gc-prefixed names, which the menu only offers when this list is non-empty.
		/// </summary>
		private ArrayList _pluginCellTypeSettings;
		/// <summary>
		/// The tab strip menu borrows its Opening and ItemClicked handlers from the active view;
		/// both are kept here so UnhookMenuEvents can detach exactly those delegates before the
		/// next generation.
		/// </summary>
		private CancelEventHandler _tabStripOpening;
		private ToolStripItemClickedEventHandler _tabStripItemClicked;

		// Flags describing which paste options are available.
		private const int PasteFlag = 1;
		/// <summary>
		/// Each flag is its own bit, so GetClipboardFlags ORs them together and
		/// UpdatePasteTypeGalleryOptions tests them one by one. For example, a copy that allows
		/// paste, formatting and transpose yields 1 | 2 | 4 = 7.
		/// </summary>
		private const int FormattingFlag = 2;
		private const int TransposeFlag = 4;
		private const int PictureFlag = 8;
		private const int TextOnlyFlag = 16;
		private const int PictureInCellFlag = 32;
		private const int MergeConditionalFormattingFlag = 64;

		/// <summary>
		/// Pixel sizes passed to the image loader: 16 for normal menu icons and 24 for paste
		/// gallery tiles. CreateCellTypeMenu scales its own 16 by the DPI factor instead of using
		/// this constant.
		/// </summary>
		private const int MenuImageSize = 16;
		private const int GalleryImageSize = 24;
		/// <summary>
		/// Upper bound on the sheet's row or column count: UpdateMenuItemStates disables Insert
		/// when the relevant count exceeds it, and the non-flattened InsertCells path skips the
		/// whole-sheet insert when the count to add exceeds it.
		/// </summary>
		private const int MaxInsertCount = 1073741823;

		/// <summary>
		/// Exposes the recorded pivot state; the private setter keeps writes inside
		/// GenerateMenuItems, which resets it to null and sets it only for pivot cells.
		/// </summary>
		internal bool? ToolTipInstance
		{
			get { return _pivotCellState; }
			private set { _pivotCellState = value; }
		}

		/// <summary>
		/// Gets the default menus for the <see cref="RalraNo"/> control.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static SpreadContextMenuStrip Default => _menu;
		/// <summary>
		/// One shared strip created at type load, with a fixed Name; callers regenerate its items
		/// per control through GenerateMenuItems.
		/// </summary>
		private static SpreadContextMenuStrip _menu = new SpreadContextMenuStrip() { Name = "SpreadContextMenuStrip" };

		/// <summary>
		/// Snapshots a strip's items into an array sized to the current count so they can be cached
		/// and re-added to this strip later; CopyTo needs the array to be at least Items.Count
		/// long.
		/// </summary>
		ToolStripItem[] ToolStripItems( ContextMenuStrip strip )
		{
			ToolStripItem[] items = new ToolStripItem[strip.Items.Count];
			strip.Items.CopyTo( items, 0 );
			return items;
		}

		/// <summary>
		/// Initializes a new <see cref='SpreadContextMenuStrip'/> object.
		/// </summary>
		public SpreadContextMenuStrip()
		{
			// Starts with the -1 reset value, so MatchesMenuState returns false for every real
			// menu kind until GenerateMenuItems has run.
			CurrentMenuType = (ContextMenuType)( -1 );
		}

		/// <summary>
		/// Handles clicks in the Cell Types submenu only: items without an owner, or owned by
		/// another item, are ignored. The item Name becomes an assembly-qualified type name, with
		/// Gc-prefixed names looked up in the plugin assembly named in the string and the rest in
		/// the control's own assembly. A name that resolves opens the cell type dialog with a new
		/// instance; one that does not resolve, such as the "Clear" entry unless a type of that
		/// name exists, applies a null cell type directly without a dialog.
		/// </summary>
		private void insert_menuClick( object sender, ToolStripItemClickedEventArgs e )
		{
			ToolStripItem tsi = e.ClickedItem;
			string s = tsi.Name;
			if (tsi.OwnerItem != null)
			{
				string owner = tsi.OwnerItem.Name;
				if (owner == "ContextMenu.CellTypes")
				{
					string typeName;
					if (s.StartsWith( "Gc", StringComparison.Ordinal ))
						typeName = "GrapeCity.Win.Spread.InputMan.CellType." + s + ",GrapeCity.Win.PluginInputMan";
					else
						typeName = "FarPoint.Win.Spread.CellType." + s + "," + typeof( RalraNo ).Assembly.FullName;
					// With throwOnError false, a missing type or assembly yields null instead of
					// an exception; that null is what routes the click to the clearing branch
					// below.
					Type type = Type.GetType( typeName, false, false );
					if (type != null)
					{
						// The state notification is sent only when the dialog closes with OK;
						// cancelling leaves the cells and UI untouched.
						if (ApplyCellTypeByName( s ))
							fire_ActiveCellChanged();
					}
					else
					{
						CellTypeEditorForm.ApplyCellType( _spread, null, false, null );
						fire_ActiveCellChanged();
					}
				}
			}
		}

		/// <summary>
		/// Lets a caller reuse the items already built instead of regenerating them. Besides the
		/// menu kind, a Viewport menu must still match the pivot state recorded at generation time.
		/// For example, items built on a non-blank pivot cell (state true) do not match once the
		/// active cell is a blank pivot cell, nor once it leaves the pivot table.
		/// </summary>
		internal bool MatchesMenuState( ContextMenuType type )
		{
			if (type != CurrentMenuType)
				return false;

			if (type == ContextMenuType.Viewport)
			{
				var item = _spread.ActiveSheet.AsWorksheet().ActiveCell;
				var pivot = item?.PivotTable != null;

				// Pivot items were built only when a state was recorded, so being in a pivot table
				// now must agree with HasValue.
				if (pivot != ToolTipInstance.HasValue)
					return false;

				if (pivot)
				{
					var cell = item.PivotCell;
					var hasValue = cell != null && cell.PivotCellType != GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.BlankCell;

					return hasValue == ToolTipInstance.Value;
				}
			}

			return true;
		}

		/// <summary>
		/// Sends a DataChanged cell-state notification, but only when the control has a UI manager
		/// to receive it.
		/// </summary>
		private void fire_ActiveCellChanged()
		{
			CellStateEventArgs e = new CellStateEventArgs();
			e.DataChanged = true;
			if (_spread.HasUIManager())
				_spread.NotifyUIState( e );
		}

		/// <summary>
		/// Maps a menu item Name to a fresh instance of the matching cell type and hands it to
		/// ShowCellTypeDialog. Built-in names create their type directly. Gc names take the
		/// CellType of the first plugin setting whose DisplayName occurs inside the name. A name
		/// with no match leaves cellType null, and the dialog still opens with it. The result is
		/// true only when the dialog returns OK.
		/// </summary>
		private bool ApplyCellTypeByName( object entry )
		{
			FarPoint.Win.Spread.CellType.ICellType cellType = null;

			switch ((string)entry)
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
				case "BarCodeCellType":
					cellType = new FarPoint.Win.Spread.CellType.BarCodeCellType();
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
				case "ColorPickerCellType":
					cellType = new FarPoint.Win.Spread.CellType.ColorPickerCellType();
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
					// Gc entries exist only when CreateCellTypeMenu found plugin settings, so the
					// list is non-null whenever this loop runs; the loop stops at the first
					// DisplayName found as a substring of the entry.
					for (int i = 0; i <= _pluginCellTypeSettings.Count - 1; i++)
					{
						FarPoint.Win.Spread.CellType.IPluginCellTypeSetting setting = (FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)_pluginCellTypeSettings[i];
						string displayName = Convert.ToString( setting.GetProperty( "DisplayName" ) );
						if (((string)entry).IndexOf( displayName ) >= 0)
						{
							cellType = setting.CellType;
							break;
						}
					}
					break;
			} // switch

			return ShowCellTypeDialog( cellType );
		}

		/// <summary>
		/// Opens the cell type dialog only when the active sheet has an active cell or at least one
		/// selection. Any cell edit is stopped first, so the dialog works on committed values. With
		/// nothing to apply to, the method shows the localized error message instead and returns
		/// false.
		/// </summary>
		internal bool ShowCellTypeDialog( FarPoint.Win.Spread.CellType.ICellType CellType )
		{
			if (_spread.ActiveSheet != null && (_spread.ActiveSheet.ActiveCell != null || (_spread.ActiveSheet.GetSelections() != null && _spread.ActiveSheet.GetSelections().Length != 0)))
			{
				if (_spread.EditMode)
					_spread.StopCellEditing();

				Form dug = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CellTypes( _spread, CellType );
				DialogResult result = dug.ShowDialog( this );

				return result == DialogResult.OK;
			}
			else
			{
				ResourceManager or = CreateResourceManager();
				MessageBox.Show( or.GetString( "NoSelectedItemError" ), _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}

			return false;
		}

		/// <summary>
		/// Inserts a Cell Types submenu at atIndex and fills it in a fixed order: the built-in
		/// types, then a separator and the plugin types when any are installed, then a separator
		/// and Clear. It also loads the plugin settings that ApplyCellTypeByName later reads.
		/// </summary>
		private ToolStripMenuItem CreateCellTypeMenu( ContextMenuStripEx menu, int atIndex )
		{
			ToolStripMenuItem menuItem = null;
			ResourceManager rm = CreateResourceManager();
			ImageLoader map = CreateImageLoader();

			// Scales the 16-pixel icon size by the DPI factor, rounding halves away from zero: a
			// factor of 1.25 gives 20, and 1.5 gives 24.
			int menuImageSize = (int)Math.Round( 16f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero );

			menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.CellTypes" ), null, null, "ContextMenu.CellTypes" );
			menu.Items.Insert( atIndex, menuItem );
			// Item Names double as the type names insert_menuClick resolves, so each must match a
			// class name exactly.
			string[] names = new string[]
			{
				"BarCodeCellType",
				"ButtonCellType",
				"ColorPickerCellType",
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
				"TextCellType"
			};
			// Parallel to names: entry i is the image key for names[i], so both arrays must keep
			// the same length and order; null entries fall back to a key built from the type name.
			string[] imageKeys = new string[]
			{
				null,
				null,
				"Components.ColorPicker.ColorPicker",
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
				"Home.Number.NumberFormat.Text"
			};
			// Add standard cell types
			for (int i = 0; i < names.Length; i++)
			{
				string s = rm.GetString( "ContextMenu.CellTypes." + names[i] );
				// For i = 0 the key is null, giving "Home.CellType.CellTypes.BarCodeCellType"; for
				// i = 2 the shared color picker image key is used instead.
				string key = imageKeys[i] ?? "Home.CellType.CellTypes." + names[i];
				Bitmap bmp = map.CreateChecked( key, menuImageSize );
				// The first entry goes through AddTallMenuItem with the submenu as its parent; the
				// rest are plain items appended to the submenu's drop-down.
				if (i == 0)
					menu.AddTallMenuItem( s, bmp, null, names[i], menuItem );
				else
				{
					ToolStripMenuItem item = new ToolStripMenuItem( s, bmp, null, names[i] );
					menuItem.DropDownItems.Add( item );
				}
			}

			// Reloaded on every build; the field it fills is what ApplyCellTypeByName searches
			// when a Gc item is clicked.
			_pluginCellTypeSettings = RalraNo.LoadInputManPluginCellType();

			// The plugin group, and its leading separator, appear only when at least one plugin
			// setting was loaded, which is what keeps the Gc branch of ApplyCellTypeByName from
			// seeing a null list.
			if (_pluginCellTypeSettings != null && _pluginCellTypeSettings.Count > 0)
			{
				names = new string[]
				{
					"GcCharMaskCellType",
					"GcComboBoxCellType",
					"GcDateTimeCellType",
					"GcMaskCellType",
					"GcNumberCellType",
					"GcTextBoxCellType",
					"GcTimeSpanCellType",
				};
				menuItem.DropDownItems.Add( new ToolStripSeparator() );
				// Add InputMan cell types
				for (int i = 0; i < names.Length; i++)
				{
					string s = rm.GetString( "ContextMenu.CellTypes." + names[i] );
					string key = "Home.CellType.CellTypes." + names[i];
					Bitmap bmp = map.CreateChecked( key, menuImageSize );
					ToolStripMenuItem item = new ToolStripMenuItem( s, bmp, null, names[i] );
					menuItem.DropDownItems.Add( item );
				}
			}

			menuItem.DropDownItems.Add( new ToolStripSeparator() );
			Bitmap clear = map.CreateChecked( "Home.CellType.ClearCellType", menuImageSize );
			// Named "Clear": if no cell type class of that name resolves, insert_menuClick applies
			// a null cell type for this item without opening the dialog.
			ToolStripMenuItem menuItem1 = new ToolStripMenuItem( rm.GetString( "ContextMenu.CellTypes.Clear" ), clear, null, "Clear" );
			menuItem.DropDownItems.Add( menuItem1 );

			return menuItem;
		}

		/// <summary>
		/// Returns the control's workbook interface; several members cast it to Workbook to reach
		/// styles, compatibility flags and the workbook set.
		/// </summary>
		internal IWorkbook IsDefaultRendering => _spread.AsWorkbook( );

		/// <summary>
		/// Chooses between two code paths across this class: when true, actions run as undoable
		/// commands on the worksheet model; when false, the older SheetView methods are used and
		/// the undo history is cleared afterwards.
		/// </summary>
		internal bool FlattenStyles => ((Workbook)IsDefaultRendering).Styles.IsFlattenStyles;
		/// <summary>
		/// True when the control's legacy Protect behavior is on; GetFilterAndSortMenuState then
		/// leaves filtering and sorting enabled on protected sheets.
		/// </summary>
		internal bool IsProtectLegacy => ( _spread.LegacyBehaviors & LegacyBehaviors.Protect ) != 0;

		internal Worksheet ActiveWorkbookSheet => ((Workbook)_spread.AsWorkbook( )).ActiveSheet;

		private bool HasActiveSheet => _spread.AsWorkbook( ).ActiveSheet != null;

		/// <summary>
		/// Gates the comment and note items: true only with a control present, the shape-engine
		/// compatibility feature off and flattened styles on.
		/// </summary>
		internal bool IsFlattenCompatible
		{
			get
			{
				if (_spread == null)
					return false;
				Workbook workbook = (Workbook)IsDefaultRendering;
				return !workbook.CompatibleFeatures.ShapeEngine &&
					workbook.Styles.IsFlattenStyles;
			}
		}

		/// <summary>
		/// The table containing the active cell, or null when there is no active sheet or the sheet
		/// has zero rows or columns.
		/// </summary>
		private GrapeCity.Spreadsheet.Table ActiveTable
		{
			get
			{
				Worksheet sheet = ActiveWorkbookSheet;
				if (sheet != null && HasActiveCell)
				{
					int activeRow, activeColumn;
					sheet.View.GetActiveCell( out activeRow, out activeColumn );
					return sheet.Tables.Find( activeRow, activeColumn );
				}
				return null;
			}
		}

		/// <summary>
		/// Decides whether a legacy paste submenu item is enabled for the clipboard content bits.
		/// Text needs cell data or a plain string; the cell-based names need cell data; Shape and
		/// Chart need their own bits. Any other name is disabled.
		/// </summary>
		private bool Match( string type, ClipboardContent options )
		{
			switch (type)
			{
				case "Text":
					return ( options & ( ClipboardContent.CellInfo | ClipboardContent.Unicode ) ) != 0;
				case "Link":
				case "All":
				case "Values":
				case "Formatting":
				case "Formulas":
					return ( options & ClipboardContent.CellInfo ) != 0;
				case "Shape":
					return ( options & ClipboardContent.DrawingData ) != 0;
				case "Chart":
					return ( options & ClipboardContent.ChartData ) != 0;
			}
			return false;
		}

		/// <summary>
		/// True when any range being cut or copied touches a table; UpdatePasteTypeGalleryOptions
		/// then hides the Link option. Every range is queried against the sheet of the first
		/// reference, after refining it to the accessible area.
		/// </summary>
		private bool Copying_HasTable
		{
			get
			{
				Workbook sourceBook = ((Workbook)_spread.AsWorkbook()).WorkbookSet.CopyingWorkbook;
				if (sourceBook != null)
				{
					WorksheetReference[] references = sourceBook.CopyingRanges;
					int count = references.Length;
					if (count > 0)
					{
						Worksheet sheet = (Worksheet)references[0].Worksheet;
						for (int i = 0; i < count; i++)
						{
							Reference range = references[i].Range;
							sheet.RefineAccessibleRangeReference(ref range);
							if (sheet.Tables.Query(range, false).Length > 0)
								return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// True when the active sheet has at least one row and one column; with an empty sheet
		/// there is no cell to act on.
		/// </summary>
		private bool HasActiveCell
		{
			get
			{
				Worksheet sheet = (Worksheet)_spread.AsWorkbook().ActiveSheet;
				return sheet != null && sheet.RowCount > 0 && sheet.ColumnCount > 0;
			}
		}

		/// <summary>
		/// Adds the top-level Paste gallery: one group of eight paste options, six per row. Its
		/// Name "Paste" is what UpdateMenuItemStates matches to route it through ApplyPasteState,
		/// and a selected tile sends its name to PerformPasteSpecial through
		/// CommonGalleryItemClick.
		/// </summary>
		private void GeneratePasteSpecialMenu(ContextMenuStripEx menuStrip, ImageLoader g, ResourceManager rm)
		{
			ToolStripGallery paste = new ToolStripGallery( "Paste" );
			paste.Image = g.CreateChecked( "Home.Clipboard.Paste", MenuImageSize );
			paste.ItemsPerRow = 6;

			paste.ItemSelected += CommonGalleryItemClick;
			menuStrip.Items.Add( paste );

			ToolStripGallery.Group pasteOptions = new ToolStripGallery.Group();
			pasteOptions.Text = rm.GetString( "ContextMenu.PasteOptions" );

			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Paste", Image = g.CreateChecked( "Home.Clipboard.Paste", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Paste" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Values", Image = g.CreateChecked( "Home.Clipboard.Paste.Values", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Values.Values" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Formulas", Image = g.CreateChecked( "Home.Clipboard.Paste.Formulas", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Formulas" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Transpose", Image = g.CreateChecked( "Home.Clipboard.Paste.Transpose", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Transpose" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Formatting", Image = g.CreateChecked( "Home.Clipboard.Paste.Formatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.Formatting" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "Link", Image = g.CreateChecked( "Home.Clipboard.Paste.Link", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.Link" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "KeepTextOnly", Image = g.CreateChecked( "Home.Clipboard.Paste.KeepTextOnly", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.KeepTextOnly" ) } );
			pasteOptions.Add( new ToolStripGallery.GalleryItem() { Name = "PictureInCell", Image = g.CreateChecked( "Home.Clipboard.Paste.PictureInCell", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.PictureInCell" ) } );

			paste.Groups.Add( pasteOptions );
		}

		/// <summary>
		/// Adds the Paste Special submenu. Its first drop-down item is a gallery of three groups,
		/// in the fixed order Paste, Values, Options, followed by a separator and an item that
		/// opens the full dialog. OnPasteSpecialOpening reads the gallery at index 0, and
		/// UpdatePasteTypeGalleryOptions treats group index 1 as the Values group, so neither order
		/// may change.
		/// </summary>
		private void GeneratePasteSpecialMenu2010(ContextMenuStripEx menuStrip, ImageLoader g, ResourceManager rm)
		{
			ToolStripMenuItem root = menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.PasteSpecial" ), null, null, "PasteSpecial", null );
			root.DropDownOpening += OnPasteSpecialOpening;
			menuStrip.Items.Add( root );

			ContextMenuStripEx pasteSpecialMenu = (ContextMenuStripEx)root.DropDown;
			pasteSpecialMenu.ItemClicked += OnPasteSpecialMenuItemClicked;
			pasteSpecialMenu.ShowImageMargin = false;
			ToolStripGallery gallery = new ToolStripGallery( "PasteSpecialOptions" );
			// Left padding of 2 pixels scaled by DPI, rounding halves away from zero: 3 at a
			// factor of 1.5.
			gallery.Control.Padding = new System.Windows.Forms.Padding( (int)Math.Round( FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor * 2, MidpointRounding.AwayFromZero ), 0, 0, 0 );
			gallery.ItemsPerRow = 4;
			gallery.ItemSelected += CommonGalleryItemClick;
			root.DropDownItems.Add( gallery );

			ToolStripGallery.Group paste = new ToolStripGallery.Group();
			paste.Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste" );
			gallery.Groups.Add( paste );

			// First group : Paste.
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "Paste", Image = g.CreateChecked( "Home.Clipboard.Paste", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Paste" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "Formulas", Image = g.CreateChecked( "Home.Clipboard.Paste.Formulas", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Formulas" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "FormulasNumberFormatting", Image = g.CreateChecked( "Home.Clipboard.Paste.FormulasNumberFormatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.FormulasNumberFormatting" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "KeepSourceFormatting", Image = g.CreateChecked( "Home.Clipboard.Paste.KeepSourceFormatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.KeepSourceFormatting" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "NoBorders", Image = g.CreateChecked( "Home.Clipboard.Paste.NoBorders", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.NoBorders" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "KeepSourceColumnWidths", Image = g.CreateChecked( "Home.Clipboard.Paste.KeepSourceColumnWidths", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.KeepSourceColumnWidths" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "Transpose", Image = g.CreateChecked( "Home.Clipboard.Paste.Transpose", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.Transpose" ) } );
			paste.Add( new ToolStripGallery.GalleryItem() { Name = "MergeConditionalFormatting", Image = g.CreateChecked( "Home.Clipboard.Paste.MergeConditionalFormatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Paste.MergeConditionalFormatting" ) } );

			// Second group : Values.
			ToolStripGallery.Group values = new ToolStripGallery.Group();
			values.Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Values" );
			gallery.Groups.Add( values );
			values.Add( new ToolStripGallery.GalleryItem() { Name = "Values", Image = g.CreateChecked( "Home.Clipboard.Paste.Values", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Values.Values" ) } );
			values.Add( new ToolStripGallery.GalleryItem() { Name = "ValuesNumberFormatting", Image = g.CreateChecked( "Home.Clipboard.Paste.ValuesNumberFormatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Values.ValuesNumberFormatting" ) } );
			values.Add( new ToolStripGallery.GalleryItem() { Name = "ValuesSourceFormatting", Image = g.CreateChecked( "Home.Clipboard.Paste.ValuesSourceFormatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Values.ValuesSourceFormatting" ) } );

			// Third group : Options.
			ToolStripGallery.Group options = new ToolStripGallery.Group();
			options.Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options" );
			gallery.Groups.Add( options );
			options.Add( new ToolStripGallery.GalleryItem() { Name = "Formatting", Image = g.CreateChecked( "Home.Clipboard.Paste.Formatting", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.Formatting" ) } );
			options.Add( new ToolStripGallery.GalleryItem() { Name = "Link", Image = g.CreateChecked( "Home.Clipboard.Paste.Link", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.Link" ) } );
			options.Add( new ToolStripGallery.GalleryItem() { Name = "Picture", Image = g.CreateChecked( "Home.Clipboard.Paste.Picture", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.Picture" ) } );
			options.Add( new ToolStripGallery.GalleryItem() { Name = "LinkedPicture", Image = g.CreateChecked( "Home.Clipboard.Paste.LinkedPicture", GalleryImageSize ), Text = rm.GetString( "ContextMenu.PasteSpecial.Groups.Options.LinkedPicture" ) } );

			root.DropDownItems.Add( new ToolStripSeparator() );
			ToolStripMenuItem openItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.PasteSpecial" ), null, null, "PasteSpecial" );
			root.DropDownItems.Add( openItem );
			menuStrip.SetClickableDropDownItem( root, openItem );
		}

		/// <summary>
		/// Only the dialog item is handled here; gallery tiles are dispatched through ItemSelected
		/// instead.
		/// </summary>
		private void OnPasteSpecialMenuItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			if (e.ClickedItem.Name == "PasteSpecial")
			{
				BuiltInDialogs.PasteSpecial( _spread );
			}
		}

		/// <summary>
		/// Updates the paste options of the gallery from the current clipboard state.
		/// </summary>
		/// <returns>False when nothing can be pasted.</returns>
		private bool GetPasteTypeGalleryOptions( ToolStripGallery gallery, out bool changed )
		{
			bool isCopy;
			int flags = GetClipboardFlags( out isCopy );
			// The last flags are stored in the gallery's Tag, so changed is true on the first call
			// or when the clipboard state differs. For example, a Tag of 15 and new flags of 1
			// give true. When the flags are 0, the method returns false before updating, and the
			// option visibility stays as last set.
			changed = gallery.Tag == null || (int)gallery.Tag != flags;
			gallery.Tag = flags;
			if (flags == 0)
				return false;

			UpdatePasteTypeGalleryOptions( gallery, flags, isCopy );
			return true;
		}

		/// <summary>
		/// Shows or hides each gallery option for the clipboard flags. Group index 1, which is
		/// Values in the Paste Special gallery, is hidden and skipped when plain paste is
		/// impossible. Every other option is matched by Name to the flag it needs. For example,
		/// flags equal to TextOnlyFlag (16) alone hide Paste and show only KeepTextOnly among the
		/// flag-driven options.
		/// </summary>
		private void UpdatePasteTypeGalleryOptions( ToolStripGallery gallery, int flags, bool isCopy )
		{
			List<ToolStripGallery.Group> groups = gallery.Groups;
			bool canPaste = ( flags & PasteFlag ) != 0;
			bool canPastePicture = ( flags & PictureFlag ) != 0;
			for (int i = 0; i < groups.Count; i++)
			{
				ToolStripGallery.Group group = groups[i];
				// Only the three-group Paste Special gallery has an index 1; the single-group
				// Paste gallery never enters this branch.
				if (i == 1)
				{
					group.Visible = canPaste;
					if (!canPaste)
						continue;
				}

				for (int j = 0, count = group.Count; j < count; j++)
				{
					ToolStripGallery.GalleryItem item = group[j];
					switch (item.Name)
					{
						case "Paste":
							// Paste is hidden only when text-only paste is the sole option. The
							// continue moves to the next item, so a hidden Paste keeps its
							// previous Enabled value.
							bool visible = flags != TextOnlyFlag;
							item.Visible = visible;
							if (!visible)
								continue;
							// Enabled for a normal paste, or for a picture while nothing is cut or
							// copied inside the workbook set; && binds tighter than ||, so the
							// cut/copy test applies only to the picture case.
							item.Enabled = canPaste || canPastePicture && IsDefaultRendering.WorkbookSet.CutCopyMode == CutCopyMode.None;
							break;
						case "Formulas":
						case "FormulasNumberFormatting":
						case "KeepSourceFormatting":
						case "NoBorders":
						case "KeepSourceColumnWidths":
						case "ValuesNumberFormatting":
						case "ValuesSourceFormatting":
						case "Values":
							// These options need both a pasteable range and a copy; after a cut
							// they stay hidden.
							item.Visible = canPaste & isCopy;
							break;
						case "Link":
							// Link also requires that no copied range touches a table.
							item.Visible = canPaste & isCopy && !Copying_HasTable;
							break;
						case "Formatting":
							item.Visible = ( flags & FormattingFlag ) != 0;
							break;
						case "Transpose":
							item.Visible = ( flags & TransposeFlag ) != 0;
							break;
						case "LinkedPicture":
						case "Picture":
							item.Visible = canPastePicture;
							break;
						case "KeepTextOnly":
							item.Visible = ( flags & TextOnlyFlag ) != 0;
							break;
						case "PictureInCell":
							item.Visible = ( flags & PictureInCellFlag ) != 0;
							break;
						case "MergeConditionalFormatting":
							item.Visible = ( flags & MergeConditionalFormattingFlag ) != 0;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets the flags of the paste options that are valid for the data in the clipboard.
		/// </summary>
		/// <param name="isCopy">Whether the clipboard holds copied (not cut) cells.</param>
		/// <returns>The paste option flags.</returns>
		internal int GetClipboardFlags( out bool isCopy )
		{
			// Builds the paste option flags in four stages. An image on the clipboard adds
			// PictureInCell unless the sheet is protected and the active cell is locked. An
			// in-workbook cut or copy adds Paste, and for copies also MergeConditionalFormatting,
			// Transpose and Formatting. The picture context then adds Picture, and otherwise, with
			// nothing copied, text-only paste may be added. For example, copying A1:B2 on an
			// unprotected sheet with no tables, sparklines or conditional formats, and no image on
			// the clipboard, gives 1 | 2 | 4 | 8 = 15.
			Workbook workbook = (Workbook)_spread.AsWorkbook();
			WorkbookSet workbookSet = workbook.WorkbookSet;
			bool copying = workbookSet.CutCopyMode != CutCopyMode.None;
			isCopy = workbookSet.CutCopyMode == CutCopyMode.Copy;
			// Tests the clipboard for format number 17; the same number-based call is made again
			// below with 13.
			bool hasImage = GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable( 17 );
			Worksheet sheet = workbook.ActiveSheet;
			int selectionCount = sheet.View.SelectionCount;
			bool isProtectingSheet = sheet.ProtectionMode != ProtectionMode.None;
			WorksheetLocks locks = sheet.Locks;
			int flags = 0;

			// Picture paste starts allowed unless the sheet is protected with the Objects lock;
			// the copy and no-copy branches below narrow it further.
			bool copyContext =
				!isProtectingSheet || (locks & WorksheetLocks.Objects) == 0;

			bool hasActiveCell = HasActiveCell;
			// & binds tighter than &&, so this reads (hasActiveCell & isProtectingSheet) &&
			// Locked; ActiveCell is touched only when both hold, which avoids reading it on a
			// sheet without cells.
			bool activeCellLocked = hasActiveCell & isProtectingSheet && sheet.ActiveCell.Locked;

			if (hasImage)
			{
				if (!isProtectingSheet || !activeCellLocked)
					flags |= PictureInCellFlag;
			}

			if (copying)
			{
				// Whenever CutCopyMode is not None, the copying workbook is expected to hold at
				// least one range; the first range's worksheet is used as the source for every
				// range.
				WorksheetReference[] references = workbookSet.CopyingWorkbook.CopyingRanges;
				Reference[] clipboardRefs = new Reference[references.Length];
				IWorksheet worksheet = references[0].Worksheet;
				copyContext &= worksheet.RowCount > 0 && worksheet.ColumnCount > 0;
				for ( int i = 0; i < references.Length; i++ )
					clipboardRefs[i] = references[i].Range;

				Reference[] selectionRefs = sheet.View.GetSelections(false);
				// The full paste check drives PasteFlag; the same call with the final argument
				// true is repeated below as the transpose check.
				bool canPaste = ClipboardPasteCommand.CanPaste(
					worksheet, clipboardRefs, sheet, selectionRefs, PasteType.All, isCopy, true, false );
				if (canPaste)
					flags |= PasteFlag;

				if (hasActiveCell)
				{
					if (isCopy)
					{
						if (canPaste && sheet.FormatConditions.IsAvailable(false))
							flags |= MergeConditionalFormattingFlag;

						// Transposing needs more than one range or a range larger than one cell.
						bool allowPasteTranspose = references.Length > 1 || !references[0].Range.IsOneCell();
						if (allowPasteTranspose)
						{
							foreach (var worksheetRef in references)
							{
								var cellRange = worksheetRef.Range;
								var sourceSheet = (Worksheet)worksheetRef.Worksheet;

								sourceSheet.RefineAccessibleRangeReference( ref cellRange );

								// Any source range that touches a table or holds sparklines blocks
								// the transpose option.
								if (sourceSheet.Tables.Query(cellRange, false).Length > 0 || ( sourceSheet.IsSparklineAvailable() && sourceSheet.Sparklines.IsAvailable( cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2 ) ) )
								{
									allowPasteTranspose = false;
									break;
								}
							}

							if (allowPasteTranspose && ClipboardPasteCommand.CanPaste(
								worksheet, clipboardRefs, sheet, selectionRefs, PasteType.All, isCopy, true, true ) )
							{
								flags |= TransposeFlag;
							}
						}
					}

					// Formatting is offered for copies only, and on a protected sheet only when
					// FormatCells is not locked.
					if (( !isProtectingSheet || ( locks & WorksheetLocks.FormatCells ) == 0 ) & isCopy)
						flags |= FormattingFlag;
				}
			}
			else
			{
				// With nothing copied inside the workbook, pictures are offered only when the
				// clipboard holds an image or the internal shape format.
				copyContext &= hasImage
					|| GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable( "Excel 2007 Internal Shape" );
			}

			if (copyContext)
			{
				flags |= PictureFlag;
			}
			else if (!copying && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable( 13 ))
			{
				// Reads as unprotected || (single selection && active cell unlocked), since &&
				// binds tighter than ||.
				if (!isProtectingSheet || selectionCount == 1 && !activeCellLocked)
					flags |= TextOnlyFlag;
			}

			return flags;
		}

		/// <summary>
		/// Runs one paste option. A selected shape always gets a shape paste, whatever the
		/// argument. A null argument means paste all. Otherwise the argument is looked up in the
		/// action map. Gallery tile names have no mapped action, so they fall through to
		/// PerformNamedPasteSpecial, which requires the argument to be a string at that point.
		/// </summary>
		private bool PerformPasteSpecial(object arg)
		{
			RalraNo spread = _spread;
			PSShape shape = spread.ActiveWindowlessObject as PSShape;
			if (shape != null)
			{
				ActiveSheetView.ClipboardPasteShape();
				return true;
			}

			if (arg == null)
				arg = SpreadActions.ClipboardPasteAll;
			Action action = _spread.GetActionMap().Get( arg );
			if (action == null)
				return PerformNamedPasteSpecial( (string)arg );
			return _spread.UndoManager.Perform( action );
		}

		/// <summary>
		/// Maps a paste option name to a command. Most names select a PasteType that is combined
		/// into one PasteSpecial command below; link, picture, text and column-width pastes use
		/// dedicated commands. PictureInCell needs a bitmap on the clipboard. An unknown or null
		/// name, or a missing bitmap, returns false without running anything.
		/// </summary>
		private bool PerformNamedPasteSpecial( string name )
		{
			Command command = null;
			PasteType? pasteType = null;

			Worksheet sheet = this.ActiveWorkbookSheet;
			bool skipBlanks = false;
			bool transpose = false;

			switch (name)
			{
				case "Paste":
					pasteType = PasteType.All;
					break;
				case "MergeConditionalFormatting":
					pasteType = PasteType.AllMergingConditionalFormats;
					break;
				case "Formulas":
					pasteType = PasteType.Formulas;
					break;
				case "FormulasNumberFormatting":
					pasteType = PasteType.FormulasAndNumberFormats;
					break;
				case "KeepSourceFormatting":
					pasteType = PasteType.AllUsingSourceTheme;
					break;
				case "NoBorders":
					pasteType = PasteType.AllExceptBorders;
					break;
				case "KeepSourceColumnWidths":
					command = ClipboardPasteCommand.KeepSourceColumnWidths( sheet );
					break;
				case "Transpose":
					pasteType = PasteType.All;
					transpose = true;
					break;
				case "Values":
					pasteType = PasteType.Values;
					break;
				case "ValuesNumberFormatting":
					pasteType = PasteType.ValuesAndNumberFormats;
					break;
				case "ValuesSourceFormatting":
					pasteType = PasteType.ValuesAndSourceFormats;
					break;
				case "Formatting":
					pasteType = PasteType.Formats;
					break;
				case "Link":
					command = ClipboardPasteCommand.PasteLink( sheet );
					break;
				case "LinkedPicture":
					command = ClipboardPasteCommand.PastePicture( sheet, true );
					break;
				case "Picture":
					command = ClipboardPasteCommand.PastePicture( sheet, false );
					break;
				case "KeepTextOnly":
					command = ClipboardPasteCommand.PasteText( sheet );
					break;
				case "PictureInCell":
					System.IO.Stream image = GrapeCity.Spreadsheet.UI.Clipboard.GetBitmap( ActiveWorkbookSheet );
					if (image != null)
					{
						command = CellEditCommand.InsertPicture( ActiveWorkbookSheet, image );
					}
					break;
			}

			// Every PasteType case ends up here, so blanks are never skipped, and transpose is
			// true only for the "Transpose" name.
			if (pasteType.HasValue)
				command = ClipboardPasteCommand.PasteSpecial( sheet, pasteType.Value, PasteSpecialOperation.None, skipBlanks, transpose );

			if( command != null )
			{
				_spread.UndoManager.Execute( command );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Closes the menu holding the tile before pasting, then passes the tile's CustomName as
		/// the paste option.
		/// </summary>
		private void CommonGalleryItemClick( object sender, QueryValueEventArgs e )
		{
			CloseContextMenuStrip( (ToolStripItem)sender );
			PerformPasteSpecial( e.CustomName );
		}

		/// <summary>
		/// Refreshes the Paste Special gallery each time the submenu opens. The whole gallery is
		/// disabled when no option applies. Layout is invalidated only when the flags changed,
		/// because only then can option visibility, and so the gallery size, have changed.
		/// </summary>
		private void OnPasteSpecialOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem root = (ToolStripMenuItem)sender;
			ToolStripGallery gallery = (ToolStripGallery)root.DropDown.Items[0];
			bool clipboardChanged;
			gallery.Enabled = GetPasteTypeGalleryOptions(gallery, out clipboardChanged);
			if (clipboardChanged)
			{
				var strip = root.DropDown as ContextMenuStripEx;
				strip?.InvalidateLayout();
			}
		}

		/// <summary>
		/// Adds the paste menu used without the rich clipboard: a "LegacyPaste" item whose
		/// drop-down is a fresh general strip of eight options. Their Names must match both Match
		/// and OnLegacyPasteMenuItemClicked.
		/// </summary>
		private void GeneratePasteMenu(ContextMenuStripEx menuStrip, ImageLoader g, ResourceManager rm)
		{
			ToolStripMenuItem paste = new ToolStripMenuItem( rm.GetString( "ContextMenu.Paste" ), g.CreateChecked( "Home.Clipboard.Paste", MenuImageSize ), null, "LegacyPaste" );
			paste.DropDownOpening += OnLegacyPasteOpening;
			menuStrip.Items.Add( paste );

			ContextMenuStripEx pasteSpecial = (ContextMenuStripEx)FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GetContextMenuStrip( _spread, ContextMenuType.General );
			pasteSpecial.ItemClicked += OnLegacyPasteMenuItemClicked;
			paste.DropDown = pasteSpecial;
			pasteSpecial.AddTallMenuItem( rm.GetString( "Home.Clipboard.Paste.All.Text" ), g.CreateChecked( "Home.Clipboard.Paste", MenuImageSize ), null, "All", null );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Values.Text" ), g.CreateChecked( "Home.Clipboard.Paste.Values", MenuImageSize ), null, "Values" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Formatting.Text" ), g.CreateChecked( "Home.Clipboard.Paste.Formatting", MenuImageSize ), null, "Formatting" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Formulas.Text" ), g.CreateChecked( "Home.Clipboard.Paste.Formulas", MenuImageSize ), null, "Formulas" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Link.Text" ), g.CreateChecked( "Home.Clipboard.Paste.Link", MenuImageSize ), null, "Link" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Text.Text" ), null, null, "Text" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Shape.Text" ), null, null, "Shape" ) );
			pasteSpecial.Items.Add( new ToolStripMenuItem( rm.GetString( "Home.Clipboard.Paste.Chart.Text" ), null, null, "Chart" ) );
		}

		/// <summary>
		/// Turns a legacy paste item Name into a paste action key; Shape and Chart share the shape
		/// paste. Names with no case do nothing.
		/// </summary>
		private void OnLegacyPasteMenuItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			object arg = null;
			switch (e.ClickedItem.Name)
			{
				case "All":
					arg = SpreadActions.ClipboardPasteAll;
					break;
				case "Values":
					arg = SpreadActions.ClipboardPasteValues;
					break;
				case "Formatting":
					arg = SpreadActions.ClipboardPasteFormatting;
					break;
				case "Formulas":
					arg = SpreadActions.ClipboardPasteFormulas;
					break;
				case "Link":
					arg = SpreadActions.ClipboardPasteAsLink;
					break;
				case "Text":
					arg = SpreadActions.ClipboardPasteAsString;
					break;
				case "Shape":
				case "Chart":
					arg = SpreadActions.ClipboardPasteShape;
					break;
			}

			if (arg != null)
				PerformPasteSpecial( arg );
		}

		/// <summary>
		/// Enables each legacy paste option by matching its Name against the content currently on
		/// the clipboard, read once for all items.
		/// </summary>
		private void OnLegacyPasteOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem root = (ToolStripMenuItem)sender;
			ClipboardContent options = CutCopyOptions;
			ToolStripItemCollection items = root.DropDownItems;
			for (int i = 0, length = items.Count; i < length; i++)
			{
				ToolStripItem item = items[i];
				item.Enabled = Match( item.Name, options );
			}
		}

		/// <summary>
		/// The gallery-based paste menus need both the RichClipboard feature and flattened styles;
		/// otherwise GenerateCellMenu builds the legacy paste menu.
		/// </summary>
		private bool UseRichClipboard => _spread.Features.RichClipboard && FlattenStyles;

		/// <summary>
		/// Builds the items shared by the cell menu (isCellMenu true) and the header menus (false):
		/// clipboard items, Insert, Delete, the table submenus for cell menus only, and Clear
		/// Contents. Insert and Delete get a starting text here, which UpdateMenuItemStates
		/// rewrites for the current context.
		/// </summary>
		private ContextMenuStripEx GenerateCellMenu(ImageLoader g, bool isCellMenu, ResourceManager rm)
		{
			ContextMenuStripEx menuStrip = (ContextMenuStripEx)BuiltInDialogs.GetContextMenuStrip( _spread, ContextMenuType.General );

			menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Cut" ), g.CreateChecked( "Home.Clipboard.Cut", MenuImageSize ), null, "Cut", null );
			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Copy" ), g.CreateChecked( "Home.Clipboard.Copy", MenuImageSize ), null, "Copy" ) );

			if (UseRichClipboard)
			{
				GeneratePasteSpecialMenu( menuStrip, g, rm );
				GeneratePasteSpecialMenu2010( menuStrip, g, rm );
			}
			else
				GeneratePasteMenu( menuStrip, g, rm );

			menuStrip.Items.Add( new ToolStripSeparator() );

			// Both choices start from a localized string; UpdateMenuItemStates replaces this text
			// on every state update.
			string insertText = isCellMenu ? rm.GetString( "ContextMenu.InsertCell" ) : rm.GetString( "ContextMenu.InsertTable" );
			ToolStripMenuItem insert = new ToolStripMenuItem( insertText, null, null, "Insert" );
			string insertTableText = rm.GetString( "ContextMenu.InsertTable" );

			menuStrip.Items.Add( insert );

			string deleteText = rm.GetString( "ContextMenu.CellDelete" );
			string deleteTableText = rm.GetString( "RalraNo.TabStripContextMenu.Delete" );
			ToolStripMenuItem delete = new ToolStripMenuItem( isCellMenu ? deleteText : deleteTableText, null, null, "Delete" );
			// Item1 is the table/header wording and Item2 the cell wording; UpdateMenuItemStates
			// picks Item1 in header and corner contexts.
			delete.Tag = new Tuple<string, string>( deleteTableText, deleteText );
			menuStrip.Items.Add( delete );
			// Table insert, delete and select submenus exist only on the cell menu; their clicks
			// go to insertTableDropDown_Clicked, and their opening handlers compute item states
			// just in time.
			if (isCellMenu)
			{
				ToolStripMenuItem insertTable = menuStrip.AddTallMenuItem( insertTableText, null, null, "InsertTable", null );
				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.InsertTable.Left" ), g.CreateChecked( "Home.Cells.Insert.InsertTableColumnLeft", MenuImageSize ), null, "InsertTable.Left", insertTable );
				insertTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.InsertTable.Right" ), g.CreateChecked( "Home.Cells.Insert.InsertTableColumnRight", MenuImageSize ), null, "InsertTable.Right" ) );
				insertTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.InsertTable.Above" ), g.CreateChecked( "Home.Cells.Insert.InsertTableRowAbove", MenuImageSize ), null, "InsertTable.Above" ) );
				insertTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.InsertTable.Below" ), g.CreateChecked( "Home.Cells.Insert.InsertTableRowBelow", MenuImageSize ), null, "InsertTable.Below" ) );
				insertTable.DropDownItemClicked += insertTableDropDown_Clicked;
				insertTable.DropDownOpening += OnInsertTableOpen;
				menuStrip.Items.Add( insertTable );

				ToolStripMenuItem deleteTable = menuStrip.AddTallMenuItem( deleteTableText, null, null, "DeleteTable", null );

				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.DeleteTable.Columns" ), g.CreateChecked( "Home.Cells.Delete.DeleteColumns", MenuImageSize ), null, "DeleteTable.Columns", deleteTable );
				deleteTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.DeleteTable.Rows" ), g.CreateChecked( "Home.Cells.Delete.DeleteRows", MenuImageSize ), null, "DeleteTable.Rows" ) );
				deleteTable.DropDownItemClicked += insertTableDropDown_Clicked;
				menuStrip.Items.Add( deleteTable );
				deleteTable.DropDownOpening += OnDeleteTableOpen;

				ToolStripMenuItem selectTable = menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.SelectTable" ), null, null, "SelectTable", null );
				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.SelectTable.Column" ), null, null, "SelectTable.Column", selectTable );
				selectTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.SelectTable.EntireColumn" ), null, null, "SelectTable.EntireColumn" ) );
				selectTable.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.SelectTable.Row" ), null, null, "SelectTable.Row" ) );
				selectTable.DropDownItemClicked += insertTableDropDown_Clicked;
				menuStrip.Items.Add( selectTable );
			}

			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.ClearContents" ), null, null, "ClearContents" ) );
			menuStrip.Items.Add( new ToolStripSeparator() );
			return menuStrip;
		}

		/// <summary>
		/// Returns whether a table insert or delete item should be visible, with result telling
		/// whether it is enabled. Without a table at the active cell, or without any selection or
		/// active cell, it is hidden. A null before means visible with no further checks. Otherwise
		/// result applies the row rules (vertical) or column rules, and is false whenever a shape
		/// is selected.
		/// </summary>
		private bool CanInsertOrDeletePartOfTable(IWorksheet sheet, bool vertical, bool? before, out bool result)
		{
			result = false;
			Worksheet worksheet = (Worksheet)sheet;
			int count = worksheet.View.SelectionCount;

			GrapeCity.Spreadsheet.Table t = ActiveTable;
			bool hasTable = t != null;
			if (!hasTable)
				return false;

			IRange activeCell = sheet.ActiveCell;
			if (count < 1 && activeCell == null)
				return false;

			// A null direction is the plain visibility query: visible whenever a table exists, and
			// result stays false.
			if (!before.HasValue)
				return hasTable;

			bool right = before.Value;

			// The last selection is the one tested, or the active cell alone when there is no
			// selection.
			Reference selection = count > 0 ?
				worksheet.View.GetSelection( count - 1 ) : new Reference(activeCell.Row, activeCell.Column);

			// An empty selection list is treated as one selection made of the active cell.
			count = Math.Max( count, 1 );
			bool oneSelection = count == 1;

			worksheet.RefineAccessibleRangeReference( ref selection );
			Reference range = t.Location;

			if (vertical)
			{
				if (right)
				{
					// The append-below item shows only on the last data row: with a totals row
					// spanning rows 2..10, the active row must be 9; without totals it must be 10.
					hasTable = t.ShowTotals
						? activeCell.Row == range.Row2 - 1
						: activeCell.Row == range.Row2;

					if (!hasTable)
						return false;
				}

				if (HasSelectedShape)
				{
					result = false;
				}
				else if (oneSelection)
				{
					result = AreCellsIncludedTable( sheet, selection, range, t.ShowHeaders );
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						Reference select = worksheet.View.GetSelection( i );
						GrapeCity.Spreadsheet.Table[] tables = worksheet.Tables.Query( select.Row, select.Column, select.Row2, select.Column2, true );
						bool sameTable = tables != null && tables.Length == 1 && tables[0] == ActiveTable;

						if (!sameTable)
						{
							result = false;
							break;
						}

						result = AreCellsIncludedTable( sheet, select, range, t.ShowHeaders );

						if (!result)
							break;
					}
				}
			}
			else
			{
				if (right)
				{
					hasTable = activeCell.Column == range.Column2;

					if (!hasTable)
						return false;
				}

				if (HasSelectedShape)
				{
					result = false;
				}
				else
				{
					bool includedRows = selection.Row >= range.Row && !(selection.Row2 > range.Row2);
					// Room check: a 3-column selection with the table ending at column 20 fits
					// when the sheet has more than 23 columns.
					bool theresRoom = selection.ColumnCount + range.Column2 < worksheet.ColumnCount;
					result = ( oneSelection & includedRows && !( selection.Column < range.Column ) ) & theresRoom;
				}
			}

			return hasTable;
		}

		/// <summary>
		/// A selection qualifies for row insertion when its columns lie inside the table's, it does
		/// not start above the table or on a shown header row, and the sheet has rows to spare. For
		/// example, 2 selected rows in a table ending at row 50 need more than 52 sheet rows.
		/// </summary>
		private bool AreCellsIncludedTable(IWorksheet sheet, Reference test, Reference range, bool headers)
		{
			bool enoughCol = test.Column >= range.Column && !(test.Column2 > range.Column2);
			bool outOfRow = test.Row < range.Row || ( headers && test.Row == range.Row );
			bool theresRoom = test.RowCount + range.Row2 < sheet.RowCount;

			return !outOfRow & enoughCol & theresRoom;
		}

		/// <summary>
		/// Sets the four insert items each time the submenu opens: the right and below items use
		/// before true, the left and above items false. Each call returns visibility and sets
		/// enabled through result.
		/// </summary>
		private void OnInsertTableOpen(object sender, EventArgs e)
		{
			IWorksheet ws = ActiveWorkbookSheet;

			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			ToolStripItem rightItem = item.DropDownItems["InsertTable.Right"];
			ToolStripItem belowItem = item.DropDownItems["InsertTable.Below"];
			ToolStripItem leftItem = item.DropDownItems["InsertTable.Left"];
			ToolStripItem aboveItem = item.DropDownItems["InsertTable.Above"];

			bool result;
			rightItem.Visible = CanInsertOrDeletePartOfTable(ws, false, true, out result);
			rightItem.Enabled = result;
			belowItem.Visible = CanInsertOrDeletePartOfTable(ws, true, true, out result);
			belowItem.Enabled = result;

			leftItem.Visible = CanInsertOrDeletePartOfTable(ws, false, false, out result);
			leftItem.Enabled = result;
			aboveItem.Visible = CanInsertOrDeletePartOfTable(ws, true, false, out result);
			aboveItem.Enabled = result;
		}

		/// <summary>
		/// Deleting columns follows the one-table check and deleting rows the all-rows check; both
		/// are computed together by CanDeleteRowColumn.
		/// </summary>
		private void OnDeleteTableOpen(object sender, EventArgs e)
		{
			bool allEnabled, oneTableEnabled;
			CanDeleteRowColumn( ActiveWorkbookSheet, out allEnabled, out oneTableEnabled );

			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			item.DropDownItems["DeleteTable.Columns"].Enabled = oneTableEnabled;
			item.DropDownItems["DeleteTable.Rows"].Enabled = allEnabled;
		}

		/// <summary>
		/// Both outputs start true and are cleared by the first blocking case, after which the
		/// method returns. Selections spanning more than one table, or cutting across a table edge,
		/// disable both. Header-row conflicts disable only row deletion. With several selections,
		/// any table at all disables column deletion, and mixing different tables disables both.
		/// </summary>
		private void CanDeleteRowColumn(Worksheet sheet, out bool allRowsEnabled, out bool oneTableEnabled)
		{
			allRowsEnabled = true;
			oneTableEnabled = true;
			GrapeCity.Spreadsheet.Table table = null;

			if (sheet.View.SelectionCount == 1)
			{
				Reference selection = sheet.View.GetSelection( 0 );
				sheet.RefineAccessibleRangeReference( ref selection );
				GrapeCity.Spreadsheet.Table[] tables = sheet.Tables.Query( selection.Row, selection.Column, selection.Row2, selection.Column2, true );

				if (tables != null && tables.Length > 0)
				{
					// A selection that reaches into two or more tables disables both deletes.
					if (tables.Length > 1)
					{
						allRowsEnabled = false;
						oneTableEnabled = false;
						return;
					}

					table = tables[0];
					Reference range = table.Location;

					// A selection that intersects the table yet fails IsOverlapped against the
					// table bounds disables both deletes.
					if (range.IsIntersected( ref selection ) && !selection.IsOverlapped( range.Row, range.Column, range.Row2, range.Column2 ))
					{
						allRowsEnabled = false;
						oneTableEnabled = false;
						return;
					}
					// With headers shown, a selection starting on the header row without reaching
					// the last row, or a selection on the last row of a 2-row table (rows 5..6
					// with the selection on row 6), disables row deletion only.
					if (table.ShowHeaders && ( ( selection.Row == range.Row && selection.Row2 != range.Row2 ) || ( range.RowCount == 2 && selection.Row == range.Row2 ) ))
					{
						allRowsEnabled = false;
						return;
					}
				}
			}
			else
			{
				// Several selections: each is checked alone, and all those touching a table must
				// touch the same single one.
				int count = sheet.View.SelectionCount;
				for (int i = 0; i < count; i++)
				{
					Reference selection = sheet.View.GetSelection( i );
					GrapeCity.Spreadsheet.Table[] tables = sheet.Tables.Query( selection.Row, selection.Column, selection.Row2, selection.Column2, true );
					if (tables != null && tables.Length > 0)
					{
						// Column deletion is allowed with several selections only when none of
						// them touches a table.
						oneTableEnabled = false;
						if (tables.Length > 1)
						{
							allRowsEnabled = false;
							oneTableEnabled = false;
							return;
						}
						// The first table found is remembered; a later selection touching a
						// different table disables both items.
						if (table != null && tables[0] != table)
						{
							allRowsEnabled = false;
							oneTableEnabled = false;
							return;
						}

						table = tables[0];
						Reference range = table.Location;

						if (range.IsIntersected( ref selection ) && !selection.IsOverlapped( range.Row, range.Column, range.Row2, range.Column2 ))
						{
							allRowsEnabled = false;
							oneTableEnabled = false;
							return;
						}
						if (table.ShowHeaders && selection.Row == range.Row && selection.Row2 != range.Row2)
						{
							allRowsEnabled = false;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the row or column header menu: the shared items without table submenus, then
		/// Format Cells, column width or row height, Hide, Unhide and Pin. Header and Footer are
		/// added later, in design mode only.
		/// </summary>
		private ContextMenuStripEx GenerateTabStripMenu(bool isColumn)
		{
			ResourceManager rm = CreateResourceManager();
			ImageLoader g = CreateImageLoader();
			ContextMenuStripEx menuStrip = GenerateCellMenu( g, false, rm );
			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.FormatCells" ), g.CreateChecked( "Components.ContextMenu.FormatCells", MenuImageSize ), null, "FormatCells" ) );
			menuStrip.Items.Add( isColumn ? new ToolStripMenuItem( rm.GetString( "ContextMenu.ColumnWidth" ), null, null, "ColumnWidth" ) : new ToolStripMenuItem( rm.GetString( "ContextMenu.RowHeight" ), null, null, "RowHeight" ) );
			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "RalraNo.TabStripContextMenu.Hide" ), null, null, "Hide" ) );
			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Unhide" ), null, null, "Unhide" ) );
			menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Pin" ), null, null, "PinUnpin" ) );
			return menuStrip;
		}

		/// <summary>
		/// Keeps two pivot caches: one for non-blank pivot cells (isPivotField true) and one for
		/// blank cells, each built once from its pivot menu.
		/// </summary>
		internal ToolStripItem[] GetPivotMenuItems(bool isPivotField)
		{
			if (isPivotField)
			{
				if (PivotValueItems == null)
				{
					ContextMenuStripEx pivotMenu = PivotTableContextMenu.CreateMainMenuPivotField( _spread );
					PivotValueItems = ToolStripItems( pivotMenu );
				}
				return PivotValueItems;
			}
			else
			{
				if (PivotItems == null)
				{
					ContextMenuStripEx pivotMenu = PivotTableContextMenu.CreateMainMenuPivotTable( _spread );
					PivotItems = ToolStripItems( pivotMenu );
				}
				return PivotItems;
			}
		}

		/// <summary>
		/// Builds the cell menu once, then on every call adds the cached items to this strip and
		/// subscribes insertTableDropDown_Clicked. GenerateMenuItems calls UnhookMenuEvents first,
		/// so the handler stays subscribed once. Within the Filter submenu, Clear must stay at
		/// index 0 and Reapply at index 1, because OnFilterViewportMenuOpening reads them by
		/// position.
		/// </summary>
		internal ToolStripItem[] GetFilterMenuItems()
		{
			if (FilterBarItems == null)
			{
				ResourceManager rm = CreateResourceManager();
				ImageLoader g = CreateImageLoader();

				ContextMenuStripEx menuStrip = GenerateCellMenu( g, true, rm );

				ToolStripMenuItem filter = menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Filter" ), null, null, "Filter", null );
				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Filter.Clear" ), g.CreateChecked( "Home.Editing.SortFilter.Clear", MenuImageSize ), null, "Filter.Clear", filter );
				filter.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Filter.Reapply" ), g.CreateChecked( "Home.Editing.SortFilter.Reapply", MenuImageSize ), null, "Filter.Reapply" ) );
				filter.DropDownItems.Add( new ToolStripSeparator() );
				filter.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Filter.Value" ), null, null, "Filter.Value" ) );
				filter.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Filter.Color" ), null, null, "Filter.Color" ) );
				filter.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Filter.FontColor" ), null, null, "Filter.FontColor" ) );
				filter.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Filter.Icon" ), null, null, "Filter.Icon" ) );
				filter.DropDownItemClicked += insertTableDropDown_Clicked;
				filter.DropDownOpening += OnFilterViewportMenuOpening;
				menuStrip.Items.Add( filter );

				ToolStripMenuItem sort = menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Sort" ), null, null, "Sort", null );
				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Sort.AtoZ" ), g.CreateChecked( "Home.Editing.SortFilter.SortAtoZ", MenuImageSize ), null, "Sort.AtoZ", sort );
				sort.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Sort.ZtoA" ), g.CreateChecked( "Home.Editing.SortFilter.SortZtoA", MenuImageSize ), null, "Sort.ZtoA" ) );
				sort.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Sort.Color" ), null, null, "Sort.Color" ) );
				sort.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Sort.FontColor" ), null, null, "Sort.FontColor" ) );
				sort.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Sort.Icon" ), null, null, "Sort.Icon" ) );
				sort.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Sort.CustomSort" ), g.CreateChecked( "Home.Editing.SortFilter.CustomSort", MenuImageSize ), null, "Sort.CustomSort" ) );
				sort.DropDownItemClicked += insertTableDropDown_Clicked;
				menuStrip.Items.Add( sort );

				ToolStripMenuItem table = menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Table" ), null, null, "Table", null );
				menuStrip.AddTallMenuItem( rm.GetString( "ContextMenu.Table.TotalsRow" ), g.CreateChecked( "Components.ContextMenu.TotalsRow", MenuImageSize ), null, "Table.TotalsRow", table );
				table.DropDownItems.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Table.ConvertToRange" ), g.CreateChecked( "TableDesign.Tools.ConvertToRange", MenuImageSize ), null, "Table.ConvertToRange" ) );
				table.DropDownItemClicked += insertTableDropDown_Clicked;
				menuStrip.Items.Add( table );

				// Comment and note items are added only in the flatten-compatible mode. The
				// separator is named so UpdateMenuItemStates can toggle it with the same test.
				if (IsFlattenCompatible)
				{
					ToolStripItem menuItem = new ToolStripSeparator();
					menuItem.Name = "NoteSeparator";
					menuStrip.Items.Add( menuItem );

					Bitmap img = g.CreateChecked( "Components.ContextMenu.NewComment", MenuImageSize );
					menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.NewComment" ), img, null, "NewComment" ) );
					menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.ReplyComment" ), img, null, "ReplyComment" );
					menuStrip.Items.Add( menuItem );
					menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.DeleteComment" ), g.CreateChecked( "Components.ContextMenu.DeleteComment", MenuImageSize ), null, "DeleteComment" );
					menuStrip.Items.Add( menuItem );

					menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.NewNote" ), g.CreateChecked( "Review.Notes.Notes.New", MenuImageSize ), null, "NewNote" ) );
					menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.EditNote" ), g.CreateChecked( "Review.Notes.Notes.Edit", MenuImageSize ), null, "EditNote" );
					menuStrip.Items.Add( menuItem );
					menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.DeleteNote" ), g.CreateChecked( "Review.Notes.Notes.Delete", MenuImageSize ), null, "DeleteNote" );
					menuStrip.Items.Add( menuItem );
					menuItem = new ToolStripMenuItem( rm.GetString( "ContextMenu.ShowHideNote" ), g.CreateChecked( "Review.Notes", MenuImageSize ), null, "ShowHideNote" );
					menuStrip.Items.Add( menuItem );
				}
				menuStrip.Items.Add( new ToolStripSeparator() );
				menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.FormatCells" ), g.CreateChecked( "Components.ContextMenu.FormatCells", MenuImageSize ), null, "FormatCells" ) );
				menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.DefineName" ), null, null, "DefineName" ) );

				if (FlattenStyles)
				{
					menuStrip.Items.Add( new ToolStripSeparator() );
					menuStrip.Items.Add( new ToolStripMenuItem( rm.GetString( "ContextMenu.Link" ), g.CreateChecked( "Insert.Links", MenuImageSize ), null, "Link" ) );
				}

				FilterBarItems = ToolStripItems( menuStrip );
			}

			for (int i = 0; i < FilterBarItems.Length; i++)
				Items.Add( FilterBarItems[i] );
			// The strip-level handler receives clicks on top-level items; submenus built above
			// carry their own DropDownItemClicked handlers.
			this.ItemClicked += insertTableDropDown_Clicked;

			return FilterBarItems;
		}

		/// <summary>
		/// Creates a new manager on each call over the control assembly's string table, which
		/// supplies every menu text and message in this class.
		/// </summary>
		internal static ResourceManager CreateResourceManager()
		{
			return new ResourceManager( "FarPoint.Win.Spread.OtherStrings", typeof( RalraNo ).Assembly );
		}

		internal static ImageLoader CreateImageLoader()
		{
			return new ImageLoader( typeof( RalraNo ) );
		}

		/// <summary>
		/// Clear Filter is enabled only when the filter is active and the active cell's column has
		/// conditions; Reapply is enabled whenever filtering is active. A table's own filter takes
		/// precedence over the sheet filter. A sheet filter counts only when its range contains the
		/// active cell.
		/// </summary>
		private void OnFilterViewportMenuOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			ToolStripItem clearFilter = item.DropDownItems[0];
			ToolStripItem reapplyFilter = item.DropDownItems[1];

			GrapeCity.Spreadsheet.Table t = ActiveTable;
			AutoFilter af = t != null ? t.AutoFilter : ActiveWorkbookSheet.AutoFilter;

			if (af != null && af.FilterMode)
			{
				int row, col;
				ActiveWorkbookSheet.View.GetActiveCell( out row, out col );

				if (t != null)
				{
					// Column index inside the filter: a table starting at column 3 with the active
					// cell in column 5 reads af[2].
					clearFilter.Enabled = af[col - t.Range.Column].FilterCount > 0;
				}
				else if (af.Range.Contains( row, col ))
				{
					clearFilter.Enabled = af[col - af.Range.Column].FilterCount > 0;
				}
				else
					clearFilter.Enabled = false;

				reapplyFilter.Enabled = true;
			}
			else
				clearFilter.Enabled = reapplyFilter.Enabled = false;
		}

		/// <summary>
		/// Builds the row-header items once, then adds them and subscribes the row-header click
		/// handler on every call; the unhook done first in GenerateMenuItems keeps that handler
		/// subscribed once.
		/// </summary>
		internal ToolStripItem[] GetRowHeaderItems()
		{
			if (RowHeaderItems == null)
			{
				ContextMenuStripEx menuStrip = GenerateTabStripMenu( false );
				RowHeaderItems = ToolStripItems( menuStrip );
			}

			for (int i = 0; i < RowHeaderItems.Length; i++)
				Items.Add( RowHeaderItems[i] );
			this.ItemClicked += OnRowHeaderItemClicked;

			return RowHeaderItems;
		}

		/// <summary>
		/// Same pattern as the row-header items, with column width instead of row height and the
		/// column-header click handler.
		/// </summary>
		internal ToolStripItem[] GetColumnHeaderItems()
		{
			if (ColumnHeaderItems == null)
			{
				ContextMenuStripEx menuStrip = GenerateTabStripMenu( true );
				ColumnHeaderItems = ToolStripItems( menuStrip );
			}

			for (int i = 0; i < ColumnHeaderItems.Length; i++)
				Items.Add( ColumnHeaderItems[i] );
			this.ItemClicked += OnColumnHeaderItemClicked;

			return ColumnHeaderItems;
		}

		/// <summary>
		/// Gets the header name on a single line, shortened for display in a menu item.
		/// </summary>
		private string GetHeaderName( string columnName )
		{
			// Line breaks become spaces so the header fits on one menu line.
			columnName = columnName.Replace( "\r\n", " " ).Replace( '\n', ' ' );
			// Names longer than 17 characters are cut to 17 plus "...", so a 20-character name
			// becomes 20 characters with a trailing ellipsis.
			if (columnName.Length > 17)
				return columnName.Substring( 0, 17 ) + "...";
			return columnName;
		}

		/// <summary>
		/// True when the enhanced shape engine has selected drawing objects, or when any windowless
		/// object is active on a sheet; false when there is no active sheet.
		/// </summary>
		internal bool HasSelectedShape
		{
			get
			{
				Worksheet sheet = ActiveWorkbookSheet;
				if (sheet != null)
				{
					if (_spread.Features.EnhancedShapeEngine && sheet.IsDrawingObjectAvailable() && sheet.Drawing.SelectedDrawingObjectCount > 0)
						return true;
					return _spread.ActiveWindowlessObject != null;
				}
				return false;
			}
		}

		/// <summary>
		/// Cell commands need an active worksheet that is not a chart sheet and has at least one
		/// row and one column.
		/// </summary>
		private bool CanUseCells
		{
			get
			{
				Worksheet sheet = ActiveWorkbookSheet;
				return sheet != null && ( (ISheet)sheet ).Type != WorksheetType.ChartSheet && sheet.RowCount > 0 && sheet.ColumnCount > 0;
			}
		}

		private SheetView ActiveSheetView => _spread.ActiveSheet;

		/// <summary>
		/// Tells whether the cell editor holds a formula, which makes GenerateMenuItems show no
		/// menu. Callers invoke it only while EditMode is set. Empty editor text counts as formula
		/// editing. General and universal cell types use the formula parser to decide; other cell
		/// types check for a leading '='. With formulas disallowed, no usable active cell, or a
		/// selected shape, it returns false.
		/// </summary>
		internal bool IsFormulaEditing()
		{
			RalraNo spread = _spread;
			if (spread == null)
				return true;

			SheetView view = spread.ActiveSheet;
			if (spread.AllowUserFormulas &&
				HasActiveCell && !HasSelectedShape)
			{
				// Outside edit mode this is null, which the next check treats as formula editing;
				// callers avoid that case by testing EditMode first.
				string editContent = spread.EditMode ? spread.EditingControl?.Text : null;

				if (String.IsNullOrEmpty( editContent ))
					return true;

				FarPoint.Win.Spread.CellType.ICellType cellType = view.ActiveCell.CellType;
				// A null cell type counts as general only when the legacy Style behavior is off.
				if ( (cellType == null && ( spread.LegacyBehaviors & LegacyBehaviors.Style ) == 0 )
					|| cellType is FarPoint.Win.Spread.CellType.UniversalCellType )
				{
					return UIHelper.IsInputtedFormula(
						view.AsWorksheet(), 0, 0, editContent, null, true );
				}
				else
				{
					return editContent[0] == '=';
				}
			}

			return false;
		}

		internal bool HasLockedCell => ActiveWorkbookSheet.ContainsLockedCell();

		private bool IsGroupModel => ActiveSheetView.Models.Data is Model.IGroupSupport;

		/// <summary>
		/// Computes the filter and sort item states plus the filter and slicer info for the
		/// selection. Protection decides the starting values. Then every selection must lie inside
		/// one and the same table, or else all lie outside tables; any mix clears both states and
		/// the filter. With no selections, the table at the active cell supplies the filter.
		/// </summary>
		private void GetFilterAndSortMenuState( out AutoFilter autoFilter, out bool filterEnabled, out bool sortEnabled, out bool hasSlicers )
		{
			Worksheet sheet = ActiveWorkbookSheet;
			bool legacyProtect = IsProtectLegacy;
			filterEnabled = false;
			sortEnabled = false;
			hasSlicers = false;
			autoFilter = null;

			if (sheet == null)
				return;

			bool isProtected = sheet.ProtectionMode != ProtectionMode.None;
			// Non-short-circuit | evaluates both sides; filtering is allowed on an unprotected
			// sheet or under legacy protection.
			filterEnabled = !isProtected | legacyProtect;
			// On a protected sheet, sort is allowed only when the Sort lock bit is clear and no cell
			// is locked; group data models never sort.
			sortEnabled = ( !isProtected | legacyProtect || ( sheet.Locks & WorksheetLocks.Sort ) == 0 && !HasLockedCell ) && !IsGroupModel;
			autoFilter = sheet.AutoFilter;

			// Table checks run only when at least one of the two items could be enabled.
			if (filterEnabled | sortEnabled)
			{
				int count = sheet.View.SelectionCount;
				if (count > 0)
				{
					Reference[] selections = sheet.View.GetSelections( true );
					GrapeCity.Spreadsheet.Table table = null;
					for (int i = 0; i < count; i++)
					{
						GrapeCity.Spreadsheet.Table[] tables = sheet.Tables.Query( selections[i].Row, selections[i].Column, selections[i].Row2, selections[i].Column2, true );
						// A selection outside every table after one inside a table is a mix, which
						// disables both items.
						if (tables == null || tables.Length == 0)
						{
							if (table != null)
							{
								autoFilter = null;
								sortEnabled = filterEnabled = false;
								return;
							}
						}
						else
						{
							if (tables.Length > 1)
							{
								autoFilter = null;
								sortEnabled = filterEnabled = false;
								return;
							}
							// A table-touching selection after a tableless or different-table one
							// also counts as a mix; when the first selection is tableless, table
							// is still null here and differs from tables[0].
							if (i != 0 && table != tables[0])
							{
								autoFilter = null;
								sortEnabled = filterEnabled = false;
								return;
							}

							table = tables[0];
							// Query found the table, but the selection misses its Location; both
							// items are disabled, and the filter is kept only when the active cell
							// is inside the table range.
							if (!table.Location.IsIntersected( selections[i].Row, selections[i].Column, selections[i].Row2, selections[i].Column2 ))
							{
								int activeRow, activeColumn;
								sheet.View.GetActiveCell( out activeRow, out activeColumn );
								autoFilter = table.Range.Contains( activeRow, activeColumn ) ? table.AutoFilter : null;
								sortEnabled = filterEnabled = false;
								return;
							}

							autoFilter = table.AutoFilter;
							hasSlicers = ( (ITable)table ).Slicers.Count > 0;
						}
					}
					// On normal exit autoFilter holds the last table's filter, or the sheet filter
					// when no selection touched a table.
					return;
				}

				// With no selection, the table at the active cell, if any, supplies the filter
				// while both states keep their protection-based values.
				int row, col;
				sheet.View.GetActiveCell( out row, out col );
				GrapeCity.Spreadsheet.Table activeTable = sheet.Tables.Find( row, col );
				if (activeTable != null)
					autoFilter = activeTable.AutoFilter;
			}
		}

		/// <summary>
		/// Detaches every handler the Get*Items methods and the tab strip path can attach, so
		/// regenerated menus never fire an old handler twice. Removing a handler that was not
		/// attached has no effect, so the method runs whatever the previous menu kind was.
		/// </summary>
		private void UnhookMenuEvents()
		{
			ItemClicked -= insertTableDropDown_Clicked;
			ItemClicked -= OnRowHeaderItemClicked;
			ItemClicked -= OnColumnHeaderItemClicked;
			ItemClicked -= SpreadMenu_Clicked;
			Opened -= SetOnClickStates;
			Opening -= _tabStripOpening;
			ItemClicked -= _tabStripItemClicked;
			_tabStripOpening = null;
			_tabStripItemClicked = null;
		}

		/// <summary>
		/// Generates the menu items for the specified context.
		/// </summary>
		/// <param name="spread"></param>
		/// <param name="contextMenuType"></param>
		/// <param name="designMode"></param>
		public void GenerateMenuItems( RalraNo spread, ContextMenuType contextMenuType, bool designMode )
		{
			// A different control invalidates the header, filter, general and shape caches,
			// because their items were built against the old control.
			if (_spread != spread)
				ColumnHeaderItems = RowHeaderItems = FilterBarItems = GeneralItems = ShapeItems = null;
			_spread = spread;

			// Reset before building so that every early return below leaves a menu that
			// MatchesMenuState will not reuse.
			CurrentMenuType = (ContextMenuType)( -1 );
			Items.Clear();
			ToolTipInstance = null;
			this.RightToLeft = spread.RightToLeft;
			Renderer = spread.ActiveSkin.ContextMenuRenderer;

			// Must run after Items.Clear and before any Get*Items call, which attach fresh
			// handlers.
			UnhookMenuEvents();
			ResourceManager rm = CreateResourceManager();
			var ws = ActiveWorkbookSheet;
			// Without an active worksheet the menu stays empty.
			if (ws == null)
				return;

			switch (contextMenuType)
			{
				case ContextMenuType.Corner:
				case ContextMenuType.Viewport:
					// No menu while a formula is being typed, and none for group data models.
					if (_spread.EditMode && IsFormulaEditing())
						return;

					if (IsGroupModel)
						return;

					// A single selection with Column -1 spans whole rows and one with Row -1 spans
					// whole columns. For example, rows 3..5 selected from the row header give the
					// row header menu even when the click was in the viewport.
					if (ws.View.SelectionCount == 1)
					{
						Reference selection = ws.View.GetSelection( 0 );
						if (selection.Column == -1 && selection.Row != -1)
						{
							contextMenuType = ContextMenuType.RowHeader;
							GetRowHeaderItems();
							break;
						}
						if (selection.Column != -1 && selection.Row == -1)
						{
							contextMenuType = ContextMenuType.ColumnHeader;
							GetColumnHeaderItems();
							break;
						}
					}

					{
						var activeCell = ws.ActiveCell;
						if (activeCell != null)
						{
							var pivotTable = activeCell.PivotTable;
							if (pivotTable != null)
							{
								// Records the pivot state used by MatchesMenuState and
								// UpdateMenuItemStates: true for a non-blank pivot cell, false for
								// a blank one.
								ToolTipInstance = !( activeCell.PivotCell.PivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.BlankCell );

								var menu = GetPivotMenuItems( ToolTipInstance.Value );
								// The pivot path returns early: Tag carries the control for the
								// pivot menu code, and neither the design-mode additions nor the
								// final CurrentMenuType assignment below run.
								Tag = _spread;
								CurrentMenuType = contextMenuType;

								for (int i = 0; i < menu.Length; i++)
									Items.Add( menu[i] );

								InvalidateLayout();
								return;
							}
						}
					}

					GetFilterMenuItems();
					break;
				case ContextMenuType.ColumnHeader:
				case ContextMenuType.ColumnFooter:
					if (_spread.EditMode && IsFormulaEditing())
						return;

					if (IsGroupModel)
						return;
					GetColumnHeaderItems();
					break;
				case ContextMenuType.RowHeader:
					if (_spread.EditMode && IsFormulaEditing())
						return;

					if (IsGroupModel)
						return;
					GetRowHeaderItems();
					break;
				case ContextMenuType.TabStrip:
					if (_spread.EditMode && IsFormulaEditing())
						return;

					// Tab strip items are taken from a fresh built-in strip on each generation
					// rather than from a cache.
					ContextMenuStrip tabMenu = BuiltInDialogs.GetContextMenuStrip( _spread, ContextMenuType.TabStrip );
					TabStripItems = ToolStripItems( tabMenu );
					// The active view supplies the handlers, and they are stored so
					// UnhookMenuEvents can remove these exact delegates later.
					_tabStripOpening = _spread.ActiveView.OnContextMenuOpening;
					_tabStripItemClicked = _spread.ActiveView.OnMenuItemClicked;
					Opening += _tabStripOpening;
					ItemClicked += _tabStripItemClicked;

					for (int i = 0; i < TabStripItems.Length; i++)
						Items.Add( TabStripItems[i] );
					break;
				case ContextMenuType.Shape:
					PSShape shape = _spread.ActiveWindowlessObject as PSShape;
					// Sticky-note comments and data validation notes get no shape menu.
					if (shape != null && !( shape is StickyNoteCommentBase ) && !( shape is DataValidationNote ))
					{
						ToolStripItem[] shapeMenu = GetShapeMenuItems();
						for (int i = 0; i < shapeMenu.Length; i++)
						{
							Items.Add( shapeMenu[i] );
						}
					}
					break;
				// FilterBar and Chart leave the menu empty but still record the menu kind.
				case ContextMenuType.FilterBar:
					break;
				case ContextMenuType.Chart:
					break;
			}
			this.CurrentMenuType = contextMenuType;

			// Design mode adds the cell type submenu and header/footer editors to cell and header
			// menus.
			if (designMode)
			{
				switch (contextMenuType)
				{
					case ContextMenuType.Corner:
					case ContextMenuType.Viewport:
					case ContextMenuType.ColumnHeader:
					case ContextMenuType.ColumnFooter:
					case ContextMenuType.RowHeader:
						ContextMenuStripEx menuStrip = this;
						int existingItem = menuStrip.Items.IndexOfKey( "FormatCells" );
						// Inserted before Format Cells, once per strip: a strip that already has
						// the submenu keeps it.
						if (existingItem >= 0 && menuStrip.Items.IndexOfKey( "ContextMenu.CellTypes" ) < 0) // No cell types menu
						{
							ToolStripMenuItem cellTypes = CreateCellTypeMenu( menuStrip, existingItem );
							cellTypes.DropDownItemClicked += insert_menuClick;
						}

						existingItem = menuStrip.Items.IndexOfKey( "Unhide" );
						// Header and Footer go right after Unhide. Footer is inserted first and
						// Header at the same index afterwards, so Header ends up above Footer. Row
						// header menus get only Header.
						if (existingItem > 0)
						{
							++existingItem;
							ToolStripMenuItem item;
							int existingFooter, existingHeader;
							if (contextMenuType != ContextMenuType.RowHeader)
							{
								if ((existingFooter = menuStrip.Items.IndexOfKey( "Footer" )) < 0)
								{
									item = new ToolStripMenuItem( rm.GetString( "ContextMenu.Footer" ), null, null, "Footer" );
									menuStrip.Items.Insert( existingItem, item );
								}
								else
									item = (ToolStripMenuItem)menuStrip.Items[existingFooter];
								// Footer editing needs an unprotected sheet with at least one
								// column footer row.
								item.Enabled = ws.ProtectionMode == ProtectionMode.None && ws.ColumnFooter.RowCount > 0;
							}

							if ((existingHeader = menuStrip.Items.IndexOfKey( "Header" )) < 0)
							{
								item = new ToolStripMenuItem( rm.GetString( "ContextMenu.Header" ), null, null, "Header" );
								menuStrip.Items.Insert( existingItem, item );
							}
							else
								item = (ToolStripMenuItem)menuStrip.Items[existingHeader];
							// Header editing needs an unprotected sheet and at least one header
							// row or column, checking row header columns for row menus and column
							// header rows otherwise.
							item.Enabled = ws.ProtectionMode == ProtectionMode.None && ( contextMenuType == ContextMenuType.RowHeader ? ws.RowHeader.ColumnCount > 0 : ws.ColumnHeader.RowCount > 0 );
						}
						break;
				}
			}

			// Item lists changed, so the layout is recomputed before display.
			InvalidateLayout();
		}

		/// <summary>
		/// Refreshes visibility, enabled state and text of the current items, matched by Name. It
		/// first derives context flags from CurrentMenuType and the active cell, then walks the
		/// top-level items once. Menu kinds other than header, corner and viewport return at once.
		/// Pivot menus are handed to the pivot menu code. Items with unknown names are left
		/// untouched.
		/// </summary>
		internal void UpdateMenuItemStates()
		{
			Worksheet ws = this.ActiveWorkbookSheet;
			if (ws == null)
				return;
			// Design behavior overrides most protection checks below.
			bool isAllowUserRange = _spread != null && _spread.IsDesignBehaviorEnabled;

			// Context flags set from CurrentMenuType and the active cell before the item loop
			// reads them.
			bool flag1 = false; // column header
			bool flag2 = false; // row header
			bool flag3 = false; // create comment/note
			bool flag4 = false; // show/hide; edit note; delete note
			bool flag5 = false; // reply comment; delete comment
			bool flag6 = false; // corner
			bool flag7 = false; // active cell in a table

			SpreadView root = this._spread?.GetRootWorkbook();
			// When pinned rows or columns exist, comment and note items stay visible but are
			// disabled.
			var frozenAvail = root != null && ( root.IsPinnedColumnAvailable( ) || root.IsPinnedRowAvailable( ) );

			// Any menu kind other than those listed leaves item states as they are.
			switch (CurrentMenuType) {
				default:
					return;
				case ContextMenuType.ColumnHeader:
				case ContextMenuType.ColumnFooter:
					flag1 = true;
					break;
				case ContextMenuType.RowHeader:
					flag2 = true;
					break;
				case ContextMenuType.Corner:
				case ContextMenuType.Viewport:
					flag6 = CurrentMenuType == ContextMenuType.Corner;
					var activeCell = ws.ActiveCell;

					if (activeCell != null) {
						if (IsFlattenCompatible) {
							var comment = activeCell.CommentThreaded;

							// No comment offers the create items; a plain Comment offers the note
							// items; any other comment object offers reply and delete.
							if (comment == null)
								flag3 = true;
							else if (comment is GrapeCity.Spreadsheet.Comment)
								flag4 = true;
							else
								flag5 = true;
						}

						// A recorded pivot state means pivot items are showing, so the pivot menu
						// code updates them and the generic loop is skipped.
						if (ToolTipInstance.HasValue) {
							PivotTableContextMenu.UpdateMenuState( this );
							return;
						}

						flag7 = activeCell.Table != null;
					}
					break;
			}

			ResourceManager rm = CreateResourceManager();

			bool isProtected = ws.ProtectionMode != ProtectionMode.None;
			bool isPartialProtected = isProtected && ws.ContainsLockedCell( );
			bool hasCells = CanUseCells;
			int row, col;
			ws.View.GetActiveCell( out row, out col );
			GrapeCity.Spreadsheet.Table activeTable = ws.Tables.Find( row, col );
			int selectionCount = ws.View.SelectionCount;
			bool hasTableInSelection;
			// Only multiple selections count: true when the active cell or any selection touches a
			// table. Clear Contents is then disabled; a single selection never sets it.
			if (selectionCount > 1)
			{
				hasTableInSelection = activeTable != null;
				if (!hasTableInSelection)
				{
					for (int i = 0; i < selectionCount; i++)
					{
						if (ws.Tables.Query( ws.View.GetSelection( i ), true ).Length != 0)
						{
							hasTableInSelection = true;
							break;
						}
					}
				}
			}
			else
				hasTableInSelection = false;

			AutoFilter filterManager;
			bool filterEnabled, sortEnabled, hasSlicers;

			GetFilterAndSortMenuState( out filterManager, out filterEnabled, out sortEnabled,
				out hasSlicers );

			ToolStripItemCollection contextMenuItems = this.Items;

			foreach (ToolStripItem item in contextMenuItems) {
				string mainMenu = item.Name;

				switch (mainMenu) {
					case "PinUnpin":
						{
							// Pinning is hidden when view indexes are remapped, the data model
							// groups rows, or row or column range groups exist.
							if (ActiveSheetView.Models.IsAnyColumnViewIndexSet() || ActiveSheetView.Models.IsAnyRowViewIndexSet()
								|| ActiveSheetView.DataModel is Model.IGroupSupport
								|| ( (IRangeGroupSupport)ActiveSheetView ).GetRangeGroupLevels( true ) > 0
								|| ( (IRangeGroupSupport)ActiveSheetView ).GetRangeGroupLevels( false ) > 0) {
								item.Visible = false;
								continue;
							}

							item.Visible = true;
							bool canFreeze = true;

							LayoutManager layout = ws.LayoutManager;
							// Pinning is blocked when a merged cell crosses the pinned edge. For
							// example, with 3 pinned columns, a merge found at column 3 that
							// starts at column 1 straddles the boundary.
							if (flag1) {
								int pinnedColumns = ActiveSheetView.FrozenColumnCount;
								if (pinnedColumns > 0
									&& layout.FindMergedCell( 0, pinnedColumns, ws.RowCount - 1, pinnedColumns, out Reference mergedRef )
									&& mergedRef.Column < pinnedColumns) {
									canFreeze = false;
								}
							} else if (flag2) {
								int pinnedRows = ActiveSheetView.FrozenRowCount;
								if (pinnedRows > 0
									&& layout.FindMergedCell( pinnedRows, 0, pinnedRows, ws.ColumnCount - 1, out Reference mergedRef )
									&& mergedRef.Row < pinnedRows) {
									canFreeze = false;
								}
							}

							// Any merged cell inside a selection also blocks pinning.
							if (canFreeze && selectionCount > 0) {
								for (int i = 0; i < selectionCount; i++) {
									Reference cr = ws.View.GetSelection( i );
									ws.RefineAccessibleRangeReference( ref cr );
									if (layout.IsMergedCellAvailable( cr.Row, cr.Column, cr.Row2, cr.Column2 )) {
										canFreeze = false;
										break;
									}
								}
							}
							item.Enabled = canFreeze;

							// The text switches to Unpin when the start of any selection is
							// already pinned.
							int[] pinnedItems = flag1 ? ( (IWorksheet)ws ).GetPinnedColumns() : ( (IWorksheet)ws ).GetPinnedRows();
							string pinText = rm.GetString( "ContextMenu.Pin" );
							if (pinnedItems.Length > 0) {
								IWorksheetView view = ws.View;
								for (int i = 0, count = view.SelectionCount; i < count; i++) {
									Reference selection = view.GetSelection( i );
									// Whole-row or whole-column selections have -1 here, which is
									// clamped to index 0.
									var index = flag1 ? Math.Max( selection.Column, 0 ) : Math.Max( selection.Row, 0 );
									if (SpreadView.ContainsPinnedIndex( index, pinnedItems )) {
										pinText = rm.GetString( "ContextMenu.Unpin" );
										break;
									}
								}
							}
							item.Text = pinText;
							continue;
						}
					case "Copy":
						item.Enabled = CanCopy( PivotTableContextMenu.MenuNames.Copy, _spread );
						continue;
					case "Cut":
						// Cut is allowed on cell-bearing sheets when no locked cell is protected,
						// or under design behavior.
						item.Enabled = ( !isPartialProtected | isAllowUserRange ) & hasCells;
						continue;
					case "PickFromDropDownList":
					case "DefineName":
						item.Enabled = !isPartialProtected & hasCells;
						continue;
					case "ClearContents":
						item.Enabled = ( !isPartialProtected | isAllowUserRange ) & hasCells && !hasTableInSelection;
						continue;
					case "Paste":
						// The gallery path: the item is the Paste gallery, refreshed from the
						// clipboard flags.
						ApplyPasteState( item, isPartialProtected && !isAllowUserRange, hasCells, true );
						continue;
					case "LegacyPaste":
						ApplyPasteState( item, isPartialProtected && !isAllowUserRange, hasCells, false );
						continue;
					case "PasteSpecial":
						{
							// Paste Special is shown only for an in-workbook copy onto a usable,
							// unbound sheet, and enabled when any paste option flag is set.
							bool visible = hasCells && !ws.IsBindingData()
								&& ws.WorkbookSet.CutCopyMode == CutCopyMode.Copy;
							item.Visible = visible;
							if (visible)
							{
								bool isCopy;
								item.Enabled = GetClipboardFlags( out isCopy ) != 0;
							}
							continue;
						}
					case "Filter":
						{
							// Filtering needs no protected locked cells, usable cells, AutoFilter
							// permission or design behavior, and exactly one selection.
							item.Enabled = !isPartialProtected & hasCells
								&& ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.AutoFilter ) )
								&& ws.View.SelectionCount == 1;

							var filterMenu = (ToolStripMenuItem)item;
							var clearFilterItem = filterMenu.DropDownItems["Filter.Clear"];
							if (activeTable != null)
							{
								if (activeTable.ShowHeaders)
								{
									// The Clear item names the table column under the active cell;
									// its Tag keeps the column offset for filter_ShowAll. For
									// example, a table at column 2 with the active cell in column
									// 5 gives 3.
									TableColumn column = activeTable[col - activeTable.Range.Column];
									string columnHeader = GetHeaderName( column.Name );

									clearFilterItem.Text = String.Format(
										rm.GetString( "ContextMenu.Filter.Clear.From" ), columnHeader );
									clearFilterItem.Tag = col - activeTable.Range.Column;
									continue;
								}
							}
							else
							{
								AutoFilter af = ws.AutoFilter;
								if (af != null && af.Range.Overlaps( row, col, row, col ))
								{
									int headerRow = af.Range.Row;
									// The header row of a sheet filter supplies the column name; a
									// negative header row gives no name.
									string columnName = headerRow >= 0 ? ws.Cells[headerRow, col].Text : null;
									bool isStandardHeader = String.IsNullOrEmpty( columnName );

									if (isStandardHeader)
									{
										// An empty header cell falls back to the control's column
										// label, which is then wrapped in the parenthesized column
										// format.
										columnName = _spread.ActiveSheet.ActiveColumn.Label;
									}
									if (!String.IsNullOrEmpty( columnName ))
									{
										columnName = GetHeaderName( columnName );

										if (isStandardHeader)
											columnName = "(" + String.Format( rm.GetString( "ContextMenu.Filter.Clear.From.Column" ), columnName ) + ")";
									}

									clearFilterItem.Text = String.Format(
										rm.GetString( "ContextMenu.Filter.Clear.From" ), columnName );
									clearFilterItem.Tag = col - af.Range.Column;
									continue;
								}
							}

							// Active cell outside any filter: the plain Clear text is restored.
							clearFilterItem.Text = rm.GetString( "ContextMenu.Filter.Clear" );
							continue;
						}
					case "Sort":
						item.Enabled = sortEnabled;
						continue;
					case "Link":
						item.Enabled = !isPartialProtected & hasCells
							&& ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.InsertHyperlinks ) );
						continue;
					case "NewComment":
						// Comment and note items: the context flags decide visibility, while
						// pinned rows or columns disable them.
						item.Enabled = !frozenAvail;
						item.Visible = flag3;
						continue;
					case "NewNote":
						item.Enabled = !frozenAvail;
						item.Visible = flag3 && ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.Objects ) );
						continue;
					case "DeleteComment":
					case "ReplyComment":
						item.Enabled = !frozenAvail;
						item.Visible = flag5;
						continue;
					case "NoteSeparator":
						item.Visible = IsFlattenCompatible;
						continue;
					case "EditNote":
					case "DeleteNote":
						item.Enabled = !frozenAvail;
						item.Visible = flag4 && ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.Objects ) );
						continue;
					case "ShowHideNote":
						item.Enabled = !frozenAvail;
						item.Visible = flag4;
						continue;

					#region Cell Range Actions
					case "Insert":
					case "Delete":
						{
							bool isDelete = mainMenu == "Delete";
							// The corner counts as a header context, like row and column headers.
							bool headerContext = flag1 | flag2 | flag6;

							if (isDelete)
							{
								// The Tag was set by GenerateCellMenu; Item1 is the header wording
								// and Item2 the cell wording.
								var deleteArgs = (Tuple<string, string>)item.Tag;
								item.Text = headerContext ? deleteArgs.Item1 : deleteArgs.Item2;
							}
							else
							{
								bool noData = ws.RowCount == 0 || ws.ColumnCount == 0;
								string insertText;

								if (noData)
								{
									// An empty sheet has nothing to shift, so Insert falls back to
									// the plain table or cell wording.
									insertText = headerContext ? "ContextMenu.InsertTable" : "ContextMenu.InsertCell";
								}
								else
								{
									Workbook sourceBook = ws.WorkbookSet.CopyingWorkbook;
									bool targetCopyingRangeAvail = true;

									switch (ws.WorkbookSet.CutCopyMode)
									{
										case CutCopyMode.Copy:
											Reference copyingRng = sourceBook.CopyingRanges[0].Range;
											// For a single copied range, the text ends in "Direct"
											// when the active cell or the copied range spans whole
											// rows or columns (index -1); several copied ranges
											// use the plain insert-cell text.
											if (row == -1 || col == -1 || copyingRng.Row == -1 || copyingRng.Column == -1)
											{
												targetCopyingRangeAvail = false;
											}
											insertText = sourceBook.CopyingRanges.Length == 1 ?
												( targetCopyingRangeAvail ? "ContextMenu.InsertCopiedCells" : "ContextMenu.InsertCopiedCellsDirect" ) :
												"ContextMenu.InsertCell";
											break;
										case CutCopyMode.Cut:
											Reference cutRng = sourceBook.CopyingRanges[0].Range;
											// For cuts, sharing the active row or column with the
											// cut range also selects the "Direct" text.
											if (row == -1 || col == -1 || cutRng.Row == -1 || cutRng.Column == -1 || cutRng.Row == row || cutRng.Column == col)
											{
												targetCopyingRangeAvail = false;
											}
											insertText = sourceBook.CopyingRanges.Length == 1 ?
												( targetCopyingRangeAvail ? "ContextMenu.InsertCutCells" : "ContextMenu.InsertCutCellsDirect" ) :
												"ContextMenu.InsertCutCells";
											break;
										default:
											insertText = headerContext ? "ContextMenu.InsertTable" : "ContextMenu.InsertCell";
											break;
									}
								}

								item.Text = SpreadContextMenuStrip.CreateResourceManager().GetString( insertText );
							}

							// Hidden when the active cell is in a table, where the table submenus
							// take over, and in cell context unless styles are flattened.
							bool visible = !flag7 && ( headerContext || FlattenStyles );
							item.Visible = visible;
							if (!visible)
								continue;
							// On a protected sheet, header inserts and deletes are disabled
							// without design behavior.
							if (( isProtected && !isAllowUserRange ) & headerContext)
							{
								item.Enabled = false;
								continue;
							}

							// Insert is disabled once the count it would grow exceeds
							// MaxInsertCount: columns in column header menus, rows otherwise.
							if (!isDelete && ( flag1 ? ws.ColumnCount > MaxInsertCount : ws.RowCount > MaxInsertCount ))
							{
								item.Enabled = false;
								continue;
							}

							// Deletes on a protected sheet without design behavior skip the
							// command check and stay disabled; inserts always reach their command
							// check.
							if (!isProtected | isAllowUserRange || !isDelete)
							{
								bool enabled;
								string reason;
								if (isDelete)
								{
									DeleteShiftDirection? deleteDirection = null;
									// The delete command judges the current selection; the reason
									// text is not used.
									enabled = ( isAllowUserRange || !isProtected ) &&
										DeleteCellsRangeCommand.CanExecute( this.ActiveWorkbookSheet, out reason, ref deleteDirection );
								}
								else
								{
									InsertShiftDirection? insertDirection = null;
									// Header menus fix the insert direction to whole columns or
									// whole rows; otherwise the null direction goes to the command
									// check as it is.
									if (flag1)
										insertDirection = InsertShiftDirection.EntireColumn;
									else if (flag2)
										insertDirection = InsertShiftDirection.EntireRow;
									enabled = isAllowUserRange || ClipboardInsertCommand.CanExecute( this.ActiveWorkbookSheet, out reason, ref insertDirection );
								}
								item.Enabled = enabled;
							}
							else
								item.Enabled = false;
							continue;
						}
					#endregion

					case "Table":
					case "InsertTable":
					case "DeleteTable":
					case "SelectTable":
						// Table submenus appear only when the active cell is inside a table, and
						// are enabled on unprotected sheets or under design behavior.
						item.Visible = flag7;
						if (!flag7)
							continue;
						item.Enabled = isAllowUserRange || !isProtected;
						continue;
					case "FormatCells":
						{
							// Format Cells is shown only with flattened styles, and enabled when
							// cells exist and either nothing locked is protected or formatting is
							// permitted.
							bool isStyle = ws.Workbook.Styles.IsFlattenStyles;
							item.Visible = isStyle;

							if (!isStyle)
								continue;
							item.Enabled = hasCells && ( isAllowUserRange || ( !isPartialProtected || IsAllowed( ws, WorksheetLocks.FormatCells ) ) );
							continue;
						}
					case "ColumnWidth":
						item.Visible = flag1;
						item.Enabled = ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.FormatColumns ) )
							&& ws.ColumnCount > 0;
						continue;
					case "RowHeight":
						item.Visible = flag2;
						item.Enabled = ( isAllowUserRange || IsAllowed( ws, WorksheetLocks.FormatRows ) )
							&& ws.RowCount > 0;
						continue;
					case "Hide":
					case "Unhide":
						item.Visible = flag1 | flag2;
						item.Enabled = isAllowUserRange || !isProtected;
						continue;
					case "Header":

						// Header stays as set at generation time in contexts that are neither row
						// nor column headers.
						if (flag2)
						{
							item.Enabled = ws.RowCount > 0;
						}
						else if (flag1)
						{
							item.Enabled = ws.ColumnCount > 0;
						}

						continue;
					case "Footer":
						item.Enabled = ws.ColumnCount > 0;
						continue;
					default:
						continue;
				}
			}
		}

		/// <summary>
		/// Only the Copy name is checked: copying is allowed when the sheet has usable cells, or
		/// always when the rich clipboard feature is off. Every other name returns false.
		/// </summary>
		internal static bool CanCopy( PivotTableContextMenu.MenuNames name, RalraNo spread )
		{
			Worksheet sheet = ((Workbook)spread.AsWorkbook()).ActiveSheet;
			if (name == PivotTableContextMenu.MenuNames.Copy)
			{
				bool hasActiveCell = sheet != null && ( (ISheet)sheet ).Type != WorksheetType.ChartSheet && sheet.RowCount > 0 && sheet.ColumnCount > 0;
				return hasActiveCell || !spread.Features.RichClipboard;
			}
			return false;
		}

		/// <summary>
		/// Builds the shape menu once. Every call subscribes SetOnClickStates and
		/// SpreadMenu_Clicked, and UnhookMenuEvents removes both before the next generation.
		/// </summary>
		internal ToolStripItem[] GetShapeMenuItems()
		{
			if (ShapeItems == null)
			{
				ResourceManager rm = CreateResourceManager();

				ContextMenuStripEx temp = (ContextMenuStripEx)BuiltInDialogs.GetContextMenuStrip( _spread, ContextMenuType.General );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextProperties.Text" ), null, null, "Properties" ) );
				temp.Items.Add( new ToolStripSeparator() );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextFormula.Text" ), null, null, "Formula" ) );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextCut.Text" ), null, null, "Cut" ) );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextCopy.Text" ), null, null, "Copy" ) );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextPaste.Text" ), null, null, "Paste" ) );
				temp.Items.Add( new ToolStripSeparator() );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextLocked.Text" ), null, null, "Lock" ) );
				temp.Items.Add( new ToolStripMenuItem( rm.GetString( "shapeContextDelete.Text" ), null, null, "Delete" ) );
				ShapeItems = ToolStripItems( temp );
			}

			// Item states depend on the shape and the clipboard at open time, so they are set on
			// Opened rather than here.
			this.Opened += SetOnClickStates;
			this.ItemClicked += SpreadMenu_Clicked;

			return ShapeItems;
		}

		/// <summary>
		/// Sets shape items as the menu opens: Formula shows only for camera shapes, Lock's check
		/// mark mirrors the shape's Locked, and Paste is enabled only when the clipboard holds a
		/// shape clipboard object.
		/// </summary>
		private void SetOnClickStates( object sender, EventArgs e )
		{
			ContextMenuStripEx menuStrip = this;
			ToolStripItem formula = menuStrip.Items["Formula"];
			ToolStripItem paste = menuStrip.Items["Paste"];
			ToolStripItem locked = menuStrip.Items["Lock"];

			PSObject obj = _spread.ActiveWindowlessObject as PSObject;
			formula.Visible = obj is SpreadCameraShape;

			((ToolStripMenuItem)locked).Checked = (obj).Locked;

			IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
			paste.Enabled = iData.GetDataPresent( "FarPoint.Win.Spread.ShapeClipboardObject" );
		}

		/// <summary>
		/// Dispatches shape menu clicks; items with submenus only open them. The menu is closed
		/// before any dialog appears, and names not handled here go to PerformAction.
		/// </summary>
		private void SpreadMenu_Clicked( object sender, ToolStripItemClickedEventArgs e )
		{
			ToolStripItem clickItem = e.ClickedItem;

			if (clickItem is ToolStripMenuItem item && item.DropDownItems.Count > 0)
				return;

			CloseContextMenuStrip( clickItem );
			PSShape shape = _spread.ActiveWindowlessObject as PSShape;
			switch (clickItem.Name)
			{
				case "Properties":
					ShapeProps props = new ShapeProps( _spread );
					props.Shape = shape;
					props.ShowDialog( _spread.FindForm() );
					break;
				case "Formula":
					Form sform = SpreadCameraShape.ShowSelectDataForm( _spread.FindForm(), _spread, (SpreadCameraShape)shape );
					sform.FormClosed += sform_FormClosed;
					break;
				case "Lock":
					Lock_Clicked();
					break;
				default:
					PerformAction( clickItem );
					break;
			}
		}

		private bool Lock_Clicked()
		{
			PSShape shape = _spread.ActiveWindowlessObject as PSShape;
			shape.Locked = !shape.Locked;
			return true;
		}

		/// <summary>
		/// Confirm whether the user wants to delete the shape.
		/// </summary>
		/// <returns>True to delete the shape, false otherwise.</returns>
		private bool DeleteShape()
		{
			string message = CreateResourceManager().GetString( "DeleteShapePrompt" );

			// No is the default button, so pressing Enter keeps the shape; only Yes deletes.
			if (MessageBox.Show( message, _spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes)
			{
				PSShape shape = _spread.ActiveWindowlessObject as PSShape; 
				// Removal detaches the parent, drops the shape from the sheet's drawing container,
				// notifies the control, clears the active object and repaints, in that order.
				shape.Parent = null; 
				ActiveSheetView.DrawingContainer.ContainedObjects.Remove( shape );
				_spread.NotifyShapeDataChanged(); 
				_spread.ActiveWindowlessObject = null; 
				_spread.Invalidate();
				return true; 
			}
			return false;
		}

		/// <summary>
		/// Returns focus to the camera shape once its data form closes and unsubscribes, so each
		/// form fires this once.
		/// </summary>
		void sform_FormClosed( object sender, FormClosedEventArgs e )
		{
			SpreadCameraShape shape = _spread.ActiveWindowlessObject as SpreadCameraShape;
			if( shape != null )
				shape.Focus( true );
			( ( Form )sender ).FormClosed -= sform_FormClosed;
		}

		/// <summary>
		/// Sets a paste item's state. For the gallery, it is enabled when cells are usable and some
		/// paste flag is set, and every option is hidden through flags 0 when disabled. For the
		/// plain item, it is enabled when nothing is locked, cells are usable and the clipboard
		/// holds any known content.
		/// </summary>
		internal void ApplyPasteState( ToolStripItem item, bool isLocked, bool canPaste, bool pasteTypeMenu = true )
		{
			if( pasteTypeMenu )
			{
				ToolStripGallery gallery = (ToolStripGallery)item;
				bool changed = false;

				bool enabled = canPaste && GetPasteTypeGalleryOptions( gallery, out changed );
				item.Enabled = enabled;

				// Without usable cells the flag query is skipped, so the stored flags are forced
				// to 0 here, and a change is reported when they were anything else.
				if( !canPaste )
				{
					changed = item.Tag == null || (int)item.Tag != 0;
					item.Tag = 0;
				}
				// Flags 0 hide the Values group and every flag-driven option; Paste stays visible
				// but disabled.
				if( !enabled )
					UpdatePasteTypeGalleryOptions( gallery, 0, false );

				if( changed )
				{
					ContextMenuStripEx menuStrip = item.Owner as ContextMenuStripEx;
					if( menuStrip != null )
						menuStrip.InvalidateLayout();
				}
			}
			else
			{
				// Non-short-circuit & binds tighter than &&, so this reads (!isLocked & canPaste)
				// && content present.
				item.Enabled = !isLocked & canPaste && CutCopyOptions != ClipboardContent.None;
			}
		}

		/// <summary>
		/// Moves the selection to the clicked place before a menu opens. For the corner and
		/// viewport, a failed selection returns false so no menu is shown. Header clicks always
		/// return true, whatever the selection result. Other menu kinds are left as they are.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal static bool HandleContextClick(RalraNo spread, ContextMenuType contextMenuType, MouseEventArgs e)
		{
			switch (contextMenuType)
			{
				case ContextMenuType.Corner:
				case ContextMenuType.Viewport:
					if (!SelectWithContextMenu(spread, e.X, e.Y))
						return false;
					break;
				case ContextMenuType.ColumnHeader:
				case ContextMenuType.ColumnFooter:
				case ContextMenuType.RowHeader:
					SelectWithContextMenu(spread, e.X, e.Y);
					break;
			}

			return true;
		}

		/// <summary>
		/// Selects what the mouse hit, unless it is already selected, in which case the selection
		/// is kept. It returns false when the hit maps to no model row or column, when cell editing
		/// cannot be stopped, or when the hit is outside the corner, headers and viewport. A
		/// refused selection still returns true when something was already selected, through the
		/// SelectionCount test.
		/// </summary>
		private static bool SelectWithContextMenu(RalraNo spread, int x, int y)
		{
			SheetView sheet = spread.ActiveSheet;
			Worksheet modelSheet = sheet.Worksheet;
			Model.ISheetSelectionModel selection = sheet.Models.Selection;
			HitTestInformation hitTest = spread.HitTest( x, y );

			switch (hitTest.Type)
			{
				case HitTestType.Corner:
					{
						// Editing must end before the selection changes; a refusal to stop keeps
						// the menu from opening.
						if (!spread.StopEditing())
							return false;
						// (-1, -1) is the whole-sheet selection, so the corner needs no change
						// when it is already selected.
						if (selection.IsSelected( -1, -1 ))
							return true;
						bool retVal = SelectWithContextMenu( sheet,
							spread.GetActiveRowViewportIndex(), spread.GetActiveColumnViewportIndex(),
							new Reference( -1, -1 ) );
						return retVal || modelSheet.View.SelectionCount > 0;
					}
				case HitTestType.ColumnHeader:
				case HitTestType.ColumnFooter:
					{
						HeaderHitTestInformation column = hitTest.HeaderInfo;
						// A right-click on a column resize border uses the column being resized.
						int viewColumn = column.InColumnResize ? column.ResizingColumn : column.Column;
						int modelColumn = sheet.GetModelColumnFromViewColumn( viewColumn );
						if (modelColumn < 0)
							return false;
						if (!spread.StopEditing())
							return false;
						if (selection.IsSelected( -1, viewColumn ))
							return true;

						bool retVal = SelectWithContextMenu( sheet,
							spread.GetActiveRowViewportIndex(), hitTest.ColumnViewport,
							new Reference( -1, viewColumn ) );

						return retVal || modelSheet.View.SelectionCount > 0;
					}
				case HitTestType.RowHeader:
					{
						HeaderHitTestInformation row = hitTest.HeaderInfo;
						int viewRow = row.InRowResize ? row.ResizingRow : row.Row;
						int modelRow = sheet.GetModelRowFromViewRow( viewRow );
						if (modelRow < 0)
							return false;
						if (!spread.StopEditing())
							return false;
						if (selection.IsSelected( viewRow, -1 ))
							return true;

						bool retVal = SelectWithContextMenu( sheet,
							hitTest.RowViewport, spread.GetActiveColumnViewportIndex(),
							new Reference( viewRow, -1 ) );

						return retVal || modelSheet.View.SelectionCount > 0;
					}
				case HitTestType.Viewport:
					{
						int viewColumn = hitTest.ViewportInfo.Column;
						int viewRow = hitTest.ViewportInfo.Row;
						int modelColumn = sheet.GetModelColumnFromViewColumn( viewColumn );
						int modelRow = sheet.GetModelRowFromViewRow( viewRow );
						if (modelColumn < 0 || modelRow < 0)
							return false;

						if (!spread.StopEditing())
							return false;
						if (!selection.IsSelected( viewRow, viewColumn ))
						{
							Reference mergedCell;
							// A click inside a merged cell selects the whole merged range.
							if (modelSheet.LayoutManager.FindMergedCell( viewRow, viewColumn, out mergedCell ))
							{
								return SelectWithContextMenu( sheet,
									hitTest.RowViewport, hitTest.ColumnViewport,
									mergedCell ) || modelSheet.View.SelectionCount > 0;
							}

							return SelectWithContextMenu( sheet,
								hitTest.RowViewport, hitTest.ColumnViewport,
								new Reference( viewRow, viewColumn ) ) || modelSheet.View.SelectionCount > 0;
						}
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// Selects the given ranges and activates the sheet. Group data models take selections cell
		/// range by cell range through the selection model. Other models first check the protection
		/// selection locks, then select through the worksheet model. The viewport is then set and a
		/// full UI update sent.
		/// </summary>
		private static bool SelectWithContextMenu(SheetView sheet, int rowViewport, int columnViewport, params Reference[] cellRanges)
		{
			RalraNo spread = sheet.RalraNo;
			Worksheet modelSheet = (Worksheet)sheet.AsWorksheet();
			Model.IGroupSupport model = sheet.Models.Data as Model.IGroupSupport;

			// Group models bypass the protection checks below.
			if (model != null)
			{
				sheet.ClearSelection();

				foreach (Reference cellRange in cellRanges)
				{
					int row = cellRange.Row;
					int column = cellRange.Column;
					int row2 = cellRange.Row2;
					int column2 = cellRange.Column2;
					// A -1 row or column means a whole row or column and is passed through with
					// count -1; otherwise the counts are inclusive, so rows 2..4 give 3.
					sheet.Models.Selection.AddSelection( row, column, row == -1 ? -1 : ( row2 - row + 1 ), column == -1 ? -1 : ( column2 - column + 1 ) );
				}

				int count = cellRanges.Length;
				Reference lastRange = cellRanges[count - 1];
				// The active cell moves to the start of the last range, clamped at 0:
				// Reference(-1, 4) activates row 0, column 4.
				int active_Row = Math.Max( 0, lastRange.Row );
				int active_Col = Math.Max( 0, lastRange.Column );
				sheet.SetActiveCell( active_Row, active_Col );
			}
			else
			{
				// The lock checks run only when the legacy Protect behavior is off.
				if (( ( (SpreadWorkbookImpl)modelSheet.Workbook ).LegacyBehaviorsValue & LegacyBehaviors.Protect ) == 0)
				{
					foreach (Reference cellRange in cellRanges)
					{
						// Reads as selecting unlocked cells forbidden, or (selecting locked cells
						// forbidden && range has locked cells); either refuses the whole
						// selection.
						if (!IsAllowed( modelSheet, WorksheetLocks.SelectUnlockedCells ) ||
							!IsAllowed( modelSheet, WorksheetLocks.SelectLockedCells ) &&
							modelSheet.ContainsLockedCell( cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2 ))
							return false;
					}
				}

				modelSheet.Range( cellRanges ).Select();
			}

			spread.SetActiveViewport( rowViewport, columnViewport );
			( (ISheet)modelSheet ).Activate( );
			spread.NotifyUIState( CellStateEventArgs.FullUpdateEventArgs );
			return true;
		}

		/// <summary>
		/// A rich text editor in use gets the format dialog for its own text. Otherwise the format
		/// dialog opens on the selection at the last used tab, and the method returns true only on
		/// OK.
		/// </summary>
		private bool FormatCells_Clicked()
		{
			FormatCells.FormatCellsTab tab = _spread.LastFormatCellsTab;

			var editor = _spread.EditingControl2 as FarPoint.Win.Spread.CellType.IRichTextEditor;
			if (editor != null)
			{
				BuiltInDialogs.FormatCells( editor );
				return true;
			}
			else
			{
				Form dialog = BuiltInDialogs.FormatCells( ActiveWorkbookSheet.Selection, tab );
				return dialog.ShowDialog( _spread.TopLevelControl ) == DialogResult.OK;
			}
		}

		/// <summary>
		/// Searches the control and its children depth-first and returns the first text box that is
		/// not read-only, or null.
		/// </summary>
		private static TextBoxBase RetrieveValidTextboxControl(Control control)
		{
			TextBoxBase text = control as TextBoxBase;
			if (text != null && !text.ReadOnly)
				return text;
			foreach (Control child in control.Controls)
			{
				text = RetrieveValidTextboxControl( child );
				if (text != null)
					return text;
			}
			return null;
		}

		/// <summary>
		/// In edit mode, cuts from the editor's writable text box, or returns false when there is
		/// none. Otherwise it sends Ctrl+X to the root workbook, the same route as the keyboard
		/// shortcut.
		/// </summary>
		private bool Cut_Clicked()
		{
			Control control = _spread.EditingControl2;
			if (control != null)
			{
				TextBoxBase text = RetrieveValidTextboxControl( control );
				if (text != null)
				{
					text.Cut();
					return true;
				}

				return false;
			}
			else
			{
				_spread.GetRootWorkbook().Execute( new Keystroke( Keys.X, Keys.Control ) );
				return true;
			}
		}

		/// <summary>
		/// Same pattern as Cut_Clicked with Copy and Ctrl+C; it is static so code outside this menu
		/// can copy for a given control.
		/// </summary>
		internal static bool CopySelection( RalraNo spread )
		{
			Control control = spread.EditingControl2;
			if (control != null)
			{
				TextBoxBase text = RetrieveValidTextboxControl( control );
				if (text != null)
				{
					text.Copy();
					return true;
				}

				return false;
			}
			else
			{
				spread.GetRootWorkbook().Execute( new Keystroke( Keys.C, Keys.Control ) );
				return true;
			}
		}

		/// <summary>
		/// In edit mode, pastes into the editor's writable text box after focusing it. Otherwise a
		/// selected shape gets a shape paste, then the mapped paste-all action runs. Without that
		/// action, the null name passed to PerformNamedPasteSpecial matches no case and returns
		/// false.
		/// </summary>
		private bool Paste_Clicked()
		{
			Control control = _spread.EditingControl2;
			TextBoxBase text;
			if (control != null)
			{
				text = RetrieveValidTextboxControl( control );
				if (text != null)
				{
					// The text box must hold focus to receive the paste.
					if (!text.ContainsFocus)
						text.Focus();
					text.Paste();
					return true;
				}

				return false;
			}
			else
			{
				PSShape shape = _spread.ActiveWindowlessObject as PSShape;
				if (shape != null)
				{
					ActiveSheetView.ClipboardPasteShape();
					return true;
				}
				Action action = _spread.GetActionMap().Get( SpreadActions.ClipboardPasteAll );
				if (action == null)
					return PerformNamedPasteSpecial( null );
				return _spread.UndoManager.Perform( action );
			}
		}

		/// <summary>
		/// With flattened styles, a direction builds an undoable insert of rows, columns or shifted
		/// cells, and no direction runs the clipboard insert undo action. Without flattened styles,
		/// rows or columns are added directly on the SheetView and the undo history is cleared.
		/// </summary>
		private bool InsertCells(object param)
		{
			bool bRetVal = false;

			if (FlattenStyles)
			{
				if (param is InsertShiftDirection)
				{
					InsertShiftDirection direction = (InsertShiftDirection)param;
					RalraNo spread = _spread;
					Worksheet worksheet = ActiveWorkbookSheet;
					SpreadView root = spread.GetRootWorkbook();
					Command command;

					switch (direction)
					{
						case InsertShiftDirection.EntireRow:
							command = ClipboardInsertCommand.InsertRows( worksheet );
							break;
						case InsertShiftDirection.EntireColumn:
							command = ClipboardInsertCommand.InsertColumns( worksheet );
							break;
						default:
							command = ClipboardInsertCommand.InsertCells( worksheet, 0, 0, worksheet, ManipulationOptions.All, false, direction, false );
							break;
					}
					// Runs through the root workbook's undo manager and returns its Success.
					bRetVal = root.UndoManager.Execute( command ).Success;
				}
				else
				{
					bRetVal = _spread.UndoManager.Perform( UndoRedo.UndoAction.CreateClipboardInsertAction() );
				}
			}
			else
			{
				// Uses the first selection, or the active cell as a 1 by 1 range when there is
				// none.
				SheetView sheet = _spread.ActiveSheet;
				Model.CellRange range = sheet.GetSelection( 0 );
				if (range == null)
				{
					range = new Model.CellRange( sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1 );
				}

				// Row -1 with a column marks whole columns, Column -1 marks whole rows, and both
				// -1 marks the whole sheet.
				if (range.Row == -1)
				{
					if (range.Column == -1)
					{
						InsertShiftDirection direction = param is InsertShiftDirection ? (InsertShiftDirection)param : InsertShiftDirection.EntireColumn;
						int count;

						switch (direction)
						{
							case InsertShiftDirection.EntireRow:
								// Whole sheet: inserts as many rows as the sheet has at row 0, so
								// a 100-row sheet gets 100 new rows; a count of 0 still adds one
								// through Math.Max.
								count = range.Row < 0 ? sheet.RowCount : range.RowCount;
								if (count <= MaxInsertCount)
									sheet.AddRows( Math.Max( 0, range.Row ), Math.Max( 1, count ) );
								break;
							case InsertShiftDirection.EntireColumn:
								count = range.Column < 0 ? sheet.ColumnCount : range.ColumnCount;
								if (count <= MaxInsertCount)
									sheet.AddColumns( Math.Max( 0, range.Column ), Math.Max( 1, count ) );
								break;
						}
					}
					else
					{
						sheet.AddColumns( range.Column, range.ColumnCount );
					}
				}
				else
				{
					sheet.AddRows( range.Row, range.RowCount );
				}

				// These SheetView edits are not recorded as undo steps, so the older history is
				// cleared.
				ClearUndoHistory();
				WorksheetStateEventArgs args = new WorksheetStateEventArgs();
				args.Viewport = true;
				_spread.NotifyUIState( WorksheetStateEventArgs.FullUpdateEventArgs.Combine( args ) );
			}
			return bRetVal;
		}

		/// <summary>
		/// Either list may be null, which the null-conditional calls skip.
		/// </summary>
		private void ClearUndoHistory()
		{
			_spread.UndoManager.UndoList?.Clear();
			_spread.UndoManager.RedoList?.Clear();
		}

		/// <summary>
		/// With flattened styles, a direction runs an undoable delete command, and no direction
		/// runs the mapped delete action. Otherwise rows or columns are removed directly on the
		/// SheetView, the undo history is cleared, and this path reports true.
		/// </summary>
		private bool DeleteCells(object param)
		{
			bool bRetVal = false;

			if (FlattenStyles)
			{
				RalraNo spread = _spread;
				Worksheet worksheet = ActiveWorkbookSheet;
				SpreadView root = spread.GetRootWorkbook();
				if (param is DeleteShiftDirection)
				{
					var direction = (DeleteShiftDirection)param;
					bRetVal = root.UndoManager.Execute( DeleteCellsRangeCommand.Create( worksheet, direction ) ).Success;
				}
				else
				{
					Action deleteAction = spread.GetActionMap().Get( SpreadActions.DeleteCells );
					if (deleteAction != null)
					{
						bRetVal = root.UndoManager.Perform( deleteAction );
					}
				}
			}
			else
			{
				SheetView sheet = ActiveSheetView;
				bool rowEmpty = sheet.RowCount == 0 || sheet.ColumnCount == 0;
				Model.CellRange range = sheet.GetSelection( 0 );
				if (range == null)
				{
					range = new Model.CellRange( sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1 );
				}

				if (range.Row == -1)
				{
					if (range.Column == -1)
					{
						// A whole-sheet selection removes every row or every column, defaulting to
						// columns when no direction is given.
						DeleteShiftDirection direction = param is DeleteShiftDirection ? (DeleteShiftDirection)param : DeleteShiftDirection.EntireColumn;

						switch (direction)
						{
							case DeleteShiftDirection.EntireRow:
								sheet.RowCount = 0;
								break;
							case DeleteShiftDirection.EntireColumn:
								sheet.ColumnCount = 0;
								break;
						}
					}
					else
					{
						sheet.RemoveColumns( range.Column, range.ColumnCount );
					}
				}
				else
				{
					sheet.RemoveRows( range.Row, range.RowCount );
				}

				bRetVal = true;

				ClearUndoHistory();
				// A sheet that was or becomes empty changes dimensions, so it gets a worksheet
				// dimension update instead of a cell data update.
				if (rowEmpty || sheet.RowCount == 0 || sheet.ColumnCount == 0)
				{
					WorksheetStateEventArgs args = new WorksheetStateEventArgs();
					args.Dimensions = true;
					_spread.NotifyUIState( WorksheetStateEventArgs.FullUpdateEventArgs.Combine( args ) );
				}
				else
				{
					CellStateEventArgs args = new CellStateEventArgs();
					args.Combine( CellStateEventArgs.FullUpdateEventArgs );
					args.DataChanged = true;
					_spread.NotifyUIState( args );
				}
			}

			return bRetVal;
		}

		/// <summary>
		/// Removes only the editor's selected text, through rich text editors first and then any
		/// TextBoxBase; other controls are left unchanged.
		/// </summary>
		private void ClearSelectedText( Control control )
		{
			FarPoint.Win.Spread.CellType.IRichTextEditor editor = control as FarPoint.Win.Spread.CellType.IRichTextEditor;
			if (editor != null)
			{
				editor.SelectedText = "";
				return;
			}

			TextBoxBase text = control as TextBoxBase;
			if (text != null)
				text.SelectedText = "";
		}

		/// <summary>
		/// Clears content according to context. While editing, it deletes the editor's selected
		/// text if the editor has focus. With a selected shape, it deletes or unlinks processed
		/// drawing objects, or removes a windowless note or shape. Otherwise it clears the applied
		/// cell ranges by the given options or hyperlink operation.
		/// </summary>
		private bool ClearContents_Clicked(object arg)
		{
			if (_spread.EditMode)
			{
				Control editingControl = _spread.EditingControl;
				if (editingControl != null && editingControl.ContainsFocus)
				{
					ClearSelectedText( editingControl );
					return true;
				}
				return false;
			}

			SheetView view = _spread.ActiveSheet;
			Worksheet worksheet = this.ActiveWorkbookSheet;
			Command command = null;

			// Drawing objects from the enhanced engine take precedence over windowless objects.
			if (HasSelectedShape)
			{
				GrapeCity.Spreadsheet.Drawing.Shape[] shapes = ( (GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)( (IWorksheet)worksheet ).Shapes ).GetProcessingDrawingObjects();
				if (shapes != null)
				{
					if (arg is ManipulationOptions)
					{
						// Clearing deletes the processed shapes (a copy of the array); without options,
						// hyperlinks are removed from a single shape.
						command = new ShapeActionsCommand( GrapeCity.CalcEngine.ArrayHelper.Clone( shapes, 0, shapes.Length ), ShapeActionsCommand.Actions.Delete );
					}
					else if (shapes.Length == 1)
					{
						// Without options, only a single processed shape can have its hyperlinks
						// removed.
						command = ShapeActionsCommand.RemoveHyperlinks( shapes[0] );
					}
				}
				else if (_spread.ActiveWindowlessObject != null)
				{
					StickyNoteCommentBase note = _spread.ActiveWindowlessObject as StickyNoteCommentBase;
					if (note != null)
					{
						// A sticky note is cleared by nulling the note on the cell it belongs to;
						// any other windowless object is removed by name.
						int row = view.GetNoteRowIndex( note );
						int col = view.GetNoteColumnIndex( note );
						view.Cells[row, col].Note = null;
					}
					else
					{
						_spread.ActiveSheet.RemoveShape( _spread.ActiveWindowlessObject.Name );
					}
					_spread.ActiveWindowlessObject = null;
					return true;
				}
			}
			else
			{
				// Ranges the clear applies to, with a null argument to GetAppliedRange.
				Reference[] referenceRanges = worksheet.GetAppliedRange( null );
				if (FlattenStyles)
				{
					if (arg is ManipulationOptions)
					{
						ManipulationOptions options = (ManipulationOptions)arg;
						command = new RangeActionsCommand( worksheet, referenceRanges, options );
					}
					else
					{
						// A non-options argument must be one of the two hyperlink operation names;
						// any other string leaves the command null, so the method returns false.
						string op = (string)arg;
						if (op == "ClearHyperlinks")
							command = RangeActionsCommand.ClearHyperlinks( worksheet, referenceRanges );
						else if (op == "RemoveHyperlinks")
							command = RangeActionsCommand.RemoveHyperlinks( worksheet, referenceRanges );
					}
				}
				else
				{
					CellStateEventArgs e = new CellStateEventArgs();
					e.Combine( CellStateEventArgs.FullUpdateEventArgs );

					foreach (Reference reference in referenceRanges)
					{
						// This path requires arg to be ManipulationOptions; each value maps to a
						// range clear, a formatting-only clear or note removal.
						ManipulationOptions opt = (ManipulationOptions)arg;
						switch (opt)
						{
							case ManipulationOptions.All:
								this._spread.ActiveSheet.ClearRange( reference.Row, reference.Column,
									reference.RowCount, reference.ColumnCount, false );
								e.DataChanged = true;
								break;
							case ManipulationOptions.Data:
								this._spread.ActiveSheet.ClearRange( reference.Row, reference.Column,
									reference.RowCount, reference.ColumnCount, true );
								e.DataChanged = true;
								break;
							case ManipulationOptions.Formatting:
								this._spread.ActiveSheet.ClearRangeCore( reference.Row, reference.Column,
									reference.RowCount, reference.ColumnCount, false, ClipboardCopyOptions.Formatting, false );
								break;
							case ManipulationOptions.Comments:
								this._spread.ActiveSheet.Cells[reference.Row, reference.Column, reference.Row2, reference.Column2].Note
									= null;
								e.DataChanged = true;
								break;
						}
					}
					// Direct SheetView clears are not undo steps, so the history is dropped before
					// the notification.
					ClearUndoHistory();
					_spread.NotifyUIState( e );

					return true;
				}
			}

			if (command != null)
				return _spread.UndoManager.Execute( command ).Success;
			return false;
		}

		private bool EditColumnWidth()
		{
			BuiltInDialogs.ColumnWidth( _spread );
			return true;
		}

		/// <summary>
		/// Runs the action of a clicked item by Name; items with submenus only open them. Header
		/// and cell-range names act directly. Paste names are turned into actions that run only
		/// when the item's owner is named Paste. Unknown names do nothing.
		/// </summary>
		private void PerformAction( ToolStripItem clickItem )
		{
			var parentItem = clickItem as ToolStripMenuItem;
			if (parentItem != null && parentItem.DropDownItems.Count > 0)
				return;

			SheetView sheet = _spread.ActiveSheet;
			string s = clickItem.Name;
			object pasteAction = null;
			switch (s)
			{
				#region Header Context
				case "Header":
					// Header appears on both header menus, so the presence of RowHeight or
					// ColumnWidth in the same strip tells which header editor to open.
					foreach (ToolStripItem item in clickItem.Owner.Items)
					{
						Form form;
						switch (item.Name)
						{
							case "RowHeight":
								if ((form = BuiltInDialogs.HeaderEditorForm( _spread, true )) == null)
									return;
								break;
							case "ColumnWidth":
								if ((form = BuiltInDialogs.HeaderEditorForm( _spread, false )) == null)
									return;
								break;
							default:
								continue;
						}

						form.ShowDialog( _spread.TopLevelControl );
						return;
					}
					return;
				case "Footer":
					Form footer = BuiltInDialogs.FooterEditorForm( _spread );
					if (footer != null)
						footer.ShowDialog( _spread.TopLevelControl );
					return;
				#endregion Header Context
				#region Cell Range Context
				case "Cut":
					Cut_Clicked();
					return;
				case "Copy":
					CopySelection( _spread );
					return;
				case "Paste":
					Paste_Clicked();
					return;
				// Header menus insert whole columns or rows when nothing is cut or copied. An
				// empty sheet also forces a whole row or column insert. Otherwise the null shift
				// lets InsertCells insert from the clipboard.
				case "Insert":
					{
						var worksheet = this.ActiveWorkbookSheet;

						var mode = worksheet.WorkbookSet.CutCopyMode;

						bool isColumnContext = CurrentMenuType == ContextMenuType.ColumnHeader || CurrentMenuType == ContextMenuType.ColumnFooter;
						bool isRowContext = CurrentMenuType == ContextMenuType.RowHeader;

						object shift = null;
						if (isColumnContext && mode == CutCopyMode.None)
							shift = InsertShiftDirection.EntireColumn;
						else if (isRowContext && mode == CutCopyMode.None)
							shift = InsertShiftDirection.EntireRow;
						else if (worksheet.RowCount == 0)
							shift = isColumnContext ? InsertShiftDirection.EntireColumn : InsertShiftDirection.EntireRow;
						else if (worksheet.ColumnCount == 0)
							shift = isRowContext ? InsertShiftDirection.EntireRow : InsertShiftDirection.EntireColumn;

						InsertCells( shift );
						return;
					}
				case "Delete":
					{
						bool isColumn = CurrentMenuType == ContextMenuType.ColumnHeader || CurrentMenuType == ContextMenuType.ColumnFooter;
						bool isRow = CurrentMenuType == ContextMenuType.RowHeader;
						if (isColumn)
							DeleteCells( DeleteShiftDirection.EntireColumn );
						else if (isRow)
							DeleteCells( DeleteShiftDirection.EntireRow );
						else if (_spread.ActiveWindowlessObject is PSShape)
							DeleteShape();
						else
							DeleteCells( null );
						return;
					}
				case "ClearContents":
					ClearContents_Clicked( ManipulationOptions.Data );
					return;
				case "FormatCells":
					FormatCells_Clicked();
					return;
				case "ColumnWidth":
					EditColumnWidth();
					return;
				case "RowHeight":
					BuiltInDialogs.RowHeight( _spread );
					return;
				case "Hide":
					{
						bool isColumn = CurrentMenuType == ContextMenuType.ColumnHeader || CurrentMenuType == ContextMenuType.ColumnFooter;
						bool isRow = CurrentMenuType == ContextMenuType.RowHeader;
						if (isColumn)
							_spread.UndoManager.Execute( RowColumnActionsCommand.HideColumns( this.ActiveWorkbookSheet ) );
						else if (isRow)
							_spread.UndoManager.Execute( RowColumnActionsCommand.HideRows( this.ActiveWorkbookSheet ) );
						return;
					}

				case "Unhide":
					{
						bool isColumn = CurrentMenuType == ContextMenuType.ColumnHeader || CurrentMenuType == ContextMenuType.ColumnFooter;
						bool isRow = CurrentMenuType == ContextMenuType.RowHeader;
						if (isColumn)
							_spread.UndoManager.Execute( RowColumnActionsCommand.UnhideColumns( this.ActiveWorkbookSheet ) );
						else if (isRow)
							_spread.UndoManager.Execute( RowColumnActionsCommand.UnhideRows( this.ActiveWorkbookSheet ) );
						return;
					}
				// Collects the model indexes of whole-column (or whole-row) selections, without
				// duplicates, and toggles their pinning in one undoable command. A select-all
				// replaces the list with every index and stops the scan. Cell selections add
				// nothing.
				case "PinUnpin":
					{
						var view = ( (IWorksheet)this.ActiveWorkbookSheet ).View;
						List<int> temp = new List<int>();
						if ((CurrentMenuType == ContextMenuType.ColumnHeader || CurrentMenuType == ContextMenuType.ColumnFooter))
						{
							for (int i = 0, max = view.SelectionCount; i < max; i++)
							{
								Reference tempRef = view.GetSelection( i );

								// View columns 2..3 are converted to model columns one by one,
								// because reordered views can map them to other indexes.
								if (( tempRef.Row == -1 ) && ( tempRef.Column != -1 ))
								{
									for (int j = tempRef.Column; j <= tempRef.Column2; j++)
									{
										int modelColumn = sheet.GetModelColumnFromViewColumn( j );

										if (!temp.Contains( modelColumn ))
											temp.Add( modelColumn );
									}
								}
								else if (tempRef.Row == -1 && tempRef.Column == -1)
								{
									// The whole sheet supersedes anything collected so far.
									temp = new List<int>();

									for (int j = 0; j < this.ActiveWorkbookSheet.ColumnCount; j++)
									{
										temp.Add( j );
									}
									break;
								}
							}

							_spread.UndoManager.Execute( RowColumnActionsCommand.TogglePinnedColumns( this.ActiveWorkbookSheet, temp.ToArray() ) );
						}
						else if ((CurrentMenuType == ContextMenuType.RowHeader))
						{
							for (int i = 0, max = view.SelectionCount; i < max; i++)
							{
								Reference tempRef = view.GetSelection( i );

								if (( tempRef.Column == -1 ) && ( tempRef.Row != -1 ))
								{
									for (int j = tempRef.Row; j <= tempRef.Row2; j++)
									{
										int modelRow = sheet.GetModelRowFromViewRow( j );

										if (!temp.Contains( modelRow ))
											temp.Add( modelRow );
									}
								}
								else if (( tempRef.Column == -1 ) && ( tempRef.Row == -1 ))
								{
									temp = new List<int>();

									for (int j = 0; j < this.ActiveWorkbookSheet.RowCount; j++)
									{
										temp.Add( j );
									}
									break;
								}
							}

							_spread.UndoManager.Execute( RowColumnActionsCommand.TogglePinnedRows( this.ActiveWorkbookSheet, temp.ToArray() ) );
						}
						return;
					}
				#endregion Cell Range Context

				case "All":
					pasteAction = SpreadActions.ClipboardPasteAll;
					break;
				case "Values":
					pasteAction = SpreadActions.ClipboardPasteValues;
					break;
				case "Formatting":
					pasteAction = SpreadActions.ClipboardPasteFormatting;
					break;
				case "Formulas":
					pasteAction = SpreadActions.ClipboardPasteFormulas;
					break;
				case "Link":
					pasteAction = SpreadActions.ClipboardPasteAsLink;
					break;
				case "Text":
					pasteAction = SpreadActions.ClipboardPasteAsString;
					break;
				case "Shape":
				case "Chart":
					pasteAction = SpreadActions.ClipboardPasteShape;
					break;
				default:
					return;
			}

			// Paste names run only when the clicked item's owner is named Paste.
			if (clickItem.OwnerItem?.Name == "Paste")
			{
				Action action = _spread.GetActionMap().Get( pasteAction );
				_spread.UndoManager.Perform( action );
			}
		}

		/// <summary>
		/// Both header handlers pass straight to PerformAction, where CurrentMenuType tells rows
		/// from columns.
		/// </summary>
		private void OnColumnHeaderItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			ToolStripItem clickItem = e.ClickedItem;
			PerformAction( clickItem );
		}

		private void OnRowHeaderItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			ToolStripItem clickItem = e.ClickedItem;
			PerformAction( clickItem );
		}

		/// <summary>
		/// Closes the drop-down that holds the item: the owner item's drop-down for nested items,
		/// or the owning strip for top-level ones.
		/// </summary>
		private void CloseContextMenuStrip(ToolStripItem clickItem)
		{
			ToolStripDropDownItem item;
			if ((item = clickItem.OwnerItem as ToolStripDropDownItem) != null)
				item.DropDown.Close( ToolStripDropDownCloseReason.ItemClicked );
			else
				((ToolStripDropDown)clickItem.Owner).Close( ToolStripDropDownCloseReason.ItemClicked );
		}

		/// <summary>
		/// The key must be a BuiltInAction.Actions value; the created action runs through the undo
		/// manager.
		/// </summary>
		private bool PerformBuiltInAction(object actionKey)
		{
			Action action = SpreadView.BuiltInAction.CreateAction( (SpreadView.BuiltInAction.Actions)actionKey, null );
			return _spread.UndoManager.Perform( action );
		}

		/// <summary>
		/// Adds or edits the note at the current selection as an undoable command and returns its
		/// Success.
		/// </summary>
		private bool CreateOrEditNote( bool edit )
		{
			Worksheet sheet = ActiveWorkbookSheet;
			if (edit)
				return _spread.UndoManager.Execute( NoteActionsCommand.Edit( sheet ) ).Success;

			return _spread.UndoManager.Execute( NoteActionsCommand.Add( sheet ) ).Success;
		}

		/// <summary>
		/// The comment to delete. A single selected cell-note drawing gives its comment. Otherwise,
		/// with comment storage, the comment at the active cell is used. Outside the
		/// flatten-compatible mode, or with no active sheet, it is null.
		/// </summary>
		private CommentBase ActiveComment
		{
			get
			{
				if (HasActiveSheet && IsFlattenCompatible)
				{
					var sheet = ActiveWorkbookSheet;

					// Only exactly one selected drawing object counts; otherwise the active cell's
					// comment is used.
					if (sheet.IsDrawingObjectAvailable() && sheet.Drawing.SelectedDrawingObjectCount == 1)
					{
						var obj = sheet.Drawing.SelectedDrawingObjects[0];
						if (obj.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.CellNote)
							return ( (GrapeCity.Spreadsheet.Drawing.CellNote)obj ).Comment;
					}
					else if (sheet.IsCommentStorageAvailable() && sheet.RowCount > 0 && sheet.ColumnCount > 0)
					{
						sheet.View.GetActiveCell( out var row, out var col );
						return sheet.GetCommentStorage()[row, col];
					}
				}

				return null;
			}
		}

		/// <summary>
		/// In the flatten-compatible mode, note visibility is toggled as an undoable command.
		/// Otherwise the active cell's note style switches between sticky and popup, without undo,
		/// and true is returned.
		/// </summary>
		private bool ToggleComment()
		{
			SheetView view = _spread.ActiveSheet;

			Worksheet sheet = ActiveWorkbookSheet;
			sheet.View.GetActiveCell( out int row, out int col );

			if (IsFlattenCompatible)
			{
				NoteActionsCommand command = NoteActionsCommand.ToggleNote( sheet );
				return _spread.UndoManager.Execute( command ).Success;
			}
			else
			{
				// Any style other than sticky becomes sticky, and sticky becomes popup.
				NoteStyle origStyle = view.Cells[row, col].NoteStyle;
				view.Cells[row, col].NoteStyle = origStyle != NoteStyle.StickyNote ? NoteStyle.StickyNote : NoteStyle.PopupNote;
				return true;
			}
		}

		/// <summary>
		/// The Define Name dialog is shown modeless, so it is disposed here when it closes and the
		/// handler is removed.
		/// </summary>
		private void NameBoxDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			Form dialog = (Form)sender;
			dialog.FormClosed -= NameBoxDialog_FormClosed;
			dialog.Dispose();
		}

		/// <summary>
		/// Runs a filter clear or reapply on the active table's filter, or else the sheet filter,
		/// for the first selection. An empty selection does nothing. An offset of -1 is resolved
		/// from the active column for reapply, but stays -1 for a clear.
		/// </summary>
		private void filter_Clear(AutoFilterActions action, int colOffset = -1)
		{
			Worksheet sheet = ActiveWorkbookSheet;
			Reference range = sheet.View.GetSelection( 0 );
			sheet.View.GetActiveCell( out var row, out var col );

			if (range.IsEmpty())
				return;

			sheet.View.GetActiveCell( out int activeRow, out int activeColumn );
			GrapeCity.Spreadsheet.Table activeTable = sheet.Tables.Find( activeRow, activeColumn );
			AutoFilter autoFilter = activeTable != null ? activeTable.AutoFilter : sheet.AutoFilter;
			// Resolving the offset: with the filter range starting at column 2 and the active cell
			// in column 6, the offset is 4; without an overlapping filter it is relative to the
			// selection start.
			if (colOffset == -1)
			{
				if (action != AutoFilterActions.Clear)
				{
					if (autoFilter != null && autoFilter.Range.Overlaps( range.Row, range.Column, range.Row2, range.Column2 ))
					{
						colOffset = col - autoFilter.Range.Column;
					}
					else
					{
						colOffset = col - range.Column;
					}
				}
				else
				{
					colOffset = -1;
				}
			}

			FilterCommand command = new FilterCommand(
				autoFilter,
				colOffset,
				action,
				null,
				AutoFilterOperator.And,
				null,
				sheet,
				range );

			_spread.UndoManager.Execute( command );
		}

		/// <summary>
		/// Filters the active column by the active cell's value, fill color, font color or icon.
		/// With no filter and a single selected cell, the range first grows to the surrounding
		/// block of non-empty cells. The rendered style decides which color or icon is used.
		/// </summary>
		private bool autoFilter_ColumnByOption(object option)
		{
			RalraNo spread = _spread;
			Worksheet sheet = ActiveWorkbookSheet;
			Reference range = sheet.View.GetSelection( 0 );
			sheet.View.GetActiveCell( out var row, out var col );

			if (range.IsEmpty())
				return false;

			sheet.View.GetActiveCell( out int activeRow, out int activeColumn );
			GrapeCity.Spreadsheet.Table activeTable = sheet.Tables.Find( activeRow, activeColumn );
			AutoFilter autoFilter = activeTable != null ? activeTable.AutoFilter : sheet.AutoFilter;

			// Grows a one-cell selection to the neighboring non-empty block so a new filter covers
			// the data.
			if (autoFilter == null && range.IsOneCell())
				range = sheet.SelectNeighborNonEmptyCells( range.Row, range.Column, true );

			// Color checks are skipped under the legacy Style behavior.
			bool checkColor = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			bool autoColor;
			CfExecutedResult result;
			// Non-short-circuit & makes GetRenderStyle run, and fill result, whether or not color
			// checks are on.
			if (sheet.Workbook.Styles.GetRenderStyle(
				sheet, row, col, CellRenderOptions.CalculatedStyle, out result ) & checkColor)
			{
				sheet.Workbook.Styles.Normalize( ref result );
				autoColor = false;
			}
			else
			{
				autoColor = result.Format.IsNormalStyle();
			}

			FilterCommand command = null;
			switch ((AutoFilterOperator)option)
			{
				case AutoFilterOperator.FillColor:
					// A normal-style cell filters by no fill or automatic font color instead of
					// its own colors.
					command = FilterCommand.FilterBy( autoFilter, sheet, range, autoColor ? GrapeCity.Spreadsheet.Fill.NoFill : result.Format.Fill );
					break;
				case AutoFilterOperator.FontColor:
					command = FilterCommand.FilterBy( autoFilter, sheet, range, autoColor ? GrapeCity.Spreadsheet.Color.Auto : result.Format.Font.Color );
					break;
				case AutoFilterOperator.IconFilter:
					command = FilterCommand.FilterBy( autoFilter, sheet, range, result.Icon );
					break;
				case AutoFilterOperator.Value:
					command = FilterCommand.FilterBy( autoFilter, sheet, range, sheet.Cells[row, col].Text );
					break;
			}

			return _spread.UndoManager.Execute( command ).Success;
		}

		/// <summary>
		/// Clears the filter. The argument is the column offset stored in the Clear item's Tag, or
		/// null for all columns. Without flattened styles it shows all data, hiding the header when
		/// the filter range row is -1. It returns true in every case.
		/// </summary>
		private bool filter_ShowAll(object arg)
		{
			if (FlattenStyles)
			{
				filter_Clear( AutoFilterActions.Clear, arg == null ? -1 : (int)arg );
			}
			else
			{
				Worksheet sheet = ActiveWorkbookSheet;

				ITable activeTable = ActiveTable;
				GrapeCity.Spreadsheet.IAutoFilter autoFilter = activeTable != null ? activeTable.AutoFilter : sheet.AutoFilter;
				if (autoFilter != null)
				{
					bool allowHeaderShow = true;
					AutoFilter dAutoFilter = autoFilter as AutoFilter;
					if (dAutoFilter != null)
					{
						if (dAutoFilter.Range.Row == -1)
							allowHeaderShow = false;
					}
					autoFilter.ShowAllData( allowHeaderShow );
				}
			}
			return true;
		}

		/// <summary>
		/// Reapplies the table or sheet filter; without flattened styles it returns false when
		/// there is no filter.
		/// </summary>
		private bool filter_ApplyFilter()
		{
			if (FlattenStyles)
			{
				filter_Clear( AutoFilterActions.Reapply );
				return true;
			}
			else
			{
				Worksheet sheet = ActiveWorkbookSheet;

				ITable t = ActiveTable;
				GrapeCity.Spreadsheet.IAutoFilter autoFilter = t != null ? t.AutoFilter : sheet.AutoFilter;
				if (autoFilter != null)
				{
					autoFilter.ApplyFilter();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sorts the first selection: a null argument opens the custom sort dialog, and any other
		/// value builds a sort action that runs through the undo manager. With no selection, or no
		/// action created, it returns false.
		/// </summary>
		private bool filter_Evaluate(object arg)
		{
			RalraNo spread = _spread;
			Model.CellRange selection = spread.ActiveSheet.GetSelection( 0 );
			if (selection == null)
				return false;

			if (arg == null)
			{
				BuiltInDialogs.SortingForm( spread );
				return true;
			}
			else
			{
				Action action = UndoRedo.UndoAction.CreateSortAction( spread, arg );
				if (action == null)
					return false;
				return _spread.UndoManager.Perform( action );
			}
		}

		/// <summary>
		/// Toggles or sets one table style option through an undoable command. Every option needs a
		/// bool argument except the totals row, where null flips the current value. Without an
		/// active table, or with an unknown name, it returns false.
		/// </summary>
		private bool PerformTableHeaderAction( string name, object arg )
		{
			GrapeCity.Spreadsheet.Table t = ActiveTable;
			if (t == null) return false;

			TableActions action;
			bool newValue;
			switch (name)
			{
				case "TableHeaderRow":
					action = TableActions.HeaderRowVisibility;
					newValue = (bool)arg;
					break;
				case "TableTotalRow":
					action = TableActions.TotalRowVisibility;
					newValue = arg == null ? !t.ShowTotals : (bool)arg;
					break;
				case "TableBandedRows":
					action = TableActions.BandedRowsVisibility;
					newValue = (bool)arg;
					break;
				case "TableFirstColumn":
					action = TableActions.FirstColumnVisibility;
					newValue = (bool)arg;
					break;
				case "TableLastColumn":
					action = TableActions.LastColumnVisibility;
					newValue = (bool)arg;
					break;
				case "TableBandedColumns":
					action = TableActions.BandedColumnsVisibility;
					newValue = (bool)arg;
					break;
				case "TableFilterButton":
					action = TableActions.FilterButtonVisibility;
					newValue = (bool)arg;
					break;
				default:
					return false;
			}

			TableActionsCommand command = new TableActionsCommand( t, action, newValue );
			return _spread.UndoManager.Execute( command ).Success;
		}

		/// <summary>
		/// Asks for confirmation, then converts the table at the active cell into a range through
		/// the root undo manager. Any exception is shown in a message box, and false is returned.
		/// </summary>
		private bool ConvertToRangeAction()
		{
			SheetView sheet = _spread.ActiveSheet;
			TableView table = sheet.GetTable( sheet.ActiveRowIndex, sheet.ActiveColumnIndex );
			try
			{
				if (MessageBox.Show(
					CreateResourceManager().GetString( "TableDesign.ConvertToRangeMessage" ),
					_spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
				{
					SpreadView sv = _spread.GetRootWorkbook();
					UndoRedo.ConvertTableToRangeUndoAction act = new UndoRedo.ConvertTableToRangeUndoAction( _spread, sheet, table.Name );
					return sv.UndoManager.Perform( act );
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show( ex.Message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}

			return false;
		}

		/// <summary>
		/// Inserts or deletes table rows or columns. A true argument appends one row or column at
		/// the end of the table. Otherwise the indexes come from the selections, relative to the
		/// first data row or the first table column, and columns use only the first selection.
		/// </summary>
		private bool PerformTableRowColumnAction( string name, object arg )
		{
			Worksheet sheet = ActiveWorkbookSheet;
			GrapeCity.Spreadsheet.Table t = ActiveTable;
			int[] changedTableColumnOrRowIndexes;
			int[] changedTableColumnOrRowCounts;
			bool isRow;
			bool moveUp;
			// Only a boxed true selects the append path; null and false use the selections.
			bool right = arg is bool && (bool)arg;
			int count;

			if (right)
			{
				moveUp = false;
				isRow = name == "InsertTableRow";
				count = 1;
				// Append index is one past the end: data rows 3..7 give index 5, and a 4-column
				// table gives index 4.
				changedTableColumnOrRowIndexes = new int[] { isRow ? ( t.DataRow2 - t.DataRow + 1 ) : t.Range.ColumnCount };
				changedTableColumnOrRowCounts = new int[] { 1 };
			}
			else
			{
				Reference[] refs = sheet.View.GetSelections( true );
				count = refs.Length;

				changedTableColumnOrRowIndexes = new int[count];
				changedTableColumnOrRowCounts = new int[count];

				switch (name)
				{
					case "InsertTableRow":
					case "DeleteTableRow":
						isRow = true;
						moveUp = name == "DeleteTableRow";
						int dataRow = t.DataRow;
						for (int i = 0; i < count; i++)
						{
							Reference range = refs[i];
							// Row indexes are relative to the first data row: selecting rows 8..9
							// with data starting at row 5 gives index 3 and count 2.
							changedTableColumnOrRowIndexes[i] = range.Row - dataRow;
							changedTableColumnOrRowCounts[i] = range.RowCount;
						}
						break;
					case "InsertTableColumn":
					case "DeleteTableColumn":
						isRow = false;
						moveUp = name == "DeleteTableColumn";
						Reference firstRange = refs[0];
						// Column insert or delete uses only the first selection, relative to the
						// table's first column.
						changedTableColumnOrRowIndexes[0] = firstRange.Column - t.Range.Column;
						changedTableColumnOrRowCounts[0] = firstRange.ColumnCount;
						break;

					default: return false;
				}
			}

			Command command;
			if (isRow)
			{
				if (moveUp)
				{
					// Deleting as many rows as the table spans removes the whole table range,
					// shifting cells up.
					if (count == 1 && changedTableColumnOrRowCounts[0] == t.Range.RowCount)
					{
						command = DeleteCellsRangeCommand.Create( sheet, DeleteShiftDirection.ShiftUp, t.Range.Row, t.Range.Column, t.Range.Row2, t.Range.Column2 );
					}
					else
					{
						command = TableActionsCommand.DeleteRows( t, changedTableColumnOrRowIndexes, changedTableColumnOrRowCounts );
					}
				}
				else
				{
					command = TableActionsCommand.InsertRows( t, changedTableColumnOrRowIndexes, changedTableColumnOrRowCounts );
				}
			}
			else if (moveUp)
			{
				// The same applies to columns, shifting cells left when every table column is
				// deleted.
				if (count == 1 && changedTableColumnOrRowCounts[0] == t.Range.ColumnCount)
				{
					command = DeleteCellsRangeCommand.Create( sheet, DeleteShiftDirection.ShiftToLeft, t.Range.Row, t.Range.Column, t.Range.Row2, t.Range.Column2 );
				}
				else
				{
					command = TableActionsCommand.DeleteColumns( t, changedTableColumnOrRowIndexes[0], changedTableColumnOrRowCounts[0] );
				}
			}
			else
			{
				command = TableActionsCommand.InsertColumns( t, changedTableColumnOrRowIndexes[0], changedTableColumnOrRowCounts[0] );
			}

			return _spread.UndoManager.Execute( command ).Success;
		}

		/// <summary>
		/// Replaces each selection with its part inside the table, stretched to full table rows,
		/// data column cells or entire table columns. Selections outside the table are dropped. The
		/// result is selected, and a UI update is sent.
		/// </summary>
		private bool SelectTableArea(bool isRow, object arg)
		{
			Worksheet sheet = ActiveWorkbookSheet;
			WorksheetView wsView = sheet.View;
			int count = wsView.SelectionCount;
			GrapeCity.Spreadsheet.Table activeTable = (GrapeCity.Spreadsheet.Table)sheet.ActiveCell.Table;
			Reference tableDataRange = activeTable.Location;
			int tableHeaderRow = activeTable.DataRow;
			List<Reference> targets = new List<Reference>();

			// 0 stretches across the table columns, 1 spans data rows DataRow..DataRow2, and 2
			// spans the whole Location rows including the header and totals.
			int type;
			if (isRow)
			{
				type = 0;
			}
			else
			{
				bool entireColumn = arg is bool && (bool)arg;
				type = entireColumn ? 2 : 1;
			}

			for (int i = 0; i < count; i++)
			{
				// For example, with type 1 and data rows 3..9, a selected cell at row 6 in the
				// table's third column becomes rows 3..9 of that column.
				Reference target = wsView.GetSelection( i ).IntersectWith( ref tableDataRange );
				if (!target.IsEmpty())
				{
					switch (type)
					{
						case 0:
							target.Column = tableDataRange.Column;
							target.Column2 = tableDataRange.Column2;
							break;
						case 1:
							target.Row = tableHeaderRow;
							target.Row2 = activeTable.DataRow2;
							break;
						default:
							target.Row = tableDataRange.Row;
							target.Row2 = tableDataRange.Row2;
							break;
					}
					targets.Add( target );
				}
			}

			sheet.Range( targets.ToArray() ).Select();
			_spread.NotifyUIState( CellStateEventArgs.FullUpdateEventArgs );
			return true;
		}

		/// <summary>
		/// Dispatches clicks from the filter menu, its submenus and the table submenus by Name.
		/// Items with submenus only open them. Names not listed go to PerformAction.
		/// </summary>
		private void insertTableDropDown_Clicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ToolStripItem clickItem = e.ClickedItem;

			if (clickItem is ToolStripMenuItem item && item.DropDownItems.Count > 0)
				return;
			switch (clickItem.Name)
			{
				case "NewComment":
				case "ReplyComment":
					PerformBuiltInAction( SpreadView.BuiltInAction.Actions.CreateCommentThreaded );
					break;
				case "NewNote":
					CreateOrEditNote( false );
					break;
				case "EditNote":
					CreateOrEditNote( edit: true );
					break;
				case "DeleteNote":
				case "DeleteComment":
					// The comment found at click time decides the deletion path; nothing happens
					// when there is none.
					CommentBase comment = ActiveComment;
					if (comment != null)
					{
						// Legacy comments are deleted as their shapes; threaded comments through
						// an undo action.
						if (comment.IsLegacyComment())
						{
							ShapeActionsCommand command = ShapeActionsCommand.Delete( (GrapeCity.Spreadsheet.Drawing.Shape)( (IComment)comment ).Shape );
							_spread.UndoManager.Execute( command );
						}
						else
						{
							_spread.UndoManager.PerformUndoAction( UndoRedo.UndoAction.DeleteThreadedComment() );
						}
					}
					break;
				case "ShowHideNote":
					ToggleComment();
					break;
				case "PickFromDropDownList":
					Action action = _spread.GetActionMap().Get( SpreadActions.DataValidationShowList );
					if (action != null)
						_spread.UndoManager.Perform( action );
					break;
				case "DefineName":
					Form f = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.NewName( _spread );
					f.FormClosed += new FormClosedEventHandler( NameBoxDialog_FormClosed );
					f.Show( _spread.TopLevelControl );
					break;
				case "Link":
					PerformBuiltInAction( SpreadView.BuiltInAction.Actions.ShowHyperlinkDialog );
					break;
				case "Filter.Clear":
					filter_ShowAll( e.ClickedItem.Tag );
					break;
				case "Filter.Reapply":
					filter_ApplyFilter();
					break;
				case "Filter.Value":
					autoFilter_ColumnByOption( AutoFilterOperator.Value );
					break;
				case "Filter.Color":
					autoFilter_ColumnByOption( AutoFilterOperator.FillColor );
					break;
				case "Filter.FontColor":
					autoFilter_ColumnByOption( AutoFilterOperator.FontColor );
					break;
				case "Filter.Icon":
					autoFilter_ColumnByOption( AutoFilterOperator.IconFilter );
					break;
				case "Sort.AtoZ":
					filter_Evaluate( GrapeCity.Spreadsheet.SortOrder.Ascending );
					break;
				case "Sort.ZtoA":
					filter_Evaluate( GrapeCity.Spreadsheet.SortOrder.Descending );
					break;
				case "Sort.Color":
					filter_Evaluate( SortOn.Background );
					break;
				case "Sort.FontColor":
					filter_Evaluate( SortOn.Foreground );
					break;
				case "Sort.Icon":
					filter_Evaluate( SortOn.Icon );
					break;
				case "Sort.CustomSort":
					filter_Evaluate( null );
					break;
				case "Table.TotalsRow":
					PerformTableHeaderAction( "TableTotalRow", null );
					break;
				case "Table.ConvertToRange":
					ConvertToRangeAction();
					break;
				case "InsertTable.Left":
					PerformTableRowColumnAction( "InsertTableColumn", null );
					break;
				case "InsertTable.Right":
					PerformTableRowColumnAction( "InsertTableColumn", true );
					break;
				case "InsertTable.Above":
					PerformTableRowColumnAction( "InsertTableRow", null );
					break;
				case "InsertTable.Below":
					PerformTableRowColumnAction( "InsertTableRow", true );
					break;
				case "DeleteTable.Rows":
					PerformTableRowColumnAction( "DeleteTableRow", null );
					break;
				case "DeleteTable.Columns":
					PerformTableRowColumnAction( "DeleteTableColumn", null );
					break;
				case "SelectTable.Row":
					SelectTableArea( true, null );
					break;
				case "SelectTable.Column":
					SelectTableArea( false, null );
					break;
				case "SelectTable.EntireColumn":
					SelectTableArea( false, true );
					break;
				default:
					PerformAction( clickItem );
					break;
			}
		}

		/// <summary>
		/// Reads the system clipboard once and sets one bit for each known data kind present:
		/// shapes, charts, cell data and plain text. With no data object it is None.
		/// </summary>
		private ClipboardContent CutCopyOptions
		{
			get
			{
				ClipboardContent options = ClipboardContent.None;
				IDataObject o = System.Windows.Forms.Clipboard.GetDataObject();
				if (o != null)
				{
					// The internal shape format counts only with the enhanced shape engine, while
					// the control's own shape object counts in every case.
					if (_spread.Features.EnhancedShapeEngine && GrapeCity.Spreadsheet.UI.Clipboard.IsAvailable( "Excel 2007 Internal Shape" ) || o.GetDataPresent( "FarPoint.Win.Spread.ShapeClipboardObject" ) )
						options |= ClipboardContent.DrawingData;

					if (o.GetDataPresent( "FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" ))
						options |= ClipboardContent.ChartData;

					if (o.GetDataPresent( typeof( CellInfoRange ) ))
						options |= ClipboardContent.CellInfo;

					if (o.GetDataPresent( typeof( string ) ))
						options |= ClipboardContent.Unicode;
				}

				return options;
			}
		}

		/// <summary>
		/// True on an unprotected sheet, or when none of the given lock bits are set on a protected
		/// one.
		/// </summary>
		private static bool IsAllowed( Worksheet sheet, WorksheetLocks locks )
		{
			return sheet.ProtectionMode == ProtectionMode.None || ( sheet.Locks & locks ) == 0;
		}

		/// <summary>
		/// Distinct bits so several kinds of clipboard content can be combined, for example cell
		/// data plus text gives 4 | 8 = 12.
		/// </summary>
		private enum ClipboardContent
		{
			None = 0,
			DrawingData = 1,
			ChartData = 2,
			CellInfo = 4,
			Unicode = 8,
		}
	}
}
