/*
 * Shows a dialog that edits the named style collection of the grid found from the designer's root
 * node. The constructor stores a Clone of each style in _saved before anything changes. Adds,
 * removes and property edits go straight into the grid's collection, and the list is refilled from
 * that collection after each of them. OnFormClosed either puts the saved styles back or, for OK,
 * marks the designer dirty and updates the grid.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Manages the grid's named styles: lists them, adds and removes them, and edits the selected
    /// one in a property grid. OK updates the grid; Cancel puts back the styles it had when the
    /// form opened.
    /// </summary>
    internal class StyleManForm : Form
    {
        private readonly Node _root;
        private readonly RalraNo _spread;
        /// <summary>
        /// Filled by Clone when the form opens; these replace the collection's contents on any
        /// close other than OK.
        /// </summary>
        private readonly List<NamedStyle> _saved = new List<NamedStyle>();
        private readonly ListBox _list = new ListBox();
        private readonly PropertyGrid _grid = new PropertyGrid();

        /// <summary>
        /// Opens on the grid of the designer's root, with the named style selected (none if null).
        /// </summary>
        public StyleManForm(Node root, string styleName)
        {
            _root = root;
            _spread = Util.GetSpread(root);
            foreach (NamedStyle style in _spread.NamedStyles)
            {
                _saved.Add((NamedStyle)style.Clone());
            }

            Text = "Named Style Editor";
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 400);

            _list.Name = "styleList";
            _list.Location = new Point(12, 12);
            _list.Size = new Size(180, 310);
            _list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _list.DisplayMember = "Name";
            // The property grid edits the selected style object itself, so a change lands in the
            // collection at once.
            _list.SelectedIndexChanged += (s, e) => _grid.SelectedObject = _list.SelectedItem;
            _grid.Name = "styleGrid";
            _grid.Location = new Point(200, 12);
            _grid.Size = new Size(348, 344);
            _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _grid.ToolbarVisible = false;
            // The list is refilled after each property change so a changed name shows, with the
            // edited style kept selected.
            _grid.PropertyValueChanged += (s, e) => FillList(_list.SelectedItem as NamedStyle);

            Button add = new Button { Name = "addButton", Text = "New", Location = new Point(12, 333), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            Button remove = new Button { Name = "removeButton", Text = "Remove", Location = new Point(93, 333), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(392, 365), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(473, 365), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            add.Click += new EventHandler(Add_Click);
            remove.Click += new EventHandler(Remove_Click);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _list, _grid, add, remove, ok, cancel });

            // With a null name no style is selected at first.
            FillList(styleName == null ? null : _spread.NamedStyles.Find(styleName));
        }

        private void FillList(NamedStyle selected)
        {
            _list.Items.Clear();
            foreach (NamedStyle style in _spread.NamedStyles)
            {
                _list.Items.Add(style);
            }
            _list.SelectedItem = selected;
        }

        private void Add_Click(object sender, EventArgs e)
        {
            // The suggested name starts at the count plus one and counts up past names in use:
            // with 2 styles where "NamedStyle3" exists, "NamedStyle4" is offered.
            int i = _spread.NamedStyles.Count + 1;
            while (_spread.NamedStyles.Find("NamedStyle" + i) != null)
            {
                i++;
            }
            string name = Util.InputBox("Name of the new style:", Text, "NamedStyle" + i);
            // An empty answer adds nothing; a name already in use is refused with a message and
            // nothing is added.
            if (name.Length == 0)
            {
                return;
            }
            if (_spread.NamedStyles.Find(name) != null)
            {
                MessageBox.Show(this, "A style named \"" + name + "\" exists already.", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            NamedStyle style = new NamedStyle(name);
            _spread.NamedStyles.Add(style);
            FillList(style);
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            NamedStyle selected = _list.SelectedItem as NamedStyle;
            if (selected == null)
            {
                return;
            }
            // The collection is rebuilt from every style except the selected one, compared by
            // reference, and the list is left with no selection.
            List<NamedStyle> rest = new List<NamedStyle>();
            foreach (NamedStyle style in _spread.NamedStyles)
            {
                if (style != selected)
                {
                    rest.Add(style);
                }
            }
            _spread.NamedStyles.Clear();
            _spread.NamedStyles.AddRange(rest.ToArray());
            FillList(null);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Cancel, the close box or any other result than OK restores the saved styles; only OK
            // marks the designer dirty and updates the grid.
            if (DialogResult != DialogResult.OK)
            {
                _spread.NamedStyles.Clear();
                _spread.NamedStyles.AddRange(_saved.ToArray());
            }
            else
            {
                Util.CreateNode(_root, "Dirty", true);
                Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
            }
            base.OnFormClosed(e);
        }
    }
}
