/*
 * Writes the sheet's presentation state to one XmlTextWriter as a run of XML elements. It covers
 * the skin, grid lines, axis, span and style models, page breaks, index arrays, corner and
 * filter-bar styles, group infos, notes, conditional formatting and table presentation. The single
 * method first works out which parts hold data worth writing. It then, for the duration of the
 * write, clears shared named-style references, built-in parent links and worksheet-creation flags
 * so each model is written on its own, and puts them back afterwards. Apart from the notes, the
 * filter-bar header style and the table presentation call, each section is skipped when it holds
 * nothing to write. The spread owner's layout is suspended during the work only if it was not
 * already suspended.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.ComponentModel.Design.Serialization;

using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using System.Xml;
using System.Reflection;
using System.Xml.XPath;
using GrapeCity.Spreadsheet;

#endregion

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A single sheet within a <see cref="FarPoint.Win.Spread.RalraNo">RalraNo</see> control.
    /// </summary>
    public partial class SheetView
    {

        /// <summary>
        /// Returns true on every path. It writes several sibling elements at the writer's current
        /// position, so the caller is expected to have a parent element open. When callback is
        /// true, only the data-area style model goes through SerializeObject2 with table and
        /// callback2; every other part uses the plain SerializeObject overloads.
        /// </summary>
        private bool SerializePresentationModels(XmlTextWriter writer, bool callback, System.Collections.Hashtable table, object callback2)
        {
            // Reused in turn for the row, column, row-view and column-view index arrays near the
            // end.
            SparseArray2 o;
            
            // Captured once so that the detach and reattach passes compare every style model
            // against the same collection instance.
            NamedStyleCollection namedStyles = this.NamedStyles;
            // Set only when the detach pass ran, so the reattach pass runs only in that case.
            bool nsSet = false;
            INamedStyleSupport ns;
            // These flags follow one rule: true only when the model exists and IsEmpty reports
            // false. A null model and an empty model both leave their element out.
            bool shouldSerializeSheetCornerStyleModel = this.SheetCornerStyleModel != null && !this.SheetCornerStyleModel.IsEmpty();
            bool shouldSerializeSheetCornerSpanModel = this.SheetCornerSpanModel != null && !this.SheetCornerSpanModel.IsEmpty();

            // The five axis flags decide the AxisModels section. Any one true flag opens the
            // wrapper, and inside it only the flagged models are written.
            bool shouldSerializeRowAxisModel = this.RowAxisModel != null && !this.RowAxisModel.IsEmpty();
            bool shouldSerializeColumnAxisModel = this.ColumnAxisModel != null && !this.ColumnAxisModel.IsEmpty();
            bool shouldSerializeRowHeaderColumnAxisModel = this.RowHeaderColumnAxisModel != null && !this.RowHeaderColumnAxisModel.IsEmpty();
            bool shouldSerializeColumnHeaderRowAxisModel = this.ColumnHeaderRowAxisModel != null && !this.ColumnHeaderRowAxisModel.IsEmpty();
            bool shouldSerializeColumnFooterRowAxisModel = this.ColumnFooterRowAxisModel != null && !this.ColumnFooterRowAxisModel.IsEmpty();
            bool shouldSerializeAxisModels = shouldSerializeRowAxisModel || shouldSerializeColumnAxisModel
                || shouldSerializeRowHeaderColumnAxisModel || shouldSerializeColumnHeaderRowAxisModel
                || shouldSerializeColumnFooterRowAxisModel;

            // The five span flags, including the sheet-corner span flag computed above, decide the
            // SpanModels wrapper in the same way.
            bool shouldSerializeRowHeaderSpanModel = this.RowHeaderSpanModel != null && !this.RowHeaderSpanModel.IsEmpty();
            bool shouldSerializeColumnHeaderSpanModel = this.ColumnHeaderSpanModel != null && !this.ColumnHeaderSpanModel.IsEmpty();
            bool shouldSerializeColumnFooterSpanModel = this.ColumnFooterSpanModel != null && !this.ColumnFooterSpanModel.IsEmpty();
            bool shouldSerializeSpanModel = this.SpanModel != null && !this.SpanModel.IsEmpty();
            bool shouldSerializeSpanModels = shouldSerializeRowHeaderSpanModel || shouldSerializeColumnHeaderSpanModel
                 || shouldSerializeSpanModel || shouldSerializeSheetCornerSpanModel
                 || shouldSerializeColumnFooterSpanModel;


            // Besides the non-empty test, this flag is also true when the row header model is a
            // SubDefaultSheetStyleModel, so such a model is written even when it reports empty.
            bool shouldSerializeRowHeaderStyleModel = ((this.RowHeaderStyleModel != null && !this.RowHeaderStyleModel.IsEmpty())
                || this.RowHeaderStyleModel is SubDefaultSheetStyleModel);
            bool shouldSerializeColumnHeaderStyleModel = ((this.ColumnHeaderStyleModel != null && !this.ColumnHeaderStyleModel.IsEmpty())
                || this.RowHeaderStyleModel is SubDefaultSheetStyleModel);
            bool shouldSerializeColumnFooterStyleModel = ((this.ColumnFooterStyleModel != null && !this.ColumnFooterStyleModel.IsEmpty())
                || this.RowHeaderStyleModel is SubDefaultSheetStyleModel);
            // The data-area style model has no extra type case; it is written only when present
            // and non-empty.
            bool shouldSerializeStyleModel = (this.StyleModel != null && !this.StyleModel.IsEmpty());
            bool shouldSerializeStyleModels = shouldSerializeRowHeaderStyleModel || shouldSerializeColumnHeaderStyleModel
                || shouldSerializeStyleModel
                || shouldSerializeSheetCornerStyleModel || shouldSerializeColumnFooterStyleModel;
            // The FilterBar element is written when the inner style model has content or, failing
            // that, when the filter bar has a custom height. Either condition alone is enough.
            bool shouldSerializeFilterBarInnerStyleModel = (this.FilterBarInnerStyleModel != null && !this.FilterBarInnerStyleModel.IsEmpty());
            if (!shouldSerializeFilterBarInnerStyleModel)
                shouldSerializeFilterBarInnerStyleModel = this.FilterBar.HasCustomHeight();

            // Corner styles are written as named styles whenever present. The flag may still be
            // lowered below when the style turns out to inherit only from the skin.
            StyleInfo sheetCornerStyle = this.SheetCornerStyle;
            bool shouldSerializeSCS = sheetCornerStyle != null;
            StyleInfo columnFooterSheetCornerStyle = this.ColumnFooterSheetCornerStyle2;
            bool shouldSerializeCFSCS = columnFooterSheetCornerStyle != null;
            // Tested through the backing field, while the write further down goes through the
            // ActiveSkin property.
            bool shouldSerializeActiveSkin = this.activeSkin != null;
            // Each grid line is written only when its own ShouldSerialize check agrees. The
            // sixteen results are ORed below to decide whether a GridLines wrapper is needed at
            // all.
            bool shouldSerializeSheetCornerHorizontalGridLine = ShouldSerializeSheetCornerHorizontalGridLine();
            bool shouldSerializeSheetCornerVerticalGridLine = ShouldSerializeSheetCornerVerticalGridLine();
            bool shouldSerializeColumnFooterSheetCornerHorizontalGridLine = ShouldSerializeColumnFooterSheetCornerHorizontalGridLine();
            bool shouldSerializeColumnFooterSheetCornerVerticalGridLine = ShouldSerializeColumnFooterSheetCornerVerticalGridLine();
            bool shouldSerializeColumnHeaderHorizontalGridLine = ColumnHeader.ShouldSerializeHorizontalGridLine();
            bool shouldSerializeColumnHeaderVerticalGridLine = ColumnHeader.ShouldSerializeVerticalGridLine();
            bool shouldSerializeFilterBarHorizontalGridLine = FilterBar.ShouldSerializeHorizontalGridLine();
            bool shouldSerializeFilterBarVerticalGridLine = FilterBar.ShouldSerializeVerticalGridLine();
            bool shouldSerializeFilterBarHeaderHorizontalGridLine = ShouldSerializeFilterBarHeaderHorizontalGridLine();
            bool shouldSerializeFilterBarHeaderVerticalGridLine = ShouldSerializeFilterBarHeaderVerticalGridLine();
            // Only a null header style skips it here; the skin test below can also clear this
            // flag.
            bool shouldSerializeFilterBarHeaderStyle = (FilterBarHeaderStyle2 != null);
            bool shouldSerializeColumnFooterHorizontalGridLine = ColumnFooter.ShouldSerializeHorizontalGridLine();
            bool shouldSerializeColumnFooterVerticalGridLine = ColumnFooter.ShouldSerializeVerticalGridLine();
            bool shouldSerializeRowHeaderHorizontalGridLine = RowHeader.ShouldSerializeHorizontalGridLine();
            bool shouldSerializeRowHeaderVerticalGridLine = RowHeader.ShouldSerializeVerticalGridLine();
            bool shouldSerializeHorizontalGridLine = this.ShouldSerializeHorizontalGridLine();
            bool shouldSerializeVerticalGridLine = this.ShouldSerializeVerticalGridLine();
            bool shouldSerializeGridLines = (shouldSerializeSheetCornerHorizontalGridLine
                || shouldSerializeSheetCornerVerticalGridLine
                || shouldSerializeColumnHeaderHorizontalGridLine
                || shouldSerializeFilterBarVerticalGridLine
                || shouldSerializeFilterBarHorizontalGridLine
                || shouldSerializeColumnFooterSheetCornerHorizontalGridLine
                || shouldSerializeColumnFooterSheetCornerVerticalGridLine
                || shouldSerializeColumnFooterHorizontalGridLine
                || shouldSerializeColumnHeaderVerticalGridLine
                || shouldSerializeFilterBarHeaderHorizontalGridLine
                || shouldSerializeFilterBarHeaderVerticalGridLine
                || shouldSerializeColumnFooterVerticalGridLine
                || shouldSerializeRowHeaderHorizontalGridLine
                || shouldSerializeRowHeaderVerticalGridLine
                || shouldSerializeHorizontalGridLine
                || shouldSerializeVerticalGridLine);
            // Holds a detached parent, whether an axis or a style parent, between writing a model
            // and restoring it. Every model sets it to its own parent or to null before use, so a
            // parent from one model is never put back onto another.
            object serAxis = null;

            // Records whether this call did the suspending. Only a suspension started here is
            // resumed at the end, so a layout already suspended by a caller stays suspended.
            bool shouldResumeSpreadLayout = false;
            // Only the owner of the first spread view is consulted, and only when there is at
            // least one view and that owner exists.
            if (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null && !((SpreadView)spreadViews[0]).Owner.IsLayoutSuspended)
            {
                ((SpreadView)spreadViews[0]).Owner.SuspendLayout();
                shouldResumeSpreadLayout = true;
            }
            if (shouldSerializeSCS)
            {
                // When the corner style's parent is the skin corner style, the parent is cleared
                // briefly to test whether the style has settings of its own. Example: a corner
                // style with no local properties and the skin name as parent is empty once the
                // parent is cleared, so shouldSerializeSCS becomes false and no SheetCornerStyle
                // element is written.
                if (sheetCornerStyle.Parent.Equals(DefaultStyleCollection.SkinCornerStyle.Name))
                {
                    // The Changed handler is unhooked around the two parent assignments so that
                    // the temporary change and its undo do not raise OnSheetCornerStyleChanged. It
                    // is hooked again after the parent is restored.
                    this.SheetCornerStyle2.Changed -= OnSheetCornerStyleChanged;
                    sheetCornerStyle.Parent = String.Empty;
                    if (sheetCornerStyle.IsEmpty)
                        shouldSerializeSCS = false;
                    // The skin name is put back whatever IsEmpty returned, so the live style ends
                    // with the same parent it started with.
                    sheetCornerStyle.Parent = DefaultStyleCollection.SkinCornerStyle.Name;
                    this.SheetCornerStyle2.Changed += OnSheetCornerStyleChanged;
                }
            }
            if (shouldSerializeFilterBarHeaderStyle)
            {
                // Same emptiness test as for the sheet corner, made against the skin filter-bar
                // header style with OnFilterBarStyleChanged unhooked. An empty result later causes
                // the default marker element to be written instead of the style.
                if (this.FilterBarHeaderStyle2.Parent.Equals(DefaultStyleCollection.SkinFilterBarHeaderStyle.Name))
                {
                    this.FilterBarHeaderStyle2.Changed -= OnFilterBarStyleChanged;
                    this.FilterBarHeaderStyle2.Parent = String.Empty;
                    if (this.FilterBarHeaderStyle2.IsEmpty)
                        shouldSerializeFilterBarHeaderStyle = false;
                    this.FilterBarHeaderStyle2.Parent = DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;
                    this.FilterBarHeaderStyle2.Changed += OnFilterBarStyleChanged;
                }
            }
            if (shouldSerializeCFSCS)
            {
                // Same test for the column-footer corner, made against the skin footer corner
                // style with OnColumnFooterStyleChanged unhooked meanwhile.
                if (columnFooterSheetCornerStyle.Parent.Equals(DefaultStyleCollection.SkinCornerFooterStyle.Name))
                {
                    this.ColumnFooterSheetCornerStyle2.Changed -= OnColumnFooterStyleChanged;
                    columnFooterSheetCornerStyle.Parent = String.Empty;
                    if (columnFooterSheetCornerStyle.IsEmpty)
                        shouldSerializeCFSCS = false;
                    columnFooterSheetCornerStyle.Parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;
                    this.ColumnFooterSheetCornerStyle2.Changed += OnColumnFooterStyleChanged;
                }
            }

            // Detach pass. Each style model whose NamedStyles is this exact sheet collection loses
            // that reference while the models are written, and the reattach pass after the
            // FilterBar element restores it. Models holding some other collection are left
            // untouched. With a null or empty sheet collection nothing is detached and nsSet stays
            // false.
            if (namedStyles != null && namedStyles.Count > 0)
            {
                if (this.StyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.StyleModel;
                    if (ns.NamedStyles == namedStyles)
                    {
                        // A WorksheetStyleModel is not set to null. Its field instead receives a
                        // new collection whose Parent is the sheet collection, and the same field
                        // is written back during reattachment.
                        if (this.StyleModel is WorksheetStyleModel)
                        {
                            ((WorksheetStyleModel)this.StyleModel).namedStyles = new NamedStyleCollection();
                            ns.NamedStyles.Parent = namedStyles;
                        }
                        else
                        {
                            ns.NamedStyles = null;
                        }
                    }
                }
                // The header, footer, row-header and corner style models are only cleared, never
                // given a replacement collection.
                if (this.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.ColumnHeaderStyleModel;
                    if (ns.NamedStyles == namedStyles)
                    {
                        ns.NamedStyles = null;
                    }
                }
                if (this.ColumnFooterStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.ColumnFooterStyleModel;
                    if (ns.NamedStyles == namedStyles)
                    {
                        ns.NamedStyles = null;
                    }
                }
                if (this.RowHeaderStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.RowHeaderStyleModel;
                    if (ns.NamedStyles == namedStyles)
                    {
                        ns.NamedStyles = null;
                    }
                }
                if (this.SheetCornerStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.SheetCornerStyleModel;
                    if (ns.NamedStyles == namedStyles)
                    {
                        ns.NamedStyles = null;
                    }

                }
                // The filter-bar inner model is reached directly through its NamedStyles property
                // rather than through INamedStyleSupport, and only when it is not null.
                if (this.FilterBarInnerStyleModel != null)
                {
                    if (this.FilterBarInnerStyleModel.NamedStyles == namedStyles)
                    {
                        this.FilterBarInnerStyleModel.NamedStyles = null;
                    }
                }
                // Set even when no model matched, so the reattach pass runs whenever the sheet
                // collection had entries.
                nsSet = true;
            }
            if (shouldSerializeActiveSkin)
            {
                // The active skin is the first element this method writes. The remaining elements
                // follow in the order of the code below.
                Serializer.SerializeObject(this.ActiveSkin, "ActiveSkin", writer, Assembly.GetExecutingAssembly());
            }

            // *** GridLine serialization ***
            if (shouldSerializeGridLines)
            {
                // The child element names tell the sixteen grid lines apart. Each child is present
                // only when its flag is set.
                writer.WriteStartElement("GridLines");
                if (shouldSerializeSheetCornerHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.SheetCornerHorizontalGridLine, "CornerHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeSheetCornerVerticalGridLine)
                {
                    Serializer.SerializeObject(this.SheetCornerVerticalGridLine, "CornerVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnFooterSheetCornerHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnFooterSheetCornerHorizontalGridLine, "FooterCornerHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnFooterSheetCornerVerticalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnFooterSheetCornerVerticalGridLine, "FooterCornerVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnHeaderHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnHeaderHorizontalGridLine, "ColumnHeaderHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnFooterHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnFooterHorizontalGridLine, "ColumnFooterHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnHeaderVerticalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnHeaderVerticalGridLine, "ColumnHeaderVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeFilterBarHeaderHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.FilterBarHeaderHorizontalGridLine, "FilterBarHeaderHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeFilterBarHeaderVerticalGridLine)
                {
                    Serializer.SerializeObject(this.FilterBarHeaderVerticalGridLine, "FilterBarHeaderVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeFilterBarHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.FilterBarHorizontalGridLine, "FilterBarHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeFilterBarVerticalGridLine)
                {
                    Serializer.SerializeObject(this.FilterBarVerticalGridLine, "FilterBarVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnFooterVerticalGridLine)
                {
                    Serializer.SerializeObject(this.ColumnFooterVerticalGridLine, "ColumnFooterVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeRowHeaderHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.RowHeaderHorizontalGridLine, "RowHeaderHorizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeRowHeaderVerticalGridLine)
                {
                    Serializer.SerializeObject(this.RowHeaderVerticalGridLine, "RowHeaderVertical", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeHorizontalGridLine)
                {
                    Serializer.SerializeObject(this.HorizontalGridLine, "Horizontal", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeVerticalGridLine)
                {
                    Serializer.SerializeObject(this.VerticalGridLine, "Vertical", writer, Assembly.GetExecutingAssembly());
                }
                writer.WriteEndElement();
            }

            // ***Axis mode serialization ***
            if (shouldSerializeAxisModels)
            {
                // Every axis model below follows one pattern. It sets ignoreCreateWorksheet on a
                // WorksheetAxisModel, detaches a built-in parent of one specific type, writes the
                // model, restores the parent, then clears the flag.
                writer.WriteStartElement("AxisModels");
                if (shouldSerializeRowAxisModel)
                {
                    // The flag is set to true before the write and to false afterwards, regardless
                    // of its earlier value.
                    if (this.RowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.RowAxisModel).ignoreCreateWorksheet = true;
                    }
                    // Only a parent of type RowAxisModel2 is detached, so the model is written
                    // without it. Any other parent stays attached during the write, and serAxis is
                    // set to null so nothing is restored.
                    if (this.RowAxisModel is DefaultSheetAxisModel && ((DefaultSheetAxisModel)this.RowAxisModel).Parent is RowAxisModel2)
                    {
                        serAxis = ((DefaultSheetAxisModel)this.RowAxisModel).Parent;
                        ((DefaultSheetAxisModel)this.RowAxisModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.RowAxisModel, "Row", writer, Assembly.GetExecutingAssembly());
                    // Puts back the same parent instance that was detached, and only when one was
                    // detached.
                    if (serAxis != null)
                    {
                        ((DefaultSheetAxisModel)this.RowAxisModel).Parent = (ISheetAxisModel)serAxis;
                    }
                    if (this.RowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.RowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // The column axis repeats the row pattern, detaching only a ColumnAxisModel2
                // parent.
                if (shouldSerializeColumnAxisModel)
                {
                    if (this.ColumnAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnAxisModel).ignoreCreateWorksheet = true;
                    }
                    if (this.ColumnAxisModel is DefaultSheetAxisModel && ((DefaultSheetAxisModel)this.ColumnAxisModel).Parent is ColumnAxisModel2)
                    {
                        serAxis = ((DefaultSheetAxisModel)this.ColumnAxisModel).Parent;
                        ((DefaultSheetAxisModel)this.ColumnAxisModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.ColumnAxisModel, "Column", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((DefaultSheetAxisModel)this.ColumnAxisModel).Parent = (ISheetAxisModel)serAxis;
                    }
                    if (this.ColumnAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // The row-header column axis adds one step to the pattern: a width is injected for
                // the write when none was set.
                if (shouldSerializeRowHeaderColumnAxisModel)
                {
                    // Records whether this method set the size, so the matching cleanup runs only
                    // in that case.
                    bool sizeSet = false;
                    // Fallback width used when no active skin is available; with a skin, the
                    // skin's DefaultRowHeaderColumnWidth replaces it.
                    int rowHeaderColumnWidth = 31;
                    SpreadSkin skin = RalraNo?.ActiveSkin;
                    if (skin != null)
                    {
                        rowHeaderColumnWidth = skin.DefaultRowHeaderColumnWidth;
                    }

                    if (this.RowHeaderColumnAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.RowHeaderColumnAxisModel).ignoreCreateWorksheet = true;
                    }
                    // A SubWorksheetAxisModel is excluded explicitly even though it may also be a
                    // DefaultSheetAxisModel. Such a model is written with its parent attached and
                    // without an injected size.
                    if (!(this.RowHeaderColumnAxisModel is SubWorksheetAxisModel) && this.RowHeaderColumnAxisModel is DefaultSheetAxisModel && ((DefaultSheetAxisModel)this.RowHeaderColumnAxisModel).Parent is RowHeaderColumnAxisParent)
                    {
                        // When the size at index -1 has not been set, the width is set there so
                        // the written model carries it. Example: with no active skin and no size
                        // set, SetSize(-1, 31) runs before the write and sizeSet becomes true.
                        if (!this.RowHeaderColumnAxisModel.IsPropertySet(-1, SheetAxisProperty.Size))
                        {
                            this.RowHeaderColumnAxisModel.SetSize(-1, rowHeaderColumnWidth);
                            sizeSet = true;
                        }
                        serAxis = ((DefaultSheetAxisModel)this.RowHeaderColumnAxisModel).Parent;
                        ((DefaultSheetAxisModel)this.RowHeaderColumnAxisModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.RowHeaderColumnAxisModel, "RowHeaderColumn", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        // After the write, the size property is reset and then set again to the
                        // same width, so the model keeps an explicit size of that width
                        // afterwards.
                        if (sizeSet)
                        {
                            this.RowHeaderColumnAxisModel.ResetProperty(-1, SheetAxisProperty.Size);
                            this.RowHeaderColumnAxisModel.SetSize(-1, rowHeaderColumnWidth);
                        }
                        ((DefaultSheetAxisModel)this.RowHeaderColumnAxisModel).Parent = (ISheetAxisModel)serAxis;
                    }
                    if (this.RowHeaderColumnAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.RowHeaderColumnAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // The column-header row axis uses the basic pattern, without the size step, and
                // detaches only a ColumnHeaderRowAxisParent.
                if (shouldSerializeColumnHeaderRowAxisModel)
                {
                    if (this.ColumnHeaderRowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnHeaderRowAxisModel).ignoreCreateWorksheet = true;
                    }
                    if (this.ColumnHeaderRowAxisModel is DefaultSheetAxisModel && ((DefaultSheetAxisModel)this.ColumnHeaderRowAxisModel).Parent is ColumnHeaderRowAxisParent)
                    {
                        serAxis = ((DefaultSheetAxisModel)this.ColumnHeaderRowAxisModel).Parent;
                        ((DefaultSheetAxisModel)this.ColumnHeaderRowAxisModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.ColumnHeaderRowAxisModel, "ColumnHeaderRow", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((DefaultSheetAxisModel)this.ColumnHeaderRowAxisModel).Parent = (ISheetAxisModel)serAxis;
                    }
                    if (this.ColumnHeaderRowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnHeaderRowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                // The column-footer row axis detaches only a ColumnFooterRowAxisParent.
                if (shouldSerializeColumnFooterRowAxisModel)
                {
                    if (this.ColumnFooterRowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnFooterRowAxisModel).ignoreCreateWorksheet = true;
                    }
                    if (this.ColumnFooterRowAxisModel is DefaultSheetAxisModel && ((DefaultSheetAxisModel)this.ColumnFooterRowAxisModel).Parent is ColumnFooterRowAxisParent)
                    {
                        serAxis = ((DefaultSheetAxisModel)this.ColumnFooterRowAxisModel).Parent;
                        ((DefaultSheetAxisModel)this.ColumnFooterRowAxisModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.ColumnFooterRowAxisModel, "ColumnFooterRow", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((DefaultSheetAxisModel)this.ColumnFooterRowAxisModel).Parent = (ISheetAxisModel)serAxis;
                    }
                    if (this.ColumnFooterRowAxisModel is WorksheetAxisModel)
                    {
                        ((WorksheetAxisModel)this.ColumnFooterRowAxisModel).ignoreCreateWorksheet = false;
                    }
                }
                writer.WriteEndElement();
            }

            // Column breaks and then row breaks are taken from the worksheet's LayoutManager,
            // which is cast to the GrapeCity.Spreadsheet type. Each list is written only when it
            // holds at least one break.
            if (((GrapeCity.Spreadsheet.LayoutManager)this.worksheet.LayoutManager).ColumnBreaks.Count > 0)
            {
                WritePageBreaks(writer, "colBreaks", ((GrapeCity.Spreadsheet.LayoutManager)this.worksheet.LayoutManager).ColumnBreaks);
            }
            if (((GrapeCity.Spreadsheet.LayoutManager)this.worksheet.LayoutManager).RowBreaks.Count > 0)
            {
                WritePageBreaks(writer, "rowBreaks", ((GrapeCity.Spreadsheet.LayoutManager)this.worksheet.LayoutManager).RowBreaks);
            }

            // serialize indexes
            o = this.RowIndexes;
            // Each of the four index arrays is written under its sv-prefixed name only when it is
            // non-null and has at least one entry.
            if (o != null && o.Count > 0)
            {
                Serializer.SerializeObject(o, "svRowIndexes", writer, Assembly.GetExecutingAssembly());
            }
            o = this.ColumnIndexes;
            if (o != null && o.Count > 0)
            {
                Serializer.SerializeObject(o, "svColumnIndexes", writer, Assembly.GetExecutingAssembly());
            }
            o = this.RowViewIndexes;
            if (o != null && o.Count > 0)
            {
                Serializer.SerializeObject(o, "svRowViewIndexes", writer, Assembly.GetExecutingAssembly());
            }
            o = this.ColumnViewIndexes;
            if (o != null && o.Count > 0)
            {
                Serializer.SerializeObject(o, "svColumnViewIndexes", writer, Assembly.GetExecutingAssembly());
            }

            // *** SpanModel serialization ***
            if (shouldSerializeSpanModels)
            {
                // Up to five span models are written, each only when its flag is set. The data
                // area uses the name DataArea and the corner uses SheetCorner.
                writer.WriteStartElement("SpanModels");
                if (shouldSerializeRowHeaderSpanModel)
                {
                    Serializer.SerializeObject(this.RowHeaderSpanModel, "RowHeader", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnHeaderSpanModel)
                {
                    Serializer.SerializeObject(this.ColumnHeaderSpanModel, "ColumnHeader", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeColumnFooterSpanModel)
                {
                    Serializer.SerializeObject(this.ColumnFooterSpanModel, "ColumnFooter", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeSpanModel)
                {
                    Serializer.SerializeObject(this.SpanModel, "DataArea", writer, Assembly.GetExecutingAssembly());
                }
                if (shouldSerializeSheetCornerSpanModel)
                {
                    Serializer.SerializeObject(this.SheetCornerSpanModel, "SheetCorner", writer, Assembly.GetExecutingAssembly());
                }
                writer.WriteEndElement();

            }

            // *** StyleModel serialization ***
            if (shouldSerializeStyleModels)
            {
                // Style models follow the axis pattern. Where the model implements
                // IParentStyleModelSupport and its parent has a specific built-in type, the parent
                // is detached for the write and restored after it.
                writer.WriteStartElement("StyleModels");
                if (shouldSerializeRowHeaderStyleModel)
                {
                    // For the row header, only a RowHeaderStyleParent parent is detached.
                    if (this.RowHeaderStyleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)this.RowHeaderStyleModel).Parent is RowHeaderStyleParent)
                    {
                        serAxis = ((IParentStyleModelSupport)this.RowHeaderStyleModel).Parent;
                        ((IParentStyleModelSupport)this.RowHeaderStyleModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.RowHeaderStyleModel, "RowHeader", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((IParentStyleModelSupport)this.RowHeaderStyleModel).Parent = (ISheetStyleModel)serAxis;
                    }
                }
                if (shouldSerializeColumnHeaderStyleModel)
                {
                    // For the column header, only a ColumnHeaderStyleParent parent is detached.
                    if (this.ColumnHeaderStyleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)this.ColumnHeaderStyleModel).Parent is ColumnHeaderStyleParent)
                    {
                        serAxis = ((IParentStyleModelSupport)this.ColumnHeaderStyleModel).Parent;
                        ((IParentStyleModelSupport)this.ColumnHeaderStyleModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.ColumnHeaderStyleModel, "ColumnHeader", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((IParentStyleModelSupport)this.ColumnHeaderStyleModel).Parent = (ISheetStyleModel)serAxis;
                    }
                }
                if (shouldSerializeColumnFooterStyleModel)
                {
                    // For the column footer, only a ColumnFooterStyleParent parent is detached.
                    if (this.ColumnFooterStyleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)this.ColumnFooterStyleModel).Parent is ColumnFooterStyleParent)
                    {
                        serAxis = ((IParentStyleModelSupport)this.ColumnFooterStyleModel).Parent;
                        ((IParentStyleModelSupport)this.ColumnFooterStyleModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.ColumnFooterStyleModel, "ColumnFooter", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((IParentStyleModelSupport)this.ColumnFooterStyleModel).Parent = (ISheetStyleModel)serAxis;
                    }
                }
                if (shouldSerializeStyleModel)
                {
                    // The data-area model detaches a BuiltInStyleModel parent.
                    if (this.StyleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)this.StyleModel).Parent is BuiltInStyleModel)
                    {
                        serAxis = ((IParentStyleModelSupport)this.StyleModel).Parent;
                        ((IParentStyleModelSupport)this.StyleModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }

                    // ignoreCreateWorksheet is set to true before the write. A WorksheetStyleModel
                    // is checked first, then a GroupStyleModel.
                    WorksheetStyleModel wsm = this.StyleModel as WorksheetStyleModel;
                    if (wsm != null)
                    {
                        wsm.ignoreCreateWorksheet = true;
                    }
                    else if (this.StyleModel is GroupStyleModel)
                    {
                        ((GroupStyleModel)this.StyleModel).ignoreCreateWorksheet = true;
                    }

                    // This is the only write that honours the callback argument, passing table and
                    // callback2 through to SerializeObject2.
                    if (callback)
                    {
                        Serializer.SerializeObject2(this.StyleModel, "DataArea", writer, Assembly.GetExecutingAssembly(), table, callback2);
                    }
                    else
                    {
                        Serializer.SerializeObject(this.StyleModel, "DataArea", writer, Assembly.GetExecutingAssembly());
                    }

                    if (serAxis != null)
                    {
                        ((IParentStyleModelSupport)this.StyleModel).Parent = (ISheetStyleModel)serAxis;
                    }

                }
                if (shouldSerializeSheetCornerStyleModel)
                {
                    // The sheet-corner model detaches a DefaultCornerStyleModel parent.
                    if (this.SheetCornerStyleModel is IParentStyleModelSupport && ((IParentStyleModelSupport)this.SheetCornerStyleModel).Parent is DefaultCornerStyleModel)
                    {
                        serAxis = ((IParentStyleModelSupport)this.SheetCornerStyleModel).Parent;
                        ((IParentStyleModelSupport)this.SheetCornerStyleModel).Parent = null;
                    }
                    else
                    {
                        serAxis = null;
                    }
                    Serializer.SerializeObject(this.SheetCornerStyleModel, "SheetCorner", writer, Assembly.GetExecutingAssembly());
                    if (serAxis != null)
                    {
                        ((IParentStyleModelSupport)this.SheetCornerStyleModel).Parent = (ISheetStyleModel)serAxis;
                    }
                }
                writer.WriteEndElement();
            }
            // Written as a NamedStyle that wraps the style's name, its parent and the style
            // itself. Because the skin parent was restored earlier, a skin-derived parent name is
            // included in what is written.
            if (shouldSerializeSCS)
            {
                Serializer.SerializeObject(new NamedStyle(this.SheetCornerStyle2.Name, this.SheetCornerStyle2.Parent, this.SheetCornerStyle2), "SheetCornerStyle", writer, Assembly.GetExecutingAssembly());
            }
            if (shouldSerializeCFSCS)
            {
                Serializer.SerializeObject(new NamedStyle(this.ColumnFooterSheetCornerStyle2.Name, this.ColumnFooterSheetCornerStyle2.Parent, this.ColumnFooterSheetCornerStyle2), "ColumnFooterSheetCornerStyle", writer, Assembly.GetExecutingAssembly());
            }
            // *** GroupInfos serialization ***
            GroupInfoCollection gic = GroupInfos;
            // Written only when non-empty. This uses the SerializeObject overload without the
            // assembly argument.
            if (gic != null && gic.Count > 0)
            {
                Serializer.SerializeObject(gic, "GroupInfos", writer);
            }

            // *** Notes and FilterBarHeaderStyle serialization
            Serializer.SerializeObject(NotesContainer, "Notes", writer, Assembly.GetExecutingAssembly());
            // When the header style is not written, an empty FilterBarHeaderStyle element with
            // default="1" takes its place, so this element is always present in the output.
            if (shouldSerializeFilterBarHeaderStyle)
            {
                Serializer.SerializeObject(new NamedStyle(this.FilterBarHeaderStyle2.Name, this.FilterBarHeaderStyle2.Parent, this.FilterBarHeaderStyle2), "FilterBarHeaderStyle", writer, Assembly.GetExecutingAssembly());
            }
            else
            {
                writer.WriteStartElement("FilterBarHeaderStyle");
                writer.WriteAttributeString("default", "1");
                writer.WriteEndElement();
            }
            if (shouldSerializeFilterBarInnerStyleModel)
            {
                // The whole FilterBar object is written under its own element.
                Serializer.SerializeObject(FilterBar, "FilterBar", writer, Assembly.GetExecutingAssembly());
            }

            // Reattach pass. Each style model whose collection is null or has no entries gets the
            // sheet collection back. A model that has since gained entries of its own keeps them.
            if (nsSet)
            {
                if (this.StyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.StyleModel;
                    if (ns.NamedStyles == null || ns.NamedStyles.Count == 0)
                    {
                        // A WorksheetStyleModel has its field reset to the sheet collection,
                        // replacing the collection it was given during the detach pass when that
                        // collection is still empty.
                        if (this.StyleModel is WorksheetStyleModel)
                        {
                            ((WorksheetStyleModel)this.StyleModel).namedStyles = namedStyles;
                        }
                        else
                        {
                            ns.NamedStyles = namedStyles;
                        }
                    }
                }
                if (this.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.ColumnHeaderStyleModel;
                    if (ns.NamedStyles == null || ns.NamedStyles.Count == 0)
                    {
                        ns.NamedStyles = namedStyles;
                    }
                }
                if (this.ColumnFooterStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.ColumnFooterStyleModel;
                    if (ns.NamedStyles == null || ns.NamedStyles.Count == 0)
                    {
                        ns.NamedStyles = namedStyles;
                    }
                }

                if (this.RowHeaderStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.RowHeaderStyleModel;
                    if (ns.NamedStyles == null || ns.NamedStyles.Count == 0)
                    {
                        ns.NamedStyles = namedStyles;
                    }
                }
                if (this.SheetCornerStyleModel is INamedStyleSupport)
                {
                    ns = (INamedStyleSupport)this.SheetCornerStyleModel;
                    if (ns.NamedStyles == null || ns.NamedStyles.Count == 0)
                    {
                        ns.NamedStyles = namedStyles;
                    }
                }
                // The filter-bar inner model again goes through its NamedStyles property directly,
                // and only when the model is not null.
                if (this.FilterBarInnerStyleModel != null)
                {
                    if (this.FilterBarInnerStyleModel.NamedStyles == null || this.FilterBarInnerStyleModel.NamedStyles.Count == 0)
                    {
                        this.FilterBarInnerStyleModel.NamedStyles = namedStyles;
                    }
                }
            }

            // Conditional formatting is written after the named styles are restored, and only when
            // it has at least one entry.
            if (this.ConditionalFormatting != null && this.ConditionalFormatting.Count > 0)
            {
                Serializer.SerializeObject(this.ConditionalFormatting, "EnhancedConditionalFormatting", writer, Assembly.GetExecutingAssembly());
            }

            // Table presentation is the last element written, unconditionally.
            WriteTablePresentation(writer);
            // ResumeLayout(false) lifts the suspension without forcing an immediate layout pass.
            // It runs only when this call did the suspending.
            if (shouldResumeSpreadLayout)
            {
                ((SpreadView)spreadViews[0]).Owner.ResumeLayout(false);
            }
            return true;
        }
    }
}
