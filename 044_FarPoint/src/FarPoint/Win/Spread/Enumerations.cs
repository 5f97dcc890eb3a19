using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Indicates which kind of mouse actions is performed last.
    /// </summary>
    public enum InputDeviceType
    {
        /// <summary>
        /// The last input was from a Mouse or stylus.
        /// </summary>
        Mouse,

        /// <summary>
        /// The last input was from a Touch Screen.
        /// </summary>
        Touch,

        /// <summary>
        /// The last input was from a Keyboard.
        /// </summary>
        Keyboard
    }

    /// <summary>
    /// Changes mouse and keyboard handling for SheetView.
    /// <para>Supported by the FarPoint.Win.Spread.RalraNo class.</para>
    /// </summary>
    public enum InputMapMode
    {
        /// <summary>
        /// <para>Specifies that the Spread handles the key and mouse events only when it has keyboard focus. </para>
        /// </summary>
        WhenFocused,
        /// <summary>
        /// <para>Specifies that the Spread handles the key and mouse events only when the child controls have the keyboard focus.</para>
        /// </summary>
        WhenAncestorOfFocused
    }

    /// <summary>
    /// Indicates the method used to store repeated legacy behaviors in earlier
    /// versions of the Spread spreadsheet model.
    /// </summary>
    [Flags]
    public enum LegacyBehaviors
    {
        /// <summary>
        /// No legacy behaviors collected
        /// </summary>
        None = 0,
        /// <summary>
        /// Legacy style. Backup Row and Column objects' Style property for each when it is not set to own model.
        /// </summary>
        Style = 0x01,
        /// <summary>
        /// Legacy Auto row height. Save row height to XML when the row height is auto-calculated with the font style.
        /// </summary>
        AutoRowHeight = 0x02,
        /// <summary>
        /// Legacy calculation engine. In SPREAD.NET V1, the number expression "001" is treated as number even the user input one or many leading zero. Enable this flag to 
        /// treat "001" as number. Otherwise treat as text.
        /// </summary>
        CalculationEngine = 0x04,
        /// <summary>
        /// Legacy property default value. The default border is None and default Y adjustment split border type is Dotted when these two flags enabled legacy behaviors.
        /// </summary>
        PropertyDefaults = 0x08,
        /// <summary>
        /// Legacy Protect. Protect the sheet and including Floating Cell.
        /// </summary>
        Protect = 0x10,
        /// <summary>
        /// Keep Formula in Cell. Never clear formula when set value.
        /// </summary>
        KeepFormulaOnSetValue = 0x20,
		/// <summary>
		/// Prefer Text on Export. Prefer Text when export to Excel.
		/// </summary>
		PreferTextOnExport = 0x40,
        /// <summary>
        /// Set To Compatible Mode, will set all legacy behaviors Enabled.
        /// </summary>
        All = Style | AutoRowHeight | CalculationEngine | PropertyDefaults | Protect,
    }

    /// <summary>
    /// Indicates the unit used to measure a length of text.
    /// </summary>
    public enum LengthUnit
    {
        /// <summary>
        /// The length is counted by character.
        /// </summary>
        Char,
        /// <summary>
        /// The length is counted by byte.
        /// </summary>
        Byte,
        /// <summary>
        /// The length is counted by text element.
        /// </summary>
        TextElement
    }

    /// <summary>
    /// Event types of NamedStyleCollection changed.
    /// </summary>
    public enum NamedStyleCollectionEventType
    {
        /// <summary>
        /// An item is added to the collection.
        /// </summary>
        ItemAdded,
        /// <summary>
        /// An item is removed from the collection.
        /// </summary>
        ItemRemoved,
        /// <summary>
        /// An item content is replaced by new item.
        /// </summary>
        ItemChanged,
        /// <summary>
        /// An item content is changed.
        /// </summary>
        ItemContentChanged
    }

    /// <summary>
    /// The non empty object type set for sheet view. This can be used with <see cref="SheetView.GetNonEmptyItem(NonEmptyItemFlag)"/> method.
    /// </summary>
    [Flags]
    public enum NonEmptyItemFlag
    {
        /// <summary>
        /// Include any cell having any content.
        /// </summary>
        Data = 1,
        /// <summary>
        /// Include any cell having any non-default style.
        /// </summary>
        Style = 2,
    }

    /// <summary>
    /// The indicator position of note in a cell.
    /// </summary>
    public enum NoteIndicatorPosition
    {
        /// <summary>
        /// The indicator of sticky note is aligned to top left corner of the Cell.
        /// </summary>
        TopLeft,
        /// <summary>
        /// The indicator of sticky note is aligned to top right corner of the Cell.
        /// </summary>
        TopRight,
        /// <summary>
        /// The indicator of sticky note is aligned to bottom left corner of the Cell.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// The indicator of sticky note is aligned to bottom right corner of the Cell.
        /// </summary>
        BottomRight
    }

    /// <summary>
    /// The style of note displayed as an indicator.
    /// </summary>
    public enum NoteStyle
    {
        /// <summary>
        /// No note indicator is displayed in a cell.
        /// </summary>
        Hidden,
        /// <summary>
        /// The indicator of popup note is displayed as popup of a cell. 
        /// </summary>
        PopupNote,
        /// <summary>
        /// A Sticky Note is displayed always except that it is hided dynamically.
        /// </summary>
        StickyNote,
        /// <summary>
        /// Combine the features of both Popup Note and Sticky Note.
        /// </summary>
        PopupStickyNote
    }

    /// <summary>
    /// Operation mode of the sheet view.
    /// </summary>
    public enum OperationMode 
    {
        /// <summary>
        /// Specifies that the Spread control operates in a normal or default mode where the end-user can select and change cell values. 
        /// Normal mode is the default value.
        /// </summary>
        Normal,
        /// <summary>
        /// Specifies that the Spread control operates in a read-only mode, making the cells unavailable for editing. 
        /// </summary>
        ReadOnly,
        /// <summary>
        /// Specifies that the Spread control operates in a data-access mode that provides a grid (spreadsheet) with a data source control.  
        /// When data is bound to the Spread control and the user clicks a row, the selected cell range changes to the row.  
        /// Also, when the last row of the active sheet is active and the user continues to the next row, a new row appears. 
        /// </summary>
        RowMode,
        /// <summary>
        /// Specifies that the Spread control operates in a mode that allows the user to make only a single selection (either a single cell, a single row, or a single column) in a sheet.
        /// </summary>
        SingleSelect,
        /// <summary>
        /// Specifies that the Spread control operates in a mode that allows the user to make multiple selections collectively through one or more cell ranges. 
        /// Unlike using the <see cref="FarPoint.Win.Spread.OperationMode.ExtendedSelect"/> mode, each time the user makes a new unshifted selection, 
        /// any preexisting selections are canceled and a new selection set is begun.  
        /// </summary>
        MultiSelect,
        /// <summary>
        /// Specifies that the Spread control operates in a mode that allows the user to make multiple selections individually through cell ranges.  
        /// Unlike using the <see cref="FarPoint.Win.Spread.OperationMode.MultiSelect"/> mode, each time the user makes a new unshifted (nonexpanding) selection, 
        /// any preexisting selections remain intact and a new selection is added to the collection of selections. 
        /// </summary>
        ExtendedSelect
    }

    /// <summary>
    /// Specifies how a PDF file is written.
    /// </summary>
    public enum PdfWriteMode
    {
        /// <summary>
        /// Writes a new PDF document.
        /// </summary>
        New,
        /// <summary>
        /// Appends to an existing PDF document.
        /// </summary>
        Append
    }

    /// <summary>
    /// Specifies where PDF output is written.
    /// </summary>
    public enum PdfWriteTo
    {
        /// <summary>
        /// Writes to a file.
        /// </summary>
        File,
        /// <summary>
        /// Writes to a stream.
        /// </summary>
        Stream
    }

    /// <summary>
    /// Options used when calculating the preferred size of a column.
    /// </summary>
    [Flags]
    public enum PreferredSizeColumnOptions
    {
        /// <summary>
        /// Includes all cells.
        /// </summary>
        IncludeAll = 0,
        /// <summary>
        /// Preferred sizing is turned off.
        /// </summary>
        Off = 1,
        /// <summary>
        /// Excludes header cells.
        /// </summary>
        ExcludeHeaders = 4,
        /// <summary>
        /// Excludes footer cells.
        /// </summary>
        ExcludeFooters = 8,
        /// <summary>
        /// Excludes spanned cells.
        /// </summary>
        ExcludeSpans = 16,
        /// <summary>
        /// Excludes word wrapped cells.
        /// </summary>
        ExcludeWordWrap = 32,
        /// <summary>
        /// Includes hidden rows.
        /// </summary>
        IncludeHidden = 64,
    }

    /// <summary>
    /// Options used when calculating the preferred size of a row.
    /// </summary>
    [Flags]
    public enum PreferredSizeRowOptions
    {
        /// <summary>
        /// Includes all cells.
        /// </summary>
        IncludeAll = 0,
        /// <summary>
        /// Preferred sizing is turned off.
        /// </summary>
        Off = 1,
        /// <summary>
        /// Excludes header cells.
        /// </summary>
        ExcludeHeaders = 4,
        /// <summary>
        /// Excludes spanned cells.
        /// </summary>
        ExcludeSpans = 8,
    }

    /// <summary>
    /// Specifies the area to print.
    /// </summary>
    public enum PrintArea
    {
        /// <summary>
        /// Prints the selected sheets.
        /// </summary>
        SelectedSheets,
        /// <summary>
        /// Prints the entire workbook.
        /// </summary>
        EntireWorkbook
    }

    /// <summary>
    /// Specifies the stage of printing a document.
    /// </summary>
    public enum PrintDocumentEventType
    {
        /// <summary>
        /// Printing of the document begins.
        /// </summary>
        BeginPrintDocument,
        /// <summary>
        /// Printing of a page begins.
        /// </summary>
        BeginPrintPage,
        /// <summary>
        /// Printing of a page ends.
        /// </summary>
        EndPrintPage,
        /// <summary>
        /// Printing of the document ends.
        /// </summary>
        EndPrintDocument
    }

    /// <summary>
    /// Specifies whether headers are printed.
    /// </summary>
    public enum PrintHeader
    {
        /// <summary>
        /// Uses the setting of the sheet.
        /// </summary>
        Inherit,
        /// <summary>
        /// Prints the headers.
        /// </summary>
        Show,
        /// <summary>
        /// Does not print the headers.
        /// </summary>
        Hide
    }

    /// <summary>
    /// Specifies how notes are printed.
    /// </summary>
    public enum PrintNotes
    {
        /// <summary>
        /// Notes are not printed.
        /// </summary>
        None,
        /// <summary>
        /// Notes are printed at the end.
        /// </summary>
        AtEnd,
        /// <summary>
        /// Notes are printed as displayed.
        /// </summary>
        AsDisplayed
    }

    /// <summary>
    /// Specifies the page orientation for printing.
    /// </summary>
    public enum PrintOrientation
    {
        /// <summary>
        /// The orientation is chosen automatically.
        /// </summary>
        Auto,
        /// <summary>
        /// Portrait orientation.
        /// </summary>
        Portrait,
        /// <summary>
        /// Landscape orientation.
        /// </summary>
        Landscape
    }

    /// <summary>
    /// Specifies the order in which pages are printed.
    /// </summary>
    public enum PrintPageOrder
    {
        /// <summary>
        /// The order is chosen automatically.
        /// </summary>
        Auto,
        /// <summary>
        /// Prints down, then over.
        /// </summary>
        DownThenOver,
        /// <summary>
        /// Prints over, then down.
        /// </summary>
        OverThenDown
    }

    /// <summary>
    /// Specifies whether titles are printed.
    /// </summary>
    public enum PrintTitle
    {
        /// <summary>
        /// Uses the setting of the sheet.
        /// </summary>
        Inherit,
        /// <summary>
        /// Prints the titles.
        /// </summary>
        Show,
        /// <summary>
        /// Does not print the titles.
        /// </summary>
        Hide
    }

    /// <summary>
    /// Specifies what is printed.
    /// </summary>
    public enum PrintType
    {
        /// <summary>
        /// Prints everything.
        /// </summary>
        All,
        /// <summary>
        /// Prints a cell range.
        /// </summary>
        CellRange,
        /// <summary>
        /// Prints the current page.
        /// </summary>
        CurrentPage,
        /// <summary>
        /// Prints a range of pages.
        /// </summary>
        PageRange
    }

    /// <summary>
    /// Specifies the style of range group buttons.
    /// </summary>
    public enum RangeGroupButtonStyle
    {
        /// <summary>
        /// Standard buttons.
        /// </summary>
        Standard,
        /// <summary>
        /// System buttons.
        /// </summary>
        System,
        /// <summary>
        /// Enhanced buttons.
        /// </summary>
        Enhanced
    }

    /// <summary>
    /// Event types of range group info changes.
    /// </summary>
    public enum RangeGroupInfoEventType
    {
        /// <summary>
        /// The state of the group is changed.
        /// </summary>
        StateChange,
        /// <summary>
        /// A child group is added.
        /// </summary>
        ChildGroupAdd,
        /// <summary>
        /// A child group is removed.
        /// </summary>
        ChildGroupRemove
    }

    /// <summary>
    /// Event types of range group model changes.
    /// </summary>
    public enum RangeGroupModelEventType
    {
        /// <summary>
        /// A group is added.
        /// </summary>
        Add,
        /// <summary>
        /// The groups are cleared.
        /// </summary>
        Clear,
        /// <summary>
        /// A group is removed.
        /// </summary>
        Remove,
        /// <summary>
        /// A group is expanded or collapsed.
        /// </summary>
        Expand,
        /// <summary>
        /// A group is moved.
        /// </summary>
        Move,
        /// <summary>
        /// Groups are pasted.
        /// </summary>
        Pasted
    }

    /// <summary>
    /// Sort the column or row by sorting rules: values, cell color, font color, cell icon.
    /// </summary>
    public enum SortBy
    {
        /// <summary>
        /// Sorts by the value of selected cell.
        /// <para>If the column's type of cell is text-like, then following values are in ascending order:
        /// (null), "",  "1", "abc", == "123", == "abc" (input ording)</para>
        /// <para>If the column's type of cell is not text-like, then following values are in ascending order:
        /// (null), -2, -1, 0, 1, 2, "", "abc"</para>
        /// </summary>
        Values,
        /// <summary>
        /// Sort by the cell color, and the order of color:
        /// "no cell color" -&gt; "red" -&gt; "blue"
        /// </summary>
        CellColor,
        /// <summary>
        /// Sort by the font color, and the order of color:
        /// "no color" -&gt; "black" -&gt; "red" -&gt; "green";
        /// </summary>
        FontColor,
        /// <summary>
        /// Sort by cell icon, the order of cell icon:
        /// A, B, C ... AA, BB, CC .. etc.
        /// </summary>
        CellIcon
    }

    /// <summary>
    /// The sort state of the column header.
    /// </summary>
    public enum SortState
    {
        /// <summary>
        /// No state.
        /// </summary>
        None,
        /// <summary>
        /// Not sorted.
        /// </summary>
        Unsorted,
        /// <summary>
        /// Sorted by ascending order.
        /// </summary>
        Ascending,
        /// <summary>
        /// Sorted by descending order.
        /// </summary>
        Descending,
        /// <summary>
        /// Unsort state is disabled.
        /// </summary>
        UnsortedDisabled,
        /// <summary>
        /// Ascending state is disabled.
        /// </summary>
        AscendingDisabled,
        /// <summary>
        /// Descending state is disabled.
        /// </summary>
        DescendingDisabled
    }

    /// <summary>
    /// Specifies how sorting is performed.
    /// </summary>
    public enum SortingMode
    {
        /// <summary>
        /// Sorts the view index.
        /// </summary>
        ViewIndex,
        /// <summary>
        /// Sorts the data of the range.
        /// </summary>
        RangeSorting
    }

    /// <summary>
    /// Sets the Min and Max values for the sheetline axis.
    /// </summary>
    public enum SparklineAxisMinMax
    {
        /// <summary>
        /// Each sparkline's value is set to its own value of the corresponding sparkline group.
        /// </summary>
        Individual,
        /// <summary>
        /// The Min and Max values are determined by the group minimum and maximum values.
        /// </summary>
        Group,
        /// <summary>
        /// Min and Max Value cannot be modified. Code must be used.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Defines the type of the sparkline.
    /// </summary>
    public enum SparklineType
    {
        /// <summary>
        /// Column type.
        /// </summary>
        Column,
        /// <summary>
        /// Line type.
        /// </summary>
        Line,
        /// <summary>
        /// Winloss type.
        /// </summary>
        Winloss
    }

    /// <summary>
    /// Specifies the alignment of the split boxes.
    /// </summary>
    public enum SplitBoxAlignment
    {
        /// <summary>
        /// The split box is placed at the leading edge.
        /// </summary>
        Leading,
        /// <summary>
        /// The split box is placed at the trailing edge.
        /// </summary>
        Trailing
    }

    /// <summary>
    /// Extended behaviors used when scrolling across pixel boundaries
    /// </summary>
    public enum SpreadPanningMode
    {
        /// <summary>
        /// The default action regardless of mouse input characteristics
        /// </summary>
        None = 0,
        /// <summary>
        /// The horizontal scrollbar only may be scrolled pixel-by-pixel.
        /// </summary>
        HorizontalOnly = 1,
        /// <summary>
        /// The vertical scrollbar only may be scrolled pixel-by-pixel.
        /// </summary>
        VerticalOnly = 2,
        /// <summary>
        /// Only one scrollbar may be scrolled pixel-by-pixel
        /// </summary>
        HorizontalOrVertical = 3,
        /// <summary>
        /// Both scrollbars may be scrolled pixel-by-pixel.
        /// </summary>
        Both = 4
    }

    /// <summary>
    /// Defines aspects that may have tool tips specified.
    /// </summary>
    public enum SpreadToolTip
    {
        /// <summary>
        /// The next sheet command.
        /// </summary>
        TabStripNextSheet,
        /// <summary>
        /// The previous sheet command.
        /// </summary>
        TabStripPreviousSheet
    }

    /// <summary>
    /// The StrikeoutFontStyle enumeration specifies the style of a StrikeoutFont object.
    /// </summary>
    public enum StrikeoutFontStyle
    {
        /// <summary>
        /// No style for StrikeoutFont.
        /// </summary>
        NotSet, 
        /// <summary>
        /// Normal StrikeoutFont.
        /// </summary>
        Strikeout, 
        /// <summary>
        /// None StrikeoutFont.
        /// </summary>
        None
    }

    /// <summary>
    /// Event types of <see cref="StyleContainer" />
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum StyleContainerEventType
    {
        /// <summary>
        /// Items in the colleciton were updated.
        /// </summary>
        ItemsUpdated,
        /// <summary>
        /// Items were added to the collection.
        /// </summary>
        ItemsAdded,
        /// <summary>
        /// Items were removed from the collection.
        /// </summary>
        ItemsRemoved,
        /// <summary>
        /// Referenced style model was updated.
        /// </summary>
        ModelUpdated,
    }

    /// <summary>
    /// Defines what system sound to be played.
    /// </summary>
    public enum SystemSoundType
    {
        /// <summary>
        /// Windows Asterisk Sound.
        /// </summary>
        Asterisk,
        /// <summary>
        /// Windows Beep Sound.
        /// </summary>
        Beep,
        /// <summary>
        /// Windows Exclamation Sound.
        /// </summary>
        Exclamation,
        /// <summary>
        /// Windows Hand Sound.
        /// </summary>
        Hand,
        /// <summary>
        /// Windows Question Sound.
        /// </summary>
        Question,
    }

    /// <summary> 
    /// Refers to the button on a <see cref="T:FarPoint.Win.Spread.SheetTabStrip"/>.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.TabStripButton"/> method.</para>
    /// </summary>
    public enum TabStripButton {
        /// <summary> 
        /// No button.
        /// </summary>
        None,             
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnHome"/>.
        /// </summary>
        Home,             
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnPrev"/>.
        /// </summary>
        Previous,         
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnNext"/>.
        /// </summary>
        Next,             
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnEnd"/>.
        /// </summary>
        End,             
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnPrevHiddenSheet"/>.
        /// </summary>
        PrevHiddenSheet,  
        /// <summary>
        /// <see cref="P:FarPoint.Win.Spread.SheetTabStrip.btnNextHiddenSheet"/>.
        /// </summary>
        NextHiddenSheet   
    };

    /// <summary> 
    /// Refers to the tab strip buttons.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.SheetTabStrip"/> class.</para>
    /// </summary>
    public enum TabStripButtonPolicy {
        /// <summary>
        /// Always display the buttons.
        /// </summary>
        Always,
        /// <summary>
        /// Never display the buttons.
        /// </summary>
        Never,
        /// <summary>
        /// Display the buttons of fewer than two sheets.
        /// </summary>
        AsNeeded
    };

    /// <summary>
    /// Defines where a tab strip will be displayed.
    /// </summary>
    public enum TabStripPlacement {
        /// <summary>
        /// Places the tab strip with the horizontal scroll bar.
        /// </summary>
        WithHorizontalScrollBar,
        /// <summary>
        /// Places the tab strip above the cell display area.
        /// </summary>
        Top,
        /// <summary>
        /// Places the tab strip bottom of the sheet control.
        /// </summary>
        Bottom
    };

    /// <summary>
    /// Refers to the tab strip.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.TabStripPolicy"/> class.</para>
    /// </summary>
    public enum TabStripPolicy {
        /// <summary>
        /// Always display the tab strip.
        /// </summary>
        Always,
        /// <summary>
        /// Never display the tab strip.
        /// </summary>
        Never,
        /// <summary>
        /// Display the tab strip if there is more than one sheet.
        /// </summary>
        AsNeeded
    };
    
    /// <summary>
    /// Delegates for changes to the table style collection; TableStyleCollectionChangedType below
    /// names the kinds of change. If an object holding a subscribed instance of this delegate is
    /// binary-serialized, each subscriber's target object is written too, so those targets must
    /// also be serializable.
    /// </summary>
    [Serializable]
    public delegate void TableStyleCollectionChangedEventHandler(object sender, TableStyleCollectionChangedEventArgs e);

    /// <summary>
    /// <see cref="Table.TableStyleCollection"/> modification event types.
    /// </summary>
    public enum TableStyleCollectionChangedType
    {
        /// <summary>
        /// Indicates that the collection is cleared.
        /// </summary>
        Cleared,
        /// <summary>
        /// Indicates that an item is added to the collection.
        /// </summary>
        ItemAdded,
        /// <summary>
        /// Indicates that an item is removed from the collection.
        /// </summary>
        ItemRemoved,
        /// <summary>
        /// Indicates that an item is changed.
        /// </summary>
        ItemChanged,
    }

    /// <summary>
    /// Defines pre-defined base comparison rule item.
    /// </summary>
    public enum TextConditionOperator
    {
        /// <summary>
        /// Indicates test if contains some string.
        /// </summary>
        Contains,
        /// <summary>
        /// Indicates test if not contains some string.
        /// </summary>
        NotContains,
        /// <summary>
        /// Indicates test if begins with some string.
        /// </summary>
        BeginsWith,
        /// <summary>
        /// Indicates test if ends with some string.
        /// </summary>
        EndsWith
    }

    /// <summary>
    /// Used to specify if the Spreadsheet is to be saved as a tab or space delimited text file.
    /// </summary>
    public enum TextFileFlags
    {
        /// <summary>
        /// No flags set.
        /// </summary>
        None = 0,
        /// <summary>
        /// <para>Specifies that the cell contents should be saved without formatting.</para>
        /// <para>The TextFileFlags.Unformatted flag automatically sets the TextFileFlags.ForceCellDelimiter and TextFileFlags.FilterRows flags.</para>        
        /// <para>NOTE: If using textFileFlags in the SaveTabDelimitedFile method and the TextFileFlags.Unformatted flag is set, 
        /// then the SaveTabDelimitedFile method calls the SaveIntermediateFile method instead of the SaveAdoDotNet method.</para>
        /// </summary>
        Unformatted = 1,
	    /// <summary>
	    /// Specifies to save the formulas in the Spreadsheet.
	    /// </summary>
        SaveFormulas = 2,
	    /// <summary>
	    /// Specifies that the header should be the last line in the file.
	    /// </summary>
        IncludeFooter = 4,
        /// <summary>
        /// <para>Specifies that the empty rows at the top and bottom of cell range and empty columns to the left and right of the cell range should be trimmed off. </para>
        /// <para>This allows you to save a section of the text file that contains data.</para>
        /// </summary>
        FilterRows = 8,
        /// <summary>
        /// Specifies unformatted cell delimiter is always used.
        /// </summary>
        ForceCellDelimiter = 16,
    }

    /// <summary>
    /// Used to specify the scroll bars display policy.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.ISheetView"/> interface.</para>
    /// </summary>
    [Serializable]
    [Flags]
    public enum ScrollBarButtons
    {
        /// <summary>
        /// None of the scroll bars have ScrollBarButtons.
        /// </summary>
        None = 0,
        /// <summary>
        /// Add thumb buttons for both scroll bars.
        /// </summary>
        Thumb = 0x01,
        /// <summary>
        ///  Add line Up/Down buttons for both scroll bars.
        /// </summary>
        LineUpDown = 0x02,
        /// <summary>
        /// Add page Up/Down buttons for both scroll bars.
        /// </summary>
        PageUpDown = 0x04,
        /// <summary>
        /// Add Home/End buttons for both scroll bars.
        /// </summary>
        HomeEnd = 0x08
    }

    /// <summary>
    /// Used to specify the scroll bars display policy.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.RalraNo"/> class.</para>
    /// </summary>
    public enum ScrollBarPolicy { 
        /// <summary>
        /// The scroll bars appear as needed.
        /// </summary>
        AsNeeded, 
        /// <summary>
        /// The scroll bars are always displayed.
        /// </summary>
        Always, 
        /// <summary>
        /// The scroll bars are never displayed.
        /// </summary>
        Never
    };

    /// <summary>
    ///  Used to specify the split bar policy.
    /// </summary>
    public enum SplitBoxPolicy {
        /// <summary>
        /// The spit boxes are always displayed.
        /// </summary>
        Always,
        /// <summary>
        /// The split boxes are never displayed.
        /// </summary>
        Never,
        /// <summary>
        /// The split boxes appear as needed.
        /// </summary>
        AsNeeded
    };

    /// <summary>
    /// Specifies the ScrollBarTrackPolicy enumeration for the Spread.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.RalraNo"/> class.</para>
    /// </summary>
    public enum ScrollBarTrackPolicy {
        /// <summary>
        /// The scroll bars do not track scrolling.
        /// </summary>
        Off,
        /// <summary>
        /// The vertical scroll bar tracks scrolling.
        /// </summary>
        Vertical,
        /// <summary>
        /// The horizontal scroll bar tracks scrolling.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Both scroll bars track scrolling.
        /// </summary>
        Both
    };

    /// <summary>
    /// Specifies which scroll bars show scroll tips.
    /// </summary>
    public enum ScrollTipPolicy
    {
        /// <summary>
        /// No scroll tips are displayed.
        /// </summary>
        Off,
        /// <summary>
        /// Scroll tips are displayed for the vertical scroll bar.
        /// </summary>
        Vertical,
        /// <summary>
        /// Scroll tips are displayed for the horizontal scroll bar.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Scroll tips are displayed for both scroll bars.
        /// </summary>
        Both
    }

    /// <summary>
    /// Specifies which row number is shown while scrolling content.
    /// </summary>
    public enum ScrollingContentRowNumberPolicy
    {
        /// <summary>
        /// No row number is shown.
        /// </summary>
        Never = 1,
        /// <summary>
        /// The first row number is shown.
        /// </summary>
        First = 2,
        /// <summary>
        /// The last row number is shown.
        /// </summary>
        Last = 3,
    }

    /// <summary>
    /// Indicates where a search result was found.
    /// </summary>
    public enum SearchFoundFlags
    {
        /// <summary>
        /// An error occurred.
        /// </summary>
        Error = 0,
        /// <summary>
        /// Found in the cell text.
        /// </summary>
        CellText = 1,
        /// <summary>
        /// Found in the cell note.
        /// </summary>
        CellNote = 2,
        /// <summary>
        /// Found in the cell tag.
        /// </summary>
        CellTag = 4,
    }

    /// <summary>
    /// Specifies which kinds of selection blocks are allowed.
    /// </summary>
    [Flags]
    public enum SelectionBlockOptions
    {
        /// <summary>
        /// No selection.
        /// </summary>
        None = 0,
        /// <summary>
        /// Cells may be selected.
        /// </summary>
        Cells = 1,
        /// <summary>
        /// Rows may be selected.
        /// </summary>
        Rows = 2,
        /// <summary>
        /// Columns may be selected.
        /// </summary>
        Columns = 4,
        /// <summary>
        /// The sheet may be selected.
        /// </summary>
        Sheet = 8,
    }

    /// <summary>
    /// Specifies how selections are drawn.
    /// </summary>
    public enum SelectionStyles
    {
        /// <summary>
        /// Selections are not drawn.
        /// </summary>
        None,
        /// <summary>
        /// Selections are drawn with the selection colors.
        /// </summary>
        SelectionColors,
        /// <summary>
        /// Selections are drawn with the selection renderer.
        /// </summary>
        SelectionRenderer,
        /// <summary>
        /// Selections are drawn with both colors and renderer.
        /// </summary>
        Both
    }

    /// <summary>
    /// Specifies the TextTipPolicy enumeration for the Spread control. 
    /// <para>Supported by the <see cref="FarPoint.Win.Spread.RalraNo"/> class.</para>
    /// </summary>
    public enum TextTipPolicy
    {
        /// <summary>
        /// Displays no information. This is the default value.
        /// </summary>
        Off,
        /// <summary>
        /// Displays the tip window anchored against the SpreadView.
        /// </summary>
        Fixed,
        /// <summary>
        /// Displays the tip window anchored against the pointer.
        /// </summary>
        Floating,
        /// <summary>
        /// Displays the tip window anchored against the SpreadView only when SpreadView has the focus.
        /// </summary>
        FixedFocusOnly,
        /// <summary>
        /// Displays the tip window anchored against the SpreadView; dynamic updates do not occur when SpreadView has the focus.
        /// </summary>
        FloatingFocusOnly
    };

    /// <summary>
    /// Specifies the RecentItemsFileType enumeration for the Spread control.
    /// <para>Supported by the <see cref="T:FarPoint.Win.Spread.SaveDialog"/> and <see cref="T:FarPoint.Win.Spread.OpenDialog"/> classes.</para>
    /// </summary>
    public enum RecentItemType
    {
        /// <summary>
        /// This item state is Files
        /// </summary>
        Files,
        /// <summary>
        /// This item state is Addresses
        /// </summary>
        Addresses,
        /// <summary>
        /// This item state is Emails
        /// </summary>
        Emails
    }

    /// <summary>
    /// Specifies the regular, bold and italic font styles.
    /// </summary>
    public enum RegularBoldItalicFontStyle
    {
        /// <summary>
        /// No style set.
        /// </summary>
        NotSet,
        /// <summary>
        /// Regular style.
        /// </summary>
        Regular,
        /// <summary>
        /// Bold style.
        /// </summary>
        Bold,
        /// <summary>
        /// Italic style.
        /// </summary>
        Italic,
        /// <summary>
        /// Bold and italic style.
        /// </summary>
        BoldItalic
    }

    /// <summary> 
    /// Specifies the ResetOption enumeration for the Spread control.
    /// </summary>
    public enum ResetOption
    {
        /// <summary>
        /// Specifies not resetting anything. This is the default value.
        /// </summary>
        None,
        /// <summary>
        /// Specifies resetting current sheet.
        /// </summary>
        Current,
        /// <summary>
        /// Specifies resetting all resettable sheets.
        /// </summary>
        All
    };

    /// <summary>
    /// Specifies the ResizeZeroIndicator  enumeration for the Spread control.
    /// </summary>
    public enum ResizeZeroIndicator
    {
        /// <summary>
        /// Specifies the Mouse cursor changes to Left/Right arrows when the mouse cursor moves to the corner of the row/column header. This is the default value.
        /// </summary>
        Default,
        /// <summary>
        /// Specifies the Mouse cursor changes to a user defined shape when the mouse cursor moves to the corner of the row/column header. The zero size row/column bar will turn into a slender line with color defined by SplitBoxColor.
        /// </summary>
        Enhanced
    };

    /// <summary>
    /// Specifies the rich text editing mode.
    /// </summary>
    public enum RichTextEditMode
    {
        /// <summary>
        /// Legacy editing.
        /// </summary>
        Legacy,
        /// <summary>
        /// Rich text editing is on.
        /// </summary>
        On,
        /// <summary>
        /// Not specified.
        /// </summary>
        Unspecified
    }

    /// <summary>
    /// Specifies rows, columns or both.
    /// </summary>
    public enum RowCol
    {
        /// <summary>
        /// Neither rows nor columns.
        /// </summary>
        None,
        /// <summary>
        /// Rows.
        /// </summary>
        Rows,
        /// <summary>
        /// Columns.
        /// </summary>
        Columns,
        /// <summary>
        /// Both rows and columns.
        /// </summary>
        Both
    }

    /// <summary>
    /// Specifies the state of a row selector.
    /// </summary>
    public enum RowSelectorState
    {
        /// <summary>
        /// No state.
        /// </summary>
        None,
        /// <summary>
        /// The row is unused.
        /// </summary>
        Unused,
        /// <summary>
        /// The row is active.
        /// </summary>
        Active,
        /// <summary>
        /// The row is disabled.
        /// </summary>
        Disabled,
        /// <summary>
        /// The row is being edited.
        /// </summary>
        Editing
    }

    /// <summary>
    /// Specifies what is saved to XML.
    /// </summary>
    public enum SaveXMLOptions
    {
        /// <summary>
        /// Saves data and formatting.
        /// </summary>
        All,
        /// <summary>
        /// Saves data only.
        /// </summary>
        DataOnly,
        /// <summary>
        /// Saves data and formatting with style merging.
        /// </summary>
        AllAndStyleMerging
    }

    /// <summary>
    /// Specifies how the control scales.
    /// </summary>
    public enum ScaleMode
    {
        /// <summary>
        /// Scales with zoom and DPI support.
        /// </summary>
        ZoomDpiSupport,
        /// <summary>
        /// No scaling.
        /// </summary>
        None
    }

    /// <summary>
    /// The timeperiod to specify.
    /// </summary>
    public enum TimePeriod
    {
        /// <summary>
        /// The last seven days.
        /// </summary>
        Last7Days,
        /// <summary>
        /// The last month.
        /// </summary>
        LastMonth,
        /// <summary>
        /// The last week.
        /// </summary>
        LastWeek,
        /// <summary>
        /// The next month.
        /// </summary>
        NextMonth,
        /// <summary>
        /// The next week.
        /// </summary>
        NextWeek,
        /// <summary>
        /// The this month.
        /// </summary>
        ThisMonth,
        /// <summary>
        /// The this week.
        /// </summary>
        ThisWeek,
        /// <summary>
        /// The today.
        /// </summary>
        Today,
        /// <summary>
        /// The Tomorrow.
        /// </summary>
        Tomorrow,
        /// <summary>
        /// The yesterday.
        /// </summary>
        Yesterday
    }

    /// <summary>
    /// Specifies the area for which the touch strip is shown.
    /// </summary>
    public enum TouchStripShowingArea
    {
        /// <summary>
        /// The touch strip is shown for a cell.
        /// </summary>
        Cell,
        /// <summary>
        /// The touch strip is shown for a row.
        /// </summary>
        Row,
        /// <summary>
        /// The touch strip is shown for a column.
        /// </summary>
        Column,
        /// <summary>
        /// The touch strip is shown for a shape.
        /// </summary>
        Shape,
        /// <summary>
        /// The touch strip is shown for a chart.
        /// </summary>
        Chart,
        /// <summary>
        /// The touch strip is shown for a note.
        /// </summary>
        Note,
        /// <summary>
        /// The touch strip is shown for a child control.
        /// </summary>
        ChildControl
    }

    /// <summary>
    /// Defines the operator of unary comparision.
    /// </summary>
    public enum UnaryComparisonOperator
    {
        /// <summary>
        /// Indicates the source value is equal to the compare value.
        /// </summary>
        EqualTo,
        /// <summary>
        /// Indicates the source value is not equal to the compare value.
        /// </summary>
        NotEqualTo,
        /// <summary>
        /// Indicates the source value is greater than the compare value.
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Indicates the source value is less than the compare value.
        /// </summary>
        LessThan,
        /// <summary>
        /// Indicates the source value is greater than or equal to the compare value.
        /// </summary>
        GreaterThanOrEqualTo,
        /// <summary>
        /// Indicates the source value is less than or equal to the compare value.
        /// </summary>
        LessThanOrEqualTo,
    }

    /// <summary>
    /// The UnderlineFontStyle enumeration specifies the style of an underline applied to text.
    /// </summary>
    public enum UnderlineFontStyle
    {
        /// <summary>
        /// No style set for Underline.
        /// </summary>
        NotSet, 
        /// <summary>
        /// Normal Underline.
        /// </summary>
        Underline, 
        /// <summary>
        /// None Underline.
        /// </summary>
        None
    }

    /// <summary>
    /// Defines the operator for validation.
    /// </summary>
    public enum ValidateComparisonOperator
    {
        /// <summary>
        /// Indicates comparing if equals.
        /// </summary>
        Equals,
        /// <summary>
        /// Indicates comparing if not equals.
        /// </summary>
        NotEquals,
        /// <summary>
        /// Indicates comparing if greater than.
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Indicates comparing if greater than or equals.
        /// </summary>
        GreaterThanOrEquals,
        /// <summary>
        /// Indicates comparing if less than.
        /// </summary>
        LessThan,
        /// <summary>
        /// Indicates comparing if less than or equals.
        /// </summary>
        LessThanOrEquals,
    }

    /// <summary>
    /// Validation reasons.
    /// </summary>
    [Editor(typeof(ValidateReasonsEditor), typeof(UITypeEditor))]
    [Flags]
    public enum ValidateReasons
    {
        /// <summary>
        /// Validation occurs when cell is validating.
        /// </summary>
        CellValidating = 0x0001,
        /// <summary>
        /// Validation occurs when cell editing is completed.
        /// </summary>
        EndEdit = 0x0002,
        /// <summary>
        /// Validation occurs when cell content is changed, but the action canceled.
        /// </summary>
        CancelEdit = 0x0004,
    }

    /// <summary> 
    /// Specifies what appears in the new cell and original cell,
    /// and whether a check is made to ensure that the numbers are greater than the upper bound and less than the lower bound.
    /// </summary>
    public enum ValueProcessOption
    {
        /// <summary>
        /// Moved or the copied cell's value is empty.
        /// </summary>
        Keep,
        /// <summary>
        /// Moved or the copy cell; the value is cleared.
        /// </summary>
        Clear,
        /// <summary>
        /// Moved or the copied cell; the value is restored to the original value.
        /// </summary>
        Restore,
    }

    /// <summary>
    /// Vertical position in the view port.
    /// </summary>
    public enum VerticalPosition
    {
        /// <summary>
        /// Top.
        /// </summary>
        Top,
        /// <summary>
        /// Center.
        /// </summary>
        Center,
        /// <summary>
        /// Bottom.
        /// </summary>
        Bottom,
        /// <summary>
        /// Nearest between top and bottom.
        /// </summary>
        Nearest,
    }

    /// <summary>
    /// No access modifier is given, so this enum is internal to the assembly. Its members take
    /// implicit values in declaration order. Inserting, removing or reordering a member changes the
    /// value of every member after it, and any integer already stored or cast from this enum would
    /// then map to a different member.
    /// </summary>
    enum tblNameManager
    {
        /// <summary>
        /// Value 0. This is also default(tblNameManager), the value of an unassigned field of this
        /// type.
        /// </summary>
        Name,
        Value,
        RefersTo,
        Scope,
        Comment,
        IsError,
        Source,
        Key,
        /// <summary>
        /// Value 8, the highest member. A new member added after it leaves the values 0 through 8
        /// of the existing members unchanged.
        /// </summary>
        isTable,
    }

    namespace CellType
    {
        /// <summary>
        /// Specifies the CharacterSet for a <see cref="FarPoint.Win.Spread.CellType.TextCellType"/>.
        /// <seealso cref="FarPoint.Win.Spread.InputMapMode"/>
        /// </summary>
        public enum CharacterSet { 
            /// <summary>
            /// No restriction on the value the user can enter.
            /// </summary>
            Ascii, 
            /// <summary>
            /// <para>Restricts the user to entering alphabetic characters.</para>
            /// <para>If the end-user types a non-alphabetic character, warnings are sent.</para>
            /// </summary>
            Alpha,
            /// <summary>
            /// <para>Restricts the user to entering alphanumeric characters.</para>
            /// <para>If the end-user types a non-alphanumeric character, warnings are sent.</para>
            /// </summary>
            AlphaNumeric,
            /// <summary>
            /// <para>Restricts the user to entering numeric characters.</para>
            /// <para>If the end-user types a non-numeric character, warnings are sent.</para>
            /// </summary>
            Numeric, 
            /// <summary>
            /// <para>Restricts the user to entering Hiragana characters.</para>
            /// <para>If the end-user types a non-Hiragana character, warnings are sent.</para>
            /// </summary>
            Hiragana, 
            /// <summary>
            /// <para>Restricts the user to entering Half-Katakana characters.</para>
            /// <para>If the end-user types a non-Half-Katakana character, warnings are sent.</para>
            /// <para>If the end-user types a Katakana character, the Switch to Half-Width warning is sent and the Katakana character is converted to Half-Katakana.</para>
            /// </summary>
            KatakanaHalf, 
            /// <summary>
            /// <para>Restricts the user to entering Katakana characters.</para>
            /// <para>If the end-user types a non-Katakana character, warnings are sent.</para>
            /// <para>If the end-user types a Half-Katakana character, the Switch to Full-Width warning is sent and the Half-Katakana character is converted to Katakana.</para>
            /// </summary>
            Katakana, 
            /// <summary>
            /// Allows the end user to use the Off state of the IME that was set with the ImeMode property to input characters, including Kanji.
            /// </summary>
            KanjiOnly, 
            /// <summary>
            /// Allows the end user to use the ON state of the IME that was set with the ImeMode property to input characters, including Kanji.
            /// </summary>
            KanjiOnlyIME,
            /// <summary>
            /// Allows the end user to use both the Off and ON state of the IME that was set with the ImeMode property to input characters, including Kanji.
            /// </summary>
            AllIME,
        };

        /// <summary>
        /// Defines the style how <see cref="ColorCellType"/> or <see cref="ColorFilterCellType"/> 
        /// renders color.
        /// </summary>
        public enum ColorPickerStyle
        {
            /// <summary>
            /// Color filled in the whole cell.
            /// </summary>
            Fill,
            /// <summary>
            /// Color filled in the whole cell, color name with black text overlap with the color.
            /// </summary>
            FillWithText,
            /// <summary>
            /// Color renders in a box located at the left, and filled in the rest space of the cell.
            /// </summary>
            Boxed,
            /// <summary>
            /// Color renders in a box located at the left, color name with black text overlap at the right of the box.
            /// </summary>
            BoxedWithText
        }

        /// <summary>
        /// Specifies the currency negative format for a EditMoneyCellType.
        /// </summary>
        public enum CurrencyNegativeFormat {
            /// <summary>
            /// Use Local format.
            /// </summary>
            UseRegional = -1,
            /// <summary>
            /// Symbol: "($n)"
            /// </summary>
            ParenthesesSymbolBefore = 0,
            /// <summary>
            /// Symbol: "-$n"
            /// </summary>
            SignSymbolBefore = 1,
            /// <summary>
            /// Symbol: "$-n"
            /// </summary>
            SymbolSignBefore = 2,
            /// <summary>
            /// Symbol: "$n-"
            /// </summary>
            SymbolBeforeSignAfter = 3,
            /// <summary>
            /// Symbol: "(n$)"
            /// </summary>
            ParenthesesSymbolAfter = 4,
            /// <summary>
            /// Symbol: "-n$"
            /// </summary>
            SignBeforeSymbolAfter = 5,
            /// <summary>
            /// Symbol: "n-$"
            /// </summary>
            SignSymbolAfter = 6,
            /// <summary>
            /// Symbol: "n$-"
            /// </summary>
            SymbolSignAfter = 7,
            /// <summary>
            /// Symbol: "-n $"
            /// </summary>
            SignBeforeSpaceSymbolAfter = 8,
            /// <summary>
            /// Symbol: "- $n"
            /// </summary>
            SignSymbolSpaceBefore = 9,
            /// <summary>
            /// Symbol: "n $-"
            /// </summary>
            SpaceSymbolSignAfter = 10,
            /// <summary>
            /// Symbol: "$ n-"
            /// </summary>
            SymbolSpaceBeforeSignAfter = 11,
            /// <summary>
            /// Symbol: "$ -n"
            /// </summary>
            SymbolSpaceSignBefore = 12,
            /// <summary>
            /// Symbol: "$$-n"
            /// </summary>
            SignSpaceSymbolAfter = 13,
            /// <summary>
            /// Symbol: "($n)"
            /// </summary>
            ParenthesesSymbolSpaceBefore = 14,
            /// <summary>
            /// Symbol: "(n $)"
            /// </summary>
            ParenthesesSpaceSymbolAfter = 15
        };

        /// <summary>
        /// Specifies the currency positive format for a EditMoneyCellType.
        /// </summary>
        public enum CurrencyPositiveFormat {
            /// <summary>
            /// Use Local format.
            /// </summary>
            UseRegional = -1,
            /// <summary>
            /// Symbol: "$n"
            /// </summary>
            CurrencySymbolBefore = 0,
            /// <summary>
            /// Symbol: "n$"
            /// </summary>
            CurrencySymbolAfter = 1,
            /// <summary>
            /// Symbol: "$ n"
            /// </summary>
            CurrencySymbolBeforeWithSpace = 2,
            /// <summary>
            /// Symbol: "n $"
            /// </summary>
            CurrencySymbolAfterWithSpace = 3
        };

        /// <summary>
        /// Similar to the <see cref="EditorValue"/> enum.
        /// </summary>
        /// <seealso cref="EditorValue"/>
        public enum DateTimeEditorValue {
            /// <summary>
            /// A string value.
            /// </summary>
            String,
            /// <summary>
            /// A DateTime value.
            /// </summary>
            DateTime,
            /// <summary>
            /// A DateTime value.
            /// </summary>
            DateSerial
        };

        /// <summary>
        /// A general kind of formats.
        /// </summary>
        public enum DateTimeFormat
        {
            /// <summary>
            /// Use short date format.
            /// </summary>
            ShortDate,
            /// <summary>
            /// Use long date format.
            /// </summary>
            LongDate,
            /// <summary>
            /// Use short date format with time.
            /// </summary>
            ShortDateWithTime,
            /// <summary>
            /// Use long date format with time.
            /// </summary>
            LongDateWithTime,
            /// <summary>
            /// Use time format only.
            /// </summary>
            TimeOnly,
            /// <summary>
            /// Use user defined format.
            /// </summary>
            UserDefined
        }

        /// <summary>
        /// Defines behavior when the cell get focused. It describes how cell editor
        /// get focused.
        /// </summary>
        public enum EditorFocusCursorPosition
        {
            /// <summary>
            /// Indicates let the parent to decide how the editor get focus.
            /// </summary>
            Inherit,
            /// <summary>
            /// Indicates focus to the location where mouse event occurred.
            /// </summary>
            MouseLocation,
            /// <summary>
            /// Indicates focus to the first input position.
            /// </summary>
            FirstInputPosition,
            /// <summary>
            /// Indicates focus at the end of the editor.
            /// </summary>
            End,
            /// <summary>
            /// Indicates focus to the whole editor content, just like call Editor.SelectAll the
            /// <see cref="SubEditorOpeningEventHandler"/>
            /// </summary>
            SelectAll
        }

        /// <summary>
        /// Defines formating in <see cref="TypeComboBox" />.
        /// </summary>
        public enum EditorValue
        {
            /// <summary>
            /// Indicates in the form of string, in another is Text.
            /// </summary>
            String,
            /// <summary>
            /// Indicates in the form of int, in another is SelectedIndex.
            /// </summary>
            Index,
            /// <summary>
            /// Indicates in the form of object, in another is SelectedItem.
            /// </summary>
            ItemData,
        }

        /// <summary>
        /// Defines options when right-clicks on filter bar cells. 
        /// </summary>
        public enum FilterBarContextMenuType
        {
            /// <summary>
            /// Indicates supporting color filtering.
            /// </summary>
            Color,
            /// <summary>
            /// Indicates supporting numeric filtering.
            /// </summary>
            Number,
            /// <summary>
            /// Indicates supporting dataTime filtering.
            /// </summary>
            DateTime,
            /// <summary>
            /// Indicates supporting text filtering.
            /// </summary>
            Text
        }

        /// <summary>
        /// Defines the denominator in fraction of the Numeric Cell. A denominator is the number below the fraction line.
        /// </summary>
        public enum FractionDenominatorPrecision
        {
            /// <summary>
            /// If the value is empty, denominator is 4. Otherwise, it is the denominator closest to value from the option list.
            /// </summary>
            Auto,
            /// <summary>
            /// The denominator is set to 2.
            /// </summary>
            Halves,
            /// <summary>
            /// The denominator is set to 4.
            /// </summary>
            Quarters,
            /// <summary>
            /// The denominator is set to 8.
            /// </summary>
            Eighths,
            /// <summary>
            /// The denominator is set to 16.
            /// </summary>
            Sixteenths,
            /// <summary>
            /// Denominator is set to 32.
            /// </summary>
            ThirtySeconds,
            /// <summary>
            /// The denominator is set to 64.
            /// </summary>
            SixtyFourths,
            /// <summary>
            /// The denominator is set to 10.
            /// </summary>
            Tenths,
            /// <summary>
            /// The denominator is set to 100
            /// </summary>
            Hundredths,
            /// <summary>
            /// The denominator is set to 1000.
            /// </summary>
            Thousandths,
            /// <summary>
            /// Use FractionDenominator.
            /// </summary>
            Custom
        }
    }
}
