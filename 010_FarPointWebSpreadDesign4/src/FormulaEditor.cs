/*
 * Shows a dialog where a cell's formula is typed, with a list of the engine's functions beside it.
 * The list is filled once in the constructor from the functions collection. Selecting an entry
 * shows its category and description, and double-clicking one types its name and an opening
 * parenthesis at the caret. The caller sets _cell before showing the form: OnShown loads its
 * formula with a leading "=", and Apply, run by OK, strips that sign, writes the formula and
 * passes the cell to the update delegate.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using FarPoint.Web.Spread.Design4.Editor;

    /// <summary>
    /// Edits the formula of a cell, with the engine's functions listed to insert (a function's
    /// category and description show when it is selected). OK puts the formula in the cell (a
    /// formula the cell does not take leaves the old one) and hands the cell to the update
    /// callback.
    /// </summary>
    internal class FormulaEditor : Form
    {
        private readonly IntellisenseCollection _functions;
        private readonly UpdateCellFormula _update;
        private readonly TextBox _formula = new TextBox();
        private readonly ListBox _list = new ListBox();
        private readonly Label _description = new Label();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();

        /// <summary>
        /// The cell whose formula is edited; may be null.
        /// </summary>
        internal Cell _cell;

        public FormulaEditor(IntellisenseCollection functions, UpdateCellFormula update)
        {
            _functions = functions;
            _update = update;

            Text = "Formula Editor";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 320);

            _formula.Location = new Point(12, 12);
            _formula.Size = new Size(456, 60);
            _formula.Multiline = true;
            _formula.Name = "formulaTextBox";
            _list.Location = new Point(12, 80);
            _list.Size = new Size(180, 196);
            _list.Name = "functionList";
            _description.Location = new Point(200, 80);
            _description.Size = new Size(268, 196);
            _ok.Text = "OK";
            _ok.Location = new Point(312, 286);
            _ok.DialogResult = DialogResult.OK;
            _cancel.Text = "Cancel";
            _cancel.Location = new Point(393, 286);
            _cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = _ok;
            CancelButton = _cancel;

            // Only entries built by the function constructor have IsFunction set, so plain words
            // in the collection are left out of the list.
            foreach (IntellisenseInfo info in _functions)
            {
                if (info.IsFunction)
                {
                    _list.Items.Add(info);
                }
            }
            _list.SelectedIndexChanged += (s, e) =>
            {
                IntellisenseInfo info = _list.SelectedItem as IntellisenseInfo;
                _description.Text = info == null ? string.Empty : info.Category + Environment.NewLine + info.Description;
            };
            // SelectedText replaces any selected text, or inserts at the caret, for example
            // "SUM("; focus goes back to the box so typing continues after the parenthesis.
            _list.DoubleClick += (s, e) =>
            {
                IntellisenseInfo info = _list.SelectedItem as IntellisenseInfo;
                if (info != null)
                {
                    _formula.SelectedText = info.Name + "(";
                    _formula.Focus();
                }
            };
            // OK also carries DialogResult.OK, so its click runs Apply and then the dialog closes;
            // Cancel never reaches Apply.
            _ok.Click += (s, e) => Apply();

            Controls.AddRange(new Control[] { _formula, _list, _description, _ok, _cancel });
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // A null cell or an empty formula shows just "=", and a formula "A1+B1" shows as
            // "=A1+B1"; the caret is put at the end.
            _formula.Text = _cell == null || string.IsNullOrEmpty(_cell.Formula) ? "=" : "=" + _cell.Formula;
            _formula.SelectionStart = _formula.Text.Length;
        }

        private void Apply()
        {
            // Without a cell nothing is written and the update callback is not called.
            if (_cell == null)
            {
                return;
            }
            // Surrounding spaces are trimmed and one leading "=" is removed, so " =SUM(A1:A3) " is
            // stored as "SUM(A1:A3)".
            string formula = _formula.Text.Trim();
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
            }
            string old = _cell.Formula;
            // If the cell throws on the new formula, the formula read just before is put back, so
            // the cell keeps its old one.
            try
            {
                _cell.Formula = formula;
            }
            catch
            {
                _cell.Formula = old;
            }
            // The callback is called whether the new formula was taken or the old one restored.
            _update(_cell);
        }
    }
}
