/*
 * Copies one chart series' data binding and literal data onto another series, which may be of a
 * different chart type. The source is first read into neutral slots: a category slot and numbered
 * value slots, each with a DataField name, a DataSource object and, when that source is null, the
 * source's own string or double collection. Those slots are then written into whichever properties
 * the destination type has, matched by position, so slots the destination has no property for are
 * dropped. The useselect flag limits the transfer to DataField names, and copydataset only adds an
 * up-front check that GetDataRowCount gives the same number for both series types. Literal data is
 * passed to CopyStrings and CopyDoubles with the destination's own collections as targets, except
 * for surface destinations, which rebuild their Values list directly.
 */
using System;
using System.Data;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Chart;
namespace FarPoint.Win.Spread.Chart
{
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// Reads only from src and writes only into dest, which is changed in place. When useselect
        /// is true, only DataField names are written and the destination's DataSource properties
        /// and literal values are left as they were. When it is false, DataSource is overwritten,
        /// even with null, and unbound slots get their data copied. The copydataset check runs
        /// before any read or write, so a mismatch throws and leaves dest untouched. A dest whose
        /// type matches no branch below is not changed at all.
        /// </summary>
        private void CopyChartValues(Series src, Series dest, bool copydataset, bool useselect)
        {
            // DataField names taken from the source. The category slot holds the CategoryNames
            // field for category-based series, and the XValues field for XY, XYZ and polar series.
            // The numbered slots hold the value collections in the order each branch lists them,
            // for example Open, High, Low, Close.
            string strCategoryDataField = null;
            string strValueDataField1 = null;
            string strValueDataField2 = null;
            string strValueDataField3 = null;
            string strValueDataField4 = null;
            string strValueDataField5 = null;
            
            // DataSource objects, filled only when useselect is false. In the writing phase a null
            // here both becomes the destination's DataSource and signals that the slot's literal
            // values must be copied instead of a binding.
            object objCategoryDataSource = null;
            object objValueDataSource1 = null;
            object objValueDataSource2 = null;
            object objValueDataSource3 = null;
            object objValueDataSource4 = null;
            object objValueDataSource5 = null;

            // Literal collections, referenced from the source only when the matching DataSource is
            // null. For category-based series the category strings go to scCategoryValues and the
            // values start at dcValueValues1. For X-based series there is no string slot: X
            // doubles go to dcValueValues1 and every later collection moves up one. For example,
            // an XYBubbleSeries fills field slots Category, 1 and 2 with X, Y and Size, but double
            // slots 1, 2 and 3.
            StringCollection scCategoryValues = null;
            DoubleCollection dcValueValues1 = null;
            DoubleCollection dcValueValues2 = null;
            DoubleCollection dcValueValues3 = null;
            DoubleCollection dcValueValues4 = null;
            DoubleCollection dcValueValues5 = null;

            // The flag only controls this check. The copying below is the same whether or not it
            // is set.
            if (copydataset)
            {
                // Counts are asked for by series type, not by instance contents. For example,
                // copying a LineSeries onto a HighLowCloseSeries throws if GetDataRowCount reports
                // different numbers for those two types, whatever data either series holds.
                if (this.GetDataRowCount(src.GetType()) != 
                    this.GetDataRowCount(dest.GetType()))
                {
                    // The message text comes from a resource lookup by key, so the exception is
                    // raised before either series is read or modified.
                    throw new System.ArgumentException(global::FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.Series.DataFieldCountMismatch"));
                }
            }

            
            // Gathering phase. The is-tests run in order and the first match wins, so a type
            // deriving from one listed earlier is handled by the earlier branch. A source matching
            // no branch leaves every slot null, and the destination then receives nulls.
            if (src is LineSeries)
            {
                LineSeries lsSrc = (LineSeries)src;
                // CategoryNames is read through the YSeries cast, so the member as declared on
                // YSeries is used. The DataField names are captured whatever useselect is.
                strCategoryDataField = ((YSeries)lsSrc).CategoryNames.DataField;
                strValueDataField1 = lsSrc.Values.DataField;
                // With useselect set, only the names above are gathered. Sources and values stay
                // null, and the writing phase never looks at them.
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)lsSrc).CategoryNames.DataSource;
                    objValueDataSource1 = lsSrc.Values.DataSource;
                    // A collection is kept only when its DataSource is null. A bound slot carries
                    // its binding and an unbound slot carries its data, never both.
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)lsSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = lsSrc.Values;

                }

            }
            else if (src is PointSeries)
            {
                // Same single-value layout as LineSeries: category in the category slot, Values in
                // slot 1.
                PointSeries psSrc = (PointSeries)src;
                strCategoryDataField = ((YSeries)psSrc).CategoryNames.DataField;
                strValueDataField1 = psSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)psSrc).CategoryNames.DataSource;
                    objValueDataSource1 = psSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)psSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = psSrc.Values;

                }
            }
            else if (src is BarSeries)
            {
                // Same single-value layout as LineSeries: category names in the category slot,
                // Values in slot 1.
                BarSeries bsSrc = (BarSeries)src;
                strCategoryDataField = ((YSeries)bsSrc).CategoryNames.DataField;
                strValueDataField1 = bsSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)bsSrc).CategoryNames.DataSource;
                    objValueDataSource1 = bsSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)bsSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = bsSrc.Values;

                }

            }
            else if (src is HighLowBarSeries)
            {
                // High goes to slot 1 and Low to slot 2. Destinations read slots by position, so
                // onto an OpenHighLowCloseSeries this puts High's settings into Open, Low's into
                // High, and null into Low and Close.
                HighLowBarSeries hlsSrc = (HighLowBarSeries)src;
                strCategoryDataField = ((YSeries)hlsSrc).CategoryNames.DataField;
                strValueDataField1 = hlsSrc.HighValues.DataField;
                strValueDataField2 = hlsSrc.LowValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)hlsSrc).CategoryNames.DataSource;
                    // High and Low are checked separately, so one can stay bound while the other
                    // carries literal doubles.
                    objValueDataSource1 = hlsSrc.HighValues.DataSource;
                    objValueDataSource2 = hlsSrc.LowValues.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)hlsSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = hlsSrc.HighValues;
                    if (objValueDataSource2 == null)
                        dcValueValues2 = hlsSrc.LowValues;

                }
            }
            else if (src is HighLowCloseSeries)
            {
                // Three value slots: High, Low, Close. Onto a HighLowBarSeries, High and Low land
                // in place and the Close slot is dropped, because that destination reads only
                // slots 1 and 2.
                HighLowCloseSeries hcsSrc = (HighLowCloseSeries)src;
                strCategoryDataField = ((YSeries)hcsSrc).CategoryNames.DataField;
                strValueDataField1 = hcsSrc.HighValues.DataField;
                strValueDataField2 = hcsSrc.LowValues.DataField;
                strValueDataField3 = hcsSrc.CloseValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)hcsSrc).CategoryNames.DataSource;
                    objValueDataSource1 = hcsSrc.HighValues.DataSource;
                    objValueDataSource2 = hcsSrc.LowValues.DataSource;
                    objValueDataSource3 = hcsSrc.CloseValues.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)hcsSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = hcsSrc.HighValues;
                    if (objValueDataSource2 == null)
                        dcValueValues2 = hcsSrc.LowValues;
                    if (objValueDataSource3 == null)
                        dcValueValues3 = hcsSrc.CloseValues;

                }
            }
            else if (src is OpenHighLowCloseSeries)
            {
                // Four value slots in the order Open, High, Low, Close. A destination with fewer
                // value properties keeps the leading slots and ignores the rest.
                OpenHighLowCloseSeries ohlcsSrc = (OpenHighLowCloseSeries)src;
                strCategoryDataField = ((YSeries)ohlcsSrc).CategoryNames.DataField;
                strValueDataField1 = ohlcsSrc.OpenValues.DataField;
                strValueDataField2 = ohlcsSrc.HighValues.DataField;
                strValueDataField3 = ohlcsSrc.LowValues.DataField;
                strValueDataField4 = ohlcsSrc.CloseValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)ohlcsSrc).CategoryNames.DataSource;
                    objValueDataSource1 = ohlcsSrc.OpenValues.DataSource;
                    objValueDataSource2 = ohlcsSrc.HighValues.DataSource;
                    objValueDataSource3 = ohlcsSrc.LowValues.DataSource;
                    objValueDataSource4 = ohlcsSrc.CloseValues.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)ohlcsSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = ohlcsSrc.OpenValues;
                    if (objValueDataSource2 == null)
                        dcValueValues2 = ohlcsSrc.HighValues;
                    if (objValueDataSource3 == null)
                        dcValueValues3 = ohlcsSrc.LowValues;
                    if (objValueDataSource4 == null)
                        dcValueValues4 = ohlcsSrc.CloseValues;

                }
            }
            else if (src is CandlestickSeries)
            {
                // Uses the same slot order as OpenHighLowCloseSeries, so copying between these two
                // types maps each property onto its namesake.
                CandlestickSeries cssrc = (CandlestickSeries)src;
                strCategoryDataField = ((YSeries)cssrc).CategoryNames.DataField;
                strValueDataField1 = cssrc.OpenValues.DataField;
                strValueDataField2 = cssrc.HighValues.DataField;
                strValueDataField3 = cssrc.LowValues.DataField;
                strValueDataField4 = cssrc.CloseValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)cssrc).CategoryNames.DataSource;
                    objValueDataSource1 = cssrc.OpenValues.DataSource;
                    objValueDataSource2 = cssrc.HighValues.DataSource;
                    objValueDataSource3 = cssrc.LowValues.DataSource;
                    objValueDataSource4 = cssrc.CloseValues.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)cssrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = cssrc.OpenValues;
                    if (objValueDataSource2 == null)
                        dcValueValues2 = cssrc.HighValues;
                    if (objValueDataSource3 == null)
                        dcValueValues3 = cssrc.LowValues;
                    if (objValueDataSource4 == null)
                        dcValueValues4 = cssrc.CloseValues;

                }
            }
            else if (src is AreaSeries)
            {
                // Single-value layout: category names in the category slot, Values in slot 1.
                AreaSeries asSrc = (AreaSeries)src;
                strCategoryDataField = ((YSeries)asSrc).CategoryNames.DataField;
                strValueDataField1 = asSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)asSrc).CategoryNames.DataSource;
                    objValueDataSource1 = asSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)asSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = asSrc.Values;

                }
            }
            else if (src is HighLowAreaSeries)
            {
                // Same two-slot layout as HighLowBarSeries, High then Low, so the two types map
                // onto each other property by property.
                HighLowAreaSeries halisrc = (HighLowAreaSeries)src;
                strCategoryDataField = ((YSeries)halisrc).CategoryNames.DataField;
                strValueDataField1 = halisrc.HighValues.DataField;
                strValueDataField2 = halisrc.LowValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((YSeries)halisrc).CategoryNames.DataSource;
                    objValueDataSource1 = halisrc.HighValues.DataSource;
                    objValueDataSource2 = halisrc.LowValues.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((YSeries)halisrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = halisrc.HighValues;
                    if (objValueDataSource2 == null)
                        dcValueValues2 = halisrc.LowValues;

                }
            }
            else if (src is XYLineSeries)
            {
                // XValues fills the category field and source slots, but its doubles go into
                // dcValueValues1 and the Y doubles into dcValueValues2. scCategoryValues stays
                // null for this source. The X-based destinations read the same positions back.
                XYLineSeries xylSrc = (XYLineSeries)src;
                strCategoryDataField = xylSrc.XValues.DataField;
                strValueDataField1 = xylSrc.YValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = xylSrc.XValues.DataSource;
                    objValueDataSource1 = xylSrc.YValues.DataSource;
                    // Whether the X doubles are kept depends on the category-slot source, which
                    // for this branch is XValues.DataSource.
                    if (objCategoryDataSource == null)
                        dcValueValues1 = xylSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = xylSrc.YValues;

                }
            }
            else if (src is XYPointSeries)
            {
                // Same layout as XYLineSeries: X in the category slot with doubles in slot 1, Y in
                // value slot 1 with doubles in slot 2.
                XYPointSeries ptsSrc = (XYPointSeries)src;
                strCategoryDataField = ptsSrc.XValues.DataField;
                strValueDataField1 = ptsSrc.YValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ptsSrc.XValues.DataSource;
                    objValueDataSource1 = ptsSrc.YValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = ptsSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = ptsSrc.YValues;

                }
            }
            else if (src is XYBubbleSeries)
            {
                // Size adds a second value field slot, and its doubles take the third double slot
                // because X occupies the first.
                XYBubbleSeries xybSrc = (XYBubbleSeries)src;
                strCategoryDataField = xybSrc.XValues.DataField;
                strValueDataField1 = xybSrc.YValues.DataField;
                strValueDataField2 = xybSrc.SizeValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = xybSrc.XValues.DataSource;
                    objValueDataSource1 = xybSrc.YValues.DataSource;
                    objValueDataSource2 = xybSrc.SizeValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = xybSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = xybSrc.YValues;
                    if (objValueDataSource2 == null)
                        dcValueValues3 = xybSrc.SizeValues;

                }
            }
            else if (src is XYZLineSeries)
            {
                // X, Y and Z fill the category slot and value slots 1 and 2, with doubles in slots
                // 1, 2 and 3. XYZPointSeries and XYBubbleSeries use the same positions, so Z and
                // Size correspond when copying between them.
                XYZLineSeries xyzsrc = (XYZLineSeries)src;
                strCategoryDataField = xyzsrc.XValues.DataField;
                strValueDataField1 = xyzsrc.YValues.DataField;
                strValueDataField2 = xyzsrc.ZValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = xyzsrc.XValues.DataSource;
                    objValueDataSource1 = xyzsrc.YValues.DataSource;
                    objValueDataSource2 = xyzsrc.ZValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = xyzsrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = xyzsrc.YValues;
                    if (objValueDataSource2 == null)
                        dcValueValues3 = xyzsrc.ZValues;

                }
            }
            else if (src is XYZPointSeries)
            {
                // Identical layout to XYZLineSeries.
                XYZPointSeries xyzsrc = (XYZPointSeries)src;
                strCategoryDataField = xyzsrc.XValues.DataField;
                strValueDataField1 = xyzsrc.YValues.DataField;
                strValueDataField2 = xyzsrc.ZValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = xyzsrc.XValues.DataSource;
                    objValueDataSource1 = xyzsrc.YValues.DataSource;
                    objValueDataSource2 = xyzsrc.ZValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = xyzsrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = xyzsrc.YValues;
                    if (objValueDataSource2 == null)
                        dcValueValues3 = xyzsrc.ZValues;

                }
            }
            else if (src is XYZSurfaceSeries)
            {
                // The surface's Values list is spread positionally: index 0 goes to the category
                // slot and indexes 1 to 4 to value slots 1 to 4, with doubles in slots 1 to 5. The
                // nested count checks stop at the first missing index. For example, with three
                // collections, only the category slot and value slots 1 and 2 are filled.
                XYZSurfaceSeries xyzsSrc = (XYZSurfaceSeries)src;
                // An empty Values list leaves every slot null.
                if (xyzsSrc.Values.Count > 0)
                {
                    strCategoryDataField = xyzsSrc.Values[0].DataField;
                    if (!useselect)
                    {
                        objCategoryDataSource = xyzsSrc.Values[0].DataSource;
                        if (objCategoryDataSource == null)
                            dcValueValues1 = xyzsSrc.Values[0];
                    }
                    if (xyzsSrc.Values.Count > 1)
                    {
                        strValueDataField1 = xyzsSrc.Values[1].DataField;
                        if (!useselect)
                        {
                            objValueDataSource1 = xyzsSrc.Values[1].DataSource;
                            if (objValueDataSource1 == null)
                                dcValueValues2 = xyzsSrc.Values[1];
                        }
                        if (xyzsSrc.Values.Count > 2)
                        {
                            strValueDataField2 = xyzsSrc.Values[2].DataField;
                            if (!useselect)
                            {
                                objValueDataSource2 = xyzsSrc.Values[2].DataSource;
                                if (objValueDataSource2 == null)
                                    dcValueValues3 = xyzsSrc.Values[2];
                            }
                            if (xyzsSrc.Values.Count > 3)
                            {
                                strValueDataField3 = xyzsSrc.Values[3].DataField;
                                if (!useselect)
                                {
                                    objValueDataSource3 = xyzsSrc.Values[3].DataSource;
                                    if (objValueDataSource3 == null)
                                        dcValueValues4 = xyzsSrc.Values[3];
                                }
                                // Index 4 is the last one gathered. Further collections are not
                                // carried by the slots, although a surface destination copies
                                // every collection itself.
                                if (xyzsSrc.Values.Count > 4)
                                {
                                    strValueDataField4 = xyzsSrc.Values[4].DataField;
                                    if (!useselect)
                                    {
                                        objValueDataSource4 = xyzsSrc.Values[4].DataSource;
                                        if (objValueDataSource4 == null)
                                            dcValueValues5 = xyzsSrc.Values[4];

                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (src is PieSeries)
            {
                // PieSeries exposes CategoryNames directly with no cast, and uses the single-value
                // layout: names in the category slot, Values in slot 1.
                PieSeries pieSrc = (PieSeries)src;
                strCategoryDataField = pieSrc.CategoryNames.DataField;
                strValueDataField1 = pieSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = pieSrc.CategoryNames.DataSource;
                    objValueDataSource1 = pieSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = pieSrc.CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = pieSrc.Values;

                }
            }
            else if (src is PolarLineSeries )
            {
                // Polar series use the X-based layout: XValues in the category field and source
                // slots with doubles in dcValueValues1, YValues in value slot 1 with doubles in
                // dcValueValues2.
                PolarLineSeries pLSeriesSrc = (PolarLineSeries)src;
                strCategoryDataField = pLSeriesSrc.XValues.DataField;
                strValueDataField1 = pLSeriesSrc.YValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = pLSeriesSrc.XValues.DataSource;
                    objValueDataSource1 = pLSeriesSrc.YValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = pLSeriesSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = pLSeriesSrc.YValues;

                }

            }
            else if (src is PolarPointSeries)
            {
                // Same X-based layout as PolarLineSeries.
                PolarPointSeries pPSeriesSrc = (PolarPointSeries)src;
                strCategoryDataField = pPSeriesSrc.XValues.DataField;
                strValueDataField1 = pPSeriesSrc.YValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = pPSeriesSrc.XValues.DataSource;
                    objValueDataSource1 = pPSeriesSrc.YValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = pPSeriesSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = pPSeriesSrc.YValues;

                }

            }
            else if (src is PolarAreaSeries )
            {
                // Same X-based layout as PolarLineSeries.
                PolarAreaSeries pASeriesSrc = (PolarAreaSeries)src;
                strCategoryDataField = pASeriesSrc.XValues.DataField;
                strValueDataField1 = pASeriesSrc.YValues.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = pASeriesSrc.XValues.DataSource;
                    objValueDataSource1 = pASeriesSrc.YValues.DataSource;
                    if (objCategoryDataSource == null)
                        dcValueValues1 = pASeriesSrc.XValues;
                    if (objValueDataSource1 == null)
                        dcValueValues2 = pASeriesSrc.YValues;

                }

            }
            else if (src is RadarLineSeries)
            {
                // Radar series reach CategoryNames through the RadarSeries cast and use the
                // single-value category layout, so they map onto line, bar, area and pie
                // destinations slot for slot.
                RadarLineSeries rLSeriesSrc = (RadarLineSeries)src;
                strCategoryDataField = ((RadarSeries)rLSeriesSrc).CategoryNames.DataField;
                strValueDataField1 = rLSeriesSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((RadarSeries)rLSeriesSrc).CategoryNames.DataSource;
                    objValueDataSource1 = rLSeriesSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((RadarSeries)rLSeriesSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = rLSeriesSrc.Values;

                }

            }
            else if (src is RadarPointSeries)
            {
                // Same layout as RadarLineSeries.
                RadarPointSeries rPSeriesSrc = (RadarPointSeries)src;
                strCategoryDataField = ((RadarSeries)rPSeriesSrc).CategoryNames.DataField;
                strValueDataField1 = rPSeriesSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((RadarSeries)rPSeriesSrc).CategoryNames.DataSource;
                    objValueDataSource1 = rPSeriesSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((RadarSeries)rPSeriesSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = rPSeriesSrc.Values;

                }

            }
            else if (src is RadarAreaSeries)
            {
                // Same layout as RadarLineSeries.
                RadarAreaSeries rASeriesSrc = (RadarAreaSeries)src;
                strCategoryDataField = ((RadarSeries)rASeriesSrc).CategoryNames.DataField;
                strValueDataField1 = rASeriesSrc.Values.DataField;
                if (!useselect)
                {
                    objCategoryDataSource = ((RadarSeries)rASeriesSrc).CategoryNames.DataSource;
                    objValueDataSource1 = rASeriesSrc.Values.DataSource;
                    if (objCategoryDataSource == null)
                        scCategoryValues = ((RadarSeries)rASeriesSrc).CategoryNames;
                    if (objValueDataSource1 == null)
                        dcValueValues1 = rASeriesSrc.Values;
                }

            }
            

            // Writing phase, again matched first by type. DataField is assigned even when the slot
            // is null, so a property the source had no counterpart for ends up with a cleared
            // field.
            if (dest is LineSeries)
            {
                LineSeries lsDest = (LineSeries)dest;
                ((YSeries)lsDest).CategoryNames.DataField = strCategoryDataField;
                lsDest.Values.DataField = strValueDataField1;
                // With useselect false, DataSource is assigned unconditionally, null included,
                // replacing any binding the destination had.
                if (!useselect)
                {
                    ((YSeries)lsDest).CategoryNames.DataSource = objCategoryDataSource;
                    lsDest.Values.DataSource = objValueDataSource1;
                    // The test reads the source's DataSource, which was just written to the
                    // destination too. Literal data is therefore copied exactly when the
                    // destination ends up unbound.
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)lsDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, lsDest.Values);

                }

            }
            else if (dest is PointSeries)
            {
                // Same single-value writing as LineSeries: category slot to CategoryNames, slot 1
                // to Values.
                PointSeries psDest = (PointSeries)dest;
                ((YSeries)psDest).CategoryNames.DataField = strCategoryDataField;
                psDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((YSeries)psDest).CategoryNames.DataSource = objCategoryDataSource;
                    psDest.Values.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)psDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, psDest.Values);

                }
            }
            else if (dest is BarSeries)
            {
                // Same single-value writing as LineSeries.
                BarSeries bsDest = (BarSeries)dest;
                ((YSeries)bsDest).CategoryNames.DataField = strCategoryDataField;
                bsDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((YSeries)bsDest).CategoryNames.DataSource = objCategoryDataSource;
                    bsDest.Values.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)bsDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, bsDest.Values);

                }

            }
            else if (dest is HighLowBarSeries)
            {
                // Reads value slots 1 and 2. From a LineSeries source, slot 2 is null, so
                // LowValues.DataField is set to null.
                HighLowBarSeries hlsDest = (HighLowBarSeries)dest;
                ((YSeries)hlsDest).CategoryNames.DataField = strCategoryDataField;
                hlsDest.HighValues.DataField = strValueDataField1;
                hlsDest.LowValues.DataField = strValueDataField2;
                if (!useselect)
                {
                    ((YSeries)hlsDest).CategoryNames.DataSource = objCategoryDataSource;
                    hlsDest.HighValues.DataSource = objValueDataSource1;
                    hlsDest.LowValues.DataSource = objValueDataSource2;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)hlsDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, hlsDest.HighValues);
                    // dcValueValues2 is non-null only when the source filled a second double slot
                    // with no DataSource bound for it.
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues2, hlsDest.LowValues);

                }
            }
            else if (dest is HighLowCloseSeries)
            {
                // Writes three value slots into High, Low and Close. Whatever the source placed at
                // those positions lands there, regardless of its original meaning.
                HighLowCloseSeries hcsDest = (HighLowCloseSeries)dest;
                ((YSeries)hcsDest).CategoryNames.DataField = strCategoryDataField;
                hcsDest.HighValues.DataField = strValueDataField1;
                hcsDest.LowValues.DataField = strValueDataField2;
                hcsDest.CloseValues.DataField = strValueDataField3;
                if (!useselect)
                {
                    ((YSeries)hcsDest).CategoryNames.DataSource = objCategoryDataSource;
                    hcsDest.HighValues.DataSource = objValueDataSource1;
                    hcsDest.LowValues.DataSource = objValueDataSource2;
                    hcsDest.CloseValues.DataSource = objValueDataSource3;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)hcsDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, hcsDest.HighValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues2, hcsDest.LowValues);
                    if (objValueDataSource3 == null)
                        this.CopyDoubles(dcValueValues3, hcsDest.CloseValues);

                }
            }
            else if (dest is OpenHighLowCloseSeries)
            {
                // Four value slots map in order onto Open, High, Low and Close. A source with
                // fewer slots leaves the trailing properties with null fields and, when useselect
                // is off, null sources.
                OpenHighLowCloseSeries ohlcsDest = (OpenHighLowCloseSeries)dest;
                ((YSeries)ohlcsDest).CategoryNames.DataField = strCategoryDataField;
                ohlcsDest.OpenValues.DataField = strValueDataField1;
                ohlcsDest.HighValues.DataField = strValueDataField2;
                ohlcsDest.LowValues.DataField = strValueDataField3;
                ohlcsDest.CloseValues.DataField = strValueDataField4;
                if (!useselect)
                {
                    ((YSeries)ohlcsDest).CategoryNames.DataSource = objCategoryDataSource;
                    ohlcsDest.OpenValues.DataSource = objValueDataSource1;
                    ohlcsDest.HighValues.DataSource = objValueDataSource2;
                    ohlcsDest.LowValues.DataSource = objValueDataSource3;
                    ohlcsDest.CloseValues.DataSource = objValueDataSource4;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)ohlcsDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, ohlcsDest.OpenValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues2, ohlcsDest.HighValues);
                    if (objValueDataSource3 == null)
                        this.CopyDoubles(dcValueValues3, ohlcsDest.LowValues);
                    if (objValueDataSource4 == null)
                        this.CopyDoubles(dcValueValues4, ohlcsDest.CloseValues);

                }
            }
            else if (dest is CandlestickSeries)
            {
                // Same four-slot order as OpenHighLowCloseSeries.
                CandlestickSeries cssDest = (CandlestickSeries)dest;
                ((YSeries)cssDest).CategoryNames.DataField = strCategoryDataField;
                cssDest.OpenValues.DataField = strValueDataField1;
                cssDest.HighValues.DataField = strValueDataField2;
                cssDest.LowValues.DataField = strValueDataField3;
                cssDest.CloseValues.DataField = strValueDataField4;
                if (!useselect)
                {
                    ((YSeries)cssDest).CategoryNames.DataSource = objCategoryDataSource;
                    cssDest.OpenValues.DataSource = objValueDataSource1;
                    cssDest.HighValues.DataSource = objValueDataSource2;
                    cssDest.LowValues.DataSource = objValueDataSource3;
                    cssDest.CloseValues.DataSource = objValueDataSource4;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)cssDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, cssDest.OpenValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues2, cssDest.HighValues);
                    if (objValueDataSource3 == null)
                        this.CopyDoubles(dcValueValues3, cssDest.LowValues);
                    if (objValueDataSource4 == null)
                        this.CopyDoubles(dcValueValues4, cssDest.CloseValues);

                }
            }
            else if (dest is AreaSeries)
            {
                // Single-value writing: category slot to CategoryNames, slot 1 to Values.
                AreaSeries asDest = (AreaSeries)dest;
                ((YSeries)asDest).CategoryNames.DataField = strCategoryDataField;
                asDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((YSeries)asDest).CategoryNames.DataSource = objCategoryDataSource;
                    asDest.Values.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)asDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, asDest.Values);

                }

            }
            else if (dest is HighLowAreaSeries)
            {
                // Two-slot writing, High from slot 1 and Low from slot 2, as for HighLowBarSeries.
                HighLowAreaSeries halisDest = (HighLowAreaSeries)dest;
                ((YSeries)halisDest).CategoryNames.DataField = strCategoryDataField;
                halisDest.HighValues.DataField = strValueDataField1;
                halisDest.LowValues.DataField = strValueDataField2;
                if (!useselect)
                {
                    ((YSeries)halisDest).CategoryNames.DataSource = objCategoryDataSource;
                    halisDest.HighValues.DataSource = objValueDataSource1;
                    halisDest.LowValues.DataSource = objValueDataSource2;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((YSeries)halisDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, halisDest.HighValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues2, halisDest.LowValues);

                }
            }
            else if (dest is XYLineSeries)
            {
                // XValues receives the category field and source. When that source is null, its
                // doubles come from dcValueValues1, matching where the X-based gathering branches
                // stored them.
                XYLineSeries xylDest = (XYLineSeries)dest;
                xylDest.XValues.DataField = strCategoryDataField;
                xylDest.YValues.DataField = strValueDataField1;
                if (!useselect)
                {
                    xylDest.XValues.DataSource = objCategoryDataSource;
                    xylDest.YValues.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, xylDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, xylDest.YValues);

                }
            }
            else if (dest is XYPointSeries)
            {
                // Same X-based writing as XYLineSeries.
                XYPointSeries ptsDest = (XYPointSeries)dest;
                ptsDest.XValues.DataField = strCategoryDataField;
                ptsDest.YValues.DataField = strValueDataField1;
                if (!useselect)
                {
                    ptsDest.XValues.DataSource = objCategoryDataSource;
                    ptsDest.YValues.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, ptsDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, ptsDest.YValues);

                }
            }
            else if (dest is XYBubbleSeries)
            {
                // Size reads value field slot 2 but double slot 3, mirroring the offset used when
                // gathering an XYBubbleSeries.
                XYBubbleSeries xybDest = (XYBubbleSeries)dest;
                xybDest.XValues.DataField = strCategoryDataField;
                xybDest.YValues.DataField = strValueDataField1;
                xybDest.SizeValues.DataField = strValueDataField2;
                if (!useselect)
                {
                    xybDest.XValues.DataSource = objCategoryDataSource;
                    xybDest.YValues.DataSource = objValueDataSource1;
                    xybDest.SizeValues.DataSource = objValueDataSource2;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, xybDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, xybDest.YValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues3, xybDest.SizeValues);

                }
            }
            else if (dest is XYZLineSeries)
            {
                // X, Y and Z take the category slot and value slots 1 and 2, with doubles from
                // slots 1, 2 and 3.
                XYZLineSeries xyzDest = (XYZLineSeries)dest;
                xyzDest.XValues.DataField = strCategoryDataField;
                xyzDest.YValues.DataField = strValueDataField1;
                xyzDest.ZValues.DataField = strValueDataField2;
                if (!useselect)
                {
                    xyzDest.XValues.DataSource = objCategoryDataSource;
                    xyzDest.YValues.DataSource = objValueDataSource1;
                    xyzDest.ZValues.DataSource = objValueDataSource2;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, xyzDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, xyzDest.YValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues3, xyzDest.ZValues);

                }
            }
            else if (dest is XYZPointSeries)
            {
                // Same positions as XYZLineSeries.
                XYZPointSeries xyzDest = (XYZPointSeries)dest;
                xyzDest.XValues.DataField = strCategoryDataField;
                xyzDest.YValues.DataField = strValueDataField1;
                xyzDest.ZValues.DataField = strValueDataField2;
                if (!useselect)
                {
                    xyzDest.XValues.DataSource = objCategoryDataSource;
                    xyzDest.YValues.DataSource = objValueDataSource1;
                    xyzDest.ZValues.DataSource = objValueDataSource2;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, xyzDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, xyzDest.YValues);
                    if (objValueDataSource2 == null)
                        this.CopyDoubles(dcValueValues3, xyzDest.ZValues);

                }
            }
            else if (dest is XYZSurfaceSeries)
            {
                // Surface destinations ignore the gathered slots. They rebuild Values from the
                // source's own collections, only when useselect is off and the source is a surface.
                XYZSurfaceSeries xyzsDest = (XYZSurfaceSeries)dest;
                if (!useselect && src is XYZSurfaceSeries)
                {
                    // Clearing first makes the destination end up with exactly the source's number
                    // of collections. Each source collection is handed to a new DoubleCollection's
                    // constructor rather than added itself, so the destination holds its own
                    // collection objects.
                    xyzsDest.Values.Clear();
                    // The source is known to be an XYZSurfaceSeries here.
                    foreach (DoubleCollection i in ((XYZSurfaceSeries)src).Values)
                        xyzsDest.Values.Add(new DoubleCollection(i));

                }
            }
            else if (dest is PieSeries)
            {
                // Writes CategoryNames and Values directly, without a cast, using the category
                // slot and value slot 1.
                PieSeries pieDest = (PieSeries)dest;
                pieDest.CategoryNames.DataField = strCategoryDataField;
                pieDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    pieDest.CategoryNames.DataSource = objCategoryDataSource;
                    pieDest.Values.DataSource = objValueDataSource1;
                    // Any string collection captured from a category-based source is passed here.
                    // For X-based sources, scCategoryValues stays null.
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, pieDest.CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, pieDest.Values);

                }

            }
            else if (dest is PolarLineSeries)
            {
                // Polar destinations read the X-based positions: XValues from the category slot
                // with doubles from slot 1, YValues from value slot 1 with doubles from slot 2.
                PolarLineSeries pLSeriesDest = (PolarLineSeries)dest;
                pLSeriesDest.XValues.DataField = strCategoryDataField;
                pLSeriesDest.YValues.DataField = strValueDataField1;
                if (!useselect)
                {
                    pLSeriesDest.XValues.DataSource = objCategoryDataSource;
                    pLSeriesDest.YValues.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, pLSeriesDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, pLSeriesDest.YValues);

                }
            }
            else if (dest is PolarPointSeries)
            {
                // Same X-based writing as PolarLineSeries.
                PolarPointSeries pPSeriesDest = (PolarPointSeries)dest;
                pPSeriesDest.XValues.DataField = strCategoryDataField;
                pPSeriesDest.YValues.DataField = strValueDataField1;
                if (!useselect)
                {
                    pPSeriesDest.XValues.DataSource = objCategoryDataSource;
                    pPSeriesDest.YValues.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, pPSeriesDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, pPSeriesDest.YValues);

                }
            }
            else if (dest is PolarAreaSeries)
            {
                // Same X-based writing as PolarLineSeries.
                PolarAreaSeries pASeriesDest = (PolarAreaSeries)dest;
                pASeriesDest.XValues.DataField = strCategoryDataField;
                pASeriesDest.YValues.DataField = strValueDataField1;
                if (!useselect)
                {
                    pASeriesDest.XValues.DataSource = objCategoryDataSource;
                    pASeriesDest.YValues.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyDoubles(dcValueValues1, pASeriesDest.XValues);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues2, pASeriesDest.YValues);

                }
            }
            else if (dest is RadarLineSeries)
            {
                // CategoryNames is written through the RadarSeries cast, matching how radar
                // sources are read. Values takes slot 1.
                RadarLineSeries rLSeriesDest = (RadarLineSeries)dest;
                ((RadarSeries)rLSeriesDest).CategoryNames.DataField = strCategoryDataField;
                rLSeriesDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((RadarSeries)rLSeriesDest).CategoryNames.DataSource = objCategoryDataSource;
                    rLSeriesDest.Values.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((RadarSeries)rLSeriesDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, rLSeriesDest.Values);

                }

            }
            else if (dest is RadarPointSeries)
            {
                // Same writing as RadarLineSeries.
                RadarPointSeries rPSeriesDest = (RadarPointSeries)dest;
                ((RadarSeries)rPSeriesDest).CategoryNames.DataField = strCategoryDataField;
                rPSeriesDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((RadarSeries)rPSeriesDest).CategoryNames.DataSource = objCategoryDataSource;
                    rPSeriesDest.Values.DataSource = objValueDataSource1;
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((RadarSeries)rPSeriesDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, rPSeriesDest.Values);

                }

            }
            else if (dest is RadarAreaSeries)
            {
                // Same writing as RadarLineSeries. This is the last branch, so any other
                // destination type leaves the method without changes.
                RadarAreaSeries rASeriesDest = (RadarAreaSeries)dest;
                ((RadarSeries)rASeriesDest).CategoryNames.DataField = strCategoryDataField;
                rASeriesDest.Values.DataField = strValueDataField1;
                if (!useselect)
                {
                    ((RadarSeries)rASeriesDest).CategoryNames.DataSource = objCategoryDataSource;
                    rASeriesDest.Values.DataSource = objValueDataSource1; 
                    if (objCategoryDataSource == null)
                        this.CopyStrings(scCategoryValues, ((RadarSeries)rASeriesDest).CategoryNames);
                    if (objValueDataSource1 == null)
                        this.CopyDoubles(dcValueValues1, rASeriesDest.Values);

                }

            }
            
            
        }


    }
}
