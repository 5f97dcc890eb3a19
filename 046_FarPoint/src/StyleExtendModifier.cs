/*
 * Copies one style property, picked by the aspect number, from a source StyleExtendData into a
 * clone of the composite data handed to Modify. When the source has that property set, the value
 * goes through the composite's setter, which marks it set; when not, the composite's Reset method
 * restores the default and clears its bit. The data passed in is not changed, and a result with no
 * property set comes back as null rather than as an empty instance.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Builds a changed copy of a cell's composite style data from one style aspect of the source
/// StyleExtendData, leaving the data passed in untouched.
/// </summary>
internal class StyleExtendModifier : StyleExtendDataModifier

{
    //=----------------------------------------------------------------
    // Constructor
    //=----------------------------------------------------------------
    public StyleExtendModifier(SpreadWinExtendData value, int aspects)
    {
        // A value that is null or of another type leaves styleInfo null; Modify then only clones
        // the data and changes no property.
        this.styleInfo = value as StyleExtendData;
        this.aspects = aspects;
    }

    //=----------------------------------------------------------------
    // Fields
    //=----------------------------------------------------------------
    private const int EditorAspect = 64;
    /// <summary>
    /// Each aspect equals the StyleExtendData bit of the same property, so the switch below picks
    /// that property; formatter and cell type have no bit there.
    /// </summary>
    private const int RendererAspect = 128;
    private const int FormatterAspect = 256;
    private const int ParentAspect = 1024;
    private const int NoteStyleAspect = 2048;
    private const int TabStopAspect = 4096;
    private const int NoteIndicatorColorAspect = 8192;
    private const int CanFocusAspect = 16384;
    private const int VisualStylesAspect = 32768;
    private const int NoteIndicatorSizeAspect = 131072;
    private const int CellPaddingAspect = 262144;
    private const int NoteIndicatorPositionAspect = 524288;
    private const int ImeModeAspect = 1048576;
    private const int ImeSentenceModeAspect = 2097152;
    private const int InputScopeAspect = 4194304;
    private const int LockBackColorAspect = 8388608;
    private const int LockForeColorAspect = 16777216;
    private const int LockFontAspect = 33554432;
    /// <summary>
    /// Covers editor and renderer together, like the StyleExtendData.CellType setter that assigns
    /// both.
    /// </summary>
    private const int CellTypeAspect = 67108864;

    StyleExtendData styleInfo;
    /// <summary>
    /// The -1 initializer is always replaced by the constructor's argument.
    /// </summary>
    int aspects = -1;

    //=----------------------------------------------------------------
    // Modify
    //=----------------------------------------------------------------
    protected override ICompositeExtendData Modify(ICompositeExtendData data)
    {
        // cloning composite extend data
        var composite = data as StyleExtendData;
        if (composite == null)
        {
            // Starting from a fresh instance, an aspect whose source property is unset only resets
            // a property that was already unset, so Modify returns null.
            composite = new StyleExtendData();
        }
        else
        {
            // Works on a clone so the shared composite data is never changed in place; a null or
            // non-StyleExtendData input starts from a fresh, empty StyleExtendData instead.
            composite = composite.CloneInternal() as StyleExtendData;
        }

        if (this.styleInfo != null)
        {
            // The switch matches the exact value, so an aspect word combining two or more bits
            // matches no case and the clone comes back as it was, or null if empty; one call
            // changes at most one property, or two for cell type.
            switch (this.aspects)
            {
                case EditorAspect:
                    // Each case keeps this pattern: copy the value and its set bit when the source
                    // has it, otherwise reset the composite's property so it reads unset too,
                    // leaving every other property of the composite as cloned.
                    if (this.styleInfo.HasEditor())
                    {
                        composite.Editor = this.styleInfo.Editor;
                    }
                    else
                    {
                        composite.ResetEditor();
                    }
                    break;
                case RendererAspect:
                    if (this.styleInfo.HasRenderer())
                    {
                        composite.Renderer = this.styleInfo.Renderer;
                    }
                    else
                    {
                        composite.ResetRenderer();
                    }
                    break;
                // The formatter aspect changes nothing, leaving the cloned data as it was.
                case FormatterAspect:
                    break;
                case ParentAspect:
                    if (this.styleInfo.HasParent())
                    {
                        composite.Parent = this.styleInfo.Parent;
                    }
                    else
                    {
                        composite.ResetParent();
                    }
                    break;
                case NoteStyleAspect:
                    if (this.styleInfo.HasNoteStyle())
                    {
                        composite.NoteStyle = this.styleInfo.NoteStyle;
                    }
                    else
                    {
                        composite.ResetNoteStyle();
                    }
                    break;
                case TabStopAspect:
                    if (this.styleInfo.HasTabStop())
                    {
                        composite.TabStop = this.styleInfo.TabStop;
                    }
                    else
                    {
                        composite.ResetTabStop();
                    }
                    break;
                case NoteIndicatorColorAspect:
                    if (this.styleInfo.HasNoteIndicatorColor())
                    {
                        composite.NoteIndicatorColor = this.styleInfo.NoteIndicatorColor;
                    }
                    else
                    {
                        composite.ResetNoteIndicatorColor();
                    }
                    break;
                case CanFocusAspect:
                    if (this.styleInfo.HasCanFocus())
                    {
                        composite.CanFocus = this.styleInfo.CanFocus;
                    }
                    else
                    {
                        composite.ResetCanFocus();
                    }
                    break;
                case VisualStylesAspect:
                    if (this.styleInfo.HasVisualStyles())
                    {
                        composite.VisualStyles = this.styleInfo.VisualStyles;
                    }
                    else
                    {
                        composite.ResetVisualStyles();
                    }
                    break;
                case NoteIndicatorSizeAspect:
                    if (this.styleInfo.HasNoteIndicatorSize())
                    {
                        composite.NoteIndicatorSize = this.styleInfo.NoteIndicatorSize;
                    }
                    else
                    {
                        composite.ResetNoteIndicatorSize();
                    }
                    break;
                case CellPaddingAspect:
                    if (this.styleInfo.HasCellPadding())
                    {
                        composite.CellPadding = this.styleInfo.CellPadding;
                    }
                    else
                    {
                        composite.ResetCellPadding();
                    }
                    break;
                case NoteIndicatorPositionAspect:
                    if (this.styleInfo.HasNoteIndicatorPosition())
                    {
                        composite.NoteIndicatorPosition = this.styleInfo.NoteIndicatorPosition;
                    }
                    else
                    {
                        composite.ResetNoteIndicatorPosition();
                    }
                    break;
                case ImeModeAspect:
                    if (this.styleInfo.HasImeMode())
                    {
                        composite.ImeMode = this.styleInfo.ImeMode;
                    }
                    else
                    {
                        composite.ResetImeMode();
                    }
                    break;
                case ImeSentenceModeAspect:
                    if (this.styleInfo.HasImeSentenceMode())
                    {
                        composite.ImeSentenceMode = this.styleInfo.ImeSentenceMode;
                    }
                    else
                    {
                        composite.ResetImeSentenceMode();
                    }
                    break;
                case InputScopeAspect:
                    if (this.styleInfo.HasInputScope())
                    {
                        composite.InputScope = this.styleInfo.InputScope;
                    }
                    else
                    {
                        composite.ResetInputScope();
                    }
                    break;
                case LockBackColorAspect:
                    if (this.styleInfo.HasLockBackColor())
                    {
                        composite.LockBackColor = this.styleInfo.LockBackColor;
                    }
                    else
                    {
                        composite.ResetLockBackColor();
                    }
                    break;
                case LockForeColorAspect:
                    if (this.styleInfo.HasLockForeColor())
                    {
                        composite.LockForeColor = this.styleInfo.LockForeColor;
                    }
                    else
                    {
                        composite.ResetLockForeColor();
                    }
                    break;
                case LockFontAspect:
                    if (this.styleInfo.HasLockFont())
                    {
                        composite.LockFont = this.styleInfo.LockFont;
                    }
                    else
                    {
                        composite.ResetLockFont();
                    }
                    break;
                case CellTypeAspect:
                    // Editor and renderer both follow the source's renderer bit; the source's
                    // editor bit is not read, and the Editor setter marks the editor set in the
                    // composite even when the source's editor is null.
                    if (this.styleInfo.HasRenderer())
                    {
                        composite.Renderer = this.styleInfo.Renderer;
                        composite.Editor = this.styleInfo.Editor;
                    }
                    else
                    {
                        // With both cleared, the composite's CellType reads null afterwards.
                        composite.ResetRenderer();
                        composite.ResetEditor();
                    }
                    break;
            }
        }


        // Example: the composite has only NoteStyle set, the aspect is NoteStyleAspect and the
        // source has no note style; ResetNoteStyle clears the last bit, IsEmpty becomes true, and
        // null is returned.
        if (composite.IsEmpty == false)
        {
            return composite;
        }

        // Callers get null both for an empty or foreign input and for resets that cleared the last
        // set property.
        return null;
    }
}
