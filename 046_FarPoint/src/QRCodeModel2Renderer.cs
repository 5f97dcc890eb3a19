/*
 * Turns data bytes into a module matrix. Encode picks this symbol's part of the data, a mode and
 * the smallest version that holds it, then builds the bit stream with terminator and pad
 * codewords. AddErrorCorrection appends the Reed-Solomon codewords, and BuildMatrix draws the
 * function patterns, places the codewords and applies the chosen or least-penalised mask. The size
 * and isFunction fields are set by BuildMatrix and read by every drawing step. The virtual members
 * (format mask, version limit, lead bits, capacity, error correction, drawing) let the model 1
 * renderer reuse this path.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// QR Code model 2 (ISO/IEC 18004): finder, timing and alignment patterns, format and version
/// information, Reed-Solomon error correction over GF(256) in interleaved blocks, and one of the
/// eight data masks. The data goes in one segment, in the densest mode that holds all of it:
/// numeric, alphanumeric, kanji (Shift-JIS double-byte characters) or byte.
/// </summary>
internal class QRCodeModel2Renderer : QRCodeRenderer
{
    /// <summary>
    /// The version Encode falls back to when a structured append has no fixed version, and the
    /// first one the automatic search tries.
    /// </summary>
    private const int MinVersion = 1;
    /// <summary>
    /// The most symbols a structured append may have; the symbol count is written less one in a
    /// 4-bit field, which holds at most 16.
    /// </summary>
    private const int MaxSymbols = 16;
    /// <summary>
    /// The 45 characters of alphanumeric mode; a character's index here is the value it is encoded
    /// with, so 'A' is 10 and ':' is 44.
    /// </summary>
    private const string Alphanumerics = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

    /// <summary>
    /// The values are the 4-bit mode indicators AppendSegment writes ahead of the character count.
    /// </summary>
    private protected enum Mode { Numeric = 1, Alphanumeric = 2, Byte = 4, Kanji = 8 }

    // Error correction codewords per block and number of blocks, per level (L, M, Q, H) and version.
    private static readonly int[][] EccCodewordsPerBlock =
    {
        new[] { -1, 7, 10, 15, 20, 26, 18, 20, 24, 30, 18, 20, 24, 26, 30, 22, 24, 28, 30, 28, 28, 28, 28, 30, 30, 26, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
        new[] { -1, 10, 16, 26, 18, 24, 16, 18, 22, 22, 26, 30, 22, 22, 24, 24, 28, 28, 26, 26, 26, 26, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28 },
        new[] { -1, 13, 22, 18, 26, 18, 24, 18, 22, 20, 24, 28, 26, 24, 20, 30, 24, 28, 28, 26, 30, 28, 30, 30, 30, 30, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
        new[] { -1, 17, 28, 22, 16, 22, 28, 26, 26, 24, 28, 24, 28, 22, 24, 24, 30, 28, 28, 26, 28, 30, 24, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
    };

    /// <summary>
    /// Both tables are indexed [level][version]; column 0 is unused, so version 1 sits at index 1.
    /// Example: level Q, version 5 has 4 blocks of 18 error correction codewords each.
    /// </summary>
    private static readonly int[][] ErrorCorrectionBlocks =
    {
        new[] { -1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 4, 4, 4, 4, 4, 6, 6, 6, 6, 7, 8, 8, 9, 9, 10, 12, 12, 12, 13, 14, 15, 16, 17, 18, 19, 19, 20, 21, 22, 24, 25 },
        new[] { -1, 1, 1, 1, 2, 2, 4, 4, 4, 5, 5, 5, 8, 9, 9, 10, 10, 11, 13, 14, 16, 17, 17, 18, 20, 21, 23, 25, 26, 28, 29, 31, 33, 35, 37, 38, 40, 43, 45, 47, 49 },
        new[] { -1, 1, 1, 2, 2, 4, 4, 6, 6, 8, 8, 8, 10, 12, 16, 12, 17, 16, 18, 21, 20, 23, 23, 25, 27, 29, 34, 34, 35, 38, 40, 43, 45, 48, 51, 53, 56, 59, 62, 65, 68 },
        new[] { -1, 1, 1, 2, 4, 4, 4, 5, 6, 8, 8, 11, 11, 16, 16, 18, 16, 19, 21, 25, 25, 25, 34, 30, 32, 35, 37, 40, 42, 45, 48, 51, 54, 57, 60, 63, 66, 70, 74, 77, 81 },
    };

    /// <summary>The pattern the format bits are XORed with (model 1 has its own).</summary>
    private protected virtual int FormatMask => 0x5412;

    /// <summary>The highest version of the model.</summary>
    private protected virtual int MaxVersion => 40;

    /// <summary>The bits the data starts with ahead of the first mode indicator (none in model 2).</summary>
    private protected virtual int LeadBits => 0;

    /// <summary>
    /// Side length and function-module map of the symbol being built; BuildMatrix sets both before
    /// any drawing, and SetFunction marks each function module so DrawCodewords and ApplyMask leave
    /// it alone.
    /// </summary>
    private protected int size;
    private protected bool[,] isFunction;

    protected override bool[,] Encode(byte[] data)
    {
        int level = LevelIndex(errorLevel);
        byte[] part = data;
        int symbolCount = 1;
        // A version of -1 means the smallest version that holds the data is searched for below.
        int ver = version;
        // A structured append needs a fixed version; the bar type sets 1 when connection turns on.
        if (connection && ver == -1)
            ver = MinVersion;
        if (connection)
        {
            // Every part is cut to fit the fixed version, so the version search below never runs
            // for a structured append.
            List<byte[]> parts = Split(data, ver, level);
            // Split stops once it has one part more than MaxSymbols, which is enough to tell that
            // the data needs too many symbols.
            if (parts.Count > MaxSymbols)
                throw new BarCodeException(BarCodeException.EnumErrorCode.NoMoreConnection);
            // connectionNumber picks the part this symbol carries; a number past the last part has
            // nothing to show.
            if (connectionNumber >= parts.Count)
                throw new BarCodeException(BarCodeException.EnumErrorCode.OverConnection);
            part = parts[connectionNumber];
            symbolCount = parts.Count;
        }
        // The mode is chosen on this symbol's part only, so symbols of one structured append may
        // use different modes.
        Mode mode = ChooseMode(part, isBinaryValue);
        // Bits ahead of the segment: 20 for the structured append header (mode 3, symbol number,
        // count less one, parity) plus the model's lead bits.
        int header = (connection ? 20 : 0) + LeadBits;
        if (ver == -1)
        {
            // Example: numeric "12345" at level L needs 4 + 10 + 17 = 31 bits, and version 1 holds
            // 19 data codewords (152 bits), so the loop stops at version 1.
            for (ver = MinVersion; ver <= MaxVersion; ver++)
            {
                if (header + SegmentBits(part, mode, ver) <= DataCodewords(ver, level) * 8)
                    break;
            }
            // The loop runs past MaxVersion only when no version holds the data.
            if (ver > MaxVersion)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }
        else if (header + SegmentBits(part, mode, ver) > DataCodewords(ver, level) * 8)
        {
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }

        BitBuffer bits = new BitBuffer();
        bits.Append(0, LeadBits);
        if (connection)
        {
            // The parity is the XOR of all bytes of the whole data, not of this part, so every
            // symbol of the set carries the same value.
            int parity = 0;
            foreach (byte b in data)
                parity ^= b;
            bits.Append(3, 4);
            bits.Append(connectionNumber, 4);
            bits.Append(symbolCount - 1, 4);
            bits.Append(parity, 8);
        }
        AppendSegment(bits, part, mode, ver);
        int capacity = DataCodewords(ver, level) * 8;
        // The terminator is up to four zero bits, fewer when the capacity is nearly full; an
        // Append of length 0 adds nothing.
        bits.Append(0, Math.Min(4, capacity - bits.Length));
        // Zero bits up to the next byte boundary, so ToBytes drops no bits.
        bits.Append(0, (8 - bits.Length % 8) % 8);
        // The pad codewords alternate 0xEC and 0x11: XOR with 0xEC ^ 0x11 turns one into the
        // other.
        for (int pad = 0xEC; bits.Length < capacity; pad ^= 0xEC ^ 0x11)
            bits.Append(pad, 8);

        // The data now fills exactly DataCodewords(ver, level) bytes, the length
        // AddErrorCorrection splits into blocks.
        byte[] codewords = AddErrorCorrection(bits.ToBytes(), ver, level);
        return BuildMatrix(codewords, ver, level);
    }

    /// <summary>The row of the level in the block tables (the enum holds the format bits).</summary>
    private protected static int LevelIndex(QRCode.QRCodeErrorLevel level)
    {
        // Any level not matched here, L included, takes row 0.
        switch (level)
        {
            case QRCode.QRCodeErrorLevel.M: return 1;
            case QRCode.QRCodeErrorLevel.Q: return 2;
            case QRCode.QRCodeErrorLevel.H: return 3;
            default: return 0;
        }
    }

    /// <summary>
    /// Splits the data into the parts the symbols of a structured append carry, each as much as
    /// the fixed version holds after the 20-bit header; a Shift-JIS double-byte character is never
    /// split.
    /// </summary>
    private List<byte[]> Split(byte[] data, int ver, int level)
    {
        List<byte[]> parts = new List<byte[]>();
        // The bits each part may use: the version's data bits less the 20-bit header and the lead
        // bits, as Encode reserves them.
        int capacity = DataCodewords(ver, level) * 8 - 20 - LeadBits;
        int start = 0;
        while (start < data.Length)
        {
            int end = start;
            int accepted = start;
            while (end < data.Length)
            {
                // A character is one byte, or two when it starts with a Shift-JIS lead byte that
                // has a byte after it.
                int next = end + (IsDoubleByteLead(data, end) ? 2 : 1);
                byte[] candidate = Slice(data, start, next);
                // The mode is chosen anew for each candidate, since one more byte can change the
                // densest mode and so the segment's length.
                if (SegmentBits(candidate, ChooseMode(candidate, isBinaryValue), ver) > capacity)
                    break;
                accepted = next;
                end = next;
            }
            // Not even one character fits a symbol, so the data can't be split at this version.
            if (accepted == start)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            parts.Add(Slice(data, start, accepted));
            start = accepted;
            // Stopping at MaxSymbols + 1 parts is enough for Encode to report too many symbols
            // without splitting the rest.
            if (parts.Count > MaxSymbols)
                break;
        }
        return parts;
    }

    /// <summary>
    /// Copies the bytes from start (inclusive) to end (exclusive) into a new array.
    /// </summary>
    private protected static byte[] Slice(byte[] data, int start, int end)
    {
        byte[] result = new byte[end - start];
        Array.Copy(data, start, result, 0, result.Length);
        return result;
    }

    private static bool IsDoubleByteLead(byte[] data, int index)
    {
        byte b = data[index];
        // A lead byte at the last index counts as a single byte, since it has no trail byte to
        // pair with.
        return index + 1 < data.Length && ((b >= 0x81 && b <= 0x9F) || (b >= 0xE0 && b <= 0xFC));
    }

    private protected static Mode ChooseMode(byte[] data, bool binary)
    {
        // Empty data keeps both flags true and is encoded in numeric mode with a count of zero.
        bool numeric = true;
        bool alphanumeric = true;
        foreach (byte b in data)
        {
            if (b < '0' || b > '9')
                numeric = false;
            if (b >= 0x80 || Alphanumerics.IndexOf((char)b) < 0)
                alphanumeric = false;
        }
        // Digits pass both tests, so numeric, the denser mode, is tried first.
        if (numeric)
            return Mode.Numeric;
        if (alphanumeric)
            return Mode.Alphanumeric;
        // Kanji mode is never chosen when the value is flagged binary, so such data stays in byte
        // mode.
        if (!binary && IsKanji(data))
            return Mode.Kanji;
        return Mode.Byte;
    }

    private static bool IsKanji(byte[] data)
    {
        // Kanji mode needs at least one character and whole byte pairs.
        if (data.Length == 0 || data.Length % 2 != 0)
            return false;
        for (int i = 0; i < data.Length; i += 2)
        {
            if (KanjiValue(data[i], data[i + 1]) < 0)
                return false;
        }
        return true;
    }

    /// <summary>The 13-bit kanji value of a Shift-JIS character, or -1 outside the kanji ranges.</summary>
    private static int KanjiValue(byte lead, byte trail)
    {
        // Example: 0x935F lies in the first range, 0x935F - 0x8140 = 0x121F, and 0x12 * 0xC0 +
        // 0x1F = 3487; 0xE4AA gives 0x236A and 35 * 192 + 106 = 6826.
        int c = (lead << 8) | trail;
        if (c >= 0x8140 && c <= 0x9FFC)
            c -= 0x8140;
        else if (c >= 0xE040 && c <= 0xEBBF)
            c -= 0xC140;
        else
            return -1;
        // Trail bytes below 0x40, 0x7F and above 0xFC are rejected even when the pair lies in a
        // range.
        if (trail < 0x40 || trail == 0x7F || trail > 0xFC)
            return -1;
        return (c >> 8) * 0xC0 + (c & 0xFF);
    }

    private static int CountBits(Mode mode, int ver)
    {
        // Count field widths depend on the version group: 1 to 9, 10 to 26, 27 to 40.
        int group = ver <= 9 ? 0 : ver <= 26 ? 1 : 2;
        switch (mode)
        {
            case Mode.Numeric: return new[] { 10, 12, 14 }[group];
            case Mode.Alphanumeric: return new[] { 9, 11, 13 }[group];
            case Mode.Kanji: return new[] { 8, 10, 12 }[group];
            default: return new[] { 8, 16, 16 }[group];
        }
    }

    /// <summary>The length in bits of the data as one segment (mode, count and data).</summary>
    private protected static int SegmentBits(byte[] data, Mode mode, int ver)
    {
        int n = data.Length;
        int dataBits;
        switch (mode)
        {
            // Three digits take 10 bits, a last single digit 4 and a last pair 7; five digits take
            // 10 + 7 = 17.
            case Mode.Numeric: dataBits = 10 * (n / 3) + (n % 3 == 1 ? 4 : n % 3 == 2 ? 7 : 0); break;
            // Two characters take 11 bits and an odd last one 6.
            case Mode.Alphanumeric: dataBits = 11 * (n / 2) + 6 * (n % 2); break;
            case Mode.Kanji: dataBits = 13 * (n / 2); break;
            default: dataBits = 8 * n; break;
        }
        int count = mode == Mode.Kanji ? n / 2 : n;
        // A count too big for its field can't be written; the huge result never fits any capacity,
        // yet is small enough that adding the header can't overflow.
        if (count >= (1 << CountBits(mode, ver)))
            return int.MaxValue / 2;
        return 4 + CountBits(mode, ver) + dataBits;
    }

    private protected static void AppendSegment(BitBuffer bits, byte[] data, Mode mode, int ver)
    {
        bits.Append((int)mode, 4);
        // Kanji counts characters, two bytes each; the other modes count bytes.
        bits.Append(mode == Mode.Kanji ? data.Length / 2 : data.Length, CountBits(mode, ver));
        switch (mode)
        {
            case Mode.Numeric:
                for (int i = 0; i < data.Length; i += 3)
                {
                    int len = Math.Min(3, data.Length - i);
                    int value = 0;
                    for (int j = 0; j < len; j++)
                        value = value * 10 + (data[i + j] - '0');
                    // A group of 3, 2 or 1 digits is written in 10, 7 or 4 bits, the same split
                    // SegmentBits counts.
                    bits.Append(value, len * 3 + 1);
                }
                break;
            case Mode.Alphanumeric:
                for (int i = 0; i < data.Length; i += 2)
                {
                    // Pairs are written as first * 45 + second: "AC" is 10 * 45 + 12 = 462 in 11
                    // bits.
                    if (i + 1 < data.Length)
                        bits.Append(Alphanumerics.IndexOf((char)data[i]) * 45 + Alphanumerics.IndexOf((char)data[i + 1]), 11);
                    else
                        bits.Append(Alphanumerics.IndexOf((char)data[i]), 6);
                }
                break;
            case Mode.Kanji:
                // Each double-byte character becomes its 13-bit KanjiValue; ChooseMode picks kanji
                // mode only when every pair has one.
                for (int i = 0; i < data.Length; i += 2)
                    bits.Append(KanjiValue(data[i], data[i + 1]), 13);
                break;
            default:
                foreach (byte b in data)
                    bits.Append(b, 8);
                break;
        }
    }

    /// <summary>The modules of a version left for data and error correction, in bits.</summary>
    private static int RawDataModules(int ver)
    {
        // Counts the modules function patterns leave free. Example: version 7 gives 240 * 7 + 64 =
        // 1744, less (75 - 10) * 3 - 55 = 140 for the alignment patterns and 36 for the two 18-bit
        // version areas, 1568 bits.
        int result = (16 * ver + 128) * ver + 64;
        if (ver >= 2)
        {
            int align = ver / 7 + 2;
            result -= (25 * align - 10) * align - 55;
            if (ver >= 7)
                result -= 36;
        }
        return result;
    }

    private protected virtual int DataCodewords(int ver, int level)
    {
        // The data codewords are the raw codewords less all error correction codewords; version 1
        // at level L has 208 / 8 - 7 = 19.
        return RawDataModules(ver) / 8 - EccCodewordsPerBlock[level][ver] * ErrorCorrectionBlocks[level][ver];
    }

    /// <summary>
    /// Splits the data codewords into the blocks of the version and level, adds each block's
    /// error correction codewords and interleaves them (data first, then error correction).
    /// </summary>
    private protected virtual byte[] AddErrorCorrection(byte[] data, int ver, int level)
    {
        int blocks = ErrorCorrectionBlocks[level][ver];
        int eccLength = EccCodewordsPerBlock[level][ver];
        int raw = RawDataModules(ver) / 8;
        // The raw codewords rarely divide evenly, so the first shortBlocks blocks carry one data
        // codeword fewer. Example: version 5, level Q has 134 raw codewords in 4 blocks with 18
        // error correction codewords each, so shortLength is 33, two blocks hold 15 data codewords
        // and two hold 16.
        int shortBlocks = blocks - raw % blocks;
        int shortLength = raw / blocks;
        byte[] divisor = ReedSolomonDivisor(eccLength);
        byte[][] blockData = new byte[blocks][];
        byte[][] blockEcc = new byte[blocks][];
        for (int i = 0, k = 0; i < blocks; i++)
        {
            int length = shortLength - eccLength + (i < shortBlocks ? 0 : 1);
            blockData[i] = Slice(data, k, k + length);
            blockEcc[i] = ReedSolomonRemainder(blockData[i], divisor);
            k += length;
        }
        byte[] result = new byte[raw];
        int n = 0;
        // Data codewords are taken column by column across the blocks; the last column (index
        // shortLength - eccLength) exists only in the long blocks, hence the length check.
        for (int i = 0; i <= shortLength - eccLength; i++)
        {
            for (int j = 0; j < blocks; j++)
            {
                if (i < blockData[j].Length)
                    result[n++] = blockData[j][i];
            }
        }
        // All blocks have the same error correction length, so this interleave needs no check and
        // ends exactly at raw codewords.
        for (int i = 0; i < eccLength; i++)
        {
            for (int j = 0; j < blocks; j++)
                result[n++] = blockEcc[j][i];
        }
        return result;
    }

    private protected static byte[] ReedSolomonDivisor(int degree)
    {
        // Builds the generator polynomial, the product of (x - 2^i) for i from 0 to degree - 1, as
        // coefficients highest degree first with the leading 1 left out; it starts as the constant
        // 1 in the last slot and each pass multiplies in the next factor.
        byte[] result = new byte[degree];
        result[degree - 1] = 1;
        int root = 1;
        for (int i = 0; i < degree; i++)
        {
            for (int j = 0; j < result.Length; j++)
            {
                result[j] = (byte)Multiply(result[j], root);
                if (j + 1 < result.Length)
                    result[j] ^= result[j + 1];
            }
            // root steps through 1, 2, 4, … in the field, so pass i uses 2^i.
            root = Multiply(root, 0x02);
        }
        return result;
    }

    private protected static byte[] ReedSolomonRemainder(byte[] data, byte[] divisor)
    {
        byte[] result = new byte[divisor.Length];
        foreach (byte b in data)
        {
            // Long division as a shift register: the data byte XOR the leading remainder
            // coefficient is the quotient term, the remainder shifts one place, and the divisor
            // times that term is subtracted by XOR. Empty data leaves the remainder all zero.
            int factor = b ^ result[0];
            Array.Copy(result, 1, result, 0, result.Length - 1);
            result[result.Length - 1] = 0;
            for (int i = 0; i < result.Length; i++)
                result[i] ^= (byte)Multiply(divisor[i], factor);
        }
        return result;
    }

    /// <summary>Product in GF(2^8) modulo x^8 + x^4 + x^3 + x^2 + 1.</summary>
    private static int Multiply(int x, int y)
    {
        int z = 0;
        for (int i = 7; i >= 0; i--)
        {
            // Shift-and-add over y's bits from the top; when the shift carries into bit 8, XOR
            // with 0x11D brings it back into a byte. Example: Multiply(0x80, 2) gives 0x100 ^
            // 0x11D = 0x1D.
            z = (z << 1) ^ ((z >> 7) * 0x11D);
            z ^= ((y >> i) & 1) * x;
        }
        return z & 0xFF;
    }

    private protected bool[,] BuildMatrix(byte[] codewords, int ver, int level)
    {
        // Example: version 1 is 21 modules wide and version 40 is 177.
        size = ver * 4 + 17;
        bool[,] matrix = new bool[size, size];
        isFunction = new bool[size, size];
        // Function patterns come first, since DrawCodewords places bits only into modules they
        // left unmarked.
        DrawFunctionPatterns(matrix, ver);
        DrawCodewords(matrix, codewords);
        int chosen = (int)mask;
        // A mask outside 0 to 7 asks for an automatic choice: each pattern is scored and the
        // smallest penalty kept, the lowest number winning a tie.
        if (chosen < 0 || chosen > 7)
        {
            int best = int.MaxValue;
            for (int m = 0; m < 8; m++)
            {
                ApplyMask(matrix, m);
                // The format bits depend on the mask and are part of the scored matrix, so they
                // are drawn for each trial.
                DrawFormatBits(matrix, m);
                int penalty = Penalty(matrix);
                if (penalty < best)
                {
                    best = penalty;
                    chosen = m;
                }
                // Applying the same mask again restores the unmasked data before the next trial.
                ApplyMask(matrix, m);
            }
        }
        // The format bits are drawn again for the chosen mask, over those of the last trial.
        ApplyMask(matrix, chosen);
        DrawFormatBits(matrix, chosen);
        return matrix;
    }

    private protected void SetFunction(bool[,] matrix, int x, int y, bool dark)
    {
        // The matrix is indexed [row, column], so y comes first.
        matrix[y, x] = dark;
        isFunction[y, x] = true;
    }

    private protected virtual void DrawFunctionPatterns(bool[,] matrix, int ver)
    {
        DrawTimingAndFinders(matrix);
        int[] positions = AlignmentPositions(ver);
        int count = positions.Length;
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < count; j++)
            {
                // The three corners taken by the finder patterns get no alignment pattern.
                if ((i == 0 && j == 0) || (i == 0 && j == count - 1) || (i == count - 1 && j == 0))
                    continue;
                // Each alignment pattern is 5 x 5: a dark centre, a light ring and a dark border
                // (light exactly where the larger of |dx| and |dy| is 1).
                for (int dy = -2; dy <= 2; dy++)
                    for (int dx = -2; dx <= 2; dx++)
                        SetFunction(matrix, positions[i] + dx, positions[j] + dy, Math.Max(Math.Abs(dx), Math.Abs(dy)) != 1);
            }
        }
        // Reserves the format areas (drawn for real once the mask is known) and the version areas.
        DrawFormatBits(matrix, 0);
        if (ver >= 7)
        {
            // The 6-bit version gets a 12-bit BCH remainder, 18 bits in all, each written into
            // both version areas with rows and columns swapped. Example: version 7 (size 45) uses
            // columns 34 to 36 in rows 0 to 5.
            int rem = ver;
            for (int i = 0; i < 12; i++)
                rem = (rem << 1) ^ ((rem >> 11) * 0x1F25);
            int bits = ver << 12 | rem;
            for (int i = 0; i < 18; i++)
            {
                bool bit = ((bits >> i) & 1) != 0;
                int a = size - 11 + i % 3;
                int b = i / 3;
                SetFunction(matrix, a, b, bit);
                SetFunction(matrix, b, a, bit);
            }
        }
    }

    /// <summary>The timing patterns along row and column 6 and the three finder patterns, as both models have them.</summary>
    private protected void DrawTimingAndFinders(bool[,] matrix)
    {
        // Timing modules are dark at even positions; the finders drawn next overwrite the ends of
        // both lines.
        for (int i = 0; i < size; i++)
        {
            SetFunction(matrix, 6, i, i % 2 == 0);
            SetFunction(matrix, i, 6, i % 2 == 0);
        }
        DrawFinder(matrix, 3, 3);
        DrawFinder(matrix, size - 4, 3);
        DrawFinder(matrix, 3, size - 4);
    }

    private protected void DrawFinder(bool[,] matrix, int x, int y)
    {
        // Covers 9 x 9 modules around the centre: dark at distances 0, 1 and 3, light at 2 and at
        // 4 (the separator). Parts outside the symbol are clipped, so at a corner only the
        // separator's inner sides appear.
        for (int dy = -4; dy <= 4; dy++)
        {
            for (int dx = -4; dx <= 4; dx++)
            {
                int distance = Math.Max(Math.Abs(dx), Math.Abs(dy));
                int xx = x + dx, yy = y + dy;
                if (xx >= 0 && xx < size && yy >= 0 && yy < size)
                    SetFunction(matrix, xx, yy, distance != 2 && distance != 4);
            }
        }
    }

    private int[] AlignmentPositions(int ver)
    {
        if (ver == 1)
            return new int[0];
        // Example: version 7 (size 45) has 3 positions and step (28 + 6 + 1) / 4 * 2 = 16, giving
        // 6, 22 and 38; version 2 gives 6 and 18.
        int count = ver / 7 + 2;
        int step = ver == 32 ? 26 : (ver * 4 + count * 2 + 1) / (count * 2 - 2) * 2;
        int[] result = new int[count];
        result[0] = 6;
        for (int i = count - 1, pos = size - 7; i >= 1; i--, pos -= step)
            result[i] = pos;
        return result;
    }

    /// <summary>
    /// The 15 format bits (level and mask with their BCH code, XOR 101010000010010) in both copies,
    /// and the dark module.
    /// </summary>
    private protected void DrawFormatBits(bool[,] matrix, int maskPattern)
    {
        // The level's enum value supplies the two level bits and the mask the three below them; a
        // 10-bit BCH remainder follows before the XOR with FormatMask.
        int data = (int)errorLevel << 3 | maskPattern;
        int rem = data;
        for (int i = 0; i < 10; i++)
            rem = (rem << 1) ^ ((rem >> 9) * 0x537);
        int bits = (data << 10 | rem) ^ FormatMask;
        // First copy: column 8 from the top, skipping timing row 6, then row 8 from column 7
        // leftwards, skipping timing column 6 (bits 9 to 14 go to columns 5 to 0).
        for (int i = 0; i <= 5; i++)
            SetFunction(matrix, 8, i, Bit(bits, i));
        SetFunction(matrix, 8, 7, Bit(bits, 6));
        SetFunction(matrix, 8, 8, Bit(bits, 7));
        SetFunction(matrix, 7, 8, Bit(bits, 8));
        for (int i = 9; i < 15; i++)
            SetFunction(matrix, 14 - i, 8, Bit(bits, i));
        // Second copy: bits 0 to 7 along row 8 from the right edge, bits 8 to 14 down column 8 in
        // the bottom seven rows.
        for (int i = 0; i < 8; i++)
            SetFunction(matrix, size - 1 - i, 8, Bit(bits, i));
        for (int i = 8; i < 15; i++)
            SetFunction(matrix, 8, size - 15 + i, Bit(bits, i));
        // The module at column 8, row size - 8 is set dark for every mask.
        SetFunction(matrix, 8, size - 8, true);
    }

    private static bool Bit(int value, int index)
    {
        return ((value >> index) & 1) != 0;
    }

    /// <summary>Places the codewords in the two-module-wide zigzag from the bottom right.</summary>
    private protected virtual void DrawCodewords(bool[,] matrix, byte[] data)
    {
        int i = 0;
        // Columns are filled in pairs from the right, the direction alternating, up first; timing
        // column 6 is passed by shifting the pair to 5 and 4. Example at size 21: columns 20 and
        // 19 go up, 18 and 17 down.
        for (int right = size - 1; right >= 1; right -= 2)
        {
            if (right == 6)
                right = 5;
            for (int vert = 0; vert < size; vert++)
            {
                for (int j = 0; j < 2; j++)
                {
                    int x = right - j;
                    bool upward = ((right + 1) & 2) == 0;
                    int y = upward ? size - 1 - vert : vert;
                    // Function modules are skipped without using a bit, and modules left after the
                    // last bit stay light.
                    if (!isFunction[y, x] && i < data.Length * 8)
                    {
                        // Bit i is bit 7 - i % 8 of byte i / 8, so each byte goes most significant
                        // bit first.
                        matrix[y, x] = Bit(data[i >> 3], 7 - (i & 7));
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>Inverts the data modules the mask pattern selects (applying it twice undoes it).</summary>
    private protected void ApplyMask(bool[,] matrix, int maskPattern)
    {
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                bool invert;
                // x is the column and y the row; the case number is the mask written into the
                // format bits.
                switch (maskPattern)
                {
                    case 0: invert = (x + y) % 2 == 0; break;
                    case 1: invert = y % 2 == 0; break;
                    case 2: invert = x % 3 == 0; break;
                    case 3: invert = (x + y) % 3 == 0; break;
                    case 4: invert = (x / 3 + y / 2) % 2 == 0; break;
                    case 5: invert = x * y % 2 + x * y % 3 == 0; break;
                    case 6: invert = (x * y % 2 + x * y % 3) % 2 == 0; break;
                    default: invert = ((x + y) % 2 + x * y % 3) % 2 == 0; break;
                }
                if (invert && !isFunction[y, x])
                    matrix[y, x] = !matrix[y, x];
            }
        }
    }

    /// <summary>
    /// The mask penalty: runs of five or more same-coloured modules, 2x2 blocks of one colour,
    /// finder-like 1:1:3:1:1 patterns with four light modules on a side, and the distance of the
    /// dark share from half.
    /// </summary>
    private protected int Penalty(bool[,] matrix)
    {
        int result = 0;
        // Pass 0 scans rows and pass 1 columns through At, so the run and finder rules score both
        // directions.
        for (int pass = 0; pass < 2; pass++)
        {
            for (int a = 0; a < size; a++)
            {
                int run = 1;
                // b runs one past the end so the last run of a line is scored too; a run of 5
                // scores 3 and each further module 1 more, so 7 scores 5.
                for (int b = 1; b <= size; b++)
                {
                    if (b < size && At(matrix, pass, a, b) == At(matrix, pass, a, b - 1))
                    {
                        run++;
                        continue;
                    }
                    if (run >= 5)
                        result += 3 + (run - 5);
                    run = 1;
                }
                for (int b = 0; b + 10 < size; b++)
                {
                    // core is dark-light-dark-dark-dark-light-dark starting at b + 4 and needs
                    // four light modules before it; coreLeft starts at b and needs four light
                    // modules after it. Each match adds 40.
                    bool core = At(matrix, pass, a, b + 4) && !At(matrix, pass, a, b + 5) && At(matrix, pass, a, b + 6)
                        && At(matrix, pass, a, b + 7) && At(matrix, pass, a, b + 8) && !At(matrix, pass, a, b + 9) && At(matrix, pass, a, b + 10);
                    bool coreLeft = At(matrix, pass, a, b) && !At(matrix, pass, a, b + 1) && At(matrix, pass, a, b + 2)
                        && At(matrix, pass, a, b + 3) && At(matrix, pass, a, b + 4) && !At(matrix, pass, a, b + 5) && At(matrix, pass, a, b + 6);
                    if (core && !At(matrix, pass, a, b) && !At(matrix, pass, a, b + 1) && !At(matrix, pass, a, b + 2) && !At(matrix, pass, a, b + 3))
                        result += 40;
                    if (coreLeft && !At(matrix, pass, a, b + 7) && !At(matrix, pass, a, b + 8) && !At(matrix, pass, a, b + 9) && !At(matrix, pass, a, b + 10))
                        result += 40;
                }
            }
        }
        int dark = 0;
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                if (matrix[y, x])
                    dark++;
                // Each 2 x 2 block of one colour adds 3; overlapping blocks count separately, so a
                // 3 x 3 area of one colour adds 12.
                if (x + 1 < size && y + 1 < size && matrix[y, x] == matrix[y, x + 1] && matrix[y, x] == matrix[y + 1, x] && matrix[y, x] == matrix[y + 1, x + 1])
                    result += 3;
            }
        }
        int total = size * size;
        // k is the dark share's distance from 50% in 5% steps, rounded up, less one; each step
        // costs 10. Example: 260 dark of 441 modules gives (790 + 440) / 441 - 1 = 1, so 10
        // points.
        int k = (Math.Abs(dark * 20 - total * 10) + total - 1) / total - 1;
        result += Math.Max(k, 0) * 10;
        return result;
    }

    /// <summary>The module of row a, column b (pass 0) or of column a, row b (pass 1).</summary>
    private static bool At(bool[,] matrix, int pass, int a, int b)
    {
        return pass == 0 ? matrix[a, b] : matrix[b, a];
    }

    /// <summary>A growing sequence of bits, most significant first.</summary>
    private protected sealed class BitBuffer
    {
        private readonly List<bool> bits = new List<bool>();

        internal int Length
        {
            get { return bits.Count; }
        }

        internal void Append(int value, int length)
        {
            // Writes the low length bits of value, most significant first; higher bits are ignored
            // and length 0 writes nothing.
            for (int i = length - 1; i >= 0; i--)
                bits.Add(((value >> i) & 1) != 0);
        }

        internal byte[] ToBytes()
        {
            // A trailing partial byte is dropped; Encode pads to a byte boundary first, so none is
            // lost.
            byte[] result = new byte[bits.Count / 8];
            for (int i = 0; i < result.Length * 8; i++)
            {
                if (bits[i])
                    result[i >> 3] |= (byte)(0x80 >> (i & 7));
            }
            return result;
        }
    }
}
