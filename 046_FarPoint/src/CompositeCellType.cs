/*
 * Bundles a formatter, a renderer and an editor, which may be different objects, and presents them
 * as one cell type. Each interface call goes to the matching part. When a part is null, the call
 * falls back to a neutral result: editor actions do nothing or return null or empty, stopping and
 * validation succeed, reserved keys are refused, and formatting uses ToString. The parts are fixed
 * by the constructor, and only Multiline can change later. CommonCellType and Multiline together
 * decide how composites sort against each other.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;

internal partial class CompositeCellType : ICellType, IEditor, IRenderer, IFormatter, IComparable, IMultilineSupport
{
    private IFormatter m_formatter;
    private IRenderer m_renderer;
    private IEditor m_editor;
    private bool m_multiline;

    public IFormatter Formatter
    {
        get { return m_formatter; }
    }
    public IRenderer Renderer
    {
        get { return m_renderer; }
    }
    public IEditor Editor
    {
        get { return m_editor; }
    }
    public bool Multiline
    {
        get { return m_multiline; }
        set { m_multiline = value; }
    }

    /// <summary>
    /// Yields a single cell type only when one object fills all three roles and is an ICellType;
    /// with a distinct renderer or formatter, or with all three null, the result is null.
    /// </summary>
    public virtual ICellType CommonCellType
    {
        get
        {
            if (this.m_editor is ICellType &&
                this.m_editor == this.m_renderer &&
                this.m_renderer == this.m_formatter)
                return (ICellType)this.m_editor;

            return null;
        }
    }

    /// <summary>
    /// References are stored as given, with no check, so any of them may be null and the members
    /// below then use their fallbacks.
    /// </summary>
    public CompositeCellType(IFormatter formatter, IRenderer renderer, IEditor editor)
    {
        this.m_formatter = formatter;
        this.m_renderer = renderer;
        this.m_editor = editor;
    }

    #region IEditor Members

    // A composite only describes which formatter, renderer and editor a cell combines; the work is
    // done by those parts, so each member hands the call on to its part.

    event EventHandler IEditor.EditingCanceled
    {
        // With no editor the handler is dropped, so a subscriber never receives the event.
        add { if (m_editor != null) m_editor.EditingCanceled += value; }
        remove { if (m_editor != null) m_editor.EditingCanceled -= value; }
    }

    event EventHandler IEditor.EditingStopped
    {
        add { if (m_editor != null) m_editor.EditingStopped += value; }
        remove { if (m_editor != null) m_editor.EditingStopped -= value; }
    }

    System.Windows.Forms.Control IEditor.GetEditorControl(Appearance appearance, float zoomFactor)
    {
        return m_editor != null ? m_editor.GetEditorControl(appearance, zoomFactor) : null;
    }

    object IEditor.GetEditorValue()
    {
        return m_editor != null ? m_editor.GetEditorValue() : null;
    }

    void IEditor.SetEditorValue(object value)
    {
        if (m_editor != null)
            m_editor.SetEditorValue(value);
    }

    void IEditor.ShowSubEditor()
    {
        if (m_editor != null)
            m_editor.ShowSubEditor();
    }

    void IEditor.StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
    {
        if (m_editor != null)
            m_editor.StartEditing(e, selectAll, autoClipboard);
    }

    void IEditor.CancelEditing()
    {
        if (m_editor != null)
            m_editor.CancelEditing();
    }

    /// <summary>
    /// With no editor, stopping reports success so the grid can leave edit mode.
    /// </summary>
    bool IEditor.StopEditing()
    {
        return m_editor == null || m_editor.StopEditing();
    }

    bool IEditor.IsReservedKey(KeyEventArgs e)
    {
        return m_editor != null && m_editor.IsReservedKey(e);
    }

    object IEditor.IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle rc, Appearance appearance, object value, float zoomFactor)
    {
        return m_editor != null ? m_editor.IsReservedLocation(g, x, y, rc, appearance, value, zoomFactor) : null;
    }

    bool IEditor.IsValid(object value)
    {
        // With no editor every value counts as valid.
        return m_editor == null || m_editor.IsValid(value);
    }

    Cursor IEditor.GetReservedCursor(object o)
    {
        return m_editor != null ? m_editor.GetReservedCursor(o) : null;
    }

    System.Drawing.Size IEditor.GetPreferredSize(System.Windows.Forms.Control editor)
    {
        return m_editor != null ? m_editor.GetPreferredSize(editor) : System.Drawing.Size.Empty;
    }

    #endregion

    #region IRenderer Members

    void IRenderer.PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
    {
        if (m_renderer != null)
            m_renderer.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
    }

    System.Drawing.Size IRenderer.GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
    {
        return m_renderer != null ? m_renderer.GetPreferredSize(g, size, appearance, value, zoomFactor) : System.Drawing.Size.Empty;
    }

    /// <summary>
    /// The two overflow answers differ on purpose when no renderer is set: this cell does not spill
    /// into its neighbours, but its neighbours may spill into it.
    /// </summary>
    bool IRenderer.CanOverflow()
    {
        return m_renderer != null && m_renderer.CanOverflow();
    }

    bool IRenderer.CanBeOverflown()
    {
        return m_renderer == null || m_renderer.CanBeOverflown();
    }

    #endregion

    #region IFormatter Members

    string IFormatter.Format(object obj)
    {
        if (m_formatter != null)
            return m_formatter.Format(obj);
        // Fallback text is the value's own ToString, so 5 gives "5" and null gives an empty
        // string.
        return obj != null ? obj.ToString() : string.Empty;
    }

    object IFormatter.Parse(string s)
    {
        // With no formatter the input string is returned unchanged as the cell value.
        return m_formatter != null ? m_formatter.Parse(s) : s;
    }

    #endregion

    /// <summary>
    /// Null sorts before this instance. Among composites, a Multiline one sorts first: Multiline
    /// true against false returns -1.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
        if (obj == null)
            return 1;

        if (obj is CompositeCellType)
        {
            var mctObj = (CompositeCellType)obj;
            if (this.Multiline != mctObj.Multiline)
            {
                return this.Multiline ? -1 : 1;
            }
            // When a shared cell type exists, the library's cell-type comparison decides the
            // order.
            if (this.CommonCellType != null)
                return StyleInfo.CompareCellTypes(this.CommonCellType, mctObj.CommonCellType);
        }

        // In all other cases the order comes from comparing hash codes.
        return this.GetHashCode().CompareTo(obj.GetHashCode());
    }
}
