/*
 * A MemoryStream subclass whose reads, writes, seeks and length are served from a list of
 * 65536-byte blocks instead of the base class's buffer. A stream position p lives in block p /
 * BlockSize at offset p % BlockSize. The length field marks the logical end, and the position may
 * lie beyond it. Blocks are only ever added, never released, so capacity grows with writes or
 * SetLength and stays when the stream shrinks.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// A memory stream that keeps its bytes in fixed-size blocks instead of one growing array, so
    /// a large workbook stream never needs one large contiguous buffer. GetBuffer is not available;
    /// use WriteTo or ToArray.
    /// </summary>
    internal class BiffMemoryStream : MemoryStream
    {
        internal const int BlockSize = 0x10000;

        internal List<byte[]> blocks = new List<byte[]>();
        /// <summary>
        /// The logical length. Bytes in the blocks past it are kept zero, so the gap left by
        /// seeking past the end and then writing reads as zeros.
        /// </summary>
        internal long length;
        private long position;

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return length; }
        }

        public override long Position
        {
            get { return position; }
            set
            {
                // The position may be set beyond Length; Read then returns 0, and the next Write
                // extends the stream up to it.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                position = value;
            }
        }

        public override int Capacity
        {
            get { return blocks.Count * BlockSize; }
            set { EnsureCapacity(value); }
        }

        public override byte[] GetBuffer()
        {
            throw new UnauthorizedAccessException();
        }

        private void EnsureCapacity(long size)
        {
            // Example: a size of 70000 needs two blocks (131072 bytes), and a size of 0 adds none.
            while ((long)blocks.Count * BlockSize < size)
                blocks.Add(new byte[BlockSize]);
        }

        public override void SetLength(long value)
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value");
            EnsureCapacity(value);
            // Example: shrinking from 70000 to 60000 clears 5536 bytes at the end of block 0, then
            // 4464 at the start of block 1.
            if (value < length)
            {
                // Bytes past the new end are cleared, so growing again reads zeros.
                for (long p = value; p < length; )
                {
                    int offset = (int)(p % BlockSize);
                    int count = (int)Math.Min(BlockSize - offset, length - p);
                    Array.Clear(blocks[(int)(p / BlockSize)], offset, count);
                    p += count;
                }
            }
            length = value;
            if (position > length)
                position = length;
        }

        public override long Seek(long offset, SeekOrigin loc)
        {
            // A negative target throws IOException, while the Position setter throws
            // ArgumentOutOfRangeException; a target past the end is allowed.
            long target = loc == SeekOrigin.Begin ? offset : loc == SeekOrigin.Current ? position + offset : length + offset;
            if (target < 0)
                throw new IOException();
            position = target;
            return position;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = 0;
            while (count > 0 && position < length)
            {
                int blockOffset = (int)(position % BlockSize);
                // Each pass copies up to the end of the current block, the end of the request or
                // the logical end, whichever comes first. A read near the end therefore returns
                // fewer bytes than asked, and a read at the end returns 0.
                int n = (int)Math.Min(Math.Min(count, BlockSize - blockOffset), length - position);
                Buffer.BlockCopy(blocks[(int)(position / BlockSize)], blockOffset, buffer, offset, n);
                position += n;
                offset += n;
                count -= n;
                read += n;
            }
            return read;
        }

        public override int ReadByte()
        {
            if (position >= length)
                return -1;
            byte b = blocks[(int)(position / BlockSize)][(int)(position % BlockSize)];
            position++;
            return b;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Example: writing 100000 bytes at position 60000 ensures 160000 bytes (three blocks).
            // It then copies 5536 bytes into block 0, 65536 into block 1 and 28928 into block 2.
            EnsureCapacity(position + count);
            while (count > 0)
            {
                int blockOffset = (int)(position % BlockSize);
                int n = Math.Min(count, BlockSize - blockOffset);
                Buffer.BlockCopy(buffer, offset, blocks[(int)(position / BlockSize)], blockOffset, n);
                position += n;
                offset += n;
                count -= n;
            }
            if (position > length)
                length = position;
        }

        public override void WriteByte(byte value)
        {
            EnsureCapacity(position + 1);
            blocks[(int)(position / BlockSize)][(int)(position % BlockSize)] = value;
            position++;
            if (position > length)
                length = position;
        }

        public override void WriteTo(Stream stream)
        {
            // Only the first length bytes go out, so the last block is written only in part.
            for (long p = 0; p < length; p += BlockSize)
                stream.Write(blocks[(int)(p / BlockSize)], 0, (int)Math.Min(BlockSize, length - p));
        }

        public override byte[] ToArray()
        {
            byte[] result = new byte[length];
            for (long p = 0; p < length; p += BlockSize)
                Buffer.BlockCopy(blocks[(int)(p / BlockSize)], 0, result, (int)p, (int)Math.Min(BlockSize, length - p));
            return result;
        }
    }
}
