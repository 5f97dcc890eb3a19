/*
 * Lets the user pick columns of a spreadsheet table and inserts slicers for the checked column
 * names through the spread control's undo manager. When the form loads, the check list is refilled
 * with the table's column names in column order, replacing the designer's placeholder items.
 * Checking items updates whether the insert button is enabled. Clicking insert collects the
 * checked names, shifts the anchor toward the middle of the active viewport, runs a slicer command
 * and closes with OK. Cancel or Escape closes with Cancel and leaves the workbook untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the form to insert slicer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SlicerInsertForm : Form
    {
        #region Fields
        /// <summary>
        /// Assumed slicer size, used only to centre the anchor; a viewport narrower or shorter than
        /// this adds no offset on that axis.
        /// </summary>
        private const int _defaultWidth = 195;
        private const int _defaultHeight = 265;
        private const int DEFAULTMARGIN = 25;
        /// <summary>
        /// Table whose columns fill the list and from which the command is built; it stays null
        /// when the parameterless constructor is used, and Load then leaves the list empty.
        /// </summary>
        private ITable _table;
        private Point _anchor;

        #endregion

        #region UI Controls Declaration
        private IContainer components;
        private Button insertButton;
        private Button cancelButton;
        private Panel pnlCheclListConainter;
        private CheckedListBox chkListColumns;
        private Panel pnlButtonsContainer;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of SlicerInsertForm class.
        /// </summary>
        /// <param name="table"><see cref="ITable"/> object to determine slicer items.</param>
        /// <param name="anchorLocation"><see cref="Point"/> value to determine slicer's location.</param>
        public SlicerInsertForm(ITable table, Point anchorLocation) : this()
        {
            this._table = table;
            this._anchor = anchorLocation;

        }

        /// <summary>
        /// Initializes a new instance of SlicerInsertForm class.
        /// </summary>
        public SlicerInsertForm()
        {


            InitializeComponent();


        }

        #endregion

        private void InsertButton_Click(object sender, EventArgs e)
        {
            var selection = this.chkListColumns.CheckedItems;
            int itemCount = selection.Count;
            // The anchor is copied into a local before shifting, so the _anchor field itself is
            // never changed.
            var anchor = this._anchor;
            var items = new string[itemCount];

            // CheckedItems follows list order, so the names passed on keep the table's column
            // order.
            for (int i = 0; i < itemCount; i++)
            {
                items[i] = selection[i].ToString();
            }

            var sheet = _table.Worksheet;
            var wb = sheet.Workbook;
            // This cast requires the table's workbook to be a SpreadWorkbookImpl; any other
            // IWorkbook throws InvalidCastException here.
            var spread = ((SpreadWorkbookImpl)wb).spreadControl;
            var re = spread.GetRootWorkbook();
            var row = re.GetActiveRowPaneIndex();
            var column = re.GetActiveColumnPaneIndex();
            

            // shift the anchor toward the center of the active viewport
            var width = re.GetViewportWidth(column, false) / re.ScaleDimensionX;
            var height = re.GetViewportHeight(row, false) / re.ScaleDimensionX;
            // Example: a 595-wide viewport at scale 1 gives (595 - 195) / 2 = 200, so the slicer
            // moves 200 to the right; at 150 wide, Math.Max clamps to 0 and the anchor stays put.
            anchor.X += (int)Math.Round(Math.Max(0, width - _defaultWidth) / 2, MidpointRounding.AwayFromZero);
            anchor.Y += (int)Math.Round(Math.Max(0, height - _defaultHeight) / 2, MidpointRounding.AwayFromZero);

            var command = GrapeCity.Spreadsheet.Commands.SlicerActionsCommand.FromTable(_table, anchor.X, anchor.Y, items);
            // Executing through the undo manager, rather than changing the sheet directly, lets
            // the insertion be undone.
            spread.UndoManager.Execute(command);


            this.DialogResult = DialogResult.OK;
            this.Close();
            


        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Handle ESC key event.
        /// </summary>
        /// <param name="msg">Windows message</param>
        /// <param name="keyData">Keys</param>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
           
            if (keyData==Keys.Escape)
            { 
                // Closes with Cancel; the key still goes on to the base handler afterwards.
                CancelButton_Click(null, EventArgs.Empty);       
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Event Handlers
        private void SlicerInsertForm_Load(object sender, EventArgs e)
        {
            //Clear any existing items in the collection before populating
            chkListColumns.Items.Clear();

            if (this._table != null)
            //Walk through each column to get the column name and capture in check list
            {
                // Inserting by index keeps the list order equal to TableColumns order, which
                // InsertButton_Click relies on for the item order.
                for (int colCount = this._table.TableColumns.Count, i = 0; i < colCount; i++)
                    chkListColumns.Items.Insert(i, this._table.TableColumns[i].Name);
            }

        }
        // Handler to manage the insert button state
        // based on the check/uncheck events of chkListColumns lists items
        private void chkListColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Evaluated after both selection changes and key releases, so mouse clicks and
            // keyboard toggles both update the button.
            insertButton.Enabled = chkListColumns.CheckedItems.Count > 0;
        } 
        private void chkListColumns_KeyUp(object sender, KeyEventArgs e)
        {
            insertButton.Enabled = chkListColumns.CheckedItems.Count > 0;
        }

       

        #endregion



        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SlicerInsertForm));
            this.insertButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.pnlCheclListConainter = new System.Windows.Forms.Panel();
            this.chkListColumns = new System.Windows.Forms.CheckedListBox();
            this.pnlButtonsContainer = new System.Windows.Forms.Panel();
            this.pnlCheclListConainter.SuspendLayout();
            this.pnlButtonsContainer.SuspendLayout();
            this.SuspendLayout();

            // 
            // insertButton
            // 
            resources.ApplyResources(this.insertButton, "btnOk");
            this.insertButton.Name = "btnOk";
            this.insertButton.UseVisualStyleBackColor = true;
            this.insertButton.Click += InsertButton_Click;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "btnCancel");
            this.cancelButton.Name = "btnCancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += CancelButton_Click;
            // 
            // pnlCheclListConainter
            // 
            this.pnlCheclListConainter.Controls.Add(this.chkListColumns);
            resources.ApplyResources(this.pnlCheclListConainter, "pnlCheclListConainter");
            this.pnlCheclListConainter.Name = "pnlCheclListConainter";
            // 
            // chkListColumns
            // 
            this.chkListColumns.CheckOnClick = true;
            resources.ApplyResources(this.chkListColumns, "chkListColumns");
            this.chkListColumns.Items.AddRange(new object[] {
            resources.GetString("chkListColumns.Items"),
            resources.GetString("chkListColumns.Items1"),
            resources.GetString("chkListColumns.Items2")});
            this.chkListColumns.Name = "chkListColumns";
            this.chkListColumns.ThreeDCheckBoxes = true;
            this.chkListColumns.SelectedIndexChanged += chkListColumns_SelectedIndexChanged;
            this.chkListColumns.KeyUp += chkListColumns_KeyUp;
            // 
            // pnlButtonsContainer
            // 
            this.pnlButtonsContainer.Controls.Add(this.insertButton);
            this.pnlButtonsContainer.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.pnlButtonsContainer, "pnlButtonsContainer");
            this.pnlButtonsContainer.Name = "pnlButtonsContainer";
            // 
            // SlicerInsertForm
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.insertButton;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlCheclListConainter);
            this.Controls.Add(this.pnlButtonsContainer);            
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "SlicerInsertForm";
            this.ShowIcon = false;
            this.Load += SlicerInsertForm_Load;
            this.pnlCheclListConainter.ResumeLayout(false);
            this.pnlButtonsContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion        
}
}
