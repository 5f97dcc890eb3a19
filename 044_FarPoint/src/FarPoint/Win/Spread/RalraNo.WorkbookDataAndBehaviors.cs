/*
 * Stores the workbook as an Excel stream for designer serialization, switches the control between
 * legacy and newer behavior modes, and exposes several events. The Style bit of LegacyBehaviors is
 * read in many places: it decides whether WorkbookData is written, which border mode counts as
 * enhanced, which style compositors and cell renderer are installed, and which properties the
 * property grid hides. DesignerBehaviors decides which sheet is active and which tab is scrolled
 * into view, and FilterProperties uses it to hide layout and identity properties. LegacyBehaviors
 * reapplies the property defaults, the protection state and the per-sheet behaviors in one pass,
 * then resets the layout. The events share one add/remove pattern, and small internal helpers
 * raise them or ask handlers for values.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UX;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSupport3, ISerializeSettings, ISerializeStyles, ISerializeStyles2, ISerializePresentation, ISerializePresentation2, ISerializeData, IInternalCommunication,
        System.ComponentModel.ISupportInitialize, ISerializeDrawing, ICustomTypeDescriptor, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer
    {
        /// <summary>
        /// Raw flag value passed to SaveExcel by the WorkbookData getter; it is built from an
        /// integer with an unchecked cast, so it is kept as one named constant.
        /// </summary>
        private const ExcelSaveFlags WorkbookDataSaveFlags = unchecked((ExcelSaveFlags)(int)0xC0000010);
        /// <summary>
        /// Raw flag value passed to OpenExcel by the WorkbookData setter when it reads a stream or
        /// byte array back into the workbook.
        /// </summary>
        private const ExcelOpenFlags WorkbookDataOpenFlags = (ExcelOpenFlags)0x40000000;
        /// <summary>
        /// Behavior bit that the LegacyBehaviors setter adds to or removes from the workbook set's
        /// DefaultBehaviors to follow the KeepFormulaOnSetValue flag.
        /// </summary>
        private const GrapeCity.Spreadsheet.Behaviors KeepFormulaBehavior = (GrapeCity.Spreadsheet.Behaviors)2L;

        #region Workbook Data
        /// <summary>
        /// Round-trips the whole workbook as Excel data: the getter saves it into a new stream and
        /// the setter opens a Stream or byte array. It is hidden from the property grid and from
        /// IntelliSense.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object WorkbookData
        {
            get
            {
                // Nothing is produced while _ch is set, or while ShouldSerializeAsResource is
                // false. With the default LegacyBehaviors and no link sources, for example, the
                // getter returns null.
                if (_ch || !ShouldSerializeAsResource())
                {
                    return null;
                }

                // The stream itself is returned and is not rewound here. The setter seeks any
                // Stream back to the start, so a value taken from this getter can be assigned
                // straight back.
                ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
                // If SaveExcel reports failure, the partly written stream is dropped and the
                // caller gets null.
                if (SaveExcel(chunkedMemoryStream, WorkbookDataSaveFlags))
                {
                    return chunkedMemoryStream;
                }

                return null;
            }
            set
            {
                // Uses the same gate as the getter. When resource serialization does not apply,
                // the incoming value is ignored and the workbook is left unchanged.
                if (!ShouldSerializeAsResource())
                {
                    return;
                }

                Stream stream;
                // A Stream is reused and rewound, so it must support seeking. A byte array is
                // wrapped in a MemoryStream. Any other value, including null, leaves stream null.
                if (value is Stream stream2)
                {
                    stream = stream2;
                    stream.Seek(0L, SeekOrigin.Begin);
                }
                else
                {
                    stream = value is byte[] buffer ? new MemoryStream(buffer) : null;
                }

                // A value of an unsupported type and a failed OpenExcel both end in the same
                // m_an(false) call.
                if (stream != null)
                {
                    if (!OpenExcel(stream, WorkbookDataOpenFlags))
                    {
                        m_an(false);
                    }
                }
                else
                {
                    m_an(false);
                }
            }
        }

        /// <summary>
        /// Uses the ShouldSerialize naming pattern that designer serialization looks for.
        /// WorkbookData is written only while SerializingWorkbookData is set and
        /// ShouldSerializeAsResource also returns true.
        /// </summary>
        private bool ShouldSerializeWorkbookData()
        {
            if (SerializingWorkbookData)
            {
                return ShouldSerializeAsResource();
            }

            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SerializingWorkbookData
        {
            get
            {
                return _lb;
            }
            set
            {
                _lb = value;
            }
        }

        /// <summary>
        /// True when the Style bit is cleared from LegacyBehaviors, or when the workbook has at
        /// least one link source. For example, LegacyBehaviors.All with no links gives false, and
        /// removing Style gives true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeAsResource()
        {
            if ((LegacyBehaviors & LegacyBehaviors.Style) == 0 || AsWorkbook().LinkSources.Length != 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// "Contains" here means the active view reports the sheet as visible. It does not check
        /// whether the sheet belongs to the Sheets collection.
        /// </summary>
        internal bool ContainsSheet(SheetView sheet)
        {
            return ActiveView.IsSheetVisible(sheet);
        }

        /// <summary>
        /// Gets or sets the designer behaviors of the Spread.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignerBehaviors DesignerBehaviors
        {
            // The getter returns the stored flags. The setter re-validates the active sheet and
            // the tab position, then resets layouts and refreshes state.
            get
            {
                return _lc;
            }
            set
            {
                // The active sheet is captured before the new flags are stored, so the code
                // further down can tell whether the change moved the active sheet.
                SheetView activeSheet = ActiveSheet;
                // The XOR holds only the bits that changed. It is used later to skip the final
                // refresh when ShowHiddenSheets is the only bit that flipped.
                DesignerBehaviors designerBehaviors = _lc ^ value;
                // Records whether drag fill was allowed before. dragFillDisabled becomes true only
                // when it goes from allowed to not allowed, and it is then passed to
                // ResetAllLayouts.
                bool flag = (_lc & DesignerBehaviors.AllowDragFill) != 0;
                _lc = value;
                bool dragFillDisabled = false;
                if (flag && (_lc & DesignerBehaviors.AllowDragFill) == 0)
                {
                    dragFillDisabled = true;
                }

                SheetView activeSheet2 = ActiveSheet;
                // When hidden sheets are shown, a LeftTab value past the active sheet index is
                // pulled back to that index, so the active tab does not end up scrolled off to the
                // left.
                if ((_lc & DesignerBehaviors.ShowHiddenSheets) != 0)
                {
                    if (activeSheet2 != null && ActiveView2.LeftTab > ActiveSheetIndex)
                    {
                        ActiveView2.LeftTab = ActiveSheetIndex;
                    }
                }
                else if (HasDesignerBehavior)
                {
                    // In Designer mode with no active sheet (-1), the first visible sheet found
                    // searching forward from index 0 is chosen instead.
                    int num = ActiveSheetIndex;
                    if (num == -1)
                    {
                        SheetView sheetView = _ad.FindVisibleSheetViewForward(0);
                        if (sheetView != null)
                        {
                            num = _ad.Sheets.IndexOf(sheetView);
                        }
                    }

                    // The active index is assigned only when it differs from the workbook's
                    // current index, so an unchanged sheet does not trigger a redundant change.
                    if (num != -1 && ((GrapeCity.Spreadsheet.Workbook)_aa).ActiveSheetIndex != num)
                    {
                        _ad.ActiveSheetIndex = num;
                    }

                    // A negative index here means no visible sheet exists at all, so both scroll
                    // bars are updated with false.
                    if (num < 0)
                    {
                        _ad.UpdateHorizontalScrollBars(false);
                        _ad.UpdateVerticalScrollBars(false);
                    }
                }

                // The status bar visibility is recalculated only while DesignMode is set.
                if (HasDesignModeBehavior)
                {
                    UpdateStatusBarVisibility();
                }

                // Layouts are always reset, whichever flags changed, and the drag-fill transition
                // computed above is passed along.
                _ad.ResetAllLayouts(dragFillDisabled);
                // If the active sheet changed, m_ba is called on the name box when it exists, and
                // the method then falls through to m_nr.
                if (activeSheet != activeSheet2)
                {
                    ActiveView2.NameTextBox?.m_ba();
                }
                else if (designerBehaviors == DesignerBehaviors.ShowHiddenSheets)
                {
                    // Toggling only ShowHiddenSheets without moving the active sheet returns here
                    // and skips the m_nr call.
                    return;
                }

                m_nr(default(GrapeCity.Spreadsheet.UI.StateType));
            }
        }

        /// <summary>
        /// True when the DesignMode flag is set in DesignerBehaviors.
        /// </summary>
        internal bool HasDesignModeBehavior => (DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0;

        /// <summary>
        /// True when the Designer flag is set in DesignerBehaviors.
        /// </summary>
        internal bool HasDesignerBehavior => (DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.Designer) != 0;

        /// <summary>
        /// Gets or sets the legacy behaviors of the Spread.
        /// </summary>
        [DefaultValue(LegacyBehaviors.All)]
        [Category("Behavior")]
        [FpDescription("RalraNo.LegacyBehaviors")]
        [Editor(typeof(LegacyBehaviorsEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LegacyBehaviors LegacyBehaviors
        {
            get
            {
                return _la;
            }
            set
            {
                // Assigning the current value does nothing. Any real change clears the undo
                // history before anything else, so no undo step spans the switch.
                if (_la == value)
                {
                    return;
                }

                UndoManager.ClearHistory();
                _la = value;
                WorkbookSet workbookSet = ((WorkbookBase)Workbook).WorkbookSet;
                // The KeepFormula default is changed only when the workbook set holds exactly one
                // workbook, so a set shared with other workbooks keeps its defaults. The statement
                // after this block makes evaluation Excel compatible exactly when the
                // CalculationEngine bit is cleared.
                if (workbookSet.Workbooks.Count == 1)
                {
                    if ((value & LegacyBehaviors.KeepFormulaOnSetValue) != 0)
                    {
                        workbookSet.DefaultBehaviors |= KeepFormulaBehavior;
                    }
                    else
                    {
                        workbookSet.DefaultBehaviors &= ~KeepFormulaBehavior;
                    }
                }

                ((SpreadWinEvaluationContext)(object)workbookSet.CalculationEngine.EvaluationContext).IsExcelCompatible = (value & LegacyBehaviors.CalculationEngine) == 0;
                CustomSpreadStyles val = (CustomSpreadStyles)(object)((GrapeCity.Spreadsheet.Workbook)Workbook).Styles;
                // flag is true in the newer style mode, when the Style bit is cleared. That mode
                // removes the low-layer table compositor, rejects compositors and renders the data
                // area with UniversalCellType. Legacy mode installs BelowLayerTableCompositor,
                // injects compositors, resets the default font and renders with a new
                // GeneralCellType.
                bool flag = (value & LegacyBehaviors.Style) == 0;
                if (flag)
                {
                    val.AddLowLayerTableCompositor(null);
                    val.RejectCompositors();
                    if (skin is DefaultSpreadSkin defaultSpreadSkin)
                    {
                        defaultSpreadSkin.DataAreaRenderer = UniversalCellType.Instance;
                    }
                }
                else
                {
                    val.AddLowLayerTableCompositor(new BelowLayerTableCompositor());
                    val.InjectCompositors();
                    ((SpreadWorkbook)Workbook).SetDefaultSpreadFont(null);
                    if (skin is DefaultSpreadSkin defaultSpreadSkin2)
                    {
                        defaultSpreadSkin2.DataAreaRenderer = new GeneralCellType();
                    }
                }

                // flag2 follows the PropertyDefaults bit and flag3 follows the Protect bit. Both
                // are passed on to each sheet below.
                bool flag2 = (value & LegacyBehaviors.PropertyDefaults) != 0;
                bool flag3 = (value & LegacyBehaviors.Protect) != 0;
                ApplyPropertyDefaults(flag2);
                // Under legacy protection the Normal style's Locked value is taken from
                // BaseStyleInfo.LOCKED_INITVALUE; otherwise it is set to true.
                if (flag3)
                {
                    AsWorkbook().Styles[GrapeCity.Spreadsheet.BuiltInStyle.Normal].Locked = BaseStyleInfo.LOCKED_INITVALUE;
                }
                else
                {
                    AsWorkbook().Styles[GrapeCity.Spreadsheet.BuiltInStyle.Normal].Locked = true;
                }

                // Every sheet gets its protection state first and its legacy behaviors second, and
                // both use the new value.
                foreach (SheetView item in Sheets)
                {
                    item.ApplyProtectionState(flag2, flag, flag3, 0);
                    item.ApplyLegacyBehaviors(value, true);
                }

                ((GrapeCity.Spreadsheet.Workbook)_aa).CompatibleFeatures.LegacyProtect = (value & LegacyBehaviors.Protect) != 0;
                ((GrapeCity.Spreadsheet.Workbook)_aa).CompatibleFeatures.AutoRowHeight = (value & LegacyBehaviors.AutoRowHeight) != 0;
                // The layout is reset last, after the workbook's compatibility features have been
                // set from the Protect and AutoRowHeight bits.
                _ad.ResetLayout();
            }
        }

        /// <summary>
        /// True only in the newer style mode with BorderCollapse set to Enhanced. When the Style
        /// bit is set it returns false whatever BorderCollapse holds.
        /// </summary>
        internal bool UsesEnhancedBorderCollapse()
        {
            if ((LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                return BorderCollapse == BorderCollapse.Enhanced;
            }

            return false;
        }

        /// <summary>
        /// Reads the ExcelCompatibleKeyboardShortcuts flag of FeatureSet.
        /// </summary>
        internal bool UsesExcelKeyboardShortcuts => FeatureSet.ExcelCompatibleKeyboardShortcuts;

        internal bool IsPdfExport
        {
            // Returns FeatureSet.ExcelCompatiblePrinting.
            get
            {
                return FeatureSet.ExcelCompatiblePrinting;
            }
        }

        /// <summary>
        /// Legacy defaults turn off drag fill, sheet moves, user formulas, drag and drop and edit
        /// overflow; the other branch turns them all on. Input maps are reapplied unless
        /// applyInputMaps is false, and the LegacyBehaviors setter always passes true.
        /// </summary>
        private void ApplyPropertyDefaults(bool useLegacyDefaults, bool applyInputMaps = true)
        {
            if (useLegacyDefaults)
            {
                AllowDragFill = false;
                AllowSheetMove = false;
                AllowUserFormulas = false;
                BorderCollapse = BorderCollapse.Separate;
                ResizeZeroIndicator = ResizeZeroIndicator.Default;
                TabStripPolicy = TabStripPolicy.AsNeeded;
                AllowDragDrop = false;
                AllowEditOverflow = false;
            }
            else
            {
                AllowDragFill = true;
                AllowSheetMove = true;
                AllowUserFormulas = true;
                // Only Separate is upgraded to Collapse. A BorderCollapse of Enhanced or Collapse
                // is kept as it is, so switching to the newer defaults does not undo that choice.
                if (BorderCollapse == BorderCollapse.Separate)
                {
                    BorderCollapse = BorderCollapse.Collapse;
                }

                ResizeZeroIndicator = ResizeZeroIndicator.Enhanced;
                TabStripPolicy = TabStripPolicy.Always;
                AllowDragDrop = true;
                AllowEditOverflow = true;
            }

            if (applyInputMaps)
            {
                _ad.ApplyInputMaps(useLegacyDefaults);
            }
        }

        #region ICustomTypeDescriptor Members
        /// <summary>
        /// Each ICustomTypeDescriptor member forwards to TypeDescriptor with noCustomTypeDesc set
        /// to true. This keeps TypeDescriptor from calling back into these members and looping.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, noCustomTypeDesc: true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, noCustomTypeDesc: true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, noCustomTypeDesc: true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, noCustomTypeDesc: true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, noCustomTypeDesc: true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, noCustomTypeDesc: true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, noCustomTypeDesc: true);
        }

        /// <summary>
        /// Both GetProperties overloads pass their result through FilterProperties, so the property
        /// grid sees the mode-dependent list.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return FilterProperties(TypeDescriptor.GetProperties(this, noCustomTypeDesc: true));
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return FilterProperties(TypeDescriptor.GetProperties(this, attributes, noCustomTypeDesc: true));
        }

        /// <summary>
        /// This control owns every property descriptor, including any left after filtering.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
        #region Designer support
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public bool CodeDomDeserializing
        {
            get
            {
                // Plain flag kept in _ld. FilterProperties reads it to hide extra properties
                // during CodeDom deserialization.
                return _ld;
            }
            set
            {
                _ld = value;
            }
        }
        #endregion

        private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection properties)
        {
            // The collection is returned unchanged unless the newer style mode is active or the
            // Designer flag is set.
            bool flag = (LegacyBehaviors & LegacyBehaviors.Style) == 0;
            if (flag || HasDesignerBehavior)
            {
                // The descriptors are copied into a new, writable collection before any Remove,
                // because a collection from TypeDescriptor can be read-only.
                PropertyDescriptor[] array = new PropertyDescriptor[properties.Count];
                int num = 0;
                foreach (PropertyDescriptor item in properties)
                {
                    array[num++] = item;
                }

                properties = new PropertyDescriptorCollection(array);
                // The newer style mode always hides NamedStyles. It also hides TabStrip, TitleInfo
                // and both scroll bars, but only while CodeDomDeserializing is true.
                if (flag)
                {
                    properties.Remove(properties["NamedStyles"]);
                    if (CodeDomDeserializing)
                    {
                        properties.Remove(properties["TabStrip"]);
                        properties.Remove(properties["TitleInfo"]);
                        properties.Remove(properties["HorizontalScrollBar"]);
                        properties.Remove(properties["VerticalScrollBar"]);
                    }
                }

                // Designer mode hides accessibility, layout, data-binding, identity and menu
                // properties from the list.
                if (HasDesignerBehavior)
                {
                    properties.Remove(properties["AccessibleDescription"]);
                    properties.Remove(properties["AccessibleName"]);
                    properties.Remove(properties["AccessibleRole"]);
                    properties.Remove(properties["AllowDrop"]);
                    properties.Remove(properties["Anchor"]);
                    properties.Remove(properties["AutoLaunchSpreadDesigner"]);
                    properties.Remove(properties["About"]);
                    properties.Remove(properties["ContextMenu"]);
                    properties.Remove(properties["CausesValidation"]);
                    properties.Remove(properties["DataMember"]);
                    properties.Remove(properties["DataSource"]);
                    properties.Remove(properties["Dock"]);
                    properties.Remove(properties["Enabled"]);
                    properties.Remove(properties["ForeColor"]);
                    properties.Remove(properties["Location"]);
                    properties.Remove(properties["MinimumSize"]);
                    properties.Remove(properties["MaximumSize"]);
                    properties.Remove(properties["Margin"]);
                    properties.Remove(properties["Name"]);
                    properties.Remove(properties["Padding"]);
                    properties.Remove(properties["Size"]);
                    properties.Remove(properties["TabIndex"]);
                    properties.Remove(properties["TabStop"]);
                    properties.Remove(properties["UseWaitCursor"]);
                    properties.Remove(properties["Visible"]);
                    properties.Remove(properties["ContextMenuStrip"]);
                }
            }

            return properties;
        }

        #region Public API methods
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyTableStyleTo(RalraNo targetSpread, string tableStyleName)
        {
            // Copies a named table style into the target control's workbook under the same name.
            // The loop walks element enum values 0 to 14, skips values 1 and 2, and copies only
            // the elements the source defines.
            RalraNoWorkbook book = Workbook;
            RalraNoWorkbook book2 = targetSpread.Workbook;
            GrapeCity.Spreadsheet.TableStyle tableStyle = ((GrapeCity.Spreadsheet.Workbook)book).TableStyles[tableStyleName] as GrapeCity.Spreadsheet.TableStyle;
            GrapeCity.Spreadsheet.TableStyle ts = ((GrapeCity.Spreadsheet.Workbook)book2).TableStyles.Add(tableStyleName) as GrapeCity.Spreadsheet.TableStyle;
            for (int index = 0; index <= 14; index++)
            {
                if (index == 1 || index == 2)
                {
                    continue;
                }

                GrapeCity.Spreadsheet.TableStyleElementType elementType = (GrapeCity.Spreadsheet.TableStyleElementType)index;
                if (tableStyle.IsDefined(elementType))
                {
                    CopyTableStyleElement(tableStyle, ts, elementType, book2);
                }
            }
        }

        private void CopyTableStyleElement(GrapeCity.Spreadsheet.TableStyle source, GrapeCity.Spreadsheet.TableStyle target, GrapeCity.Spreadsheet.TableStyleElementType elementType, RalraNoWorkbook targetBook)
        {
            GrapeCity.Spreadsheet.TableStyleElement tableStyleElement = source[elementType];
            GrapeCity.Spreadsheet.TableStyleElement tableStyleElement2 = target[elementType];
            GrapeCity.Spreadsheet.DifferentialFormat formatting = tableStyleElement.Formatting;
            GrapeCity.Spreadsheet.DifferentialFormat formatting2 = tableStyleElement2.Formatting;
            // Only element enum values 3 to 6 also copy StripeSize. Every copied element gets its
            // differential formatting, converted from this workbook to the target workbook.
            int elementIndex = (int)elementType;
            if (elementIndex >= 3 && elementIndex <= 6)
            {
                tableStyleElement2.StripeSize = tableStyleElement.StripeSize;
            }

            formatting2.CopyDxfFrom(formatting, (GrapeCity.Spreadsheet.Workbook)Workbook, (GrapeCity.Spreadsheet.Workbook)targetBook);
        }
        #endregion
        #region Protected API methods
        /// <summary>
        /// Empty hook that a subclass can override to react when rows change visibility. The base
        /// does nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnRowVisibilityChanged(SheetView sheetView, int row, int row2)
        {
        }

        /// <summary>
        /// Empty hook that a subclass can override to react after a range is auto-filtered. The
        /// base does nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnRangeAutoFiltered(SheetView sheetView, int row, int rowCount, int column, int columnCount)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool IsTabStripEditable()
        {
            // Returns the Editable value of _bo.
            return _bo.Editable;
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // A handler of the accessible-object query can supply the object. When it leaves the
            // value null, the base control's default is used.
            return QueryAccessibleObject(this) ?? base.CreateAccessibilityInstance();
        }

        internal AccessibleObject QueryAccessibleObject(Control control)
        {
            // The handler is called with a Value that starts as null, and whatever it leaves there
            // is returned. With no handler the result is null.
            if (_lk != null)
            {
                QueryAccessibleObjectValueEventArgs queryAccessibleObjectValueEventArgs = new QueryAccessibleObjectValueEventArgs(null);
                _lk(control, queryAccessibleObjectValueEventArgs);
                return queryAccessibleObjectValueEventArgs.Value;
            }

            return null;
        }
        #endregion

        internal FormulaTextBox.HighlightCollector FormulaEditor
        {
            get
            {
                // Created on first access and cached in _x. Later reads return the same instance.
                FormulaTextBox.HighlightCollector ax = _x;
                if (ax == null)
                {
                    return _x = new FormulaTextBox.HighlightCollector(this);
                }

                return ax;
            }
        }

        internal int ScaledLeft
        {
            get
            {
                // The padding is scaled and then truncated toward zero. For example, a left
                // padding of 5 at scale 1.5 gives 7.5, which becomes 7.
                float scale = ScaleFactor;
                return (int)(ShapePrinter.ContentPadding.Left * scale);
            }
        }

        internal int ScaledTop
        {
            get
            {
                // Same scaling as ScaledLeft, applied to the top padding.
                float scale = ScaleFactor;
                return (int)(ShapePrinter.ContentPadding.Top * scale);
            }
        }

        [FpDescription("RalraNo.CircularFormula")]
        public event CircularFormulaEventHandler CircularFormula
        {
            add
            {
                // Lock-free subscribe: read the field, combine, then compare-and-swap. If another
                // thread replaced the field in between, the loop retries with the newer value.
                CircularFormulaEventHandler circularFormulaRalraNoEventHandler = _le;
                CircularFormulaEventHandler circularFormulaRalraNoEventHandler2;
                do
                {
                    circularFormulaRalraNoEventHandler2 = circularFormulaRalraNoEventHandler;
                    CircularFormulaEventHandler value2 = (CircularFormulaEventHandler)Delegate.Combine(circularFormulaRalraNoEventHandler2, value);
                    circularFormulaRalraNoEventHandler = Interlocked.CompareExchange(ref _le, value2, circularFormulaRalraNoEventHandler2);
                }
                while (circularFormulaRalraNoEventHandler != circularFormulaRalraNoEventHandler2);
            }
            remove
            {
                // Lock-free unsubscribe uses the same compare-and-swap retry loop, with
                // Delegate.Remove in place of Combine.
                CircularFormulaEventHandler circularFormulaRalraNoEventHandler = _le;
                CircularFormulaEventHandler circularFormulaRalraNoEventHandler2;
                do
                {
                    circularFormulaRalraNoEventHandler2 = circularFormulaRalraNoEventHandler;
                    CircularFormulaEventHandler value2 = (CircularFormulaEventHandler)Delegate.Remove(circularFormulaRalraNoEventHandler2, value);
                    circularFormulaRalraNoEventHandler = Interlocked.CompareExchange(ref _le, value2, circularFormulaRalraNoEventHandler2);
                }
                while (circularFormulaRalraNoEventHandler != circularFormulaRalraNoEventHandler2);
            }
        }

        /// <summary>
        /// Protected virtual raiser, so a subclass can intercept or add to the event. It does
        /// nothing when there are no handlers.
        /// </summary>
        protected virtual void OnCircularFormulaRalraNo(CircularFormulaEventArgs e)
        {
            _le?.Invoke(this, e);
        }

        internal bool HasCircularFormulaHandlers
        {
            get
            {
                // Lets callers check for handlers before building event arguments.
                return _le != null;
            }
        }

        internal void RaiseCircularFormula(CircularFormulaEventArgs e)
        {
            // Internal callers raise the event through the virtual method, so a subclass override
            // still runs.
            OnCircularFormulaRalraNo(e);
        }

        private event CircularCellChangedEventHandler CircularCellChangedInternal
        {
            add
            {
                // Private backing event for CircularCellChanged, using the same compare-and-swap
                // subscription loop on _lf.
                CircularCellChangedEventHandler circularFormulaRalraNoEventHandler = _lf;
                CircularCellChangedEventHandler circularFormulaRalraNoEventHandler2;
                do
                {
                    circularFormulaRalraNoEventHandler2 = circularFormulaRalraNoEventHandler;
                    CircularCellChangedEventHandler value2 = (CircularCellChangedEventHandler)Delegate.Combine(circularFormulaRalraNoEventHandler2, value);
                    circularFormulaRalraNoEventHandler = Interlocked.CompareExchange(ref _lf, value2, circularFormulaRalraNoEventHandler2);
                }
                while (circularFormulaRalraNoEventHandler != circularFormulaRalraNoEventHandler2);
            }
            remove
            {
                CircularCellChangedEventHandler circularFormulaRalraNoEventHandler = _lf;
                CircularCellChangedEventHandler circularFormulaRalraNoEventHandler2;
                do
                {
                    circularFormulaRalraNoEventHandler2 = circularFormulaRalraNoEventHandler;
                    CircularCellChangedEventHandler value2 = (CircularCellChangedEventHandler)Delegate.Remove(circularFormulaRalraNoEventHandler2, value);
                    circularFormulaRalraNoEventHandler = Interlocked.CompareExchange(ref _lf, value2, circularFormulaRalraNoEventHandler2);
                }
                while (circularFormulaRalraNoEventHandler != circularFormulaRalraNoEventHandler2);
            }
        }

        [FpDescription("RalraNo.CircularCellChanged")]
        public event CircularCellChangedEventHandler CircularCellChanged
        {
            add
            {
                // Removing before adding means a delegate subscribed twice is still called only
                // once. The workbook set's behaviors are recalculated after every add and every
                // remove.
                CircularCellChangedInternal -= value;
                CircularCellChangedInternal += value;
                ((WorkbookBase)_aa).WorkbookSet.UpdateBehaviors();
            }
            remove
            {
                CircularCellChangedInternal -= value;
                ((WorkbookBase)_aa).WorkbookSet.UpdateBehaviors();
            }
        }

        [FpDescription("RalraNo.CombineCircularCellChangedEvents")]
        [DefaultValue(false)]
        public bool CombineCircularCellChangedEvents
        {
            get
            {
                // Plain flag kept in _lg. Nothing in this code reads it.
                return _lg;
            }
            set
            {
                _lg = value;
            }
        }

        internal bool HasCircularCellChangedHandlers()
        {
            // True when at least one CircularCellChanged handler is attached.
            return _lf != null;
        }

        internal void RaiseCircularCellChanged(GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, int row2, int column2, bool included)
        {
            // Raises the event for one cell pair, with a flag for whether it was included. With no
            // handlers nothing happens.
            _lf?.Invoke(this, new CircularCellChangedEventArgs(worksheet, row, column, row2, column2, included));
        }

        internal void RaiseCircularCellChangedReferences(GrapeCity.Spreadsheet.WorksheetReference[] includedReferences, GrapeCity.Spreadsheet.WorksheetReference[] excludedReferences)
        {
            // Raises the event once with arrays of included and excluded references.
            _lf?.Invoke(this, new CircularCellChangedEventArgs(includedReferences, excludedReferences));
        }

        [FpDescription("RalraNo.QueryRecentItems")]
        public event RecentItemsEventHandler<string> QueryRecentItems
        {
            add
            {
                // Same lock-free compare-and-swap subscription loop, this time on _lh.
                RecentItemsEventHandler<string> recentItemsEventHandler = _lh;
                RecentItemsEventHandler<string> recentItemsEventHandler2;
                do
                {
                    recentItemsEventHandler2 = recentItemsEventHandler;
                    RecentItemsEventHandler<string> value2 = (RecentItemsEventHandler<string>)Delegate.Combine(recentItemsEventHandler2, value);
                    recentItemsEventHandler = Interlocked.CompareExchange(ref _lh, value2, recentItemsEventHandler2);
                }
                while (recentItemsEventHandler != recentItemsEventHandler2);
            }
            remove
            {
                RecentItemsEventHandler<string> recentItemsEventHandler = _lh;
                RecentItemsEventHandler<string> recentItemsEventHandler2;
                do
                {
                    recentItemsEventHandler2 = recentItemsEventHandler;
                    RecentItemsEventHandler<string> value2 = (RecentItemsEventHandler<string>)Delegate.Remove(recentItemsEventHandler2, value);
                    recentItemsEventHandler = Interlocked.CompareExchange(ref _lh, value2, recentItemsEventHandler2);
                }
                while (recentItemsEventHandler != recentItemsEventHandler2);
            }
        }

        internal string[] GetRecentItems(RecentItemType itemType)
        {
            // Handlers fill RecentItems. A null or empty list, or no handler at all, gives null,
            // so callers never receive an empty array.
            if (_lh != null)
            {
                RecentItemsEventArgs<string> recentItemsEventArgsRalraNo = new RecentItemsEventArgs<string>(itemType);
                _lh(this, recentItemsEventArgsRalraNo);
                string[] recentItems = recentItemsEventArgsRalraNo.RecentItems;
                if (recentItems != null && recentItems.Length != 0)
                {
                    return recentItems;
                }
            }

            return null;
        }

        [FpDescription("RalraNo.ResolveAction")]
        public event EventHandler<ResolveActionEventArgs> ResolveAction
        {
            add
            {
                // Same lock-free compare-and-swap subscription loop, this time on _li.
                EventHandler<ResolveActionEventArgs> eventHandler = _li;
                EventHandler<ResolveActionEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ResolveActionEventArgs> value2 = (EventHandler<ResolveActionEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _li, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ResolveActionEventArgs> eventHandler = _li;
                EventHandler<ResolveActionEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ResolveActionEventArgs> value2 = (EventHandler<ResolveActionEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _li, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        internal GrapeCity.Spreadsheet.UX.Action ApplyResolveAction(GrapeCity.Spreadsheet.UX.Action action, ActionType actionType)
        {
            // Handlers may replace the action in the arguments, and whatever they leave there is
            // returned. Without handlers the action passes through unchanged.
            if (_li != null)
            {
                ResolveActionEventArgs resolveActionEventArgsRalraNo = new ResolveActionEventArgs(action, actionType);
                _li(this, resolveActionEventArgsRalraNo);
                return resolveActionEventArgsRalraNo.Action;
            }

            return action;
        }
    }
}
