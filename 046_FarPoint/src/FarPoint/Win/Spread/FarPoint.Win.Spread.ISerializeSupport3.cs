/*
 * Captures, edits and serializes the set of models behind one sheet, and stores per-column
 * auto-sort flags. DocumentModels holds references to the owning sheet's models. It copies them
 * from the owner when it is built or re-pointed, and each property setter pushes a new model into
 * the owner first and then reads back what the owner holds. GetObjectData first drops a pending
 * unbound add-new row and marks worksheet-backed models so they skip worksheet creation, then
 * writes every model under a fixed key with save version 6. The view-order methods edit the
 * owner's paired view-to-model and model-to-view index maps and then reset the layout of the
 * owner's spread views. SaveAutoSortColumns keeps two sparse flag arrays and round-trips them
 * through binary serialization and XML.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml;

    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;

    using Component = System.ComponentModel.Component;
    using Control = System.Windows.Forms.Control;
    using Font = System.Drawing.Font;
    using Image = System.Drawing.Image;
    using TypeConverter = System.ComponentModel.TypeConverter;

    public partial class SheetView
        : Component, ISerializable, IDeserializationCallback, ISerializeSupport3, ISerializeStyles2
    {

        public sealed partial class DocumentModels : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// Writes every captured model into the serialization stream. Any side effects on the
            /// sheet, namely removing an unbound add-new row and setting the ignore-worksheet
            /// flags, happen before anything is written, so the saved data reflects the sheet after
            /// those changes.
            /// </summary>
            public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                // Cleanup is needed only when the owner allows adding new rows and a view row is
                // currently in add-new state, which is shown by an index other than -1.
                if (owner != null && owner.DataAllowAddNew && owner.AutoAddNewRowIndex != -1)
                {
                    // The row is removed only for a data-bound model whose add-new row is not yet
                    // bound to a source record. That row is transient, so it is kept out of the
                    // saved data. A row that is already bound is saved like any other row.
                    if (DataModel2 is IDataSourceSupport
                        && (DataModel2 as IDataSourceSupport).DataSource != null
                        && DataModel2 is IUnboundRowSupport
                        && !(DataModel2 as IUnboundRowSupport).IsRowBound(owner.GetModelRowFromViewRow(owner.AutoAddNewRowIndex)))
                    {
                        // The model index has to be computed while AutoAddNewRowIndex still holds
                        // the view row, because the index is reset to -1 before the removal.
                        int rowIndexToRemove = owner.GetModelRowFromViewRow(owner.AutoAddNewRowIndex);
                        // This keeps the view row so the add-new state can be put back if the
                        // removal throws.
                        int rowInAddNew = owner.AutoAddNewRowIndex;
                        try
                        {
                            // The add-new marker is cleared before the row goes away, so the sheet
                            // never points at a row that no longer exists. After a successful
                            // removal the row stays removed and the marker stays at -1.
                            owner.AutoAddNewRowIndex = -1;
                            // Models that do not implement IRangeSupport keep the row. The add-new
                            // marker is still cleared for them.
                            if (DataModel2 is IRangeSupport)
                            {
                                IRangeSupport data = (IRangeSupport)DataModel2;
                                data.RemoveRows(rowIndexToRemove, 1);
                            }
                        }
                        catch
                        {
                            // If the removal fails, the add-new state is put back and the
                            // exception is rethrown, which aborts the whole serialization.
                            owner.AutoAddNewRowIndex = rowInAddNew; // restore the row in AddNew state in case the user wants to save something else
                            throw;
                        }
                    }
                }
				// Each model whose runtime type matches is flagged so that serializing it does not
				// create worksheet objects. The flags are set here and this method does not clear
				// them again. A model of another type is left as it is.
				if (DataModel2 is WorksheetDataModel) ((WorksheetDataModel)DataModel2).ignoreCreateWorksheetWhenSerialize = true;
				if (RowAxisModel2 is WorksheetAxisModel) ((WorksheetAxisModel)RowAxisModel2).ignoreCreateWorksheet = true;
				if (ColumnAxisModel2 is WorksheetAxisModel) ((WorksheetAxisModel)ColumnAxisModel2).ignoreCreateWorksheet = true;
				if (StyleModel2 is WorksheetStyleModel) ((WorksheetStyleModel)StyleModel2).ignoreCreateWorksheet = true;
                if (RangeGroupModelPart is WorkSheetRangeGroupModel) ((WorkSheetRangeGroupModel)RangeGroupModelPart).ignoreCreateWorksheet = true;
                // The column footer data model is tested against two types, AggregationDataModel
                // here and SubDefaultSheetDataModel below, so whichever type it has gets its flag.
                if (ColumnFooterDataModel3 is AggregationDataModel) ((AggregationDataModel)ColumnFooterDataModel3).ignoreCreateWorksheet = true;
                if (RowHeaderStyleModel2 is SubDefaultSheetStyleModel) ((SubDefaultSheetStyleModel)RowHeaderStyleModel2).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnHeaderStyleModel2 is SubDefaultSheetStyleModel) ((SubDefaultSheetStyleModel)ColumnHeaderStyleModel2).ignoreCreateWorksheetWhenSerialize = true;
                if (RowHeaderDataModel2 is SubDefaultSheetDataModel) ((SubDefaultSheetDataModel)RowHeaderDataModel2).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnHeaderDataModel2 is SubDefaultSheetDataModel) ((SubDefaultSheetDataModel)ColumnHeaderDataModel2).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnFooterDataModel3 is SubDefaultSheetDataModel) ((SubDefaultSheetDataModel)ColumnFooterDataModel3).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnFooterStyleModel2 is SubDefaultSheetStyleModel) ((SubDefaultSheetStyleModel)ColumnFooterStyleModel2).ignoreCreateWorksheetWhenSerialize = true;
                if (RowHeaderColumnAxisModel2 is SubWorksheetAxisModel) ((SubWorksheetAxisModel)RowHeaderColumnAxisModel2).ignoreCreateWorksheet = true;
                if (ColumnHeaderRowAxisModel2 is SubWorksheetAxisModel) ((SubWorksheetAxisModel)ColumnHeaderRowAxisModel2).ignoreCreateWorksheet = true;
                if (ColumnFooterRowAxisModel2 is SubWorksheetAxisModel) ((SubWorksheetAxisModel)ColumnFooterRowAxisModel2).ignoreCreateWorksheet = true;

                // These key names and the version number are what the deserialization side reads
                // back. Renaming a key or changing the value written under it breaks loading of
                // saved streams.
                info.AddValue("DocumentModels_saveVersion", 6);
                info.AddValue("dataModel", DataModel2);
                info.AddValue("rowHeaderDataModel", RowHeaderDataModel2);
                info.AddValue("columnHeaderDataModel", ColumnHeaderDataModel2);
                info.AddValue("columnFooterDataModel", ColumnFooterDataModel3);
                info.AddValue("rowHeaderStyleModel", RowHeaderStyleModel2);
                info.AddValue("columnHeaderStyleModel", ColumnHeaderStyleModel2);
                // The filter bar is written from its backing field rather than through a property.
                info.AddValue("filterBar", filterBarField);
                info.AddValue("filterBarHeaderStyle", FilterBarHeaderStyle3);
                info.AddValue("columnFooterStyleModel", ColumnFooterStyleModel2);
                info.AddValue("rowAxisModel", RowAxisModel2);
                info.AddValue("columnAxisModel", ColumnAxisModel2);
                info.AddValue("rowHeaderColumnAxisModel", RowHeaderColumnAxisModel2);
                info.AddValue("columnHeaderRowAxisModel", ColumnHeaderRowAxisModel2);
                info.AddValue("columnFooterRowAxisModel", ColumnFooterRowAxisModel2);
                info.AddValue("styleModel", StyleModel2);
                info.AddValue("selectionModel", SelectionModel2);
                info.AddValue("spanModel", SpanModel2);
                info.AddValue("rowHeaderSpanModel", RowHeaderSpanModel2);
                info.AddValue("columnHeaderSpanModel", ColumnHeaderSpanModel2);
                info.AddValue("columnFooterSpanModel", ColumnFooterSpanModel2);
                info.AddValue("columnFooterSheetCornerStyle", ColumnFooterSheetCornerStyle3);
                info.AddValue("sheetCornerStyle", SheetCornerStyle3);
                // The "viewportInfo" key is written on every path, holding null whenever there is
                // no real split.
                if (ViewportInfo2 != null)
                {
                    // Viewport info is kept only when the sheet is split into more than one pane
                    // in either direction. For example, 2 row panes by 1 column pane writes the
                    // info, while 1 by 1 writes null.
                    if (ViewportInfo2.RowPaneCount > 1 || ViewportInfo2.ColumnPaneCount > 1)
                    {
                        info.AddValue("viewportInfo", ViewportInfo2);
                    }
                    else
                    {
                        info.AddValue("viewportInfo", null);
                    }
                }
                else
                {
                    info.AddValue("viewportInfo", null);
                }

                info.AddValue("drawingContainer", DrawingContainer2);
                info.AddValue("notesContainer", NotesContainer2);

                // The sparkline container is left out entirely when the data model supports
                // grouping, so in that case the "sparklineContainer" key is missing from the
                // stream rather than null.
                if (!(DataModel2 is IGroupSupport))
                {
                    info.AddValue("sparklineContainer", SparklineContainer2);
                }
                info.AddValue("conditionalFormattingModel", ConditionalFormattingModel);
                info.AddValue("rangeGroupModel", RangeGroupModelPart);
                info.AddValue("sheetCornerStyleModel", SheetCornerStyleModel2);
                info.AddValue("sheetCornerSpanModel", SheetCornerSpanModel3);
                info.AddValue("sheetCornerDataModel", SheetCornerDataModel3);

            }

            /// <summary>
            /// Binds to a sheet and immediately copies its current model references, so the
            /// properties are usable right after construction.
            /// </summary>
            internal DocumentModels(SheetView sheetView)
            {
                owner = sheetView;
                CaptureSheetModels();
            }

            /// <summary>
            /// Assigning a new sheet copies the models again, which replaces every captured
            /// reference with that sheet's models.
            /// </summary>
            internal SheetView SheetView
            {
                get 
                { 
                    return owner; 
                }
                set 
                { 
                    owner = value;
                    CaptureSheetModels();
                }
            }

            /// <summary>
            /// Copies each model reference from the owner into this object's fields. With a null
            /// owner nothing changes and the previous references stay in place. Model references
            /// are copied, not the models, so edits through either side reach the same objects.
            /// </summary>
            private void CaptureSheetModels()
            {
                if (owner != null)
                {
                    this.DataModel2 = owner.dataModel;
                    this.RowHeaderDataModel2 = owner.rowHeaderDataModel;
                    this.ColumnHeaderDataModel2 = owner.columnHeaderDataModel;
                    this.ColumnFooterDataModel3 = owner.ColumnFooterDataModel2;
                    this.ColumnHeaderStyleModel2 = owner.columnHeaderStyleModel;
                    this.ColumnFooterStyleModel2 = owner.columnFooterStyleModel;
                    this.RowHeaderStyleModel2 = owner.rowHeaderStyleModel;
                    this.RowAxisModel2 = owner.rowAxisModel;
                    this.ColumnAxisModel2 = owner.columnAxisModel;
                    this.RowHeaderColumnAxisModel2 = owner.rowHeaderAxisModel;
                    this.ColumnHeaderRowAxisModel2 = owner.columnHeaderAxisModel;
                    this.ColumnFooterRowAxisModel2 = owner.columnFooterAxisModel;
                    this.StyleModel2 = owner.styleModel;
                    this.SelectionModel2 = owner.selectionModel;
                    this.SpanModel2 = owner.spanModel;
                    this.RowHeaderSpanModel2 = owner.rowHeaderSpanModel;
                    this.ColumnHeaderSpanModel2 = owner.columnHeaderSpanModel;
                    this.ColumnFooterSpanModel2 = owner.columnFooterSpanModel;
                    this.ColumnFooterSheetCornerStyle3 = owner.ColumnFooterSheetCornerStyle2;
                    this.SheetCornerStyle3 = owner.SheetCornerStyle2;               
                    this.FilterBarHeaderStyle3 = owner.FilterBarHeaderStyle;
                    this.filterBarField = owner.FilterBar;                    
                    this.ViewportInfo2 = owner.ViewportInfo;
                    this.DrawingContainer2 = owner.DrawingContainer;
                    this.NotesContainer2 = owner.NotesContainer;
                    this.SparklineContainer2 = owner.SparklineContainer;
                    this.RangeGroupModelPart = owner.RangeGroupModel;
                    this.SheetCornerDataModel3 = owner.SheetCornerDataModel2;
                    this.SheetCornerSpanModel3 = owner.SheetCornerSpanModel2;
                    this.SheetCornerStyleModel2 = owner.styleModel2;
                    this.ConditionalFormattingModel = owner.conditionalFormattingModel;
                }
            }

            /// <summary>
            /// With an owner, the getter returns the model that was read back from the owner after
            /// the last assignment.
            /// </summary>
            public IConditionalFormattingModel ConditionalFormatting
            {
                get 
                {
                    return ConditionalFormattingModel;
                }
                set 
                {
                    // A null assignment throws ArgumentNullException without a parameter name,
                    // unlike the other setters here.
                    if (value == null)
                        throw new ArgumentNullException();

                    if (owner != null)
                    {
                        // The owner is assigned first, and then its property is read back. That
                        // way this object holds whatever model the owner actually ended up with,
                        // which may not be the object that was passed in. Without an owner, the
                        // value is stored as given.
                        owner.ConditionalFormatting = value;
                        ConditionalFormattingModel = owner.ConditionalFormatting;
                    }
                    else
                    {
                        ConditionalFormattingModel = value;
                    }
                }
            }

            /// <summary>
            /// Column axis model. The setter rejects null, applies the value to the owner when
            /// there is one, and keeps the owner's own field afterwards.
            /// </summary>
            public ISheetAxisModel ColumnAxis
            {
                get 
                {
                    return this.ColumnAxisModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnAxisModel = value;
                        // The value is read back from the owner's field columnAxisModel, not from
                        // the public property that was just set.
                        ColumnAxisModel2 = owner.columnAxisModel;
                    }
                    else
                    {
                        ColumnAxisModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column header data model. It is pushed to the owner and then read back, or stored
            /// directly when there is no owner.
            /// </summary>
            public ISheetDataModel ColumnHeaderData
            {
                get 
                { 
                    return this.ColumnHeaderDataModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnHeaderDataModel = value;
                        this.ColumnHeaderDataModel2 = owner.ColumnHeaderDataModel;
                    }
                    else
                    {
                        ColumnHeaderDataModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column footer data model. It follows the same push-then-read-back rule, and a null
            /// assignment throws.
            /// </summary>
            public ISheetDataModel ColumnFooterData
            {
                get 
                { 
                    return this.ColumnFooterDataModel3; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnFooterDataModel = value;
                        this.ColumnFooterDataModel3 = owner.ColumnFooterDataModel;
                    }
                    else
                    {
                        ColumnFooterDataModel3 = value;
                    }
                }
            }

            /// <summary>
            /// Row axis of the column header area. When there is an owner, it is assigned through
            /// the owner and then re-read.
            /// </summary>
            public ISheetAxisModel ColumnHeaderRowAxis
            {
                get { return this.ColumnHeaderRowAxisModel2; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnHeaderRowAxisModel = value;
                        this.ColumnHeaderRowAxisModel2 = owner.ColumnHeaderRowAxisModel;
                    }
                    else
                    {
                        ColumnHeaderRowAxisModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Row axis of the column footer area. It uses the same owner round trip as the other
            /// axis setters.
            /// </summary>
            public ISheetAxisModel ColumnFooterRowAxis
            {
                get 
                { 
                    return this.ColumnFooterRowAxisModel2; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnFooterRowAxisModel = value;
                        this.ColumnFooterRowAxisModel2 = owner.ColumnFooterRowAxisModel;
                    }
                    else
                    {
                        ColumnFooterRowAxisModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column header span model. A null assignment throws, and with an owner the owner's
            /// resulting model is kept.
            /// </summary>
            public ISheetSpanModel ColumnHeaderSpan
            {
                get 
                { 
                    return ColumnHeaderSpanModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnHeaderSpanModel = value;
                        ColumnHeaderSpanModel2 = owner.ColumnHeaderSpanModel;
                    }
                    else
                    {
                        ColumnHeaderSpanModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column footer span model, kept in step with the owner in the same way.
            /// </summary>
            public ISheetSpanModel ColumnFooterSpan
            {
                get { return this.ColumnFooterSpanModel2; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnFooterSpanModel = value;
                        ColumnFooterSpanModel2 = owner.ColumnFooterSpanModel;
                    }
                    else
                    {
                        ColumnFooterSpanModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column header style model. It is assigned to the owner and then read back.
            /// </summary>
            public ISheetStyleModel ColumnHeaderStyle
            {
                get 
                { 
                    return this.ColumnHeaderStyleModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (this.owner != null)
                    {
                        this.owner.ColumnHeaderStyleModel = value;
                        this.ColumnHeaderStyleModel2 = this.owner.ColumnHeaderStyleModel;
                    }
                    else
                    {
                        this.ColumnHeaderStyleModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column footer style model, with the same null check and read-back.
            /// </summary>
            public ISheetStyleModel ColumnFooterStyle
            {
                get 
                { 
                    return this.ColumnFooterStyleModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.ColumnFooterStyleModel = value;
                        this.ColumnFooterStyleModel2 = owner.ColumnFooterStyleModel;
                    }
                    else
                    {
                        ColumnFooterStyleModel2 = value;
                    }
                }
            }
            
            /// <summary>
            /// Main cell data model. This is the model GetObjectData inspects for add-new row
            /// cleanup and for grouping support.
            /// </summary>
            public ISheetDataModel Data
            {
                get 
                { 
                    return this.DataModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                        owner.DataModel = value;
                        this.DataModel2 = owner.DataModel;
                    }
                    else
                    {
                        this.DataModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Main row axis model. After setting it on the owner, the value is re-read from the
            /// owner's rowAxisModel field.
            /// </summary>
            public ISheetAxisModel RowAxis
            {
                get 
                {
                    return this.RowAxisModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.RowAxisModel = value;
                        this.RowAxisModel2 = owner.rowAxisModel;
                    }
                    else
                    {
                        RowAxisModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Column axis of the row header area.
            /// </summary>
            public ISheetAxisModel RowHeaderColumnAxis
            {
                get 
                { 
                    return this.RowHeaderColumnAxisModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.RowHeaderColumnAxisModel = value;
                        this.RowHeaderColumnAxisModel2 = owner.RowHeaderColumnAxisModel;
                    }
                    else
                    {
                        this.RowHeaderColumnAxisModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Row header data model, synchronized with the owner in the same way.
            /// </summary>
            public ISheetDataModel RowHeaderData 
            {
                get 
                { 
                    return this.RowHeaderDataModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                       owner.RowHeaderDataModel = value;
                       this.RowHeaderDataModel2 = owner.RowHeaderDataModel;
                    }
                    else
                    {
                        this.RowHeaderDataModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Row header span model.
            /// </summary>
            public ISheetSpanModel RowHeaderSpan
            {
                get { return this.RowHeaderSpanModel2; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (this.owner != null)
                    {
                        owner.RowHeaderSpanModel = value;
                        this.RowHeaderSpanModel2 = owner.RowHeaderSpanModel;
                    }
                    else
                    {
                        RowHeaderSpanModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Row header style model.
            /// </summary>
            public ISheetStyleModel RowHeaderStyle
            {
                get 
                { 
                    return this.RowHeaderStyleModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.RowHeaderStyleModel = value;
                        this.RowHeaderStyleModel2 = owner.RowHeaderStyleModel;
                    }
                    else
                    {
                        RowHeaderStyleModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Sheet corner data model. Unlike the setters above, it stores the passed value itself
            /// rather than reading back what the owner holds.
            /// </summary>
            public ISheetDataModel SheetCornerData
            {
                get 
                { 
                    return this.SheetCornerDataModel3; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.SheetCornerDataModel = value;
                    }
                    
                    this.SheetCornerDataModel3 = value;
                }
            }

            /// <summary>
            /// Sheet corner span model. It also keeps the passed value instead of re-reading it
            /// from the owner.
            /// </summary>
            public ISheetSpanModel SheetCornerSpan
            {
                get { return this.SheetCornerSpanModel3; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.SheetCornerSpanModel = value;
                    }
                    
                    this.SheetCornerSpanModel3 = value;
                }
            }

            /// <summary>
            /// Sheet corner style model. The passed value is stored directly after it is forwarded
            /// to the owner.
            /// </summary>
            public ISheetStyleModel SheetCornerStyle
            {
                get 
                { 
                    return this.SheetCornerStyleModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    if (owner != null)
                    {
                        owner.SheetCornerStyleModel = value;
                    }
                    
                    this.SheetCornerStyleModel2 = value;
                }
            }

            /// <summary>
            /// Selection model. It is forwarded to the owner when there is one, and the passed
            /// value is always what is stored here.
            /// </summary>
            public ISheetSelectionModel Selection
            {
                get 
                { 
                    return this.SelectionModel2; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                        owner.SelectionModel = value;
                    }
                    
                    this.SelectionModel2 = value;
                }
            }

            /// <summary>
            /// Main span model, synchronized by reading it back from the owner.
            /// </summary>
            public ISheetSpanModel Span
            {
                get { return this.SpanModel2; }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                        owner.SpanModel = value;
                        this.SpanModel2 = owner.SpanModel;
                    }
                    else
                    {
                        SpanModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Main style model. With an owner, the stored value is re-read from the owner's
            /// styleModel field.
            /// </summary>
            public ISheetStyleModel Style
            {
                get 
                { 
                    return this.StyleModel2; 
                }
                set 
                {
                    // A GroupStyleModel that is not targeted is ignored: the call returns
                    // silently, and neither this object nor the owner changes. This check runs
                    // before the null check.
                    if (value is GroupStyleModel && !((GroupStyleModel)value).IsTargetted())
                        return;
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                        owner.StyleModel = value;
                        this.StyleModel2 = owner.styleModel;
                    }
                    else
                    {
                        StyleModel2 = value;
                    }
                }
            }

            /// <summary>
            /// Range group model. A null assignment throws, and with an owner the owner's resulting
            /// model is kept.
            /// </summary>
            public IRangeGroupModel RangeGroupModel
            {
                get 
                { 
                    return this.RangeGroupModelPart; 
                }
                set 
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    
                    if (owner != null)
                    {
                        owner.RangeGroupModel = value;
                        this.RangeGroupModelPart = owner.RangeGroupModel;
                    }
                    else
                    {
                        RangeGroupModelPart = value;
                    }
                }
            }

            /// <summary>
            /// Resets the layout of every spread view attached to the owner, so that changed view
            /// orders take effect on screen. It does nothing when there is no owner or the owner
            /// has no views.
            /// </summary>
            private void RefreshSpreadViews()
            {
                if (owner != null && owner.spreadViews != null && owner.spreadViews.Count > 0)
                {
                    foreach (SpreadView sv in owner.spreadViews)
                    {
                        sv.ResetLayout();
                    }
                }
            }
            

            /// <summary>
            /// Maps one model column to a view position and records the reverse mapping. Both
            /// arguments must lie in 0 to ColumnCount - 1, otherwise IndexOutOfRangeException is
            /// thrown with a message built from a resource string. An owner must be attached.
            /// </summary>
            public void SetViewColumnIndex(int modelColumnIndex, int value)
            {
                if (modelColumnIndex < 0 || modelColumnIndex >= owner.ColumnCount)
                {
                    string msg = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidModelColumnIndex");
                    throw new IndexOutOfRangeException(string.Format(msg,
                        modelColumnIndex.ToString(), (owner.ColumnCount-1).ToString()));
                }
                if (value < 0 || value >= owner.ColumnCount)
                {
                    string msg = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidValue2");
                    throw new IndexOutOfRangeException(string.Format(msg,
                        value.ToString(), (owner.ColumnCount - 1).ToString()));
                }                
                // An identity mapping is stored by clearing both entries to null, which keeps the
                // sparse maps empty for unmoved columns.
                if (value == modelColumnIndex)
                {
                    owner.ColumnViewIndexes[modelColumnIndex] = owner.ColumnIndexes[value] = null;
                }
                else
                {
                    // Only this pair is updated. For example, with 5 columns,
                    // SetViewColumnIndex(1, 3) sets view index 3 for model column 1 and model
                    // index 1 for view column 3. The entries for model column 3 and view column 1
                    // are untouched, so the caller must also call (3, 1) to keep the two maps a
                    // consistent swap.
                    owner.ColumnViewIndexes[modelColumnIndex] = value;
                    owner.ColumnIndexes[value] = modelColumnIndex;                    
                }
                RefreshSpreadViews();
            }

            /// <summary>
            /// Maps one model row to a view position, with the same range checks against RowCount,
            /// the same null-for-identity rule and the same pairwise update as SetViewColumnIndex.
            /// </summary>
            public void SetViewRowIndex(int modelRowIndex, int value)
            {
                if (modelRowIndex < 0 || modelRowIndex >= owner.RowCount)
                {
                    string msg = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidModelRowIndex");
                    throw new IndexOutOfRangeException(string.Format(msg,
                        modelRowIndex.ToString(), (owner.RowCount-1).ToString()));
                }
                if (value < 0 || value >= owner.RowCount)
                {
                    string msg = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidValue2");
                    throw new IndexOutOfRangeException(string.Format(msg,
                        value.ToString(), (owner.RowCount - 1).ToString()));
                }
                if (value == modelRowIndex)
                {
                    owner.RowViewIndexes[modelRowIndex] = owner.RowIndexes[value] = null;
                }
                else
                {
                    owner.RowViewIndexes[modelRowIndex] = value;
                    owner.RowIndexes[value] = modelRowIndex;
                }
                RefreshSpreadViews();
            }
            
            /// <summary>
            /// Clears both column maps so every column shows in model order again. Nothing happens,
            /// including no layout reset, when the reverse map is null.
            /// </summary>
            public void ResetViewColumnIndexes()
            {
                if (owner.ColumnIndexes != null)
                {
                    owner.ColumnIndexes.Clear();
                    owner.ColumnViewIndexes.Clear();
                    RefreshSpreadViews();
                }
            }

            /// <summary>
            /// Clears both row maps, then runs the column filters again so filtering is applied to
            /// the restored row order.
            /// </summary>
            public void ResetViewRowIndexes()
            {
                if (owner.RowIndexes != null)
                {
                    owner.RowIndexes.Clear();
                    owner.RowViewIndexes.Clear();
                    RefreshSpreadViews();
                }
                if (owner.RowFilter != null)
                {
                    // Each filtered column whose filter text is null or empty is skipped. The
                    // others are filtered again with their stored text.
                    int[] filteredColumns = owner.RowFilter.GetFilteredColumnIndexes();
                    foreach (int colFilteredIndex in filteredColumns)
                    {
                        string s = owner.RowFilter.GetColumnFilterBy(colFilteredIndex);
                        if (s != null && s.Length > 0)
                        {
                            owner.AutoFilterColumn(colFilteredIndex, s, 0);
                        }
                    }
                }
            }
           
            /// <summary>
            /// Reports whether any column has been moved, meaning the reverse map reports a
            /// populated end beyond zero. A null map counts as none moved.
            /// </summary>
            public bool IsAnyColumnViewIndexSet()
            {
                return owner.ColumnIndexes != null && owner.ColumnIndexes.PopulatedEnd > 0;
            }

            /// <summary>
            /// Row counterpart of IsAnyColumnViewIndexSet, checked against the row reverse map.
            /// </summary>
            public bool IsAnyRowViewIndexSet()
            {
                return owner.RowIndexes != null && owner.RowIndexes.PopulatedEnd > 0;
            }

            /// <summary>
            /// Returns the column view order as an object array, with every unset entry replaced by
            /// its own index. For example, [null, 3, null, 1] becomes [0, 3, 2, 1]. It returns null
            /// when the owner's map converts to null.
            /// </summary>
            internal object[] GetColumnViewOrder()
            {
                object[] viewIndexes = (object[])owner.ColumnViewIndexes;
                if (viewIndexes != null)
                {
                    int length = viewIndexes.Length;
                    for (int i = 0; i < length; i++)
                    {
                        if (viewIndexes[i] == null)
                            viewIndexes[i] = i;
                    }
                }
                return viewIndexes;
            }

            /// <summary>
            /// Row counterpart of GetColumnViewOrder, filling unset entries with their own index.
            /// </summary>
            internal object[] GetRowViewOrder()
            {
                object[] viewIndexes = (object[])owner.RowViewIndexes;
                if (viewIndexes != null)
                {
                    int length = viewIndexes.Length;
                    for (int i = 0; i < length; i++)
                    {
                        if (viewIndexes[i] == null)
                            viewIndexes[i] = i;
                    }
                }
                return viewIndexes;
            }

            /// <summary>
            /// Restores a column order from an array like the one GetColumnViewOrder returns, and
            /// rebuilds the reverse map from scratch. For [0, 3, 2, 1], positions 0 and 2 become
            /// null in both maps, while view column 3 maps to model 1 and view column 1 maps to
            /// model 3.
            /// </summary>
            internal void SetColumnViewOrder(object[] viewOrder)
            {
                owner.ColumnViewIndexes = (SparseArray2)viewOrder;
                owner.ColumnIndexes.Clear();
                for (int i = 0; i < viewOrder.Length; i++)
                {
                    // Entries that are not integers, such as nulls, are skipped and leave the
                    // matching view entry as it was given.
                    if (viewOrder[i] is int)
                    {
                        int index = (int)viewOrder[i];
                        if (index == i)
                        {
                            owner.ColumnIndexes[i] = owner.ColumnViewIndexes[i] = null;
                        }
                        else
                        {
                            owner.ColumnIndexes[index] = i;
                        }
                    }
                }
                // The owner is told that cells changed so that dependent state updates for the new
                // order.
                owner.NotifyCellChanged(-1, -1);
            }

            /// <summary>
            /// Row counterpart of SetColumnViewOrder. It also resets the spread view layouts after
            /// notifying the owner.
            /// </summary>
            internal void SetRowViewOrder(object[] viewOrder)
            {
                owner.RowViewIndexes = (SparseArray2)viewOrder;
                owner.RowIndexes.Clear();
                for (int i = 0; i < viewOrder.Length; i++)
                {
                    if (viewOrder[i] is int)
                    {
                        int index = (int)viewOrder[i];
                        if (index == i)
                        {
                            owner.RowIndexes[i] = owner.RowViewIndexes[i] = null;
                        }
                        else
                        {
                            owner.RowIndexes[index] = i;
                        }
                    }
                }
                owner.NotifyCellChanged(-1, -1);
                RefreshSpreadViews();
            }
        }

        /// <summary>
        /// Holds two per-column flags: whether auto-sort is allowed, which defaults to false, and
        /// whether the sort indicator is shown, which defaults to true. Both binary serialization
        /// and XML serialization are supported.
        /// </summary>
        [Serializable, TypeConverter(typeof(XmlSerializeSupportConverter))]
        public class SaveAutoSortColumns : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// Per-column auto-sort permission. An unset entry means false.
            /// </summary>
            internal SparseArray2 AllowAutoSortFlags;
            /// <summary>
            /// Per-column sort indicator visibility. An unset entry means true.
            /// </summary>
            internal SparseArray2 ShowIndicatorFlags;
            /// <summary>
            /// Written into binary streams. The reading constructor treats version 0 as bit arrays
            /// and any other value as sparse arrays.
            /// </summary>
            private const int SaveVersion = 1;

            internal SaveAutoSortColumns()
            {
                AllowAutoSortFlags = new SparseArray2();
                ShowIndicatorFlags = new SparseArray2();
            }

            internal SaveAutoSortColumns(SparseArray2 allowAutoSort, SparseArray2 showIndicator)
            {
                this.AllowAutoSortFlags = allowAutoSort;
                this.ShowIndicatorFlags = showIndicator;
            }

            /// <summary>
            /// Public constructor from bit arrays. Each array is copied into a bool array and
            /// wrapped in a sparse array of the same length. A null argument leaves the matching
            /// field null.
            /// </summary>
            public SaveAutoSortColumns(System.Collections.BitArray allowAutoSort, System.Collections.BitArray showIndicator)
            {
                if (allowAutoSort != null)
                {
                    bool[] a = new bool[allowAutoSort.Length];
                    if (allowAutoSort.Length > 0)
                        allowAutoSort.CopyTo(a, 0);

                    this.AllowAutoSortFlags = new SparseArray2(allowAutoSort.Length, a);
                }
                if (showIndicator != null)
                {
                    bool[] a = new bool[showIndicator.Length];
                    if (showIndicator.Length > 0)
                        showIndicator.CopyTo(a, 0);

                    this.ShowIndicatorFlags = new SparseArray2(showIndicator.Length, a);
                }

            }

            /// <summary>
            /// Binary deserialization. Version 0 streams carry bit arrays, which are converted the
            /// same way as in the public constructor, while later versions carry the sparse arrays
            /// directly.
            /// </summary>
            protected SaveAutoSortColumns(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                int version = info.GetInt32("SaveAutoSortColumns_saveVersion");
                if (version == 0)
                {
                    System.Collections.BitArray allowAutoSortBits = (System.Collections.BitArray)info.GetValue("allowAutoSort", typeof(System.Collections.BitArray));
                    System.Collections.BitArray showIndicatorBits = (System.Collections.BitArray)info.GetValue("showIndicator", typeof(System.Collections.BitArray));

                    if (allowAutoSortBits != null)
                    {
                        bool[] allowAutoSort = new bool[allowAutoSortBits.Length];
                        if (allowAutoSortBits.Length > 0)
                            allowAutoSortBits.CopyTo(allowAutoSort, 0);
                        this.AllowAutoSortFlags = new SparseArray2(allowAutoSortBits.Length, allowAutoSort);
                    }

                    if (showIndicatorBits != null)
                    {
                        bool[] showIndicator = new bool[showIndicatorBits.Length];
                        if (showIndicatorBits.Length > 0)
                            showIndicatorBits.CopyTo(showIndicator, 0);
                        this.ShowIndicatorFlags = new SparseArray2(showIndicatorBits.Length, showIndicator);
                    }
                }
                else
                {
                    this.AllowAutoSortFlags = (SparseArray2)info.GetValue("allowAutoSort", typeof(SparseArray2));
                    this.ShowIndicatorFlags = (SparseArray2)info.GetValue("showIndicator", typeof(SparseArray2));
                }

            }

            /// <summary>
            /// Builds a new bit array from the sparse flags, one bit per column up to the flag
            /// array's length. Changing the returned bits does not change this object.
            /// </summary>
            public System.Collections.BitArray AllowAutoSort
            {
                get
                {
                    bool[] a = new bool[AllowAutoSortFlags.Length];
                    object[] tmp = (object[])AllowAutoSortFlags;
                    Array.Copy(tmp, a, AllowAutoSortFlags.Length);
                    return new System.Collections.BitArray(a);
                }
            }

            /// <summary>
            /// Builds a new bit array of indicator flags in the same way as AllowAutoSort.
            /// </summary>
            public System.Collections.BitArray ShowIndicator
            {
                get
                {
                    bool[] a = new bool[ShowIndicatorFlags.Length];
                    object[] tmp = (object[])ShowIndicatorFlags;
                    Array.Copy(tmp, a, ShowIndicatorFlags.Length);
                    return new System.Collections.BitArray(a);
                }
            }

            public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                info.AddValue("SaveAutoSortColumns_saveVersion", SaveVersion);
                info.AddValue("allowAutoSort", AllowAutoSortFlags);
                info.AddValue("showIndicator", ShowIndicatorFlags);
            }

            /// <summary>
            /// Writes one Column element for each column whose flags differ from the defaults. It
            /// walks both sparse arrays together in ascending index order and always returns true.
            /// </summary>
            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                int allowAutoSortCount = AllowAutoSortFlags.PopulatedEnd;
                int showIndicatorCount = ShowIndicatorFlags.PopulatedEnd;
                int allowAutoSortIndex, showIndicatorIndex;
                int index = -1;
                while (true)
                {
                   // Both cursors restart from the last index written, so each array's next
                   // populated entry after it is found. GetNext sets a cursor to -1 once that
                   // array has no more entries.
                   allowAutoSortIndex = index;
                   showIndicatorIndex = index;
                   AllowAutoSortFlags.GetNext(ref allowAutoSortIndex);
                   ShowIndicatorFlags.GetNext(ref showIndicatorIndex);

                   // The smaller of the two next indexes is processed, and the loop ends when both
                   // arrays are exhausted. For example, with allow-sort set only at 2 and the
                   // indicator set only at 5, column 2 is handled first, then 5, then the loop
                   // stops.
                   if (allowAutoSortIndex > -1 && showIndicatorIndex > -1)
                        index = Math.Min(allowAutoSortIndex, showIndicatorIndex);
                   else if (allowAutoSortIndex > -1)
                        index = allowAutoSortIndex;
                   else if (showIndicatorIndex > -1)
                        index = showIndicatorIndex;
                   else
                        break;

                    bool allowAuto = false;
                    bool showSortIndicator = true;

                    // Indexes past an array's populated end keep the default values.
                    if (index < allowAutoSortCount)
                    {
                        object tempObj = AllowAutoSortFlags[index];
                        if (tempObj is bool)
                            allowAuto = (bool)tempObj;
                    }

                    if (index < showIndicatorCount)
                    {
                        object tempObj = ShowIndicatorFlags[index];
                        if (tempObj is bool)
                            showSortIndicator = (bool)tempObj;
                    }

                    // A column set to allow-sort false with the indicator shown matches the
                    // defaults, so no element is written for it.
                    if (allowAuto || !showSortIndicator)
                    {
                        w.WriteStartElement("Column");
                        w.WriteAttributeString("index", index.ToString());
                        
                        if (allowAuto)
                            w.WriteAttributeString("allowAutoSort", "true");
                        if (!showSortIndicator)
                            w.WriteAttributeString("showSortIndicator", "false");
                            
                        w.WriteEndElement();
                    }
                }

                return true;
            }

            /// <summary>
            /// Reads Column elements and sets both flags for each index, reading until the reader
            /// has no more nodes. An empty element means no columns were saved, and true is
            /// returned at once.
            /// </summary>
            public bool Deserialize(XmlNodeReader r)
            {
                if (r.IsEmptyElement)
                    return true;

                do
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name.Equals("Column"))
                    {
                        if (r.MoveToAttribute("index"))
                        {
                            int index = System.Xml.XmlConvert.ToInt32(r.Value);
                            // The arrays grow to fit the index. For example, index 7 with length 3
                            // sets the length to 8.
                            if (index >= AllowAutoSortFlags.Length)
                                AllowAutoSortFlags.Length = index + 1;

                            if (index >= ShowIndicatorFlags.Length)
                                ShowIndicatorFlags.Length = index + 1;

                            // The value is lowercased with the invariant culture because
                            // XmlConvert.ToBoolean accepts only lowercase literals. A missing
                            // attribute sets the default false.
                            if (r.MoveToAttribute("allowAutoSort"))
                                AllowAutoSortFlags[index] = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            else
                                AllowAutoSortFlags[index] = false;

                            // A missing showSortIndicator attribute sets the default true, which
                            // matches what Serialize leaves out.
                            if (r.MoveToAttribute("showSortIndicator"))
                                ShowIndicatorFlags[index] = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            else
                                ShowIndicatorFlags[index] = true;
                        }
                    }
                } while (r.Read());
                return true;
            }
        }

        /// <summary>
        /// Thrown for a multi-column move. It carries the column count passed by the thrower,
        /// together with the exception that caused it.
        /// </summary>
        public class MultipleColumnMovingException : Exception
        {
            private int movedColumnCount;
            public MultipleColumnMovingException(int actualMovedColumnCount, Exception innerException)
                : base("Exception when moving multiple columns", innerException)
            {
                this.movedColumnCount = actualMovedColumnCount;
            }

            public int ActualMovedColumnCount
            {
                get { return movedColumnCount; }
            }
        }

        /// <summary>
        /// Thrown for a multi-row move. It carries the row count passed by the thrower, together
        /// with the exception that caused it.
        /// </summary>
        public class MultipleRowMovingException : Exception
        {
            private int movedRowCount;
            public MultipleRowMovingException(int actualMovedRowCount, Exception innerException)
                : base("Exception when moving multiple rows", innerException)
            {
                this.movedRowCount = actualMovedRowCount;
            }

            public int ActualMovedRowCount
            {
                get { return movedRowCount; }
            }
        }
    }
}
