/*
 * SpanHelper works out how many columns or rows a cell spans at an index. It asks a list of span
 * models chosen from the sheet, and the list depends on which headers and footers print info shows
 * and on whether any view index is set. DocumentModels holds a sheet's data, style, axis, span,
 * selection and other models and writes them to XML in a fixed order. Before some models are
 * written, Serialize detaches a default parent model or sets an ignoreCreateWorksheet flag, then
 * restores it afterward. Layout of every SpreadView of the owner stays suspended for the whole
 * write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeDrawing, IRangeGroupSupport, IFilterSupport, ISerializeSettings, ISerializeStyles, ISerializeStyles2, ISerializeData, ISerializePresentation, ISerializePresentation2, ISerializeSupport3, ISerializable, IDeserializationCallback, ISupportInitialize, ICustomTypeDescriptor, ICloneable, IDisposable, IImportState
    {
        internal static partial class SpanHelper
        {
            /// <summary>
            /// Each span model reports, through NotifySpanColumns, its column spans at index into
            /// one shared notifier. If the notifier then holds a range for index, that range's
            /// Length is the result. For example, a range of length 3 gives 3.
            /// </summary>
            internal static int ColumnSpanLength(int index, List<ISheetSpanModel> spanModels)
            {
                // With no models there is nothing that can merge the cell, so it counts as one
                // column wide; GetColumnSpanModels returns null in several cases and lands here.
                if (spanModels == null || spanModels.Count == 0)
                    return 1;

                // A new notifier on each call, so ranges found for one index or one call never
                // leak into the next.
                SpanChangeNotifier notifier = new SpanChangeNotifier();
                foreach (ISheetSpanModel spanModel in spanModels)
                    NotifySpanColumns(index, spanModel, notifier);

                LinearRange range = LinearRange.Empty;
                if (notifier.TryGetRange(index, out range))
                    return range.Length;

                // No model produced a range for index, so the cell is treated as unspanned.
                return 1;
            }

            /// <summary>
            /// Mirrors ColumnSpanLength for rows, feeding each model through NotifySpanRows
            /// instead; null or empty input and a missing range both give 1.
            /// </summary>
            internal static int RowSpanLength(int index, List<ISheetSpanModel> spanModels)
            {
                if (spanModels == null || spanModels.Count == 0)
                    return 1;

                SpanChangeNotifier notifier = new SpanChangeNotifier();
                foreach (ISheetSpanModel spanModel in spanModels)
                    NotifySpanRows(index, spanModel, notifier);

                LinearRange range = LinearRange.Empty;
                if (notifier.TryGetRange(index, out range))
                    return range.Length;

                return 1;
            }

            /// <summary>
            /// Builds the list that ColumnSpanLength reads. A null result means column spans are
            /// ignored entirely, because ColumnSpanLength then returns 1 for every index.
            /// </summary>
            internal static List<ISheetSpanModel> GetColumnSpanModels(SheetView sheet)
            {
                if (sheet == null)
                    return null;

                // Once any column view index is set, no column span model is offered at all.
                if (sheet.Models.IsAnyColumnViewIndexSet())
                    return null;

                bool rowViewIndexSet = sheet.Models.IsAnyRowViewIndexSet();
                // Header and footer visibility comes from print info, which is given the sheet's
                // own visibility flags, so the result follows print settings rather than only the
                // on-screen state.
                bool columnHeaderShown = sheet.printInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisible);
                bool columnFooterShown = sheet.printInfo.GetColumnFooterVisible(sheet.ColumnFooterVisible);

                // Example: header visible, footer hidden, no row view index set gives the header
                // span model followed by the sheet's main span model.
                List<ISheetSpanModel> spanModels = new List<ISheetSpanModel>();
                if (columnHeaderShown)
                    spanModels.Add(sheet.ColumnHeaderSpanModel);
                if (columnFooterShown)
                    spanModels.Add(sheet.ColumnFooterSpanModel);
                // The cell-area span model is left out whenever any row view index is set, though
                // the header and footer models can still be used.
                if (!rowViewIndexSet)
                    spanModels.Add(sheet.SpanModel);

                return spanModels;
            }

            /// <summary>
            /// Row counterpart of GetColumnSpanModels. There is no footer on this axis, so at most
            /// the row header span model and the main span model are returned.
            /// </summary>
            internal static List<ISheetSpanModel> GetRowSpanModels(SheetView sheet)
            {
                if (sheet == null)
                    return null;

                // Any row view index set disables row spans, so RowSpanLength yields 1 everywhere.
                if (sheet.Models.IsAnyRowViewIndexSet())
                    return null;

                bool columnViewIndexSet = sheet.Models.IsAnyColumnViewIndexSet();
                bool rowHeaderShown = sheet.printInfo.GetRowHeaderVisible(sheet.RowHeaderVisible);

                List<ISheetSpanModel> spanModels = new List<ISheetSpanModel>();
                if (rowHeaderShown)
                    spanModels.Add(sheet.RowHeaderSpanModel);
                // The main span model joins only when no column view index is set, mirroring the
                // row check in GetColumnSpanModels.
                if (!columnViewIndexSet)
                    spanModels.Add(sheet.SpanModel);

                return spanModels;
            }
        }

        /// <summary>
        /// Simple holder pairing a key and a display label with a value, plus a flag telling
        /// whether the value was set.
        /// </summary>
        private class PropertyEntry
        {
            /// <summary>
            /// This constructor leaves IsSet at its default of false.
            /// </summary>
            public PropertyEntry(string key, string label, object value)
            {
                this.Key = key;
                this.Label = label;
                this.Value = value;
            }
            public PropertyEntry(string key, string label, object value, bool isSet)
            {
                this.Key = key;
                this.Label = label;
                this.Value = value;
                this.IsSet = isSet;
            }
            public string Key;
            public string Label;
            public object Value;
            public bool IsSet;
        }
        [FpDescriptionAttribute("DocumentModels")]
        [TypeConverter(typeof(XmlSerializeSupportConverter))]
        [Serializable]
        public sealed partial class DocumentModels : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// The sheet these models belong to; the FilterBar setter and the start and end of
            /// Serialize check it for null before use.
            /// </summary>
            private SheetView owner;
            /// <summary>
            /// Model references that Serialize writes, each under its own fixed element name.
            /// </summary>
            internal ISheetDataModel DataModel2, RowHeaderDataModel2, ColumnHeaderDataModel2, ColumnFooterDataModel3;
            internal ISheetStyleModel RowHeaderStyleModel2, ColumnHeaderStyleModel2;
            internal ISheetStyleModel ColumnFooterStyleModel2, SheetCornerStyleModel2;
            internal ISheetAxisModel RowAxisModel2, ColumnAxisModel2;
            internal ISheetAxisModel RowHeaderColumnAxisModel2, ColumnHeaderRowAxisModel2;
            internal IConditionalFormattingModel ConditionalFormattingModel;
            internal ISheetAxisModel ColumnFooterRowAxisModel2;
            internal ISheetStyleModel StyleModel2;
            internal ISheetSelectionModel SelectionModel2;
            internal ISheetSpanModel SpanModel2, RowHeaderSpanModel2, ColumnHeaderSpanModel2, ColumnFooterSpanModel2;
            internal StyleInfo FilterBarHeaderStyle3, SheetCornerStyle3;
            internal StyleInfo ColumnFooterSheetCornerStyle3;
            internal FilterBar filterBarField;
            internal SpreadViewportInfo ViewportInfo2;
            internal SpreadShapesContainer DrawingContainer2;
            internal SpreadNotesContainer NotesContainer2;
            internal ISparklineContainer SparklineContainer2;
            internal IRangeGroupModel RangeGroupModelPart;
            internal ISheetDataModel SheetCornerDataModel3;
            internal ISheetSpanModel SheetCornerSpanModel3;
            private const int VersionMajor = 2;
            private const int VersionMinor = 3;
            private const int VersionBuild = 4;
            private const int CurrentVersion = 6;

            /// <summary>
            /// The getter returns the local field only. The setter keeps the owner's filter bar and
            /// the local field in step.
            /// </summary>
            internal FilterBar FilterBar
            {
                get
                {
                    return this.filterBarField;
                }

                set
                {
                    // Null is rejected before anything changes, so neither the owner nor the field
                    // is touched.
                    if (value == null)
                        throw new System.ArgumentNullException("value");

                    // The owner's FilterBar is assigned first. If that assignment throws, the
                    // local field keeps its old value.
                    if (owner != null)
                        owner.FilterBar = value;

                    this.filterBarField = value;
                }
            }
            #region ISerializeSupport Members
            /// <summary>
            /// Gets the serialization information with data.
            /// </summary>
            /// <param name="w">A <see cref="System.Xml.XmlTextWriter"/> that writes to an object model.</param>
            /// <returns>bool</returns>
            public bool Serialize(XmlTextWriter w)
            {
                // Holds whichever parent model was detached for the current write so it can be put
                // back. It is reused for each model, and null means nothing was detached.
                object tmp = null;
                // Records that a temporary default size was placed on the row header column axis,
                // so exactly that change is undone after the write.
                bool bolSheetCornerStyleHeightCustomized = false;
                if (owner != null)
                {
                    // Layout stays suspended on every view until the writes below finish. The
                    // restoring steps in this method run only after each SerializeObject call
                    // returns normally.
                    foreach (SpreadView view in owner.SpreadViews)
                        view.LayoutSuspended = true;
                }

                // The data model uses the overload that goes through the ISerializeData interface
                // in the executing assembly and passes the writer and false as arguments.
                Serializer.SerializeObject(this.DataModel2, typeof(ISerializeData), "DataModel", w, Assembly.GetExecutingAssembly(), new object[] { w, false });
                Serializer.SerializeObject(this.RowHeaderDataModel2, "RowHeaderDataModel", w);
                Serializer.SerializeObject(this.ColumnHeaderDataModel2, "ColumnHeaderDataModel", w);
                Serializer.SerializeObject(this.ColumnFooterDataModel3, "ColumnFooterDataModel", w);
                Serializer.SerializeObject(this.SheetCornerDataModel3, "SheetCornerDataModel", w);

                // The parent is detached only when it is a RowHeaderStyleParent. Any other parent
                // stays attached and is written along with the model.
                if (RowHeaderStyleModel2 is IParentStyleModelSupport &&
                        ((IParentStyleModelSupport)RowHeaderStyleModel2).Parent is RowHeaderStyleParent)
                {
                    tmp = ((IParentStyleModelSupport)RowHeaderStyleModel2).Parent;
                    ((IParentStyleModelSupport)RowHeaderStyleModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.RowHeaderStyleModel2, "RowHeaderStyleModel", w);

                // Reattaches the same parent object that was detached, so the live model is
                // unchanged after the write.
                if (tmp != null)
                    ((IParentStyleModelSupport)RowHeaderStyleModel2).Parent = (ISheetStyleModel)tmp;

                // Same detach, write and reattach sequence as for the row header, keyed on
                // ColumnHeaderStyleParent.
                if (ColumnHeaderStyleModel2 is IParentStyleModelSupport &&
                         ((IParentStyleModelSupport)ColumnHeaderStyleModel2).Parent is ColumnHeaderStyleParent)
                {
                    tmp = ((IParentStyleModelSupport)ColumnHeaderStyleModel2).Parent;
                    ((IParentStyleModelSupport)ColumnHeaderStyleModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.ColumnHeaderStyleModel2, "ColumnHeaderStyleModel", w);

                if (tmp != null)
                    ((IParentStyleModelSupport)ColumnHeaderStyleModel2).Parent = (ISheetStyleModel)tmp;

                // Written through the property, which reads the local field rather than the
                // owner's filter bar.
                Serializer.SerializeObject(FilterBar, "FilterBar", w);

                // The wrapper variable remembers whether IgnoreCreateWorksheet was raised, so it
                // is cleared only on a SheetConditionalFormattingModel. It stays true only while
                // that model is written.
                SheetConditionalFormattingModel wrapper = null;
                SheetConditionalFormattingModel tmp2 = ConditionalFormattingModel as SheetConditionalFormattingModel;
                if (tmp2 != null)
                {
                    wrapper = tmp2;
                    tmp2.IgnoreCreateWorksheet = true;
                }
                Serializer.SerializeObject(ConditionalFormattingModel, "conditionalFormattingModel", w);
                if (wrapper != null)
                {
                    wrapper.IgnoreCreateWorksheet = false;
                }

                // Column footer style model follows the same pattern, keyed on
                // ColumnFooterStyleParent.
                if (ColumnFooterStyleModel2 is IParentStyleModelSupport &&
                         ((IParentStyleModelSupport)ColumnFooterStyleModel2).Parent is ColumnFooterStyleParent)
                {
                    tmp = ((IParentStyleModelSupport)ColumnFooterStyleModel2).Parent;
                    ((IParentStyleModelSupport)ColumnFooterStyleModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.ColumnFooterStyleModel2, "ColumnFooterStyleModel", w);

                if (tmp != null)
                    ((IParentStyleModelSupport)ColumnFooterStyleModel2).Parent = (ISheetStyleModel)tmp;

                // The sheet corner style model detaches only a DefaultCornerStyleModel parent.
                if (SheetCornerStyleModel2 is IParentStyleModelSupport &&
                      ((IParentStyleModelSupport)SheetCornerStyleModel2).Parent is DefaultCornerStyleModel)
                {
                    tmp = ((IParentStyleModelSupport)SheetCornerStyleModel2).Parent;
                    ((IParentStyleModelSupport)SheetCornerStyleModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.SheetCornerStyleModel2, "SheetCornerStyleModel", w);

                if (tmp != null)
                    ((IParentStyleModelSupport)SheetCornerStyleModel2).Parent = (ISheetStyleModel)tmp;

                // The main style model gets both treatments: the ignoreCreateWorksheet flag when
                // it is a WorksheetStyleModel, and a detached parent when that parent is a
                // BuiltInStyleModel.
                WorksheetStyleModel saveStyleModel = null;
                WorksheetStyleModel tmp3 = StyleModel2 as WorksheetStyleModel;
                if (tmp3 != null)
                {
                    saveStyleModel = tmp3;
                    tmp3.ignoreCreateWorksheet = true;
                }

                if (StyleModel2 is IParentStyleModelSupport &&
                     ((IParentStyleModelSupport)StyleModel2).Parent is BuiltInStyleModel)
                {
                    tmp = ((IParentStyleModelSupport)StyleModel2).Parent;
                    ((IParentStyleModelSupport)StyleModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.StyleModel2, "StyleModel", w);

                // The flag is cleared before the parent is reattached, the reverse of the setup
                // order.
                if (saveStyleModel != null)
                {
                    saveStyleModel.ignoreCreateWorksheet = false;
                }

                if (tmp != null)
                    ((IParentStyleModelSupport)StyleModel2).Parent = (ISheetStyleModel)tmp;

                // The flag is raised before the parent check and lowered after the parent is
                // restored, so it covers the whole write of the row axis model.
                if (RowAxisModel2 is WorksheetAxisModel)
                    ((WorksheetAxisModel)RowAxisModel2).ignoreCreateWorksheet = true;

                // Only a parent of type SheetView.RowAxisModel2 is detached; other parents stay in
                // place.
                if (RowAxisModel2 is DefaultSheetAxisModel &&
                    ((DefaultSheetAxisModel)RowAxisModel2).Parent is SheetView.RowAxisModel2)
                {
                    tmp = ((DefaultSheetAxisModel)RowAxisModel2).Parent;
                    ((DefaultSheetAxisModel)RowAxisModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.RowAxisModel2, "RowAxisModel", w);

                if (tmp != null)
                    ((DefaultSheetAxisModel)RowAxisModel2).Parent = (ISheetAxisModel)tmp;

                if (RowAxisModel2 is WorksheetAxisModel)
                    ((WorksheetAxisModel)RowAxisModel2).ignoreCreateWorksheet = false;

                // Column axis model uses the same flag and parent sequence as the row axis, keyed
                // on SheetView.ColumnAxisModel2.
                if (ColumnAxisModel2 is WorksheetAxisModel)
                    ((WorksheetAxisModel)ColumnAxisModel2).ignoreCreateWorksheet = true;

                if (ColumnAxisModel2 is DefaultSheetAxisModel &&
                    ((DefaultSheetAxisModel)ColumnAxisModel2).Parent is SheetView.ColumnAxisModel2)
                {
                    tmp = ((DefaultSheetAxisModel)ColumnAxisModel2).Parent;
                    ((DefaultSheetAxisModel)ColumnAxisModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.ColumnAxisModel2, "ColumnAxisModel", w);

                if (tmp != null)
                    ((DefaultSheetAxisModel)ColumnAxisModel2).Parent = (ISheetAxisModel)tmp;

                if (ColumnAxisModel2 is WorksheetAxisModel)
                    ((WorksheetAxisModel)ColumnAxisModel2).ignoreCreateWorksheet = false;

                if (RowHeaderColumnAxisModel2 is DefaultSheetAxisModel &&
                    ((DefaultSheetAxisModel)RowHeaderColumnAxisModel2).Parent is RowHeaderColumnAxisParent)
                {
                    // If no Size is set at index -1, 35 is stored there just for the write and the
                    // flag is raised. A size that is already set is written unchanged and never
                    // reset.
                    if (!RowHeaderColumnAxisModel2.IsPropertySet(-1, SheetAxisProperty.Size))
                    {
                        RowHeaderColumnAxisModel2.SetSize(-1, 35);
                        bolSheetCornerStyleHeightCustomized = true;
                    }
                    tmp = ((DefaultSheetAxisModel)RowHeaderColumnAxisModel2).Parent;
                    ((DefaultSheetAxisModel)RowHeaderColumnAxisModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.RowHeaderColumnAxisModel2, "RowHeaderColumnAxisModel", w);

                if (tmp != null)
                {
                    // Reset happens only when this method set the size itself, and it runs before
                    // the parent is reattached.
                    if (bolSheetCornerStyleHeightCustomized)
                        RowHeaderColumnAxisModel2.ResetProperty(-1, SheetAxisProperty.Size);

                    ((DefaultSheetAxisModel)RowHeaderColumnAxisModel2).Parent = (ISheetAxisModel)tmp;
                }

                // Column header row axis model detaches only a ColumnHeaderRowAxisParent.
                if (ColumnHeaderRowAxisModel2 is DefaultSheetAxisModel &&
                     ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel2).Parent is ColumnHeaderRowAxisParent)
                {
                    tmp = ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel2).Parent;
                    ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.ColumnHeaderRowAxisModel2, "ColumnHeaderRowAxisModel", w);

                if (tmp != null)
                    ((DefaultSheetAxisModel)ColumnHeaderRowAxisModel2).Parent = (ISheetAxisModel)tmp;

                // Column footer row axis model detaches only a ColumnFooterRowAxisParent.
                if (ColumnFooterRowAxisModel2 is DefaultSheetAxisModel &&
                    ((DefaultSheetAxisModel)ColumnFooterRowAxisModel2).Parent is ColumnFooterRowAxisParent)
                {
                    tmp = ((DefaultSheetAxisModel)ColumnFooterRowAxisModel2).Parent;
                    ((DefaultSheetAxisModel)ColumnFooterRowAxisModel2).Parent = null;
                }
                else
                    tmp = null;

                Serializer.SerializeObject(this.ColumnFooterRowAxisModel2, "ColumnFooterRowAxisModel", w);

                if (tmp != null)
                    ((DefaultSheetAxisModel)ColumnFooterRowAxisModel2).Parent = (ISheetAxisModel)tmp;

                // Span and selection models are written as they are, with no parent or flag
                // handling.
                Serializer.SerializeObject(this.RowHeaderSpanModel2, "RowHeaderSpanModel", w);
                Serializer.SerializeObject(this.ColumnHeaderSpanModel2, "ColumnHeaderSpanModel", w);
                Serializer.SerializeObject(this.ColumnFooterSpanModel2, "ColumnFooterSpanModel", w);
                Serializer.SerializeObject(this.SheetCornerSpanModel3, "SheetCornerSpanModel", w);
                Serializer.SerializeObject(this.SpanModel2, "SpanModel", w);
                Serializer.SerializeObject(this.SelectionModel2, "SelectionModel", w);

                // Corner styles are written as new NamedStyle wrappers built from the owner's
                // current style, its parent and its name. An empty name becomes null.
                Serializer.SerializeObject(new NamedStyle(this.owner.SheetCornerStyle2 != null && this.owner.SheetCornerStyle2.Name != String.Empty ? this.owner.SheetCornerStyle2.Name : null,
                    this.owner.SheetCornerStyle2.Parent, (StyleInfo)this.owner.SheetCornerStyle2), "SheetCornerStyle", w);
                // The filter bar header style keeps a name only when it is a NamedStyle whose name
                // is not empty; otherwise the wrapper gets null.
                Serializer.SerializeObject(new NamedStyle(this.owner.FilterBarHeaderStyle is NamedStyle && ((NamedStyle)this.owner.FilterBarHeaderStyle).Name != String.Empty ?
                    ((NamedStyle)this.owner.FilterBarHeaderStyle).Name : null,
                    this.owner.FilterBarHeaderStyle.Parent, this.owner.FilterBarHeaderStyle), "FilterBarHeaderStyle", w);
                Serializer.SerializeObject(new NamedStyle(this.owner.ColumnFooterSheetCornerStyle2 != null &&
                        this.owner.ColumnFooterSheetCornerStyle2.Name != String.Empty ? this.owner.ColumnFooterSheetCornerStyle2.Name : null,
                    this.owner.ColumnFooterSheetCornerStyle2.Parent, (StyleInfo)this.owner.ColumnFooterSheetCornerStyle2), "ColumnFooterSheetCornerStyle", w);
                // Viewport info, notes and sparklines are written directly without any temporary
                // changes.
                Serializer.SerializeObject(this.ViewportInfo2, "ViewportInfo", w);
                Serializer.SerializeObject(this.NotesContainer2, "NotesContainer", w);
                Serializer.SerializeObject(this.SparklineContainer2, "SparklineContainer", w);
                // As with the other worksheet models, ignoreCreateWorksheet is true only during
                // this one write.
                if (this.RangeGroupModelPart is WorkSheetRangeGroupModel)
                    ((WorkSheetRangeGroupModel)this.RangeGroupModelPart).ignoreCreateWorksheet = true;
                Serializer.SerializeObject(this.RangeGroupModelPart, "RangeGroupModel", w);
                if (this.RangeGroupModelPart is WorkSheetRangeGroupModel)
                    ((WorkSheetRangeGroupModel)this.RangeGroupModelPart).ignoreCreateWorksheet = false;

                // Resumes layout on every view that was suspended at the start.
                if (owner != null)
                {
                    foreach (SpreadView view in owner.SpreadViews)
                        view.LayoutSuspended = false;
                }

                // Always returns true when it gets here; a failure shows up only as an exception
                // from a write.
                return true;
            }
            #endregion
        }
    }
}
