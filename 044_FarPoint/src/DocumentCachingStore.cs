/*
 * Subclass of DocumentCaching that adds three public lookup tables keyed by a short index, for
 * drawings, streams and URIs; the constructor initializes none of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Spreadsheet.Win;
using EC = FarPoint.Excel.EntityClassLibrary;

class DocumentCachingStore : DocumentCaching
{
    public Dictionary<short, EC.DrawingML.CT_Drawing1> DrawingsByIndex;
    public Dictionary<short, Stream> StreamsByIndex;
    public Dictionary<short, Uri> UrisByIndex;

    public DocumentCachingStore()
    {
    }
}
