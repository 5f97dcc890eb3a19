/*
 * Rebuilds the full set of sheet models (cell, header, footer and corner data, style, span and
 * axis models, plus selection, filter bar, conditional formatting, notes, sparklines, range groups
 * and viewport) from either an XML reader or a binary SerializationInfo. Deserialize walks the
 * child elements, dispatches on each element name, and binds worksheet-aware models to the owner's
 * worksheet through injector objects. Afterwards it fills in the footer, corner, range-group and
 * conditional-formatting models the stream lacked. The serialization constructor reads fixed keys,
 * gating newer keys on a stored save version. It creates one new worksheet and attaches every
 * worksheet-aware model to that same instance. In both paths the main data model is settled first,
 * because the footer defaults and the range-group default depend on its type.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml;

    public partial class SheetView
    {
        public sealed partial class DocumentModels : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// Returns true in every path that completes. Any model whose element is absent keeps
            /// its previous value unless the fill-in block after the loop covers it. Reading starts
            /// with one Read, so the saveVersion attribute is looked up on the node the reader
            /// reaches after that call.
            /// </summary>
            public bool Deserialize(XmlNodeReader r)
            {
                r.Read();

                // Every injector below dereferences owner.worksheet, so an owner must exist before
                // the first element is dispatched.
                if (this.owner == null)
                {
                    this.owner = new SheetView();
                }

                // When the attribute is missing, saveVersion stays -1. That fails every
                // "saveVersion >= 6" test below and selects the older footer fallbacks.
                int saveVersion = -1;
                if (r.MoveToAttribute("saveVersion"))
                {
                    saveVersion = System.Xml.XmlConvert.ToInt32(r.Value);
                }

                // If the reader already sits on an element, that element is processed without
                // another Read. This matters after Skip or a nested deserialize, which can leave
                // the reader on the next sibling. The loop ends only when Read returns false, and
                // end tags and text nodes are passed over.
                while (r.NodeType == XmlNodeType.Element || r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if (r.Name.Equals("DataModel"))
                        {
                            // This overload takes the ISerializeSupport type, the executing
                            // assembly and an injector. It is used for the models that must be
                            // tied to the owner's worksheet. The main data model gets an injector
                            // carrying the worksheet with no Side value.
                            this.DataModel2 = (ISheetDataModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new WorksheetModelInjector(this.owner.worksheet));
                        }
                        else if (r.Name.Equals("RowHeaderDataModel"))
                        {
                            // The row-header models pair with Side.Side2, the column header with
                            // Side.Side0 and the column footer with Side.Side1. The same pairing
                            // is used for the style, axis and span injectors below, and a new
                            // element must follow it.
                            this.RowHeaderDataModel2 = (ISheetDataModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport),
                               Assembly.GetExecutingAssembly(), null, new WorksheetModelInjector(this.owner.worksheet, Side.Side2));
                        }
                        else if (r.Name.Equals("ColumnHeaderDataModel"))
                        {
                            this.ColumnHeaderDataModel2 = (ISheetDataModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport),
                               Assembly.GetExecutingAssembly(), null, new WorksheetModelInjector(this.owner.worksheet, Side.Side0));
                        }
                        else if (r.Name.Equals("ColumnFooterDataModel"))
                        {
                            // The footer data model gets its own injector type, which also
                            // receives the owner's ColumnFooter and a false flag.
                            this.ColumnFooterDataModel3 = (ISheetDataModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new ColumnFooterDataModelInjector(this.owner != null ? this.owner.worksheet : null, this.owner != null ? this.owner.ColumnFooter : null, false));
                        }
                        else if (r.Name.Equals("SheetCornerDataModel"))
                        {
                            // The sheet-corner models use the plain overload without an injector,
                            // so they are not bound to the worksheet here.
                            this.SheetCornerDataModel3 = (ISheetDataModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel));
                        }
                        else if (r.Name.Equals("SheetCornerStyleModel"))
                        {
                            this.SheetCornerStyleModel2 = (ISheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
                        }
                        else if (r.Name.Equals("SheetCornerSpanModel"))
                        {
                            this.SheetCornerSpanModel3 = (ISheetSpanModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSpanModel));
                        }
                        else if (r.Name.Equals("RowHeaderStyleModel"))
                        {
                            this.RowHeaderStyleModel2 = (ISheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SheetStyleInjector(this.owner.worksheet, Side.Side2));
                        }
                        else if (r.Name.Equals("ColumnHeaderStyleModel"))
                        {
                            this.ColumnHeaderStyleModel2 = (ISheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SheetStyleInjector(this.owner.worksheet, Side.Side0));
                        }
                        else if (r.Name.Equals("FilterBar"))
                        {
                            // This assigns the backing field directly rather than going through a
                            // property.
                            filterBarField = (FilterBar)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FilterBar));
                        }
                        else if (r.Name.Equals("conditionalFormattingModel"))
                        {
                            ConditionalFormattingModel = (IConditionalFormattingModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IConditionalFormattingModel));
                        }
                        else if (r.Name.Equals("FilterBarHeaderStyle"))
                        {
                            // The style is wrapped in a SheetNamedStyle owned by this sheet. Its
                            // name is kept only when the deserialized object is a NamedStyle, and
                            // its Parent is carried over. A null result leaves the previous
                            // FilterBarHeaderStyle3 in place.
                            StyleInfo headerStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (headerStyle != null)
                            {
                                this.FilterBarHeaderStyle3 = new SheetNamedStyle(this.owner, headerStyle is NamedStyle ? ((NamedStyle)headerStyle).Name : null, headerStyle.Parent, headerStyle);
                            }
                        }
                        else if (r.Name.Equals("ColumnFooterStyleModel"))
                        {
                            ColumnFooterStyleModel2 = (ISheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new SheetStyleInjector(this.owner.worksheet, Side.Side1));
                        }
                        else if (r.Name.Equals("RowAxisModel"))
                        {
                            this.RowAxisModel2 = (ISheetAxisModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new AxisModelInjector(this.owner.worksheet));
                        }
                        else if (r.Name.Equals("ColumnAxisModel"))
                        {
                            this.ColumnAxisModel2 = (ISheetAxisModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new AxisModelInjector(this.owner.worksheet));
                        }
                        else if (r.Name.Equals("RowHeaderColumnAxisModel"))
                        {
                            this.RowHeaderColumnAxisModel2 = (ISheetAxisModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new AxisModelInjector(this.owner.worksheet, Side.Side2));
                        }
                        else if (r.Name.Equals("ColumnHeaderRowAxisModel"))
                        {
                            this.ColumnHeaderRowAxisModel2 = (ISheetAxisModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel), typeof(ISerializeSupport), 
                                Assembly.GetExecutingAssembly(), null, new AxisModelInjector(this.owner.worksheet, Side.Side0));
                        }
                        else if (r.Name.Equals("ColumnFooterRowAxisModel"))
                        {
                            ColumnFooterRowAxisModel2 = (ISheetAxisModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new AxisModelInjector(this.owner.worksheet, Side.Side1));
                        }
                        else if (r.Name.Equals("StyleModel"))
                        {
                            this.StyleModel2 = (ISheetStyleModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SheetStyleInjector(this.owner.worksheet));
                        }
                        else if (r.Name.Equals("SelectionModel"))
                        {
                            SelectionModel2 = (ISheetSelectionModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSelectionModel));
                        }
                        else if (r.Name.Equals("SpanModel"))
                        {
                            this.SpanModel2 = (ISheetSpanModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSpanModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SpanModelDeserializeInjector(this.owner.worksheet));
                        }
                        else if (r.Name.Equals("RowHeaderSpanModel"))
                        {
                            RowHeaderSpanModel2 = (ISheetSpanModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSpanModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SpanModelDeserializeInjector(this.owner.worksheet, Side.Side2));
                        }
                        else if (r.Name.Equals("ColumnHeaderSpanModel"))
                        {
                            ColumnHeaderSpanModel2 = (ISheetSpanModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSpanModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SpanModelDeserializeInjector(this.owner.worksheet, Side.Side0));
                        }
                        else if (r.Name.Equals("ColumnFooterSpanModel"))
                        {
                            this.ColumnFooterSpanModel2 = (ISheetSpanModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSpanModel), typeof(ISerializeSupport),
                                Assembly.GetExecutingAssembly(), null, new SpanModelDeserializeInjector(this.owner.worksheet, Side.Side1));
                        }
                        else if (r.Name.Equals("ColumnFooterSheetCornerStyle"))
                        {
                            // This uses the same wrapping as the filter-bar header style: the name
                            // is kept only for a NamedStyle, and a null result changes nothing.
                            StyleInfo footerCornerStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (footerCornerStyle != null)
                            {
                                this.ColumnFooterSheetCornerStyle3 = new SheetNamedStyle(this.owner, footerCornerStyle is NamedStyle ? ((NamedStyle)footerCornerStyle).Name : null, footerCornerStyle.Parent, footerCornerStyle);
                            }
                        }
                        else if (r.Name.Equals("SheetCornerStyle"))
                        {
                            StyleInfo cornerStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (cornerStyle != null)
                            {
                                this.SheetCornerStyle3 = new SheetNamedStyle(this.owner, cornerStyle is NamedStyle ? ((NamedStyle)cornerStyle).Name : null, cornerStyle.Parent, cornerStyle);
                            }
                        }
                        else if (r.Name.Equals("ViewportInfo"))
                        {
                            // The viewport reads itself from the reader instead of being created
                            // through Serializer.
                            this.ViewportInfo2 = new SpreadViewportInfo();
                            this.ViewportInfo2.Deserialize(r);
                        }
                        else if (r.Name.Equals("NotesContainer"))
                        {
                            this.NotesContainer2 = (SpreadNotesContainer)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SpreadNotesContainer));
                        }
                        else if (r.Name.Equals("SparklineContainer"))
                        {
                            this.SparklineContainer2 = (ISparklineContainer)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISparklineContainer));
                        }
                        else if (r.Name.Equals("RangeGroupModel"))
                        {
                            // A worksheet-backed range-group model must be re-pointed at the
                            // owner's worksheet after it is read. The false flag matches the one
                            // the serialization constructor passes.
                            this.RangeGroupModelPart = (IRangeGroupModel)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IRangeGroupModel));
                            if (this.RangeGroupModelPart is WorkSheetRangeGroupModel)//针对Worksheet进行的
                            {
                                ((WorkSheetRangeGroupModel)this.RangeGroupModelPart).ChangeWorksheet(this.owner.worksheet, false);
                            }
                        }
                        else
                        {
                            // Skip moves past the unknown element and all of its children,
                            // normally onto the next sibling. The loop condition then handles that
                            // sibling without another Read.
                            r.Skip();
                        }
                    }
                }

                // The type of the main data model decides which kind of default each missing model
                // gets below.
                bool isWorksheetModel = this.DataModel2 is WorksheetDataModel;

                // This runs only when no RangeGroupModel element appeared in the stream.
                if (this.RangeGroupModelPart == null)
                {
                    // 为了兼容性
                    if (isWorksheetModel)
                    {
                        this.RangeGroupModelPart = new WorkSheetRangeGroupModel(this.owner.worksheet);
                    }
                    else
                    {
                        this.RangeGroupModelPart = new DefaultRangeGroupModel();
                    }
                    
                }

                // A missing corner model gets a 1x1 default, with no style parent and no worksheet
                // binding.
                if (this.SheetCornerDataModel3 == null)
                {
                    this.SheetCornerDataModel3 = new DefaultSheetDataModel(1, 1);
                }

                if (this.SheetCornerStyleModel2 == null)
                {
                    this.SheetCornerStyleModel2 = new DefaultSheetStyleModel(1, 1, null, null);
                }

                if (this.SheetCornerSpanModel3 == null)
                {
                    this.SheetCornerSpanModel3 = new DefaultSheetSpanModel();
                }

                // A grouping data model is unwrapped to its TargetModel, so the footer aggregation
                // is built on the underlying model rather than on the grouping wrapper. The value
                // is used only in the aggregation branch below.
                ISheetDataModel item = this.DataModel2;
                if (this.DataModel2 is IGroupSupport)
                {
                    item = ((IGroupSupport)this.DataModel2).TargetModel;
                }

                // With a WorksheetDataModel and saveVersion 6 or higher, the footer is a
                // SubDefaultSheetDataModel sized ColumnFooterRowCount by worksheet.ColumnCount on
                // Side.Side1. With saveVersion 5, or -1 when the attribute was missing, it becomes
                // an AggregationDataModel over the model chosen above.
                if (this.ColumnFooterDataModel3 == null)
                {
                    if (isWorksheetModel && saveVersion >= 6)
                    {
                        this.ColumnFooterDataModel3 = new SubDefaultSheetDataModel(this.owner.ColumnFooterRowCount, this.owner.worksheet.ColumnCount, (GrapeCity.Spreadsheet.Worksheet)this.owner.worksheet, Side.Side1);
                    }
                    else
                    {
                        // 互換性維持のために作りなおしている
                        this.ColumnFooterDataModel3 = new AggregationDataModel(item);
                        ((AggregationDataModel)this.ColumnFooterDataModel3).Holder = this.SheetView.ColumnFooter;
                    }
                }
                // The older fallback creates a one-entry vertical axis parented to
                // ColumnFooterRowAxisParent.
                if (this.ColumnFooterRowAxisModel2 == null)
                {
                    if (isWorksheetModel && saveVersion >= 6)
                    {
                        this.ColumnFooterRowAxisModel2 = new SubWorksheetAxisModel(this.owner.ColumnFooterRowCount, null, this.owner.worksheet, Side.Side1);
                    }
                    else
                    {
                        this.ColumnFooterRowAxisModel2 = new DefaultSheetAxisModel(1, SheetAxisOrientation.Vertical, new SheetView.ColumnFooterRowAxisParent());
                    }
                }
                if (this.ColumnFooterSpanModel2 == null)
                {
                    if (isWorksheetModel && saveVersion >= 6)
                    {
                        this.ColumnFooterSpanModel2 = new DefaultSheetSpanModel(this.owner.worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                    }
                    else
                    {
                        this.ColumnFooterSpanModel2 = new DefaultSheetSpanModel();
                    }
                }

                // This must run after the footer data block. The older fallback sizes the style
                // model from ColumnFooterDataModel3's row and column counts, and that model is
                // non-null by this point.
                if (this.ColumnFooterStyleModel2 == null)
                {
                    if (isWorksheetModel && saveVersion >= 6)
                    {
                        this.ColumnFooterStyleModel2 = new SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)this.owner.worksheet, Side.Side1);
                    }
                    else
                    {
                        this.ColumnFooterStyleModel2 = new DefaultSheetStyleModel(this.ColumnFooterDataModel3.RowCount, this.ColumnFooterDataModel3.ColumnCount, new SheetView.ColumnFooterStyleParent(), null);
                    }
                }
                // A sheet without a conditionalFormattingModel element gets an empty model owned
                // by this sheet.
                if (this.ConditionalFormattingModel == null)
                {
                    this.ConditionalFormattingModel = new ConditionalFormattingModel(this.owner);
                }

                return true;
            }

            /// <summary>
            /// Leaves all models unset. Deserialize creates an owner SheetView when none has been
            /// assigned.
            /// </summary>
            public DocumentModels()
            {
            }

            /// <summary>
            /// Called by binary deserialization through ISerializable. Keys added in later formats
            /// are read only when the stored version is high enough: 1 for the viewport, 2 for
            /// range groups and the corner models, 3 for the footer models, 4 for sparklines, 5 for
            /// the filter bar and conditional formatting. Version 6 is checked only when choosing
            /// the default footer data model. The order matters because the footer, filter-bar and
            /// range-group steps read DataModel2.
            /// </summary>
            private DocumentModels(SerializationInfo info, StreamingContext context)
            {
                // SerializationInfo.GetInt32 throws a SerializationException when the key is
                // absent, so every stream this constructor accepts must carry the version entry.
                int saveVersion = info.GetInt32("DocumentModels_saveVersion");
                // This single worksheet instance is shared by all worksheet-aware models attached
                // below, so they all refer to the same sheet state.
                SpreadWorksheet2 worksheet = WorksheetFactory.CreateWorksheet(null);

                this.DataModel2 = (ISheetDataModel)info.GetValue("dataModel", typeof(ISheetDataModel));
                WorksheetDataModel worksheetModel = this.DataModel2 as WorksheetDataModel;
                bool isWorksheetModel = worksheetModel != null;
                if (isWorksheetModel)
                {
                    worksheetModel.AttachWorksheet(worksheet);
                }

                this.RowHeaderDataModel2 = (ISheetDataModel)info.GetValue("rowHeaderDataModel", typeof(ISheetDataModel));
                this.ColumnHeaderDataModel2 = (ISheetDataModel)info.GetValue("columnHeaderDataModel", typeof(ISheetDataModel));
                SubDefaultSheetDataModel subDataModel;
                // Header data models stored as SubDefaultSheetDataModel are re-attached to the
                // shared worksheet. Other model types are left as read.
                if ((subDataModel = this.RowHeaderDataModel2 as SubDefaultSheetDataModel) != null)
                {
                    subDataModel.AttachWorksheet(worksheet);
                }
                if ((subDataModel = this.ColumnHeaderDataModel2 as SubDefaultSheetDataModel) != null)
                {
                    subDataModel.AttachWorksheet(worksheet);
                }

                if (saveVersion >= 3)
                {
                    this.ColumnFooterDataModel3 = (ISheetDataModel)info.GetValue("columnFooterDataModel", typeof(ISheetDataModel));
                }

                // The footer data model is resolved in a fixed order. A stored aggregation model
                // is re-pointed at the group's TargetModel, or at DataModel2 when there is no
                // group. A stored sub-model is attached to the worksheet. With nothing stored, a
                // group data model gets an aggregation over its target. A worksheet model with
                // version 6 or higher gets a worksheet-backed sub-model. Anything else gets an
                // aggregation over DataModel2.
                GroupDataModel groupModel = this.DataModel2 as GroupDataModel;
                if (this.ColumnFooterDataModel3 != null)
                {
                    AggregationDataModel aggregationModel = this.ColumnFooterDataModel3 as AggregationDataModel;
                    if (aggregationModel != null)
                    {
                        aggregationModel.SwapSourceModel(groupModel != null ? groupModel.TargetModel : this.DataModel2, true);
                    }
                    else if ((subDataModel = this.ColumnFooterDataModel3 as SubDefaultSheetDataModel) != null)
                    {
                        subDataModel.AttachWorksheet(worksheet);
                    }
                }
                else if (groupModel != null)
                {
                    this.ColumnFooterDataModel3 = new AggregationDataModel(groupModel.TargetModel);
                }
                else if (worksheetModel != null && saveVersion >= 6)
                {
                    // The footer height comes from the new worksheet's ColumnFooter.RowCount, not
                    // from any stored value.
                    this.ColumnFooterDataModel3 = new SubDefaultSheetDataModel(worksheet.ColumnFooter.RowCount, worksheet.ColumnCount, (GrapeCity.Spreadsheet.Worksheet)worksheet, Side.Side1);
                }
                else
                {
                    this.ColumnFooterDataModel3 = new AggregationDataModel(this.DataModel2);
                }

                // Whichever branch produced an aggregation footer, it is attached to the shared
                // worksheet with the Enabled setting.
                if (this.ColumnFooterDataModel3 is AggregationDataModel)
                {
                    ((AggregationDataModel)this.ColumnFooterDataModel3).AttachFooterSheet(worksheet, Enablement.Enabled, true);
                }

                this.RowHeaderStyleModel2 = (ISheetStyleModel)info.GetValue("rowHeaderStyleModel", typeof(ISheetStyleModel));
                this.ColumnHeaderStyleModel2 = (ISheetStyleModel)info.GetValue("columnHeaderStyleModel", typeof(ISheetStyleModel));
                if (saveVersion >= 3)
                {
                    this.ColumnFooterStyleModel2 = (ISheetStyleModel)info.GetValue("columnFooterStyleModel", typeof(ISheetStyleModel));
                }
                else
                {
                    // Streams older than version 3 get a footer style model sized to the footer
                    // data model resolved above. This is why that step comes first.
                    this.ColumnFooterStyleModel2 = new DefaultSheetStyleModel(this.ColumnFooterDataModel3.RowCount, this.ColumnFooterDataModel3.ColumnCount);
                }

                // Only style models of type SubDefaultSheetStyleModel are attached. Other
                // implementations read from the stream stay unbound.
                SubDefaultSheetStyleModel subStyleModel;
                if ((subStyleModel = this.RowHeaderStyleModel2 as SubDefaultSheetStyleModel) != null)
                {
                    subStyleModel.AttachWorksheet(worksheet);
                }
                if ((subStyleModel = this.ColumnHeaderStyleModel2 as SubDefaultSheetStyleModel) != null)
                {
                    subStyleModel.AttachWorksheet(worksheet);
                }
                if ((subStyleModel = this.ColumnFooterStyleModel2 as SubDefaultSheetStyleModel) != null)
                {
                    subStyleModel.AttachWorksheet(worksheet);
                }

                // This condition means version 5 or higher. The filter bar and its header style
                // are taken from the stream, and both are re-pointed at owner when they are
                // present.
                if (saveVersion > 4)
                {
                    this.filterBarField = (FilterBar)info.GetValue("filterBar", typeof(FilterBar));
                    if (this.filterBarField != null)
                    {
                        this.filterBarField.SheetView = this.owner;
                    }
                    this.FilterBarHeaderStyle3 = (StyleInfo)info.GetValue("filterBarHeaderStyle", typeof(StyleInfo));
                    if (this.FilterBarHeaderStyle3 is SheetNamedStyle)
                    {
                        ((SheetNamedStyle)this.FilterBarHeaderStyle3).sheet = this.owner;
                    }
                }
                else
                {
                    // For older streams the filter bar is built with one entry per column of
                    // DataModel2. Its header style refers to the skin filter-bar header style by
                    // name.
                    this.filterBarField = new FilterBar(this.owner, this.DataModel2.ColumnCount);
                    this.FilterBarHeaderStyle3 = new SheetNamedStyle(this.owner, null, DefaultStyleCollection.SkinFilterBarHeaderStyle.Name);
                }

                // The main row and column axis models are rebound with a true flag. The header and
                // footer sub-axis models further down use false.
                this.RowAxisModel2 = (ISheetAxisModel)info.GetValue("rowAxisModel", typeof(ISheetAxisModel));
                if (this.RowAxisModel2 is WorksheetAxisModel)
                {
                    ((WorksheetAxisModel)this.RowAxisModel2).ChangeWorksheet(worksheet, true);
                }
                this.ColumnAxisModel2 = (ISheetAxisModel)info.GetValue("columnAxisModel", typeof(ISheetAxisModel));
                if (this.ColumnAxisModel2 is WorksheetAxisModel)
                {
                    ((WorksheetAxisModel)this.ColumnAxisModel2).ChangeWorksheet(worksheet, true);
                }
                this.RowHeaderColumnAxisModel2 = (ISheetAxisModel)info.GetValue("rowHeaderColumnAxisModel", typeof(ISheetAxisModel));
                this.ColumnHeaderRowAxisModel2 = (ISheetAxisModel)info.GetValue("columnHeaderRowAxisModel", typeof(ISheetAxisModel));
                if (saveVersion >= 3)
                {
                    this.ColumnFooterRowAxisModel2 = (ISheetAxisModel)info.GetValue("columnFooterRowAxisModel", typeof(ISheetAxisModel));
                }
                else
                {
                    // For streams older than version 3, the footer row axis gets one entry per
                    // footer data row.
                    this.ColumnFooterRowAxisModel2 = new DefaultSheetAxisModel(this.ColumnFooterDataModel3.RowCount, SheetAxisOrientation.Vertical, new SheetView.ColumnFooterRowAxisParent());
                }

                // Only SubWorksheetAxisModel instances are rebound here. Each one is passed the
                // same shared worksheet.
                SubWorksheetAxisModel subAxisModel;
                if ((subAxisModel = this.RowHeaderColumnAxisModel2 as SubWorksheetAxisModel) != null)
                {
                    subAxisModel.ChangeWorksheet(worksheet, false);
                }
                if ((subAxisModel = this.ColumnHeaderRowAxisModel2 as SubWorksheetAxisModel) != null)
                {
                    subAxisModel.ChangeWorksheet(worksheet, false);
                }
                if ((subAxisModel = this.ColumnFooterRowAxisModel2 as SubWorksheetAxisModel) != null)
                {
                    subAxisModel.ChangeWorksheet(worksheet, false);
                }

                this.StyleModel2 = (ISheetStyleModel)info.GetValue("styleModel", typeof(ISheetStyleModel));
                // Only a WorksheetStyleModel is attached to the worksheet. It receives null as its
                // second argument.
                if (this.StyleModel2 is WorksheetStyleModel)
                {
                    ((WorksheetStyleModel)this.StyleModel2).AttachWorkSheet(worksheet, null);
                }
                this.SelectionModel2 = (ISheetSelectionModel)info.GetValue("selectionModel", typeof(ISheetSelectionModel));
                this.SpanModel2 = (ISheetSpanModel)info.GetValue("spanModel", typeof(ISheetSpanModel));
                this.RowHeaderSpanModel2 = (ISheetSpanModel)info.GetValue("rowHeaderSpanModel", typeof(ISheetSpanModel));
                this.ColumnHeaderSpanModel2 = (ISheetSpanModel)info.GetValue("columnHeaderSpanModel", typeof(ISheetSpanModel));
                // The footer span model and the footer corner style first appear in version 3.
                // Older streams get an empty span model and a style referring to the skin
                // footer-corner style by name.
                if (saveVersion >= 3)
                {
                    this.ColumnFooterSpanModel2 = (ISheetSpanModel)info.GetValue("columnFooterSpanModel", typeof(ISheetSpanModel));
                    this.ColumnFooterSheetCornerStyle3 = (StyleInfo)info.GetValue("columnFooterSheetCornerStyle", typeof(StyleInfo));
                    if (this.ColumnFooterSheetCornerStyle3 is SheetNamedStyle)
                    {
                        ((SheetNamedStyle)this.ColumnFooterSheetCornerStyle3).sheet = this.owner;
                    }
                }
                else
                {
                    this.ColumnFooterSpanModel2 = new DefaultSheetSpanModel();
                    this.ColumnFooterSheetCornerStyle3 = new SheetNamedStyle(this.owner, null, DefaultStyleCollection.SkinCornerFooterStyle.Name);
                }

                // The sheet-corner style is read for every version. A SheetNamedStyle is
                // re-pointed at owner; any other StyleInfo is kept as read.
                this.SheetCornerStyle3 = (StyleInfo)info.GetValue("sheetCornerStyle", typeof(StyleInfo));
                if (this.SheetCornerStyle3 is SheetNamedStyle)
                {
                    ((SheetNamedStyle)this.SheetCornerStyle3).sheet = this.owner;
                }

                // A version-0 stream has no viewport entry, so ViewportInfo2 is explicitly left
                // null.
                if (saveVersion >= 1)
                {
                    this.ViewportInfo2 = (SpreadViewportInfo)info.GetValue("viewportInfo", typeof(SpreadViewportInfo));
                }
                else
                {
                    this.ViewportInfo2 = null;
                }

                // Sparklines are read only from version 4 onward, and only when the data model is
                // not a grouping model. Otherwise SparklineContainer2 is not assigned here.
                if (saveVersion >= 4 && !(this.DataModel2 is IGroupSupport))
                {
                    this.SparklineContainer2 = (ISparklineContainer)info.GetValue("sparklineContainer", typeof(ISparklineContainer));
                }

                if (saveVersion > 4)
                {
                    // The stream may hold a null here. The check below covers that case as well as
                    // streams older than version 5.
                    this.ConditionalFormattingModel = (IConditionalFormattingModel)info.GetValue("conditionalFormattingModel", typeof(IConditionalFormattingModel));
                }
                if (this.ConditionalFormattingModel == null)
                {
                    this.ConditionalFormattingModel = new ConditionalFormattingModel(this.owner);
                }

                // The drawing and notes containers are read for every version, so every stream
                // must contain both keys.
                this.DrawingContainer2 = (SpreadShapesContainer)info.GetValue("drawingContainer", typeof(SpreadShapesContainer));
                this.NotesContainer2 = (SpreadNotesContainer)info.GetValue("notesContainer", typeof(SpreadNotesContainer));

                if (saveVersion >= 2)
                {
                    this.RangeGroupModelPart = (IRangeGroupModel)info.GetValue("rangeGroupModel", typeof(IRangeGroupModel));
                    // The range-group model is rebound to the shared worksheet only when it is
                    // worksheet-backed.
                    if (this.RangeGroupModelPart is WorkSheetRangeGroupModel)
                    {
                        if (worksheet == null)
                        {
                            worksheet = WorksheetFactory.CreateWorksheet(null);
                        }
                        ((WorkSheetRangeGroupModel)this.RangeGroupModelPart).ChangeWorksheet(worksheet, false);
                    }
                    this.SheetCornerDataModel3 = (ISheetDataModel)info.GetValue("sheetCornerDataModel", typeof(ISheetDataModel));
                    this.SheetCornerSpanModel3 = (ISheetSpanModel)info.GetValue("sheetCornerSpanModel", typeof(ISheetSpanModel));
                    this.SheetCornerStyleModel2 = (ISheetStyleModel)info.GetValue("sheetCornerStyleModel", typeof(ISheetStyleModel));
                }
                else
                {
                    // Streams older than version 2 carry no range-group or corner entries. The
                    // range-group default follows the data model type, as in the XML path. The
                    // corner style model here gets a DefaultCornerStyleModel parent, whereas the
                    // XML fill-in passes null.
                    if (isWorksheetModel)
                    {
                        this.RangeGroupModelPart = new WorkSheetRangeGroupModel(worksheet);
                    }
                    else
                    {
                        this.RangeGroupModelPart = new DefaultRangeGroupModel();
                    }
                    this.SheetCornerDataModel3 = new DefaultSheetDataModel(1, 1);
                    this.SheetCornerStyleModel2 = new DefaultSheetStyleModel(1, 1, new SheetView.DefaultCornerStyleModel(), null);
                    this.SheetCornerSpanModel3 = new DefaultSheetSpanModel();
                }
            }
        }
    }
}
