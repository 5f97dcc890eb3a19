/*
 * Handles two kinds of sheet work: updating drawing and collapse state when range groups change,
 * and writing the sheet into a SerializationInfo. It also rebuilds the sheet's direct style
 * objects and resets the filter bar default style. GetObjectData first marks the worksheet-backed
 * data, axis, style, range-group and header/footer models so they skip creating a worksheet, and
 * sets the static LocalSupport.ignoreLocalSupport flag. It then writes entries under fixed keys.
 * Style models that share the sheet's NamedStyles instance are detached before they are added and
 * reattached right after, so the collection itself is written once under "namedStyles".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread {
    public partial class SheetView {
        /// <summary>
        /// Responds to only two event types; every other RangeGroupModelEventType falls through the
        /// switch with no effect.
        /// </summary>
        private void HandleRangeGroupModelEvent(object sender, RangeGroupModelEventArgs e) {
            switch (e.Type) {
            case RangeGroupModelEventType.Clear:
                // A Clear event drops every shape range held by the drawing container.
                // CollapsedIndexes is not touched here.
                DrawingContainer.ClearShapeRanges();
                break;
            case RangeGroupModelEventType.Remove:
                // The list is created on the first Remove event and then kept, so indexes from
                // later removals are appended after earlier ones.
                if (CollapsedIndexes == null) {
                    CollapsedIndexes = new List<int>();
                }
                // Walks the half-open range [StartIndex, StartIndex + Count); a Count of zero or
                // less skips the loop. Example with an empty list, StartIndex 3, Count 4 and
                // indexes 3, 4 and 6 collapsed: 3 gives [3], 4 gives [3,4], 5 gives [3,4,-1], 6
                // gives [3,4,-1,6], and the final check gives [3,4,-1,6,-1].
                for (int index = e.StartIndex; index < e.StartIndex + e.Count; index++) {
                    // Collapse state is read from rangeGroupModel as it stands when the event
                    // arrives, with e.IsRowGroup choosing rows or columns.
                    if (rangeGroupModel.IsCollapsed(index, e.IsRowGroup)) {
                        CollapsedIndexes.Add(index);
                    } else if (CollapsedIndexes.Count > 0 && CollapsedIndexes[CollapsedIndexes.Count - 1] != -1) {
                        CollapsedIndexes.Add(-1);
                    }
                }
                // Closes the last run with a -1 unless one is already there. If nothing was ever
                // collapsed and the list was empty, it stays empty.
                if (CollapsedIndexes.Count > 0 && CollapsedIndexes[CollapsedIndexes.Count - 1] != -1) {
                    CollapsedIndexes.Add(-1);
                }
                break;
            }
        }

        /// <summary>
        /// Entries are written in a fixed order, and several are conditional: defaultGroupFooter,
        /// backgroundImage, backgroundImageLayout, TableViews and the validation data. A reader
        /// must first check the flag or default that goes with each of these.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            // ignoreLocalSupport is a static flag, so the change is visible to all parsing code
            // until it is set back to this saved value after the table entries.
            bool savedIgnoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;

            // The ignore flags are set before any model is added, on the model itself or, for
            // group wrappers, on the wrapped target. A wrapper whose target is not
            // worksheet-backed is left alone.
            if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel worksheetDataModel) {
                worksheetDataModel.ignoreCreateWorksheetWhenSerialize = true;
            } else if (dataModel is FarPoint.Win.Spread.Model.GroupDataModel groupDataModel && groupDataModel.TargetModel is FarPoint.Win.Spread.Model.WorksheetDataModel targetDataModel) {
                targetDataModel.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (rowAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel rowWorksheetAxis) {
                rowWorksheetAxis.ignoreCreateWorksheet = true;
            }
            if (columnAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel columnWorksheetAxis) {
                columnWorksheetAxis.ignoreCreateWorksheet = true;
            }
            if (styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyleModel) {
                worksheetStyleModel.ignoreCreateWorksheet = true;
            } else if (styleModel is FarPoint.Win.Spread.Model.GroupStyleModel groupStyleModel) {
                // The as-cast yields null when the group's target is not a WorksheetStyleModel,
                // and then nothing is flagged.
                FarPoint.Win.Spread.Model.WorksheetStyleModel targetStyleModel = groupStyleModel.Target as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                if (targetStyleModel != null) {
                    targetStyleModel.ignoreCreateWorksheet = true;
                }
            }
            if (rangeGroupModel is WorkSheetRangeGroupModel worksheetRangeGroupModel) {
                worksheetRangeGroupModel.ignoreCreateWorksheet = true;
            }
            // ColumnFooterDataModel2 is tested twice, here and for SubDefaultSheetDataModel below,
            // so whichever type it has gets its own flag.
            if (ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.AggregationDataModel aggregationDataModel) {
                aggregationDataModel.ignoreCreateWorksheet = true;
            }
            if (rowHeaderDataModel is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel rowHeaderSubData) {
                rowHeaderSubData.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnHeaderDataModel is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel columnHeaderSubData) {
                columnHeaderSubData.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel columnFooterSubData) {
                columnFooterSubData.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (rowHeaderStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel rowHeaderSubStyle) {
                rowHeaderSubStyle.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnHeaderStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel columnHeaderSubStyle) {
                columnHeaderSubStyle.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnFooterStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel columnFooterSubStyle) {
                columnFooterSubStyle.ignoreCreateWorksheetWhenSerialize = true;
            }
            if (rowHeaderAxisModel is FarPoint.Win.Spread.Model.SubWorksheetAxisModel rowHeaderSubAxis) {
                rowHeaderSubAxis.ignoreCreateWorksheet = true;
            }
            if (columnHeaderAxisModel is FarPoint.Win.Spread.Model.SubWorksheetAxisModel columnHeaderSubAxis) {
                columnHeaderSubAxis.ignoreCreateWorksheet = true;
            }
            if (columnFooterAxisModel is FarPoint.Win.Spread.Model.SubWorksheetAxisModel columnFooterSubAxis) {
                columnFooterSubAxis.ignoreCreateWorksheet = true;
            }

            // Tracks whether the style model just written still needs the sheet's NamedStyles put
            // back. It is reset to true after every reattach, so each block starts clean.
            bool namedStylesAttached = true;
            info.AddValue("SheetView_saveVersion", 20);
            info.AddValue("AutoSortEnhancedContextMenu", AutoSortEnhancedContextMenu);
            info.AddValue("AutoSortEnhancedMode", AutoSortEnhancedMode);
            // The explicit cast throws InvalidCastException if worksheet is not a
            // GrapeCity.Spreadsheet.Worksheet; the later casts of worksheet depend on the same
            // type.
            GrapeCity.Spreadsheet.AutoFilter autoFilter = ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;
            // EnhancedSortInfo is written only when an auto filter exists and its range row is -1.
            // In every other case, including no auto filter at all, a null is stored under the
            // same key, so the key is always present.
            if (autoFilter != null && autoFilter.Range.Row == -1) {
                info.AddValue("SortInfo", EnhancedSortInfo);
            } else {
                info.AddValue("SortInfo", (object)null);
            }
            info.AddValue("name", SheetName);
            info.AddValue("dataModel", dataModel);
            info.AddValue("rowHeaderDataModel", rowHeaderDataModel);
            info.AddValue("columnHeaderDataModel", columnHeaderDataModel);
            info.AddValue("columnFooterDataModel", ColumnFooterDataModel2);
            // The boolean is written on its own so a reader knows whether the defaultGroupFooter
            // entry follows.
            bool saveDefaultGroupFooter = ShouldSerializeDefaultGroupFooter();
            info.AddValue("saveDefaultGroupFooter", saveDefaultGroupFooter);
            if (saveDefaultGroupFooter) {
                info.AddValue("defaultGroupFooter", groupFooters);
            }
            info.AddValue("sheetCornerDataModel", SheetCornerDataModel2);

            // The match is by reference, not equality. A model holding a different NamedStyles
            // instance, or one not implementing INamedStyleSupport, is written unchanged and
            // nothing is reattached.
            if (rowHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport rowHeaderNamed && ReferenceEquals(rowHeaderNamed.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                rowHeaderNamed.NamedStyles = null;
            }
            info.AddValue("rowHeaderStyleModel", rowHeaderStyleModel);
            if (!namedStylesAttached) {
                ((FarPoint.Win.Spread.Model.INamedStyleSupport)rowHeaderStyleModel).NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            if (columnHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport columnHeaderNamed && ReferenceEquals(columnHeaderNamed.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                columnHeaderNamed.NamedStyles = null;
            }
            info.AddValue("columnHeaderStyleModel", columnHeaderStyleModel);
            if (!namedStylesAttached) {
                ((FarPoint.Win.Spread.Model.INamedStyleSupport)columnHeaderStyleModel).NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            // The detach is done on FilterBarInnerStyleModel, but the value written is FilterBar.
            // The null check guards both the detach and the reattach that follows.
            if (FilterBarInnerStyleModel != null && ReferenceEquals(FilterBarInnerStyleModel.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                FilterBarInnerStyleModel.NamedStyles = null;
            }
            info.AddValue("filterBar", FilterBar);
            if (!namedStylesAttached) {
                FilterBarInnerStyleModel.NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            if (columnFooterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport columnFooterNamed && ReferenceEquals(columnFooterNamed.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                columnFooterNamed.NamedStyles = null;
            }
            info.AddValue("columnFooterStyleModel", columnFooterStyleModel);
            if (!namedStylesAttached) {
                ((FarPoint.Win.Spread.Model.INamedStyleSupport)columnFooterStyleModel).NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            if (styleModel2 is FarPoint.Win.Spread.Model.INamedStyleSupport cornerNamed && ReferenceEquals(cornerNamed.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                cornerNamed.NamedStyles = null;
            }
            info.AddValue("sheetCornerStyleModel", styleModel2);
            if (!namedStylesAttached) {
                ((FarPoint.Win.Spread.Model.INamedStyleSupport)styleModel2).NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            // The axis models were flagged at the top of the method before they are added here.
            info.AddValue("rowAxisModel", rowAxisModel);
            info.AddValue("columnAxisModel", columnAxisModel);
            info.AddValue("rowHeaderColumnAxisModel", rowHeaderAxisModel);
            info.AddValue("columnHeaderRowAxisModel", columnHeaderAxisModel);
            info.AddValue("columnFooterRowAxisModel", columnFooterAxisModel);

            // For a WorksheetStyleModel the backing field namedStyles is cleared directly instead
            // of through the property. The reattach below still goes through the NamedStyles
            // property.
            if (styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport sheetNamed && ReferenceEquals(sheetNamed.NamedStyles, NamedStyles)) {
                namedStylesAttached = false;
                FarPoint.Win.Spread.Model.WorksheetStyleModel sheetStyleModel = styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                if (sheetStyleModel != null) {
                    sheetStyleModel.namedStyles = null;
                } else {
                    sheetNamed.NamedStyles = null;
                }
            }
            info.AddValue("styleModel", styleModel);
            if (!namedStylesAttached) {
                ((FarPoint.Win.Spread.Model.INamedStyleSupport)styleModel).NamedStyles = NamedStyles;
                namedStylesAttached = true;
            }

            info.AddValue("selectionModel", selectionModel);
            info.AddValue("spanModel", spanModel);
            info.AddValue("rowHeaderSpanModel", rowHeaderSpanModel);
            info.AddValue("columnHeaderSpanModel", columnHeaderSpanModel);
            info.AddValue("columnFooterSpanModel", columnFooterSpanModel);
            info.AddValue("sheetCornerSpanModel", SheetCornerSpanModel2);
            info.AddValue("allowTableCorner", AllowTableCorner2);
            info.AddValue("View", View);
            info.AddValue("activeRow", activeRow);
            info.AddValue("activeColumn", activeColumn);
            // Frozen row and column counts are taken from the worksheet view's SplitRow and
            // SplitColumn, not from fields of this class.
            info.AddValue("frozenRowCount", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow);
            info.AddValue("frozenColumnCount", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitColumn);
            info.AddValue("frozenTrailingRowCount", FrozenTrailingRowCount2);
            info.AddValue("frozenTrailingColumnCount", FrozenTrailingColumnCount2);
            // A null image adds no entry, so a missing backgroundImage key stands for no image.
            if (BackgroundImage != null) {
                info.AddValue("backgroundImage", BackgroundImage, typeof(System.Drawing.Image));
            }
            // Tile is the layout that gets no entry; only other layouts are written, with their
            // type given explicitly.
            if (BackgroundLayout != ImageLayout.Tile) {
                info.AddValue("backgroundImageLayout", BackgroundLayout, typeof(ImageLayout));
            }
            info.AddValue("displayFormulas", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas);
            info.AddValue("displayZero", DisplayZero);
            info.AddValue("visualStyles", VisualStyleSetting);
            info.AddValue("grayAreaBackColor", GrayAreaBackColor2);
            info.AddValue("selBackColor", SelectionBackColor2);
            info.AddValue("selForeColor", SelectionForeColor2);
            info.AddValue("selectionStyle", SelectionStyle2);
            info.AddValue("lockBackColor", LockBackColor2);
            info.AddValue("lockForeColor", LockForeColor2);
            info.AddValue("cornerHorizontalGridLine", gridLine);
            info.AddValue("cornerVerticalGridLine", CornerVerticalGridLine);
            info.AddValue("footerCornerHorizontalGridLine", FooterCornerHorizontalGridLine);
            info.AddValue("footerCornerVerticalGridLine", FooterCornerVerticalGridLine);
            info.AddValue("rowHeaderHorizontalGridLine", RowHeaderHorizontalGridLine2);
            info.AddValue("rowHeaderVerticalGridLine", RowHeaderVerticalGridLine2);
            info.AddValue("columnHeaderHorizontalGridLine", ColumnHeaderHorizontalGridLine2);
            info.AddValue("columnHeaderVerticalGridLine", ColumnHeaderVerticalGridLine2);
            info.AddValue("filterBarVerticalGridLine", FilterBarVerticalGridLine2);
            info.AddValue("filterBarHorizontalGridLine", FilterBarHorizontalGridLine2);
            info.AddValue("filterBarHeaderHorizontalGridLine", FilterBarHeaderHorizontalGridLine2);
            info.AddValue("filterBarHeaderVerticalGridLine", FilterBarHeaderVerticalGridLine2);
            info.AddValue("autoFilterMode", AutoFilterState);
            info.AddValue("filterBarHeaderStyle", FilterBarHeaderStyle2);
            info.AddValue("enhancedFilterSortingMode", EnhancedFilterSorting);
            info.AddValue("columnFooterHorizontalGridLine", ColumnFooterHorizontalGridLine2);
            info.AddValue("columnFooterVerticalGridLine", ColumnFooterVerticalGridLine2);
            info.AddValue("nullBackColor", NullBackColor2);
            info.AddValue("nullForeColor", NullForeColor2);
            info.AddValue("nullFont", NullFont2);
            info.AddValue("lockFont", LockFont2);
            info.AddValue("selectionFont", SelectionFont2);
            info.AddValue("horizontalGridLine", HorizontalGridLine2);
            info.AddValue("verticalGridLine", VerticalGridLine2);
            info.AddValue("protect", Protect);
            info.AddValue("enableDiagonalLine", EnableDiagonalLine2);
            info.AddValue("restrictCols", RestrictCols);
            info.AddValue("restrictRows", RestrictRows2);
            info.AddValue("tag", Tag2);
            info.AddValue("startingRowNumber", ColumnHeaderRowCount2);
            info.AddValue("startingColumnNumber", RowHeaderColumnCount2);
            info.AddValue("rowHeaderAutoText", RowHeaderAutoText2);
            info.AddValue("columnHeaderAutoText", ColumnHeaderAutoText2);
            info.AddValue("rowHeaderAutoTextIndex", RowHeaderAutoTextIndex2);
            info.AddValue("columnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex);
            info.AddValue("printInfo", printInfo);
            info.AddValue("rowIndexes", RowIndexes);
            info.AddValue("columnIndexes", ColumnIndexes);
            info.AddValue("rowViewIndexes", RowViewIndexes);
            info.AddValue("columnViewIndexes", ColumnViewIndexes);
            info.AddValue("dataAutoCellTypes", DataAutoCellTypes2);
            info.AddValue("dataAutoHeadings", DataAutoHeadings2);
            info.AddValue("dataAutoSizeColumns", DataAutoSizeColumns2);
            info.AddValue("rowState", RowState);
            info.AddValue("operationMode", CurrentOperationMode);
            info.AddValue("allowAddNew", allowAddNew);
            info.AddValue("allowGroup", AllowGroup2);
            info.AddValue("maxGroupingLevel", GroupIndentLevel);
            info.AddValue("groupFooterVisible", GroupFooterVisible2);
            info.AddValue("groupBarInfo", GroupBar);
            info.AddValue("cfModel", conditionalFormattingModel);
            info.AddValue("scrollingContentInfo", ScrollingContent);
            info.AddValue("previewRowInfo", PreviewRowData);
            info.AddValue("showRowSelector", ShowRowSelector2);
            info.AddValue("rowHeaderSelectorIndex", CachedRowIndex);
            info.AddValue("showEditingRowSelector", ShowEditingRowSelector2);
            info.AddValue("sheetCornerStyle", SheetCornerStyle2);
            info.AddValue("columnFooterSheetCornerStyle", ColumnFooterSheetCornerStyle2);
            // The zoom factor is read from the worksheet at save time.
            float zoomFactor = worksheet.ZoomFactor;
            info.AddValue("zoomFactor", zoomFactor);
            info.AddValue("columnHeaderAutoSortIndex", autoSortColumnIndex);
            info.AddValue("allowAutoSort", AllowAutoSort2);
            info.AddValue("showIndicator", ShowIndicator2);
            info.AddValue("autoSortFrozenRows", AutoSortFrozenRows);
            info.AddValue("autoSortTrailingFrozenRows", AutoSortTrailingFrozenRows2);
            info.AddValue("columnHeaderAutoFilterIndex", autoFilterColumnIndex);
            info.AddValue("rowFilter", rowFilter);
            info.AddValue("drawingContainer", drawingShapes);
            info.AddValue("noteContainer", notesContainer);
            info.AddValue("controlContainer", ChildControlContainer);

            // The current style is saved so it can be put back once SparklineContainer is added.
            // The value is added while ReferenceStyle is R1C1 and formulas have been reloaded
            // under it.
            FarPoint.Win.Spread.Model.ReferenceStyle savedReferenceStyle = ReferenceStyle;
            ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            ReloadFormulas();
            info.AddValue("sparklineContainer", SparklineContainer);
            // The static flag is false only while ReferenceStyle is restored. It is set true again
            // before the second ReloadFormulas, which therefore runs with ignoreLocalSupport true,
            // as the rest of this method does.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = false;
            ReferenceStyle = savedReferenceStyle;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            ReloadFormulas();

            info.AddValue("columnHeaderVisible", ColumnHeaderVisible);
            info.AddValue("columnFooterVisible", ColumnFooterVisible);
            info.AddValue("rowHeaderVisible", RowHeaderVisible);
            // The shared collection is written here once, after every style model that held it has
            // been written with it detached.
            info.AddValue("namedStyles", NamedStyles);
            info.AddValue("RangeGroupModel", RangeGroupModel);
            info.AddValue("RangeGroupBackgroundColor", GridBackColor);
            info.AddValue("RangeGroupButtonStyle", GroupButtonLook);
            info.AddValue("StyleInfo", TitleData);
            info.AddValue("Charts", ChartList);
            info.AddValue("autoUpdateNotes", AutoUpdateNotes2);
            info.AddValue("expandable", AllowSort);
            info.AddValue("childViews", childViews);
            info.AddValue("giList", GroupInfos2);

            // A null TableModel counts as no tables. IsContainTables is always written so a reader
            // knows whether TableViews follows.
            bool hasTables = TableModel != null && TableModel.Count > 0;
            info.AddValue("IsContainTables", hasTables);
            if (hasTables) {
                GrapeCity.Spreadsheet.Tables tables = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables;
                // The array is sized from the worksheet's Tables collection, not from TableModel.
                // Each slot takes the TableRange of the matching table handle, in collection
                // order.
                FarPoint.Win.Spread.Model.ITableRange[] tableRanges = new FarPoint.Win.Spread.Model.ITableRange[tables.Count];
                for (int index = 0, count = tables.Count; index < count; index++) {
                    tableRanges[index] = (tables[index] as global::TableHandle).TableRange;
                }
                info.AddValue("TableViews", tableRanges);
            }

            // Puts the static flag back to the value saved on entry, so the validation and color
            // entries below are produced with the caller's setting.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = savedIgnoreLocalSupport;

            // Validation data is written by ValidationsInternal straight into the same
            // SerializationInfo under its own keys, after a flag saying whether it is there.
            bool saveValidation = ValidationsInternal != null;
            info.AddValue("saveValidation", saveValidation);
            if (saveValidation) {
                ValidationsInternal.SerializeValidations(info);
            }
            info.AddValue("SuspendParseFormula", SuspendParseFormula);

            GrapeCity.Spreadsheet.Color tabColor = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).TabColor;
            // A tab color that is not defined is stored as Color.Empty. Any other color is
            // converted with the workbook passed in, so the stored value is a concrete
            // System.Drawing.Color.
            System.Drawing.Color tabDrawingColor = tabColor.IsNoDefinedColor() ? System.Drawing.Color.Empty : GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(tabColor, (GrapeCity.Spreadsheet.Workbook)Worksheet.Workbook);
            info.AddValue("TabColor", tabDrawingColor);
            GrapeCity.Spreadsheet.Color frozenLineColor = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineColor;
            // The frozen line color follows the same rule as the tab color: an undefined color
            // becomes Color.Empty, and any other color is converted against the workbook.
            System.Drawing.Color frozenLineDrawingColor = frozenLineColor.IsNoDefinedColor() ? System.Drawing.Color.Empty : GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(frozenLineColor, (GrapeCity.Spreadsheet.Workbook)Worksheet.Workbook);
            info.AddValue("FrozenLineColor", frozenLineDrawingColor);
            info.AddValue("FrozenTrailingStickToEdge", FrozenTrailingStickToEdge);
            info.AddValue("frozenLineThickness", ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineThickness);
        }

        /// <summary>
        /// Replaces the four direct styles for the row header, column header, column footer and
        /// sheet cells with new unnamed SheetNamedStyle objects. When styles are not flattened it
        /// also hooks their change handlers and installs them on the style models.
        /// </summary>
        private void ResetStyleModels() {
            // Handlers are unhooked from the old style objects before they are replaced, so
            // changes to those objects no longer call back into this sheet.
            if (StyleDirectStyle != null) {
                StyleDirectStyle.Changed -= new EventHandler(OnStyleDirectStyleChanged);
            }
            if (RowHeaderDirectStyle != null) {
                RowHeaderDirectStyle.Changed -= new EventHandler(OnRowHeaderStyleChanged);
            }
            if (ColumnHeaderDirectStyle != null) {
                ColumnHeaderDirectStyle.Changed -= new EventHandler(OnColumnHeaderStyleChanged);
            }
            if (ColumnFooterDirectStyle != null) {
                ColumnFooterDirectStyle.Changed -= new EventHandler(OnColumnFooterDirectStyleChanged);
            }
            // Both apply calls run with null arguments and their reset flag set, before the new
            // direct style objects are created.
            ApplyCellStyle(null, null, true, null);
            ApplySheetStyle(null, null, null, true);
            // Every new style gets null for both string arguments, and a new instance is made even
            // if an old one existed.
            RowHeaderDirectStyle = new global::SheetNamedStyle(this, (string)null, (string)null);
            ColumnHeaderDirectStyle = new global::SheetNamedStyle(this, (string)null, (string)null);
            StyleDirectStyle = new global::SheetNamedStyle(this, (string)null, (string)null);
            ColumnFooterDirectStyle = new global::SheetNamedStyle(this, (string)null, (string)null);
            RalraNo spread = RalraNo;
            // When RalraNo is present, styles count as flattened when its LegacyBehaviors lacks
            // the Style flag. Otherwise the workbook's Styles.IsFlattenStyles decides, and a
            // missing worksheet or workbook counts as not flattened.
            bool flattenStyles = spread != null
                ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                : worksheet != null && worksheet.Workbook != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles;
            // Handlers are hooked and direct info is installed only in the non-flattened case.
            // With flattened styles the new objects are created but have no handlers and are not
            // installed on these four models.
            if (!flattenStyles) {
                StyleDirectStyle.Changed += new EventHandler(OnStyleDirectStyleChanged);
                RowHeaderDirectStyle.Changed += new EventHandler(OnRowHeaderStyleChanged);
                ColumnHeaderDirectStyle.Changed += new EventHandler(OnColumnHeaderStyleChanged);
                ColumnFooterDirectStyle.Changed += new EventHandler(OnColumnFooterDirectStyleChanged);
                // Each model gets its direct style at (-1, -1), after the Changed handlers above
                // are attached.
                rowHeaderStyleModel.SetDirectInfo(-1, -1, RowHeaderDirectStyle);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, ColumnHeaderDirectStyle);
                columnFooterStyleModel.SetDirectInfo(-1, -1, ColumnFooterDirectStyle);
                styleModel.SetDirectInfo(-1, -1, StyleDirectStyle);
            }
            // The corner style model gets SheetCornerStyle2 in both cases, outside the flatten
            // check.
            styleModel2.SetDirectInfo(-1, -1, SheetCornerStyle2);
        }

        private void ResetFilterBarStyle() {
            // The filter bar gets a new default style built with
            // DefaultStyleCollection.FilterBarDefault.Name as its third argument, replacing any
            // earlier instance.
            FilterBar.DefaultStyle = new global::SheetNamedStyle(this, (string)null, DefaultStyleCollection.FilterBarDefault.Name);
            // The skin filter bar header style is then applied by name, after the filter bar
            // default style is replaced.
            ApplyDefaultStyle(null, DefaultStyleCollection.SkinFilterBarHeaderStyle.Name, null);
        }
    }
}
