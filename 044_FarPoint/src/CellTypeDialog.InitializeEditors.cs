/*
 * Fills the cell-type dialog's option pickers with localized text, then builds the list of
 * cell-type pages and sets up the preview grids, a hyperlink property grid and four font pickers.
 * InitializeEditors first clears each combo box and refills it with strings looked up by key from
 * Resources; when Resources is null that whole step is skipped and the controls keep the items
 * they already had. It then stores the tab pages in itemList, empties CellTypeTabs, and configures
 * the two date/time preview grids RalraNo2 and RalraNo1, which share one DateTimeCellType and each
 * get a CalendarCellType in column 1. Later steps put a PropertyGrid and FontPickerWide controls
 * where GroupBox3, TextBox3 and Label267 to Label270 sat, and hide those placeholders. Any combo
 * box selection must be set after this method runs, because clearing a WinForms ComboBox's items
 * also clears its selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;

partial class CellTypeDialog : Form
{
    // localize combobox items
    private void InitializeEditors()
    {
        // When Resources is null, no combo box below is cleared or refilled, and the mask keyword
        // labels keep their text. Only the Label13 prompt further down has an English fallback.
        // Everything after this block still runs either way: the page list, the preview grids, the
        // hyperlink grid, the spread views and the font pickers.
        if (Resources != null)
        {
            // Buttons
            this.ComboBox2.Items.Clear();
            // Every list follows one pattern: Clear, then AddRange with strings looked up by key.
            // Clearing first means a second call replaces the items instead of appending a second
            // copy. A string's position in the array is the SelectedIndex that choice gets. For
            // example, ct_PictStyle3 lands at index 2 of ComboBox2, so reordering the keys changes
            // what each index means.
            this.ComboBox2.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictStyle1"),
                this.Resources.GetString("ct_PictStyle2"),
                this.Resources.GetString("ct_PictStyle3"),
                this.Resources.GetString("ct_PictStyle4")});
            this.ComboBox3.Items.Clear();
            // If any key yields null, AddRange throws ArgumentNullException, because a WinForms
            // ComboBox rejects null items. The exception would leave this method before the page
            // list, preview grids and font pickers are set up. Each key must therefore resolve to
            // a string for every culture the dialog is shown in.
            this.ComboBox3.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictAlignV1"),
                this.Resources.GetString("ct_PictAlignV2"),
                this.Resources.GetString("ct_PictAlignV3")});
            this.ComboBox4.Items.Clear();
            this.ComboBox4.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictAlignH1"),
                this.Resources.GetString("ct_PictAlignH2"),
                this.Resources.GetString("ct_PictAlignH3")});
            this.ComboBox5.Items.Clear();
            // ComboBox5, ComboBox6 and ComboBox7 use exactly the keys of ComboBox2, ComboBox3 and
            // ComboBox4, so both groups show the same choices in the same order. Changing a string
            // in the resources changes both groups at once. Adding an option to only one group
            // would make the index ranges of the two groups differ.
            this.ComboBox5.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictStyle1"),
                this.Resources.GetString("ct_PictStyle2"),
                this.Resources.GetString("ct_PictStyle3"),
                this.Resources.GetString("ct_PictStyle4")});
            this.ComboBox6.Items.Clear();
            this.ComboBox6.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictAlignV1"),
                this.Resources.GetString("ct_PictAlignV2"),
                this.Resources.GetString("ct_PictAlignV3")});
            this.ComboBox7.Items.Clear();
            this.ComboBox7.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PictAlignH1"),
                this.Resources.GetString("ct_PictAlignH2"),
                this.Resources.GetString("ct_PictAlignH3")});
            ComboBox18.Items.Clear();
            // ComboBox18 is written without the this. prefix. In C# it names the same field, so
            // the missing prefix here and on other combo boxes makes no difference. Its four
            // ct_BtnTextAlign entries give indexes 0 to 3.
            ComboBox18.Items.AddRange(new object[] {
                this.Resources.GetString("ct_BtnTextAlign1"),
                this.Resources.GetString("ct_BtnTextAlign2"),
                this.Resources.GetString("ct_BtnTextAlign3"),
                this.Resources.GetString("ct_BtnTextAlign4")});
            this.ComboBox15.Items.Clear();
            // ComboBox15 gets seven orientation entries, indexes 0 to 6. Some orientation lists in
            // this method stop at ct_TextOrientation6 and span only 0 to 5. An index taken from a
            // seven-entry list, such as 6, is out of range for a six-entry one.
            this.ComboBox15.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});
            this.ComboBox19.Items.Clear();
            // The three ct_HotKeyPrefix keys also fill ComboBox79 and ComboBox53, so index 0, 1 or
            // 2 stands for the same label text in all three pickers.
            this.ComboBox19.Items.AddRange(new object[] {
                this.Resources.GetString("ct_HotKeyPrefix1"),
                this.Resources.GetString("ct_HotKeyPrefix2"),
                this.Resources.GetString("ct_HotKeyPrefix3")});

            // Check Box
            this.ComboBox61.Items.Clear();
            // The check-box text alignment uses its own ct_ChkTextAlign keys rather than the
            // ct_BtnTextAlign keys of ComboBox18, even though both lists have four entries. Their
            // translations are kept separately in the resources.
            this.ComboBox61.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ChkTextAlign1"),
                this.Resources.GetString("ct_ChkTextAlign2"),
                this.Resources.GetString("ct_ChkTextAlign3"),
                this.Resources.GetString("ct_ChkTextAlign4")});
            this.ComboBox79.Items.Clear();
            this.ComboBox79.Items.AddRange(new object[] {
                this.Resources.GetString("ct_HotKeyPrefix1"),
                this.Resources.GetString("ct_HotKeyPrefix2"),
                this.Resources.GetString("ct_HotKeyPrefix3")});
            this.ComboBox94.Items.Clear();
            // ComboBox94 receives three ct_FocusRectangle entries, so its valid indexes are 0, 1
            // and 2.
            this.ComboBox94.Items.AddRange(new object[] {
                this.Resources.GetString("ct_FocusRectangle1"),
                this.Resources.GetString("ct_FocusRectangle2"),
                this.Resources.GetString("ct_FocusRectangle3")});
            this.ComboBox41.Items.Clear();
            // The five ct_ArrowKeys keys fill many pickers in this method, including ComboBox41,
            // ComboBox28, ComboBox60, ComboBox78, ComboBox34, ComboBox50, ComboBox66, ComboBox47,
            // ComboBox12 and AcceptsArrowKeysCombo. Because all of them use the same key order, an
            // index from 0 to 4 names the same choice in every one of them.
            this.ComboBox41.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox42.Items.Clear();
            // The six ct_StringTrimming entries give indexes 0 to 5. ComboBox93 further down uses
            // a different key family, ct_StringTrim, also with six entries, so the two families
            // are translated independently even if the texts match.
            this.ComboBox42.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox40.Items.Clear();
            this.ComboBox40.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});

            // Currency
            this.ComboBox36.Items.Clear();
            // The three ct_LeadingZero keys are shared by the currency, percent and number
            // sections (ComboBox36, ComboBox23 and ComboBox30), giving indexes 0 to 2 in each.
            this.ComboBox36.Items.AddRange(new object[] {
                this.Resources.GetString("ct_LeadingZero1"),
                this.Resources.GetString("ct_LeadingZero2"),
                this.Resources.GetString("ct_LeadingZero3")});
            this.ComboBox37.Items.Clear();
            // ComboBox37 gets seventeen negative-currency formats. The keys are numbered from 1,
            // so each index is the key number minus one: ct_CnyNegFormat10 sits at index 9 and
            // ct_CnyNegFormat17 at index 16.
            this.ComboBox37.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CnyNegFormat1"),
                this.Resources.GetString("ct_CnyNegFormat2"),
                this.Resources.GetString("ct_CnyNegFormat3"),
                this.Resources.GetString("ct_CnyNegFormat4"),
                this.Resources.GetString("ct_CnyNegFormat5"),
                this.Resources.GetString("ct_CnyNegFormat6"),
                this.Resources.GetString("ct_CnyNegFormat7"),
                this.Resources.GetString("ct_CnyNegFormat8"),
                this.Resources.GetString("ct_CnyNegFormat9"),
                this.Resources.GetString("ct_CnyNegFormat10"),
                this.Resources.GetString("ct_CnyNegFormat11"),
                this.Resources.GetString("ct_CnyNegFormat12"),
                this.Resources.GetString("ct_CnyNegFormat13"),
                this.Resources.GetString("ct_CnyNegFormat14"),
                this.Resources.GetString("ct_CnyNegFormat15"),
                this.Resources.GetString("ct_CnyNegFormat16"),
                this.Resources.GetString("ct_CnyNegFormat17")});
            ComboBox38.Items.Clear();
            // ComboBox38 holds five positive-currency formats, indexes 0 to 4. This is far fewer
            // than the seventeen negative ones above, so the two pickers cannot share index
            // ranges.
            ComboBox38.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CnyPosFormat1"),
                this.Resources.GetString("ct_CnyPosFormat2"),
                this.Resources.GetString("ct_CnyPosFormat3"),
                this.Resources.GetString("ct_CnyPosFormat4"),
                this.Resources.GetString("ct_CnyPosFormat5")});
            this.ComboBox39.Items.Clear();
            // The ct_ButtonAlign keys carry an underscore before the digit, unlike most key
            // families here, and the resource names must match that spelling exactly. The same
            // two-entry list is used for ComboBox26, ComboBox32, ComboBox45, ComboBox58,
            // ComboBox64, ComboBox75 and ComboBox14.
            this.ComboBox39.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});

            this.ComboBox93.Items.Clear();
            // ComboBox93 uses the ct_StringTrim keys, not ct_StringTrimming, so a translation
            // edited in one family does not show up here.
            this.ComboBox93.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrim1"),
                this.Resources.GetString("ct_StringTrim2"),
                this.Resources.GetString("ct_StringTrim3"),
                this.Resources.GetString("ct_StringTrim4"),
                this.Resources.GetString("ct_StringTrim5"),
                this.Resources.GetString("ct_StringTrim6")});

            // ComboBox
            this.ComboBox92.Items.Clear();
            // ComboBox92 receives four ct_SelectionMode entries, indexes 0 to 3.
            this.ComboBox92.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SelectionMode1"),
                this.Resources.GetString("ct_SelectionMode2"),
                this.Resources.GetString("ct_SelectionMode3"),
                this.Resources.GetString("ct_SelectionMode4")});
            ComboBox17.Items.Clear();
            // These ct_GradientMode keys are separate from the ct_prg_GradientMode keys used for
            // ComboBox21 in the progress section, although both lists have four entries.
            ComboBox17.Items.AddRange(new object[] {
                this.Resources.GetString("ct_GradientMode1"),
                this.Resources.GetString("ct_GradientMode2"),
                this.Resources.GetString("ct_GradientMode3"),
                this.Resources.GetString("ct_GradientMode4")});
            this.ComboBox16.Items.Clear();
            // ComboBox16 has only two background-style entries, so its valid indexes are 0 and 1.
            this.ComboBox16.Items.AddRange(new object[] {
                this.Resources.GetString("ct_BackgroundStyle1"),
                this.Resources.GetString("ct_BackgroundStyle2")});
            this.ComboBox40.Items.Clear();
            this.ComboBox40.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});
            this.ComboBox28.Items.Clear();
            this.ComboBox28.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox29.Items.Clear();
            this.ComboBox29.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox27.Items.Clear();
            this.ComboBox27.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});

            // Percent
            this.ComboBox23.Items.Clear();
            this.ComboBox23.Items.AddRange(new object[] {
                this.Resources.GetString("ct_LeadingZero1"),
                this.Resources.GetString("ct_LeadingZero2"),
                this.Resources.GetString("ct_LeadingZero3")});
            ComboBox24.Items.Clear();
            // The percent lists are shorter than the currency ones: four negative formats in
            // ComboBox24 and four positive formats in ComboBox25, each indexed 0 to 3.
            ComboBox24.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PctNegFormat1"),
                this.Resources.GetString("ct_PctNegFormat2"),
                this.Resources.GetString("ct_PctNegFormat3"),
                this.Resources.GetString("ct_PctNegFormat4")});
            this.ComboBox25.Items.Clear();
            this.ComboBox25.Items.AddRange(new object[] {
                this.Resources.GetString("ct_PctPosFormat1"),
                this.Resources.GetString("ct_PctPosFormat2"),
                this.Resources.GetString("ct_PctPosFormat3"),
                this.Resources.GetString("ct_PctPosFormat4")});
            this.ComboBox26.Items.Clear();
            this.ComboBox26.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox27.Items.Clear();
            this.ComboBox27.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // MultiColumn ComboboxCelltype
            this.ComboBox62.Items.Clear();
            // ComboBox62 uses its own ct_MulTextAlign keys with four entries, separate from the
            // button and check-box alignment families.
            this.ComboBox62.Items.AddRange(new object[] {
                this.Resources.GetString("ct_MulTextAlign1"),
                this.Resources.GetString("ct_MulTextAlign2"),
                this.Resources.GetString("ct_MulTextAlign3"),
                this.Resources.GetString("ct_MulTextAlign4")});

            // Multi option
            ComboBox56.Items.Clear();
            // ComboBox56 uses four ct_ScrollBars entries. The rich-text section uses a different
            // family, ct_RTScrollBars, with seven entries, so the two scroll-bar pickers have
            // different index ranges.
            ComboBox56.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ScrollBars1"),
                this.Resources.GetString("ct_ScrollBars2"),
                this.Resources.GetString("ct_ScrollBars3"),
                this.Resources.GetString("ct_ScrollBars4")});
            ComboBox53.Items.Clear();
            ComboBox53.Items.AddRange(new object[] {
                this.Resources.GetString("ct_HotKeyPrefix1"),
                this.Resources.GetString("ct_HotKeyPrefix2"),
                this.Resources.GetString("ct_HotKeyPrefix3")});
            ComboBox54.Items.Clear();
            // ComboBox54 is filled by two AddRange calls, and only the first is preceded by Clear.
            // The second call appends, so ct_CharSet1 to 4 take indexes 0 to 3 and ct_CharSet5 to
            // 10 take 4 to 9, ten entries in all. Moving the second call above the Clear would
            // lose its items.
            ComboBox54.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharSet1"),
                this.Resources.GetString("ct_CharSet2"),
                this.Resources.GetString("ct_CharSet3"),
                this.Resources.GetString("ct_CharSet4")});
            ComboBox54.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharSet5"),
                this.Resources.GetString("ct_CharSet6"),
                this.Resources.GetString("ct_CharSet7"),
                this.Resources.GetString("ct_CharSet8"),
                this.Resources.GetString("ct_CharSet9"),
                this.Resources.GetString("ct_CharSet10")});
            this.ComboBox55.Items.Clear();
            // ComboBox55 and, further down, ComboBox52 get the same three ct_CharCase entries,
            // indexes 0 to 2.
            this.ComboBox55.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharCase1"),
                this.Resources.GetString("ct_CharCase2"),
                this.Resources.GetString("ct_CharCase3")});
            this.ComboBox57.Items.Clear();
            this.ComboBox57.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox60.Items.Clear();
            this.ComboBox60.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            ComboBox59.Items.Clear();
            ComboBox59.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox58.Items.Clear();
            this.ComboBox58.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox57.Items.Clear();
            this.ComboBox57.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // Date table
            this.ComboBox74.Items.Clear();
            // ComboBox74 receives six date/time formats; ct_DtmFormat1 is index 0 and
            // ct_DtmFormat6 is index 5.
            this.ComboBox74.Items.AddRange(new object[] {
                this.Resources.GetString("ct_DtmFormat1"),
                this.Resources.GetString("ct_DtmFormat2"),
                this.Resources.GetString("ct_DtmFormat3"),
                this.Resources.GetString("ct_DtmFormat4"),
                this.Resources.GetString("ct_DtmFormat5"),
                this.Resources.GetString("ct_DtmFormat6")});
            ComboBox73.Items.Clear();
            // The calendar list depends on IsJapanese. In the Japanese branch,
            // ct_dtm_CalendarJapanese is prepended, so Gregorian US is index 1 and Gregorian local
            // is index 2. Otherwise they are indexes 0 and 1. The same entry therefore has an
            // index that differs by one between the two modes.
            if (IsJapanese)
            {
                // Three entries, indexes 0 to 2, with the Japanese calendar first.
                ComboBox73.Items.AddRange(new object[] {
                this.Resources.GetString("ct_dtm_CalendarJapanese"),
                this.Resources.GetString("ct_dtm_CalendarGregorianUS"),
                this.Resources.GetString("ct_dtm_CalendarGregorianLocal")});
            }
            else {
                // Two entries, indexes 0 and 1, with no Japanese calendar entry.
                ComboBox73.Items.AddRange(new object[] {
                this.Resources.GetString("ct_dtm_CalendarGregorianUS"),
                this.Resources.GetString("ct_dtm_CalendarGregorianLocal")});
            }
            this.ComboBox76.Items.Clear();
            this.ComboBox76.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox78.Items.Clear();
            this.ComboBox78.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox77.Items.Clear();
            this.ComboBox77.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox75.Items.Clear();
            this.ComboBox75.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox76.Items.Clear();
            this.ComboBox76.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // Number
            this.ComboBox34.Items.Clear();
            this.ComboBox34.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox35.Items.Clear();
            this.ComboBox35.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox33.Items.Clear();
            this.ComboBox33.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox30.Items.Clear();
            this.ComboBox30.Items.AddRange(new object[] {
                this.Resources.GetString("ct_LeadingZero1"),
                this.Resources.GetString("ct_LeadingZero2"),
                this.Resources.GetString("ct_LeadingZero3")});
            this.ComboBox31.Items.Clear();
            // ComboBox31 gets six ct_NumNegFormat entries, indexes 0 to 5. This family is separate
            // from the seventeen currency and four percent negative formats.
            this.ComboBox31.Items.AddRange(new object[] {
                this.Resources.GetString("ct_NumNegFormat1"),
                this.Resources.GetString("ct_NumNegFormat2"),
                this.Resources.GetString("ct_NumNegFormat3"),
                this.Resources.GetString("ct_NumNegFormat4"),
                this.Resources.GetString("ct_NumNegFormat5"),
                this.Resources.GetString("ct_NumNegFormat6")});
            this.ComboBox32.Items.Clear();
            this.ComboBox32.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox33.Items.Clear();
            this.ComboBox33.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});
            this.ComboBox85.Items.Clear();
            // ComboBox85 lists eleven denominator choices. Auto is index 0 and Custom is index 10,
            // the last one; for example, Sixteenths is index 4 and Tenths is index 7. A new entry
            // inserted before Custom would move Custom to index 11.
            this.ComboBox85.Items.AddRange(new object[] {
                this.Resources.GetString("ct_num_FractionDenomPrecision_Auto"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Halves"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Quarters"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Eighths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Sixteenths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_ThirtySeconds"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_SixtyFourths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Tenths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Hundredths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Thousandths"),
                this.Resources.GetString("ct_num_FractionDenomPrecision_Custom")});

            // Text
            this.ComboBox9.Items.Clear();
            this.ComboBox9.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox8.Items.Clear();
            this.ComboBox8.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            this.ComboBox49.Items.Clear();
            // The four ct_AutoSearch entries also fill AutoSearchCombo in the RegEx section, so
            // index 0 to 3 means the same choice in both.
            this.ComboBox49.Items.AddRange(new object[] {
                this.Resources.GetString("ct_AutoSearch1"),
                this.Resources.GetString("ct_AutoSearch2"),
                this.Resources.GetString("ct_AutoSearch3"),
                this.Resources.GetString("ct_AutoSearch4")});
            this.ComboBox50.Items.Clear();
            this.ComboBox50.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox66.Items.Clear();
            this.ComboBox66.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox65.Items.Clear();
            this.ComboBox65.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox63.Items.Clear();
            this.ComboBox63.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox64.Items.Clear();
            this.ComboBox64.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox63.Items.Clear();
            this.ComboBox63.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // Spread Day/Time format
            this.ComboBox43.Items.Clear();
            // ComboBox43 and ComboBox48 each get three entries from their own ct_gnl_ key
            // families, for general date/time and general number formatting.
            this.ComboBox43.Items.AddRange(new object[] {
                this.Resources.GetString("ct_gnl_DateTimeFormat1"),
                this.Resources.GetString("ct_gnl_DateTimeFormat2"),
                this.Resources.GetString("ct_gnl_DateTimeFormat3")});

            // Spread number format
            this.ComboBox48.Items.Clear();
            this.ComboBox48.Items.AddRange(new object[] {
                this.Resources.GetString("ct_gnl_NumberFormat1"),
                this.Resources.GetString("ct_gnl_NumberFormat2"),
                this.Resources.GetString("ct_gnl_NumberFormat3")});

            // Text
            this.ComboBox47.Items.Clear();
            this.ComboBox47.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            ComboBox46.Items.Clear();
            ComboBox46.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox44.Items.Clear();
            this.ComboBox44.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox45.Items.Clear();
            this.ComboBox45.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox44.Items.Clear();
            this.ComboBox44.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // Slider
            this.ComboBox67.Items.Clear();
            // The slider lists come in pairs: the knob and the track each get a four-entry style
            // list and two three-entry alignment lists, one for V and one for H. The knob and
            // track keys are separate families.
            this.ComboBox67.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldKnobStyle1"),
                this.Resources.GetString("ct_SldKnobStyle2"),
                this.Resources.GetString("ct_SldKnobStyle3"),
                this.Resources.GetString("ct_SldKnobStyle4")});
            this.ComboBox68.Items.Clear();
            this.ComboBox68.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldKnobAlignV1"),
                this.Resources.GetString("ct_SldKnobAlignV2"),
                this.Resources.GetString("ct_SldKnobAlignV3")});
            this.ComboBox69.Items.Clear();
            this.ComboBox69.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldKnobAlignH1"),
                this.Resources.GetString("ct_SldKnobAlignH2"),
                this.Resources.GetString("ct_SldKnobAlignH3")});
            this.ComboBox70.Items.Clear();
            this.ComboBox70.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldTrackStyle1"),
                this.Resources.GetString("ct_SldTrackStyle2"),
                this.Resources.GetString("ct_SldTrackStyle3"),
                this.Resources.GetString("ct_SldTrackStyle4")});
            this.ComboBox71.Items.Clear();
            this.ComboBox71.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldTrackAlignV1"),
                this.Resources.GetString("ct_SldTrackAlignV2"),
                this.Resources.GetString("ct_SldTrackAlignV3")});
            this.ComboBox72.Items.Clear();
            this.ComboBox72.Items.AddRange(new object[] {
                this.Resources.GetString("ct_SldTrackAlignH1"),
                this.Resources.GetString("ct_SldTrackAlignH2"),
                this.Resources.GetString("ct_SldTrackAlignH3")});

            // Progress
            this.ComboBox22.Items.Clear();
            // The progress lists use the ct_prg_ prefix. ComboBox22, ComboBox20 and ComboBox21
            // each get four entries, indexes 0 to 3.
            this.ComboBox22.Items.AddRange(new object[] {
                this.Resources.GetString("ct_prg_Style1"),
                this.Resources.GetString("ct_prg_Style2"),
                this.Resources.GetString("ct_prg_Style3"),
                this.Resources.GetString("ct_prg_Style4")});
            ComboBox20.Items.Clear();
            ComboBox20.Items.AddRange(new object[] {
                this.Resources.GetString("ct_prg_TextStyle1"),
                this.Resources.GetString("ct_prg_TextStyle2"),
                this.Resources.GetString("ct_prg_TextStyle3"),
                this.Resources.GetString("ct_prg_TextStyle4")});
            this.ComboBox21.Items.Clear();
            this.ComboBox21.Items.AddRange(new object[] {
                this.Resources.GetString("ct_prg_GradientMode1"),
                this.Resources.GetString("ct_prg_GradientMode2"),
                this.Resources.GetString("ct_prg_GradientMode3"),
                this.Resources.GetString("ct_prg_GradientMode4")});

            // RegEx
            this.AutoSearchCombo.Items.Clear();
            // AutoSearchCombo and AcceptsArrowKeysCombo reuse the AutoSearch and ArrowKeys
            // families, so their indexes line up with the same pickers on other cell-type pages.
            this.AutoSearchCombo.Items.AddRange(new object[] {
                this.Resources.GetString("ct_AutoSearch1"),
                this.Resources.GetString("ct_AutoSearch2"),
                this.Resources.GetString("ct_AutoSearch3"),
                this.Resources.GetString("ct_AutoSearch4")});
            ComboBox80.Items.Clear();
            ComboBox80.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.AcceptsArrowKeysCombo.Items.Clear();
            this.AcceptsArrowKeysCombo.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});

            this.cellTypeCombo.Items.Clear();
            // cellTypeCombo receives twenty cell-type names, indexes 0 to 19, in the key order
            // shown. For example, ct_CellTypesNumber is index 13 and ct_CellTypesText is index 19.
            // Inserting a name in the middle shifts the index of every later name.
            this.cellTypeCombo.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CellTypesButton"),
                this.Resources.GetString("ct_CellTypesCheckbox"),
                this.Resources.GetString("ct_CellTypesComboBox"),
                this.Resources.GetString("ct_CellTypesCurrency"),
                this.Resources.GetString("ct_CellTypesDateTime"),
                this.Resources.GetString("ct_CellTypesGeneral"),
                this.Resources.GetString("ct_CellTypesHyperLink"),
                this.Resources.GetString("ct_CellTypesImage"),
                this.Resources.GetString("ct_CellTypesLabel"),
                this.Resources.GetString("ct_CellTypesListBox"),
                this.Resources.GetString("ct_CellTypesMask"),
                this.Resources.GetString("ct_CellTypesMultiColumnComboBox"),
                this.Resources.GetString("ct_CellTypesMultiOption"),
                this.Resources.GetString("ct_CellTypesNumber"),
                this.Resources.GetString("ct_CellTypesPercent"),
                this.Resources.GetString("ct_CellTypesProgress"),
                this.Resources.GetString("ct_CellTypesRegEx"),
                this.Resources.GetString("ct_CellTypesRichText"),
                this.Resources.GetString("ct_CellTypesSlider"),
                this.Resources.GetString("ct_CellTypesText")});
            this.cellTypeCombo.Items.Clear();
            this.cellTypeCombo.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CellTypesButton"),
                this.Resources.GetString("ct_CellTypesCheckbox"),
                this.Resources.GetString("ct_CellTypesComboBox"),
                this.Resources.GetString("ct_CellTypesCurrency"),
                this.Resources.GetString("ct_CellTypesDateTime"),
                this.Resources.GetString("ct_CellTypesGeneral"),
                this.Resources.GetString("ct_CellTypesHyperLink"),
                this.Resources.GetString("ct_CellTypesImage"),
                this.Resources.GetString("ct_CellTypesLabel"),
                this.Resources.GetString("ct_CellTypesListBox"),
                this.Resources.GetString("ct_CellTypesMask"),
                this.Resources.GetString("ct_CellTypesMultiColumnComboBox"),
                this.Resources.GetString("ct_CellTypesMultiOption"),
                this.Resources.GetString("ct_CellTypesNumber"),
                this.Resources.GetString("ct_CellTypesPercent"),
                this.Resources.GetString("ct_CellTypesProgress"),
                this.Resources.GetString("ct_CellTypesRegEx"),
                this.Resources.GetString("ct_CellTypesRichText"),
                this.Resources.GetString("ct_CellTypesSlider"),
                this.Resources.GetString("ct_CellTypesText")});
            // The fourteen mask keyword labels are numbered in reverse. Label166 gets keyword 1
            // and Label153 gets keyword 14, so a label's number is 167 minus its keyword number;
            // for example, Label160 shows ct_msk_Keyword7.
            this.Label166.Text = this.Resources.GetString("ct_msk_Keyword1");
            Label165.Text = this.Resources.GetString("ct_msk_Keyword2");
            this.Label164.Text = this.Resources.GetString("ct_msk_Keyword3");
            this.Label163.Text = this.Resources.GetString("ct_msk_Keyword4");
            this.Label162.Text = this.Resources.GetString("ct_msk_Keyword5");
            this.Label161.Text = this.Resources.GetString("ct_msk_Keyword6");
            this.Label160.Text = this.Resources.GetString("ct_msk_Keyword7");
            this.Label159.Text = this.Resources.GetString("ct_msk_Keyword8");
            this.Label158.Text = this.Resources.GetString("ct_msk_Keyword9");
            this.Label157.Text = this.Resources.GetString("ct_msk_Keyword10");
            this.Label156.Text = this.Resources.GetString("ct_msk_Keyword11");
            this.Label155.Text = this.Resources.GetString("ct_msk_Keyword12");
            this.Label154.Text = this.Resources.GetString("ct_msk_Keyword13");
            this.Label153.Text = this.Resources.GetString("ct_msk_Keyword14");

            // Rich text editor CT 
            this.ComboBox10.Items.Clear();
            // ComboBox10 has seven rich-text scroll-bar entries, indexes 0 to 6. That is more than
            // the four ct_ScrollBars entries of ComboBox56.
            this.ComboBox10.Items.AddRange(new object[] {
                this.Resources.GetString("ct_RTScrollBars1"),
                this.Resources.GetString("ct_RTScrollBars2"),
                this.Resources.GetString("ct_RTScrollBars3"),
                this.Resources.GetString("ct_RTScrollBars4"),
                this.Resources.GetString("ct_RTScrollBars5"),
                this.Resources.GetString("ct_RTScrollBars6"),
                this.Resources.GetString("ct_RTScrollBars7")});
            this.ComboBox12.Items.Clear();
            this.ComboBox12.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ArrowKeys1"),
                this.Resources.GetString("ct_ArrowKeys2"),
                this.Resources.GetString("ct_ArrowKeys3"),
                this.Resources.GetString("ct_ArrowKeys4"),
                this.Resources.GetString("ct_ArrowKeys5")});
            this.ComboBox11.Items.Clear();
            this.ComboBox11.Items.AddRange(new object[] {
                this.Resources.GetString("ct_StringTrimming1"),
                this.Resources.GetString("ct_StringTrimming2"),
                this.Resources.GetString("ct_StringTrimming3"),
                this.Resources.GetString("ct_StringTrimming4"),
                this.Resources.GetString("ct_StringTrimming5"),
                this.Resources.GetString("ct_StringTrimming6")});
            this.ComboBox13.Items.Clear();
            this.ComboBox13.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6")});
            this.ComboBox14.Items.Clear();
            this.ComboBox14.Items.AddRange(new object[] {
                this.Resources.GetString("ct_ButtonAlign_1"),
                this.Resources.GetString("ct_ButtonAlign_2")});
            this.ComboBox13.Items.Clear();
            this.ComboBox13.Items.AddRange(new object[] {
                this.Resources.GetString("ct_TextOrientation1"),
                this.Resources.GetString("ct_TextOrientation2"),
                this.Resources.GetString("ct_TextOrientation3"),
                this.Resources.GetString("ct_TextOrientation4"),
                this.Resources.GetString("ct_TextOrientation5"),
                this.Resources.GetString("ct_TextOrientation6"),
                this.Resources.GetString("ct_TextOrientation7")});

            // These four controls are made visible only inside the Resources block. When Resources
            // is null they keep whatever visibility they had before this method.
            this.ComboBox51.Visible = true;
            this.Label129.Visible = true;
            ComboBox52.Visible = true;
            this.Label130.Visible = true;
            this.ComboBox51.Items.Clear();
            // As with ComboBox54, the character sets are added in two calls after a single Clear.
            // ct_CharSet1 to 4 become indexes 0 to 3 and ct_CharSet5 to 10 become 4 to 9.
            this.ComboBox51.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharSet1"),
                this.Resources.GetString("ct_CharSet2"),
                this.Resources.GetString("ct_CharSet3"),
                this.Resources.GetString("ct_CharSet4")});
            this.ComboBox51.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharSet5"),
                this.Resources.GetString("ct_CharSet6"),
                this.Resources.GetString("ct_CharSet7"),
                this.Resources.GetString("ct_CharSet8"),
                this.Resources.GetString("ct_CharSet9"),
                this.Resources.GetString("ct_CharSet10")});
            ComboBox52.Items.Clear();
            ComboBox52.Items.AddRange(new object[] {
                this.Resources.GetString("ct_CharCase1"),
                this.Resources.GetString("ct_CharCase2"),
                this.Resources.GetString("ct_CharCase3")});

            // Single line header
            this.ComboBox91.Items.Clear();
            // ComboBox91 gets five single-line-header entries, indexes 0 to 4.
            this.ComboBox91.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalSingleLineHeader1"),
                this.Resources.GetString("ct_CalSingleLineHeader2"),
                this.Resources.GetString("ct_CalSingleLineHeader3"),
                this.Resources.GetString("ct_CalSingleLineHeader4"),
                this.Resources.GetString("ct_CalSingleLineHeader5")});

            // Single line header dock
            this.ComboBox88.Items.Clear();
            // ComboBox88 and ComboBox89 share the five ct_CalHeaderDock keys, so the single-line
            // and multi-line header docks offer the same choices at the same indexes.
            this.ComboBox88.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalHeaderDock1"),
                this.Resources.GetString("ct_CalHeaderDock2"),
                this.Resources.GetString("ct_CalHeaderDock3"),
                this.Resources.GetString("ct_CalHeaderDock4"),
                this.Resources.GetString("ct_CalHeaderDock5")});

            // Multiple line header dock
            this.ComboBox89.Items.Clear();
            this.ComboBox89.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalHeaderDock1"),
                this.Resources.GetString("ct_CalHeaderDock2"),
                this.Resources.GetString("ct_CalHeaderDock3"),
                this.Resources.GetString("ct_CalHeaderDock4"),
                this.Resources.GetString("ct_CalHeaderDock5")});

            // Weekday dock
            this.ComboBox90.Items.Clear();
            // Three weekday dock entries, indexes 0 to 2.
            this.ComboBox90.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalWeekdayDock1"),
                this.Resources.GetString("ct_CalWeekdayDock2"),
                this.Resources.GetString("ct_CalWeekdayDock3")});

            // Next month style
            this.ComboBox86.Items.Clear();
            // ComboBox86 and ComboBox87 both use the three ct_CalHeaderStyle keys, so the
            // next-month and previous-month styles share indexes 0 to 2.
            this.ComboBox86.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalHeaderStyle1"),
                this.Resources.GetString("ct_CalHeaderStyle2"),
                this.Resources.GetString("ct_CalHeaderStyle3")});

            // Previous month style
            this.ComboBox87.Items.Clear();
            this.ComboBox87.Items.AddRange(new object[]{
                this.Resources.GetString("ct_CalHeaderStyle1"),
                this.Resources.GetString("ct_CalHeaderStyle2"),
                this.Resources.GetString("ct_CalHeaderStyle3")});
        }

        // Create the list of celltypes
        itemList.Clear();
        // This step runs whether or not Resources is null. The itemList.Clear just above keeps
        // repeated calls from doubling the list. Twenty-one pages are added in a fixed order,
        // positions 0 to 20; for example, DefaultPage is 0, NumberPage is 10 and ExtraPage is 20.
        // Reordering these Add calls changes the position of each page in itemList.
        itemList.Add(DefaultPage);
        itemList.Add(CheckPage);
        itemList.Add(ComboPage);
        itemList.Add(DatePage);
        itemList.Add(EditPage);
        itemList.Add(FormatPage);
        itemList.Add(GeneralPage);
        itemList.Add(ListPage);
        itemList.Add(MaskPage);
        itemList.Add(TabPage63);
        itemList.Add(NumberPage);
        itemList.Add(CustomPage);
        itemList.Add(PercentPage);
        itemList.Add(RegexPage);
        itemList.Add(TabPage7);
        itemList.Add(TabPage17);
        itemList.Add(BarPage);
        itemList.Add(PicturePage);
        itemList.Add(TabPage18);
        itemList.Add(RangePage);
        itemList.Add(ExtraPage);

        // Daytime tester table initialization
        this.CellTypeTabs.TabPages.Clear();
        // The TabPages.Clear above removes every page from CellTypeTabs without disposing it, and
        // the pages stay reachable through itemList and their fields. The day point adds the
        // grid's Left and Top to CellTypeTabs' location and moves down two grid heights from the
        // top, which is one grid height below its bottom edge. Example: Left 10, Top 20, Height 22
        // and tabs at (5, 30) give (15, 94).
        Point day = new Point(RalraNo2.Left + this.CellTypeTabs.Location.X, RalraNo2.Top + 2 * RalraNo2.Height + this.CellTypeTabs.Location.Y);
        // The time point is computed the same way from RalraNo1's position and height.
        Point time = new Point(RalraNo1.Left + this.CellTypeTabs.Location.X, RalraNo1.Top + 2 * RalraNo1.Height + this.CellTypeTabs.Location.Y);
        // PointToScreen is the form's own method, so the point is treated as form-client
        // coordinates and turned into screen coordinates as they are at this moment.
        // Convert.ToInt32 on an int returns the same value. Each CalendarCellType constructor
        // receives these screen X and Y values.
        CalendarCellType dayCheckBox = new CalendarCellType(Convert.ToInt32(PointToScreen(day).X), Convert.ToInt32(PointToScreen(day).Y));
        CalendarCellType timeCheckBox = new CalendarCellType(Convert.ToInt32(PointToScreen(time).X), Convert.ToInt32(PointToScreen(time).Y));
        // This one instance is assigned to cell [0,0] of both RalraNo2 and RalraNo1. Any change
        // to its properties therefore shows in both preview grids.
        FarPoint.Win.Spread.CellType.DateTimeCellType dayCellType = new FarPoint.Win.Spread.CellType.DateTimeCellType();
        // ShortDate is set on the shared cell type, so it applies to cell [0,0] of both preview
        // grids.
        dayCellType.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDate;

        // With EditModePermanent set, the grids keep their cells in edit mode. That is the
        // condition the input-map comment below relies on.
        RalraNo2.EditModePermanent = true;
        RalraNo1.EditModePermanent = true;
        // The arrow cursor is set on each control and again for the Normal and LockedCell cursor
        // types. Locked cell [0,1] therefore shows the same cursor as the rest of the grid.
        RalraNo2.Cursor = Cursors.Arrow;
        RalraNo1.Cursor = Cursors.Arrow;
        RalraNo2.SetCursor(FarPoint.Win.Spread.CursorType.Normal, Cursors.Arrow);
        RalraNo2.SetCursor(FarPoint.Win.Spread.CursorType.LockedCell, Cursors.Arrow);
        RalraNo1.SetCursor(FarPoint.Win.Spread.CursorType.Normal, Cursors.Arrow);
        RalraNo1.SetCursor(FarPoint.Win.Spread.CursorType.LockedCell, Cursors.Arrow);
        // Day
        this.RalraNo2.ActiveSheet.Columns[0].Width = this.RalraNo2.Width - 21;
        // Column 0 takes the grid width minus 21 and column 1 is fixed at 17. With a grid width of
        // 120, column 0 is 99 and the two columns total 116, leaving 4 pixels.
        this.RalraNo2.ActiveSheet.Columns[1].Width = 17f;
        // The row takes the height of DateTimePicker2, so the single preview row is as tall as
        // that picker.
        this.RalraNo2.ActiveSheet.Rows[0].Height = this.DateTimePicker2.Height;
        this.RalraNo2.ActiveSheet.Cells[0, 0].CellType = dayCellType;
        // Column 1 holds the CalendarCellType created above for the day point. The cell is locked
        // and its Value is set to true.
        this.RalraNo2.ActiveSheet.Cells[0, 1].CellType = dayCheckBox;
        this.RalraNo2.ActiveSheet.Cells[0, 1].Locked = true;
        this.RalraNo2.ActiveSheet.Cells[0, 1].Value = true;
        // Time
        this.RalraNo1.ActiveSheet.Columns[0].Width = this.RalraNo1.Width - 21;
        this.RalraNo1.ActiveSheet.Columns[1].Width = 17f;
        // RalraNo1's row follows DateTimePicker1's height, mirroring the day grid.
        this.RalraNo1.ActiveSheet.Rows[0].Height = this.DateTimePicker1.Height;
        this.RalraNo1.ActiveSheet.Cells[0, 0].CellType = dayCellType;
        // timeCheckBox, built from the time point, goes into RalraNo1's column 1. Like the day
        // grid, the cell is locked and set to true.
        this.RalraNo1.ActiveSheet.Cells[0, 1].CellType = timeCheckBox;
        this.RalraNo1.ActiveSheet.Cells[0, 1].Locked = true;
        this.RalraNo1.ActiveSheet.Cells[0, 1].Value = true;

        // Tab, Shift+Tab and Return are mapped to no action while a child of the grid has focus.
        // Since these grids stay in edit mode, that is the case whenever the user is typing. The
        // grid itself therefore does nothing for these keys in Normal operation mode. The same
        // variable is reused below for RalraNo1's separate map.
        FarPoint.Win.Spread.InputMap im = RalraNo2.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused, FarPoint.Win.Spread.OperationMode.Normal);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        im = RalraNo1.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused, FarPoint.Win.Spread.OperationMode.Normal);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);

        // The day grid's calendar cell reports changes to HandleRightComponentChanged and the time
        // grid's to HandleLeftComponentChanged. These handlers are attached only here, after both
        // cells are in their grids.
        dayCheckBox.EditorValueChanged += new CalendarCellType.CellValueChangedHandler(HandleRightComponentChanged);
        timeCheckBox.EditorValueChanged += new CalendarCellType.CellValueChangedHandler(HandleLeftComponentChanged);

        // Hyperlink
        PropertyGrid pg1 = new PropertyGrid();
        // The name gives the grid a key under which GeneralPage.Controls can find it.
        pg1.Name = "pgHyper1";
        // With the toolbar and help pane hidden, only the property list of hyperlinkEditor is
        // shown.
        pg1.ToolbarVisible = false;
        pg1.HelpVisible = false;
        // The grid is added to GeneralPage before it is positioned, so the location below is
        // relative to GeneralPage.
        this.GeneralPage.Controls.Add((Control)pg1);
        pg1.Location = this.GroupBox3.Location;
        pg1.Top -= 10;
        // The size starts at TextBox3's width and three times its height, then grows by 25 in
        // height and 17 in width. With TextBox3 at 200 by 20, the grid ends at 217 by 85, placed
        // 10 pixels above GroupBox3's top.
        pg1.Size = new Size(TextBox3.Size.Width, TextBox3.Size.Height * 3);
        pg1.Height += 25;
        pg1.Width += 17;
        pg1.Visible = true;
        pg1.SelectedObject = hyperlinkEditor;
        pg1.TabIndex = 3;
        // GroupBox3 and TextBox3 are hidden because the property grid now takes their place on the
        // page.
        this.GroupBox3.Visible = false;
        TextBox3.Visible = false;
        this.Label13.Visible = false;
        // Label13 is hidden while it is resized to TextBox3's width and given its text, then shown
        // again at the end. TabIndex 2 places it just before the grid, which has TabIndex 3.
        this.Label13.Width = TextBox3.Width;
        if (Resources != null) {
            this.Label13.Text = this.Resources.GetString("ct_hlk_MultiLinkPrompt");
        }
        else {
            this.Label13.Text = "Enter the hyperlink data in the link editor below:";
        }
        this.Label13.TabIndex = 2;
        this.Label13.Visible = true;

        // SheetView4 shrinks to a single cell with both headers hidden. The control is sized to
        // two default column widths plus 2 and one default row height plus 2, and column 0 is set
        // to two default widths. Example: with a default width of 60 and height of 20, the control
        // is 122 by 22 and column 0 is 120.
        this.SheetView4.RowCount = 1;
        this.SheetView4.ColumnCount = 1;
        this.RalraNo4.Width = ((int)this.SheetView4.Columns.Default.Width) * 2 + 2;
        this.RalraNo4.Height = (int)this.SheetView4.Rows.Default.Height + 2;
        this.SheetView4.ColumnHeaderVisible = false;
        this.SheetView4.RowHeaderVisible = false;
        this.SheetView4.Columns[0].Width = 2 * this.SheetView4.Columns.Default.Width;
        // PopulateItemsSheet and ApplyComboBoxCellType are called only after the sheet has its
        // single row and column.
        this.PopulateItemsSheet();
        this.ApplyComboBoxCellType(true);

        // Initialize spreadview
        this.SheetView5.RowCount = 10;
        // SheetView5 becomes a ten-row, one-column text list with no column header.
        // RowHeaderAutoText is Blank, so the row header shows only the text set in the loop below.
        this.SheetView5.ColumnCount = 1;
        this.SheetView5.ColumnHeader.Visible = false;
        this.SheetView5.RowHeaderAutoText = FarPoint.Win.Spread.HeaderAutoText.Blank;
        this.SheetView5.Columns[0].CellType = new FarPoint.Win.Spread.CellType.TextCellType();
        // The text column fills the control's width minus the row header column, so together the
        // two use the control's full width.
        this.SheetView5.Columns[0].Width = RalraNo5.Width - this.SheetView5.RowHeader.Columns[0].Width;
        int a = 0;
        // The loop numbers the row headers from 0 upward: a runs from 1 to 10 and row a-1 gets the
        // text of a-1, giving "0" to "9". Its bound of 10 matches RowCount, so a change to
        // RowCount also needs a change to the loop.
        for (a = 1; a <= 10; a++) {
            this.SheetView5.RowHeader.Cells[a - 1, 0].Text = (a - 1).ToString();
        }

        // FontPicker initialize 
        primaryFontPicker = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
        // Four FontPickerWide controls are created fresh on each call and stored in fields. Each
        // one is placed over one of the labels Label267 to Label270.
        secondaryFontPicker = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
        tertiaryFontPicker = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
        quaternaryFontPicker = new FarPoint.Win.Spread.DrawingSpace.FontPickerWide();
        
        // The four labels only mark where the pickers go, so they are hidden before the pickers
        // take their place.
        this.Label267.Visible = false;
        this.Label268.Visible = false;
        this.Label269.Visible = false;
        this.Label270.Visible = false;

        // Each picker copies its label's location, size, parent and tab index, so it sits where
        // the label was and takes its place in the tab order.
        primaryFontPicker.Location = this.Label267.Location;
        primaryFontPicker.Size = this.Label267.Size;
        primaryFontPicker.Parent = this.Label267.Parent;
        primaryFontPicker.TabIndex = this.Label267.TabIndex;
        // Parent must already be set from the label, because Parent.Controls is read here. If
        // Label267 has no parent, this line throws a NullReferenceException. The same holds for
        // the three pickers below.
        primaryFontPicker.Parent.Controls.Add(primaryFontPicker);
        
        secondaryFontPicker.Location = this.Label268.Location;
        secondaryFontPicker.Size = this.Label268.Size;
        secondaryFontPicker.Parent = this.Label268.Parent;
        secondaryFontPicker.TabIndex = this.Label268.TabIndex;
        secondaryFontPicker.Parent.Controls.Add(secondaryFontPicker);
        
        tertiaryFontPicker.Location = this.Label269.Location;
        tertiaryFontPicker.Size = this.Label269.Size;
        tertiaryFontPicker.Parent = this.Label269.Parent;
        tertiaryFontPicker.TabIndex = this.Label269.TabIndex;
        tertiaryFontPicker.Parent.Controls.Add(tertiaryFontPicker);
        
        quaternaryFontPicker.Location = this.Label270.Location;
        quaternaryFontPicker.Size = this.Label270.Size;
        quaternaryFontPicker.Parent = this.Label270.Parent;
        quaternaryFontPicker.TabIndex = this.Label270.TabIndex;
        quaternaryFontPicker.Parent.Controls.Add(quaternaryFontPicker);
    }
}
