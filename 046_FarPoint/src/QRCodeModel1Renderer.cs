using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// QR Code model 1 (the original symbology): finder and timing patterns as model 2, no alignment patterns, format
/// bits XORed with 010100000100101. Its codewords are blocks of 2 x 4 modules read from the bottom right: up the two
/// right strips (the first codeword holds only the mode indicator, four bits, above the unused 2 x 2 corner; every
/// other block of the rightmost strip is an extension pattern), then 4 x 2 blocks up each strip of four columns from
/// right to left (the bottom block of every other one an extension pattern), then up the 2 x 4 blocks left of the
/// timing column. Data blocks follow one another, then their error correction blocks. Versions 1 to 6 (up to 41 x 41
/// modules); from version 7 on the symbol carries version information over part of the data area, a layout this
/// renderer does not draw, so those versions are refused with a parameter error.
/// </summary>
internal class QRCodeModel1Renderer : QRCodeModel2Renderer
{
    private const int MaxVersion = 6;

    // Blocks and error correction codewords per block, per version (1 to 6) and level (L, M, Q, H).
    private static readonly int[,] BlockCount = { { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 2 }, { 1, 2, 2, 2 } };
    private static readonly int[,] EccPerBlock = { { 7, 10, 13, 17 }, { 10, 16, 22, 30 }, { 15, 28, 36, 48 }, { 20, 40, 50, 66 }, { 26, 52, 66, 44 }, { 34, 32, 42, 56 } };

    /// <summary>A codeword block: its kind ('x' the half first codeword, 'v' 2 x 4, 'h' 4 x 2) and bottom right module.</summary>
    private struct Block
    {
        public char Kind;
        public int Right, Bottom;

        public Block(char kind, int right, int bottom)
        {
            Kind = kind;
            Right = right;
            Bottom = bottom;
        }
    }

    private List<Block> codewordBlocks;
    private List<Block> extensionBlocks;

    private protected override int FormatMask => 0x2825;

    protected override bool[,] Encode(byte[] data)
    {
        if (connection)
            throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
        int level = LevelIndex(errorLevel);
        Mode mode = ChooseMode(data, isBinaryValue);
        int ver = version;
        if (ver > MaxVersion)
            throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
        if (ver == -1)
        {
            for (ver = 1; ver <= MaxVersion && SegmentBits(data, mode, ver) > DataBits(ver, level); ver++)
            {
            }
            if (ver > MaxVersion)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }
        else if (SegmentBits(data, mode, ver) > DataBits(ver, level))
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);

        // The first codeword carries the mode indicator in its low four bits; the rest follows byte by byte.
        BitBuffer bits = new BitBuffer();
        bits.Append(0, 4);
        AppendSegment(bits, data, mode, ver);
        int capacity = DataBits(ver, level) + 4;
        bits.Append(0, Math.Min(4, capacity - bits.Length));
        bits.Append(0, (8 - bits.Length % 8) % 8);
        for (int pad = 0xEC; bits.Length < capacity; pad ^= 0xEC ^ 0x11)
            bits.Append(pad, 8);

        byte[] dataCodewords = bits.ToBytes();
        int blocks = BlockCount[ver - 1, level];
        int ecc = EccPerBlock[ver - 1, level];
        byte[] divisor = ReedSolomonDivisor(ecc);
        List<byte> codewords = new List<byte>(dataCodewords);
        for (int i = 0, start = 0; i < blocks; i++)
        {
            int length = dataCodewords.Length / blocks + (i < blocks - dataCodewords.Length % blocks ? 0 : 1);
            byte[] block = new byte[length];
            Array.Copy(dataCodewords, start, block, 0, length);
            codewords.AddRange(ReedSolomonRemainder(block, divisor));
            start += length;
        }
        Layout(ver);
        return BuildMatrix(codewords.ToArray(), ver, level);
    }

    /// <summary>The data bits a version holds at a level (after the first codeword's four).</summary>
    private int DataBits(int ver, int level)
    {
        Layout(ver);
        return (codewordBlocks.Count - BlockCount[ver - 1, level] * EccPerBlock[ver - 1, level] - 1) * 8 + 4;
    }

    /// <summary>The codeword blocks of a version in reading order, and its extension patterns.</summary>
    private void Layout(int ver)
    {
        int d = ver * 4 + 17;
        codewordBlocks = new List<Block>();
        extensionBlocks = new List<Block>();
        int rows = (d - 8) / 4;
        for (int strip = 0; strip < 2; strip++)
        {
            int x = d - 1 - 2 * strip;
            for (int i = 0; i < rows; i++)
            {
                int bottom = d - 1 - 4 * i;
                if (strip == 0 && i == 0)
                    codewordBlocks.Add(new Block('x', x, bottom - 2));
                else if (strip == 0 && i % 2 == 0 && i < rows - 1)
                    extensionBlocks.Add(new Block('v', x, bottom));
                else
                    codewordBlocks.Add(new Block('v', x, bottom));
            }
        }
        int strips = (d - 13) / 4;
        for (int k = 0; k < strips; k++)
        {
            int right = d - 5 - 4 * k;
            // The rows of the strip, the timing row left out, in pairs from the bottom.
            List<int> ys = new List<int>();
            for (int y = d - 1; y >= (right >= d - 8 ? 9 : 0); y--)
            {
                if (y != 6)
                    ys.Add(y);
            }
            for (int n = 0; n + 1 < ys.Count; n += 2)
            {
                int bottom = ys[n];
                if (bottom == d - 1 && k % 2 == 1 && k < strips - 1)
                    extensionBlocks.Add(new Block('h', right, bottom));
                else
                    codewordBlocks.Add(new Block('h', right, bottom));
            }
        }
        for (int i = 0; i < 4; i++)
        {
            int right = new[] { 8, 5, 3, 1 }[i];
            for (int bottom = d - 9; bottom >= 12; bottom -= 4)
                codewordBlocks.Add(new Block('v', right, bottom));
        }
    }

    /// <summary>The modules of a block, most significant bit first.</summary>
    private static IEnumerable<int[]> Modules(Block block)
    {
        int count = block.Kind == 'x' ? 4 : 8;
        for (int b = 0; b < count; b++)
        {
            if (block.Kind == 'h')
                yield return new[] { block.Right - b % 4, block.Bottom - b / 4 };
            else
                yield return new[] { block.Right - b % 2, block.Bottom - b / 2 };
        }
    }

    private protected override void DrawFunctionPatterns(bool[,] matrix, int ver)
    {
        for (int i = 0; i < size; i++)
        {
            SetFunction(matrix, 6, i, i % 2 == 0);
            SetFunction(matrix, i, 6, i % 2 == 0);
        }
        DrawFinder(matrix, 3, 3);
        DrawFinder(matrix, size - 4, 3);
        DrawFinder(matrix, 3, size - 4);
        DrawFormatBits(matrix, 0);
        // The unused corner and the extension patterns are kept light.
        List<Block> reserved = new List<Block>(extensionBlocks) { new Block('x', size - 1, size - 1) };
        foreach (Block block in reserved)
        {
            foreach (int[] p in Modules(block))
                SetFunction(matrix, p[0], p[1], false);
        }
    }

    private protected override void DrawCodewords(bool[,] matrix, byte[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            int bit = codewordBlocks[i].Kind == 'x' ? 3 : 7;
            foreach (int[] p in Modules(codewordBlocks[i]))
                matrix[p[1], p[0]] = ((data[i] >> bit--) & 1) != 0;
        }
    }
}
