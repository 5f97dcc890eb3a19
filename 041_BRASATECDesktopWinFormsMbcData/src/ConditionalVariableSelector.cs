using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    /// <summary>
    /// Multi-choice list box that lets the user select a variable and categories for that variable.
    /// 
    /// Items in this list box can be added with the method AddVariable.  Each item presents with
    /// a radio button or checkbox, depending on whether it's a variable or a category for a variable.
    /// </summary>
    public class ConditionalVariableSelector : CheckedListBox
    {
        #region Constants & Events

        /// <summary>
        /// Used twice: added to the font height to get the item height, and as the gap between a
        /// glyph and its text.
        /// </summary>
        const int ItemHeightPadding = 3;
        /// <summary>
        /// An item's kind comes only from this prefix (see GetItemType), and OnDrawItem strips it
        /// before drawing, so every item must start with one of these two tags.
        /// </summary>
        const string RadioTag = "(o)"; //prepended to display text to mark variable/radio button
        const string CheckTag = "[x]"; //prepended to display text to mark category/checkbox

        public event EventHandler SelectionChanged;

        #endregion

        #region Selection properties

        /// <summary>
        /// Always returns DrawMode.OwnerDrawFixed and can't be changed.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set
            {
                // OnDrawItem draws every glyph and label itself, so owner drawing must stay on.
                if (value != DrawMode.OwnerDrawFixed)
                    throw new Exception("Invalid value for DrawMode property");
                base.DrawMode = value;
            }
        }

        /// <summary>
        /// Always returns SelectionMode.One and can't be changed.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public override SelectionMode SelectionMode
        {
            get { return base.SelectionMode; }
            set
            {
                // Only one selection mode is allowed.
                if (value != SelectionMode.One)
                    throw new Exception("Invalid value for SelectionMode property");
                base.SelectionMode = value;
            }
        }

        #endregion

        #region Protected data members

        //mapping from listbox indexes to VarInfo objects
        protected List<VarInfo> lstVarInfo = new List<VarInfo>();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConditionalVariableSelector()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            SelectionMode = SelectionMode.One;
            // With a 13-pixel font this gives 16-pixel rows.
            ItemHeight = FontHeight + ItemHeightPadding;
            // Rows need not fill the control exactly; OnDrawItem fills the gap below the last row.
            IntegralHeight = false;
            this.CheckOnClick = true;
            
            // Centers label text vertically within the row.
            oAlign = new StringFormat(StringFormat.GenericDefault);
            oAlign.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Add a variable and the names of its categories to the selector.  Each variable is assigned a 
        /// unique index in the array of variable specs - when items are selected this index is returned.
        /// </summary>
        /// <param name="iVarIdx"></param>
        /// <param name="strLabel"></param>
        /// <param name="astrCategories"></param>
        public void AddVariable(int iVarIdx, string strLabel, params string[] astrCategories)
        {
            // A variable is its radio item followed directly by its categories. With three
            // categories added to an empty list, the radio is at 0, the categories at 1-3, and the
            // next variable starts at 4. Category positions are always computed as ListIndex + 1 +
            // i.
            int n = Items.Add(RadioTag + strLabel);
            foreach (string str in astrCategories)
                Items.Add(CheckTag + str);
            lstVarInfo.Add(new VarInfo() { ListIndex = n, VariableIndex = iVarIdx, NumCategories = astrCategories.Length} );
        }

        /// <summary>
        /// Clear the list of variable specifications; if specified automatically add
        /// an item for no variable.
        /// </summary>
        /// <param name="bInsertNone"></param>
        public void Clear(bool bInsertNone)
        {
            Items.Clear();
            lstVarInfo.Clear();
            // The "None" entry has variable index -1 and no categories. SetSelectedVariable falls
            // back to it.
            if (bInsertNone)
                AddVariable(-1, "None");
        }

        #endregion

        #region Selection and deselection

        /// <summary>
        /// Allows the caller to specify that a variable is selected, along with
        /// the categories that are selected.  If a variable that hasn't been added yet
        /// is specified, this method will return without complaint.
        /// </summary>
        /// <param name="iVarIdx"></param>
        /// <param name="abSelectedCategories"></param>
        public void SetSelectedVariable(int iVarIdx, params bool[] abSelectedCategories)
        {
            var q = from i in lstVarInfo
                    where i.VariableIndex == iVarIdx
                    select i;

            // An unknown index selects the "None" entry instead. The recursive call with -1 just
            // returns when no "None" entry exists, so it goes at most one level deep.
            if (q.Count() == 0)
            {
                if (iVarIdx != -1)
                    SetSelectedVariable(-1, new bool[0]);
                return;
            }
            // Single throws if the same variable index was added twice.
            VarInfo info = q.Single();

            // Raising the depth keeps OnSelectedIndexChanged from firing SelectionChanged while
            // checks are set in code.
            iDepthCount++;

            // Checking the radio first makes OnItemCheck clear every other variable and its
            // categories. The array must not be longer than NumCategories, or extra entries check
            // items of the next variable. Categories past the array's length keep their current
            // state.
            SetItemChecked(info.ListIndex, true);
            if (abSelectedCategories != null)
                for (int i = 0; i < abSelectedCategories.Length; i++)
                    SetItemChecked(info.ListIndex + i + 1, abSelectedCategories[i]);
            // Scrolls so the variable's radio item is the top row.
            TopIndex = info.ListIndex;

            iDepthCount--;
        }

        /// <summary>
        /// Returns the currently-selected variable and categories.
        /// </summary>
        /// <param name="iVarIdx"></param>
        /// <param name="abSelectedCategories"></param>
        public void GetSelectedVariable(ref int iVarIdx, ref bool[] abSelectedCategories)
        {
            // A checked category always forces its radio on, and the radio comes before it, so the
            // first checked item is a radio.
            int idx = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                if (GetItemChecked(i))
                {
                    idx = i;
                    break;
                }
            }

            var q = from i in lstVarInfo
                    where i.ListIndex == idx
                    select i;

            // Throws when nothing is checked, since -1 matches no ListIndex. The incoming ref
            // values are ignored.
            VarInfo info = q.Single();
            iVarIdx = info.VariableIndex;

            abSelectedCategories = new bool[info.NumCategories];
            for (int i = 0; i < info.NumCategories; i++)
                abSelectedCategories[i] = GetItemChecked(idx + i + 1);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Control's primary drawing function.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index outside the items (for example an empty list) repaints the whole client
            // area with the background.
            if (e.Index < 0 || e.Index > Items.Count - 1)
            {
                e.Graphics.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
                return;
            }

            Rectangle rcBackground = e.Bounds;
            // The last row's background is stretched to the control's bottom edge.
            if (e.Index == Items.Count - 1) //last item; fill to fit remainder of control
                rcBackground.Height = ClientRectangle.Top + ClientRectangle.Height - e.Bounds.Top;

            e.Graphics.FillRectangle(new SolidBrush(BackColor), rcBackground);

            Brush brText = System.Drawing.SystemBrushes.FromSystemColor(this.ForeColor);
            if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled
                || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                brText = System.Drawing.SystemBrushes.GrayText;

            bool bChecked = GetItemChecked(e.Index);

            string str;
            if (!string.IsNullOrEmpty(DisplayMember))
                str = ((DataRowView)Items[e.Index])[DisplayMember].ToString();
            else
                str = Items[e.Index].ToString();

            Size szGlyph;
            Point pt;

            // Radios sit 4 pixels in. Categories sit 20 pixels in, indented under their variable.
            if (GetItemType(e.Index) == ItemType.Radio)
            {
                RadioButtonState gGlyph = RadioButtonState.UncheckedNormal;
                if (bChecked)
                    gGlyph = RadioButtonState.CheckedNormal;
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled
                    || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                {
                    gGlyph = RadioButtonState.UncheckedDisabled;
                    if (bChecked)
                        gGlyph = RadioButtonState.CheckedDisabled;
                }

                szGlyph = RadioButtonRenderer.GetGlyphSize(e.Graphics, gGlyph);
                pt = e.Bounds.Location;
                pt.X += 4;
                // Centers the glyph vertically. A 16-pixel row and 13-pixel glyph give an offset
                // of 1 (integer division).
                pt.Y += (e.Bounds.Height - szGlyph.Height) / 2;
                RadioButtonRenderer.DrawRadioButton(e.Graphics, pt, gGlyph);

                str = str.Substring(RadioTag.Length);
            }
            else
            {
                CheckBoxState gGlyph = CheckBoxState.UncheckedNormal;
                if (bChecked)
                    gGlyph = CheckBoxState.CheckedNormal;
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled
                    || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                {
                    gGlyph = CheckBoxState.UncheckedDisabled;
                    if (bChecked)
                        gGlyph = CheckBoxState.CheckedDisabled;
                }

                szGlyph = CheckBoxRenderer.GetGlyphSize(e.Graphics, gGlyph);
                pt = e.Bounds.Location;
                pt.X += 20;
                pt.Y += (e.Bounds.Height - szGlyph.Height) / 2;
                CheckBoxRenderer.DrawCheckBox(e.Graphics, pt, gGlyph);

                str = str.Substring(CheckTag.Length);
            }

            Rectangle rcText = new Rectangle(pt.X + szGlyph.Width + ItemHeightPadding, e.Bounds.Y,
                e.Bounds.Width - szGlyph.Width, e.Bounds.Height);

            e.Graphics.DrawString(str, e.Font, brText, rcText, oAlign);
            e.DrawFocusRectangle();
        }

        StringFormat oAlign;
        /// <summary>
        /// Set while OnItemCheck clears other items, so those nested ItemCheck calls skip all the
        /// radio/category logic.
        /// </summary>
        bool bResettingOtherChecks;
        /// <summary>
        /// Counts check changes made in code. SelectionChanged is raised only when it is zero.
        /// </summary>
        int iDepthCount;

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);

            // A nested call from the clearing loop below returns here, so clearing never cascades.
            if (bResettingOtherChecks)
                return;

            iDepthCount++;
            if (GetItemType(ice.Index) == ItemType.Radio)
            {
                // A checked radio can't be unchecked by clicking it again. Only picking another
                // variable unchecks it.
                if (ice.NewValue == CheckState.Unchecked && ice.CurrentValue == CheckState.Checked)
                    ice.NewValue = CheckState.Checked;

                bResettingOtherChecks = true;
                // Unchecks every other radio and the run of categories right after each one. The
                // current variable's own categories are left alone.
                for (int i = 0; i < Items.Count; i++)
                    if (i != ice.Index && GetItemType(i) == ItemType.Radio)
                    {
                        SetItemChecked(i, false);
                        for (int j = i + 1; j < Items.Count && GetItemType(j) == ItemType.Checkbox; j++)
                            SetItemChecked(j, false);
                    }
                bResettingOtherChecks = false;
            }
            else if (GetItemType(ice.Index) == ItemType.Checkbox && ice.NewValue == CheckState.Checked)
            {
                // Walks back to the category's variable. AddVariable always puts a radio before
                // any category, so the loop stops at index 0 or above. The nested SetItemChecked
                // then runs the radio branch, clearing the other variables.
                int nInd = ice.Index - 1;
                while (nInd >= 0 && GetItemType(nInd) == ItemType.Checkbox)
                    nInd--;
                SetItemChecked(nInd, true);
            }

            iDepthCount--;
        }

        /// <summary>
        /// Raises SelectionChanged when the selected index changes, unless the
        /// change is made while checks are being set in code.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (iDepthCount == 0 && SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises SelectionChanged after the space key toggles the highlighted item,
        /// since that change does not move the selected index.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (e.KeyChar == ' ' && SelectedIndex >= 0 && iDepthCount == 0 && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Return the type of the item at a given index, based on the tag that's
        /// prepended to the item's string.
        /// </summary>
        /// <param name="iIdx"></param>
        /// <returns></returns>
        protected ItemType GetItemType(int iIdx)
        {
            // Any item not added through AddVariable lacks a tag and makes this throw.
            string strItem = Items[iIdx].ToString();
            if (strItem.StartsWith(RadioTag))
                return ItemType.Radio;
            if (strItem.StartsWith(CheckTag))
                return ItemType.Checkbox;
            throw new Exception("Invalid item type");
        }


        #endregion
        
        #region Protected helper classes

        /// <summary>
        /// Structure that contains info about items in list.
        /// </summary>
        protected class VarInfo
        {
            /// <summary>
            /// Position of the variable's radio item. Its categories follow it directly.
            /// </summary>
            public int ListIndex { get; set; }
            public int VariableIndex { get; set; }
            public int NumCategories { get; set; }
        }

        /// <summary>
        /// Used to distinguish different types of items; determined by a prepended
        /// string/tag.
        /// </summary>
        protected enum ItemType
        { Radio, Checkbox };

        #endregion
    }
}
