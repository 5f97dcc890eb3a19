/*
 * Fills the cell-type editor form's option lists and rearranges several of its controls at run
 * time. When Resources is non-null, each combo box is cleared and refilled from resource strings
 * in a fixed order, so an item's position becomes its SelectedIndex, and a set of mask labels
 * receives its text. When Resources is null, all of that is skipped and the designer contents
 * remain. The rest runs in both cases: it stores the tab pages in entries and empties the tab
 * control, sets up two one-row spread views as date fields with drop-down cells, adds a
 * PropertyGrid to the hyperlink page, sizes two helper sheets, and puts four font pickers where
 * four labels stood. Several combos are filled twice, and the later fill decides the final list.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using System.Resources;

internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
        /// <summary>
        /// The combo fills can run again without piling up items because each one clears first. The
        /// code after the Resources block is different: each call constructs new drop-down cell
        /// types, a new PropertyGrid and four new font pickers, and adds the grid and the pickers
        /// to controls, so every call adds one more of each.
        /// </summary>
        private void PopulateOptionLists()
        {
            // With null Resources, the code skips every combo fill, the fourteen mask-label texts,
            // and the visibility changes for SortThirdCombo and SortFourthCombo. It continues at
            // the entries block further down, which does not depend on Resources.
            if (Resources != null)
            {
                // Clearing before AddRange is what stops a repeated call from appending
                // duplicates. Clearing a WinForms ComboBox's items also resets its selection to
                // none (SelectedIndex -1), so any selection has to be applied after this method,
                // not before.
                this.ButtonAlignCombo.Items.Clear();
                // Items go in by position. ct_PictStyle1 becomes index 0 and ct_PictStyle4 becomes
                // index 3, so any code that turns SelectedIndex into a setting depends on keeping
                // this order.
                this.ButtonAlignCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_PictStyle1"),
				    Resources.GetString("ct_PictStyle2"),
				    Resources.GetString("ct_PictStyle3"),
				    Resources.GetString("ct_PictStyle4")});
                this.ButtonStyleCombo.Items.Clear();
                // Five ct_PictAlignV strings give indexes 0 to 4. ImageScaleCombo below reuses
                // only the first three of these keys, so its valid indexes stop at 2.
                this.ButtonStyleCombo.Items.AddRange(new object[] {
                    Resources.GetString("ct_PictAlignV1"),
                    Resources.GetString("ct_PictAlignV2"),
                    Resources.GetString("ct_PictAlignV3"),
                    Resources.GetString("ct_PictAlignV4"),
                    Resources.GetString("ct_PictAlignV5")});
                this.ButtonPositionCombo.Items.Clear();
                // Five ct_PictAlignH strings give indexes 0 to 4. FormatComboBox below takes only
                // the first three, so it ends at index 2.
                this.ButtonPositionCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_PictAlignH1"),
				    Resources.GetString("ct_PictAlignH2"),
				    Resources.GetString("ct_PictAlignH3"),
				    Resources.GetString("ct_PictAlignH4"),
				    Resources.GetString("ct_PictAlignH5")});
                this.ImageSizeCombo.Items.Clear();
                // These are the same four keys used for ButtonAlignCombo, but each combo owns its
                // own item collection, so the two selections are independent.
                this.ImageSizeCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_PictStyle1"),
				    Resources.GetString("ct_PictStyle2"),
				    Resources.GetString("ct_PictStyle3"),
				    Resources.GetString("ct_PictStyle4")});
                this.ImageScaleCombo.Items.Clear();
                this.ImageScaleCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_PictAlignV1"),
				    Resources.GetString("ct_PictAlignV2"),
				    Resources.GetString("ct_PictAlignV3")});
                this.FormatComboBox.Items.Clear();
                this.FormatComboBox.Items.AddRange(new object[] {
				    Resources.GetString("ct_PictAlignH1"),
				    Resources.GetString("ct_PictAlignH2"),
				    Resources.GetString("ct_PictAlignH3")});
                NestedFourthCombo.Items.Clear();
                // Four ct_BtnTextAlign strings, at indexes 0 to 3.
                NestedFourthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_BtnTextAlign1"),
				    Resources.GetString("ct_BtnTextAlign2"),
				    Resources.GetString("ct_BtnTextAlign3"),
				    Resources.GetString("ct_BtnTextAlign4")});
                this.NestedFirstCombo.Items.Clear();
                // This list has all seven TextOrientation keys, while several combos further down
                // stop at the sixth key, which changes their highest valid index from 6 to 5.
                this.NestedFirstCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_TextOrientation1"),
				    Resources.GetString("ct_TextOrientation2"),
				    Resources.GetString("ct_TextOrientation3"),
				    Resources.GetString("ct_TextOrientation4"),
				    Resources.GetString("ct_TextOrientation5"),
				    Resources.GetString("ct_TextOrientation6"),
				    Resources.GetString("ct_TextOrientation7")});
                this.NestedFifthCombo.Items.Clear();
                // The three ct_HotKeyPrefix keys are also loaded into FilterRangeTenthCombo and
                // SortInnerCombo below.
                this.NestedFifthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_HotKeyPrefix1"),
				    Resources.GetString("ct_HotKeyPrefix2"),
				    Resources.GetString("ct_HotKeyPrefix3")});
                this.SortDeepCombo.Items.Clear();
                this.SortDeepCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_ChkTextAlign1"),
				    Resources.GetString("ct_ChkTextAlign2"),
				    Resources.GetString("ct_ChkTextAlign3"),
				    Resources.GetString("ct_ChkTextAlign4")});
                this.FilterRangeTenthCombo.Items.Clear();
                this.FilterRangeTenthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_HotKeyPrefix1"),
				    Resources.GetString("ct_HotKeyPrefix2"),
				    Resources.GetString("ct_HotKeyPrefix3")});
                this.DeepRangeTenthCombo.Items.Clear();
                // Three ct_FocusRectangle strings, at indexes 0 to 2.
                this.DeepRangeTenthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_FocusRectangle1"),
				    Resources.GetString("ct_FocusRectangle2"),
				    Resources.GetString("ct_FocusRectangle3")});
                this.ListExtraThirdCombo.Items.Clear();
                // This starts a recurring run of combos that share one set of key families: five
                // ArrowKeys entries, six StringTrimming entries and TextOrientation entries. The
                // same families come back for the Deep, SortInner, FilterRange, List, Filter,
                // ListLast and Extra combos below.
                this.ListExtraThirdCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_ArrowKeys1"),
				    Resources.GetString("ct_ArrowKeys2"),
				    Resources.GetString("ct_ArrowKeys3"),
				    Resources.GetString("ct_ArrowKeys4"),
				    Resources.GetString("ct_ArrowKeys5")});
                this.ListExtraFourthCombo.Items.Clear();
                // Six ct_StringTrimming strings, indexes 0 to 5. This family is separate from the
                // ct_StringTrim keys used for DeepRangeNinthCombo.
                this.ListExtraFourthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_StringTrimming1"),
				    Resources.GetString("ct_StringTrimming2"),
				    Resources.GetString("ct_StringTrimming3"),
				    Resources.GetString("ct_StringTrimming4"),
				    Resources.GetString("ct_StringTrimming5"),
				    Resources.GetString("ct_StringTrimming6")});
                // This six-entry list is cleared again at the second ListExtraSecondCombo block
                // below and replaced with seven entries, so only that later list survives the
                // method. Change that later block to change what the combo shows.
                this.ListExtraSecondCombo.Items.Clear();
				this.ListExtraSecondCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_TextOrientation1"),
				    Resources.GetString("ct_TextOrientation2"),
				    Resources.GetString("ct_TextOrientation3"),
				    Resources.GetString("ct_TextOrientation4"),
				    Resources.GetString("ct_TextOrientation5"),
				    Resources.GetString("ct_TextOrientation6")});
                this.ListTailCombo.Items.Clear();
                // The three ct_LeadingZero keys also fill DeepCombo and ListCombo below.
                this.ListTailCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_LeadingZero1"),
				    Resources.GetString("ct_LeadingZero2"),
				    Resources.GetString("ct_LeadingZero3")});
                this.ListTailSecondCombo.Items.Clear();
                // Seventeen ct_CnyNegFormat strings, giving indexes 0 to 16. A new key has to be
                // appended in sequence to keep the existing indexes valid.
                this.ListTailSecondCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_CnyNegFormat1"),
				    Resources.GetString("ct_CnyNegFormat2"),
				    Resources.GetString("ct_CnyNegFormat3"),
				    Resources.GetString("ct_CnyNegFormat4"),
				    Resources.GetString("ct_CnyNegFormat5"),
				    Resources.GetString("ct_CnyNegFormat6"),
				    Resources.GetString("ct_CnyNegFormat7"),
				    Resources.GetString("ct_CnyNegFormat8"),
				    Resources.GetString("ct_CnyNegFormat9"),
				    Resources.GetString("ct_CnyNegFormat10"),
				    Resources.GetString("ct_CnyNegFormat11"),
				    Resources.GetString("ct_CnyNegFormat12"),
				    Resources.GetString("ct_CnyNegFormat13"),
				    Resources.GetString("ct_CnyNegFormat14"),
				    Resources.GetString("ct_CnyNegFormat15"),
				    Resources.GetString("ct_CnyNegFormat16"),
				    Resources.GetString("ct_CnyNegFormat17")});
                this.ListTailThirdCombo.Items.Clear();
                // Five ct_CnyPosFormat strings, at indexes 0 to 4.
                this.ListTailThirdCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_CnyPosFormat1"),
				    Resources.GetString("ct_CnyPosFormat2"),
				    Resources.GetString("ct_CnyPosFormat3"),
				    Resources.GetString("ct_CnyPosFormat4"),
				    Resources.GetString("ct_CnyPosFormat5")});
                this.ListExtraCombo.Items.Clear();
                // The same two ct_ButtonAlign_ keys also fill seven other combos below:
                // DeepStatusCombo, SortInnerSixthCombo, FilterRangeThirdCombo, ListItemCombo,
                // FilterSecondCombo, ListLastThirdCombo and ExtraFourthCombo. Each of them has
                // only indexes 0 and 1.
                this.ListExtraCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_ButtonAlign_1"),
				    Resources.GetString("ct_ButtonAlign_2")});
                this.DeepRangeNinthCombo.Items.Clear();
                // These use the ct_StringTrim1 to 6 keys, a different family from the
                // ct_StringTrimming keys used by many other combos, even though both have six
                // entries.
                this.DeepRangeNinthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_StringTrim1"),
				    Resources.GetString("ct_StringTrim2"),
				    Resources.GetString("ct_StringTrim3"),
				    Resources.GetString("ct_StringTrim4"),
				    Resources.GetString("ct_StringTrim5"),
				    Resources.GetString("ct_StringTrim6")});
                this.DeepRangeEighthCombo.Items.Clear();
                // Four ct_SelectionMode strings, at indexes 0 to 3.
                this.DeepRangeEighthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_SelectionMode1"),
				    Resources.GetString("ct_SelectionMode2"),
				    Resources.GetString("ct_SelectionMode3"),
				    Resources.GetString("ct_SelectionMode4")});
                this.NestedThirdCombo.Items.Clear();
                // The ct_GradientMode keys here are separate from the ct_prg_GradientMode keys
                // that fill LowerSecondCombo further down.
                this.NestedThirdCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_GradientMode1"),
				    Resources.GetString("ct_GradientMode2"),
				    Resources.GetString("ct_GradientMode3"),
				    Resources.GetString("ct_GradientMode4")});
				this.NestedSecondCombo.Items.Clear();
				// Two ct_BackgroundStyle entries, so only indexes 0 and 1 exist.
				this.NestedSecondCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_BackgroundStyle1"),
				    Resources.GetString("ct_BackgroundStyle2")});
				// This is the final fill of ListExtraSecondCombo. It clears the six-entry list
				// added earlier and leaves seven entries, indexes 0 to 6.
				this.ListExtraSecondCombo.Items.Clear();
				this.ListExtraSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.DeepOptionCombo.Items.Clear();
				// This starts the Deep group in the recurring order: ArrowKeys, StringTrimming,
				// six TextOrientation entries, LeadingZero, the two percent-format families and
				// ButtonAlign. After that comes a second DeepModeCombo fill with seven entries.
				this.DeepOptionCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.DeepChoiceCombo.Items.Clear();
				this.DeepChoiceCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.DeepModeCombo.Items.Clear();
				// This six-entry list is replaced by the DeepModeCombo block after
				// DeepStatusCombo, which leaves seven entries.
				this.DeepModeCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.DeepCombo.Items.Clear();
				this.DeepCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_LeadingZero1"),
					Resources.GetString("ct_LeadingZero2"),
					Resources.GetString("ct_LeadingZero3")});
				this.DeepSecondCombo.Items.Clear();
				// Four ct_PctNegFormat strings. DeepThirdCombo below takes the matching four
				// ct_PctPosFormat keys.
				this.DeepSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_PctNegFormat1"),
					Resources.GetString("ct_PctNegFormat2"),
					Resources.GetString("ct_PctNegFormat3"),
					Resources.GetString("ct_PctNegFormat4")});
				this.DeepThirdCombo.Items.Clear();
				this.DeepThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_PctPosFormat1"),
					Resources.GetString("ct_PctPosFormat2"),
					Resources.GetString("ct_PctPosFormat3"),
					Resources.GetString("ct_PctPosFormat4")});
				this.DeepStatusCombo.Items.Clear();
				this.DeepStatusCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				// This is the final DeepModeCombo fill. It clears the earlier six entries and ends
				// with seven, indexes 0 to 6.
				this.DeepModeCombo.Items.Clear();
				this.DeepModeCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				
				this.SortDeepTailCombo.Items.Clear();
				// Four ct_MulTextAlign strings, at indexes 0 to 3.
				this.SortDeepTailCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_MulTextAlign1"),
					Resources.GetString("ct_MulTextAlign2"),
					Resources.GetString("ct_MulTextAlign3"),
					Resources.GetString("ct_MulTextAlign4")});
				this.SortInnerFourthCombo.Items.Clear();
				// These use the four ct_ScrollBars keys, not the seven ct_RTScrollBars keys that
				// fill OptionsModeCombo further down.
				this.SortInnerFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ScrollBars1"),
					Resources.GetString("ct_ScrollBars2"),
					Resources.GetString("ct_ScrollBars3"),
					Resources.GetString("ct_ScrollBars4")});
				this.SortInnerCombo.Items.Clear();
				this.SortInnerCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_HotKeyPrefix1"),
					Resources.GetString("ct_HotKeyPrefix2"),
					Resources.GetString("ct_HotKeyPrefix3")});
				this.SortInnerSecondCombo.Items.Clear();
				// The CharSet and CharCase pair here is repeated for SortThirdCombo and
				// SortFourthCombo near the end of the Resources block, with the same keys and
				// order.
				this.SortInnerSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CharSet1"),
					Resources.GetString("ct_CharSet2"),
					Resources.GetString("ct_CharSet3"),
					Resources.GetString("ct_CharSet4")});
				this.SortInnerThirdCombo.Items.Clear();
				this.SortInnerThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CharCase1"),
					Resources.GetString("ct_CharCase2"),
					Resources.GetString("ct_CharCase3")});
				this.SortInnerFifthCombo.Items.Clear();
				// This is replaced by the later SortInnerFifthCombo block, which clears it and
				// adds seven entries.
				this.SortInnerFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.SortInnerEighthCombo.Items.Clear();
				this.SortInnerEighthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.SortInnerSeventhCombo.Items.Clear();
				this.SortInnerSeventhCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.SortInnerSixthCombo.Items.Clear();
				this.SortInnerSixthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				// This is the final SortInnerFifthCombo fill, seven entries at indexes 0 to 6,
				// replacing the six added above.
				this.SortInnerFifthCombo.Items.Clear();
				this.SortInnerFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.FilterRangeSecondCombo.Items.Clear();
				// Six ct_DtmFormat strings, at indexes 0 to 5.
				this.FilterRangeSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_DtmFormat1"),
					Resources.GetString("ct_DtmFormat2"),
					Resources.GetString("ct_DtmFormat3"),
					Resources.GetString("ct_DtmFormat4"),
					Resources.GetString("ct_DtmFormat5"),
					Resources.GetString("ct_DtmFormat6")});
				// The list is cleared once before the branch, so both branches start empty and add
				// either three or two entries.
				this.FilterRangeCombo.Items.Clear();
				
				// The calendar list depends on IsJapaneseCulture, so positions shift.
				// ct_dtm_CalendarGregorianUS is index 1 when the flag is true and index 0 when it
				// is false. Any code reading this combo's SelectedIndex has to apply the same flag
				// to decode it.
				if (IsJapaneseCulture )
				{
					this.FilterRangeCombo.Items.AddRange(new object[] {
						   Resources.GetString("ct_dtm_CalendarJapanese"),
						   Resources.GetString("ct_dtm_CalendarGregorianUS"),
						   Resources.GetString("ct_dtm_CalendarGregorianLocal")
					});
				}
				else
				{
					this.FilterRangeCombo.Items.AddRange(new object[] {
						Resources.GetString("ct_dtm_CalendarGregorianUS"),
						Resources.GetString("ct_dtm_CalendarGregorianLocal")});
				}
				this.FilterRangeFourthCombo.Items.Clear();
				// This six-entry list is replaced by the second FilterRangeFourthCombo block
				// below.
				this.FilterRangeFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.FilterRangeSixthCombo.Items.Clear();
				this.FilterRangeSixthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.FilterRangeFifthCombo.Items.Clear();
				this.FilterRangeFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.FilterRangeThirdCombo.Items.Clear();
				this.FilterRangeThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				this.FilterRangeFourthCombo.Items.Clear();
				// This is the final FilterRangeFourthCombo fill, seven entries, replacing the six
				// added above.
				this.FilterRangeFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.ListSortOrderCombo.Items.Clear();
				this.ListSortOrderCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.ListGroupCombo.Items.Clear();
				this.ListGroupCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.ListFilterCombo.Items.Clear();
				// This six-entry list is replaced after ListItemCombo by a seven-entry fill.
				this.ListFilterCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.ListCombo.Items.Clear();
				this.ListCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_LeadingZero1"),
					Resources.GetString("ct_LeadingZero2"),
					Resources.GetString("ct_LeadingZero3")});
				this.ListSortCombo.Items.Clear();
				// Six ct_NumNegFormat strings, at indexes 0 to 5.
				this.ListSortCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_NumNegFormat1"),
					Resources.GetString("ct_NumNegFormat2"),
					Resources.GetString("ct_NumNegFormat3"),
					Resources.GetString("ct_NumNegFormat4"),
					Resources.GetString("ct_NumNegFormat5"),
					Resources.GetString("ct_NumNegFormat6")});
				this.ListItemCombo.Items.Clear();
				this.ListItemCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				this.ListFilterCombo.Items.Clear();
				// This is the final ListFilterCombo fill, seven entries at indexes 0 to 6.
				this.ListFilterCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.FilterRangeInnerSixthCombo.Items.Clear();
				// There are eleven fraction-denominator entries. The _Auto key is index 0, _Tenths
				// is index 7, and _Custom is last at index 10, so inserting a key in the middle
				// shifts every index after it.
				this.FilterRangeInnerSixthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_num_FractionDenomPrecision_Auto"),
					Resources.GetString("ct_num_FractionDenomPrecision_Halves"),
					Resources.GetString("ct_num_FractionDenomPrecision_Quarters"),
					Resources.GetString("ct_num_FractionDenomPrecision_Eighths"),
					Resources.GetString("ct_num_FractionDenomPrecision_Sixteenths"),
					Resources.GetString("ct_num_FractionDenomPrecision_ThirtySeconds"),
					Resources.GetString("ct_num_FractionDenomPrecision_SixtyFourths"),
					Resources.GetString("ct_num_FractionDenomPrecision_Tenths"),
					Resources.GetString("ct_num_FractionDenomPrecision_Hundredths"),
					Resources.GetString("ct_num_FractionDenomPrecision_Thousandths"),
					Resources.GetString("ct_num_FractionDenomPrecision_Custom")});
				this.ImageLayerCombo.Items.Clear();
				this.ImageLayerCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.FirstComboBox.Items.Clear();
				// FirstComboBox is filled only once, with all seven TextOrientation entries.
				this.FirstComboBox.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.SortCombo.Items.Clear();
				// Four ct_AutoSearch strings. FilterRangeInnerSecondCombo below gets the same four
				// keys.
				this.SortCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_AutoSearch1"),
					Resources.GetString("ct_AutoSearch2"),
					Resources.GetString("ct_AutoSearch3"),
					Resources.GetString("ct_AutoSearch4")});
				this.SortSecondCombo.Items.Clear();
				this.SortSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.FilterFourthCombo.Items.Clear();
				this.FilterFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.FilterThirdCombo.Items.Clear();
				this.FilterThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.FilterCombo.Items.Clear();
				// This six-entry list is replaced after FilterSecondCombo, so FilterCombo ends
				// with seven entries.
				this.FilterCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.FilterSecondCombo.Items.Clear();
				this.FilterSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				this.FilterCombo.Items.Clear();
				// This is the final FilterCombo fill, indexes 0 to 6.
				this.FilterCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.ListLastCombo.Items.Clear();
				// Three ct_gnl_DateTimeFormat strings. ListLastSixthCombo next takes three
				// ct_gnl_NumberFormat strings.
				this.ListLastCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_gnl_DateTimeFormat1"),
					Resources.GetString("ct_gnl_DateTimeFormat2"),
					Resources.GetString("ct_gnl_DateTimeFormat3")});
				this.ListLastSixthCombo.Items.Clear();
				this.ListLastSixthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_gnl_NumberFormat1"),
					Resources.GetString("ct_gnl_NumberFormat2"),
					Resources.GetString("ct_gnl_NumberFormat3")});
				this.ListLastFifthCombo.Items.Clear();
				this.ListLastFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.ListLastFourthCombo.Items.Clear();
				this.ListLastFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.ListLastSecondCombo.Items.Clear();
				// This six-entry list is replaced after ListLastThirdCombo with seven entries.
				this.ListLastSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6")});
				this.ListLastThirdCombo.Items.Clear();
				this.ListLastThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ButtonAlign_1"),
					Resources.GetString("ct_ButtonAlign_2")});
				this.ListLastSecondCombo.Items.Clear();
				// This is the final ListLastSecondCombo fill, seven entries.
				this.ListLastSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_TextOrientation1"),
					Resources.GetString("ct_TextOrientation2"),
					Resources.GetString("ct_TextOrientation3"),
					Resources.GetString("ct_TextOrientation4"),
					Resources.GetString("ct_TextOrientation5"),
					Resources.GetString("ct_TextOrientation6"),
					Resources.GetString("ct_TextOrientation7")});
				this.FilterFifthCombo.Items.Clear();
				// These six combos take the ct_Sld families: knob style (four), knob vertical and
				// horizontal alignment (three each), track style (four), and track vertical and
				// horizontal alignment (three each).
				this.FilterFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldKnobStyle1"),
					Resources.GetString("ct_SldKnobStyle2"),
					Resources.GetString("ct_SldKnobStyle3"),
					Resources.GetString("ct_SldKnobStyle4")});
				this.FilterSixthCombo.Items.Clear();
				this.FilterSixthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldKnobAlignV1"),
					Resources.GetString("ct_SldKnobAlignV2"),
					Resources.GetString("ct_SldKnobAlignV3")});
				this.FilterSeventhCombo.Items.Clear();
				this.FilterSeventhCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldKnobAlignH1"),
					Resources.GetString("ct_SldKnobAlignH2"),
					Resources.GetString("ct_SldKnobAlignH3")});
				this.FilterEighthCombo.Items.Clear();
				this.FilterEighthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldTrackStyle1"),
					Resources.GetString("ct_SldTrackStyle2"),
					Resources.GetString("ct_SldTrackStyle3"),
					Resources.GetString("ct_SldTrackStyle4")});
				this.FilterNinthCombo.Items.Clear();
				this.FilterNinthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldTrackAlignV1"),
					Resources.GetString("ct_SldTrackAlignV2"),
					Resources.GetString("ct_SldTrackAlignV3")});
				this.FilterTenthCombo.Items.Clear();
				this.FilterTenthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_SldTrackAlignH1"),
					Resources.GetString("ct_SldTrackAlignH2"),
					Resources.GetString("ct_SldTrackAlignH3")});
				this.LowerModeCombo.Items.Clear();
				// The three combos here take the ct_prg families: style, text style and gradient
				// mode, four entries each.
				this.LowerModeCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_prg_Style1"),
					Resources.GetString("ct_prg_Style2"),
					Resources.GetString("ct_prg_Style3"),
					Resources.GetString("ct_prg_Style4")});
				this.LowerFirstCombo.Items.Clear();
				this.LowerFirstCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_prg_TextStyle1"),
					Resources.GetString("ct_prg_TextStyle2"),
					Resources.GetString("ct_prg_TextStyle3"),
					Resources.GetString("ct_prg_TextStyle4")});
				this.LowerSecondCombo.Items.Clear();
				this.LowerSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_prg_GradientMode1"),
					Resources.GetString("ct_prg_GradientMode2"),
					Resources.GetString("ct_prg_GradientMode3"),
					Resources.GetString("ct_prg_GradientMode4")});
				this.FilterRangeInnerSecondCombo.Items.Clear();
				// This starts the FilterRangeInner group, which uses AutoSearch, StringTrimming
				// and ArrowKeys in that order.
				this.FilterRangeInnerSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_AutoSearch1"),
					Resources.GetString("ct_AutoSearch2"),
					Resources.GetString("ct_AutoSearch3"),
					Resources.GetString("ct_AutoSearch4")});
				this.FilterRangeInnerCombo.Items.Clear();
				this.FilterRangeInnerCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_StringTrimming1"),
					Resources.GetString("ct_StringTrimming2"),
					Resources.GetString("ct_StringTrimming3"),
					Resources.GetString("ct_StringTrimming4"),
					Resources.GetString("ct_StringTrimming5"),
					Resources.GetString("ct_StringTrimming6")});
				this.FilterRangeInnerThirdCombo.Items.Clear();
				this.FilterRangeInnerThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_ArrowKeys1"),
					Resources.GetString("ct_ArrowKeys2"),
					Resources.GetString("ct_ArrowKeys3"),
					Resources.GetString("ct_ArrowKeys4"),
					Resources.GetString("ct_ArrowKeys5")});
				this.ItemAlignCombo.Items.Clear();
				// This twenty-entry list is cleared by the next block and does not remain. In it,
				// ct_CellTypesButton was index 0.
				this.ItemAlignCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CellTypesButton"),
					Resources.GetString("ct_CellTypesCheckbox"),
					Resources.GetString("ct_CellTypesComboBox"),
					Resources.GetString("ct_CellTypesCurrency"),
					Resources.GetString("ct_CellTypesDateTime"),
					Resources.GetString("ct_CellTypesGeneral"),
					Resources.GetString("ct_CellTypesHyperLink"),
					Resources.GetString("ct_CellTypesImage"),
					Resources.GetString("ct_CellTypesLabel"),
					Resources.GetString("ct_CellTypesListBox"),
					Resources.GetString("ct_CellTypesMask"),
					Resources.GetString("ct_CellTypesMultiColumnComboBox"),
					Resources.GetString("ct_CellTypesMultiOption"),
					Resources.GetString("ct_CellTypesNumber"),
					Resources.GetString("ct_CellTypesPercent"),
					Resources.GetString("ct_CellTypesProgress"),
					Resources.GetString("ct_CellTypesRegEx"),
					Resources.GetString("ct_CellTypesRichText"),
					Resources.GetString("ct_CellTypesSlider"),
					Resources.GetString("ct_CellTypesText")});
                this.ItemAlignCombo.Items.Clear();
                // This is the final cell-type list of 22 entries. ct_CellTypesBarcode is index 0,
                // so ct_CellTypesButton is index 1, ct_CellTypesColorPicker is index 3 and
                // ct_CellTypesText is index 21. Code that maps SelectedIndex to a cell type has to
                // follow these positions.
                this.ItemAlignCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CellTypesBarcode"),
					Resources.GetString("ct_CellTypesButton"),
					Resources.GetString("ct_CellTypesCheckbox"),
					Resources.GetString("ct_CellTypesColorPicker"),
					Resources.GetString("ct_CellTypesComboBox"),
					Resources.GetString("ct_CellTypesCurrency"),
					Resources.GetString("ct_CellTypesDateTime"),
					Resources.GetString("ct_CellTypesGeneral"),
					Resources.GetString("ct_CellTypesHyperLink"),
					Resources.GetString("ct_CellTypesImage"),
					Resources.GetString("ct_CellTypesLabel"),
					Resources.GetString("ct_CellTypesListBox"),
					Resources.GetString("ct_CellTypesMask"),
					Resources.GetString("ct_CellTypesMultiColumnComboBox"),
					Resources.GetString("ct_CellTypesMultiOption"),
					Resources.GetString("ct_CellTypesNumber"),
					Resources.GetString("ct_CellTypesPercent"),
					Resources.GetString("ct_CellTypesProgress"),
					Resources.GetString("ct_CellTypesRegEx"),
					Resources.GetString("ct_CellTypesRichText"),
					Resources.GetString("ct_CellTypesSlider"),
					Resources.GetString("ct_CellTypesText")});
                // The fourteen SortDeep labels get ct_msk_Keyword1 to 14 by position, from
                // SortDeepWarningLabel with Keyword1 to SortDeepRowLabel with Keyword14. These
                // labels keep their designer text when Resources is null.
                SortDeepWarningLabel.Text = Resources.GetString("ct_msk_Keyword1");
                SortDeepNoteLabel.Text = Resources.GetString("ct_msk_Keyword2");
                SortDeepSummaryLabel.Text = Resources.GetString("ct_msk_Keyword3");
                SortDeepDetailLabel.Text = Resources.GetString("ct_msk_Keyword4");
                SortDeepPromptLabel.Text = Resources.GetString("ct_msk_Keyword5");
                SortDeepMessageLabel.Text = Resources.GetString("ct_msk_Keyword6");
                SortDeepStatusLabel.Text = Resources.GetString("ct_msk_Keyword7");
                SortDeepTooltipLabel.Text = Resources.GetString("ct_msk_Keyword8");
                SortDeepSubtitleLabel.Text = Resources.GetString("ct_msk_Keyword9");
                SortDeepCaptionLabel.Text = Resources.GetString("ct_msk_Keyword10");
                SortDeepFooterLabel.Text = Resources.GetString("ct_msk_Keyword11");
                SortDeepHeaderLabel.Text = Resources.GetString("ct_msk_Keyword12");
                SortDeepColumnLabel.Text = Resources.GetString("ct_msk_Keyword13");
                SortDeepRowLabel.Text = Resources.GetString("ct_msk_Keyword14");
                this.OptionsModeCombo.Items.Clear();
                // Seven ct_RTScrollBars strings, at indexes 0 to 6.
                this.OptionsModeCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_RTScrollBars1"),
				    Resources.GetString("ct_RTScrollBars2"),
				    Resources.GetString("ct_RTScrollBars3"),
				    Resources.GetString("ct_RTScrollBars4"),
				    Resources.GetString("ct_RTScrollBars5"),
				    Resources.GetString("ct_RTScrollBars6"),
				    Resources.GetString("ct_RTScrollBars7")});
                this.ExtraSecondCombo.Items.Clear();
                // This starts the Extra group in the same pattern: ArrowKeys, StringTrimming, six
                // TextOrientation entries, ButtonAlign, then seven TextOrientation entries.
                this.ExtraSecondCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_ArrowKeys1"),
				    Resources.GetString("ct_ArrowKeys2"),
				    Resources.GetString("ct_ArrowKeys3"),
				    Resources.GetString("ct_ArrowKeys4"),
				    Resources.GetString("ct_ArrowKeys5")});
                this.ExtraFirstCombo.Items.Clear();
                this.ExtraFirstCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_StringTrimming1"),
				    Resources.GetString("ct_StringTrimming2"),
				    Resources.GetString("ct_StringTrimming3"),
				    Resources.GetString("ct_StringTrimming4"),
				    Resources.GetString("ct_StringTrimming5"),
				    Resources.GetString("ct_StringTrimming6")});
                this.ExtraThirdCombo.Items.Clear();
                // This six-entry list is replaced after ExtraFourthCombo with seven entries.
                this.ExtraThirdCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_TextOrientation1"),
				    Resources.GetString("ct_TextOrientation2"),
				    Resources.GetString("ct_TextOrientation3"),
				    Resources.GetString("ct_TextOrientation4"),
				    Resources.GetString("ct_TextOrientation5"),
				    Resources.GetString("ct_TextOrientation6")});
                this.ExtraFourthCombo.Items.Clear();
                this.ExtraFourthCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_ButtonAlign_1"),
				    Resources.GetString("ct_ButtonAlign_2")});
                this.ExtraThirdCombo.Items.Clear();
                // This is the final ExtraThirdCombo fill, indexes 0 to 6.
                this.ExtraThirdCombo.Items.AddRange(new object[] {
				    Resources.GetString("ct_TextOrientation1"),
				    Resources.GetString("ct_TextOrientation2"),
				    Resources.GetString("ct_TextOrientation3"),
				    Resources.GetString("ct_TextOrientation4"),
				    Resources.GetString("ct_TextOrientation5"),
				    Resources.GetString("ct_TextOrientation6"),
				    Resources.GetString("ct_TextOrientation7")});
                // These two combos and their labels are made visible only inside the Resources
                // branch. With null Resources they keep whatever visibility the designer gave
                // them.
                this.SortThirdCombo.Visible = true;
                SortThirdComboLabel.Visible = true;
                this.SortFourthCombo.Visible = true;
                this.SortFourthComboLabel.Visible = true;
                this.SortThirdCombo.Items.Clear();
                this.SortThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CharSet1"),
					Resources.GetString("ct_CharSet2"),
					Resources.GetString("ct_CharSet3"),
					Resources.GetString("ct_CharSet4")});
                this.SortFourthCombo.Items.Clear();
                this.SortFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CharCase1"),
					Resources.GetString("ct_CharCase2"),
					Resources.GetString("ct_CharCase3")});
                this.DeepRangeSeventhCombo.Items.Clear();
                // Five ct_CalSingleLineHeader strings, at indexes 0 to 4.
                this.DeepRangeSeventhCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalSingleLineHeader1"),
					Resources.GetString("ct_CalSingleLineHeader2"),
					Resources.GetString("ct_CalSingleLineHeader3"),
					Resources.GetString("ct_CalSingleLineHeader4"),
					Resources.GetString("ct_CalSingleLineHeader5")});
                this.DeepRangeThirdCombo.Items.Clear();
                // DeepRangeThirdCombo and DeepRangeFourthCombo get identical five-entry
                // ct_CalHeaderDock lists but separate collections, so each holds its own
                // selection.
                this.DeepRangeThirdCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalHeaderDock1"),
					Resources.GetString("ct_CalHeaderDock2"),
					Resources.GetString("ct_CalHeaderDock3"),
					Resources.GetString("ct_CalHeaderDock4"),
					Resources.GetString("ct_CalHeaderDock5")});
                this.DeepRangeFourthCombo.Items.Clear();
                this.DeepRangeFourthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalHeaderDock1"),
					Resources.GetString("ct_CalHeaderDock2"),
					Resources.GetString("ct_CalHeaderDock3"),
					Resources.GetString("ct_CalHeaderDock4"),
					Resources.GetString("ct_CalHeaderDock5")});
                this.DeepRangeFifthCombo.Items.Clear();
                // Three ct_CalWeekdayDock strings, at indexes 0 to 2.
                this.DeepRangeFifthCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalWeekdayDock1"),
					Resources.GetString("ct_CalWeekdayDock2"),
					Resources.GetString("ct_CalWeekdayDock3")});
                this.DeepRangeFirstCombo.Items.Clear();
                // DeepRangeFirstCombo and DeepRangeSecondCombo get the same three
                // ct_CalHeaderStyle keys, in the same order.
                this.DeepRangeFirstCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalHeaderStyle1"),
					Resources.GetString("ct_CalHeaderStyle2"),
					Resources.GetString("ct_CalHeaderStyle3")});
                this.DeepRangeSecondCombo.Items.Clear();
                this.DeepRangeSecondCombo.Items.AddRange(new object[] {
					Resources.GetString("ct_CalHeaderStyle1"),
					Resources.GetString("ct_CalHeaderStyle2"),
					Resources.GetString("ct_CalHeaderStyle3")});
            }
            // This runs whether or not Resources is set. The 22 tab pages are added to entries in
            // this order before the tab control is emptied, so after the Clear below the page
            // objects can still be reached through entries, and their position in entries is the
            // order of these Add calls.
            this.entries.Clear();
            this.entries.Add(this.AppearanceTabPage);
            this.entries.Add(this.GeneralTabPage);
            this.entries.Add(this.DatePage);
            this.entries.Add(this.ComboPage);
            this.entries.Add(this.ButtonPage);
            this.entries.Add(this.CheckPage);
            this.entries.Add(this.FormatPage);
            this.entries.Add(this.HyperLinkTab);
            this.entries.Add(this.HeaderPage);
            this.entries.Add(this.ImagePage);
            this.entries.Add(this.FilterRangeSeventhTabPage);
            this.entries.Add(this.PasswordTabPage);
            this.entries.Add(this.CustomPage);
            this.entries.Add(this.CheckTabPage);
            this.entries.Add(this.MaskTabPage);
            this.entries.Add(this.ComboTabPage);
            this.entries.Add(this.HotkeyTabPage);
            this.entries.Add(this.ListPage);
            this.entries.Add(this.ImageOptionsTabPage);
            this.entries.Add(this.PicturePage);
            this.entries.Add(this.ButtonTabPage);
            this.entries.Add(this.ExtraPage);
            // The tab control is left with no pages. Its pages are now held only in entries, and
            // this method adds none back.
            this.SettingsTabControl.TabPages.Clear();
            // The point is the view's Left and Top offsets plus the tab control's location, taken
            // two view-heights below the view's top, which is one height below its bottom. With
            // Left 12, Top 40, Height 20 and the tab control at (8, 6), p is (20, 86).
            // PointToScreen then maps it from this form's client coordinates to screen
            // coordinates.
            Point p = new Point(FilterSecondSpreadView.Left + SettingsTabControl.Location.X, FilterSecondSpreadView.Top + 2 * FilterSecondSpreadView.Height + SettingsTabControl.Location.Y);
            // This is the same calculation for FilterSpreadView, whose point goes to the second
            // drop-down cell type.
            Point secondPoint = new Point(FilterSpreadView.Left+ SettingsTabControl.Location.X, FilterSpreadView.Top + 2 * FilterSpreadView.Height + SettingsTabControl.Location.Y);

            // The first drop-down cell type gets the screen point worked out from
            // FilterSecondSpreadView and is placed in that view's cell [0,1]. The second gets
            // FilterSpreadView's point and is placed in FilterSpreadView. Keep this pairing if
            // either view moves.
            DateDropDownCellType _mnu_CheckBoxTag1 = new DateDropDownCellType(Convert.ToInt32(PointToScreen(p).X), Convert.ToInt32(PointToScreen(p).Y));
            DateDropDownCellType _mnu_CheckBoxTag2 = new DateDropDownCellType(Convert.ToInt32(PointToScreen(secondPoint).X), Convert.ToInt32(PointToScreen(secondPoint).Y));
            // A single DateTimeCellType instance with ShortDate format is assigned to cell [0,0]
            // of both views, so a later property change on this object reaches both cells.
            DateTimeCellType cellTypeTag = new DateTimeCellType();
            cellTypeTag.DateTimeFormat = DateTimeFormat.ShortDate;
            // Both views keep permanent edit mode and show the arrow cursor, including over locked
            // cells. The locked state matters because column 1 is locked just below.
            FilterSecondSpreadView.EditModePermanent = true;
            FilterSpreadView.EditModePermanent = true;
            FilterSecondSpreadView.Cursor = System.Windows.Forms.Cursors.Arrow;
            FilterSpreadView.Cursor = System.Windows.Forms.Cursors.Arrow;
            FilterSecondSpreadView.SetCursor(  CursorType.Normal, System.Windows.Forms.Cursors.Arrow);
            FilterSecondSpreadView.SetCursor(CursorType.LockedCell, System.Windows.Forms.Cursors.Arrow);
            FilterSpreadView.SetCursor(CursorType.Normal, System.Windows.Forms.Cursors.Arrow);
            FilterSpreadView.SetCursor(CursorType.LockedCell, System.Windows.Forms.Cursors.Arrow);
            // Column 1 is a fixed 17 wide and column 0 takes the view width minus 21. For a view
            // 120 wide, column 0 is 99, and the two columns total 116, which is 4 less than the
            // view width.
            FilterSecondSpreadView.ActiveSheet.Columns[0].Width = FilterSecondSpreadView.Width - 21;
            FilterSecondSpreadView.ActiveSheet.Columns[1].Width = 17;
            // The row height is taken from FilterEndPicker here and from FilterStartPicker for
            // FilterSpreadView, so each one-row view matches its own picker's height.
            FilterSecondSpreadView.ActiveSheet.Rows[0].Height = FilterEndPicker.Height;
            FilterSecondSpreadView.ActiveSheet.Cells[0, 0].CellType = cellTypeTag;
            FilterSecondSpreadView.ActiveSheet.Cells[0, 1].CellType = _mnu_CheckBoxTag1;
            // The drop-down column is locked and given the value true in both views.
            FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Locked = true;
            FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value = true;
            FilterSpreadView.ActiveSheet.Columns[0].Width = FilterSpreadView.Width - 21;
            FilterSpreadView.ActiveSheet.Columns[1].Width = 17;
            FilterSpreadView.ActiveSheet.Rows[0].Height = this.FilterStartPicker.Height;
            FilterSpreadView.ActiveSheet.Cells[0, 0].CellType = cellTypeTag;
            FilterSpreadView.ActiveSheet.Cells[0, 1].CellType = _mnu_CheckBoxTag2;
            FilterSpreadView.ActiveSheet.Cells[0, 1].Locked = true;
            FilterSpreadView.ActiveSheet.Cells[0, 1].Value = true;
            // In Normal operation mode, while focus is inside this view, Tab, Shift+Tab and Return
            // are mapped to SpreadActions.None. The view then does no cell navigation of its own
            // for those keys.
            FarPoint.Win.Spread.InputMap inputMap = FilterSecondSpreadView.GetInputMap(InputMapMode.WhenAncestorOfFocused, FarPoint.Win.Spread.OperationMode.Normal);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);

            // The same variable is reused for FilterSpreadView's map, and the same three keys are
            // mapped to None.
            inputMap = FilterSpreadView.GetInputMap(InputMapMode.WhenAncestorOfFocused, FarPoint.Win.Spread.OperationMode.Normal);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);

            // Changes from the drop-down in FilterSecondSpreadView go to
            // HandleEditorComponentChanged, and changes from the one in FilterSpreadView go to
            // HandleMainComponentChanged. The cell types are local variables, so these
            // subscriptions are the only link back to the form.
            _mnu_CheckBoxTag1.ComponentChanged += new DateDropDownCellType.ComponentChangedHandler(this.HandleEditorComponentChanged);
            _mnu_CheckBoxTag2.ComponentChanged += new DateDropDownCellType.ComponentChangedHandler(this.HandleMainComponentChanged);
            // The grid is created here rather than in the designer. It takes the position of
            // TimeRangeGroupBox and is sized from ImageAltTextBox, and both of those controls are
            // hidden below so the grid takes their place.
            PropertyGrid _mnu_pgHyperLink_2 = new PropertyGrid();
            _mnu_pgHyperLink_2.Name = "pgHyper1";
            _mnu_pgHyperLink_2.ToolbarVisible = false;
            _mnu_pgHyperLink_2.HelpVisible  = false;

            this.HyperLinkTab.Controls.Add(_mnu_pgHyperLink_2);
            // Size works out as follows: with ImageAltTextBox at 200 by 20, the grid starts at 200
            // by 60 and ends at 217 by 85 after the +25 height and +17 width. It sits 10 pixels
            // above the group box's top.
            _mnu_pgHyperLink_2.Location = this.TimeRangeGroupBox.Location;
            _mnu_pgHyperLink_2.Top -= 10;
            _mnu_pgHyperLink_2.Size = new Size(this.ImageAltTextBox.Size.Width, this.ImageAltTextBox.Size.Height * 3);
            _mnu_pgHyperLink_2.Height += 25;
            _mnu_pgHyperLink_2.Width += 17;
            _mnu_pgHyperLink_2.Visible = true;
            // The grid edits hyperlinkEditor directly, so any property changed in the grid is
            // changed on that object.
            _mnu_pgHyperLink_2.SelectedObject = this.hyperlinkEditor;
            _mnu_pgHyperLink_2.TabIndex = 3;

            // The label is hidden while it is resized and retexted, and shown again after its
            // TabIndex is set. With TabIndex 2 on the label and 3 on the grid, the label comes
            // just before the grid in tab order.
            this.TimeRangeGroupBox.Visible = false;
            this.ImageAltTextBox.Visible = false;
            this.TimeStepLabel.Visible = false;
            this.TimeStepLabel.Width = this.ImageAltTextBox.Width;
            // This null check is separate from the one at the top, so the prompt falls back to the
            // literal English text when Resources is null.
            if (Resources != null)
            {
                this.TimeStepLabel.Text = Resources.GetString("ct_hlk_MultiLinkPrompt");
            }
            else
            {
                this.TimeStepLabel.Text = "Enter the hyperlink data in the link editor below:";
            }
            this.TimeStepLabel.TabIndex = 2;
            this.TimeStepLabel.Visible = true;

			// The sheet is one cell with headers hidden. The view is the doubled column width plus
			// 2 and the default row height plus 2. With a default column width of 60 and row
			// height of 20, the column is 120 and the view is 122 by 22. The (int) casts drop any
			// fraction.
			this.FilterRangeSecondSheet.RowCount = 1;
			this.FilterRangeSecondSheet.ColumnCount = 1;
			this.FilterRangeSecondSpreadView.Width = 2*(int)this.FilterRangeSecondSheet.Columns.Default.Width + 2;
			this.FilterRangeSecondSpreadView.Height = (int)this.FilterRangeSecondSheet.Rows.Default.Height + 2;
			this.FilterRangeSecondSheet.ColumnHeaderVisible = false;
			this.FilterRangeSecondSheet.RowHeaderVisible = false;
			this.FilterRangeSecondSheet.Columns[0].Width = 2.0f * this.FilterRangeSecondSheet.Columns.Default.Width;
            // These two calls come after FilterRangeSecondSheet is sized and before
            // FilterRangeThirdSheet is set up.
            PopulateSampleData();
            BuildMultiColumnComboCellType(true);
			// This is a ten-row, single text column sheet with no column header. Its column fills
			// the view width minus the row-header column, so a 200-wide view with a 40-wide header
			// column gives a 160-wide column.
			this.FilterRangeThirdSheet.RowCount = 10;
			this.FilterRangeThirdSheet.ColumnCount = 1;
			this.FilterRangeThirdSheet.ColumnHeader.Visible = false;
			// Blank auto text stops automatic row-header text, so the labels set in the loop are
			// the row headers shown.
			this.FilterRangeThirdSheet.RowHeaderAutoText = HeaderAutoText.Blank;
			this.FilterRangeThirdSheet.Columns[0].CellType = new TextCellType();
			this.FilterRangeThirdSheet.Columns[0].Width = this.FilterRangeThirdSpreadView.Width - this.FilterRangeThirdSheet.RowHeader.Columns[0].Width;
			int i = 0;
			// The loop runs i from 1 to 10 and writes i - 1 into row header i - 1, labelling rows
			// 0 to 9 as "0" to "9". Changing RowCount without changing this bound would leave rows
			// unlabelled or index past the last row.
			for (i = 1; i <= 10; i++)
			{
				this.FilterRangeThirdSheet.RowHeader.Cells[i-1,0].Text = (i - 1).ToString();
			}

			// Four FontPickerWide controls replace four designer labels. Each label is hidden, and
			// its picker takes the label's location, size, parent and tab index.
			this.fontPickerNormal = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
			this.fontPickerBold = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
			this.fontPickerItalic = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
			fontPickerUnderline = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide(); 

			this.DeepRangeNineteenthLabel.Visible = false;
			this.DeepRangeTwentiethLabel.Visible = false;
			this.DeepRangeTwentyFirstLabel.Visible = false;
			this.DeepRangeTwentySecondLabel.Visible = false;
			this.fontPickerNormal.Location = this.DeepRangeNineteenthLabel.Location;
			this.fontPickerNormal.Size = this.DeepRangeNineteenthLabel.Size;
			// Parent is assigned before Parent.Controls.Add because the Add call reaches the
			// container through the picker's own Parent property. The same order is used for all
			// four pickers.
			this.fontPickerNormal.Parent = this.DeepRangeNineteenthLabel.Parent;
			this.fontPickerNormal.TabIndex = this.DeepRangeNineteenthLabel.TabIndex;
			this.fontPickerNormal.Parent.Controls.Add(this.fontPickerNormal);
			this.fontPickerBold.Location = this.DeepRangeTwentiethLabel.Location;
			this.fontPickerBold.Size = this.DeepRangeTwentiethLabel.Size;
			this.fontPickerBold.Parent = this.DeepRangeTwentiethLabel.Parent;
			this.fontPickerBold.TabIndex = this.DeepRangeTwentiethLabel.TabIndex;
			this.fontPickerBold.Parent.Controls.Add(this.fontPickerBold);
			this.fontPickerItalic.Location = this.DeepRangeTwentyFirstLabel.Location;
			this.fontPickerItalic.Size = this.DeepRangeTwentyFirstLabel.Size;
			this.fontPickerItalic.Parent = this.DeepRangeTwentyFirstLabel.Parent;
			this.fontPickerItalic.TabIndex = this.DeepRangeTwentyFirstLabel.TabIndex;
			this.fontPickerItalic.Parent.Controls.Add(this.fontPickerItalic);
			fontPickerUnderline.Location = this.DeepRangeTwentySecondLabel.Location;
			fontPickerUnderline.Size = this.DeepRangeTwentySecondLabel.Size;
			fontPickerUnderline.Parent = this.DeepRangeTwentySecondLabel.Parent;
			fontPickerUnderline.TabIndex = this.DeepRangeTwentySecondLabel.TabIndex;
			fontPickerUnderline.Parent.Controls.Add(fontPickerUnderline);
		}
				
}
