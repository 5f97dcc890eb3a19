/*
 * Translates cell formatting between the grid's StyleInfo objects and Excel XF format records in
 * both directions, and also maps calculation error values to Excel error codes and reads screen
 * resolution. CreateStyleInfoCore reads an XF into a new StyleInfo, turning each numeric border
 * code into a side through CreateComplexBorderSide. ToExcelFormatCore goes the other way, calling
 * CopyBorderToExcelXF, which asks TryGetExcelBorderStyle for each side's code. Both directions
 * share the numeric codes for border styles, alignment and rotation, and measure an indent level
 * the same way, so a style can be converted out and back. The DPI getters share the
 * graphicsUnavailable flag, which stops further Graphics attempts once one has failed.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Drawing;
using System.Text;
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;
using CellType = FarPoint.Win.Spread.CellType;

// A class containing interface methods for reading and writing Excel Open XML files.
internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    // Get method for screenVertResolution
    float GetDpiY()
    {
      // Falls back to 96 dots per inch whenever a Graphics cannot be created; the
      // graphicsUnavailable flag is shared with GetDpiX, so after one failure both methods return
      // 96 without trying again.
      float r = 96f;
      if (!graphicsUnavailable)
      {
        try
        {
          // The unmanaged-code demand comes before any bitmap is allocated, so where that
          // permission is not granted it throws straight into the catch below.
          CodeAccessPermission perm = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
          perm.Demand();
          // A 1x1 bitmap is enough to obtain a Graphics whose DpiY reports the resolution; the
          // value is read before both objects are released.
          Bitmap img = new Bitmap(1, 1);
          Graphics g = Graphics.FromImage(img);
          r = g.DpiY;
          img.Dispose();
          g.Dispose();
        }
        catch // In low security, you cannot create a Graphics
        {
          graphicsUnavailable = true; // do not need to check again
        }
      }
      return r;
    }
    // Get method for screenHorzResolution
    float GetDpiX()
    {
      // Same steps as GetDpiY but reads DpiX; a failure in either method sets the shared flag and
      // disables the measurement in both.
      float r = 96f;
      if (!graphicsUnavailable)
      {
        try
        {
          CodeAccessPermission perm = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
          perm.Demand();
          Bitmap img = new Bitmap(1, 1);
          Graphics g = Graphics.FromImage(img);
          r = g.DpiX;
          img.Dispose();
          g.Dispose();
        }
        catch // In low security, you cannot create a Graphics
        {
          graphicsUnavailable = true; // do not need to check again
        }
      }
      return r;
    }

    /// <summary>
    /// Returns true and sets err to an Excel error code when val is a CalcError with one of the
    /// listed texts; for any value that is not a CalcError it returns false and leaves err as
    /// passed in.
    /// </summary>
    public bool ExcelIsCalcError(object val, ref short err)
    {
      bool b = false;

      if (val is CalcError)
      {
        err = 0xff;  //assume we are going to fail (no one expects this to work)

        // The match is on the error's text, so #CIRCLE! and #NULL! both end up as code 0 and
        // cannot be told apart afterwards.
        switch (((CalcError)val).ToString())
        {
          case "#CIRCLE!":
            err = 0; //Excel uses the null code.  :(
            break;
          case "#DIV/0!":
            err = 7; //excel 7 xlDIV0
            break;
          case "#NAME?":
            err = 9 + 20;    //excel 29 xlNAME
            break;
          case "#N/A":
            err = 2 + 40;    //excel 42 xlNA
            break;
          case "#NULL!":
            err = 0; //xlNULL invalid in excel
            break;
          case "#NUM!":
            err = 4 + 32;    //excel 36 xlNUM
            break;
          case "#REF!":
            err = 3 + 20;    //excel 23 xlREF
            break;
          case "#VALUE!":
            err = DefaultStyleIndex; //excel 15 xlVALUE
            break;
          // Unknown error text throws instead of returning false, so false only ever means the
          // value was not a CalcError.
          default:
            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.UnrecognizedErrorValue") + (string)val);
        }

        if (err != 0xff) //It worked
          b = true;
      }

      return b;
    }

    // translate ExcelXF to StyleInfo
    StyleInfo CreateStyleInfo(JalneFenXF fxf)
    {
      // Plain cell conversion: no baseline handling and no default colors filled in.
      return CreateStyleInfoFlagged(fxf, false);
    }
    StyleInfo CreateStyleInfoFlagged(JalneFenXF fxf, bool baseline)
    {
      // Passes false for both default-color flags, so only the baseline choice affects how colors
      // are resolved.
      return CreateStyleInfoCore(fxf, baseline, false, false);
    }
    /// <summary>
    /// Builds a fresh StyleInfo from an XF and returns null for a null XF. Colors are resolved
    /// first, then number format, borders, font and alignment, and last the cell-type-dependent
    /// rotation, wrap, shrink-to-fit and indent.
    /// </summary>
    StyleInfo CreateStyleInfoCore(JalneFenXF fxf, bool baseline, bool setDefaultForeColor, bool setDefaultBackColor)
    {
      if (fxf == null)
        return null;

      StyleInfo si = new StyleInfo();
      FormatConverter converter = new FormatConverter(this, warnings);
      si.Reset();
      ExcelXFormat et = fxf as ExcelXFormat;
      // Background order: a baseline ExcelXFormat with no fill pattern becomes Transparent;
      // otherwise a baseline, a BackForeColor with nonzero alpha, or setDefaultForeColor takes
      // BackForeColor, with baseline forcing alpha 255 unless the color is empty; failing those,
      // BackBackColor is used only when IsBackSet. Example: a non-baseline XF with BackForeColor
      // alpha 0 and IsBackSet false ends as Color.Empty.
      if (baseline && et != null && et.FillPattern == FillPattern.None)
        si.BackColor = Color.Transparent;
      else if (baseline || (fxf.BackForeColor.A != 0) || setDefaultForeColor)
        si.BackColor = baseline ? (fxf.BackForeColor.IsEmpty ? Color.Empty : Color.FromArgb(255, fxf.BackForeColor)) : fxf.BackForeColor;
      else if (fxf.IsBackSet)
        si.BackColor = fxf.BackBackColor;
      else
        si.BackColor = Color.Empty;
      
      // Only with setDefaultForeColor does an empty background get a system color, and
      // setDefaultBackColor picks WindowText over Window; CreateStyleInfo and
      // CreateStyleInfoFlagged pass false, so they never reach this.
      if (setDefaultForeColor)
      {
        if (si.BackColor.IsEmpty)
        {
          if (setDefaultBackColor)
            si.BackColor = System.Drawing.SystemColors.WindowText;
          else
            si.BackColor = System.Drawing.SystemColors.Window;
        }
      }

      // An XF without a font color gets WindowText only in a plain conversion (neither baseline
      // nor default colors); otherwise ForeColor is not assigned.
      if (!fxf.ForeColor.IsEmpty)
        si.ForeColor = fxf.ForeColor;
      else if (!baseline && !setDefaultForeColor)
        si.ForeColor = System.Drawing.SystemColors.WindowText;
      si.Locked = fxf.Locked;
      // ApplyFormat runs before the cell-type checks below, which read si.CellType and skip all
      // their settings when it is not an EditBaseCellType.
      converter.ApplyFormat(fxf, si, baseline);
      // Border arrays are read as left, top, right, bottom, diagonal, the same order
      // CopyBorderToExcelXF writes them.
      if (fxf.BorderSet)
      {
        int[] borderStyles = fxf.GetBorderStyle();
        Color[] borderColors = fxf.GetBorderColor();
        // A style code that CreateComplexBorderSide does not handle yields a null side, which is
        // passed to the ComplexBorder as is.
        ComplexBorderSide l = CreateComplexBorderSide(borderStyles[0], borderColors[0]);
        ComplexBorderSide t = CreateComplexBorderSide(borderStyles[1], borderColors[1]);
        ComplexBorderSide r = CreateComplexBorderSide(borderStyles[2], borderColors[2]);
        ComplexBorderSide b = CreateComplexBorderSide(borderStyles[3], borderColors[3]);
        ComplexBorderSide d = CreateComplexBorderSide(borderStyles[4], borderColors[4]);
        // DiagonalStyle holds two bits: bit 2 feeds the first diagonal flag and bit 1 the second,
        // matching CopyBorderToExcelXF, which writes 2 for DiagonalUp, 1 for DiagonalDown and 3
        // for both.
        si.Border = new ComplexBorder(l, t, r, b, d, (fxf.DiagonalStyle & 2) == 2, (fxf.DiagonalStyle & 1) == 1);
      }
      si.Font = fxf.Font;
      // The ECF font style is built only for baseline conversions whose XF also implements
      // JalneFenSupportFontStyle.
      if(baseline && fxf is JalneFenSupportFontStyle)
        si.ECFFontStyle = BuildFontStyle((JalneFenSupportFontStyle)fxf);
      //Alignment ---- not prop, no indent ----------------
      switch (fxf.AlignHorz)
      {
        // Codes 4 and 6 have no exact counterpart and become General and Center; a code above 7
        // leaves HorizontalAlignment unassigned.
        case 0:
          si.HorizontalAlignment = CellHorizontalAlignment.General;
          break;
        case 1:
          si.HorizontalAlignment = CellHorizontalAlignment.Left;
          break;
        case 2:
          si.HorizontalAlignment = CellHorizontalAlignment.Center;
          break;
        case 3:
          si.HorizontalAlignment = CellHorizontalAlignment.Right;
          break;
        case 4:   // Fill, can't be translated. So it is set general
          si.HorizontalAlignment = CellHorizontalAlignment.General;
          break;
        case 5:
          si.HorizontalAlignment = CellHorizontalAlignment.Justify;
          break;
        case 6:  // CELL_ALIGNMENT_CENTERSELECT
          si.HorizontalAlignment = CellHorizontalAlignment.Center;
          break;
        case 7:
          si.HorizontalAlignment = CellHorizontalAlignment.Distributed;
          break;
      }
      switch (fxf.AlignVert)
      {
        // Vertical codes run 0 to 4; any other value leaves VerticalAlignment unassigned.
        case 0:
          si.VerticalAlignment = CellVerticalAlignment.Top;
          break;
        case 1:
          si.VerticalAlignment = CellVerticalAlignment.Center;
          break;
        case 2:
          si.VerticalAlignment = CellVerticalAlignment.Bottom;
          break;
        case 3:
          si.VerticalAlignment = CellVerticalAlignment.Justify;
          break;
        case 4:   // CELL_ALIGNMENT_DISTRIBUTED
          si.VerticalAlignment = CellVerticalAlignment.Distributed;
          break;
      }
      // Everything from here to the end, indent included, applies only to an EditBaseCellType;
      // other cell types ignore rotation, wrap, shrink-to-fit and indent.
      if (si.CellType is CellType.EditBaseCellType)
      {
        // Rotation values 90, 180 and 255 are treated as orientation codes rather than angles and
        // are matched before any angle arithmetic, so 90 never becomes a custom 90-degree angle.
        if (fxf.Rotation == 90)
          ((CellType.EditBaseCellType)si.CellType).TextOrientation = TextOrientation.TextVerticalFlipped;
        else if (fxf.Rotation == 180)
          ((CellType.EditBaseCellType)si.CellType).TextOrientation = TextOrientation.TextTopDown;
        else if (fxf.Rotation == 255)
          ((CellType.EditBaseCellType)si.CellType).TextOrientation = TextOrientation.TextVertical;
        else
        {
          int rotation = fxf.Rotation;
          if (rotation > 90)
          {
            // Example: an XF rotation of 135 becomes 90 - 135 = -45; ToExcelFormatCore turns -45
            // back into |-45 - 90| = 135.
            rotation = 90 - rotation; //90..180 becomes -90..0, so that text goes up instead of down in Spread/GDI+.
          }
          // A rotation of 0 leaves the orientation as it was, and any result outside -90..90 is
          // dropped.
          if (rotation != 0 && rotation >= -90 && rotation <= 90 && si.CellType is CellType.EditBaseCellType)
          {
            ((CellType.EditBaseCellType)si.CellType).TextRotationAngle = rotation;
            ((CellType.EditBaseCellType)si.CellType).TextOrientation = TextOrientation.TextRotateCustom;
          }
        }

        // Wrap sets both WordWrap and Multiline where the cell type supports them;
        // ToExcelFormatCore treats either one as wrap on the way out.
        if (fxf.Wrap)
        {
          if (si.CellType is CellType.IWordWrapSupport)
            ((CellType.IWordWrapSupport)si.CellType).WordWrap = true;
          if (si.CellType is CellType.IMultilineSupport)
            ((CellType.IMultilineSupport)si.CellType).Multiline = true;
        }
        if (fxf.ShrinkToFit)
        {
          if (si.CellType is CellType.IShrinkToFitSupport)
            ((CellType.IShrinkToFitSupport)si.CellType).ShrinkToFit = true;
          else if (si.CellType == null)
          {
            CellType.GeneralCellType gct = new CellType.GeneralCellType();
            gct.ShrinkToFit = true;
            si.CellType = gct;
          }
        }
        if (fxf.Indent != 0)
        {
          // fxf.Indent is a level count. Each level is three widths of a space in 8.25-point
          // Microsoft Sans Serif, measured on a scratch bitmap. The cast to int happens before the
          // multiply, so a measured width of 3.6 gives 3 * 3 = 9 pixels per level.
          int spaceWidth = 0;
          Font font = new Font("Microsoft Sans Serif", 8.25f);
          Bitmap bmp = new Bitmap(1, 1);
          Graphics g = Graphics.FromImage(bmp);
          spaceWidth = (int)g.MeasureString(" ", font).Width * 3;
          g.Dispose();
          bmp.Dispose();
          var isHorz = ((CellType.EditBaseCellType)si.CellType).TextOrientation == TextOrientation.TextHorizontal ||
            ((CellType.EditBaseCellType)si.CellType).TextOrientation == TextOrientation.TextHorizontalFlipped;
          var isLeftOrRightAlign = si.HorizontalAlignment == CellHorizontalAlignment.Left || si.HorizontalAlignment == 
            CellHorizontalAlignment.Right || si.HorizontalAlignment == CellHorizontalAlignment.Distributed;
          // The indent is kept only for horizontal text aligned left, right or distributed, or
          // vertical text aligned top, bottom or distributed; at 9 pixels per level, an indent of
          // 2 gives a TextIndent of 18.
          if (isHorz & isLeftOrRightAlign)
            si.TextIndent = (fxf.Indent * spaceWidth);
          var isVert = ((CellType.EditBaseCellType)si.CellType).TextOrientation == TextOrientation.TextVertical ||
            ((CellType.EditBaseCellType)si.CellType).TextOrientation == TextOrientation.TextVerticalFlipped;
          var isTopOrBottom = si.VerticalAlignment == CellVerticalAlignment.Top || si.VerticalAlignment == 
            CellVerticalAlignment.Bottom || si.VerticalAlignment == CellVerticalAlignment.Distributed;
          if (isVert & isTopOrBottom)
            si.TextIndent = (fxf.Indent * spaceWidth);
        }
      }
      return si;
    }

    // Border
    static ComplexBorderSide CreateComplexBorderSide(int fxfS, Color c)
    {
      // Maps the numeric border-style codes 0 to 13 to ComplexBorderSideStyle values, keeping the
      // given color; any other code returns null.
      switch (fxfS)
      {
        case 0:
          return new ComplexBorderSide(ComplexBorderSideStyle.None, c);
        case 1:
          return new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, c);
        case 2:
          return new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, c);
        case 5:
          return new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, c);
        case 7:
          return new ComplexBorderSide(ComplexBorderSideStyle.HairLine, c);
        case 3:
          return new ComplexBorderSide(ComplexBorderSideStyle.Dashed, c);
        case 8:
          return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashed, c);
        case 9:
          return new ComplexBorderSide(ComplexBorderSideStyle.DashDot, c);
        case 10:
          return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDot, c);
        case 13:
          return new ComplexBorderSide(ComplexBorderSideStyle.SlantedDashDot, c);
        case 4:
          return new ComplexBorderSide(ComplexBorderSideStyle.Dotted, c);
        case 11:
          return new ComplexBorderSide(ComplexBorderSideStyle.DashDotDot, c);
        case 12:
          return new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDotDot, c);
        case 6:
          return new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, c);
        default:
          return null;
      }
    }


    /// <summary>
    /// Reverse of CreateComplexBorderSide: derives a style code from a side's dash style, width and
    /// compound array. Returns false with code 0 and an empty color for a null or undrawn side;
    /// otherwise returns true even when no rule matches, leaving the code at 0.
    /// </summary>
    internal static bool TryGetExcelBorderStyle(ComplexBorderSide cbs, out int fxfS, out Color fxfC)
    {
      fxfS = 0;
      fxfC = Color.Empty;

      if (cbs == null || !cbs.Draw)
        return false;

      // Width thresholds: under 3 is the thin variant of a dashed style and 3 or more the medium
      // one, so a dash of width 2 gives 3 while width 3 gives 8.
      int tw = cbs.Width;
      fxfC = cbs.Color;
      if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.Dash)
      {
        if (tw < 3)
          fxfS = 3;  // Dashed
        else
        {
          fxfS = 8;  // MediumDashed
        }
      }
      else if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
      {
        fxfS = 4; // Dotted
      }
      else if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.DashDot)
      {
        if (tw >= 3)
        {
          // Only a side of width 3 or more can become SlantedDashDot, and only when its Style says
          // so; narrower sides are plain DashDot whatever their Style.
          if (cbs.Style == ComplexBorderSideStyle.SlantedDashDot)
          {
            fxfS = 13; // SlantedDashDot
          }
          else
          {
            fxfS = 10; // MediumDashDot
          }
        }
        else
        {
          fxfS = 9; // DashDot
        }
      }
      else if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.DashDotDot)
      {
        if (tw >= 3)
        {
          fxfS = 12; // MediumDashDotDot
        }
        else
        {
          fxfS = 11; // DashDotDot
        }
      }
      else if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
      {
        // Four or more compound entries mean a double line at any width; otherwise widths 1, 2 and
        // 3 or more give thin, medium and thick, and a solid width of 0 or less keeps code 0.
        if (cbs.CompoundArray != null && cbs.CompoundArray.Length >= 4)
          fxfS = 6;  // Double
        else if (tw == 1)
          fxfS = 1;  // Thin
        else if (tw == 2)
          fxfS = 2; // Medium
        else if (tw >= 3)
          fxfS = 5; // Thick
      }
      else if (cbs.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom)
      {
        int bp = -1;
        // A custom dash style with no pattern still counts as a drawn border, returning true with
        // code 0.
        if (cbs.DashPattern == null)
          return true;
        // FindXLIndex returning -1 leaves code 0; its results 136, 138 and 140 are folded by width
        // into the plain or medium dashed, dash-dot and dash-dot-dot codes, and any other result
        // is used as returned.
        bp = BorderPattern.FindXLIndex(cbs.DashPattern, cbs.CompoundArray);
        if (bp != -1)
        {
          switch (bp)
          {
            case 136:
              if (tw >= 3)
                bp = 8; // MediumDashed
              else
                bp = 3; // Dashed
              break;
            case 138:
              if (tw >= 3)
                bp = 10;  // MediumDashDot
              else
                bp = 9; // DashDot
              break;
            case 140:
              if (tw >= 3)
                bp = 12;  // MediumDashDotDot
              else
                bp = 11; // DashDotDot
              break;
          }
          fxfS = bp;
        }
      }


      return true;
    }

    /// <summary>
    /// Fills the XF's five border slots from the style's border; a null border, or one that is
    /// neither a ComplexBorder nor a LineBorder, returns early and leaves the XF's border arrays
    /// unset.
    /// </summary>
    static void CopyBorderToExcelXF(StyleInfo style, JalneFenXF ei)
    {
      int[] styles = new int[5];
      Color[] colors = new Color[5];

      if (style.Border == null || !(style.Border is ComplexBorder || style.Border is LineBorder))
        return;

      if (style.Border is ComplexBorder)
      {

        ComplexBorder border = (ComplexBorder)style.Border;

        int side;
        Color col;

        // Each side's code and color are stored even when TryGetExcelBorderStyle returns false and
        // supplies 0 and Color.Empty; only a drawn side raises BorderSet.
        if (TryGetExcelBorderStyle(border.Left, out side, out col))
          ei.BorderSet = true;
        styles[0] = side; colors[0] = col;

        if (TryGetExcelBorderStyle(border.Top, out side, out col))
          ei.BorderSet = true;
        styles[1] = side; colors[1] = col;

        if (TryGetExcelBorderStyle(border.Right, out side, out col))
          ei.BorderSet = true;
        styles[2] = side; colors[2] = col;

        if (TryGetExcelBorderStyle(border.Bottom, out side, out col))
          ei.BorderSet = true;
        styles[3] = side; colors[3] = col;

        // The diagonal sets BorderSet and DiagonalStyle only when at least one direction flag is
        // on, yet its code and color go into slot 4 either way.
        if (TryGetExcelBorderStyle(border.Diagonal, out side, out col))
        {
          if (border.DiagonalUp || border.DiagonalDown)
          {
            ei.BorderSet = true;
            if (border.DiagonalUp && border.DiagonalDown)
              ei.DiagonalStyle = (byte)3;
            else if (border.DiagonalUp)
              ei.DiagonalStyle = (byte)2;
            else
              ei.DiagonalStyle = (byte)1;

          }
        }
        styles[4] = side; colors[4] = col;
      }
      else if (style.Border is FarPoint.Win.DoubleLineBorder)
      {
        // Reached only for a DoubleLineBorder that passed the ComplexBorder-or-LineBorder test
        // above; it is tested ahead of the LineBorder branch so each enabled side gets double-line
        // code 6 instead of a width-based code. BorderSet is raised even when no side is enabled.
        DoubleLineBorder dlb = (DoubleLineBorder)style.Border;
        if (dlb.Left)
        {
          colors[0] = dlb.Color;
          styles[0] = 6;
        }
        if (dlb.Top)
        {
          colors[1] = dlb.Color;
          styles[1] = 6;
        }
        if (dlb.Right)
        {
          colors[2] = dlb.Color;
          styles[2] = 6;
        }
        if (dlb.Bottom)
        {
          colors[3] = dlb.Color;
          styles[3] = 6;
        }
        ei.BorderSet = true;
      }
      else if (style.Border is FarPoint.Win.LineBorder)
      {
        // Thickness 1, 2 and 3 or more give thin, medium and thick, the same thresholds as solid
        // sides in TryGetExcelBorderStyle; a thickness of 0 or less copies the color but leaves
        // the code at 0.
        LineBorder lb = (LineBorder)style.Border;
        if (lb.Left)
        {
          colors[0] = lb.Color;
          if (lb.Thickness == 1) styles[0] = 1;
          else if (lb.Thickness == 2) styles[0] = 2;
          else if (lb.Thickness >= 3) styles[0] = 5;
        }
        if (lb.Top)
        {
          colors[1] = lb.Color;
          if (lb.Thickness == 1) styles[1] = 1;
          else if (lb.Thickness == 2) styles[1] = 2;
          else if (lb.Thickness >= 3) styles[1] = 5;
        }
        if (lb.Right)
        {
          colors[2] = lb.Color;
          if (lb.Thickness == 1) styles[2] = 1;
          else if (lb.Thickness == 2) styles[2] = 2;
          else if (lb.Thickness >= 3) styles[2] = 5;
        }
        if (lb.Bottom)
        {
          colors[3] = lb.Color;
          if (lb.Thickness == 1) styles[3] = 1;
          else if (lb.Thickness == 2) styles[3] = 2;
          else if (lb.Thickness >= 3) styles[3] = 5;
        }
        ei.BorderSet = true;
      }
      // Both arrays are five long, matching the five entries CreateStyleInfoCore reads back.
      ei.SetBorderStyle(styles);
      ei.SetBorderColor(colors);
    }


    /// <summary>
    /// Converts the specified StyleInfo and StyleInfos to an ExcelXFormat.
    /// </summary>
    /// <param name="si">The StyleInfo for the cell.</param>
    /// <param name="baseline">The StyleInfo for the row or column that the cell is in.</param>
    /// <param name="fnot">Whether the border, background and font should be marked as set.</param>
    /// <param name="fillBackGround">Whether the translation should base background or not.</param>
    /// <param name="setDefaultForeColor">Whether the font should be written even without a size, using the smallest size.</param>
    /// <returns>Returns the ExcelXFormat.</returns>
    public static JalneFenXF ToExcelFormat(StyleInfo si, StyleInfo baseline, bool fnot, bool fillBackGround, bool setDefaultForeColor)
    {
      // Never treats the style as conditional formatting, so the font is taken from the Font
      // property rather than from font-style flags.
      return ToExcelFormatCore(si, baseline, fnot, fillBackGround, setDefaultForeColor, false);
    }

    /// <summary>
    /// Builds a new ExcelXFormat from si, falling back to the baseline only for the font: colors,
    /// borders, font, alignment, number format, rotation, indent, wrap and shrink-to-fit, then the
    /// format ID.
    /// </summary>
    internal static JalneFenXF ToExcelFormatCore(StyleInfo si, StyleInfo baseline, bool fnot, bool fillBackGround, bool setDefaultForeColor, bool isConditionalFormatting)
    {
      bool formatMultiline = false;
      bool multiline = false;
      // For a CompositeCellType the formatter, editor and renderer are copied onto si itself, so
      // the caller's StyleInfo is changed; its Multiline is kept for the wrap decision at the end.
      if (si.CellType is CompositeCellType)
      {
        CompositeCellType t = (CompositeCellType)si.CellType;
        si.Formatter = t.Formatter;
        si.Editor = t.Editor;
        si.Renderer = t.Renderer;
        formatMultiline = true;
        multiline = t.Multiline;
      }

      //translation
      ExcelXFormat ei = new ExcelXFormat();
      short formatIndex = -1;

      ei.ForeColor = si.ForeColor;
      ei.BackForeColor = si.BackColor;
      // Built-in styles skip background normalization. Otherwise Transparent, the Window color, or
      // an empty color with fillBackGround is written as empty, and Transparent with
      // fillBackGround also sets FillPattern None; the Control color becomes empty but marked as
      // set.
      if (!si.IsBuiltIn)
      {
        if ((fillBackGround && ei.BackForeColor.IsEmpty) || (ei.BackForeColor == Color.Transparent) || (ei.BackForeColor == SystemColors.Window))
        {
          if (fillBackGround && ei.BackForeColor == Color.Transparent)
          {
            ei.FillPattern = FillPattern.None;
          }
          ei.BackForeColor = Color.Empty; //its base line color, probably white or transparent.
        }
        else if (ei.BackForeColor == SystemColors.Control)
        {
          ei.BackForeColor = Color.Empty;
          ei.IsBackSet = true;
        }
      }
      // Text colors of Transparent or the default window or control text colors are written as
      // empty.
      if (ei.ForeColor == Color.Transparent || ei.ForeColor == SystemColors.WindowText || ei.ForeColor == SystemColors.ControlText) ei.ForeColor = Color.Empty;
      // set only if it is different from active style
      ei.BackBackColor = Color.Empty;
      // Get border info
      CopyBorderToExcelXF(si, ei);

      // Applied after CopyBorderToExcelXF, so it overrides whatever BorderSet that call left.
      if (fnot)
      {
        // set these so complete formattings is not enforced
        ei.BorderSet = true;
        ei.IsBackSet = true;
        ei.IsFontSet = true;
      }
      // Conditional formats carry font-style flags from ECFFontStyle instead of a Font object, and
      // only when a font style is set; ei.Font is never assigned on that path.
      if (isConditionalFormatting)
      {
        if (si.HasFontStyleSet())
        {
          var highlightStyle = new HighlightConditionalFormattingStyle
          {
            FontStyle = si.ECFFontStyle
          };
          ei.IsRegularFontStyleSet = highlightStyle.IsRegular();
          ei.IsBoldFontStyleSet = highlightStyle.IsBold();
          ei.IsItalicFontStyleSet = highlightStyle.IsItalic();
          ei.IsUnderlineFontStyleSet = highlightStyle.IsUnderlined();
          ei.IsNoUnderlineFontStyleSet = highlightStyle.IsNotUnderlined();
          ei.IsStrikeoutFontStyleSet = highlightStyle.IsStrikeout();
          ei.IsNoStrikeoutFontStyle = highlightStyle.IsNotStrikeout();
          ei.UseFontStyle = true;
        }
      }
      else
      if (si.Font != null)
      {
        // The style flags are rebuilt from the font. The non-short-circuit | lets a size-0 font
        // through when setDefaultForeColor is on, and then it is written at Single.Epsilon points;
        // a font with no name is written as null.
        FontStyle fs = FontStyle.Regular;
        fs = (si.Font.Bold ? FontStyle.Bold : 0) |
          (si.Font.Italic ? FontStyle.Italic : 0) |
          (si.Font.Strikeout ? FontStyle.Strikeout : 0) |
          (si.Font.Underline ? FontStyle.Underline : 0);
        if (si.Font.Name != null && (si.Font.Size > 0 | setDefaultForeColor))
          ei.Font = new System.Drawing.Font(si.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), (setDefaultForeColor ? Single.Epsilon : si.Font.SizeInPoints), fs, GraphicsUnit.Point, si.Font.GdiCharSet);
        else
          ei.Font = null;
      }
      else if (baseline != null)
      {
        // With no cell font, the baseline font is copied with its own style; setDefaultForeColor
        // again forces Single.Epsilon as the size.
        if (baseline.Font != null)
          ei.Font = new System.Drawing.Font(baseline.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), (setDefaultForeColor ? Single.Epsilon : baseline.Font.SizeInPoints), baseline.Font.Style, GraphicsUnit.Point, baseline.Font.GdiCharSet);
        else
          ei.Font = baseline.Font;
      }

      // don't want to print this info but set it  nevertheless
      ei.AlignHorz = (byte)0;
      // Locked is copied only when the style explicitly sets it.
      if (si.IsLockedSet())
        ei.Locked = si.Locked;
      ei.AlignVert = (byte)0;
      // These are the codes CreateStyleInfoCore reads: General 0, Left 1, Center 2, Right 3,
      // Justify 5, Distributed 7; codes 4 and 6 are never written.
      if (si.HorizontalAlignment == CellHorizontalAlignment.Left)
      {
        ei.AlignHorz = (byte)1;
      }
      else if (si.HorizontalAlignment == CellHorizontalAlignment.Center)
      {
        ei.AlignHorz = (byte)2;
      }
      else if (si.HorizontalAlignment == CellHorizontalAlignment.Right)
      {
        ei.AlignHorz = (byte)3;
      }
      else if (si.HorizontalAlignment == CellHorizontalAlignment.General)
      {
        ei.AlignHorz = (byte)0;
      }
      else if (si.HorizontalAlignment == CellHorizontalAlignment.Justify)
      {
        ei.AlignHorz = (byte)5;
      }
      else if (si.HorizontalAlignment == CellHorizontalAlignment.Distributed)
      {
        ei.AlignHorz = (byte)7;
      }
      // Top needs no branch because AlignVert already holds 0, the Top code.
      if (si.VerticalAlignment == CellVerticalAlignment.Center)
      {
        ei.AlignVert = (byte)1;
      }
      else if (si.VerticalAlignment == CellVerticalAlignment.Bottom)
      {
        ei.AlignVert = (byte)2;
      }
      else if (si.VerticalAlignment == CellVerticalAlignment.Justify)
      {
        ei.AlignVert = (byte)3;
      }
      else if (si.VerticalAlignment == CellVerticalAlignment.Distributed)
      {
        ei.AlignVert = (byte)4;
      }
      // GetExcelFormat receives f and formatIndex by reference and may replace either; their final
      // values decide Format and FormatID below.
      string f = string.Empty;
      CellType.IFormatter fmater = si.Formatter;
      GetExcelFormat(ref f, ref formatIndex, fmater, si.CellType, fillBackGround);
      ei.Format = f;
      if (fmater != null)
      {
        // Orientation and angle come from the formatter only for an EditBaseCellType or
        // IOOXmlSupport; a GeneralFormatter that is neither keeps horizontal orientation and angle
        // 0.
        if (fmater is CellType.EditBaseCellType || fmater is CellType.IOOXmlSupport || fmater is GeneralFormatter)
        {
          TextOrientation t = TextOrientation.TextHorizontal;
          int angle = 0;
          if (fmater is CellType.EditBaseCellType)
          {
            t = ((CellType.EditBaseCellType)fmater).TextOrientation;
            angle = (int)((CellType.EditBaseCellType)fmater).TextRotationAngle;
          }
          else if (fmater is CellType.IOOXmlSupport)
          {
            t = ((CellType.IOOXmlSupport)fmater).ExcelTextOrientation;
            angle = (int)((CellType.IOOXmlSupport)fmater).ExcelTextRotationAngle;
          }
          // Orientations go back to the codes 90, 180 and 255 that CreateStyleInfoCore reads; a
          // negative custom angle becomes |angle - 90|, so -30 gives 120, and a positive one is
          // written unchanged. Horizontal orientations leave Rotation unassigned.
          switch (t)
          {
            case TextOrientation.TextVerticalFlipped:
              ei.Rotation = 90;
              break;
            case TextOrientation.TextTopDown:
              ei.Rotation = 180;
              break;
            case TextOrientation.TextVertical:
              ei.Rotation = 255;
              break;
            case TextOrientation.TextRotateCustom:
              if (angle < 0)
              {
                angle = Math.Abs(angle - 90);
              }
              ei.Rotation = (byte)angle;
              break;
          }
          if (si.TextIndent != 0)
          {
            // Same space width as CreateStyleInfoCore, but divided: at 9 pixels per level a
            // TextIndent of 20 becomes 20 / 9 = 2 levels by integer division.
            int spaceWidth = 0;
            Font font = new Font("Microsoft Sans Serif", 8.25f);
            Bitmap bmp = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bmp);
            spaceWidth = (int)g.MeasureString(" ", font).Width * 3;
            g.Dispose();
            bmp.Dispose();
            var isHorz = t == TextOrientation.TextHorizontal || t == TextOrientation.TextHorizontalFlipped;
            var isLeftOrRightAlign = si.HorizontalAlignment == CellHorizontalAlignment.Left ||
                si.HorizontalAlignment == CellHorizontalAlignment.Right ||
                si.HorizontalAlignment == CellHorizontalAlignment.Distributed ||
                si.HorizontalAlignment == CellHorizontalAlignment.General;
            // Unlike the reading side, General alignment also keeps an indent here and is then
            // written as Left (1), which CreateStyleInfoCore reads back as Left.
            if (isHorz & isLeftOrRightAlign)
            {
              ei.Indent = (byte)(si.TextIndent / spaceWidth);
              if (si.HorizontalAlignment == CellHorizontalAlignment.General)
                ei.AlignHorz = 1;
            }
            var isVert = t == TextOrientation.TextVertical || t == TextOrientation.TextVerticalFlipped;
            var isTopOrBottom = si.VerticalAlignment == CellVerticalAlignment.Top ||
                si.VerticalAlignment == CellVerticalAlignment.Bottom ||
                si.VerticalAlignment == CellVerticalAlignment.Distributed ||
                si.VerticalAlignment == CellVerticalAlignment.General;
            // Vertical text with General vertical alignment is written as AlignVert 0, which reads
            // back as Top.
            if (isVert & isTopOrBottom)
            {
              ei.Indent = (byte)(si.TextIndent / spaceWidth);
              if (si.VerticalAlignment == CellVerticalAlignment.General)
                ei.AlignVert = 0;
            }
          }
        }
        // Wrap comes first from WordWrap; only if that is off does the formatter's Multiline
        // decide, and last the CompositeCellType's Multiline noted at the start. Without a
        // formatter, Wrap and ShrinkToFit are not assigned.
        if (fmater is CellType.IWordWrapSupport && ((CellType.IWordWrapSupport)fmater).WordWrap)
          ei.Wrap = true;
        else
          ei.Wrap = false;
        if (fmater is CellType.IShrinkToFitSupport && ((CellType.IShrinkToFitSupport)fmater).ShrinkToFit)
          ei.ShrinkToFit = true;
        else
          ei.ShrinkToFit = false;
        if (!ei.Wrap && fmater is CellType.IMultilineSupport)
        {
          if (((CellType.IMultilineSupport)fmater).Multiline)
            ei.Wrap = true;
          else
            ei.Wrap = false;
        }
        if (!ei.Wrap && formatMultiline)
          ei.Wrap = multiline;
      }

      // If we don't have a format string or an index for that format string
      if (ei.Format == null && formatIndex == -1)
      {
        // Use the General format
        ei.FormatID = 0;
      }
      else
      {
        // Any non-null Format keeps formatIndex as the ID, whatever value GetExcelFormat left in
        // it.
        ei.FormatID = formatIndex;
      }

      return ei;
    }
  }
