using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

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

    public virtual ICellType CommonCellType
    {
        get
        {
            // A common cell type exists only when one object serves as formatter, renderer and
            // editor at once.
            if (this.m_editor is ICellType &&
                this.m_editor == this.m_renderer &&
                this.m_renderer == this.m_formatter)
                return (ICellType)this.m_editor;

            return null;
        }
    }

    public CompositeCellType(IFormatter formatter, IRenderer renderer, IEditor editor)
    {
        this.m_formatter = formatter;
        this.m_renderer = renderer;
        this.m_editor = editor;
    }

    int IComparable.CompareTo(object obj)
    {
        if (obj == null)
            return 1;

        if (obj is CompositeCellType)
        {
            var mctObj = (CompositeCellType)obj;
            // Multiline instances order before non-multiline ones.
            if (this.Multiline != mctObj.Multiline)
            {
                return this.Multiline ? -1 : 1;
            }
            if (this.CommonCellType != null)
                return StyleInfo.CompareCellTypes(this.CommonCellType, mctObj.CommonCellType);
        }

        // Falls back to hash codes, so the order between unrelated objects is arbitrary and may
        // compare unequal objects as equal.
        return this.GetHashCode().CompareTo(obj.GetHashCode());
    }
}
