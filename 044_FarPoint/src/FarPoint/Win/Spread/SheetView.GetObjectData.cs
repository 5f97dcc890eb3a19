/*
 * Serializes a sheet's state into a SerializationInfo, records which range groups were collapsed
 * when groups are removed, and rebuilds the sheet's default style objects. GetObjectData first
 * flags every worksheet-backed model it recognizes so that it skips worksheet creation, and holds
 * LocalSupport.ignoreLocalSupport at true while most entries are written. It then adds a version
 * tag and a long run of keyed values. Each style model that shares the sheet's NamedStyles
 * instance has that reference cleared while it is added and restored right after. The shared
 * collection is added separately under "namedStyles". RebindStyleModels detaches the old default
 * style objects, creates fresh ones, and hooks them up only when legacy style behavior applies.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializable, IDeserializationCallback, IFilterSupport, ISupportInitialize, IDisposable, ICloneable, IImportState, ISerializeStyles2, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializeSupport3, ICustomTypeDescriptor, IRangeGroupSupport, ISerializeDrawing
	{
        /// <summary>
        /// Handles range group model events. Clear refreshes the drawing container's cached shape
        /// bounds. Remove appends to collapsedGroupIndexes the index of each removed group that is
        /// still collapsed, with -1 as a run separator. For example, with StartIndex 3, Count 4,
        /// groups 3, 4 and 6 collapsed and group 5 expanded, the list gains 3, 4, -1, 6, -1.
        /// Entries from earlier Remove events are kept, and the list is created once on first need.
        /// </summary>
        private void HandleRangeGroupModelEvent(object sender, RangeGroupModelEventArgs e)
        {
            RangeGroupModelEventType type = e.Type;
            // Only Clear and Remove are handled. Any other event type falls through the switch and
            // leaves the method with no effect.
            switch (type)
            {
                case RangeGroupModelEventType.Clear:
                    DrawingContainer.CacheMissingShapeBounds();
                    return;

                case RangeGroupModelEventType.Remove:
                    // The list is created lazily and never reset here, so separate Remove events
                    // keep adding to the same list.
                    if (this.collapsedGroupIndexes == null)
                    {
                        this.collapsedGroupIndexes = new List<int>();
                    }
                    // IsCollapsed is queried with the same row or column flag as the event, so row
                    // groups and column groups are checked on the right axis.
                    for (int i = e.StartIndex; i < e.StartIndex + e.Count; i++)
                    {
                        if (this.rangeGroupModel.IsCollapsed(i, e.IsRowGroup))
                        {
                            this.collapsedGroupIndexes.Add(i);
                        }
                        else if ((this.collapsedGroupIndexes.Count > 0) && (this.collapsedGroupIndexes[this.collapsedGroupIndexes.Count - 1] != -1))
                        {
                            this.collapsedGroupIndexes.Add(-1);
                        }
                    }
                    // Closes the final run so that every run of collapsed indexes ends in -1. If
                    // the last event added no collapsed index, the list's tail is left as it was.
                    if ((this.collapsedGroupIndexes.Count > 0) && (this.collapsedGroupIndexes[this.collapsedGroupIndexes.Count - 1] != -1))
                    {
                        this.collapsedGroupIndexes.Add(-1);
                    }
                    return;
            }
        }

        #region ISerializable Members
        /// <summary>
        /// Gets the object to be serialized.
        /// </summary>
        /// <remarks>Called when serializing this object.</remarks>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true),
		SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The caller's ignoreLocalSupport value is saved here and written back near the end,
            // just before the validation entries. It is switched off only briefly in between,
            // around the reference style restore for sparklines.
            bool lastIgnoreLocalSupport = LocalSupport.ignoreLocalSupport;
            LocalSupport.ignoreLocalSupport = true;

            // The worksheet-creation flag is set either on the data model itself or on the
            // WorksheetDataModel wrapped by a GroupDataModel. A data model of any other type is
            // left untouched.
            if (dataModel is WorksheetDataModel)
            {
                ((WorksheetDataModel)dataModel).ignoreCreateWorksheetWhenSerialize = true;
            }
            else if (dataModel is GroupDataModel && (((GroupDataModel)dataModel).TargetModel) is WorksheetDataModel)
            {
                ((WorksheetDataModel)((GroupDataModel)dataModel).TargetModel).ignoreCreateWorksheetWhenSerialize = true;
            }

            // Both row axis models get the flag. rowAxisModel2 is the one later written under the
            // "columnAxisModel" key.
            if (rowAxisModel is WorksheetAxisModel)
            {
                ((WorksheetAxisModel)rowAxisModel).ignoreCreateWorksheet = true;
            }
            if (rowAxisModel2 is WorksheetAxisModel)
            {
                ((WorksheetAxisModel)rowAxisModel2).ignoreCreateWorksheet = true;
            }
            // As with the data model, a GroupStyleModel is unwrapped to its Target when that
            // target is a WorksheetStyleModel.
            if (styleModel is WorksheetStyleModel)
            {
                ((WorksheetStyleModel)styleModel).ignoreCreateWorksheet = true;
            }
            else if (styleModel is GroupStyleModel && ((GroupStyleModel)styleModel).Target is WorksheetStyleModel)
            {
                ((WorksheetStyleModel)((GroupStyleModel)styleModel).Target).ignoreCreateWorksheet = true;
            }
            if (rangeGroupModel is WorkSheetRangeGroupModel)
            {
                ((WorkSheetRangeGroupModel)rangeGroupModel).ignoreCreateWorksheet = true;
            }
            // The column footer data model is tested against two types, AggregationDataModel here
            // and SubDefaultSheetDataModel below, and each matching type gets its own flag.
            if (columnFooterDataModel is AggregationDataModel)
            {
                ((AggregationDataModel)columnFooterDataModel).ignoreCreateWorksheetOnSerialize = true;
            }

            // The header and footer data, style and axis models are flagged only when they are the
            // Sub* worksheet-backed types. These flags are set to true and are not cleared again
            // in this method.
            if (rowHeaderModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)rowHeaderModel).ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnHeaderModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)columnHeaderModel).ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnFooterDataModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)columnFooterDataModel).ignoreCreateWorksheetWhenSerialize = true;
            }

            if (rowHeaderStyleModel is SubDefaultSheetStyleModel)
            {
                ((SubDefaultSheetStyleModel)rowHeaderStyleModel).ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnHeaderStyleModel is SubDefaultSheetStyleModel)
            {
                ((SubDefaultSheetStyleModel)columnHeaderStyleModel).ignoreCreateWorksheetWhenSerialize = true;
            }
            if (columnFooterStyleModel is SubDefaultSheetStyleModel)
            {
                ((SubDefaultSheetStyleModel)columnFooterStyleModel).ignoreCreateWorksheetWhenSerialize = true;
            }

            if (rowHeaderAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)rowHeaderAxisModel).ignoreCreateWorksheet = true;
            }
            if (columnAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)columnAxisModel).ignoreCreateWorksheet = true;
            }
            if (columnFooterAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)columnFooterAxisModel).ignoreCreateWorksheet = true;
            }

            // Tracks whether a style model's NamedStyles reference was cleared and must be
            // restored. Each block resets it to true after restoring, so it is true on entry to
            // the next block.
            bool changeReference = true;

            // The version number is the first entry written, so a reader can pick its format
            // before reading other keys.
            info.AddValue("SheetView_saveVersion", 20);

            info.AddValue("AutoSortEnhancedContextMenu", AutoSortEnhancedContextMenu);
            info.AddValue("AutoSortEnhancedMode", AutoSortEnhancedMode);

            // Sort info is written only when the worksheet has an AutoFilter whose range row is
            // -1. Otherwise null is stored under the same key, so "SortInfo" is present in both
            // cases.
            var af = ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).AutoFilter;
            if ((af != null) && (af.Range.Row == -1))
            {
                info.AddValue("SortInfo", this.EnhancedSortInfo);
            }
            else
            {
                info.AddValue("SortInfo", null);
            }

            info.AddValue("name", this.SheetName);
            info.AddValue("dataModel", dataModel);

            info.AddValue("rowHeaderDataModel", this.rowHeaderModel);
            info.AddValue("columnHeaderDataModel", this.columnHeaderModel);
            info.AddValue("columnFooterDataModel", this.columnFooterDataModel);
            // The boolean is written ahead of the optional "defaultGroupFooter" entry so that a
            // reader knows whether that key exists.
            bool saveDefaultGroupFooter = ShouldSerializeDefaultGroupFooter();
            info.AddValue("saveDefaultGroupFooter", saveDefaultGroupFooter);
            if (saveDefaultGroupFooter)
            {
                info.AddValue("defaultGroupFooter", this.groupFooters);
            }
            info.AddValue("sheetCornerDataModel", this.cornerModel);

            // When the row header style model holds the same NamedStyles instance as the sheet,
            // the reference is set to null while the model is added and put back right after.
            // Models with a different or no collection are added unchanged.
            if (this.rowHeaderStyleModel is INamedStyleSupport && ((INamedStyleSupport)this.rowHeaderStyleModel).NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                ((INamedStyleSupport)this.rowHeaderStyleModel).NamedStyles = null;
            }
            info.AddValue("rowHeaderStyleModel", this.rowHeaderStyleModel);
            if (!changeReference)
            {
                ((INamedStyleSupport)this.rowHeaderStyleModel).NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            // Same clear, add and restore sequence as the row header block, applied to the column
            // header style model.
            if (this.columnHeaderStyleModel is INamedStyleSupport && ((INamedStyleSupport)this.columnHeaderStyleModel).NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                ((INamedStyleSupport)this.columnHeaderStyleModel).NamedStyles = null;
            }
            info.AddValue("columnHeaderStyleModel", this.columnHeaderStyleModel);
            if (!changeReference)
            {
                ((INamedStyleSupport)this.columnHeaderStyleModel).NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            // The filter bar's inner style model gets the same treatment, but the value added is
            // the FilterBar object. The null check means no restore is attempted when there is no
            // inner style model.
            if (this.FilterBarInnerStyleModel != null && this.FilterBarInnerStyleModel.NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                this.FilterBarInnerStyleModel.NamedStyles = null;
            }
            info.AddValue("filterBar", this.FilterBar);
            if (!changeReference)
            {
                this.FilterBarInnerStyleModel.NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            // Same clear, add and restore sequence for the column footer style model.
            if (this.columnFooterStyleModel is INamedStyleSupport && ((INamedStyleSupport)this.columnFooterStyleModel).NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                ((INamedStyleSupport)this.columnFooterStyleModel).NamedStyles = null;
            }
            info.AddValue("columnFooterStyleModel", this.columnFooterStyleModel);
            if (!changeReference)
            {
                ((INamedStyleSupport)this.columnFooterStyleModel).NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            // FilterStyleModel is the value stored under the "sheetCornerStyleModel" key, and it
            // is detached from the shared NamedStyles in the same way.
            if (this.FilterStyleModel is INamedStyleSupport && ((INamedStyleSupport)this.FilterStyleModel).NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                ((INamedStyleSupport)this.FilterStyleModel).NamedStyles = null;
            }
            info.AddValue("sheetCornerStyleModel", this.FilterStyleModel);
            if (!changeReference)
            {
                ((INamedStyleSupport)this.FilterStyleModel).NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            // The two row axis models fill the "rowAxisModel" and "columnAxisModel" slots. The
            // header and footer axis models follow under their own keys.
            info.AddValue("rowAxisModel", this.rowAxisModel);
            info.AddValue("columnAxisModel", this.rowAxisModel2);

            info.AddValue("rowHeaderColumnAxisModel", this.rowHeaderAxisModel);
            info.AddValue("columnHeaderRowAxisModel", this.columnAxisModel);
            info.AddValue("columnFooterRowAxisModel", this.columnFooterAxisModel);

            // For a WorksheetStyleModel the backing namedStyles field is cleared directly instead
            // of through the property. Other INamedStyleSupport models use the property. The
            // restore below goes through the interface property in both cases.
            if (this.styleModel is INamedStyleSupport && ((INamedStyleSupport)this.styleModel).NamedStyles == this.NamedStyles)
            {
                changeReference = false;
                var wsStyleModel = this.styleModel as WorksheetStyleModel;
                if (wsStyleModel != null)
                    wsStyleModel.namedStyles = null;
                else
                    ((INamedStyleSupport)this.styleModel).NamedStyles = null;
            }
            info.AddValue("styleModel", this.styleModel);
            if (!changeReference)
            {
                ((INamedStyleSupport)this.styleModel).NamedStyles = this.NamedStyles;
                changeReference = true;
            }

            info.AddValue("selectionModel", this.selectionModel);

            // The span models for the data area, headers, footer and corner are added as they are,
            // without any detaching.
            info.AddValue("spanModel", this.spanModel);
            info.AddValue("rowHeaderSpanModel", this.rowHeaderSpanModel);
            info.AddValue("columnHeaderSpanModel", this.columnHeaderSpanModel);
            info.AddValue("columnFooterSpanModel", this.columnFooterSpanModel);
            info.AddValue("sheetCornerSpanModel", this.extraSpanModelD);

            info.AddValue("allowTableCorner", this.allowTableCorner);

            // The frozen row and column counts come from the worksheet view's SplitRow and
            // SplitColumn, not from sheet fields. The trailing counts use the sheet's own fields.
            info.AddValue("View", this.View);
            info.AddValue("activeRow", activeRow);
            info.AddValue("activeColumn", activeColumn);
            info.AddValue("frozenRowCount", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow);
            info.AddValue("frozenColumnCount", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitColumn);

            info.AddValue("frozenTrailingRowCount", frozenTrailingRowCount);
            info.AddValue("frozenTrailingColumnCount", frozenTrailingColumnCount);
            // The background image is written only when one is set, and the layout only when it is
            // not Tile. A missing key therefore stands for no image or for the Tile layout.
            if (BackgroundImage != null)
            {
                info.AddValue("backgroundImage", BackgroundImage, typeof(System.Drawing.Image));
            }
            if (backgroundImageLayout != SheetView.ImageLayout.Tile)
            {
                info.AddValue("backgroundImageLayout", backgroundImageLayout, typeof(SheetView.ImageLayout));
            }
            // displayFormulas is read from the worksheet view rather than a sheet field.
            info.AddValue("displayFormulas", ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayFormulas);
            info.AddValue("displayZero", DisplayZero);
            info.AddValue("visualStyles", visualStyle);
            info.AddValue("grayAreaBackColor", backColor);
            info.AddValue("selBackColor", selectionBackColor);
            info.AddValue("selForeColor", selectionForeColor);
            info.AddValue("selectionStyle", selectionStyle);
            info.AddValue("lockBackColor", lockBackColor);
            info.AddValue("lockForeColor", lockForeColor);
            info.AddValue("cornerHorizontalGridLine", horizontalGridLine);
            info.AddValue("cornerVerticalGridLine", cornerVerticalGridLine);
            info.AddValue("footerCornerHorizontalGridLine", columnFooterCornerHorizontalLine);
            info.AddValue("footerCornerVerticalGridLine", columnFooterCornerVerticalLine);
            info.AddValue("rowHeaderHorizontalGridLine", frozenHorizontalGridLine);
            info.AddValue("rowHeaderVerticalGridLine", frozenVerticalGridLine);
            info.AddValue("columnHeaderHorizontalGridLine", columnHeaderHorizontalGridLine);
            info.AddValue("columnHeaderVerticalGridLine", columnHeaderVerticalGridLine);

            info.AddValue("filterBarVerticalGridLine", this.filterBarVerticalGridLine);
            info.AddValue("filterBarHorizontalGridLine", this.filterBarHorizontalGridLine);
            info.AddValue("filterBarHeaderHorizontalGridLine", this.filterBarHeaderHorizontalGridLine);
            info.AddValue("filterBarHeaderVerticalGridLine", this.filterBarHeaderVerticalGridLine);
            info.AddValue("autoFilterMode", this.autoFilterMode);
            info.AddValue("filterBarHeaderStyle", this.defaultCellStyle);
            info.AddValue("enhancedFilterSortingMode", this.enhancedFilterSortingMode);

            info.AddValue("columnFooterHorizontalGridLine", columnFooterHorizontalGridLine);
            info.AddValue("columnFooterVerticalGridLine", columnFooterVerticalGridLine);
            info.AddValue("nullBackColor", nullBackColor);
            info.AddValue("nullForeColor", nullForeColor);
            info.AddValue("nullFont", nullFont);
            info.AddValue("lockFont", lockFont);
            info.AddValue("selectionFont", selectionFont);
            info.AddValue("horizontalGridLine", columnGridLine);
            info.AddValue("verticalGridLine", gridLine);
            info.AddValue("protect", Protect);
            info.AddValue("enableDiagonalLine", enableDiagonalLine);
            info.AddValue("restrictCols", hasPendingConditionalFormats);
            info.AddValue("restrictRows", isSelectionLocked);
            info.AddValue("tag", tag);
            info.AddValue("startingRowNumber", columnHeaderRows);
            info.AddValue("startingColumnNumber", rowHeaderColumns);
            info.AddValue("rowHeaderAutoText", rowHeaderAutoText);
            info.AddValue("columnHeaderAutoText", columnHeaderAutoText);
            info.AddValue("rowHeaderAutoTextIndex", rowHeaderAutoTextIndex);
            info.AddValue("columnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex);
            info.AddValue("printInfo", printInfo);
            info.AddValue("rowIndexes", rowLayout);
            info.AddValue("columnIndexes", columnLayout);
            info.AddValue("rowViewIndexes", rowAxisState);
            info.AddValue("columnViewIndexes", columnAxisState);
            info.AddValue("dataAutoCellTypes", dataAutoCellTypes);
            info.AddValue("dataAutoHeadings", dataAutoHeadings);
            info.AddValue("dataAutoSizeColumns", dataAutoSizeColumns);
            info.AddValue("rowState", rowFlags);
            info.AddValue("operationMode", operationMode);
            info.AddValue("allowAddNew", DataAllowAddNewCore);
            info.AddValue("allowGroup", allowGroup);
            info.AddValue("maxGroupingLevel", defaultGroupLevel);
            info.AddValue("groupFooterVisible", groupFooterVisible);
            info.AddValue("groupBarInfo", groupBarInfo);
            info.AddValue("cfModel", conditionalFormatting);
            info.AddValue("scrollingContentInfo", scrollingContent);
            info.AddValue("previewRowInfo", previewRowInfo);
            info.AddValue("showRowSelector", isHeaderShown);
            info.AddValue("rowHeaderSelectorIndex", dragStartColumn);
            info.AddValue("showEditingRowSelector", isScrollPending);
            info.AddValue("sheetCornerStyle", footerCellStyle);
            info.AddValue("columnFooterSheetCornerStyle", cachedCellStyle);

            // The zoom factor is taken from the worksheet at the moment of serialization.
            float zoomFactor = worksheet.ZoomFactor;
            info.AddValue("zoomFactor", zoomFactor);
            info.AddValue("columnHeaderAutoSortIndex", autoSortIndex);
            info.AddValue("allowAutoSort", allowAutoSort);
            info.AddValue("showIndicator", columnIndexBackup);

            info.AddValue("autoSortFrozenRows", AutoSortFrozenRows);
            info.AddValue("autoSortTrailingFrozenRows", allowFilter);
            info.AddValue("columnHeaderAutoFilterIndex", autoFilterIndex);
            info.AddValue("rowFilter", rowFilter);

            info.AddValue("drawingContainer", shapesContainer);

            info.AddValue("noteContainer", notesContainer);

            info.AddValue("controlContainer", childControlContainer);
            
            // Sparkline formulas are reloaded under R1C1 reference style before the container is
            // added. The previous style is then restored while ignoreLocalSupport is briefly
            // false, and the formulas are reloaded again with the flag back on, so the sheet ends
            // in its original reference style.
            ReferenceStyle oldStyle = ReferenceStyle;

            ReferenceStyle = Model.ReferenceStyle.R1C1;

            ReloadSparklineFormulas();

            info.AddValue("sparklineContainer", SparklineContainer);

            // The flag is dropped only around the ReferenceStyle restore and set back to true
            // right after it, ahead of the second reload.
            LocalSupport.ignoreLocalSupport = false;

            ReferenceStyle = oldStyle;

            LocalSupport.ignoreLocalSupport = true;

            ReloadSparklineFormulas();

            // The header and footer visibility flags, the shared NamedStyles collection and the
            // range group model come after the per-model entries.
            info.AddValue("columnHeaderVisible", ColumnHeaderVisible);
            info.AddValue("columnFooterVisible", ColumnFooterVisible);
            info.AddValue("rowHeaderVisible", RowHeaderVisible);
            info.AddValue("namedStyles", NamedStyles);
            info.AddValue("RangeGroupModel", RangeGroupModel);

            info.AddValue("RangeGroupBackgroundColor", rangeGroupBackgroundColor);
            info.AddValue("RangeGroupButtonStyle", rangeGroupButtonStyle);
            info.AddValue("StyleInfo", titleInfo);
            info.AddValue("Charts", chartList);

            info.AddValue("autoUpdateNotes", autoUpdateNotes);

            info.AddValue("expandable", expandable);

            info.AddValue("childViews", this.childViews);

            info.AddValue("giList", groupInfos);

            // A table view array is written only when tableRanges3 reports at least one table. The
            // array length follows the worksheet's Tables count, and each element is the View of
            // the matching ViewBoundTable.
            bool hasTable = this.tableRanges3 != null && this.tableRanges3.TableCount > 0;
            info.AddValue("IsContainTables", hasTable);
			if (hasTable)
			{
				var tables = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables;
                ITableRange[] views = new ITableRange[tables.Count];
                for (int i = 0, l = tables.Count; i < l; i++)
                    views[i] = (tables[i] as ViewBoundTable).View;
                info.AddValue("TableViews", views);
            }

            // The caller's original ignoreLocalSupport value is put back here. Validation, tab
            // color and frozen line entries are written under that value.
            LocalSupport.ignoreLocalSupport = lastIgnoreLocalSupport;

            // The flag records whether validation entries follow. When it is true,
            // ValidationsInternal adds its own entries to the same info.
            bool saveValidation = ValidationsInternal != null;
            info.AddValue("saveValidation", saveValidation);
            if (saveValidation)
                ValidationsInternal.m_n(info);

            info.AddValue("SuspendParseFormula", SuspendParseFormula);

            // An undefined tab color is stored as Color.Empty. Any other color is converted to a
            // System.Drawing color using the worksheet's workbook.
            var tabColor = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).TabColor;
            var serializedTabColor = tabColor.IsNoDefinedColor() ? 
                                        Color.Empty : 
                                        GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(tabColor, (GrapeCity.Spreadsheet.Workbook)Worksheet.SpreadBook);
            info.AddValue("TabColor", serializedTabColor);

            // The frozen line color follows the same rule: an undefined color becomes Color.Empty,
            // and any other color is converted through the workbook.
            var frozenLineColor = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineColor;
            var serializedFrozenLineColor = frozenLineColor.IsNoDefinedColor() ?
                                        Color.Empty :
                                        GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(frozenLineColor, (GrapeCity.Spreadsheet.Workbook)Worksheet.SpreadBook);
            info.AddValue("FrozenLineColor", serializedFrozenLineColor);

            info.AddValue("FrozenTrailingStickToEdge", FrozenTrailingStickToEdge);
            info.AddValue("frozenLineThickness", ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineThickness);
        }
        #endregion

        /// <summary>
        /// Set default style to associated RalraNo obj.
        /// </summary>
        private void RebindStyleModels()
        {
            // Each old default style object is unsubscribed before its field is replaced. A newly
            // built delegate with the same target and method removes the matching subscription.
            if (primaryPainter != null)
                primaryPainter.Changed -= ((EventHandler)(new EventHandler(this.OnRowHeaderStyleChanged)));
            if (columnHeaderDefaultStyle != null)
                columnHeaderDefaultStyle.Changed -= ((EventHandler)(new EventHandler(this.OnColumnHeaderStyleChanged)));
            if (columnFooterDefaultStyle != null)
                columnFooterDefaultStyle.Changed -= ((EventHandler)(new EventHandler(this.OnColumnFooterStyleChanged)));
            if (painterCache != null)
                painterCache.Changed -= ((EventHandler)(new EventHandler(this.OnStyleModelChanged2)));


            // These reset calls run while the fields still hold the old style objects, before the
            // four replacements are created.
            ApplyNamedStyle(null, null, true, null);
            ApplyCellStyle(null, null, null, true);

            // Four new SheetNamedStyle objects replace the row header, column header, column
            // footer and data-area defaults. All are built with null for the last two arguments.
            primaryPainter = new SheetNamedStyle(this, null, null);
            columnHeaderDefaultStyle = new SheetNamedStyle(this, null, null);
            columnFooterDefaultStyle = new SheetNamedStyle(this, null, null);
            painterCache = new SheetNamedStyle(this, null, null);

            var wb = RalraNo;
            // When RalraNo is set, handlers are skipped unless its LegacyBehaviors include Style.
            // With no RalraNo, they are skipped when the worksheet's workbook uses flattened
            // styles. If neither RalraNo nor a workbook is present, the handlers are attached.
            bool skipStyleHandlers = wb != null ? ((wb.LegacyBehaviors & LegacyBehaviors.Style) == 0) : (worksheet != null && worksheet.SpreadBook != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook).Styles.IsFlattenStyles);

            // Only when handlers are not skipped are the new styles subscribed and set as direct
            // info at (-1, -1) on the matching style models. When skipped, the models keep
            // whatever direct info they had.
            if (!skipStyleHandlers)
            {
                painterCache.Changed += ((EventHandler)(new EventHandler(this.OnStyleModelChanged2)));
                primaryPainter.Changed += ((EventHandler)(new EventHandler(this.OnRowHeaderStyleChanged)));
                columnHeaderDefaultStyle.Changed += ((EventHandler)(new EventHandler(this.OnColumnHeaderStyleChanged)));
                columnFooterDefaultStyle.Changed += ((EventHandler)(new EventHandler(this.OnColumnFooterStyleChanged)));
                rowHeaderStyleModel.SetDirectInfo(-1, -1, primaryPainter);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefaultStyle);
                columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefaultStyle);
                styleModel.SetDirectInfo(-1, -1, painterCache);
            }

            // The filter style model receives footerCellStyle as its (-1, -1) direct info whether
            // or not the handlers were attached.
            FilterStyleModel.SetDirectInfo(-1, -1, footerCellStyle);
        }

        /// <summary>
        /// Gives the filter bar a new default SheetNamedStyle named after the skin filter bar
        /// style, then applies the skin row header style name through ApplyDefaultStyle.
        /// </summary>
        private void ResetFilterBarStyle()
        {
            FilterBar.DefaultStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinFilterBarStyle.Name);
            ApplyDefaultStyle(null, DefaultStyleCollection.SkinRowHeaderStyle.Name, null);
        }
    }
}
