using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// This component is an implementation of an advanced search dialog box for the FarPoint Spread control. 
	/// </summary>
    public class AdvancedSearchDialog : SearchDialog
    {		
#region CONSTRUCTORS

        /// <summary>
        /// This constructor creates a new, blank instance of a dialog box to use for searching a Spread control.
        /// </summary>
        internal AdvancedSearchDialog()
        {
            // This calls the private InitializeComponent declared in this class, which adds only
            // the advanced controls. The base constructor has already built the common ones.
            this.InitializeComponent();

            // The form grows by signHeight so the advanced option rows fit below the base layout.
            this.Height += signHeight;

            // The dialog subscribes to its own StringNotFound event; this handler moves the search
            // across the sheet range.
            this.StringNotFound += this.OnStringNotFound;

            this.CenterToScreen();
        }

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="startSheetIndex">The first sheet index to search.</param>
        /// <param name="endSheetIndex">The last sheet index to search.</param>
        /// <param name="searchString">The string to search for.</param>
        /// <param name="caseSensitive">true if Match Case is checked; otherwise, false. The default value is false.</param>
        /// <param name="exactMatch">true if Match Exactly is checked; otherwise, false. The default value is true.</param>
        /// <param name="searchAlternative">true if Alternative Search is checked; otherwise, false. The default value is false.</param>
        /// <param name="searchWildcards">true if Use Wildcards is checked; otherwise, false. The default value is false.</param>
        /// <param name="startRowIndex">The row index to start search with.</param>
        /// <param name="startColumnIndex">The column index to start search with.</param>
        internal AdvancedSearchDialog(RalraNo spread, int startSheetIndex, int endSheetIndex, string searchString,
                            bool caseSensitive, bool exactMatch, bool searchAlternative, bool searchWildcards,
                            int startRowIndex, int startColumnIndex): base(spread, startSheetIndex, searchString, caseSensitive, 
                                                                           exactMatch, searchAlternative, searchWildcards, 
                                                                           startRowIndex, startColumnIndex)
        {
            // The chained base constructor runs the base InitializeComponent, which sets up the
            // inherited controls; this call then creates the advanced controls.
            this.InitializeComponent();

            // The text is reapplied now that the advanced controls exist. During the base
            // constructor the override ran before they were created, which is why it checks each
            // one for null.
            this.SetCustomTextToDefaults();

            // The start index is set before the end index. Each setter maps -1 to the first or
            // last sheet, and the start setter also moves SheetIndex.
            this.StartSheetIndex = startSheetIndex;
            this.EndSheetIndex = endSheetIndex;
            this.SheetIndex = this.startSheetIndex;

            this.Height += signHeight;

            this.StringNotFound += this.OnStringNotFound;

            this.CenterToScreen();
        }

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="startSheetIndex">The first sheet index to search.</param>
        /// <param name="endSheetIndex">The last sheet index to search.</param>
        /// <param name="searchString">The string to search for.</param>
        /// <param name="caseSensitive">true if Match Case is checked; otherwise, false. The default value is false.</param>
        /// <param name="exactMatch">true if Match Exactly is checked; otherwise, false. The default value is true.</param>
        /// <param name="searchAlternative">true if Alternative Search is checked; otherwise, false. The default value is false.</param>
        /// <param name="searchWildcards">true if Use Wildcards is checked; otherwise, false. The default value is false.</param>
        /// <param name="searchCellText">true to search strings in cells; otherwise, false. The default value is true.</param>
        /// <param name="searchNotes">true to find strings in notes; otherwise, false. The default value is false.</param>
        /// <param name="searchTags">true to find strings in Tags; otherwise, false. The default value is false.</param>
        /// <param name="startRowIndex">The row index to start search with.</param>
        /// <param name="startColumnIndex">The column index to start search with.</param>
        internal AdvancedSearchDialog(RalraNo spread, int startSheetIndex, int endSheetIndex, string searchString,
                            bool caseSensitive, bool exactMatch, bool searchAlternative, bool searchWildcards,
                            bool searchCellText, bool searchNotes, bool searchTags, int startRowIndex, int startColumnIndex)
            : this(spread, startSheetIndex, endSheetIndex, searchString, caseSensitive, exactMatch, searchAlternative,
                searchWildcards, startRowIndex, startColumnIndex)
        {
            this.includeCellTextCheckBox.Checked = searchCellText;
            this.includeNotesCheckBox.Checked = searchNotes;
            this.includeTagsCheckBox.Checked = searchTags;
        }

#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is called as the result of the user pressing the Find button.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet that will be used.</param>
        /// <param name="startRowIndex">The row index to start searching.</param>
        /// <param name="startColumnIndex">The column index to start searching.</param>
        /// <param name="foundRowIndex">The row index where the string to search for was found.</param>
        /// <param name="foundColumnIndex">The column index where the string to search for was found.</param>
        /// <returns>The string that was found.</returns>
        protected override string DoSearch(int sheetIndex, int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            // When no source is ticked, cell text is turned on again after the message box, so the
            // search always has at least one source to search.
            if (!this.includeCellTextCheckBox.Checked && !this.includeNotesCheckBox.Checked && !this.includeTagsCheckBox.Checked)
            {
                string message3 = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.incompleteCriteria");
                // If the dialog message text is empty, the error string is shown instead.
                MessageBox.Show(message3.Length == 0 ? global::SpreadResources.ResourceStrings2.GetString("RalraNo.IncompleteSearchCriteria") : message3, searchText);
                this.includeCellTextCheckBox.Checked = true;
            }
            return this.spread.Search(sheetIndex, findComboBox.Text, this.matchCaseCheckBox.Checked,
                                                                   this.matchExactlyCheckBox.Checked,
                                                                   this.alternateSearchCheckBox.Checked,
                                                                   this.useWildcardsCheckBox.Checked,
                                                                   this.includeCellTextCheckBox.Checked,
                                                                   this.includeNotesCheckBox.Checked,
                                                                   this.includeTagsCheckBox.Checked,
                                                                   startRowIndex, startColumnIndex,
                                                                   ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>
        /// Sets the default text for all the labels and buttons on the search dialog to their defaults.
        /// </summary>
        public override void SetCustomTextToDefaults()
        {
            base.SetCustomTextToDefaults();
            
            if (includeCellTextCheckBox != null) {this.includeCellTextCheckBox.Text = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.includeCellText");}
            if (includeNotesCheckBox != null) { this.includeNotesCheckBox.Text = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.includeNotes"); }
            if (includeTagsCheckBox != null) { this.includeTagsCheckBox.Text = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.includeTags"); }
            if (advancedLabel != null) { this.advancedLabel.Text = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.advancedLabel"); }
        }

        #region PROPERTIES

        /// <summary>
        /// Gets or sets a value indicating whether to search in strings in cells.
        /// </summary>
        public virtual bool SearchCellText
        {
            get { return this.includeCellTextCheckBox.Checked; }
            set { this.includeCellTextCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to search in strings in notes.
        /// </summary>
        public virtual bool SearchNotes
        {
            get { return this.includeNotesCheckBox.Checked; }
            set { this.includeNotesCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to search in strings in cells tags.
        /// </summary>
        public virtual bool SearchTags
        {
            get { return this.includeTagsCheckBox.Checked; }
            set { this.includeTagsCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets the sheet index on the Spread control at which the search begins.
        /// </summary>
        public virtual int StartSheetIndex
        {
            get { return this.startSheetIndex; }
            set
            {
                if (this.spread != null && this.spread.Sheets != null)
                {
                    // -1 means the first sheet. Other out-of-range values are ignored and the
                    // previous start index is kept.
                    if (value == -1)
                    {
                        value = 0;
                    }
                    if (value >= 0 && value <= this.spread.Sheets.Count - 1)
                    {
                        this.startSheetIndex = value;
                        // Changing the start sheet also moves the current search sheet, so the
                        // next search begins there.
                        this.SheetIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet index on the Spread control at which the search ends.
        /// </summary>
        public virtual int EndSheetIndex
        {
            get { return this.endSheetIndex; }
            set
            {
                if (this.spread != null && this.spread.Sheets != null)
                {
                    // -1 means the last sheet, which is the sheet count minus one.
                    if (value == -1)
                    {
                        value = this.spread.Sheets.Count - 1;
                    }
                    if (value >= 0 && value <= this.spread.Sheets.Count - 1)
                    {
                        this.endSheetIndex = value;
                    }
                }
            }
        }

        #endregion

        private void OnStringNotFound(object sender, CancelEventArgs e)
        {
            // By default, base handling of the not-found case is suppressed. Only when the search
            // reaches the end sheet is it allowed to continue.
            e.Cancel = true;

            if (this.SheetIndex > this.EndSheetIndex)
            {
                string message1 = SpreadResources.ResourceStrings2.GetString("AdvancedSearchDialog.lastSheetSearched");
                MessageBox.Show(message1.Length == 0 ? message1 : message1, searchText);

                // The sheet index is moved back into the range, so later steps see the last sheet.
                this.SheetIndex--;

                this.StartRowIndex = -1;
                this.StartColumnIndex = -1;
                this.isSearching = false;
            }
            else if (this.SheetIndex == this.EndSheetIndex)
            {
                // On the last sheet, the base class is allowed to show its not-found or repeat
                // prompt. With RepeatFromStart, the next search goes back to the start sheet.
                e.Cancel = false;
                this.StartRowIndex = -1;
                this.StartColumnIndex = -1;
                if (this.RepeatFromStart)
                {
                    this.SheetIndex = this.StartSheetIndex;
                }
                this.isSearching = false;
            }
            else
            {
                // The search moves to the next sheet, which becomes active, and starts from the
                // initial indices. The recursive findNext_Click can trigger this handler again, so
                // a run of empty sheets is crossed through nested calls.
                this.SheetIndex++;
                this.spread.ActiveSheetIndex = this.SheetIndex;
                this.StartRowIndex = -1;
                this.StartColumnIndex = -1;
                this.findNext_Click(this.findNextButton, EventArgs.Empty);
                // After a match, the anchor is stepped one cell in the search direction. The
                // isSearching flag set afterwards makes the next click step once more from the
                // active cell.
                if (this.FoundRowIndex != -1 && this.FoundColumnIndex != -1)
                {
                    if (this.AlternateSearch)
                    {
                        this.StartRowIndex++;
                    }
                    else
                    {
                        this.StartColumnIndex++;
                    }
                }
                this.isSearching = true;
            }
        }

		/// <summary>
		/// This method is called to paint the separator of the advanced options label.
		/// </summary>
		/// <param name="sender">The label to paint.</param>
		/// <param name="e">The event.</param>
		protected void advancedLabel_Paint(object sender, PaintEventArgs e)
		{
			// The separator line is drawn after the label text, in the space the label's width
			// leaves.
			this.PaintSeparator((Label)sender, e);
		}

#region WINDOWS FORM DESIGNER CODE

		/// <summary>
        /// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
            this.advancedLabel = new System.Windows.Forms.Label();
            this.includeCellTextCheckBox = new System.Windows.Forms.CheckBox();
            this.includeNotesCheckBox = new System.Windows.Forms.CheckBox();
            this.includeTagsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // advancedLabel
            // 
            this.advancedLabel.Location = new System.Drawing.Point(4, 105);
            this.advancedLabel.Name = "advancedLabel";
            this.advancedLabel.Size = new System.Drawing.Size(280, 23);
            this.advancedLabel.Text = "Advanced options";
            this.advancedLabel.Paint += this.advancedLabel_Paint;
            // 
            // includeCellTextCheckBox
            // 
            this.includeCellTextCheckBox.Checked = true;
            this.includeCellTextCheckBox.Location = new System.Drawing.Point(4, 128);
            this.includeCellTextCheckBox.Name = "includeCellText";
            this.includeCellTextCheckBox.Size = new System.Drawing.Size(150, 23);
            this.includeCellTextCheckBox.TabIndex = 10;
            this.includeCellTextCheckBox.Text = "&Include cell text";
            // 
            // includeNotesCheckBox
            // 
            this.includeNotesCheckBox.Location = new System.Drawing.Point(4, 159);
            this.includeNotesCheckBox.Name = "includeNotes";
            this.includeNotesCheckBox.Size = new System.Drawing.Size(140, 23);
            this.includeNotesCheckBox.TabIndex = 11;
            this.includeNotesCheckBox.Text = "Include ce&ll notes";
            // 
            // includeTagsCheckBox
            // 
            this.includeTagsCheckBox.Location = new System.Drawing.Point(164, 159);
            this.includeTagsCheckBox.Name = "includeTags";
            this.includeTagsCheckBox.Size = new System.Drawing.Size(140, 23);
            this.includeTagsCheckBox.TabIndex = 12;
            this.includeTagsCheckBox.Text = "Include cell &tags";
            // 
            // AdvancedSearchDialog
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.advancedLabel,
            this.includeCellTextCheckBox,
            this.includeNotesCheckBox,
            this.includeTagsCheckBox});
            this.Name = "AdvancedSearchDialog";
            this.Text = "Find (Advanced)";
            this.ResumeLayout(false);
        }

        #endregion
        
        /// <summary>
        /// Extra form height, in pixels, for the advanced options added below the base layout.
        /// </summary>
        private const int signHeight = 65;
        internal System.Windows.Forms.Label advancedLabel;
        internal System.Windows.Forms.CheckBox includeCellTextCheckBox;
        internal System.Windows.Forms.CheckBox includeNotesCheckBox;
        internal System.Windows.Forms.CheckBox includeTagsCheckBox;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Both indices stay -1 until a valid value is set. The setters only accept indices inside
        /// the spread's sheet range.
        /// </summary>
        private int  startSheetIndex = -1;
        private int  endSheetIndex = -1;
    }
}
