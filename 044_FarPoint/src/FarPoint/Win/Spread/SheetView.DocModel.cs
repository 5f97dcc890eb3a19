/*
 * Holds references to all the models a SheetView draws on and saves or restores them as one object
 * through ISerializable. When built from a live sheet, DocumentModels copies the sheet's model
 * references in LoadFromSheetView. When built by the serialization constructor, it rebuilds them
 * from a versioned stream and binds each worksheet-backed model to one new default worksheet. Each
 * public property setter pushes a new model into the owning sheet, if there is one, and then keeps
 * what the sheet ends up holding. GetObjectData and the serialization constructor must agree on
 * key names and on the version gates that decide which keys exist.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Data;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using System.ComponentModel.Design.Serialization;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Windows.Forms;

    public partial class SheetView 
        {
        /// <summary>
        /// Provides a container class that holds all SheetView document models.
        /// </summary>
        public sealed partial class DocumentModels: ISerializable, ISerializeSupport 
            {
            /// <summary>
            /// Binds the container to a live sheet. LoadFromSheetView then copies every model
            /// reference from that sheet, so the container starts out sharing the sheet's current
            /// models rather than holding copies.
            /// </summary>
            internal DocumentModels( SheetView sheetView )
                {
                this.owner = sheetView;
                // Must follow the owner assignment, because LoadFromSheetView reads everything
                // through the SheetView property and returns at once when it is null.
                LoadFromSheetView();
                }

            /// <summary>
            /// Writes every model under a fixed key, stamped with version 6. Before writing, it may
            /// drop an unbound add-new row from a data-bound sheet, and it raises the ignore flags
            /// on the worksheet-backed models.
            /// </summary>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
                {
                // Every part of the test must hold before the add-new row is touched: there is an
                // owner, it allows adding new rows, a design-time row index is recorded (-1 means
                // none), and the main model is bound to a non-null data source.
                if (SheetView != null && SheetView.DataAllowAddNew && SheetView.lastDesignIndex != -1 && MainDataModel is IDataSourceSupport && ((IDataSourceSupport)MainDataModel).DataSource != null)
                    {
                    // The recorded index is a view row, so it is mapped to a model row first. Only
                    // a row the data model reports as not bound is removed; a bound row stays and
                    // is serialized with the data.
                    if (MainDataModel is IUnboundRowSupport && !((IUnboundRowSupport)MainDataModel).IsRowBound(this.SheetView.GetModelRowFromViewRow(this.SheetView.lastDesignIndex)))
                        {
                        // Both indices are kept so the catch block can restore the recorded view
                        // row. Example: recorded view row 5 that maps to model row 7 yields
                        // modelRow 7 and activeRow 5.
                        int modelRow = this.SheetView.GetModelRowFromViewRow(this.SheetView.lastDesignIndex);
                        int activeRow = this.SheetView.lastDesignIndex;
                        try
                            {
                            // The recorded index is cleared before the removal runs. If the model
                            // is not an IRangeSupport, nothing is removed, but the index still
                            // ends up at -1.
                            this.SheetView.lastDesignIndex = -1;
                            if (MainDataModel is IRangeSupport)
                                {
                                IRangeSupport dataRange = (IRangeSupport)MainDataModel;
                                // Removes exactly one row at the mapped model position, so that
                                // row is absent from the written data model.
                                dataRange.RemoveRows(modelRow, 1);
                                }
                            }
                        catch
                            {
                            // On any failure the recorded view row is put back and the exception
                            // is rethrown, so the sheet keeps its add-new row marker and no stream
                            // is produced.
                            this.SheetView.lastDesignIndex = activeRow;
                            throw;
                            }
                        }
                    }

                // Each worksheet-backed model that is about to be written gets its ignore flag set
                // to true first. The flags are set on the live models and are not cleared in this
                // method.
                if (MainDataModel is WorksheetDataModel)
                    ((WorksheetDataModel)MainDataModel).ignoreCreateWorksheetWhenSerialize = true;

                if (RowAxis is WorksheetAxisModel)
                    ((WorksheetAxisModel)RowAxis).ignoreCreateWorksheet = true;

                if (ColumnAxis is WorksheetAxisModel)
                    ((WorksheetAxisModel)ColumnAxis).ignoreCreateWorksheet = true;

                if (Style is WorksheetStyleModel)
                    ((WorksheetStyleModel)Style).ignoreCreateWorksheet = true;
                // The range group and aggregation footer models get the same treatment as the main
                // data, axis and style models above.
                if( RangeGroupModel is WorkSheetRangeGroupModel) ((WorkSheetRangeGroupModel)RangeGroupModel).ignoreCreateWorksheet = true;
                if (ColumnFooterData is AggregationDataModel) ((AggregationDataModel)ColumnFooterData).ignoreCreateWorksheetOnSerialize = true;
                // The header, footer and corner sub-models that share a worksheet are flagged the
                // same way, one type check per model.
                if (RowHeaderStyle is SubDefaultSheetStyleModel)
                    ((SubDefaultSheetStyleModel)RowHeaderStyle).ignoreCreateWorksheetWhenSerialize = true;

                if (ColumnHeaderStyle is SubDefaultSheetStyleModel)
                    ((SubDefaultSheetStyleModel)ColumnHeaderStyle).ignoreCreateWorksheetWhenSerialize = true;

                if (RowHeaderData is SubDefaultSheetDataModel)
                    ((SubDefaultSheetDataModel)RowHeaderData).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnHeaderData is SubDefaultSheetDataModel)
                    ((SubDefaultSheetDataModel)ColumnHeaderData).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnFooterData is SubDefaultSheetDataModel)
                    ((SubDefaultSheetDataModel)ColumnFooterData).ignoreCreateWorksheetWhenSerialize = true;
                if (ColumnFooterStyle is SubDefaultSheetStyleModel)
                    ((SubDefaultSheetStyleModel)ColumnFooterStyle).ignoreCreateWorksheetWhenSerialize = true;
                if (RowHeaderColumnAxis is SubWorksheetAxisModel)
                    ((SubWorksheetAxisModel)RowHeaderColumnAxis).ignoreCreateWorksheet = true;
                if (ColumnHeaderRowAxis is SubWorksheetAxisModel)
                    ((SubWorksheetAxisModel)ColumnHeaderRowAxis).ignoreCreateWorksheet = true;
                if (ColumnFooterRowAxis is SubWorksheetAxisModel)
                    ((SubWorksheetAxisModel)ColumnFooterRowAxis).ignoreCreateWorksheet = true;


                // Readers compare against this number to decide which keys to expect. A key added
                // here needs a higher number and a matching gate in the serialization constructor,
                // or older streams would be read for keys they never wrote.
                info.AddValue("DocumentModels_saveVersion", 6);
                // Key names here must match the strings passed to GetValue in the serialization
                // constructor exactly.
                info.AddValue("dataModel", MainDataModel);
                info.AddValue("rowHeaderDataModel", RowHeaderData);
                info.AddValue("columnHeaderDataModel", ColumnHeaderData);
                info.AddValue("columnFooterDataModel", ColumnFooterData);
                info.AddValue("rowHeaderStyleModel", RowHeaderStyle);
                info.AddValue("columnHeaderStyleModel", ColumnHeaderStyle);
                // The filter bar and its header style are read back only for streams newer than
                // version 4.
                info.AddValue("filterBar", ColumnFilterBar);
                info.AddValue("filterBarHeaderStyle", FilterBarHeaderStyle2);
                // The footer style, footer row axis, footer span and footer corner style are read
                // back only for version 3 and above.
                info.AddValue("columnFooterStyleModel", ColumnFooterStyle);
                info.AddValue("rowAxisModel", RowAxis);
                info.AddValue("columnAxisModel", ColumnAxis);
                info.AddValue("rowHeaderColumnAxisModel", RowHeaderColumnAxis);
                info.AddValue("columnHeaderRowAxisModel", ColumnHeaderRowAxis);
                info.AddValue("columnFooterRowAxisModel", ColumnFooterRowAxis);
                info.AddValue("styleModel", Style);
                info.AddValue("selectionModel", Selection);
                info.AddValue("spanModel", Span);
                info.AddValue("rowHeaderSpanModel", RowHeaderSpan);
                info.AddValue("columnHeaderSpanModel", ColumnHeaderSpan);
                info.AddValue("columnFooterSpanModel", ColumnFooterSpan);
                info.AddValue("columnFooterSheetCornerStyle", ColumnFooterSheetCornerStyle2);
                info.AddValue("sheetCornerStyle", SheetCornerStyleInfo);
                // The viewport is saved only when the sheet is split into panes. For example, 1
                // row pane and 2 column panes saves it, while 1 and 1 writes null, so an unsplit
                // sheet restores with a null viewport.
                if (ViewportInfo2 != null && (ViewportInfo2.RowPaneCount > 1 || ViewportInfo2.ColumnPaneCount > 1))
                {
                    info.AddValue("viewportInfo", ViewportInfo2);
                }
                else
                {
                    info.AddValue("viewportInfo", null);
                }

                // The drawing and notes containers are written in every version and read back
                // without a version check.
                info.AddValue("drawingContainer", shapesContainer);
                info.AddValue("notesContainer", NotesContainer2);
                // No sparkline key is written when the main data model is an IGroupSupport. The
                // reader applies the same test to the data model it has just restored, so the two
                // sides stay in step.
                if (!(this.MainDataModel is IGroupSupport))
                {
                info.AddValue("sparklineContainer", SparklineContainer2);
                }
                // The conditional formatting, range group and corner models close the stream. The
                // reader gates the last four of these on version 2 and above.
                info.AddValue("conditionalFormattingModel", this.ConditionalFormattingModel);
                info.AddValue("rangeGroupModel", RangeGroupModel);
                info.AddValue("sheetCornerStyleModel", SheetCornerStyleModel2);
                info.AddValue("sheetCornerSpanModel", SheetCornerSpan);
                info.AddValue("sheetCornerDataModel", SheetCornerData);

                }

            /// <summary>
            /// Rebuilds every model from the stream. Models that reference a worksheet are bound to
            /// the single default worksheet created below. Where an older stream lacks a key, a
            /// default model is built instead. The order matters: the footer data model must be
            /// settled before the footer style and the footer row axis, which size themselves from
            /// it.
            /// </summary>
            private DocumentModels(SerializationInfo info, StreamingContext context)
                {
                // Every gate below tests this number. The value is 6 for streams written by
                // GetObjectData.
                int saveVersion = info.GetInt32("DocumentModels_saveVersion");

                // One worksheet is shared by all worksheet-backed models restored here, so the
                // main grid, headers, footer, axes, styles and range groups all point at the same
                // instance.
                SpreadWorksheetAdapter ws = WorksheetFactory.CreateDefaultWorksheet(null);
                // The main data model is read first because later steps depend on it: the footer
                // defaults, the filter bar column count and the sparkline check all use it.
                this.MainDataModel = (ISheetDataModel)info.GetValue("dataModel", typeof(ISheetDataModel));
                // Holds a non-null value only when the main data is worksheet-backed. Later
                // fallbacks use it to decide between worksheet-backed and plain default models.
                var wsdm = this.MainDataModel as WorksheetDataModel;
                if(wsdm != null)
                	{
                	wsdm.AttachWorksheet(ws);
                	}

                // Header data models are attached to the shared worksheet only when they are of
                // the worksheet-backed sub type; other types are kept exactly as they were
                // deserialized.
                this.RowHeaderDataModel2 = (ISheetDataModel)info.GetValue("rowHeaderDataModel", typeof(ISheetDataModel));
                this.ColumnHeaderDataModel2 = (ISheetDataModel)info.GetValue("columnHeaderDataModel", typeof(ISheetDataModel));
                
                if (this.RowHeaderDataModel2 is SubDefaultSheetDataModel)
                    {
                    ((SubDefaultSheetDataModel)this.RowHeaderDataModel2).AttachWorksheet(ws);
                    }
                if (this.ColumnHeaderDataModel2 is SubDefaultSheetDataModel)
                    {
                    ((SubDefaultSheetDataModel)this.ColumnHeaderDataModel2).AttachWorksheet(ws);
                    }

                // Footer data exists in the stream only from version 3 onward. For older streams
                // the field stays unset here, and the fallback chain below creates it.
                if (saveVersion >= 3)
                    {
                    this.ColumnFooterDataModel2 = (ISheetDataModel)info.GetValue("columnFooterDataModel", typeof(ISheetDataModel));
                    }
                // When the main data is a grouping model, footer aggregation targets the model
                // that the grouping wraps rather than the grouping model itself.
                var groupModel = this.MainDataModel as GroupDataModel;
                if (this.ColumnFooterDataModel2 != null)
                    {
                    // A restored aggregation footer is pointed at its source again: the group's
                    // TargetModel when grouping is in use, otherwise the main data model.
                    if (this.ColumnFooterDataModel2 is AggregationDataModel)
                        {
                        ((AggregationDataModel)this.ColumnFooterDataModel2).SetTargetModel(groupModel != null ? groupModel.TargetModel : this.MainDataModel, true);
                        }
                    else if (this.ColumnFooterDataModel2 is SubDefaultSheetDataModel)
                        {
                        ((SubDefaultSheetDataModel)this.ColumnFooterDataModel2).AttachWorksheet(ws);
                        }
                    }
                else if (groupModel != null)
                    {
                    // There is no stored footer while grouping is active, so a new aggregation
                    // footer is built over the grouped target.
                    this.ColumnFooterDataModel2 = new AggregationDataModel(groupModel.TargetModel);
                    }
                else if (wsdm != null && saveVersion >= 6)
                    {
                    // A worksheet-backed sheet with a version 6 stream but no stored footer gets a
                    // footer sized from the shared worksheet's footer sheet rows and its column
                    // count.
                    this.ColumnFooterDataModel2 = new SubDefaultSheetDataModel(ws.ColumnFooterSheet.RowCount, ws.ColumnCount, ws, SelectionMode2.Single);
                    }
                else
                    {
                    // The last fallback aggregates over the main data model directly.
                    this.ColumnFooterDataModel2 = new AggregationDataModel(this.MainDataModel);
                    }

                // Every aggregation footer, whether restored or newly built, is attached to the
                // shared worksheet in compact mode, so no branch above needs to do it on its own.
                if (this.ColumnFooterDataModel2 is AggregationDataModel)
                {
                    ((AggregationDataModel)this.ColumnFooterDataModel2).AttachFooterSheet(ws, DisplayMode.Compact, true);
                }

                // Header style models come back unchanged. The worksheet-backed ones are attached
                // to the shared worksheet after the footer style is settled.
                this.RowHeaderStyleModel2 = (ISheetStyleModel)info.GetValue("rowHeaderStyleModel", typeof(ISheetStyleModel));
                this.ColumnHeaderStyleModel2 = (ISheetStyleModel)info.GetValue("columnHeaderStyleModel", typeof(ISheetStyleModel));
                // The footer style exists in the stream only from version 3 onward.
                if (saveVersion >= 3)
                    {
                    this.ColumnFooterStyleModel2 = (ISheetStyleModel)info.GetValue("columnFooterStyleModel", typeof(ISheetStyleModel));
                    }
                else if (wsdm != null && saveVersion >= 6)
                    {
                    this.ColumnFooterStyleModel2 = new SubDefaultSheetStyleModel(ws, SelectionMode2.Single);
                    }
                else
                    {
                    // A plain style model is sized from the footer data settled above. For
                    // example, a footer with 1 row and 10 columns yields a 1 by 10 style model.
                    this.ColumnFooterStyleModel2 = new DefaultSheetStyleModel(this.ColumnFooterDataModel2.RowCount, this.ColumnFooterDataModel2.ColumnCount);
                    }
                // Attaching happens after all three style models are assigned, so a newly built
                // worksheet-backed footer style is attached here as well.
                if (this.RowHeaderStyleModel2 is SubDefaultSheetStyleModel)
                    {
                    ((SubDefaultSheetStyleModel)this.RowHeaderStyleModel2).AttachWorksheet(ws);
                    }
                if (this.ColumnHeaderStyleModel2 is SubDefaultSheetStyleModel)
                    {
                    ((SubDefaultSheetStyleModel)this.ColumnHeaderStyleModel2).AttachWorksheet(ws);
                    }
                if (this.ColumnFooterStyleModel2 is SubDefaultSheetStyleModel)
                    {
                    ((SubDefaultSheetStyleModel)this.ColumnFooterStyleModel2).AttachWorksheet(ws);
                    }

                // The filter bar and its header style were first written in version 5, so the test
                // is greater than 4.
                if (saveVersion > 4)
                    {
                    this.ColumnFilterBar = (FilterBar)info.GetValue("filterBar", typeof(FilterBar));
                    if (this.ColumnFilterBar != null)
                        {
                        // This constructor does not assign the owner, so the filter bar and named
                        // styles are linked to whatever SheetView returns at this point. Setting
                        // SheetView later replaces all these fields with the sheet's own models.
                        this.ColumnFilterBar.SheetView = SheetView;
                        }
                    this.FilterBarHeaderStyle2 = (StyleInfo)info.GetValue("filterBarHeaderStyle", typeof(StyleInfo));
                    if (this.FilterBarHeaderStyle2 is SheetNamedStyle)
                        {
                        ((SheetNamedStyle)this.FilterBarHeaderStyle2).OwnerSheet = SheetView;
                        }
                    }
                else
                    {
                    // Older streams get a new filter bar sized to the main data model's column
                    // count and the skin's filter bar header style.
                    this.ColumnFilterBar = new FilterBar(SheetView, this.MainDataModel.ColumnCount);
                    this.FilterBarHeaderStyle2 = new SheetNamedStyle(SheetView, null, DefaultStyleCollection.SkinFilterBarHeaderStyle.Name);
                    }

                // Main grid axes that are worksheet-backed move to the shared worksheet with true
                // as the second argument, while the header and footer sub axes below pass false.
                this.RowAxisModel2 = (ISheetAxisModel)info.GetValue("rowAxisModel", typeof(ISheetAxisModel));
                if (this.RowAxisModel2 is WorksheetAxisModel)
                	{
                    ((WorksheetAxisModel)this.RowAxisModel2).ChangeWorksheet(ws, true);
                	}
                this.ColumnAxisModel2 = (ISheetAxisModel)info.GetValue("columnAxisModel", typeof(ISheetAxisModel));
                if (this.ColumnAxisModel2 is WorksheetAxisModel)
                	{
                    ((WorksheetAxisModel)this.ColumnAxisModel2).ChangeWorksheet(ws, true);
                	}
                this.RowHeaderColumnAxisModel2 = (ISheetAxisModel)info.GetValue("rowHeaderColumnAxisModel", typeof(ISheetAxisModel));
                this.ColumnHeaderRowAxisModel2 = (ISheetAxisModel)info.GetValue("columnHeaderRowAxisModel", typeof(ISheetAxisModel));
                // The footer row axis exists in the stream only from version 3 onward.
                if (saveVersion >= 3)
                    {
                    this.ColumnFooterRowAxisModel2 = (ISheetAxisModel)info.GetValue("columnFooterRowAxisModel", typeof(ISheetAxisModel));
                    }
                else if (wsdm != null && saveVersion >= 6)
                    {
                    this.ColumnFooterRowAxisModel2 = new SubWorksheetAxisModel(this.ColumnFooterDataModel2.RowCount,null, ws, SelectionMode2.Single);
                    }
                else
                    {
                    // A plain vertical axis gets one entry per footer data row. For example, a
                    // 2-row footer yields an axis with count 2.
                    this.ColumnFooterRowAxisModel2 = new DefaultSheetAxisModel(this.ColumnFooterDataModel2.RowCount, SheetAxisOrientation.Vertical, new ColumnFooterRowAxisParent());
                    }
                // Header and footer sub axes are moved to the shared worksheet only if they are
                // the worksheet-backed sub type.
                if (this.RowHeaderColumnAxisModel2 is SubWorksheetAxisModel)
                    {
                    ((SubWorksheetAxisModel)this.RowHeaderColumnAxisModel2).ChangeWorksheet(ws, false);
                    }
                if (this.ColumnHeaderRowAxisModel2 is SubWorksheetAxisModel)
                    {
                    ((SubWorksheetAxisModel)this.ColumnHeaderRowAxisModel2).ChangeWorksheet(ws, false);
                    }
                if (this.ColumnFooterRowAxisModel2 is SubWorksheetAxisModel)
                    {
                    ((SubWorksheetAxisModel)this.ColumnFooterRowAxisModel2).ChangeWorksheet(ws, false);
                    }

                // The cell style model attaches to the shared worksheet with a null second
                // argument.
                this.StyleModel2 = (ISheetStyleModel)info.GetValue("styleModel", typeof(ISheetStyleModel));
                if (this.StyleModel2 is WorksheetStyleModel)
                	{
                	((WorksheetStyleModel)this.StyleModel2).AttachWorkSheet(ws, null);
                	}
                // The selection model is restored as it is stored and is not attached to the
                // worksheet.
                this.SelectionModel2 = (ISheetSelectionModel)info.GetValue("selectionModel", typeof(ISheetSelectionModel));


                this.SpanModel2 = (ISheetSpanModel)info.GetValue("spanModel", typeof(ISheetSpanModel));
                this.RowHeaderSpanModel2 = (ISheetSpanModel)info.GetValue("rowHeaderSpanModel", typeof(ISheetSpanModel));
                this.ColumnHeaderSpanModel2 = (ISheetSpanModel)info.GetValue("columnHeaderSpanModel", typeof(ISheetSpanModel));
                // From version 3 the footer span and the footer corner style are read from the
                // stream, and a named corner style is relinked to the sheet.
                if (saveVersion >= 3)
                    {
                    this.ColumnFooterSpanModel2 = (ISheetSpanModel)info.GetValue("columnFooterSpanModel", typeof(ISheetSpanModel));
                    this.ColumnFooterSheetCornerStyle2 = (StyleInfo)info.GetValue("columnFooterSheetCornerStyle", typeof(StyleInfo));
                    if (this.ColumnFooterSheetCornerStyle2 is SheetNamedStyle)
                        {
                        ((SheetNamedStyle)this.ColumnFooterSheetCornerStyle2).OwnerSheet = SheetView;
                        }
                    }
                else
                    {
                    if (wsdm != null && saveVersion >= 6)
                        {
                        this.ColumnFooterSpanModel2 = new SubDefaultSheetSpanModel(SelectionMode2.Single, ws.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet);
                        }
                    else
                        {
                        // Version 2 streams and older get an empty default span model and the
                        // skin's footer corner style.
                        this.ColumnFooterSpanModel2 = new DefaultSheetSpanModel();
                        }
                    this.ColumnFooterSheetCornerStyle2 = new SheetNamedStyle(SheetView, null, DefaultStyleCollection.SkinCornerFooterStyle.Name);
                    }
                // The sheet corner style is present in every version. Only a named style needs its
                // owner set again.
                this.SheetCornerStyleInfo = (StyleInfo)info.GetValue("sheetCornerStyle", typeof(StyleInfo));
                if (this.SheetCornerStyleInfo is SheetNamedStyle)
                    {
                    ((SheetNamedStyle)this.SheetCornerStyleInfo).OwnerSheet = SheetView;
                    }

                // Version 0 streams carry no viewport key. A null viewport also comes back when
                // GetObjectData found no split panes.
                if(saveVersion >= 1)
                    {
                    this.ViewportInfo2 = (SpreadViewportInfo)info.GetValue("viewportInfo", typeof(SpreadViewportInfo));
                    }
                else
                    {
                    this.ViewportInfo2 = null;
                    }

                // The same IGroupSupport test as on the writing side. Streams older than version 4
                // never carry sparklines.
                if (saveVersion >= 4 && !(this.MainDataModel is IGroupSupport))
                    {
                    this.SparklineContainer2 = (ISparklineContainer)info.GetValue("sparklineContainer", typeof(ISparklineContainer));
                    }
                if (saveVersion > 4)
                    {                    
                    // A null stored value is ignored, so the fallback below still creates a model.
                    var value = (IConditionalFormattingModel)info.GetValue("conditionalFormattingModel", typeof(IConditionalFormattingModel));
                    if (value != null) this.ConditionalFormattingModel = value;
                    }
                // Conditional formatting is never left null: it is created when the stream
                // predates version 5 or stored null.
                if (this.ConditionalFormattingModel == null) { this.ConditionalFormattingModel = new ConditionalFormattingModel(SheetView); }


                this.shapesContainer = (DrawingSpace.SpreadShapesContainer)info.GetValue("drawingContainer", typeof(DrawingSpace.SpreadShapesContainer));
                this.NotesContainer2 = (DrawingSpace.SpreadNotesContainer)info.GetValue("notesContainer", typeof(DrawingSpace.SpreadNotesContainer));
                // Range groups and the three corner models were added in version 2, so older
                // streams fall back to the defaults in the else branch.
                if (saveVersion >= 2)
                {
                    this.RangeGroups = (IRangeGroupModel)info.GetValue("rangeGroupModel", typeof(IRangeGroupModel));
                    if (RangeGroups is WorkSheetRangeGroupModel)
                    {
                        // Guards against the factory call at the top having returned null before
                        // the range group model is moved onto a worksheet.
                        if (ws == null)
                            ws = WorksheetFactory.CreateDefaultWorksheet(null);
                        ((WorkSheetRangeGroupModel)RangeGroups).ChangeWorksheet(ws, false);
                    }
                    this.SheetCornerDataModel2 = (ISheetDataModel)info.GetValue("sheetCornerDataModel", typeof(ISheetDataModel));
                    this.SheetCornerSpanModel2 = (ISheetSpanModel)info.GetValue("sheetCornerSpanModel", typeof(ISheetSpanModel));
                    this.SheetCornerStyleModel2 = (ISheetStyleModel)info.GetValue("sheetCornerStyleModel", typeof(ISheetStyleModel));

                }
                else
                {
                    // For older streams the range group model follows the main data:
                    // worksheet-backed data gets a worksheet range group model on the shared
                    // worksheet, and any other data gets the plain default.
                    if(wsdm != null)
                    	{
                    	this.RangeGroups = new WorkSheetRangeGroupModel(ws);
                    	}
                    else
                    	{
                    	this.RangeGroups = new DefaultRangeGroupModel();
                    	}
                   
                    // The corner data, style and span are each a single cell, 1 row by 1 column,
                    // matching a one-cell corner.
                    this.SheetCornerDataModel2 = new DefaultSheetDataModel(1, 1);
                    this.SheetCornerStyleModel2 = new DefaultSheetStyleModel(1, 1, new SheetCornerStyleParent(), null);
                    this.SheetCornerSpanModel2 = new DefaultSheetSpanModel();
                }
                }

            /// <summary>
            /// Gets/sets the internal column axis model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetView.ColumnAxisModel"/>.
            /// </remarks>
            public ISheetAxisModel ColumnAxis
                {
                get
                    {
                    return this.ColumnAxisModel2;
                    }
                set
                    {
                    // All the model setters follow one pattern. Null is rejected; with an owner
                    // the model is pushed into the sheet's property and the sheet's result is read
                    // back, so the container holds what the sheet kept. Without an owner the value
                    // is stored directly.
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnAxisModel = value;
                        // Reads back the sheet's rowAxisModel2 field, the same field
                        // LoadFromSheetView copies into ColumnAxisModel2, so both paths keep the
                        // same pairing.
                        this.ColumnAxisModel2 = this.SheetView.rowAxisModel2;
                        }
                    else
                        {
                        this.ColumnAxisModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal column header data model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnHeaderData"/>.
            /// </remarks>
            public ISheetDataModel ColumnHeaderData
                {
                get
                    {
                    return this.ColumnHeaderDataModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnHeaderDataModel = value;
                        this.ColumnHeaderDataModel2 = this.SheetView.ColumnHeaderDataModel;
                        }
                    else
                        {
                        this.ColumnHeaderDataModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal column footer data model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnFooterData"/>.
            /// </remarks>
            public ISheetDataModel ColumnFooterData
                {
                get
                    {
                    return this.ColumnFooterDataModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnFooterDataModel = value;
                        // Reading back through the sheet's property means any replacement or
                        // wrapping the sheet applies to the footer data is what this container
                        // serializes.
                        this.ColumnFooterDataModel2 = this.SheetView.ColumnFooterDataModel;
                        }
                    else
                        {
                        this.ColumnFooterDataModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal column header row axis model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnHeaderRowAxis"/>.
            /// </remarks>
            public ISheetAxisModel ColumnHeaderRowAxis
                {
                get
                    {
                    return this.ColumnHeaderRowAxisModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnHeaderRowAxisModel = value;
                        // Reads back the ColumnHeaderRowAxisModel property, while
                        // LoadFromSheetView fills the same field from the sheet's columnAxisModel
                        // field.
                        this.ColumnHeaderRowAxisModel2 = this.SheetView.ColumnHeaderRowAxisModel;
                        }
                    else
                        {
                        this.ColumnHeaderRowAxisModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal column footer row axis model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnFooterRowAxis"/>.
            /// </remarks>
            public ISheetAxisModel ColumnFooterRowAxis
                {
                get
                    {
                    return this.ColumnFooterRowAxisModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnFooterRowAxisModel = value;
                        this.ColumnFooterRowAxisModel2 = this.SheetView.ColumnFooterRowAxisModel;
                        }
                    else
                        {
                        this.ColumnFooterRowAxisModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal column header span model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnHeaderSpan"/>.
            /// </remarks>
            public ISheetSpanModel ColumnHeaderSpan
                {
                get
                    {
                    return this.ColumnHeaderSpanModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnHeaderSpanModel = value;
                        this.ColumnHeaderSpanModel2 = this.SheetView.ColumnHeaderSpanModel;
                        }
                    else
                        {
                        this.ColumnHeaderSpanModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal column header style model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnHeaderStyle"/>.
            /// </remarks>
            public ISheetStyleModel ColumnHeaderStyle
                {
                get
                    {
                    return this.ColumnHeaderStyleModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnHeaderStyleModel = value;
                        this.ColumnHeaderStyleModel2 = this.SheetView.ColumnHeaderStyleModel;
                        }
                    else
                        {
                        this.ColumnHeaderStyleModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal column footer span model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnFooterSpan"/>.
            /// </remarks>
            public ISheetSpanModel ColumnFooterSpan
                {
                get
                    {
                    return this.ColumnFooterSpanModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnFooterSpanModel = value;
                        this.ColumnFooterSpanModel2 = this.SheetView.ColumnFooterSpanModel;
                        }
                    else
                        {
                        this.ColumnFooterSpanModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal column footer style model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="ColumnFooterStyle"/>.
            /// </remarks>
            public ISheetStyleModel ColumnFooterStyle
                {
                get
                    {
                    return this.ColumnFooterStyleModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.ColumnFooterStyleModel = value;
                        this.ColumnFooterStyleModel2 = this.SheetView.ColumnFooterStyleModel;
                        }
                    else
                        {
                        this.ColumnFooterStyleModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal main grid data model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetView.DataModel"/>.
            /// </remarks>
            public ISheetDataModel Data
                {
                get
                    {
                    return this.MainDataModel;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.DataModel = value;
                        // The main data model changes through the sheet's DataModel property, so
                        // GetObjectData later writes whatever the sheet accepted under the
                        // dataModel key.
                        this.MainDataModel = this.SheetView.DataModel;
                        }
                    else
                        {
                        this.MainDataModel = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal main grid row axis model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="RowAxis"/>.
            /// </remarks>
            public ISheetAxisModel RowAxis
                {
                get
                    {
                    return this.RowAxisModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RowAxisModel = value;
                        // Reads back the sheet's rowAxisModel field, the one LoadFromSheetView
                        // uses for RowAxisModel2.
                        this.RowAxisModel2 = this.SheetView.rowAxisModel;
                        }
                    else
                        {
                        this.RowAxisModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal row header column axis model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="RowHeaderColumnAxis"/>.
            /// </remarks>
            public ISheetAxisModel RowHeaderColumnAxis
                {
                get
                    {
                    return this.RowHeaderColumnAxisModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RowHeaderColumnAxisModel = value;
                        this.RowHeaderColumnAxisModel2 = this.SheetView.RowHeaderColumnAxisModel;
                        }
                    else
                        {
                        this.RowHeaderColumnAxisModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal row header data model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="RowHeaderData"/>.
            /// </remarks>
            public ISheetDataModel RowHeaderData
                {
                get
                    {
                    return this.RowHeaderDataModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RowHeaderDataModel = value;
                        this.RowHeaderDataModel2 = this.SheetView.RowHeaderDataModel;
                        }
                    else
                        {
                        this.RowHeaderDataModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal row header span model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="RowHeaderSpan"/>.
            /// </remarks>
            public ISheetSpanModel RowHeaderSpan
                {
                get
                    {
                    return this.RowHeaderSpanModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RowHeaderSpanModel = value;
                        this.RowHeaderSpanModel2 = this.SheetView.RowHeaderSpanModel;
                        }
                    else
                        {
                        this.RowHeaderSpanModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal row header style model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="RowHeaderStyle"/>.
            /// </remarks>
            public ISheetStyleModel RowHeaderStyle
                {
                get
                    {
                    return this.RowHeaderStyleModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RowHeaderStyleModel = value;
                        this.RowHeaderStyleModel2 = this.SheetView.RowHeaderStyleModel;
                        }
                    else
                        {
                        this.RowHeaderStyleModel2 = value;
                        }
                    }
                }

            /// <summary>
            /// Gets/sets the internal spreadsheet header corner data model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetCornerData"/>.
            /// </remarks>
            public ISheetDataModel SheetCornerData
                {
                get
                    {
                    return this.SheetCornerDataModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        // The corner setters push the value into the sheet but do not read it
                        // back, so the stored field is always the value passed in.
                        this.SheetView.SheetCornerDataModel = value;
                        }
                    this.SheetCornerDataModel2 = value;
                    }
                }
            /// <summary>
            /// Gets/sets the internal spreadsheet header corner span model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetCornerSpan"/>.
            /// </remarks>
            public ISheetSpanModel SheetCornerSpan
                {
                get
                    {
                    return this.SheetCornerSpanModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.SheetCornerSpanModel = value;
                        }
                    this.SheetCornerSpanModel2 = value;
                    }
                }
            /// <summary>
            /// Gets/sets the internal spreadsheet header corner style model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetCornerStyle"/>.
            /// </remarks>
            public ISheetStyleModel SheetCornerStyle
                {
                get
                    {
                    return this.SheetCornerStyleModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.SheetCornerStyleModel = value;
                        }
                    this.SheetCornerStyleModel2 = value;
                    }
                }

            /// <summary>
            /// Gets/sets the internal selection model.
            /// </summary>
            /// <remarks>
            /// This model can be set in code using <see cref="SheetView.SelectionModel"/>.
            /// </remarks>
            public ISheetSelectionModel Selection
                {
                get
                    {
                    return this.SelectionModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        // Like the corner setters, the selection setter keeps the passed value
                        // rather than the sheet's result.
                        this.SheetView.SelectionModel = value;
                        }
                    this.SelectionModel2 = value;
                    }
                }
            /// <summary>
            /// Gets/sets the internal cell span model.
            /// </summary>
            /// <remarks>
            /// This model can be set in the Designer at design time.  It can also be 
            /// set in code using <see cref="SheetView.SpanModel"/>.
            /// </remarks>
            public ISheetSpanModel Span
                {
                get
                    {
                    return this.SpanModel2;
                    }
                set
                    {
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.SpanModel = value;
                        this.SpanModel2 = this.SheetView.SpanModel;
                        }
                    else
                        {
                        this.SpanModel2 = value;
                        }
                    }
                }
            /// <summary>
            /// Gets/sets the internal cell style model.
            /// </summary>
            /// <remarks>
            /// This model can be set in code using <see cref="SheetView.StyleModel"/>.
            /// </remarks>
            public ISheetStyleModel Style
                {
                get
                    {
                    return this.StyleModel2;
                    }
                set
                    {
                    // A group style model that reports no target is ignored silently, before the
                    // null check; the current style stays in place and no exception is raised.
                    if(value is GroupStyleModel && !((GroupStyleModel)value).IsTargetted())
                        {
                        return;
                        }
                    // Null is not a GroupStyleModel, so a null value always reaches this check and
                    // throws.
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.StyleModel = value;
                        // Reads back the sheet's styleModel field, the same field
                        // LoadFromSheetView copies into StyleModel2.
                        this.StyleModel2 = this.SheetView.styleModel;
                        }
                    else
                        {
                        this.StyleModel2 = value;
                        }
                    }
                }

            public IRangeGroupModel RangeGroupModel
                {
                get
                    {
                    return this.RangeGroups;
                    }
                set
                    {
                    // Range groups follow the common setter pattern, reading back through the
                    // sheet's RangeGroupModel property.
                    if (value == null) throw new ArgumentNullException("value");
                    if (this.SheetView != null)
                        {
                        this.SheetView.RangeGroupModel = value;
                        this.RangeGroups = this.SheetView.RangeGroupModel;
                        }
                    else
                        {
                        this.RangeGroups = value;
                        }
                    }
                }

            /// <summary>
            /// Forces every SpreadView registered on the owning sheet to rebuild its layout. It
            /// does nothing when there is no owner or the view list is null or empty.
            /// </summary>
            private void RefreshSpreadViews()
                {
                if(this.SheetView != null && this.SheetView.spreadViews != null&& this.SheetView.spreadViews.Count > 0)
                    {
                    foreach(SpreadView view in this.SheetView.spreadViews)
                        {
                        view.ResetLayout();
                        }
                    }
                }

            /// <summary>
            /// The owning sheet. Setting it reloads every model field from the new owner,
            /// overwriting whatever the container held, including models restored by the
            /// serialization constructor.
            /// </summary>
            internal SheetView SheetView
                {
                get { return this.owner; }
                set
                    {
                    this.owner = value;
                    // With a null owner, LoadFromSheetView returns at once, so the old model
                    // references remain after the owner is cleared.
                    LoadFromSheetView();
                    }
                }

            /// <summary>
            /// Copies references, not clones, from the owner's fields and properties into the
            /// container. The pairings below decide which sheet member GetObjectData writes under
            /// each key, so changing one changes what is saved.
            /// </summary>
            private void LoadFromSheetView()
                {
                // Without an owner there is nothing to copy, and every field keeps its current
                // value.
                if (this.SheetView == null) return;
                this.MainDataModel = this.SheetView.dataModel;
                this.RowHeaderDataModel2 = this.SheetView.rowHeaderModel;
                this.ColumnHeaderDataModel2 = this.SheetView.columnHeaderModel;
                this.ColumnFooterDataModel2 = this.SheetView.columnFooterDataModel;
                this.ColumnHeaderStyleModel2 = this.SheetView.columnHeaderStyleModel;
                this.ColumnFooterStyleModel2 = this.SheetView.columnFooterStyleModel;
                this.RowHeaderStyleModel2 = this.SheetView.rowHeaderStyleModel;
                this.RowAxisModel2 = this.SheetView.rowAxisModel;
                // The column axis field is taken from the sheet's rowAxisModel2 field and the
                // column header row axis from columnAxisModel, the same members the matching
                // setters read back.
                this.ColumnAxisModel2 = this.SheetView.rowAxisModel2;
                this.RowHeaderColumnAxisModel2 = this.SheetView.rowHeaderAxisModel;
                this.ColumnHeaderRowAxisModel2 = this.SheetView.columnAxisModel;
                this.ColumnFooterRowAxisModel2 = this.SheetView.columnFooterAxisModel;
                this.StyleModel2 = this.SheetView.styleModel;
                this.SelectionModel2 = this.SheetView.selectionModel;
                this.SpanModel2 = this.SheetView.spanModel;
                this.RowHeaderSpanModel2 = this.SheetView.rowHeaderSpanModel;
                this.ColumnHeaderSpanModel2 = this.SheetView.columnHeaderSpanModel;
                this.ColumnFooterSpanModel2 = this.SheetView.columnFooterSpanModel;
                // The footer corner style is taken from cachedCellStyle and the sheet corner style
                // from footerCellStyle; these are the values saved under
                // columnFooterSheetCornerStyle and sheetCornerStyle.
                this.ColumnFooterSheetCornerStyle2 = this.SheetView.cachedCellStyle;
                this.SheetCornerStyleInfo = this.SheetView.footerCellStyle;

                this.FilterBarHeaderStyle2 = this.SheetView.FilterBarHeaderStyle;
                this.ColumnFilterBar = this.SheetView.FilterBar;

                // The viewport is copied whether or not panes are split; the pane test is applied
                // only when writing.
                this.ViewportInfo2 = this.SheetView.ViewportInfo;
                this.shapesContainer = this.SheetView.DrawingContainer;
                this.NotesContainer2 = this.SheetView.NotesContainer;
                this.SparklineContainer2 = this.SheetView.SparklineContainer;
                this.RangeGroups = this.SheetView.RangeGroupModel;
                this.SheetCornerDataModel2 = this.SheetView.cornerModel;
                // The corner span and style models come from extraSpanModelD and FilterStyleModel;
                // these are saved under sheetCornerSpanModel and sheetCornerStyleModel.
                this.SheetCornerSpanModel2 = this.SheetView.extraSpanModelD;
                this.SheetCornerStyleModel2 = this.SheetView.FilterStyleModel;
                this.ConditionalFormattingModel = this.SheetView.conditionalFormatting;
                }
            
            /// <summary>
            /// The conditional formatting model, using the same push-then-read-back pattern as the
            /// other model properties.
            /// </summary>
            public IConditionalFormattingModel ConditionalFormatting
                {
                get { return this.ConditionalFormattingModel; }
                set
                    {
                    // Unlike the other setters, the exception carries no parameter name.
                    if (value == null) throw new ArgumentNullException();
                    if (SheetView != null)
                        {
                        SheetView.ConditionalFormatting = value;
                        // The value is read back through the sheet's ConditionalFormatting
                        // property, so the stored model is the one the sheet kept.
                        this.ConditionalFormattingModel = SheetView.ConditionalFormatting;
                        }
                    else
                        {
                        this.ConditionalFormattingModel = value;
                        }
                    }
                }
            }


        }
}
