using System.Collections.Generic;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// QR Code model 1 (the original symbology), versions 1 to 14 (21 to 73 modules): finder and timing patterns as model
/// 2, no alignment patterns and no version information, format bits XORed with 010100000100101. Its codewords are
/// blocks of 2 x 4 modules read from the bottom right: up the two right strips (the first codeword holds only four
/// bits, above the unused 2 x 2 corner, so the data starts with four zero bits; every other block of the rightmost
/// strip is an extension pattern), then 4 x 2 blocks up each strip of four columns from right to left (the bottom
/// block of every other one an extension pattern), then up the 2 x 4 blocks left of the timing column. The data is
/// split into blocks of equal length; the data blocks follow one another, then their error correction blocks, and the
/// codewords left over at the end stay light before masking. Structured append works as in model 2.
/// </summary>
internal class QRCodeModel1Renderer : QRCodeModel2Renderer
{
    // Blocks, error correction codewords per block and data codewords per block, per version (1 to 14) and level (L, M, Q, H).
    private static readonly int[,] BlockCount =
    {
        { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 2 }, { 1, 2, 2, 2 }, { 1, 2, 2, 3 },
        { 2, 2, 2, 3 }, { 2, 2, 3, 3 }, { 2, 2, 3, 4 }, { 2, 4, 4, 5 }, { 2, 4, 4, 5 }, { 3, 4, 4, 6 }, { 3, 4, 5, 6 },
    };

    private static readonly int[,] EccPerBlock =
    {
        { 7, 10, 13, 17 }, { 10, 16, 22, 30 }, { 15, 28, 36, 48 }, { 20, 40, 50, 66 }, { 26, 52, 66, 44 },
        { 34, 32, 42, 56 }, { 42, 40, 52, 46 }, { 24, 48, 64, 56 }, { 30, 60, 50, 68 }, { 34, 68, 58, 58 },
        { 40, 40, 52, 54 }, { 46, 46, 58, 62 }, { 36, 52, 66, 58 }, { 40, 60, 60, 66 },
    };

    private static readonly int[,] DataPerBlock =
    {
        { 19, 16, 13, 9 }, { 36, 30, 24, 16 }, { 57, 44, 36, 24 }, { 80, 60, 50, 34 }, { 108, 82, 68, 23 },
        { 136, 53, 43, 29 }, { 170, 66, 54, 24 }, { 104, 80, 64, 29 }, { 123, 93, 52, 34 }, { 145, 111, 61, 31 },
        { 168, 64, 52, 29 }, { 192, 73, 61, 33 }, { 144, 83, 69, 32 }, { 163, 92, 62, 35 },
    };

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

    private protected override int MaxVersion => 14;

    private protected override int LeadBits => 4;

    private protected override int DataCodewords(int ver, int level)
    {
        return BlockCount[ver - 1, level] * DataPerBlock[ver - 1, level];
    }

    /// <summary>The data blocks, then the error correction codewords of each block.</summary>
    private protected override byte[] AddErrorCorrection(byte[] data, int ver, int level)
    {
        int length = DataPerBlock[ver - 1, level];
        byte[] divisor = ReedSolomonDivisor(EccPerBlock[ver - 1, level]);
        List<byte> codewords = new List<byte>(data);
        for (int start = 0; start < data.Length; start += length)
            codewords.AddRange(ReedSolomonRemainder(Slice(data, start, start + length), divisor));
        return codewords.ToArray();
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
        Layout(ver);
        DrawTimingAndFinders(matrix);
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
