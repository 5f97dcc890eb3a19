/*
 * Builds the cell type chosen in the dialog and applies it to the spreadsheet. ApplyCellType()
 * first assembles an optional background Picture from one of two groups of picture controls. It
 * then branches on ActiveCellTypeKind and fills a matching FarPoint cell type from the dialog's
 * controls, reusing a clone of currentCellType when that clone already has the right class. Range
 * checks can show a message, focus the bad control and return false before anything is applied. On
 * success the type goes to the ApplyCellType(ICellType, bool) overload, and a few kinds also push
 * a value through ApplyValueToSelection. Along the way the method writes the shared fields
 * isLoading, isInitialized and choices.
 */
using FarPoint.PluginCalendar.WinForms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AcceptsArrowKeys = FarPoint.Win.SuperEdit.AcceptsArrowKeys;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;

internal partial class CellTypeDialog : Form {
    /// <summary>
    /// Returns false only when a range check fails: min/max for currency, date/time, number,
    /// percent, progress and slider, and link areas for hyperlinks. In that case nothing reaches
    /// ApplyCellType and the caller is expected to keep the dialog open. Every other path,
    /// including a kind that matches no branch and a plugin whose reflection throws, returns true.
    /// Control edits made before a failed check, such as changed DecimalPlaces on spinners, stay in
    /// place.
    /// </summary>
    private bool ApplyCellType() {
        // Stays null for the button kind (Action0), because that branch is excluded from both
        // picture-building blocks below and the button cell type never reads it.
        Picture picture = null;
        Color transparent = Color.Empty;
        int num = 0;
        // Every kind except button and image takes its background picture from the first group of
        // controls (PictureBox1, ComboBox2–4, TextBox7, Label24). The image kind (Action7) uses
        // the second group, handled in the next branch.
        if (ActiveCellTypeKind != ToolAction.Action0 && ActiveCellTypeKind != ToolAction.Action7) {
            // A label with empty Text means its BackColor is the chosen transparency color. Any
            // other text leaves transparent as Color.Empty.
            if (this.Label24.Text.Length == 0) {
                transparent = this.Label24.BackColor;
            }
            // If the tolerance text does not parse as an integer, the value kept in the text box's
            // Tag is used instead. Convert.ToInt32 on a null Tag gives 0.
            try {
                num = Convert.ToInt32(this.TextBox7.Text);
            }
            catch {
                num = Convert.ToInt32(this.TextBox7.Tag);
            }
            // Each combo's SelectedIndex is cast straight to the enum, so item order must follow
            // the enum's underlying values. An index of -1 (no selection) passes through as -1.
            picture = new Picture(this.PictureBox1.Image, (RenderStyle)((short)this.ComboBox2.SelectedIndex), transparent, num, (HorizontalAlignment)((short)this.ComboBox4.SelectedIndex), (VerticalAlignment)((short)this.ComboBox3.SelectedIndex));
        }
        else if (ActiveCellTypeKind == ToolAction.Action7) {
            if (this.Label25.Text.Length == 0) {
                transparent = this.Label25.BackColor;
            }
            try {
                num = Convert.ToInt32(this.TextBox6.Text);
            }
            catch {
                num = Convert.ToInt32(this.TextBox6.Tag);
            }
            picture = new Picture(this.PictureBox2.Image, (RenderStyle)((short)this.ComboBox5.SelectedIndex), transparent, num, (HorizontalAlignment)((short)this.ComboBox7.SelectedIndex), (VerticalAlignment)((short)this.ComboBox6.SelectedIndex));
        }
        // The branches fill ct when its runtime class matches the chosen kind. Otherwise they
        // create a fresh instance, which starts from that cell type's defaults.
        ICellType ct = null;
        // The branches edit the object returned by Clone, not currentCellType itself. A cell type
        // that does not implement ICloneable always leads to a new instance. For example, if
        // currentCellType is a ButtonCellType and the user picks the check box kind, ct is a
        // ButtonCellType, fails the CheckBoxCellType test, and a new CheckBoxCellType is built.
        if ((this.currentCellType != null) && (this.currentCellType is ICloneable)) {
            ct = (ICellType)((ICloneable)this.currentCellType).Clone();
        }
        if (ActiveCellTypeKind == ToolAction.Action0) {
            // This "clone if the class matches, else new" pattern repeats in most branches, so
            // settings with no control on the dialog carry over from the existing cell type.
            ButtonCellType type = ((ct != null) && (ct is ButtonCellType)) ? ((ButtonCellType)ct) : new ButtonCellType();
            // Color labels follow one convention. Empty Text means BackColor holds the chosen
            // color. Non-empty Text means a Color is stored in Tag, and the cast throws if Tag
            // holds anything else.
            if (this.Label55.Text.Length == 0) {
                type.ButtonColor = this.Label55.BackColor;
            }
            else {
                type.ButtonColor = (Color)this.Label55.Tag;
            }
            if (this.Label51.Text.Length == 0) {
                type.DarkColor = this.Label51.BackColor;
            }
            else {
                type.DarkColor = (Color)this.Label51.Tag;
            }
            if (this.Label49.Text.Length == 0) {
                type.LightColor = this.Label49.BackColor;
            }
            else {
                type.LightColor = (Color)this.Label49.Tag;
            }
            // Text is the caption shown normally. TextDown is used when the button is pressed,
            // which matters with TwoState.
            type.Text = this.TextBox10.Text;
            type.TextDown = this.TextBox9.Text;
            if (this.Label57.Text.Length == 0) {
                type.TextColor = this.Label57.BackColor;
            }
            else {
                type.TextColor = (Color)this.Label57.Tag;
            }
            type.TwoState = this.CheckBox20.Checked;
            type.WordWrap = this.CheckBox19.Checked;
            type.UseVisualStyleBackColor = this.CheckBox18.Checked;
            // Picture and PictureDown take the images directly from the picture boxes. A box with
            // no image gives null.
            type.Picture = this.PictureBox4.Image;
            type.PictureDown = this.PictureBox3.Image;
            type.ShadowSize = (int)this.NumericUpDown7.Value;
            // These enum casts rely on each combo listing its items in the enum's value order.
            type.TextAlign = (ButtonTextAlign)((short)this.ComboBox18.SelectedIndex);
            type.TextOrientation = (TextOrientation)((short)this.ComboBox15.SelectedIndex);
            if (this.Label53.Text.Length == 0) {
                type.ButtonColor2 = this.Label53.BackColor;
            }
            else {
                type.ButtonColor2 = (Color)this.Label53.Tag;
            }
            // GradientMode and HotkeyPrefix are cast from the index without the short step. The
            // result is the same for non-negative indexes.
            type.BackgroundStyle = (BackStyle)((short)this.ComboBox16.SelectedIndex);
            type.GradientMode = (LinearGradientMode)this.ComboBox17.SelectedIndex;
            type.HotkeyPrefix = (HotkeyPrefix)this.ComboBox19.SelectedIndex;
            // The rotation angle is assigned twice. The second assignment, from NumericUpDown6, is
            // the value that remains.
            type.TextRotationAngle = this.lastIndex;
            type.TextRotationAngle = (double)this.NumericUpDown6.Value;
            // The false flag is passed by every branch except the static text kind (Action8),
            // which passes true.
            ApplyCellType((ICellType)type, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action1) {
            // Check box cell type: captions for the three states, nine state images, and the
            // shared background picture built at the top.
            CheckBoxCellType type2 = ((ct != null) && (ct is CheckBoxCellType)) ? ((CheckBoxCellType)ct) : new CheckBoxCellType();
            type2.Caption = this.TextBox27.Text;
            type2.TextFalse = this.TextBox26.Text;
            type2.TextIndeterminate = this.TextBox25.Text;
            type2.TextTrue = this.TextBox24.Text;
            // The nine images cover False, True and Indeterminate, each in normal, pressed and
            // disabled form. They are written into the Picture object the cell type already holds,
            // not into a new one.
            type2.Picture.FalseDisabled = this.PictureBox19.Image;
            type2.Picture.FalsePressed = this.PictureBox18.Image;
            type2.Picture.False = this.PictureBox20.Image;
            type2.Picture.TrueDisabled = this.PictureBox13.Image;
            type2.Picture.TruePressed = this.PictureBox12.Image;
            type2.Picture.True = this.PictureBox14.Image;
            type2.Picture.IndeterminateDisabled = this.PictureBox16.Image;
            type2.Picture.IndeterminatePressed = this.PictureBox15.Image;
            type2.Picture.Indeterminate = this.PictureBox17.Image;
            // ThreeState turns on the indeterminate state whose text and images are set above.
            type2.ThreeState = this.CheckBox63.Checked;
            type2.TextAlign = (ButtonTextAlign)((short)this.ComboBox61.SelectedIndex);
            type2.HotkeyPrefix = (HotkeyPrefix)this.ComboBox79.SelectedIndex;
            type2.FocusRectangle = (FocusRectangle)((short)this.ComboBox94.SelectedIndex);
            // For every kind except button, picture is the Picture built at the top of the method.
            // Its image may be null if PictureBox1 is empty.
            type2.BackgroundImage = picture;
            ApplyCellType((ICellType)type2, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action2) {
            // Combo box cell type: the items and item data come from multi-line text boxes, one
            // entry per line.
            ComboBoxCellType type3 = ((ct != null) && (ct is ComboBoxCellType)) ? ((ComboBoxCellType)ct) : new ComboBoxCellType();
            // A final empty line, such as the one a trailing newline leaves, is dropped. Lines
            // {"A","B",""} gives Items {"A","B"}, and Lines {""} gives an empty array. Only one
            // trailing empty line is removed. An empty box produces a zero-length array rather
            // than null.
            if (this.TextBox22.Lines != null && this.TextBox22.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox22.Lines.GetValue((int)(this.TextBox22.Lines.Length - 1))).Length == 0) {
                    type3.Items = new string[this.TextBox22.Lines.Length - 1];
                    Array.Copy(this.TextBox22.Lines, (Array)type3.Items, Convert.ToInt32((int)(this.TextBox22.Lines.Length - 1)));
                }
                else {
                    type3.Items = this.TextBox22.Lines;
                }
            }
            else {
                type3.Items = new string[0];
            }
            // ItemData is trimmed the same way as Items but independently, so the two arrays can
            // differ in length if the boxes hold different line counts.
            if (this.TextBox21.Lines != null && this.TextBox21.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox21.Lines.GetValue((int)(this.TextBox21.Lines.Length - 1))).Length == 0) {
                    type3.ItemData = new string[this.TextBox21.Lines.Length - 1];
                    Array.Copy(this.TextBox21.Lines, (Array)type3.ItemData, Convert.ToInt32((int)(this.TextBox21.Lines.Length - 1)));
                }
                else {
                    type3.ItemData = this.TextBox21.Lines;
                }
            }
            else {
                type3.ItemData = new string[0];
            }
            type3.Editable = this.CheckBox57.Checked;
            // The (int) casts drop any fraction of the spinner values.
            type3.ListOffset = (int)this.NumericUpDown29.Value;
            type3.ListWidth = (int)this.NumericUpDown28.Value;
            type3.MaxDrop = (int)this.NumericUpDown27.Value;
            type3.MaxLength = (int)this.NumericUpDown26.Value;
            // Only two radio buttons decide each of these settings, so any state other than "left
            // checked" gives the right-hand or other alternative.
            if (this.RadioButton13.Checked) {
                type3.ListAlignment = ListAlignment.Left;
            }
            else {
                type3.ListAlignment = ListAlignment.Right;
            }
            // With three radio buttons, the last alternative (ItemData) also covers the case where
            // neither of the first two is checked.
            if (this.RadioButton16.Checked) {
                type3.EditorValue = EditorValue.String;
            }
            else if (this.RadioButton15.Checked) {
                type3.EditorValue = EditorValue.Index;
            }
            else {
                type3.EditorValue = EditorValue.ItemData;
            }
            // AcceptsArrowKeys comes from the SuperEdit enum through the alias at the top of the
            // file.
            type3.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox50.SelectedIndex;
            type3.AutoSearch = (AutoSearch)((short)this.ComboBox49.SelectedIndex);
            type3.CharacterCasing = (CharacterCasing)this.ComboBox52.SelectedIndex;
            type3.CharacterSet = (ComboCharacterSet)this.ComboBox51.SelectedIndex;
            // ButtonAlign here is set from a radio pair. Other kinds cast it from a combo index.
            if (this.RadioButton18.Checked) {
                type3.ButtonAlign = ButtonAlign.Right;
            }
            else {
                type3.ButtonAlign = ButtonAlign.Left;
            }
            type3.BackgroundImage = picture;
            ApplyCellType((ICellType)type3, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action3) {
            // Currency cell type. The decimal-places setting is applied before the min/max
            // spinners are read, so their text reflects the new precision.
            CurrencyCellType type4 = ((ct != null) && (ct is CurrencyCellType)) ? ((CurrencyCellType)ct) : new CurrencyCellType();
            type4.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox41.SelectedIndex;
            type4.CurrencySymbol = this.TextBox19.Text;
            // A value of -1 on NumericUpDown23 means "leave DecimalPlaces alone". The cell type
            // then keeps its cloned or default precision, and the min/max spinners keep theirs.
            if (this.NumericUpDown23.Value != decimal.MinusOne) {
                this.NumericUpDown25.DecimalPlaces = (int)this.NumericUpDown23.Value;
                this.NumericUpDown24.DecimalPlaces = (int)this.NumericUpDown23.Value;
                type4.DecimalPlaces = (int)this.NumericUpDown23.Value;
            }
            type4.DecimalSeparator = this.TextBox18.Text;
            type4.FixedPoint = this.CheckBox45.Checked;
            type4.LeadingZero = (LeadingZero)this.ComboBox36.SelectedIndex;
            // Maximum must not be less than minimum. On failure the maximum spinner gets focus and
            // the method returns before anything is applied. The DecimalPlaces changes made just
            // above are not undone.
            if (this.NumericUpDown25.Value < this.NumericUpDown24.Value) {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), this.spread.MessageBoxCaption);
                this.NumericUpDown25.Focus();
                return false;
            }
            // The limits are read from the spinners' Text, converted with the current culture, not
            // from Value.
            type4.MaximumValue = Convert.ToDecimal(this.NumericUpDown25.Text);
            type4.MinimumValue = Convert.ToDecimal(this.NumericUpDown24.Text);
            // The combos have one leading entry ahead of the enum values, so index 0 becomes -1
            // and index 3 becomes 2.
            type4.NegativeFormat = (CurrencyNegativeFormat)(this.ComboBox37.SelectedIndex - 1);
            type4.PositiveFormat = (CurrencyPositiveFormat)(this.ComboBox38.SelectedIndex - 1);
            type4.NegativeRed = this.CheckBox42.Checked;
            type4.Separator = this.TextBox17.Text;
            type4.ShowCurrencySymbol = this.CheckBox41.Checked;
            type4.ShowSeparator = this.CheckBox40.Checked;
            type4.SpinButton = this.CheckBox44.Checked;
            // The spin increments are cast from decimal to float, so the precision is reduced.
            type4.SpinDecimalIncrement = (float)this.NumericUpDown22.Value;
            type4.SpinIntegerIncrement = (float)this.NumericUpDown21.Value;
            type4.SpinWrap = this.CheckBox43.Checked;
            type4.StringTrim = (StringTrimming)this.ComboBox42.SelectedIndex;
            type4.TextOrientation = (TextOrientation)((short)this.ComboBox40.SelectedIndex);
            type4.WordWrap = this.CheckBox47.Checked;
            type4.ShrinkToFit = this.CheckBox84.Checked;
            type4.DropDownButton = this.CheckBox46.Checked;
            type4.ButtonAlign = (ButtonAlign)this.ComboBox39.SelectedIndex;
            type4.Static = this.CheckBox48.Checked;
            // isLoading takes the Static check box state. The text-style branches below set it the
            // same way from their own Static box.
            isLoading = Convert.ToBoolean(this.CheckBox48.Checked);
            type4.ReadOnly = this.CheckBox49.Checked;
            // isInitialized likewise takes the ReadOnly check box state. Both fields are
            // overwritten by whichever branch runs last.
            this.isInitialized = Convert.ToBoolean(this.CheckBox49.Checked);
            type4.BackgroundImage = picture;
            // The settings from here down come from dialog fields shared by several branches
            // rather than from controls on this page. They are NullDisplay, OverflowCharacter, the
            // auto-complete settings, the sub-editor flag and the focus position. The second
            // NullDisplay assignment, from TextBox47, is the one that remains.
            type4.NullDisplay = this.formatText;
            type4.OverflowCharacter = separatorChar;
            type4.AutoCompleteMode = this.secondAutoCompleteMode;
            type4.AutoCompleteCustomSource = secondAutoCompleteItems;
            type4.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type4.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            // Each kind has its own styleRule field holding its rotation angle. Currency uses
            // styleRule1.
            type4.TextRotationAngle = this.styleRule1.RotationAngle;
            type4.NullDisplay = this.TextBox47.Text;
            type4.EnableSubEditor = this.showHelpButton;
            type4.FocusPosition = this.focusCursorPosition;
            // The currency type is applied only after every check in this branch has passed.
            ApplyCellType((ICellType)type4, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action4) {
            // Date/time cell type. Calendar choice, name lists and date/time limits are validated
            // together before being applied.
            DateTimeCellType type5 = ((ct != null) && (ct is DateTimeCellType)) ? ((DateTimeCellType)ct) : new DateTimeCellType();
            type5.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox78.SelectedIndex;
            type5.AMString = this.TextBox38.Text;
            type5.PMString = this.TextBox37.Text;
            type5.DateSeparator = this.TextBox40.Text;
            type5.TimeSeparator = this.TextBox39.Text;
            type5.DateTimeFormat = (FarPoint.Win.Spread.CellType.DateTimeFormat)this.ComboBox74.SelectedIndex;
            type5.UserDefinedFormat = this.TextBox32.Text;
            // With IsJapanese the calendar combo has three entries: 0 Japanese, 1 US-English
            // Gregorian, anything else localized Gregorian. Otherwise it has two: 0 US-English
            // Gregorian, anything else localized Gregorian.
            if (IsJapanese) {
                if (this.ComboBox73.SelectedIndex == 0) type5.Calendar = new JapaneseCalendar();
                else if (this.ComboBox73.SelectedIndex == 1) type5.Calendar = new GregorianCalendar(GregorianCalendarTypes.USEnglish);
                else type5.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
            } else {
                if (this.ComboBox73.SelectedIndex == 0) type5.Calendar = new GregorianCalendar(GregorianCalendarTypes.USEnglish);
                else type5.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
            }

            // A name box with no lines sets the list to null rather than to an empty array.
            // TextBox.Lines never returns null, so no null check is made here.
            if (this.TextBox33.Lines.Length != 0) {
                type5.DayNames = this.TextBox33.Lines;
            }
            else {
                type5.DayNames = null;
            }
            if (this.TextBox34.Lines.Length != 0) {
                type5.MonthNames = this.TextBox34.Lines;
            }
            else {
                type5.MonthNames = null;
            }
            if (this.TextBox35.Lines.Length != 0) {
                type5.ShortDayNames = this.TextBox35.Lines;
            }
            else {
                type5.ShortDayNames = null;
            }
            if (this.TextBox36.Lines.Length != 0) {
                type5.ShortMonthNames = this.TextBox36.Lines;
            }
            else {
                type5.ShortMonthNames = null;
            }
            // The date limits are read from cell (0,0) of the two helper spreads.
            // Convert.ToDateTime on a null cell value gives DateTime.MinValue.
            type5.MaximumDate = Convert.ToDateTime(this.RalraNo2.ActiveSheet.Cells[0, 0].Value);
            // Only the time-of-day part of each picker is used. The date parts come from the
            // helper spreads.
            type5.MaximumTime = this.DateTimePicker2.Value.TimeOfDay;
            type5.MinimumDate = Convert.ToDateTime(this.RalraNo1.ActiveSheet.Cells[0, 0].Value);
            // The maximum date and maximum time are merged into one DateTime so the limits can be
            // compared as full instants. For example, with the same day on both sides, a maximum
            // time of 08:00 and a minimum time of 09:00 make time less than time2 and fail the
            // check.
            DateTime time = new DateTime(Convert.ToInt32(type5.MaximumDate.Year), Convert.ToInt32(type5.MaximumDate.Month), Convert.ToInt32(type5.MaximumDate.Day), Convert.ToInt32(type5.MaximumTime.Hours), Convert.ToInt32(type5.MaximumTime.Minutes), Convert.ToInt32(type5.MaximumTime.Seconds), type5.MaximumTime.Milliseconds);
            // MinimumTime is set from the picker first, so this check uses the chosen value.
            type5.MinimumTime = this.DateTimePicker1.Value.TimeOfDay;
            DateTime time2 = new DateTime(Convert.ToInt32(type5.MinimumDate.Year), Convert.ToInt32(type5.MinimumDate.Month), Convert.ToInt32(type5.MinimumDate.Day), Convert.ToInt32(type5.MinimumTime.Hours), Convert.ToInt32(type5.MinimumTime.Minutes), Convert.ToInt32(type5.MinimumTime.Seconds), type5.MinimumTime.Milliseconds);
            // On failure, focus goes to the maximum-date spread and nothing is applied.
            if (time < time2) {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), this.spread.MessageBoxCaption);
                this.RalraNo2.Focus();
                return false;
            }
            // After validation, a minimum date earlier than the Japanese calendar supports is
            // raised to that calendar's MinSupportedDateTime. Gregorian calendars are left as
            // chosen.
            if ((type5.Calendar is JapaneseCalendar) && (type5.MinimumDate < type5.Calendar.MinSupportedDateTime)) {
                type5.MinimumDate = type5.Calendar.MinSupportedDateTime;
            }
            type5.SpinButton = this.CheckBox73.Checked;
            type5.SimpleEdit = this.CheckBox80.Checked;
            type5.StringTrim = (StringTrimming)this.ComboBox77.SelectedIndex;
            type5.TextOrientation = (TextOrientation)((short)this.ComboBox76.SelectedIndex);
            type5.WordWrap = this.CheckBox74.Checked;
            type5.ShrinkToFit = this.CheckBox81.Checked;
            type5.DropDownButton = this.CheckBox72.Checked;
            type5.ButtonAlign = (ButtonAlign)this.ComboBox75.SelectedIndex;
            // As in the other editor-value groups, the last choice (DateSerial) also covers
            // neither of the first two radio buttons being checked.
            if (this.RadioButton30.Checked) {
                type5.EditorValue = DateTimeEditorValue.String;
            }
            else if (this.RadioButton29.Checked) {
                type5.EditorValue = DateTimeEditorValue.DateTime;
            }
            else {
                type5.EditorValue = DateTimeEditorValue.DateSerial;
            }
            type5.Static = this.CheckBox70.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox70.Checked);
            // ReadOnly for this kind comes from EnableCheckBox, and isInitialized copies it.
            type5.ReadOnly = this.EnableCheckBox.Checked;
            this.isInitialized = Convert.ToBoolean(this.EnableCheckBox.Checked);
            type5.BackgroundImage = picture;
            // The header style and dock settings for the drop-down calendar are enum casts from
            // combo indexes, so the combo item order must match each enum.
            type5.CalendarSingleLineHeader = (SingleLineHeader)((short)this.ComboBox91.SelectedIndex);
            type5.CalendarYearHeaderStyle = (HeaderStyle)((short)this.ComboBox87.SelectedIndex);
            type5.CalendarMonthHeaderStyle = (HeaderStyle)((short)this.ComboBox86.SelectedIndex);
            type5.CalendarYearHeaderDock = (HeaderDock)((short)this.ComboBox88.SelectedIndex);
            type5.CalendarMonthHeaderDock = (HeaderDock)((short)this.ComboBox89.SelectedIndex);
            type5.CalendarWeekdayHeaderDock = (WeekdayDock)((short)this.ComboBox90.SelectedIndex);
            type5.CalendarMonthHeaderHeight = (int)this.NumericUpDown46.Value;
            type5.CalendarYearHeaderHeight = (int)this.NumericUpDown47.Value;
            type5.CalendarWeekdayHeaderHeight = (int)this.NumericUpDown48.Value;
            type5.CalendarShowSurroundingDays = this.CheckBox79.Checked;
            // These calendar colors use the opposite test from the Label.Tag convention. Non-empty
            // label text means Color.Empty, and empty text means the label's BackColor.
            if (this.Label255.Text != "") {
                type5.CalendarDayBackColor = Color.Empty;
            }
            else {
                type5.CalendarDayBackColor = this.Label255.BackColor;
            }
            if (this.Label253.Text != "") {
                type5.CalendarDayForeColor = Color.Empty;
            }
            else {
                type5.CalendarDayForeColor = this.Label253.BackColor;
            }
            if (this.Label263.Text != "") {
                type5.CalendarWeekdayBackColor = Color.Empty;
            }
            else {
                type5.CalendarWeekdayBackColor = this.Label263.BackColor;
            }
            if (this.Label261.Text != "") {
                type5.CalendarWeekdayForeColor = Color.Empty;
            }
            else {
                type5.CalendarWeekdayForeColor = this.Label261.BackColor;
            }
            if (this.Label251.Text != "") {
                type5.CalendarMonthBackColor = Color.Empty;
            }
            else {
                type5.CalendarMonthBackColor = this.Label251.BackColor;
            }
            if (this.Label249.Text != "") {
                type5.CalendarMonthForeColor = Color.Empty;
            }
            else {
                type5.CalendarMonthForeColor = this.Label249.BackColor;
            }
            if (this.Label259.Text != "") {
                type5.CalendarYearBackColor = Color.Empty;
            }
            else {
                type5.CalendarYearBackColor = this.Label259.BackColor;
            }
            if (this.Label257.Text != "") {
                type5.CalendarYearForeColor = Color.Empty;
            }
            else {
                type5.CalendarYearForeColor = this.Label257.BackColor;
            }
            if (this.Label265.Text != "") {
                type5.CalendarSurroundingDaysColor = Color.Empty;
            }
            else {
                type5.CalendarSurroundingDaysColor = this.Label265.BackColor;
            }
            // A font picker that reports no change hands back its OriginalFont, so an untouched
            // picker keeps the font it was loaded with.
            if (this.primaryFontPicker.IsDirty()) {
                type5.CalendarDayFont = this.primaryFontPicker.SelectedFont;
            }
            else {
                type5.CalendarDayFont = this.primaryFontPicker.OriginalFont;
            }
            if (this.secondaryFontPicker.IsDirty()) {
                type5.CalendarWeekdayFont = this.secondaryFontPicker.SelectedFont;
            }
            else {
                type5.CalendarWeekdayFont = this.secondaryFontPicker.OriginalFont;
            }
            if (this.tertiaryFontPicker.IsDirty()) {
                type5.CalendarMonthFont = this.tertiaryFontPicker.SelectedFont;
            }
            else {
                type5.CalendarMonthFont = this.tertiaryFontPicker.OriginalFont;
            }
            if (this.quaternaryFontPicker.IsDirty()) {
                type5.CalendarYearFont = this.quaternaryFontPicker.SelectedFont;
            }
            else {
                type5.CalendarYearFont = this.quaternaryFontPicker.OriginalFont;
            }
            // As in the currency branch, NullDisplay is set twice, and the value from TextBox44 is
            // the one that remains.
            type5.NullDisplay = this.formatText;
            type5.AutoCompleteMode = this.secondAutoCompleteMode;
            type5.AutoCompleteCustomSource = secondAutoCompleteItems;
            type5.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type5.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type5.TextRotationAngle = this.styleRule2.RotationAngle;
            type5.NullDisplay = this.TextBox44.Text;
            type5.EnableSubEditor = this.showHelpButton;
            type5.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type5, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action5) {
            // General cell type: formatting comes from a format string plus DateTimeFormatInfo and
            // NumberFormatInfo objects edited in two property grids.
            GeneralCellType type6 = ((ct != null) && (ct is GeneralCellType)) ? ((GeneralCellType)ct) : new GeneralCellType();
            type6.TextOrientation = (TextOrientation)((short)this.ComboBox44.SelectedIndex);
            type6.StringTrim = (StringTrimming)this.ComboBox46.SelectedIndex;
            type6.FormatString = this.TextBox20.Text;
            type6.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox47.SelectedIndex;
            // The property grids' SelectedObject is cast straight to the format-info types. The
            // cast throws if a grid holds any other kind of object.
            type6.DateTimeFormat = (DateTimeFormatInfo)this.PropertyGrid1.SelectedObject;
            type6.NegativeRed = this.CheckBox54.Checked;
            type6.IsDateFormat = this.CheckBox53.Checked;
            type6.NumberFormat = (NumberFormatInfo)this.PropertyGrid2.SelectedObject;
            type6.WordWrap = this.CheckBox50.Checked;
            type6.ShrinkToFit = this.CheckBox82.Checked;
            type6.DropDownButton = this.CheckBox51.Checked;
            type6.Multiline = this.CheckBox52.Checked;
            type6.ButtonAlign = (ButtonAlign)this.ComboBox45.SelectedIndex;
            type6.Static = this.CheckBox55.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox55.Checked);
            type6.ReadOnly = this.CheckBox56.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox56.Checked);
            type6.BackgroundImage = picture;
            type6.NullDisplay = this.formatText;
            type6.AutoCompleteMode = this.secondAutoCompleteMode;
            type6.AutoCompleteCustomSource = secondAutoCompleteItems;
            type6.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type6.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type6.TextRotationAngle = this.styleRule8.RotationAngle;
            type6.NullDisplay = this.TextBox45.Text;
            type6.EnableSubEditor = this.showHelpButton;
            type6.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type6, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action6) {
            // Hyperlink cell type: the display text, and link arrays with one entry per link held
            // by hyperlinkEditor.
            HyperLinkCellType type7 = ((ct != null) && (ct is HyperLinkCellType)) ? ((HyperLinkCellType)ct) : new HyperLinkCellType();
            // str is the text the link areas are checked against. It is TextBox4's text when
            // present, otherwise the first link's target, otherwise empty.
            string str = "";
            if (this.TextBox4.Text.Length > 0) {
                str = Convert.ToString(this.TextBox4.Text);
            }
            else {
                if ((this.hyperlinkEditor.Links != null) && (this.hyperlinkEditor.Links.Length != 0)) {
                    if (this.hyperlinkEditor.Links[0].Link != null) {
                        str = Convert.ToString(this.hyperlinkEditor.Links[0].Link);
                    }
                }
            }
            // The link count, 0 when hyperlinkEditor.Links is null. With 0 links the cloned type's
            // link arrays are left as they were.
            int index = Convert.ToInt32((this.hyperlinkEditor.Links == null) ? 0 : this.hyperlinkEditor.Links.Length);

            if (index > 0) {
                type7.Links      = new string[index];
                type7.LinkAreas  = new System.Windows.Forms.LinkArea[index];
                type7.LinkToolTips = new string[index];

                for (int i = 0; i <= (index - 1); i++) {
                    // A link area is rejected if its length or start is negative, if it has a
                    // positive length while str is empty, or if it runs past the end of str. For
                    // str "Click here" (10 characters), start 6 with length 4 ends at 10 and
                    // passes. Length 5 would end at 11 and fail.
                    if ((((this.hyperlinkEditor.Links[i].LinkArea.Length < 0) || (this.hyperlinkEditor.Links[i].LinkArea.Start < 0)) || ((this.hyperlinkEditor.Links[i].LinkArea.Length > 0) && (str.Length == 0))) || ((this.hyperlinkEditor.Links[i].LinkArea.Start > str.Length) || ((this.hyperlinkEditor.Links[i].LinkArea.Start + this.hyperlinkEditor.Links[i].LinkArea.Length) > str.Length))) {
                        MessageBox.Show(Resources.GetString("LinkAreaError"), this.spread.MessageBoxCaption);
                        // Focus moves to the control named "pgHyper1", searched for through
                        // GeneralPage's child controls. Arrays already partly filled in type7 are
                        // dropped with it, because the method returns before applying.
                        this.GeneralPage.Controls.Find("pgHyper1", true)[0].Focus();
                        return false;
                    }
                    // The three arrays are filled in step, so index i in Links, LinkAreas and
                    // LinkToolTips all describe the same link. If one copy fails, that slot keeps
                    // its default.
                    if (this.hyperlinkEditor.Links != null) {
                        try {
                            type7.Links[i] = this.hyperlinkEditor.Links[i].Link;
                        }
                        catch {
                        }
                        try {
                            type7.LinkAreas[i] = this.hyperlinkEditor.Links[i].LinkArea;
                        }
                        catch {
                        }
                        try {
                            type7.LinkToolTips[i] = this.hyperlinkEditor.Links[i].LinkToolTip;
                        }
                        catch {
                        }
                    }
                }
            }
            // An empty text box gives a null Text rather than an empty string.
            if (this.TextBox4.Text != string.Empty) {
                type7.Text = this.TextBox4.Text;
            }
            else {
                type7.Text = null;
            }
            // The link and visited-link colors follow the Label.Tag color convention.
            if (this.Label27.Text.Length == 0) {
                type7.LinkColor = this.Label27.BackColor;
            }
            else {
                type7.LinkColor = (Color)this.Label27.Tag;
            }
            if (this.Label26.Text.Length == 0) {
                type7.VisitedLinkColor = this.Label26.BackColor;
            }
            else {
                type7.VisitedLinkColor = (Color)this.Label26.Tag;
            }
            type7.BackgroundImage = picture;
            type7.StringTrim = (StringTrimming)this.ComboBox93.SelectedIndex;
            ApplyCellType((ICellType)type7, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action7) {
            // Image cell type: only the rendering settings are set on the type. The image from
            // PictureBox2 goes into the selected cells as their value.
            ImageCellType type8 = ((ct != null) && (ct is ImageCellType)) ? ((ImageCellType)ct) : new ImageCellType();
            type8.Style = picture.Style;
            type8.TransparencyColor = picture.TransparencyColor;
            type8.TransparencyTolerance = picture.TransparencyTolerance;
            ApplyCellType((ICellType)type8, false);
            // ApplyValueToSelection runs after the cell type is applied, so the new type is in
            // place when the value arrives.
            ApplyValueToSelection(picture.Image);
        }
        else if (ActiveCellTypeKind == ToolAction.Action8) {
            // Always a new TextCellType, never a clone, so settings from the previous cell type do
            // not carry over for this kind.
            TextCellType type9 = new TextCellType();
            type9.Multiline = this.CheckBox8.Checked;
            type9.WordWrap = this.CheckBox9.Checked;
            type9.TextOrientation = (TextOrientation)((short)this.ComboBox8.SelectedIndex);
            type9.StringTrim = (StringTrimming)this.ComboBox9.SelectedIndex;
            // Static and ReadOnly are always true for this kind, whatever the check boxes on other
            // pages say.
            type9.Static = true;
            type9.ReadOnly = true;
            type9.TextRotationAngle = (double)this.NumericUpDown4.Value;
            type9.BackgroundImage = picture;
            type9.NullDisplay = this.TextBox50.Text;
            type9.EnableSubEditor = this.showHelpButton;
            type9.FocusPosition = this.focusCursorPosition;
            // This is the only branch that passes true to the ApplyCellType overload.
            ApplyCellType((ICellType)type9, true);
            // TextBox5's text becomes the value of the selected cells once the type is applied.
            ApplyValueToSelection(this.TextBox5.Text);
        }
        else if (ActiveCellTypeKind == ToolAction.Action19) {
            // List box cell type: items and item data use the same trailing-empty-line trimming as
            // the combo box.
            ListBoxCellType type10 = ((ct != null) && (ct is ListBoxCellType)) ? ((ListBoxCellType)ct) : new ListBoxCellType();

            if (this.TextBox42.Lines != null && this.TextBox42.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox42.Lines.GetValue((int)(this.TextBox42.Lines.Length - 1))).Length == 0) {
                    type10.Items = new string[this.TextBox42.Lines.Length - 1];
                    Array.Copy(this.TextBox42.Lines, (Array)type10.Items, Convert.ToInt32((int)(this.TextBox42.Lines.Length - 1)));
                }
                else {
                    type10.Items = this.TextBox42.Lines;
                }
            }
            else {
                type10.Items = new string[0];
            }

            if (this.TextBox41.Lines != null && this.TextBox41.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox41.Lines.GetValue((int)(this.TextBox41.Lines.Length - 1))).Length == 0) {
                    type10.ItemData = new string[this.TextBox41.Lines.Length - 1];
                    Array.Copy(this.TextBox41.Lines, (Array)type10.ItemData, Convert.ToInt32((int)(this.TextBox41.Lines.Length - 1)));
                }
                else {
                    type10.ItemData = this.TextBox41.Lines;
                }
            }
            else {
                type10.ItemData = new string[0];
            }

            if (this.RadioButton33.Checked) {
                type10.EditorValue = EditorValue.String;
            }
            else if (this.RadioButton32.Checked) {
                type10.EditorValue = EditorValue.Index;
            }
            else {
                type10.EditorValue = EditorValue.ItemData;
            }

            // ItemHeight parses the spinner's Text as an integer, where the other branches read
            // Value.
            type10.ItemHeight = int.Parse(Convert.ToString(this.NumericUpDown44.Text));
            type10.SelectionMode = (System.Windows.Forms.SelectionMode)this.ComboBox92.SelectedIndex;
            ApplyCellType((ICellType)type10, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action9) {
            // Mask cell type: the mask, the placeholder character and optional custom mask
            // characters.
            MaskCellType type11 = ((ct != null) && (ct is MaskCellType)) ? ((MaskCellType)ct) : new MaskCellType();
            type11.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox66.SelectedIndex;
            type11.Mask = this.TextBox30.Text;
            // MaskChar takes only the first character of TextBox31.
            type11.MaskChar = this.TextBox31.Text[0];
            type11.StringTrim = (StringTrimming)this.ComboBox65.SelectedIndex;
            type11.TextOrientation = (TextOrientation)((short)this.ComboBox63.SelectedIndex);
            type11.WordWrap = this.AlignCheck.Checked;
            type11.ShrinkToFit = this.AlignOption.Checked;
            type11.DropDownButton = this.CheckBox66.Checked;
            type11.ButtonAlign = (ButtonAlign)this.ComboBox64.SelectedIndex;
            type11.Static = this.CheckBox67.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox67.Checked);
            type11.ReadOnly = this.CheckBox68.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox68.Checked);
            // Custom mask characters are taken from the first ten rows only when the helper sheet
            // holds any data. The array always has ten entries, so rows that are not filled
            // give empty strings.
            int num3 = Convert.ToInt32(this.SheetView5.GetLastNonEmptyRow(NonEmptyItemFlag.Data));
            if (num3 >= 0) {
                this.choices = new string[10];
                int num7 = 0;
                while (num7 <= 9) {
                    this.choices[num7] = Convert.ToString(this.SheetView5.Cells[num7, 0].Text);
                    num7++;
                }
            }
            // choices is a field. When the helper sheet is empty it is not refreshed, so a set
            // built on an earlier call is applied again. While it is still null,
            // CustomMaskCharacters keeps the cloned or default value.
            if (this.choices != null) {
                type11.CustomMaskCharacters = this.choices;
            }
            type11.BackgroundImage = picture;
            type11.NullDisplay = this.formatText;
            type11.AutoCompleteMode = this.secondAutoCompleteMode;
            type11.AutoCompleteCustomSource = secondAutoCompleteItems;
            type11.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type11.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type11.TextRotationAngle = this.styleRule5.RotationAngle;
            type11.NullDisplay = this.TextBox51.Text;
            type11.EnableSubEditor = this.showHelpButton;
            type11.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type11, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action20) {
            // Multi-column combo: size and column settings come from named spinners and combos.
            MultiColumnComboBoxCellType type12 = (ct != null) && (ct is MultiColumnComboBoxCellType) ? ((MultiColumnComboBoxCellType)ct) : new MultiColumnComboBoxCellType();
            type12.ListOffset = (int)this.ListOffsetNumeric.Value;
            type12.ListWidth = (int)this.ListWidthNumeric.Value;
            type12.DataColumn = (int)this.DataColumnNumeric.Value;
            type12.MaxDrop = (int)this.MaxDropNumeric.Value;

            // Two radio pairs set ListAlignment and ButtonAlign. For ButtonAlign, the checked
            // state of ButtonAlignRightRadio maps to Left and any other state to Right.
            if (this.ListAlignLeftRadio.Checked) {
                type12.ListAlignment = ListAlignment.Left;
            }
            else {
                type12.ListAlignment = ListAlignment.Right;
            }
            if (this.ButtonAlignRightRadio.Checked) {
                type12.ButtonAlign = ButtonAlign.Left;
            }
            else {
                type12.ButtonAlign = ButtonAlign.Right;
            }
            type12.AcceptsArrowKeys = (AcceptsArrowKeys)this.AcceptsArrowKeysCombo.SelectedIndex;
            type12.AutoSearch = (AutoSearch)((short)this.AutoSearchCombo.SelectedIndex);
            type12.StringTrim = (StringTrimming)this.ComboBox80.SelectedIndex;
            type12.ColumnEdit = (int)this.ColumnEditNumeric.Value;
            type12.BackgroundImage = picture;
            type12.Editable = this.CheckBox75.Checked;
            // These six properties are copied from currentCellType itself, not from dialog
            // controls. They therefore keep their existing values, and stay at their defaults when
            // the current type is a different class.
            if ((this.currentCellType != null) && (this.currentCellType is MultiColumnComboBoxCellType)) {
                MultiColumnComboBoxCellType type13 = (MultiColumnComboBoxCellType)this.currentCellType;
                type12.ColumnEditName = type13.ColumnEditName;
                type12.DataColumnName = type13.DataColumnName;
                type12.ListBorderStyle = type13.ListBorderStyle;
                type12.ListResizeColumns = type13.ListResizeColumns;
                type12.ShowColumnHeaders = type13.ShowColumnHeaders;
                type12.ShowGridLines = type13.ShowGridLines;
            }
            ApplyCellType((ICellType)type12, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action10) {
            // Multi-option (radio group) cell type: the items come from text boxes trimmed like
            // the combo box, plus the orientation and two pairs of state images.
            MultiOptionCellType type14 = ((ct != null) && (ct is MultiOptionCellType)) ? ((MultiOptionCellType)ct) : new MultiOptionCellType();
            type14.TextAlign = (ButtonTextAlign)((short)this.ComboBox62.SelectedIndex);
            if (this.TextBox29.Lines != null && this.TextBox29.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox29.Lines.GetValue((int)(this.TextBox29.Lines.Length - 1))).Length == 0) {
                    type14.Items = new string[this.TextBox29.Lines.Length - 1];
                    Array.Copy(this.TextBox29.Lines, (Array)type14.Items, Convert.ToInt32((int)(this.TextBox29.Lines.Length - 1)));
                }
                else {
                    type14.Items = this.TextBox29.Lines;
                }
            }
            else {
                type14.Items = new string[0];
            }
            if (this.TextBox28.Lines != null && this.TextBox28.Lines.Length != 0) {
                if (Convert.ToString(this.TextBox28.Lines.GetValue((int)(this.TextBox28.Lines.Length - 1))).Length == 0) {
                    type14.ItemData = new string[this.TextBox28.Lines.Length - 1];
                    Array.Copy(this.TextBox28.Lines, (Array)type14.ItemData, Convert.ToInt32((int)(this.TextBox28.Lines.Length - 1)));
                }
                else {
                    type14.ItemData = this.TextBox28.Lines;
                }
            }
            else {
                type14.ItemData = new string[0];
            }
            // A checked RadioButton23 gives vertical layout. Any other state gives horizontal.
            if (this.RadioButton23.Checked) {
                type14.Orientation = RadioOrientation.Vertical;
            }
            else {
                type14.Orientation = RadioOrientation.Horizontal;
            }
            type14.UseMnemonic = this.CheckBox64.Checked;
            // Only the False and True images, each in normal and pressed form, are set for this
            // kind.
            type14.Picture.False = this.PictureBox9.Image;
            type14.Picture.FalsePressed = this.PictureBox8.Image;
            type14.Picture.True = this.PictureBox7.Image;
            type14.Picture.TruePressed = this.PictureBox6.Image;
            if (this.RadioButton21.Checked) {
                type14.EditorValue = EditorValue.String;
            }
            else if (this.RadioButton20.Checked) {
                type14.EditorValue = EditorValue.Index;
            }
            else {
                type14.EditorValue = EditorValue.ItemData;
            }
            type14.BackgroundImage = picture;
            ApplyCellType((ICellType)type14, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action11) {
            // Number cell type, following the same decimal-places and min/max order as the
            // currency branch.
            NumberCellType type15 = ((ct != null) && (ct is NumberCellType)) ? ((NumberCellType)ct) : new NumberCellType();
            type15.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox34.SelectedIndex;
            // -1 on NumericUpDown16 again means "keep DecimalPlaces". Otherwise the maximum
            // spinner (18) and minimum spinner (17) are set to the same precision before their
            // text is read.
            if (this.NumericUpDown16.Value != decimal.MinusOne) {
                this.NumericUpDown18.DecimalPlaces = (int)this.NumericUpDown16.Value;
                this.NumericUpDown17.DecimalPlaces = (int)this.NumericUpDown16.Value;
                type15.DecimalPlaces = (int)this.NumericUpDown16.Value;
            }
            type15.DecimalSeparator = this.TextBox16.Text;
            type15.FixedPoint = this.CheckBox31.Checked;
            type15.LeadingZero = (LeadingZero)this.ComboBox30.SelectedIndex;
            // If the maximum is less than the minimum, the maximum spinner gets focus and nothing
            // is applied.
            if (this.NumericUpDown18.Value < this.NumericUpDown17.Value) {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), this.spread.MessageBoxCaption);
                this.NumericUpDown18.Focus();
                return false;
            }
            type15.ShrinkToFit = this.CheckBox85.Checked;
            // double.Parse reads the spinner text with the current culture, so it expects the
            // digit grouping and decimal symbol that the spinner shows.
            type15.MaximumValue = double.Parse(Convert.ToString(this.NumericUpDown18.Text));
            type15.MinimumValue = double.Parse(Convert.ToString(this.NumericUpDown17.Text));
            // The leading combo entry maps to -1 here as well, so index 0 becomes -1 and index 1
            // becomes 0.
            type15.NegativeFormat = (NegativeFormat)(this.ComboBox31.SelectedIndex - 1);
            type15.NegativeRed = this.CheckBox32.Checked;
            type15.Separator = this.TextBox15.Text;
            type15.ShowSeparator = this.CheckBox35.Checked;
            type15.SpinButton = this.CheckBox34.Checked;
            type15.SpinWrap = this.CheckBox33.Checked;
            // The spin increments go through the decimal's string form and back to float, so they
            // follow the current culture on both sides.
            type15.SpinDecimalIncrement = float.Parse(Convert.ToString(this.NumericUpDown20.Value.ToString()));
            type15.SpinIntegerIncrement = float.Parse(Convert.ToString(this.NumericUpDown19.Value.ToString()));
            type15.StringTrim = (StringTrimming)this.ComboBox35.SelectedIndex;
            type15.TextOrientation = (TextOrientation)((short)this.ComboBox33.SelectedIndex);
            type15.WordWrap = this.CheckBox37.Checked;
            type15.DropDownButton = this.CheckBox36.Checked;
            type15.ButtonAlign = (ButtonAlign)this.ComboBox32.SelectedIndex;
            type15.Static = this.CheckBox38.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox38.Checked);
            type15.ReadOnly = this.CheckBox39.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox39.Checked);
            type15.BackgroundImage = picture;
            type15.NullDisplay = this.formatText;
            type15.OverflowCharacter = separatorChar;
            type15.AutoCompleteMode = this.secondAutoCompleteMode;
            type15.AutoCompleteCustomSource = secondAutoCompleteItems;
            type15.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type15.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type15.TextRotationAngle = this.styleRule4.RotationAngle;
            // The fraction settings come from their own check boxes, text box and spinner. The
            // denominator precision combo is cast directly to its enum.
            type15.FractionMode = this.CheckBox78.Checked;
            type15.FractionRenderOnly = this.CheckBox77.Checked;
            type15.FractionConvertWholeNumbers = this.CheckBox76.Checked;
            type15.FractionCustomFormat = this.TextBox43.Text;
            type15.FractionDenominatorDigits = (int)this.NumericUpDown45.Value;
            type15.FractionDenominatorPrecision = (FractionDenominatorPrecision)this.ComboBox85.SelectedIndex;
            type15.NullDisplay = this.TextBox48.Text;
            type15.EnableSubEditor = this.showHelpButton;
            type15.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type15, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action12) {
            // Percent cell type. Here NumericUpDown12 is the maximum and NumericUpDown13 the
            // minimum.
            PercentCellType type16 = (ct != null) && (ct is PercentCellType) ? ((PercentCellType)ct) : new PercentCellType();
            type16.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox28.SelectedIndex;
            if (this.NumericUpDown11.Value != decimal.MinusOne) {
                this.NumericUpDown12.DecimalPlaces = (int)this.NumericUpDown11.Value;
                this.NumericUpDown13.DecimalPlaces = (int)this.NumericUpDown11.Value;
                type16.DecimalPlaces = (int)this.NumericUpDown11.Value;
            }
            type16.DecimalSeparator = this.TextBox13.Text;
            type16.PercentSign = this.TextBox14.Text;
            type16.FixedPoint = this.CheckBox22.Checked;
            type16.LeadingZero = (LeadingZero)this.ComboBox23.SelectedIndex;
            // Maximum less than minimum shows the message, focuses the maximum spinner and returns
            // false before applying.
            if (this.NumericUpDown12.Value < this.NumericUpDown13.Value) {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), this.spread.MessageBoxCaption);
                this.NumericUpDown12.Focus();
                return false;
            }
            type16.MaximumValue = double.Parse(Convert.ToString(this.NumericUpDown12.Text));
            type16.MinimumValue = double.Parse(Convert.ToString(this.NumericUpDown13.Text));
            // Both format combos use the same one-entry offset: index 0 becomes -1.
            type16.NegativeFormat = (PercentNegativeFormat)(this.ComboBox24.SelectedIndex - 1);
            type16.NegativeRed = this.CheckBox23.Checked;
            type16.PositiveFormat = (PercentPositiveFormat)(this.ComboBox25.SelectedIndex - 1);
            type16.Separator = this.TextBox12.Text;
            type16.ShowSeparator = this.CheckBox26.Checked;
            type16.SpinButton = this.CheckBox25.Checked;
            type16.SpinDecimalIncrement = (float)this.NumericUpDown15.Value;
            type16.SpinIntegerIncrement = (float)this.NumericUpDown14.Value;
            type16.SpinWrap = this.CheckBox24.Checked;
            type16.StringTrim = (StringTrimming)this.ComboBox29.SelectedIndex;
            type16.TextOrientation = (TextOrientation)((short)this.ComboBox27.SelectedIndex);
            type16.WordWrap = this.CheckBox28.Checked;
            type16.ShrinkToFit = this.CheckBox87.Checked;
            type16.DropDownButton = this.CheckBox27.Checked;
            type16.ButtonAlign = (ButtonAlign)this.ComboBox26.SelectedIndex;
            type16.Static = this.CheckBox29.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox29.Checked);
            type16.ReadOnly = this.CheckBox30.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox30.Checked);
            type16.BackgroundImage = picture;
            type16.NullDisplay = this.formatText;
            type16.AutoCompleteMode = this.secondAutoCompleteMode;
            type16.AutoCompleteCustomSource = secondAutoCompleteItems;
            type16.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type16.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type16.TextRotationAngle = this.styleRule6.RotationAngle;
            type16.NullDisplay = this.TextBox52.Text;
            type16.EnableSubEditor = this.showHelpButton;
            type16.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type16, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action13) {
            // Progress cell type. The current value (NumericUpDown8) must lie within Minimum (9)
            // and Maximum (10), and it is applied as the cell value.
            ProgressCellType type17 = ((ct != null) && (ct is ProgressCellType)) ? ((ProgressCellType)ct) : new ProgressCellType();
            type17.Text = this.TextBox11.Text;
            type17.TextStyle = (ProgressTextStyle)((short)this.ComboBox20.SelectedIndex);
            type17.GradientMode = (LinearGradientMode)this.ComboBox21.SelectedIndex;
            // The bar's own picture is a new Picture around PictureBox5's image, separate from the
            // background picture built at the top.
            type17.Picture = new Picture(this.PictureBox5.Image);
            // The check fails if max is below min, or if the value is outside min..max. With min
            // 0, max 100 and value 120, the value exceeds max, so the value spinner gets focus.
            // Focus goes to the maximum spinner only when max is below min.
            if (this.NumericUpDown10.Value < this.NumericUpDown9.Value || this.NumericUpDown8.Value > this.NumericUpDown10.Value || this.NumericUpDown8.Value < this.NumericUpDown9.Value) {
                MessageBox.Show(Resources.GetString("ProgressMinMaxError"), this.spread.MessageBoxCaption);
                if (this.NumericUpDown10.Value < this.NumericUpDown9.Value) {
                    this.NumericUpDown10.Focus();
                }
                else {
                    this.NumericUpDown8.Focus();
                }
                return false;
            }
            // The (int) casts drop any fraction of the limits.
            type17.Maximum = (int)this.NumericUpDown10.Value;
            type17.Minimum = (int)this.NumericUpDown9.Value;
            if (this.Label61.Text.Length == 0) {
                type17.FillColor = this.Label61.BackColor;
            }
            else {
                type17.FillColor = (Color)this.Label61.Tag;
            }
            if (this.Label244.Text.Length == 0) {
                type17.FillColor2 = this.Label244.BackColor;
            }
            else {
                type17.FillColor2 = (Color)this.Label244.Tag;
            }
            if (this.Label59.Text.Length == 0) {
                type17.FillTextColor = this.Label59.BackColor;
            }
            else {
                type17.FillTextColor = (Color)this.Label59.Tag;
            }
            // If none of the four radio buttons is checked, Orientation keeps the cloned or
            // default value.
            if (this.RadioButton8.Checked) {
                type17.Orientation = ProgressOrientation.Data;
            }
            else if (this.RadioButton11.Checked) {
                type17.Orientation = ProgressOrientation.Horizontal;
            }
            else if (this.RadioButton10.Checked) {
                type17.Orientation = ProgressOrientation.Vertical;
            }
            else if (this.RadioButton9.Checked) {
                type17.Orientation = ProgressOrientation.Auto;
            }
            type17.ShowText = this.CheckBox21.Checked;
            type17.Style = (ProgressStyle)((short)this.ComboBox22.SelectedIndex);
            type17.BackgroundImage = picture;
            ApplyCellType((ICellType)type17, false);
            // The value spinner is turned into an int and written to the selected cells after the
            // type is applied.
            ApplyValueToSelection(decimal.ToInt32(Convert.ToDecimal(this.NumericUpDown8.Value)));
        }
        else if (ActiveCellTypeKind == ToolAction.Action14) {
            // Regular-expression cell type: the pattern is taken as typed from TextBox8 and is not
            // checked here.
            RegularExpressionCellType type18 = (ct != null) && (ct is RegularExpressionCellType) ? ((RegularExpressionCellType)ct) : new RegularExpressionCellType();
            type18.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox12.SelectedIndex;
            type18.RegularExpression = this.TextBox8.Text;
            type18.StringTrim = (StringTrimming)this.ComboBox11.SelectedIndex;
            type18.TextOrientation = (TextOrientation)((short)this.ComboBox13.SelectedIndex);
            type18.WordWrap = this.CheckBox14.Checked;
            type18.ShrinkToFit = this.CheckBox88.Checked;
            type18.DropDownButton = this.CheckBox15.Checked;
            type18.ButtonAlign = (ButtonAlign)this.ComboBox14.SelectedIndex;
            type18.Static = this.CheckBox16.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox16.Checked);
            type18.ReadOnly = this.CheckBox17.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox17.Checked);
            type18.BackgroundImage = picture;
            type18.NullDisplay = this.formatText;
            type18.AutoCompleteMode = this.secondAutoCompleteMode;
            type18.AutoCompleteCustomSource = secondAutoCompleteItems;
            type18.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type18.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type18.TextRotationAngle = this.styleRule7.RotationAngle;
            type18.NullDisplay = this.TextBox49.Text;
            type18.EnableSubEditor = this.showHelpButton;
            type18.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type18, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action15) {
            // Rich text cell type: Static and ReadOnly also update isLoading and isInitialized, as
            // in the other editable kinds.
            RichTextCellType type19 = ((ct != null) && (ct is RichTextCellType)) ? ((RichTextCellType)ct) : new RichTextCellType();
            type19.WordWrap = this.CheckBox13.Checked;
            type19.Static = this.CheckBox10.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox10.Checked);
            type19.ReadOnly = this.CheckBox11.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox11.Checked);
            type19.MaxLength = (int)this.NumericUpDown5.Value;
            type19.Multiline = this.CheckBox12.Checked;
            // Indexes 4–6 map to the Forced members of RichTextBoxScrollBars, whose underlying
            // values do not follow on from Both. Indexes 0–3 are cast directly, so index 2 gives
            // Vertical and index 5 gives ForcedVertical.
            if (this.ComboBox10.SelectedIndex == 4) {
                type19.ScrollBars = RichTextBoxScrollBars.ForcedHorizontal;
            }
            else if (this.ComboBox10.SelectedIndex == 5) {
                type19.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            }
            else if (this.ComboBox10.SelectedIndex == 6) {
                type19.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            }
            else {
                type19.ScrollBars = (RichTextBoxScrollBars)this.ComboBox10.SelectedIndex;
            }
            type19.BackgroundImage = picture;
            ApplyCellType((ICellType)type19, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action16) {
            // Slider cell type: the knob and track pictures, colors, sizes and the current value.
            // It uses the same min/value/max check as the progress kind.
            SliderCellType type20 = ((ct != null) && (ct is SliderCellType)) ? ((SliderCellType)ct) : new SliderCellType();
            // NumericUpDown36 is the maximum, 35 the minimum and 34 the value. The value spinner
            // gets focus unless the maximum is below the minimum.
            if ((this.NumericUpDown36.Value < this.NumericUpDown35.Value) || (this.NumericUpDown34.Value > this.NumericUpDown36.Value) || (this.NumericUpDown34.Value < this.NumericUpDown35.Value)) {
                MessageBox.Show(Resources.GetString("SliderMinMaxError"), this.spread.MessageBoxCaption);
                if (this.NumericUpDown36.Value < this.NumericUpDown35.Value) {
                    this.NumericUpDown36.Focus();
                }
                else {
                    this.NumericUpDown34.Focus();
                }
                return false;
            }
            // Knob and track images are written into the Picture objects the slider already holds.
            // Their transparency colors follow the Label.Tag color convention.
            type20.KnobPicture.Image = this.PictureBox10.Image;
            if (this.Label176.Text.Length == 0) {
                type20.KnobPicture.TransparencyColor = this.Label176.BackColor;
            }
            else {
                type20.KnobPicture.TransparencyColor = (Color)this.Label176.Tag;
            }
            type20.KnobPicture.TransparencyTolerance = (int)this.NumericUpDown31.Value;
            type20.KnobPicture.AlignHorz = (HorizontalAlignment)((short)this.ComboBox69.SelectedIndex);
            type20.KnobPicture.AlignVert = (VerticalAlignment)((short)this.ComboBox68.SelectedIndex);
            type20.KnobPicture.Style = (RenderStyle)((short)this.ComboBox67.SelectedIndex);
            type20.TrackPicture.Image = this.PictureBox11.Image;
            if (this.Label183.Text.Length == 0) {
                type20.TrackPicture.TransparencyColor = this.Label183.BackColor;
            }
            else {
                type20.TrackPicture.TransparencyColor = (Color)this.Label183.Tag;
            }
            type20.TrackPicture.AlignHorz = (HorizontalAlignment)((short)this.ComboBox72.SelectedIndex);
            type20.TrackPicture.AlignVert = (VerticalAlignment)((short)this.ComboBox71.SelectedIndex);
            type20.TrackPicture.Style = (RenderStyle)((short)this.ComboBox70.SelectedIndex);
            type20.ChangeOnFocus = this.CheckBox69.Checked;
            if (this.Label186.Text.Length == 0) {
                type20.KnobColor = this.Label186.BackColor;
            }
            else {
                type20.KnobColor = (Color)this.Label186.Tag;
            }
            // Knob width, tick spacing, tick length and track width are capped at 0xff. A spinner
            // value of 300 becomes 255, and smaller values pass through unchanged.
            type20.KnobWidth = Math.Min(Convert.ToInt32(this.NumericUpDown32.Value), 0xff);
            type20.Maximum = (int)this.NumericUpDown36.Value;
            type20.Minimum = (int)this.NumericUpDown35.Value;
            // Data orientation is the fallback when none of the first three radio buttons is
            // checked.
            if (this.RadioButton25.Checked) {
                type20.Orientation = SliderOrientation.Horizontal;
            }
            else if (this.RadioButton26.Checked) {
                type20.Orientation = SliderOrientation.Vertical;
            }
            else if (this.RadioButton27.Checked) {
                type20.Orientation = SliderOrientation.Auto;
            }
            else {
                type20.Orientation = SliderOrientation.Data;
            }
            type20.TickSpacing = Math.Min(Convert.ToInt32(this.NumericUpDown37.Value), 0xff);
            type20.TickLength = Math.Min(Convert.ToInt32(this.NumericUpDown38.Value), 0xff);
            if (this.Label188.Text.Length == 0) {
                type20.TrackColor = this.Label188.BackColor;
            }
            else {
                type20.TrackColor = (Color)this.Label188.Tag;
            }
            type20.TrackWidth = Math.Min(Convert.ToInt32(this.NumericUpDown33.Value), 0xff);
            if (this.Label286.Text.Length == 0) {
                type20.TickColor = this.Label286.BackColor;
            }
            else {
                type20.TickColor = (Color)this.Label286.Tag;
            }
            type20.BackgroundImage = picture;
            // As with progress, the type is applied first and then the slider's value goes to the
            // selected cells.
            ApplyCellType((ICellType)type20, false);
            ApplyValueToSelection(decimal.ToInt32(Convert.ToDecimal(this.NumericUpDown34.Value)));
        }
        else if (ActiveCellTypeKind == ToolAction.Action17) {
            // Editable text cell type: unlike the static text kind, it reuses a matching clone and
            // reads Static and ReadOnly from check boxes.
            TextCellType type21 = ((ct != null) && (ct is TextCellType)) ? ((TextCellType)ct) : new TextCellType();
            type21.AcceptsArrowKeys = (AcceptsArrowKeys)this.ComboBox60.SelectedIndex;
            type21.WordWrap = this.BorderCheck.Checked;
            type21.ShrinkToFit = this.BorderOption.Checked;
            type21.Static = this.CheckBox61.Checked;
            isLoading = Convert.ToBoolean(this.CheckBox61.Checked);
            type21.ReadOnly = this.CheckBox62.Checked;
            this.isInitialized = Convert.ToBoolean(this.CheckBox62.Checked);
            type21.CharacterCasing = (CharacterCasing)this.ComboBox55.SelectedIndex;
            type21.CharacterSet = (CharacterSet)this.ComboBox54.SelectedIndex;
            type21.TextOrientation = (TextOrientation)((short)this.ComboBox57.SelectedIndex);
            type21.HotkeyPrefix = (HotkeyPrefix)this.ComboBox53.SelectedIndex;
            type21.MaxLength = (int)this.NumericUpDown30.Value;
            type21.Multiline = this.CheckBox58.Checked;
            // The first character of TextBox23 becomes the password character. An empty box gives
            // '\0'.
            string text = this.TextBox23.Text;
            type21.PasswordChar = (text.Length == 0) ? '\0' : text[0];
            // ScrollBars is cast from the combo index, so the combo order must follow
            // System.Windows.Forms.ScrollBars.
            type21.ScrollBars = (System.Windows.Forms.ScrollBars)this.ComboBox56.SelectedIndex;
            type21.StringTrim = (StringTrimming)this.ComboBox59.SelectedIndex;
            type21.DropDownButton = this.CheckBox60.Checked;
            type21.ButtonAlign = (ButtonAlign)this.ComboBox58.SelectedIndex;
            type21.NullDisplay = this.formatText;
            type21.AutoCompleteMode = this.secondAutoCompleteMode;
            type21.AutoCompleteCustomSource = secondAutoCompleteItems;
            type21.AutoCompleteSource = this.secondaryAutoCompleteSource;
            type21.AutoFillAutoCompleteCustomSource = this.allowCellTypeChange;
            type21.TextRotationAngle = this.styleRule3.RotationAngle;
            type21.BackgroundImage = picture;
            // The null text for this kind comes from textNullText and replaces the formatText
            // value assigned a few lines above.
            type21.NullDisplay = this.textNullText.Text;
            type21.EnableSubEditor = this.showHelpButton;
            type21.FocusPosition = this.focusCursorPosition;
            ApplyCellType((ICellType)type21, false);
        }
        else if (ActiveCellTypeKind == ToolAction.Action21) {
            // Plugin cell type: PluginSetting.CellType is modified in place, not cloned. Its
            // properties are reached by reflection because its class is not known here.
            try {
                ICellType cellType = PluginSetting.CellType;
                Type type22 = cellType.GetType();
                // GetProperty returns null when the plugin type lacks a property. The call on that
                // null throws, the catch below takes it, nothing is applied, and the method still
                // returns true.
                PropertyInfo property = type22.GetProperty("BackgroundImage");
                property.SetValue(cellType, picture, new object[0]);
                property = type22.GetProperty("Static");
                // isLoading and isInitialized are read back from the plugin's Static and ReadOnly
                // properties, where the other branches take them from check boxes.
                isLoading = Convert.ToBoolean(property.GetValue(cellType, new object[0]));
                property = type22.GetProperty("ReadOnly");
                this.isInitialized = Convert.ToBoolean(property.GetValue(cellType, new object[0]));
                ApplyCellType(cellType, false);
            }
            catch (Exception) {
            }
        }
        // Reached after any branch that did not fail a range check, and also when
        // ActiveCellTypeKind matches none of the kinds above.
        return true;
    }
}
