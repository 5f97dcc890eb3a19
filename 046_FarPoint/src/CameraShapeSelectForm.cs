/*
 * Modeless dialog for typing the formula of a spread camera shape. The constructor stops cell
 * editing, clears modeless selections, marks the root workbook as showing a modeless form and
 * shows the shape's current formula behind an "=". OK rejects text made only of "=", keeps the
 * text after the first "=" and assigns it to the shape; if that setter throws, a warning is shown
 * and the dialog stays open. On close, the active view's modeless flag is cleared and the shape is
 * made the active object on its own sheet. Selections are then cleared, and an OK result notifies
 * a shape data change.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Design;

internal class CameraShapeSelectForm : ModelessFormBase
{
    private SpreadCameraShape m_CameraShape;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button Cancel;
    private System.Windows.Forms.Button OK;
    private ModelessTextBox DataTextBox;
    private TableLayoutPanel tableLayoutPanel1;
    /// <summary>
    /// Static, so shared by all instances; int.MinValue in both coordinates means no stored
    /// position.
    /// </summary>
    static Point m_PreviousLocation = new Point(int.MinValue, int.MinValue);
    public CameraShapeSelectForm(SpreadCameraShape CameraShape, RalraNo set) : base(set)
	{
        if (set == null)
            this.Close();
        useStartSheetReferenceStyle = true;
        verticalAnchor = VerticalPosition.Center;
        horizontalAnchor = HorizontalPosition.Center;
        InitializeComponent();
        m_CameraShape = CameraShape;
        
        // Runs after m_CameraShape is set because the title depends on whether a shape is being
        // edited or created.
        UpdateUIText();
        DataTextBox.AutoExcludeSheetName = true;

        // spread is provided by the base form; these steps run only when it exists.
        if (spread != null)
        {
            spread.StopCellEditing();
            set.ActiveView.ModelessFormSelections.ClearSelection();
            this.spread.GetRootWorkbook().IsModelessFormShowing = true;
        }
        
        // The stored formula has no leading "=", so one is added for display.
        if (m_CameraShape != null && m_CameraShape.Formula != null)                            
            this.DataTextBox.Text = "=" + m_CameraShape.Formula;                
        MakeUIConsistent();
    }
    /// <summary>
    /// Matches the first row to the text box's real height, then sizes the client area to the sum
    /// of row heights plus padding: 23 + 6 + 24 + 6 + 6 = 65 at the designed sizes.
    /// </summary>
    private void MakeUIConsistent ()
    {
        int iTextbox_height = this.DataTextBox.Height;
        this.tableLayoutPanel1.RowStyles[0].Height = iTextbox_height;
        int iMaxHeight = 0;
        for (int i = 0; i < this.tableLayoutPanel1.RowStyles.Count; i++)
            iMaxHeight += (int)this.tableLayoutPanel1.RowStyles[i].Height;
        this.ClientSize = new Size(this.ClientSize.Width,iMaxHeight + Padding.Top + Padding.Bottom);
        tableLayoutPanel1.Width = this.ClientSize.Width - Padding.Left - Padding.Right;
    }

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Switching compact mode returns focus to the active text box.
        if (e.PropertyName == "CompactMode")
            ActiveTextBox.Focus();
        base.OnPropertyChanged(e);
    }
    protected override void OnClosed(EventArgs e)
	{
        if (spread != null)
        {
            spread.ActiveView.IsModelessFormShowing = false;
            spread.ActiveWindowlessObject = m_CameraShape;
            spread.Invalidate();
            // Returns to the shape's sheet only if that sheet is still in the workbook and not
            // already active.
            if (m_CameraShape != null)
                if (m_CameraShape.SheetView != null && spread.Sheets.Contains(m_CameraShape.SheetView))
                    if (m_CameraShape.SheetView != spread.ActiveSheet)
                        spread.ActiveSheet = m_CameraShape.SheetView;
            ClearSelectionInSheets(spread);
            if (this.DialogResult == DialogResult.OK)
            {
                spread.NotifyShapeDataChanged();
            }
        }
        base.OnClosed(e);
	}
    void btnOK_Click(object sender, EventArgs e)
    {
        System.ComponentModel.CancelEventArgs ce = new System.ComponentModel.CancelEventArgs();
        System.Resources.ResourceManager rm = SpreadResources.ResourceStrings2;
        // Text made only of "=" characters holds no formula, so it is refused before anything is
        // assigned.
        if (!string.IsNullOrEmpty(DataTextBox.Text) && DataTextBox.Text.Trim('=').Length == 0)
        {
            MessageBox.Show(rm.GetString("ErrorMessage"), rm.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DataTextBox.Focus();
            return;
        }
        Parser parser = new Parser();

        //Get the formula string
        string sFormula = null;
        if (!string.IsNullOrEmpty(DataTextBox.Text))
        {
            // IndexOf gives -1 when there is no "=", so i is 0 and the whole text is kept;
            // "=Sheet1!A1:B2" becomes "Sheet1!A1:B2". Empty text leaves sFormula null.
            int i = DataTextBox.Text.IndexOf('=') + 1;
            sFormula = DataTextBox.Text.Substring(i);
        }
        try
        {
            // The Formula setter can throw on text it rejects; the catch keeps the dialog open for
            // correction.
            if (m_CameraShape != null)
                m_CameraShape.Formula = sFormula;
        } 
        catch 
        {
            MessageBox.Show(rm.GetString("ErrorMessage"), rm.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DataTextBox.Focus();
            return;
        }            
        this.DialogResult = DialogResult.OK;
        this.Close();
    }        
    void btnCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }        
    /// <summary>
    /// Strips the '=' and '()' if any and trims whitespaces
    /// </summary>
    /// <param name="sFormula"></param>
    /// <returns></returns>
    protected string NormalizeFormula(string sFormula)
    {
        if (sFormula.StartsWith("="))
        {
            sFormula = sFormula.Substring(1);
            if (sFormula.StartsWith("(") && sFormula.EndsWith(")"))
                sFormula = sFormula.Substring(1, sFormula.Length - 2);
        }
        return sFormula.Trim();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
    /// <summary>
    /// Update UI text. Sets current UI culture strings to UI comtrols.
    /// </summary>
    private void UpdateUIText()
    {
        ResourceManager resources = SpreadResources.ResourceStrings2;
        this.Text = resources.GetString("CameraShapeSelectData.Title");

        this.OK.Text = resources.GetString("Button.OK");
        this.Cancel.Text = resources.GetString("Button.Cancel");
        if (m_CameraShape == null)
            this.Text = resources.GetString("Title.CreateCameraShape");
        else this.Text = resources.GetString("Title.EditCameraShape");


    }
    private void InitializeComponent()
    {
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.DataTextBox = new ModelessTextBox();
        this.Cancel = new System.Windows.Forms.Button();
        this.OK = new System.Windows.Forms.Button();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();            
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        this.tableLayoutPanel1.Controls.Add(this.DataTextBox, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.OK, 1, 2);
        this.tableLayoutPanel1.Controls.Add(this.Cancel, 3, 2);
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 3;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(321, 56);
        this.tableLayoutPanel1.TabIndex = 99;
        this.tableLayoutPanel1.Margin = Padding.Empty;
        // 
        // DataTextBox
        // 
        this.tableLayoutPanel1.SetColumnSpan(this.DataTextBox, 4);
        this.DataTextBox.IsCompact = false;
        this.DataTextBox.LastText = "";
        this.DataTextBox.Location = new System.Drawing.Point(0, 0);
        this.DataTextBox.Name = "DataTextBox";
        this.DataTextBox.Size = new System.Drawing.Size(304, 20);
        this.DataTextBox.TabIndex = 0;
        this.DataTextBox.Dock = DockStyle.Fill;
        this.DataTextBox.Margin = new Padding(0);
        this.DataTextBox.PreferModifyRangeReference = false;
        // 
        // Cancel
        // 
        this.Cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.Cancel.DialogResult = DialogResult.Cancel;
        this.Cancel.Location = new Point(238, 38);            
        this.Cancel.Margin = Padding.Empty;
        this.Cancel.Name = "Cancel";
        this.Cancel.Size = new Size(75, 24);
        this.Cancel.TabIndex = 2;
        this.Cancel.Text = "C&ancel";
        this.Cancel.UseVisualStyleBackColor = true;
        this.Cancel.Click += new EventHandler(btnCancel_Click);
        // 
        // OK
        // 
        this.OK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.OK.Location = new System.Drawing.Point(157, 38);            
        this.OK.Margin = Padding.Empty;
        this.OK.Name = "OK";
        this.OK.Size = new System.Drawing.Size(75, 24);            
        this.OK.TabIndex = 1;
        this.OK.Text = "&OK";
        this.OK.UseVisualStyleBackColor = true;
        this.OK.Click += new EventHandler(btnOK_Click);
        // 
        // CameraShapeSelectData
        // 
        this.AcceptButton = this.OK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.Cancel;
        this.ClientSize = new System.Drawing.Size(321, 71);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Padding = new Padding(6);
        this.Name = "CameraShapeSelectData";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Select data source";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    } 
    /// <summary>
    /// Moves the form to the stored location only when one has been recorded.
    /// </summary>
    protected override void OnShown(EventArgs e)
	{
        if (m_PreviousLocation.X != int.MinValue && m_PreviousLocation.Y != int.MinValue)
            this.Location = m_PreviousLocation;
        base.OnShown(e);
    }
}
