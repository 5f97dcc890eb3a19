/*
 * Extends the base find dialog with three checkboxes that choose whether cell text, notes and tags
 * are searched, and with a start and end sheet that bound the search. The constructors build the
 * extra controls, make the form 65 pixels taller, hook the not-found handler and center the form.
 * DoSearch passes the checkbox states, along with the base dialog's controls, into _a.Search. When
 * a sheet gives no match, the not-found handler moves SheetIndex forward through the range and
 * searches again from the top of the next sheet. It stops at the end sheet or, with
 * RepeatFromStart, goes back to the start sheet.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using FarPoint.Win;

namespace FarPoint.Win.Spread
{
	public class AdvancedSearchDialog : SearchDialog
	{
		#region ================================================================ SearchDialog
		internal System.Windows.Forms.Label AdvancedLabel;
		internal System.Windows.Forms.CheckBox IncludeCellTextCheckBox;
		internal System.Windows.Forms.CheckBox IncludeNotesCheckBox;
		internal System.Windows.Forms.CheckBox IncludeTagsCheckBox;
		private System.ComponentModel.Container components ;
		/// <summary>
		/// Both indexes stay -1 until a property setter accepts a value, because the setters only
		/// store indexes that fall within _a.Sheets.
		/// </summary>
		private int startSheetIndex = -1; // start sheet index
		private int endSheetIndex = -1; // end sheet index

		internal AdvancedSearchDialog():base()
		{
			InitializeComponent();
			// Increase the height to accomodate the extra lines added.
			this.Height += 65;

			// This constructor sets no sheet range, so StartSheetIndex and EndSheetIndex keep -1
			// when the handler compares against them.
			StringNotFound += new CancelEventHandler(searchDialog2_StringNotFound);

			CenterToScreen();
		}

		internal AdvancedSearchDialog(RalraNo spd,int startSheetIndex,int endSheetIndex,string searchText,
			bool isEntireScope,bool isIncludeEmptyCells,bool repeatFromStart,bool alternateSearch,
			int startRowIndex,int startColumnIndex):
			base(spd,startSheetIndex,searchText,isEntireScope,isIncludeEmptyCells,repeatFromStart,alternateSearch,
				startRowIndex,startColumnIndex)
		{
			InitializeComponent();

			SetCustomTextToDefaults();

			// The setters run after the base constructor, where _a is checked. A value of -1
			// becomes the first sheet for the start and the last sheet for the end; for example,
			// with three sheets an end of -1 is stored as 2.
			StartSheetIndex = startSheetIndex;
			EndSheetIndex = endSheetIndex;

			// If the setter rejected the start value, this assigns the field's old value, -1.
			SheetIndex = this.startSheetIndex;

			// Increase the height to accomodate the extra lines added.
			this.Height += 65;

			StringNotFound += new CancelEventHandler(searchDialog2_StringNotFound);

			CenterToScreen();
		}

		internal AdvancedSearchDialog(RalraNo spd,int startSheetIndex,int endSheetIndex,string searchText,
			bool isEntireScope,bool isIncludeEmptyCells,bool repeatFromStart,bool alternateSearch,
			bool isCellText,bool isNotes,bool isTags,
			int startRowIndex,int startColumnIndex):
			this(spd,startSheetIndex,endSheetIndex,searchText,
				isEntireScope,isIncludeEmptyCells,repeatFromStart,alternateSearch,
				startRowIndex,startColumnIndex)
		{
			// This runs after the chained constructor has built the checkboxes, so these values
			// replace their defaults, where only cell text is checked.
			IncludeCellTextCheckBox.Checked = isCellText;
			IncludeNotesCheckBox.Checked = isNotes;
			IncludeTagsCheckBox.Checked = isTags;
		}

		private void InitializeComponent()
		{
			this.AdvancedLabel = new System.Windows.Forms.Label();
			this.IncludeCellTextCheckBox = new System.Windows.Forms.CheckBox();
			this.IncludeNotesCheckBox = new System.Windows.Forms.CheckBox();
			this.IncludeTagsCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// advancedLabel
			// 
			this.AdvancedLabel.Location = new System.Drawing.Point(4, 105);
			this.AdvancedLabel.Name = "advancedLabel";
			this.AdvancedLabel.Size = new System.Drawing.Size(280, 23);
			this.AdvancedLabel.Text = "Advanced options";
			this.AdvancedLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.advancedLabel_Paint);
			// 
			// includeCellText
			// 
			this.IncludeCellTextCheckBox.Checked = true;
			this.IncludeCellTextCheckBox.Location = new System.Drawing.Point(4, 128);
			this.IncludeCellTextCheckBox.Name = "includeCellText";
			this.IncludeCellTextCheckBox.Size = new System.Drawing.Size(150, 23);
			this.IncludeCellTextCheckBox.TabIndex = 10;
			this.IncludeCellTextCheckBox.Text = "&Include cell text";
			// 
			// includeNotes
			// 
			this.IncludeNotesCheckBox.Location = new System.Drawing.Point(4, 159);
			this.IncludeNotesCheckBox.Name = "includeNotes";
			this.IncludeNotesCheckBox.Size = new System.Drawing.Size(140, 23);
			this.IncludeNotesCheckBox.TabIndex = 11;
			this.IncludeNotesCheckBox.Text = "Include ce&ll notes";
			// 
			// includeTags
			// 
			this.IncludeTagsCheckBox.Location = new System.Drawing.Point(164, 159);
			this.IncludeTagsCheckBox.Name = "includeTags";
			this.IncludeTagsCheckBox.Size = new System.Drawing.Size(140, 23);
			this.IncludeTagsCheckBox.TabIndex = 12;
			this.IncludeTagsCheckBox.Text = "Include cell &tags";
			// 
			// AdvancedSearchDialog
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.AdvancedLabel,
																		  this.IncludeCellTextCheckBox,
																		  this.IncludeNotesCheckBox,
																		  this.IncludeTagsCheckBox});
			this.Name = "AdvancedSearchDialog";
			this.Text = "Find (Advanced)";
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
					components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion =========================================================================
		#region =========================================================================

		protected override string DoSearch(int sheetIndex, int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
		{
			// If no target is checked, a message is shown and cell text is forced on, so the
			// search always has something to look at. An empty resource string falls back to the
			// help string.
			if (!IncludeCellTextCheckBox.Checked && !IncludeNotesCheckBox.Checked && !IncludeTagsCheckBox.Checked) 
			{
                string message=global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.incompleteCriteria");
				MessageBox.Show(message.Length == 0 ? global::SpreadResources.HelpStrings.GetString("RalraNo.IncompleteSearchCriteria") : message, searchText);
				IncludeCellTextCheckBox.Checked = true;
			}
			return _a.Search(sheetIndex, _y.Text, _v.Checked, _u.Checked, _t.Checked, _aa.Checked, 
				IncludeCellTextCheckBox.Checked, IncludeNotesCheckBox.Checked, IncludeTagsCheckBox.Checked, startRowIndex, startColumnIndex, ref foundRowIndex, ref foundColumnIndex);
		}
		
		public override void SetCustomTextToDefaults() 
		{
			base.SetCustomTextToDefaults();
			// Each control is checked for null because the fields stay null until
			// InitializeComponent has run.
			if(IncludeCellTextCheckBox != null)
			{
				IncludeCellTextCheckBox.Text = global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.includeCellText");
			}
			if(IncludeNotesCheckBox != null)
			{
				IncludeNotesCheckBox.Text = global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.includeNotes");
			}
			if(IncludeTagsCheckBox != null)
			{
				IncludeTagsCheckBox.Text = global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.includeTags");
			}
			if (AdvancedLabel != null)
			{
				AdvancedLabel.Text = global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.advancedLabel");
			}
		}
		#endregion

		#region Properties
		public virtual bool SearchCellText 
		{
			get { return IncludeCellTextCheckBox.Checked; }
			set { IncludeCellTextCheckBox.Checked = value; }
		} 
		public virtual bool SearchNotes 
		{
			get { return IncludeNotesCheckBox.Checked; }
			set { IncludeNotesCheckBox.Checked = value; }
		}
		public virtual bool SearchTags 
		{
			get { return IncludeTagsCheckBox.Checked; }
			set { IncludeTagsCheckBox.Checked = value; }
		}
		public virtual int StartSheetIndex 
		{
			get { return startSheetIndex; }
			set 
			{
				if (_a != null && _a.Sheets != null)
				{
					if (value == -1)
						value = 0;
					// Out-of-range values are ignored and the old index is kept; with three
					// sheets, setting 5 changes nothing. An accepted start also moves SheetIndex.
					if (value >= 0 && value <= _a.Sheets.Count - 1)
					{
						startSheetIndex = value;
						SheetIndex = value;
					}
				}
			}
		}
		public virtual int EndSheetIndex 
		{
			get { return endSheetIndex; }
			set 
			{
				if (_a != null && _a.Sheets != null)
				{
					if (value == -1)
						value = _a.Sheets.Count - 1;
					if (value >= 0 && value <= _a.Sheets.Count - 1)
						endSheetIndex = value;
				}
			}
		}
		#endregion

		#region EventHandlers
		private void searchDialog2_StringNotFound(object sender, CancelEventArgs e)
		{
			// The event is cancelled by default; only the end-sheet branch lets the not-found
			// result go ahead.
			e.Cancel = true;
			if (SheetIndex > EndSheetIndex)
			{
				//  the end of the section is reached. Alert the user the search is over.
                string message=global::ResourceHolder.ResourceStrings2.GetString("AdvancedSearchDialog.lastSheetSearched");
				MessageBox.Show(message.Length ==0? message : message, searchText);
				SheetIndex--;
				StartRowIndex = -1;
				StartColumnIndex = -1;
				_b = false;
			}
			else if (SheetIndex == EndSheetIndex) 
			{
				// On the last sheet of the range, the start cell is reset, and RepeatFromStart
				// sends the next search back to the start sheet.
				e.Cancel = false;
				StartRowIndex = -1;
				StartColumnIndex = -1;
				if (RepeatFromStart)
					SheetIndex = StartSheetIndex;
				_b = false;
			}
			else
			{
				// Activates the next sheet and searches it from the top by setting the start cell
				// to -1. After a match, the start moves one row or one column past the found cell,
				// depending on AlternateSearch, so the next search does not return the same cell.
				SheetIndex++;
				_a.ActiveSheetIndex = SheetIndex;
				StartRowIndex = -1;
				StartColumnIndex = -1;
				findNext_Click(_x, System.EventArgs.Empty);
				if (FoundRowIndex != -1 && FoundColumnIndex != -1)
				{
					if (AlternateSearch)
						StartRowIndex++;
					else
						StartColumnIndex++;
				}
				_b = true;
			}

		}
		#endregion
		#region Painting
		/// <summary>
		/// Draws the separator under the advanced-options label.
		/// </summary>
		protected void advancedLabel_Paint(object sender, PaintEventArgs e)
		{
			PaintSeparator((Label)sender, e);
		}
		#endregion
	}
}
