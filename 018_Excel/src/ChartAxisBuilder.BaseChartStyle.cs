using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using System.Drawing;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Fills every style entry of f in place, replacing whatever each entry held before, so nothing
    /// set on f beforehand survives. f must not be null because it is dereferenced at once. Only
    /// four places depend on seriesLayout: the axis title box, the category axis line join, the
    /// data label colour and the data point outline. Layouts other than clusteredColumn, treemap
    /// and sunburst get the shared defaults throughout. Every value type set here has a matching
    /// Specified flag. Under the XmlSerializer convention an attribute whose flag is false is left
    /// out of the XML, so a new value is only written once its flag is set too.
    /// </summary>
    private static void InitBaseChartStyle(CT_ChartStyle f, ST_SeriesLayout seriesLayout)
    {
        f.axisTitle = new CT_StyleEntry();
        f.axisTitle.lnRef = new CT_StyleReference();
        // Each entry sets a line, fill and effect reference with index 0. Under DrawingML index 0
        // takes no style from the theme's style matrix, so only the explicit spPr and font
        // settings shape the element. A reference is still created for every entry, including
        // those with no spPr.
        f.axisTitle.lnRef.idx = 0;
        f.axisTitle.fillRef = new CT_StyleReference();
        f.axisTitle.fillRef.idx = 0;
        f.axisTitle.effectRef = new CT_StyleReference();
        f.axisTitle.effectRef.idx = 0;
        f.axisTitle.fontRef = new CT_FontReference1();
        // Most text uses the theme's minor font. Only the chart area and the data label callout
        // use the major font.
        f.axisTitle.fontRef.idx = ST_FontCollectionIndex.minor;
        f.axisTitle.fontRef.schemeClr = new CT_SchemeColor();
        f.axisTitle.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // lumMod scales the colour's luminance and lumOff then adds to it, both in thousandths of
        // a percent. With 65000 and 35000, a black tx1 (luminance 0) becomes 0 × 0.65 + 0.35 =
        // 35%, a dark grey, and a white tx1 stays at 100%. The same pair recurs for most text
        // below.
        f.axisTitle.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.axisTitle.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.axisTitle.fontRef.schemeClr.lumMod[0].val = "65000";
        f.axisTitle.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.axisTitle.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.axisTitle.fontRef.schemeClr.lumOff[0].val = "35000";
        // Only sunburst and treemap give the axis title a box: a bg1 fill darkened to 65%
        // luminance and a 19050 EMU (1.5 pt) border in bg1. Other layouts leave spPr unset, so the
        // title has no fill or border of its own.
        if ((seriesLayout == ST_SeriesLayout.sunburst) || (seriesLayout == ST_SeriesLayout.treemap))
        {
            f.axisTitle.spPr = new CT_ShapeProperties();
            f.axisTitle.spPr.solidFill = new CT_SolidColorFillProperties();
            f.axisTitle.spPr.solidFill.schemeClr = new CT_SchemeColor();
            f.axisTitle.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
            f.axisTitle.spPr.solidFill.schemeClr.lumMod = new CT_Percentage[1];
            f.axisTitle.spPr.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
            f.axisTitle.spPr.solidFill.schemeClr.lumMod[0].val = "65000";
            f.axisTitle.spPr.ln = new CT_LineProperties();
            // Line widths are in EMUs, 12700 per point. 0x4a6a is 19050 EMU, which is 1.5 pt.
            f.axisTitle.spPr.ln.w = 0x4a6a;
            f.axisTitle.spPr.ln.wSpecified = true;
            f.axisTitle.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            f.axisTitle.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            f.axisTitle.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
        }
        f.axisTitle.defRPr = new CT_TextCharacterProperties();
        // Text sizes are in hundredths of a point, so 900 is 9 pt. Every text entry uses this size
        // except the title and the chart area.
        f.axisTitle.defRPr.sz = 900;
        f.axisTitle.defRPr.szSpecified = true;
        f.categoryAxis = new CT_StyleEntry();
        f.categoryAxis.lnRef = new CT_StyleReference();
        f.categoryAxis.lnRef.idx = 0;
        f.categoryAxis.fillRef = new CT_StyleReference();
        f.categoryAxis.fillRef.idx = 0;
        f.categoryAxis.effectRef = new CT_StyleReference();
        f.categoryAxis.effectRef.idx = 0;
        f.categoryAxis.fontRef = new CT_FontReference1();
        f.categoryAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        f.categoryAxis.fontRef.schemeClr = new CT_SchemeColor();
        f.categoryAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.categoryAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.categoryAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.categoryAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        f.categoryAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.categoryAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.categoryAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        f.categoryAxis.spPr = new CT_ShapeProperties();
        f.categoryAxis.spPr.ln = new CT_LineProperties();
        // 0x2535 is 9525 EMU, which is 0.75 pt. Most axis, grid and border lines below use this
        // width.
        f.categoryAxis.spPr.ln.w = 0x2535;
        f.categoryAxis.spPr.ln.wSpecified = true;
        f.categoryAxis.spPr.ln.cap = ST_LineCap.flat;
        f.categoryAxis.spPr.ln.capSpecified = true;
        f.categoryAxis.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.categoryAxis.spPr.ln.cmpdSpecified = true;
        f.categoryAxis.spPr.ln.algn = ST_PenAlignment.ctr;
        f.categoryAxis.spPr.ln.algnSpecified = true;
        f.categoryAxis.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.categoryAxis.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.categoryAxis.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        // The 15000/85000 pair gives 0 × 0.15 + 0.85 = 85% luminance for a black tx1, a light
        // grey. Axis lines, chart border, gridlines and the up bar border share it.
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // The round line join is left off for treemap and sunburst, so the category axis line
        // there uses the default join.
        if ((seriesLayout != ST_SeriesLayout.treemap) && (seriesLayout != ST_SeriesLayout.sunburst))
        {
            f.categoryAxis.spPr.ln.round = new CT_LineJoinRound();
        }
        f.categoryAxis.defRPr = new CT_TextCharacterProperties();
        f.categoryAxis.defRPr.sz = 900;
        f.categoryAxis.defRPr.szSpecified = true;
        f.chartArea = new CT_StyleEntry();
        // These modifiers let a chart switch off the fill or border of this element without the
        // style putting them back. The plot area and 3D plot area carry the same pair.
        f.chartArea.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        f.chartArea.lnRef = new CT_StyleReference();
        f.chartArea.lnRef.idx = 0;
        f.chartArea.fillRef = new CT_StyleReference();
        f.chartArea.fillRef.idx = 0;
        f.chartArea.effectRef = new CT_StyleReference();
        f.chartArea.effectRef.idx = 0;
        f.chartArea.fontRef = new CT_FontReference1();
        f.chartArea.fontRef.idx = ST_FontCollectionIndex.major;
        f.chartArea.fontRef.schemeClr = new CT_SchemeColor();
        f.chartArea.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.chartArea.spPr = new CT_ShapeProperties();
        f.chartArea.spPr.solidFill = new CT_SolidColorFillProperties();
        f.chartArea.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // The chart area is filled with bg1, the theme background, and framed by the 0.75 pt light
        // grey line that follows.
        f.chartArea.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
        f.chartArea.spPr.ln = new CT_LineProperties();
        f.chartArea.spPr.ln.w = 0x2535;
        f.chartArea.spPr.ln.wSpecified = true;
        f.chartArea.spPr.ln.cap = ST_LineCap.flat;
        f.chartArea.spPr.ln.capSpecified = true;
        f.chartArea.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.chartArea.spPr.ln.cmpdSpecified = true;
        f.chartArea.spPr.ln.algn = ST_PenAlignment.ctr;
        f.chartArea.spPr.ln.algnSpecified = true;
        f.chartArea.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.chartArea.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.chartArea.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.chartArea.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.chartArea.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.chartArea.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.chartArea.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.chartArea.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.chartArea.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        f.chartArea.defRPr = new CT_TextCharacterProperties();
        // The chart area's default text size comes from PositionScale rather than a literal, so
        // any change to that constant changes this size as well.
        f.chartArea.defRPr.sz = PositionScale;
        f.chartArea.defRPr.szSpecified = true;
        f.dataLabel = new CT_StyleEntry();
        f.dataLabel.lnRef = new CT_StyleReference();
        f.dataLabel.lnRef.idx = 0;
        f.dataLabel.fillRef = new CT_StyleReference();
        f.dataLabel.fillRef.idx = 0;
        f.dataLabel.effectRef = new CT_StyleReference();
        f.dataLabel.effectRef.idx = 0;
        f.dataLabel.fontRef = new CT_FontReference1();
        f.dataLabel.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataLabel.fontRef.schemeClr = new CT_SchemeColor();
        // Treemap and sunburst labels are drawn in lt1 with no luminance change, because they sit
        // on the filled data points. Every other layout uses the same dimmed tx1 as the axis text.
        if ((seriesLayout == ST_SeriesLayout.treemap) || (seriesLayout == ST_SeriesLayout.sunburst))
        {
            f.dataLabel.fontRef.schemeClr.val = ST_SchemeColorVal.lt1;
        }
        else
        {
            f.dataLabel.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
            f.dataLabel.fontRef.schemeClr.lumMod = new CT_Percentage[1];
            f.dataLabel.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
            f.dataLabel.fontRef.schemeClr.lumMod[0].val = "65000";
            f.dataLabel.fontRef.schemeClr.lumOff = new CT_Percentage[1];
            f.dataLabel.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
            f.dataLabel.fontRef.schemeClr.lumOff[0].val = "35000";
        }
        f.dataLabel.defRPr = new CT_TextCharacterProperties();
        f.dataLabel.defRPr.sz = 900;
        f.dataLabel.defRPr.szSpecified = true;
        f.dataLabelCallout = new CT_StyleEntry();
        f.dataLabelCallout.lnRef = new CT_StyleReference();
        f.dataLabelCallout.lnRef.idx = 0;
        f.dataLabelCallout.fillRef = new CT_StyleReference();
        f.dataLabelCallout.fillRef.idx = 0;
        f.dataLabelCallout.effectRef = new CT_StyleReference();
        f.dataLabelCallout.effectRef.idx = 0;
        f.dataLabelCallout.fontRef = new CT_FontReference1();
        f.dataLabelCallout.fontRef.idx = ST_FontCollectionIndex.major;
        f.dataLabelCallout.fontRef.schemeClr = new CT_SchemeColor();
        // The callout text uses dk1 rather than tx1, dimmed with the same 65000/35000 pair as the
        // other labels.
        f.dataLabelCallout.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        f.dataLabelCallout.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.dataLabelCallout.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.dataLabelCallout.fontRef.schemeClr.lumMod[0].val = "65000";
        f.dataLabelCallout.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.dataLabelCallout.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.dataLabelCallout.fontRef.schemeClr.lumOff[0].val = "35000";
        f.dataLabelCallout.spPr = new CT_ShapeProperties();
        f.dataLabelCallout.spPr.solidFill = new CT_SolidColorFillProperties();
        f.dataLabelCallout.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // The callout box is filled with lt1 and outlined in dk1 raised to 0 × 0.25 + 0.75 = 75%
        // luminance, so its border is lighter than the 85% axis lines are dark.
        f.dataLabelCallout.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        f.dataLabelCallout.spPr.ln = new CT_LineProperties();
        f.dataLabelCallout.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.dk1;
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod[0].val = "25000";
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff[0].val = "75000";
        f.dataLabelCallout.defRPr = new CT_TextCharacterProperties();
        f.dataLabelCallout.defRPr.sz = 900;
        f.dataLabelCallout.defRPr.szSpecified = true;
        // The body settings keep callout text horizontal and unrotated, wrapped to the box and
        // clipped at its edges, and centred both ways.
        f.dataLabelCallout.bodyPr = new CT_TextBodyProperties();
        f.dataLabelCallout.bodyPr.rot = 0;
        f.dataLabelCallout.bodyPr.rotSpecified = true;
        f.dataLabelCallout.bodyPr.spcFirstLastPara = true;
        f.dataLabelCallout.bodyPr.spcFirstLastParaSpecified = true;
        f.dataLabelCallout.bodyPr.vertOverflow = ST_TextVertOverflowType.clip;
        f.dataLabelCallout.bodyPr.vertOverflowSpecified = true;
        f.dataLabelCallout.bodyPr.horzOverflow = ST_TextHorzOverflowType.clip;
        f.dataLabelCallout.bodyPr.horzOverflowSpecified = true;
        f.dataLabelCallout.bodyPr.vert = ST_TextVerticalType.horz;
        f.dataLabelCallout.bodyPr.wrap = ST_TextWrappingType.square;
        f.dataLabelCallout.bodyPr.wrapSpecified = true;
        // Insets are in EMUs, 914400 per inch. 36576 is 0.04 inch (2.88 pt) left and right, and
        // 18288 is 0.02 inch (1.44 pt) top and bottom. They are written as strings because that is
        // the type of these properties.
        f.dataLabelCallout.bodyPr.lIns = "36576";
        f.dataLabelCallout.bodyPr.tIns = "18288";
        f.dataLabelCallout.bodyPr.rIns = "36576";
        f.dataLabelCallout.bodyPr.bIns = "18288";
        f.dataLabelCallout.bodyPr.anchor = ST_TextAnchoringType.ctr;
        f.dataLabelCallout.bodyPr.anchorSpecified = true;
        f.dataLabelCallout.bodyPr.anchorCtr = true;
        f.dataLabelCallout.bodyPr.anchorCtrSpecified = true;
        // spAutoFit lets the callout shape grow to fit its text instead of keeping a fixed size.
        f.dataLabelCallout.bodyPr.spAutoFit = new CT_TextShapeAutofit();
        f.dataPoint = new CT_StyleEntry();
        f.dataPoint.lnRef = new CT_StyleReference();
        f.dataPoint.lnRef.idx = 0;
        // Only clusteredColumn gets a line colour here. Its outline below is drawn in phClr, and
        // that placeholder takes its colour from this reference. Treemap and sunburst name lt1
        // directly for their outline, so they need no reference colour. Removing this while
        // keeping the clusteredColumn outline leaves phClr with nothing to resolve against.
        if (seriesLayout == ST_SeriesLayout.clusteredColumn)
        {
            f.dataPoint.lnRef.styleClr = new CT_StyleColor();
            f.dataPoint.lnRef.styleClr.val = "auto";
        }
        f.dataPoint.fillRef = new CT_StyleReference();
        f.dataPoint.fillRef.idx = 0;
        // The "auto" colour here is what the phClr fill on the data point resolves to, so each
        // series or point takes its colour from the chart's colour style rather than from a fixed
        // value.
        f.dataPoint.fillRef.styleClr = new CT_StyleColor();
        f.dataPoint.fillRef.styleClr.val = "auto";
        f.dataPoint.effectRef = new CT_StyleReference();
        f.dataPoint.effectRef.idx = 0;
        f.dataPoint.fontRef = new CT_FontReference1();
        f.dataPoint.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataPoint.fontRef.schemeClr = new CT_SchemeColor();
        f.dataPoint.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataPoint.spPr = new CT_ShapeProperties();
        f.dataPoint.spPr.solidFill = new CT_SolidColorFillProperties();
        f.dataPoint.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // phClr is a placeholder colour, replaced by the styleClr of the matching reference. This
        // fill therefore depends on the fillRef colour set above.
        f.dataPoint.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        if (seriesLayout == ST_SeriesLayout.clusteredColumn)
        {
            f.dataPoint.spPr.ln = new CT_LineProperties();
            f.dataPoint.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            f.dataPoint.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            f.dataPoint.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        }
        else if ((seriesLayout == ST_SeriesLayout.treemap) || (seriesLayout == ST_SeriesLayout.sunburst))
        {
            f.dataPoint.spPr.ln = new CT_LineProperties();
            f.dataPoint.spPr.ln.w = 0x4a6a;
            f.dataPoint.spPr.ln.wSpecified = true;
            f.dataPoint.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            f.dataPoint.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            f.dataPoint.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        }
        // 3D data points get a fill from the "auto" colour but no outline, unlike the flat data
        // point entry.
        f.dataPoint3D = new CT_StyleEntry();
        f.dataPoint3D.lnRef = new CT_StyleReference();
        f.dataPoint3D.lnRef.idx = 0;
        f.dataPoint3D.fillRef = new CT_StyleReference();
        f.dataPoint3D.fillRef.idx = 0;
        f.dataPoint3D.fillRef.styleClr = new CT_StyleColor();
        f.dataPoint3D.fillRef.styleClr.val = "auto";
        f.dataPoint3D.effectRef = new CT_StyleReference();
        f.dataPoint3D.effectRef.idx = 0;
        f.dataPoint3D.fontRef = new CT_FontReference1();
        f.dataPoint3D.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataPoint3D.fontRef.schemeClr = new CT_SchemeColor();
        f.dataPoint3D.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataPoint3D.spPr = new CT_ShapeProperties();
        f.dataPoint3D.spPr.solidFill = new CT_SolidColorFillProperties();
        f.dataPoint3D.spPr.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPoint3D.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // Line series draw in their own "auto" colour through phClr. The width is 0x6f9f, which is
        // 28575 EMU (2.25 pt), with round caps.
        f.dataPointLine = new CT_StyleEntry();
        f.dataPointLine.lnRef = new CT_StyleReference();
        f.dataPointLine.lnRef.idx = 0;
        f.dataPointLine.lnRef.styleClr = new CT_StyleColor();
        f.dataPointLine.lnRef.styleClr.val = "auto";
        f.dataPointLine.fillRef = new CT_StyleReference();
        f.dataPointLine.fillRef.idx = 0;
        f.dataPointLine.effectRef = new CT_StyleReference();
        f.dataPointLine.effectRef.idx = 0;
        f.dataPointLine.fontRef = new CT_FontReference1();
        f.dataPointLine.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataPointLine.fontRef.schemeClr = new CT_SchemeColor();
        f.dataPointLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataPointLine.spPr = new CT_ShapeProperties();
        f.dataPointLine.spPr.ln = new CT_LineProperties();
        f.dataPointLine.spPr.ln.w = 0x6f9f;
        f.dataPointLine.spPr.ln.wSpecified = true;
        f.dataPointLine.spPr.ln.cap = ST_LineCap.rnd;
        f.dataPointLine.spPr.ln.capSpecified = true;
        f.dataPointLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dataPointLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPointLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // The line reference colour fills the marker through phClr. The marker outline is a 0.75
        // pt lt1 ring, so it stays visible against the series line.
        f.dataPointMarker = new CT_StyleEntry();
        f.dataPointMarker.lnRef = new CT_StyleReference();
        f.dataPointMarker.lnRef.idx = 0;
        f.dataPointMarker.lnRef.styleClr = new CT_StyleColor();
        f.dataPointMarker.lnRef.styleClr.val = "auto";
        f.dataPointMarker.fillRef = new CT_StyleReference();
        f.dataPointMarker.fillRef.idx = 0;
        f.dataPointMarker.effectRef = new CT_StyleReference();
        f.dataPointMarker.effectRef.idx = 0;
        f.dataPointMarker.fontRef = new CT_FontReference1();
        f.dataPointMarker.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataPointMarker.fontRef.schemeClr = new CT_SchemeColor();
        f.dataPointMarker.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataPointMarker.spPr = new CT_ShapeProperties();
        f.dataPointMarker.spPr.solidFill = new CT_SolidColorFillProperties();
        f.dataPointMarker.spPr.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPointMarker.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        f.dataPointMarker.spPr.ln = new CT_LineProperties();
        f.dataPointMarker.spPr.ln.w = 0x2535;
        f.dataPointMarker.spPr.ln.wSpecified = true;
        f.dataPointMarker.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dataPointMarker.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPointMarker.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        // The default marker is a circle of size 5. The Specified flags must stay set, or both
        // attributes are left out of the XML.
        f.dataPointMarkerLayout = new CT_MarkerLayout();
        f.dataPointMarkerLayout.symbol = ST_MarkerStyle.circle;
        f.dataPointMarkerLayout.symbolSpecified = true;
        f.dataPointMarkerLayout.size = 5;
        f.dataPointMarkerLayout.sizeSpecified = true;
        // The wireframe entry copies the line series settings: an "auto" colour and a 2.25 pt
        // round-capped line, plus a phClr fill.
        f.dataPointWireframe = new CT_StyleEntry();
        f.dataPointWireframe.lnRef = new CT_StyleReference();
        f.dataPointWireframe.lnRef.idx = 0;
        f.dataPointWireframe.lnRef.styleClr = new CT_StyleColor();
        f.dataPointWireframe.lnRef.styleClr.val = "auto";
        f.dataPointWireframe.fillRef = new CT_StyleReference();
        f.dataPointWireframe.fillRef.idx = 0;
        f.dataPointWireframe.effectRef = new CT_StyleReference();
        f.dataPointWireframe.effectRef.idx = 0;
        f.dataPointWireframe.fontRef = new CT_FontReference1();
        f.dataPointWireframe.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataPointWireframe.fontRef.schemeClr = new CT_SchemeColor();
        f.dataPointWireframe.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataPointWireframe.spPr = new CT_ShapeProperties();
        f.dataPointWireframe.spPr.solidFill = new CT_SolidColorFillProperties();
        f.dataPointWireframe.spPr.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPointWireframe.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        f.dataPointWireframe.spPr.ln = new CT_LineProperties();
        f.dataPointWireframe.spPr.ln.w = 0x6f9f;
        f.dataPointWireframe.spPr.ln.wSpecified = true;
        f.dataPointWireframe.spPr.ln.cap = ST_LineCap.rnd;
        f.dataPointWireframe.spPr.ln.capSpecified = true;
        f.dataPointWireframe.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dataPointWireframe.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dataPointWireframe.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // The data table text matches the axis labels, and its lines are 0.75 pt light grey.
        f.dataTable = new CT_StyleEntry();
        f.dataTable.lnRef = new CT_StyleReference();
        f.dataTable.lnRef.idx = 0;
        f.dataTable.fillRef = new CT_StyleReference();
        f.dataTable.fillRef.idx = 0;
        f.dataTable.effectRef = new CT_StyleReference();
        f.dataTable.effectRef.idx = 0;
        f.dataTable.fontRef = new CT_FontReference1();
        f.dataTable.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dataTable.fontRef.schemeClr = new CT_SchemeColor();
        f.dataTable.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataTable.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.dataTable.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.dataTable.fontRef.schemeClr.lumMod[0].val = "65000";
        f.dataTable.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.dataTable.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.dataTable.fontRef.schemeClr.lumOff[0].val = "35000";
        f.dataTable.spPr = new CT_ShapeProperties();
        f.dataTable.spPr.ln = new CT_LineProperties();
        f.dataTable.spPr.ln.w = 0x2535;
        f.dataTable.spPr.ln.wSpecified = true;
        f.dataTable.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dataTable.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dataTable.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dataTable.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.dataTable.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.dataTable.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.dataTable.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.dataTable.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.dataTable.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        f.dataTable.defRPr = new CT_TextCharacterProperties();
        f.dataTable.defRPr.sz = 900;
        f.dataTable.defRPr.szSpecified = true;
        // The down bar is filled with dk1 at 0 × 0.65 + 0.35 = 35% luminance, a dark grey. Its
        // border is tx1 at the same level, 0.75 pt wide.
        f.downBar = new CT_StyleEntry();
        f.downBar.lnRef = new CT_StyleReference();
        f.downBar.lnRef.idx = 0;
        f.downBar.fillRef = new CT_StyleReference();
        f.downBar.fillRef.idx = 0;
        f.downBar.effectRef = new CT_StyleReference();
        f.downBar.effectRef.idx = 0;
        f.downBar.fontRef = new CT_FontReference1();
        f.downBar.fontRef.idx = ST_FontCollectionIndex.minor;
        f.downBar.fontRef.schemeClr = new CT_SchemeColor();
        f.downBar.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        f.downBar.spPr = new CT_ShapeProperties();
        f.downBar.spPr.solidFill = new CT_SolidColorFillProperties();
        f.downBar.spPr.solidFill.schemeClr = new CT_SchemeColor();
        f.downBar.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.dk1;
        f.downBar.spPr.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.downBar.spPr.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.downBar.spPr.solidFill.schemeClr.lumMod[0].val = "65000";
        f.downBar.spPr.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.downBar.spPr.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.downBar.spPr.solidFill.schemeClr.lumOff[0].val = "35000";
        f.downBar.spPr.ln = new CT_LineProperties();
        f.downBar.spPr.ln.w = 0x2535;
        f.downBar.spPr.ln.wSpecified = true;
        f.downBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.downBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.downBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.downBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.downBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.downBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "65000";
        f.downBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.downBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.downBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "35000";
        // Drop lines use 35000/65000, so a black tx1 becomes 0 × 0.35 + 0.65 = 65%. They are
        // darker than the gridlines but lighter than the axis text. Leader lines use the same
        // pair.
        f.dropLine = new CT_StyleEntry();
        f.dropLine.lnRef = new CT_StyleReference();
        f.dropLine.lnRef.idx = 0;
        f.dropLine.fillRef = new CT_StyleReference();
        f.dropLine.fillRef.idx = 0;
        f.dropLine.effectRef = new CT_StyleReference();
        f.dropLine.effectRef.idx = 0;
        f.dropLine.fontRef = new CT_FontReference1();
        f.dropLine.fontRef.idx = ST_FontCollectionIndex.minor;
        f.dropLine.fontRef.schemeClr = new CT_SchemeColor();
        f.dropLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dropLine.spPr = new CT_ShapeProperties();
        f.dropLine.spPr.ln = new CT_LineProperties();
        f.dropLine.spPr.ln.w = 0x2535;
        f.dropLine.spPr.ln.wSpecified = true;
        f.dropLine.spPr.ln.cap = ST_LineCap.flat;
        f.dropLine.spPr.ln.capSpecified = true;
        f.dropLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.dropLine.spPr.ln.algn = ST_PenAlignment.ctr;
        f.dropLine.spPr.ln.algnSpecified = true;
        f.dropLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.dropLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.dropLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.dropLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.dropLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.dropLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "35000";
        f.dropLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.dropLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.dropLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "65000";
        // Error bars use the 65000/35000 pair, so they come out as the same 35% grey as the axis
        // text rather than the lighter gridline grey.
        f.errorBar = new CT_StyleEntry();
        f.errorBar.lnRef = new CT_StyleReference();
        f.errorBar.lnRef.idx = 0;
        f.errorBar.fillRef = new CT_StyleReference();
        f.errorBar.fillRef.idx = 0;
        f.errorBar.effectRef = new CT_StyleReference();
        f.errorBar.effectRef.idx = 0;
        f.errorBar.fontRef = new CT_FontReference1();
        f.errorBar.fontRef.idx = ST_FontCollectionIndex.minor;
        f.errorBar.fontRef.schemeClr = new CT_SchemeColor();
        f.errorBar.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.errorBar.spPr = new CT_ShapeProperties();
        f.errorBar.spPr.ln = new CT_LineProperties();
        f.errorBar.spPr.ln.w = 0x2535;
        f.errorBar.spPr.ln.wSpecified = true;
        f.errorBar.spPr.ln.cap = ST_LineCap.flat;
        f.errorBar.spPr.ln.capSpecified = true;
        f.errorBar.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.errorBar.spPr.ln.algn = ST_PenAlignment.ctr;
        f.errorBar.spPr.ln.algnSpecified = true;
        f.errorBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.errorBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.errorBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.errorBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.errorBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.errorBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "65000";
        f.errorBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.errorBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.errorBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "35000";
        // Floor, wall, plot area and 3D plot area set no spPr. Apart from their font, they take
        // only the index 0 references.
        f.floor = new CT_StyleEntry();
        f.floor.lnRef = new CT_StyleReference();
        f.floor.lnRef.idx = 0;
        f.floor.fillRef = new CT_StyleReference();
        f.floor.fillRef.idx = 0;
        f.floor.effectRef = new CT_StyleReference();
        f.floor.effectRef.idx = 0;
        f.floor.fontRef = new CT_FontReference1();
        f.floor.fontRef.idx = ST_FontCollectionIndex.minor;
        f.floor.fontRef.schemeClr = new CT_SchemeColor();
        f.floor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // Major and minor gridlines are styled identically: 0.75 pt, flat caps, centred, in the
        // 85% light grey.
        f.gridlineMajor = new CT_StyleEntry();
        f.gridlineMajor.lnRef = new CT_StyleReference();
        f.gridlineMajor.lnRef.idx = 0;
        f.gridlineMajor.fillRef = new CT_StyleReference();
        f.gridlineMajor.fillRef.idx = 0;
        f.gridlineMajor.effectRef = new CT_StyleReference();
        f.gridlineMajor.effectRef.idx = 0;
        f.gridlineMajor.fontRef = new CT_FontReference1();
        f.gridlineMajor.fontRef.idx = ST_FontCollectionIndex.minor;
        f.gridlineMajor.fontRef.schemeClr = new CT_SchemeColor();
        f.gridlineMajor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.gridlineMajor.spPr = new CT_ShapeProperties();
        f.gridlineMajor.spPr.ln = new CT_LineProperties();
        f.gridlineMajor.spPr.ln.w = 0x2535;
        f.gridlineMajor.spPr.ln.wSpecified = true;
        f.gridlineMajor.spPr.ln.cap = ST_LineCap.flat;
        f.gridlineMajor.spPr.ln.capSpecified = true;
        f.gridlineMajor.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.gridlineMajor.spPr.ln.algn = ST_PenAlignment.ctr;
        f.gridlineMajor.spPr.ln.algnSpecified = true;
        f.gridlineMajor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.gridlineMajor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.gridlineMajor.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        f.gridlineMinor = new CT_StyleEntry();
        f.gridlineMinor.lnRef = new CT_StyleReference();
        f.gridlineMinor.lnRef.idx = 0;
        f.gridlineMinor.fillRef = new CT_StyleReference();
        f.gridlineMinor.fillRef.idx = 0;
        f.gridlineMinor.effectRef = new CT_StyleReference();
        f.gridlineMinor.effectRef.idx = 0;
        f.gridlineMinor.fontRef = new CT_FontReference1();
        f.gridlineMinor.fontRef.idx = ST_FontCollectionIndex.minor;
        f.gridlineMinor.fontRef.schemeClr = new CT_SchemeColor();
        f.gridlineMinor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.gridlineMinor.spPr = new CT_ShapeProperties();
        f.gridlineMinor.spPr.ln = new CT_LineProperties();
        f.gridlineMinor.spPr.ln.w = 0x2535;
        f.gridlineMinor.spPr.ln.wSpecified = true;
        f.gridlineMinor.spPr.ln.cap = ST_LineCap.flat;
        f.gridlineMinor.spPr.ln.capSpecified = true;
        f.gridlineMinor.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.gridlineMinor.spPr.ln.algn = ST_PenAlignment.ctr;
        f.gridlineMinor.spPr.ln.algnSpecified = true;
        f.gridlineMinor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.gridlineMinor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.gridlineMinor.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // High-low lines use 75000/25000, so a black tx1 reaches only 25% luminance. That makes
        // them the darkest of the 0.75 pt lines.
        f.hiLoLine = new CT_StyleEntry();
        f.hiLoLine.lnRef = new CT_StyleReference();
        f.hiLoLine.lnRef.idx = 0;
        f.hiLoLine.fillRef = new CT_StyleReference();
        f.hiLoLine.fillRef.idx = 0;
        f.hiLoLine.effectRef = new CT_StyleReference();
        f.hiLoLine.effectRef.idx = 0;
        f.hiLoLine.fontRef = new CT_FontReference1();
        f.hiLoLine.fontRef.idx = ST_FontCollectionIndex.minor;
        f.hiLoLine.fontRef.schemeClr = new CT_SchemeColor();
        f.hiLoLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.hiLoLine.spPr = new CT_ShapeProperties();
        f.hiLoLine.spPr.ln = new CT_LineProperties();
        f.hiLoLine.spPr.ln.w = 0x2535;
        f.hiLoLine.spPr.ln.wSpecified = true;
        f.hiLoLine.spPr.ln.cap = ST_LineCap.flat;
        f.hiLoLine.spPr.ln.capSpecified = true;
        f.hiLoLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.hiLoLine.spPr.ln.algn = ST_PenAlignment.ctr;
        f.hiLoLine.spPr.ln.algnSpecified = true;
        f.hiLoLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.hiLoLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.hiLoLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.hiLoLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "75000";
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "25000";
        f.leaderLine = new CT_StyleEntry();
        f.leaderLine.lnRef = new CT_StyleReference();
        f.leaderLine.lnRef.idx = 0;
        f.leaderLine.fillRef = new CT_StyleReference();
        f.leaderLine.fillRef.idx = 0;
        f.leaderLine.effectRef = new CT_StyleReference();
        f.leaderLine.effectRef.idx = 0;
        f.leaderLine.fontRef = new CT_FontReference1();
        f.leaderLine.fontRef.idx = ST_FontCollectionIndex.minor;
        f.leaderLine.fontRef.schemeClr = new CT_SchemeColor();
        f.leaderLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.leaderLine.spPr = new CT_ShapeProperties();
        f.leaderLine.spPr.ln = new CT_LineProperties();
        f.leaderLine.spPr.ln.w = 0x2535;
        f.leaderLine.spPr.ln.wSpecified = true;
        f.leaderLine.spPr.ln.cap = ST_LineCap.flat;
        f.leaderLine.spPr.ln.capSpecified = true;
        f.leaderLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.leaderLine.spPr.ln.algn = ST_PenAlignment.ctr;
        f.leaderLine.spPr.ln.algnSpecified = true;
        f.leaderLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.leaderLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.leaderLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.leaderLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "35000";
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.leaderLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "65000";
        // Legend text uses the same 9 pt dimmed tx1 as the axis labels.
        f.legend = new CT_StyleEntry();
        f.legend.lnRef = new CT_StyleReference();
        f.legend.lnRef.idx = 0;
        f.legend.fillRef = new CT_StyleReference();
        f.legend.fillRef.idx = 0;
        f.legend.effectRef = new CT_StyleReference();
        f.legend.effectRef.idx = 0;
        f.legend.fontRef = new CT_FontReference1();
        f.legend.fontRef.idx = ST_FontCollectionIndex.minor;
        f.legend.fontRef.schemeClr = new CT_SchemeColor();
        f.legend.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.legend.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.legend.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.legend.fontRef.schemeClr.lumMod[0].val = "65000";
        f.legend.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.legend.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.legend.fontRef.schemeClr.lumOff[0].val = "35000";
        f.legend.defRPr = new CT_TextCharacterProperties();
        f.legend.defRPr.sz = 900;
        f.legend.defRPr.szSpecified = true;
        f.plotArea = new CT_StyleEntry();
        f.plotArea.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        f.plotArea.lnRef = new CT_StyleReference();
        f.plotArea.lnRef.idx = 0;
        f.plotArea.fillRef = new CT_StyleReference();
        f.plotArea.fillRef.idx = 0;
        f.plotArea.effectRef = new CT_StyleReference();
        f.plotArea.effectRef.idx = 0;
        f.plotArea.fontRef = new CT_FontReference1();
        f.plotArea.fontRef.idx = ST_FontCollectionIndex.minor;
        f.plotArea.fontRef.schemeClr = new CT_SchemeColor();
        f.plotArea.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.plotArea3D = new CT_StyleEntry();
        f.plotArea3D.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        f.plotArea3D.lnRef = new CT_StyleReference();
        f.plotArea3D.lnRef.idx = 0;
        f.plotArea3D.fillRef = new CT_StyleReference();
        f.plotArea3D.fillRef.idx = 0;
        f.plotArea3D.effectRef = new CT_StyleReference();
        f.plotArea3D.effectRef.idx = 0;
        f.plotArea3D.fontRef = new CT_FontReference1();
        f.plotArea3D.fontRef.idx = ST_FontCollectionIndex.minor;
        f.plotArea3D.fontRef.schemeClr = new CT_SchemeColor();
        f.plotArea3D.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // The series axis mirrors the category axis line and text, but its line never gets the
        // round join, whatever the layout.
        f.seriesAxis = new CT_StyleEntry();
        f.seriesAxis.lnRef = new CT_StyleReference();
        f.seriesAxis.lnRef.idx = 0;
        f.seriesAxis.fillRef = new CT_StyleReference();
        f.seriesAxis.fillRef.idx = 0;
        f.seriesAxis.effectRef = new CT_StyleReference();
        f.seriesAxis.effectRef.idx = 0;
        f.seriesAxis.fontRef = new CT_FontReference1();
        f.seriesAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        f.seriesAxis.fontRef.schemeClr = new CT_SchemeColor();
        f.seriesAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.seriesAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.seriesAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.seriesAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        f.seriesAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.seriesAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.seriesAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        f.seriesAxis.spPr = new CT_ShapeProperties();
        f.seriesAxis.spPr.ln = new CT_LineProperties();
        f.seriesAxis.spPr.ln.w = 0x2535;
        f.seriesAxis.spPr.ln.wSpecified = true;
        f.seriesAxis.spPr.ln.cap = ST_LineCap.flat;
        f.seriesAxis.spPr.ln.capSpecified = true;
        f.seriesAxis.spPr.ln.cmpd = ST_CompoundLine.sng;
        f.seriesAxis.spPr.ln.algn = ST_PenAlignment.ctr;
        f.seriesAxis.spPr.ln.algnSpecified = true;
        f.seriesAxis.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.seriesAxis.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.seriesAxis.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        f.seriesAxis.defRPr = new CT_TextCharacterProperties();
        f.seriesAxis.defRPr.sz = 900;
        f.seriesAxis.defRPr.szSpecified = true;
        f.seriesLine = new CT_StyleEntry();
        f.seriesLine.lnRef = new CT_StyleReference();
        f.seriesLine.lnRef.idx = 0;
        f.seriesLine.fillRef = new CT_StyleReference();
        f.seriesLine.fillRef.idx = 0;
        f.seriesLine.effectRef = new CT_StyleReference();
        f.seriesLine.effectRef.idx = 0;
        f.seriesLine.fontRef = new CT_FontReference1();
        f.seriesLine.fontRef.idx = ST_FontCollectionIndex.minor;
        f.seriesLine.fontRef.schemeClr = new CT_SchemeColor();
        f.seriesLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.seriesLine.spPr = new CT_ShapeProperties();
        f.seriesLine.spPr.ln = new CT_LineProperties();
        f.seriesLine.spPr.ln.w = 0x2535;
        f.seriesLine.spPr.ln.wSpecified = true;
        f.seriesLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        // The series line uses a fixed RGB colour instead of a theme colour, so it does not change
        // with the theme. 0xd9 is 217 on each channel and alpha is 255, which gives an opaque
        // light grey.
        f.seriesLine.spPr.ln.solidFill.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(Color.FromArgb(0xd9, 0xd9, 0xd9));
        f.title = new CT_StyleEntry();
        f.title.lnRef = new CT_StyleReference();
        f.title.lnRef.idx = 0;
        f.title.fillRef = new CT_StyleReference();
        f.title.fillRef.idx = 0;
        f.title.effectRef = new CT_StyleReference();
        f.title.effectRef.idx = 0;
        f.title.fontRef = new CT_FontReference1();
        f.title.fontRef.idx = ST_FontCollectionIndex.minor;
        f.title.fontRef.schemeClr = new CT_SchemeColor();
        f.title.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.title.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.title.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.title.fontRef.schemeClr.lumMod[0].val = "65000";
        f.title.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.title.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.title.fontRef.schemeClr.lumOff[0].val = "35000";
        f.title.defRPr = new CT_TextCharacterProperties();
        // 0x578 is 1400, so the chart title defaults to 14 pt against 9 pt for the other text.
        f.title.defRPr.sz = 0x578;
        f.title.defRPr.szSpecified = true;
        // Trendlines take the series colour through the "auto" line reference and phClr. They are
        // drawn 1.5 pt wide with round caps and the sysDash preset dash.
        f.trendline = new CT_StyleEntry();
        f.trendline.lnRef = new CT_StyleReference();
        f.trendline.lnRef.idx = 0;
        f.trendline.lnRef.styleClr = new CT_StyleColor();
        f.trendline.lnRef.styleClr.val = "auto";
        f.trendline.fillRef = new CT_StyleReference();
        f.trendline.fillRef.idx = 0;
        f.trendline.effectRef = new CT_StyleReference();
        f.trendline.effectRef.idx = 0;
        f.trendline.fontRef = new CT_FontReference1();
        f.trendline.fontRef.idx = ST_FontCollectionIndex.minor;
        f.trendline.fontRef.schemeClr = new CT_SchemeColor();
        f.trendline.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.trendline.spPr = new CT_ShapeProperties();
        f.trendline.spPr.ln = new CT_LineProperties();
        f.trendline.spPr.ln.w = 0x4a6a;
        f.trendline.spPr.ln.wSpecified = true;
        f.trendline.spPr.ln.cap = ST_LineCap.rnd;
        f.trendline.spPr.ln.capSpecified = true;
        f.trendline.spPr.ln.prstDash = new CT_PresetLineDashProperties();
        f.trendline.spPr.ln.prstDash.val = ST_PresetLineDashVal.sysDash;
        f.trendline.spPr.ln.prstDash.valSpecified = true;
        f.trendline.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.trendline.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.trendline.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // Trendline labels match the other secondary text: minor font, 9 pt, tx1 dimmed to 35%
        // luminance.
        f.trendlineLabel = new CT_StyleEntry();
        f.trendlineLabel.lnRef = new CT_StyleReference();
        f.trendlineLabel.lnRef.idx = 0;
        f.trendlineLabel.fillRef = new CT_StyleReference();
        f.trendlineLabel.fillRef.idx = 0;
        f.trendlineLabel.effectRef = new CT_StyleReference();
        f.trendlineLabel.effectRef.idx = 0;
        f.trendlineLabel.fontRef = new CT_FontReference1();
        f.trendlineLabel.fontRef.idx = ST_FontCollectionIndex.minor;
        f.trendlineLabel.fontRef.schemeClr = new CT_SchemeColor();
        f.trendlineLabel.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.trendlineLabel.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.trendlineLabel.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.trendlineLabel.fontRef.schemeClr.lumMod[0].val = "65000";
        f.trendlineLabel.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.trendlineLabel.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.trendlineLabel.fontRef.schemeClr.lumOff[0].val = "35000";
        f.trendlineLabel.defRPr = new CT_TextCharacterProperties();
        f.trendlineLabel.defRPr.sz = 900;
        f.trendlineLabel.defRPr.szSpecified = true;
        // The up bar is filled with lt1 and bordered with the 85% light grey line. This makes it
        // the light counterpart of the dark down bar.
        f.upBar = new CT_StyleEntry();
        f.upBar.lnRef = new CT_StyleReference();
        f.upBar.lnRef.idx = 0;
        f.upBar.fillRef = new CT_StyleReference();
        f.upBar.fillRef.idx = 0;
        f.upBar.effectRef = new CT_StyleReference();
        f.upBar.effectRef.idx = 0;
        f.upBar.fontRef = new CT_FontReference1();
        f.upBar.fontRef.idx = ST_FontCollectionIndex.minor;
        f.upBar.fontRef.schemeClr = new CT_SchemeColor();
        f.upBar.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        f.upBar.spPr = new CT_ShapeProperties();
        f.upBar.spPr.solidFill = new CT_SolidColorFillProperties();
        f.upBar.spPr.solidFill.schemeClr = new CT_SchemeColor();
        f.upBar.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        f.upBar.spPr.ln = new CT_LineProperties();
        f.upBar.spPr.ln.w = 0x2535;
        f.upBar.spPr.ln.wSpecified = true;
        f.upBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        f.upBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        f.upBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        f.upBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        f.upBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        f.upBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        f.upBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        f.upBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        f.upBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // The value axis sets text only, with no spPr. It therefore draws no axis line of its own,
        // unlike the category and series axes.
        f.valueAxis = new CT_StyleEntry();
        f.valueAxis.lnRef = new CT_StyleReference();
        f.valueAxis.lnRef.idx = 0;
        f.valueAxis.fillRef = new CT_StyleReference();
        f.valueAxis.fillRef.idx = 0;
        f.valueAxis.effectRef = new CT_StyleReference();
        f.valueAxis.effectRef.idx = 0;
        f.valueAxis.fontRef = new CT_FontReference1();
        f.valueAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        f.valueAxis.fontRef.schemeClr = new CT_SchemeColor();
        f.valueAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        f.valueAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        f.valueAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        f.valueAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        f.valueAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        f.valueAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        f.valueAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        f.valueAxis.defRPr = new CT_TextCharacterProperties();
        f.valueAxis.defRPr.sz = 900;
        f.valueAxis.defRPr.szSpecified = true;
        f.wall = new CT_StyleEntry();
        f.wall.lnRef = new CT_StyleReference();
        f.wall.lnRef.idx = 0;
        f.wall.fillRef = new CT_StyleReference();
        f.wall.fillRef.idx = 0;
        f.wall.effectRef = new CT_StyleReference();
        f.wall.effectRef.idx = 0;
        f.wall.fontRef = new CT_FontReference1();
        f.wall.fontRef.idx = ST_FontCollectionIndex.minor;
        f.wall.fontRef.schemeClr = new CT_SchemeColor();
        f.wall.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // idSpecified must be set as well, or the id is left out of the written style.
        f.id = 10;
        f.idSpecified = true;
    }
}
