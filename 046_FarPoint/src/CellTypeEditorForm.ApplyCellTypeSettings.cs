/*
 * Turns the settings in the cell type editor's controls into a Spread cell type for the slot held
 * in CellType, applies it with ApplyCellType, and for some slots also sets a sample value with
 * SetSelectedValue. ApplyCellTypeSettings first handles the barcode and color picker slots on
 * their own. It then builds one background Picture that most branches share, clones
 * currentCellType so settings that no control covers carry over, and runs one branch per slot. A
 * failed range check shows a message, focuses a control and returns false before that slot's type
 * is applied. Several branches also write the form fields suppressEvents and isLoaded.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;

internal partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Returns the swatch's BackColor when its text is empty, and otherwise the Color boxed in its
    /// Tag. A Tag that holds no Color makes the unboxing cast throw. The button, hyperlink,
    /// progress and slider branches read their colors through this helper.
    /// </summary>
    private static Color ReadSwatchColor(Control swatch)
    {
        if (swatch.Text.Length == 0)
        {
            return swatch.BackColor;
        }
        return (Color)swatch.Tag;
    }

    /// <summary>
    /// Returns the text box lines with at most one trailing empty line dropped, so a box whose text
    /// ends in a line break adds no empty item. Example: "a", a break, "b", a break gives Lines
    /// ["a", "b", ""] and the result ["a", "b"]. "a" followed by two breaks gives ["a", "", ""],
    /// which becomes ["a", ""].
    /// </summary>
    private static string[] ReadListLines(TextBoxBase box)
    {
        string[] lines = box.Lines;
        // A null or empty Lines array yields a new zero-length array rather than null, so the
        // Items and ItemData properties fed from here never receive null.
        if (lines == null || lines.Length == 0)
        {
            return new string[0];
        }
        // Only the last element is examined, so empty lines in the middle survive and become empty
        // items at their positions.
        if (Convert.ToString(lines[lines.Length - 1]).Length == 0)
        {
            string[] trimmed = new string[lines.Length - 1];
            Array.Copy(lines, trimmed, lines.Length - 1);
            return trimmed;
        }
        return lines;
    }

    /// <summary>
    /// Reads the controls for the slot in CellType, builds the matching cell type and applies it.
    /// It returns false only when the currency, date-time, number, percent, progress, slider or
    /// hyperlink-area check fails, after a message box and a focus change. Because those checks sit
    /// inside the branches, properties assigned before a failed check belong to an instance that is
    /// never applied. In every other case it returns true, including when the plugin branch
    /// swallows an exception.
    /// </summary>
    private bool ApplyCellTypeSettings()
    {
        // picture stays null only for Slot00, the one slot for which neither picture-building
        // block below runs; the button branch never reads it.
        FarPoint.Win.Picture picture = null;
        // Color.Empty remains the transparency color whenever the chosen swatch shows any text.
        Color transparencyColor = Color.Empty;
        // tolerance keeps 0 only until one of the picture blocks below parses or falls back to a
        // Tag value.
        int tolerance = 0;
        ICellType clonedType;

        // Barcode slot: a fresh BarCodeCellType is filled and applied here. The per-slot else-if
        // chain further down has no branch for Slot22, so nothing later replaces this type.
        if (CellType == SlotIndex.Slot22)
        {
            BarCodeCellType barCode = new BarCodeCellType();
            barCode.DisplayCheckDigit = PreviewEnabledCheckBox.Checked;
            // The radios are tested in order, and the first checked one picks the symbology. If
            // none is checked, Type keeps whatever BarCodeCellType sets on construction, and the
            // type-specific options below then match no case.
            if (ButtonStyleSunkenRadio.Checked)
            {
                barCode.Type = new Code128();
            }
            else if (ButtonAlignBottomRadio.Checked)
            {
                barCode.Type = new Code39();
            }
            else if (ButtonAlignTopRadio.Checked)
            {
                barCode.Type = new Code49();
            }
            else if (ButtonPositionBottomRadio.Checked)
            {
                barCode.Type = new Code93();
            }
            else if (ButtonAlignRightRadio.Checked)
            {
                barCode.Type = new EAN128();
            }
            else if (ButtonAlignCenterRadio.Checked)
            {
                barCode.Type = new ITF();
            }
            else if (ButtonPositionFrontRadio.Checked)
            {
                barCode.Type = new JAN13();
            }
            else if (ButtonSizeLargeRadio.Checked)
            {
                barCode.Type = new JAN8();
            }
            else if (ButtonAlignLeftRadio.Checked)
            {
                barCode.Type = new JapanesePostal();
            }
            else if (ButtonStyleRaisedRadio.Checked)
            {
                barCode.Type = new NW7();
            }
            else if (ButtonPositionBackRadio.Checked)
            {
                barCode.Type = new PDF417();
            }
            else if (ButtonAlignMiddleRadio.Checked)
            {
                barCode.Type = new PostNet();
            }
            else if (ButtonStyleFlatRadio.Checked)
            {
                barCode.Type = new QRCode();
            }
            else if (ButtonPositionTopRadio.Checked)
            {
                barCode.Type = new UPC();
            }
            GetBarCodeTypeName();

            // PostNet takes only a fixed length of 5, 10 or 12, and any other up-down value leaves
            // FixedLength untouched. Every other symbology takes the value as is. Example: 11 with
            // PostNet keeps the default, while 11 with Code39 sets 11. The int cast truncates any
            // fraction toward zero.
            if (barCode.Type is PostNet)
            {
                if (PreviewValueUpDown.Value == 5m || PreviewValueUpDown.Value == 10m || PreviewValueUpDown.Value == 12m)
                {
                    barCode.FixedLength = (int)PreviewValueUpDown.Value;
                }
            }
            else
            {
                barCode.FixedLength = (int)PreviewValueUpDown.Value;
            }

            // Rotation follows the same first-checked-wins order. With no rotation radio checked,
            // the property keeps its default.
            if (DecimalFloatingRadio.Checked)
            {
                barCode.Rotation = Rotation.Rotation0;
            }
            else if (DecimalFixedRadio.Checked)
            {
                barCode.Rotation = Rotation.Rotation180;
            }
            else if (DecimalNoneRadio.Checked)
            {
                barCode.Rotation = Rotation.Rotation270;
            }
            else if (DecimalScientificRadio.Checked)
            {
                barCode.Rotation = Rotation.Rotation90;
            }
            barCode.AdjustSize = ColorEnabledCheckBox.Checked;
            barCode.AutoStretch = isInitializing;
            // Unit must be set before the size and padding conversions below, because each
            // CorrectParam call is passed barCode.Unit. The cast unboxes SelectedValue, so the
            // combo must be bound to Unit values or the cast throws.
            barCode.Unit = (Unit)ColorComboBox.SelectedValue;

            // A value of -1 is stored as an empty string instead of being converted. Any other
            // value is turned into text and passed through CorrectParam together with the unit
            // chosen above. The same rule applies to the width and to both padding values that
            // follow.
            if (MarginBottomUpDown.Value == decimal.MinusOne)
            {
                barCode.BarSize.Height = "";
            }
            else
            {
                barCode.BarSize.Height = BarCodeHelper.CorrectParam(MarginBottomUpDown.Value.ToString(), barCode.Unit);
            }
            if (MarginRightUpDown.Value == decimal.MinusOne)
            {
                barCode.BarSize.Width = "";
            }
            else
            {
                barCode.BarSize.Width = BarCodeHelper.CorrectParam(MarginRightUpDown.Value.ToString(), barCode.Unit);
            }
            if (MarginLeftUpDown.Value == decimal.MinusOne)
            {
                barCode.BarCodePadding.Left = "";
            }
            else
            {
                barCode.BarCodePadding.Left = BarCodeHelper.CorrectParam(MarginLeftUpDown.Value.ToString(), barCode.Unit);
            }
            if (MarginTopUpDown.Value == decimal.MinusOne)
            {
                barCode.BarCodePadding.Right = "";
            }
            else
            {
                barCode.BarCodePadding.Right = BarCodeHelper.CorrectParam(MarginTopUpDown.Value.ToString(), barCode.Unit);
            }

            // The message flag and text are copied directly. The message position radios below are
            // first-checked-wins, and with none checked MessagePosition keeps its default.
            barCode.Message = FontWordWrapCheckBox.Checked;
            barCode.MessageValue = FontSampleTextBox.Text;
            if (FontItalicRadio.Checked)
            {
                barCode.MessagePosition = MessagePosition.Center;
            }
            else if (FontStrikeRadio.Checked)
            {
                barCode.MessagePosition = MessagePosition.Default;
            }
            else if (FontRegularRadio.Checked)
            {
                barCode.MessagePosition = MessagePosition.Even;
            }
            else if (FontUnderlineRadio.Checked)
            {
                barCode.MessagePosition = MessagePosition.Left;
            }
            else if (FontBoldRadio.Checked)
            {
                barCode.MessagePosition = MessagePosition.Right;
            }

            // StartDateRange supplies the symbology-specific options; when it is null, all of them
            // stay at their defaults. If its dialog was not accepted, CopySettings(StartDateRange,
            // EndDateRange) runs first, so every value read below is taken after that copy.
            if (StartDateRange != null)
            {
                if (!StartDateRange.DialogAccepted)
                {
                    CopySettings(StartDateRange, EndDateRange);
                }
                // Only the options of the symbology chosen above are read. Pattern matching binds
                // the typed instance, and types with no extra options here, such as Code128 or
                // JAN13, fall through the whole chain.
                if (barCode.Type is Code39 code39)
                {
                    code39.FullAscii = StartDateRange.fullAsciiCheckBox.Checked;
                }
                else if (barCode.Type is Code49 code49)
                {
                    code49.Grouping = StartDateRange.groupingCheckBox.Checked;
                    code49.GroupNo = (int)StartDateRange.groupNoUpDown.Value;
                }
                else if (barCode.Type is ITF itf)
                {
                    itf.BearerBar = StartDateRange.bearerBarCheckBox.Checked;
                }
                else if (barCode.Type is PDF417 pdf417)
                {
                    // Row is set only within 3 to 90, and Column only within 1 to 30; values
                    // outside those ranges keep the PDF417 defaults. Example: row 2 with column 31
                    // changes neither, while row 45 with column 10 sets both. ErrorLevel and the
                    // Normal/Simple type are taken without any range check.
                    if (StartDateRange.rowUpDown.Value != decimal.MinusOne && StartDateRange.rowUpDown.Value >= 3m && StartDateRange.rowUpDown.Value <= 90m)
                    {
                        pdf417.Row = (int)StartDateRange.rowUpDown.Value;
                    }
                    if (StartDateRange.columnUpDown.Value >= decimal.One && StartDateRange.columnUpDown.Value <= 30m)
                    {
                        pdf417.Column = (int)StartDateRange.columnUpDown.Value;
                    }
                    pdf417.ErrorLevel = (int)StartDateRange.errorLevelUpDown.Value;
                    if (StartDateRange.pdfNormalRadio.Checked)
                    {
                        pdf417.Type = PDF417.PDF417Type.Normal;
                    }
                    else
                    {
                        pdf417.Type = PDF417.PDF417Type.Simple;
                    }
                }
                else if (barCode.Type is QRCode qrCode)
                {
                    // Version and the connection number are truncated from the up-downs by the int
                    // cast. Each of the three radio groups below is first-checked-wins, and a
                    // group with no checked radio leaves its property unchanged.
                    qrCode.Version = (int)StartDateRange.versionUpDown.Value;
                    qrCode.Connection = StartDateRange.connectionCheckBox.Checked;
                    qrCode.ConnectionNumber = (int)StartDateRange.connectionNoUpDown.Value;
                    if (StartDateRange.model1Radio.Checked)
                    {
                        qrCode.Model = QRCode.QRCodeModel.Model1;
                    }
                    else if (StartDateRange.model2Radio.Checked)
                    {
                        qrCode.Model = QRCode.QRCodeModel.Model2;
                    }
                    if (StartDateRange.errorHighRadio.Checked)
                    {
                        qrCode.ErrorLevel = QRCode.QRCodeErrorLevel.H;
                    }
                    else if (StartDateRange.errorLowRadio.Checked)
                    {
                        qrCode.ErrorLevel = QRCode.QRCodeErrorLevel.L;
                    }
                    else if (StartDateRange.errorMediumRadio.Checked)
                    {
                        qrCode.ErrorLevel = QRCode.QRCodeErrorLevel.M;
                    }
                    else if (StartDateRange.errorQualityRadio.Checked)
                    {
                        qrCode.ErrorLevel = QRCode.QRCodeErrorLevel.Q;
                    }
                    if (StartDateRange.maskAutoRadio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Auto;
                    }
                    else if (StartDateRange.mask000Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask000;
                    }
                    else if (StartDateRange.mask001Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask001;
                    }
                    else if (StartDateRange.mask010Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask010;
                    }
                    else if (StartDateRange.mask011Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask011;
                    }
                    else if (StartDateRange.mask100Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask100;
                    }
                    else if (StartDateRange.mask101Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask101;
                    }
                    else if (StartDateRange.mask110Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask110;
                    }
                    else if (StartDateRange.mask111Radio.Checked)
                    {
                        qrCode.Mask = QRCode.QRCodeMask.Mask111;
                    }
                }
                else if (barCode.Type is UPC upc)
                {
                    // The UPC variant follows the same first-checked rule.
                    if (StartDateRange.upcARadio.Checked)
                    {
                        upc.Type = UPC.UPCType.UPC_A;
                    }
                    else if (StartDateRange.upcAdd2Radio.Checked)
                    {
                        upc.Type = UPC.UPCType.UPC_Add2;
                    }
                    else if (StartDateRange.upcAdd5Radio.Checked)
                    {
                        upc.Type = UPC.UPCType.UPC_Add5;
                    }
                    else if (StartDateRange.upcERadio.Checked)
                    {
                        upc.Type = UPC.UPCType.UPC_E;
                    }
                    // AddValue comes from free text. Text that Convert.ToInt32 cannot parse, or
                    // that overflows Int32, throws, and the empty catch keeps AddValue at its
                    // previous value without any message.
                    try
                    {
                        upc.AddValue = Convert.ToInt32(StartDateRange.addValueTextBox.Text);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // The barcode type is applied before the preview text is checked. The sample value is
            // pushed only when IsValid accepts PreviewTextBox.Text for the configured symbology;
            // otherwise the cell gets the new type but no new value.
            ApplyCellType(barCode, false);
            if (barCode.IsValid(PreviewTextBox.Text))
            {
                SetSelectedValue(PreviewTextBox.Text);
            }
        }

        // Color picker slot: like Slot22, it has no branch in the chain below. CustomColors
        // unboxes editorState as int[], so that field must hold such an array or null while this
        // slot is active.
        if (CellType == SlotIndex.Slot23)
        {
            ColorPickerCellType colorPicker = new ColorPickerCellType();
            colorPicker.AllowFullOpen = AllowSortCheckBox.Checked;
            colorPicker.AnyColor = ShowGridLinesCheckBox.Checked;
            colorPicker.Caption = TitleTextBox.Text;
            colorPicker.DropDown = AllowResizeCheckBox.Checked;
            colorPicker.FullOpen = ShowHeadersCheckBox.Checked;
            colorPicker.SolidColorOnly = ReadOnlyCheckBox.Checked;
            colorPicker.UnknownText = CaptionTextBox.Text;
            colorPicker.CustomColors = (int[])editorState;
            // These style tests are independent ifs rather than a chain, so if several were
            // checked, the last one tested would win. With none checked, Style keeps its default.
            // The unknown-text style below follows the same pattern.
            if (AlignJustifyRadio.Checked)
            {
                colorPicker.Style = ColorPickerStyle.Fill;
            }
            if (AlignCenterRadio.Checked)
            {
                colorPicker.Style = ColorPickerStyle.Boxed;
            }
            if (AlignRightRadio.Checked)
            {
                colorPicker.Style = ColorPickerStyle.FillWithText;
            }
            if (AlignLeftRadio.Checked)
            {
                colorPicker.Style = ColorPickerStyle.BoxedWithText;
            }
            if (BorderDashedRadio.Checked)
            {
                colorPicker.UnknownTextStyle = UnknownTextStyle.Blank;
            }
            if (BorderNoneRadio.Checked)
            {
                colorPicker.UnknownTextStyle = UnknownTextStyle.Custom;
            }
            if (BorderSolidRadio.Checked)
            {
                colorPicker.UnknownTextStyle = UnknownTextStyle.Name;
            }
            // The int cast truncates the up-down decimal toward zero.
            colorPicker.BoxWidth = (int)BorderWidthUpDown.Value;
            ApplyCellType(colorPicker, false);
        }

        // Every slot except Slot00 and Slot07 builds its background Picture from the background
        // panel: image, render style, transparency color, tolerance and both alignments. The
        // combos' SelectedIndex values are cast straight to the enums, so each combo's item order
        // must match the enum's numeric values.
        if (CellType != SlotIndex.Slot00 && CellType != SlotIndex.Slot07)
        {
            if (BgTransparencyColorSwatch.Text.Length == 0)
            {
                transparencyColor = BgTransparencyColorSwatch.BackColor;
            }
            // Tolerance is parsed from the text box. When that text is not a valid integer, the
            // Tag is converted instead. Convert.ToInt32 of a null Tag yields 0, but a Tag that
            // cannot be converted throws out of this method.
            try
            {
                tolerance = Convert.ToInt32(OptionsValueTextBox.Text);
            }
            catch
            {
                tolerance = Convert.ToInt32(OptionsValueTextBox.Tag);
            }
            picture = new FarPoint.Win.Picture(BgImagePicture.Image, (FarPoint.Win.RenderStyle)ButtonAlignCombo.SelectedIndex, transparencyColor, tolerance, (FarPoint.Win.HorizontalAlignment)ButtonPositionCombo.SelectedIndex, (FarPoint.Win.VerticalAlignment)ButtonStyleCombo.SelectedIndex);
        }
        else if (CellType == SlotIndex.Slot07)
        {
            if (ImageFileLabel.Text.Length == 0)
            {
                transparencyColor = ImageFileLabel.BackColor;
            }
            try
            {
                tolerance = Convert.ToInt32(OptionsNameTextBox.Text);
            }
            catch
            {
                tolerance = Convert.ToInt32(OptionsNameTextBox.Tag);
            }
            picture = new FarPoint.Win.Picture(ButtonIconBox.Image, (FarPoint.Win.RenderStyle)ImageSizeCombo.SelectedIndex, transparencyColor, tolerance, (FarPoint.Win.HorizontalAlignment)FormatComboBox.SelectedIndex, (FarPoint.Win.VerticalAlignment)ImageScaleCombo.SelectedIndex);
        }

        // Cloning the current cell type lets each branch start from the existing settings, so
        // properties no control covers survive the edit. When currentCellType is not ICloneable,
        // or is a different kind of type, the as casts below give null and a new default instance
        // is used instead.
        clonedType = null;
        if (currentCellType is ICloneable cloneable)
        {
            clonedType = (ICellType)cloneable.Clone();
        }

        if (CellType == SlotIndex.Slot00)
        {
            // Only the colors, texts, pictures and layout values read here change; everything else
            // comes from the clone. The combo indices are cast directly to the FarPoint, drawing
            // and text enums, so combo order must match their values.
            ButtonCellType button = clonedType as ButtonCellType ?? new ButtonCellType();
            button.ButtonColor = ReadSwatchColor(ButtonColorSwatch);
            button.DarkColor = ReadSwatchColor(DarkColorSwatch);
            button.LightColor = ReadSwatchColor(LightColorSwatch);
            button.Text = NestedSecondTextBox.Text;
            button.TextDown = NestedTextBox.Text;
            button.TextColor = ReadSwatchColor(NestedFooterTextLabel);
            button.TwoState = NestedThirdCheckBox.Checked;
            button.WordWrap = NestedSecondCheckBox.Checked;
            button.UseVisualStyleBackColor = NestedFirstCheckBox.Checked;
            button.Picture = ButtonPicture.Image;
            button.PictureDown = ButtonDownPicture.Image;
            // ShadowSize truncates the up-down value toward zero.
            button.ShadowSize = (int)IntegerInput.Value;
            button.TextAlign = (FarPoint.Win.ButtonTextAlign)NestedFourthCombo.SelectedIndex;
            button.TextOrientation = (FarPoint.Win.TextOrientation)NestedFirstCombo.SelectedIndex;
            button.ButtonColor2 = ReadSwatchColor(ButtonColor2Swatch);
            button.BackgroundStyle = (FarPoint.Win.BackStyle)NestedSecondCombo.SelectedIndex;
            button.GradientMode = (LinearGradientMode)NestedThirdCombo.SelectedIndex;
            button.HotkeyPrefix = (HotkeyPrefix)NestedFifthCombo.SelectedIndex;
            button.TextRotationAngle = editorIndex;
            button.TextRotationAngle = (double)NestedCountUpDown.Value;
            ApplyCellType(button, false);
        }
        else if (CellType == SlotIndex.Slot01)
        {
            // Check box: the caption and the three state texts are copied verbatim, and an empty
            // box gives an empty string.
            CheckBoxCellType checkBox = clonedType as CheckBoxCellType ?? new CheckBoxCellType();
            checkBox.Caption = SortDeepFourthTextBox.Text;
            checkBox.TextFalse = SortDeepThirdTextBox.Text;
            checkBox.TextIndeterminate = SortDeepSecondTextBox.Text;
            checkBox.TextTrue = SortDeepTextBox.Text;
            // The nine state pictures map one to one from picture boxes. A box with no image sets
            // that state's picture to null.
            checkBox.Picture.FalseDisabled = CheckFalseDisabledPicture.Image;
            checkBox.Picture.FalsePressed = CheckFalsePressedPicture.Image;
            checkBox.Picture.False = CheckFalsePicture.Image;
            checkBox.Picture.TrueDisabled = CheckTrueDisabledPicture.Image;
            checkBox.Picture.TruePressed = CheckTruePressedPicture.Image;
            checkBox.Picture.True = CheckTruePicture.Image;
            checkBox.Picture.IndeterminateDisabled = CheckIndeterminateDisabledPicture.Image;
            checkBox.Picture.IndeterminatePressed = CheckIndeterminatePressedPicture.Image;
            checkBox.Picture.Indeterminate = CheckIndeterminatePicture.Image;
            checkBox.ThreeState = SortDeepCheckBox.Checked;
            checkBox.TextAlign = (FarPoint.Win.ButtonTextAlign)SortDeepCombo.SelectedIndex;
            checkBox.HotkeyPrefix = (HotkeyPrefix)FilterRangeTenthCombo.SelectedIndex;
            checkBox.FocusRectangle = (FarPoint.Win.FocusRectangle)DeepRangeTenthCombo.SelectedIndex;
            // The shared background picture built above is attached here, as in most branches
            // after this one.
            checkBox.BackgroundImage = picture;
            ApplyCellType(checkBox, false);
        }
        else if (CellType == SlotIndex.Slot02)
        {
            ComboBoxCellType comboBox = clonedType as ComboBoxCellType ?? new ComboBoxCellType();
            // Items and ItemData come from separate boxes, line by line, so the nth item pairs
            // with the nth data line. The two lists are not checked for equal length.
            comboBox.Items = ReadListLines(SortSecondTextBox);
            comboBox.ItemData = ReadListLines(SortTextBox);
            comboBox.Editable = SortEnabledCheckBox.Checked;
            comboBox.ListOffset = (int)SortFourthUpDown.Value;
            comboBox.ListWidth = (int)SortThirdUpDown.Value;
            comboBox.MaxDrop = (int)SortSecondUpDown.Value;
            comboBox.MaxLength = (int)SortUpDown.Value;
            // SortDescRadio checked gives Left, and any other state gives Right. For EditorValue,
            // the text and numeric radios pick String and Index, and ItemData is the fallback when
            // neither is checked.
            if (SortDescRadio.Checked)
            {
                comboBox.ListAlignment = FarPoint.Win.ListAlignment.Left;
            }
            else
            {
                comboBox.ListAlignment = FarPoint.Win.ListAlignment.Right;
            }
            if (SortTextRadio.Checked)
            {
                comboBox.EditorValue = EditorValue.String;
            }
            else if (SortNumericRadio.Checked)
            {
                comboBox.EditorValue = EditorValue.Index;
            }
            else
            {
                comboBox.EditorValue = EditorValue.ItemData;
            }
            // Arrow-key handling, auto search, casing and character set come from combo indices
            // cast to their enums, so combo order must follow the enum values.
            comboBox.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)SortSecondCombo.SelectedIndex;
            comboBox.AutoSearch = (FarPoint.Win.AutoSearch)SortCombo.SelectedIndex;
            comboBox.CharacterCasing = (CharacterCasing)SortFourthCombo.SelectedIndex;
            comboBox.CharacterSet = (FarPoint.Win.ComboCharacterSet)SortThirdCombo.SelectedIndex;
            if (SortSecondOrderRadio.Checked)
            {
                comboBox.ButtonAlign = FarPoint.Win.ButtonAlign.Left;
            }
            else
            {
                comboBox.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            }
            comboBox.BackgroundImage = picture;
            ApplyCellType(comboBox, false);
        }
        else if (CellType == SlotIndex.Slot03)
        {
            CurrencyCellType currency = clonedType as CurrencyCellType ?? new CurrencyCellType();
            currency.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)ListExtraThirdCombo.SelectedIndex;
            currency.CurrencySymbol = ListInnerThirdTextBox.Text;
            // A value of -1 leaves the decimal places alone. Otherwise the same count is pushed to
            // the maximum and minimum up-downs before their Text is read below, so the limits are
            // parsed at that precision. Example: with 2 places, a value of 10.456 is shown and
            // parsed as 10.46.
            if (ListExtraThirdUpDown.Value != decimal.MinusOne)
            {
                ListExtraFifthUpDown.DecimalPlaces = (int)ListExtraThirdUpDown.Value;
                ListExtraFourthUpDown.DecimalPlaces = (int)ListExtraThirdUpDown.Value;
                currency.DecimalPlaces = (int)ListExtraThirdUpDown.Value;
            }
            currency.DecimalSeparator = ListInnerSecondTextBox.Text;
            currency.FixedPoint = ListExtraThirdCheckBox.Checked;
            currency.LeadingZero = (LeadingZero)ListTailCombo.SelectedIndex;
            // The check compares Value, not Text. When it fails, the decimal places already pushed
            // to the up-downs stay, but nothing is applied to the cell.
            if (ListExtraFifthUpDown.Value < ListExtraFourthUpDown.Value)
            {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), spread.MessageBoxCaption);
                ListExtraFifthUpDown.Focus();
                return false;
            }
            // Convert.ToDecimal parses with the current culture, the same culture the up-down uses
            // to format its text.
            currency.MaximumValue = Convert.ToDecimal(ListExtraFifthUpDown.Text);
            currency.MinimumValue = Convert.ToDecimal(ListExtraFourthUpDown.Text);
            // The combo index is shifted down by one before the cast: index 0 becomes -1, and
            // index 3 becomes enum value 2. PositiveFormat and the number and percent branches use
            // the same offset.
            currency.NegativeFormat = (CurrencyNegativeFormat)(ListTailSecondCombo.SelectedIndex - 1);
            currency.PositiveFormat = (CurrencyPositiveFormat)(ListTailThirdCombo.SelectedIndex - 1);
            currency.NegativeRed = ListTailCheckBox.Checked;
            currency.Separator = ListInnerTextBox.Text;
            currency.ShowCurrencySymbol = ListInnerSecondCheckBox.Checked;
            currency.ShowSeparator = ListInnerFirstCheckBox.Checked;
            currency.SpinButton = ListExtraSecondCheckBox.Checked;
            currency.SpinDecimalIncrement = (float)ListExtraSecondUpDown.Value;
            currency.SpinIntegerIncrement = (float)ListExtraUpDown.Value;
            currency.SpinWrap = ListExtraCheckBox.Checked;
            currency.StringTrim = (StringTrimming)ListExtraFourthCombo.SelectedIndex;
            currency.TextOrientation = (FarPoint.Win.TextOrientation)ListExtraSecondCombo.SelectedIndex;
            currency.WordWrap = HideCheck.Checked;
            currency.ShrinkToFit = DeepRangeFifthCheckBox.Checked;
            currency.DropDownButton = ListExtraFourthCheckBox.Checked;
            currency.ButtonAlign = (FarPoint.Win.ButtonAlign)ListExtraCombo.SelectedIndex;
            // Static and ReadOnly are mirrored into the form fields suppressEvents and isLoaded.
            // The date-time, general, mask, number, percent, regular expression, rich text and
            // text branches do the same, and the plugin branch reads both back from the plugin
            // object.
            currency.Static = ListExtraSixthCheckBox.Checked;
            suppressEvents = ListExtraSixthCheckBox.Checked;
            currency.ReadOnly = ListExtraSeventhCheckBox.Checked;
            isLoaded = ListExtraSeventhCheckBox.Checked;
            currency.BackgroundImage = picture;
            // Null display, overflow character, auto-complete settings, sub-editor flag and focus
            // position come from form fields rather than controls, so whatever those fields hold
            // at call time is copied. The rotation angle is read from bodyStyle.Angle.
            currency.NullDisplay = cachedText;
            currency.OverflowCharacter = separatorChar;
            currency.AutoCompleteMode = secondAutoCompleteMode;
            currency.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            currency.AutoCompleteSource = secondaryAutoCompleteSource;
            currency.AutoFillAutoCompleteCustomSource = defaultVisible;
            currency.TextRotationAngle = bodyStyle.Angle;
            currency.NullDisplay = CurrencyNullText.Text;
            currency.EnableSubEditor = defaultEnabled;
            currency.FocusPosition = focusPosition;
            ApplyCellType(currency, false);
        }
        else if (CellType == SlotIndex.Slot04)
        {
            DateTimeCellType dateTime = clonedType as DateTimeCellType ?? new DateTimeCellType();
            // Date-time: the AM/PM strings, separators, format and user-defined format are copied
            // directly. The format enum is cast from the combo index.
            dateTime.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)FilterRangeSixthCombo.SelectedIndex;
            dateTime.AMString = FilterRangeSeventhTextBox.Text;
            dateTime.PMString = FilterRangeSixthTextBox.Text;
            dateTime.DateSeparator = FilterRangeNinthTextBox.Text;
            dateTime.TimeSeparator = FilterRangeEighthTextBox.Text;
            dateTime.DateTimeFormat = (DateTimeFormat)FilterRangeSecondCombo.SelectedIndex;
            dateTime.UserDefinedFormat = FilterRangeTextBox.Text;
            // The calendar choice depends on IsJapaneseCulture. There, index 0 is the Japanese
            // calendar, 1 is US English Gregorian, and anything else is localized Gregorian.
            // Elsewhere, index 0 is US English Gregorian and anything else is localized, so index
            // 1 means a different calendar in the two cases.
            if (IsJapaneseCulture)
            {
                if (FilterRangeCombo.SelectedIndex == 0)
                {
                    dateTime.Calendar = new JapaneseCalendar();
                }
                else if (FilterRangeCombo.SelectedIndex == 1)
                {
                    dateTime.Calendar = new GregorianCalendar(GregorianCalendarTypes.USEnglish);
                }
                else
                {
                    dateTime.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
                }
            }
            else if (FilterRangeCombo.SelectedIndex == 0)
            {
                dateTime.Calendar = new GregorianCalendar(GregorianCalendarTypes.USEnglish);
            }
            else
            {
                dateTime.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
            }
            // An empty box gives null rather than an empty array for these name lists. Unlike
            // ReadListLines, a trailing empty line is kept as an entry.
            dateTime.DayNames = FilterRangeSecondTextBox.Lines.Length != 0 ? FilterRangeSecondTextBox.Lines : null;
            dateTime.MonthNames = FilterRangeThirdTextBox.Lines.Length != 0 ? FilterRangeThirdTextBox.Lines : null;
            dateTime.ShortDayNames = FilterRangeFourthTextBox.Lines.Length != 0 ? FilterRangeFourthTextBox.Lines : null;
            dateTime.ShortMonthNames = FilterRangeFifthTextBox.Lines.Length != 0 ? FilterRangeFifthTextBox.Lines : null;

            // The date limits come from cell 0,0 of the two spread views, and the times from the
            // pickers' time of day. Convert.ToDateTime on a null cell value gives
            // DateTime.MinValue.
            dateTime.MaximumDate = Convert.ToDateTime(FilterSecondSpreadView.ActiveSheet.Cells[0, 0].Value);
            dateTime.MaximumTime = FilterEndPicker.Value.TimeOfDay;
            dateTime.MinimumDate = Convert.ToDateTime(FilterSpreadView.ActiveSheet.Cells[0, 0].Value);
            dateTime.MinimumTime = FilterStartPicker.Value.TimeOfDay;
            // Date and time are combined only for the comparison below. Example: the same date for
            // both limits, with a maximum time of 09:00 and a minimum time of 17:00, fails the
            // check even though the dates alone are equal.
            DateTime maximum = new DateTime(dateTime.MaximumDate.Year, dateTime.MaximumDate.Month, dateTime.MaximumDate.Day, dateTime.MaximumTime.Hours, dateTime.MaximumTime.Minutes, dateTime.MaximumTime.Seconds, dateTime.MaximumTime.Milliseconds);
            DateTime minimum = new DateTime(dateTime.MinimumDate.Year, dateTime.MinimumDate.Month, dateTime.MinimumDate.Day, dateTime.MinimumTime.Hours, dateTime.MinimumTime.Minutes, dateTime.MinimumTime.Seconds, dateTime.MinimumTime.Milliseconds);
            // On failure the limits are already set on this instance, but it is never applied.
            // Focus goes to the maximum date view.
            if (maximum < minimum)
            {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), spread.MessageBoxCaption);
                FilterSecondSpreadView.Focus();
                return false;
            }

            dateTime.SpinButton = FilterRangeFourthCheckBox.Checked;
            dateTime.SimpleEdit = DeepRangeFirstCheckBox.Checked;
            dateTime.StringTrim = (StringTrimming)FilterRangeFifthCombo.SelectedIndex;
            dateTime.TextOrientation = (FarPoint.Win.TextOrientation)FilterRangeFourthCombo.SelectedIndex;
            dateTime.WordWrap = DateTimeWordWrapCheckBox.Checked;
            dateTime.ShrinkToFit = AutoOptionBox.Checked;
            dateTime.DropDownButton = FilterRangeThirdCheckBox.Checked;
            dateTime.ButtonAlign = (FarPoint.Win.ButtonAlign)FilterRangeThirdCombo.SelectedIndex;
            if (FilterRangeThirdRadio.Checked)
            {
                dateTime.EditorValue = DateTimeEditorValue.String;
            }
            else if (FilterRangeSecondRadio.Checked)
            {
                dateTime.EditorValue = DateTimeEditorValue.DateTime;
            }
            else
            {
                dateTime.EditorValue = DateTimeEditorValue.DateSerial;
            }
            dateTime.Static = FilterRangeCheckBox.Checked;
            suppressEvents = FilterRangeCheckBox.Checked;
            dateTime.ReadOnly = FilterRangeSecondCheckBox.Checked;
            isLoaded = FilterRangeSecondCheckBox.Checked;
            dateTime.BackgroundImage = picture;

            // The calendar header styles, docks and heights come from combos and up-downs cast to
            // the plugin calendar enums, with header heights truncated by the int cast.
            dateTime.CalendarSingleLineHeader = (FarPoint.PluginCalendar.WinForms.SingleLineHeader)DeepRangeSeventhCombo.SelectedIndex;
            dateTime.CalendarYearHeaderStyle = (FarPoint.PluginCalendar.WinForms.HeaderStyle)DeepRangeSecondCombo.SelectedIndex;
            dateTime.CalendarMonthHeaderStyle = (FarPoint.PluginCalendar.WinForms.HeaderStyle)DeepRangeFirstCombo.SelectedIndex;
            dateTime.CalendarYearHeaderDock = (FarPoint.PluginCalendar.WinForms.HeaderDock)DeepRangeThirdCombo.SelectedIndex;
            dateTime.CalendarMonthHeaderDock = (FarPoint.PluginCalendar.WinForms.HeaderDock)DeepRangeFourthCombo.SelectedIndex;
            dateTime.CalendarWeekdayHeaderDock = (FarPoint.PluginCalendar.WinForms.WeekdayDock)DeepRangeFifthCombo.SelectedIndex;
            dateTime.CalendarMonthHeaderHeight = (int)DeepRangeFirstUpDown.Value;
            dateTime.CalendarYearHeaderHeight = (int)DeepRangeSecondUpDown.Value;
            dateTime.CalendarWeekdayHeaderHeight = (int)DeepRangeThirdUpDown.Value;
            dateTime.CalendarShowSurroundingDays = DeepRangeCheckBox.Checked;

            // Here a swatch with any text yields Color.Empty, whereas ReadSwatchColor would read
            // its Tag. A swatch with empty text gives its BackColor.
            dateTime.CalendarDayBackColor = CalDayBackColorSwatch.Text != "" ? Color.Empty : CalDayBackColorSwatch.BackColor;
            dateTime.CalendarDayForeColor = CalDayForeColorSwatch.Text != "" ? Color.Empty : CalDayForeColorSwatch.BackColor;
            dateTime.CalendarWeekdayBackColor = CalWeekdayBackColorSwatch.Text != "" ? Color.Empty : CalWeekdayBackColorSwatch.BackColor;
            dateTime.CalendarWeekdayForeColor = CalWeekdayForeColorSwatch.Text != "" ? Color.Empty : CalWeekdayForeColorSwatch.BackColor;
            dateTime.CalendarMonthBackColor = CalMonthBackColorSwatch.Text != "" ? Color.Empty : CalMonthBackColorSwatch.BackColor;
            dateTime.CalendarMonthForeColor = CalMonthForeColorSwatch.Text != "" ? Color.Empty : CalMonthForeColorSwatch.BackColor;
            dateTime.CalendarYearBackColor = CalYearBackColorSwatch.Text != "" ? Color.Empty : CalYearBackColorSwatch.BackColor;
            dateTime.CalendarYearForeColor = CalYearForeColorSwatch.Text != "" ? Color.Empty : CalYearForeColorSwatch.BackColor;
            dateTime.CalendarSurroundingDaysColor = CalSurroundColorSwatch.Text != "" ? Color.Empty : CalSurroundColorSwatch.BackColor;

            // A font picker that reports no change yields its OriginalFont instead of
            // SelectedFont.
            dateTime.CalendarDayFont = fontPickerNormal.IsDirty() ? fontPickerNormal.SelectedFont : fontPickerNormal.OriginalFont;
            dateTime.CalendarWeekdayFont = fontPickerBold.IsDirty() ? fontPickerBold.SelectedFont : fontPickerBold.OriginalFont;
            dateTime.CalendarMonthFont = fontPickerItalic.IsDirty() ? fontPickerItalic.SelectedFont : fontPickerItalic.OriginalFont;
            dateTime.CalendarYearFont = fontPickerUnderline.IsDirty() ? fontPickerUnderline.SelectedFont : fontPickerUnderline.OriginalFont;

            // As in the currency branch, the shared form fields supply the null display,
            // auto-complete, sub-editor and focus settings. The rotation angle comes from
            // headerStyle.Angle.
            dateTime.NullDisplay = cachedText;
            dateTime.AutoCompleteMode = secondAutoCompleteMode;
            dateTime.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            dateTime.AutoCompleteSource = secondaryAutoCompleteSource;
            dateTime.AutoFillAutoCompleteCustomSource = defaultVisible;
            dateTime.TextRotationAngle = headerStyle.Angle;
            dateTime.NullDisplay = DateTimeNullText.Text;
            dateTime.EnableSubEditor = defaultEnabled;
            dateTime.FocusPosition = focusPosition;
            ApplyCellType(dateTime, false);
        }
        else if (CellType == SlotIndex.Slot05)
        {
            GeneralCellType general = clonedType as GeneralCellType ?? new GeneralCellType();
            general.TextOrientation = (FarPoint.Win.TextOrientation)ListLastSecondCombo.SelectedIndex;
            general.StringTrim = (StringTrimming)ListLastFourthCombo.SelectedIndex;
            general.FormatString = ListLastTextBox.Text;
            general.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)ListLastFifthCombo.SelectedIndex;
            // The property grids edit format-info objects directly. Their SelectedObject is cast
            // to DateTimeFormatInfo and NumberFormatInfo, so each grid must show an object of that
            // type or null, or the cast throws.
            general.DateTimeFormat = (DateTimeFormatInfo)ListLastPropertyGrid.SelectedObject;
            general.NegativeRed = ListLastFifthCheckBox.Checked;
            general.IsDateFormat = ListLastFourthCheckBox.Checked;
            general.NumberFormat = (NumberFormatInfo)FormatPropertyGrid.SelectedObject;
            general.WordWrap = ListLastCheckBox.Checked;
            general.ShrinkToFit = DeepRangeThirdCheckBox.Checked;
            general.DropDownButton = ListLastSecondCheckBox.Checked;
            general.Multiline = ListLastThirdCheckBox.Checked;
            general.ButtonAlign = (FarPoint.Win.ButtonAlign)ListLastThirdCombo.SelectedIndex;
            general.Static = ListLastSixthCheckBox.Checked;
            suppressEvents = ListLastSixthCheckBox.Checked;
            general.ReadOnly = ListLastSeventhCheckBox.Checked;
            isLoaded = ListLastSeventhCheckBox.Checked;
            general.BackgroundImage = picture;
            // The shared form fields are copied as in the other editable types, with the rotation
            // angle taken from activeStyle.Angle.
            general.NullDisplay = cachedText;
            general.AutoCompleteMode = secondAutoCompleteMode;
            general.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            general.AutoCompleteSource = secondaryAutoCompleteSource;
            general.AutoFillAutoCompleteCustomSource = defaultVisible;
            general.TextRotationAngle = activeStyle.Angle;
            general.NullDisplay = DeepRangeSecondTextBox.Text;
            general.EnableSubEditor = defaultEnabled;
            general.FocusPosition = focusPosition;
            ApplyCellType(general, false);
        }
        else if (CellType == SlotIndex.Slot06)
        {
            HyperLinkCellType hyperLink = clonedType as HyperLinkCellType ?? new HyperLinkCellType();
            // linkText is the text the link areas are checked against. It is the text box value
            // when that has text, otherwise the first link's Link converted to a string, and
            // otherwise empty.
            string linkText = "";
            if (ImageUrlTextBox.Text.Length > 0)
            {
                linkText = ImageUrlTextBox.Text;
            }
            else if (hyperlinkEditor.Links != null && hyperlinkEditor.Links.Length != 0 && hyperlinkEditor.Links[0].Link != null)
            {
                linkText = Convert.ToString(hyperlinkEditor.Links[0].Link);
            }
            // With no links, the clone's Links, LinkAreas and LinkToolTips keep their previous
            // values. Otherwise, three parallel arrays of linkCount entries replace them.
            int linkCount = hyperlinkEditor.Links == null ? 0 : hyperlinkEditor.Links.Length;
            if (linkCount > 0)
            {
                hyperLink.Links = new string[linkCount];
                hyperLink.LinkAreas = new LinkArea[linkCount];
                hyperLink.LinkToolTips = new string[linkCount];
                for (int index = 0; index < linkCount; index++)
                {
                    LinkArea area = hyperlinkEditor.Links[index].LinkArea;
                    // An area is rejected when its length or start is negative, when it has a
                    // positive length against empty text, or when it starts or ends past the text.
                    // Example: for "Hello" (5 characters), Start 3 Length 2 passes, Start 3 Length
                    // 3 ends at 6 and fails, and Start 5 Length 0 passes.
                    if (area.Length < 0 || area.Start < 0 || (area.Length > 0 && linkText.Length == 0) || area.Start > linkText.Length || area.Start + area.Length > linkText.Length)
                    {
                        MessageBox.Show(Resources.GetString("LinkAreaError"), spread.MessageBoxCaption);
                        // Focus goes to the first control named "pgHyper1" found anywhere under
                        // the hyperlink tab, searching nested controls.
                        HyperLinkTab.Controls.Find("pgHyper1", true)[0].Focus();
                        return false;
                    }
                    // Each element copy is guarded separately. An exception leaves that array slot
                    // at its default, and the loop continues with the next element.
                    try
                    {
                        hyperLink.Links[index] = hyperlinkEditor.Links[index].Link;
                    }
                    catch
                    {
                    }
                    try
                    {
                        hyperLink.LinkAreas[index] = hyperlinkEditor.Links[index].LinkArea;
                    }
                    catch
                    {
                    }
                    try
                    {
                        hyperLink.LinkToolTips[index] = hyperlinkEditor.Links[index].LinkToolTip;
                    }
                    catch
                    {
                    }
                }
            }
            // An empty text box stores null as the cell text rather than an empty string.
            if (ImageUrlTextBox.Text != string.Empty)
            {
                hyperLink.Text = ImageUrlTextBox.Text;
            }
            else
            {
                hyperLink.Text = null;
            }
            // The link and visited-link colors go through ReadSwatchColor, so a swatch showing
            // text yields its Tag color.
            hyperLink.LinkColor = ReadSwatchColor(ImageNoteLabel);
            hyperLink.VisitedLinkColor = ReadSwatchColor(ImageInfoLabel);
            hyperLink.BackgroundImage = picture;
            hyperLink.StringTrim = (StringTrimming)DeepRangeNinthCombo.SelectedIndex;
            ApplyCellType(hyperLink, false);
        }
        else if (CellType == SlotIndex.Slot07)
        {
            ImageCellType image = clonedType as ImageCellType ?? new ImageCellType();
            // picture is never null here, because the Slot07 block above always builds it. The
            // image itself is not stored on the cell type; it is sent as the cell value through
            // SetSelectedValue.
            image.Style = picture.Style;
            image.TransparencyColor = picture.TransparencyColor;
            image.TransparencyTolerance = picture.TransparencyTolerance;
            ApplyCellType(image, false);
            SetSelectedValue(picture.Image);
        }
        else if (CellType == SlotIndex.Slot08)
        {
            // Unlike the other branches, this one ignores the clone. It starts from a fresh
            // TextCellType with Static and ReadOnly forced on, and it is the only call here that
            // passes true to ApplyCellType.
            TextCellType staticText = new TextCellType();
            staticText.Multiline = ImageStretchCheckBox.Checked;
            staticText.WordWrap = ImageTileCheckBox.Checked;
            staticText.TextOrientation = (FarPoint.Win.TextOrientation)FirstComboBox.SelectedIndex;
            staticText.StringTrim = (StringTrimming)ImageLayerCombo.SelectedIndex;
            staticText.Static = true;
            staticText.ReadOnly = true;
            staticText.TextRotationAngle = (double)ImageOpacityUpDown.Value;
            staticText.BackgroundImage = picture;
            staticText.NullDisplay = DeepRangeSeventhTextBox.Text;
            staticText.EnableSubEditor = defaultEnabled;
            staticText.FocusPosition = focusPosition;
            ApplyCellType(staticText, true);
            SetSelectedValue(ImageTooltipTextBox.Text);
        }
        else if (CellType == SlotIndex.Slot19)
        {
            ListBoxCellType listBox = clonedType as ListBoxCellType ?? new ListBoxCellType();
            // The list box uses the same line pairing and editor-value fallback as the combo box
            // branch.
            listBox.Items = ReadListLines(FilterRangeEleventhTextBox);
            listBox.ItemData = ReadListLines(FilterRangeTenthTextBox);
            if (FilterRangeSixthRadio.Checked)
            {
                listBox.EditorValue = EditorValue.String;
            }
            else if (FilterRangeFifthRadio.Checked)
            {
                listBox.EditorValue = EditorValue.Index;
            }
            else
            {
                listBox.EditorValue = EditorValue.ItemData;
            }
            // ItemHeight is parsed from the up-down's text with int.Parse, which throws if that
            // text is not a plain integer in the current culture.
            listBox.ItemHeight = int.Parse(FilterRangeInnerSixthUpDown.Text);
            listBox.SelectionMode = (SelectionMode)DeepRangeEighthCombo.SelectedIndex;
            ApplyCellType(listBox, false);
        }
        else if (CellType == SlotIndex.Slot09)
        {
            // Mask: the mask pattern is taken verbatim from its box.
            MaskCellType mask = clonedType as MaskCellType ?? new MaskCellType();
            mask.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)FilterFourthCombo.SelectedIndex;
            mask.Mask = SortDeepSeventhTextBox.Text;
            // The mask character is the first character of the box, and an empty box keeps the
            // existing mask character.
            if (SortDeepEighthTextBox.Text.Length > 0)
            {
                mask.MaskChar = SortDeepEighthTextBox.Text[0];
            }
            mask.StringTrim = (StringTrimming)FilterThirdCombo.SelectedIndex;
            mask.TextOrientation = (FarPoint.Win.TextOrientation)FilterCombo.SelectedIndex;
            mask.WordWrap = FilterCheckBox.Checked;
            mask.ShrinkToFit = DeepRangeSeventhCheckBox.Checked;
            mask.DropDownButton = FilterSecondCheckBox.Checked;
            mask.ButtonAlign = (FarPoint.Win.ButtonAlign)FilterSecondCombo.SelectedIndex;
            mask.Static = FilterThirdCheckBox.Checked;
            suppressEvents = FilterThirdCheckBox.Checked;
            mask.ReadOnly = FilterFourthCheckBox.Checked;
            isLoaded = FilterFourthCheckBox.Checked;
            // The custom mask characters are replaced only when the sheet holds any data. Exactly
            // rows 0..9 are then copied, including empty cells. Otherwise the earlier listItems
            // array, if any, is reused.
            int lastRow = FilterRangeThirdSheet.GetLastNonEmptyRow(FarPoint.Win.Spread.NonEmptyItemFlag.Data);
            if (lastRow >= 0)
            {
                listItems = new string[10];
                for (int row = 0; row <= 9; row++)
                {
                    listItems[row] = FilterRangeThirdSheet.Cells[row, 0].Text;
                }
            }
            if (listItems != null)
            {
                mask.CustomMaskCharacters = listItems;
            }
            mask.BackgroundImage = picture;
            mask.NullDisplay = cachedText;
            mask.AutoCompleteMode = secondAutoCompleteMode;
            mask.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            mask.AutoCompleteSource = secondaryAutoCompleteSource;
            mask.AutoFillAutoCompleteCustomSource = defaultVisible;
            // The rotation angle comes from fifthDependentPanel.Angle, while the other shared
            // fields are copied as in the text-like branches.
            mask.TextRotationAngle = fifthDependentPanel.Angle;
            mask.NullDisplay = DeepRangeEighthTextBox.Text;
            mask.EnableSubEditor = defaultEnabled;
            mask.FocusPosition = focusPosition;
            ApplyCellType(mask, false);
        }
        else if (CellType == SlotIndex.Slot20)
        {
            MultiColumnComboBoxCellType multiColumn = clonedType as MultiColumnComboBoxCellType ?? new MultiColumnComboBoxCellType();
            // The offset, width, data column and drop count are truncated from the up-downs by the
            // int casts.
            multiColumn.ListOffset = (int)FilterRangeInnerFourthUpDown.Value;
            multiColumn.ListWidth = (int)FilterRangeInnerThirdUpDown.Value;
            multiColumn.DataColumn = (int)FilterRangeInnerFifthUpDown.Value;
            multiColumn.MaxDrop = (int)FilterRangeInnerSecondUpDown.Value;
            if (FilterRangeInnerSecondRadio.Checked)
            {
                multiColumn.ListAlignment = FarPoint.Win.ListAlignment.Left;
            }
            else
            {
                multiColumn.ListAlignment = FarPoint.Win.ListAlignment.Right;
            }
            if (FilterRangeInnerFourthRadio.Checked)
            {
                multiColumn.ButtonAlign = FarPoint.Win.ButtonAlign.Left;
            }
            else
            {
                multiColumn.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            }
            multiColumn.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)FilterRangeInnerThirdCombo.SelectedIndex;
            multiColumn.AutoSearch = (FarPoint.Win.AutoSearch)FilterRangeInnerSecondCombo.SelectedIndex;
            multiColumn.StringTrim = (StringTrimming)FilterRangeInnerCombo.SelectedIndex;
            multiColumn.ColumnEdit = (int)FilterRangeInnerUpDown.Value;
            multiColumn.BackgroundImage = picture;
            multiColumn.Editable = FilterRangeInnerCheckBox.Checked;
            // When the current cell type is already a multi-column combo, six list settings that
            // no control here sets are copied from it, so they are kept across the edit.
            if (currentCellType is MultiColumnComboBoxCellType source)
            {
                multiColumn.ColumnEditName = source.ColumnEditName;
                multiColumn.DataColumnName = source.DataColumnName;
                multiColumn.ListBorderStyle = source.ListBorderStyle;
                multiColumn.ListResizeColumns = source.ListResizeColumns;
                multiColumn.ShowColumnHeaders = source.ShowColumnHeaders;
                multiColumn.ShowGridLines = source.ShowGridLines;
            }
            ApplyCellType(multiColumn, false);
        }
        else if (CellType == SlotIndex.Slot10)
        {
            MultiOptionCellType multiOption = clonedType as MultiOptionCellType ?? new MultiOptionCellType();
            multiOption.TextAlign = (FarPoint.Win.ButtonTextAlign)SortDeepTailCombo.SelectedIndex;
            // The option items and their data use the same line pairing as the combo box. The four
            // state pictures map from picture boxes, and an empty box gives null.
            multiOption.Items = ReadListLines(SortDeepSixthTextBox);
            multiOption.ItemData = ReadListLines(SortDeepFifthTextBox);
            // SortDeepFifthRadio checked gives Vertical, and any other state gives Horizontal. The
            // editor value falls back to ItemData as in the combo box.
            if (SortDeepFifthRadio.Checked)
            {
                multiOption.Orientation = FarPoint.Win.RadioOrientation.Vertical;
            }
            else
            {
                multiOption.Orientation = FarPoint.Win.RadioOrientation.Horizontal;
            }
            multiOption.UseMnemonic = SortDeepTailCheckBox.Checked;
            multiOption.Picture.False = MultiFalsePicture.Image;
            multiOption.Picture.FalsePressed = MultiFalsePressedPicture.Image;
            multiOption.Picture.True = MultiTruePicture.Image;
            multiOption.Picture.TruePressed = MultiTruePressedPicture.Image;
            if (SortDeepThirdRadio.Checked)
            {
                multiOption.EditorValue = EditorValue.String;
            }
            else if (SortDeepSecondRadio.Checked)
            {
                multiOption.EditorValue = EditorValue.Index;
            }
            else
            {
                multiOption.EditorValue = EditorValue.ItemData;
            }
            multiOption.BackgroundImage = picture;
            ApplyCellType(multiOption, false);
        }
        else if (CellType == SlotIndex.Slot11)
        {
            NumberCellType number = clonedType as NumberCellType ?? new NumberCellType();
            number.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)ListSortOrderCombo.SelectedIndex;
            // As in the currency branch, -1 leaves the decimal places alone. Otherwise the count
            // goes to both limit up-downs before their Text is parsed, and the check below
            // compares their Values.
            if (ListFirstUpDown.Value != decimal.MinusOne)
            {
                ListThirdUpDown.DecimalPlaces = (int)ListFirstUpDown.Value;
                ListSecondUpDown.DecimalPlaces = (int)ListFirstUpDown.Value;
                number.DecimalPlaces = (int)ListFirstUpDown.Value;
            }
            number.DecimalSeparator = ListSecondTextBox.Text;
            number.FixedPoint = ListEnabledCheckBox.Checked;
            number.LeadingZero = (LeadingZero)ListCombo.SelectedIndex;
            if (ListThirdUpDown.Value < ListSecondUpDown.Value)
            {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), spread.MessageBoxCaption);
                ListThirdUpDown.Focus();
                return false;
            }
            number.ShrinkToFit = DeepRangeSixthCheckBox.Checked;
            // double.Parse reads the up-down text with the current culture, so the limits carry
            // the precision set just above.
            number.MaximumValue = double.Parse(ListThirdUpDown.Text);
            number.MinimumValue = double.Parse(ListSecondUpDown.Text);
            number.NegativeFormat = (NegativeFormat)(ListSortCombo.SelectedIndex - 1);
            number.NegativeRed = ListSortCheckBox.Checked;
            number.Separator = ListFirstTextBox.Text;
            number.ShowSeparator = ListFourthCheckBox.Checked;
            number.SpinButton = ListThirdCheckBox.Checked;
            number.SpinWrap = ListSecondCheckBox.Checked;
            // The spin increments round-trip through Value.ToString() and float.Parse, both in the
            // current culture. Example: 0.5 becomes 0.5f.
            number.SpinDecimalIncrement = float.Parse(ListFifthUpDown.Value.ToString());
            number.SpinIntegerIncrement = float.Parse(ListFourthUpDown.Value.ToString());
            number.StringTrim = (StringTrimming)ListGroupCombo.SelectedIndex;
            number.TextOrientation = (FarPoint.Win.TextOrientation)ListFilterCombo.SelectedIndex;
            number.WordWrap = ListFilterCheckBox.Checked;
            number.DropDownButton = ListItemCheckBox.Checked;
            number.ButtonAlign = (FarPoint.Win.ButtonAlign)ListItemCombo.SelectedIndex;
            number.Static = ListSelectCheckBox.Checked;
            suppressEvents = ListSelectCheckBox.Checked;
            number.ReadOnly = ListMultiCheckBox.Checked;
            isLoaded = ListMultiCheckBox.Checked;
            number.BackgroundImage = picture;
            // The shared form fields are copied as in the currency branch, with the rotation angle
            // taken from borderStyle.Angle. The fraction settings that follow come straight from
            // their controls.
            number.NullDisplay = cachedText;
            number.OverflowCharacter = separatorChar;
            number.AutoCompleteMode = secondAutoCompleteMode;
            number.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            number.AutoCompleteSource = secondaryAutoCompleteSource;
            number.AutoFillAutoCompleteCustomSource = defaultVisible;
            number.TextRotationAngle = borderStyle.Angle;
            number.FractionMode = FilterRangeInnerEighthCheckBox.Checked;
            number.FractionRenderOnly = FilterRangeInnerSeventhCheckBox.Checked;
            number.FractionConvertWholeNumbers = FilterRangeInnerSixthCheckBox.Checked;
            number.FractionCustomFormat = FilterRangeInnerTextBox.Text;
            number.FractionDenominatorDigits = (int)FilterRangeInnerSeventhUpDown.Value;
            number.FractionDenominatorPrecision = (FractionDenominatorPrecision)FilterRangeInnerSixthCombo.SelectedIndex;
            number.NullDisplay = DeepRangeFifthTextBox.Text;
            number.EnableSubEditor = defaultEnabled;
            number.FocusPosition = focusPosition;
            ApplyCellType(number, false);
        }
        else if (CellType == SlotIndex.Slot12)
        {
            PercentCellType percent = clonedType as PercentCellType ?? new PercentCellType();
            percent.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)DeepOptionCombo.SelectedIndex;
            // The decimal-places handling matches the currency and number branches: -1 is skipped,
            // and any other count is pushed to both limit up-downs.
            if (DeepFirstUpDown.Value != decimal.MinusOne)
            {
                DeepSecondUpDown.DecimalPlaces = (int)DeepFirstUpDown.Value;
                DeepThirdUpDown.DecimalPlaces = (int)DeepFirstUpDown.Value;
                percent.DecimalPlaces = (int)DeepFirstUpDown.Value;
            }
            percent.DecimalSeparator = DeepMiddleTextBox.Text;
            percent.PercentSign = DeepLastTextBox.Text;
            percent.FixedPoint = DeepCheckBox.Checked;
            percent.LeadingZero = (LeadingZero)DeepCombo.SelectedIndex;
            // Here DeepSecondUpDown holds the maximum and DeepThirdUpDown the minimum, matching
            // the MaximumValue and MinimumValue reads below.
            if (DeepSecondUpDown.Value < DeepThirdUpDown.Value)
            {
                MessageBox.Show(Resources.GetString("GenericMinMaxError"), spread.MessageBoxCaption);
                DeepSecondUpDown.Focus();
                return false;
            }
            percent.MaximumValue = double.Parse(DeepSecondUpDown.Text);
            percent.MinimumValue = double.Parse(DeepThirdUpDown.Text);
            // Both format combos use the same minus-one index offset as the currency branch.
            percent.NegativeFormat = (PercentNegativeFormat)(DeepSecondCombo.SelectedIndex - 1);
            percent.NegativeRed = DeepToggleCheckBox.Checked;
            percent.PositiveFormat = (PercentPositiveFormat)(DeepThirdCombo.SelectedIndex - 1);
            percent.Separator = DeepFirstTextBox.Text;
            percent.ShowSeparator = DeepFourthCheckBox.Checked;
            percent.SpinButton = DeepThirdCheckBox.Checked;
            percent.SpinDecimalIncrement = (float)DeepFifthUpDown.Value;
            percent.SpinIntegerIncrement = (float)DeepFourthUpDown.Value;
            percent.SpinWrap = DeepSecondCheckBox.Checked;
            percent.StringTrim = (StringTrimming)DeepChoiceCombo.SelectedIndex;
            percent.TextOrientation = (FarPoint.Win.TextOrientation)DeepModeCombo.SelectedIndex;
            percent.WordWrap = DeepOptionCheckBox.Checked;
            percent.ShrinkToFit = DeepRangeEighthCheckBox.Checked;
            percent.DropDownButton = DeepStatusCheckBox.Checked;
            percent.ButtonAlign = (FarPoint.Win.ButtonAlign)DeepStatusCombo.SelectedIndex;
            percent.Static = DeepFlagCheckBox.Checked;
            suppressEvents = DeepFlagCheckBox.Checked;
            percent.ReadOnly = DeepExtraCheckBox.Checked;
            isLoaded = DeepExtraCheckBox.Checked;
            percent.BackgroundImage = picture;
            percent.NullDisplay = cachedText;
            percent.AutoCompleteMode = secondAutoCompleteMode;
            percent.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            percent.AutoCompleteSource = secondaryAutoCompleteSource;
            percent.AutoFillAutoCompleteCustomSource = defaultVisible;
            percent.TextRotationAngle = selectedStyle.Angle;
            percent.NullDisplay = DeepRangeNinthTextBox.Text;
            percent.EnableSubEditor = defaultEnabled;
            percent.FocusPosition = focusPosition;
            ApplyCellType(percent, false);
        }
        else if (CellType == SlotIndex.Slot13)
        {
            ProgressCellType progress = clonedType as ProgressCellType ?? new ProgressCellType();
            progress.Text = LowerTextBox.Text;
            progress.TextStyle = (FarPoint.Win.ProgressTextStyle)LowerFirstCombo.SelectedIndex;
            progress.GradientMode = (LinearGradientMode)LowerSecondCombo.SelectedIndex;
            // This Picture wraps only the preview image. It is separate from the shared background
            // picture assigned further down.
            progress.Picture = new FarPoint.Win.Picture(LowerPreviewBox.Image);
            // The check enforces LowerMaxUpDown at most LowerMinUpDown at most LowerStepUpDown;
            // these become Minimum, the cell value and Maximum. Example: 0, 50, 100 passes. 0,
            // 150, 100 fails and focuses LowerMinUpDown. A step of 0 with a max of 10 fails and
            // focuses LowerStepUpDown.
            if (LowerStepUpDown.Value < LowerMaxUpDown.Value || LowerMinUpDown.Value > LowerStepUpDown.Value || LowerMinUpDown.Value < LowerMaxUpDown.Value)
            {
                MessageBox.Show(Resources.GetString("ProgressMinMaxError"), spread.MessageBoxCaption);
                if (LowerStepUpDown.Value < LowerMaxUpDown.Value)
                {
                    LowerStepUpDown.Focus();
                }
                else
                {
                    LowerMinUpDown.Focus();
                }
                return false;
            }
            progress.Maximum = (int)LowerStepUpDown.Value;
            progress.Minimum = (int)LowerMaxUpDown.Value;
            progress.FillColor = ReadSwatchColor(LowerThirdLabel);
            progress.FillColor2 = ReadSwatchColor(FilterRangeInnerButtonLabel);
            progress.FillTextColor = ReadSwatchColor(LowerFirstLabel);
            // Orientation is first-checked-wins. With none checked, it keeps the value from the
            // clone or the default.
            if (LowerFirstRadio.Checked)
            {
                progress.Orientation = FarPoint.Win.ProgressOrientation.TopToBottom;
            }
            else if (LowerFourthRadio.Checked)
            {
                progress.Orientation = FarPoint.Win.ProgressOrientation.LeftToRight;
            }
            else if (LowerThirdRadio.Checked)
            {
                progress.Orientation = FarPoint.Win.ProgressOrientation.RightToLeft;
            }
            else if (LowerSecondRadio.Checked)
            {
                progress.Orientation = FarPoint.Win.ProgressOrientation.BottomToTop;
            }
            progress.ShowText = LowerEnabledCheckBox.Checked;
            progress.Style = (FarPoint.Win.ProgressStyle)LowerModeCombo.SelectedIndex;
            progress.BackgroundImage = picture;
            ApplyCellType(progress, false);
            // decimal.ToInt32 truncates toward zero, so 49.9 becomes 49.
            SetSelectedValue(decimal.ToInt32(LowerMinUpDown.Value));
        }
        else if (CellType == SlotIndex.Slot14)
        {
            RegularExpressionCellType regex = clonedType as RegularExpressionCellType ?? new RegularExpressionCellType();
            regex.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)ExtraSecondCombo.SelectedIndex;
            regex.RegularExpression = ExtraTextBox.Text;
            regex.StringTrim = (StringTrimming)ExtraFirstCombo.SelectedIndex;
            regex.TextOrientation = (FarPoint.Win.TextOrientation)ExtraThirdCombo.SelectedIndex;
            regex.WordWrap = ExtraFirstCheckBox.Checked;
            regex.ShrinkToFit = DeepRangeNinthCheckBox.Checked;
            regex.DropDownButton = ExtraSecondCheckBox.Checked;
            regex.ButtonAlign = (FarPoint.Win.ButtonAlign)ExtraFourthCombo.SelectedIndex;
            regex.Static = ExtraThirdCheckBox.Checked;
            suppressEvents = ExtraThirdCheckBox.Checked;
            regex.ReadOnly = ExtraFourthCheckBox.Checked;
            isLoaded = ExtraFourthCheckBox.Checked;
            regex.BackgroundImage = picture;
            regex.NullDisplay = cachedText;
            regex.AutoCompleteMode = secondAutoCompleteMode;
            regex.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            regex.AutoCompleteSource = secondaryAutoCompleteSource;
            regex.AutoFillAutoCompleteCustomSource = defaultVisible;
            regex.TextRotationAngle = disabledStyle.Angle;
            regex.NullDisplay = DeepRangeSixthTextBox.Text;
            regex.EnableSubEditor = defaultEnabled;
            regex.FocusPosition = focusPosition;
            ApplyCellType(regex, false);
        }
        else if (CellType == SlotIndex.Slot15)
        {
            RichTextCellType richText = clonedType as RichTextCellType ?? new RichTextCellType();
            richText.WordWrap = OptionsWrapCheckBox.Checked;
            richText.Static = OptionsVisibleCheckBox.Checked;
            suppressEvents = OptionsVisibleCheckBox.Checked;
            richText.ReadOnly = OptionsLockedCheckBox.Checked;
            isLoaded = OptionsLockedCheckBox.Checked;
            richText.MaxLength = (int)OptionsIndentUpDown.Value;
            richText.Multiline = OptionsAutoSizeCheckBox.Checked;
            // The RichTextBoxScrollBars values None, Horizontal, Vertical and Both are 0 to 3 and
            // match combo indices 0 to 3 directly. The forced values are 17, 18 and 19, so indices
            // 4, 5 and 6 are mapped by hand.
            int scrollIndex = OptionsModeCombo.SelectedIndex;
            if (scrollIndex == 4)
            {
                richText.ScrollBars = RichTextBoxScrollBars.ForcedHorizontal;
            }
            else if (scrollIndex == 5)
            {
                richText.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            }
            else if (scrollIndex == 6)
            {
                richText.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            }
            else
            {
                richText.ScrollBars = (RichTextBoxScrollBars)scrollIndex;
            }
            richText.BackgroundImage = picture;
            ApplyCellType(richText, false);
        }
        else if (CellType == SlotIndex.Slot16)
        {
            SliderCellType slider = clonedType as SliderCellType ?? new SliderCellType();
            // Same ordering rule as the progress branch: FilterFifthUpDown (Minimum) at most
            // FilterFourthUpDown (cell value) at most FilterSixthUpDown (Maximum). Example: 0,
            // 120, 100 fails and focuses FilterFourthUpDown, while 50, 60, 40 fails and focuses
            // FilterSixthUpDown.
            if (FilterSixthUpDown.Value < FilterFifthUpDown.Value || FilterFourthUpDown.Value > FilterSixthUpDown.Value || FilterFourthUpDown.Value < FilterFifthUpDown.Value)
            {
                MessageBox.Show(Resources.GetString("SliderMinMaxError"), spread.MessageBoxCaption);
                if (FilterSixthUpDown.Value < FilterFifthUpDown.Value)
                {
                    FilterSixthUpDown.Focus();
                }
                else
                {
                    FilterFourthUpDown.Focus();
                }
                return false;
            }
            // The knob and track pictures take their image, transparency color, alignments and
            // render style from their own controls. The alignment and style combo indices are cast
            // straight to the enums.
            slider.KnobPicture.Image = FilterPictureBox.Image;
            slider.KnobPicture.TransparencyColor = ReadSwatchColor(FilterButtonLabel);
            slider.KnobPicture.TransparencyTolerance = (int)FilterUpDown.Value;
            slider.KnobPicture.AlignHorz = (FarPoint.Win.HorizontalAlignment)FilterSeventhCombo.SelectedIndex;
            slider.KnobPicture.AlignVert = (FarPoint.Win.VerticalAlignment)FilterSixthCombo.SelectedIndex;
            slider.KnobPicture.Style = (FarPoint.Win.RenderStyle)FilterFifthCombo.SelectedIndex;
            slider.TrackPicture.Image = FilterSecondPictureBox.Image;
            slider.TrackPicture.TransparencyColor = ReadSwatchColor(FilterThirdButtonLabel);
            slider.TrackPicture.AlignHorz = (FarPoint.Win.HorizontalAlignment)FilterTenthCombo.SelectedIndex;
            slider.TrackPicture.AlignVert = (FarPoint.Win.VerticalAlignment)FilterNinthCombo.SelectedIndex;
            slider.TrackPicture.Style = (FarPoint.Win.RenderStyle)FilterEighthCombo.SelectedIndex;
            slider.ChangeOnFocus = FilterFifthCheckBox.Checked;
            slider.KnobColor = ReadSwatchColor(FilterFifthButtonLabel);
            // Knob width, tick spacing, tick length and track width are capped at 255 after
            // Convert.ToInt32, which rounds half to even. Example: 300 gives 255, and 2.5 gives 2.
            slider.KnobWidth = Math.Min(Convert.ToInt32(FilterSecondUpDown.Value), 255);
            slider.Maximum = (int)FilterSixthUpDown.Value;
            slider.Minimum = (int)FilterFifthUpDown.Value;
            if (FilterSecondRadio.Checked)
            {
                slider.Orientation = FarPoint.Win.SliderOrientation.HorizontalRightToLeft;
            }
            else if (FilterThirdRadio.Checked)
            {
                slider.Orientation = FarPoint.Win.SliderOrientation.Vertical;
            }
            else if (FilterFourthRadio.Checked)
            {
                slider.Orientation = FarPoint.Win.SliderOrientation.VerticalBottomToTop;
            }
            else
            {
                slider.Orientation = FarPoint.Win.SliderOrientation.Horizontal;
            }
            slider.TickSpacing = Math.Min(Convert.ToInt32(FilterSeventhUpDown.Value), 255);
            slider.TickLength = Math.Min(Convert.ToInt32(FilterEighthUpDown.Value), 255);
            slider.TrackColor = ReadSwatchColor(FilterSeventhLabel2);
            slider.TrackWidth = Math.Min(Convert.ToInt32(FilterThirdUpDown.Value), 255);
            slider.TickColor = ReadSwatchColor(DeepRangeTenthButtonLabel);
            slider.BackgroundImage = picture;
            ApplyCellType(slider, false);
            // The slider value is truncated by decimal.ToInt32 and sent as the cell value after
            // the type is applied.
            SetSelectedValue(decimal.ToInt32(FilterFourthUpDown.Value));
        }
        else if (CellType == SlotIndex.Slot17)
        {
            TextCellType text = clonedType as TextCellType ?? new TextCellType();
            text.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)SortInnerEighthCombo.SelectedIndex;
            text.WordWrap = SortCheck.Checked;
            text.ShrinkToFit = DeepRangeFourthCheckBox.Checked;
            text.Static = SortInnerFourthCheckBox.Checked;
            suppressEvents = SortInnerFourthCheckBox.Checked;
            text.ReadOnly = SortInnerFifthCheckBox.Checked;
            isLoaded = SortInnerFifthCheckBox.Checked;
            // Casing, character set, orientation and hotkey prefix are cast from combo indices, so
            // combo order must follow each enum's values.
            text.CharacterCasing = (CharacterCasing)SortInnerThirdCombo.SelectedIndex;
            text.CharacterSet = (CharacterSet)SortInnerSecondCombo.SelectedIndex;
            text.TextOrientation = (FarPoint.Win.TextOrientation)SortInnerFifthCombo.SelectedIndex;
            text.HotkeyPrefix = (HotkeyPrefix)SortInnerCombo.SelectedIndex;
            text.MaxLength = (int)SortInnerUpDown.Value;
            text.Multiline = SortInnerCheckBox.Checked;
            string password = SortInnerTextBox.Text;
            // Only the first character of the password box is used, and an empty box gives '\0'.
            // Example: "*#" gives '*'.
            text.PasswordChar = password.Length == 0 ? '\0' : password[0];
            text.ScrollBars = (ScrollBars)SortInnerFourthCombo.SelectedIndex;
            text.StringTrim = (StringTrimming)SortInnerSeventhCombo.SelectedIndex;
            text.DropDownButton = SortInnerThirdCheckBox.Checked;
            text.ButtonAlign = (FarPoint.Win.ButtonAlign)SortInnerSixthCombo.SelectedIndex;
            // The shared form fields are copied as in the other text-like branches, with the
            // rotation angle taken from footerStyle.Angle.
            text.NullDisplay = cachedText;
            text.AutoCompleteMode = secondAutoCompleteMode;
            text.AutoCompleteCustomSource = secondAutoCompleteCustomSource;
            text.AutoCompleteSource = secondaryAutoCompleteSource;
            text.AutoFillAutoCompleteCustomSource = defaultVisible;
            text.TextRotationAngle = footerStyle.Angle;
            text.BackgroundImage = picture;
            text.NullDisplay = DeepRangeThirdTextBox.Text;
            text.EnableSubEditor = defaultEnabled;
            text.FocusPosition = focusPosition;
            ApplyCellType(text, false);
        }
        else if (CellType == SlotIndex.Slot21)
        {
            // The plugin cell type from PluginSetting is changed in place through reflection, not
            // cloned. BackgroundImage is set, then Static and ReadOnly are read back into
            // suppressEvents and isLoaded. Any failure, such as GetProperty returning null for a
            // missing property, is swallowed. ApplyCellType is then skipped, the fields set before
            // the failure keep their new values, and the method still returns true.
            try
            {
                ICellType pluginType = PluginSetting.CellType;
                Type type = pluginType.GetType();
                PropertyInfo property = type.GetProperty("BackgroundImage");
                property.SetValue(pluginType, picture, null);
                property = type.GetProperty("Static");
                suppressEvents = Convert.ToBoolean(property.GetValue(pluginType, null));
                property = type.GetProperty("ReadOnly");
                isLoaded = Convert.ToBoolean(property.GetValue(pluginType, null));
                ApplyCellType(pluginType, false);
            }
            catch (Exception)
            {
            }
        }
        // Reached by every slot whose checks passed, and also by any CellType value that matched
        // no branch above.
        return true;
    }
}
