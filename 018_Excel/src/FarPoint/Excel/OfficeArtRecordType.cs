/*
 * Record type codes for OfficeArt drawing records, stored as ushort. Unknown is 0, the containers
 * run from 0xF000 to 0xF005, the atoms and blips follow, and the other records start at 0xF118.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum OfficeArtRecordType : ushort
    {
        Unknown = 0x0000,
        DrawingGroupContainer = 0xF000,
        BlipStoreEntryContainer = 0xF001,
        DrawingContainer = 0xF002,
        ShapeGroupContainer = 0xF003,
        ShapeContainer =  0xF004,
        SolverContainer =  0xF005,
        DrawingGroup =   0xF006,
        BlipStoreEntry =  0xF007,
        Drawing =   0xF008,
        ShapeGroup =  0xF009,
        Shape =  0xF00A,
        ShapeProperties =  0xF00B,
        ClientTextbox =   0xF00D,
        ChildAnchor =   0xF00F,
        ClientAnchor =   0xF010,
        ClientData =   0xF011,
        ConnectorRule =   0xF012,
        ArcRule =   0xF014,
        CalloutRule =   0xF017,
        /// <summary>
        /// The blip codes equal the MSOBLIPTYPE values plus 0xF018: EMF 2 gives 0xF01A, DIB 7 gives
        /// 0xF01F, and TIFF 17 and CMYK JPEG 18 give 0xF029 and 0xF02A.
        /// </summary>
        BlipEMF =   0xF01A,
        BlipWMF =   0xF01B,
        BlipPICT =   0xF01C,
        BlipJPEG =   0xF01D,
        BlipPNG =   0xF01E,
        BlipDIB =   0xF01F,
        BlipTIFF =   0xF029,
        BlipCMYKJPEG =   0xF02A,
        RegroupItem =   0xF118,
        ColorMru =   0xF11A,
        DeletedShape =   0xF11D,
        SplitMenuColor =   0xF11E,
        ShapeSecondaryProperties =   0xF121,
        ShapeTertiaryProperties =   0xF122,
    }
}
