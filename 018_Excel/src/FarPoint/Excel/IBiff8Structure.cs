using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 record, or a structure inside one, that reads and writes its own bytes.
    /// </summary>
    [CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface IBiff8Structure
    {
        /// <summary>Reads the structure from the reader's position.</summary>
        void Read(BinaryReader reader);

        /// <summary>Writes the structure at the writer's position.</summary>
        void Write(BinaryWriter writer);

        /// <summary>The record type; BiffRec.NOTAVAILABLE for sub-structures.</summary>
        BiffRec Type { get; }

        /// <summary>The length in bytes of what Write produces.</summary>
        int Size { get; }
    }
}
