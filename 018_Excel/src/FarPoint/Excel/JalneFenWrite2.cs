/*
 * Adds one export call that fills caller-supplied lists with a sheet's absolute, one-cell and
 * two-cell anchors, its image blips and its charts.
 */
using System;
using System.Collections.Generic;

using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenWrite2 : JalneFenWrite
    {
        void ExcelGetShapesAndCharts(short sheetIndex, List<CT_AbsoluteAnchor> absoluteAnchorList, List<CT_OneCellAnchor> oneCellAnchorList,
           List<CT_TwoCellAnchor> twoCellAnchorList, List<Blip> blips, List<BlipChart> chartList);
    }
}
