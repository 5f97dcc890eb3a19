/*
 * Builds a complete default chart style in memory. InitBaseChartStyle takes a CT_ChartStyle and a
 * series layout and writes one style entry per chart element, from the axis title to the wall, in
 * alphabetical order of the entry names. Every entry follows the same pattern: line, fill and
 * effect references, a font reference with a scheme colour, and, where needed, shape properties
 * and a default text size. The entries therefore differ mainly in colours, widths and which of
 * these parts are present. Besides its two parameters, the method reads only the PositionScale
 * member of the class and calls one colour helper from ExcelXMLHelpers. Its last step gives the
 * style the id 10.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using System.Drawing;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Fills every style entry of chartStyle in place, replacing whatever each entry held before, so nothing
    /// set on chartStyle beforehand survives. chartStyle must not be null because it is dereferenced at once. Only
    /// four places depend on seriesLayout: the axis title box, the category axis line join, the
    /// data label colour and the data point outline. Layouts other than clusteredColumn, treemap
    /// and sunburst get the shared defaults throughout. Every value type set here has a matching
    /// Specified flag. Under the XmlSerializer convention an attribute whose flag is false is left
    /// out of the XML, so a new value is only written once its flag is set too.
    /// </summary>
    private static void InitBaseChartStyle(CT_ChartStyle chartStyle, ST_SeriesLayout seriesLayout)
    {
        // A new CT_StyleEntry is built for the axis title. Each nested object is created on the
        // line before the one that writes into it, and this create-then-fill order repeats for
        // every entry below.
        chartStyle.axisTitle = new CT_StyleEntry();
        // Each reference here is a freshly constructed object. No two entries share a reference,
        // so editing one entry's lnRef, fillRef or effectRef later never changes another entry.
        chartStyle.axisTitle.lnRef = new CT_StyleReference();
        // Each entry sets a line, fill and effect reference with index 0. Under DrawingML index 0
        // takes no style from the theme's style matrix, so only the explicit spPr and font
        // settings shape the element. A reference is still created for every entry, including
        // those with no spPr.
        chartStyle.axisTitle.lnRef.idx = 0;
        // No styleClr is set on this fill reference. Nothing in the axis title uses phClr, so
        // there is no placeholder for a reference colour to resolve.
        chartStyle.axisTitle.fillRef = new CT_StyleReference();
        chartStyle.axisTitle.fillRef.idx = 0;
        chartStyle.axisTitle.effectRef = new CT_StyleReference();
        chartStyle.axisTitle.effectRef.idx = 0;
        // CT_FontReference1 is the font counterpart of the three references. Its idx picks a font
        // collection of the theme rather than a matrix position, and its schemeClr sets the text
        // colour.
        chartStyle.axisTitle.fontRef = new CT_FontReference1();
        // Most text uses the theme's minor font. Only the chart area and the data label callout
        // use the major font.
        chartStyle.axisTitle.fontRef.idx = ST_FontCollectionIndex.minor;
        // tx1 is resolved through the document's colour map rather than naming a fixed theme slot,
        // so this text shade follows whatever colour the map assigns to text.
        chartStyle.axisTitle.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.axisTitle.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // lumMod scales the colour's luminance and lumOff then adds to it, both in thousandths of
        // a percent. With 65000 and 35000, a black tx1 (luminance 0) becomes 0 × 0.65 + 0.35 =
        // 35%, a dark grey, and a white tx1 stays at 100%. The same pair recurs for most text
        // below.
        chartStyle.axisTitle.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        // A new one-element array of a reference type starts with a null slot. The next statement
        // must therefore create the CT_Percentage before val can be set, and every lumMod and
        // lumOff below is built in the same three steps.
        chartStyle.axisTitle.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        // Percentages are kept as strings in thousandths of a percent, so "65000" means 65%.
        // Because val is a string, the compiler checks neither its format nor its range.
        chartStyle.axisTitle.fontRef.schemeClr.lumMod[0].val = "65000";
        // Swapping the two values would change the shade. With lumMod 35000 and lumOff 65000, a
        // black tx1 becomes 0 × 0.35 + 0.65 = 65%, the lighter drop line grey used further down.
        chartStyle.axisTitle.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.axisTitle.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        // Every entry builds its own copies of these objects. Editing the pair here changes only
        // the axis title, not the other text entries that use the same numbers.
        chartStyle.axisTitle.fontRef.schemeClr.lumOff[0].val = "35000";
        // Only sunburst and treemap give the axis title a box: a bg1 fill darkened to 65%
        // luminance and a 19050 EMU (1.5 pt) border in bg1. Other layouts leave spPr unset, so the
        // title has no fill or border of its own.
        if ((seriesLayout == ST_SeriesLayout.sunburst) || (seriesLayout == ST_SeriesLayout.treemap))
        {
            // The box for sunburst and treemap has two parts. solidFill gives the background and
            // ln gives the frame, and both are based on bg1, so fill and frame are tied to the
            // theme's background colour.
            chartStyle.axisTitle.spPr = new CT_ShapeProperties();
            chartStyle.axisTitle.spPr.solidFill = new CT_SolidColorFillProperties();
            chartStyle.axisTitle.spPr.solidFill.schemeClr = new CT_SchemeColor();
            // This fill has a lumMod but no lumOff, so it only scales luminance down. A white bg1
            // at 100% becomes 100 × 0.65 = 65%, a mid grey, while a black background stays black.
            chartStyle.axisTitle.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
            chartStyle.axisTitle.spPr.solidFill.schemeClr.lumMod = new CT_Percentage[1];
            chartStyle.axisTitle.spPr.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
            // The frame below uses bg1 with no modifiers. With a white bg1 the title box is
            // therefore a 65% grey fill inside a full white border.
            chartStyle.axisTitle.spPr.solidFill.schemeClr.lumMod[0].val = "65000";
            chartStyle.axisTitle.spPr.ln = new CT_LineProperties();
            // Line widths are in EMUs, 12700 per point. 0x4a6a is 19050 EMU, which is 1.5 pt.
            chartStyle.axisTitle.spPr.ln.w = 0x4a6a;
            chartStyle.axisTitle.spPr.ln.wSpecified = true;
            // The frame's colour sits in a solidFill inside ln, which colours the stroke.
            // spPr.solidFill above fills the box itself, and the two are independent objects.
            chartStyle.axisTitle.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            chartStyle.axisTitle.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            chartStyle.axisTitle.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
        }
        // defRPr holds the default run properties for this element's text. Only the size is set
        // here, so the typeface comes from the minor font chosen in fontRef and other run settings
        // are not given.
        chartStyle.axisTitle.defRPr = new CT_TextCharacterProperties();
        // Text sizes are in hundredths of a point, so 900 is 9 pt. Every text entry uses this size
        // except the title and the chart area.
        chartStyle.axisTitle.defRPr.sz = 900;
        chartStyle.axisTitle.defRPr.szSpecified = true;
        // The category axis entry combines dimmed text with a full line description: width, cap,
        // compound type, alignment and colour. Of the whole entry, only the line join depends on
        // the layout.
        chartStyle.categoryAxis = new CT_StyleEntry();
        chartStyle.categoryAxis.lnRef = new CT_StyleReference();
        chartStyle.categoryAxis.lnRef.idx = 0;
        chartStyle.categoryAxis.fillRef = new CT_StyleReference();
        chartStyle.categoryAxis.fillRef.idx = 0;
        chartStyle.categoryAxis.effectRef = new CT_StyleReference();
        chartStyle.categoryAxis.effectRef.idx = 0;
        chartStyle.categoryAxis.fontRef = new CT_FontReference1();
        chartStyle.categoryAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.categoryAxis.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.categoryAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.categoryAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.categoryAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.categoryAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.categoryAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.categoryAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.categoryAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        // Unlike the axis title, the category axis gets spPr for every layout. Its line is always
        // described, and only the join inside the branch below varies.
        chartStyle.categoryAxis.spPr = new CT_ShapeProperties();
        chartStyle.categoryAxis.spPr.ln = new CT_LineProperties();
        // 0x2535 is 9525 EMU, which is 0.75 pt. Most axis, grid and border lines below use this
        // width.
        chartStyle.categoryAxis.spPr.ln.w = 0x2535;
        chartStyle.categoryAxis.spPr.ln.wSpecified = true;
        // Flat caps end the line exactly at its end points, sng gives a single stroke, and ctr
        // centres the stroke on the path. The chart area border, gridlines, drop lines, error
        // bars, high-low lines, leader lines and the series axis set the same three values.
        chartStyle.categoryAxis.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.categoryAxis.spPr.ln.capSpecified = true;
        chartStyle.categoryAxis.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.categoryAxis.spPr.ln.cmpdSpecified = true;
        chartStyle.categoryAxis.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.categoryAxis.spPr.ln.algnSpecified = true;
        // The axis line colour lives in ln.solidFill, which strokes the line. No spPr.solidFill is
        // set on this entry, so the style gives the axis no fill.
        chartStyle.categoryAxis.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // tx1 is the base colour here as for the axis text. Only the modifiers that follow turn it
        // into the light line grey instead of the darker text grey.
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        // The 15000/85000 pair gives 0 × 0.15 + 0.85 = 85% luminance for a black tx1, a light
        // grey. Axis lines, chart border, gridlines and the up bar border share it.
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.categoryAxis.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // The round line join is left off for treemap and sunburst, so the category axis line
        // there uses the default join.
        if ((seriesLayout != ST_SeriesLayout.treemap) && (seriesLayout != ST_SeriesLayout.sunburst))
        {
            // CT_LineJoinRound is created empty and nothing is set on it. In DrawingML the round
            // join is an empty element, so its presence alone selects the join.
            chartStyle.categoryAxis.spPr.ln.round = new CT_LineJoinRound();
        }
        // The text colour of the axis labels comes from the fontRef above. defRPr only adds the 9
        // pt size.
        chartStyle.categoryAxis.defRPr = new CT_TextCharacterProperties();
        chartStyle.categoryAxis.defRPr.sz = 900;
        chartStyle.categoryAxis.defRPr.szSpecified = true;
        // The chart area entry is the only one that gives a shape both a fill in a theme
        // background colour and a border in the light line grey.
        chartStyle.chartArea = new CT_StyleEntry();
        // These modifiers let a chart switch off the fill or border of this element without the
        // style putting them back. The plot area and 3D plot area carry the same pair.
        chartStyle.chartArea.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        chartStyle.chartArea.lnRef = new CT_StyleReference();
        chartStyle.chartArea.lnRef.idx = 0;
        chartStyle.chartArea.fillRef = new CT_StyleReference();
        chartStyle.chartArea.fillRef.idx = 0;
        chartStyle.chartArea.effectRef = new CT_StyleReference();
        chartStyle.chartArea.effectRef.idx = 0;
        chartStyle.chartArea.fontRef = new CT_FontReference1();
        // The major font is paired with plain tx1, with no lumMod or lumOff. Chart area text
        // therefore defaults to the full text colour, which is darker than the 35% grey of axis
        // and legend text when tx1 is black.
        chartStyle.chartArea.fontRef.idx = ST_FontCollectionIndex.major;
        chartStyle.chartArea.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.chartArea.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // Both spPr.solidFill and spPr.ln are set, so this entry describes a background and a
        // frame together.
        chartStyle.chartArea.spPr = new CT_ShapeProperties();
        chartStyle.chartArea.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.chartArea.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // The chart area is filled with bg1, the theme background, and framed by the 0.75 pt light
        // grey line that follows.
        chartStyle.chartArea.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.bg1;
        chartStyle.chartArea.spPr.ln = new CT_LineProperties();
        // This is the same 9525 EMU width as the category axis line. The chart frame and the axis
        // lines are drawn with equal weight.
        chartStyle.chartArea.spPr.ln.w = 0x2535;
        chartStyle.chartArea.spPr.ln.wSpecified = true;
        chartStyle.chartArea.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.chartArea.spPr.ln.capSpecified = true;
        chartStyle.chartArea.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.chartArea.spPr.ln.cmpdSpecified = true;
        chartStyle.chartArea.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.chartArea.spPr.ln.algnSpecified = true;
        chartStyle.chartArea.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // The frame repeats the 15000/85000 pair. For a black tx1 it is the same 85% light grey as
        // the axis line.
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.chartArea.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        chartStyle.chartArea.defRPr = new CT_TextCharacterProperties();
        // The chart area's default text size comes from PositionScale rather than a literal, so
        // any change to that constant changes this size as well.
        chartStyle.chartArea.defRPr.sz = PositionScale;
        // szSpecified is set even though the size comes from a member, not a literal. Whatever
        // PositionScale holds is therefore written as the size, in hundredths of a point, the unit
        // of sz.
        chartStyle.chartArea.defRPr.szSpecified = true;
        // Data labels change with the layout only in their font colour. The references, the minor
        // font and the 9 pt size are the same for every layout.
        chartStyle.dataLabel = new CT_StyleEntry();
        chartStyle.dataLabel.lnRef = new CT_StyleReference();
        chartStyle.dataLabel.lnRef.idx = 0;
        chartStyle.dataLabel.fillRef = new CT_StyleReference();
        chartStyle.dataLabel.fillRef.idx = 0;
        chartStyle.dataLabel.effectRef = new CT_StyleReference();
        chartStyle.dataLabel.effectRef.idx = 0;
        chartStyle.dataLabel.fontRef = new CT_FontReference1();
        chartStyle.dataLabel.fontRef.idx = ST_FontCollectionIndex.minor;
        // The schemeClr object is created before the branch, so both branches only assign its
        // value and, for other layouts, its modifiers.
        chartStyle.dataLabel.fontRef.schemeClr = new CT_SchemeColor();
        // Treemap and sunburst labels are drawn in lt1 with no luminance change, because they sit
        // on the filled data points. Every other layout uses the same dimmed tx1 as the axis text.
        if ((seriesLayout == ST_SeriesLayout.treemap) || (seriesLayout == ST_SeriesLayout.sunburst))
        {
            // lt1 names the theme's light colour slot directly instead of going through the colour
            // map as bg1 or tx1 would. A remapped background therefore does not change this label
            // colour.
            chartStyle.dataLabel.fontRef.schemeClr.val = ST_SchemeColorVal.lt1;
        }
        else
        {
            // This branch takes clusteredColumn and every layout value not named in the condition.
            // Those layouts get the same 65000/35000 dimmed tx1 as the axis text.
            chartStyle.dataLabel.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
            chartStyle.dataLabel.fontRef.schemeClr.lumMod = new CT_Percentage[1];
            chartStyle.dataLabel.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
            chartStyle.dataLabel.fontRef.schemeClr.lumMod[0].val = "65000";
            chartStyle.dataLabel.fontRef.schemeClr.lumOff = new CT_Percentage[1];
            chartStyle.dataLabel.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
            chartStyle.dataLabel.fontRef.schemeClr.lumOff[0].val = "35000";
        }
        // The size is set after the branch, so every layout shares the 9 pt data label text.
        chartStyle.dataLabel.defRPr = new CT_TextCharacterProperties();
        chartStyle.dataLabel.defRPr.sz = 900;
        chartStyle.dataLabel.defRPr.szSpecified = true;
        // The callout entry is the only one that sets bodyPr. It alone describes how text is laid
        // out inside its shape.
        chartStyle.dataLabelCallout = new CT_StyleEntry();
        chartStyle.dataLabelCallout.lnRef = new CT_StyleReference();
        chartStyle.dataLabelCallout.lnRef.idx = 0;
        chartStyle.dataLabelCallout.fillRef = new CT_StyleReference();
        chartStyle.dataLabelCallout.fillRef.idx = 0;
        chartStyle.dataLabelCallout.effectRef = new CT_StyleReference();
        chartStyle.dataLabelCallout.effectRef.idx = 0;
        chartStyle.dataLabelCallout.fontRef = new CT_FontReference1();
        // Callout text uses the major font like the chart area, while plain data labels use the
        // minor font. Turning a label into a callout can therefore change its typeface as well as
        // its colour.
        chartStyle.dataLabelCallout.fontRef.idx = ST_FontCollectionIndex.major;
        chartStyle.dataLabelCallout.fontRef.schemeClr = new CT_SchemeColor();
        // The callout text uses dk1 rather than tx1, dimmed with the same 65000/35000 pair as the
        // other labels.
        chartStyle.dataLabelCallout.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.dataLabelCallout.fontRef.schemeClr.lumOff[0].val = "35000";
        // spPr gets both a fill and an outline, so the callout is drawn as a visible box around
        // its text rather than as bare text.
        chartStyle.dataLabelCallout.spPr = new CT_ShapeProperties();
        chartStyle.dataLabelCallout.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataLabelCallout.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // The callout box is filled with lt1 and outlined in dk1 raised to 0 × 0.25 + 0.75 = 75%
        // luminance, so its border is lighter than the 85% axis lines are dark.
        chartStyle.dataLabelCallout.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        // No width is assigned to this outline, unlike most lines in this method. The style
        // defines only its colour.
        chartStyle.dataLabelCallout.spPr.ln = new CT_LineProperties();
        chartStyle.dataLabelCallout.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // dk1 names the dark theme slot directly, as the callout text does. A colour map that
        // swaps text and background does not change this border.
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.dk1;
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        // With 25000/75000 the result can never fall below 75%. A dk1 at 40% luminance becomes 0.4
        // × 0.25 + 0.75 = 85%, and white stays at 1 × 0.25 + 0.75 = 100%.
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumMod[0].val = "25000";
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.dataLabelCallout.spPr.ln.solidFill.schemeClr.lumOff[0].val = "75000";
        chartStyle.dataLabelCallout.defRPr = new CT_TextCharacterProperties();
        chartStyle.dataLabelCallout.defRPr.sz = 900;
        chartStyle.dataLabelCallout.defRPr.szSpecified = true;
        // The body settings keep callout text horizontal and unrotated, wrapped to the box and
        // clipped at its edges, and centred both ways.
        chartStyle.dataLabelCallout.bodyPr = new CT_TextBodyProperties();
        // With rotSpecified set, a rotation of 0 is written out explicitly instead of being left
        // out of the body properties.
        chartStyle.dataLabelCallout.bodyPr.rot = 0;
        chartStyle.dataLabelCallout.bodyPr.rotSpecified = true;
        // spcFirstLastPara true makes the first and last paragraphs keep their space before and
        // after as well, rather than dropping it at the edges of the box.
        chartStyle.dataLabelCallout.bodyPr.spcFirstLastPara = true;
        chartStyle.dataLabelCallout.bodyPr.spcFirstLastParaSpecified = true;
        // Both overflow settings are clip, so text that runs past the inset area vertically or
        // horizontally is cut at the edge instead of spilling outside the callout.
        chartStyle.dataLabelCallout.bodyPr.vertOverflow = ST_TextVertOverflowType.clip;
        chartStyle.dataLabelCallout.bodyPr.vertOverflowSpecified = true;
        chartStyle.dataLabelCallout.bodyPr.horzOverflow = ST_TextHorzOverflowType.clip;
        chartStyle.dataLabelCallout.bodyPr.horzOverflowSpecified = true;
        // horz lays the text out in ordinary horizontal lines, which agrees with the zero rotation
        // set above.
        chartStyle.dataLabelCallout.bodyPr.vert = ST_TextVerticalType.horz;
        // Square wrapping breaks lines at the width of the box less its left and right insets.
        chartStyle.dataLabelCallout.bodyPr.wrap = ST_TextWrappingType.square;
        chartStyle.dataLabelCallout.bodyPr.wrapSpecified = true;
        // Insets are in EMUs, 914400 per inch. 36576 is 0.04 inch (2.88 pt) left and right, and
        // 18288 is 0.02 inch (1.44 pt) top and bottom. They are written as strings because that is
        // the type of these properties.
        chartStyle.dataLabelCallout.bodyPr.lIns = "36576";
        chartStyle.dataLabelCallout.bodyPr.tIns = "18288";
        chartStyle.dataLabelCallout.bodyPr.rIns = "36576";
        chartStyle.dataLabelCallout.bodyPr.bIns = "18288";
        // anchor ctr centres the text block vertically. anchorCtr true also centres it
        // horizontally within the box.
        chartStyle.dataLabelCallout.bodyPr.anchor = ST_TextAnchoringType.ctr;
        chartStyle.dataLabelCallout.bodyPr.anchorSpecified = true;
        // Like the other body flags, anchorCtrSpecified must accompany anchorCtr, or the
        // horizontal centring is left out.
        chartStyle.dataLabelCallout.bodyPr.anchorCtr = true;
        chartStyle.dataLabelCallout.bodyPr.anchorCtrSpecified = true;
        // spAutoFit lets the callout shape grow to fit its text instead of keeping a fixed size.
        chartStyle.dataLabelCallout.bodyPr.spAutoFit = new CT_TextShapeAutofit();
        // In the data point entry, two parts depend on the layout: the colour on the line
        // reference and the outline in spPr. The fill is the same for every layout.
        chartStyle.dataPoint = new CT_StyleEntry();
        chartStyle.dataPoint.lnRef = new CT_StyleReference();
        chartStyle.dataPoint.lnRef.idx = 0;
        // Only clusteredColumn gets a line colour here. Its outline below is drawn in phClr, and
        // that placeholder takes its colour from this reference. Treemap and sunburst name lt1
        // directly for their outline, so they need no reference colour. Removing this while
        // keeping the clusteredColumn outline leaves phClr with nothing to resolve against.
        if (seriesLayout == ST_SeriesLayout.clusteredColumn)
        {
            // CT_StyleColor keeps its value as a string, and "auto" is the only value this method
            // ever gives it.
            chartStyle.dataPoint.lnRef.styleClr = new CT_StyleColor();
            // The reference index stays 0 while the colour is added. The line takes no theme line
            // style but still has a colour for phClr to resolve.
            chartStyle.dataPoint.lnRef.styleClr.val = "auto";
        }
        // Unlike lnRef, the fill reference gets its "auto" colour for every layout. The phClr fill
        // further down is also set for every layout.
        chartStyle.dataPoint.fillRef = new CT_StyleReference();
        chartStyle.dataPoint.fillRef.idx = 0;
        // The "auto" colour here is what the phClr fill on the data point resolves to, so each
        // series or point takes its colour from the chart's colour style rather than from a fixed
        // value.
        chartStyle.dataPoint.fillRef.styleClr = new CT_StyleColor();
        chartStyle.dataPoint.fillRef.styleClr.val = "auto";
        chartStyle.dataPoint.effectRef = new CT_StyleReference();
        chartStyle.dataPoint.effectRef.idx = 0;
        // Every entry that sets no defRPr, like this one, uses a plain tx1 or dk1 font colour. The
        // dimmed 65000/35000 pair appears only on entries that also set a 9 pt or 14 pt text size.
        chartStyle.dataPoint.fontRef = new CT_FontReference1();
        chartStyle.dataPoint.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataPoint.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataPoint.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataPoint.spPr = new CT_ShapeProperties();
        chartStyle.dataPoint.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPoint.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // phClr is a placeholder colour, replaced by the styleClr of the matching reference. This
        // fill therefore depends on the fillRef colour set above.
        chartStyle.dataPoint.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // The outline has three outcomes. clusteredColumn gets a phClr line with no width, treemap
        // and sunburst get a 1.5 pt lt1 line, and every other layout gets no ln at all.
        if (seriesLayout == ST_SeriesLayout.clusteredColumn)
        {
            // For clusteredColumn the outline and the fill both use phClr resolved from "auto"
            // references, so the outline takes the same series colour as the fill.
            chartStyle.dataPoint.spPr.ln = new CT_LineProperties();
            chartStyle.dataPoint.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            chartStyle.dataPoint.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            chartStyle.dataPoint.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        }
        else if ((seriesLayout == ST_SeriesLayout.treemap) || (seriesLayout == ST_SeriesLayout.sunburst))
        {
            // The width 0x4a6a is the same 19050 EMU as the axis title border that these two
            // layouts also receive.
            chartStyle.dataPoint.spPr.ln = new CT_LineProperties();
            chartStyle.dataPoint.spPr.ln.w = 0x4a6a;
            chartStyle.dataPoint.spPr.ln.wSpecified = true;
            chartStyle.dataPoint.spPr.ln.solidFill = new CT_SolidColorFillProperties();
            chartStyle.dataPoint.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
            chartStyle.dataPoint.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        }
        // 3D data points get a fill from the "auto" colour but no outline, unlike the flat data
        // point entry.
        chartStyle.dataPoint3D = new CT_StyleEntry();
        // Compared with the flat data point, the 3D entry has no layout branches and no ln in
        // spPr. Its references and phClr fill are otherwise the same.
        chartStyle.dataPoint3D.lnRef = new CT_StyleReference();
        chartStyle.dataPoint3D.lnRef.idx = 0;
        chartStyle.dataPoint3D.fillRef = new CT_StyleReference();
        chartStyle.dataPoint3D.fillRef.idx = 0;
        // The fill reference needs the "auto" colour because the phClr fill further down in this
        // entry resolves through it.
        chartStyle.dataPoint3D.fillRef.styleClr = new CT_StyleColor();
        chartStyle.dataPoint3D.fillRef.styleClr.val = "auto";
        chartStyle.dataPoint3D.effectRef = new CT_StyleReference();
        chartStyle.dataPoint3D.effectRef.idx = 0;
        chartStyle.dataPoint3D.fontRef = new CT_FontReference1();
        chartStyle.dataPoint3D.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataPoint3D.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataPoint3D.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataPoint3D.spPr = new CT_ShapeProperties();
        chartStyle.dataPoint3D.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPoint3D.spPr.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.dataPoint3D.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // Line series draw in their own "auto" colour through phClr. The width is 0x6f9f, which is
        // 28575 EMU (2.25 pt), with round caps.
        chartStyle.dataPointLine = new CT_StyleEntry();
        // The "auto" colour sits on lnRef here, not on fillRef, because this entry's phClr is on
        // the line. A line series is coloured through its stroke.
        chartStyle.dataPointLine.lnRef = new CT_StyleReference();
        chartStyle.dataPointLine.lnRef.idx = 0;
        chartStyle.dataPointLine.lnRef.styleClr = new CT_StyleColor();
        chartStyle.dataPointLine.lnRef.styleClr.val = "auto";
        // The fill reference has no styleClr and spPr has no solidFill, so the line entry defines
        // no fill at all.
        chartStyle.dataPointLine.fillRef = new CT_StyleReference();
        chartStyle.dataPointLine.fillRef.idx = 0;
        chartStyle.dataPointLine.effectRef = new CT_StyleReference();
        chartStyle.dataPointLine.effectRef.idx = 0;
        chartStyle.dataPointLine.fontRef = new CT_FontReference1();
        chartStyle.dataPointLine.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataPointLine.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataPointLine.spPr = new CT_ShapeProperties();
        chartStyle.dataPointLine.spPr.ln = new CT_LineProperties();
        // 28575 EMU is 3 × 9525, so a series line is three times as thick as the axis and grid
        // lines and the widest line in this method.
        chartStyle.dataPointLine.spPr.ln.w = 0x6f9f;
        chartStyle.dataPointLine.spPr.ln.wSpecified = true;
        // Round caps soften the ends of each line segment, in contrast to the flat caps on the
        // axes and gridlines.
        chartStyle.dataPointLine.spPr.ln.cap = ST_LineCap.rnd;
        chartStyle.dataPointLine.spPr.ln.capSpecified = true;
        chartStyle.dataPointLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPointLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // This solidFill is inside ln, so phClr colours the stroke only.
        chartStyle.dataPointLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // The line reference colour fills the marker through phClr. The marker outline is a 0.75
        // pt lt1 ring, so it stays visible against the series line.
        chartStyle.dataPointMarker = new CT_StyleEntry();
        // The marker entry colours its fill with the series colour and gives it a separate lt1
        // outline. Only the fill follows the series.
        chartStyle.dataPointMarker.lnRef = new CT_StyleReference();
        chartStyle.dataPointMarker.lnRef.idx = 0;
        chartStyle.dataPointMarker.lnRef.styleClr = new CT_StyleColor();
        chartStyle.dataPointMarker.lnRef.styleClr.val = "auto";
        chartStyle.dataPointMarker.fillRef = new CT_StyleReference();
        chartStyle.dataPointMarker.fillRef.idx = 0;
        chartStyle.dataPointMarker.effectRef = new CT_StyleReference();
        chartStyle.dataPointMarker.effectRef.idx = 0;
        chartStyle.dataPointMarker.fontRef = new CT_FontReference1();
        chartStyle.dataPointMarker.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataPointMarker.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointMarker.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataPointMarker.spPr = new CT_ShapeProperties();
        chartStyle.dataPointMarker.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPointMarker.spPr.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointMarker.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        chartStyle.dataPointMarker.spPr.ln = new CT_LineProperties();
        // 9525 EMU is the thinnest width used anywhere in this method, so the ring is a thin edge
        // around the filled marker.
        chartStyle.dataPointMarker.spPr.ln.w = 0x2535;
        chartStyle.dataPointMarker.spPr.ln.wSpecified = true;
        chartStyle.dataPointMarker.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPointMarker.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointMarker.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        // The default marker is a circle of size 5. The Specified flags must stay set, or both
        // attributes are left out of the XML.
        chartStyle.dataPointMarkerLayout = new CT_MarkerLayout();
        // dataPointMarkerLayout is a CT_MarkerLayout, not a CT_StyleEntry. It has no references or
        // spPr and only picks the default marker shape and size.
        chartStyle.dataPointMarkerLayout.symbol = ST_MarkerStyle.circle;
        chartStyle.dataPointMarkerLayout.symbolSpecified = true;
        chartStyle.dataPointMarkerLayout.size = 5;
        chartStyle.dataPointMarkerLayout.sizeSpecified = true;
        // The wireframe entry copies the line series settings: an "auto" colour and a 2.25 pt
        // round-capped line, plus a phClr fill.
        chartStyle.dataPointWireframe = new CT_StyleEntry();
        // Apart from its spPr.solidFill, the wireframe entry is a field-for-field copy of the line
        // entry. Keeping the two in step means editing both blocks.
        chartStyle.dataPointWireframe.lnRef = new CT_StyleReference();
        chartStyle.dataPointWireframe.lnRef.idx = 0;
        chartStyle.dataPointWireframe.lnRef.styleClr = new CT_StyleColor();
        chartStyle.dataPointWireframe.lnRef.styleClr.val = "auto";
        chartStyle.dataPointWireframe.fillRef = new CT_StyleReference();
        chartStyle.dataPointWireframe.fillRef.idx = 0;
        chartStyle.dataPointWireframe.effectRef = new CT_StyleReference();
        chartStyle.dataPointWireframe.effectRef.idx = 0;
        chartStyle.dataPointWireframe.fontRef = new CT_FontReference1();
        chartStyle.dataPointWireframe.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataPointWireframe.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointWireframe.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataPointWireframe.spPr = new CT_ShapeProperties();
        chartStyle.dataPointWireframe.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPointWireframe.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // This fill is what sets the wireframe apart from dataPointLine, which defines no
        // spPr.solidFill.
        chartStyle.dataPointWireframe.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        chartStyle.dataPointWireframe.spPr.ln = new CT_LineProperties();
        // It uses the same 28575 EMU width and round caps as dataPointLine, so wireframe surfaces
        // and line series are drawn with equal stroke weight.
        chartStyle.dataPointWireframe.spPr.ln.w = 0x6f9f;
        chartStyle.dataPointWireframe.spPr.ln.wSpecified = true;
        chartStyle.dataPointWireframe.spPr.ln.cap = ST_LineCap.rnd;
        chartStyle.dataPointWireframe.spPr.ln.capSpecified = true;
        chartStyle.dataPointWireframe.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataPointWireframe.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.dataPointWireframe.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // The data table text matches the axis labels, and its lines are 0.75 pt light grey.
        chartStyle.dataTable = new CT_StyleEntry();
        // The data table entry sets a line but no fill in spPr. The style gives the table a border
        // colour but no background of its own.
        chartStyle.dataTable.lnRef = new CT_StyleReference();
        chartStyle.dataTable.lnRef.idx = 0;
        chartStyle.dataTable.fillRef = new CT_StyleReference();
        chartStyle.dataTable.fillRef.idx = 0;
        chartStyle.dataTable.effectRef = new CT_StyleReference();
        chartStyle.dataTable.effectRef.idx = 0;
        chartStyle.dataTable.fontRef = new CT_FontReference1();
        chartStyle.dataTable.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dataTable.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dataTable.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataTable.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.dataTable.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.dataTable.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.dataTable.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.dataTable.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.dataTable.fontRef.schemeClr.lumOff[0].val = "35000";
        chartStyle.dataTable.spPr = new CT_ShapeProperties();
        chartStyle.dataTable.spPr.ln = new CT_LineProperties();
        // Only width and colour are given for this line. Cap, compound type and alignment are not
        // set, unlike on the axis lines.
        chartStyle.dataTable.spPr.ln.w = 0x2535;
        chartStyle.dataTable.spPr.ln.wSpecified = true;
        chartStyle.dataTable.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // The 15000/85000 pair appears again, so the table lines are the same light grey as the
        // gridlines and axes.
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.dataTable.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        chartStyle.dataTable.defRPr = new CT_TextCharacterProperties();
        chartStyle.dataTable.defRPr.sz = 900;
        chartStyle.dataTable.defRPr.szSpecified = true;
        // The down bar is filled with dk1 at 0 × 0.65 + 0.35 = 35% luminance, a dark grey. Its
        // border is tx1 at the same level, 0.75 pt wide.
        chartStyle.downBar = new CT_StyleEntry();
        // The down bar is the only entry whose shape fill uses both lumMod and lumOff. The chart
        // area, callout and up bar fills use a theme colour unchanged.
        chartStyle.downBar.lnRef = new CT_StyleReference();
        chartStyle.downBar.lnRef.idx = 0;
        chartStyle.downBar.fillRef = new CT_StyleReference();
        chartStyle.downBar.fillRef.idx = 0;
        chartStyle.downBar.effectRef = new CT_StyleReference();
        chartStyle.downBar.effectRef.idx = 0;
        chartStyle.downBar.fontRef = new CT_FontReference1();
        chartStyle.downBar.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.downBar.fontRef.schemeClr = new CT_SchemeColor();
        // Like the callout, the down bar names dk1 for its font, a fixed theme slot, rather than
        // the mapped tx1.
        chartStyle.downBar.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        chartStyle.downBar.spPr = new CT_ShapeProperties();
        chartStyle.downBar.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.downBar.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // A dk1 at 20% luminance would become 0.2 × 0.65 + 0.35 = 48%. A lighter dark colour
        // therefore gives a noticeably lighter bar than the 35% produced by black.
        chartStyle.downBar.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.dk1;
        chartStyle.downBar.spPr.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.downBar.spPr.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.downBar.spPr.solidFill.schemeClr.lumMod[0].val = "65000";
        chartStyle.downBar.spPr.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.downBar.spPr.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.downBar.spPr.solidFill.schemeClr.lumOff[0].val = "35000";
        // The border uses tx1 while the fill uses dk1, both with 65000/35000. Under a colour map
        // that maps tx1 to dk1, fill and border come out the same shade.
        chartStyle.downBar.spPr.ln = new CT_LineProperties();
        chartStyle.downBar.spPr.ln.w = 0x2535;
        chartStyle.downBar.spPr.ln.wSpecified = true;
        chartStyle.downBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.downBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "65000";
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.downBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "35000";
        // Drop lines use 35000/65000, so a black tx1 becomes 0 × 0.35 + 0.65 = 65%. They are
        // darker than the gridlines but lighter than the axis text. Leader lines use the same
        // pair.
        chartStyle.dropLine = new CT_StyleEntry();
        // Drop lines, error bars, gridlines, high-low lines and leader lines share one shape: 0.75
        // pt, flat, single and centred lines in tx1. They differ only in their lumMod and lumOff.
        chartStyle.dropLine.lnRef = new CT_StyleReference();
        chartStyle.dropLine.lnRef.idx = 0;
        chartStyle.dropLine.fillRef = new CT_StyleReference();
        chartStyle.dropLine.fillRef.idx = 0;
        chartStyle.dropLine.effectRef = new CT_StyleReference();
        chartStyle.dropLine.effectRef.idx = 0;
        chartStyle.dropLine.fontRef = new CT_FontReference1();
        chartStyle.dropLine.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.dropLine.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.dropLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dropLine.spPr = new CT_ShapeProperties();
        chartStyle.dropLine.spPr.ln = new CT_LineProperties();
        chartStyle.dropLine.spPr.ln.w = 0x2535;
        chartStyle.dropLine.spPr.ln.wSpecified = true;
        chartStyle.dropLine.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.dropLine.spPr.ln.capSpecified = true;
        chartStyle.dropLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.dropLine.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.dropLine.spPr.ln.algnSpecified = true;
        chartStyle.dropLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        // A white tx1 still gives 1 × 0.35 + 0.65 = 100%, so on a dark theme with light text the
        // drop lines stay white.
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "35000";
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.dropLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "65000";
        // Error bars use the 65000/35000 pair, so they come out as the same 35% grey as the axis
        // text rather than the lighter gridline grey.
        chartStyle.errorBar = new CT_StyleEntry();
        chartStyle.errorBar.lnRef = new CT_StyleReference();
        chartStyle.errorBar.lnRef.idx = 0;
        chartStyle.errorBar.fillRef = new CT_StyleReference();
        chartStyle.errorBar.fillRef.idx = 0;
        chartStyle.errorBar.effectRef = new CT_StyleReference();
        chartStyle.errorBar.effectRef.idx = 0;
        chartStyle.errorBar.fontRef = new CT_FontReference1();
        chartStyle.errorBar.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.errorBar.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.errorBar.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.errorBar.spPr = new CT_ShapeProperties();
        chartStyle.errorBar.spPr.ln = new CT_LineProperties();
        chartStyle.errorBar.spPr.ln.w = 0x2535;
        chartStyle.errorBar.spPr.ln.wSpecified = true;
        chartStyle.errorBar.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.errorBar.spPr.ln.capSpecified = true;
        chartStyle.errorBar.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.errorBar.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.errorBar.spPr.ln.algnSpecified = true;
        chartStyle.errorBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        // A white tx1 stays at 100% here too. Whatever the theme, error bars have exactly the
        // shade of the axis label text, which uses the same pair on the same colour.
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "65000";
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.errorBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "35000";
        // Floor, wall, plot area and 3D plot area set no spPr. Apart from their font, they take
        // only the index 0 references.
        chartStyle.floor = new CT_StyleEntry();
        // The wall entry at the end of the method is built identically to this floor entry.
        chartStyle.floor.lnRef = new CT_StyleReference();
        chartStyle.floor.lnRef.idx = 0;
        chartStyle.floor.fillRef = new CT_StyleReference();
        chartStyle.floor.fillRef.idx = 0;
        chartStyle.floor.effectRef = new CT_StyleReference();
        chartStyle.floor.effectRef.idx = 0;
        chartStyle.floor.fontRef = new CT_FontReference1();
        chartStyle.floor.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.floor.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.floor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // Major and minor gridlines are styled identically: 0.75 pt, flat caps, centred, in the
        // 85% light grey.
        chartStyle.gridlineMajor = new CT_StyleEntry();
        // Major and minor gridlines are separate objects with equal values. One can be restyled by
        // editing its block without touching the other.
        chartStyle.gridlineMajor.lnRef = new CT_StyleReference();
        chartStyle.gridlineMajor.lnRef.idx = 0;
        chartStyle.gridlineMajor.fillRef = new CT_StyleReference();
        chartStyle.gridlineMajor.fillRef.idx = 0;
        chartStyle.gridlineMajor.effectRef = new CT_StyleReference();
        chartStyle.gridlineMajor.effectRef.idx = 0;
        chartStyle.gridlineMajor.fontRef = new CT_FontReference1();
        chartStyle.gridlineMajor.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.gridlineMajor.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.gridlineMajor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.gridlineMajor.spPr = new CT_ShapeProperties();
        chartStyle.gridlineMajor.spPr.ln = new CT_LineProperties();
        // At 0.75 pt in the 85% grey, gridlines are as thin and as light as the axis lines and the
        // chart frame.
        chartStyle.gridlineMajor.spPr.ln.w = 0x2535;
        chartStyle.gridlineMajor.spPr.ln.wSpecified = true;
        chartStyle.gridlineMajor.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.gridlineMajor.spPr.ln.capSpecified = true;
        chartStyle.gridlineMajor.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.gridlineMajor.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.gridlineMajor.spPr.ln.algnSpecified = true;
        chartStyle.gridlineMajor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.gridlineMajor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // The 15000/85000 pair keeps lines light whatever the text colour. A tx1 at 50% becomes
        // 0.5 × 0.15 + 0.85 = 92.5%.
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.gridlineMajor.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        chartStyle.gridlineMinor = new CT_StyleEntry();
        chartStyle.gridlineMinor.lnRef = new CT_StyleReference();
        chartStyle.gridlineMinor.lnRef.idx = 0;
        chartStyle.gridlineMinor.fillRef = new CT_StyleReference();
        chartStyle.gridlineMinor.fillRef.idx = 0;
        chartStyle.gridlineMinor.effectRef = new CT_StyleReference();
        chartStyle.gridlineMinor.effectRef.idx = 0;
        chartStyle.gridlineMinor.fontRef = new CT_FontReference1();
        chartStyle.gridlineMinor.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.gridlineMinor.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.gridlineMinor.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.gridlineMinor.spPr = new CT_ShapeProperties();
        chartStyle.gridlineMinor.spPr.ln = new CT_LineProperties();
        chartStyle.gridlineMinor.spPr.ln.w = 0x2535;
        chartStyle.gridlineMinor.spPr.ln.wSpecified = true;
        chartStyle.gridlineMinor.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.gridlineMinor.spPr.ln.capSpecified = true;
        chartStyle.gridlineMinor.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.gridlineMinor.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.gridlineMinor.spPr.ln.algnSpecified = true;
        chartStyle.gridlineMinor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.gridlineMinor.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.gridlineMinor.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // High-low lines use 75000/25000, so a black tx1 reaches only 25% luminance. That makes
        // them the darkest of the 0.75 pt lines.
        chartStyle.hiLoLine = new CT_StyleEntry();
        chartStyle.hiLoLine.lnRef = new CT_StyleReference();
        chartStyle.hiLoLine.lnRef.idx = 0;
        chartStyle.hiLoLine.fillRef = new CT_StyleReference();
        chartStyle.hiLoLine.fillRef.idx = 0;
        chartStyle.hiLoLine.effectRef = new CT_StyleReference();
        chartStyle.hiLoLine.effectRef.idx = 0;
        chartStyle.hiLoLine.fontRef = new CT_FontReference1();
        chartStyle.hiLoLine.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.hiLoLine.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.hiLoLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.hiLoLine.spPr = new CT_ShapeProperties();
        chartStyle.hiLoLine.spPr.ln = new CT_LineProperties();
        chartStyle.hiLoLine.spPr.ln.w = 0x2535;
        chartStyle.hiLoLine.spPr.ln.wSpecified = true;
        chartStyle.hiLoLine.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.hiLoLine.spPr.ln.capSpecified = true;
        chartStyle.hiLoLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.hiLoLine.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.hiLoLine.spPr.ln.algnSpecified = true;
        chartStyle.hiLoLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.hiLoLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        // 75000 scales more and 25000 offsets less than the text pair. A tx1 at 40% becomes 0.4 ×
        // 0.75 + 0.25 = 55%, while black stays at 25%.
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "75000";
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.hiLoLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "25000";
        // The leader line block repeats the drop line block value for value, so the two stay alike
        // unless only one is edited.
        chartStyle.leaderLine = new CT_StyleEntry();
        chartStyle.leaderLine.lnRef = new CT_StyleReference();
        chartStyle.leaderLine.lnRef.idx = 0;
        chartStyle.leaderLine.fillRef = new CT_StyleReference();
        chartStyle.leaderLine.fillRef.idx = 0;
        chartStyle.leaderLine.effectRef = new CT_StyleReference();
        chartStyle.leaderLine.effectRef.idx = 0;
        chartStyle.leaderLine.fontRef = new CT_FontReference1();
        chartStyle.leaderLine.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.leaderLine.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.leaderLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.leaderLine.spPr = new CT_ShapeProperties();
        chartStyle.leaderLine.spPr.ln = new CT_LineProperties();
        chartStyle.leaderLine.spPr.ln.w = 0x2535;
        chartStyle.leaderLine.spPr.ln.wSpecified = true;
        chartStyle.leaderLine.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.leaderLine.spPr.ln.capSpecified = true;
        chartStyle.leaderLine.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.leaderLine.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.leaderLine.spPr.ln.algnSpecified = true;
        chartStyle.leaderLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.leaderLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumMod[0].val = "35000";
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.leaderLine.spPr.ln.solidFill.schemeClr.lumOff[0].val = "65000";
        // Legend text uses the same 9 pt dimmed tx1 as the axis labels.
        chartStyle.legend = new CT_StyleEntry();
        // The legend sets text only, with no spPr, so the style gives it no box or border.
        chartStyle.legend.lnRef = new CT_StyleReference();
        chartStyle.legend.lnRef.idx = 0;
        chartStyle.legend.fillRef = new CT_StyleReference();
        chartStyle.legend.fillRef.idx = 0;
        chartStyle.legend.effectRef = new CT_StyleReference();
        chartStyle.legend.effectRef.idx = 0;
        chartStyle.legend.fontRef = new CT_FontReference1();
        chartStyle.legend.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.legend.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.legend.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.legend.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.legend.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.legend.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.legend.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.legend.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.legend.fontRef.schemeClr.lumOff[0].val = "35000";
        chartStyle.legend.defRPr = new CT_TextCharacterProperties();
        chartStyle.legend.defRPr.sz = 900;
        chartStyle.legend.defRPr.szSpecified = true;
        // The plot area and plot area 3D entries are identical, so 2D and 3D charts get the same
        // plot area style.
        chartStyle.plotArea = new CT_StyleEntry();
        chartStyle.plotArea.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        chartStyle.plotArea.lnRef = new CT_StyleReference();
        chartStyle.plotArea.lnRef.idx = 0;
        chartStyle.plotArea.fillRef = new CT_StyleReference();
        chartStyle.plotArea.fillRef.idx = 0;
        chartStyle.plotArea.effectRef = new CT_StyleReference();
        chartStyle.plotArea.effectRef.idx = 0;
        chartStyle.plotArea.fontRef = new CT_FontReference1();
        chartStyle.plotArea.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.plotArea.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.plotArea.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.plotArea3D = new CT_StyleEntry();
        chartStyle.plotArea3D.mods = new string[] { "allowNoFillOverride", "allowNoLineOverride" };
        chartStyle.plotArea3D.lnRef = new CT_StyleReference();
        chartStyle.plotArea3D.lnRef.idx = 0;
        chartStyle.plotArea3D.fillRef = new CT_StyleReference();
        chartStyle.plotArea3D.fillRef.idx = 0;
        chartStyle.plotArea3D.effectRef = new CT_StyleReference();
        chartStyle.plotArea3D.effectRef.idx = 0;
        chartStyle.plotArea3D.fontRef = new CT_FontReference1();
        chartStyle.plotArea3D.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.plotArea3D.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.plotArea3D.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // The series axis mirrors the category axis line and text, but its line never gets the
        // round join, whatever the layout.
        chartStyle.seriesAxis = new CT_StyleEntry();
        // The series axis repeats the category axis text and line values, apart from the join, so
        // most changes to one axis belong in both blocks.
        chartStyle.seriesAxis.lnRef = new CT_StyleReference();
        chartStyle.seriesAxis.lnRef.idx = 0;
        chartStyle.seriesAxis.fillRef = new CT_StyleReference();
        chartStyle.seriesAxis.fillRef.idx = 0;
        chartStyle.seriesAxis.effectRef = new CT_StyleReference();
        chartStyle.seriesAxis.effectRef.idx = 0;
        chartStyle.seriesAxis.fontRef = new CT_FontReference1();
        chartStyle.seriesAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.seriesAxis.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.seriesAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.seriesAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.seriesAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.seriesAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.seriesAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.seriesAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.seriesAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        // The line matches the category axis: 9525 EMU, flat caps, single stroke, centred, in the
        // 15000/85000 grey.
        chartStyle.seriesAxis.spPr = new CT_ShapeProperties();
        chartStyle.seriesAxis.spPr.ln = new CT_LineProperties();
        chartStyle.seriesAxis.spPr.ln.w = 0x2535;
        chartStyle.seriesAxis.spPr.ln.wSpecified = true;
        chartStyle.seriesAxis.spPr.ln.cap = ST_LineCap.flat;
        chartStyle.seriesAxis.spPr.ln.capSpecified = true;
        chartStyle.seriesAxis.spPr.ln.cmpd = ST_CompoundLine.sng;
        chartStyle.seriesAxis.spPr.ln.algn = ST_PenAlignment.ctr;
        chartStyle.seriesAxis.spPr.ln.algnSpecified = true;
        chartStyle.seriesAxis.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.seriesAxis.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        chartStyle.seriesAxis.defRPr = new CT_TextCharacterProperties();
        chartStyle.seriesAxis.defRPr.sz = 900;
        chartStyle.seriesAxis.defRPr.szSpecified = true;
        // The series line entry is the only one coloured by an RGB value instead of a scheme or
        // placeholder colour.
        chartStyle.seriesLine = new CT_StyleEntry();
        chartStyle.seriesLine.lnRef = new CT_StyleReference();
        chartStyle.seriesLine.lnRef.idx = 0;
        chartStyle.seriesLine.fillRef = new CT_StyleReference();
        chartStyle.seriesLine.fillRef.idx = 0;
        chartStyle.seriesLine.effectRef = new CT_StyleReference();
        chartStyle.seriesLine.effectRef.idx = 0;
        chartStyle.seriesLine.fontRef = new CT_FontReference1();
        chartStyle.seriesLine.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.seriesLine.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.seriesLine.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.seriesLine.spPr = new CT_ShapeProperties();
        chartStyle.seriesLine.spPr.ln = new CT_LineProperties();
        // This is 0.75 pt like the axes, but no cap, compound type or alignment is set on this
        // line.
        chartStyle.seriesLine.spPr.ln.w = 0x2535;
        chartStyle.seriesLine.spPr.ln.wSpecified = true;
        // The solidFill is created first so that the helper's result, built from a
        // System.Drawing.Color, has a place to go. No schemeClr is set on this fill.
        chartStyle.seriesLine.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        // The series line uses a fixed RGB colour instead of a theme colour, so it does not change
        // with the theme. 0xd9 is 217 on each channel and alpha is 255, which gives an opaque
        // light grey.
        chartStyle.seriesLine.spPr.ln.solidFill.srgbClr = ExcelXMLHelpers.ChartEx_GetDrawingColorByColor(Color.FromArgb(0xd9, 0xd9, 0xd9));
        // Unlike the axis title, the chart title never gets a box, whatever the layout, because
        // this entry has no spPr. Its font and colour match the axis labels.
        chartStyle.title = new CT_StyleEntry();
        chartStyle.title.lnRef = new CT_StyleReference();
        chartStyle.title.lnRef.idx = 0;
        chartStyle.title.fillRef = new CT_StyleReference();
        chartStyle.title.fillRef.idx = 0;
        chartStyle.title.effectRef = new CT_StyleReference();
        chartStyle.title.effectRef.idx = 0;
        chartStyle.title.fontRef = new CT_FontReference1();
        chartStyle.title.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.title.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.title.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.title.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.title.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.title.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.title.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.title.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.title.fontRef.schemeClr.lumOff[0].val = "35000";
        chartStyle.title.defRPr = new CT_TextCharacterProperties();
        // 0x578 is 1400, so the chart title defaults to 14 pt against 9 pt for the other text.
        chartStyle.title.defRPr.sz = 0x578;
        chartStyle.title.defRPr.szSpecified = true;
        // Trendlines take the series colour through the "auto" line reference and phClr. They are
        // drawn 1.5 pt wide with round caps and the sysDash preset dash.
        chartStyle.trendline = new CT_StyleEntry();
        // lnRef carries "auto" so the phClr line further down resolves to the series colour. The
        // fill reference has no colour because the trendline sets no fill.
        chartStyle.trendline.lnRef = new CT_StyleReference();
        chartStyle.trendline.lnRef.idx = 0;
        chartStyle.trendline.lnRef.styleClr = new CT_StyleColor();
        chartStyle.trendline.lnRef.styleClr.val = "auto";
        chartStyle.trendline.fillRef = new CT_StyleReference();
        chartStyle.trendline.fillRef.idx = 0;
        chartStyle.trendline.effectRef = new CT_StyleReference();
        chartStyle.trendline.effectRef.idx = 0;
        chartStyle.trendline.fontRef = new CT_FontReference1();
        chartStyle.trendline.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.trendline.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.trendline.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.trendline.spPr = new CT_ShapeProperties();
        chartStyle.trendline.spPr.ln = new CT_LineProperties();
        // 19050 EMU is twice the 9525 of the gridlines and two thirds of the 28575 series line, so
        // a trendline falls between the two in weight.
        chartStyle.trendline.spPr.ln.w = 0x4a6a;
        chartStyle.trendline.spPr.ln.wSpecified = true;
        chartStyle.trendline.spPr.ln.cap = ST_LineCap.rnd;
        chartStyle.trendline.spPr.ln.capSpecified = true;
        // The dash pattern is an object on ln. Without it the trendline would be drawn as a solid
        // line.
        chartStyle.trendline.spPr.ln.prstDash = new CT_PresetLineDashProperties();
        chartStyle.trendline.spPr.ln.prstDash.val = ST_PresetLineDashVal.sysDash;
        chartStyle.trendline.spPr.ln.prstDash.valSpecified = true;
        chartStyle.trendline.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.trendline.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // This phClr is inside ln, so it resolves through the "auto" line reference above.
        chartStyle.trendline.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.phClr;
        // Trendline labels match the other secondary text: minor font, 9 pt, tx1 dimmed to 35%
        // luminance.
        chartStyle.trendlineLabel = new CT_StyleEntry();
        chartStyle.trendlineLabel.lnRef = new CT_StyleReference();
        chartStyle.trendlineLabel.lnRef.idx = 0;
        chartStyle.trendlineLabel.fillRef = new CT_StyleReference();
        chartStyle.trendlineLabel.fillRef.idx = 0;
        chartStyle.trendlineLabel.effectRef = new CT_StyleReference();
        chartStyle.trendlineLabel.effectRef.idx = 0;
        chartStyle.trendlineLabel.fontRef = new CT_FontReference1();
        chartStyle.trendlineLabel.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.trendlineLabel.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.trendlineLabel.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.trendlineLabel.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.trendlineLabel.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.trendlineLabel.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.trendlineLabel.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.trendlineLabel.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.trendlineLabel.fontRef.schemeClr.lumOff[0].val = "35000";
        chartStyle.trendlineLabel.defRPr = new CT_TextCharacterProperties();
        chartStyle.trendlineLabel.defRPr.sz = 900;
        chartStyle.trendlineLabel.defRPr.szSpecified = true;
        // The up bar is filled with lt1 and bordered with the 85% light grey line. This makes it
        // the light counterpart of the dark down bar.
        chartStyle.upBar = new CT_StyleEntry();
        // If lt1 is white and tx1 black, the up bar is a white box in an 85% grey frame, while the
        // down bar is a 35% grey box in a 35% grey frame.
        chartStyle.upBar.lnRef = new CT_StyleReference();
        chartStyle.upBar.lnRef.idx = 0;
        chartStyle.upBar.fillRef = new CT_StyleReference();
        chartStyle.upBar.fillRef.idx = 0;
        chartStyle.upBar.effectRef = new CT_StyleReference();
        chartStyle.upBar.effectRef.idx = 0;
        chartStyle.upBar.fontRef = new CT_FontReference1();
        chartStyle.upBar.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.upBar.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.upBar.fontRef.schemeClr.val = ST_SchemeColorVal.dk1;
        chartStyle.upBar.spPr = new CT_ShapeProperties();
        chartStyle.upBar.spPr.solidFill = new CT_SolidColorFillProperties();
        chartStyle.upBar.spPr.solidFill.schemeClr = new CT_SchemeColor();
        // lt1 names the light theme slot directly, so the up bar fill ignores the colour map, as
        // the callout fill does.
        chartStyle.upBar.spPr.solidFill.schemeClr.val = ST_SchemeColorVal.lt1;
        chartStyle.upBar.spPr.ln = new CT_LineProperties();
        chartStyle.upBar.spPr.ln.w = 0x2535;
        chartStyle.upBar.spPr.ln.wSpecified = true;
        chartStyle.upBar.spPr.ln.solidFill = new CT_SolidColorFillProperties();
        chartStyle.upBar.spPr.ln.solidFill.schemeClr = new CT_SchemeColor();
        // The border repeats the 15000/85000 line grey used for the axes and gridlines.
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumMod[0].val = "15000";
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.upBar.spPr.ln.solidFill.schemeClr.lumOff[0].val = "85000";
        // The value axis sets text only, with no spPr. It therefore draws no axis line of its own,
        // unlike the category and series axes.
        chartStyle.valueAxis = new CT_StyleEntry();
        // Value axis text uses the same minor font, 9 pt size and dimmed tx1 as the category and
        // series axes, so labels look alike on every axis.
        chartStyle.valueAxis.lnRef = new CT_StyleReference();
        chartStyle.valueAxis.lnRef.idx = 0;
        chartStyle.valueAxis.fillRef = new CT_StyleReference();
        chartStyle.valueAxis.fillRef.idx = 0;
        chartStyle.valueAxis.effectRef = new CT_StyleReference();
        chartStyle.valueAxis.effectRef.idx = 0;
        chartStyle.valueAxis.fontRef = new CT_FontReference1();
        chartStyle.valueAxis.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.valueAxis.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.valueAxis.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        chartStyle.valueAxis.fontRef.schemeClr.lumMod = new CT_Percentage[1];
        chartStyle.valueAxis.fontRef.schemeClr.lumMod[0] = new CT_Percentage();
        chartStyle.valueAxis.fontRef.schemeClr.lumMod[0].val = "65000";
        chartStyle.valueAxis.fontRef.schemeClr.lumOff = new CT_Percentage[1];
        chartStyle.valueAxis.fontRef.schemeClr.lumOff[0] = new CT_Percentage();
        chartStyle.valueAxis.fontRef.schemeClr.lumOff[0].val = "35000";
        chartStyle.valueAxis.defRPr = new CT_TextCharacterProperties();
        chartStyle.valueAxis.defRPr.sz = 900;
        chartStyle.valueAxis.defRPr.szSpecified = true;
        // The wall entry is the last style entry built. After it, only the style id is set.
        chartStyle.wall = new CT_StyleEntry();
        chartStyle.wall.lnRef = new CT_StyleReference();
        chartStyle.wall.lnRef.idx = 0;
        chartStyle.wall.fillRef = new CT_StyleReference();
        chartStyle.wall.fillRef.idx = 0;
        chartStyle.wall.effectRef = new CT_StyleReference();
        chartStyle.wall.effectRef.idx = 0;
        chartStyle.wall.fontRef = new CT_FontReference1();
        chartStyle.wall.fontRef.idx = ST_FontCollectionIndex.minor;
        chartStyle.wall.fontRef.schemeClr = new CT_SchemeColor();
        chartStyle.wall.fontRef.schemeClr.val = ST_SchemeColorVal.tx1;
        // idSpecified must be set as well, or the id is left out of the written style.
        chartStyle.id = 10;
        chartStyle.idSpecified = true;
    }
}
