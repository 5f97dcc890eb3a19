/*
 * Compares two cell styles property by property and reports whether the target matches the source.
 * The caller's flags name the properties the target must set; the target must set exactly those,
 * and only flagged values are then compared. The back color, fore color and font name come from
 * parameters rather than from the source. Cell types must be the same runtime class, after which
 * one branch per type compares that type's own settings, including strings, arrays and images.
 * Borders and fonts are compared last, and the first difference found ends the method with false.
 */
#pragma warning disable 1591, 1573
using System;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal partial class SpreadExcelExporter : 
    JalneFenRead,
    JalneFenXml,
    JalneFenBiffRead,
    JalneFenWrite,
    JalneFenBiffWrite,
    IFormatApplier,
    JalneFenBiffRead3,
    JalneFenBiffRead2,
    JalneFenXml2,
    JalneFenWrite2,
    JalneFenRead3,
    JalneFenReadOptimized,
    JalneFenXMlOptimized,
    JalneFenLossless2,
    JalneFenLossless,
    JalneFenXml3,
    ISupportedProduct,
    IProtectionSupport2,
    IProtectionSupport,
    JalneFenBiffWrite3,
    JalneFenBiffWrite2,
    JalneFenBiffWrite4,
    JalneFenBiffWrite5,
    JalneFenBiffWrite6,
    JalneFenXml7,
    JalneFenXml6,
    JalneFenBiffRead4,
    JalneFenSheetBackgroundSupport,
    IOptimizedExcel,
    ISupportMultiThreading,
    JalneFenXml5,
    IOptimizedExcel3,
    IOptimizedExcel2,
    IOptimizedMemoryExcelExport,
    JalneFenRangeGroupSupport,
    JalneFenBiffRead8,
    IUnsupportedData,
    IBackwardCompatibility,
    IOptimizedExcel4
{
    /// <summary>
    /// Returns true only when every requested comparison passes. checkParent,
    /// checkHorizontalAlignment, checkVerticalAlignment, checkFont, checkBorder and checkLocked act
    /// both as "compare this value" switches and as the exact set-state the target must have. A
    /// non-empty backColor or foreColor does the same for the colors. fontName replaces the source
    /// font's name in the font comparison, so it must be non-null whenever checkFont is true, or
    /// Equals on it throws.
    /// </summary>
    internal bool AreStylesEqual(StyleInfo source, StyleInfo target, bool checkParent, Color backColor, Color foreColor, bool checkHorizontalAlignment, bool checkVerticalAlignment, bool checkFont, bool checkBorder, bool checkLocked, string fontName)
    {
      // An empty color means "the target must not set this color". For example, passing
      // Color.Empty as backColor with a target whose back color is set fails the next check,
      // because false != true.
      bool hasBackColor = !backColor.IsEmpty;
      bool hasForeColor = !foreColor.IsEmpty;

      // The target's set-state must equal each flag exactly, in both directions. If checkFont is
      // true and the target sets no font, this returns false. If checkFont is false and the target
      // does set a font, it also returns false. A target with extra set properties never passes.
      if (checkParent != target.IsParentSet() || hasBackColor != target.IsBackColorSet() || hasForeColor != target.IsForeColorSet() || checkHorizontalAlignment != target.IsHorizontalAlignmentSet() || checkVerticalAlignment != target.IsVerticalAlignmentSet() || checkFont != target.IsFontSet() || checkBorder != target.IsBorderSet() || checkLocked != target.IsLockedSet())
      {
        return false;
      }
      // Values are compared only for flagged properties, but cell type presence is always checked:
      // one side null and the other non-null is a mismatch. Colors are compared against the passed
      // colors, not against the source's own colors.
      if (checkParent && source.Parent != target.Parent || (checkHorizontalAlignment && source.HorizontalAlignment != target.HorizontalAlignment || (checkVerticalAlignment && source.VerticalAlignment != target.VerticalAlignment || (checkLocked && source.Locked != target.Locked || (source.CellType == null && target.CellType != null || (source.CellType != null && target.CellType == null || (hasBackColor && backColor != target.BackColor || hasForeColor && foreColor != target.ForeColor)))))))
      {
        return false;
      }
      // Text indent is compared on every call, whatever the flags say. Both the set-state and the
      // value must agree.
      if (source.IsTextIndentSet() != target.IsTextIndentSet())
      {
        return false;
      }
      if (source.TextIndent != target.TextIndent)
      {
        return false;
      }
      // Beyond this point both cell types are non-null, because the presence test above already
      // rejected the case where only one side is null.
      if (source.CellType != null)
      {
        // Requires the same exact runtime class, so a derived cell type never matches its base
        // type. Because the classes are equal, every cast of target.CellType in the branches below
        // cannot fail.
        if (source.CellType.GetType() != target.CellType.GetType())
        {
          return false;
        }
        // Shrink-to-fit is compared for any cell type that supports it, before the type-specific
        // branches run. The target cast is valid because both sides share one class.
        if (source.CellType is IShrinkToFitSupport && ((IShrinkToFitSupport) source.CellType).ShrinkToFit != ((IShrinkToFitSupport) target.CellType).ShrinkToFit)
        {
          return false;
        }
        // The else-if chain means a type that passes several tests is handled only by the first
        // matching branch. Hyperlink, list box, multi-column combo, multi-option, progress,
        // regular expression, rich text and slider types have empty branches. For those, a
        // matching class and shrink-to-fit value are enough, and they never reach the
        // IOOXmlSupport branch even if they implement it.
        if (source.CellType is GeneralCellType)
        {
          GeneralCellType sourceGeneral = (GeneralCellType) source.CellType;
          GeneralCellType targetGeneral = (GeneralCellType) target.CellType;
          // Strings throughout use one three-part pattern: both null counts as equal, exactly one
          // null is a difference, otherwise Equals decides. Here it covers FormatString. Then the
          // date flag, text orientation, rotation angle and word wrap must also match.
          if (sourceGeneral.FormatString == null && targetGeneral.FormatString != null || (sourceGeneral.FormatString != null && targetGeneral.FormatString == null || (sourceGeneral.FormatString != null && !sourceGeneral.FormatString.Equals(targetGeneral.FormatString) || (sourceGeneral.IsDateFormat != targetGeneral.IsDateFormat || sourceGeneral.TextOrientation != targetGeneral.TextOrientation || sourceGeneral.TextRotationAngle != targetGeneral.TextRotationAngle || sourceGeneral.WordWrap != targetGeneral.WordWrap))))
          {
            return false;
          }
          // Once the simple properties agree, the remaining general-format comparison is left to
          // AreCellFormatsEqual. Its false result is passed straight through.
          if (!AreCellFormatsEqual(sourceGeneral, targetGeneral))
          {
            return false;
          }
        }
        else if (source.CellType is CurrencyCellType)
        {
          CurrencyCellType sourceCurrency = (CurrencyCellType) source.CellType;
          CurrencyCellType targetCurrency = (CurrencyCellType) target.CellType;
          // Currency comparison covers decimal places, decimal and group separators, fixed point,
          // leading zero, and positive and negative formats. It also covers red negatives,
          // separator display, text orientation and rotation, word wrap, currency symbol text, and
          // whether the symbol is shown.
          if (sourceCurrency.DecimalPlaces != targetCurrency.DecimalPlaces || (sourceCurrency.DecimalSeparator == null && targetCurrency.DecimalSeparator != null || (sourceCurrency.DecimalSeparator != null && targetCurrency.DecimalSeparator == null || (sourceCurrency.DecimalSeparator != null && !sourceCurrency.DecimalSeparator.Equals(targetCurrency.DecimalSeparator) || (sourceCurrency.FixedPoint != targetCurrency.FixedPoint || sourceCurrency.LeadingZero != targetCurrency.LeadingZero || sourceCurrency.NegativeFormat != targetCurrency.NegativeFormat || sourceCurrency.PositiveFormat != targetCurrency.PositiveFormat || sourceCurrency.NegativeRed != targetCurrency.NegativeRed || (sourceCurrency.Separator == null && targetCurrency.Separator != null || (sourceCurrency.Separator != null && targetCurrency.Separator == null || (sourceCurrency.Separator != null && !sourceCurrency.Separator.Equals(targetCurrency.Separator) || (sourceCurrency.ShowSeparator != targetCurrency.ShowSeparator || sourceCurrency.TextOrientation != targetCurrency.TextOrientation || sourceCurrency.TextRotationAngle != targetCurrency.TextRotationAngle || sourceCurrency.WordWrap != targetCurrency.WordWrap || (sourceCurrency.CurrencySymbol == null && targetCurrency.CurrencySymbol != null || (sourceCurrency.CurrencySymbol != null && targetCurrency.CurrencySymbol == null || (sourceCurrency.CurrencySymbol != null && !sourceCurrency.CurrencySymbol.Equals(targetCurrency.CurrencySymbol) || sourceCurrency.ShowCurrencySymbol != targetCurrency.ShowCurrencySymbol))))))))))))
          {
            return false;
          }
        }
        else if (source.CellType is IDateTimeCellType)
        {
          IDateTimeCellType sourceDateTime = (IDateTimeCellType) source.CellType;
          IDateTimeCellType targetDateTime = (IDateTimeCellType) target.CellType;
          // Date-time formats compare the user-defined format, the AM and PM strings, the date
          // separator, the format enumeration, and text orientation, rotation and word wrap. All
          // strings use the null-aware pattern.
          if (sourceDateTime.UserDefinedFormat == null && targetDateTime.UserDefinedFormat != null || (sourceDateTime.UserDefinedFormat != null && targetDateTime.UserDefinedFormat == null || (sourceDateTime.UserDefinedFormat != null && !sourceDateTime.UserDefinedFormat.Equals(targetDateTime.UserDefinedFormat) || (sourceDateTime.AMString == null && targetDateTime.AMString != null || (sourceDateTime.AMString != null && targetDateTime.AMString == null || (sourceDateTime.AMString != null && !sourceDateTime.AMString.Equals(targetDateTime.AMString) || (sourceDateTime.PMString == null && targetDateTime.PMString != null || (sourceDateTime.PMString != null && targetDateTime.PMString == null || (sourceDateTime.PMString != null && !sourceDateTime.PMString.Equals(targetDateTime.PMString) || (sourceDateTime.DateSeparator == null && targetDateTime.DateSeparator != null || (sourceDateTime.DateSeparator != null && targetDateTime.DateSeparator == null || (sourceDateTime.DateSeparator != null && !sourceDateTime.DateSeparator.Equals(targetDateTime.DateSeparator) || (sourceDateTime.DateTimeFormat != targetDateTime.DateTimeFormat || (sourceDateTime.PMString != null && targetDateTime.PMString == null || (sourceDateTime.PMString != null && !sourceDateTime.PMString.Equals(targetDateTime.PMString) || (sourceDateTime.TextOrientation != targetDateTime.TextOrientation || sourceDateTime.TextRotationAngle != targetDateTime.TextRotationAngle || sourceDateTime.WordWrap != targetDateTime.WordWrap))))))))))))))))
          {
            return false;
          }
          // Day-name arrays must agree on null-ness and length before the loop. That lets the loop
          // index the target array by the source's length without going out of range.
          if (sourceDateTime.DayNames == null && targetDateTime.DayNames != null || (sourceDateTime.DayNames != null && targetDateTime.DayNames == null || sourceDateTime.DayNames != null && sourceDateTime.DayNames.Length != targetDateTime.DayNames.Length))
          {
            return false;
          }
          if (sourceDateTime.DayNames != null && sourceDateTime.DayNames.Length != 0)
          {
            for (int index = 0; index < sourceDateTime.DayNames.Length; index++)
            {
              // Slots where both names are null are skipped as equal. Inside, the first two tests
              // catch a null on only one side, so Equals is reached only when both names are
              // non-null.
              if (sourceDateTime.DayNames[index] != null || targetDateTime.DayNames[index] != null)
              {
                if (sourceDateTime.DayNames[index] == null && targetDateTime.DayNames[index] != null || (sourceDateTime.DayNames[index] != null && targetDateTime.DayNames[index] == null || !sourceDateTime.DayNames[index].Equals(targetDateTime.DayNames[index])))
                {
                  return false;
                }
              }
            }
          }
          // Month names follow the same rules as day names: matching null-ness and length first,
          // then element by element, with two null slots counting as equal.
          if (sourceDateTime.MonthNames == null && targetDateTime.MonthNames != null || (sourceDateTime.MonthNames != null && targetDateTime.MonthNames == null || sourceDateTime.MonthNames != null && sourceDateTime.MonthNames.Length != targetDateTime.MonthNames.Length))
          {
            return false;
          }
          if (sourceDateTime.MonthNames != null && sourceDateTime.MonthNames.Length != 0)
          {
            for (int index = 0; index < sourceDateTime.MonthNames.Length; index++)
            {
              if (sourceDateTime.MonthNames[index] != null || targetDateTime.MonthNames[index] != null)
              {
                if (sourceDateTime.MonthNames[index] == null && targetDateTime.MonthNames[index] != null || (sourceDateTime.MonthNames[index] != null && targetDateTime.MonthNames[index] == null || !sourceDateTime.MonthNames[index].Equals(targetDateTime.MonthNames[index])))
                {
                  return false;
                }
              }
            }
          }
          // Casting to object makes this a reference comparison. Two distinct calendar instances
          // therefore differ even if they describe the same calendar.
          if ((object) sourceDateTime.Calendar != (object) targetDateTime.Calendar)
          {
            return false;
          }
        }
        else if (source.CellType is NumberCellType)
        {
          NumberCellType sourceNumber = (NumberCellType) source.CellType;
          NumberCellType targetNumber = (NumberCellType) target.CellType;
          // Number comparison mirrors the currency checks except that it has no positive format or
          // currency symbol. Decimal places, separators, fixed point, leading zero, negative
          // format, red negatives, separator display, orientation, rotation and word wrap must all
          // match.
          if (sourceNumber.DecimalPlaces != targetNumber.DecimalPlaces || (sourceNumber.DecimalSeparator == null && targetNumber.DecimalSeparator != null || (sourceNumber.DecimalSeparator != null && targetNumber.DecimalSeparator == null || (sourceNumber.DecimalSeparator != null && !sourceNumber.DecimalSeparator.Equals(targetNumber.DecimalSeparator) || (sourceNumber.FixedPoint != targetNumber.FixedPoint || sourceNumber.LeadingZero != targetNumber.LeadingZero || sourceNumber.NegativeFormat != targetNumber.NegativeFormat || sourceNumber.NegativeRed != targetNumber.NegativeRed || (sourceNumber.Separator == null && targetNumber.Separator != null || (sourceNumber.Separator != null && targetNumber.Separator == null || (sourceNumber.Separator != null && !sourceNumber.Separator.Equals(targetNumber.Separator) || (sourceNumber.ShowSeparator != targetNumber.ShowSeparator || sourceNumber.TextOrientation != targetNumber.TextOrientation || sourceNumber.TextRotationAngle != targetNumber.TextRotationAngle || sourceNumber.WordWrap != targetNumber.WordWrap)))))))))
          {
            return false;
          }
        }
        else if (source.CellType is PercentCellType)
        {
          PercentCellType sourcePercent = (PercentCellType) source.CellType;
          PercentCellType targetPercent = (PercentCellType) target.CellType;
          // Percent comparison matches the number settings, adds the positive format and the
          // percent sign string, and leaves out separator display.
          if (sourcePercent.DecimalPlaces != targetPercent.DecimalPlaces || (sourcePercent.DecimalSeparator == null && targetPercent.DecimalSeparator != null || (sourcePercent.DecimalSeparator != null && targetPercent.DecimalSeparator == null || (sourcePercent.DecimalSeparator != null && !sourcePercent.DecimalSeparator.Equals(targetPercent.DecimalSeparator) || (sourcePercent.FixedPoint != targetPercent.FixedPoint || sourcePercent.LeadingZero != targetPercent.LeadingZero || sourcePercent.NegativeFormat != targetPercent.NegativeFormat || sourcePercent.PositiveFormat != targetPercent.PositiveFormat || sourcePercent.NegativeRed != targetPercent.NegativeRed || (sourcePercent.Separator == null && targetPercent.Separator != null || (sourcePercent.Separator != null && targetPercent.Separator == null || (sourcePercent.Separator != null && !sourcePercent.Separator.Equals(targetPercent.Separator) || (sourcePercent.TextOrientation != targetPercent.TextOrientation || sourcePercent.TextRotationAngle != targetPercent.TextRotationAngle || sourcePercent.WordWrap != targetPercent.WordWrap || (sourcePercent.PercentSign == null && targetPercent.PercentSign != null || (sourcePercent.PercentSign != null && targetPercent.PercentSign == null || sourcePercent.PercentSign != null && !sourcePercent.PercentSign.Equals(targetPercent.PercentSign))))))))))))
          {
            return false;
          }
        }
        else if (source.CellType is TextCellType)
        {
          TextCellType sourceText = (TextCellType) source.CellType;
          TextCellType targetText = (TextCellType) target.CellType;
          // Text cells have no string settings compared here. Only display and editing options are
          // checked: orientation, rotation, wrap, static and read-only states, maximum length,
          // casing, character set and multiline.
          if (sourceText.TextOrientation != targetText.TextOrientation || sourceText.TextRotationAngle != targetText.TextRotationAngle || sourceText.WordWrap != targetText.WordWrap || sourceText.Static != targetText.Static || sourceText.ReadOnly != targetText.ReadOnly || sourceText.MaxLength != targetText.MaxLength || sourceText.CharacterCasing != targetText.CharacterCasing || sourceText.CharacterSet != targetText.CharacterSet || sourceText.Multiline != targetText.Multiline)
          {
            return false;
          }
        }
        else if (source.CellType is ComboBoxCellType)
        {
          ComboBoxCellType sourceCombo = (ComboBoxCellType) source.CellType;
          ComboBoxCellType targetCombo = (ComboBoxCellType) target.CellType;
          // The scalar combo settings are compared first, so a cheap difference ends the method
          // before the item lists are walked.
          if (sourceCombo.AcceptsArrowKeys != targetCombo.AcceptsArrowKeys || sourceCombo.AutoCompleteMode != targetCombo.AutoCompleteMode || sourceCombo.AutoCompleteSource != targetCombo.AutoCompleteSource || sourceCombo.AutoSearch != targetCombo.AutoSearch || sourceCombo.ButtonAlign != targetCombo.ButtonAlign || sourceCombo.CharacterCasing != targetCombo.CharacterCasing || sourceCombo.CharacterSet != targetCombo.CharacterSet || sourceCombo.Editable != targetCombo.Editable || sourceCombo.ListAlignment != targetCombo.ListAlignment || sourceCombo.ListOffset != targetCombo.ListOffset || sourceCombo.ListWidth != targetCombo.ListWidth || sourceCombo.MaxDrop != targetCombo.MaxDrop || sourceCombo.MaxLength != targetCombo.MaxLength)
          {
            return false;
          }
          // Item arrays must agree on null-ness and length. This guarantees the loop below can
          // read the target's items at every index of the source.
          if (sourceCombo.Items == null && targetCombo.Items != null || (sourceCombo.Items != null && targetCombo.Items == null || sourceCombo.Items != null && sourceCombo.Items.Length != targetCombo.Items.Length))
          {
            return false;
          }
          if (sourceCombo.Items != null && sourceCombo.Items.Length != 0)
          {
            for (int index = 0; index < sourceCombo.Items.Length; index++)
            {
              if (sourceCombo.Items[index] != null || targetCombo.Items[index] != null)
              {
                // Items that are null on both sides count as equal. Otherwise a null on one side,
                // or Equals returning false, is a difference.
                if (sourceCombo.Items[index] == null && targetCombo.Items[index] != null || (sourceCombo.Items[index] != null && targetCombo.Items[index] == null || !sourceCombo.Items[index].Equals(targetCombo.Items[index])))
                {
                  return false;
                }
              }
            }
          }
          // ItemData gets the same treatment as Items: null-ness and length first, then element by
          // element with null-aware comparison.
          if (sourceCombo.ItemData == null && targetCombo.ItemData != null || (sourceCombo.ItemData != null && targetCombo.ItemData == null || sourceCombo.ItemData != null && sourceCombo.ItemData.Length != targetCombo.ItemData.Length))
          {
            return false;
          }
          if (sourceCombo.ItemData != null && sourceCombo.ItemData.Length != 0)
          {
            for (int index = 0; index < sourceCombo.ItemData.Length; index++)
            {
              if (sourceCombo.ItemData[index] != null || targetCombo.ItemData[index] != null)
              {
                if (sourceCombo.ItemData[index] == null && targetCombo.ItemData[index] != null || (sourceCombo.ItemData[index] != null && targetCombo.ItemData[index] == null || !sourceCombo.ItemData[index].Equals(targetCombo.ItemData[index])))
                {
                  return false;
                }
              }
            }
          }
          // An image list on only one side, or two lists of different image counts, is a
          // difference. Matching counts let the loop index both lists safely.
          if (sourceCombo.ImageList == null && targetCombo.ImageList != null || (sourceCombo.ImageList != null && targetCombo.ImageList == null || sourceCombo.ImageList != null && sourceCombo.ImageList.Images.Count != targetCombo.ImageList.Images.Count))
          {
            return false;
          }
          if (sourceCombo.ImageList != null && sourceCombo.ImageList.Images.Count > 0)
          {
            for (int index = 0; index < sourceCombo.ImageList.Images.Count; index++)
            {
              if (sourceCombo.ImageList.Images[index] != null || targetCombo.ImageList.Images[index] != null)
              {
                // Images are compared one by one with Equals after the same null checks used for
                // item arrays.
                if (sourceCombo.ImageList.Images[index] == null && targetCombo.ImageList.Images[index] != null || (sourceCombo.ImageList.Images[index] != null && targetCombo.ImageList.Images[index] == null || !sourceCombo.ImageList.Images[index].Equals(targetCombo.ImageList.Images[index])))
                {
                  return false;
                }
              }
            }
          }
        }
        else if (source.CellType is CheckBoxCellType)
        {
          CheckBoxCellType sourceCheck = (CheckBoxCellType) source.CellType;
          CheckBoxCellType targetCheck = (CheckBoxCellType) target.CellType;
          // Check boxes compare text alignment, the hotkey prefix mode, the caption, the true,
          // false and indeterminate texts, and the three-state flag. Every string uses the
          // null-aware pattern.
          if (sourceCheck.TextAlign != targetCheck.TextAlign || sourceCheck.HotkeyPrefix != targetCheck.HotkeyPrefix || (sourceCheck.Caption == null && targetCheck.Caption != null || (sourceCheck.Caption != null && targetCheck.Caption == null || (sourceCheck.Caption != null && !sourceCheck.Caption.Equals(targetCheck.Caption) || (sourceCheck.TextFalse == null && targetCheck.TextFalse != null || (sourceCheck.TextFalse != null && targetCheck.TextFalse == null || (sourceCheck.TextFalse != null && !sourceCheck.TextFalse.Equals(targetCheck.TextFalse) || (sourceCheck.TextIndeterminate == null && targetCheck.TextIndeterminate != null || (sourceCheck.TextIndeterminate != null && targetCheck.TextIndeterminate == null || (sourceCheck.TextIndeterminate != null && !sourceCheck.TextIndeterminate.Equals(targetCheck.TextIndeterminate) || (sourceCheck.TextTrue == null && targetCheck.TextTrue != null || (sourceCheck.TextTrue != null && targetCheck.TextTrue == null || (sourceCheck.TextTrue != null && !sourceCheck.TextTrue.Equals(targetCheck.TextTrue) || sourceCheck.ThreeState != targetCheck.ThreeState)))))))))))))
          {
            return false;
          }
          // The picture set must be present on both sides or absent on both. When present, each of
          // the nine state images that the source sets must equal the target's image of the same
          // state.
          if (sourceCheck.Picture == null && targetCheck.Picture != null || (sourceCheck.Picture != null && targetCheck.Picture == null || sourceCheck.Picture != null && (sourceCheck.Picture.False != null && !sourceCheck.Picture.False.Equals(targetCheck.Picture.False) || (sourceCheck.Picture.FalseDisabled != null && !sourceCheck.Picture.FalseDisabled.Equals(targetCheck.Picture.FalseDisabled) || (sourceCheck.Picture.FalsePressed != null && !sourceCheck.Picture.FalsePressed.Equals(targetCheck.Picture.FalsePressed) || (sourceCheck.Picture.True != null && !sourceCheck.Picture.True.Equals(targetCheck.Picture.True) || (sourceCheck.Picture.TrueDisabled != null && !sourceCheck.Picture.TrueDisabled.Equals(targetCheck.Picture.TrueDisabled) || (sourceCheck.Picture.TruePressed != null && !sourceCheck.Picture.TruePressed.Equals(targetCheck.Picture.TruePressed) || (sourceCheck.Picture.Indeterminate != null && !sourceCheck.Picture.Indeterminate.Equals(targetCheck.Picture.Indeterminate) || (sourceCheck.Picture.IndeterminatePressed != null && !sourceCheck.Picture.IndeterminatePressed.Equals(targetCheck.Picture.IndeterminatePressed) || sourceCheck.Picture.IndeterminateDisabled != null && !sourceCheck.Picture.IndeterminateDisabled.Equals(targetCheck.Picture.IndeterminateDisabled)))))))))))
          {
            return false;
          }
        }
        else if (source.CellType is ButtonCellType)
        {
          ButtonCellType sourceButton = (ButtonCellType) source.CellType;
          ButtonCellType targetButton = (ButtonCellType) target.CellType;
          // Button comparison covers colors, the gradient and background style, text layout and
          // the two-state flag. It also compares the up and down texts and the up and down
          // pictures, each picture checked for one-sided nulls before Equals.
          if (sourceButton.ButtonColor != targetButton.ButtonColor || sourceButton.HotkeyPrefix != targetButton.HotkeyPrefix || sourceButton.BackgroundStyle != targetButton.BackgroundStyle || sourceButton.GradientMode != targetButton.GradientMode || sourceButton.ButtonColor2 != targetButton.ButtonColor2 || sourceButton.TextRotationAngle != targetButton.TextRotationAngle || sourceButton.DarkColor != targetButton.DarkColor || sourceButton.LightColor != targetButton.LightColor || sourceButton.TextAlign != targetButton.TextAlign || sourceButton.TextColor != targetButton.TextColor || sourceButton.TextOrientation != targetButton.TextOrientation || sourceButton.TwoState != targetButton.TwoState || sourceButton.WordWrap != targetButton.WordWrap || (sourceButton.Text == null && targetButton.Text != null || (sourceButton.Text != null && targetButton.Text == null || (sourceButton.Text != null && !sourceButton.Text.Equals(targetButton.Text) || (sourceButton.TextDown == null && targetButton.TextDown != null || (sourceButton.TextDown != null && targetButton.TextDown == null || (sourceButton.TextDown != null && !sourceButton.TextDown.Equals(targetButton.TextDown) || (sourceButton.Picture != null && targetButton.Picture == null || (sourceButton.Picture == null && targetButton.Picture != null || (sourceButton.Picture != null && !sourceButton.Picture.Equals(targetButton.Picture) || (sourceButton.PictureDown != null && targetButton.PictureDown == null || (sourceButton.PictureDown == null && targetButton.PictureDown != null || sourceButton.PictureDown != null && !sourceButton.PictureDown.Equals(targetButton.PictureDown)))))))))))))
          {
            return false;
          }
        }
        else if (source.CellType is HyperLinkCellType)
        {
        }
        else if (source.CellType is ListBoxCellType)
        {
        }
        else if (source.CellType is MultiColumnComboBoxCellType)
        {
        }
        else if (source.CellType is MaskCellType)
        {
          MaskCellType sourceMask = (MaskCellType) source.CellType;
          MaskCellType targetMask = (MaskCellType) target.CellType;
          // Mask comparison covers input and display options, the background image, the mask
          // string and the mask character. The background image and mask string are compared only
          // after both sides are known to be null or non-null together.
          if (sourceMask.AcceptsArrowKeys != targetMask.AcceptsArrowKeys || sourceMask.AutoCompleteMode != targetMask.AutoCompleteMode || sourceMask.AutoCompleteSource != targetMask.AutoCompleteSource || sourceMask.NullDisplay != targetMask.NullDisplay || sourceMask.AutoFillAutoCompleteCustomSource != targetMask.AutoFillAutoCompleteCustomSource || sourceMask.TextRotationAngle != targetMask.TextRotationAngle || sourceMask.ButtonAlign != targetMask.ButtonAlign || sourceMask.ReadOnly != targetMask.ReadOnly || sourceMask.DropDownButton != targetMask.DropDownButton || sourceMask.Static != targetMask.Static || sourceMask.WordWrap != targetMask.WordWrap || sourceMask.TextOrientation != targetMask.TextOrientation || sourceMask.StringTrim != targetMask.StringTrim || (sourceMask.BackgroundImage != null && targetMask.BackgroundImage == null || (sourceMask.BackgroundImage == null && targetMask.BackgroundImage != null || (sourceMask.BackgroundImage != null && !sourceMask.BackgroundImage.Equals(targetMask.BackgroundImage) || (sourceMask.Mask == null && targetMask.Mask != null || (sourceMask.Mask != null && targetMask.Mask == null || (sourceMask.Mask != null && !sourceMask.Mask.Equals(targetMask.Mask) || !sourceMask.MaskChar.Equals(targetMask.MaskChar))))))))
          {
            return false;
          }
          // Custom mask characters must agree on null-ness and length before the
          // element-by-element loop, so the target array is never indexed past its end.
          if (sourceMask.CustomMaskCharacters == null && targetMask.CustomMaskCharacters != null || (sourceMask.CustomMaskCharacters != null && targetMask.CustomMaskCharacters == null || sourceMask.CustomMaskCharacters != null && sourceMask.CustomMaskCharacters.Length != targetMask.CustomMaskCharacters.Length))
          {
            return false;
          }
          if (sourceMask.CustomMaskCharacters != null && sourceMask.CustomMaskCharacters.Length != 0)
          {
            for (int index = 0; index < sourceMask.CustomMaskCharacters.Length; index++)
            {
              // Slots null on both sides are skipped. Inside, the null tests short-circuit before
              // Equals, which runs only when both entries are non-null.
              if (sourceMask.CustomMaskCharacters[index] != null || targetMask.CustomMaskCharacters[index] != null)
              {
                if (sourceMask.CustomMaskCharacters[index] == null && targetMask.CustomMaskCharacters[index] != null || (sourceMask.CustomMaskCharacters[index] != null && targetMask.CustomMaskCharacters[index] == null || !sourceMask.CustomMaskCharacters[index].Equals(targetMask.CustomMaskCharacters[index])))
                {
                  return false;
                }
              }
            }
          }
        }
        else if (source.CellType is MultiOptionCellType)
        {
        }
        else if (source.CellType is ProgressCellType)
        {
        }
        else if (source.CellType is RegularExpressionCellType)
        {
        }
        else if (source.CellType is RichTextCellType)
        {
        }
        else if (source.CellType is SliderCellType)
        {
        }
        else if (source.CellType is IOOXmlSupport)
        {
          // Other cell types that can describe themselves for OOXML decide equality on their own.
          // When they match, the border and font comparisons below still run.
          IOOXmlSupport ooxmlSupport = (IOOXmlSupport) source.CellType;
          if (!ooxmlSupport.IsEquals(target.CellType))
            return false;
        }
      }
      // Border comparison runs only when checkBorder is set. By the set-state test above, the
      // target then has a border set.
      if (checkBorder)
      {
        // A source without a border never matches when borders are requested, even if the target's
        // border would compare equal.
        if (source.Border == null)
        {
          return false;
        }
        // Borders of different runtime classes do not match and fall to the final else. Same-class
        // borders other than LineBorder and ComplexBorder pass with no further check.
        if (source.Border.GetType() == target.Border.GetType())
        {
          if (source.Border is LineBorder)
          {
            LineBorder sourceLine = (LineBorder) source.Border;
            LineBorder targetLine = (LineBorder) target.Border;
            // Line borders compare which of the four sides are drawn, plus the shared color and
            // thickness.
            if (sourceLine.Bottom != targetLine.Bottom || sourceLine.Color != targetLine.Color || sourceLine.Left != targetLine.Left || sourceLine.Right != targetLine.Right || sourceLine.Thickness != targetLine.Thickness || sourceLine.Top != targetLine.Top)
            {
              return false;
            }
          }
          else if (source.Border is ComplexBorder)
          {
            ComplexBorder sourceComplex = (ComplexBorder) source.Border;
            ComplexBorder targetComplex = (ComplexBorder) target.Border;
            // A single index variable is reused for all eight loops below. It is reset to zero
            // before each one.
            int index = 0;
            // Per-side scalars and the lengths of each side's compound and dash arrays are
            // compared together first. Only after lengths match do the loops index the target
            // arrays by the source lengths.
            if (sourceComplex.Left.Color != targetComplex.Left.Color || sourceComplex.Left.CompoundArray.Length != targetComplex.Left.CompoundArray.Length || sourceComplex.Left.DashPattern.Length != targetComplex.Left.DashPattern.Length || sourceComplex.Left.DashStyle != targetComplex.Left.DashStyle || sourceComplex.Left.Draw != targetComplex.Left.Draw || sourceComplex.Left.Width != targetComplex.Left.Width || sourceComplex.Top.Color != targetComplex.Top.Color || sourceComplex.Top.CompoundArray.Length != targetComplex.Top.CompoundArray.Length || sourceComplex.Top.DashPattern.Length != targetComplex.Top.DashPattern.Length || sourceComplex.Top.DashStyle != targetComplex.Top.DashStyle || sourceComplex.Top.Draw != targetComplex.Top.Draw || sourceComplex.Top.Width != targetComplex.Top.Width || sourceComplex.Right.Color != targetComplex.Right.Color || sourceComplex.Right.CompoundArray.Length != targetComplex.Right.CompoundArray.Length || sourceComplex.Right.DashPattern.Length != targetComplex.Right.DashPattern.Length || sourceComplex.Right.DashStyle != targetComplex.Right.DashStyle || sourceComplex.Right.Draw != targetComplex.Right.Draw || sourceComplex.Right.Width != targetComplex.Right.Width || sourceComplex.Bottom.Color != targetComplex.Bottom.Color || sourceComplex.Bottom.CompoundArray.Length != targetComplex.Bottom.CompoundArray.Length || sourceComplex.Bottom.DashPattern.Length != targetComplex.Bottom.DashPattern.Length || sourceComplex.Bottom.DashStyle != targetComplex.Bottom.DashStyle || sourceComplex.Bottom.Draw != targetComplex.Bottom.Draw || sourceComplex.Bottom.Width != targetComplex.Bottom.Width)
            {
              return false;
            }
            index = 0;
            // Compound arrays are compared element by element with !=, side by side, starting with
            // the left side.
            for (; index < sourceComplex.Left.CompoundArray.Length; index++)
            {
              if (sourceComplex.Left.CompoundArray[index] != targetComplex.Left.CompoundArray[index])
              {
                return false;
              }
            }
            index = 0;
            // Same element check for the top side's compound array. Its length already matched the
            // target's.
            for (; index < sourceComplex.Top.CompoundArray.Length; index++)
            {
              if (sourceComplex.Top.CompoundArray[index] != targetComplex.Top.CompoundArray[index])
              {
                return false;
              }
            }
            index = 0;
            // Same element check for the right side's compound array.
            for (; index < sourceComplex.Right.CompoundArray.Length; index++)
            {
              if (sourceComplex.Right.CompoundArray[index] != targetComplex.Right.CompoundArray[index])
              {
                return false;
              }
            }
            index = 0;
            // Same element check for the bottom side's compound array, which completes the
            // compound comparisons.
            for (; index < sourceComplex.Bottom.CompoundArray.Length; index++)
            {
              if (sourceComplex.Bottom.CompoundArray[index] != targetComplex.Bottom.CompoundArray[index])
              {
                return false;
              }
            }
            index = 0;
            // Dash patterns follow, in the same left, top, right, bottom order. The first
            // differing element returns false.
            for (; index < sourceComplex.Left.DashPattern.Length; index++)
            {
              if (sourceComplex.Left.DashPattern[index] != targetComplex.Left.DashPattern[index])
              {
                return false;
              }
            }
            index = 0;
            // Top side dash pattern, compared element by element.
            for (; index < sourceComplex.Top.DashPattern.Length; index++)
            {
              if (sourceComplex.Top.DashPattern[index] != targetComplex.Top.DashPattern[index])
              {
                return false;
              }
            }
            index = 0;
            // Right side dash pattern, compared element by element.
            for (; index < sourceComplex.Right.DashPattern.Length; index++)
            {
              if (sourceComplex.Right.DashPattern[index] != targetComplex.Right.DashPattern[index])
              {
                return false;
              }
            }
            index = 0;
            // Bottom side dash pattern. When this loop finishes, the two complex borders are
            // treated as equal.
            for (; index < sourceComplex.Bottom.DashPattern.Length; index++)
            {
              if (sourceComplex.Bottom.DashPattern[index] != targetComplex.Bottom.DashPattern[index])
              {
                return false;
              }
            }
          }
        }
        else
        {
          // Reached when the two border classes differ, which counts as a mismatch.
          return false;
        }
      }
      if (checkFont)
      {
        // Size, style and unit come from the source and target fonts, but the name is taken from
        // the fontName argument. For example, with fontName "Arial" the target font must be named
        // "Arial", whatever the source font is called.
        if (source.Font.Size != target.Font.Size || source.Font.Style != target.Font.Style || source.Font.Unit != target.Font.Unit || !fontName.Equals(target.Font.Name))
        {
          return false;
        }
      }
      // Reached only when every enabled check passed. Comparisons switched off by flags add no
      // condition of their own, but the target must still have matched every flag's set-state.
      return true;
    }
}
