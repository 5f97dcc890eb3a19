/*
 * Converts drawing properties between DrawingML shape markup and the grid's drawing-space objects:
 * gradient fills, line ends, dash styles, line colour and pictures. On reading, ConvertToGradient
 * turns a linear angle or a path fill rectangle into a GradientStyle and takes its colours from
 * GetGradientSections. On writing, ToOfficeGradientFill turns the style back into an angle or a
 * path and spaces stops evenly with GetEvenStopPosition. CreatePicture loads an image through
 * LoadBlipImage and FindBlip, while ToBlipFillProperties stores metafile bytes in a shared blip
 * list and reuses a blip with identical bytes. Several of these mappings collapse distinct values,
 * so a read followed by a write need not reproduce the input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarpointPelvoNorData = FarPoint.Win.Spread.Data;
using FarpointSpread = FarPoint.Win.Spread;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary;
using FarPoint.Excel.EntityClassLibrary.Office;
using FarPoint.Excel.EntityClassLibrary.WorkbookContent;
using FarPoint.Excel.EntityClassLibrary.WorkbookContent.Content;
using FarPoint.Excel.EntityClassLibrary.WorkbookContent.Content.Excel;
using FarPoint.Excel.Metafile;
using FarpointPelvoNorDrawing = FarPoint.Excel.Drawing;
using FarpointPelvoNorDataModel = FarPoint.Win.Spread.Data;
using SystemException = System.SystemException;
using System.Drawing.Imaging;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.Math;
using FarPoint.Win.Spread.DrawingSpace.Compatibility;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2,
  JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless,
  JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4,
  JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading,
  JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
  /// <summary>
  /// A specified linear angle is checked first, and the path rectangle only when there is none.
  /// Angles are snapped to the nearest multiple of 45 degrees using windows of up to 22 degrees
  /// either side, and these windows cover every whole angle. The 225 and 315 degree directions have
  /// no style of their own, so they reuse the two diagonal styles with the section order reversed.
  /// </summary>
  private static FarpointSpread.DrawingSpace.PSGradient ConvertToGradient(CT_GradientFillProperties gradientFill, CT_OfficeStyleSheet theme)
  {
    if (gradientFill == null)
      return null;

    FarpointSpread.DrawingSpace.PSGradient g = new FarpointSpread.DrawingSpace.PSGradient();

    bool reverse = false;
    FarpointSpread.DrawingSpace.GradientStyle gs = FarpointSpread.DrawingSpace.GradientStyle.None;
    if (gradientFill.lin != null && gradientFill.lin.angSpecified)
    {
      // DrawingML angles are in 60000ths of a degree, and integer division truncates: 8100000
      // gives 135, and 8159999 also gives 135.
      int ang = gradientFill.lin.ang / 60000;
      if (IsAngleNear(ang, 0, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearLeftRight;
      else if (IsAngleNear(ang, 45, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight;
      else if (IsAngleNear(ang, 90, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopDown;
      else if (IsAngleNear(ang, 135, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft;
      else if (IsAngleNear(ang, 180, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearRightLeft;
      else if (IsAngleNear(ang, 225, 23))
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight;
        reverse = true;
      }
      else if (IsAngleNear(ang, 270, 23))
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearBottomUp;
      else if (IsAngleNear(ang, 315, 23))
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft;
        reverse = true;
      }
    }
    else if (gradientFill.path != null &&
      gradientFill.path.pathSpecified &&
      gradientFill.path.fillToRect != null)
    {
      // fillToRect edges are in thousandths of a percent, so 50000 on every edge is the centre
      // point. Any rectangle other than the five listed leaves the style at None.
      if (gradientFill.path.fillToRect.l == 50000
        && gradientFill.path.fillToRect.r == 50000
        && gradientFill.path.fillToRect.t == 50000
        && gradientFill.path.fillToRect.b == 50000)
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.RadialFromCenter;
      }
      else if (gradientFill.path.fillToRect.l == 100000
        && gradientFill.path.fillToRect.r == 0
        && gradientFill.path.fillToRect.t == 100000
        && gradientFill.path.fillToRect.b == 0)
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight;
        reverse = true;
      }
      else if (gradientFill.path.fillToRect.l == 0
        && gradientFill.path.fillToRect.r == 100000
        && gradientFill.path.fillToRect.t == 0
        && gradientFill.path.fillToRect.b == 100000)
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight;
      }
      else if (gradientFill.path.fillToRect.l == 0
        && gradientFill.path.fillToRect.r == 100000
        && gradientFill.path.fillToRect.t == 100000
        && gradientFill.path.fillToRect.b == 0)
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft;
        reverse = true;
      }
      else if (gradientFill.path.fillToRect.l == 100000
        && gradientFill.path.fillToRect.r == 0
        && gradientFill.path.fillToRect.t == 0
        && gradientFill.path.fillToRect.b == 100000)
      {
        gs = FarpointSpread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft;
      }
    }

    // None stays when neither a usable angle nor a recognised rectangle is found, and the colour
    // sections are still read.
    g.Style = gs;

    // The sections hold one entry per stop whose colour could be resolved. They are null when the
    // stop list is absent.
    FarpointSpread.DrawingSpace.GradientSection[] sections = GetGradientSections(gradientFill.gsLst, theme);

    // Reversing swaps which end each colour sits at. For example, 225 degrees becomes the top-left
    // to bottom-right style running from its last colour to its first.
    if (reverse)
    {
      var list = new List<FarpointSpread.DrawingSpace.GradientSection>();
      list.AddRange(sections);
      list.Reverse();
      g.Sections = list.ToArray();
    }
    else
    {
      g.Sections = sections;
    }

    return g;
  }

  /// <summary>
  /// Each linear style is written as an angle in 60000ths of a degree, for example 90 * 60000 =
  /// 5400000 for top-down. Every angle written here is read back to the same style by
  /// ConvertToGradient. Returns null for None and for any style not listed.
  /// </summary>
  private static CT_GradientFillProperties ToOfficeGradientFill(FarpointSpread.DrawingSpace.PSGradient gradientFill)
  {
    if (gradientFill == null)
      return null;

    CT_GradientFillProperties g = new CT_GradientFillProperties();

    bool reverse = false;
    switch (gradientFill.Style)
    {
      case FarpointSpread.DrawingSpace.GradientStyle.None:
        return null;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearTopDown:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 90 * 60000;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearBottomUp:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 270 * 60000;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearLeftRight:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 0;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearRightLeft:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 180 * 60000;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearTopRightBottomLeft:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 135 * 60000;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.LinearTopLeftBottomRight:
        g.lin = new CT_LinearShadeProperties();
        g.lin.ang = 45 * 60000;
        g.lin.angSpecified = true;
        break;
      case FarpointSpread.DrawingSpace.GradientStyle.RadialFromCenter:
        g.path = new CT_PathShadeProperties();
        g.path.path = ST_PathShadeType.circle;
        g.path.pathSpecified = true;
        g.path.fillToRect = new CT_RelativeRect();
        g.path.fillToRect.l = 50000;
        g.path.fillToRect.r = 50000;
        g.path.fillToRect.t = 50000;
        g.path.fillToRect.b = 50000;
        break;
      // This writes a circle path without a fillToRect, and ConvertToGradient needs a fillToRect
      // before it picks a path style.
      case FarpointSpread.DrawingSpace.GradientStyle.RadialIntoCenter:
        g.path = new CT_PathShadeProperties();
        g.path.path = ST_PathShadeType.circle;
        g.path.pathSpecified = true;
        reverse = true;
        break;
      default:
        return null;
    }

    CT_GradientStop[] stops = GetGradientStops(gradientFill.Sections);
    // Reversing the list also reverses the pos values, so they are rewritten. Three stops with
    // positions 0, 50000 and 100000 come out reversed as 100000, 50000 and 0, and are then reset
    // to 0, 50000 and 100000.
    if (reverse)
    {
      List<CT_GradientStop> list = new List<CT_GradientStop>();
      list.AddRange(stops);
      list.Reverse();

      for (int i = 0; i < list.Count; i++)
      {
        // Positions are spread evenly again after reversing.
        list[i].pos = GetEvenStopPosition(i, list.Count);
      }

      g.gsLst = list.ToArray();
    }
    else
    {
      g.gsLst = stops;
    }

    g.tileRect = new CT_RelativeRect();
    return g;
  }

  /// <summary>
  /// Both angles are first brought into 0..359. C# % keeps the sign of the dividend, so -90 becomes
  /// -90 and then 270. The two extra comparisons at plus and minus 360 handle wrap-around: for
  /// value 350, equal 0 and padding 23, |350 - 0 - 360| = 10 matches. The test is strict, so a
  /// padding of 23 accepts differences of up to 22.
  /// </summary>
  private static bool IsAngleNear(int value, int equal, int padding)
  {
    value = value % 360;
    if (value < 0)
      value += 360;
    equal = equal % 360;
    if (equal < 0)
      equal += 360;

    padding = Math.Abs(padding);

    if (Math.Abs(value - equal) < padding)
      return true;
    if (Math.Abs(value - equal - 360) < padding)
      return true;
    if (Math.Abs(value - equal + 360) < padding)
      return true;
    return false;
  }

  /// <summary>
  /// Each stop's colour is resolved from whichever of its six colour forms is set. A stop that
  /// yields no colour is skipped, so the result can be shorter than the input. Stop positions are
  /// not read.
  /// </summary>
  private static FarpointSpread.DrawingSpace.GradientSection[] GetGradientSections(CT_GradientStop[] stops, CT_OfficeStyleSheet theme)
  {
    if (stops == null)
      return null;

    List<FarpointSpread.DrawingSpace.GradientSection> resule = new List<FarpointSpread.DrawingSpace.GradientSection>();

    for (int i = 0; stops != null && i < stops.Length; i++)
    {
      Color? c = GetColorFromDrawingColor(stops[i].hslClr, stops[i].prstClr, stops[i].schemeClr, stops[i].scrgbClr, stops[i].srgbClr, stops[i].sysClr, theme);
      if (c.HasValue)
        resule.Add(new FarpointSpread.DrawingSpace.GradientSection(c.Value, 0, c.Value.A));
    }

    return resule.ToArray();
  }

  /// <summary>
  /// Each section becomes an sRGB colour stop at an evenly spaced position, and nothing else from
  /// the section is written. A null input gives null, and an empty array gives an empty array.
  /// </summary>
  private static CT_GradientStop[] GetGradientStops(FarpointSpread.DrawingSpace.GradientSection[] sections)
  {
    if (sections == null)
      return null;
    List<CT_GradientStop> result = new List<CT_GradientStop>();

    for (int i = 0; i < sections.Length; i++)
    {
      CT_GradientStop stop = new CT_GradientStop();
      stop.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(sections[i].Color);
      stop.pos = GetEvenStopPosition(i, sections.Length);
      result.Add(stop);
    }

    return result.ToArray();
  }

  /// <summary>
  /// The position of stop index among count stops spaced evenly by index from 0 to 100000: four
  /// stops give 0, 33333, 66667 and 100000. A single stop is placed at position zero.
  /// </summary>
  private static int GetEvenStopPosition(int index, int count)
  {
    // Convert.ToInt32 rounds to the nearest integer, and ties go to the even integer. For index 2
    // of 4 stops, 2.0 / 3 * 100000 = 66666.67, which becomes 66667.
    return count > 1 ? Convert.ToInt32((double)index / (count - 1) * 100000) : 0;
  }

  /// <summary>
  /// arrow, stealth and triangle all collapse to ArrowAnchor. Returns null when no type is
  /// specified or the type has no mapping.
  /// </summary>
  private static LineCap? ToLineCap(CT_LineEndProperties lineEndProperties)
  {
    if (lineEndProperties == null || !lineEndProperties.typeSpecified)
      return null;

    switch (lineEndProperties.type)
    {
      case ST_LineEndType.none:
        return LineCap.NoAnchor;
      case ST_LineEndType.arrow:
        return LineCap.ArrowAnchor;
      case ST_LineEndType.stealth:
        return LineCap.ArrowAnchor;
      case ST_LineEndType.diamond:
        return LineCap.DiamondAnchor;
      case ST_LineEndType.oval:
        return LineCap.RoundAnchor;
      case ST_LineEndType.triangle:
        return LineCap.ArrowAnchor;
      default:
        return null;
    }
  }

  /// <summary>
  /// ArrowAnchor and Triangle are written as triangle, which ToLineCap reads back as ArrowAnchor.
  /// Round and RoundAnchor become oval, which reads back as RoundAnchor. Flat, Square,
  /// SquareAnchor, Custom and AnchorMask are written as none.
  /// </summary>
  private static CT_LineEndProperties ToLineEndProperties(LineCap lineCap)
  {
    CT_LineEndProperties lep = new CT_LineEndProperties();
    switch (lineCap)
    {
      case LineCap.AnchorMask:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.ArrowAnchor:
        lep.type = ST_LineEndType.triangle;
        lep.typeSpecified = true;
        break;
      case LineCap.Custom:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.DiamondAnchor:
        lep.type = ST_LineEndType.diamond;
        lep.typeSpecified = true;
        break;
      case LineCap.Flat:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.NoAnchor:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.Round:
        lep.type = ST_LineEndType.oval;
        lep.typeSpecified = true;
        break;
      case LineCap.RoundAnchor:
        lep.type = ST_LineEndType.oval;
        lep.typeSpecified = true;
        break;
      case LineCap.Square:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.SquareAnchor:
        lep.type = ST_LineEndType.none;
        lep.typeSpecified = true;
        break;
      case LineCap.Triangle:
        lep.type = ST_LineEndType.triangle;
        lep.typeSpecified = true;
        break;
    }

    return lep;
  }

  /// <summary>
  /// The system and large dash variants collapse onto the nearest System.Drawing style, and dot and
  /// sysDot both give Dot. Returns null when no value is specified or the value has no mapping.
  /// </summary>
  private static DashStyle? ToDashStyle(CT_PresetLineDashProperties presetLineDashProperties)
  {
    if (presetLineDashProperties == null || !presetLineDashProperties.valSpecified)
      return null;

    switch (presetLineDashProperties.val)
    {
      case ST_PresetLineDashVal.solid:
        return DashStyle.Solid;
      case ST_PresetLineDashVal.dot:
        return DashStyle.Dot;
      case ST_PresetLineDashVal.sysDash:
        return DashStyle.Dash;
      case ST_PresetLineDashVal.sysDot:
        return DashStyle.Dot;
      case ST_PresetLineDashVal.sysDashDot:
        return DashStyle.DashDot;
      case ST_PresetLineDashVal.sysDashDotDot:
        return DashStyle.DashDotDot;
      case ST_PresetLineDashVal.dash:
        return DashStyle.Dash;
      case ST_PresetLineDashVal.dashDot:
        return DashStyle.DashDot;
      case ST_PresetLineDashVal.lgDash:
        return DashStyle.Dash;
      case ST_PresetLineDashVal.lgDashDot:
        return DashStyle.DashDot;
      case ST_PresetLineDashVal.lgDashDotDot:
        return DashStyle.DashDotDot;
      default:
        return null;
    }
  }

  /// <summary>
  /// Dot is written as sysDot and DashDotDot as lgDashDotDot, and ToDashStyle reads these back to
  /// the same styles. Custom leaves valSpecified false, so ToDashStyle returns null for that
  /// result.
  /// </summary>
  private static CT_PresetLineDashProperties ToPresetLineDashProperties(DashStyle dashStyle)
  {
    CT_PresetLineDashProperties result = new CT_PresetLineDashProperties();
    switch (dashStyle)
    {
      case DashStyle.Dash:
        result.val = ST_PresetLineDashVal.dash;
        result.valSpecified = true;
        break;
      case DashStyle.DashDot:
        result.val = ST_PresetLineDashVal.dashDot;
        result.valSpecified = true;
        break;
      case DashStyle.DashDotDot:
        result.val = ST_PresetLineDashVal.lgDashDotDot;
        result.valSpecified = true;
        break;
      case DashStyle.Dot:
        result.val = ST_PresetLineDashVal.sysDot;
        result.valSpecified = true;
        break;
      case DashStyle.Solid:
        result.val = ST_PresetLineDashVal.solid;
        result.valSpecified = true;
        break;
      case DashStyle.Custom:
        break;
    }

    return result;
  }

  /// <summary>
  /// The line's own fill choices are passed to GetFillColor, and null is passed for the other
  /// arguments. lineProp itself must not be null, because its members are read directly.
  /// </summary>
  private static Color? GetLineColor(CT_LineProperties lineProp, CT_OfficeStyleSheet theme)
  {
    return GetFillColor(lineProp.noFill, lineProp.solidFill, lineProp.pattFill, lineProp.gradFill, null, theme, null, null);
  }

  /// <summary>
  /// opacity starts at 255 and is set only by an alpha-modulate effect on the blip. fillProp.blip
  /// must be non-null. Any exception from decoding is swallowed and gives a null image, but opacity
  /// is still computed.
  /// </summary>
  private static Image LoadBlipImage(
    CT_BlipFillProperties fillProp, CT_OfficeStyleSheet theme, List<Blip> blips, out int opacity, Hashtable blipsChain)
  {
    Image pic = null;
    opacity = 255;

    Blip blip = FindBlip(blips, fillProp.blip.embed, blipsChain);
    if (blip != null)
    {
      try
      {
        // A blip can be shared by several fills, so its stream may already have been read. It is
        // rewound before decoding.
        if (blip.Stream.Position != 0)
          blip.Stream.Position = 0;

        pic = Image.FromStream(blip.Stream);
      }
      catch { }
    }

    for (int i = 0; fillProp.blip.Items != null && i < fillProp.blip.Items.Length; i++)
    {
      if (fillProp.blip.Items[i] is CT_AlphaModulateFixedEffect)
      {
        // amt is in thousandths of a percent, so 50000 gives 255 * 0.5 = 127.5, which the cast
        // truncates to 127. When several such effects are present, the last one wins.
        opacity = (int)(255 * ((double)(fillProp.blip.Items[i] as CT_AlphaModulateFixedEffect).amt / 100000));
      }
    }

    return pic;
  }

  /// <summary>
  /// The opacity from LoadBlipImage is not used here. stretch takes precedence over tile. When
  /// neither is set, the Picture keeps its default style. Tile alignment is applied only when
  /// algnSpecified is true.
  /// </summary>
  private static FarPoint.Win.Picture CreatePicture(CT_BlipFillProperties fillProp, CT_OfficeStyleSheet theme, List<Blip> blips, Hashtable blipsChain)
  {
    int op;

    Image picImage = LoadBlipImage(fillProp, theme, blips, out op, blipsChain);
    if (picImage == null)
      return null;

    FarPoint.Win.Picture pic = new FarPoint.Win.Picture(picImage);

    if (fillProp.stretch != null)
      pic.Style = FarPoint.Win.RenderStyle.Stretch;
    else if (fillProp.tile != null)
    {
      pic.Style = FarPoint.Win.RenderStyle.Tile;
      if (fillProp.tile.algnSpecified)
      {
        switch (fillProp.tile.algn)
        {
          case ST_RectAlignment.tl:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Top;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
            break;
          case ST_RectAlignment.t:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Top;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
            break;
          case ST_RectAlignment.tr:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Top;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
            break;
          case ST_RectAlignment.l:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Center;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
            break;
          case ST_RectAlignment.ctr:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Center;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
            break;
          case ST_RectAlignment.r:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Center;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
            break;
          case ST_RectAlignment.bl:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
            break;
          case ST_RectAlignment.b:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
            break;
          case ST_RectAlignment.br:
            pic.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
            pic.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
            break;
        }
      }
    }

    return pic;
  }

  /// <summary>
  /// When a chain table is given, it is the only lookup and the list is not searched. The key is
  /// the embed relationship id. Otherwise the first blip whose Id equals the id is returned.
  /// </summary>
  private static Blip FindBlip(List<Blip> blips, string id, Hashtable chain)
  {
    if (chain != null)
      return chain[id] as Blip;

    for (int i = 0; blips != null && i < blips.Count; i++)
    {
      if (blips[i].Id == id)
        return blips[i];
    }
    return null;
  }

  /// <summary>
  /// Only Metafile images produce fill properties, and any other image type returns null. blips
  /// must be non-null, because new blips are added to it. The returned blip element has no embed id
  /// set here; the fill properties are instead recorded in the blip's RefProperties.
  /// </summary>
  private static CT_BlipFillProperties ToBlipFillProperties(Image img, List<Blip> blips, bool writeMetaFile)
  {
    if (img == null)
      return null;

    MemoryStream stream = null;

    if (img is Metafile)
    {
      // GetHenhmetafile leaves the Metafile object unusable afterwards, so it is called on a copy
      // and the caller's image stays drawable; the handle is released by DeleteEnhMetaFile below
      // only on the success path.
      Metafile copy = (Metafile)img.Clone();
      IntPtr eHandle = copy.GetHenhmetafile();
      // Called with a zero size and a null buffer, GetEnhMetaFileBits returns the number of bytes
      // needed. The second call fills a buffer of exactly that size.
      uint bsize = GetEnhMetaFileBits(eHandle, 0, null);
      byte[] bdata = new byte[bsize];
      if (GetEnhMetaFileBits(eHandle, bsize, bdata) <= 0)
      { throw new SystemException("ChartEffects.GetEnhMetaFileBits"); }
      stream = new MemoryStream(bdata);
      DeleteEnhMetaFile(eHandle);
    }

    if (stream == null)
      return null;

    CT_BlipFillProperties result = new CT_BlipFillProperties();
    result.blip = new CT_Blip();
    result.stretch = new CT_StretchInfoProperties();
    result.stretch.fillRect = new CT_RelativeRect();

    Blip blip = null;
    // Only blips backed by a MemoryStream are compared, and the first one whose bytes match
    // exactly is reused. Identical pictures therefore share one stored blip.
    for (int i = 0; blip == null && i < blips.Count; i++)
    {
      if (blips[i].Stream is MemoryStream)
      {
        MemoryStream exist = blips[i].Stream as MemoryStream;
        // ToArray copies the whole buffer whatever the stream position, so the comparison does not
        // depend on earlier reads.
        byte[] existb = exist.ToArray();
        byte[] rb = stream.ToArray();
        if (System.Linq.Enumerable.SequenceEqual(existb, rb))
          blip = blips[i];
      }
    }

    if (blip == null)
    {
      blip = new Blip();
      blip.Stream = stream;
      blips.Add(blip);
    }

    blip.RefProperties.Add(result);
    return result;
  }

  /// <summary>
  /// RawFormat is matched against BMP, GIF, JPEG and TIFF. Every other format, including PNG and
  /// metafile formats, returns Png. A null image returns null.
  /// </summary>
  private static ImageFormat GetImageFormat(Image img)
  {
    if (img == null || img.RawFormat == null)
      return null;

    if (img.RawFormat.Equals(ImageFormat.Bmp))
      return ImageFormat.Bmp;
    else if (img.RawFormat.Equals(ImageFormat.Gif))
      return ImageFormat.Gif;
    else if (img.RawFormat.Equals(ImageFormat.Jpeg))
      return ImageFormat.Jpeg;
    else if (img.RawFormat.Equals(ImageFormat.Tiff))
      return ImageFormat.Tiff;

    return ImageFormat.Png;
  }
}
