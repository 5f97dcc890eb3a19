/*
 * Edits the borders of a style, or of a spread range of cells, columns or rows, through two
 * embedded HTML pages: one draws the border grid and one picks the line style. OnPreInit resets
 * state and reads the existing borders into six side slots, turning disagreeing values into null.
 * OnInit wires the side checkboxes and loads both pages, and their DocumentCompleted handlers
 * create the script editor objects and push the merged sides and the starting pen to them. Width,
 * color and button changes send the Current pen string to the scripts. OnApply reads the six sides
 * back and writes them onto every target, using Center and Middle for inner edges.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Design4.Editor
{
    [StyleEditor("Border", 3)]
    internal partial class StyleBorder : StyleEditorControl
    {
        #region constants

        /// <summary>
        /// Index order is shared with _sides and _btns, and the first four match the BorderWrapper
        /// indexes 0 to 3. The names are also joined into script member names such as
        /// "set_TopBorder" and must equal the checkbox names without their "button" prefix.
        /// </summary>
        private static readonly string[] SIDE = new string[] { "Left", "Top", "Right", "Bottom", "Center", "Middle" };

        #endregion constants

        #region fields

        /// <summary>
        /// Merged border for each side in SIDE order; null means the targets disagree on that side,
        /// and an IsEmpty entry means no border has been recorded yet.
        /// </summary>
        private readonly BorderSide[] _sides;
        private readonly CheckBox[] _btns;

        /// <summary>
        /// Row and column counts capped at 2 and passed to CreateBorderEditor; a value of 2 means
        /// the range has inner lines.
        /// </summary>
        private int _rowCount = 1;
        private int _colCount = 1;
        /// <summary>
        /// Script objects returned by the loaded pages; they stay null until the matching
        /// DocumentCompleted runs, and the helpers check for that.
        /// </summary>
        private object _borderEditor;
        private object _borderStyleEditor;
        
        /// <summary>
        /// Only set when the target is not a StyleInfo; OnApply and the init loops read them only
        /// in that case.
        /// </summary>
        private Range _range;
        private RalraNo _spread;
        
        #endregion fields

        #region constructor

        public StyleBorder()
        {
            InitializeComponent();
            _sides = new BorderSide[6];

            _btns = new CheckBox[6];
            _btns[0] = buttonLeft;
            _btns[1] = buttonTop;
            _btns[2] = buttonRight;
            _btns[3] = buttonBottom;
            _btns[4] = buttonCenter;
            _btns[5] = buttonMiddle;
        }

        #endregion constructor

        #region properites

        /// <summary>
        /// Pen string built as "style width color", for example "solid medium #000000". The width
        /// uses the full unit text when a unit is set and the bare keyword otherwise. Before the
        /// style page loads, the style part is empty.
        /// </summary>
        private BorderSide Current
        {
            get
            {
                return new BorderSide(
                    string.Format(CultureInfo.InvariantCulture,
                        "{0} {1} {2}",
                        GetClientSelectedBorderStyle(),
                        unitEditor1.Value.Unit != null ? unitEditor1.Value.ToString() : unitEditor1.Value.Value,
                        ColorTranslator.ToHtml(colorPicker11.Color).ToLowerInvariant()));
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Returns every field and control to a neutral state, then gathers the borders of the
        /// current target into _sides before the pages load.
        /// </summary>
        protected override bool OnPreInit()
        {
            _rowCount = 1;
            _colCount = 1;
            _borderEditor = null;
            _borderStyleEditor = null;
            for (int i = 0; i < _sides.Length; i++)
            {
                _sides[i] = new BorderSide();
            }

            foreach (CheckBox btn in _btns)
            {
                // The handler is detached before Checked is reset so that the reset does not push
                // anything to the script page; OnInit attaches it again.
                btn.CheckedChanged -= new EventHandler(button_CheckedChanged);
                btn.Enabled = true;
                btn.Checked = false;
            }
            buttonInside.Enabled = true;
            labelInside.Enabled = true;

            // Receives callbacks from both pages' scripts and raises them here as ClientSetBorder
            // and ClientBorderStyleChanged.
            BorderClientObject eh = new BorderClientObject();
            eh.ClientSetBorder -= new EventHandler<ClientSetBorderEventArgs>(client_ClientSetBorder);
            eh.ClientSetBorder += new EventHandler<ClientSetBorderEventArgs>(client_ClientSetBorder);

            eh.ClientBorderStyleChanged -= new EventHandler<ClientBorderStyleChangedEventArgs>(client_ClientBorderStyleChanged);
            eh.ClientBorderStyleChanged += new EventHandler<ClientBorderStyleChangedEventArgs>(client_ClientBorderStyleChanged);

            fpWebBrowser1.ObjectForScripting = eh;
            fpWebBrowser2.ObjectForScripting = eh;

            if (Style.Target is StyleInfo)
            {
                _colCount = _rowCount = 1;
            }
            else
            {
                _range = Util.GetRange(Root).Value;
                _spread = Util.GetSpread(Root);
                // Any span larger than one is capped at 2. For example, a 3 by 1 cell range gives
                // _rowCount 2 and _colCount 1, so Middle and Inside stay enabled while Center
                // becomes indeterminate and disabled.
                if (_range.ColCount > 1)
                {
                    _colCount = 2;
                }
                if (_range.RowCount > 1)
                {
                    _rowCount = 2;
                }
            }
            if (_rowCount == 1 && _colCount == 1)
            {
                buttonInside.Enabled = false;
                labelInside.Enabled = false;
            }
            if (_rowCount == 1)
            {
                buttonMiddle.CheckState = CheckState.Indeterminate;
                buttonMiddle.Enabled = false;
            }
            if (_colCount == 1)
            {
                buttonCenter.CheckState = CheckState.Indeterminate;
                buttonCenter.Enabled = false;
            }
            BorderWrapper bw;
            if (Style.Target is StyleInfo)
            {
                // A single style has only the four outer sides, so Center and Middle stay empty.
                bw = new BorderWrapper(Style.Border);
                InitBorderSide(bw[0], 0);
                InitBorderSide(bw[1], 1);
                InitBorderSide(bw[2], 2);
                InitBorderSide(bw[3], 3);
            }
            else if (_range.Type == "Cell")
            {
                // Each cell feeds its edges into either an outer slot or an inner slot. With two
                // rows, row 0's top goes to Top and its bottom to Middle, and row 1's top goes to
                // Middle and its bottom to Bottom. Both faces of an inner line therefore meet in
                // Middle, and any difference marks it as a conflict.
                for (int iRow = _range.Row, rowMax = _range.Row + _range.RowCount - 1; iRow <= rowMax; iRow++)
                {
                    for (int iCol = _range.Col, colMax = _range.Col + _range.ColCount - 1; iCol <= colMax; iCol++)
                    {
                        Cell cell = _spread.Cells[iRow, iCol];
                        bw = new BorderWrapper(cell.Border);
                        InitBorderSide(bw[1], iRow == _range.Row ? 1 : 5);
                        InitBorderSide(bw[3], iRow == _range.Row + _range.RowCount - 1 ? 3 : 5);
                        InitBorderSide(bw[0], iCol == _range.Col ? 0 : 4);
                        InitBorderSide(bw[2], iCol == _range.Col + _range.ColCount - 1 ? 2 : 4);
                    }
                }
            }
            else if (_range.Type == "Column")
            {
                for (int iCol = _range.Col, colMax = _range.Col + _range.ColCount - 1; iCol <= colMax; iCol++)
                {
                    Column col = _spread.Columns[iCol];
                    bw = new BorderWrapper(col.Border);
                    InitBorderSide(bw[0], iCol == _range.Col ? 0 : 4);
                    InitBorderSide(bw[2], iCol == _range.Col + _range.ColCount - 1 ? 2 : 4);
                }
            }
            else if (_range.Type == "Row")
            {
                for (int iRow = _range.Row, rowMax = _range.Row + _range.RowCount - 1; iRow <= rowMax; iRow++)
                {
                    Row row = _spread.Rows[iRow];
                    bw = new BorderWrapper(row.Border);
                    InitBorderSide(bw[1], iRow == _range.Row ? 1 : 5);
                    InitBorderSide(bw[3], iRow == _range.Row + _range.RowCount - 1 ? 3 : 5);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after OnPreInit has set the checkbox states. Attaching the handlers only now keeps
        /// those initial states from being sent to the script.
        /// </summary>
        protected override bool OnInit()
        {
            foreach (CheckBox btn in _btns)
            {
                btn.CheckedChanged += new EventHandler(button_CheckedChanged);
            }
            if (fpWebBrowser1.Document != null)
            {
                fpWebBrowser1.DocumentText = "";
            }
            // When navigation completes, webBrowser1_DocumentCompleted fires; the same happens for
            // the second browser, which fires webBrowser2_DocumentCompleted.
            fpWebBrowser1.Navigate("fpdesign:res:FarPoint.Web.Spread.Design4.Editor.BorderEditor.htm");
            if (fpWebBrowser2.Document != null)
            {
                fpWebBrowser2.DocumentText = "";
            }
            fpWebBrowser2.Navigate("fpdesign:res:FarPoint.Web.Spread.Design4.Editor.BorderStyle.htm");
            return true;
        }

        protected override bool OnApply()
        {
            // Holds one entry per SIDE name; a conflicted side comes back as null.
            BorderSide[] sides = GetClientBorders();
            // Reused across loop passes, so only the slots a branch assigns change. In the Column
            // branch entries 1 and 3 stay null, and in the Row branch entries 0 and 2 stay null.
            BorderSide[] borders = new BorderSide[4];
            if (Style.Target is StyleInfo)
            {
                BorderWrapper bw = new BorderWrapper(Style.Border);
                borders[0] = sides[0];
                borders[1] = sides[1];
                borders[2] = sides[2];
                borders[3] = sides[3];
                bw.SetBorder(borders);
                return true;
            }
            if (_range.Type == "Cell")
            {
                // This is the reverse of the OnPreInit mapping. For a 2 by 2 range, cell (rowMin,
                // colMax) gets Top, Middle, Right and Center as its top, bottom, right and left
                // borders.
                int rowMin = _range.Row;
                int rowMax = rowMin + _range.RowCount - 1;
                int colMin = _range.Col;
                int colMax = colMin + _range.ColCount - 1;
                for (int iRow = rowMin; iRow <= rowMax; iRow++)
                {
                    // border top,bottom for row
                    borders[1] = (iRow == rowMin) ? sides[1] : sides[5];
                    borders[3] = (iRow == rowMax) ? sides[3] : sides[5];
                    for (int iCol = colMin; iCol <= colMax; iCol++)
                    {
                        // border left,right for cell
                        borders[0] = (iCol == colMin) ? sides[0] : sides[4];
                        borders[2] = (iCol == colMax) ? sides[2] : sides[4];
                        Cell cell = _spread.Cells[iRow, iCol];
                        BorderWrapper bw = new BorderWrapper(cell.Border);
                        bw.SetBorder(borders);
                    }
                }
            }
            else if (_range.Type == "Column")
            {
                int colMin = _range.Col;
                int colMax = colMin + _range.ColCount - 1;
                for (int iCol = colMin; iCol <= colMax; iCol++)
                {
                    // border left,right for column
                    borders[0] = (iCol == colMin) ? sides[0] : sides[4];
                    borders[2] = (iCol == colMax) ? sides[2] : sides[4];
                    Column col = _spread.Columns[iCol];
                    BorderWrapper bw = new BorderWrapper(col.Border);
                    bw.SetBorder(borders);
                }
            }
            else if (_range.Type == "Row")
            {
                int rowMin = _range.Row;
                int rowMax = rowMin + _range.RowCount - 1;
                for (int iRow = rowMin; iRow <= rowMax; iRow++)
                {
                    // border top,bottom for row
                    borders[1] = (iRow == rowMin) ? sides[1] : sides[5];
                    borders[3] = (iRow == rowMax) ? sides[3] : sides[5];
                    Row row = _spread.Rows[iRow];
                    BorderWrapper bw = new BorderWrapper(row.Border);
                    bw.SetBorder(borders);
                }
            }
            // The StyleInfo path returns true above without calling the base method.
            return base.OnApply();
        }

        /// <summary>
        /// Merges one target's border into a slot. An empty slot takes the incoming border, an
        /// equal border leaves the slot unchanged, and a different one sets it to null for good.
        /// Because an empty slot is simply replaced, a border that is empty on one cell but set on
        /// a later cell is not treated as a conflict.
        /// </summary>
        private void InitBorderSide(BorderSide border, int destSide)
        {
            if (_sides[destSide] != null)
            {
                if (_sides[destSide].IsEmpty)
                {
                    _sides[destSide] = border;
                }
                else if (!object.Equals(_sides[destSide], border))
                {
                    _sides[destSide] = null;
                }
            }
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Builds the grid editor for the capped counts, then shows each side as either
            // conflicted or with its merged border.
            _borderEditor = fpWebBrowser1.Document.InvokeScript("CreateBorderEditor", new object[] { _rowCount, _colCount });
            for (int i = 0; i < SIDE.Length; i++)
            {
                if (_sides[i] == null)
                {
                    SetClientConflict(SIDE[i], true);
                }
                else
                {
                    SetClientBorder(SIDE[i], _sides[i]);
                }
            }
            // Passing no side names only sets the pen to Current, so later clicks draw with the
            // selected style.
            SetClientBorder(null, Current);
        }

        /// <summary>
        /// Seeds the style, color and width controls from the first side, in SIDE order, that has a
        /// meaningful value. Conflicted slots are skipped, and the defaults Solid, black and medium
        /// apply when no side has a value.
        /// </summary>
        private void webBrowser2_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            _borderStyleEditor = fpWebBrowser2.Document.InvokeScript("CreateBorderStyleEditor");

            string bs = "Solid";
            Color bc = Color.Black;
            string bw = "medium";
            for (int i = 0; i < SIDE.Length; i++)
            {
                if (_sides[i] != null)
                {
                    if (_sides[i].Style != null)
                    {
                        if (!(_sides[i].Style == System.Web.UI.WebControls.BorderStyle.NotSet))
                        {
                            bs = _sides[i].Style.Value.ToString();
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < SIDE.Length; i++)
            {
                if (_sides[i] != null)
                {
                    if (_sides[i].Color != null)
                    {
                        if (_sides[i].Color != Color.Empty)
                        {
                            bc = _sides[i].Color.Value;
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < SIDE.Length; i++)
            {
                if (_sides[i] != null)
                {
                    if (_sides[i].Width != null)
                    {
                        // Empty text and "0px" count as no width, so a zero-width side does not
                        // override the medium default.
                        if (_sides[i].Width.Value != "" && _sides[i].Width.Value != "0px")
                        {
                            bw = _sides[i].Width.Value;
                            break;
                        }
                    }
                }
            }

            Util.InvokeMethod(_borderStyleEditor, "set_Selected", new object[] { bs + " " });
            colorPicker11.Color = bc;
            // ForceValue is used here, whereas the color assignment above raises ColorChanged,
            // which passes through SetClientBorder and, once the border editor exists, updates its
            // pen.
            unitEditor1.ForceValue(bw);
            Util.InvokeMethod(_borderStyleEditor, "set_BorderColor", new object[] { ColorTranslator.ToHtml(colorPicker11.Color).ToLowerInvariant() });
        }

        /// <summary>
        /// Does nothing until the grid editor exists. A non-null border first becomes the pen, and
        /// then each comma-separated side is drawn. When force is true, set_&lt;Side&gt;Border
        /// receives true; otherwise it is called with no arguments.
        /// </summary>
        private void SetClientBorder(string sides, BorderSide border, bool force)
        {
            if (_borderEditor == null)
            {
                return;
            }
            if (border != null)
            {
                Util.InvokeMethod(_borderEditor, "set_BorderStyle", new object[] { border.ToString() });
            }
            if (!string.IsNullOrEmpty(sides))
            {
                string[] ss = sides.Split(new char[] { ',' });
                foreach (string s in ss)
                {
                    if (force)
                    {
                        Util.InvokeMethod(_borderEditor, "set_" + s + "Border", new object[] { force });
                    }
                    else
                    {
                        Util.InvokeMethod(_borderEditor, "set_" + s + "Border", new object[] { });
                    }
                }
            }
        }

        private void SetClientBorder(string sides, BorderSide border)
        {
            SetClientBorder(sides, border, false);
        }

        /// <summary>
        /// Returns null for a conflicted side. When the parsed text has neither a style nor a
        /// color, the width is cleared so that a width alone does not count as a border.
        /// </summary>
        private BorderSide GetClientBorder(string side)
        {
            if (GetClientConflict(side))
            {
                return null;
            }
            string border = (string)Util.InvokeMethod(_borderEditor, "get_" + side + "Border", new object[] { });
            BorderSide bs = new BorderSide(border);
            if (bs.Style == null && bs.Color == null)
            {
                bs.Width.Value = "";
            }
            return bs;
        }

        private BorderSide[] GetClientBorders()
        {
            BorderSide[] borders = new BorderSide[6];
            for (int i = 0; i < SIDE.Length; i++)
            {
                borders[i] = GetClientBorder(SIDE[i]);
            }
            return borders;
        }

        private string GetClientSelectedBorderStyle()
        {
            if (_borderStyleEditor != null)
            {
                string style = (string)Util.InvokeMethod(_borderStyleEditor, "get_Selected", new object[] { });
                // Lowercased so it matches the CSS-style text that Current builds.
                return style.ToLowerInvariant();
            }
            else
            {
                return string.Empty;
            }
        }

        private void SetClientConflict(string sides, bool value)
        {
            if (!string.IsNullOrEmpty(sides))
            {
                string[] ss = sides.Split(new char[] { ',' });
                foreach (string s in ss)
                {
                    // Each name is sent separately, so a list like "Center,Middle" makes two
                    // calls.
                    Util.InvokeMethod(_borderEditor, "set_Conflict", new object[] { s, value });
                }
            }
        }

        private bool GetClientConflict(string side)
        {
            if (_borderEditor == null)
            {
                // Before the page loads, every side counts as conflicted, so GetClientBorders
                // returns all nulls.
                return true;
            }
            return (bool)Util.InvokeMethod(_borderEditor, "get_Conflict", new object[] { side });
        }

        /// <summary>
        /// Mirrors a side drawn or cleared in the page onto its checkbox. A side is checked when
        /// its style is set and not NotSet.
        /// </summary>
        private void client_ClientSetBorder(object sender, ClientSetBorderEventArgs e)
        {
            BorderSide bs = new BorderSide(e.Style);
            bool chk = bs.Style != null && bs.Style != System.Web.UI.WebControls.BorderStyle.NotSet;
            int i = Array.IndexOf(SIDE, e.Side);
            CheckBox btn = _btns[i];
            if (btn.Checked != chk)
            {
                // The handler is detached around the change so that setting Checked does not echo
                // the border back to the script.
                btn.CheckedChanged -= new EventHandler(button_CheckedChanged);
                btn.Checked = chk;
                btn.CheckedChanged += new EventHandler(button_CheckedChanged);
            }
        }

        /// <summary>
        /// Clears all six conflict marks and forces an empty border on every side. Current is then
        /// restored as the pen, because the empty border replaced it.
        /// </summary>
        private void buttonNone_Click(object sender, EventArgs e)
        {
            SetClientConflict("Left,Top,Right,Bottom,Center,Middle", false);
            SetClientBorder("Left,Top,Right,Bottom,Center,Middle", new BorderSide(), true);
            SetClientBorder(null, Current);
        }

        /// <summary>
        /// Only the outer four sides are cleared of conflict and drawn with the current pen.
        /// </summary>
        private void buttonOutline_Click(object sender, EventArgs e)
        {
            SetClientConflict("Left,Top,Right,Bottom", false);
            SetClientBorder("Left,Top,Right,Bottom", Current, true);
        }

        /// <summary>
        /// Only the inner lines are affected; the button is disabled when the target is a single
        /// cell or a style.
        /// </summary>
        private void buttonInside_Click(object sender, EventArgs e)
        {
            SetClientConflict("Center,Middle", false);
            SetClientBorder("Center,Middle", Current, true);
        }

        private void button_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox btn = (CheckBox)sender;
            // For example, "buttonTop" becomes "Top", which must match an entry in SIDE.
            string side = btn.Name.Replace("button", "");
            SetClientConflict(side, false);
            // A checked box draws the side with Current. An unchecked box passes no border, so the
            // pen is left unchanged and set_<Side>Border is called with no arguments.
            SetClientBorder(side, btn.Checked ? Current : null);
        }

        /// <summary>
        /// Keeps the style preview's color and the grid pen in step with the picker.
        /// </summary>
        private void colorPicker11_ColorChanged(object sender, EventArgs e)
        {
            if (_borderStyleEditor != null)
            {
                Util.InvokeMethod(_borderStyleEditor, "set_BorderColor", new object[] { ColorTranslator.ToHtml(colorPicker11.Color).ToLowerInvariant() });
            }
            SetClientBorder(null, Current);
        }

        private void unitEditor1_ValueChanged(object sender, EventArgs e)
        {
            if (_borderStyleEditor != null)
            {
                string s;
                // A value with a unit is sent as its full text, a thin, medium or thick keyword is
                // sent as is, and any other unitless value is sent as an empty string.
                if (unitEditor1.Value.Unit != null)
                {
                    s = unitEditor1.Value.ToString();
                }
                else if (unitEditor1.Value.Value == "thin" || unitEditor1.Value.Value == "medium" || unitEditor1.Value.Value == "thick")
                {
                    s = unitEditor1.Value.Value;
                }
                else
                {
                    s = "";
                }
                Util.InvokeMethod(_borderStyleEditor, "set_BorderWidth", new object[] { s });
            }
            SetClientBorder(null, Current);
        }

        /// <summary>
        /// A style picked in the second page only changes the pen; sides already drawn are left
        /// alone.
        /// </summary>
        private void client_ClientBorderStyleChanged(object sender, ClientBorderStyleChangedEventArgs e)
        {
            SetClientBorder(null, Current);
        }

        #endregion methods
    }
}
