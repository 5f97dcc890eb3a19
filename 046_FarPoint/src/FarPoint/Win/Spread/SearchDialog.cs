using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This component is an implementation of a Find dialog box for the FarPoint Spread control. 
    /// </summary>
	public class SearchDialog : System.Windows.Forms.Form
    {
#region CONSTRUCTORS

        /// <summary>
        /// This constructor creates a new, blank instance of a dialog box to use for searching a Spread control.
        /// </summary>
        internal SearchDialog()
        {
            this.InitializeComponent();

            // CenterToScreen runs before any spread is attached, so the dialog is positioned over
            // the screen rather than over the owning control.
            this.CenterToScreen();
            // The resource lookups overwrite the designer text, and they must run after
            // InitializeComponent because they write to the controls it creates.
            this.SetCustomTextToDefaults();
        }

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="searchString">The string to search for.</param>
        internal SearchDialog(RalraNo spread, string searchString) : this()
        {
            this.spread = spread;
            // A sheet index of -1 means "use the active sheet at search time"; capturing it here
            // fixes the starting sheet when the dialog opens.
            this.searchSheetIndex = this.spread.ActiveSheetIndex; ;
            this.searchString = searchString;
            // Only the combo box text is set here; the string is not added to the history list
            // until the Find button is pressed.
            this.findComboBox.Text = searchString;
        }

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="sheetIndex">The index of the sheet to start searching with.</param>
        /// <param name="searchString">The string to search for.</param>
        /// <param name="caseSensitive">true if Match Case is checked; otherwise, false. The default value is false.</param>
        /// <param name="exactMatch">true if Match Exactly is checked; otherwise, false. The default value is true.</param>
        /// <param name="searchAlternative">true if Alternative Search is checked; otherwise, false. The default value is false.</param>
        /// <param name="searchWildcards">true if Use Wildcards is checked; otherwise, false. The default value is false.</param>
        /// <param name="startRowIndex">The row index to start search with.</param>
        /// <param name="startColumnIndex">The column index to start search with.</param>
        internal SearchDialog(RalraNo spread, int sheetIndex, string searchString, 
                            bool caseSensitive, bool exactMatch, bool searchAlternative, bool searchWildcards,
                            int startRowIndex, int startColumnIndex) 
            : this(spread, searchString)
        {
            // This overrides the active-sheet index captured by the chained constructor, so the
            // caller's sheet wins.
            this.searchSheetIndex = sheetIndex;
            this.matchCaseCheckBox.Checked = caseSensitive;
            this.matchExactlyCheckBox.Checked = exactMatch;
            this.alternateSearchCheckBox.Checked = searchAlternative;
            this.useWildcardsCheckBox.Checked = searchWildcards;
            this.startRowIndex = startRowIndex;
            this.startColumnIndex = startColumnIndex;
            // The initial indices are only recorded when non-negative. When the dialog later
            // resets its start position to -1, it falls back to these values, so a restarted
            // search begins at the caller's original cell. If none was given, they stay at zero,
            // the top-left cell.
            if (startRowIndex >= 0)
            {
                this.initialRowIndex = startRowIndex;
            }
            if (startColumnIndex >= 0)
            {
                this.initialColumnIndex = startColumnIndex;
            }
        }

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="sheetIndex">The index of the sheet to start searching with.</param>
        /// <param name="searchString">The string to search for.</param>
        /// <param name="caseSensitive">true if Match Case is checked; otherwise, false. The default value is false.</param>
        /// <param name="exactMatch">true if Match Exactly is checked; otherwise, false. The default value is true.</param>
        /// <param name="searchAlternative">true if Alternative Search is checked; otherwise, false. The default value is false.</param>
        /// <param name="searchWildcards">true if Use Wildcards is checked; otherwise, false. The default value is false.</param>
        /// <param name="startRowIndex">The row index to start search with.</param>
        /// <param name="startColumnIndex">The column index to start search with.</param>
        /// <param name="repeatFromStart">The value stored as the extended search flag.</param>
        internal SearchDialog(RalraNo spread, int sheetIndex, string searchString,
                            bool caseSensitive, bool exactMatch, bool searchAlternative, bool searchWildcards,
                            int startRowIndex, int startColumnIndex, bool repeatFromStart)
            : this(spread, sheetIndex, searchString, caseSensitive, exactMatch, searchAlternative, searchWildcards, startRowIndex, startColumnIndex)
        {
            // The parameter is named repeatFromStart, but it only sets isExtendedSearch; the
            // RepeatFromStart property is left unchanged.
            this.isExtendedSearch = repeatFromStart;
        } 

        /// <summary>
        /// This constructor creates a new instance of the dialog, associates the dialog with a Spread control, and initializes some properties for the dialog.
        /// </summary>
        /// <param name="spread">The Spread control to perform searches with.</param>
        /// <param name="searchString">The string to search for.</param>
        /// <param name="searchAlternative">The value stored as the extended search flag.</param>
        internal SearchDialog(RalraNo spread, string searchString, bool searchAlternative)
            : this(spread, searchString)
        {
            this.isExtendedSearch = searchAlternative;
        }

#endregion

        /// <summary>
        /// Occurs when no string was found that matches the search criteria.
        /// </summary>
        public event CancelEventHandler StringNotFound
        {
            add
            {
                stringNotFoundHandler += value;
            }
            remove
            {
                stringNotFoundHandler -= value;
            }
        }

        /// <summary>
        /// Raises the StringNotFound event.
        /// </summary>
        /// <param name="e">A CancelEventArgs that contains the event data</param>
        /// <returns>true if the event has been cancelled; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool OnStringNotFound(CancelEventArgs e)
        {
            // With no subscribers the result is whatever Cancel held on entry. findNext_Click
            // passes false, so without a handler the not-found message box is shown.
            if (stringNotFoundHandler != null)
            {
                stringNotFoundHandler(this, e);
                return e.Cancel;
            }
            return e.Cancel;
        }

        /// <summary>
        /// Gets or sets the sheet index in the Spread control to start a search on.
        /// </summary>
        public virtual int SheetIndex
        {
            get { return this.searchSheetIndex; }
            set
            {
                if (this.spread != null)
                {
                    // Out-of-range values and any set made before a spread is attached are
                    // silently ignored, so the stored index is always -1 or a valid sheet index.
                    if (value >= 0 && value <= this.spread.Sheets.Count - 1)
                    {
                        this.searchSheetIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the default text for all the labels and buttons on the search dialog to their defaults.
        /// </summary>
        public virtual void SetCustomTextToDefaults()
        {
            this.findLabel.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.findLabel");

            this.matchCaseCheckBox.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.matchCase");
            this.matchExactlyCheckBox.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.matchExactly");
            this.alternateSearchCheckBox.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.alternateSearch");
            this.useWildcardsCheckBox.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.useWildcards"); 
            
            // Both button captions are cached even though only one is shown; findNext_Click
            // switches between them as the search state changes.
            findText = SpreadResources.ResourceStrings2.GetString("SearchDialog.findText");
            // The button shows the plain Find caption until the first match has been found, and
            // the Find Next caption afterwards.
            if (!this.isSearching)
            {
                this.findNextButton.Text = findText;
            }
			
            findNextText = SpreadResources.ResourceStrings2.GetString("SearchDialog.findNextText");
            if (this.isSearching)
            {
                this.findNextButton.Text = findNextText;
            }
			
            this.closeButton.Text = SpreadResources.ResourceStrings2.GetString("SearchDialog.closeBtn");
            
            notFoundText = SpreadResources.ResourceStrings2.GetString("SearchDialog.notFoundText");			
            repeatSearchText = SpreadResources.ResourceStrings2.GetString("SearchDialog.repeatSearchText");

            searchText = SpreadResources.ResourceStrings2.GetString("SearchDialog.searchText");
            captionText = SpreadResources.ResourceStrings2.GetString("SearchDialog.captionText");
            this.Text = captionText;
        }

        /// <summary>
        /// Sets the text for all the labels and buttons on the search dialog.
        /// </summary>
        /// <param name="findTextLabel">The new label text.</param>
        /// <param name="matchCaseLabel">The new Match Case check box text.</param>
        /// <param name="exactMatchLabel">The new Exact Match check box text.</param>
        /// <param name="alternateSearchLabel">The new Alternate Search check box text.</param>
        /// <param name="useWildcardsLabel">The new Use Wildcards check box text.</param>
        /// <param name="findText">The new Find button text.</param>
        /// <param name="findNextText">The new FindNext button text.</param>
        /// <param name="closeText">The new Close button text.</param>
        /// <param name="notFoundText">The new not found message text.</param>
        /// <param name="repeatSearchText">The new repeat search message text.</param>
        public virtual void SetCustomText(string findTextLabel, string matchCaseLabel, string exactMatchLabel, 
            string alternateSearchLabel, string useWildcardsLabel, string findText, 
            string findNextText, string closeText, 
            string notFoundText, string repeatSearchText)
        {
            this.SetCustomTextToNonDefaults(findTextLabel, matchCaseLabel, exactMatchLabel, alternateSearchLabel, useWildcardsLabel, findText, findNextText, closeText, notFoundText, repeatSearchText);
        }
        /// <summary>
        /// Sets the text for all the labels and buttons on the search dialog.
        /// </summary>
        /// <param name="findTextLabel">The new label text.</param>
        /// <param name="matchCaseLabel">The new Match Case check box text.</param>
        /// <param name="exactMatchLabel">The new Exact Match check box text.</param>
        /// <param name="alternateSearchLabel">The new Alternate Search check box text.</param>
        /// <param name="useWildcardsLabel">The new Use Wildcards check box text.</param>
        /// <param name="findText">The new Find button text.</param>
        /// <param name="findNextText">The new FindNext button text.</param>
        /// <param name="closeText">The new Close button text.</param>
        /// <param name="notFoundText">The new not found message text.</param>
        public virtual void SetCustomText(string findTextLabel, string matchCaseLabel, string exactMatchLabel, 
            string alternateSearchLabel, string useWildcardsLabel, string findText, 
            string findNextText, string closeText, 
            string notFoundText)
		{
            // Passing null for the repeat-search text keeps the current message, because
            // SetCustomTextToNonDefaults skips every null argument.
            this.SetCustomTextToNonDefaults(findTextLabel, matchCaseLabel, exactMatchLabel, alternateSearchLabel, useWildcardsLabel, findText, findNextText, closeText, notFoundText, null);
		}

        private void SetCustomTextToNonDefaults(string findTextLabel, string matchCaseLabel, string exactMatchLabel, 
                                          string alternateSearchLabel, string useWildcardsLabel, string findText, 
                                          string findNextText, string closeText, 
                                          string notFoundText, string repeatSearchText)
        {
            // Every argument is optional: null leaves that piece of text as it is, while an empty
            // string does replace it.
            if (findTextLabel != null)
            {
                this.findLabel.Text = findTextLabel;
            }

            if (matchCaseLabel != null)
            {
                this.matchCaseCheckBox.Text = matchCaseLabel;
            }
            if (exactMatchLabel != null)
            {
                this.matchExactlyCheckBox.Text = exactMatchLabel;
            }
            if (alternateSearchLabel != null)
            {
                this.alternateSearchCheckBox.Text = alternateSearchLabel;
            }
            if (useWildcardsLabel != null)
            {
                this.useWildcardsCheckBox.Text = useWildcardsLabel;
            }
			
            if (findText != null)
            {
                this.findText = findText;
                // The cached caption is always updated, but the button itself only changes when
                // its text matches the current search state, so a later state switch shows the
                // right caption.
                if (!this.isSearching)
                {
                    this.findNextButton.Text = findText;
                }
            }
            if (findNextText != null)
            {
                this.findNextText = findNextText;
                if (this.isSearching)
                {
                    this.findNextButton.Text = findNextText;
                }
            }
            if (closeText != null)
            {
                this.closeButton.Text = closeText;
            }
            if (notFoundText != null)
            {
                this.notFoundText = notFoundText;
            }
            if (repeatSearchText != null)
            {
                this.repeatSearchText = repeatSearchText;
            }
        }


        #region PROPERTIES

        /// <summary>
        /// Gets or sets the set of strings that can be used to search the Spread control.
        /// </summary>
		public virtual string[] SearchStrings 
		{
			get 
			{
                string[] result = new string[this.findComboBox.Items.Count];
                for (int i = 0; i < this.findComboBox.Items.Count; i++)
                {
                    result[i] = this.findComboBox.Items[i].ToString();
                }
                return result;
			}
			set 
			{
                // The history is cleared before the null check, so assigning null empties the
                // list.
                this.findComboBox.Items.Clear();
                if (value != null)
                {
                    this.findComboBox.Items.AddRange(value);
                }
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether to use wildcards to find the string.
        /// </summary>
		public virtual bool UseWildcards
		{
            get { return this.useWildcardsCheckBox.Checked; }
            set { this.useWildcardsCheckBox.Checked = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether the search is case sensitive.
        /// </summary>
        public virtual bool CaseSensitive
        {
            get { return this.matchCaseCheckBox.Checked; }
            set { this.matchCaseCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to match the exact text of the string in a cell.
        /// </summary>
        public virtual bool ExactMatch
        {
            get { return this.matchExactlyCheckBox.Checked; }
            set { this.matchExactlyCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use the alternate search direction.
        /// </summary>
        public virtual bool AlternateSearch
        {
            get { return this.alternateSearchCheckBox.Checked; }
            set { this.alternateSearchCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to go back to the beginning to search completely.
        /// </summary>
        public virtual bool RepeatFromStart
        {
            get { return this.repeatFromStart; }
            set { this.repeatFromStart = value; }
        }

        /// <summary>
        /// Gets or sets the string to search for.
        /// </summary>
        public virtual string SearchString
        {
            // This value is not refreshed from the combo box; searches read the combo box text
            // directly, so after the user types, this can differ from what is actually searched.
            get { return this.searchString; }
            set 
            {
                this.searchString = value;
                this.findComboBox.Text = this.searchString;
            }
        }

        /// <summary>
        /// Gets the string that was found.
        /// </summary>
        public virtual string FoundString
        {
            get { return this.foundString; }
        }

        /// <summary>
        /// Gets the index of the sheet in which the string was found.
        /// </summary>
        public virtual int FoundSheetIndex
        {
            get { return this.foundSheetIndex; }
        }

        /// <summary>
        /// Gets the row index in which the string was found.
        /// </summary>
		public virtual int FoundRowIndex
		{
            get { return this.foundRowIndex; }
		}

        /// <summary>
        /// Gets the column index in which the string was found.
        /// </summary>
        public virtual int FoundColumnIndex
        {
            get { return this.foundColumnIndex; }
        }

        /// <summary>
        /// Gets or sets the row index at which to begin the search.
        /// </summary>
        public virtual int StartRowIndex
        {
            get { return this.startRowIndex; }
            set { this.startRowIndex = value; }
        }

        /// <summary>
        /// Gets or sets the column index at which to begin the search.
        /// </summary>
        public virtual int StartColumnIndex
        {
            get { return this.startColumnIndex; }
            set { this.startColumnIndex = value; }
        }

        #endregion
        
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this.spread != null)
            {
                // The spread sees the closing event first. Only if no handler cancels it is the
                // spread's reference to this dialog dropped, so a cancelled close keeps the dialog
                // registered.
                this.spread.RaiseSearchDialogClosing(this, e);
            }
            if (!e.Cancel && this.spread != null)
            {
                this.spread.SearchDialogInstance = null;
            }

        }

#region WINDOWS FORM DESIGNER CODE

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
        /// This method is required for Windows Forms designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.alternateSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.matchExactlyCheckBox = new System.Windows.Forms.CheckBox();
            this.matchCaseCheckBox = new System.Windows.Forms.CheckBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.findNextButton = new System.Windows.Forms.Button();
            this.findComboBox = new System.Windows.Forms.ComboBox();
            this.findLabel = new System.Windows.Forms.Label();
            this.useWildcardsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // alternateSearchCheckBox
            // 
            this.alternateSearchCheckBox.Location = new System.Drawing.Point(164, 43);
            this.alternateSearchCheckBox.Name = "alternateSearch";
            this.alternateSearchCheckBox.Size = new System.Drawing.Size(228, 23);
            this.alternateSearchCheckBox.TabIndex = 4;
            this.alternateSearchCheckBox.Text = "&Alternate search (down then across)";
            // 
            // matchExactlyCheckBox
            // 
            this.matchExactlyCheckBox.Location = new System.Drawing.Point(4, 76);
            this.matchExactlyCheckBox.Name = "matchExactly";
            this.matchExactlyCheckBox.Size = new System.Drawing.Size(160, 18);
            this.matchExactlyCheckBox.TabIndex = 3;
            this.matchExactlyCheckBox.Text = "Match &exactly";
            // 
            // matchCaseCheckBox
            // 
            this.matchCaseCheckBox.Location = new System.Drawing.Point(4, 45);
            this.matchCaseCheckBox.Name = "matchCase";
            this.matchCaseCheckBox.Size = new System.Drawing.Size(160, 18);
            this.matchCaseCheckBox.TabIndex = 2;
            this.matchCaseCheckBox.Text = "Match &case";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(400, 37);
            this.closeButton.Name = "closeBtn";
            this.closeButton.Size = new System.Drawing.Size(80, 24);
            this.closeButton.TabIndex = 99;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new System.EventHandler(closeBtn_Click);
            // 
            // findNextButton
            // 
            this.findNextButton.Location = new System.Drawing.Point(400, 8);
            this.findNextButton.Name = "findNext";
            this.findNextButton.Size = new System.Drawing.Size(80, 24);
            this.findNextButton.TabIndex = 98;
            this.findNextButton.Text = "&Find";
            this.findNextButton.Click += new System.EventHandler(findNext_Click);
            // 
            // findComboBox
            // 
            this.findComboBox.Location = new System.Drawing.Point(128, 8);
            this.findComboBox.Name = "findCombo";
            this.findComboBox.Size = new System.Drawing.Size(264, 21);
            this.findComboBox.TabIndex = 1;
            // 
            // findLabel
            // 
            this.findLabel.Location = new System.Drawing.Point(4, 8);
            this.findLabel.Name = "findLabel";
            this.findLabel.Size = new System.Drawing.Size(129, 20);
            this.findLabel.TabIndex = 0;
            this.findLabel.Text = "Fi&nd what:";
            this.findLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // useWildcardsCheckBox
            // 
            this.useWildcardsCheckBox.Location = new System.Drawing.Point(164, 74);
            this.useWildcardsCheckBox.Name = "useWildcards";
            this.useWildcardsCheckBox.Size = new System.Drawing.Size(228, 23);
            this.useWildcardsCheckBox.TabIndex = 5;
            this.useWildcardsCheckBox.Text = "Use &wildcards";
            // 
            // SearchDialog
            // 
            this.AcceptButton = this.findNextButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(489, 119);
            this.Controls.Add(this.useWildcardsCheckBox);
            this.Controls.Add(this.alternateSearchCheckBox);
            this.Controls.Add(this.matchExactlyCheckBox);
            this.Controls.Add(this.matchCaseCheckBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.findNextButton);
            this.Controls.Add(this.findComboBox);
            this.Controls.Add(this.findLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Find";
            this.ResumeLayout(false);
        }

#endregion

        /// <summary>
        /// This method is called as the result of the user pressing the Find button.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet that will be used.</param>
        /// <param name="startRowIndex">The row index to start searching.</param>
        /// <param name="startColumnIndex">The column index to start searching.</param>
        /// <param name="foundRowIndex">The row index where the string to search for was found.</param>
        /// <param name="foundColumnIndex">The column index where the string to search for was found.</param>
        /// <returns>The string that was found.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual string DoSearch(int sheetIndex, int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            // The combo box text is searched as typed, not the SearchString property, so edits
            // made in the dialog take effect without any property being set.
            return this.spread.Search(sheetIndex, this.findComboBox.Text, this.matchCaseCheckBox.Checked, this.matchExactlyCheckBox.Checked, 
                                       this.alternateSearchCheckBox.Checked, this.useWildcardsCheckBox.Checked,
                                       startRowIndex, startColumnIndex, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>
        /// This method is called when the user presses the Find Next button in the dialog.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event.</param>
		protected void findNext_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Non-empty text that is not already in the history is added, so repeated searches do
            // not create duplicate entries.
            if (findComboBox.Text != "" && findComboBox.Items.IndexOf(findComboBox.Text) == -1)
            {
                findComboBox.Items.Add(findComboBox.Text);
            }

            int rowIndex, columnIndex;
            if (this.isSearching)
            {
                // On Find Next, the search continues from the active cell, so a cell the user
                // selected after the last match becomes the new anchor. This is skipped when the
                // start indices are -1, meaning no anchor yet.
                if (this.spread.ActiveSheet != null && this.startRowIndex != -1 && this.startColumnIndex != -1)
                {
                    this.startRowIndex = this.spread.ActiveSheet.ActiveRowIndex;
                    this.startColumnIndex = this.spread.ActiveSheet.ActiveColumnIndex;
                }
                // The next cell depends on search order. Row by row, it steps one column: from
                // (3,4), the next search starts at (3,5). With alternate search it steps one row
                // instead, to (4,4), because the order runs down and then across.
                if (this.alternateSearchCheckBox.Checked)
                {
                    rowIndex = (this.startRowIndex == -1) ? this.initialRowIndex : this.startRowIndex + 1;
                    columnIndex = (this.startColumnIndex == -1) ? this.initialColumnIndex : this.startColumnIndex;
                }
                else
                {
                    rowIndex = (this.startRowIndex == -1) ? this.initialRowIndex : this.startRowIndex;
                    columnIndex = (this.startColumnIndex == -1) ? this.initialColumnIndex : this.startColumnIndex + 1;
                }
            }
            else
            {
                // The first search starts at the anchor cell itself, not after it, so a match in
                // the starting cell is found.
                rowIndex = (this.startRowIndex == -1) ? this.initialRowIndex : this.startRowIndex;
                columnIndex = (this.startColumnIndex == -1) ? this.initialColumnIndex : this.startColumnIndex;
            }
            // A -1 sheet index, meaning no sheet was given, resolves to the active sheet the first
            // time it is needed.
            if (searchSheetIndex == -1)
            {
                searchSheetIndex = this.spread.ActiveSheetIndex;
            }

			// The loop repeats only when a match lands on a locked cell that cannot be selected.
			// In that case it searches again from just past that cell. Any other outcome returns
			// or breaks out.
			while(true)
            {
                this.foundString = this.DoSearch(searchSheetIndex, rowIndex, columnIndex, ref this.foundRowIndex, ref this.foundColumnIndex);
                // The wait cursor is cleared after the first search call, so later iterations and
                // message boxes show the normal cursor.
                Cursor.Current = null;
                if (this.foundString != null && this.foundString.Length != 0)
                {
                    // The grid is switched to the matching sheet before the match is selected.
                    if (searchSheetIndex != this.spread.ActiveSheetIndex)
                    {
                        this.spread.ActiveSheetIndex = searchSheetIndex;
                    }
                    // If the sheet change did not take effect, the match is recorded as the next
                    // anchor but nothing is selected or scrolled.
                    if (searchSheetIndex != this.spread.ActiveSheetIndex)
                    {
                        this.foundSheetIndex = this.searchSheetIndex;
                        this.findNextButton.Text = findNextText;
                        this.startRowIndex = this.foundRowIndex;
                        this.startColumnIndex = this.foundColumnIndex;
                        this.isSearching = true;
                        return;
                    }
					this.spread.GetRootWorkbook().SetActiveWorkbook(null); 
                    SheetView sheet = this.spread.Sheets[this.searchSheetIndex];
                    var ws = sheet.Worksheet;
                    var isLocked = false;
                    // Selection is only allowed if the sheet permits selecting unlocked cells. A
                    // locked match is then selectable only if locked cells may also be selected.
                    // isLocked is assigned only in the second half of the condition, so it stays
                    // false whenever locked cells are selectable.
                    if (SpreadView.IsSheetUnlockedFor(ws, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells))
                    {
                        if (SpreadView.IsSheetUnlockedFor(ws, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells) || !(isLocked = ws.ContainsLockedCell(this.foundRowIndex, this.foundColumnIndex, this.foundRowIndex, this.foundColumnIndex)))
                        {
                            FarPoint.Win.Spread.Model.CellRange[] selections = sheet.GetSelections();
                            // Moving the active cell comes before AddSelection, so the new
                            // one-cell selection is anchored on the match.
                            sheet.SetActiveCell(this.foundRowIndex, this.foundColumnIndex);
                            sheet.AddSelection(this.foundRowIndex, this.foundColumnIndex, 1, 1);

                            int columnViewportIndex = this.spread.GetActiveColumnViewportIndex();
                            int rowViewportIndex = this.spread.GetActiveRowViewportIndex();
                            bool cellInView = this.spread.IsCellInView(rowViewportIndex, columnViewportIndex, this.foundRowIndex, this.foundColumnIndex);
                            // Scrolling happens only when the cell is off screen, with the match
                            // placed at the top-left of the active viewport. Otherwise a repaint
                            // is enough to show the new selection.
                            if (!cellInView)
                            {
                                this.spread.SetViewportLeftColumn(columnViewportIndex, this.foundColumnIndex, false);
                                this.spread.SetViewportTopRow(rowViewportIndex, this.foundRowIndex, false);
                            }
                            else
                            {
                                this.spread.Invalidate();
                            }
							
                            this.spread.NotifyCellFullUpdate();
                            this.foundSheetIndex = this.searchSheetIndex;
                            this.findNextButton.Text = findNextText;
                            // The match becomes the anchor, so the next Find Next starts one cell
                            // past it.
                            this.startRowIndex = this.foundRowIndex;
                            this.startColumnIndex = this.foundColumnIndex;
                            this.isSearching = true;                            
                            return;
                        }
                    }
                    // A match on a locked, unselectable cell is skipped: the search resumes one
                    // step past it in the current search order and continues looping.
                    if (isLocked)
                    {
                        this.startRowIndex = foundRowIndex;
                        this.startColumnIndex = foundColumnIndex;
                        if (alternateSearchCheckBox.Checked) // alternate search
                        {
                            rowIndex = this.startRowIndex + 1;
                            columnIndex = this.startColumnIndex;
                        }
                        else
                        {
                            rowIndex = this.startRowIndex;
                            columnIndex = this.startColumnIndex + 1;
                        }
                        this.isSearching = true;
                        this.foundSheetIndex = this.searchSheetIndex;
                    }
                    else
                    {
                        MessageBox.Show(this.notFoundText, searchText);
                        this.foundSheetIndex = -1;
                        this.findNextButton.Text = findText;
                        this.startRowIndex = -1;
                        this.startColumnIndex = -1;
                        this.isSearching = false;
                        return;
                    }
                }
                else
                {
                    break;
                }
            }

            // The handler can take over when nothing is found. Cancelling skips the message box
            // and the reset below, so the handler owns the next state.
            CancelEventArgs e1 = new CancelEventArgs(false);
            if (this.OnStringNotFound(e1))
            {
                this.isSearching = false;
                return;
            }

            if (this.repeatFromStart)
            {
                // Answering Yes clears the anchor and calls this handler again, so the search
                // restarts from the initial indices.
                if (MessageBox.Show(this.notFoundText + " " + this.repeatSearchText, searchText, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.isSearching = false;
                    this.foundSheetIndex = -1;
                    this.startRowIndex = -1;
                    this.startColumnIndex = -1;
                    this.findNext_Click(sender, e);
                    return;
                }
                else
                {
                    this.searchSheetIndex = this.spread.ActiveSheetIndex;
                    // The viewport indices are offset by one here, while the match path passes
                    // them unchanged. Column 0 and row 0 are scrolled into view and made active,
                    // so a declined restart leaves the grid at the top-left cell.
                    this.spread.SetViewportLeftColumn(this.spread.GetActiveColumnViewportIndex() + 1, 0, false);
                    this.spread.SetViewportTopRow(this.spread.GetActiveRowViewportIndex() + 1, 0, false);
                    this.spread.ActiveSheet.SetActiveCell(0, 0);
                    this.spread.NotifyCellFullUpdate();
                    this.foundSheetIndex = -1;
                    this.findNextButton.Text = findText;
                    this.startRowIndex = -1;
                    this.startColumnIndex = -1;
                    this.isSearching = false;
                    return;
                }
            }
            else
            {
                MessageBox.Show(this.notFoundText, searchText);
                this.foundSheetIndex = -1;
                this.findNextButton.Text = findText;
                this.startRowIndex = -1;
                this.startColumnIndex = -1;
                this.isSearching = false;
                return;
            }
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method is called to paint a separator line after the text of a label.
        /// </summary>
        /// <param name="sender">The label to paint.</param>
        /// <param name="e">The event.</param>
		protected void PaintSeparator(Label sender, PaintEventArgs e)
		{
            // Both pens are created on every paint and disposed at the end.
            Pen darkPen = new Pen(SystemColors.ControlDark);
            Pen lightPen = new Pen(Color.White);

			float start;
			float y;

            // The line starts 3 pixels after the measured label text and sits at half the text
            // height. For example, text 60 wide and 14 high gives a line from x=63 at y=7 to the
            // label's right edge, with a white highlight line one pixel below it.
            var size = e.Graphics.MeasureString(sender.Text, sender.Font);
            start = size.Width + 3;
            y = size.Height / 2;

			e.Graphics.DrawLine(darkPen, start, y, sender.Width, y);
			e.Graphics.DrawLine(lightPen, start, y + 1, sender.Width, y + 1);

			darkPen.Dispose();
			lightPen.Dispose();
		}

#region FIELDS

        internal RalraNo spread;
        internal bool isSearching = false;
        private bool repeatFromStart = false;
        private string searchString = null;
        private string foundString = null;
        internal bool isExtendedSearch = false;
        private int initialColumnIndex;
        private int initialRowIndex;
        private int searchSheetIndex = -1;
        private int startRowIndex = -1;
        private int startColumnIndex = -1;
			
        private string findText = "&Find";
        private string findNextText = "&Find Next";
        private string notFoundText = "The string was not found.";
        private string repeatSearchText = "Would you like to repeat the search from the beginning?";
        /// <summary>
        /// The search text of the dialog.
        /// </summary>
        protected string searchText = "Search";
        private string captionText = "Find";
        private int foundSheetIndex = -1;
        private int foundRowIndex = -1;
        private int foundColumnIndex = -1;
        internal System.Windows.Forms.CheckBox alternateSearchCheckBox;
        internal System.Windows.Forms.CheckBox matchExactlyCheckBox;
        internal System.Windows.Forms.CheckBox matchCaseCheckBox;
        internal System.Windows.Forms.Button closeButton;
        internal System.Windows.Forms.Button findNextButton;
        internal System.Windows.Forms.ComboBox findComboBox;
        internal System.Windows.Forms.Label findLabel;
        internal System.Windows.Forms.CheckBox useWildcardsCheckBox;
        private System.ComponentModel.CancelEventHandler stringNotFoundHandler;
        private System.ComponentModel.Container components = null;
        #endregion
    }
}
