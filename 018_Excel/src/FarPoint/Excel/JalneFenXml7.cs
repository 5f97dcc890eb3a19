using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;

using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenXml7 interface provide methods for access and change the OfficeArt shape for XML file.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface JalneFenXml7 : FarPoint.Excel.JalneFenXml6
    {
        // set shape
        bool ExcelSetShape(short sheet, CT_OfficeStyleSheet themes, object drawingAnchor,
            List<Blip> blips, Hashtable blipTable);
    }
}
