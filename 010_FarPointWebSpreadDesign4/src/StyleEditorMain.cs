/*
 * Dialog that hosts the classes marked with StyleEditorAttribute as tab pages and drives them as
 * one editor. On construction it creates one instance of each marked type and orders the tabs by
 * Index. Setting Style, or calling Init, runs each page through pre-init, then comparison against
 * the styles in the selected range, then init. OK and Apply validate all pages, apply each one,
 * then update the spread, and a failed validation keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4 {
    partial class StyleEditor : Form, IStyleEditorControl {

        private StyleWrapper _style;
        private Node _root;

        public StyleEditor() {
            InitializeComponent();
            InitTabPage();
        }

        public StyleWrapper Style {
            get { return _style; }
            // Assigning a different style reruns the full page setup, and assigning the same one
            // does nothing.
            set {
                if (_style != value) {
                    _style = value;
                    SetPages();
                }
            }
        }

        public Node Root {
            get { return _root; }
            set {
                // A new root reruns only OnInit on the pages, with no pre-init or comparison.
                if (_root != value) {
                    _root = value;
                    OnInit();
                }
            }
        }

        public bool OnPreInit() {
            // Each page receives the dialog's style and root before its own reset.
            ForEachPage(ctl => {
                ctl.Style = _style;
                ctl.Root = _root;
                ctl.OnPreInit();
            });
           
            return true;
        }

        /// <summary>
        /// The argument is unused; each page is compared against the styles of the current
        /// selection instead.
        /// </summary>
        public bool OnCompareStyle(StyleWrapper style) {
            ForEachPage(ctl => Compare(ctl));
            return true;
        }

        public bool OnInit() {
            ForEachPage(ctl => ctl.OnInit());

            return true;
        }

       
        public bool OnApply() {
           
            // Every page applies its changes before the spread is refreshed from the root.
            ForEachPage(ctl => ctl.OnApply());
            
            // Update Spread
            Util.UpdateSpread(_root);

            return true;
        }

        public bool OnValidate() {
            // Stops at the first page that fails validation.
            foreach (TabPage page in tabControl1.TabPages) {
                if (page.Controls.Count > 0) {
                    IStyleEditorControl edit = page.Controls[0] as IStyleEditorControl;
                    if (edit != null && !edit.OnValidate()) {
                        return false;
                    }
                }
            }
            return true;
        }

        public void Init(StyleWrapper style, Node root) {
            _style = style;
            _root = root;

            SetPages();
        }

        private void SetPages() {
            // A StartPage entry in the root selects that tab by name, which matches the page.Name
            // set from attr.Name in InitTabPage.
            if (_root["StyleEditor.StartPage"] != null) {
                string tabName = (string)_root["StyleEditor.StartPage"].Value;
                tabControl1.SelectTab(tabName);
            }

            // The order matters: pages reset, then collect the values they share, then display
            // them.
            OnPreInit();
            OnCompareStyle(null);
            OnInit();
        }
        
        private void InitTabPage() {
            Dictionary<int, TabPage> pages = new Dictionary<int,TabPage>();
            // Scan Style Editor Control Atribute.
            Util.ActionByAttribute<StyleEditorAttribute>((type, attr) => {
                TabPage page = new TabPage(attr.Name);
                page.Name = attr.Name;
                // Dictionary.Add throws ArgumentException if two editors share an Index.
                pages.Add(attr.Index, page);

                Control c = (Control)Activator.CreateInstance(type);
                page.Controls.Add(c);
                c.Dock = DockStyle.Fill;
            });

            int[] keys = new int[pages.Count];
            pages.Keys.CopyTo(keys, 0);
            // The keys are sorted so tabs appear by ascending Index; for example, indexes 3, 1 and
            // 2 give the tab order 1, 2, 3.
            System.Array.Sort(keys);
            
            foreach (int key in keys) {
                tabControl1.TabPages.Add(pages[key]);
            }
        }

        private void applyButton_Click(object sender, EventArgs e) {
            if (OnValidate()) {
                OnApply();
            }
        }

        private void buttonOk_Click(object sender, EventArgs e) {
            if (OnValidate()) {
                OnApply();
            }
            else {
                // buttonOk has DialogResult OK, so resetting it to None keeps the dialog open
                // after a failed validation.
                this.DialogResult = DialogResult.None;
            }
        }

        private void ForEachPage(Action<IStyleEditorControl> action) {
            foreach (TabPage page in tabControl1.TabPages) {
                if (page.Controls.Count > 0) {
                    // Only the first control on a page is treated as its editor, and pages without
                    // an IStyleEditorControl are skipped.
                    IStyleEditorControl edit = page.Controls[0] as IStyleEditorControl;
                    if (edit != null) {
                        action(edit);
                    }
                }
            }
        }

        /// <summary>
        /// Feeds each cell, column or row of the selected range to the editor until the editor
        /// reports that nothing is shared. For any other target, only the edited style itself is
        /// compared. For a Cell target with Row 2 and RowCount 3, rows 2, 3 and 4 are visited.
        /// </summary>
        private void Compare(IStyleEditorControl editor) {
            Range range = Util.GetRange(_root).Value;
            RalraNo sheetView = Util.GetSpread(_root);
            bool isDifferent = false;
            if (_style.Target is Cell) {
                for (int row = range.Row; row < range.Row + range.RowCount; row++) {
                    if (isDifferent) {
                        return;
                    }
                    for (int col = range.Col; col < range.Col + range.ColCount; col++) {
                        Cell cell = sheetView.Cells[row, col];
                        StyleWrapper c = new StyleWrapper(cell);
                        isDifferent = editor.OnCompareStyle(c);
                        // The break leaves the column loop, and the check at the top of the row
                        // loop then returns.
                        if (isDifferent) {
                            break;
                        }
                    }
                }
            }
            else if (_style.Target is Column) {
                for (int i = range.Col; i < range.Col + range.ColCount; i++) {
                    Column col = sheetView.Columns[i];
                    StyleWrapper c = new StyleWrapper(col);
                    isDifferent = editor.OnCompareStyle(c);
                    if (isDifferent) {
                        return;
                    }
                }
            }
            else if (_style.Target is Row) {
                for (int i = range.Row; i < range.Row + range.RowCount; i++) {
                    Row row = sheetView.Rows[i];
                    StyleWrapper c = new StyleWrapper(row);
                    isDifferent = editor.OnCompareStyle(c);
                    if (isDifferent) {
                        return;
                    }
                }
            }
            else {
                editor.OnCompareStyle(_style);
            }
        }
    }
}
