/*
 * Writes a sheet's appearance and layout state as XML child elements through the supplied
 * XmlTextWriter, in a fixed order: skin, grid lines, axis models, page breaks, index arrays, span
 * models, style models, corner styles, groups, notes, filter bar, conditional formats and table
 * views. Each part is written only when it has content, except Notes and FilterBarHeaderStyle,
 * which are always written. Parent links on the axis and style models, and the sheet's shared
 * named-style collection, are detached before writing and reattached afterwards. The first view's
 * owner layout is suspended during the work if it was not already suspended.
 */
namespace FarPoint.Win.Spread {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;

    /// <summary>
    /// Represents a sheet of Spread data displayed within the Spread control.
    /// </summary>
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor {

        /// <summary>
        /// Saves the SheetView using the specified XmlTextWriter object.
        /// </summary>
        /// <param name="wr">Writes the data to the stream.</param>
        /// <param name="mode">Specifies the serialization options.</param>
        /// <param name="names">A Hashtable object that contains names of shared objects that are serialized.</param>
        /// <param name="owner">An object that specifies the owner of the shared objects that are being serialized.</param>
        private bool SerializeContent(System.Xml.XmlTextWriter wr, bool mode, Hashtable names, object owner) {
            // parent holds the sheet's named-style collection. It is compared by reference with
            // each style model's collection below, and it is reattached to those models near the
            // end.
            NamedStyleCollection parent = NamedStyles;
            // flag7 records that the named-style detach step ran, so the restore block near the
            // end runs only in that case.
            bool flag7 = false;
            FarPoint.Win.Spread.Model.INamedStyleSupport support;

            // collection for serialize
            bool notNull13 = (SheetCornerStyleModel != null) && !SheetCornerStyleModel.IsEmpty();
            bool notNull14 = (SheetCornerSpanModel != null) && !SheetCornerSpanModel.IsEmpty();


            bool notNull6 = (RowAxisModel != null) && !RowAxisModel.IsEmpty();
            bool notNull7 = (ColumnAxisModel != null) && !ColumnAxisModel.IsEmpty();
            bool notNull8 = (RowHeaderColumnAxisModel != null) && !RowHeaderColumnAxisModel.IsEmpty();
            bool notNull9 = (ColumnHeaderRowAxisModel != null) && !ColumnHeaderRowAxisModel.IsEmpty();
            bool notNull10 = (ColumnFooterRowAxisModel != null) && !ColumnFooterRowAxisModel.IsEmpty();
            // flag decides whether the AxisModels wrapper element is written. It is true when at
            // least one of the five axis models has content.
            bool flag = notNull6 || notNull7 || notNull8 || notNull9 || notNull10;


            bool notNull = (RowHeaderSpanModel != null) && !RowHeaderSpanModel.IsEmpty();
            bool notNull2 = (ColumnHeaderSpanModel != null) && !ColumnHeaderSpanModel.IsEmpty();
            bool notNull11 = (ColumnFooterSpanModel != null) && !ColumnFooterSpanModel.IsEmpty();
            bool notNull12 = (SpanModel != null) && !SpanModel.IsEmpty();
            // flag4 gates the SpanModels wrapper. It includes the sheet corner span model checked
            // earlier (notNull14).
            bool flag4 = notNull || notNull2 || notNull12 || notNull14 || notNull11;


            // A SubDefaultSheetStyleModel counts as present even when it reports empty, so that
            // type is written whether or not it holds settings.
            bool notNull3 = (RowHeaderStyleModel != null) && !RowHeaderStyleModel.IsEmpty() || (RowHeaderStyleModel is SubDefaultSheetStyleModel);

            bool notNull4 = (ColumnHeaderStyleModel != null) && !ColumnHeaderStyleModel.IsEmpty() || (RowHeaderStyleModel is SubDefaultSheetStyleModel);
            bool notNull5 = (ColumnFooterStyleModel != null) && !ColumnFooterStyleModel.IsEmpty() || (RowHeaderStyleModel is SubDefaultSheetStyleModel);
            bool notNull15 = (StyleModel != null) && !StyleModel.IsEmpty();

            // flag5 gates the StyleModels wrapper. The sheet corner style model (notNull13) is
            // part of the test.
            bool flag5 = notNull3 || notNull4 || notNull15 || notNull13 || notNull5;


            // The filter bar is written when its inner style model has content or when it has a
            // custom height, so a change to the height alone is still saved.
            bool notNull16 = (FilterBarInnerStyleModel != null) && !FilterBarInnerStyleModel.IsEmpty();
            notNull16 |= this.FilterBar.HasCustomHeight();

            // flag6, flag8 and flag10 can be cleared further down when a style gets all of its
            // content from a skin parent. flag9 only tracks whether a skin is set.
            StyleInfo style = SheetCornerStyle;
            bool flag6 = style != null;
            StyleInfo cfCell = cachedCellStyle;
            bool flag8 = cfCell != null;
            bool flag9 = sheetSkin != null;
            // Each gridline's ShouldSerialize result is kept separately so that only the changed
            // lines are written.
            bool b4 = ShouldSerializeSheetCornerHorizontalGridLine();
            bool b5 = ShouldSerializeSheetCornerVerticalGridLine();
            bool b6 = ShouldSerializeColumnFooterSheetCornerHorizontalGridLine();
            bool b7 = ShouldSerializeColumnFooterSheetCornerVerticalGridLine();
            bool notNull17 = this.ColumnHeader.ShouldSerializeHorizontalGridLine();
            bool notNull18 = this.ColumnHeader.ShouldSerializeVerticalGridLine();
            bool b8 = this.FilterBar.ShouldSerializeHorizontalGridLine();
            bool b9 = this.FilterBar.ShouldSerializeVerticalGridLine();
            bool b10 = ShouldSerializeFilterBarHeaderHorizontalGridLine();
            bool b11 = ShouldSerializeFilterBarHeaderVerticalGridLine();
            bool flag10 = defaultCellStyle != null;
            bool notNull19 = this.ColumnFooter.ShouldSerializeHorizontalGridLine();
            bool notNull20 = this.ColumnFooter.ShouldSerializeVerticalGridLine();
            bool notNull21 = this.RowHeader.ShouldSerializeHorizontalGridLine();
            bool notNull22 = this.RowHeader.ShouldSerializeVerticalGridLine();
            bool notNull23 = ShouldSerializeHorizontalGridLine();
            bool notNull24 = ShouldSerializeVerticalGridLine();
            // flag17 gates the GridLines wrapper. For example, if only notNull23 is true,
            // GridLines contains a single Horizontal child.
            bool flag17 = b4 || b5 || notNull17 || b9 || b8 || b6 || b7 || notNull19 || notNull18 || b10 || b11 || notNull20 || notNull21 || notNull22 || notNull23 || notNull24;

            // table temporarily holds a model's detached parent while that model is written. It is
            // set to null whenever nothing was detached, so the reattach step is skipped.
            object table = null;
            bool suspendLayout = false;

            // Layout is suspended on the first view's owner only when it is not already suspended.
            // suspendLayout records that this method did it, so a suspension made by the caller is
            // left in place at the end.
            if ((spreadViews.Count > 0) &&
                (((SpreadView)spreadViews[0]).Owner != null) &&
                !((SpreadView)spreadViews[0]).Owner.IsLayoutSuspended) {
                ((SpreadView)spreadViews[0]).Owner.SuspendLayout();
                suspendLayout = true;
            }

            // When the corner style inherits from the skin corner style, Parent is cleared for a
            // moment to test whether the style holds its own settings. If it is empty without the
            // parent, flag6 drops and no SheetCornerStyle element is written.
            if (flag6 && style.Parent.Equals(DefaultStyleCollection.SkinCornerStyle.Name)) {
                // The Changed handler is unhooked around the temporary Parent change and hooked
                // again afterwards, so any Changed raised by the toggle does not reach it.
                this.footerCellStyle.Changed -= new EventHandler(OnSheetCornerStyleChanged);
                style.Parent = string.Empty;
                if (style.IsEmpty) {
                    flag6 = false;
                }
                style.Parent = DefaultStyleCollection.SkinCornerStyle.Name;
                this.footerCellStyle.Changed += new EventHandler(OnSheetCornerStyleChanged);
            }
            // The filter bar header style gets the same skin-parent test. When it proves empty, a
            // FilterBarHeaderStyle marker with default="1" is written later instead of the full
            // style.
            if (flag10 && defaultCellStyle.Parent.Equals(DefaultStyleCollection.SkinFilterBarHeaderStyle.Name)) {
                defaultCellStyle.Changed -= new EventHandler(SyncFilterBarHeaderStyle);
                defaultCellStyle.Parent = string.Empty;
                if (defaultCellStyle.IsEmpty) {
                    flag10 = false;
                }
                defaultCellStyle.Parent = DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;
                defaultCellStyle.Changed += new EventHandler(SyncFilterBarHeaderStyle);
            }
            // The column footer corner style gets the same skin-parent test, and the result
            // controls the ColumnFooterSheetCornerStyle element.
            if (flag8 && cfCell.Parent.Equals(DefaultStyleCollection.SkinCornerFooterStyle.Name)) {
                cachedCellStyle.Changed -= new EventHandler(OnCornerStyleChanged);
                cfCell.Parent = string.Empty;
                if (cfCell.IsEmpty) {
                    flag8 = false;
                }
                cfCell.Parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;
                cachedCellStyle.Changed += new EventHandler(OnCornerStyleChanged);
            }
            // The named-style detach step runs only when the sheet's collection has items. It
            // affects only style models that hold that same collection instance.
            if ((parent != null) && (parent.Count > 0)) {
                if (StyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport) {
                    support = (FarPoint.Win.Spread.Model.INamedStyleSupport)StyleModel;
                    if (support.NamedStyles == parent) {
                        // A WorksheetStyleModel is not set to null. Its field receives a new empty
                        // collection whose Parent is the shared collection, and the restore block
                        // later puts the shared one back.
                        if (StyleModel is WorksheetStyleModel) {
                            ((WorksheetStyleModel)StyleModel).namedStyles = new NamedStyleCollection();
                            support.NamedStyles.Parent = parent;
                        } else {
                            support.NamedStyles = null;
                        }
                    }
                }
                if (ColumnHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport) {
                    support = (FarPoint.Win.Spread.Model.INamedStyleSupport)ColumnHeaderStyleModel;
                    if (support.NamedStyles == parent) {
                        support.NamedStyles = null;
                    }
                }
                if (ColumnFooterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport) {
                    support = (FarPoint.Win.Spread.Model.INamedStyleSupport)ColumnFooterStyleModel;
                    if (support.NamedStyles == parent) {
                        support.NamedStyles = null;
                    }
                }
                if (RowHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport) {
                    support = (FarPoint.Win.Spread.Model.INamedStyleSupport)RowHeaderStyleModel;
                    if (support.NamedStyles == parent) {
                        support.NamedStyles = null;
                    }
                }
                if (SheetCornerStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport) {
                    support = (FarPoint.Win.Spread.Model.INamedStyleSupport)SheetCornerStyleModel;
                    if (support.NamedStyles == parent) {
                        support.NamedStyles = null;
                    }
                }
                // The filter bar inner model exposes NamedStyles directly, so it needs only a null
                // check, not an interface test.
                if (FilterBarInnerStyleModel != null) {
                    if (FilterBarInnerStyleModel.NamedStyles == parent) {
                        FilterBarInnerStyleModel.NamedStyles = null;
                    }
                }
                // flag7 is set whenever the collection is non-empty, even if no model actually
                // shared it.
                flag7 = true;
            }

            // The skin is written first, and only when one is assigned.
            if (flag9) {
                Serializer.SerializeObject(ActiveSkin, "ActiveSkin", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }

            if (flag17) {
                // Inside GridLines, each child is written only when its ShouldSerialize check
                // returned true. The child order is fixed by these blocks and does not follow the
                // order of the flags.
                wr.WriteStartElement("GridLines");


                if (b4) {
                    Serializer.SerializeObject(SheetCornerHorizontalGridLine, "CornerHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (b5) {
                    Serializer.SerializeObject(SheetCornerVerticalGridLine, "CornerVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }

                if (b6) {
                    Serializer.SerializeObject(ColumnFooterSheetCornerHorizontalGridLine, "FooterCornerHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (b7) {
                    Serializer.SerializeObject(ColumnFooterSheetCornerVerticalGridLine, "FooterCornerVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }

                if (notNull17) {
                    Serializer.SerializeObject(ColumnHeaderHorizontalGridLine, "ColumnHeaderHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull19) {
                    Serializer.SerializeObject(ColumnFooterHorizontalGridLine, "ColumnFooterHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull18) {
                    Serializer.SerializeObject(ColumnHeaderVerticalGridLine, "ColumnHeaderVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }

                if (b10) {
                    Serializer.SerializeObject(FilterBarHeaderHorizontalGridLine, "FilterBarHeaderHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (b11) {
                    Serializer.SerializeObject(FilterBarHeaderVerticalGridLine, "FilterBarHeaderVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (b8) {
                    Serializer.SerializeObject(FilterBarHorizontalGridLine, "FilterBarHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (b9) {
                    Serializer.SerializeObject(FilterBarVerticalGridLine, "FilterBarVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull20) {
                    Serializer.SerializeObject(ColumnFooterVerticalGridLine, "ColumnFooterVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull21) {
                    Serializer.SerializeObject(RowHeaderHorizontalGridLine, "RowHeaderHorizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull22) {
                    Serializer.SerializeObject(RowHeaderVerticalGridLine, "RowHeaderVertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }

                if (notNull23) {
                    Serializer.SerializeObject(HorizontalGridLine, "Horizontal", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull24) {
                    Serializer.SerializeObject(VerticalGridLine, "Vertical", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                wr.WriteEndElement();
            }

            if (flag) {
                // Each axis model below follows the same pattern. ignoreCreateWorksheet is raised
                // on a WorksheetAxisModel while it is written, its parent is detached if it has
                // the expected parent type, and both are put back afterwards.
                wr.WriteStartElement("AxisModels");
                if (notNull6) {
                    if (RowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)RowAxisModel).ignoreCreateWorksheet = true;
                    }
                    // The parent is detached only when it is a RowAxisParent. Any other parent
                    // stays attached and is serialized along with the model.
                    if ((RowAxisModel is DefaultSheetAxisModel) && (((DefaultSheetAxisModel)RowAxisModel).Parent is RowAxisParent)) {
                        table = ((DefaultSheetAxisModel)RowAxisModel).Parent;
                        ((DefaultSheetAxisModel)RowAxisModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(RowAxisModel, "Row", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    // The detached parent is reattached right after writing, so the in-memory
                    // model is left linked as it was.
                    if (table != null) {
                        ((DefaultSheetAxisModel)RowAxisModel).Parent = (ISheetAxisModel)table;
                    }
                    // ignoreCreateWorksheet is lowered again after writing.
                    if (RowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)RowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                if (notNull7) {
                    if (ColumnAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnAxisModel).ignoreCreateWorksheet = true;
                    }
                    if ((ColumnAxisModel is DefaultSheetAxisModel) && (((DefaultSheetAxisModel)ColumnAxisModel).Parent is ColumnAxisParent)) {
                        table = ((DefaultSheetAxisModel)ColumnAxisModel).Parent;
                        ((DefaultSheetAxisModel)ColumnAxisModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(ColumnAxisModel, "Column", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    if (table != null) {
                        ((DefaultSheetAxisModel)ColumnAxisModel).Parent = (ISheetAxisModel)table;
                    }
                    if (ColumnAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                if (notNull8) {
                    // skipIds marks that the row header width at index -1 was filled in with a
                    // default just for this write.
                    bool skipIds = false;
                    // 33 is used when RalraNo is null or has no active skin. Otherwise the skin's
                    // DefaultRowHeaderColumnWidth is used.
                    int defaultWidth = 33;
                    SpreadSkin activeSkin = RalraNo?.ActiveSkin;
                    if (activeSkin != null) {
                        defaultWidth = activeSkin.DefaultRowHeaderColumnWidth;
                    }
                    if (RowHeaderColumnAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)RowHeaderColumnAxisModel).ignoreCreateWorksheet = true;
                    }
                    // A SubWorksheetAxisModel skips the detach step and the default width. For
                    // other models, an unset size at index -1 is set to defaultWidth so the output
                    // holds an explicit width. For example, with no skin the output holds 33.
                    if (!(RowHeaderColumnAxisModel is SubWorksheetAxisModel) && (RowHeaderColumnAxisModel is DefaultSheetAxisModel) && (((DefaultSheetAxisModel)RowHeaderColumnAxisModel).Parent is RowHeaderColumnAxisParent)) {
                        if (!RowHeaderColumnAxisModel.IsPropertySet(-1, SheetAxisProperty.Size)) {
                            RowHeaderColumnAxisModel.SetSize(-1, defaultWidth);
                            skipIds = true;
                        }
                        table = ((DefaultSheetAxisModel)RowHeaderColumnAxisModel).Parent;
                        ((DefaultSheetAxisModel)RowHeaderColumnAxisModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(RowHeaderColumnAxisModel, "RowHeaderColumn", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    if (table != null) {
                        // After writing, the size at index -1 is reset and then set again to the
                        // same defaultWidth before the parent is reattached.
                        if (skipIds) {
                            RowHeaderColumnAxisModel.ResetProperty(-1, SheetAxisProperty.Size);
                            RowHeaderColumnAxisModel.SetSize(-1, defaultWidth);
                        }
                        ((DefaultSheetAxisModel)RowHeaderColumnAxisModel).Parent = (ISheetAxisModel)table;
                    }
                    if (RowHeaderColumnAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)RowHeaderColumnAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // Column header rows use the same pattern, detaching only a
                // ColumnHeaderRowAxisParent.
                if (notNull9) {
                    if (ColumnHeaderRowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnHeaderRowAxisModel).ignoreCreateWorksheet = true;
                    }
                    if ((ColumnHeaderRowAxisModel is DefaultSheetAxisModel) && (((DefaultSheetAxisModel)ColumnHeaderRowAxisModel).Parent is ColumnHeaderRowAxisParent)) {
                        table = ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel).Parent;
                        ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(ColumnHeaderRowAxisModel, "ColumnHeaderRow", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    if (table != null) {
                        ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel).Parent = (ISheetAxisModel)table;
                    }
                    if (ColumnHeaderRowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnHeaderRowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // Column footer rows use the same pattern, detaching only a
                // ColumnFooterRowAxisParent.
                if (notNull10) {
                    if (ColumnFooterRowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnFooterRowAxisModel).ignoreCreateWorksheet = true;
                    }
                    if ((ColumnFooterRowAxisModel is DefaultSheetAxisModel) && (((DefaultSheetAxisModel)ColumnFooterRowAxisModel).Parent is ColumnFooterRowAxisParent)) {
                        table = ((DefaultSheetAxisModel)ColumnFooterRowAxisModel).Parent;
                        ((DefaultSheetAxisModel)ColumnFooterRowAxisModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(ColumnFooterRowAxisModel, "ColumnFooterRow", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    if (table != null) {
                        ((DefaultSheetAxisModel)ColumnFooterRowAxisModel).Parent = (ISheetAxisModel)table;
                    }
                    if (ColumnFooterRowAxisModel is WorksheetAxisModel) {
                        ((WorksheetAxisModel)ColumnFooterRowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                wr.WriteEndElement();
            }

            // Page breaks are read from worksheet.p_i as a LayoutManager. Column breaks come
            // before row breaks, and each list is written only when it is non-empty.
            if (((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).ColumnBreaks.Count > 0) {
                WritePageBreaks(wr, "colBreaks", ((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).ColumnBreaks);
            }
            if (((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).RowBreaks.Count > 0) {
                WritePageBreaks(wr, "rowBreaks", ((GrapeCity.Spreadsheet.LayoutManager)worksheet.p_i).RowBreaks);
            }

            global::SparseArray2 indexes;
            // The four sparse index arrays are written only when they hold at least one non-null
            // entry. Their tags keep the layout arrays apart from the view-state arrays.
            if (((rowLayout != null) && (rowLayout.TotalNonNullCount > 0))) {
                indexes = rowLayout;
                Serializer.SerializeObject(indexes, "svRowIndexes", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if (((columnLayout != null) && (columnLayout.TotalNonNullCount > 0))) {
                indexes = columnLayout;
                Serializer.SerializeObject(indexes, "svColumnIndexes", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if (((this.rowAxisState != null) && (this.rowAxisState.TotalNonNullCount > 0))) {
                indexes = this.rowAxisState;
                Serializer.SerializeObject(indexes, "svRowViewIndexes", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if (((columnAxisState != null) && (columnAxisState.TotalNonNullCount > 0))) {
                indexes = columnAxisState;
                Serializer.SerializeObject(indexes, "svColumnViewIndexes", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }

            // Span models are written in a fixed order: RowHeader, ColumnHeader, ColumnFooter,
            // DataArea, SheetCorner.
            if (flag4) {
                wr.WriteStartElement("SpanModels");

                if (notNull) {
                    Serializer.SerializeObject(RowHeaderSpanModel, "RowHeader", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull2) {
                    Serializer.SerializeObject(ColumnHeaderSpanModel, "ColumnHeader", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull11) {
                    Serializer.SerializeObject(ColumnFooterSpanModel, "ColumnFooter", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull12) {
                    Serializer.SerializeObject(SpanModel, "DataArea", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }
                if (notNull14) {
                    Serializer.SerializeObject(SheetCornerSpanModel, "SheetCorner", wr, System.Reflection.Assembly.GetExecutingAssembly());
                }

                wr.WriteEndElement();
            }

            if (flag5) {
                wr.WriteStartElement("StyleModels");
                if (notNull3) {
                    // A style model's parent is detached only when it is the matching sheet parent
                    // type, here RowHeaderStyleParent. Any other parent is written with the model.
                    if ((RowHeaderStyleModel is IParentStyleModelSupport) && (((IParentStyleModelSupport)RowHeaderStyleModel).Parent is RowHeaderStyleParent)) {
                        table = ((IParentStyleModelSupport)RowHeaderStyleModel).Parent;
                        ((IParentStyleModelSupport)RowHeaderStyleModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(RowHeaderStyleModel, "RowHeader", wr, System.Reflection.Assembly.GetExecutingAssembly());

                    if (table != null) {
                        ((IParentStyleModelSupport)RowHeaderStyleModel).Parent = (ISheetStyleModel)table;
                    }
                }

                if (notNull4) {
                    if ((ColumnHeaderStyleModel is IParentStyleModelSupport) && (((IParentStyleModelSupport)ColumnHeaderStyleModel).Parent is ColumnHeaderStyleParent)) {
                        table = ((IParentStyleModelSupport)ColumnHeaderStyleModel).Parent;
                        ((IParentStyleModelSupport)ColumnHeaderStyleModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(ColumnHeaderStyleModel, "ColumnHeader", wr, System.Reflection.Assembly.GetExecutingAssembly());

                    if (table != null) {
                        ((IParentStyleModelSupport)ColumnHeaderStyleModel).Parent = (ISheetStyleModel)table;
                    }
                }
                if (notNull5) {
                    if ((ColumnFooterStyleModel is IParentStyleModelSupport) && (((IParentStyleModelSupport)ColumnFooterStyleModel).Parent is ColumnFooterStyleParent)) {
                        table = ((IParentStyleModelSupport)ColumnFooterStyleModel).Parent;
                        ((IParentStyleModelSupport)ColumnFooterStyleModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(ColumnFooterStyleModel, "ColumnFooter", wr, System.Reflection.Assembly.GetExecutingAssembly());

                    if (table != null) {
                        ((IParentStyleModelSupport)ColumnFooterStyleModel).Parent = (ISheetStyleModel)table;
                    }
                }
                // For the data area, the parent is detached only when it is a DataAreaStyleModel.
                // ignoreCreateWorksheet is raised on a WorksheetStyleModel or a GroupStyleModel
                // before writing.
                if (notNull15) {
                    WorksheetStyleModel stylemodel = this.StyleModel as WorksheetStyleModel;
                    if ((StyleModel is IParentStyleModelSupport) && (((IParentStyleModelSupport)StyleModel).Parent is DataAreaStyleModel)) {
                        table = ((IParentStyleModelSupport)StyleModel).Parent;
                        ((IParentStyleModelSupport)StyleModel).Parent = null;
                    } else {
                        table = null;
                    }
                    if (stylemodel != null) {
                        stylemodel.ignoreCreateWorksheet = true;
                    } else if (StyleModel is GroupStyleModel) {
                        ((GroupStyleModel)StyleModel).ignoreCreateWorksheet = true;
                    }
                    // When mode is true, names and owner are passed to SerializeObject2 so shared
                    // objects can be tracked across the write. Only the data area style model is
                    // written this way.
                    if (mode) {
                        Serializer.SerializeObject2(StyleModel, "DataArea", wr, System.Reflection.Assembly.GetExecutingAssembly(), names, owner);
                    } else {
                        Serializer.SerializeObject(StyleModel, "DataArea", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    }
                    if (table != null) {
                        ((IParentStyleModelSupport)StyleModel).Parent = (ISheetStyleModel)table;
                    }
                }
                // The sheet corner style model detaches only a SheetCornerStyleParent.
                if (notNull13) {
                    if ((SheetCornerStyleModel is IParentStyleModelSupport) && (((IParentStyleModelSupport)SheetCornerStyleModel).Parent is SheetCornerStyleParent)) {
                        table = ((IParentStyleModelSupport)SheetCornerStyleModel).Parent;
                        ((IParentStyleModelSupport)SheetCornerStyleModel).Parent = null;
                    } else {
                        table = null;
                    }
                    Serializer.SerializeObject(SheetCornerStyleModel, "SheetCorner", wr, System.Reflection.Assembly.GetExecutingAssembly());
                    if (table != null) {
                        ((IParentStyleModelSupport)SheetCornerStyleModel).Parent = (ISheetStyleModel)table;
                    }
                }

                wr.WriteEndElement();
            }

            // Each corner style is wrapped in a NamedStyle built from its name, its parent and the
            // style itself, so the parent name is saved with the settings.
            if (flag6) {
                Serializer.SerializeObject(new NamedStyle(this.footerCellStyle.Name, this.footerCellStyle.Parent, this.footerCellStyle), "SheetCornerStyle", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if (flag8) {
                Serializer.SerializeObject(new NamedStyle(cachedCellStyle.Name, cachedCellStyle.Parent, cachedCellStyle), "ColumnFooterSheetCornerStyle", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }

            // Outline groups are written only when at least one exists. This call passes no
            // assembly argument.
            GroupInfoCollection outline = GroupInfos;
            if ((outline != null) && (outline.Count > 0)) {
                Serializer.SerializeObject(outline, "GroupInfos", wr);
            }

            // Notes are written on every call, even when there are none.
            Serializer.SerializeObject(NotesContainer, "Notes", wr, System.Reflection.Assembly.GetExecutingAssembly());
            // FilterBarHeaderStyle is always present. It holds either the full style or an empty
            // element whose default="1" attribute marks that no own settings exist.
            if (flag10) {
                Serializer.SerializeObject(new NamedStyle(defaultCellStyle.Name, defaultCellStyle.Parent, defaultCellStyle), "FilterBarHeaderStyle", wr, System.Reflection.Assembly.GetExecutingAssembly());
            } else {
                wr.WriteStartElement("FilterBarHeaderStyle");
                wr.WriteAttributeString("default", "1");
                wr.WriteEndElement();
            }
            // The filter bar is written when notNull16 is set, which includes the case where only
            // a custom height exists.
            if (notNull16) {
                Serializer.SerializeObject(this.FilterBar, "FilterBar", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            // restore the named styles, if they were detached for serialization
            if (flag7) {
                if (StyleModel is INamedStyleSupport) {
                    support = (INamedStyleSupport)StyleModel;
                    // Only a model whose collection is null or empty at this point gets the shared
                    // collection back. A model holding its own non-empty collection is left as it
                    // is.
                    if ((support.NamedStyles == null) || (support.NamedStyles.Count == 0)) {
                        // For a WorksheetStyleModel, the shared collection is put back through the
                        // field, replacing the temporary empty collection created in the detach
                        // step.
                        if (StyleModel is WorksheetStyleModel) {
                            ((WorksheetStyleModel)StyleModel).namedStyles = parent;
                        } else {
                            support.NamedStyles = parent;
                        }
                    }
                }
                if (ColumnHeaderStyleModel is INamedStyleSupport) {
                    support = (INamedStyleSupport)ColumnHeaderStyleModel;
                    if ((support.NamedStyles == null) || (support.NamedStyles.Count == 0)) {
                        support.NamedStyles = parent;
                    }
                }
                if (ColumnFooterStyleModel is INamedStyleSupport) {
                    support = (INamedStyleSupport)ColumnFooterStyleModel;
                    if ((support.NamedStyles == null) || (support.NamedStyles.Count == 0)) {
                        support.NamedStyles = parent;
                    }
                }
                if (RowHeaderStyleModel is INamedStyleSupport) {
                    support = (INamedStyleSupport)RowHeaderStyleModel;
                    if ((support.NamedStyles == null) || (support.NamedStyles.Count == 0)) {
                        support.NamedStyles = parent;
                    }
                }
                if (SheetCornerStyleModel is INamedStyleSupport) {
                    support = (INamedStyleSupport)SheetCornerStyleModel;
                    if ((support.NamedStyles == null) || (support.NamedStyles.Count == 0)) {
                        support.NamedStyles = parent;
                    }
                }
                // The filter bar inner model is restored through its direct NamedStyles property,
                // the same way it was detached.
                if (FilterBarInnerStyleModel != null) {
                    if ((FilterBarInnerStyleModel.NamedStyles == null) || (FilterBarInnerStyleModel.NamedStyles.Count == 0)) {
                        FilterBarInnerStyleModel.NamedStyles = parent;
                    }
                }
            }
            // Conditional formatting is written only when at least one rule exists.
            if (ConditionalFormatting != null && ConditionalFormatting.Count > 0) {
                Serializer.SerializeObject(this.ConditionalFormatting, "EnhancedConditionalFormatting", wr, System.Reflection.Assembly.GetExecutingAssembly());
            }
            // Table view presentation is written last, after the named styles are reattached.
            this.SerializeTableViewsPresentation(wr);


            // Layout is resumed only if this method suspended it. The false argument skips an
            // immediate layout pass.
            if (suspendLayout) {
                ((SpreadView)spreadViews[0]).Owner.ResumeLayout(false);
            }

            // The method returns true on every path that reaches its end. Failures surface only as
            // exceptions.
            return true;
        }
    }
}
