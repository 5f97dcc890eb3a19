using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Policy;
using System.Security.Principal;
using System.Security.Permissions;

using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Provides a graphical control for displaying sheets on a sheet-by-sheet basis. This class cannot be inherited.
    /// </summary>
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer,
        ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        #region Methods
        #region Printing

        /// <summary>
        /// Prepares the <see cref="T:FarPoint.Web.Spread.RalraNo"/> for printing.
        /// </summary>
        /// <remarks>
        /// When printing, everything on the page other than the spread is hidden, the page head is removed,
        /// the spread is moved into the form and view state is disabled for the page.
        /// </remarks>
        protected void OnPrint()
        {
            // The print flag is set before any early return, so it is also set in the designer and
            // when no form is found.
            this.print = true;

            // In the web-based designer the page tree is left alone; only the child spreads are
            // dropped.
            if (InWebBasedDesigner)
            {
                this.childSpreads.Clear();
                return;
            }

            // The form is looked for only at the top of the page, among a master page's direct
            // children, and inside nested ContentPlaceHolders. If no form is found, nothing on the
            // page changes except the print flag.
            Control control = this.GetForm();

            if (control != null)
            {
                // This hides every top-level page control except the form. An exception from a
                // single control is swallowed so the rest are still hidden.
                foreach (Control c in this.Page.Controls)
                {
                    try
                    {
                        if (c != control)
                        {
                            c.Visible = false;
                        }
                    }
                    catch
                    {
                        // do nothing
                    }
                }
                // This hides everything inside the form, including the spread if it is a direct
                // child of it. The spread is made visible again below.
                foreach (Control c in control.Controls)
                {
                    try
                    {
                        c.Visible = false;
                    }
                    catch
                    {
                        // do nothing
                    }
                }
                // View state is turned off for the whole page while printing.
                this.Page.EnableViewState = false;
                // These remove any absolute placement set on the control, so the print view starts
                // at the top of the form.
                this.Attributes.CssStyle.Remove("POSITION");
                this.Attributes.CssStyle.Remove("TOP");
                this.Attributes.CssStyle.Remove("LEFT");
                // This must follow the hiding loops, which may have hidden the spread itself.
                this.Visible = true;

                // Only the first HtmlHead or MasterPage at the top of the page is handled. The
                // loop breaks right after the page's collection is changed, so enumeration does
                // not continue over a modified collection.
                foreach (Control c in this.Page.Controls)
                {
                    if (c is HtmlHead)
                    {
                        this.Page.Controls.Remove(c);
                        break;
                    }
                    if (c is MasterPage)
                    {
                        Control h = null;
                        // Inside a master page the head is only recorded here and removed after
                        // the inner loop ends, so the collection being enumerated is not changed
                        // mid-loop. All other master children except forms are hidden.
                        foreach (Control c2 in c.Controls)
                        {
                            if (c2 is HtmlHead)
                            {
                                h = c2;
                            }
                            else if (!(c2 is HtmlForm))
                            {
                                c2.Visible = false;
                            }
                        }
                        if (h != null)
                        {
                            c.Controls.Remove(h);
                        }
                        break;
                    }
                }

                // The spread is appended to the form as its only visible child, since all the
                // form's other children were hidden above. A control has only one parent, so this
                // moves the spread out of its old container.
                control.Controls.Add(this);

                // The earlier loops hide every top-level control except the form, and that can
                // include a master page or a placeholder that contains the form. Every ancestor of
                // the form is made visible again here, because a hidden ancestor would stop the
                // form and the spread from rendering.
                for (Control c = control.Parent; c != null; c = c.Parent)
                {
                    c.Visible = true;
                }
            }
        }

        /// <summary>
        /// This searches recursively, but it descends only through ContentPlaceHolder controls. It
        /// returns the first HtmlForm found depth-first, or null for null input or when no form is
        /// found.
        /// </summary>
        private Control GetFormImp(Control value)
        {
            if (value != null)
            {
                foreach (Control c in value.Controls)
                {
                    if (c is HtmlForm)
                    {
                        return c;
                    }
                    if (c is System.Web.UI.WebControls.ContentPlaceHolder)
                    {
                        Control temp = GetFormImp(c);
                        if (temp != null)
                        {
                            return temp;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// This returns the first HtmlForm at the top of the page or among a master page's direct
        /// children, descending only into ContentPlaceHolders. Forms inside other containers are
        /// not found, and null is returned.
        /// </summary>
        private Control GetForm()
        {
            Control result;

            foreach (Control c in this.Page.Controls)
            {
                if (c is HtmlForm)
                {
                    result = c;
                    return result;
                }
                if (c is MasterPage)
                {
                    foreach (Control c2 in c.Controls)
                    {
                        if (c2 is HtmlForm)
                        {
                            result = c2;
                            return result;
                        }
                        if (c2 is System.Web.UI.WebControls.ContentPlaceHolder)
                        {
                            Control temp = GetFormImp(c2);
                            if (temp != null)
                            {
                                result = temp;
                                return result;
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion
        #region Find/Replace

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search a sheet to find
        /// a string you provide. You can specify the location to start the search from, whether the search is case-sensitive,
        /// the search orientation, and whether wildcards are used.
        /// </remarks>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// If the searchCriteria argument value is found in the sheet, this <b>String</b> value is updated to reflect one of the following:
        /// <list type="bullet"><item>The text contained in the cell</item>
        /// <item>The note contained in the cell</item>
        /// <item>The tag value contained in the cell</item>
        /// </list>
        /// </returns>
        public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex,
            ref int foundRowIndex, ref int foundColumnIndex)
        {
            // End indices of -1 search to the end of the sheet.
            return this.Search(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, startRowIndex, startColumnIndex, -1, -1, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search a sheet to find
        /// a string you provide. You can specify the location to start the search from, whether the search is case-sensitive,
        /// the search orientation, and whether wildcards are used.
        /// </remarks>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="endRowIndex">The row index of the last cell of the sheet to be searched. Specify -1 to search from <i>startRowIndex</i> to the end of the sheet.</param>
        /// <param name="endColumnIndex">The column index of the last cell of the sheet to be searched. Specify -1 to search from <i>startColumnIndex</i> to the end of the sheet.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// If the searchCriteria argument value is found in the sheet, this <b>String</b> value is updated to reflect one of the following:
        /// <list type="bullet"><item>The text contained in the cell</item>
        /// <item>The note contained in the cell</item>
        /// <item>The tag value contained in the cell</item>
        /// </list>
        /// </returns>
        public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex,
            ref int foundRowIndex, ref int foundColumnIndex)
        {
            // Only cell text is searched here. When nothing is found, null is returned and the
            // found indices are -1.
            SearchFoundFlags foundFlag = this.SearchPriv(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, true /* includeCellText */, false /* includeNotes */, false /* includeTags */,
                startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, false /* searchAsBlockRange */, ref foundRowIndex, ref foundColumnIndex);

            if ((foundFlag & SearchFoundFlags.CellText) == SearchFoundFlags.CellText)
            {
                return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Text;
            }
            else if ((foundFlag & SearchFoundFlags.CellNote) == SearchFoundFlags.CellNote)
            {
                return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Note;
            }
            else if ((foundFlag & SearchFoundFlags.CellTag) == SearchFoundFlags.CellTag)
            {
                return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Tag.ToString();
            }
            return null;
        }

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search a sheet to find
        /// a string you provide, performing a search on cell text, notes, and tag values. You can specify the location to start
        /// the search from, whether the search is case-sensitive, the search orientation, and whether wildcards are used.
        /// </remarks>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="includeCellText">Set to <b>true</b> to search for the <i>searchString</i> value in cell text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeNotes">Set to <b>true</b> to search for the <i>searchString</i> value in note text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeTags">Set to <b>true</b> to search for the <i>searchString</i> value in tag values;
        /// otherwise, <b>false</b>.</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// If the searchCriteria argument value is found in the sheet, this <b>String</b> value is updated to reflect one of the following:
        /// <list type="bullet"><item>The text contained in the cell</item>
        /// <item>The note contained in the cell</item>
        /// <item>The tag value contained in the cell</item>
        /// </list>
        /// </returns>
        public string Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            // When one cell matches in several places, text is returned before note, and note
            // before tag.
            SearchFoundFlags foundFlag = this.SearchPriv(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags,
                startRowIndex, startColumnIndex, -1 /* endRowIndex */, -1 /* endColumnIndex */, false /* searchAsBlockRange */, ref foundRowIndex, ref foundColumnIndex);

            if ((foundFlag & SearchFoundFlags.CellText) == SearchFoundFlags.CellText)
            {
                if (includeCellText)
                {
                    return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Text;
                }
            }
            if ((foundFlag & SearchFoundFlags.CellNote) == SearchFoundFlags.CellNote)
            {
                if (includeNotes)
                {
                    return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Note;
                }
            }
            if ((foundFlag & SearchFoundFlags.CellTag) == SearchFoundFlags.CellTag)
            {
                if (includeTags)
                {
                    return this.Sheets[sheetIndex].Cells[foundRowIndex, foundColumnIndex].Tag.ToString();
                }
            }
            return null;
        }

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search a sheet to find
        /// a string you provide, performing a search on cell text, notes, and tag values. You can specify the location to start
        /// the search from, whether the search is case-sensitive, the search orientation, and whether wildcards are used.
        /// </remarks>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="includeNotes">Set to <b>true</b> to search for the <i>searchString</i> value in note text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeTags">Set to <b>true</b> to search for the <i>searchString</i> value in tag values;
        /// otherwise, <b>false</b>.</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="endRowIndex">The row index of the last cell of the sheet to be searched. Specify -1 to search from <i>startRowIndex</i> to the end of the sheet.</param>
        /// <param name="endColumnIndex">The column index of the last cell of the sheet to be searched. Specify -1 to search from <i>startColumnIndex</i> to the end of the sheet.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// A <see cref="T:FarPoint.Web.Spread.SearchFoundFlags"/> value indicating whether the value was found in the cell text, the note or the tag.
        /// </returns>
        public SearchFoundFlags Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            // The block-range flag is passed in the position the next overload expects, ahead of
            // the start indices.
            return this.Search(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, true /* includeCellText */, includeNotes, includeTags, false /* searchAsBlockRange */,
                startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search a sheet to find
        /// a string you provide, performing a search on cell text, notes, and tag values. You can specify the location to start
        /// the search from, whether the search is case-sensitive, the search orientation, and whether wildcards are used.
        /// </remarks>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="includeCellText">Set to <b>true</b> to search for the <i>searchString</i> value in cell text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeNotes">Set to <b>true</b> to search for the <i>searchString</i> value in note text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeTags">Set to <b>true</b> to search for the <i>searchString</i> value in tag values;
        /// otherwise, <b>false</b>.</param>
        /// <param name="searchAsBlockRange">Set to <b>true</b> to restart a wrapped search at the start index
        /// instead of index 0.</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="endRowIndex">The row index of the last cell of the sheet to be searched. Specify -1 to search from <i>startRowIndex</i> to the end of the sheet.</param>
        /// <param name="endColumnIndex">The column index of the last cell of the sheet to be searched. Specify -1 to search from <i>startColumnIndex</i> to the end of the sheet.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// A <see cref="T:FarPoint.Web.Spread.SearchFoundFlags"/> value indicating whether the value was found in the cell text, the note or the tag.
        /// </returns>
        public SearchFoundFlags Search(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags, bool searchAsBlockRange,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            return this.SearchPriv(sheetIndex, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags,
                startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, searchAsBlockRange, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>Performs a search within a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values across multiple sheets.</summary>
        /// <remarks>
        /// The <b>Search</b> method of the <b>RalraNo</b> control lets you programmatically search sheets to find
        /// a string you provide, performing a search on cell text, notes, and tag values. The search stops at the first sheet
        /// in which the value is found.
        /// </remarks>
        /// <param name="startSheetIndex">The sheet index within the range of sheets to begin searching at.</param>
        /// <param name="endSheetIndex">The sheet index within the range of sheets to end the range at.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="includeCellText">Set to <b>true</b> to search for the <i>searchString</i> value in cell text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeNotes">Set to <b>true</b> to search for the <i>searchString</i> value in note text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeTags">Set to <b>true</b> to search for the <i>searchString</i> value in tag values;
        /// otherwise, <b>false</b>.</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="endRowIndex">The row index of the last cell of the sheet to be searched. Specify -1 to search from <i>startRowIndex</i> to the end of the sheet.</param>
        /// <param name="endColumnIndex">The column index of the last cell of the sheet to be searched. Specify -1 to search from <i>startColumnIndex</i> to the end of the sheet.</param>
        /// <param name="foundSheetIndex">If the searchCriteria argument value is found in the sheet, this value is updated to reflect the sheet containing the found value.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// A <see cref="T:FarPoint.Web.Spread.SearchFoundFlags"/> value indicating whether the value was found in the cell text, the note or the tag.
        /// </returns>
        public SearchFoundFlags Search(int startSheetIndex, int endSheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundSheetIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            int counter;
            SearchFoundFlags found = 0;

            // With no sheets, 0 is returned and none of the found indices, including
            // foundSheetIndex, are written.
            if (this.Sheets.Count == 0)
            {
                return found;
            }

            // A start sheet of -1 or past the end means the first sheet, and an end sheet of -1 or
            // past the end means the last. A start sheet after the end sheet returns 0.
            if (startSheetIndex == -1 || startSheetIndex >= this.Sheets.Count)
            {
                startSheetIndex = 0;
            }

            if (endSheetIndex == -1 || endSheetIndex >= this.Sheets.Count)
            {
                endSheetIndex = this.Sheets.Count - 1;
            }

            if (startSheetIndex < -1 || endSheetIndex < -1 || startSheetIndex >= Sheets.Count || endSheetIndex >= Sheets.Count || startSheetIndex > endSheetIndex)
            {
                return found;
            }

            // Every sheet uses the same cell range. foundSheetIndex is written on each pass, so
            // after a miss it holds the last sheet searched and the row and column are -1. For
            // example, with sheets 0..2 and no match it is 2, so callers must test the returned
            // flags.
            for (counter = startSheetIndex; counter <= endSheetIndex; counter++)
            {
                found = this.Search(counter, searchString, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, false /* searchAsBlockRange */,
                    startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, ref foundRowIndex, ref foundColumnIndex);
                foundSheetIndex = counter;

                // Stop searching if found.
                if (found != 0)
                {
                    break;
                }
            }

            return found;
        }

        private SearchFoundFlags SearchPriv(int sheetIndex, string searchString, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, bool searchAsBlockRange, ref int foundRowIndex, ref int foundColumnIndex)
        {
            int row;
            int column;
            int beginOrangeCounter;
            int endOrangeCounter;
            int beginGreenCounter;
            int endGreenCounter;
            string cellText = null;
            string cellNote = null;
            string cellTag = null;
            SearchFoundFlags found = 0;

            // The found indices are reset before any early return, so -1 / -1 always means no
            // match.
            foundRowIndex = -1;
            foundColumnIndex = -1;

            // A sheet index of -1 or one past the last sheet falls back to sheet 0 rather than
            // failing. Any other negative index, a null or empty search string, or a spread with
            // no sheets returns 0.
            if (sheetIndex == -1 || sheetIndex >= this.Sheets.Count)
            {
                sheetIndex = 0;
            }

            if ((sheetIndex < 0) || (sheetIndex > this.Sheets.Count - 1) || searchString == null || searchString.Length == 0)
            {
                return found;
            }

            // Case-insensitive matching works by upper-casing both sides. The search string is
            // upper-cased once here, and each cell value is upper-cased before it is compared.
            if (caseSensitive == false)
            {
                searchString = searchString.ToUpper(CultureInfo.InvariantCulture);
            }

            // The outer loop runs from beginGreenCounter to endGreenCounter and the inner loop
            // from beginOrangeCounter to endOrangeCounter. With alternateSearch the outer range
            // holds column indices and the inner range holds row indices, so the sheet is scanned
            // column by column. Otherwise the outer range holds rows and the inner range holds
            // columns. In that case the loop variable named column actually carries a row index
            // and row carries a column index, which is why the cell lookup and the found indices
            // are swapped in the non-alternate branches.
            if (alternateSearch)
            {
                beginGreenCounter = startColumnIndex;
                // An end index beyond the count is pulled back to the last index, and -1 also
                // means the last index.
                if (endColumnIndex > this.Sheets[sheetIndex].ColumnCount)
                {
                    endColumnIndex = this.Sheets[sheetIndex].ColumnCount - 1;
                }
                endGreenCounter = (endColumnIndex == -1) ? this.Sheets[sheetIndex].ColumnCount - 1 : endColumnIndex;

                beginOrangeCounter = startRowIndex;
                if (endRowIndex > this.Sheets[sheetIndex].RowCount)
                {
                    endRowIndex = this.Sheets[sheetIndex].RowCount - 1;
                }
                endOrangeCounter = (endRowIndex == -1) ? this.Sheets[sheetIndex].RowCount - 1 : endRowIndex;
            }
            else
            {
                beginGreenCounter = startRowIndex;
                if (endRowIndex > this.Sheets[sheetIndex].RowCount)
                {
                    endRowIndex = this.Sheets[sheetIndex].RowCount - 1;
                }
                endGreenCounter = (endRowIndex == -1) ? this.Sheets[sheetIndex].RowCount - 1 : endRowIndex;

                beginOrangeCounter = startColumnIndex;
                if (endColumnIndex > this.Sheets[sheetIndex].ColumnCount)
                {
                    endColumnIndex = this.Sheets[sheetIndex].ColumnCount - 1;
                }
                endOrangeCounter = (endColumnIndex == -1) ? this.Sheets[sheetIndex].ColumnCount - 1 : endColumnIndex;
            }

            // This handles a start position past the end of the inner range. For example, a
            // row-by-row search with startRowIndex 3 and startColumnIndex 10 on a sheet whose last
            // column is 5 gives an inner range of 10..5. The search then moves to the next outer
            // line, row 4, and starts again at column 0, or at startColumnIndex when
            // searchAsBlockRange is set. Without this block, the empty inner range would skip row
            // 3 but then scan from column 10 on every later row as well.
            if (endOrangeCounter < beginOrangeCounter)
            {
                if (searchAsBlockRange)
                {
                    if (alternateSearch)
                    {
                        beginOrangeCounter = startRowIndex;
                    }
                    else
                    {
                        beginOrangeCounter = startColumnIndex;
                    }
                }
                else
                {
                    beginOrangeCounter = 0;
                }
                beginGreenCounter++;
            }

            for (column = beginGreenCounter; column <= endGreenCounter; column++)
            {
                for (row = beginOrangeCounter; row <= endOrangeCounter; row++)
                {
                    bool foundValue = false;

                    if (alternateSearch)
                    {
                        cellText = this.Sheets[sheetIndex].Cells[row, column].Text;
                        cellNote = this.Sheets[sheetIndex].Cells[row, column].Note;
                        cellTag = (this.Sheets[sheetIndex].Cells[row, column].Tag != null) ? this.Sheets[sheetIndex].Cells[row, column].Tag.ToString() : null;
                    }
                    else
                    {
                        cellText = this.Sheets[sheetIndex].Cells[column, row].Text;
                        // All three values are read for every cell, whatever include flags are
                        // set.
                        cellNote = this.Sheets[sheetIndex].Cells[column, row].Note;
                        cellTag = (this.Sheets[sheetIndex].Cells[column, row].Tag != null) ? this.Sheets[sheetIndex].Cells[column, row].Tag.ToString() : null;
                    }

                    // Null or empty values never match. Without wildcards, exactMatch compares the
                    // whole string; otherwise any substring position counts.
                    if (includeCellText)
                    {
                        if (cellText != null && cellText.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellText = cellText.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellText, searchString) == 0) ||
                                    (exactMatch == false && cellText.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellText;
                                }
                            }
                            else
                            {
                                // Wildcard matching is passed to StringSearch with the same
                                // exactMatch rule, using a new instance for each value.
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellText, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellText;
                                }
                            }
                        }
                    }

                    if (includeNotes)
                    {
                        if (cellNote != null && cellNote.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellNote = cellNote.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellNote, searchString) == 0) ||
                                    (exactMatch == false && cellNote.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellNote;
                                }
                            }
                            else
                            {
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellNote, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellNote;
                                }
                            }
                        }
                    }

                    if (includeTags)
                    {
                        if (cellTag != null && cellTag.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellTag = cellTag.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellTag, searchString) == 0) ||
                                    (exactMatch == false && cellTag.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellTag;
                                }
                            }
                            else
                            {
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellTag, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellTag;
                                }
                            }
                        }
                    }

                    // All three kinds are tested on the same cell before returning, so one cell
                    // can report combined flags, for example CellText | CellNote. The search stops
                    // at the first cell with any match.
                    if (foundValue == true)
                    {
                        if (alternateSearch)
                        {
                            foundRowIndex = row;
                            foundColumnIndex = column;
                        }
                        else
                        {
                            foundRowIndex = column;
                            foundColumnIndex = row;
                        }
                        return found;
                    }

                    // Once the first inner pass reaches its end, every later outer line starts
                    // again at index 0. Only the first line starts at the start index. For
                    // example, a row-by-row search from row 2, column 3 on a sheet with 10 columns
                    // scans columns 3..9 of row 2 and then columns 0..9 of every later row. With
                    // searchAsBlockRange the reset is skipped, so every line rescans the block.
                    if (searchAsBlockRange == false && row == endOrangeCounter)
                    {
                        beginOrangeCounter = 0;
                    }
                }
            }

            // No match returns 0, with both found indices still -1.
            return found;
        }

        /// <summary>Searches row or columns headers from a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="searchRowHeaders">Set to <b>true</b> to search row headers;
        /// otherwise, <b>false</b> to search column headers.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// A <see cref="T:FarPoint.Web.Spread.SearchFoundFlags"/> value indicating whether the value was found in the cell text, the note or the tag.
        /// </returns>
        public SearchFoundFlags SearchHeaders(int sheetIndex, string searchString, bool searchRowHeaders, ref int foundRowIndex, ref int foundColumnIndex)
        {
            // The defaults are a case-insensitive partial match with wildcards on, cell text only,
            // searched row by row over the whole header.
            return this.SearchHeadersPriv(sheetIndex, searchString, searchRowHeaders, false /* caseSensitive */, false /* exactMatch */, false /* alternateSearch */,
                true /* useWildcards */, true /* includeCellText */, false /* includeNotes */, false /* includeTags */, 0 /* startRowIndex */, 0 /* startColumnIndex */, -1 /* endRowIndex */, -1 /* endColumnIndex */,
                false /* searchAsBlockRange */, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>Searches row or columns headers from a <see cref="T:FarPoint.Web.Spread.RalraNo"/> control's cell text, notes, and tag values.</summary>
        /// <param name="sheetIndex">The index value of the sheet that will be searched.</param>
        /// <param name="searchString">Enter the string you'd like to search for in the
        /// sheet and select it in Value.</param>
        /// <param name="searchRowHeaders">Set to <b>true</b> to search row headers;
        /// otherwise, <b>false</b> to search column headers.</param>
        /// <param name="caseSensitive">Select to specify that the search will match the case
        /// (upper-and lower case) of the found characters.</param>
        /// <param name="exactMatch">Select to specify that only cells that match the entire content
        /// of the search string will be considered matches.</param>
        /// <param name="alternateSearch">Set to <b>true</b> to search column by column; otherwise, the search
        /// proceeds row by row.</param>
        /// <param name="useWildcards">Select this option to instruct spread to account for
        /// wildcard notation ("*" and "?") in the search value</param>
        /// <param name="includeCellText">Set to <b>true</b> to search for the <i>searchString</i> value in cell text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeNotes">Set to <b>true</b> to search for the <i>searchString</i> value in note text;
        /// otherwise, <b>false</b>.</param>
        /// <param name="includeTags">Set to <b>true</b> to search for the <i>searchString</i> value in tag values;
        /// otherwise, <b>false</b>.</param>
        /// <param name="startRowIndex">The row index of the first cell of the sheet to be searched.</param>
        /// <param name="startColumnIndex">The column index of the first cell of the sheet to be searched.</param>
        /// <param name="endRowIndex">The row index of the last cell of the sheet to be searched. Specify -1 to search from <i>startRowIndex</i> to the end of the sheet.</param>
        /// <param name="endColumnIndex">The column index of the last cell of the sheet to be searched. Specify -1 to search from <i>startColumnIndex</i> to the end of the sheet.</param>
        /// <param name="foundRowIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the row containing the
        /// found value.</param>
        /// <param name="foundColumnIndex">If the searchCriteria argument value is found in the sheet, this integer value is updated to reflect the column containing the
        /// found value.</param>
        /// <returns>
        /// A <see cref="T:FarPoint.Web.Spread.SearchFoundFlags"/> value indicating whether the value was found in the cell text, the note or the tag.
        /// </returns>
        public SearchFoundFlags SearchHeaders(int sheetIndex, string searchString, bool searchRowHeaders, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            return this.SearchHeadersPriv(sheetIndex, searchString, searchRowHeaders, caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, includeNotes, includeTags,
                startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, false /* searchAsBlockRange */, ref foundRowIndex, ref foundColumnIndex);
        }

        /// <summary>
        /// This works like SearchPriv over a header area instead of the sheet. For row headers,
        /// rows follow the sheet's RowCount and columns follow RowHeader.ColumnCount. For column
        /// headers, rows follow ColumnHeader.RowCount and columns follow the sheet's ColumnCount.
        /// </summary>
        private SearchFoundFlags SearchHeadersPriv(int sheetIndex, string searchString, bool searchRowHeaders, bool caseSensitive, bool exactMatch, bool alternateSearch, bool useWildcards, bool includeCellText, bool includeNotes, bool includeTags,
            int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, bool searchAsBlockRange, ref int foundRowIndex, ref int foundColumnIndex)
        {
            int row;
            int column;
            int beginOrangeCounter;
            int endOrangeCounter;
            int beginGreenCounter;
            int endGreenCounter;
            string cellText = null;
            string cellNote = null;
            string cellTag = null;
            SearchFoundFlags found = 0;

            foundRowIndex = -1;
            foundColumnIndex = -1;

            if (sheetIndex == -1 || sheetIndex >= this.Sheets.Count)
            {
                sheetIndex = 0;
            }

            if ((sheetIndex < 0) || (sheetIndex > this.Sheets.Count - 1) || searchString == null || searchString.Length == 0)
            {
                return found;
            }

            if (caseSensitive == false)
            {
                searchString = searchString.ToUpper(CultureInfo.InvariantCulture);
            }

            if (searchRowHeaders)
            {
                // A start of -1 means index 0 and an end of -1 means the last header index. A
                // start after its end returns 0.
                if (startRowIndex == -1)
                {
                    startRowIndex = 0;
                }
                if (startColumnIndex == -1)
                {
                    startColumnIndex = 0;
                }
                if (endRowIndex == -1 || endRowIndex > this.Sheets[sheetIndex].RowCount)
                {
                    endRowIndex = this.Sheets[sheetIndex].RowCount - 1;
                }
                if (endColumnIndex == -1 || endColumnIndex > this.Sheets[sheetIndex].RowHeader.ColumnCount)
                {
                    endColumnIndex = this.Sheets[sheetIndex].RowHeader.ColumnCount - 1;
                }

                if (startRowIndex > endRowIndex || startColumnIndex > endColumnIndex)
                {
                    return found;
                }
            }
            else
            {
                if (startRowIndex == -1)
                {
                    startRowIndex = 0;
                }
                if (startColumnIndex == -1)
                {
                    startColumnIndex = 0;
                }
                if (endRowIndex == -1 || endRowIndex > this.Sheets[sheetIndex].ColumnHeader.RowCount)
                {
                    endRowIndex = this.Sheets[sheetIndex].ColumnHeader.RowCount - 1;
                }
                if (endColumnIndex == -1 || endColumnIndex > this.Sheets[sheetIndex].ColumnCount)
                {
                    endColumnIndex = this.Sheets[sheetIndex].ColumnCount - 1;
                }

                if (startRowIndex > endRowIndex || startColumnIndex > endColumnIndex)
                {
                    return found;
                }
            }

            if (alternateSearch)
            {
                beginGreenCounter = startColumnIndex;
                endGreenCounter = endColumnIndex;

                beginOrangeCounter = startRowIndex;
                endOrangeCounter = endRowIndex;
            }
            else
            {
                beginGreenCounter = startRowIndex;
                endGreenCounter = endRowIndex;

                beginOrangeCounter = startColumnIndex;
                endOrangeCounter = endColumnIndex;
            }

            if (endOrangeCounter < beginOrangeCounter)
            {
                if (searchAsBlockRange)
                {
                    if (alternateSearch)
                    {
                        beginOrangeCounter = startRowIndex;
                    }
                    else
                    {
                        beginOrangeCounter = startColumnIndex;
                    }
                }
                else
                {
                    beginOrangeCounter = 0;
                }
                beginGreenCounter++;
            }

            for (column = beginGreenCounter; column <= endGreenCounter; column++)
            {
                for (row = beginOrangeCounter; row <= endOrangeCounter; row++)
                {
                    bool foundValue = false;

                    if (alternateSearch)
                    {
                        if (searchRowHeaders)
                        {
                            cellText = this.Sheets[sheetIndex].RowHeader.Cells[row, column].Text;
                            cellNote = this.Sheets[sheetIndex].RowHeader.Cells[row, column].Note;
                            cellTag = (this.Sheets[sheetIndex].RowHeader.Cells[row, column].Tag != null) ? this.Sheets[sheetIndex].RowHeader.Cells[row, column].Tag.ToString() : null;
                        }
                        else
                        {
                            cellText = this.Sheets[sheetIndex].ColumnHeader.Cells[row, column].Text;
                            cellNote = this.Sheets[sheetIndex].ColumnHeader.Cells[row, column].Note;
                            cellTag = (this.Sheets[sheetIndex].ColumnHeader.Cells[row, column].Tag != null) ? this.Sheets[sheetIndex].ColumnHeader.Cells[row, column].Tag.ToString() : null;
                        }
                    }
                    else
                    {
                        if (searchRowHeaders)
                        {
                            // As in the cell search, column carries a row index here and row
                            // carries a column index.
                            cellText = this.Sheets[sheetIndex].RowHeader.Cells[column, row].Text;
                            cellNote = this.Sheets[sheetIndex].RowHeader.Cells[column, row].Note;
                            cellTag = (this.Sheets[sheetIndex].RowHeader.Cells[column, row].Tag != null) ? this.Sheets[sheetIndex].RowHeader.Cells[column, row].Tag.ToString() : null;
                        }
                        else
                        {
                            cellText = this.Sheets[sheetIndex].ColumnHeader.Cells[column, row].Text;
                            cellNote = this.Sheets[sheetIndex].ColumnHeader.Cells[column, row].Note;
                            cellTag = (this.Sheets[sheetIndex].ColumnHeader.Cells[column, row].Tag != null) ? this.Sheets[sheetIndex].ColumnHeader.Cells[column, row].Tag.ToString() : null;
                        }
                    }

                    if (includeCellText)
                    {
                        if (cellText != null && cellText.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellText = cellText.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellText, searchString) == 0) ||
                                    (exactMatch == false && cellText.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellText;
                                }
                            }
                            else
                            {
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellText, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellText;
                                }
                            }
                        }
                    }

                    if (includeNotes)
                    {
                        if (cellNote != null && cellNote.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellNote = cellNote.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellNote, searchString) == 0) ||
                                    (exactMatch == false && cellNote.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellNote;
                                }
                            }
                            else
                            {
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellNote, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellNote;
                                }
                            }
                        }
                    }

                    if (includeTags)
                    {
                        if (cellTag != null && cellTag.Length != 0)
                        {
                            if (caseSensitive == false)
                            {
                                cellTag = cellTag.ToUpper();
                            }

                            if (useWildcards == false)
                            {
                                if ((exactMatch && string.Compare(cellTag, searchString) == 0) ||
                                    (exactMatch == false && cellTag.IndexOf(searchString) != -1))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellTag;
                                }
                            }
                            else
                            {
                                StringSearch search = new StringSearch();
                                search.MatchExact = exactMatch;
                                search.SearchPattern = searchString;
                                if (search.Find(cellTag, 0))
                                {
                                    foundValue = true;
                                    found |= SearchFoundFlags.CellTag;
                                }
                            }
                        }
                    }

                    if (foundValue == true)
                    {
                        if (alternateSearch)
                        {
                            foundRowIndex = row;
                            foundColumnIndex = column;
                        }
                        else
                        {
                            foundRowIndex = column;
                            foundColumnIndex = row;
                        }
                        return found;
                    }

                    // As in the cell search, the reset to 0 is skipped when searchAsBlockRange is
                    // set. In that mode every outer line rescans the same inner range, which gives
                    // a rectangular block. For example, with row headers of 3 columns and
                    // startColumnIndex 1, block mode scans columns 1..2 on every row, and normal
                    // mode scans 1..2 on the first row and 0..2 after that.
                    if (searchAsBlockRange == false && row == endOrangeCounter)
                    {
                        beginOrangeCounter = 0;
                    }
                }
            }

            return found;
        }
#endregion

        #region commands

        /// <summary>
        /// Raises a Cancel command event to cancel the insertions.
        /// </summary>
        protected void OnCancel()
        {
            RalraNo ralraNo = this.GetTopSpread();
            // The args are built before EditRow is reset, so they carry the row that was being
            // edited.
            SpreadCommandEventArgs e = new SpreadCommandEventArgs(ActiveSheetView, "Cancel", ActiveSheetView.EditRow, null);

            if (ralraNo.cancelCommand != null)
                ralraNo.cancelCommand(ralraNo, e);

            // This must run while EditRow still holds the edited row, because both the condition
            // and the height reset depend on it, before EditRow is cleared below.
            if ((ActiveSheetView.EnableRowEditTemplate) && (ActiveSheetView.RowEditTemplate != null) && ActiveSheetView.EditRow >= 0)
                SetEditRowHeight();

            ActiveSheetView.EditRow = -1;
            this.IsNewRow = false;
            this.IsValid = true;            
            // This undoes the IsNewRow attribute set by OnInsert and OnAdd.
            this.Attributes.Remove("IsNewRow");
            ClearXMLData();
            // Cancel cascades to child spreads only with client script. Null entries are skipped.
            if (EnableClientScript && childSpreads.Count > 0)
            {
                for (int i = 0; i < childSpreads.Count; i++)
                {
                    RalraNo childSpread = (RalraNo)childSpreads[i];
                    if (childSpread != null)
                        childSpread.OnCancel();
                }
            }
        }

        /// <summary>
        /// Raises an Insert command event for a new data item to be inserted into the spread.
        /// </summary>
        /// <param name="row">Row index (for client/server mode).</param>
        protected void OnInsert(int row)
        {
            int oldRow = row;
            // With client script, the active row from the posted state overrides the row argument.
            // The state must contain this node. The element name is lower case for Firefox.
            if (EnableClientScript && xmlDoc != null)
            {
                string query = "/root/state/activeRow";
                if (this.firefox)
                {
                    query = "/root/state/activerow";
                }

                XmlNode activerow = xmlDoc.DocumentElement.SelectSingleNode(query);
                if (activerow.InnerText != null && activerow.InnerText.Length > 0)
                {
                    oldRow = int.Parse(activerow.InnerText);
                }
            }
            // A negative row inserts at the top visible row.
            if (oldRow < 0)
            {
                oldRow = ActiveSheetView.TopRow;
            }
            // A new row is never placed inside the frozen rows. For example, with 2 frozen rows an
            // active row of 0 inserts at row 2. In server-only mode without paging, the frozen
            // rows are ignored and row 0 is allowed.
            int frozenRows = ActiveSheetView.FrozenRowCount;
            if (!this.EnableClientScript && !ActiveSheetView.AllowPage)
            {
                frozenRows = 0;
            }
            if (oldRow < frozenRows)
            {
                oldRow = frozenRows;
            }

            // If the spread is bound to a custom DataSource, set flag to render relative text boxes.
            if (ActiveSheetView.DataSource != null)
            {
                IsNewRow = true;
                this.Attributes.Add("IsNewRow", "true");
                ActiveSheetView.EditRow = oldRow;
                ActiveSheetView.SelectionModel.ClearSelection();
            }
            else
            {
                RalraNo ralraNo = this.GetTopSpread();
                // Each column starts as Unchanged. After the event, only entries a handler
                // replaced are written to the new row; Unchanged entries keep their default value.
                ArrayList newData = new ArrayList();
                for (int i = 0; i < ActiveSheetView.ColumnCount; i++)
                {
                    newData.Add(Unchanged);
                }
                SpreadCommandEventArgs e = new SpreadCommandEventArgs(ActiveSheetView, "Insert", oldRow, newData);

                if (ralraNo.insertCommand != null)
                    ralraNo.insertCommand(ralraNo, e);

                // If a handler set Handled, it owns the insert and no row is added.
                if (e.Handled == false)
                {
                    ActiveSheetView.AddRows(oldRow, 1);
                    for (int i = 0; i < ActiveSheetView.ColumnCount; i++)
                    {
                        if (newData[i] != Unchanged)
                        {
                            ActiveSheetView.SetValue(oldRow, i, newData[i]);
                        }
                    }
                    // Only in server-only mode does the inserted row enter edit mode.
                    if (EnableClientScript == false)
                        ActiveSheetView.EditRow = oldRow;
                }
            }
        }

        /// <summary>
        /// Appends a row into the spread. Raises an Insert command event for a new data item to be appended into the spread.
        /// </summary>
        protected void OnAdd()
        {
            // Appending always targets the index one past the last row.
            int row = ActiveSheetView.RowCount;

            // If the spread is bound to a custom DataSource, set flag to render relative text boxes.
            if (ActiveSheetView.DataSource != null)
            {
                IsNewRow = true;
                this.Attributes.Add("IsNewRow", "true");
                ActiveSheetView.EditRow = row;
                ActiveSheetView.SelectionModel.ClearSelection();
            }
            else
            {
                RalraNo ralraNo = this.GetTopSpread();
                ArrayList newData = new ArrayList();
                for (int i = 0; i < ActiveSheetView.ColumnCount; i++)
                {
                    newData.Add(Unchanged);
                }
                SpreadCommandEventArgs e = new SpreadCommandEventArgs(ActiveSheetView, "Insert", ActiveSheetView.EditRow, newData);

                if (ralraNo.insertCommand != null)
                    ralraNo.insertCommand(ralraNo, e);

                if (e.Handled == false)
                {
                    ActiveSheetView.AddRows(row, 1);
                    for (int i = 0; i < ActiveSheetView.ColumnCount; i++)
                    {
                        if (newData[i] != Unchanged)
                        {
                            ActiveSheetView.SetValue(row, i, newData[i]);
                        }
                    }
                    if (EnableClientScript == false)
                        ActiveSheetView.EditRow = row;
                    // This counts the appended row, and only when this method actually added it.
                    LastLoadedRow++;
                }
            }
        }

        /// <summary>
        /// Raises a Delete command event for deleting a data item in the spread.
        /// </summary>
        /// <param name="row">Row index (for client/server mode).</param>
        protected void OnDelete(int row)
        {
            int oldRow = row;
            if (EnableClientScript && xmlDoc != null)
            {
                string query = "/root/state/activeRow";
                if (this.firefox)
                {
                    query = "/root/state/activerow";
                }

                XmlNode activerow = xmlDoc.DocumentElement.SelectSingleNode(query);
                if (activerow.InnerText != null && activerow.InnerText.Length > 0)
                {
                    // The value "newRow" marks an unsaved new row. Nothing is deleted and no
                    // Delete event is raised.
                    if (activerow.InnerText == "newRow")
                        return;
                    oldRow = int.Parse(activerow.InnerText);
                }
            }

            RalraNo fp = GetTopSpread();
            SpreadCommandEventArgs e = new SpreadCommandEventArgs(ActiveSheetView, "Delete", oldRow, null);
            if (fp.deleteCommand != null)
                fp.deleteCommand(fp, e);
            // A handler that sets Handled performs the delete itself.
            if (!e.Handled)
            {
                SheetView sheetView = ActiveSheetView;
                if (sheetView != null)
                {
                    // Only with a DataSourceID are bound rows deleted through the data source;
                    // unbound rows still go through the viewport. Without a DataSourceID every
                    // delete goes through the viewport, even when DataSource is set.
                    if (!string.IsNullOrEmpty(sheetView.DataSourceID))
                    {
                        if (this.DataSource != null && sheetView.IsRowBound(oldRow))
                        {
                            this.IsValid = this.DeleteRow(oldRow);
                        }
                        else
                        {
                            this.IsValid = viewport.DeleteRow(oldRow, 1);
                        }
                    }
                    else
                    {
                        this.IsValid = viewport.DeleteRow(oldRow, 1);
                    }

                    // A failed delete also marks the top spread as not valid.
                    if (!this.IsValid)
                        this.GetTopSpread().valid = false;

                    if (!this.IsValid && fp.errorCommand != null)
                    {
                        // The message defaults to "DeleteFailed". A cached exception supplies its
                        // own message and is cleared so it is reported only once.
                        string failureMessage = "DeleteFailed";
                        if (cachedException != null)
                        {
                            failureMessage = cachedException.Message;
                            cachedException = null;
                        }

                        fp.errorCommand(fp, new SpreadCommandEventArgs(ActiveSheetView, "DeleteFailed", failureMessage));
                    }   
                }
            }
        }


        #endregion

        #region Pagination

        /// <summary>
        /// Gets or sets the zero-based index of the currently displayed page if paging is used.
        /// </summary>
        /// <remarks>
        /// If you are using client/server mode, make sure to set the
        /// <see cref="SheetView.PageSize"/> property. The <see cref="SheetView.PageSize"/> property, along with <see cref="CurrentPage"/>, control
        /// how much data is available on the client at any given time.
        /// </remarks>
        /// <value>An integer specifying the current page.</value>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentPage
        {
            get
            {
                SheetView sheetView = ActiveSheetView;
                if (sheetView == null)
                    return 0;
                // With data source paging, the sheet's PageIndex is the page.
                if (IsDataSourcePaging)
                {
                    return sheetView.PageIndex;
                }
                // The frozen rows form the top of every page and are not counted as paged rows,
                // except on Safari with client script, where they are treated as 0. Reading this
                // property can change TopRow: a TopRow inside the frozen rows is moved down to the
                // first movable row.
                int frozenRowCount = (safari && EnableClientScript) ? 0 : sheetView.FrozenRowCount;
                if (sheetView.TopRow < frozenRowCount)
                    sheetView.TopRow = frozenRowCount;
                int nPage = sheetView.TopRow / sheetView.PageSize + 1;
                // If the frozen rows fill the whole page, no rows can move. In that case the page
                // is reported as 0, which also avoids a division by zero below.
                int nGrobalMoveablePageSize = sheetView.PageSize - frozenRowCount;
                if (nGrobalMoveablePageSize <= 0)
                    return 0;
                // The page is the number of movable rows above TopRow divided by the movable page
                // size, rounded up. For example, with PageSize 10 and 2 frozen rows the movable
                // size is 8. TopRow 2 is page 0, TopRow 10 is page 1, and TopRow 12 is page 2,
                // because a partly passed page counts as a whole one.
                nPage = (sheetView.TopRow - frozenRowCount) / nGrobalMoveablePageSize;
                if ((sheetView.TopRow - frozenRowCount) % nGrobalMoveablePageSize > 0)
                    nPage++;
                return nPage;
            }
            set
            {
                // Setting the page moves the view through GotoPage.
                GotoPage(value);
            }
        }

        /// <summary>
        /// Moves to the next page.
        /// </summary>
        protected void OnNextPage()
        {
            if (ActiveSheetView == null)
                return;

            // The next page number is passed on without an upper bound check here.
            if (IsDataSourcePaging)
            {
                int pagenum = ActiveSheetView.PageIndex + 1;
                DoDataPage(pagenum);
                return;
            }

            // With fewer rows than one page there is nothing to move through, so the view simply
            // returns to the top.
            if (ActiveSheetView.RowCount < ActiveSheetView.PageSize)
            {
                ActiveSheetView.TopRow = 0;
                return;
            }
            int frozenRowCount = (safari && EnableClientScript) ? 0 : ActiveSheetView.FrozenRowCount;

            // A TopRow inside the frozen rows is moved down to the first movable row before the
            // page is computed.
            if (ActiveSheetView.TopRow < frozenRowCount)
                ActiveSheetView.TopRow = frozenRowCount;
            int nPage = ActiveSheetView.TopRow / ActiveSheetView.PageSize + 1;
            int nGrobalMoveablePageSize = ActiveSheetView.PageSize - frozenRowCount;
            if (nGrobalMoveablePageSize <= 0)
                return;
            // The next page is the floor of the movable rows above TopRow divided by the movable
            // page size, plus one. For example, with PageSize 10 and 2 frozen rows, TopRow 10
            // gives (10 - 2) / 8 + 1 = 2.
            nPage = (ActiveSheetView.TopRow - frozenRowCount) / nGrobalMoveablePageSize + 1;

            GotoPage(nPage);
        }

        /// <summary>
        /// Moves to the previous page.
        /// </summary>
        protected void OnPrevPage()
        {
            if (ActiveSheetView == null)
                return;

            if (IsDataSourcePaging)
            {
                // Data source paging never goes below page 0.
                if (ActiveSheetView.PageIndex > 0)
                {
                    int pagenum = ActiveSheetView.PageIndex - 1;
                    DoDataPage(pagenum);
                }
                return;
            }

            int frozenRowCount = (safari && EnableClientScript) ? 0 : ActiveSheetView.FrozenRowCount;
            int nGrobalMoveablePageSize = ActiveSheetView.PageSize - frozenRowCount;
            if (nGrobalMoveablePageSize <= 0)
                return;
            // Together with the remainder step below, this yields CurrentPage minus 1. For
            // example, with PageSize 10 and 2 frozen rows, TopRow 18 gives 16 / 8 - 1 = 1, and
            // TopRow 12 gives 10 / 8 - 1 = 0, raised to 1 by the remainder of 2. Unlike
            // OnNextPage, TopRow is not first pulled up to the frozen row count.
            int nPage = (ActiveSheetView.TopRow - frozenRowCount) / nGrobalMoveablePageSize - 1;
            if ((ActiveSheetView.TopRow - frozenRowCount) % nGrobalMoveablePageSize > 0)
                nPage++;
            GotoPage(nPage);
        }

        /// <summary>
        /// Moves to the first page.
        /// </summary>
        protected void OnFirstPage()
        {
            // With data source paging the first page is loaded through the data source; otherwise
            // the view moves to page 0.
            if (IsDataSourcePaging)
            {
                DoDataPage(0);
                return;
            }

            GotoPage(0);
        }

        #endregion

#endregion
    }
}
