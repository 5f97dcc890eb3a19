/*
 * Rebuilds a sheet from a SerializationInfo. The first entry read goes into zoomLevel and acts as
 * a format version: the comparisons against it below decide which groups of keys are read, and
 * payloads too old to have a group fall back to new default grid lines, styles and models. The
 * worksheet is attached as soon as the sheet name is known. The active cell, split counts, zoom,
 * tab colour, frozen line options and data validations are written into that worksheet rather than
 * kept in fields. Reads wrapped in a try are optional, while any other missing key makes
 * SerializationInfo throw and ends construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using FarPoint.PluginCalendar.WinForms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DataValidation;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.ModelTable;
using FarPoint.Win.Spread.TableProperties;
using FarPoint.Win.Spread.UndoRedoActions;
using GrapeCity.CalcEngine;
using GrapeCity.Core.Charts;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Drawing;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        #region constructors

        #region Serialization
        /// <summary>
        /// Runs as the ISerializable deserialization constructor, so fields are filled straight
        /// from named entries; a property is used only where the code below calls one. Writing a
        /// new key in the matching GetObjectData without a version gate here would break loading of
        /// older payloads, so every new key needs a version check.
        /// </summary>
        protected SheetView(SerializationInfo info, StreamingContext context)
        {
            // Set before any entry is read; this constructor does not change it again.
            this.isFreezing = true;

            // zoomLevel holds the value of the "SheetView_saveVersion" entry and is only compared
            // against thresholds below. For example, a value of 6 passes the ">= 6" checks but
            // skips every "> 6" block, which is why many fields get defaults further down.
            zoomLevel = info.GetInt32("SheetView_saveVersion");
            // The name is read before the worksheet is attached because it is passed to
            // AttachWorksheet2; the worksheet must exist before the active cell, split counts and
            // adapter writes further down.
            sheetName = (string)info.GetValue("name", typeof(string));
            //data model
            AttachWorksheet2(ref worksheet, false, sheetName);
            dataModelCore = (ISheetDataModel)info.GetValue("dataModel", typeof(ISheetDataModel));
            // Both grouping entries share one try, so if "allowGroup" is missing,
            // "maxGroupingLevel" is not read either and both fields keep their initial values.
            try
            {
                allowGroup = info.GetBoolean("allowGroup");
                defaultGroupLevel = (int)info.GetValue("maxGroupingLevel", typeof(int));
            }
            catch (SerializationException)
            { }
            try
            {
                // The "displayFormulas" entry is stored in isSaved; when the key is absent the
                // field is left as initialised.
                this.isSaved = info.GetBoolean("displayFormulas");
            }
            catch (SerializationException)
            { }
            // Format 6 and later carry the sheet corner models; a missing key leaves that one and
            // every later key in the block unread.
            if (zoomLevel >= 0x00000006)
            {
                try
                {
                    // The corner data, span and style models come from entries prefixed
                    // "sheetCorner"; FilterStyleModel is set through its property, the other two
                    // through fields.
                    this.cornerModel = (ISheetDataModel)info.GetValue("sheetCornerDataModel", typeof(ISheetDataModel));
                    this.extraSpanModelD = (ISheetSpanModel)info.GetValue("sheetCornerSpanModel", typeof(ISheetSpanModel));
                    this.FilterStyleModel = (ISheetStyleModel)info.GetValue("sheetCornerStyleModel", typeof(ISheetStyleModel));
                    this.allowTableCorner = info.GetBoolean("allowTableCorner");
                }
                catch (SerializationException)
                { }
            }
            rowHeaderModel = (ISheetDataModel)info.GetValue("rowHeaderDataModel", typeof(ISheetDataModel));
            columnHeaderModel = (ISheetDataModel)info.GetValue("columnHeaderDataModel", typeof(ISheetDataModel));
            // "> 6" means format 7 or later; column footer models, grid lines, fonts and group
            // footers all share this threshold.
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterDataModel = (ISheetDataModel)info.GetValue("columnFooterDataModel", typeof(ISheetDataModel));
            }
            if (zoomLevel > 0x00000006)
            {
                // Group footers are only read when the saved flag is true; otherwise groupFooters
                // keeps whatever value it was initialised with.
                bool saveDefaultGroupFooter = info.GetBoolean("saveDefaultGroupFooter");
                if (saveDefaultGroupFooter)
                {
                    this.groupFooters = (DefaultGroupFooterCollection)info.GetValue("defaultGroupFooter", typeof(DefaultGroupFooterCollection));
                }
            }

            //style model
            rowHeaderStyleModel = (ISheetStyleModel)info.GetValue("rowHeaderStyleModel", typeof(ISheetStyleModel));
            // Row and column header style models are read for every format, so these keys must
            // exist in any payload.
            columnHeaderStyleModel = (ISheetStyleModel)info.GetValue("columnHeaderStyleModel", typeof(ISheetStyleModel));
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterStyleModel = (ISheetStyleModel)info.GetValue("columnFooterStyleModel", typeof(ISheetStyleModel));
            }

            //axis model
            rowAxis = (ISheetAxisModel)info.GetValue("rowAxisModel", typeof(ISheetAxisModel));
            // Four axis models are read: data rows, data columns, the row header's columns and the
            // column header's rows, each from its own key.
            columnAxis = (ISheetAxisModel)info.GetValue("columnAxisModel", typeof(ISheetAxisModel));
            rowHeaderAxisModel = (ISheetAxisModel)info.GetValue("rowHeaderColumnAxisModel", typeof(ISheetAxisModel));
            columnAxisModel = (ISheetAxisModel)info.GetValue("columnHeaderRowAxisModel", typeof(ISheetAxisModel));
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterAxisModel = (ISheetAxisModel)info.GetValue("columnFooterRowAxisModel", typeof(ISheetAxisModel));
            }
            //selection model
            selectionModel = (ISheetSelectionModel)info.GetValue("selectionModel", typeof(ISheetSelectionModel));

            //span model
            spanModel = (ISheetSpanModel)info.GetValue("spanModel", typeof(ISheetSpanModel));
            rowHeaderSpanModel = (ISheetSpanModel)info.GetValue("rowHeaderSpanModel", typeof(ISheetSpanModel));
            this.columnHeaderSpanModel = (ISheetSpanModel)info.GetValue("columnHeaderSpanModel", typeof(ISheetSpanModel));
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterSpanModel = (ISheetSpanModel)info.GetValue("columnFooterSpanModel", typeof(ISheetSpanModel));
            }

            #region Active Cell
            // The active cell is read as two integers and applied to the worksheet view, not
            // stored in a field.
            int activeRow = info.GetInt32("activeRow");
            int activeColumn = info.GetInt32("activeColumn");
            ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SetActiveCell(activeRow, activeColumn, false, false);
            #endregion

            #region Frozen Rows and Columns
            ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow = info.GetInt32("frozenRowCount");
            ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitColumn = info.GetInt32("frozenColumnCount");
            #endregion
            // This threshold is the DefaultMinRowHeight constant; the background image and its
            // layout are read only when zoomLevel reaches it.
            if (zoomLevel >= DefaultMinRowHeight)
            {
                try
                {
                    // The image goes through SetBackgroundImage rather than a field; a missing
                    // image entry skips only this call, because the layout has its own try.
                    SetBackgroundImage((Image)info.GetValue("backgroundImage", typeof(Image)));
                }
                catch (SerializationException)
                { }
                try
                {
                    this.backgroundImageLayout = (SheetView.ImageLayout)info.GetValue("backgroundImageLayout", typeof(SheetView.ImageLayout));
                }
                catch (SerializationException)
                { }
            }
            // Trailing frozen row and column counts exist from format 4; if the row key is
            // missing, the column key is skipped too.
            if (zoomLevel >= 0x00000004)
            {
                try
                {
                    this.frozenTrailingRowCount = info.GetInt32("frozenTrailingRowCount");
                    this.frozenTrailingColumnCount = info.GetInt32("frozenTrailingColumnCount");
                }
                catch (SerializationException)
                { }
            }
            // Format 5 adds zero display, written to the worksheet view, and the visual style; the
            // two share one try.
            if (zoomLevel >= 0x00000005)
            {
                try
                {
                    ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayZeros = info.GetBoolean("displayZero");
                    visualStyle = (VisualStyles)info.GetValue("visualStyles", typeof(VisualStyles));
                }
                catch (SerializationException)
                { }
            }
            // Colors, selection style and corner grid lines are read unconditionally; a payload
            // missing any of these keys cannot be loaded.
            this.backColor = (Color)info.GetValue("grayAreaBackColor", typeof(Color));
            selectionBackColor = (Color)info.GetValue("selBackColor", typeof(Color));
            selectionForeColor = (Color)info.GetValue("selForeColor", typeof(Color));
            selectionStyle = (SelectionStyles)info.GetValue("selectionStyle", typeof(SelectionStyles));
            lockBackColor = (Color)info.GetValue("lockBackColor", typeof(Color));
            this.lockForeColor = (Color)info.GetValue("lockForeColor", typeof(Color));
            horizontalGridLine = (GridLine)info.GetValue("cornerHorizontalGridLine", typeof(GridLine));
            cornerVerticalGridLine = (GridLine)info.GetValue("cornerVerticalGridLine", typeof(GridLine));
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterCornerHorizontalLine = (GridLine)info.GetValue("footerCornerHorizontalGridLine", typeof(GridLine));
                this.columnFooterCornerVerticalLine = (GridLine)info.GetValue("footerCornerVerticalGridLine", typeof(GridLine));
            }
            // Older formats have no footer corner lines, so both fall back to raised lines; a null
            // deserialized value is replaced the same way.
            if (this.columnFooterCornerVerticalLine == null) this.columnFooterCornerVerticalLine = new GridLine(GridLineType.Raised);
            if (this.columnFooterCornerHorizontalLine == null) this.columnFooterCornerHorizontalLine = new GridLine(GridLineType.Raised);
            frozenHorizontalGridLine = (GridLine)info.GetValue("rowHeaderHorizontalGridLine", typeof(GridLine));
            this.frozenVerticalGridLine = (GridLine)info.GetValue("rowHeaderVerticalGridLine", typeof(GridLine));
            columnHeaderHorizontalGridLine = (GridLine)info.GetValue("columnHeaderHorizontalGridLine", typeof(GridLine));
            columnHeaderVerticalGridLine = (GridLine)info.GetValue("columnHeaderVerticalGridLine", typeof(GridLine));
            if (zoomLevel > 0x00000006)
            {
                this.columnFooterHorizontalGridLine = (GridLine)info.GetValue("columnFooterHorizontalGridLine", typeof(GridLine));
                this.columnFooterVerticalGridLine = (GridLine)info.GetValue("columnFooterVerticalGridLine", typeof(GridLine));
                // Null-cell colors and fonts, lock font and selection font are read only for
                // format 7 and later; older payloads keep the fields' initial values.
                this.nullBackColor = (Color)info.GetValue("nullBackColor", typeof(Color));
                this.nullForeColor = (Color)info.GetValue("nullForeColor", typeof(Color));
                this.nullFont = (Font)info.GetValue("nullFont", typeof(Font));
                this.lockFont = (Font)info.GetValue("lockFont", typeof(Font));
                this.selectionFont = (Font)info.GetValue("selectionFont", typeof(Font));
            }
            // Footer grid lines get the same raised default as the footer corner lines when absent
            // or null.
            if (this.columnFooterHorizontalGridLine == null) this.columnFooterHorizontalGridLine = new GridLine(GridLineType.Raised);
            if (this.columnFooterVerticalGridLine == null) this.columnFooterVerticalGridLine = new GridLine(GridLineType.Raised);
            // The "horizontalGridLine" entry goes into columnGridLine and "verticalGridLine" into
            // gridLine.
            columnGridLine = (GridLine)info.GetValue("horizontalGridLine", typeof(GridLine));
            this.gridLine = (GridLine)info.GetValue("verticalGridLine", typeof(GridLine));
            // The "protect" entry is stored in isCellTypeDirty.
            isCellTypeDirty = info.GetBoolean("protect");
            // Diagonal line support is read only when zoomLevel is above 12, that is format 13 or
            // later.
            if (zoomLevel > 0x0000000C)
            {
                this.enableDiagonalLine = info.GetBoolean("enableDiagonalLine");
            }

            // The "restrictCols" and "restrictRows" entries fill hasPendingConditionalFormats and
            // isSelectionLocked respectively.
            hasPendingConditionalFormats = info.GetBoolean("restrictCols");
            this.isSelectionLocked = info.GetBoolean("restrictRows");
            this.tag = info.GetValue("tag", typeof(Object));
            columnHeaderRows = info.GetInt32("startingRowNumber");
            rowHeaderColumns = info.GetInt32("startingColumnNumber");
            rowHeaderAutoText = (HeaderAutoText)info.GetValue("rowHeaderAutoText", typeof(HeaderAutoText));
            this.columnHeaderAutoText = (HeaderAutoText)info.GetValue("columnHeaderAutoText", typeof(HeaderAutoText));
            rowHeaderAutoTextIndex = info.GetInt32("rowHeaderAutoTextIndex");
            ((SubWorksheetAdapter)(object)worksheet.Adapter).AutoTextIndex = info.GetInt32("columnHeaderAutoTextIndex");
            // The print settings are tied to the sheet's Worksheet right after loading, so later
            // code can reach the sheet through them.
            this.printInfo = (PrintInfo)info.GetValue("printInfo", typeof(PrintInfo));
            this.printInfo.AttachSheet(Worksheet, true);
            // Row and column index maps and their view index maps are four separate sparse arrays;
            // the view arrays are checked further down to set isStateChanged.
            rowLayout = (SparseArray2)info.GetValue("rowIndexes", typeof(SparseArray2));
            columnLayout = (SparseArray2)info.GetValue("columnIndexes", typeof(SparseArray2));

            this.rowAxisState = (SparseArray2)info.GetValue("rowViewIndexes", typeof(SparseArray2));
            this.columnAxisState = (SparseArray2)info.GetValue("columnViewIndexes", typeof(SparseArray2));
            this.dataAutoCellTypes = info.GetBoolean("dataAutoCellTypes");
            dataAutoHeadings = info.GetBoolean("dataAutoHeadings");
            dataAutoSizeColumns = info.GetBoolean("dataAutoSizeColumns");
            this.rowFlags = (SparseArray2)info.GetValue("rowState", typeof(SparseArray2));
            operationMode = (OperationMode)info.GetValue("operationMode", typeof(OperationMode));
            // Format 6 added the allow-add-new flag, written to the worksheet's data manager cast
            // to CustomDataManager.
            if (zoomLevel >= 0x00000006)
            {
                ((CustomDataManager)(object)((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager).DataAddNewInternal = info.GetBoolean("allowAddNew");
            }

            if (zoomLevel > 0x00000006)
            {
                this.groupFooterVisible = info.GetBoolean("groupFooterVisible");
            }

            if (zoomLevel > 0x00000006)
            {
                this.groupBarInfo = (GroupBarInfo)info.GetValue("groupBarInfo", typeof(GroupBarInfo));
            }

            // A group bar is always present after loading: payloads before format 7, or a null
            // saved value, get a new one through the GroupBarInfo property.
            if (this.groupBarInfo == null)
            {
                GroupBarInfo = new GroupBarInfo();
            }
            // Format 9 and later carry the filter bar, its grid lines, the auto filter mode, the
            // filter bar header style and the conditional formatting model.
            if (zoomLevel > 0x00000008)
            {
                this.FilterBar = (FilterBar)info.GetValue("filterBar", typeof(FilterBar));
                this.filterBarHeaderHorizontalGridLine = (GridLine)info.GetValue("filterBarHeaderHorizontalGridLine", typeof(GridLine));
                this.filterBarHeaderVerticalGridLine = (GridLine)info.GetValue("filterBarHeaderVerticalGridLine", typeof(GridLine));
                this.filterBarHorizontalGridLine = (GridLine)info.GetValue("filterBarHorizontalGridLine", typeof(GridLine));
                this.filterBarVerticalGridLine = (GridLine)info.GetValue("filterBarVerticalGridLine", typeof(GridLine));

                this.autoFilterMode = (AutoFilterMode)info.GetValue("autoFilterMode", typeof(AutoFilterMode));
                NamedStyle temp = (NamedStyle)info.GetValue("filterBarHeaderStyle", typeof(NamedStyle));
                // A saved SheetNamedStyle is reused and re-owned by this sheet; any other
                // NamedStyle is wrapped in a new SheetNamedStyle built from its name, parent and
                // itself, and is stored in defaultCellStyle.
                if (temp is SheetNamedStyle)
                {
                    defaultCellStyle = (SheetNamedStyle)temp;
                    defaultCellStyle.OwnerSheet = this;
                }
                else
                    this.defaultCellStyle = new SheetNamedStyle(this, temp.Name, temp.Parent, temp);

                conditionalFormattingModel = (IConditionalFormattingModel)info.GetValue("cfModel", typeof(IConditionalFormattingModel));
            }

            // The enhanced filter sorting mode is read only when zoomLevel is strictly above
            // DefaultMinRowHeight, one format later than the background image.
            if (zoomLevel > DefaultMinRowHeight)
            {
                this.enhancedFilterSortingMode = (EnhancedFilterSortingMode)info.GetValue("enhancedFilterSortingMode", typeof(EnhancedFilterSortingMode));
            }
            // Each filter bar grid line falls back to a raised line when the payload predates
            // format 9 or stored null.
            if(filterBarHeaderHorizontalGridLine == null)
                filterBarHeaderHorizontalGridLine = new GridLine(GridLineType.Raised);
            if(filterBarHeaderVerticalGridLine == null)
                filterBarHeaderVerticalGridLine = new GridLine(GridLineType.Raised);
            if(filterBarHorizontalGridLine == null)
                filterBarHorizontalGridLine = new GridLine(GridLineType.Raised);
            if(filterBarVerticalGridLine == null)
                filterBarVerticalGridLine = new GridLine(GridLineType.Raised);
            // conditionalFormatting is created empty when not already set; this is independent of
            // the conditionalFormattingModel read above.
            if (conditionalFormatting == null)
                conditionalFormatting = new ConditionalFormattingModel();
            if (zoomLevel > 0x00000006)
            {
                this.scrollingContent = (ScrollingContentInfo)info.GetValue("scrollingContentInfo", typeof(ScrollingContentInfo));
            }

            if (zoomLevel > 0x00000006)
            {
                this.previewRowInfo = (PreviewRowInfo)info.GetValue("previewRowInfo", typeof(PreviewRowInfo));
            }

            // The "showRowSelector" flag fills isHeaderShown and the selector index fills
            // dragStartColumn.
            if (zoomLevel > 0x00000006)
            {
                isHeaderShown = info.GetBoolean("showRowSelector");
                this.dragStartColumn = info.GetInt32("rowHeaderSelectorIndex");
            }

            // The editing row selector flag (format 13 and later) is stored in isScrollPending.
            if (zoomLevel > 0x0000000C)
            {
                this.isScrollPending = info.GetBoolean("showEditingRowSelector");
            }
            // Format 14 adds the enhanced sort context menu flag, sort info (set through its
            // property) and the sort mode.
            if (zoomLevel >= 0x0000000E)
            {
                this.autoSortContextMenu = info.GetBoolean("AutoSortEnhancedContextMenu");
                EnhancedSortInfo = (EnhancedSortInfo)info.GetValue("SortInfo", typeof(EnhancedSortInfo));
                this.autoSortMode = (SortingMode)info.GetValue("AutoSortEnhancedMode", typeof(SortingMode));
            }

            // The sheet view type is applied through the View property from format 15 on.
            if (zoomLevel >= 0x0000000F)
            {
                this.View = (SheetViewType)info.GetValue("View", typeof(SheetViewType));

            }

            // The sheet corner style is read for every format and is stored in footerCellStyle,
            // using the same reuse-or-wrap rule as the filter bar header style.
            NamedStyle tmpNamedStyle = (NamedStyle)info.GetValue("sheetCornerStyle", typeof(NamedStyle));
            if (tmpNamedStyle is SheetNamedStyle)
            {
                this.footerCellStyle = (SheetNamedStyle)tmpNamedStyle;
                this.footerCellStyle.OwnerSheet = this;
            }
            else
            {
                this.footerCellStyle = new SheetNamedStyle(this, tmpNamedStyle.Name, tmpNamedStyle.Parent, tmpNamedStyle);
            }

            // Starts as null so that formats up to 6, which lack the key, fall through to the
            // default below.
            NamedStyle defaultColumnFooterStyle = null;
            if (zoomLevel > 0x00000006)
                defaultColumnFooterStyle = (NamedStyle)info.GetValue("columnFooterSheetCornerStyle", typeof(NamedStyle));
            // A saved SheetNamedStyle is adopted directly; a plain NamedStyle is wrapped; a null
            // leaves cachedCellStyle unset.
            if (defaultColumnFooterStyle is SheetNamedStyle)
            {
                cachedCellStyle = (SheetNamedStyle)defaultColumnFooterStyle;
                cachedCellStyle.OwnerSheet = this;
            }
            else if (defaultColumnFooterStyle != null)
                cachedCellStyle = new SheetNamedStyle(this, defaultColumnFooterStyle.Name, defaultColumnFooterStyle.Parent, defaultColumnFooterStyle);

            // When nothing usable was saved, the footer corner style is a new style named after
            // the skin corner footer default.
            if (cachedCellStyle == null)
                cachedCellStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinCornerFooterStyle.Name);
            // Zoom is stored as a float and written straight to the worksheet.
            worksheet.ZoomFactor = info.GetSingle("zoomFactor");
            autoSortIndex = info.GetInt32("columnHeaderAutoSortIndex");

            // Version 0 saved the auto sort and indicator lists as BitArrays. They are converted
            // to SparseArray2 of boxed bools with the same length. For example, a BitArray of 3
            // bits becomes a 3-item array of true or false. An empty BitArray skips the copy and
            // gives an empty SparseArray2.
            if (zoomLevel == 0x00000000)
            {
                // Load BitArray serializations of autosort and indicator lists
                BitArray allowAutoSortBitArray = (BitArray)info.GetValue("allowAutoSort", typeof(BitArray));
                // A null BitArray leaves allowAutoSort unassigned rather than creating an empty
                // array.
                if (allowAutoSortBitArray != null)
                {
                    object[] bitArrayItems = new object[allowAutoSortBitArray.Length];
                    if (allowAutoSortBitArray.Length > 0)
                    {
                        for (int i = 0; i < allowAutoSortBitArray.Length; i++) bitArrayItems[i] = allowAutoSortBitArray[i];
                    }
                    allowAutoSort = new SparseArray2(allowAutoSortBitArray.Length, bitArrayItems);
                }
                BitArray indicatorBitArray = (BitArray)info.GetValue("showIndicator", typeof(BitArray));
                if (indicatorBitArray != null)
                {
                    object[] bitArrayItems = new object[indicatorBitArray.Length];
                    if (indicatorBitArray.Length > 0)
                    {
                        for (int i = 0; i < indicatorBitArray.Length; i++) bitArrayItems[i] = indicatorBitArray[i];
                    }
                    // The converted "showIndicator" list is stored in columnIndexBackup.
                    columnIndexBackup = new SparseArray2(indicatorBitArray.Length, bitArrayItems);
                }
            }
            else
            {
                // Formats after 0 store both lists directly as SparseArray2.
                this.allowAutoSort = (SparseArray2)info.GetValue("allowAutoSort", typeof(SparseArray2));
                this.columnIndexBackup = (SparseArray2)info.GetValue("showIndicator", typeof(SparseArray2));
            }
            // From format 7, frozen-row auto sort is applied through SetFrozenRowsAutoSort with a
            // second argument of false, and the trailing-frozen-rows flag is stored in
            // allowFilter.
            if (zoomLevel >= 0x00000007)
            {
                SetFrozenRowsAutoSort(info.GetBoolean("autoSortFrozenRows"), false);
                this.allowFilter = info.GetBoolean("autoSortTrailingFrozenRows");
            }
            // Format 1 is handled apart from format 2 and later: it has no row filter. A failure
            // at any key sets autoFilterIndex to -1, but containers already read before the
            // failing key stay assigned.
            if (zoomLevel == 0x00000001)
            {
                try
                {
                    autoFilterIndex = info.GetInt32("columnHeaderAutoFilterIndex");
                    shapesContainer = (SpreadShapesContainer)info.GetValue("drawingContainer", typeof(SpreadShapesContainer));
                    notesContainer = (SpreadNotesContainer)info.GetValue("noteContainer", typeof(SpreadNotesContainer));
                    childControlContainer = (SpreadChildControlContainer)info.GetValue("controlContainer", typeof(SpreadChildControlContainer));

                }
                catch (SerializationException)
                {
                    autoFilterIndex = -1;
                }
            }
            else if (zoomLevel >= 0x00000002)
            {
                try
                {
                    autoFilterIndex = info.GetInt32("columnHeaderAutoFilterIndex");
                    if (zoomLevel >= 0x00000003)
                    {
                        this.rowFilter = (IRowFilter)info.GetValue("rowFilter", typeof(IRowFilter));
                        // For filters saved before format 15, a DefaultRowFilter gets
                        // SetFilterAutoContinue called; other IRowFilter types are left as loaded.
                        if (this.rowFilter != null && zoomLevel < 0x0000000F)
                        {
                            if (this.rowFilter is DefaultRowFilter)
                                ((DefaultRowFilter)this.rowFilter).SetFilterAutoContinue();
                        }
                    }
                    // Shape, note and child control containers are read after the filter; if one
                    // key is missing, the remaining containers are not read and autoFilterIndex
                    // becomes -1.
                    shapesContainer = (SpreadShapesContainer)info.GetValue("drawingContainer", typeof(SpreadShapesContainer));
                    notesContainer = (SpreadNotesContainer)info.GetValue("noteContainer", typeof(SpreadNotesContainer));
                    childControlContainer = (SpreadChildControlContainer)info.GetValue("controlContainer", typeof(SpreadChildControlContainer));
                }
                catch (SerializationException)
                {
                    autoFilterIndex = -1;
                }
            }
            // Header and footer visibility go through their properties, after all header and
            // footer models have been assigned.
            ColumnHeaderVisible = info.GetBoolean("columnHeaderVisible");
            if (zoomLevel > 0x00000006)
            {
                this.ColumnFooterVisible = info.GetBoolean("columnFooterVisible");
            }
            // Sparklines exist from format 8.
            if (zoomLevel >= 0x00000008)
            {
                sparklineContainer = (ISparklineContainer)info.GetValue("sparklineContainer", typeof(ISparklineContainer));
            }
            RowHeaderVisible = info.GetBoolean("rowHeaderVisible");
            if (zoomLevel >= 0x00000004)
            {
                // Named styles are read only from format 4.
                namedStyles = (NamedStyleCollection)info.GetValue("namedStyles", typeof(NamedStyleCollection));
            }

            // Before format 15 the name index is replaced with a new empty dictionary rather than
            // taken from the payload.
            if (zoomLevel < 0x0000000F)
                namedStyles.nameIndex = new Dictionary<string, int>();
            // create default header and data area styles
            primaryPainter = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinRowHeaderStyle.Name);
            columnHeaderDefaultStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnHeaderStyle.Name);

            if (this.columnFooterDefaultStyle == null)
                this.columnFooterDefaultStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnFooterStyle.Name);
            this.painterCache = new SheetNamedStyle(this, null, DataAreaDefaultName);

            // The data area style model, range group model, range group background color and
            // button style are read for every format.
            this.styleModelCore = (ISheetStyleModel)info.GetValue("styleModel", typeof(ISheetStyleModel));
            this.rangeGroupModelCore = (IRangeGroupModel)info.GetValue("RangeGroupModel", typeof(IRangeGroupModel));
            rangeGroupBackgroundColor = (Color)info.GetValue("RangeGroupBackgroundColor", typeof(Color));
            rangeGroupButtonStyle = (RangeGroupButtonStyle)info.GetValue("RangeGroupButtonStyle", typeof(RangeGroupButtonStyle));

            // Format 7 reads the title info from the "StyleInfo" key; child views and group infos
            // are optional and share one try.
            if (zoomLevel > 0x00000006)
            {
                this.titleInfo = (TitleInfo)info.GetValue("StyleInfo", typeof(TitleInfo));
                try
                {
                    childViews = (ArrayList)info.GetValue("childViews", typeof(ArrayList));
                    this.groupInfos = (GroupInfoCollection)info.GetValue("giList", typeof(GroupInfoCollection));
                }
                catch (SerializationException)
                { }
            }
            if (zoomLevel > 0x00000006)
            {
                chartList = (SpreadChartCollection)info.GetValue("Charts", typeof(SpreadChartCollection));
            }
            if (zoomLevel > 0x00000006)
            {
                autoUpdateNotes = info.GetBoolean("autoUpdateNotes");
            }
            if (zoomLevel > 0x00000006)
            {
                expandable = info.GetBoolean("expandable");
            }
            //apply properties of selectionModel based on operationMode
            this.spreadViews = new ArrayList();
            activeSpreadViewIndex = -1;

            // The operation mode overrides the selection model that was just deserialized. Normal,
            // ReadOnly and RowMode only force cell units and keep the saved policy; SingleSelect
            // forces a single row; MultiSelect and ExtendedSelect force multi-range rows. Any
            // other value leaves the model unchanged.
            switch (operationMode)
            {
                case OperationMode.Normal:
                    selectionModel.SelectionUnit = SelectionUnit.Cell;
                    break;
                case OperationMode.ReadOnly:
                    selectionModel.SelectionUnit = SelectionUnit.Cell;
                    break;
                case OperationMode.RowMode:
                    selectionModel.SelectionUnit = SelectionUnit.Cell;
                    break;
                case OperationMode.SingleSelect:
                    selectionModel.SelectionPolicy = SelectionPolicy.Single;
                    selectionModel.SelectionUnit = SelectionUnit.Row;
                    break;
                case OperationMode.MultiSelect:
                    selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                    selectionModel.SelectionUnit = SelectionUnit.Row;
                    break;
                case OperationMode.ExtendedSelect:
                    selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                    selectionModel.SelectionUnit = SelectionUnit.Row;
                    break;
            }

            // The table manager is created before the table ranges are read; those ranges are only
            // kept in tableRanges2 here.
            TableViewManager = new SheetTableManager(this);
            if (zoomLevel > 0x0000000B)
            {
                bool containTable = info.GetBoolean("IsContainTables");
                if (containTable)
                {
                    // With "as", a stored value of another type yields null instead of throwing.
                    this.tableRanges2 = info.GetValue("TableViews", typeof(ITableRange[])) as ITableRange[];
                }
            }

            #region DataValidation
            // Validation data exists only from format 15 and only when the saved flag is set.
            if (zoomLevel >= 0x0000000F)
            {
                bool saveValidation = info.GetBoolean("saveValidation");
                if (saveValidation)
                {
                    string BuiltInDataValidation;
                    bool hasBuiltInDataValidation = false;
                    int count;

                    // The newer layout stores a flag and one XML string of Validation elements;
                    // any exception inside this try, not only a missing key, sends loading to the
                    // older count-and-string keys in the catch.
                    try
                    {
                        // Cleared first so that, when the newer layout loads, the older
                        // single-string path below is skipped.
                        BuiltInDataValidation = null;
                        hasBuiltInDataValidation = info.GetBoolean("hasBuiltInDataValidation");
                        if (hasBuiltInDataValidation)
                        {
                            var validations = info.GetString("BuiltInDataValidations");
                            if (!string.IsNullOrEmpty(validations))
                            {
                                XmlReaderSettings readerSettings = new XmlReaderSettings();
                                readerSettings.IgnoreComments = true;
                                readerSettings.IgnoreWhitespace = true;
                                readerSettings.CloseInput = true;
                                readerSettings.ConformanceLevel = ConformanceLevel.Fragment;

                                DataValidationManager validationManager = (DataValidationManager)Validations;
                                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(validations), readerSettings))
                                {
                                    // Elements are read while each node is named "Validation"; the
                                    // first node with another name stops the loop, and each match
                                    // is loaded into the worksheet's DataValidations.
                                    while (reader.Read() && reader.Name == "Validation")
                                    {
                                        reader.ReadElements(((GrapeCity.Spreadsheet.Worksheet)worksheet).DataValidations);
                                    }
                                }
                            }
                            // Set whenever the flag was true, even if the XML string was empty.
                            this.batchingValidations = true;
                        }
                    }
                    catch
                    {
                        // Older layout: a nonzero count marks built-in validation present, and the
                        // whole set is one XML string read from "BuiltInDataValidation".
                        count = info.GetInt32("builtInDatavalidation_count");
                        if (count != 0)
                            hasBuiltInDataValidation = true;
                        BuiltInDataValidation = info.GetString("BuiltInDataValidation");
                    }

                    // A validation note is created only when built-in validation exists and none
                    // was attached yet.
                    if (hasBuiltInDataValidation && this.validationNote == null)
                        validationNote = new DataValidationNote(this);
                    // Only the older layout reaches this block; its XML is passed to
                    // ReadDataValidations after the first node is read.
                    if (BuiltInDataValidation != null)
                    {
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        readerSettings.IgnoreComments = true;
                        readerSettings.IgnoreWhitespace = true;
                        readerSettings.CloseInput = true;
                        readerSettings.ConformanceLevel = ConformanceLevel.Fragment;

                        DataValidationManager validationManager = (DataValidationManager)Validations;
                        using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(BuiltInDataValidation), readerSettings))
                        {
                            if (reader.Read())
                            {
                                reader.ReadDataValidations((GrapeCity.Spreadsheet.Worksheet)worksheet);
                            }
                        }
                        this.batchingValidations = true;
                    }

                    // Arrays compare by reference, so each deserialized CellRange[] key is a
                    // separate entry. With a count of 2, keys "cellValidators[0].Key",
                    // "cellValidators[0].Value", "cellValidators[1].Key" and
                    // "cellValidators[1].Value" are read in that order.
                    this.validatorsByRange = new Dictionary<CellRange[], BaseDataValidator[]>();
                    {
                        int _count = (int)info.GetValue("cellValidators_count", typeof(int));
                        for (int i = 0; i < _count; i++)
                        {
                            CellRange[] key = (CellRange[])info.GetValue("cellValidators[" + i.ToString() + "].Key", typeof(CellRange[]));
                            BaseDataValidator[] value = (BaseDataValidator[])info.GetValue("cellValidators[" + i.ToString() + "].Value", typeof(BaseDataValidator[]));
                            this.validatorsByRange[key] = value;
                        }
                    }
                }
            }
            #endregion

            // isStateChanged is set when either view index array has content; null or empty arrays
            // on both axes leave it unset.
            if ((this.rowAxisState != null && !this.rowAxisState.IsEmpty) || (columnAxisState != null && !columnAxisState.IsEmpty))
                isStateChanged = true;

            // The action scope stack starts empty on every load.
            actionScopes = new Stack<ChartMode>();

            // Format 16 adds formula parse suspension; the tab color needs format 18 or later
            // because the check is "> 17".
            if (zoomLevel >= 0x00000010)
            {
                SuspendParseFormula = info.GetBoolean("SuspendParseFormula");
                if (zoomLevel > 0x00000011)
                {
                    Color tabColor = (Color)info.GetValue("TabColor", typeof(Color));
                    // Color.IsEmpty is true only for the default uninitialised Color, so an unset
                    // saved tab color leaves the worksheet's tab color as it was.
                    if (!tabColor.IsEmpty)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)worksheet).TabColor = tabColor.ToColorData();
                    }
                }
            }
            // Format 19 adds the frozen line color, applied only when not empty, and the
            // trailing-frozen stick-to-edge setting, assigned through its property.
            if (zoomLevel >= 0x00000013)
            {
                Color LineColor = (Color)info.GetValue("FrozenLineColor", typeof(Color));
                if (!LineColor.IsEmpty)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineColor = LineColor.ToColorData();
                }
                FrozenTrailingStickToEdge = (RowCol)info.GetValue("FrozenTrailingStickToEdge", typeof(RowCol));
            }

            // The thickness integer is written to the worksheet options as stored, with no range
            // check here.
            if (zoomLevel >= 0x00000014) // since version 20
            {
                ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineThickness = info.GetInt32("frozenLineThickness");
            }
        }
        #endregion

        #endregion
    }
}
