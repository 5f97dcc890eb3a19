/*
 * Manages a sheet's lazily created row, column and header objects, its sheet-level default, header
 * and footer styles, its zoom settings, and its XML serialization. The style setters replace a
 * live style object, hook or unhook its change handler depending on whether the owning control or
 * workbook raises style events, and can push the new style into the matching style model. The zoom
 * properties defer to Parent when one is set and otherwise validate against MinZoomStep and write
 * to the worksheet. Serialization writes sections in a fixed order, and the Settings section is
 * built from a category-ordered property snapshot that InitPropArray rebuilds and UpdatePropArray
 * patches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread {

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor {
        /// <summary>
        /// Gets the collection of columns in the sheet.
        /// </summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/Columns[@name="Columns"]/*' />
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Appearance")]
        [Browsable(false)]
        [FpDescription("SheetView.Columns")]
        [Editor(typeof(CellsEditor), typeof(UITypeEditor))]
        public Columns Columns {
            get {
                // The collection is created on first read and cached, so every later read returns
                // the same instance bound to this sheet.
                if (columnCollection == null) {
                    columnCollection = new Columns (this, false, false, false, false);
                }
                return columnCollection;
            }
        }

        /// <summary>
        /// Determines whether the Columns property should be persisted. This is used to hide the property when hosted in Visual Studio.
        /// </summary>
        /// <returns>A Boolean property that indicates whether the property should be persisted.</returns> 
        protected bool ShouldSerializeColumns () {
            // Standard design-time persistence hook: while filterBarStyleLocked is set, the
            // designer skips writing Columns.
            return (!filterBarStyleLocked);
        }

        /// <summary>Gets the collection of rows in the sheet.</summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/Rows2[@name="Rows2"]/*' />
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Appearance")]
        [Browsable(false)]
        [FpDescription("SheetView.Rows")]
        [Editor(typeof(CellsEditor), typeof(UITypeEditor))]
        public Rows Rows {
            get {
                // Lazily created and cached in the same way as Columns, so callers may hold the
                // returned reference.
                if (rowCollection == null) {
                    rowCollection = new Rows (this, false, false, false, false);
                }
                return rowCollection;
            }
        }

        /// <summary>
        /// Determines whether the Rows property should be persisted. This is used to hide the property when hosted in Visual Studio.
        /// </summary>
        /// <returns>A Boolean property that indicates whether the property should be persisted.</returns> 
        protected bool ShouldSerializeRows() {
            // Same rule as ShouldSerializeColumns: a locked filter bar style suppresses persisting
            // Rows.
            return (!filterBarStyleLocked);
        }

        /// <summary>Gets the collection of alternating rows in the sheet.</summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/AlternatingRows[@name="AlternatingRows"]/*' />
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Appearance")]
        [FpDescription("SheetView.AlternatingRows")]
        [Editor(typeof(AlternatingRowCollectionEditor), typeof(UITypeEditor))]
        public AlternatingRows AlternatingRows {
            get {
                // Built on first access and reused after that.
                if (alternatingRowCollection == null) {
                    alternatingRowCollection = new AlternatingRows (this, false, false, false, false);
                }
                return alternatingRowCollection;
            }
        }

                /// <summary>
        /// Determines whether the AlternatingRows property should be persisted. This is used to hide the property when hosted in Visual Studio.
        /// </summary>
        /// <returns>A Boolean property that indicates whether the property should be persisted.</returns> 
        protected bool ShouldSerializeAlternatingRows() {
            // Suppressed under the same filterBarStyleLocked condition as Rows and Columns.
            return (!filterBarStyleLocked);
        }

        /// <summary>Gets the column header of the sheet.</summary>
        [Category("Appearance")]
        [FpDescription("SheetView.ColumnHeader")]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ColumnHeader ColumnHeader {
            get {
                // Created on first access; the header keeps a reference back to this sheet.
                if (columnHeader == null) {
                    columnHeader = new ColumnHeader (this);
                }
                return columnHeader;
            }
        }

        /// <summary>Gets the column footer of the sheet.</summary>
        [Category("Appearance")]
        [FpDescription("SheetView.ColumnFooter")]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ColumnFooter ColumnFooter {
            get {
                // Created on first access and cached, like the column header.
                if (columnFooter == null) {
                    columnFooter = new ColumnFooter (this);
                }
                return columnFooter;
            }
        }

        /// <summary>Gets the row header of the sheet.</summary>
        [Category("Appearance")]
        [FpDescription("SheetView.RowHeader")]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public RowHeader RowHeader {
            get {
                // Created on first access and cached, like the column header.
                if (rowHeader == null) {
                    rowHeader = new RowHeader (this);
                }
                return rowHeader;
            }
        }

        /// <summary>Gets the style to be used for the default style.</summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/DefaultStyle[@name="DefaultStyle"]/*' />
        [Category("Appearance")]
        [FpDescription("SheetView.DefaultStyle")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
        public StyleInfo DefaultStyle {
            get {
                // Returns the live style object itself, so changes made through it go to the
                // sheet's current default style and can raise its Changed event when that handler
                // is hooked.
                return StyleDirectStyle;
            }
            set {
                // The public setter passes force false, so the style model is written only when
                // raiseEvent turns out true inside ApplyDefaultStyle.
                ApplyDefaultStyle (true, value, false);
            }
        }

        /// <summary>
        ///     Gets/sets the default style.
        /// </summary>
        internal StyleInfo DefaultStyleInternal {
            get {
                return StyleDirectStyle;
            }
            set {
                // Unlike the public setter, this one passes force true, so the style model always
                // receives the new info even when style events are off.
                ApplyDefaultStyle (true, value, true);
            }
        }

        /// <summary>
        /// Replaces StyleDirectStyle with a new SheetNamedStyle built from styleInfo, or with one
        /// based on DataAreaDefaultName when styleInfo is null. It then either writes the info into
        /// styleModel at (-1, -1), the sheet-wide slot, or writes it straight to the worksheet when
        /// updateModel is false. The callers in this document always pass updateModel true.
        /// </summary>
        internal void ApplyDefaultStyle (bool updateModel, StyleInfo styleInfo, bool force) {

            RalraNo spread = GetFirstOwnerSpread ();
            
            // raiseEvent is true when the owner control has the Style bit in LegacyBehaviors; when
            // there is no owner but a workbook exists, it is true when that workbook's styles are
            // not flattened; when neither exists it is true. For example, with no owner spread and
            // IsFlattenStyles true, raiseEvent is false.
            bool raiseEvent = !(spread != null ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.Workbook != null) ? ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles : false));
            // A forced call, or one that raises events, must also update styleModel; otherwise
            // only StyleDirectStyle is replaced.
            bool shouldForceSettingStyleModel = force || raiseEvent;
            if (raiseEvent) {
                // Unhook and detach the current style before replacing it. Otherwise the discarded
                // style could keep raising OnStyleDirectStyleChanged or stay bound to its source.
                StyleDirectStyle.Changed -= OnStyleDirectStyleChanged;
                StyleDirectStyle.DetachSource ();
            }
            if (styleInfo != null) {
                // A NamedStyle keeps its name in the new wrapper; any other StyleInfo is wrapped
                // without a name. In both cases the parent and attributes come from styleInfo.
                if (styleInfo is NamedStyle) {
                    StyleDirectStyle = new SheetNamedStyle (this, ((NamedStyle)styleInfo).Name, styleInfo.Parent, styleInfo);
                } else {
                    StyleDirectStyle = new SheetNamedStyle (this, null, styleInfo.Parent, styleInfo);
                }
            } else {
                // A null value resets to an unnamed style whose parent is the data area default.
                StyleDirectStyle = new SheetNamedStyle(this, null, SheetView.DataAreaDefaultName);
            }
            // The handler is hooked only on the new object, which mirrors the unhook above, so
            // exactly one live style carries it when events are on.
            if (raiseEvent) {
                StyleDirectStyle.Changed += OnStyleDirectStyleChanged;
            }
            if (updateModel) {
                if (shouldForceSettingStyleModel) {
                    // Row and column -1 address the sheet-level default. styleInfo may be null
                    // here, which passes the reset on to the model.
                    this.styleModel.SetDirectInfo(-1, -1, styleInfo);
                }
                if (raiseEvent) {
                    // The change notification is sent only in event-raising mode, after both the
                    // live object and the model are updated.
                    RaisePropertyChanged ("DefaultStyle");
                }
            } else {
                // This branch casts styleInfo to the worksheet's style type, so callers that pass
                // updateModel false must supply that type.
                worksheet.SetStyleInfo(-1, -1, (GrapeCity.Spreadsheet.Win.BaseStyleInfo)styleInfo);
            }
        }

        /// <summary>
        /// Determines whether the DefaultStyle property should be persisted. This is used to hide the property when hosted in Visual Studio.
        /// </summary>
        /// <returns>A Boolean property that indicates whether the property should be persisted.</returns> 
        protected bool ShouldSerializeDefaultStyle() {
            // A named default style is persisted through DefaultStyleName, so the inline style is
            // not written as well.
            if (filterBarStyleLocked || DefaultStyleName != string.Empty) {
                return false;
            }
            // Works on a copy, so clearing Parent below does not change the live default style.
            StyleInfo si = new StyleInfo(DefaultStyle);
            string parent = si.Parent;
            si.Parent = null;
            // The style is persisted if any attribute other than Parent is set, or if Parent names
            // something other than the data area default. A style whose only setting is Parent
            // equal to DataAreaDefaultName yields false; Parent "MyStyle" with no attributes
            // yields true.
            return (!si.IsEmpty || (!string.IsNullOrEmpty(parent) && !parent.Equals(SheetView.DataAreaDefaultName)));
        }

        /// <summary>
        /// Same replacement pattern as ApplyDefaultStyle, applied to the column header. A null
        /// value falls back to the skin column header style name, and the new info always goes to
        /// columnHeaderStyleModel when forced or raising events.
        /// </summary>
        internal void ApplyColumnHeaderStyle (StyleInfo value, bool force) {

            RalraNo spread = GetFirstOwnerSpread ();

            // Same three-way rule as in ApplyDefaultStyle: the owner's Style legacy bit, else the
            // workbook's non-flattened styles, else true.
            bool raiseEvent = !(spread != null ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.Workbook != null) ? ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles : false));
            bool shouldForceSettingStyleModel = force || raiseEvent;
            if (raiseEvent) {
                ColumnHeaderDirectStyle.Changed -= OnColumnHeaderStyleChanged;
                ColumnHeaderDirectStyle.DetachSource ();
            }
            if (value != null) {
                if (value is NamedStyle) {
                    ColumnHeaderDirectStyle = new SheetNamedStyle (this, ((NamedStyle)value).Name, value.Parent, value);
                } else {
                    ColumnHeaderDirectStyle = new SheetNamedStyle (this, null, value.Parent, value);
                }
            } else {
                // A null value gives an unnamed style whose parent is the skin column header
                // style.
                ColumnHeaderDirectStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnHeaderStyle.Name);
            }
            if (raiseEvent) {
                ColumnHeaderDirectStyle.Changed += OnColumnHeaderStyleChanged;
            }
            // Unlike ApplyDefaultStyle, there is no updateModel branch and no property-changed
            // notification here.
            if (shouldForceSettingStyleModel) {
                this.columnHeaderStyleModel.SetDirectInfo(-1, -1, value);
            }
        }

        /// <summary>
        /// Gets/sets the column header style.
        /// </summary>
        internal StyleInfo ColumnHeaderDefault {
            // Returns the live header style object, not a copy.
            get {
                return ColumnHeaderDirectStyle;
            }
            set {
                // Always forces the model update, like DefaultStyleInternal.
                ApplyColumnHeaderStyle (value, true);
            }
        }

        /// <summary>
        /// Column footer counterpart of ApplyColumnHeaderStyle. Here the old style's handler is
        /// removed and its source detached whether or not raiseEvent is true, while the handler is
        /// re-added only when raiseEvent is true.
        /// </summary>
        internal void ApplyColumnFooterStyle (StyleInfo value, bool force) {

            RalraNo spread = GetFirstOwnerSpread ();

            bool raiseEvent = !(spread != null ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.Workbook != null) ? ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles : false));
            bool shouldForceSettingStyleModel = force || raiseEvent;
            ColumnFooterDirectStyle.Changed -= OnColumnFooterDirectStyleChanged;
            ColumnFooterDirectStyle.DetachSource ();
            if (value != null) {
                if (value is NamedStyle) {
                    ColumnFooterDirectStyle = new SheetNamedStyle (this, ((NamedStyle)value).Name, value.Parent, value);
                } else {
                    ColumnFooterDirectStyle = new SheetNamedStyle (this, null, value.Parent, value);
                }
            } else {
                // A null value falls back to the skin column footer style name.
                ColumnFooterDirectStyle = new SheetNamedStyle (this, null, DefaultStyleCollection.SkinColumnFooterStyle.Name);
            }
            if (raiseEvent) {
                ColumnFooterDirectStyle.Changed += OnColumnFooterDirectStyleChanged;
            }
            if (shouldForceSettingStyleModel) {
                this.columnFooterStyleModel.SetDirectInfo(-1, -1, value);
            }
        }

        /// <summary>
        /// Gets/sets the column footer style.
        /// </summary>
        internal StyleInfo ColumnFooterDefault {
            // Returns the live footer style object, not a copy.
            get {
                return ColumnFooterDirectStyle;
            }
            set {
                // Always forces the model update, like ColumnHeaderDefault.
                ApplyColumnFooterStyle (value, true);
            }
        }

        /// <summary>
        /// Row header counterpart of the header and footer appliers. A null value falls back to
        /// DefaultStyleCollection.RowHeaderDefault's name.
        /// </summary>
        internal void ApplyRowHeaderStyle (StyleInfo value, bool force) {

            RalraNo spread = GetFirstOwnerSpread ();

            bool raiseEvent = !(spread != null ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((worksheet != null && worksheet.Workbook != null) ? ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles : false));
            bool shouldForceSettingStyleModel = force || raiseEvent;
            // The handler is removed only in event mode, matching where it is added below.
            if (raiseEvent) {
                RowHeaderDirectStyle.Changed -= OnRowHeaderStyleChanged;
            }
            // The old style's source is detached in every case, not only in event mode.
            RowHeaderDirectStyle.DetachSource ();
            if (value != null) {
                if (value is NamedStyle) {
                    RowHeaderDirectStyle = new SheetNamedStyle (this, ((NamedStyle)value).Name, value.Parent, value);
                } else {
                    RowHeaderDirectStyle = new SheetNamedStyle (this, null, value.Parent, value);
                }
            } else {
                // A null value gives an unnamed style whose parent is the row header default.
                RowHeaderDirectStyle = new SheetNamedStyle (this, null, DefaultStyleCollection.RowHeaderDefault.Name);
            }

            if (raiseEvent) {
                RowHeaderDirectStyle.Changed += OnRowHeaderStyleChanged;
            }
            if (shouldForceSettingStyleModel) {
                // Writes to rowHeaderStyleModel's sheet-wide slot, as the other appliers do for
                // their own models.
                this.rowHeaderStyleModel.SetDirectInfo(-1, -1, value);
            }
        }

        /// <summary>
        /// Gets/sets the row header style.
        /// </summary>
        internal StyleInfo RowHeaderDefault {
            get {
                // Returns the live row header style object, not a copy.
                return RowHeaderDirectStyle;
            }
            set {
                // Always forces the model update, like the other internal header defaults.
                ApplyRowHeaderStyle (value, true);
            }
        }

        /// <summary>Gets or sets a named style that holds the default style attributes.
        /// </summary>
        [TypeConverter(typeof(StyleNameConverter))]
        [Category("Appearance")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [FpDescription("SheetView.DefaultStyleName")]
        public string DefaultStyleName {
            get {
                // A style model without INamedStyleSupport has no name slot, so the getter reports
                // an empty string. That also makes ShouldSerializeDefaultStyle consider the inline
                // style.
                if (styleModel is INamedStyleSupport) {
                    return ((INamedStyleSupport)styleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }
            set {
                if (styleModel is INamedStyleSupport) {
                    ((INamedStyleSupport)styleModel).SetDirectName(-1, -1, value);
                }
                // The change notification is raised even when the model cannot store a name and
                // the assignment has no effect.
                RaisePropertyChanged("DefaultStyleName");
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor of the sheet.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(1f)]
        [FpDescription("SheetView.ZoomFactor")]
        public float ZoomFactor {
            get {
                // A sheet with a Parent shares that parent's zoom, so both the getter and the
                // setter forward to it.
                if (Parent != null) {
                    return Parent.ZoomFactor;
                } else {
                    return worksheet.ZoomFactor;
                }
            }
            set {
                if (Parent != null) {
                    Parent.ZoomFactor = value;
                } else {
                    // The range is inclusive from MinZoomStep to 4. With MinZoomStep 0.1, the
                    // values 0.05 and 4.5 both throw, while 0.1 and 4 are accepted.
                    if (value < MinZoomStep || 4f < value) {
                        throw new ArgumentOutOfRangeException();
                    }

                    // Work is skipped when the value is unchanged, unless the view is in
                    // zoom-to-fit mode, where reassigning the same value still goes through.
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).View.ZoomToFit  || value != worksheet.ZoomFactor) {

                        RalraNo spread = this.RalraNo;
                        // Every attached view must leave cell editing and filter bar editing
                        // first. If any view refuses to stop, the setter returns and the zoom is
                        // left unchanged.
                        if (spreadViews.Count > 0) {
                            foreach (SpreadView v in spreadViews) {
                                if (v.EditMode) {
                                    if (!v.StopCellEditing ()) {
                                        return;
                                    }
                                }
                                if (v.FilterBarEditMode) {
                                    if (!v.StopFilterBarEditing ()) {
                                        return;
                                    }
                                }
                            }
                            // After the views stop editing, any pending shape text or formula edit
                            // in the owner's annotation handler is ended without committing, or a
                            // pending shape update is cleared. Only the first matching case runs.
                            if (spread != null) {
                                ShapeEditor editor = spread.AnnotationHandler;
                                if (editor.IsPendingUpdate) {
                                    editor.EndTextEdit (spread.ActiveView, false);
                                } else if (editor.IsFormulaEditing) {
                                    editor.EndFormulaEdit (spread.ActiveView, false);
                                } else if (editor.HasPendingUpdate) {
                                    editor.ClearEditingShape ();
                                }
                            }
                        }
                        // The worksheet holds the zoom value that the getter reads back.
                        worksheet.ZoomFactor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the smallest zoom magnification that the user can set with UI.
        /// </summary>
        [DefaultValue(0.1f)]
        [FpDescription("SheetView.MinZoomFactor")]
        [Category("Behavior")]
        public float MinZoomFactor {
            get {
                // A child sheet reports the parent's minimum; otherwise the value comes from
                // MinZoomStep, which also bounds the ZoomFactor setter.
                if (Parent != null) {
                    return Parent.MinZoomFactor;
                } else {
                    return MinZoomStep;
                }
            }
            set {
                if (Parent != null) {
                    Parent.MinZoomFactor = value;
                } else {
                    // Setting the current value returns early, so no notification is raised and
                    // the property snapshot is not touched.
                    if (MinZoomStep == value) {
                        return;
                    }

                    // The minimum itself must lie in 0.1 to 4.0 inclusive; the message text comes
                    // from the resource strings.
                    if (value < 0.1f || value > 4.0f) {
                        throw new ArgumentOutOfRangeException("MinZoomFactor", value, SpreadResources.ResourceStrings2.GetString("SheetView.MinZoomFactorOutOfRange"));
                    }
                    MinZoomStep = value;
                    // Raises the current zoom when it would fall below the new floor. For example,
                    // at zoom 0.5, setting MinZoomFactor to 0.75 sets ZoomFactor to 0.75 through
                    // its setter, which ends any active editing first.
                    if (ZoomFactor < value) {
                        ZoomFactor = value;
                    }
                    FirePropertyChanged("MinZoomFactor");
                    // Keeps the serialization snapshot's MinZoomFactor entry, which InitPropArray
                    // fills from MinZoomStep, in step with the new value.
                    UpdatePropArray("MinZoomFactor", MinZoomFactor);
                }
            }
        }

        /// <summary>
        /// Horizontal scale used for layout. It is the worksheet zoom, multiplied by the owner's
        /// effective zoom only in ZoomDpiSupport mode. For example, zoom 1.5 and effective zoom
        /// 1.25 give 1.875. A child sheet defers to its Parent.
        /// </summary>
        internal float ScaleDimensionX {
            get {
                if (Parent != null) {
                    return Parent.ScaleDimensionX;
                }
                RalraNo spread = GetFirstOwnerSpread();
                // With no worksheet the zoom counts as 1, so the result is then either 1 or the
                // owner's effective zoom.
                float zoomFactor = worksheet == null ? 1f : worksheet.ZoomFactor;

                if (spread != null && spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport) {
                    return zoomFactor * spread.EffectiveZoomFactor;
                }
                return zoomFactor;
            }
        }

        /// <summary>Sets the properties arrays.</summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/InitPropArray[@name="InitPropArray"]/*' />
        protected void InitPropArray() {
            // Rebuilds the property snapshot from the current values. Each entry holds a category
            // key, a property label and a value, plus an optional flag. The order of entries
            // decides the XML grouping: ISerializeSettings.Serialize opens a new category element
            // each time the key changes. So the Appearance entries placed among Behavior and
            // Layout entries, such as GroupFooterVisible, split those categories into more than
            // one element of the same name.
            propertySlots = new PropertyEntry[] {
                            new PropertyEntry ("Appearance", "StartingRowNumber", StartingRowNumber),
                            new PropertyEntry ("Appearance", "StartingColumnNumber", StartingColumnNumber),
                            new PropertyEntry ("Appearance", "RowHeaderAutoText", RowHeaderAutoText),
                            new PropertyEntry ("Appearance", "RowHeaderColumnCount", RowHeaderColumnCount),
                            new PropertyEntry ("Appearance", "RowHeaderAutoTextIndex", RowHeaderAutoTextIndex),
                            new PropertyEntry ("Appearance", "ColumnHeaderAutoText", ColumnHeaderAutoText),
                            new PropertyEntry ("Appearance", "ColumnHeaderRowCount", ColumnHeaderRowCount),
                            new PropertyEntry ("Appearance", "ColumnHeaderAutoFilterIndex", ColumnHeaderAutoFilterIndex),
                            new PropertyEntry ("Appearance", "ColumnHeaderAutoSortIndex", ColumnHeaderAutoSortIndex),
                            new PropertyEntry ("Appearance", "ColumnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex),
                            new PropertyEntry ("Appearance", "RowHeaderVisible", RowHeaderVisible),
                            new PropertyEntry ("Appearance", "ColumnHeaderVisible", ColumnHeaderVisible),
                            new PropertyEntry ("Appearance", "ColumnFooterVisible", ColumnFooterVisible),
                            new PropertyEntry ("Appearance", "ColumnFooterRowCount", ColumnFooterRowCount),
                            new PropertyEntry ("Appearance", "GrayAreaBackColor", GrayAreaBackColor),
                            new PropertyEntry ("Appearance", "SelectionBackColor", SelectionBackColor),
                            new PropertyEntry ("Appearance", "SelectionForeColor", SelectionForeColor),
                            new PropertyEntry ("Appearance", "SelectionStyle", SelectionStyle),
                            new PropertyEntry ("Appearance", "LockBackColor", LockBackColor),
                            new PropertyEntry ("Appearance", "LockForeColor", LockForeColor),
                            new PropertyEntry ("Appearance", "ZoomFactor", ZoomFactor),
                            new PropertyEntry ("Appearance", "MinZoomFactor", MinZoomStep),
                            new PropertyEntry ("Appearance", "AllowTableCorner", AllowTableCorner),
                            new PropertyEntry ("Appearance", "View", this.View),
                            new PropertyEntry ("Appearance", "GroupBarInfo", GroupBarInfo, true),
                            new PropertyEntry ("Appearance", "GroupBarBackColor", GroupBarBackColor),
                            new PropertyEntry ("Appearance", "GroupBarVisible", GroupBarVisible),
                            new PropertyEntry ("Appearance", "DisplayZero", DisplayZero),
                            new PropertyEntry ("Appearance", "VisualStyles", VisualStyles),
                            new PropertyEntry ("Appearance", "RangeGroupBackgroundColor", RangeGroupBackgroundColor),
                            new PropertyEntry ("Appearance", "RangeGroupButtonStyle", RangeGroupButtonStyle),
                            new PropertyEntry ("Appearance", "NullBackColor", NullBackColor),
                            new PropertyEntry ("Appearance", "NullForeColor", NullForeColor),
                            new PropertyEntry ("Appearance", "NullFont", NullFont),
                            new PropertyEntry ("Appearance", "LockFont", LockFont),
                            new PropertyEntry ("Appearance", "SelectionFont", SelectionFont),
                            new PropertyEntry ("Behavior", "AutoUpdateNotes", AutoUpdateNotes),
                            new PropertyEntry ("Behavior", "DataAutoCellTypes", DataAutoCellTypes),
                            new PropertyEntry ("Behavior", "DataAutoHeadings", DataAutoHeadings),
                            new PropertyEntry ("Behavior", "DataAutoSizeColumns", DataAutoSizeColumns),
                            new PropertyEntry ("Behavior", "DataAllowAddNew", DataAllowAddNew),
                            new PropertyEntry ("Behavior", "OperationMode", this.OperationMode),
                            new PropertyEntry ("Behavior", "Protect", Protect),
                            new PropertyEntry ("Behavior", "RestrictColumns", RestrictColumns),
                            new PropertyEntry ("Behavior", "RestrictRows", RestrictRows),
                            new PropertyEntry ("Behavior", "SelectionPolicy", SelectionPolicy),
                            new PropertyEntry ("Behavior", "SelectionUnit", SelectionUnit),
                            new PropertyEntry ("Behavior", "Visible", Visible),
                            new PropertyEntry ("Behavior", "AllowNoteEdit", AllowNoteEdit),
                            new PropertyEntry ("Behavior", "AllowGroup", AllowGroup),
                            new PropertyEntry ("Behavior", "GroupMaximumLevel", GroupMaximumLevel),
                            new PropertyEntry ("Behavior", "Expandable", Expandable),
                            new PropertyEntry ("Behavior", "AutoSortFrozenRows", AutoSortFrozenRows),
                            new PropertyEntry ("Behavior", "AutoSortTrailingFrozenRows", AutoSortTrailingFrozenRows),
                            new PropertyEntry ("Appearance", "GroupFooterVisible", GroupFooterVisible),
                            new PropertyEntry ("Behavior", "GroupingPolicy", GroupingPolicy),
                            new PropertyEntry ("Layout", "ColumnCount", ColumnCount),
                            new PropertyEntry ("Layout", "RowCount", RowCount),
                            new PropertyEntry ("Layout", "FrozenRowCount", FrozenRowCount),
                            new PropertyEntry ("Layout", "FrozenColumnCount", FrozenColumnCount),
                            new PropertyEntry ("Layout", "AutoFilterMode", this.AutoFilterMode),
                            new PropertyEntry ("Layout", "EnhancedFilterSortingMode", this.EnhancedFilterSortingMode, false),
                            new PropertyEntry ("Layout", "FrozenTrailingRowCount", FrozenTrailingRowCount),
                            new PropertyEntry ("Layout", "FrozenTrailingColumnCount", FrozenTrailingColumnCount),
                            new PropertyEntry ("Layout", "ActiveColumnIndex", ActiveColumnIndex),
                            new PropertyEntry ("Layout", "ActiveRowIndex", ActiveRowIndex),
                            new PropertyEntry ("Layout", "GroupBarHeight", GroupBarHeight),
                            new PropertyEntry ("Layout", "GroupVerticalIndent", GroupVerticalIndent),
                            new PropertyEntry ("Appearance", "ScrollingContentInfo", ScrollingContentInfo, true),
                            new PropertyEntry ("Appearance", "PreviewRowInfo", PreviewRowInfo, true),
                            new PropertyEntry ("Appearance", "ShowRowSelector", this.ShowRowSelector, false),
                            new PropertyEntry ("Appearance", "RowHeaderSelectorIndex", this.RowHeaderSelectorIndex, false),
                            new PropertyEntry ("Appearance", "BackgroundImage", this.BackgroundImage, false),
                            new PropertyEntry ("Appearance", "BackgroundImageLayout", this.BackgroundImageLayout, false),
                            new PropertyEntry ("Appearance", "ShowEditingRowSelector", this.ShowEditingRowSelector, false),
                            new PropertyEntry ("Appearance", "EnableDiagonalLine", this.EnableDiagonalLine),
                            new PropertyEntry ("Appearance", "AutoSortEnhancedContextMenu", this.AutoSortEnhancedContextMenu),
                            new PropertyEntry ("Appearance", "AutoSortEnhancedMode", this.AutoSortEnhancedMode),
                            new PropertyEntry ("Appearance", "FrozenTrailingStickToEdge", this.frozenTrailingStickToEdge),
                            };
        }

        /// <summary>Updates the property array.</summary>
        /// <include file='CodeDoc/SheetView.xml' path='/Spread/SheetView/UpdatePropArray[@name="UpdatePropArray"]/*' />
        protected internal void UpdatePropArray(string propertyName, object propertyToUpdate) {
            // Until Models exists the snapshot is not maintained, so updates made before then are
            // ignored.
            if (Models == null) return;
            // With no snapshot yet, the whole array is built from current property values and the
            // passed value is not applied separately.
            if (propertySlots == null) {
                InitPropArray();
                return;
            }
            // Linear search by label. Only the first entry with a matching label is replaced, and
            // a label with no entry is silently ignored.
            int element = propertySlots.GetLength(0);
            for (int i = 0; i < element; i++) {
                if (propertySlots[i].Label.Equals(propertyName)) {
                    // The key is carried over and the optional flag is not passed, so the new
                    // entry is built with the three-argument constructor.
                    propertySlots[i] = new PropertyEntry(propertySlots[i].Key, propertySlots[i].Label, propertyToUpdate);
                    break;
                }
            }
        }


        /// <summary>
        /// Writes sections in this order: Settings, Styles, Presentation, Drawing, Data.
        /// Presentation is rendered first into a memory buffer because doing so fills styleTable
        /// with the styles it uses. Those styles are merged with NamedStyles and written as the
        /// Styles section before the buffered Presentation is copied to aWriter.
        /// </summary>
        bool ISerializeSupport3.Serialize3(XmlTextWriter aWriter) {

            // Serialize Settings.
            Serializer.SerializeSettings(this, "Settings", aWriter);

            // Serialize Presentation.
            MemoryStream ms = new MemoryStream();
            // A separate UTF-8 writer over the memory stream keeps the Presentation output out of
            // aWriter until the Styles section has been written.
            XmlTextWriter xmlText = new XmlTextWriter(ms, System.Text.Encoding.UTF8);            
            SortedList<StyleInfo, NamedStyle> styleTable = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());
            // The name table built from NamedStyles lets the presentation writer refer to existing
            // style names, while styleTable, ordered by StyleInfoComparer, collects the styles it
            // needs.
            Serializer.SerializePresentation(this, "Presentation", xmlText, SparklineHelper.CreateStyleNameTable (NamedStyles), styleTable);

            // Serialize Styles   
            NamedStyleCollection styles = SparklineHelper.MergeNamedStyles(styleTable, NamedStyles);
            // The Styles section is omitted when the merge yields null or an empty collection.
            if (styles != null && styles.Count > 0) {
                Serializer.SerializeStyles2(this, "Styles", aWriter, styles);
            }

            // Appends the buffered Presentation output after Styles, keeping the section order.
            SparklineHelper.CopyStream(xmlText, aWriter);

            // Serialize Drawing
            Serializer.SerializeDrawing(this, "Drawing", aWriter);

            // Serialize data.
            Serializer.SerializeData(this, "Data", aWriter);
            return true;
        }

        /// <summary>
        /// Older layout: Settings, then Styles only when the sheet has at least one named style,
        /// then Presentation, Drawing and Data, all written directly with no buffering.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter aWriter) {

            // Serialize Settings.
            Serializer.SerializeSettings(this, "Settings", aWriter);

            // Serialize Styles   
            if (NamedStyles != null && NamedStyles.Count > 0) {
                // Here Styles is written before Presentation, and Presentation then writes
                // directly to aWriter.
                Serializer.SerializeStyles(this, "Styles", aWriter);
            }

            // Serialize Presentation.
            Serializer.SerializePresentation(this, "Presentation", aWriter);

            // Serialize Drawing
            Serializer.SerializeDrawing(this, "Drawing", aWriter);

            // Serialize data.
            Serializer.SerializeData(this, "Data", aWriter);
            return true;
        }

        /// <summary>
        /// Rebinds the drawing shapes to the current shape selection model. Nothing happens when
        /// the sheet has no owner control or no drawing shapes.
        /// </summary>
        internal void RefreshSelectionModel() {
            RalraNo spread = GetFirstOwnerSpread();
            if (spread == null) {
                return;
            }

            // drawingShapes is optional, so the check avoids a call on a sheet without shapes.
            if (drawingShapes != null) {
                drawingShapes.SetSelectionModel(shapeSelectionModel);
            }
        }

        /// <summary>
        /// Re-parses sparkline formulas against the owner control. Nothing happens without an owner
        /// or without a sparkline container.
        /// </summary>
        internal void ReloadFormulas() {
            RalraNo spread = GetFirstOwnerSpread();
            if (spread == null) {
                return;
            }

            if (sparklineContainer != null) {
                // In design mode, formulas are reloaded with R1C1 reference style, and the
                // previous style is restored afterwards.
                ReferenceStyle old = ReferenceStyle;
                if (DesignMode) {
                    ReferenceStyle = ReferenceStyle.R1C1;
                }

                // A container that can reload itself does so; otherwise each sparkline group that
                // supports cell ranges is reloaded individually against this sheet.
                if (sparklineContainer is IReloadableFormula) {
                    ((IReloadableFormula)sparklineContainer).ReloadFormula();
                } else {
                    // This cast requires a container that does not implement IReloadableFormula to
                    // be enumerable as sparkline groups.
                    foreach (ISparklineGroup sg in (IEnumerable<ISparklineGroup>)sparklineContainer) {
                        if (sg is ISheetCellRangeSupport) {
                            ((ISheetCellRangeSupport)sg).ReLoadFormula(spread, this);
                        }
                    }
                }
                // Restores the reference style saved before the reload.
                if (DesignMode) {
                    ReferenceStyle = old;
                }
            }            
        }

        /// <summary>
        /// Writes the Settings content: sheet name, tab color, frozen line color and thickness,
        /// title and print info, then a Categories element. Inside Categories are one element per
        /// run of same-category properties and an optional Miscellaneous element holding Tag. After
        /// Categories come the selection model, per-column auto-sort flags and the row filter.
        /// </summary>
        bool ISerializeSettings.Serialize (XmlTextWriter xmlWriter) {
            Int32 propCount;
            string categoryName = null;
            // The snapshot is rebuilt every time so the written values reflect current state. It
            // is also what makes propertySlots[0] below valid.
            InitPropArray();
            propCount = propertySlots.GetLength(0);

            // Serialize SheetName.
            if (SheetName != null && SheetName.Length > 0) {
                Serializer.SerializeString(SheetName, "SheetName", xmlWriter);
            }

            // Serialize TabColor.
            if (!((GrapeCity.Spreadsheet.Worksheet)this.worksheet).TabColor.IsNoDefinedColor()) {
                // The tab color is written only when it is defined, and it is converted to a
                // drawing color against the workbook.
                Serializer.SerializeColor(((GrapeCity.Spreadsheet.Worksheet)this.worksheet).TabColor.ToDrawingColor((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook), "tabColor", xmlWriter);
            }

            // Serialize FrozenLine.
            if (!((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineColor.IsNoDefinedColor()) {
                Serializer.SerializeColor(((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineColor.ToDrawingColor((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook), "frozenLineColor", xmlWriter);
            }
            // A thickness of 1 is treated as the default and omitted; other values are written
            // with the invariant culture.
            if (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineThickness != 1) {
                xmlWriter.WriteElementString("frozenLineThickness", ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineThickness.ToString(CultureInfo.InvariantCulture));
            }            

            // Serialize TitleInfo.
            Serializer.SerializeObject(TitleData, "TitleInfo", xmlWriter, Assembly.GetExecutingAssembly());

            // Serialize PrintInfo.
            if (ShouldSerializePrintInfo()) {
                // PrintInfo is wrapped in its own element and delegates to its ISerializeSupport
                // implementation.
                xmlWriter.WriteStartElement("PrintInfo");
                ((ISerializeSupport)PrintInfo).Serialize(xmlWriter);
                xmlWriter.WriteEndElement();
            }

            // Serialize categories.
            xmlWriter.WriteStartElement("Categories");

            // Start first Category.
            categoryName = propertySlots[0].Key;
            // Opens the first category, using the key of the first entry in the snapshot.
            xmlWriter.WriteStartElement(categoryName);

            // Process all properties.
            for (Int32 i = 0; i < propCount; i++) {
                // A change of key closes the current category element and opens the next, so
                // categories follow the array order.
                if (!propertySlots[i].Key.Equals(categoryName)) {
                    // Moves to another category. Close the last and begin another. 
                    xmlWriter.WriteEndElement();
                    categoryName = propertySlots[i].Key;
                    xmlWriter.WriteStartElement(categoryName);
                }
                // Entries with the flag set are written through WriteSerializedProperty. Fonts are
                // always written; images only when they differ from the default; other values only
                // when they differ from the default, except Protect, which is always written.
                // Non-default strings use SerializeString and other values use SerializeProperty's
                // text.
                if (propertySlots[i].IsSet) {
                    // Process non-single properties.
                    WriteSerializedProperty(xmlWriter, propertySlots[i].Label, propertySlots[i].Value);
                } else {
                    // Process single properties.
                    if (propertySlots[i].Value is Font) {
                        Serializer.SerializeFont((Font)propertySlots[i].Value, propertySlots[i].Label, (XmlWriter)xmlWriter);
                    } else if (propertySlots[i].Value is Image) {
                        if (!Serializer.IsDefaultValue(this, propertySlots[i].Label, propertySlots[i].Value)) {
                            Serializer.SerializeImage((Image)propertySlots[i].Value, propertySlots[i].Label, xmlWriter);
                        }
                    } else if (propertySlots[i].Label == "Protect" || !Serializer.IsDefaultValue(this, propertySlots[i].Label, propertySlots[i].Value)) {
                        if (propertySlots[i].Value is string) {
                            Serializer.SerializeString((string)propertySlots[i].Value, propertySlots[i].Label, xmlWriter);
                        } else {
                            xmlWriter.WriteElementString(propertySlots[i].Label, SerializeProperty(propertySlots[i].Value));
                        }
                    }
                }
            }

            // Close last category.
            xmlWriter.WriteEndElement();

            // The Miscellaneous element is opened lazily on the first item that needs it, so no
            // empty element is written when Tag cannot be serialized.
            bool isMiscellaneousWrite = false;
            // Set Tag
            if (Serializer.CanSerializeObject(Tag)) {
                if (!isMiscellaneousWrite) {
                    xmlWriter.WriteStartElement("Miscellaneous");
                    isMiscellaneousWrite = true;
                }
                Serializer.SerializeObject(Tag, "Tag", xmlWriter, Assembly.GetExecutingAssembly());
            }

            if (isMiscellaneousWrite) {
                // Closes Miscellaneous. The next end element closes Categories, so Miscellaneous
                // sits inside Categories.
                xmlWriter.WriteEndElement();
            }

            // Close end tag.
            xmlWriter.WriteEndElement();

            
            // Written after Categories has been closed, as a sibling section.
            if (SelectionModel != null) {                
                Serializer.SerializeObject(SelectionModel, "SelectionModel", xmlWriter, Assembly.GetExecutingAssembly());
            }

            // Only non-default columns are written. For example, column 3 with auto-sort allowed
            // and the indicator shown becomes a Column element with index "3" and allowAutoSort
            // "true", while a column with both defaults produces nothing.
            if (InternalShouldSerializeAutoSortColumns()) {
#pragma warning disable DE0009
                xmlWriter.WriteStartElement("AutoSortColumns");
                for (int i = 0; i < ColumnCount; i++) {
                    // A value that is not a bool, including null, counts as auto-sort not allowed.
                    Object vv = AllowAutoSort2[i];
                    bool allowAutosort;
                    if (vv is bool) {
                        allowAutosort = (bool)vv;
                    }
                    else {
                        allowAutosort = false;
                    }
                    // A value that is not a bool counts as indicator shown, so only an explicit
                    // false writes showSortIndicator.
                    vv = ShowIndicator2[i];
                    bool showIndicator;
                    if (vv is bool) {
                        showIndicator = (bool)vv;
                    }
                    else {
                        showIndicator = true;
                    }
                    // A Column element is written only if at least one attribute differs from its
                    // default.
                    if (allowAutosort || !showIndicator) {
                        xmlWriter.WriteStartElement("Column");
                        // The index uses the invariant culture so the XML does not depend on the
                        // current locale.
                        xmlWriter.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                        if (allowAutosort) {
                            xmlWriter.WriteAttributeString("allowAutoSort", "true");
                        }
                        if (!showIndicator) {
                            xmlWriter.WriteAttributeString("showSortIndicator", "false");
                        }
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
#pragma warning restore DE0009
            }

            // The row filter writes itself last, and only when the sheet has one.
            if (HasRowFilter()) {
                rowFilter.Serialize(xmlWriter);
            }

            return true;
        }

        /// <summary>
        /// The caller passes the styles to write through tag. A null tag, or one that is not a
        /// NamedStyleCollection, skips the NamedStyles element, but sparklines are still written.
        /// </summary>
        bool ISerializeStyles2.Serialize2(XmlTextWriter aWriter, Object tag) {
            NamedStyleCollection col = tag as NamedStyleCollection;

            // Serializes NamedStyleCollection.
            if (col != null) {
                Serializer.SerializeObject(col, "NamedStyles", aWriter, Assembly.GetExecutingAssembly());
            }
            // serialize sparkline
            if (sparklineContainer != null && !sparklineContainer.IsEmpty) {
                // Sparklines are written only when the container exists and is not empty.
                Serializer.SerializeObject(sparklineContainer, "Sparklines", aWriter);
            }
            return true;
        }

        /// <summary>
        /// Same output as Serialize2, but it writes the sheet's own NamedStyles instead of a
        /// collection passed in by the caller.
        /// </summary>
        bool ISerializeStyles.Serialize(XmlTextWriter aWriter) {

            // Serializes NamedStyleCollection.
            NamedStyleCollection col = NamedStyles;
            // A null collection is skipped, while an empty one is still written as a NamedStyles
            // element.
            if (col != null) {
                Serializer.SerializeObject((object)col, "NamedStyles", aWriter, Assembly.GetExecutingAssembly());
            }

            // serialize sparkline
            if (sparklineContainer != null && !(sparklineContainer.IsEmpty)) {
                // Sparklines are written only when the container exists and is not empty.
                Serializer.SerializeObject(sparklineContainer, "Sparklines", aWriter);
            }
            return true;
        }
    }
}
