/*
 * Dialog that lists a table's column names as checkboxes and, on OK, creates slicers for the
 * checked columns through the spread control's undo manager. Load fills the list from the table,
 * and the OK button is enabled only while at least one item is checked. Escape or Cancel closes
 * the dialog with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Slicers;

namespace FarPoint.Win.Spread
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SlicerInsertForm : Form
  {
    private const int FormWidth = 195;
    private const int FormHeight = 265;
    private const int ListHeight = 25;
    private GrapeCity.Spreadsheet.ITable _table;
    /// <summary>
    /// Top-left point that OK shifts toward the centre of the active viewport before placing the
    /// slicers.
    /// </summary>
    private System.Drawing.Point _anchorPoint;
    private System.ComponentModel.IContainer components;
    private Button btnOk;
    private Button btnCancel;
    private Panel pnlCheclListConainter;
    private CheckedListBox chkListColumns;
    private Panel pnlButtonsContainer;

    /// <summary>
    /// table supplies the column names, and anchorLocation is the base position for new slicers.
    /// </summary>
    public SlicerInsertForm(GrapeCity.Spreadsheet.ITable table, Point anchorLocation): this()
    {
      this._table = table;
      this._anchorPoint = anchorLocation;
    }

    public SlicerInsertForm()
    {
      this.InitializeComponent();
    }

    void btnOk_Click(object sender, EventArgs e)
    {
      CheckedListBox.CheckedItemCollection checkedItemCollection = chkListColumns.CheckedItems;
      int columnsCount = checkedItemCollection.Count;
      Point anchorPoint = this._anchorPoint;
      string[] checkNames = new string[columnsCount];
      for (int iColumn = 0; iColumn < columnsCount; iColumn++)
      {
        checkNames[iColumn] = checkedItemCollection[iColumn].ToString();
      }
      // Resolves the spread control from the table's workbook and then its root view, whose active
      // panes give the viewport size divided by the view's scale.
      RalraNo parent = (this._table.Worksheet.Workbook as global::RalraNoWorkbook).SpreadControl;
      SpreadView spreadView = parent.GetRootWorkbook() as SpreadView;
      int rowPaneIndex = spreadView.GetActiveRowPane();
      int columnPaneIndex = spreadView.GetActiveColumnPane();
      float viewWidth = spreadView.GetViewportWidth(columnPaneIndex, false) / spreadView.ScaleDimensionX;
      float viewHeight = spreadView.GetViewportHeight(rowPaneIndex, false) / spreadView.ScaleDimensionX;

      // Adds half the space the viewport has beyond the form's size. A 995-wide viewport adds
      // (995-195)/2 = 400 to X, while a viewport narrower than the form adds 0.
      anchorPoint.X += (int)Math.Round((double)(Math.Max(0f, viewWidth - FormWidth) / 2f), MidpointRounding.AwayFromZero);
      anchorPoint.Y += (int)Math.Round((double)(Math.Max(0f, viewHeight - FormHeight) / 2f), MidpointRounding.AwayFromZero); 

      var cmd = SlicerActionsCommand.FromTable(_table, anchorPoint.X, anchorPoint.Y, checkNames);
      // Running the command through the undo manager makes the slicer insertion undoable.
      parent.UndoManager.Execute(cmd);

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    void btnCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }
    /// <summary>
    /// Escape cancels and closes the dialog, and the key still goes on to base processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            this.btnCancel_Click(null, EventArgs.Empty);
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    /// <summary>
    /// Replaces the designer's placeholder items with the table's column names in order. With no
    /// table the list stays empty.
    /// </summary>
    private void SlicerInsertForm_Load(object sender, EventArgs e)
    {
      this.chkListColumns.Items.Clear();
      if (this._table != null)
      {
        int columnCount = this._table.TableColumns.Count;
        for (int iColumn = 0; iColumn < columnCount; iColumn++)
        {
          this.chkListColumns.Items.Insert(iColumn, this._table.TableColumns[iColumn].Name);
        }
      }
    }

    /// <summary>
    /// This handler and the KeyUp handler keep OK enabled only while at least one column is
    /// checked.
    /// </summary>
    private void chkListColumns_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.btnOk.Enabled = this.chkListColumns.CheckedItems.Count > 0;
    }

    private void chkListColumns_KeyUp(object sender, KeyEventArgs e)
    {
      this.btnOk.Enabled = this.chkListColumns.CheckedItems.Count > 0;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  #region UIComponents

    /// <summary>
    /// Layout and text come from the form's resources; the three placeholder items added here are
    /// cleared on Load.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlicerInsertForm));

      btnOk = new System.Windows.Forms.Button();
      btnCancel = new System.Windows.Forms.Button();
      pnlCheclListConainter = new System.Windows.Forms.Panel();
      chkListColumns = new System.Windows.Forms.CheckedListBox();
      pnlButtonsContainer = new System.Windows.Forms.Panel();
      pnlCheclListConainter.SuspendLayout();
      pnlButtonsContainer.SuspendLayout();
      SuspendLayout();

      resources.ApplyResources(btnOk, "btnOk");
      btnOk.Name = "btnOk";
      btnOk.UseVisualStyleBackColor = true;
      btnOk.Click += new System.EventHandler(btnOk_Click);

      resources.ApplyResources(btnCancel, "btnCancel");
      btnCancel.Name = "btnCancel";
      btnCancel.UseVisualStyleBackColor = true;
      btnCancel.Click += new System.EventHandler(btnCancel_Click);

      pnlCheclListConainter.Controls.Add(this.chkListColumns);
      resources.ApplyResources(pnlCheclListConainter, "pnlCheclListConainter");
      pnlCheclListConainter.Name = "pnlCheclListConainter";

      chkListColumns.CheckOnClick = true;
      resources.ApplyResources(chkListColumns, "chkListColumns");
      chkListColumns.Items.AddRange(new object[]{
            resources.GetString("chkListColumns.Items"),
            resources.GetString("chkListColumns.Items1"),
            resources.GetString("chkListColumns.Items2")});
      chkListColumns.Name = "chkListColumns";
      chkListColumns.ThreeDCheckBoxes = true;
      chkListColumns.SelectedIndexChanged += new System.EventHandler(chkListColumns_SelectedIndexChanged);
      chkListColumns.KeyUp += new System.Windows.Forms.KeyEventHandler(chkListColumns_KeyUp);

      pnlButtonsContainer.Controls.Add(this.btnOk);
      pnlButtonsContainer.Controls.Add(this.btnCancel);
      resources.ApplyResources(pnlButtonsContainer, "pnlButtonsContainer");
      pnlButtonsContainer.Name = "pnlButtonsContainer";

      resources.ApplyResources(this, "$this");

      AcceptButton = this.btnOk;
      MaximizeBox = false;
      MinimizeBox = false;
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      Controls.Add(this.pnlCheclListConainter);
      Controls.Add(this.pnlButtonsContainer);

      FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      Name = "SlicerInsertForm";
      ShowIcon = false;
      Load += new System.EventHandler(this.SlicerInsertForm_Load);
      pnlCheclListConainter.ResumeLayout(false);
      pnlButtonsContainer.ResumeLayout(false);
      
      ResumeLayout(false);
    }

    #endregion

  }
}
