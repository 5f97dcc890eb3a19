/*
 * An IBiff8Structure that also reports its OfficeArtRecordType.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IOfficeDrawingStructure : IBiff8Structure
    {
        OfficeArtRecordType OfficeDrawingType { get ;}
    }
}
