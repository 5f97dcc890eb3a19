using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Reads and writes a structure straight from and to a byte buffer, without a stream.
    /// </summary>
    [CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface IBiff8StructureOptimizedSupport
    {
        /// <summary>Reads the structure from data at index; returns the index just past it.</summary>
        int Read(byte[] data, int index);

        /// <summary>Writes the structure into data at index; returns the index just past it.</summary>
        int Write(byte[] data, int index);
    }
}
