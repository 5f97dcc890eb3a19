using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// The block memory stream of the optimized export: one sheet's stream can be appended to
    /// another by copying its blocks, without going through a single large buffer.
    /// </summary>
    internal class OptimizedMemoryStream : BiffMemoryStream
    {
        /// <summary>
        /// Appends all of other at the end of this stream and leaves the position at the end.
        /// </summary>
        internal void AppendStream(OptimizedMemoryStream other)
        {
            Position = Length;
            if (Length % BlockSize == 0)
            {
                // Block-aligned: the other stream's blocks are copied whole.
                int count = (int)((other.Length + BlockSize - 1) / BlockSize);
                for (int i = 0; i < count; i++)
                    blocks.Insert((int)(Length / BlockSize) + i, (byte[])other.blocks[i].Clone());
                length += other.Length;
                Position = Length;
            }
            else
            {
                other.WriteTo(this);
            }
        }
    }
}
