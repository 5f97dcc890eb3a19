using System;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// Style editor page of the cell type: the properties of the cell type that the command names (or of the
    /// target's own one) in a property grid, applied to the selected cells, columns or rows.
    /// </summary>
    [StyleEditor("CellType", 5)]
    internal class StyleCellType : StyleEditorControl, ICellTypeEditor
    {
        private readonly PropertyGrid _propertyGrid = new PropertyGrid();
        private ICellType _cellType;
        private bool _changed;

        public StyleCellType()
        {
            _propertyGrid.Dock = DockStyle.Fill;
            _propertyGrid.PropertyValueChanged += (sender, e) => _changed = true;
            Controls.Add(_propertyGrid);
        }

        public ICellType CellType
        {
            get { return _cellType; }
        }

        protected override bool OnPreInit()
        {
            // The context holds the cell type class of the menu or toolbar item that opened the editor. A copy of the
            // target's cell type is edited, so Cancel leaves the cells as they were.
            object[] context = Root["StyleEditor.Context"] != null ? Root["StyleEditor.Context"].Value as object[] : null;
            Type type = context != null && context.Length > 0 ? context[0] as Type : null;
            ICellType current = Style.CellType;
            _changed = type != null;
            if (type != null && (current == null || current.GetType() != type))
            {
                _cellType = (ICellType)Activator.CreateInstance(type);
            }
            else
            {
                _cellType = current is ICloneable ? (ICellType)((ICloneable)current).Clone() : current;
            }
            _propertyGrid.SelectedObject = _cellType;
            return true;
        }

        protected override bool OnApply()
        {
            return Apply();
        }

        public bool Apply()
        {
            // Another page's Apply leaves the cell types alone unless this page chose or changed one.
            if (_changed && _cellType != null)
            {
                Style.CellType = _cellType;
            }
            return true;
        }
    }
}
