// Stand-in for the vendor's GrapeCity.Win.Editors.GcComboBox: the standard ComboBox holding multi-column list items
// (ListColumns, Items of ListItem/SubItem) shown through TextFormat, with the value taken from the sub item at
// ValueSubItemIndex.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Editors
{
    /// <summary>
    /// Wraps the standard ComboBox: Items is a ListItemCollection built on this box (BaseItems
    /// gives it the base list), and DropDown's Changed event copies a positive width into
    /// DropDownWidth. SelectedValue reads and matches the sub item at ValueSubItemIndex, comparing
    /// by Equals or by ordinal string form. AllowDrop false closes a list only after it has opened.
    /// Setting TextFormat re-adds the base items so their text is asked for again, keeping the
    /// selected index.
    /// </summary>
    public class GcComboBox : ComboBox, ISupportInitialize
    {
        private string _textFormat = "";

        public GcComboBox()
        {
            Items = new ListItemCollection(this);
            DropDown.Changed += (sender, e) =>
            {
                if (DropDown.Width > 0)
                {
                    DropDownWidth = DropDown.Width;
                }
            };
        }

        public GcComboBox(IContainer container) : this()
        {
            container?.Add(this);
        }

        public new ListItemCollection Items { get; }

        internal ComboBox.ObjectCollection BaseItems => base.Items;

        public ListColumnCollection ListColumns { get; } = new ListColumnCollection();

        public ListHeaderPane ListHeaderPane { get; } = new ListHeaderPane();

        public ListGridLines ListGridLines { get; } = new ListGridLines();

        public new DropDown DropDown { get; } = new DropDown();

        public SideButtonCollection SideButtons { get; } = new SideButtonCollection();

        /// <summary>How an item shows, e.g. "[0] : [2]" for the first and third sub items.</summary>
        public string TextFormat
        {
            get { return _textFormat; }
            set
            {
                _textFormat = value ?? "";
                RefreshItems();
            }
        }

        /// <summary>The sub item whose value is SelectedValue.</summary>
        public int ValueSubItemIndex { get; set; }

        public new ListItem SelectedItem => SelectedIndex < 0 ? null : Items[SelectedIndex];

        /// <summary>
        /// The value sub item of the selected item (null when none is selected). Setting it selects the first item
        /// holding that value, or none.
        /// </summary>
        public new object SelectedValue
        {
            get
            {
                var item = SelectedItem;
                return item == null || item.SubItems.Count <= ValueSubItemIndex ? null : item.SubItems[ValueSubItemIndex].Value;
            }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].SubItems.Count > ValueSubItemIndex && SameValue(Items[i].SubItems[ValueSubItemIndex].Value, value))
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
                SelectedIndex = -1;
            }
        }

        public ContentAlignment ContentAlignment { get; set; }

        public new FlatStyleEx FlatStyle { get; set; }

        public bool HighlightText { get; set; }

        public CrLfMode AcceptsCrLf { get; set; }

        public TabCharMode AcceptsTabChar { get; set; }

        public BorderStyle BorderStyle { get; set; }

        /// <summary>Clears the selection and the typed text.</summary>
        public void Clear()
        {
            SelectedIndex = -1;
            Text = "";
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (!DropDown.AllowDrop)
            {
                BeginInvoke((Action)(() => DroppedDown = false));
            }
            base.OnDropDown(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (HighlightText && DropDownStyle != ComboBoxStyle.DropDownList)
            {
                SelectAll();
            }
        }

        private void RefreshItems()
        {
            if (base.Items.Count == 0)
            {
                return;
            }
            int selected = SelectedIndex;
            BeginUpdate();
            var items = new object[base.Items.Count];
            base.Items.CopyTo(items, 0);
            base.Items.Clear();
            base.Items.AddRange(items);
            SelectedIndex = selected;
            EndUpdate();
        }

        private static bool SameValue(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            return a.Equals(b) || string.Equals(Convert.ToString(a), Convert.ToString(b), StringComparison.Ordinal);
        }
    }
}
