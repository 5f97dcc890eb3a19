/*
 * Shows a modeless dialog where the user types the formula for a spreadsheet camera shape. The
 * constructor stops cell editing, clears the active selection, marks the root workbook as showing
 * a modeless form and fills the text box with "=" plus any existing formula. OK strips the text up
 * to the first '=' and assigns the rest to the shape's Formula. If that fails, a warning is shown
 * and the dialog stays open. Closing makes the shape the active windowless object, switches to its
 * sheet, clears selections and, after OK, reports that selection is done.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

internal class CameraShapeDataDialog : ModelessFormBase
{
    // Fields
    private static Point _lastLocation = new Point(Int32.MinValue, Int32.MinValue);
    private SpreadCameraShape _cameraShape;
    private IContainer components;
    private Button _cancel;
    private Button _ok;
    private ModelessTextBox _textBox;
    private TableLayoutPanel _layoutPanel;

    protected override void OnShown(EventArgs e)
    {
        if (_lastLocation.X != Int32.MinValue && _lastLocation.Y != Int32.MinValue)
        {
            this.Location = _lastLocation;
        }

        base.OnShown(e);
    }

    private void InitializeCaption()
    {
        ResourceManager rm = SpreadResources.ResManager;
        this.Text = rm.GetString("CameraShapeSelectData.Title");
        this._ok.Text = rm.GetString("Button.OK");
        this._cancel.Text = rm.GetString("Button.Cancel");
        // This choice overwrites the title set above: a null shape gets the create caption and any
        // other shape gets the edit caption.
        if (this._cameraShape == null)
        {
            this.Text = rm.GetString("Title.CreateCameraShape");
        }
        else
        {
            this.Text = rm.GetString("Title.EditCameraShape");
        }
    }

    public CameraShapeDataDialog(SpreadCameraShape cameraShape, RalraNo spread)
        : base(spread)
    {
        if (spread == null)
        {
            this.Close();
        }

        this.useStartSheetReferenceStyle = true;
        this.verticalPosition = VerticalPosition.Center;
        this.horizontalPosition = HorizontalPosition.Center;
        this.InitializeComponent();

        this._cameraShape = cameraShape;
        InitializeCaption();

        this._textBox.AutoExcludeSheetName = true;

        if (this.spread != null)
        {
            this.spread.StopCellEditing();
            spread.ActiveView.Selection.ClearSelection();
            this.spread.GetRootWorkbook().IsModelessFormShowing = true;
        }

        // Formula is held without the leading '=', so one is added for display, and
        // mButtonOK_Click removes it again.
        if (this._cameraShape != null && this._cameraShape.Formula != null)
        {
            this._textBox.Text = "=" + this._cameraShape.Formula;
        }

        AdjustLayout();
    }

    private void AdjustLayout()
    {
        // Row 0 takes the text box's real height instead of the designed 23. The form height is
        // then the sum of the row heights plus the padding; for example, 20+6+24 plus 6+6 gives a
        // client height of 62.
        int buttonsHeight = this._textBox.Height;
        this._layoutPanel.RowStyles[0].Height = buttonsHeight;

        int rowWidth = 0;
        for (int i = 0, count = this._layoutPanel.RowStyles.Count; i < count; i++)
        {
            rowWidth += (int)this._layoutPanel.RowStyles[i].Height;
        }

        // Only the height is recomputed, and the existing width is kept.
        this.ClientSize = new Size(this.ClientSize.Width, rowWidth + this.Padding.Top + this.Padding.Bottom);

        this._layoutPanel.Width = this.ClientSize.Width - this.Padding.Left - this.Padding.Right;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "CompactMode")
        {
            this.ActiveTextBox.Focus();
        }

        base.OnPropertyChanged(e);

    }

    protected override void OnClosed(EventArgs e)
    {
        if (this.spread != null)
        {
            this.spread.ActiveView.IsModelessFormShowing = false;

            this.spread.ActiveWindowlessObject = this._cameraShape;
            this.spread.Invalidate();
            // The sheet is switched only if the shape's sheet is still in the workbook and is not
            // already active.
            if (this._cameraShape != null && this._cameraShape.SheetView != null && this.spread.Sheets.Contains(this._cameraShape.SheetView)
                && (object)this._cameraShape.SheetView != (object)this.spread.ActiveSheet)
            {
                this.spread.ActiveSheet = this._cameraShape.SheetView;
            }

            ClearSelectionInSheets(spread);

            if (this.DialogResult == DialogResult.OK)
            {
                this.spread.OnSelectionDone();
            }
        }

        base.OnClosed(e);
    }


    private void mButtonOK_Click(object sender, EventArgs e)
    {
        ResourceManager rm = SpreadResources.ResManager;
        // Text made only of '=' characters, such as "=" or "==", would give an empty formula, so
        // it is rejected. A blank box passes and sets the formula to null.
        if (!String.IsNullOrEmpty(_textBox.Text) && _textBox.Text.Trim(new char[] { '=' }).Length == 0)
        {

            MessageBox.Show(rm.GetString("ErrorMessage"), rm.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            this._textBox.Focus();
            return;
        }


        string formula = null;
        if (!String.IsNullOrEmpty(this._textBox.Text))
        {
            // IndexOf returns -1 when there is no '=', so index becomes 0 and the whole text is
            // kept. For example, "=A1:B2" becomes "A1:B2" and "A1" stays "A1".
            int index = this._textBox.Text.IndexOf('=') + 1;
           formula = this._textBox.Text.Substring(index);
        }

        try
        {
            // If the Formula setter throws, the catch below warns the user and keeps the dialog
            // open with focus back in the text box.
            if(_cameraShape!=null)
                this._cameraShape.Formula = formula;
        }
        catch
        {
            MessageBox.Show(rm.GetString("ErrorMessage"), rm.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            this._textBox.Focus();
            return;
        }
        // DialogResult must be OK before Close so that OnClosed calls OnSelectionDone.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void mButtonCancel_Click(object sender, EventArgs e)
    {

        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// Removes one leading '=' and, only in that case, one enclosing pair of parentheses, then
    /// trims. For example, "=(A1:B2)" becomes "A1:B2", while " (A1) " is only trimmed to "(A1)".
    /// </summary>
    protected string NormalizeFormula(string formula)
    {
        if (formula.StartsWith("="))
        {
            formula = formula.Substring(1);
            if (formula.StartsWith("(") && formula.EndsWith(")"))
            {
                formula = formula.Substring(1, formula.Length - 2);
            }
        }

        return formula.Trim();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The text box spans all four columns of row 0. OK and Cancel sit in row 2 with a 6-pixel
    /// column between them, and AcceptButton and CancelButton map Enter and Esc to them.
    /// </summary>
    private void InitializeComponent()
    {
        this._layoutPanel = new TableLayoutPanel();
        this._textBox = new ModelessTextBox();
        this._cancel = new Button();
        this._ok = new Button();
        this._layoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _layoutPanel
        // 
        this._layoutPanel.ColumnCount = 4;
        this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6F));
        this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        this._layoutPanel.Controls.Add(this._textBox, 0, 0);
        this._layoutPanel.Controls.Add(this._ok, 1, 2);
        this._layoutPanel.Controls.Add(this._cancel, 3, 2);
        this._layoutPanel.Dock = DockStyle.Fill;
        this._layoutPanel.Location = new Point(0, 0);
        this._layoutPanel.Name = "tableLayoutPanel1";
        this._layoutPanel.RowCount = 3;
        this._layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
        this._layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
        this._layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
        this._layoutPanel.Size = new Size(321, 56);
        this._layoutPanel.TabIndex = 99;
        this._layoutPanel.Margin = Padding.Empty;
        this._layoutPanel.SetColumnSpan(this._textBox, 4);
        // 
        // _textBox
        // 
        this._textBox.IsCompact = false;
        this._textBox.LastText = "";
        this._textBox.Location = new Point(0, 0);
        this._textBox.Name = "DataTextBox";
        this._textBox.Size = new Size(304, 20);
        this._textBox.TabIndex = 0;
        this._textBox.Dock = DockStyle.Fill;
        this._textBox.Margin = new Padding(0);
        this._textBox.PreferModifyRangeReference = false;
        // 
        // _cancel
        // 
        this._cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this._cancel.DialogResult = DialogResult.Cancel;
        this._cancel.Location = new Point(238, 38);
        this._cancel.Margin = Padding.Empty;
        this._cancel.Name = "Cancel";
        this._cancel.Size = new Size(75, 24);
        this._cancel.TabIndex = 2;
        this._cancel.Text = "C&ancel";
        this._cancel.UseVisualStyleBackColor = true;
        this._cancel.Click += new EventHandler(this.mButtonCancel_Click);
        // 
        // _ok
        // 
        this._ok.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this._ok.Location = new Point(157, 38);
        this._ok.Margin = Padding.Empty;
        this._ok.Name = "OK";
        this._ok.Size = new Size(75, 24);
        this._ok.TabIndex = 1;
        this._ok.Text = "&OK";
        this._ok.UseVisualStyleBackColor = true;
        this._ok.Click += new EventHandler(this.mButtonOK_Click);
        // 
        // CameraShapeDataDialog
        // 
        this.AcceptButton = this._ok;
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this._cancel;
        this.ClientSize = new Size(321, 71);
        this.Controls.Add(this._layoutPanel);
        this.Padding = new Padding(6, 6, 6, 6);
        this.Name = "CameraShapeSelectData";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Select data source";
        this._layoutPanel.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
