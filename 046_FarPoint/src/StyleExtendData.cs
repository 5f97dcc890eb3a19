/*
 * Keeps a set of cell style properties together with a bit word that records which of them are
 * set. Each setter stores its value and raises its bit, each Reset method writes the default back
 * and clears the bit, and the Has methods read the bit. LoadFrom fills the instance from a
 * StyleInfo and takes the style's whole property-set word. CloneInternal gives a copy with its own
 * padding object. Equals and GetHashCode compare the word first and then only the values of set
 * properties, so that StyleExtendModifier can copy one property at a time into a clone and still
 * produce instances that compare by content.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using CellPadding = FarPoint.Win.Spread.CellPadding;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using ImeMode = System.Windows.Forms.ImeMode;

/// <summary>
/// The properties of a grid cell style that the worksheet style format does not hold itself:
/// editor and renderer, parent style name, lock colours and font, note style and indicator,
/// focus and tab stop, visual styles, padding and the IME settings. Each property has the bit of
/// the style's property-set word (StyleInfo) telling whether it is set; an unset property reads
/// as the style default.
/// </summary>
[Serializable]
internal sealed class StyleExtendData : SpreadWinExtendData
{
    /// <summary>
    /// Each constant is one bit of the property-set word and has the same value as the aspect
    /// constant of the same property in StyleExtendModifier, so an aspect number there names the
    /// bit it changes here; that class's formatter and cell-type aspects have no bit of their own
    /// here.
    /// </summary>
    private const int EditorFlag = 64;
    private const int RendererFlag = 128;
    private const int ParentFlag = 1024;
    private const int NoteStyleFlag = 2048;
    private const int TabStopFlag = 4096;
    private const int NoteIndicatorColorFlag = 8192;
    private const int CanFocusFlag = 16384;
    private const int VisualStylesFlag = 32768;
    private const int NoteIndicatorSizeFlag = 131072;
    private const int CellPaddingFlag = 262144;
    private const int NoteIndicatorPositionFlag = 524288;
    private const int ImeModeFlag = 1048576;
    private const int ImeSentenceModeFlag = 2097152;
    private const int InputScopeFlag = 4194304;
    private const int LockBackColorFlag = 8388608;
    private const int LockForeColorFlag = 16777216;
    private const int LockFontFlag = 33554432;

    /// <summary>
    /// The bits of the properties kept here, as StyleInfo tells whether it has extend data.
    /// </summary>
    private const int ExtendMask = 200998080 | CellPaddingFlag;

    // The values an unset property reads as (those of StyleInfo).
    internal static readonly NoteStyle DefaultNoteStyle = NoteStyle.PopupNote;
    /// <summary>
    /// Each default is also the initial value of its field below and the value its Reset method
    /// writes back, so a fresh or reset property reads the same as an unset one.
    /// </summary>
    internal static readonly bool DefaultCanFocus = true;
    internal static readonly bool DefaultTabStop = true;
    internal static readonly VisualStyles DefaultVisualStyles = VisualStyles.Auto;
    internal static readonly Font DefaultLockFont = null;
    internal static readonly Color DefaultLockBackColor = Color.Empty;
    internal static readonly Color DefaultLockForeColor = Color.Empty;
    internal static readonly ImeMode DefaultImeMode = ImeMode.Inherit;
    internal static readonly ImeSentenceMode DefaultImeSentenceMode = ImeSentenceMode.Inherit;
    internal static readonly InputScopeNameValue DefaultInputScope = InputScopeNameValue.Inherit;
    internal static readonly Color DefaultNoteIndicatorColor = Color.Red;
    internal static readonly Size DefaultNoteIndicatorSize = new Size(3, 3);
    internal static readonly NoteIndicatorPosition DefaultNoteIndicatorPosition = NoteIndicatorPosition.TopRight;

    /// <summary>
    /// The shared instance that stands for cells whose extend data differ (read by reference).
    /// </summary>
    internal static readonly StyleExtendData Varied = new StyleExtendData();

    /// <summary>
    /// Starts at zero, so a new instance has no property set, IsEmpty is true, and every getter
    /// returns its field initializer (null for editor, renderer, parent, lock font and padding).
    /// </summary>
    private int flags;
    private IEditor editor;
    private IRenderer renderer;
    private string parent;
    private NoteStyle noteStyle = DefaultNoteStyle;
    private bool canFocus = DefaultCanFocus;
    private bool tabStop = DefaultTabStop;
    private VisualStyles visualStyles = DefaultVisualStyles;
    private Font lockFont;
    private Color lockBackColor = DefaultLockBackColor;
    private Color lockForeColor = DefaultLockForeColor;
    private ImeMode imeMode = DefaultImeMode;
    private ImeSentenceMode imeSentenceMode = DefaultImeSentenceMode;
    private InputScopeNameValue inputScope = DefaultInputScope;
    private Color noteIndicatorColor = DefaultNoteIndicatorColor;
    private Size noteIndicatorSize = DefaultNoteIndicatorSize;
    private NoteIndicatorPosition noteIndicatorPosition = DefaultNoteIndicatorPosition;
    /// <summary>
    /// LoadFrom and CloneInternal each store a Clone of the padding rather than the source's
    /// object.
    /// </summary>
    private CellPadding cellPadding;

    /// <summary>
    /// The property-set word: the bits of the properties set here (the whole word of the style
    /// when the data was taken from one).
    /// </summary>
    internal int PropertyFlags
    {
        // After LoadFrom this is the style's whole word and may hold bits outside ExtendMask;
        // after setters alone it holds only bits of the properties kept here.
        get { return flags; }
    }

    /// <summary>
    /// True when none of the properties kept here is set.
    /// </summary>
    internal bool IsEmpty
    {
        // Bits outside ExtendMask, which LoadFrom may bring in with the style's whole word, don't
        // count, so such bits alone leave the data empty.
        get { return (flags & ExtendMask) == 0; }
    }

    #region Properties

    internal IEditor Editor
    {
        get { return editor; }
        // Every setter raises its bit even when the value is null or equals the default, so an
        // explicitly set default is not the same as unset: IsEmpty turns false and Equals tells
        // the two apart.
        set { editor = value; flags |= EditorFlag; }
    }

    internal IRenderer Renderer
    {
        get { return renderer; }
        set { renderer = value; flags |= RendererFlag; }
    }

    /// <summary>
    /// The cell type: the editor when it is a cell type that also renders the cell; setting it
    /// makes it both editor and renderer.
    /// </summary>
    internal ICellType CellType
    {
        // Editor and renderer are compared by reference; when they are different objects, or the
        // editor isn't an ICellType, this reads null even though both are set.
        get { return editor is ICellType && editor == renderer ? (ICellType)editor : null; }
        set
        {
            // Goes through both setters, so both bits are raised; assigning null marks editor and
            // renderer as set to null instead of clearing them.
            Editor = value;
            Renderer = value;
        }
    }

    internal string Parent
    {
        get { return parent; }
        set { parent = value; flags |= ParentFlag; }
    }

    internal NoteStyle NoteStyle
    {
        get { return noteStyle; }
        set { noteStyle = value; flags |= NoteStyleFlag; }
    }

    internal bool CanFocus
    {
        get { return canFocus; }
        set { canFocus = value; flags |= CanFocusFlag; }
    }

    internal bool TabStop
    {
        get { return tabStop; }
        set { tabStop = value; flags |= TabStopFlag; }
    }

    internal VisualStyles VisualStyles
    {
        get { return visualStyles; }
        set { visualStyles = value; flags |= VisualStylesFlag; }
    }

    internal Font LockFont
    {
        get { return lockFont; }
        set { lockFont = value; flags |= LockFontFlag; }
    }

    internal Color LockBackColor
    {
        get { return lockBackColor; }
        set { lockBackColor = value; flags |= LockBackColorFlag; }
    }

    internal Color LockForeColor
    {
        get { return lockForeColor; }
        set { lockForeColor = value; flags |= LockForeColorFlag; }
    }

    internal ImeMode ImeMode
    {
        get { return imeMode; }
        set { imeMode = value; flags |= ImeModeFlag; }
    }

    internal ImeSentenceMode ImeSentenceMode
    {
        get { return imeSentenceMode; }
        set { imeSentenceMode = value; flags |= ImeSentenceModeFlag; }
    }

    internal InputScopeNameValue InputScope
    {
        get { return inputScope; }
        set { inputScope = value; flags |= InputScopeFlag; }
    }

    internal Color NoteIndicatorColor
    {
        get { return noteIndicatorColor; }
        set { noteIndicatorColor = value; flags |= NoteIndicatorColorFlag; }
    }

    internal Size NoteIndicatorSize
    {
        get { return noteIndicatorSize; }
        set { noteIndicatorSize = value; flags |= NoteIndicatorSizeFlag; }
    }

    internal NoteIndicatorPosition NoteIndicatorPosition
    {
        get { return noteIndicatorPosition; }
        set { noteIndicatorPosition = value; flags |= NoteIndicatorPositionFlag; }
    }

    internal CellPadding CellPadding
    {
        get { return cellPadding; }
        set { cellPadding = value; flags |= CellPaddingFlag; }
    }

    #endregion

    #region Set state

    /// <summary>
    /// Each test reads one bit only; the getter returns the field whether or not the bit is set.
    /// </summary>
    internal bool HasEditor() { return (flags & EditorFlag) != 0; }
    internal bool HasRenderer() { return (flags & RendererFlag) != 0; }
    internal bool HasParent() { return (flags & ParentFlag) != 0; }
    internal bool HasNoteStyle() { return (flags & NoteStyleFlag) != 0; }
    internal bool HasCanFocus() { return (flags & CanFocusFlag) != 0; }
    internal bool HasTabStop() { return (flags & TabStopFlag) != 0; }
    internal bool HasVisualStyles() { return (flags & VisualStylesFlag) != 0; }
    internal bool HasLockFont() { return (flags & LockFontFlag) != 0; }
    internal bool HasLockBackColor() { return (flags & LockBackColorFlag) != 0; }
    internal bool HasLockForeColor() { return (flags & LockForeColorFlag) != 0; }
    internal bool HasImeMode() { return (flags & ImeModeFlag) != 0; }
    internal bool HasImeSentenceMode() { return (flags & ImeSentenceModeFlag) != 0; }
    internal bool HasInputScope() { return (flags & InputScopeFlag) != 0; }
    internal bool HasNoteIndicatorColor() { return (flags & NoteIndicatorColorFlag) != 0; }
    internal bool HasNoteIndicatorSize() { return (flags & NoteIndicatorSizeFlag) != 0; }
    internal bool HasNoteIndicatorPosition() { return (flags & NoteIndicatorPositionFlag) != 0; }
    internal bool HasCellPadding() { return (flags & CellPaddingFlag) != 0; }

    #endregion

    #region Reset

    /// <summary>
    /// Each Reset writes the default back before clearing the bit, so an unset property reads its
    /// default again; the reference-typed ones go back to null.
    /// </summary>
    internal void ResetEditor() { editor = null; flags &= ~EditorFlag; }
    internal void ResetRenderer() { renderer = null; flags &= ~RendererFlag; }
    internal void ResetParent() { parent = null; flags &= ~ParentFlag; }
    internal void ResetNoteStyle() { noteStyle = DefaultNoteStyle; flags &= ~NoteStyleFlag; }
    internal void ResetCanFocus() { canFocus = DefaultCanFocus; flags &= ~CanFocusFlag; }
    internal void ResetTabStop() { tabStop = DefaultTabStop; flags &= ~TabStopFlag; }
    internal void ResetVisualStyles() { visualStyles = DefaultVisualStyles; flags &= ~VisualStylesFlag; }
    internal void ResetLockFont() { lockFont = DefaultLockFont; flags &= ~LockFontFlag; }
    internal void ResetLockBackColor() { lockBackColor = DefaultLockBackColor; flags &= ~LockBackColorFlag; }
    internal void ResetLockForeColor() { lockForeColor = DefaultLockForeColor; flags &= ~LockForeColorFlag; }
    internal void ResetImeMode() { imeMode = DefaultImeMode; flags &= ~ImeModeFlag; }
    internal void ResetImeSentenceMode() { imeSentenceMode = DefaultImeSentenceMode; flags &= ~ImeSentenceModeFlag; }
    internal void ResetInputScope() { inputScope = DefaultInputScope; flags &= ~InputScopeFlag; }
    internal void ResetNoteIndicatorColor() { noteIndicatorColor = DefaultNoteIndicatorColor; flags &= ~NoteIndicatorColorFlag; }
    internal void ResetNoteIndicatorSize() { noteIndicatorSize = DefaultNoteIndicatorSize; flags &= ~NoteIndicatorSizeFlag; }
    internal void ResetNoteIndicatorPosition() { noteIndicatorPosition = DefaultNoteIndicatorPosition; flags &= ~NoteIndicatorPositionFlag; }
    internal void ResetCellPadding() { cellPadding = null; flags &= ~CellPaddingFlag; }

    /// <summary>
    /// Puts every property back to its default and clears the whole property-set word.
    /// </summary>
    internal void Reset()
    {
        ResetEditor();
        ResetRenderer();
        ResetParent();
        ResetNoteStyle();
        ResetCanFocus();
        ResetTabStop();
        ResetVisualStyles();
        ResetLockFont();
        ResetLockBackColor();
        ResetLockForeColor();
        ResetImeMode();
        ResetImeSentenceMode();
        ResetInputScope();
        ResetNoteIndicatorColor();
        ResetNoteIndicatorSize();
        ResetNoteIndicatorPosition();
        ResetCellPadding();
        // Also clears bits that none of the single resets touch, such as bits outside ExtendMask
        // that LoadFrom took from the style's word.
        flags = 0;
    }

    #endregion

    /// <summary>
    /// Takes the properties kept here from the style, with the style's whole property-set word.
    /// </summary>
    internal void LoadFrom(StyleInfo style)
    {
        // Every value is copied whether or not the style has it set, so an unset field may hold
        // whatever the style returns rather than this class's default.
        editor = style.Editor;
        renderer = style.Renderer;
        parent = style.Parent;
        noteStyle = style.NoteStyle;
        canFocus = style.CanFocus;
        tabStop = style.TabStop;
        visualStyles = style.VisualStyles;
        lockFont = style.LockFont;
        lockBackColor = style.LockBackColor;
        lockForeColor = style.LockForeColor;
        imeMode = style.ImeMode;
        imeSentenceMode = style.ImeSentenceMode;
        inputScope = style.InputScope;
        noteIndicatorColor = style.NoteIndicatorColor;
        noteIndicatorSize = style.NoteIndicatorSize;
        noteIndicatorPosition = style.NoteIndicatorPosition;
        // Padding is cloned only when the style marks it set and it is non-null; otherwise the
        // field is null.
        cellPadding = style.IsCellPaddingSet() && style.CellPadding != null ? (CellPadding)style.CellPadding.Clone() : null;
        // The fields above are written directly, not through the setters, so this one assignment
        // alone decides which properties count as set, bits outside ExtendMask included.
        flags = style.PropertySetInt;
    }

    internal override SpreadWinExtendData CloneInternal()
    {
        // MemberwiseClone copies the word and every field, so editor, renderer and lock font
        // objects are shared with the original; only the padding gets its own copy.
        StyleExtendData copy = (StyleExtendData)MemberwiseClone();
        if (cellPadding != null)
            copy.cellPadding = (CellPadding)cellPadding.Clone();
        return copy;
    }

    /// <summary>
    /// Equal when the same properties are set to the same values (editors, renderers and the
    /// lock font by reference), so that styles with equal data share one style id.
    /// </summary>
    public override bool Equals(object obj)
    {
        StyleExtendData other = obj as StyleExtendData;
        if (other == null)
            return false;
        // The whole word is compared, bits outside ExtendMask included, so an unset property and
        // one set to its default make the instances differ.
        if (flags != other.flags)
            return false;
        // Values of unset properties are skipped, so instances whose unset fields differ, as after
        // LoadFrom, still match; editor, renderer and lock font use reference ==, colours use
        // Color equality, and padding uses object.Equals, which accepts null on either side.
        return (!HasEditor() || editor == other.editor)
            && (!HasRenderer() || renderer == other.renderer)
            && (!HasParent() || parent == other.parent)
            && (!HasNoteStyle() || noteStyle == other.noteStyle)
            && (!HasCanFocus() || canFocus == other.canFocus)
            && (!HasTabStop() || tabStop == other.tabStop)
            && (!HasVisualStyles() || visualStyles == other.visualStyles)
            && (!HasLockFont() || lockFont == other.lockFont)
            && (!HasLockBackColor() || lockBackColor == other.lockBackColor)
            && (!HasLockForeColor() || lockForeColor == other.lockForeColor)
            && (!HasImeMode() || imeMode == other.imeMode)
            && (!HasImeSentenceMode() || imeSentenceMode == other.imeSentenceMode)
            && (!HasInputScope() || inputScope == other.inputScope)
            && (!HasNoteIndicatorColor() || noteIndicatorColor == other.noteIndicatorColor)
            && (!HasNoteIndicatorSize() || noteIndicatorSize == other.noteIndicatorSize)
            && (!HasNoteIndicatorPosition() || noteIndicatorPosition == other.noteIndicatorPosition)
            && (!HasCellPadding() || object.Equals(cellPadding, other.cellPadding));
    }

    public override int GetHashCode()
    {
        // Only the word and four values are mixed in; equal instances still hash alike, because
        // Equals demands the same word and the same value for each of these when set. Example:
        // with only NoteStyle set the hash is 2048 * 31 + (int)noteStyle, that is 63488 plus the
        // enum value.
        int hash = flags;
        // A null parent is skipped, as calling GetHashCode on it would throw; the word still
        // separates it from an unset parent.
        if (HasParent() && parent != null)
            hash = hash * 31 + parent.GetHashCode();
        if (HasLockBackColor())
            hash = hash * 31 + lockBackColor.ToArgb();
        if (HasLockForeColor())
            hash = hash * 31 + lockForeColor.ToArgb();
        if (HasNoteStyle())
            hash = hash * 31 + (int)noteStyle;
        return hash;
    }
}
