/*
 * Copies the settings of a Spread cell type object, plus an optional cell value, into the controls
 * of this dialog so that the page for the active cell type kind shows them. The work runs in four
 * stages. First, a numeric value widens the slider and progress value boxes so it fits. Next,
 * settings shared by edit-based types are stored in fields. Then background picture controls are
 * filled. Last, the method branches on ActiveCellTypeKind to fill one page. In most page branches
 * a freshly constructed instance of the matching type supplies the values when ct is null or of
 * another type, so the page shows that type's defaults. ActiveCellTypeKind, IsJapanese, Resources
 * and the flag fields read here must be set before the call.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

internal partial class CellTypeDialog : Form
{
    /// <summary>
    /// Fills the dialog from ct and val. Either argument may be null. A null ct still fills the
    /// page for the active kind, using default values, but it skips the background picture read,
    /// the shared edit-base fields and the checkbox-pair step. The method raises no error of its
    /// own. It can show a Yes/No message box for an over-large progress or slider value, so a
    /// caller may see a modal prompt while loading.
    /// </summary>
    public void LoadCellType(ICellType ct, object val)
    {
        // Holds the background image settings being shown. It is replaced by a new Picture before
        // first use, so every later branch starts from a non-null object.
        Picture picture;
        // The pre-step below runs for every kind, not just slider or progress. This lets those two
        // value boxes already hold a usable range and value before any page is filled.
        if (val != null)
        {
            // Only int, float, double and decimal pass this test. A long, short or numeric string
            // in val skips the whole pre-step and leaves both value boxes as they were.
            if (((val is int) || (val is float)) || ((val is double) || (val is decimal)))
            {
                // Widening Maximum and Minimum to include val comes first, because NumericUpDown
                // throws ArgumentOutOfRangeException when Value is set outside Minimum..Maximum.
                // For example, a box with range 0..100 and val 500 ends with Maximum 500 and
                // Minimum 0.
                this.NumericUpDown34.Maximum = Math.Max(Convert.ToDecimal(this.NumericUpDown34.Maximum), Convert.ToDecimal(val));
                this.NumericUpDown34.Minimum = Math.Min(Convert.ToDecimal(this.NumericUpDown34.Minimum), Convert.ToDecimal(val));
                int sliderParsed = 0;
                // Value is assigned only when the value's text form parses as an int. A double 7.0
                // prints as "7" and is loaded. A double 3.5 prints as "3.5", fails to parse, and
                // leaves the box's previous Value in place even though the range was widened.
                if (int.TryParse(val.ToString(), out sliderParsed))
                {
                    this.NumericUpDown34.Value = Convert.ToDecimal(val);
                }
                // The same widen-then-assign step is repeated for the progress value box, so both
                // pages start from the same incoming value.
                this.NumericUpDown8.Maximum = Math.Max(Convert.ToDecimal(this.NumericUpDown8.Maximum), Convert.ToDecimal(val));
                this.NumericUpDown8.Minimum = Math.Min(Convert.ToDecimal(this.NumericUpDown8.Maximum), Convert.ToDecimal(val));
                // As with the slider box, a fractional value widens the range but does not change
                // Value.
                int progressParsed = 0;
                if (int.TryParse(val.ToString(), out progressParsed))
                {
                    this.NumericUpDown8.Value = Convert.ToDecimal(val);
                }
            }
        }
        // Captures settings common to every EditBaseCellType into form fields rather than
        // controls. Code elsewhere in this class reads those fields, so this must run before that
        // code.
        if (ct is EditBaseCellType)
        {
            // The null display text is kept in formatText, separate from the per-page null display
            // text boxes filled further down.
            this.formatText = Convert.ToString(((EditBaseCellType) ct).NullDisplay);
            if (ct is NumberCellType)
            {
                // Number and currency types each supply an overflow character, and both write the
                // same separatorChar field. Whichever check matches last decides its value, and
                // for other edit types the field keeps its earlier value.
                this.separatorChar = Convert.ToChar(((NumberCellType) ct).OverflowCharacter);
                this.CheckBox85.Checked = ((NumberCellType) ct).ShrinkToFit;
            }
            // Currency types set separatorChar too, but they do not touch CheckBox85. The
            // shrink-to-fit box for currency is filled later on the Action3 page.
            if (ct is CurrencyCellType)
            {
                this.separatorChar = Convert.ToChar(((CurrencyCellType) ct).OverflowCharacter);
            }
            // The three auto-complete settings are kept together so they can be handed back as a
            // set. The custom source is stored by reference, not copied here.
            this.secondaryAutoCompleteSource = ((EditBaseCellType) ct).AutoCompleteSource;
            this.secondAutoCompleteMode = ((EditBaseCellType) ct).AutoCompleteMode;
            this.secondAutoCompleteItems = ((EditBaseCellType) ct).AutoCompleteCustomSource;
            // Convert.ToBoolean accepts the property as returned and stores it in
            // allowCellTypeChange for later use by other members of this class.
            this.allowCellTypeChange = Convert.ToBoolean(((EditBaseCellType) ct).AutoFillAutoCompleteCustomSource);
            // When the orientation is custom rotation, it is set to horizontal and then straight
            // back to custom. This passes the custom value through the property setter once more,
            // and the final value equals the starting one.
            if (((EditBaseCellType) ct).TextOrientation == TextOrientation.TextRotateCustom)
            {
                ((EditBaseCellType) ct).TextOrientation = TextOrientation.TextHorizontal;
                ((EditBaseCellType) ct).TextOrientation = TextOrientation.TextRotateCustom;
            }
            // The sub-editor flag and the focus position are stored in fields in the same way as
            // the settings above.
            this.showHelpButton = Convert.ToBoolean(((EditBaseCellType) ct).EnableSubEditor);
            this.focusCursorPosition = ((EditBaseCellType) ct).FocusPosition;
        }
        // Button cell types are not edit-based, so their rotation angle is captured separately
        // into lastIndex, converted to an int.
        if (ct is ButtonCellType)
        {
            this.lastIndex = Convert.ToInt32(((ButtonCellType) ct).TextRotationAngle);
        }
        // Starting from a new Picture means the image-cell branch below can set transparency,
        // style and image on an object that exists. It also means the null checks that follow only
        // fail when a getter returns null.
        picture = new Picture();
        // Every kind except Action0 and Action7 reads a background picture here. Action7 has its
        // own picture handling below, and Action0 does not read one.
        if ((this.ActiveCellTypeKind != ToolAction.Action0) && (this.ActiveCellTypeKind != ToolAction.Action7))
        {
            if (ct != null)
            {
                // The type checks run in order and the first match wins. A type that is both an
                // EditBaseCellType and one of the later types always takes the EditBaseCellType
                // branch.
                if (ct is EditBaseCellType)
                {
                    picture = ((EditBaseCellType) ct).BackgroundImage;
                }
                else if (ct is HyperLinkCellType)
                {
                    picture = ((HyperLinkCellType) ct).BackgroundImage;
                }
                else if (ct is CheckBoxCellType)
                {
                    picture = ((CheckBoxCellType) ct).BackgroundImage;
                }
                else if (ct is ComboBoxCellType)
                {
                    picture = ((ComboBoxCellType) ct).BackgroundImage;
                }
                else if (ct is MultiColumnComboBoxCellType)
                {
                    picture = ((MultiColumnComboBoxCellType) ct).BackgroundImage;
                }
                else if (ct is MultiOptionCellType)
                {
                    picture = ((MultiOptionCellType) ct).BackgroundImage;
                }
                else if (ct is ProgressCellType)
                {
                    picture = ((ProgressCellType) ct).BackgroundImage;
                }
                else if (ct is RichTextCellType)
                {
                    picture = ((RichTextCellType) ct).BackgroundImage;
                }
                else if (ct is SliderCellType)
                {
                    picture = ((SliderCellType) ct).BackgroundImage;
                }
                else
                {
                    // Any other cell type is probed by reflection for a public BackgroundImage
                    // property. If none exists, picture stays the new empty Picture. If the
                    // property exists but holds a different type, the cast to Picture throws
                    // InvalidCastException.
                    ICellType objectValue = ct;
                    Type type = objectValue.GetType();
                    PropertyInfo info = type.GetProperty("BackgroundImage");
                    if (info != null)
                    {
                        picture = ((Picture) info.GetValue(objectValue, null));
                    }
                }
            }
            // A getter can return null, and every control update below reads members of picture,
            // so this check guards all of them.
            if (picture != null)
            {
                // General cell types also fill the second picture control set (PictureBox2,
                // ComboBox5, Label25, TextBox6, ComboBox7, ComboBox6), which is the set Action7
                // uses. The first set below is then filled for every type, so a general type shows
                // the same picture in both places.
                if (((ct != null) && (ct is GeneralCellType)) && (picture != null))
                {
                    // The general type's BackgroundImage is read again here. Because it was
                    // already assigned above, the result matches what the earlier branch produced.
                    picture = ((GeneralCellType) ct).BackgroundImage;
                    this.PictureBox2.Image = picture.Image;
                    // Enum values are cast straight to item indexes. The combo's item order must
                    // match the enum's numeric order, or the wrong entry is shown or SelectedIndex
                    // throws for an index past the last item.
                    this.ComboBox5.SelectedIndex = (int) picture.Style;
                    // Color labels work as swatches. An empty color shows the localized
                    // "Color_NotSet" text, while a set color clears the text so only the back
                    // color shows. Tag keeps the Color itself so it can be read back without
                    // parsing text.
                    if (picture.TransparencyColor.IsEmpty)
                    {
                        this.Label25.Text = this.Resources.GetString("Color_NotSet");
                    }
                    else
                    {
                        this.Label25.Text = null;
                    }
                    this.Label25.BackColor = picture.TransparencyColor;
                    this.Label25.Tag = picture.TransparencyColor;
                    // The tolerance is shown as text for editing and also kept as the original
                    // number in Tag.
                    this.TextBox6.Text = picture.TransparencyTolerance.ToString();
                    this.TextBox6.Tag = picture.TransparencyTolerance;
                    this.ComboBox7.SelectedIndex = (int) picture.AlignHorz;
                    this.ComboBox6.SelectedIndex = (int) picture.AlignVert;
                }
                // This first picture control set is filled for every type that reaches here,
                // whether or not the general-type block above ran.
                this.PictureBox1.Image = picture.Image;
                // Picture style uses the same enum-to-index mapping as the second set, so
                // ComboBox2 must list styles in enum order as well.
                this.ComboBox2.SelectedIndex = (int) picture.Style;
                if (picture.TransparencyColor.IsEmpty)
                {
                    this.Label24.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label24.Text = null;
                }
                // As with Label25, the label carries the transparency color both as back color and
                // as Tag, whether or not the color is set.
                this.Label24.BackColor = picture.TransparencyColor;
                this.Label24.Tag = picture.TransparencyColor;
                this.TextBox7.Text = picture.TransparencyTolerance.ToString();
                this.TextBox7.Tag = picture.TransparencyTolerance;
                // Horizontal and vertical alignment indexes follow their enums' numeric order,
                // just like the style combo.
                this.ComboBox4.SelectedIndex = (int) picture.AlignHorz;
                this.ComboBox3.SelectedIndex = (int) picture.AlignVert;
            }
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action7)
        {
            if (ct != null)
            {
                if (ct is GeneralCellType)
                {
                    picture = ((GeneralCellType) ct).BackgroundImage;
                }
                else if (ct is ImageCellType)
                {
                    ImageCellType imageType = (ImageCellType) ct;
                    // Image cell types keep transparency and style on the type but not the image,
                    // so the image is taken from the cell value instead.
                    picture.TransparencyColor = imageType.TransparencyColor;
                    picture.TransparencyTolerance = imageType.TransparencyTolerance;
                    picture.Style = imageType.Style;
                    // A null val clears the image. A non-null val that is not an Image leaves
                    // picture.Image as the new Picture holds it.
                    if (val != null)
                    {
                        if (val is Image)
                        {
                            picture.Image = (Image) val;
                        }
                    }
                    else
                    {
                        picture.Image = null;
                    }
                }
            }
            if (picture != null)
            {
                // When IsCellSelection returns true, the image and alignment controls are filled.
                // Otherwise they, along with Button7, are disabled and not filled, while style and
                // transparency below are loaded in both cases.
                if (this.IsCellSelection())
                {
                    this.PictureBox2.Image = picture.Image;
                    this.ComboBox7.SelectedIndex = (int) picture.AlignHorz;
                    this.ComboBox6.SelectedIndex = (int) picture.AlignVert;
                }
                else
                {
                    this.PictureBox2.Enabled = false;
                    this.Button7.Enabled = false;
                    this.ComboBox7.Enabled = false;
                    this.ComboBox6.Enabled = false;
                }
                // Style and transparency are shown in the second control set for every Action7
                // picture, including one built from an image cell type.
                this.ComboBox5.SelectedIndex = (int) picture.Style;
                if (picture.TransparencyColor.IsEmpty)
                {
                    this.Label25.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label25.Text = null;
                }
                // As in the other swatches, both the back color and the Tag take the transparency
                // color, even when it is empty.
                this.Label25.BackColor = picture.TransparencyColor;
                this.Label25.Tag = picture.TransparencyColor;
                this.TextBox6.Text = picture.TransparencyTolerance.ToString();
                this.TextBox6.Tag = picture.TransparencyTolerance;
            }
        }
        // Ten checkbox pairs each receive the current isInitialized and isLoading field values,
        // the first box of each pair taking isInitialized. With a null ct this step is skipped and
        // the boxes keep their previous state.
        if (ct != null)
        {
            this.CheckBox62.Checked = this.isInitialized;
            this.CheckBox61.Checked = this.isLoading;
            this.CheckBox11.Checked = this.isInitialized;
            this.CheckBox10.Checked = this.isLoading;
            this.CheckBox39.Checked = this.isInitialized;
            this.CheckBox38.Checked = this.isLoading;
            this.CheckBox30.Checked = this.isInitialized;
            this.CheckBox29.Checked = this.isLoading;
            this.CheckBox17.Checked = this.isInitialized;
            this.CheckBox16.Checked = this.isLoading;
            this.CheckBox68.Checked = this.isInitialized;
            this.CheckBox67.Checked = this.isLoading;
            this.CheckBox56.Checked = this.isInitialized;
            this.CheckBox55.Checked = this.isLoading;
            this.EnableCheckBox.Checked = this.isInitialized;
            this.CheckBox70.Checked = this.isLoading;
            this.CheckBox49.Checked = this.isInitialized;
            this.CheckBox48.Checked = this.isLoading;
        }
        // From here each branch fills one page of controls for the active kind. Action0 is the
        // button page.
        if (this.ActiveCellTypeKind == ToolAction.Action0)
        {
            // A default ButtonCellType is used unless ct already is a button type, so a mismatched
            // or null ct shows default button settings instead of failing.
            ButtonCellType buttonType = new ButtonCellType();
            if ((ct != null) && (ct is ButtonCellType))
            {
                buttonType = (ButtonCellType) ct;
            }
            // The same swatch pattern, localized "not set" text for an empty color plus back color
            // and Tag, repeats for each of the five button colors.
            if (buttonType.ButtonColor.IsEmpty)
            {
                this.Label55.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label55.Text = null;
            }
            this.Label55.BackColor = buttonType.ButtonColor;
            this.Label55.Tag = buttonType.ButtonColor;
            if (buttonType.DarkColor.IsEmpty)
            {
                this.Label51.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label51.Text = null;
            }
            this.Label51.BackColor = buttonType.DarkColor;
            this.Label51.Tag = buttonType.DarkColor;
            if (buttonType.LightColor.IsEmpty)
            {
                this.Label49.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label49.Text = null;
            }
            this.Label49.BackColor = buttonType.LightColor;
            this.Label49.Tag = buttonType.LightColor;
            // Normal and pressed captions go to separate text boxes, matching the two-state button
            // setting loaded below.
            this.TextBox10.Text = buttonType.Text;
            this.TextBox9.Text = buttonType.TextDown;
            if (buttonType.TextColor.IsEmpty)
            {
                this.Label57.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label57.Text = null;
            }
            this.Label57.BackColor = buttonType.TextColor;
            this.Label57.Tag = buttonType.TextColor;
            this.CheckBox20.Checked = buttonType.TwoState;
            this.CheckBox19.Checked = buttonType.WordWrap;
            // The normal and pressed images are assigned as they are, and a null image simply
            // clears the picture box.
            this.PictureBox4.Image = buttonType.Picture;
            this.PictureBox3.Image = buttonType.PictureDown;
            // Casts to decimal feed NumericUpDown boxes whose ranges are set elsewhere. The shadow
            // size must lie within NumericUpDown7's range, or the assignment throws.
            this.NumericUpDown7.Value = (decimal) buttonType.ShadowSize;
            this.ComboBox18.SelectedIndex = (int) buttonType.TextAlign;
            this.ComboBox15.SelectedIndex = (int) buttonType.TextOrientation;
            // The angle is cast to int before decimal, so any fractional part is dropped toward
            // zero. For example, 45.7 would show as 45.
            this.NumericUpDown6.Value = (decimal) (int) buttonType.TextRotationAngle;
            this.CheckBox18.Checked = buttonType.UseVisualStyleBackColor;
            // Hot-key prefix, gradient mode and background style all use the enum value directly
            // as the item index.
            this.ComboBox19.SelectedIndex = (int) buttonType.HotkeyPrefix;
            this.ComboBox17.SelectedIndex = (int) buttonType.GradientMode;
            this.ComboBox16.SelectedIndex = (int) buttonType.BackgroundStyle;
            // ButtonColor2 uses the same swatch pattern as the other button colors.
            if (buttonType.ButtonColor2.IsEmpty)
            {
                this.Label53.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label53.Text = null;
            }
            this.Label53.BackColor = buttonType.ButtonColor2;
            this.Label53.Tag = buttonType.ButtonColor2;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action1)
        {
            // Action1 is the check box page. A default CheckBoxCellType is used when ct is not a
            // check box type.
            CheckBoxCellType checkBoxType = new CheckBoxCellType();
            if ((ct != null) && (ct is CheckBoxCellType))
            {
                checkBoxType = (CheckBoxCellType) ct;
            }
            // Caption and the three state texts (false, indeterminate, true) each go to their own
            // text box.
            this.TextBox27.Text = checkBoxType.Caption;
            this.TextBox26.Text = checkBoxType.TextFalse;
            this.TextBox25.Text = checkBoxType.TextIndeterminate;
            this.TextBox24.Text = checkBoxType.TextTrue;
            // Nine images cover the false, true and indeterminate states, each in normal, pressed
            // and disabled form. checkBoxType.Picture must be non-null for these reads.
            this.PictureBox19.Image = checkBoxType.Picture.FalseDisabled;
            this.PictureBox18.Image = checkBoxType.Picture.FalsePressed;
            this.PictureBox20.Image = checkBoxType.Picture.False;
            this.PictureBox13.Image = checkBoxType.Picture.TrueDisabled;
            this.PictureBox12.Image = checkBoxType.Picture.TruePressed;
            this.PictureBox14.Image = checkBoxType.Picture.True;
            this.PictureBox16.Image = checkBoxType.Picture.IndeterminateDisabled;
            this.PictureBox15.Image = checkBoxType.Picture.IndeterminatePressed;
            this.PictureBox17.Image = checkBoxType.Picture.Indeterminate;
            // The three-state flag decides whether the indeterminate texts and images above are
            // used by the cell type.
            this.CheckBox63.Checked = checkBoxType.ThreeState;
            this.ComboBox61.SelectedIndex = (int) checkBoxType.TextAlign;
            this.ComboBox79.SelectedIndex = (int) checkBoxType.HotkeyPrefix;
            this.ComboBox94.SelectedIndex = (int) checkBoxType.FocusRectangle;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action2)
        {
            // Action2 is the combo box page, falling back to a default ComboBoxCellType.
            ComboBoxCellType comboBoxType = new ComboBoxCellType();
            if ((ct != null) && (ct is ComboBoxCellType))
            {
                comboBoxType = (ComboBoxCellType) ct;
            }
            // Items and item data are shown one entry per line. Their line counts can differ,
            // since each array is loaded on its own.
            this.TextBox22.Lines = comboBoxType.Items;
            this.TextBox21.Lines = comboBoxType.ItemData;
            this.CheckBox57.Checked = comboBoxType.Editable;
            // Each range is set before its Value so the assignment does not throw. List offset
            // accepts any int, list width allows -1 and up, max drop starts at 1, and max length
            // starts at 0.
            this.NumericUpDown29.Maximum = new decimal(int.MaxValue);
            this.NumericUpDown29.Minimum = new decimal(int.MinValue);
            this.NumericUpDown29.Value = comboBoxType.ListOffset;
            this.NumericUpDown28.Maximum = new decimal(int.MaxValue);
            this.NumericUpDown28.Minimum = new decimal(-1);
            this.NumericUpDown28.Value = comboBoxType.ListWidth;
            this.NumericUpDown27.Maximum = new decimal(int.MaxValue);
            this.NumericUpDown27.Minimum = new decimal(1);
            this.NumericUpDown27.Value = comboBoxType.MaxDrop;
            this.NumericUpDown26.Maximum = int.MaxValue;
            this.NumericUpDown26.Minimum = 0;
            this.NumericUpDown26.Value = comboBoxType.MaxLength;
            // Two radio buttons stand for button alignment. Left checks RadioButton18, and any
            // other value checks RadioButton17.
            if (comboBoxType.ButtonAlign == ButtonAlign.Left)
            {
                this.RadioButton18.Checked = true;
            }
            else
            {
                this.RadioButton17.Checked = true;
            }
            // List alignment works the same way: Left checks RadioButton13, and any other value
            // checks RadioButton12.
            if (comboBoxType.ListAlignment == ListAlignment.Left)
            {
                this.RadioButton13.Checked = true;
            }
            else
            {
                this.RadioButton12.Checked = true;
            }
            // The editor value maps to three radio buttons: Text checks RadioButton16, Index
            // checks RadioButton15, and any other value checks RadioButton14.
            if (comboBoxType.EditorValue == EditorValue.Text)
            {
                this.RadioButton16.Checked = true;
            }
            else if (comboBoxType.EditorValue == EditorValue.Index)
            {
                this.RadioButton15.Checked = true;
            }
            else
            {
                this.RadioButton14.Checked = true;
            }
            // These four combos take the enum values directly as item indexes.
            this.ComboBox50.SelectedIndex = (int) comboBoxType.AcceptsArrowKeys;
            this.ComboBox49.SelectedIndex = (int) comboBoxType.AutoSearch;
            this.ComboBox52.SelectedIndex = (int) comboBoxType.CharacterCasing;
            this.ComboBox51.SelectedIndex = (int) comboBoxType.CharacterSet;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action3)
        {
            // Action3 is the currency page, falling back to a default CurrencyCellType.
            CurrencyCellType currencyType = new CurrencyCellType();
            if ((ct != null) && (ct is CurrencyCellType))
            {
                currencyType = (CurrencyCellType) ct;
            }
            this.ComboBox41.SelectedIndex = (int) currencyType.AcceptsArrowKeys;
            this.TextBox19.Text = currencyType.CurrencySymbol;
            // A DecimalPlaces of -1 is loaded as -1 here, so NumericUpDown23's Minimum must allow
            // it.
            this.NumericUpDown23.Value = (decimal) currencyType.DecimalPlaces;
            this.TextBox18.Text = currencyType.DecimalSeparator;
            this.CheckBox45.Checked = currencyType.FixedPoint;
            this.ComboBox36.SelectedIndex = (int) currencyType.LeadingZero;
            // Both value boxes get the same magnitude as bounds, differing only in the sign flag,
            // so their ranges are symmetric around zero. Bounds are set before the values below.
            this.NumericUpDown25.Maximum = new decimal(268435455, 1042612833, 542101086, false, 0);
            this.NumericUpDown25.Minimum = new decimal(268435455, 1042612833, 542101086, true, 0);
            this.NumericUpDown24.Maximum = new decimal(268435455, 1042612833, 542101086, false, 0);
            this.NumericUpDown24.Minimum = new decimal(268435455, 1042612833, 542101086, true, 0);
            // The max and min boxes show two decimals when DecimalPlaces is -1 and the exact count
            // otherwise. For example, 4 gives four digits after the point.
            if (currencyType.DecimalPlaces == -1)
            {
                this.NumericUpDown25.DecimalPlaces = 2;
                this.NumericUpDown24.DecimalPlaces = 2;
            }
            else
            {
                this.NumericUpDown25.DecimalPlaces = currencyType.DecimalPlaces;
                this.NumericUpDown24.DecimalPlaces = currencyType.DecimalPlaces;
            }
            // A MaximumValue outside the box's range shows as the box's Maximum instead of
            // throwing. A MinimumValue outside its range shows as the box's Minimum.
            if ((currencyType.MaximumValue > this.NumericUpDown25.Maximum) || (currencyType.MaximumValue < this.NumericUpDown25.Minimum))
            {
                this.NumericUpDown25.Value = this.NumericUpDown25.Maximum;
            }
            else
            {
                this.NumericUpDown25.Value = currencyType.MaximumValue;
            }
            if ((currencyType.MinimumValue < this.NumericUpDown24.Minimum) || (currencyType.MinimumValue > this.NumericUpDown24.Maximum))
            {
                this.NumericUpDown24.Value = this.NumericUpDown24.Minimum;
            }
            else
            {
                this.NumericUpDown24.Value = currencyType.MinimumValue;
            }
            // The format combos hold one extra leading item, so enum value v appears at index v +
            // 1. An enum value of 0 selects index 1, and a value of -1 would select index 0.
            this.ComboBox37.SelectedIndex = (int) currencyType.NegativeFormat + 1;
            this.ComboBox38.SelectedIndex = (int) currencyType.PositiveFormat + 1;
            this.CheckBox42.Checked = currencyType.NegativeRed;
            // The separator text and the show-separator flag are loaded separately, so the
            // separator text is visible even when showing separators is off.
            this.TextBox17.Text = currencyType.Separator;
            this.CheckBox41.Checked = currencyType.ShowCurrencySymbol;
            this.CheckBox40.Checked = currencyType.ShowSeparator;
            this.CheckBox44.Checked = currencyType.SpinButton;
            // Both increment boxes allow five decimals and the widest range a decimal can hold,
            // with bounds set before the values. The arrows step by 0.01 for the decimal increment
            // and by 1 for the integer increment.
            this.NumericUpDown22.DecimalPlaces = 5;
            this.NumericUpDown22.Minimum = new decimal(-1, -1, -1, true, 0);
            this.NumericUpDown22.Maximum = new decimal(-1, -1, -1, false, 0);
            this.NumericUpDown22.Value = (decimal) currencyType.SpinDecimalIncrement;
            this.NumericUpDown22.Increment = new decimal(1, 0, 0, false, 2);
            this.NumericUpDown21.DecimalPlaces = 5;
            this.NumericUpDown21.Minimum = new decimal(-1, -1, -1, true, 0);
            this.NumericUpDown21.Maximum = new decimal(-1, -1, -1, false, 0);
            this.NumericUpDown21.Value = (decimal) currencyType.SpinIntegerIncrement;
            this.NumericUpDown21.Increment = decimal.One;
            this.CheckBox43.Checked = currencyType.SpinWrap;
            // String trimming and text orientation follow their enum order in the combos.
            this.ComboBox42.SelectedIndex = (int) currencyType.StringTrim;
            this.ComboBox40.SelectedIndex = (int) currencyType.TextOrientation;
            this.CheckBox47.Checked = currencyType.WordWrap;
            this.CheckBox84.Checked = currencyType.ShrinkToFit;
            this.CheckBox46.Checked = currencyType.DropDownButton;
            this.ComboBox39.SelectedIndex = (int) currencyType.ButtonAlign;
            // The rotation angle goes to styleRule1 rather than to a control. Each page with text
            // rotation has its own style rule object.
            this.styleRule1.RotationAngle = (int) currencyType.TextRotationAngle;
            // The currency page's null display text box is filled here, separate from the
            // formatText field set earlier.
            this.TextBox47.Text = currencyType.NullDisplay;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action4)
        {
            // Action4 is the date-time page, falling back to a default DateTimeCellType.
            DateTimeCellType dateTimeType = new DateTimeCellType();
            if ((ct != null) && (ct is DateTimeCellType))
            {
                dateTimeType = (DateTimeCellType) ct;
            }
            this.ComboBox78.SelectedIndex = (int) dateTimeType.AcceptsArrowKeys;
            this.TextBox38.Text = dateTimeType.AMString;
            this.TextBox37.Text = dateTimeType.PMString;
            this.TextBox40.Text = dateTimeType.DateSeparator;
            this.TextBox39.Text = dateTimeType.TimeSeparator;
            this.ComboBox74.SelectedIndex = (int) dateTimeType.DateTimeFormat;
            // The calendar combo has different items in the Japanese UI. It shows Japanese at
            // index 0, US-English Gregorian at 1 and other Gregorian at 2. Otherwise it shows
            // US-English Gregorian at 0 and other Gregorian at 1. Any other calendar leaves the
            // selection unchanged.
            if (this.IsJapanese)
            {
                if (dateTimeType.Calendar is JapaneseCalendar)
                {
                    this.ComboBox73.SelectedIndex = 0;
                }
                else if (dateTimeType.Calendar is GregorianCalendar)
                {
                    if (((GregorianCalendar) dateTimeType.Calendar).CalendarType == GregorianCalendarTypes.USEnglish)
                    {
                        this.ComboBox73.SelectedIndex = 1;
                    }
                    else
                    {
                        this.ComboBox73.SelectedIndex = 2;
                    }
                }
            }
            else if (dateTimeType.Calendar is GregorianCalendar)
            {
                if (((GregorianCalendar) dateTimeType.Calendar).CalendarType == GregorianCalendarTypes.USEnglish)
                {
                    this.ComboBox73.SelectedIndex = 0;
                }
                else
                {
                    this.ComboBox73.SelectedIndex = 1;
                }
            }
            // The user-defined format and the four name lists are shown one name per line.
            this.TextBox32.Text = dateTimeType.UserDefinedFormat;
            this.TextBox33.Lines = dateTimeType.DayNames;
            this.TextBox34.Lines = dateTimeType.MonthNames;
            this.TextBox35.Lines = dateTimeType.ShortDayNames;
            this.TextBox36.Lines = dateTimeType.ShortMonthNames;
            // All four pickers are widened to the full DateTimePicker range before any Value is
            // set, so the assignments below do not throw. Pickers 4 and 3 are also hidden.
            this.DateTimePicker4.Visible = false;
            this.DateTimePicker4.MaxDate = DateTimePicker.MaxDateTime;
            this.DateTimePicker4.MinDate = DateTimePicker.MinDateTime;
            this.DateTimePicker3.Visible = false;
            this.DateTimePicker3.MaxDate = DateTimePicker.MaxDateTime;
            this.DateTimePicker3.MinDate = DateTimePicker.MinDateTime;
            this.DateTimePicker2.MaxDate = DateTimePicker.MaxDateTime;
            this.DateTimePicker2.MinDate = DateTimePicker.MinDateTime;
            this.DateTimePicker1.MaxDate = DateTimePicker.MaxDateTime;
            this.DateTimePicker1.MinDate = DateTimePicker.MinDateTime;
            // Maximum and minimum dates go into cell [0,0] of the RalraNo2 and RalraNo1 sheets.
            // Times go into pickers 2 and 1 as a fixed base day plus the time's ticks. For
            // example, a MaximumTime of 13:30 becomes that base day at 13:30.
            this.RalraNo2.ActiveSheet.Cells[0, 0].Value = dateTimeType.MaximumDate;
            this.DateTimePicker2.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0).AddTicks(Convert.ToInt64(dateTimeType.MaximumTime.Ticks));
            this.RalraNo1.ActiveSheet.Cells[0, 0].Value = dateTimeType.MinimumDate;
            this.DateTimePicker1.Value = new System.DateTime(1753, 1, 1, 0, 0, 0, 0).AddTicks(Convert.ToInt64(dateTimeType.MinimumTime.Ticks));
            this.styleRule2.RotationAngle = (int) dateTimeType.TextRotationAngle;
            // For a Japanese calendar, the minimum dates are raised to a later fixed day. The time
            // pickers are then rebuilt on that day, so they keep the same time of day while
            // staying inside the new range.
            if (dateTimeType.Calendar is JapaneseCalendar)
            {
                this.DateTimePicker4.MinDate = new System.DateTime(1868, 9, 8);
                this.DateTimePicker3.MinDate = new System.DateTime(1868, 9, 8);
                this.DateTimePicker2.MinDate = new System.DateTime(1868, 9, 8);
                this.DateTimePicker1.MinDate = new System.DateTime(1868, 9, 8);
                this.DateTimePicker2.Value = new System.DateTime(1868, 9, 8, 0, 0, 0, 0).AddTicks(Convert.ToInt64(dateTimeType.MaximumTime.Ticks));
                this.DateTimePicker1.Value = new System.DateTime(1868, 9, 8, 0, 0, 0, 0).AddTicks(Convert.ToInt64(dateTimeType.MinimumTime.Ticks));
            }
            this.CheckBox80.Checked = dateTimeType.SimpleEdit;
            this.CheckBox73.Checked = dateTimeType.SpinButton;
            this.ComboBox77.SelectedIndex = (int) dateTimeType.StringTrim;
            this.ComboBox76.SelectedIndex = (int) dateTimeType.TextOrientation;
            this.CheckBox74.Checked = dateTimeType.WordWrap;
            this.CheckBox81.Checked = dateTimeType.ShrinkToFit;
            this.CheckBox72.Checked = dateTimeType.DropDownButton;
            this.ComboBox75.SelectedIndex = (int) dateTimeType.ButtonAlign;
            // String, DateTime and any other editor value check RadioButton30, 29 and 28.
            if (dateTimeType.EditorValue == DateTimeEditorValue.String)
            {
                this.RadioButton30.Checked = true;
            }
            else if (dateTimeType.EditorValue == DateTimeEditorValue.DateTime)
            {
                this.RadioButton29.Checked = true;
            }
            else
            {
                this.RadioButton28.Checked = true;
            }
            // Calendar header style, dock and height settings map straight to combo indexes and
            // numeric values, each header having its own control.
            this.ComboBox91.SelectedIndex = (int) dateTimeType.CalendarSingleLineHeader;
            this.ComboBox87.SelectedIndex = (int) dateTimeType.CalendarYearHeaderStyle;
            this.ComboBox86.SelectedIndex = (int) dateTimeType.CalendarMonthHeaderStyle;
            this.ComboBox88.SelectedIndex = (int) dateTimeType.CalendarYearHeaderDock;
            this.ComboBox89.SelectedIndex = (int) dateTimeType.CalendarMonthHeaderDock;
            this.ComboBox90.SelectedIndex = (int) dateTimeType.CalendarWeekdayHeaderDock;
            this.NumericUpDown46.Value = (decimal) dateTimeType.CalendarMonthHeaderHeight;
            this.NumericUpDown47.Value = (decimal) dateTimeType.CalendarYearHeaderHeight;
            this.NumericUpDown48.Value = (decimal) dateTimeType.CalendarWeekdayHeaderHeight;
            this.CheckBox79.Checked = dateTimeType.CalendarShowSurroundingDays;
            // The built-in "Not Set" text is used only when Resources is null. Otherwise the
            // localized "Color_NotSet" string replaces it.
            string notSetText = "Not Set";
            if (this.Resources != null)
            {
                notSetText = Convert.ToString(this.Resources.GetString("Color_NotSet"));
            }
            // The nine calendar color labels share ContextMenuStrip1.
            this.Label255.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label253.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label263.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label261.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label251.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label249.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label259.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label257.ContextMenuStrip = this.ContextMenuStrip1;
            this.Label265.ContextMenuStrip = this.ContextMenuStrip1;
            // Unlike the other swatches in this method, an empty calendar color only sets the
            // text. BackColor and Tag are set only when the color is not empty, so an empty color
            // leaves the label's previous BackColor and Tag in place.
            if (dateTimeType.CalendarDayBackColor.IsEmpty)
            {
                this.Label255.Text = notSetText;
            }
            else
            {
                this.Label255.Text = "";
                this.Label255.BackColor = dateTimeType.CalendarDayBackColor;
                this.Label255.Tag = dateTimeType.CalendarDayBackColor;
            }
            if (dateTimeType.CalendarDayForeColor.IsEmpty)
            {
                this.Label253.Text = notSetText;
            }
            else
            {
                this.Label253.Text = "";
                this.Label253.BackColor = dateTimeType.CalendarDayForeColor;
                this.Label253.Tag = dateTimeType.CalendarDayForeColor;
            }
            if (dateTimeType.CalendarWeekdayBackColor.IsEmpty)
            {
                this.Label263.Text = notSetText;
            }
            else
            {
                this.Label263.Text = "";
                this.Label263.BackColor = dateTimeType.CalendarWeekdayBackColor;
                this.Label263.Tag = dateTimeType.CalendarWeekdayBackColor;
            }
            if (dateTimeType.CalendarWeekdayForeColor.IsEmpty)
            {
                this.Label261.Text = notSetText;
            }
            else
            {
                this.Label261.Text = "";
                this.Label261.BackColor = dateTimeType.CalendarWeekdayForeColor;
                this.Label261.Tag = dateTimeType.CalendarWeekdayForeColor;
            }
            if (dateTimeType.CalendarMonthBackColor.IsEmpty)
            {
                this.Label251.Text = notSetText;
            }
            else
            {
                this.Label251.Text = "";
                this.Label251.BackColor = dateTimeType.CalendarMonthBackColor;
                this.Label251.Tag = dateTimeType.CalendarMonthBackColor;
            }
            if (dateTimeType.CalendarMonthForeColor.IsEmpty)
            {
                this.Label249.Text = notSetText;
            }
            else
            {
                this.Label249.Text = "";
                this.Label249.BackColor = dateTimeType.CalendarMonthForeColor;
                this.Label249.Tag = dateTimeType.CalendarMonthForeColor;
            }
            if (dateTimeType.CalendarYearBackColor.IsEmpty)
            {
                this.Label259.Text = notSetText;
            }
            else
            {
                this.Label259.Text = "";
                this.Label259.BackColor = dateTimeType.CalendarYearBackColor;
                this.Label259.Tag = dateTimeType.CalendarYearBackColor;
            }
            if (dateTimeType.CalendarYearForeColor.IsEmpty)
            {
                this.Label257.Text = notSetText;
            }
            else
            {
                this.Label257.Text = "";
                this.Label257.BackColor = dateTimeType.CalendarYearForeColor;
                this.Label257.Tag = dateTimeType.CalendarYearForeColor;
            }
            if (dateTimeType.CalendarSurroundingDaysColor.IsEmpty)
            {
                this.Label265.Text = notSetText;
            }
            else
            {
                this.Label265.Text = "";
                this.Label265.BackColor = dateTimeType.CalendarSurroundingDaysColor;
                this.Label265.Tag = dateTimeType.CalendarSurroundingDaysColor;
            }
            // Each calendar font is handed to its own picker as OriginalFont: day, weekday, month
            // and year.
            this.primaryFontPicker.OriginalFont = dateTimeType.CalendarDayFont;
            this.secondaryFontPicker.OriginalFont = dateTimeType.CalendarWeekdayFont;
            this.tertiaryFontPicker.OriginalFont = dateTimeType.CalendarMonthFont;
            this.quaternaryFontPicker.OriginalFont = dateTimeType.CalendarYearFont;
            // The date-time page's null display text box is filled last.
            this.TextBox44.Text = dateTimeType.NullDisplay;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action5)
        {
            // Action5 is the general page. ComboBox43 and ComboBox48 show 1 when the
            // DateTimeFormat or NumberFormat object is set and 0 when it is null.
            GeneralCellType generalType = new GeneralCellType();
            if ((ct != null) && (ct is GeneralCellType))
            {
                generalType = (GeneralCellType) ct;
                if (generalType.DateTimeFormat != null)
                {
                    this.ComboBox43.SelectedIndex = 1;
                }
                else
                {
                    this.ComboBox43.SelectedIndex = 0;
                }
                if (generalType.NumberFormat != null)
                {
                    this.ComboBox48.SelectedIndex = 1;
                }
                else
                {
                    this.ComboBox48.SelectedIndex = 0;
                }
            }
            else
            {
                // For a null or non-general ct, both format objects on the default instance are
                // cleared, so both combos read 0 and both property grids below show nothing.
                generalType.DateTimeFormat = null;
                generalType.NumberFormat = null;
                this.ComboBox43.SelectedIndex = 0;
                this.ComboBox48.SelectedIndex = 0;
            }
            this.ComboBox44.SelectedIndex = (int) generalType.TextOrientation;
            this.ComboBox46.SelectedIndex = (int) generalType.StringTrim;
            this.TextBox20.Text = generalType.FormatString;
            this.ComboBox47.SelectedIndex = (int) generalType.AcceptsArrowKeys;
            // The property grids edit the format objects directly, because SelectedObject holds
            // the same references the cell type holds.
            this.PropertyGrid1.SelectedObject = generalType.DateTimeFormat;
            this.CheckBox54.Checked = generalType.NegativeRed;
            this.CheckBox53.Checked = generalType.IsDateFormat;
            this.PropertyGrid2.SelectedObject = generalType.NumberFormat;
            this.CheckBox50.Checked = generalType.WordWrap;
            this.CheckBox82.Checked = generalType.ShrinkToFit;
            this.CheckBox51.Checked = generalType.DropDownButton;
            this.CheckBox52.Checked = generalType.Multiline;
            this.ComboBox45.SelectedIndex = (int) generalType.ButtonAlign;
            // The general page's rotation angle goes to styleRule8.
            this.styleRule8.RotationAngle = (int) generalType.TextRotationAngle;
            this.TextBox45.Text = generalType.NullDisplay;
        }
        else if (this.ActiveCellTypeKind == ToolAction.Action6)
        {
            // Action6 is the hyperlink page. The display text comes from a hyperlink ct, or
            // failing that from a string val. Otherwise TextBox4 keeps its previous text.
            HyperLinkCellType hyperLinkType = new HyperLinkCellType();
            if ((ct != null) && (ct is HyperLinkCellType))
            {
                hyperLinkType = (HyperLinkCellType) ct;
                this.TextBox4.Text = hyperLinkType.Text;
            }
            else if (val is string)
            {
                this.TextBox4.Text = val.ToString();
            }
            this.ComboBox93.SelectedIndex = (int) hyperLinkType.StringTrim;
            // The link count is the length of the longest of the three link arrays, with null
            // counted as zero. For example, 3 links, 1 area and null tool tips give 3.
            int linkCount = Math.Max((hyperLinkType.Links == null) ? 0 : hyperLinkType.Links.Length, (hyperLinkType.LinkAreas == null) ? 0 : hyperLinkType.LinkAreas.Length);
            linkCount = Math.Max(linkCount, Convert.ToInt32((hyperLinkType.LinkToolTips == null) ? 0 : hyperLinkType.LinkToolTips.Length));
            // With a count of zero, hyperlinkEditor.Links is not replaced and keeps whatever it
            // held before.
            if (linkCount > 0)
            {
                int index = 0;
                // A fresh array replaces the editor's links, so the null check fills every slot
                // with a new HyperLink before any field is copied.
                this.hyperlinkEditor.Links = new FarPoint.Win.Spread.Dialogs.HyperLink[linkCount];
                for (index = 0; index <= (linkCount - 1); index++)
                {
                    if (this.hyperlinkEditor.Links[index] == null)
                    {
                        this.hyperlinkEditor.Links[index] = new FarPoint.Win.Spread.Dialogs.HyperLink();
                    }
                    // Each of the three copies has its own try block. When an array is shorter
                    // than the count, the index error only skips that one field. With 3 links and
                    // 1 area, entries 1 and 2 keep a default LinkArea.
                    try
                    {
                        if (hyperLinkType.Links != null)
                        {
                            this.hyperlinkEditor.Links[index].Link = hyperLinkType.Links[index];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (hyperLinkType.LinkAreas != null)
                        {
                            this.hyperlinkEditor.Links[index].LinkArea = hyperLinkType.LinkAreas[index];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (hyperLinkType.LinkToolTips != null)
                        {
                            this.hyperlinkEditor.Links[index].LinkToolTip = hyperLinkType.LinkToolTips[index];
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Link and visited-link colors use the same swatch pattern as the other pages.
            if (hyperLinkType.LinkColor.IsEmpty)
            {
                this.Label27.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label27.Text = null;
            }
            this.Label27.BackColor = hyperLinkType.LinkColor;
            this.Label27.Tag = hyperLinkType.LinkColor;
            if (hyperLinkType.VisitedLinkColor.IsEmpty)
            {
                this.Label26.Text = this.Resources.GetString("Color_NotSet");
            }
            else
            {
                this.Label26.Text = null;
            }
            this.Label26.BackColor = hyperLinkType.VisitedLinkColor;
            this.Label26.Tag = hyperLinkType.VisitedLinkColor;
        }
        else if (this.ActiveCellTypeKind != ToolAction.Action7)
        {
            if (this.ActiveCellTypeKind == ToolAction.Action8)
            {
                // Action8 is a simple text page using TextCellType, falling back to a default
                // instance.
                TextCellType simpleTextType = new TextCellType();
                if ((ct != null) && (ct is TextCellType))
                {
                    simpleTextType = (TextCellType) ct;
                }
                // A string cell value is shown as the page's text. Any other value leaves TextBox5
                // unchanged.
                if (val is string)
                {
                    this.TextBox5.Text = val.ToString();
                }
                this.CheckBox8.Checked = simpleTextType.Multiline;
                this.CheckBox9.Checked = simpleTextType.WordWrap;
                this.ComboBox8.SelectedIndex = (int) simpleTextType.TextOrientation;
                this.ComboBox9.SelectedIndex = (int) simpleTextType.StringTrim;
                // Unlike most pages, this one puts the rotation angle in NumericUpDown4, cast
                // straight to decimal, rather than in a style rule.
                this.NumericUpDown4.Value = (decimal) simpleTextType.TextRotationAngle;
                this.TextBox50.Text = simpleTextType.NullDisplay;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action19)
            {
                // Action19 is the list box page, falling back to a default ListBoxCellType.
                ListBoxCellType listBoxType = new ListBoxCellType();
                if ((ct != null) && (ct is ListBoxCellType))
                {
                    listBoxType = (ListBoxCellType) ct;
                }
                // The item height range allows -1 up to int.MaxValue and is set before the value.
                this.NumericUpDown44.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown44.Minimum = new decimal(-1);
                this.NumericUpDown44.Value = listBoxType.ItemHeight;
                this.TextBox42.Lines = listBoxType.Items;
                this.TextBox41.Lines = listBoxType.ItemData;
                // Text, Index and any other editor value check RadioButton33, 32 and 31.
                if (listBoxType.EditorValue == EditorValue.Text)
                {
                    this.RadioButton33.Checked = true;
                }
                else if (listBoxType.EditorValue == EditorValue.Index)
                {
                    this.RadioButton32.Checked = true;
                }
                else
                {
                    this.RadioButton31.Checked = true;
                }
                this.ComboBox92.SelectedIndex = (int) listBoxType.SelectionMode;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action9)
            {
                // Action9 is the mask page, falling back to a default MaskCellType.
                MaskCellType maskType = new MaskCellType();
                if ((ct != null) && (ct is MaskCellType))
                {
                    maskType = (MaskCellType) ct;
                }
                this.ComboBox66.SelectedIndex = (int) maskType.AcceptsArrowKeys;
                this.TextBox30.Text = maskType.Mask;
                // The mask character is shown as a one-character string.
                this.TextBox31.Text = maskType.MaskChar.ToString();
                this.ComboBox65.SelectedIndex = (int) maskType.StringTrim;
                this.ComboBox63.SelectedIndex = (int) maskType.TextOrientation;
                this.AlignCheck.Checked = maskType.WordWrap;
                this.AlignOption.Checked = maskType.ShrinkToFit;
                this.CheckBox66.Checked = maskType.DropDownButton;
                this.ComboBox64.SelectedIndex = (int) maskType.ButtonAlign;
                // The custom mask characters are stored in choices and written one per row into
                // column 0 of SheetView5. Rows past the array's length keep their previous text.
                this.choices = maskType.CustomMaskCharacters;
                if (this.choices != null)
                {
                    int row = 0;
                    for (row = 0; row <= (this.choices.Length - 1); row++)
                    {
                        this.SheetView5.Cells[row, 0].Text = this.choices[row];
                    }
                }
                this.styleRule5.RotationAngle = (int) maskType.TextRotationAngle;
                this.TextBox51.Text = maskType.NullDisplay;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action20)
            {
                // Action20 is the multi-column combo page, falling back to a default
                // MultiColumnComboBoxCellType.
                MultiColumnComboBoxCellType multiColumnType = new MultiColumnComboBoxCellType();
                if ((ct != null) && (ct is MultiColumnComboBoxCellType))
                {
                    multiColumnType = (MultiColumnComboBoxCellType) ct;
                }
                this.CheckBox75.Checked = multiColumnType.Editable;
                // Each range is set before its Value. Data column and list width accept -1 and up,
                // max drop 1 and up, and column edit 0 and up.
                this.ListOffsetNumeric.Maximum = new decimal(int.MaxValue);
                this.ListOffsetNumeric.Minimum = new decimal(int.MinValue);
                this.ListOffsetNumeric.Value = multiColumnType.ListOffset;
                this.DataColumnNumeric.Maximum = new decimal(int.MaxValue);
                this.DataColumnNumeric.Minimum = new decimal(-1);
                this.ListWidthNumeric.Maximum = new decimal(int.MaxValue);
                this.ListWidthNumeric.Minimum = new decimal(-1);
                this.DataColumnNumeric.Value = multiColumnType.DataColumn;
                this.ListWidthNumeric.Value = multiColumnType.ListWidth;
                this.MaxDropNumeric.Maximum = new decimal(int.MaxValue);
                this.MaxDropNumeric.Minimum = new decimal(1);
                this.MaxDropNumeric.Value = multiColumnType.MaxDrop;
                // Left list alignment checks ListAlignLeftRadio, and any other value checks
                // RadioButton34.
                if (multiColumnType.ListAlignment == ListAlignment.Left)
                {
                    this.ListAlignLeftRadio.Checked = true;
                }
                else
                {
                    this.RadioButton34.Checked = true;
                }
                if (multiColumnType.ButtonAlign == ButtonAlign.Left)
                {
                    this.ButtonAlignRightRadio.Checked = true;
                }
                else
                {
                    this.RadioButton36.Checked = true;
                }
                // Arrow-key handling, auto search and string trimming use enum values as combo
                // indexes.
                this.AcceptsArrowKeysCombo.SelectedIndex = (int) multiColumnType.AcceptsArrowKeys;
                this.AutoSearchCombo.SelectedIndex = (int) multiColumnType.AutoSearch;
                this.ComboBox80.SelectedIndex = (int) multiColumnType.StringTrim;
                this.ColumnEditNumeric.Maximum = new decimal(int.MaxValue);
                this.ColumnEditNumeric.Minimum = new decimal(0);
                this.ColumnEditNumeric.Value = multiColumnType.ColumnEdit;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action10)
            {
                // Action10 is the multi-option page, falling back to a default
                // MultiOptionCellType.
                MultiOptionCellType multiOptionType = new MultiOptionCellType();
                if ((ct != null) && (ct is MultiOptionCellType))
                {
                    multiOptionType = (MultiOptionCellType) ct;
                }
                this.ComboBox62.SelectedIndex = (int) multiOptionType.TextAlign;
                this.TextBox29.Lines = multiOptionType.Items;
                this.TextBox28.Lines = multiOptionType.ItemData;
                // Vertical orientation checks RadioButton23, and any other value checks
                // RadioButton22.
                if (multiOptionType.Orientation == RadioOrientation.Vertical)
                {
                    this.RadioButton23.Checked = true;
                }
                else
                {
                    this.RadioButton22.Checked = true;
                }
                this.CheckBox64.Checked = multiOptionType.UseMnemonic;
                // Only the false and true images, normal and pressed, are shown for option
                // buttons. multiOptionType.Picture must be non-null.
                this.PictureBox9.Image = multiOptionType.Picture.False;
                this.PictureBox8.Image = multiOptionType.Picture.FalsePressed;
                this.PictureBox7.Image = multiOptionType.Picture.True;
                this.PictureBox6.Image = multiOptionType.Picture.TruePressed;
                // Text, Index and any other editor value check RadioButton21, 20 and 19.
                if (multiOptionType.EditorValue == EditorValue.Text)
                {
                    this.RadioButton21.Checked = true;
                }
                else if (multiOptionType.EditorValue == EditorValue.Index)
                {
                    this.RadioButton20.Checked = true;
                }
                else
                {
                    this.RadioButton19.Checked = true;
                }
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action11)
            {
                // Action11 is the number page, falling back to a default NumberCellType.
                NumberCellType numberType = new NumberCellType();
                if ((ct != null) && (ct is NumberCellType))
                {
                    numberType = (NumberCellType) ct;
                }
                this.ComboBox34.SelectedIndex = (int) numberType.AcceptsArrowKeys;
                // A DecimalPlaces outside -1..15 shows as -1. For example, 20 shows -1 and 4 shows
                // 4.
                this.NumericUpDown16.Value = (decimal) (((numberType.DecimalPlaces > 15) || (numberType.DecimalPlaces < -1)) ? -1 : numberType.DecimalPlaces);
                this.TextBox16.Text = numberType.DecimalSeparator;
                this.CheckBox31.Checked = numberType.FixedPoint;
                this.ComboBox30.SelectedIndex = (int) numberType.LeadingZero;
                // The max and min boxes show two decimals when DecimalPlaces is -1 and the raw
                // count otherwise.
                if (numberType.DecimalPlaces == -1)
                {
                    this.NumericUpDown18.DecimalPlaces = 2;
                    this.NumericUpDown17.DecimalPlaces = 2;
                }
                else
                {
                    this.NumericUpDown18.DecimalPlaces = numberType.DecimalPlaces;
                    this.NumericUpDown17.DecimalPlaces = numberType.DecimalPlaces;
                }
                // These bounds are set before the values. MaximumValue and MinimumValue must lie
                // within them for the assignments below to succeed.
                this.NumericUpDown18.Maximum = new decimal(999999999999999L);
                this.NumericUpDown18.Minimum = new decimal(-999999999999999L);
                this.NumericUpDown17.Maximum = new decimal(999999999999999L);
                this.NumericUpDown17.Minimum = new decimal(-999999999999999L);
                this.NumericUpDown18.Value = (decimal) numberType.MaximumValue;
                this.NumericUpDown17.Value = (decimal) numberType.MinimumValue;
                // The negative format uses the same v + 1 index offset as on the currency page.
                this.ComboBox31.SelectedIndex = (int) numberType.NegativeFormat + 1;
                this.CheckBox32.Checked = numberType.NegativeRed;
                this.TextBox15.Text = numberType.Separator;
                this.CheckBox35.Checked = numberType.ShowSeparator;
                this.CheckBox34.Checked = numberType.SpinButton;
                this.CheckBox33.Checked = numberType.SpinWrap;
                // The spin increment boxes use the same five-decimal, full-range setup as on the
                // currency page, with arrow steps of 0.01 and 1.
                this.NumericUpDown20.DecimalPlaces = 5;
                this.NumericUpDown20.Maximum = new decimal(-1, -1, -1, false, 0);
                this.NumericUpDown20.Minimum = new decimal(-1, -1, -1, true, 0);
                this.NumericUpDown20.Value = (decimal) numberType.SpinDecimalIncrement;
                this.NumericUpDown20.Increment = new decimal(1, 0, 0, false, 2);
                this.NumericUpDown19.DecimalPlaces = 5;
                this.NumericUpDown19.Maximum = new decimal(-1, -1, -1, false, 0);
                this.NumericUpDown19.Minimum = new decimal(-1, -1, -1, true, 0);
                this.NumericUpDown19.Value = (decimal) numberType.SpinIntegerIncrement;
                this.NumericUpDown19.Increment = decimal.One;
                this.ComboBox35.SelectedIndex = (int) numberType.StringTrim;
                this.ComboBox33.SelectedIndex = (int) numberType.TextOrientation;
                this.CheckBox37.Checked = numberType.WordWrap;
                this.CheckBox36.Checked = numberType.DropDownButton;
                this.ComboBox32.SelectedIndex = (int) numberType.ButtonAlign;
                this.styleRule4.RotationAngle = (int) numberType.TextRotationAngle;
                // The fraction settings are loaded as a group: mode, render-only, whole-number
                // conversion and custom format.
                this.CheckBox78.Checked = numberType.FractionMode;
                this.CheckBox77.Checked = numberType.FractionRenderOnly;
                this.CheckBox76.Checked = numberType.FractionConvertWholeNumbers;
                this.TextBox43.Text = numberType.FractionCustomFormat;
                // A denominator digit count outside 1..15 shows as 3. For example, 0 shows 3 and 5
                // shows 5.
                this.NumericUpDown45.Value = (decimal) (((numberType.FractionDenominatorDigits > 15) || (numberType.FractionDenominatorDigits < 1)) ? 3 : numberType.FractionDenominatorDigits);
                this.ComboBox85.SelectedIndex = (int) numberType.FractionDenominatorPrecision;
                this.TextBox48.Text = numberType.NullDisplay;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action12)
            {
                // Action12 is the percent page. It follows the number page's scheme, with the
                // addition of the percent sign and a positive format.
                PercentCellType percentType = new PercentCellType();
                if ((ct != null) && (ct is PercentCellType))
                {
                    percentType = (PercentCellType) ct;
                }
                this.ComboBox28.SelectedIndex = (int) percentType.AcceptsArrowKeys;
                // The same -1..15 guard as on the number page applies to the decimal-places box.
                this.NumericUpDown11.Value = (decimal) (((percentType.DecimalPlaces > 15) || (percentType.DecimalPlaces < -1)) ? -1 : percentType.DecimalPlaces);
                this.TextBox13.Text = percentType.DecimalSeparator;
                this.TextBox14.Text = percentType.PercentSign;
                this.CheckBox22.Checked = percentType.FixedPoint;
                this.ComboBox23.SelectedIndex = (int) percentType.LeadingZero;
                // Two decimals are used when DecimalPlaces is -1; otherwise the raw count is used.
                if (percentType.DecimalPlaces == -1)
                {
                    this.NumericUpDown12.DecimalPlaces = 2;
                    this.NumericUpDown13.DecimalPlaces = 2;
                }
                else
                {
                    this.NumericUpDown12.DecimalPlaces = percentType.DecimalPlaces;
                    this.NumericUpDown13.DecimalPlaces = percentType.DecimalPlaces;
                }
                // Each value box's bounds are set just before its Value. MaximumValue and
                // MinimumValue must lie within them.
                this.NumericUpDown12.Maximum = new decimal(999999999999999L);
                this.NumericUpDown12.Minimum = new decimal(-999999999999999L);
                this.NumericUpDown12.Value = (decimal) percentType.MaximumValue;
                this.NumericUpDown13.Maximum = new decimal(999999999999999L);
                this.NumericUpDown13.Minimum = new decimal(-999999999999999L);
                this.NumericUpDown13.Value = (decimal) percentType.MinimumValue;
                // Both formats use the v + 1 index offset.
                this.ComboBox24.SelectedIndex = (int) percentType.NegativeFormat + 1;
                this.CheckBox23.Checked = percentType.NegativeRed;
                this.ComboBox25.SelectedIndex = (int) percentType.PositiveFormat + 1;
                this.TextBox12.Text = percentType.Separator;
                this.CheckBox26.Checked = percentType.ShowSeparator;
                this.CheckBox25.Checked = percentType.SpinButton;
                // The spin increment boxes use the same setup as on the number and currency pages.
                this.NumericUpDown15.DecimalPlaces = 5;
                this.NumericUpDown15.Maximum = new decimal(-1, -1, -1, false, 0);
                this.NumericUpDown15.Minimum = new decimal(-1, -1, -1, true, 0);
                this.NumericUpDown15.Value = (decimal) percentType.SpinDecimalIncrement;
                this.NumericUpDown15.Increment = new decimal(1, 0, 0, false, 2);
                this.NumericUpDown14.DecimalPlaces = 5;
                this.NumericUpDown14.Maximum = new decimal(-1, -1, -1, false, 0);
                this.NumericUpDown14.Minimum = new decimal(-1, -1, -1, true, 0);
                this.NumericUpDown14.Value = (decimal) percentType.SpinIntegerIncrement;
                this.NumericUpDown14.Increment = decimal.One;
                this.CheckBox24.Checked = percentType.SpinWrap;
                this.ComboBox29.SelectedIndex = (int) percentType.StringTrim;
                this.ComboBox27.SelectedIndex = (int) percentType.TextOrientation;
                this.CheckBox28.Checked = percentType.WordWrap;
                this.CheckBox87.Checked = percentType.ShrinkToFit;
                this.CheckBox27.Checked = percentType.DropDownButton;
                this.ComboBox26.SelectedIndex = (int) percentType.ButtonAlign;
                this.styleRule6.RotationAngle = (int) percentType.TextRotationAngle;
                this.TextBox52.Text = percentType.NullDisplay;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action13)
            {
                // Action13 is the progress page, falling back to a default ProgressCellType.
                ProgressCellType progressType = new ProgressCellType();
                if ((ct != null) && (ct is ProgressCellType))
                {
                    progressType = (ProgressCellType) ct;
                }
                this.TextBox11.Text = progressType.Text;
                this.ComboBox20.SelectedIndex = (int) progressType.TextStyle;
                this.ComboBox21.SelectedIndex = (int) progressType.GradientMode;
                // A null Picture clears the image box rather than reading Image from a null
                // reference.
                if (progressType.Picture == null)
                {
                    this.PictureBox5.Image = null;
                }
                else
                {
                    this.PictureBox5.Image = progressType.Picture.Image;
                }
                // The Maximum and Minimum boxes both accept the full int range, set before their
                // values.
                this.NumericUpDown10.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown10.Minimum = new decimal(int.MinValue);
                this.NumericUpDown10.Value = (decimal) progressType.Maximum;
                this.NumericUpDown9.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown9.Minimum = new decimal(int.MinValue);
                this.NumericUpDown9.Value = (decimal) progressType.Minimum;
                // Fill, second fill and fill text colors use the standard swatch pattern.
                if (progressType.FillColor.IsEmpty)
                {
                    this.Label61.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label61.Text = null;
                }
                this.Label61.BackColor = progressType.FillColor;
                this.Label61.Tag = progressType.FillColor;
                if (progressType.FillColor2.IsEmpty)
                {
                    this.Label244.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label244.Text = null;
                }
                this.Label244.BackColor = progressType.FillColor2;
                this.Label244.Tag = progressType.FillColor2;
                if (progressType.FillTextColor.IsEmpty)
                {
                    this.Label59.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label59.Text = null;
                }
                this.Label59.BackColor = progressType.FillTextColor;
                this.Label59.Tag = progressType.FillTextColor;
                // The four orientations each check one radio button. Any other value leaves all
                // four as they were.
                if (progressType.Orientation == ProgressOrientation.Automatic)
                {
                    this.RadioButton8.Checked = true;
                }
                else if (progressType.Orientation == ProgressOrientation.Horizontal)
                {
                    this.RadioButton11.Checked = true;
                }
                else if (progressType.Orientation == ProgressOrientation.Vertical)
                {
                    this.RadioButton10.Checked = true;
                }
                else if (progressType.Orientation == ProgressOrientation.Hide)
                {
                    this.RadioButton9.Checked = true;
                }
                this.CheckBox21.Checked = progressType.ShowText;
                // The value box is reset to the full int range, replacing the widening done in the
                // pre-step, before the cell value is loaded again below.
                this.NumericUpDown8.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown8.Minimum = new decimal(int.MinValue);
                this.ComboBox22.SelectedIndex = (int) progressType.Style;
                // This check covers only int, float, double and decimal.
                if (((val is int) || (val is float)) || ((val is double) || (val is decimal)))
                {
                    // A value above int.MaxValue prompts the user with a Yes/No box. Yes caps the
                    // box at int.MaxValue; No leaves the box's current value in place. A double of
                    // 3e9 triggers the prompt, while 3.5 is loaded as 3.5.
                    if (Convert.ToDecimal(val) > int.MaxValue)
                    {
                        string message = string.Format(this.Resources.GetString("CellTypeDialog_OutOfRangeErrorMsg"), val.ToString());
                        DialogResult result = MessageBox.Show(this, message, this.spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        if (result == DialogResult.Yes)
                        {
                            this.NumericUpDown8.Value = new decimal(int.MaxValue);
                        }
                    }
                    else
                    {
                        this.NumericUpDown8.Value = Convert.ToDecimal(val);
                    }
                }
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action14)
            {
                // Action14 is the regular expression page, falling back to a default
                // RegularExpressionCellType.
                RegularExpressionCellType regexType = new RegularExpressionCellType();
                if ((ct != null) && (ct is RegularExpressionCellType))
                {
                    regexType = (RegularExpressionCellType) ct;
                }
                this.ComboBox12.SelectedIndex = (int) regexType.AcceptsArrowKeys;
                this.TextBox8.Text = regexType.RegularExpression;
                this.ComboBox11.SelectedIndex = (int) regexType.StringTrim;
                this.ComboBox13.SelectedIndex = (int) regexType.TextOrientation;
                this.CheckBox14.Checked = regexType.WordWrap;
                this.CheckBox88.Checked = regexType.ShrinkToFit;
                this.CheckBox15.Checked = regexType.DropDownButton;
                this.ComboBox14.SelectedIndex = (int) regexType.ButtonAlign;
                // The regular expression page's rotation angle goes to styleRule7.
                this.styleRule7.RotationAngle = (int) regexType.TextRotationAngle;
                this.TextBox49.Text = regexType.NullDisplay;
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action15)
            {
                // Action15 is the rich text page, falling back to a default RichTextCellType.
                RichTextCellType richTextType = new RichTextCellType();
                if ((ct != null) && (ct is RichTextCellType))
                {
                    richTextType = (RichTextCellType) ct;
                }
                this.CheckBox13.Checked = richTextType.WordWrap;
                // The max length box accepts 0..int.MaxValue and is set before the value.
                this.NumericUpDown5.Maximum = int.MaxValue;
                this.NumericUpDown5.Minimum = 0;
                this.NumericUpDown5.Value = (decimal) richTextType.MaxLength;
                this.CheckBox12.Checked = richTextType.Multiline;
                // The three forced scroll bar settings map to items 4, 5 and 6. Every other
                // setting uses its enum value as the index, so items 0..3 must match those values
                // in order.
                if (richTextType.ScrollBars == RichTextBoxScrollBars.ForcedHorizontal)
                {
                    this.ComboBox10.SelectedIndex = 4;
                }
                else if (richTextType.ScrollBars == RichTextBoxScrollBars.ForcedVertical)
                {
                    this.ComboBox10.SelectedIndex = 5;
                }
                else if (richTextType.ScrollBars == RichTextBoxScrollBars.ForcedBoth)
                {
                    this.ComboBox10.SelectedIndex = 6;
                }
                else
                {
                    this.ComboBox10.SelectedIndex = (int) richTextType.ScrollBars;
                }
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action16)
            {
                // Action16 is the slider page, falling back to a default SliderCellType.
                // KnobPicture and TrackPicture must be non-null for the reads below.
                SliderCellType sliderType = new SliderCellType();
                if ((ct != null) && (ct is SliderCellType))
                {
                    sliderType = (SliderCellType) ct;
                }
                // The knob image, transparency color, tolerance, alignment and style each fill
                // their own control. The transparency color is also kept in Label176's Tag.
                this.PictureBox10.Image = sliderType.KnobPicture.Image;
                if (sliderType.KnobPicture.TransparencyColor.IsEmpty)
                {
                    this.Label176.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label176.Text = null;
                }
                this.Label176.BackColor = sliderType.KnobPicture.TransparencyColor;
                this.NumericUpDown31.Value = (decimal) sliderType.KnobPicture.TransparencyTolerance;
                this.Label176.Tag = sliderType.KnobPicture.TransparencyColor;
                this.ComboBox69.SelectedIndex = (int) sliderType.KnobPicture.AlignHorz;
                this.ComboBox68.SelectedIndex = (int) sliderType.KnobPicture.AlignVert;
                this.ComboBox67.SelectedIndex = (int) sliderType.KnobPicture.Style;
                // The track image gets the same treatment as the knob image, but without a
                // tolerance box.
                this.PictureBox11.Image = sliderType.TrackPicture.Image;
                if (sliderType.TrackPicture.TransparencyColor.IsEmpty)
                {
                    this.Label183.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label183.Text = null;
                }
                this.Label183.BackColor = sliderType.TrackPicture.TransparencyColor;
                this.Label183.Tag = sliderType.TrackPicture.TransparencyColor;
                this.ComboBox72.SelectedIndex = (int) sliderType.TrackPicture.AlignHorz;
                this.ComboBox71.SelectedIndex = (int) sliderType.TrackPicture.AlignVert;
                this.ComboBox70.SelectedIndex = (int) sliderType.TrackPicture.Style;
                this.CheckBox69.Checked = sliderType.ChangeOnFocus;
                if (sliderType.KnobColor.IsEmpty)
                {
                    this.Label186.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label186.Text = null;
                }
                this.Label186.BackColor = sliderType.KnobColor;
                this.Label186.Tag = sliderType.KnobColor;
                // Knob width, tick spacing, tick length and track width each get a 0..255 range
                // set before the value. Tick spacing starts at 1 instead of 0.
                this.NumericUpDown32.Maximum = new decimal(255);
                this.NumericUpDown32.Minimum = new decimal(0);
                this.NumericUpDown32.Value = (decimal) sliderType.KnobWidth;
                // The slider's Maximum and Minimum boxes accept the full int range.
                this.NumericUpDown36.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown36.Minimum = new decimal(int.MinValue);
                this.NumericUpDown36.Value = (decimal) sliderType.Maximum;
                this.NumericUpDown35.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown35.Minimum = new decimal(int.MinValue);
                this.NumericUpDown35.Value = (decimal) sliderType.Minimum;
                // Bottom, Right and Top check RadioButton25, 27 and 26, and any other orientation
                // checks RadioButton24.
                if (sliderType.Orientation == SliderOrientation.Bottom)
                {
                    this.RadioButton25.Checked = true;
                }
                else if (sliderType.Orientation == SliderOrientation.Right)
                {
                    this.RadioButton27.Checked = true;
                }
                else if (sliderType.Orientation == SliderOrientation.Top)
                {
                    this.RadioButton26.Checked = true;
                }
                else
                {
                    this.RadioButton24.Checked = true;
                }
                this.NumericUpDown37.Maximum = new decimal(255);
                this.NumericUpDown37.Minimum = new decimal(1);
                this.NumericUpDown37.Value = (decimal) sliderType.TickSpacing;
                this.NumericUpDown38.Maximum = new decimal(255);
                this.NumericUpDown38.Minimum = new decimal(0);
                this.NumericUpDown38.Value = (decimal) sliderType.TickLength;
                if (sliderType.TrackColor.IsEmpty)
                {
                    this.Label188.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label188.Text = null;
                }
                this.Label188.BackColor = sliderType.TrackColor;
                this.Label188.Tag = sliderType.TrackColor;
                this.NumericUpDown33.Maximum = new decimal(255);
                this.NumericUpDown33.Minimum = new decimal(0);
                this.NumericUpDown33.Value = (decimal) sliderType.TrackWidth;
                // The value box is reset to the full int range, replacing the pre-step widening,
                // before the cell value is loaded again below.
                this.NumericUpDown34.Maximum = new decimal(int.MaxValue);
                this.NumericUpDown34.Minimum = new decimal(int.MinValue);
                if (sliderType.TickColor.IsEmpty)
                {
                    this.Label286.Text = this.Resources.GetString("Color_NotSet");
                }
                else
                {
                    this.Label286.Text = null;
                }
                this.Label286.BackColor = sliderType.TickColor;
                this.Label286.Tag = sliderType.TickColor;
                // The same over-range prompt as on the progress page applies to the slider value.
                // Yes caps it at int.MaxValue; No leaves it as set before.
                if (((val is int) || (val is float)) || ((val is double) || (val is decimal)))
                {
                    if (Convert.ToDecimal(val) > int.MaxValue)
                    {
                        string message = string.Format(this.Resources.GetString("CellTypeDialog_OutOfRangeErrorMsg"), val.ToString());
                        DialogResult result = MessageBox.Show(this, message, this.spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        if (result == DialogResult.Yes)
                        {
                            this.NumericUpDown34.Value = new decimal(int.MaxValue);
                        }
                    }
                    else
                    {
                        this.NumericUpDown34.Value = Convert.ToDecimal(val);
                    }
                }
            }
            else if (this.ActiveCellTypeKind == ToolAction.Action17)
            {
                // Action17 is the full text page. It uses the same TextCellType class as the
                // Action8 page but a separate set of controls.
                TextCellType textType = new TextCellType();
                if ((ct != null) && (ct is TextCellType))
                {
                    textType = (TextCellType) ct;
                }
                this.ComboBox60.SelectedIndex = (int) textType.AcceptsArrowKeys;
                this.BorderCheck.Checked = textType.WordWrap;
                this.BorderOption.Checked = textType.ShrinkToFit;
                this.ComboBox55.SelectedIndex = (int) textType.CharacterCasing;
                this.ComboBox54.SelectedIndex = (int) textType.CharacterSet;
                this.ComboBox57.SelectedIndex = (int) textType.TextOrientation;
                this.ComboBox53.SelectedIndex = (int) textType.HotkeyPrefix;
                // The max length box accepts 0..int.MaxValue and is set before the value.
                this.NumericUpDown30.Maximum = int.MaxValue;
                this.NumericUpDown30.Minimum = 0;
                this.NumericUpDown30.Value = (decimal) textType.MaxLength;
                this.CheckBox58.Checked = textType.Multiline;
                // The password character is shown through char.ToString, which always yields a
                // one-character string.
                this.TextBox23.Text = textType.PasswordChar.ToString();
                this.ComboBox56.SelectedIndex = (int) textType.ScrollBars;
                this.ComboBox59.SelectedIndex = (int) textType.StringTrim;
                this.CheckBox60.Checked = textType.DropDownButton;
                this.ComboBox58.SelectedIndex = (int) textType.ButtonAlign;
                // The text page's rotation angle goes to styleRule3, and its null display text
                // goes to textNullText.
                this.styleRule3.RotationAngle = (int) textType.TextRotationAngle;
                this.textNullText.Text = textType.NullDisplay;
            }
        }
    }
}
