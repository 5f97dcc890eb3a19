/*
 * Restores a sheet's presentation state from XML: grid lines, skin, axis, span and style models,
 * page breaks, layout indexes, notes, filter bar, charts, conditional formatting and table ranges.
 * After parsing, it builds default models for any part the XML did not supply. The deserializer
 * walks the reader node by node. Section flags, set on a section's start element and cleared on
 * its end element, decide what a child name such as "Row" or "RowHeader" means. Separate "loaded"
 * flags tell the phase after the loop which defaults to build. The other members swap the
 * calculation engine's reference style around sparkline formula reloading and validation loading,
 * hand the data model to the style model for conditional formulas, refresh charts, and expose
 * formula reloading publicly.
 */
namespace FarPoint.Win.Spread {

    public partial class SheetView : System.ComponentModel.Component, FarPoint.Win.Spread.ISerializeSupport, FarPoint.Win.Spread.ISerializeSettings, FarPoint.Win.Spread.ISerializeStyles, FarPoint.Win.Spread.ISerializeData, FarPoint.Win.Spread.ISerializePresentation2, FarPoint.Win.Spread.ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, FarPoint.Win.Spread.IFilterSupport, FarPoint.Win.Spread.ISerializeDrawing, System.ICloneable, FarPoint.Win.Spread.IRangeGroupSupport, System.IDisposable, FarPoint.Win.Spread.ISerializeSupport3, FarPoint.Win.Spread.ISerializeStyles2, global::IImportState, System.ComponentModel.ICustomTypeDescriptor {

        /// <summary>
        ///  Deserializes the XML into the sheet.
        /// </summary>
        /// <param name="reader">The XmlReader to be deserialized.</param>
        bool FarPoint.Win.Spread.ISerializePresentation.Deserialize(System.Xml.XmlNodeReader reader) {
            // flag1 controls whether the loop condition calls reader.Read(). Every branch that
            // hands the reader to a nested deserializer sets it to false. The next pass then
            // examines the node the reader is on after that call, without reading past it. The
            // loop condition then sets flag1 back to true.
            bool flag1 = true;
            // flag2 is true while inside a GridLines element. Child names such as "Horizontal" or
            // "Vertical" are matched against grid line properties only while it is set.
            bool flag2 = false;
            // flag3 is true while inside AxisModels. It gates the "Row", "Column",
            // "RowHeaderColumn", "ColumnHeaderRow" and "ColumnFooterRow" branches.
            bool flag3 = false;
            // flag4 records that a ColumnFooterSheetCornerStyle was read. When it stays false,
            // cachedCellStyle is rebuilt from footerCellStyle after the loop.
            bool flag4 = false;
            // flag5 is true inside SpanModels and flag6 is true inside StyleModels. Together they
            // decide whether a RowHeader, ColumnHeader, ColumnFooter, SheetCorner or DataArea
            // element becomes a span model or a style model.
            bool flag5 = false;
            bool flag6 = false;
            // flag7 through flag16 each record that one axis or style model was deserialized
            // successfully. After the loop, every model whose flag is still false gets a default
            // instance. flag5 and flag6 are section flags, not loaded flags.
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            bool flag13 = false;
            bool flag14 = false;
            bool flag15 = false;
            bool flag16 = false;
            // flag17 marks a FilterBarHeaderStyle element that was empty with no attributes, or
            // that carried a "default" attribute. After the loop it causes RefreshGroupStyle to
            // run instead of keeping an explicit style.
            bool flag17 = false;
            // flag18 records that an explicit FilterBarHeaderStyle was read. In that case neither
            // fallback for the filter bar header style runs after the loop.
            bool flag18 = false;
            
            // An empty element returns true at once. No models are reset, BeginInit is not called,
            // and no defaults are filled in.
            if (reader.IsEmptyElement) {
                return true;
            }
            // When the reader is a RalraNoXmlNodeReader, the current worksheet is stored under the
            // "worksheet" key, so nested deserializers that read context data from this reader can
            // reach it.
            if (reader is FarPoint.Win.Spread.RalraNoXmlNodeReader) {
                FarPoint.Win.Spread.RalraNoXmlNodeReader reader1 = reader as FarPoint.Win.Spread.RalraNoXmlNodeReader;
                reader1.SetContextData("worksheet", this.worksheet);
            }
            System.Xml.XmlNodeType type1;
            // flag19 is true while inside TableViewCollection. Only there are TableView elements
            // turned into table ranges.
            bool flag19 = false;
            // Table ranges are rebuilt from scratch. Any ranges from an earlier load are dropped
            // before parsing starts.
            this.tableRanges.Clear();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // isFreezing stays true for the whole parse and is cleared after EndInit, on both the
            // success path and the TableView failure path.
            this.isFreezing = true;
            // The loop ends only when reader.Read() returns false. There is no break on the
            // sheet's own end element, so every remaining node the reader yields is examined.
            for (; flag1 ? reader.Read() : (flag1 = true); ) {
                type1 = reader.NodeType;
                // Text and other non-element nodes are ignored. An end element only closes the
                // section flags that match its name.
                if (type1 != System.Xml.XmlNodeType.Element) {
                    if (type1 != System.Xml.XmlNodeType.Text) {
                        if (type1 == System.Xml.XmlNodeType.EndElement) {
                            // Each end element clears at most one section flag, checked in this
                            // order: GridLines, StyleModels, SpanModels, AxisModels,
                            // TableViewCollection. A name that matches no open section changes
                            // nothing.
                            if (flag2 && reader.Name.Equals("GridLines")) {
                                flag2 = false;
                            } else {
                                if (flag6 && reader.Name.Equals("StyleModels")) {
                                    flag6 = false;
                                } else {
                                    if (flag5 && reader.Name.Equals("SpanModels")) {
                                        flag5 = false;
                                    } else {
                                        if (flag3 && reader.Name.Equals("AxisModels")) {
                                            flag3 = false;
                                        } else {
                                            if ((flag19) && (reader.Name.Equals("TableViewCollection"))) {
                                                flag19 = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                // The skin is assigned straight to the sheetSkin field, not through a property.
                // Then four settings found in deserializedValues (GrayAreaBackColor,
                // ColumnHeaderVisible, RowHeaderVisible, AutoFilterMode) are applied again, and
                // VisualStyles and ColumnFooterVisible are put back to their values from before
                // the skin was read.
                if (reader.Name.Equals("ActiveSkin")) {
                    object o1 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.SheetSkin));
                    if (o1 != null) {
                        VisualStyles skin1 = this.VisualStyles;
                        bool flag20 = this.ColumnFooterVisible;
                        this.sheetSkin = (FarPoint.Win.Spread.SheetSkin)o1;
                        // Only the four named keys are acted on, and any other key in
                        // deserializedValues is skipped. Each value is cast directly to the
                        // property's type.
                        foreach (string text1 in this.deserializedValues.Keys) {
                            if (text1.Equals("GrayAreaBackColor")) {
                                this.GrayAreaBackColor = (System.Drawing.Color)this.deserializedValues[text1];
                            } else {
                                if (text1.Equals("ColumnHeaderVisible")) {
                                    this.ColumnHeaderVisible = (bool)this.deserializedValues[text1];
                                } else {
                                    if (text1.Equals("RowHeaderVisible")) {
                                        this.RowHeaderVisible = (bool)this.deserializedValues[text1];
                                    } else {
                                        if (text1.Equals("AutoFilterMode")) {
                                            this.AutoFilterMode = (AutoFilterMode)this.deserializedValues[text1];
                                        }
                                    }
                                }
                            }
                        }
                        // Restoring VisualStyles and ColumnFooterVisible last means a loaded skin
                        // never overrides these two settings.
                        this.VisualStyles = skin1;
                        this.ColumnFooterVisible = flag20;
                    }
                    // flag1 is cleared even when the skin could not be created, because the reader
                    // has already been handed to the deserializer.
                    flag1 = false;
                    continue;
                }
                // Opening GridLines only sets the section flag. The reader then moves on to its
                // first child through the normal Read.
                if (reader.Name.Equals("GridLines")) {
                    flag2 = true;
                    continue;
                }
                // While flag2 is set, every element is routed here. An unrecognised child is
                // skipped, and no other section's branches below are tried until the GridLines end
                // element clears flag2.
                if (flag2) {
                    if (reader.Name.Equals("CornerHorizontal")) {
                        object o2 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o2 != null) {
                            this.SheetCornerHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o2;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("CornerVertical")) {
                        object o3 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o3 != null) {
                            this.SheetCornerVerticalGridLine = (FarPoint.Win.Spread.GridLine)o3;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FooterCornerHorizontal")) {
                        object o4 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o4 != null) {
                            this.ColumnFooterSheetCornerHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o4;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FooterCornerVertical")) {
                        object o5 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o5 != null) {
                            this.ColumnFooterSheetCornerVerticalGridLine = (FarPoint.Win.Spread.GridLine)o5;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("ColumnHeaderHorizontal")) {
                        object o6 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o6 != null) {
                            this.ColumnHeaderHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o6;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("ColumnHeaderVertical")) {
                        object o7 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o7 != null) {
                            this.ColumnHeaderVerticalGridLine = (FarPoint.Win.Spread.GridLine)o7;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FilterBarVertical")) {
                        object o8 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o8 != null) {
                            this.FilterBarVerticalGridLine = (FarPoint.Win.Spread.GridLine)o8;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FilterBarHorizontal")) {
                        object o9 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o9 != null) {
                            this.FilterBarHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o9;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FilterBarHeaderVertical")) {
                        object o10 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o10 != null) {
                            this.FilterBarHeaderVerticalGridLine = (FarPoint.Win.Spread.GridLine)o10;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("FilterBarHeaderHorizontal")) {
                        object o11 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o11 != null) {
                            this.FilterBarHeaderHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o11;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("ColumnFooterHorizontal")) {
                        object o12 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o12 != null) {
                            this.ColumnFooterHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o12;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("ColumnFooterVertical")) {
                        object o13 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o13 != null) {
                            this.ColumnFooterVerticalGridLine = (FarPoint.Win.Spread.GridLine)o13;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("RowHeaderHorizontal")) {
                        object o14 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o14 != null) {
                            this.RowHeaderHorizontalGridLine = (FarPoint.Win.Spread.GridLine)o14;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("RowHeaderVertical")) {
                        object o15 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o15 != null) {
                            this.RowHeaderVerticalGridLine = (FarPoint.Win.Spread.GridLine)o15;
                        }
                        flag1 = false;
                        continue;
                    }
                    // Horizontal and Vertical set the data area grid lines. These bare names are
                    // recognised only inside GridLines.
                    if (reader.Name.Equals("Horizontal")) {
                        object o16 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o16 != null) {
                            this.HorizontalGridLine = (FarPoint.Win.Spread.GridLine)o16;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (reader.Name.Equals("Vertical")) {
                        object o17 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GridLine));
                        if (o17 != null) {
                            this.VerticalGridLine = (FarPoint.Win.Spread.GridLine)o17;
                        }
                        flag1 = false;
                        continue;
                    }
                    // An unknown name inside GridLines is skipped without clearing flag1, so the
                    // next Read moves past it.
                    continue;
                }
                // Opening AxisModels only sets flag3. Its Row, Column and header/footer children
                // are handled further down.
                if (reader.Name.Equals("AxisModels")) {
                    flag3 = true;
                    continue;
                }
                // ReadPageBreaks takes the reader for row breaks (true) or column breaks (false).
                // flag1 stays true, so the loop reads on normally afterwards.
                if (reader.Name.Equals("rowBreaks")) {
                    this.ReadPageBreaks(reader, true);
                    continue;
                }
                if (reader.Name.Equals("colBreaks")) {
                    this.ReadPageBreaks(reader, false);
                    continue;
                }
                // The four layout and view-state arrays are stored through an "as" cast, so an
                // object of another type leaves the field null. svRowViewIndexes and
                // svColumnViewIndexes feed rowAxisState and columnAxisState, which decide
                // isStateChanged after the loop.
                if (reader.Name.Equals("svRowIndexes")) {
                    this.rowLayout = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("svColumnIndexes")) {
                    this.columnLayout = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("svRowViewIndexes")) {
                    this.rowAxisState = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("svColumnViewIndexes")) {
                    this.columnAxisState = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
                    flag1 = false;
                    continue;
                }
                // SpanModels and StyleModels only open a section. A later RowHeader, ColumnHeader,
                // ColumnFooter, SheetCorner or DataArea is read as a span or style model depending
                // on which flag is set.
                if (reader.Name.Equals("SpanModels")) {
                    flag5 = true;
                    continue;
                }
                if (reader.Name.Equals("StyleModels")) {
                    flag6 = true;
                    continue;
                }
                // Row and Column axis models get a WorksheetAxisDeserializeInjector bound to the
                // worksheet. flag7 or flag8 is set only when an object was actually produced, so a
                // failed read still gets a default axis model later.
                if (flag3 && reader.Name.Equals("Row")) {
                    object o18 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.worksheet));
                    if (o18 != null) {
                        this.RowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)o18;
                        flag7 = true;
                    }
                    flag1 = false;
                    continue;
                }
                if (flag3 && reader.Name.Equals("Column")) {
                    object o19 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.worksheet));
                    if (o19 != null) {
                        this.ColumnAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)o19;
                        flag8 = true;
                    }
                    flag1 = false;
                    continue;
                }
                // The header and footer axis models pass a SelectionMode2 to the injector:
                // Multiple for the row header columns, None for the column header rows, Single for
                // the column footer rows. The span and style injectors and the default sub-models
                // below use the same pairing.
                if (flag3 && reader.Name.Equals("RowHeaderColumn")) {
                    object o20 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.worksheet, global::SelectionMode2.Multiple));
                    if (o20 != null) {
                        this.RowHeaderColumnAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)o20;
                        flag9 = true;
                    }
                    flag1 = false;
                    continue;
                }
                if (flag3 && reader.Name.Equals("ColumnHeaderRow")) {
                    object o21 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.worksheet, global::SelectionMode2.None));
                    if (o21 != null) {
                        this.ColumnHeaderRowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)o21;
                        flag10 = true;
                    }
                    flag1 = false;
                    continue;
                }
                if (flag3 && reader.Name.Equals("ColumnFooterRow")) {
                    object o22 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.worksheet, global::SelectionMode2.Single));
                    if (o22 != null) {
                        this.ColumnFooterRowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)o22;
                        flag11 = true;
                    }
                    flag1 = false;
                    continue;
                }
                // If both SpanModels and StyleModels were open at once, the span branch is tried
                // first and wins. If neither is open, the element is skipped.
                if (reader.Name.Equals("RowHeader")) {
                    if (flag5) {
                        object o23 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.worksheet, global::SelectionMode2.Multiple));
                        if (o23 != null) {
                            this.RowHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)o23;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (flag6) {
                        object o24 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.worksheet, global::SelectionMode2.Multiple));
                        if (o24 != null) {
                            this.RowHeaderStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)o24;
                            flag12 = true;
                        }
                        flag1 = false;
                        continue;
                    }
                    continue;
                }
                if (reader.Name.Equals("ColumnHeader")) {
                    if (flag5) {
                        object o25 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.worksheet, global::SelectionMode2.None));
                        if (o25 != null) {
                            this.ColumnHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)o25;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (flag6) {
                        object o26 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.worksheet, global::SelectionMode2.None));
                        if (o26 != null) {
                            this.ColumnHeaderStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)o26;
                            // The parent of a loaded ColumnHeader style model is read into model1.
                            // Unlike the SheetCorner branch, it is not assigned back.
                            FarPoint.Win.Spread.Model.ISheetStyleModel model1 = null;
                            FarPoint.Win.Spread.Model.IParentStyleModelSupport support1 = o26 as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (support1 != null) {
                                model1 = support1.Parent;
                            }
                            flag13 = true;
                        }
                        flag1 = false;
                        continue;
                    }
                    continue;
                }
                if (reader.Name.Equals("ColumnFooter")) {
                    if (flag5) {
                        object o27 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.worksheet, global::SelectionMode2.Single));
                        if (o27 != null) {
                            this.ColumnFooterSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)o27;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (flag6) {
                        object o28 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.worksheet, global::SelectionMode2.Single));
                        if (o28 != null) {
                            this.ColumnFooterStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)o28;
                            flag14 = true;
                        }
                        flag1 = false;
                        continue;
                    }
                    continue;
                }
                // SheetCorner span and style models are created without an injector or worksheet,
                // unlike the header and footer models.
                if (reader.Name.Equals("SheetCorner")) {
                    if (flag5) {
                        object o29 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
                        if (o29 != null) {
                            this.SheetCornerSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)o29;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (flag6) {
                        object o30 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
                        if (o30 != null) {
                            // The deserialized model's Parent is captured before the
                            // SheetCornerStyleModel setter runs and written back afterwards.
                            // RefreshSheetCornerStyle then runs, so a parent set during
                            // deserialization outlasts whatever the setter does to it.
                            FarPoint.Win.Spread.Model.ISheetStyleModel model2 = null;
                            FarPoint.Win.Spread.Model.IParentStyleModelSupport support2 = o30 as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (support2 != null) {
                                model2 = support2.Parent;
                            }
                            this.SheetCornerStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)o30;
                            if (support2 != null) {
                                support2.Parent = model2;
                                this.RefreshSheetCornerStyle();
                            }
                            flag15 = true;
                        }
                        flag1 = false;
                        continue;
                    }
                    continue;
                }
                // DataArea is the main cell area: its span model becomes SpanModel and its style
                // model becomes StyleModel. Only the style model marks flag16, which stops a
                // default style model from being built after the loop.
                if (reader.Name.Equals("DataArea")) {
                    if (flag5) {
                        object o31 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
                        if (o31 != null) {
                            this.SpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)o31;
                        }
                        flag1 = false;
                        continue;
                    }
                    if (flag6) {
                        object o32 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.worksheet));
                        if (o32 != null) {
                            this.StyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)o32;
                            flag16 = true;
                        }
                        flag1 = false;
                        continue;
                    }
                    continue;
                }
                if (reader.Name.Equals("SheetCornerStyle")) {
                    object o33 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.StyleInfo));
                    if (o33 != null) {
                        this.SheetCornerStyle = (FarPoint.Win.Spread.StyleInfo)o33;
                    }
                    flag1 = false;
                    continue;
                }
                // Only the footer corner style sets a loaded flag (flag4). SheetCornerStyle has no
                // fallback after the loop.
                if (reader.Name.Equals("ColumnFooterSheetCornerStyle")) {
                    object o34 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.StyleInfo));
                    if (o34 != null) {
                        this.ColumnFooterSheetCornerStyle = (FarPoint.Win.Spread.StyleInfo)o34;
                        flag4 = true;
                    }
                    flag1 = false;
                    continue;
                }
                // groupInfos is assigned through an "as" cast, so an object of another type would
                // set it to null.
                if (reader.Name.Equals("GroupInfos")) {
                    object o35 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.GroupInfoCollection));
                    if (o35 != null) {
                        this.groupInfos = o35 as FarPoint.Win.Spread.GroupInfoCollection;
                    }
                    flag1 = false;
                    continue;
                }
                // Existing notes are cleared before the container reads the element. Every note it
                // then contains gets this sheet as its Sheet, so the notes are bound to this view.
                if (reader.Name.Equals("Notes")) {
                    this.NotesContainer.ContainedObjects.Clear();
                    this.NotesContainer.Deserialize(reader);
                    foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note1 in this.NotesContainer.ContainedObjects) {
                        note1.Sheet = this;
                    }
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("FilterBar")) {
                    object o36 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.FilterBar));
                    if (o36 != null) {
                        this.FilterBar = (FarPoint.Win.Spread.FilterBar)o36;
                    }
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("FilterBarHeaderStyle")) {
                    // The style is read when the element has content, or when it has attributes
                    // and none is named "default". An empty element with no attributes, or one
                    // with a "default" attribute, only sets flag17 and leaves flag1 true. Note
                    // that MoveToAttribute moves the reader onto the attribute it finds.
                    if ((!reader.IsEmptyElement) || ((reader.AttributeCount > 0) && (!reader.MoveToAttribute("default")))) {
                        object o37 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.StyleInfo));
                        if (o37 != null) {
                            this.FilterBarHeaderStyle = (FarPoint.Win.Spread.StyleInfo)o37;
                            flag18 = true;
                        }
                        flag1 = false;
                    } else {
                        flag17 = true;
                    }
                    continue;
                }
                // EnsureCharts runs first so that the Charts collection exists before its
                // IXmlSerializable.ReadXml consumes the element.
                if (reader.Name.Equals("Charts")) {
                    this.EnsureCharts();
                    ((System.Xml.Serialization.IXmlSerializable)(this.Charts)).ReadXml(reader);
                    flag1 = false;
                    continue;
                }
                // After conditional formatting is loaded, SetReferenceStyle is called with true
                // and R1C1.
                if (reader.Name.Equals("EnhancedConditionalFormatting")) {
                    this.conditionalFormatting = (FarPoint.Win.Spread.ConditionalFormattingModel)FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.ConditionalFormattingModel), typeof(FarPoint.Win.Spread.ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, null);
                    this.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
                    flag1 = false;
                    continue;
                }
                if (reader.Name.Equals("TableViewCollection")) {
                    flag19 = true;
                    continue;
                }
                // Outside a TableViewCollection, any element name not handled above is ignored.
                // Inside one, only TableView elements are read.
                if (!flag19) {
                    continue;
                }
                if (!reader.Name.Equals("TableView")) {
                    continue;
                }
                // Any TableView that fails to deserialize aborts the whole load and returns false.
                // Table ranges already added are cleared, then EndInit runs and isFreezing is
                // cleared before returning.
                object o38 = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ITableRange), typeof(FarPoint.Win.Spread.ISerializePresentation)) as FarPoint.Win.Spread.Model.ITableRange;
                if (o38 != null) {
                    this.tableRanges.Add(o38 as FarPoint.Win.Spread.Model.ITableRange);
                } else {
                    this.tableRanges.Clear();
                    ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
                    this.isFreezing = false;
                    return false;
                }
                // Reached only after a TableView was added successfully. The next pass looks at
                // the node the table deserializer left the reader on.
                flag1 = false;
            }

            // The filter bar is resized to the sheet's current ColumnCount, because columns may
            // have changed while models were loaded.
            this.FilterBar.SetColumnCount(this.ColumnCount);

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.isFreezing = false;

            // flag21 chooses the kind of default model: worksheet-backed sub-models when the data
            // model is a WorksheetDataModel, otherwise plain default models sized from the header
            // and footer counts.
            bool flag21 = this.DataModel is FarPoint.Win.Spread.Model.WorksheetDataModel;
            // A default row axis model is built only if none was loaded and the rowAxisModel field
            // is still null, so an existing model is kept.
            if (!flag7) {
                if (this.rowAxisModel == null) {
                    this.RowAxisModel = new FarPoint.Win.Spread.Model.WorksheetAxisModel(FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new FarPoint.Win.Spread.SheetView.RowAxisParent(), this.worksheet);
                }
            }
            if (!flag8) {
                if (this.rowAxisModel2 == null) {
                    this.ColumnAxisModel = new FarPoint.Win.Spread.Model.WorksheetAxisModel(FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal, new FarPoint.Win.Spread.SheetView.ColumnAxisParent(), this.worksheet);
                }
            }
            // Default header and footer axis models are sized from RowHeaderColumnCount,
            // ColumnHeaderRowCount and ColumnFooterRowCount. This happens after EndInit, so those
            // counts reflect the loaded settings.
            if (!flag9) {
                if (flag21) {
                    this.RowHeaderColumnAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.RowHeaderColumnCount, null, this.worksheet, global::SelectionMode2.Multiple);
                } else {
                    this.RowHeaderColumnAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(this.RowHeaderColumnCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal, new FarPoint.Win.Spread.SheetView.RowHeaderColumnAxisParent());
                }
            }
            if (!flag10) {
                if (flag21) {
                    this.ColumnHeaderRowAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.ColumnHeaderRowCount, null, this.worksheet, global::SelectionMode2.None);
                } else {
                    this.ColumnHeaderRowAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(this.ColumnHeaderRowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new FarPoint.Win.Spread.SheetView.ColumnHeaderRowAxisParent());
                }
            }
            if (!flag11) {
                if (flag21) {
                    this.ColumnFooterRowAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.ColumnFooterRowCount, null, this.worksheet, global::SelectionMode2.Single);
                } else {
                    this.ColumnFooterRowAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(this.ColumnFooterRowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new FarPoint.Win.Spread.SheetView.ColumnFooterRowAxisParent());
                }
            }
            // When no DataArea style model was loaded, a new WorksheetStyleModel is built if the
            // field is null. An existing WorksheetStyleModel is resized to the worksheet's row and
            // column counts, and any other existing model is left untouched.
            if (!flag16) {
                if (this.styleModel == null) {
                    FarPoint.Win.Spread.RalraNo spread1 = this.GetFirstOwner();
                    FarPoint.Win.Spread.RalraNo spread2 = spread1;
                    bool flag22 = (spread1 != null) && ((spread2.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0) && (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel);
                    this.StyleModel = new FarPoint.Win.Spread.Model.WorksheetStyleModel(this.worksheet, (flag22 ? null : new FarPoint.Win.Spread.SheetView.DataAreaStyleModel()), this.namedStyles);
                } else {
                    FarPoint.Win.Spread.Model.WorksheetStyleModel model3 = this.styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                    if (model3 != null) {
                        model3.InitSizes(((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).RowCount, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount);
                    }
                }
            }
            // The footer, column header and row header style fallbacks use the same flag21 split
            // as the axis fallbacks. The plain defaults are sized from the matching header or
            // footer counts and share namedStyles.
            if (!flag14) {
                if (flag21) {
                    this.ColumnFooterStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(this.worksheet, global::SelectionMode2.Single);
                } else {
                    this.ColumnFooterStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.ColumnFooterRowCount, this.ColumnCount, new FarPoint.Win.Spread.SheetView.ColumnFooterStyleParent(), this.namedStyles);
                }
            }
            if (!flag13) {
                if (flag21) {
                    this.ColumnHeaderStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(this.worksheet, global::SelectionMode2.None);
                } else {
                    this.ColumnHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.ColumnHeaderRowCount, this.ColumnCount, new FarPoint.Win.Spread.SheetView.ColumnHeaderStyleParent(), this.namedStyles);
                }
            }
            if (!flag12) {
                if (flag21) {
                    this.RowHeaderStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(this.worksheet, global::SelectionMode2.Multiple);
                } else {
                    this.RowHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.RowCount, this.RowHeaderColumnCount, new FarPoint.Win.Spread.SheetView.RowHeaderStyleParent(), this.namedStyles);
                }
            }
            // The default sheet corner model spans ColumnHeaderRowCount rows by
            // RowHeaderColumnCount columns. It has no parent and is passed to
            // SetSheetCornerStyleModel with false.
            if (!flag15) {
                this.SetSheetCornerStyleModel(new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.ColumnHeaderRowCount, this.RowHeaderColumnCount, null, this.namedStyles), false);
            }
            // When no explicit filter bar header style was read, there are two paths. A "default"
            // marker triggers RefreshGroupStyle. Otherwise, if a row header style model was
            // loaded, the filter bar header style is copied from that model's composite info at
            // (-1, -1, -1).
            if (!flag18) {
                if (flag17) {
                    this.RefreshGroupStyle();
                } else {
                    if (flag12) {
                        this.FilterBarHeaderStyle = this.RowHeaderStyleModel.GetCompositeInfo(-1, -1, -1, null);
                    }
                }
            }
            // Without a loaded footer corner style, cachedCellStyle becomes a copy of
            // footerCellStyle, taken as a SheetNamedStyle through an "as" cast.
            if (!flag4) {
                this.cachedCellStyle = this.footerCellStyle.Clone() as global::SheetNamedStyle;
            }
            // isStateChanged is set when either loaded view-state array holds any entries. A null
            // or empty array on both axes leaves it untouched.
            if (((this.rowAxisState != null) && (!this.rowAxisState.IsEmpty)) || ((this.columnAxisState != null) && (!this.columnAxisState.IsEmpty))) {
                this.isStateChanged = true;
            }
            // Reaching this point means every TableView succeeded. ResetLockedStyles runs after
            // all models, including the defaults, are in place.
            this.ResetLockedStyles();
            return true;
        }

        /// <summary>
        /// Reloads sparkline formulas with the workbook set's calculation engine switched to R1C1.
        /// The finally block restores the previous reference style even if the reload throws. With
        /// no worksheet, nothing happens.
        /// </summary>
        internal void RecalculateWithReferenceStyle() {
            if (this.worksheet != null) {
                GrapeCity.Spreadsheet.ReferenceStyle style1 = ((GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.BookSet).CalculationEngine.ReferenceStyle;
                try {
                    ((GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.BookSet).CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
                    this.ReloadSparklineFormulas();
                } finally {
                    ((GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.BookSet).CalculationEngine.ReferenceStyle = style1;
                }
            }
        }

        /// <summary>
        /// Runs only while batchingValidations is set and clears that flag in finally, so a second
        /// call does nothing. The engine is switched to A1 for LoadAfterImport and restored
        /// afterwards. When Worksheet is null, the engine is not touched and validations still
        /// load.
        /// </summary>
        internal void LoadValidationsAfterImport() {
            if (this.batchingValidations) {
                global::SpreadWorksheetAdapter sheet1 = this.Worksheet;
                GrapeCity.Spreadsheet.ReferenceStyle style = GrapeCity.Spreadsheet.ReferenceStyle.A1;
                try {
                    if (sheet1 != null) {
                        style = ((GrapeCity.Spreadsheet.WorkbookSet)sheet1.BookSet).CalculationEngine.ReferenceStyle;
                        ((GrapeCity.Spreadsheet.WorkbookSet)sheet1.BookSet).CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
                    }
                    this.ValidationsInternal.LoadAfterImport(null, true);
                } finally {
                    this.batchingValidations = false;
                    if (sheet1 != null) {
                        ((GrapeCity.Spreadsheet.WorkbookSet)sheet1.BookSet).CalculationEngine.ReferenceStyle = style;
                    }
                }
            }
        }

        /// <summary>
        /// Hands the data model to ParseConditionalFormulas only when the style model is a
        /// DefaultSheetStyleModel and the data model implements both IExpressionSupport and
        /// IExpressionSupport2. In any other case the call does nothing.
        /// </summary>
        internal void AttachExpressionDataModel() {
            if (((this.StyleModel != null) && (this.DataModel != null)) && (this.StyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel) && ((this.DataModel is FarPoint.Win.Spread.Model.IExpressionSupport) && (this.DataModel is FarPoint.Win.Spread.Model.IExpressionSupport2))) {
                (this.StyleModel as FarPoint.Win.Spread.Model.DefaultSheetStyleModel).ParseConditionalFormulas(this.DataModel);
            }
        }

        /// <summary>
        /// Calls RefreshChart on every SpreadChart in the drawing container and skips other drawing
        /// objects. A null or empty collection is a no-op.
        /// </summary>
        internal void RefreshCharts() {
            if ((this.DrawingContainer.ContainedObjects != null) && (this.DrawingContainer.ContainedObjects.Count > 0)) {
                for (int num1 = 0; num1 < this.DrawingContainer.ContainedObjects.Count; num1++) {
                    if (this.DrawingContainer.ContainedObjects[num1] is FarPoint.Win.Spread.Chart.SpreadChart) {
                        (this.DrawingContainer.ContainedObjects[num1] as FarPoint.Win.Spread.Chart.SpreadChart).RefreshChart();
                    }
                }
            }
        }

        /// <summary>
        /// Loads formulas into the sheet's calculation engine,
        /// and optionally recalculates.
        /// </summary>
        /// <param name="recalculate">
        /// true to recalculate; otherwise, false.
        /// </param>
        public void LoadFormulas(bool recalculate) {
            // Forwards to ReloadFormulas, passing the caller's recalculate choice and true as the
            // second argument.
            this.ReloadFormulas(recalculate, true);
        }
    }
}
