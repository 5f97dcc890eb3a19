/*
 * Decides whether two Spread cell styles describe the same formatting. The caller passes a mask of
 * which properties are in play (parent, colors, alignments, font, border, locked), along with the
 * back and fore colors and font name to compare against. That mask must match stB's set-flags
 * exactly before any value is compared. After that the method compares text indent, the cell type
 * (first by runtime type, then property by property for the common editor types), the border and
 * finally the font. It returns false at the first difference found and true only when every check
 * passes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Excel;

using System.Runtime.CompilerServices;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter,
     JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized,
     JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct,
     IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4,
     JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel,
     ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData,
     IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// stA and stB are compared with each other, except for three values. The back and fore colors
    /// are checked against backClr and foreClr, and the font name against fontName, rather than
    /// against stA. The boolean arguments are the caller's view of which properties are explicitly
    /// set. They must agree with stB's own Is...Set() answers or the styles are treated as
    /// different.
    /// </summary>
    internal bool AreStylesEqual(FarPoint.Win.Spread.StyleInfo stA, FarPoint.Win.Spread.StyleInfo stB, bool parentSet, Color backClr, Color foreClr,
        bool hAlign, bool vAlign, bool font, bool border, bool lockedSet, string fontName)
    {
        // A Color.Empty argument means "no back color set". So flag is true only when the caller
        // supplies a real color, and the same rule gives flag2 for the fore color.
        bool flag = !backClr.IsEmpty;
        bool flag2 = !foreClr.IsEmpty;

        // This compares the set-mask first, which is cheap. Two styles that end up looking the
        // same still differ if one sets a property explicitly and the other does not. Example:
        // backClr is Color.Empty (flag false) but stB.IsBackColorSet() is true, so false != true
        // and the method returns false.
        if ((parentSet != stB.IsParentSet()) || (flag != stB.IsBackColorSet()) ||
            (flag2 != stB.IsForeColorSet()) || (hAlign != stB.IsHorizontalAlignmentSet()) ||
            (vAlign != stB.IsVerticalAlignmentSet()) || (font != stB.IsFontSet()) ||
            (border != stB.IsBorderSet()) || (lockedSet != stB.IsLockedSet()))
        {
            return false;
        }

        // Values are compared only for properties the mask says are set, so an unset alignment or
        // parent is ignored. The two CellType clauses reject a pair where exactly one side has a
        // cell type. Colors are checked against the passed-in backClr and foreClr, not against
        // stA.BackColor or stA.ForeColor.
        if ((parentSet && (stA.Parent != stB.Parent)) || (hAlign && (stA.HorizontalAlignment !=
            stB.HorizontalAlignment)) || (vAlign && (stA.VerticalAlignment != stB.VerticalAlignment))
            || (lockedSet && (stA.Locked != stB.Locked)) || ((stA.CellType == null) && (stB.CellType
            != null)) || ((stA.CellType != null) && (stB.CellType == null)) || (flag && 
            (backClr != stB.BackColor)) || (flag2 && (foreClr != stB.ForeColor)))
        {
            return false;
        }
        // Text indent is compared whatever the mask says. Both its set-state and its value must
        // match.
        if (stA.IsTextIndentSet() != stB.IsTextIndentSet())
        {
            return false;
        }
        // This runs even when neither style has text indent set, so the TextIndent values returned
        // in that state must also be equal.
        if (stA.TextIndent != stB.TextIndent)
        {
            return false;
        }

        // Everything in this block runs only when stA has a cell type. If both are null, the block
        // is skipped. The mixed null case was already rejected above.
        if (stA.CellType != null)
        {
            // Requiring the exact same runtime type is what makes the unchecked casts of
            // stB.CellType in every branch below succeed. Example: a NumberCellType against a
            // PercentCellType returns false here even if their shared settings are identical.
            if (((stB.CellType == null) || (stA.CellType.GetType() !=
                stB.CellType.GetType())))
            {
                return false;
            }
            // ShrinkToFit is checked for any cell type that supports it, before and apart from the
            // type-specific chain below. The cast of stB cannot fail because both types are equal.
            if (stA.CellType is FarPoint.Win.Spread.CellType.IShrinkToFitSupport)
            {
                if ((stA.CellType as FarPoint.Win.Spread.CellType.IShrinkToFitSupport).ShrinkToFit != (stB.CellType as FarPoint.Win.Spread.CellType.IShrinkToFitSupport).ShrinkToFit)
                {
                    return false;
                }
            }

            // Only the first matching branch of this else-if chain runs. A cell type that matches
            // an earlier branch is never tested against a later one, including the IOOXmlSupport
            // branch at the end.
            if (stA.CellType is FarPoint.Win.Spread.CellType.GeneralCellType)
            {
                FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = (FarPoint.Win.Spread.CellType.GeneralCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.GeneralCellType generalCellType2 = (FarPoint.Win.Spread.CellType.GeneralCellType)stB.CellType;
                // This is the null-safe string pattern used throughout. Two nulls count as equal,
                // exactly one null differs, and otherwise Equals decides. Short-circuiting means
                // Equals is only called on a non-null value. CellFormatsMatch must also return
                // true for the pair to match.
                if (((generalCellType.FormatString == null) && (generalCellType2.FormatString !=
                    null)) || ((generalCellType.FormatString != null) && (generalCellType2.FormatString == null))
                    || ((generalCellType.FormatString != null) && !generalCellType.FormatString.Equals(generalCellType2.FormatString))
                    || (generalCellType.IsDateFormat != generalCellType2.IsDateFormat)
                    || (generalCellType.TextOrientation != generalCellType2.TextOrientation) || (generalCellType.TextRotationAngle
                    != generalCellType2.TextRotationAngle) || (generalCellType.WordWrap != generalCellType2.WordWrap) || !CellFormatsMatch(generalCellType, generalCellType2))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.CurrencyCellType)
            {
                // Both casts are safe because the runtime types were found equal above.
                FarPoint.Win.Spread.CellType.CurrencyCellType currency = (FarPoint.Win.Spread.CellType.CurrencyCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.CurrencyCellType currency2 = (FarPoint.Win.Spread.CellType.CurrencyCellType)stB.CellType;
                // Every currency display setting must match: decimals, separators, fixed point,
                // leading zero, positive and negative formats, red negatives, orientation,
                // rotation, word wrap, and the currency symbol and whether it is shown.
                if (((currency.DecimalPlaces != currency2.DecimalPlaces) || ((currency.DecimalSeparator == null) &&
                    (currency2.DecimalSeparator != null))) || ((currency.DecimalSeparator != null) && (currency2.DecimalSeparator == null))
                    || ((currency.DecimalSeparator != null) && !currency.DecimalSeparator.Equals(currency2.DecimalSeparator)) || (currency.FixedPoint
                    != currency2.FixedPoint) || ((currency.Separator == null) && (currency2.Separator != null)) || (currency.LeadingZero
                    != currency2.LeadingZero) || (currency.NegativeFormat != currency2.NegativeFormat) || (currency.PositiveFormat != currency2.PositiveFormat)
                    || (currency.NegativeRed != currency2.NegativeRed) || ((currency.Separator != null) && (currency2.Separator == null)) || ((currency.Separator !=
                    null) && (currency.Separator != currency2.Separator)) || (currency.ShowSeparator != currency2.ShowSeparator) || (currency.TextOrientation !=
                    currency2.TextOrientation) || (currency.TextRotationAngle != currency2.TextRotationAngle) || (currency.WordWrap != currency2.WordWrap) || ((currency.
                    CurrencySymbol == null) && (currency2.CurrencySymbol != null)) || ((currency.CurrencySymbol != null) && (currency2.CurrencySymbol == null)) || ((currency.
                    CurrencySymbol != null) && (currency.CurrencySymbol != currency2.CurrencySymbol)) || (currency.ShowCurrencySymbol != currency2.ShowCurrencySymbol))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.IDateTimeCellType)
            {
                // This branch matches any cell type that implements IDateTimeCellType, so the
                // interface properties are compared regardless of the concrete class.
                FarPoint.Win.Spread.CellType.IDateTimeCellType iTime = (FarPoint.Win.Spread.CellType.IDateTimeCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.IDateTimeCellType iTimeB = (FarPoint.Win.Spread.CellType.IDateTimeCellType)stB.CellType;
                // The format strings, AM/PM strings and date separator use the null-safe pattern.
                // DateTimeFormat, orientation, rotation and word wrap are compared directly.
                if (((iTime.UserDefinedFormat == null) && (iTimeB.UserDefinedFormat != null)) || ((iTime.UserDefinedFormat != null) && (iTimeB.UserDefinedFormat == null)) || ((iTime.UserDefinedFormat != null) && !iTime.UserDefinedFormat.Equals(iTimeB.UserDefinedFormat)) || ((iTime.AMString == null) && (iTimeB.AMString != null)) || ((iTime.AMString != null) && (iTimeB.AMString == null)) || ((iTime.AMString != null) && !iTime.AMString.Equals(iTimeB.AMString)) || ((iTime.PMString == null) && (iTimeB.PMString != null)) || ((iTime.PMString != null) && (iTimeB.PMString == null)) || ((iTime.PMString != null) && !iTime.PMString.Equals(iTimeB.PMString)) || ((iTime.DateSeparator == null) && (iTimeB.DateSeparator != null)) || ((iTime.DateSeparator != null) && (iTimeB.DateSeparator == null)) || ((iTime.DateSeparator != null) && !iTime.DateSeparator.Equals(iTimeB.DateSeparator)) || (iTime.DateTimeFormat != iTimeB.DateTimeFormat) || ((iTime.PMString != null) && (iTimeB.PMString == null)) || ((iTime.PMString != null) && !iTime.PMString.Equals(iTimeB.PMString)) || (iTime.TextOrientation != iTimeB.TextOrientation) || (iTime.TextRotationAngle != iTimeB.TextRotationAngle) || (iTime.WordWrap != iTimeB.WordWrap))
                {
                    return false;
                }
                // Day-name arrays must both be null or both be non-null with equal length. The
                // length check is what keeps the indexing of iTimeB.DayNames in the loop below
                // within bounds.
                if (((iTime.DayNames == null) && (iTimeB.DayNames != null)) || ((iTime.DayNames != null) && (iTimeB.DayNames == null)) || ((iTime.DayNames != null) && (iTime.DayNames.Length != iTimeB.DayNames.Length)))
                {
                    return false;
                }
                // Entries are compared position by position, so the same names in a different
                // order count as a mismatch.
                if ((iTime.DayNames != null) && (iTime.DayNames.Length != 0))
                {
                    for (int i = 0; i < iTime.DayNames.Length; i++)
                    {
                        // A slot that is null in both arrays is skipped. When exactly one is null,
                        // the first two clauses return true before Equals can be called on a null
                        // entry.
                        if ((iTime.DayNames[i] != null) || (iTimeB.DayNames[i] != null))
                        {
                            if (((iTime.DayNames[i] == null) && (iTimeB.DayNames[i] != null)) || ((iTime.DayNames[i] != null) && (iTimeB.DayNames[i] == null)) || !iTime.DayNames[i].Equals(iTimeB.DayNames[i]))
                            {
                                return false;
                            }
                        }
                    }
                }
                // Month names follow the same rules as day names: matching nullness, matching
                // length, then the element loop below.
                if (((iTime.MonthNames == null) && (iTimeB.MonthNames != null)) || ((iTime.MonthNames != null) && (iTimeB.MonthNames == null)) || ((iTime.MonthNames != null) && (iTime.MonthNames.Length != iTimeB.MonthNames.Length)))
                {
                    return false;
                }
                if ((iTime.MonthNames != null) && (iTime.MonthNames.Length != 0))
                {
                    for (int j = 0; j < iTime.MonthNames.Length; j++)
                    {
                        if ((iTime.MonthNames[j] != null) || (iTimeB.MonthNames[j] != null))
                        {
                            if (((iTime.MonthNames[j] == null) && (iTimeB.MonthNames[j] != null)) || ((iTime.MonthNames[j] != null) && (iTimeB.MonthNames[j] == null)) || !iTime.MonthNames[j].Equals(iTimeB.MonthNames[j]))
                            {
                                return false;
                            }
                        }
                    }
                }
                // The calendar is compared last, only after all string and array checks have
                // passed.
                if (iTime.Calendar != iTimeB.Calendar)
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.NumberCellType)
            {
                // The number cell type is compared on the same settings as currency, minus the
                // currency symbol and positive format, which are not examined here.
                FarPoint.Win.Spread.CellType.NumberCellType numberCellType = (FarPoint.Win.Spread.CellType.NumberCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.NumberCellType numberCellType2 = (FarPoint.Win.Spread.CellType.NumberCellType)stB.CellType;
                // Separator uses the null checks plus the != operator. DecimalSeparator uses the
                // null checks plus Equals.
                if (((numberCellType.DecimalPlaces != numberCellType2.DecimalPlaces) || ((numberCellType.DecimalSeparator == null) && (numberCellType2.DecimalSeparator != null))) || ((numberCellType.DecimalSeparator != null) && (numberCellType2.DecimalSeparator == null)) || ((numberCellType.DecimalSeparator != null) && !numberCellType.DecimalSeparator.Equals(numberCellType2.DecimalSeparator)) ||
                    (numberCellType.FixedPoint != numberCellType2.FixedPoint) || ((numberCellType.Separator == null) && (numberCellType2.Separator != null)) || (numberCellType.LeadingZero != numberCellType2.LeadingZero) ||
                    (numberCellType.NegativeFormat != numberCellType2.NegativeFormat) || (numberCellType.NegativeRed != numberCellType2.NegativeRed) || ((numberCellType.Separator != null) && (numberCellType2.Separator == null)) ||
                    ((numberCellType.Separator != null) && (numberCellType.Separator != numberCellType2.Separator)) || (numberCellType.ShowSeparator != numberCellType2.ShowSeparator) || (numberCellType.TextOrientation != numberCellType2.TextOrientation) ||
                    (numberCellType.TextRotationAngle != numberCellType2.TextRotationAngle) || (numberCellType.WordWrap != numberCellType2.WordWrap))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.PercentCellType)
            {
                // Percent cell types add PositiveFormat and the percent sign to the number-style
                // settings. ShowSeparator is not among the properties compared in this branch.
                FarPoint.Win.Spread.CellType.PercentCellType percentCellType = (FarPoint.Win.Spread.CellType.PercentCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.PercentCellType percentCellType2 = (FarPoint.Win.Spread.CellType.PercentCellType)stB.CellType;
                // PercentSign uses the null-safe pattern. Everything else is compared with != on
                // the two instances' values.
                if (((percentCellType.DecimalPlaces != percentCellType2.DecimalPlaces) || ((percentCellType.DecimalSeparator == null) && (percentCellType2.DecimalSeparator != null))) || ((percentCellType.DecimalSeparator != null) && (percentCellType2.DecimalSeparator == null)) || ((percentCellType.DecimalSeparator != null) && !percentCellType.DecimalSeparator.Equals(percentCellType2.DecimalSeparator)) ||
                    (percentCellType.FixedPoint != percentCellType2.FixedPoint) || ((percentCellType.Separator == null) && (percentCellType2.Separator != null)) || (percentCellType.LeadingZero != percentCellType2.LeadingZero) ||
                    (percentCellType.NegativeFormat != percentCellType2.NegativeFormat) || (percentCellType.PositiveFormat != percentCellType2.PositiveFormat) || (percentCellType.NegativeRed != percentCellType2.NegativeRed) ||
                    ((percentCellType.Separator != null) && (percentCellType2.Separator == null)) || ((percentCellType.Separator != null) && (percentCellType.Separator != percentCellType2.Separator))
                    || (percentCellType.TextOrientation != percentCellType2.TextOrientation) || (percentCellType.TextRotationAngle != percentCellType2.TextRotationAngle)
                    || (percentCellType.WordWrap != percentCellType2.WordWrap) || ((percentCellType.PercentSign == null) && (percentCellType2.PercentSign != null))
                    || ((percentCellType.PercentSign != null) && (percentCellType2.PercentSign == null)) || ((percentCellType.PercentSign != null) && !percentCellType.PercentSign.Equals(percentCellType2.PercentSign)))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.TextCellType)
            {
                // For text cells the comparison covers rendering settings (orientation, rotation,
                // wrap, multiline) and editing settings (static, read-only, max length, casing,
                // character set).
                FarPoint.Win.Spread.CellType.TextCellType textCellType = (FarPoint.Win.Spread.CellType.TextCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.TextCellType textCellType2 = (FarPoint.Win.Spread.CellType.TextCellType)stB.CellType;
                // Any single difference among these nine properties makes the styles unequal.
                if (((textCellType.TextOrientation != textCellType2.TextOrientation) || (textCellType.TextRotationAngle !=
                    textCellType2.TextRotationAngle)) || ((textCellType.WordWrap != textCellType2.WordWrap) || (textCellType.Static !=
                    textCellType2.Static)) || ((textCellType.ReadOnly != textCellType2.ReadOnly) || (textCellType.MaxLength !=
                    textCellType2.MaxLength)) || ((textCellType.CharacterCasing != textCellType2.CharacterCasing) || (textCellType.CharacterSet !=
                    textCellType2.CharacterSet)) || (textCellType.Multiline != textCellType2.Multiline))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType)
            {
                // A combo box cell is compared in four stages: its scalar editing and list
                // settings, then Items, then ItemData, then the images in ImageList. Each stage
                // can end the method.
                FarPoint.Win.Spread.CellType.ComboBoxCellType cb = (FarPoint.Win.Spread.CellType.ComboBoxCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.ComboBoxCellType cbB = (FarPoint.Win.Spread.CellType.ComboBoxCellType)stB.CellType;
                // These are all scalar settings compared with !=. They cover keyboard and
                // auto-complete behaviour, button and list placement, drop count and the character
                // rules.
                if (((cb.AcceptsArrowKeys != cbB.AcceptsArrowKeys) || cb.AutoCompleteMode != cbB.AutoCompleteMode) ||
                    ((cb.AutoCompleteSource != cbB.AutoCompleteSource) || (cb.AutoSearch != cbB.AutoSearch)) || ((cb.ButtonAlign != cbB.ButtonAlign) ||

                    (cb.CharacterCasing != cbB.CharacterCasing)) || ((cb.CharacterSet != cbB.CharacterSet) || (cb.Editable != cbB.Editable)) ||
                    ((cb.ListAlignment != cbB.ListAlignment) || (cb.ListOffset != cbB.ListOffset)) || ((cb.ListWidth !=
                    cbB.ListWidth) || (cb.MaxDrop != cbB.MaxDrop)) || (cb.MaxLength != cbB.MaxLength))
                {
                    return false;
                }
                // Items must agree in nullness and length before the loop below indexes cbB.Items
                // by cb.Items' positions.
                if ((cb.Items == null) && (cbB.Items != null) || ((cb.Items != null) && (cbB.Items == null)) || ((cb.Items != null) && (cb.Items.Length != cbB.Items.Length)))
                {
                    return false;
                }
                // Items are compared in order with the same rules as the day-name loop: both-null
                // slots are skipped, and Equals is only reached when cb.Items[k] is non-null.
                if ((cb.Items != null) && (cb.Items.Length != 0))
                {
                    for (int k = 0; k < cb.Items.Length; k++)
                    {
                        if ((cb.Items[k] != null) || (cbB.Items[k] != null))
                        {
                            if (((cb.Items[k] == null) && (cbB.Items[k] != null)) || ((cb.Items[k] != null) && (cbB.Items[k] == null)) || !cb.Items[k].Equals(cbB.Items[k]))
                            {
                                return false;
                            }
                        }
                    }
                }
                // ItemData gets the same nullness and length gate, followed by an ordered
                // element-by-element comparison.
                if (((cb.ItemData == null) && (cbB.ItemData != null)) || ((cb.ItemData != null) && (cbB.ItemData == null)) || ((cb.ItemData != null) && (cb.ItemData.Length != cbB.ItemData.Length)))
                {
                    return false;
                }
                if ((cb.ItemData != null) && (cb.ItemData.Length != 0))
                {
                    for (int l = 0; l < cb.ItemData.Length; l++)
                    {
                        if ((cb.ItemData[l] != null) || (cbB.ItemData[l] != null))
                        {
                            if (((cb.ItemData[l] == null) && (cbB.ItemData[l] != null)) || ((cb.ItemData[l] != null) && (cbB.ItemData[l] == null)) || !cb.ItemData[l].Equals(cbB.ItemData[l]))
                            {
                                return false;
                            }
                        }
                    }
                }
                // Both image lists must be null or hold the same number of images. This also
                // guards the indexing of cbB.ImageList.Images below.
                if (((cb.ImageList == null) && (cbB.ImageList != null)) || ((cb.ImageList != null) && (cbB.ImageList == null)) || ((cb.ImageList != null) && (cb.ImageList.Images.Count != cbB.ImageList.Images.Count)))
                {
                    return false;
                }
                // Each image is compared at the same index with Equals, so equality depends on how
                // the image type defines Equals.
                if ((cb.ImageList != null) && (cb.ImageList.Images.Count > 0))
                {
                    for (int m = 0; m < cb.ImageList.Images.Count; m++)
                    {
                        if ((cb.ImageList.Images[m] != null) || cbB.ImageList.Images[m] != null)
                        {
                            if (((cb.ImageList.Images[m] == null) && (cbB.ImageList.Images[m] != null)) || ((cb.ImageList.Images[m] != null) && (cbB.ImageList.Images[m] == null)) || !cb.ImageList.Images[m].Equals(cbB.ImageList.Images[m]))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.CheckBoxCellType)
            {
                // A check box cell is compared in two steps: its text, alignment and three-state
                // settings, then its Picture set.
                FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCellType = (FarPoint.Win.Spread.CellType.CheckBoxCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCellType2 = (FarPoint.Win.Spread.CellType.CheckBoxCellType)stB.CellType;
                // TextFalse and TextTrue fold the "other side null" and Equals tests into one
                // clause. They behave the same as the three-clause pattern used for Caption and
                // TextIndeterminate.
                if (((checkBoxCellType.TextAlign != checkBoxCellType2.TextAlign) || (checkBoxCellType.HotkeyPrefix != checkBoxCellType2.HotkeyPrefix)) ||
                    ((checkBoxCellType.Caption == null) && (checkBoxCellType2.Caption != null)) || ((checkBoxCellType.Caption != null) && (checkBoxCellType2.Caption == null)) || ((checkBoxCellType.Caption != null) && !checkBoxCellType.Caption.Equals(checkBoxCellType2.Caption)) ||
                    ((checkBoxCellType.TextFalse == null) && (checkBoxCellType2.TextFalse != null)) || ((checkBoxCellType.TextFalse != null) && ((checkBoxCellType2.TextFalse == null) || !checkBoxCellType.TextFalse.Equals(checkBoxCellType2.TextFalse))) ||
                    ((checkBoxCellType.TextIndeterminate == null) && (checkBoxCellType2.TextIndeterminate != null)) || ((checkBoxCellType.TextIndeterminate != null) && (checkBoxCellType2.TextIndeterminate == null)) || ((checkBoxCellType.TextIndeterminate !=
                    null) && !checkBoxCellType.TextIndeterminate.Equals(checkBoxCellType2.TextIndeterminate)) || ((checkBoxCellType.TextTrue == null) && (checkBoxCellType2.TextTrue != null)) || ((checkBoxCellType.TextTrue != null) &&
                    ((checkBoxCellType2.TextTrue == null) || !checkBoxCellType.TextTrue.Equals(checkBoxCellType2.TextTrue))) || (checkBoxCellType.ThreeState != checkBoxCellType2.ThreeState))
                {
                    return false;
                }
                // The Picture objects must agree in nullness. When both exist, each state image is
                // compared only if stA's image for that state is non-null.
                if (((checkBoxCellType.Picture == null) && (checkBoxCellType2.Picture != null)) || ((checkBoxCellType.Picture != null) && (checkBoxCellType2.Picture
                    == null)) || ((checkBoxCellType.Picture != null) && (((checkBoxCellType.Picture.False != null) && !checkBoxCellType.Picture.False.Equals(checkBoxCellType2.Picture.False)) ||
                    ((checkBoxCellType.Picture.FalseDisabled != null) && !checkBoxCellType.Picture.FalseDisabled.Equals(checkBoxCellType2.Picture.FalseDisabled)) || ((checkBoxCellType.Picture.FalsePressed != null) && !checkBoxCellType.Picture.FalsePressed.Equals(checkBoxCellType2.Picture.FalsePressed)) ||
                    ((checkBoxCellType.Picture.True != null) && !checkBoxCellType.Picture.True.Equals(checkBoxCellType2.Picture.True)) || ((checkBoxCellType.Picture.TrueDisabled != null) && !checkBoxCellType.Picture.TrueDisabled.Equals(checkBoxCellType2.Picture.TrueDisabled)) ||
                    ((checkBoxCellType.Picture.TruePressed != null) && !checkBoxCellType.Picture.TruePressed.Equals(checkBoxCellType2.Picture.TruePressed)) || ((checkBoxCellType.Picture.Indeterminate != null) && !checkBoxCellType.Picture.Indeterminate.Equals(checkBoxCellType2.Picture.Indeterminate)) ||
                    ((checkBoxCellType.Picture.IndeterminatePressed != null) && !checkBoxCellType.Picture.IndeterminatePressed.Equals(checkBoxCellType2.Picture.IndeterminatePressed)) || ((checkBoxCellType.Picture.IndeterminateDisabled != null) && !checkBoxCellType.Picture.IndeterminateDisabled.Equals(checkBoxCellType2.Picture.IndeterminateDisabled)))))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.ButtonCellType)
            {
                // A button cell must match on colors, gradient, text alignment and orientation,
                // two-state mode, word wrap, both captions and both pictures.
                FarPoint.Win.Spread.CellType.ButtonCellType buttonCellType = (FarPoint.Win.Spread.CellType.ButtonCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.ButtonCellType buttonCellType2 = (FarPoint.Win.Spread.CellType.ButtonCellType)stB.CellType;
                // Text, TextDown, Picture and PictureDown each use the rule that two nulls match,
                // one null differs and otherwise Equals decides. The other properties are compared
                // with != directly.
                if (((buttonCellType.ButtonColor != buttonCellType2.ButtonColor) || (buttonCellType.HotkeyPrefix != buttonCellType2.HotkeyPrefix)) ||
                    (buttonCellType.BackgroundStyle != buttonCellType2.BackgroundStyle) || (buttonCellType.GradientMode != buttonCellType2.GradientMode) ||
                    (buttonCellType.ButtonColor2 != buttonCellType2.ButtonColor2) || (buttonCellType.TextRotationAngle != buttonCellType2.TextRotationAngle) ||
                    (buttonCellType.DarkColor != buttonCellType2.DarkColor) || (buttonCellType.LightColor != buttonCellType2.LightColor) || (buttonCellType.TextAlign !=
                    buttonCellType2.TextAlign) || (buttonCellType.TextColor != buttonCellType2.TextColor) || ((buttonCellType.TextColor != buttonCellType2.TextColor)
                    || (buttonCellType.TextOrientation != buttonCellType2.TextOrientation)) || (buttonCellType.TwoState != buttonCellType2.TwoState) || (buttonCellType.WordWrap != buttonCellType2.WordWrap) ||
                    ((buttonCellType.Text == null) && (buttonCellType2.Text != null)) || (((buttonCellType.Text != null) && (buttonCellType2.Text == null)) || ((buttonCellType.Text != null)
                    && !buttonCellType.Text.Equals(buttonCellType2.Text))) || ((buttonCellType.TextDown == null) && (buttonCellType2.TextDown != null)) || ((buttonCellType.TextDown != null) &&
                    (buttonCellType2.TextDown == null) || ((buttonCellType.TextDown != null) && !buttonCellType.TextDown.Equals(buttonCellType2.TextDown)) || (((((buttonCellType.Picture != null) &&
                    (buttonCellType2.Picture == null)) || ((buttonCellType.Picture == null) && (buttonCellType2.Picture != null))) || ((buttonCellType.Picture != null) &&
                    !buttonCellType.Picture.Equals(buttonCellType2.Picture))) || (((buttonCellType.PictureDown != null) && (buttonCellType2.PictureDown == null)) ||
                    ((buttonCellType.PictureDown == null) && (buttonCellType2.PictureDown != null)) || ((buttonCellType.PictureDown != null) && !buttonCellType.PictureDown.Equals(buttonCellType2.PictureDown))))))
                {
                    return false;
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.HyperLinkCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.ListBoxCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.MaskCellType)
            {
                // Mask cells are compared on editor behaviour, display settings, background image,
                // mask, mask character and the custom mask characters.
                FarPoint.Win.Spread.CellType.MaskCellType maskCellType = (FarPoint.Win.Spread.CellType.MaskCellType)stA.CellType;
                FarPoint.Win.Spread.CellType.MaskCellType maskCellType2 = (FarPoint.Win.Spread.CellType.MaskCellType)stB.CellType;
                // MaskChar is compared with Equals and with no null guard. Mask and
                // BackgroundImage are first checked for nullness on each side.
                if ((maskCellType.AcceptsArrowKeys != maskCellType2.AcceptsArrowKeys) || (maskCellType.AutoCompleteMode
                    != maskCellType2.AutoCompleteMode) || (maskCellType.AutoCompleteSource != maskCellType2.AutoCompleteSource) || (maskCellType.NullDisplay
                    != maskCellType2.NullDisplay) || (maskCellType.AutoFillAutoCompleteCustomSource != maskCellType2.AutoFillAutoCompleteCustomSource) ||
                    (maskCellType.TextRotationAngle != maskCellType2.TextRotationAngle) || (maskCellType.ButtonAlign != maskCellType2.ButtonAlign) || (maskCellType.ReadOnly
                    != maskCellType2.ReadOnly) || (maskCellType.DropDownButton != maskCellType2.DropDownButton) || (maskCellType.Static != maskCellType2.Static) ||
                    (maskCellType.WordWrap != maskCellType2.WordWrap) || (maskCellType.TextOrientation != maskCellType2.TextOrientation) || (maskCellType.StringTrim != maskCellType2.StringTrim) ||
                    ((maskCellType.BackgroundImage != null) && (maskCellType2.BackgroundImage == null)) || ((maskCellType.BackgroundImage == null) && (maskCellType2.BackgroundImage != null)) ||
                    ((maskCellType.BackgroundImage != null) && !maskCellType.BackgroundImage.Equals(maskCellType2.BackgroundImage)) || ((maskCellType.Mask == null)
                    && (maskCellType2.Mask != null)) || ((maskCellType.Mask != null) && ((maskCellType2.Mask == null) || !maskCellType.Mask.Equals(maskCellType2.Mask)))
                    || !maskCellType.MaskChar.Equals(maskCellType2.MaskChar))
                {
                    return false;
                }
                // CustomMaskCharacters must agree in nullness and length so that the loop can
                // index the second array with the first array's positions.
                if (((maskCellType.CustomMaskCharacters == null) && (maskCellType2.CustomMaskCharacters != null)) || ((maskCellType.CustomMaskCharacters != null)
                    && (maskCellType2.CustomMaskCharacters == null)) || ((maskCellType.CustomMaskCharacters != null)
                    && (maskCellType.CustomMaskCharacters.Length != maskCellType2.CustomMaskCharacters.Length)))
                {
                    return false;
                }
                // The custom characters are compared one by one in order. Slots that are null on
                // both sides are skipped.
                if ((maskCellType.CustomMaskCharacters != null) && (maskCellType.CustomMaskCharacters.Length != 0))
                {
                    for (int n = 0; n < maskCellType.CustomMaskCharacters.Length; n++)
                    {
                        if ((maskCellType.CustomMaskCharacters[n] != null) || (maskCellType2.CustomMaskCharacters[n] != null))
                        {
                            if (((maskCellType.CustomMaskCharacters[n] == null) && (maskCellType2.CustomMaskCharacters[n] != null)) ||
                                ((maskCellType.CustomMaskCharacters[n] != null) && (maskCellType2.CustomMaskCharacters[n] == null)) ||
                                !maskCellType.CustomMaskCharacters[n].Equals(maskCellType2.CustomMaskCharacters[n]))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.MultiOptionCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.ProgressCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.RegularExpressionCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.RichTextCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.SliderCellType)
            {
            }
            else if (stA.CellType is FarPoint.Win.Spread.CellType.IOOXmlSupport)
            {
                // This branch defers to the cell type's own verdict. If it reports a match, the
                // border and font checks further down still run.
                FarPoint.Win.Spread.CellType.IOOXmlSupport ioox = (FarPoint.Win.Spread.CellType.IOOXmlSupport)stA.CellType;
                // Only stA's implementation of IsEquals is called, with stB's cell type as its
                // argument.
                if (!ioox.IsEquals(stB.CellType))
                {
                    return false;
                }
            }
        }
        // Border values are examined only when the caller marks the border as set, and the mask
        // check above guarantees stB reports it set too.
        if (border)
        {
            // When the border is marked as set, a null border on stA counts as a mismatch, even
            // though the mask matched.
            if (stA.Border == null)
            {
                return false;
            }
            // Like cell types, the borders must be the same runtime type. Border types other than
            // LineBorder and ComplexBorder are then accepted once their types match.
            if (stA.Border.GetType() != stB.Border.GetType())
            {
                return false;
            }
            // A line border matches when its four edge flags, color and thickness all match.
            if (stA.Border is FarPoint.Win.LineBorder)
            {
                FarPoint.Win.LineBorder borderA = (FarPoint.Win.LineBorder)stA.Border;
                FarPoint.Win.LineBorder borderB = (FarPoint.Win.LineBorder)stB.Border;
                // Every one of these six properties must be equal for the two line borders to
                // match.
                if (((borderA.Bottom != borderB.Bottom) || (borderA.Color != borderB.Color)) ||
                    ((borderA.Left != borderB.Left) || (borderA.Right != borderB.Right)) || ((borderA.Thickness != borderB.Thickness) ||
                    (borderA.Top != borderB.Top)))
                {
                    return false;
                }
            }
            else if (stA.Border is FarPoint.Win.ComplexBorder)
            {
                // A complex border is compared in two passes. First the scalar settings and array
                // lengths of all four sides are compared, then the array contents.
                FarPoint.Win.ComplexBorder borderA = (FarPoint.Win.ComplexBorder)stA.Border;
                FarPoint.Win.ComplexBorder borderB = (FarPoint.Win.ComplexBorder)stB.Border;
                // index is reused as the cursor for all eight array loops below. It is reset
                // before each loop.
                int index = 0;
                // This checks the left side: color, compound-array length, dash-pattern length,
                // dash style, draw flag and width. Checking the lengths here is what keeps the
                // later loops from indexing past the end of borderB's arrays.
                if (((borderA.Left.Color != borderB.Left.Color) || (borderA.Left.CompoundArray.Length !=
                    borderB.Left.CompoundArray.Length)) || ((borderA.Left.DashPattern.Length != borderB.Left.DashPattern.Length) ||
                    (borderA.Left.DashStyle != borderB.Left.DashStyle)) || ((borderA.Left.Draw != borderB.Left.Draw) ||
                    (borderA.Left.Width != borderB.Left.Width)))
                {
                    return false;
                }

                // The top side gets the same six checks as the left side.
                if ((borderA.Top.Color != borderB.Top.Color) || (borderA.Top.CompoundArray.Length != borderB.Top.CompoundArray.Length) ||
                    (borderA.Top.DashPattern.Length != borderB.Top.DashPattern.Length) || (borderA.Top.DashStyle != borderB.Top.DashStyle) ||
                    (borderA.Top.Draw != borderB.Top.Draw) || (borderA.Top.Width != borderB.Top.Width))
                {
                    return false;
                }

                // The right side gets the same six checks.
                if (((borderA.Right.Color != borderB.Right.Color) || (borderA.Right.CompoundArray.Length != borderB.Right.CompoundArray.Length)) ||
                    ((borderA.Right.DashPattern.Length != borderB.Right.DashPattern.Length) || (borderA.Right.DashStyle != borderB.Right.DashStyle)) ||
                    ((borderA.Right.Draw != borderB.Right.Draw) || (borderA.Right.Width != borderB.Right.Width)))
                {
                    return false;
                }

                // The bottom side gets the same six checks. Once this passes, all eight arrays
                // have matching lengths.
                if (((borderA.Bottom.Color != borderB.Bottom.Color) || (borderA.Bottom.CompoundArray.Length != borderB.Bottom.CompoundArray.Length))
                    || ((borderA.Bottom.DashPattern.Length != borderB.Bottom.DashPattern.Length) || (borderA.Bottom.DashStyle != borderB.Bottom.DashStyle)) ||
                    ((borderA.Bottom.Draw != borderB.Bottom.Draw) || (borderA.Bottom.Width != borderB.Bottom.Width)))
                {
                    return false;
                }

                // The compound arrays are compared element by element for left, top, right and
                // bottom, in that order. Example: left arrays {0, 0.5} and {0, 0.4} fail at index
                // 1.
                index = 0;
                while (index < borderA.Left.CompoundArray.Length)
                {
                    if (borderA.Left.CompoundArray[index] != borderB.Left.CompoundArray[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Top.CompoundArray.Length)
                {
                    if (borderA.Top.CompoundArray[index] != borderB.Top.CompoundArray[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Right.CompoundArray.Length)
                {
                    if (borderA.Right.CompoundArray[index] != borderB.Right.CompoundArray[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Bottom.CompoundArray.Length)
                {
                    if (borderA.Bottom.CompoundArray[index] != borderB.Bottom.CompoundArray[index])
                    {
                        return false;
                    }
                    index++;
                }
                // The dash patterns are compared in the same side order and in the same
                // element-by-element way as the compound arrays.
                index = 0;
                while (index < borderA.Left.DashPattern.Length)
                {
                    if (borderA.Left.DashPattern[index] != borderB.Left.DashPattern[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Top.DashPattern.Length)
                {
                    if (borderA.Top.DashPattern[index] != borderB.Top.DashPattern[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Right.DashPattern.Length)
                {
                    if (borderA.Right.DashPattern[index] != borderB.Right.DashPattern[index])
                    {
                        return false;
                    }
                    index++;
                }
                index = 0;
                while (index < borderA.Bottom.DashPattern.Length)
                {
                    if (borderA.Bottom.DashPattern[index] != borderB.Bottom.DashPattern[index])
                    {
                        return false;
                    }
                    index++;
                }
            }
        }
        // When the font is in play, its size, style and unit are compared between stA and stB. The
        // name, however, is checked against the fontName argument rather than stA.Font.Name.
        if (font && ((stA.Font.Size != stB.Font.Size) || (stA.Font.Style != stB.Font.Style) ||
            (stA.Font.Unit != stB.Font.Unit) || !fontName.Equals(stB.Font.Name)))
        {
            return false;
        }
        // This is reached only when every check above found no difference.
        return true;
    }
}
