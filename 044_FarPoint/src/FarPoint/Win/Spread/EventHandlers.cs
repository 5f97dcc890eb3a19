using System;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the method that will handle item events.
    /// </summary>
    public delegate void ItemEventHandler(object sender, ItemEventArgs e);

    /// <summary>
    /// Represents the method that will handle the LeaveCell event of the spread.
    /// </summary>
    public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);

    /// <summary>
    /// Represents the method that will handle the LeftChange event of the spread.
    /// </summary>
    public delegate void LeftChangeEventHandler(object sender, LeftChangeEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PreviewRowFetch event of the spread.
    /// </summary>
    public delegate void PreviewRowFetchEventHandler(object sender, PreviewRowFetchEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="NamedStyleCollectionEventType"/> event.
    /// </summary>
    /// <param name="sender">The object.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void NamedStyleCollectionEventHandler(object sender, NamedStyleCollectionEventArgs e);

    /// <summary>
    /// Handles the <see cref="FarPoint.Win.Spread.RalraNo.Note"/> event.
    /// </summary>
    public delegate void NoteEventHandler(object sender, NoteEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PaintGrayArea event of the spread.
    /// </summary>
    public delegate void PaintGrayAreaEventHandler(object sender, PaintGrayAreaEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PaintGroupBarBackground event of the spread.
    /// </summary>
    public delegate void PaintGroupBarBackgroundEventHandler(object sender, PaintGroupBarBackgroundEventArgs e);

    /// <summary>
    /// Represents the method that will handle the event that occurs when to paint the TabStrip object's buttons.
    /// </summary>
    public delegate void PaintTabStripButtonEventHandler(object sender, PaintTabStripButtonEventArgs e);

    /// <summary>
    /// Represents the method that will handle the event when the background of the tab strip is painted.
    /// </summary>
    public delegate void PaintTabStripEventHandler(object sender, PaintTabStripEventArgs e);

    /// <summary>
    /// Represents the method that will handle the event when the tab of the tab strip is painted.
    /// </summary>
    public delegate void PaintTabStripTabEventHandler(object sender, PaintTabStripTabEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintAbort event of the spread sheet.
    /// </summary>
    public delegate void PrintAbortEventHandler(object sender, PrintAbortEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintBackground event of the spread sheet.
    /// </summary>
    public delegate void PrintBackgroundEventHandler(object sender, PrintBackgroundEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintCancelled event of the spread sheet.
    /// </summary>
    public delegate void PrintCancelledEventHandler(object sender, PrintCancelledEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintDocument event of the spread sheet.
    /// </summary>
    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintHeaderFooter event of the spread sheet.
    /// </summary>
    public delegate void PrintHeaderFooterAreaEventHandler(object sender, PrintHeaderFooterAreaEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PrintMessageBox event of the spread sheet.
    /// </summary>
    public delegate void PrintMessageBoxEventHandler(object sender, PrintMessageBoxEventArgs e);

    /// <summary>
    /// Represents the method that will handle the event that occurs when the preview is shown.
    /// </summary>
    public delegate void PrintPreviewShowingEventHandler(object sender, PrintPreviewShowingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PropertyTrackChanged event of the spread sheet.
    /// </summary>
    public delegate void PropertyTrackChangedEventHandler(object sender, PropertyTrackChangedEventArgs e);

    /// <summary>
    /// Receives query value event notifications.
    /// </summary>
    public delegate void QueryValueHandler(object sender, QueryValueEventArgs arg);

    /// <summary>
    /// Represents the method that will handle range group model events.
    /// </summary>
    public delegate void RangeGroupModelEventHandler(object sender, RangeGroupModelEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RangeGroupStateChanged event of the spread.
    /// </summary>
    public delegate void RangeGroupStateChangedEventHandler(object sender, RangeGroupStateChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RangeGroupStateChanging event of the spread.
    /// </summary>
    public delegate void RangeGroupStateChangingEventHandler(object sender, RangeGroupStateChangingEventArgs e);

    /// <summary>
    /// Represents the method that will handle recent items events.
    /// </summary>
    public delegate void RecentItemsEventHandler<T>(object sender, RecentItemsEventArgs<T> e);

    /// <summary>
    /// Represents the method that will handle the ReloadSheetCellRange event of the spread sheet.
    /// </summary>
    public delegate void ReloadSheetCellRangeEventHandler(object sender, ReloadSheetCellRangeFormulaEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowErrorTextChanged event of the spread sheet
    /// </summary>
    public delegate void RowErrorTextEventHandler(object sender, RowErrorTextChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowHeightChanged event of the spread sheet
    /// </summary>
    public delegate void RowHeightChangedEventHandler(object sender, RowHeightChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowHeightChanging event of the spread sheet.
    /// </summary>
    public delegate void RowHeightChangingEventHandler(object sender, RowHeightChangingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the RowViewportHeightChanged event of the spread.
    /// </summary>
    public delegate void RowViewportHeightChangedEventHandler(object sender, RowViewportHeightChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the ScrollTipFetch event of the spread.
    /// </summary>
    public delegate void ScrollTipFetchEventHandler(object sender, ScrollTipFetchEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="FarPoint.Win.Spread.RalraNo.SelectionChanged"/> event.
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SelectionChanging event of the spread.
    /// </summary>
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SheetDragMoved event of the spread.
    /// </summary>
    public delegate void SheetDragMovedEventHandler(object sender, SheetDragMovedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SheetDragMoving event of the spread.
    /// </summary>
    public delegate void SheetDragMovingEventHandler(object sender, SheetDragMovingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SheetTabClick event of the spread.
    /// </summary>
    public delegate void SheetTabClickEventHandler(object sender, SheetTabClickEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SheetTabDoubleClick event of the spread.
    /// </summary>
    public delegate void SheetTabDoubleClickEventHandler(object sender, SheetTabDoubleClickEventArgs e);

    /// <summary>
    /// Represents the method that will handle SheetView event of the spread.
    /// </summary>
    public delegate void SheetViewEventHandler(object sender, SheetViewEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SheetViewPropertyChange event of the SpreadSheet.
    /// </summary>
    public delegate void SheetViewPropertyChangeEventHandler(object sender, SheetViewPropertyChangeEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="FarPoint.Win.Spread.RalraNo.Sorted"/> event.
    /// </summary>
    public delegate void SortedEventHandler(object sender, SortedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the <see cref="FarPoint.Win.Spread.RalraNo.Sorting"/> event.
    /// </summary>
    public delegate void SortingEventHandler(object sender, SortingEventArgs e);

    /// <summary>
    /// Sparkline model event notifier.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">Arguments.</param>
    [Serializable]
    public delegate void SparklineModelEventHandler(object sender, SparklineModelUpdateEventArgs e);

    /// <summary>
    /// Represents the method that will handle sticky note events.
    /// </summary>
    public delegate void StickyNoteEventHandler(object sender, StickyNoteEventArgs e);
    /// <summary>
    /// Represents the method that will handle <see cref="FarPoint.Win.Spread.StyleContainer.StyleContainerChanged"/> event.
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void StyleContainerEventHandler(object sender, StyleContainerEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SubEditorClosed event of the spread.
    /// </summary>
    public delegate void SubEditorClosedEventHandler(object sender, SubEditorClosedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SubEditorOpening event of the spread.
    /// </summary>
    public delegate void SubEditorOpeningEventHandler(object sender, SubEditorOpeningEventArgs e);

    /// <summary>
    /// Represents the method that will handle the TablePropertyChanged event of the spread sheet.
    /// </summary>
    [Serializable]
    public delegate void TablePropertyChangedEventHandler(object sender, TablePropertyChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the TablePropertyChanging event of the spread sheet.
    /// </summary>
    public delegate void TablePropertyChangingEventHandler(object sender, TablePropertyChangingEventArgs e);

    /// <summary>
    /// Represents the method that will handle the TextTipFetch event of the spread.
    /// </summary>
    public delegate void TextTipFetchEventHandler(object sender, TextTipFetchEventArgs e);

    /// <summary>
    /// Represents the method that will handle the TopChange event of the spread.
    /// </summary>
    public delegate void TopChangeEventHandler(object sender, TopChangeEventArgs e);

    /// <summary>
    /// Represents the method that will handle the UserFormulaEntered event of the spread.
    /// </summary>
    public delegate void UserFormulaEnteredEventHandler(object sender, UserFormulaEnteredEventArgs e);
    /// <summary>
    /// Represents the method that will handle the UserZooming event of the spread.
    /// </summary>
    public delegate void UserZoomingEventHandler(object sender, ZoomEventArgs e);

    namespace CellType
    {
        /// <summary>
        /// Represents the method that will handle the event that occurs when the selection of the filter bar drop-down is changing.
        /// </summary>
        public delegate void FilterBarDropDownSelectionChangingEventHandler(object sender, FilterBarDropDownSelectionChangingEventArgs e);
    }
}
