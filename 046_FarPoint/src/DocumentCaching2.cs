using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

/// <summary>
/// The document cache of a workbook opened by the grid: besides the raw parts, the drawings read
/// from each sheet with their raw streams and part addresses, keyed by sheet index, so a save can
/// write them back.
/// </summary>
internal class DocumentCaching2 : DocumentCaching
{
    internal Dictionary<short, CT_Drawing1> cacheDrawingUriList;
    internal Dictionary<short, Stream> cacheRawData;
    internal Dictionary<short, Uri> cacheDrawingChartModelUriList;
}
