/*
 * Orders two StyleInfo cell styles so they can be sorted or searched, returning the sign of the
 * first difference found. Compare checks padding first, then the bitmask of set properties, then
 * only the properties whose bits are set, in a fixed order. The private helpers compare nested
 * values in depth: cell types, date and number formats, pictures, colors, fonts and arrays. The
 * class holds no fields, so one instance can serve any number of calls. The only reflection is a
 * lookup of a non-public culture identifier on DateTimeFormatInfo.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal class StyleInfoComparer : IComparer<StyleInfo>
{
  /// <summary>
  /// Tries a non-public instance property named CultureId first, then a non-public instance field
  /// named CultureID. If neither exists, the result stays empty, so two formats then tie on culture
  /// and the comparison moves on to the public members.
  /// </summary>
  private string GetCultureId(System.Globalization.DateTimeFormatInfo format) {
    string r = string.Empty;
    System.Reflection.PropertyInfo property = typeof(System.Globalization.DateTimeFormatInfo)
                                          .GetProperty(
                                          "CultureId",
                                          System.Reflection.BindingFlags.NonPublic
                                          | System.Reflection.BindingFlags.Instance);

    // The value is compared as text, not as a number: if it held 9 and 10, the strings "10" and
    // "9" would order "10" first.
    if (property != null) { r = property.GetValue(format, null).ToString(); }
    else {
      FieldInfo field
         = typeof(System.Globalization.DateTimeFormatInfo)
              .GetField(
              "CultureID",
              System.Reflection.BindingFlags.NonPublic
              | System.Reflection.BindingFlags.Instance);

      if (field != null) { r = field.GetValue(format).ToString(); }
    }

    return r;
  }
  /// <summary>
  /// A null format sorts before a non-null one, and two nulls are equal. The same instance returns
  /// 0 without reading any member. After that, members are checked in a fixed order and the first
  /// nonzero result is returned. Single strings use culture-sensitive CompareTo, while the name
  /// arrays go through CompareStringArrays, which compares ordinally.
  /// </summary>
  private int CompareDateTimeFormat(
     System.Globalization.DateTimeFormatInfo x,
     System.Globalization.DateTimeFormatInfo y) {
    if (x == null) {
      if (y != null) { return -1; }
      return 0;
    }

    if (y == null) { return 1; }
    if (object.ReferenceEquals(x, y)) { return 0; }
    int r = 0;
    if ((r = GetCultureId(x).CompareTo(GetCultureId(y))) != 0) { return r; }
    if ((r = CompareStringArrays(x.AbbreviatedDayNames, y.AbbreviatedDayNames)) != 0) { return r; }
    if ((r = CompareStringArrays(x.AbbreviatedMonthGenitiveNames, y.AbbreviatedMonthGenitiveNames)) != 0) {
      return r;
    }

    if ((r = CompareStringArrays(x.AbbreviatedMonthNames, y.AbbreviatedMonthNames)) != 0) { return r; }
    if ((r = x.AMDesignator.CompareTo(y.AMDesignator)) != 0) { return r; }
    // Calendars are told apart only by hash code, so the order this yields only separates
    // calendars and means nothing about them.
    if ((r = x.Calendar.GetHashCode().CompareTo(y.Calendar.GetHashCode())) != 0) { return r; }
    if ((r = x.CalendarWeekRule.CompareTo(y.CalendarWeekRule)) != 0) { return r; }
    if ((r = x.DateSeparator.CompareTo(y.DateSeparator)) != 0) { return r; }
    if ((r = CompareStringArrays(x.DayNames, y.DayNames)) != 0) { return r; }
    if ((r = x.FirstDayOfWeek.CompareTo(y.FirstDayOfWeek)) != 0) { return r; }
    if ((r = x.FullDateTimePattern.CompareTo(y.FullDateTimePattern)) != 0) { return r; }
    if ((r = x.LongDatePattern.CompareTo(y.LongDatePattern)) != 0) { return r; }
    if ((r = x.LongTimePattern.CompareTo(y.LongTimePattern)) != 0) { return r; }
    if ((r = x.MonthDayPattern.CompareTo(y.MonthDayPattern)) != 0) { return r; }
    if ((r = CompareStringArrays(x.MonthNames, y.MonthNames)) != 0) { return r; }
    if ((r = x.PMDesignator.CompareTo(y.PMDesignator)) != 0) { return r; }
    if ((r = x.ShortDatePattern.CompareTo(y.ShortDatePattern)) != 0) { return r; }
    if ((r = x.ShortTimePattern.CompareTo(y.ShortTimePattern)) != 0) { return r; }
    if ((r = x.TimeSeparator.CompareTo(y.TimeSeparator)) != 0) { return r; }
    if ((r = x.YearMonthPattern.CompareTo(y.YearMonthPattern)) != 0) { return r; }
    return 0;
  }
  /// <summary>
  /// Uses the same null and same-instance rules as CompareDateTimeFormat. Group-size arrays go
  /// through CompareIntArrays, so {3} against {3,2} returns the length difference, -1, before any
  /// element is read.
  /// </summary>
  private int CompareNumberFormat(
     System.Globalization.NumberFormatInfo x,
     System.Globalization.NumberFormatInfo y) {
    if (x == null) {
      if (y != null) { return -1; }
      return 0;
    }

    if (y == null) { return 1; }
    if (object.ReferenceEquals(x, y)) { return 0; }
    int r = 0;
    if ((r = x.CurrencyDecimalDigits.CompareTo(y.CurrencyDecimalDigits)) != 0) { return r; }
    if ((r = x.CurrencyDecimalSeparator.CompareTo(y.CurrencyDecimalSeparator)) != 0) { return r; }
    if ((r = x.CurrencyGroupSeparator.CompareTo(y.CurrencyGroupSeparator)) != 0) { return r; }
    if ((r = CompareIntArrays(x.CurrencyGroupSizes, y.CurrencyGroupSizes)) != 0) { return r; }
    if ((r = x.CurrencyNegativePattern.CompareTo(y.CurrencyNegativePattern)) != 0) { return r; }
    if ((r = x.CurrencyPositivePattern.CompareTo(y.CurrencyPositivePattern)) != 0) { return r; }
    if ((r = x.CurrencySymbol.CompareTo(y.CurrencySymbol)) != 0) { return r; }
    if ((r = x.NaNSymbol.CompareTo(y.NaNSymbol)) != 0) { return r; }
    if ((r = x.NegativeInfinitySymbol.CompareTo(y.NegativeInfinitySymbol)) != 0) { return r; }
    if ((r = x.NegativeSign.CompareTo(y.NegativeSign)) != 0) { return r; }
    if ((r = x.NumberDecimalDigits.CompareTo(y.NumberDecimalDigits)) != 0) { return r; }
    if ((r = x.NumberDecimalSeparator.CompareTo(y.NumberDecimalSeparator)) != 0) { return r; }
    if ((r = x.NumberGroupSeparator.CompareTo(y.NumberGroupSeparator)) != 0) { return r; }
    if ((r = CompareIntArrays(x.NumberGroupSizes, y.NumberGroupSizes)) != 0) { return r; }
    if ((r = x.NumberNegativePattern.CompareTo(y.NumberNegativePattern)) != 0) { return r; }
    if ((r = x.PercentDecimalDigits.CompareTo(y.PercentDecimalDigits)) != 0) { return r; }
    if ((r = x.PercentDecimalSeparator.CompareTo(y.PercentDecimalSeparator)) != 0) { return r; }
    if ((r = x.PercentGroupSeparator.CompareTo(y.PercentGroupSeparator)) != 0) { return r; }
    if ((r = x.PercentPositivePattern.CompareTo(y.PercentPositivePattern)) != 0) { return r; }
    if ((r = CompareIntArrays(x.PercentGroupSizes, y.PercentGroupSizes)) != 0) { return r; }
    if ((r = x.PercentNegativePattern.CompareTo(y.PercentNegativePattern)) != 0) { return r; }
    if ((r = x.PercentSymbol.CompareTo(y.PercentSymbol)) != 0) { return r; }
    if ((r = x.PerMilleSymbol.CompareTo(y.PerMilleSymbol)) != 0) { return r; }
    if ((r = x.PositiveInfinitySymbol.CompareTo(y.PositiveInfinitySymbol)) != 0) { return r; }
    if ((r = x.PositiveSign.CompareTo(y.PositiveSign)) != 0) { return r; }
    return 0;
  }
  /// <summary>
  /// Identical references, including two nulls, are equal. Otherwise the raw difference of the hash
  /// codes is returned: hashes 7 and 3 give 4. Callers only act on whether the result is zero or
  /// nonzero, or on its sign.
  /// </summary>
  private int CompareByHash(object x, object y) {
    if (x == y) { return 0; }
    return x.GetHashCode() - y.GetHashCode();
  }
  /// <summary>
  /// Null sorts first. Collections of different size order by count. Collections of equal size are
  /// compared element by element with ordinal string comparison. For example, {"a","b"} against
  /// {"a","c"} ties at index 0 and returns a negative value at index 1.
  /// </summary>
  private int CompareAutoCompleteSources(
     System.Windows.Forms.AutoCompleteStringCollection x,
     System.Windows.Forms.AutoCompleteStringCollection y) {
    if (x == null) {
      if (y != null) { return -1; }
      return 0;
    }

    if (y == null) { return 1; }
    int count = x.Count;
    int r = count.CompareTo(y.Count);
    if (r != 0) { return r; }
    // Two empty collections of equal count are equal with no element access.
    if (count == 0) { return 0; }
    for (int i = 0; i < count; i++) {
      r = String.CompareOrdinal(x[i], y[i]);
      if (r != 0) { return r; }
    }

    return r;
  }
  /// <summary>
  /// The same instance is equal. Only when both objects are exactly GeneralCellType are they
  /// compared by content; any other pair, including subclasses, is ordered by the difference of
  /// their hash codes. For two GeneralCellTypes, the result of CompareCellFlags decides first. Then
  /// each property is compared only when typeX reports it as set, and the first nonzero result ends
  /// the comparison.
  /// </summary>
  private int CompareCellTypes(object x, object y) {
    if (object.ReferenceEquals(x, y)) { return 0; }
    // GetType equality rejects derived types, so two subclass instances with identical settings
    // can still compare unequal.
    if (x.GetType() != typeof(FarPoint.Win.Spread.CellType.GeneralCellType)
                || y.GetType() != typeof(FarPoint.Win.Spread.CellType.GeneralCellType)) {
      return x.GetHashCode() - y.GetHashCode();
    }
    else {
      if (x is FarPoint.Win.Spread.CellType.GeneralCellType
                  && y is FarPoint.Win.Spread.CellType.GeneralCellType) {
        FarPoint.Win.Spread.CellType.GeneralCellType typeX =
                                          x as FarPoint.Win.Spread.CellType.GeneralCellType;

        FarPoint.Win.Spread.CellType.GeneralCellType typeY =
                                     y as FarPoint.Win.Spread.CellType.GeneralCellType;

        // If CompareCellFlags returns a nonzero result, the comparison ends here; none of the
        // per-property checks below run.
        int r = typeX.CompareCellFlags(typeY);
        if (r != 0) { return r; }

        if (typeX.HasAcceptsArrowKeys()) {
          if ((r = typeX.AcceptsArrowKeys.CompareTo(typeY.AcceptsArrowKeys)) != 0) {
            return r;
          }
        }

        if (typeX.IsArrowKeysMoveFlagSet()) {
          // This value is reached through the IAllowArrowKeysMoveActiveCell interface, so both
          // objects are cast before reading it.
          if ((r = ((FarPoint.Win.Spread.CellType.IAllowArrowKeysMoveActiveCell)typeX).AllowArrowKeysMoveActiveCell.CompareTo(((FarPoint.Win.Spread.CellType.IAllowArrowKeysMoveActiveCell)typeY).AllowArrowKeysMoveActiveCell))
                       != 0) {
            return r;
          }
        }

        if (typeX.HasAutoCompleteCustomSource()) {
          // Custom sources are compared by count and then by content through
          // CompareAutoCompleteSources, not by reference.
          if ((r = CompareAutoCompleteSources(typeX.AutoCompleteCustomSource, typeY.AutoCompleteCustomSource)) != 0) {
            return r;
          }
        }

        if (typeX.HasAutoCompleteMode()) {
          if ((r = typeX.AutoCompleteMode.CompareTo(typeY.AutoCompleteMode)) != 0) { return r; }
        }

        if (typeX.HasAutoCompleteSource()) {
          if ((r = typeX.AutoCompleteSource.CompareTo(typeY.AutoCompleteSource)) != 0) { return r; }
        }

        if (typeX.HasAutoFillAutoCompleteCustomSource()) {
          if ((r = typeX.AutoFillAutoCompleteCustomSource.CompareTo(
                       typeY.AutoFillAutoCompleteCustomSource))
              != 0) {
            return r;
          }
        }

        if (typeX.HasBackgroundImage()) {
          // Background pictures are compared in depth by ComparePictures, which can end up
          // encoding both images.
          if ((r = ComparePictures(typeX.BackgroundImage, typeY.BackgroundImage)) != 0) { return r; }
        }

        if (typeX.HasButtonAlign()) {
          if ((r = typeX.ButtonAlign.CompareTo(typeY.ButtonAlign)) != 0) { return r; }
        }

        if (typeX.HasDateTimeFormat()) {
          // Date formats are compared member by member, not by reference, so two separately built
          // but identical formats tie.
          if ((r = CompareDateTimeFormat(typeX.DateTimeFormat, typeY.DateTimeFormat)) != 0) { return r; }
        }

        if (typeX.HasDropDownButton()) {
          if ((r = typeX.DropDownButton.CompareTo(typeY.DropDownButton)) != 0) { return r; }
        }

        if (typeX.HasEnableSubEditor()) {
          if ((r = typeX.EnableSubEditor.CompareTo(typeY.EnableSubEditor)) != 0) { return r; }
        }

        if (typeX.HasFocusPosition()) {
          if ((r = typeX.FocusPosition.CompareTo(typeY.FocusPosition)) != 0) { return r; }
        }

        if (typeX.HasFormatString()) {
          if ((r = typeX.FormatString.CompareTo(typeY.FormatString)) != 0) { return r; }
        }

        if (typeX.HasDateFormatFlag()) {
          if ((r = typeX.IsDateFormat.CompareTo(typeY.IsDateFormat)) != 0) { return r; }
        }

        if (typeY.IsNegativeRedSet()) {
          if ((r = typeX.NegativeRed.CompareTo(typeY.NegativeRed)) != 0) { return r; }
        }

        if (typeX.HasNullDisplay()) {
          if ((r = typeX.NullDisplay.CompareTo(typeY.NullDisplay)) != 0) { return r; }
        }

        if (typeX.HasNumberFormat()) {
          // Number formats are compared member by member through CompareNumberFormat.
          if ((r = CompareNumberFormat(typeX.NumberFormat, typeY.NumberFormat)) != 0) { return r; }
        }

        if (typeX.HasReadOnly()) {
          if ((r = typeX.ReadOnly.CompareTo(typeY.ReadOnly)) != 0) { return r; }
        }

        if (typeX.HasShrinkToFit()) {
          if ((r = typeX.ShrinkToFit.CompareTo(typeY.ShrinkToFit)) != 0) { return r; }
        }

        if (typeX.HasStatic()) {
          if ((r = typeX.Static.CompareTo(typeY.Static)) != 0) { return r; }
        }

        if (typeX.HasStringTrim()) {
          if ((r = typeX.StringTrim.CompareTo(typeY.StringTrim)) != 0) { return r; }
        }

        if (typeX.HasSubEditorFlag()) {
          // The sub-editor is compared by reference or hash only, so two distinct editor objects
          // with the same settings still differ.
          if ((r = CompareByHash(typeX.SubEditor, typeY.SubEditor)) != 0) { return r; }
        }

        if (typeX.HasTextOrientation()) {
          if ((r = typeX.TextOrientation.CompareTo(typeY.TextOrientation)) != 0) { return r; }
        }

        if (typeX.HasTextRotationAngle()) {
          if ((r = typeX.TextRotationAngle.CompareTo(typeY.TextRotationAngle)) != 0) { return r; }
        }

        if (typeX.HasWordWrap()) {
          if ((r = typeX.WordWrap.CompareTo(typeY.WordWrap)) != 0) { return r; }
        }

        // Every set property matched, so the two cell types are equal.
        return 0;
      }
      else {
        return x.GetHashCode().CompareTo(y.GetHashCode());
      }
    }
  }
  /// <summary>
  /// If x implements IComparable, the comparison is delegated to it with y as the argument.
  /// Otherwise the two borders are ordered by their hash codes.
  /// </summary>
  private int CompareBorders(IBorder x, IBorder y) {
    if (x is IComparable) {
      return (x as IComparable).CompareTo(y);
    }
    else {
      return x.GetHashCode().CompareTo(y.GetHashCode());
    }
  }
  /// <summary>
  /// Equal hash codes return 0 early. Otherwise ARGB values decide, so a named color and an unnamed
  /// color with the same ARGB have different hashes but still return 0.
  /// </summary>
  private int CompareColors(System.Drawing.Color x, System.Drawing.Color y) {
    if (x.GetHashCode() == y.GetHashCode()) { return 0; }
    return x.ToArgb().CompareTo(y.ToArgb());
  }
  /// <summary>
  /// Compares alignment, style and transparency settings first. Then a null image sorts first,
  /// followed by width, height, image flags and the count of property ids. Only when all of these
  /// tie are both images encoded as PNG and the Base64 text compared ordinally. For example, a
  /// 16x16 image against a 16x32 one ties on width and returns 16 - 32 = -16.
  /// </summary>
  private int ComparePictures(FarPoint.Win.Picture x, FarPoint.Win.Picture y) {
    if (object.ReferenceEquals(x, y)) { return 0; }

    int r = 0;
    if ((r = x.AlignHorz.CompareTo(y.AlignHorz)) != 0) { return r; }
    if ((r = x.AlignVert.CompareTo(y.AlignVert)) != 0) { return r; }
    if ((r = x.Style.CompareTo(y.Style)) != 0) { return r; }
    if ((r = CompareColors(x.TransparencyColor, y.TransparencyColor)) != 0) { return r; }
    if ((r = x.TransparencyTolerance.CompareTo(y.TransparencyTolerance)) != 0) { return r; }
    System.Drawing.Image imageX = x.Image;
    System.Drawing.Image imageY = y.Image;
    if (imageX == null) {
      if (imageY == null) { return 0; }
      return -1;
    }

    if (imageY == null) { return 1; }
    if (object.ReferenceEquals(imageX, imageY)) { return 0; }
    r = imageX.Width - imageY.Width;
    if (r == 0) {
      r = imageX.Height - imageY.Height;
      if (r == 0) {
        r = (int) (imageX.Flags - imageY.Flags);
        if (r == 0) {
          r = imageX.PropertyIdList.Length - imageY.PropertyIdList.Length;
          if (r == 0) {
            // Encoding to PNG compares the actual pixel content. This is the costly step, which is
            // why it runs last, after every cheaper check has tied.
            MemoryStream stream = new System.IO.MemoryStream();
            imageX.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            string dataX = Convert.ToBase64String(stream.ToArray());
            stream = new System.IO.MemoryStream();
            imageY.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            string dataY = Convert.ToBase64String(stream.ToArray());
            r = String.CompareOrdinal(dataX, dataY);
          }
        }
      }
    }

    return r;
  }
  /// <summary>
  /// Null sorts first. Arrays of different length return the raw length difference, which can be
  /// larger than 1. Arrays of equal length return -1 or 1 at the first unequal element: {3,2}
  /// against {3,4} gives -1.
  /// </summary>
  private int CompareIntArrays(int[] x, int[] y) {
    if (x == null) {
      if (y == null) { return 0; }
      return -1;
    }

    if (y == null) { return 1; }
    int r = x.Length - y.Length;
    if (r == 0) {
      for (int i = 0; i < x.Length; i++) {
        int diff = x[i] - y[i];
        if (diff != 0) { return diff > 0 ? 1 : -1; }
      }
    }

    return r;
  }
  /// <summary>
  /// Null sorts first. Unequal lengths return the length difference. Otherwise the first ordinally
  /// different element decides, and the break keeps that result in r.
  /// </summary>
  private int CompareStringArrays(string[] x, string[] y) {
    if (x == null) {
      if (y == null) { return 0; }
      return -1;
    }

    if (y == null) { return 1; }
    int r = x.Length - y.Length;
    if (r == 0) {
      for (int i = 0; i < x.Length; i++) {
        r = String.CompareOrdinal(x[i], y[i]);
        if (r != 0) { break; }
      }
    }

    return r;
  }
  /// <summary>
  /// Compares the padding sides in the order Top, Left, Bottom, Right; the first side that differs
  /// decides.
  /// </summary>
  private int ComparePadding(CellPadding x, CellPadding y) {
    int r = 0;
    if ((r = x.Top.CompareTo(y.Top)) != 0) { return r; }
    if ((r = x.Left.CompareTo(y.Left)) != 0) { return r; }
    if ((r = x.Bottom.CompareTo(y.Bottom)) != 0) { return r; }
    r = x.Right.CompareTo(y.Right);
    return r;
  }
  /// <summary>
  /// A null style sorts first, and the same instance is equal. Padding is always compared, whatever
  /// the bitmask holds. After that, each property is compared only if its bit is set in
  /// PropertySetInt. Most steps nest on r == 0, while the later steps return as soon as they find a
  /// difference.
  /// </summary>
  public int Compare(StyleInfo x, StyleInfo y) {
    if (x == null) {
      if (y != null) { return -1; }
      return 0;
    }

    if (y == null) { return 1; }
    if (object.ReferenceEquals(x, y)) { return 0; }
    int r = 0;
    if ((r = ComparePadding(x.CellPadding, y.CellPadding)) != 0) { return r; }
    // Styles with different sets of properties order by the numeric difference of their masks.
    // Using only x's mask below is valid because the masks are equal once r is zero.
    r = x.PropertySetInt - y.PropertySetInt;
    int flags = x.PropertySetInt;
    if (r == 0) {
      // With no properties set and equal padding, there is nothing left to compare.
      if (flags == 0) { return 0; }
      if ((flags & 0x400) != 0) { r = String.CompareOrdinal(x.Parent, y.Parent); }
      if (r == 0) {
        if ((flags & 1) != 0) { r = x.BackColor.ToArgb().CompareTo(y.BackColor.ToArgb()); }
        if (r == 0) {
          if ((flags & 2) != 0) { r = x.ForeColor.ToArgb().CompareTo(y.ForeColor.ToArgb()); }
          if (r == 0) {
            if ((flags & 0x200) != 0) {
              bool locked = x.Locked;
              // When exactly one style is locked, the locked one sorts first.
              if (locked ^ y.Locked) { return locked ? -1 : 1; }
            }

            if ((flags & 4) != 0) {
              // The alignments are cast to int and subtracted, so the enum's numeric order
              // decides.
              r = (int) (x.HorizontalAlignment) - (int) (y.HorizontalAlignment);
            }

            if (r == 0) {
              if ((flags & 8) != 0) { r = (int) (x.VerticalAlignment) - (int) (y.VerticalAlignment); }
              if (r == 0) {
                if ((flags & 0x10) != 0) {
                  System.Drawing.Font fontX = x.Font;
                  System.Drawing.Font fontY = y.Font;
                  if (!Object.ReferenceEquals(fontX, fontY)) {
                    // Each style flag that is set on one font only makes that font sort first. The
                    // checks run in the order bold, italic, strikeout, underline.
                    bool style = fontX.Bold;
                    if (style ^ fontY.Bold) { return style ? -1 : 1; }
                    style = fontX.Italic;
                    if (style ^ fontY.Italic) { return style ? -1 : 1; }
                    style = fontX.Strikeout;
                    if (style ^ fontY.Strikeout) { return style ? -1 : 1; }
                    style = fontX.Underline;
                    if (style ^ fontY.Underline) { return style ? -1 : 1; }
                    float sizeX = fontX.Size;
                    float sizeY = fontY.Size;
                    // Sizes are truncated before subtracting, so 10.5 and 10.2 both become 10 and
                    // tie. The comparison then moves on to the unit and then to the
                    // culture-sensitive name.
                    r = (int) sizeX - (int) sizeY;
                    if (r == 0) {
                      System.Drawing.GraphicsUnit unitX = fontX.Unit;
                      System.Drawing.GraphicsUnit unitY = fontY.Unit;
                      r = (int) unitX - (int) unitY;
                      if (r == 0) { r = fontX.Name.CompareTo(fontY.Name); }
                    }
                  }
                }

                if (r == 0) {
                  if ((flags & 0x10000) != 0) { r = x.TextIndent - y.TextIndent; }
                  if (r == 0) {
                    if ((flags & 0x20) != 0) { r = CompareBorders(x.Border, y.Border); }
                    // From here on, each set property returns as soon as it differs.
                    if (r != 0) { return r; }
                    if ((flags & 0x4000) != 0) {
                      if ((r = x.CanFocus.CompareTo(y.CanFocus)) != 0) { return r; }
                    }

                    if ((flags & 0x100000) != 0) {
                      if ((r = x.ImeMode.CompareTo(y.ImeMode)) != 0) { return r; }
                    }

                    if ((flags & 0x200000) != 0) {
                      if ((r = x.ImeSentenceMode.CompareTo(y.ImeSentenceMode)) != 0) { return r; }
                    }

                    if ((flags & 0x400000) != 0) {
                      if ((r = x.InputScope.CompareTo(y.InputScope)) != 0) { return r; }
                    }

                    if ((flags & 0x200) != 0) {
                      if ((r = x.Locked.CompareTo(y.Locked)) != 0) { return r; }
                    }

                    if ((flags & 0x2000) != 0) {
                      if ((r = CompareColors(x.NoteIndicatorColor, y.NoteIndicatorColor)) != 0) { return r; }
                    }

                    if ((flags & 0x80000) != 0) {
                      if ((r = x.NoteIndicatorPosition.CompareTo(y.NoteIndicatorPosition)) != 0) {
                        return r;
                      }
                    }

                    if ((flags & 0x20000) != 0) {
                      // The note indicator size is compared by width first and then by height.
                      if ((r = x.NoteIndicatorSize.Width.CompareTo(y.NoteIndicatorSize.Width)) != 0) {
                        return r;
                      }

                      if ((r = x.NoteIndicatorSize.Height.CompareTo(y.NoteIndicatorSize.Height)) != 0) {
                        return r;
                      }
                    }

                    if ((flags & 0x800) != 0) {
                      if ((r = x.NoteStyle.CompareTo(y.NoteStyle)) != 0) { return r; }
                    }

                    if ((flags & 0x1000) != 0) {
                      if ((r = x.TabStop.CompareTo(y.TabStop)) != 0) { return r; }
                    }

                    if ((flags & 0x8000) != 0) {
                      if ((r = x.VisualStyles.CompareTo(y.VisualStyles)) != 0) { return r; }
                    }

                    if ((flags & 0x800000) != 0) {
                      if ((r = x.LockBackColor.ToArgb().CompareTo(y.LockBackColor.ToArgb())) != 0) {
                        return r;
                      }
                    }

                    if ((flags & 0x1000000) != 0) {
                      if ((r = x.LockForeColor.ToArgb().CompareTo(y.LockForeColor.ToArgb())) != 0) {
                        return r;
                      }
                    }

                    if ((flags & 0x2000000) != 0) {
                      // The lock font is ordered with the same steps as the main font above.
                      System.Drawing.Font fontX = x.LockFont;
                      System.Drawing.Font fontY = y.LockFont;
                      if (!Object.ReferenceEquals(fontX, fontY)) {
                        bool style = fontX.Bold;
                        if (style ^ fontY.Bold) { return style ? -1 : 1; }
                        style = fontX.Italic;
                        if (style ^ fontY.Italic) { return style ? -1 : 1; }
                        style = fontX.Strikeout;
                        if (style ^ fontY.Strikeout) { return style ? -1 : 1; }
                        style = fontX.Underline;
                        if (style ^ fontY.Underline) { return style ? -1 : 1; }
                        float sizeX = fontX.Size;
                        float sizeY = fontY.Size;
                        r = (int) sizeX - (int) sizeY;
                        if (r == 0) {
                          System.Drawing.GraphicsUnit unitX = fontX.Unit;
                          System.Drawing.GraphicsUnit unitY = fontY.Unit;
                          r = (int) unitX - (int) unitY;
                          if (r == 0) { r = fontX.Name.CompareTo(fontY.Name); }
                        }
                      }
                    }

                    if (r == 0) {
                      // When both styles carry a cell type, only the cell types are compared.
                      // Otherwise the editor, renderer and formatter are each compared when x
                      // reports them set, and the formatter's result is returned as it stands.
                      if (x.IsCellTypeSet() && y.IsCellTypeSet()) {
                        FarPoint.Win.Spread.CellType.ICellType cellTypeX = x.CellType;
                        FarPoint.Win.Spread.CellType.ICellType cellTypeY = y.CellType;
                        r = CompareCellTypes(cellTypeX, cellTypeY);
                      }
                      else {
                        if (x.IsEditorSet()) { if ((r = CompareCellTypes(x.Editor, y.Editor)) != 0) { return r; } }

                        if (x.IsRendererSet()) {
                          if ((r = CompareCellTypes(x.Renderer, y.Renderer)) != 0) { return r; }
                        }

                        if (x.IsFormatterSet()) {
                          r = CompareCellTypes(x.Formatter, y.Formatter);
                          return r;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    // Returns the first nonzero difference from the nested steps, or 0 when every compared
    // property matched.
    return r;
  }
}
