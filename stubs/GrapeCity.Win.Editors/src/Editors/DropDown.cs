// Stand-in for the vendor's GrapeCity.Win.Editors.DropDown: the drop-down settings of an editor; AllowDrop false
// keeps a combo box's list closed, Width sets the list's width.
using System;

namespace GrapeCity.Win.Editors
{
    public class DropDown
    {
        private bool _allowDrop = true;
        private int _width;

        public bool AllowDrop
        {
            get { return _allowDrop; }
            set
            {
                _allowDrop = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool AllowResize { get; set; }

        public bool ShowShadow { get; set; }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler Changed;
    }
}
