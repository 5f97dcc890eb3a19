using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Touch;
using GrapeCity.Common;
using Microsoft.Win32;

namespace FarPoint.Win.Spread;

public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, FarPoint.Win.ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
{
    /// <summary>
    /// Gets or sets a value indicating whether the user can drag a selection range to different locations within the worksheet.
    /// </summary>
    [FpDescription("RalraNo.AllowDragDrop")]
    [Category("Behavior")]
    public bool AllowDragDrop
    {
        get { return spreadView.AllowDragDrop; }
        set { spreadView.AllowDragDrop = value; }
    }

    private bool ShouldSerializeAllowDragDrop()
    {
        // Which value counts as the default depends on the PropertyDefaults legacy flag. With the
        // flag set, the default is false and only true is written. Without it, the default is true
        // and only false is written. The same pattern appears in the other ShouldSerialize methods
        // that read LegacyBehaviors.
        return ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0) ? AllowDragDrop : (!AllowDragDrop);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can move columns by dragging.
    /// </summary>
    [FpDescription("RalraNo.AllowColumnMove")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowColumnMove
    {
        get { return spreadView.AllowColumnMove; }
        set { spreadView.AllowColumnMove = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can move rows by dragging.
    /// </summary>
    [FpDescription("RalraNo.AllowRowMove")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowRowMove
    {
        get { return spreadView.AllowRowMove; }
        set { spreadView.AllowRowMove = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the drag-band will show when moving columns or rows.
    /// </summary>
    [FpDescription("RalraNo.ShowDragBandOnMoving")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool ShowDragBandOnMoving
    {
        get { return spreadView.ShowDragBandOnMoving; }
        set { spreadView.ShowDragBandOnMoving = value; }
    }

    /// <summary>
    /// *NET ONLY* - Determines whether the user can drag and drop across AllowUserToAddRow rows
    /// </summary>
    [FpDescription("RalraNo.AllowRowMoveDataAllowAddNew")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowRowMoveDataAllowAddNew
    {
        get { return spreadView.AllowRowMoveDataAllowAddNew; }
        set { spreadView.AllowRowMoveDataAllowAddNew = value; }
    }

    /// <summary>
    /// Gets or sets value indicating the user can drag-and-drop columns after multiple selection.
    /// </summary>
    [FpDescription("RalraNo.AllowColumnMoveMultiple")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowColumnMoveMultiple
    {
        get { return spreadView.AllowColumnMoveMultiple; }
        set { spreadView.AllowColumnMoveMultiple = value; }
    }

    /// <summary>
    /// Gets or sets value indicating the user can drag-and-drop rows after multiple selection.
    /// </summary>
    [FpDescription("RalraNo.AllowRowMoveMultiple")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowRowMoveMultiple
    {
        get { return spreadView.AllowRowMoveMultiple; }
        set { spreadView.AllowRowMoveMultiple = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can fill a cell range by dragging the fill handle that is located in the lower right corner of a cell.
    /// </summary>
    [FpDescription("RalraNo.AllowDragFill")]
    [Category("Behavior")]
    public bool AllowDragFill
    {
        get { return spreadView.AllowDragFill; }
        set { spreadView.AllowDragFill = value; }
    }

    private bool ShouldSerializeAllowDragFill()
    {
        return ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0) ? AllowDragFill : (!AllowDragFill);
    }

    /// <summary>
    /// Gets or sets a value indicating whether and when the user can fill a cell range by dragging the fill handle in a selected range of cells.
    /// </summary>
    [FpDescription("RalraNo.RangeDragFillMode")]
    [Category("Behavior")]
    [DefaultValue(DragFillMode.ControlCopy)]
    public DragFillMode RangeDragFillMode
    {
        get { return spreadView.RangeDragFillMode; }
        set
        {
            // The value is only assigned to the view when it actually differs from the current
            // one.
            if (value != spreadView.RangeDragFillMode)
            {
                spreadView.RangeDragFillMode = value;
            }
        }
    }

    [Browsable(false)]
    [FpDescription("RalraNo.CustomFillSeriesList")]
    [Category("Behavior")]
    [DefaultValue(null)]
    public CustomFillSeriesList CustomFillSeriesList => spreadView.CustomFillSeriesList;

    /// <summary>
    /// Gets or sets a value indicating whether edited text can overflow into adjacent cells.
    /// </summary>
    [FpDescription("RalraNo.AllowEditOverflow")]
    [Category("Behavior")]
    public bool AllowEditOverflow
    {
        get { return spreadView.AllowEditOverflow; }
        set { spreadView.AllowEditOverflow = value; }
    }

    private bool ShouldSerializeAllowEditOverflow()
    {
        return ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0) ? AllowEditOverflow : (!AllowEditOverflow);
    }

    /// <summary>
    /// Gets or sets the policy controlling where text tips should appear.
    /// </summary>
    [DefaultValue(TextTipPolicy.Off)]
    [FpDescription("RalraNo.TextTipPolicy")]
    [Category("Behavior")]
    public TextTipPolicy TextTipPolicy
    {
        get { return spreadView.TextTipPolicy; }
        set { spreadView.TextTipPolicy = value; }
    }

    /// <summary>
    /// Gets or sets the number of milliseconds after a mouse hover event before the text tip will appear.
    /// </summary>
    [DefaultValue(500)]
    [FpDescription("RalraNo.TextTipDelay")]
    [Category("Behavior")]
    public int TextTipDelay
    {
        get { return spreadView.TextTipDelay; }
        set { spreadView.TextTipDelay = value; }
    }

    /// <summary>
    /// Gets or sets the settings of the textTip tooltip
    /// </summary>
    [Browsable(false)]
    public TipAppearance TextTipAppearance
    {
        get { return spreadView.TextTipAppearance; }
        set
        {
            // The incoming appearance is copied into the existing instance instead of replacing
            // the reference, so the setter does not keep the caller's object. A null font after
            // the copy is replaced with Control.DefaultFont, so the tip always has a font to draw
            // with.
            spreadView.TextTipAppearance.CopyFrom(value);
            if (spreadView.TextTipAppearance.Font == null)
            {
                spreadView.TextTipAppearance.Font = Control.DefaultFont;
            }
        }
    }

    private bool ShouldSerializeTextTipAppearance()
    {
        return spreadView.ShouldSerializeTextTipAppearance();
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can use formulas in a cell.
    /// </summary>
    [FpDescription("RalraNo.AllowUserFormulas")]
    [Category("Behavior")]
    public bool AllowUserFormulas
    {
        get { return spreadView.AllowUserFormulas; }
        set { spreadView.AllowUserFormulas = value; }
    }

    /// <summary>
    /// This reads a separate internal flag on the view, which is distinct from the public
    /// AllowUserFormulas property.
    /// </summary>
    internal bool AllowUserFormulasInternal => spreadView.AllowUserFormulasInternal;

    private bool ShouldSerializeAllowUserFormulas()
    {
        return ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0) ? AllowUserFormulas : (!AllowUserFormulas);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can use formulas reference from cross sheet.
    /// </summary>
    [FpDescription("RalraNo.EnableCrossSheetReference")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool EnableCrossSheetReference
    {
        // This property reads and writes the clearCustomNamesOnLoad field, and that field decides
        // whether sheets share one calculation engine. Turning it on joins every
        // DefaultSheetDataModel to the first one found. Turning it off detaches each of them
        // again.
        get
        {
            return clearCustomNamesOnLoad;
        }
        set
        {
            if (clearCustomNamesOnLoad == value)
            {
                return;
            }
            clearCustomNamesOnLoad = value;
            // With no sheets, only the flag is stored. Sheets added later are not joined by this
            // setter.
            if (Sheets.Count <= 0)
            {
                return;
            }
            if (value)
            {
                // The first sheet that has a DefaultSheetDataModel becomes the shared calculation
                // owner. Sheets with other data model types are skipped. If no sheet has one,
                // nothing is shared.
                DefaultSheetDataModel defaultSheetDataModel = null;
                foreach (SheetView sheetView in Sheets)
                {
                    if (sheetView.DataModel is DefaultSheetDataModel)
                    {
                        defaultSheetDataModel = (DefaultSheetDataModel)sheetView.DataModel;
                        break;
                    }
                }
                if (defaultSheetDataModel != null)
                {
                    foreach (SheetView sheetView2 in Sheets)
                    {
                        // The owner is excluded so that a model is never asked to share
                        // calculations with itself.
                        if (sheetView2.DataModel is DefaultSheetDataModel && sheetView2.DataModel != defaultSheetDataModel)
                        {
                            ((DefaultSheetDataModel)sheetView2.DataModel).ShareCalculations(defaultSheetDataModel);
                        }
                    }
                }
                return;
            }
            foreach (SheetView sheetView3 in Sheets)
            {
                if (sheetView3.DataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)sheetView3.DataModel).UnshareCalculations();
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether clipboard operations are handled automatically.
    /// </summary>
    [FpDescription("RalraNo.AutoClipboard")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool AutoClipboard
    {
        get { return spreadView.AutoClipboard; }
        set { spreadView.AutoClipboard = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether all cell borders appear as single lines or whether cells can have separate borders.
    /// </summary>
    [FpDescription("RalraNo.BorderCollapse")]
    [Category("Appearance")]
    public BorderCollapse BorderCollapse
    {
        get { return spreadView.BorderCollapse; }
        set { spreadView.BorderCollapse = value; }
    }

    private bool ShouldSerializeBorderCollapse()
    {
        if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
        {
            // With legacy defaults the default is Separate, so any other value is serialized.
            // Otherwise the default is Collapse, so only a value other than Collapse is written.
            return BorderCollapse != BorderCollapse.Separate;
        }
        return BorderCollapse != BorderCollapse.Collapse;
    }

    /// <summary>
    /// Gets or sets a value specifying whether visual styles for this Spread control will be applied on spread and editors.
    /// </summary>
    [FpDescription("RalraNo.VisualStyles")]
    [Category("Appearance")]
    [DefaultValue(VisualStyles.Off)]
    public VisualStyles VisualStyles
    {
        get { return spreadView.VisualStyles; }
        set { spreadView.VisualStyles = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating how to display next/prev/up/down arrows in cells.
    /// </summary>
    [FpDescription("RalraNo.ButtonDrawMode")]
    [Category("Behavior")]
    [DefaultValue(ButtonDrawModes.Always)]
    [Editor(typeof(ButtonDrawModeEditor), typeof(UITypeEditor))]
    public ButtonDrawModes ButtonDrawMode
    {
        get { return spreadView.ButtonDrawMode; }
        set { spreadView.ButtonDrawMode = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the cell note indicator is visible.
    /// </summary>
    [FpDescription("RalraNo.CellNoteIndicatorVisible")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool CellNoteIndicatorVisible
    {
        get { return spreadView.CellNoteIndicatorVisible; }
        set { spreadView.CellNoteIndicatorVisible = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the tab strip shows a tab for inserting a new sheet.
    /// </summary>
    [FpDescription("RalraNo.TabStripInsertTab")]
    [Category("Appearance")]
    [DefaultValue(true)]
    public bool TabStripInsertTab
    {
        get { return spreadView.TabStripInsertTab; }
        set { spreadView.TabStripInsertTab = value; }
    }

    /// <summary>
    /// Gets or sets the options used when copying selected cells to the clipboard.
    /// </summary>
    [FpDescription("RalraNo.ClipboardOptions")]
    [Category("Behavior")]
    [DefaultValue(ClipboardOptions.AllHeaders)]
    [Editor(typeof(ClipboardOptionsEditor), typeof(UITypeEditor))]
    public ClipboardOptions ClipboardOptions
    {
        get { return spreadView.ClipboardOptions; }
        set { spreadView.ClipboardOptions = value; }
    }

    /// <summary>
    /// Gets or sets value indicating whether span cells should be included when calculating column width with AutoFitColumn().
    /// </summary>
    [FpDescription("RalraNo.AutofitColumnOptions")]
    [Category("Behavior")]
    [DefaultValue(PreferredSizeColumnOptions.ExcludeSpans)]
    [Editor(typeof(AutoFitColumnOptionsEditor), typeof(UITypeEditor))]
    public PreferredSizeColumnOptions AutoFitColumnOptions
    {
        get { return spreadView.AutoFitColumnOptions; }
        set { spreadView.AutoFitColumnOptions = value; }
    }

    /// <summary>
    /// Gets or sets value indicating whether span cells should be included when calculating row height with AutoFitRow().
    /// </summary>
    [FpDescription("RalraNo.AutofitRowOptions")]
    [Category("Behavior")]
    [DefaultValue(PreferredSizeRowOptions.ExcludeSpans)]
    [Editor(typeof(AutoFitRowOptionsEditor), typeof(UITypeEditor))]
    public PreferredSizeRowOptions AutoFitRowOptions
    {
        get { return spreadView.AutoFitRowOptions; }
        set { spreadView.AutoFitRowOptions = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether pasting from the clipboard into a cell range with a multiple-cell selection causes the paste data to fill in the entire range.
    /// </summary>
    [FpDescription("RalraNo.ClipboardPasteToFill")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public virtual bool ClipboardPasteToFill
    {
        get { return spreadView.ClipboardPasteToFill; }
        set { spreadView.ClipboardPasteToFill = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the spread control is in permanent cell editing mode.
    /// </summary>
    [FpDescription("RalraNo.EditModePermanent")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool EditModePermanent
    {
        get { return spreadView.EditModePermanent; }
        set { spreadView.EditModePermanent = value; }
    }

    /// <summary>
    /// Gets a value indicating whether a cell is currently in edit mode.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool EditMode
    {
        get
        {
            return spreadView.GetActiveWorkbook().EditMode;
        }
        set
        {
            spreadView.GetActiveWorkbook().EditMode = value;
        }
    }

    /// <summary>
    /// This is true while any edit is in progress: in-cell editing, shape text editing or shape
    /// formula editing.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool EditMode2 => EditMode || AnnotationHandler.IsPendingUpdate || AnnotationHandler.IsFormulaEditing;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control EditingControl2
    {
        // Returns the cell editor when in-cell editing is active, otherwise the shape text editor
        // while a shape text update is pending, otherwise null. The shape formula edit has no
        // control here.
        get
        {
            if (spreadView.GetActiveWorkbook().EditMode)
            {
                return spreadView.GetActiveWorkbook().EditingControl;
            }
            if (AnnotationHandler.IsPendingUpdate)
            {
                return AnnotationHandler.TextEditor;
            }
            return null;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public bool StopEditing()
    {
        return EndEdit(cancel: false);
    }

    /// <summary>
    /// Ends or cancels whichever edit is active, checked in a fixed order: the formula bar when it
    /// holds focus, then in-cell editing, then shape text, shape formula and pending shape updates.
    /// Only the first active kind is handled per call. Returns true when that edit actually
    /// finished and false when it is still open, for example when a value fails validation and the
    /// editor stays active.
    /// </summary>
    private bool EndEdit(bool cancel)
    {
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        FormulaTextBox formulaTextBox = FormulaEditor;
        // The formula bar is checked before the cell editor because typing in the formula bar can
        // also put the workbook into edit mode. Sending Enter or Escape lets the formula bar
        // commit or discard through its own key handling instead of going around it.
        if (formulaTextBox != null && formulaTextBox.ContainsFocus)
        {
            if (cancel)
            {
                formulaTextBox.SendEscape();
            }
            else
            {
                formulaTextBox.SendEnter();
            }
            // Success needs both conditions: the formula bar has given up focus and the workbook
            // has left edit mode. If either is still true, the edit was rejected and false is
            // returned.
            if (!formulaTextBox.ContainsFocus && !activeWorkbook.EditMode)
            {
                return true;
            }
            return false;
        }
        if (activeWorkbook.EditMode)
        {
            if (cancel)
            {
                activeWorkbook.CancelCellEditing();
            }
            else
            {
                activeWorkbook.StopCellEditing();
            }
            // Stop and cancel can leave the cell in edit mode, for example when the editor refuses
            // the value. The result is read back from EditMode rather than assumed.
            return !activeWorkbook.EditMode;
        }
        // Shape editing only applies when there is an active sheet. With no sheet, the method
        // falls through and returns true.
        if (ActiveSheet != null)
        {
            if (AnnotationHandler.IsPendingUpdate)
            {
                AnnotationHandler.EndTextEdit(spreadView, cancel);
                if (!AnnotationHandler.IsPendingUpdate)
                {
                    return true;
                }
                return false;
            }
            if (AnnotationHandler.IsFormulaEditing)
            {
                AnnotationHandler.EndFormulaEdit(spreadView, cancel);
                if (!AnnotationHandler.IsFormulaEditing)
                {
                    return true;
                }
                return false;
            }
            // HasPendingUpdate is checked after IsPendingUpdate and IsFormulaEditing, so it only
            // handles a pending shape update that is neither a text edit nor a formula edit.
            if (AnnotationHandler.HasPendingUpdate)
            {
                AnnotationHandler.ClearEditingShape();
                if (!AnnotationHandler.HasPendingUpdate)
                {
                    return true;
                }
                return false;
            }
            // This is reached only when no edit of any kind was found. It clears any remaining
            // shape editing state, and the method then reports success.
            AnnotationHandler.StopAllEditing();
        }
        return true;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public bool CancelEditing()
    {
        return EndEdit(cancel: true);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the editing control replaces cell contents when data is typed into the cell.
    /// </summary>
    [FpDescription("RalraNo.EditModeReplace")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool EditModeReplace
    {
        get { return spreadView.EditModeReplace; }
        set { spreadView.EditModeReplace = value; }
    }

    /// <summary>
    /// Gets the current editing control.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [FpDescription("RalraNo.EditingControl")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control EditingControl => spreadView.GetActiveWorkbook().EditingControl;

    /// <summary>
    /// Gets or sets the index of the leftmost sheet tab shown in this spread.
    /// </summary>
    [FpDescription("RalraNo.LeftTab")]
    [Category("Behavior")]
    [DefaultValue(0)]
    public int LeftTab
    {
        get { return spreadView.LeftTab; }
        set { spreadView.LeftTab = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the active cell is moved to the next cell when a selected cell receives input focus.
    /// </summary>
    [FpDescription("RalraNo.MoveActiveOnFocus")]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool MoveActiveOnFocus
    {
        get { return spreadView.MoveActiveOnFocus; }
        set { spreadView.MoveActiveOnFocus = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the selection is retained when the user moves the onto another spread.
    /// </summary>
    [FpDescription("RalraNo.RetainSelectionBlock")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool RetainSelectionBlock
    {
        get { return spreadView.RetainSelectionBlock; }
        set { spreadView.RetainSelectionBlock = value; }
    }

    /// <summary>
    /// Gets or sets the selection renderer.
    /// </summary>
    [Browsable(false)]
    [FpDescription("RalraNo.SelectionRenderer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISelectionRenderer SelectionRenderer
    {
        get { return spreadView.SelectionRenderer; }
        set { spreadView.SelectionRenderer = value; }
    }

    /// <summary>
    /// This exposes the active skin's plain sheet renderer for internal painting.
    /// </summary>
    internal global::IContentPainter ActiveSkinPalette => ActiveSkin.PlainSheetInterfaceRenderer;

    /// <summary>
    /// Gets or sets skin object that includes settings of this spread.
    /// </summary>
    [TypeConverter(typeof(global::SpreadSkinConverter2))]
    [Editor(typeof(SpreadSkinEditor), typeof(UITypeEditor))]
    [FpDescription("RalraNo.Skin")]
    [Category("Appearance")]
    [DefaultValue(null)]
    public SpreadSkin Skin
    {
        get { return spreadView.Skin; }
        set { spreadView.Skin = value; }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual void OnSkinApplied()
    {
    }

    /// <summary>
    /// A default skin of type DefaultSpreadSkin is not written out. Any other skin, including null,
    /// is written.
    /// </summary>
    private bool ShouldSerializeDefaultSkin()
    {
        if (defaultSkin is DefaultSpreadSkin)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A null skin or the built-in default skin is not serialized. The check compares references,
    /// so an equal copy of the default is still written out.
    /// </summary>
    private bool ShouldSerializeSkin()
    {
        if (spreadView.skin == null)
        {
            return false;
        }
        if (spreadView.skin == DefaultSpreadSkins.Default)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Finds the install folder in a registry key under ClassesRoot. If the key is missing, it
    /// builds a path under Program Files instead. It then starts an executable that sits in a
    /// sibling folder of that install folder. Any failure is swallowed, including a missing value,
    /// a bad path or a missing executable, so the call never throws.
    /// </summary>
    internal void OpenResourcePortal()
    {
        string name = "v6.0.3503";
        string text = null;
        RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey("FarPoint.Win.Spread\\Common");
        text = ((registryKey != null) ? ((string)registryKey.GetValue(name)) : (Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\SOLDENIX\\Spread.NET 19\\Common\\"));
        try
        {
            // This throws for a null or invalid path, which sends a missing registry value to the
            // empty catch before any process is started.
            Directory.GetDirectoryRoot(text);
            DirectoryInfo directoryInfo = new DirectoryInfo(text);
            // Parent is the folder above the install folder, so the executable is expected next to
            // the install folder rather than inside it.
            string path = directoryInfo.Parent.FullName + "\\Resource Portal\\Windows Forms\\.NET 3.5\\FarPoint.Win.ResourcePortal.exe";
            Process.Start(path);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Gets or sets interface object that renders spread.
    /// </summary>
    [Browsable(false)]
    [FpDescription("RalraNo.InterfaceRenderer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IInterfaceRenderer InterfaceRenderer
    {
        get { return spreadView.InterfaceRenderer; }
        set { spreadView.InterfaceRenderer = value; }
    }

    /// <summary>
    /// Each of these internal accessors prefers the active workbook's state and falls back to the
    /// root view's own field when there is no active workbook. Their setters do nothing when there
    /// is no active workbook.
    /// </summary>
    internal AutoCompleteStringCollection QuickCompleteList
    {
        get
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                return activeWorkbook.quickCompleteList;
            }
            return spreadView.quickCompleteList;
        }
    }

    internal void RefreshNameBox()
    {
        NameBoxControl?.UpdateEnabledState();
    }

    internal NameBox NameBoxControl
    {
        get
        {
            // spreadView can be null here, for example during construction or disposal, so this
            // getter checks it before use. The other accessors do not check.
            if (spreadView == null)
            {
                return null;
            }
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                return activeWorkbook.NameTextBox;
            }
            return spreadView.NameTextBox;
        }
        set
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                activeWorkbook.NameTextBox = value;
                // The workbook is invalidated so it repaints with the newly attached name box. The
                // formula bar setter does the same.
                activeWorkbook.Invalidate();
            }
        }
    }

    internal FormulaTextBox FormulaEditor
    {
        get
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                return activeWorkbook.FormulaTextBox;
            }
            return spreadView.FormulaTextBox;
        }
        set
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                activeWorkbook.FormulaTextBox = value;
                activeWorkbook.Invalidate();
            }
        }
    }

    internal bool FormulaCellChosen
    {
        get
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                return activeWorkbook.FormulaCellChoosed;
            }
            return spreadView.FormulaCellChoosed;
        }
        set
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                activeWorkbook.FormulaCellChoosed = value;
            }
        }
    }

    internal bool FormulaHolding
    {
        get
        {
            SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
            if (activeWorkbook != null)
            {
                return activeWorkbook.IsFormulaHolding;
            }
            return spreadView.IsFormulaHolding;
        }
    }

    internal void InvalidateRect(GrapeCity.Drawing.Rect rect, bool invalidateChildren)
    {
        // Here the Rect values are passed through unchanged, with no rounding as in
        // InvalidateRectangle.
        Invalidate(new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height), invalidateChildren);
    }

    /// <summary>
    /// The rectangle is widened to whole pixels by flooring the left and top edges and taking the
    /// ceiling of the right and bottom edges, so partly covered pixels are repainted. For example,
    /// left 1.5, top 2.2, right 10.1 and bottom 5.0 give x 1, y 2, width 10 and height 3.
    /// </summary>
    internal void InvalidateRectangle(GrapeCity.Drawing.Rectangle rect, bool invalidateChildren)
    {
        int num = (int)Math.Floor(rect.Left);
        int num2 = (int)Math.Floor(rect.Top);
        Invalidate(new Rectangle(num, num2, (int)Math.Ceiling(rect.Right) - num, (int)Math.Ceiling(rect.Bottom) - num2), invalidateChildren);
    }

    internal void ResetActiveView()
    {
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.RefreshPendingRanges();
        }
    }

    /// <summary>
    /// The sheet index must be in the range from 0 to Sheets.Count - 1, otherwise
    /// ArgumentOutOfRangeException is thrown and the message gives the highest valid index. Row and
    /// column are not checked here but passed on as they are. With no active workbook the call does
    /// nothing. The other Show and Hide tracing methods follow the same rules.
    /// </summary>
    public void ShowPrecedents(int sheetIndex, int row, int column)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.ShowPrecedents(sheetIndex, row, column);
        }
    }

    public void ShowDependents(int sheetIndex, int row, int column)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.ShowDependents(sheetIndex, row, column);
        }
    }

    public void HideDependents(int sheetIndex, int row, int column)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.HideDependents(sheetIndex, row, column);
        }
    }

    public void HideDependents(int sheetIndex)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.HideDependents(sheetIndex);
        }
    }

    public void HidePrecedents(int sheetIndex, int row, int column)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.HidePrecedents(sheetIndex, row, column);
        }
    }

    public void HidePrecedents(int sheetIndex)
    {
        if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
        {
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
        }
        SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
        if (activeWorkbook != null)
        {
            activeWorkbook.HidePrecedents(sheetIndex);
        }
    }

    /// <summary>
    /// Gets or sets the cell note indicator renderer.
    /// </summary>
    [FpDescription("RalraNo.CellNoteIndicatorRenderer")]
    [Category("Behavior")]
    [TypeConverter(typeof(global::NoteIndicatorRendererConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public INoteIndicatorRenderer2 CellNoteIndicatorRenderer
    {
        get { return spreadView.CellNoteIndicatorRenderer; }
        set { spreadView.CellNoteIndicatorRenderer = value; }
    }

    /// <summary>
    /// The default renderer type and null are not serialized. Any other renderer is written.
    /// </summary>
    private bool ShouldSerializeCellNoteIndicatorRenderer()
    {
        if (spreadView.CellNoteIndicatorRenderer is DefaultNoteIndicatorRenderer)
        {
            return false;
        }
        return spreadView.CellNoteIndicatorRenderer != null;
    }

    /// <summary>
    /// Returns CellNoteIndicatorRenderer to Default.
    /// </summary>
    public void ResetCellNoteIndicatorRenderer()
    {
        spreadView.CellNoteIndicatorRenderer = new DefaultNoteIndicatorRenderer();
    }

    /// <summary>
    /// Gets or sets the focus indicator renderer.
    /// </summary>
    [Browsable(false)]
    [FpDescription("RalraNo.FocusRenderer")]
    public IFocusIndicatorRenderer FocusRenderer
    {
        get { return spreadView.FocusRenderer; }
        set { spreadView.FocusRenderer = value; }
    }

    /// <summary>
    /// A FlatFocusIndicatorRenderer is skipped when it equals the renderer of the built-in default
    /// skin or of the active skin, because the skin already supplies it. Any other non-null
    /// renderer is serialized.
    /// </summary>
    internal bool ShouldSerializeFocusRenderer()
    {
        IFocusIndicatorRenderer focusRenderer = spreadView.FocusRenderer;
        if (focusRenderer is FlatFocusIndicatorRenderer)
        {
            if (focusRenderer.Equals(DefaultSpreadSkins.Default.FocusRenderer))
            {
                return false;
            }
            if (focusRenderer.Equals(ActiveSkin.FocusRenderer))
            {
                return false;
            }
            return true;
        }
        return focusRenderer != null;
    }

    /// <summary>
    /// Sets the focus renderer to the default value.
    /// </summary>
    public void ResetFocusRenderer()
    {
        // When the active skin provides a focus renderer, clearing the local value lets the skin's
        // renderer apply. Without one, a flat black renderer of width 3 is set explicitly so that
        // a focus indicator is still drawn.
        if (ActiveSkin.FocusRenderer != null)
        {
            spreadView.FocusRenderer = null;
        }
        else
        {
            spreadView.FocusRenderer = new FlatFocusIndicatorRenderer(3, Color.Black, Color.Empty);
        }
    }

    /// <summary>
    /// Gets or sets the selection block options.
    /// </summary>
    [FpDescription("RalraNo.SelectionBlockOptions")]
    [Category("Behavior")]
    [DefaultValue(SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet)]
    [Editor(typeof(SelectBlockOptionsEditor), typeof(UITypeEditor))]
    public SelectionBlockOptions SelectionBlockOptions
    {
        get { return spreadView.SelectionBlockOptions; }
        set { spreadView.SelectionBlockOptions = value; }
    }

    /// <summary>
    /// Gets or sets the vertical scrolling mode.
    /// </summary>
    [FpDescription("RalraNo.VerticalScrollMode")]
    [Category("Behavior")]
    [DefaultValue(VerticalScrollMode.Row)]
    public VerticalScrollMode VerticalScrollBarMode
    {
        get { return spreadView.VerticalScrollbarMode; }
        set { spreadView.VerticalScrollbarMode = value; }
    }
}
