// Stand-in for the common part of the vendor's text-like editors (GcTextBox, GcDate, GcNumber): a standard TextBox
// with the content alignment, border look, select-on-enter, drop-down and side-button settings they share.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Editors
{
    public abstract class GcEditBase : TextBox, ISupportInitialize
    {
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;

        protected GcEditBase()
        {
        }

        protected GcEditBase(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>Where the text sits; only the horizontal part applies to the text box.</summary>
        public ContentAlignment ContentAlignment
        {
            get { return _contentAlignment; }
            set
            {
                _contentAlignment = value;
                switch (value)
                {
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        TextAlign = HorizontalAlignment.Right;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        TextAlign = HorizontalAlignment.Center;
                        break;
                    default:
                        TextAlign = HorizontalAlignment.Left;
                        break;
                }
            }
        }

        public FlatStyleEx FlatStyle { get; set; }

        /// <summary>Selects the whole text when the editor gets the focus.</summary>
        public bool HighlightText { get; set; }

        public DropDown DropDown { get; } = new DropDown();

        public SideButtonCollection SideButtons { get; } = new SideButtonCollection();

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (HighlightText)
            {
                BeginInvoke((Action)SelectAll);
            }
        }
    }
}
