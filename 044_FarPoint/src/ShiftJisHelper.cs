/*
 * Classifies characters by how they encode in code page 932. A static constructor checks whether
 * the platform lists that code page and, only if it does, fills an ascending table of named
 * two-byte code ranges; the encoding object itself is fetched lazily under a lock. RoundTrips and
 * IsRoundTripChar test that characters survive encode-then-decode unchanged. FindRange
 * binary-searches the table with a character's two-byte code for IsInKuRange and TryGetKuName, and
 * IsSingleByteChar tests one-byte codes. Whenever the code page is unavailable, every query
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// 全角文字の判定テーブルクラス。
/// </summary>
internal static class ShiftJisHelper
{
    /// <summary>
    /// 全角文字範囲の範囲データ。
    /// </summary>
    private static readonly List<KuRange> ranges = null;

    /// <summary>
    /// Stays null until ShiftJisEncoding first runs; afterwards it holds the code page 932 encoding
    /// or, if fetching that threw, ASCII.
    /// </summary>
    private static System.Text.Encoding encoding = null;
    private static object syncRoot = new object();
    /// <summary>
    /// Set by the static constructor from the list of installed encodings and cleared again by
    /// ShiftJisEncoding when creating the encoding fails; every public query checks it first.
    /// </summary>
    private static bool isSupported = true;

    /// <summary>
    /// Runs once before the class is first used; when code page 932 is not listed, the table stays
    /// empty and isSupported stays false.
    /// </summary>
    static ShiftJisHelper()
    {
        #region Range Data
        ranges = new List<ShiftJisHelper.KuRange>();

        // Only the list of available encodings is consulted here; a failure to actually create the
        // encoding is caught later, in ShiftJisEncoding.
        System.Text.EncodingInfo[] encodingInfos = System.Text.Encoding.GetEncodings();
        isSupported = false;
        foreach (System.Text.EncodingInfo encodingInfo in encodingInfos)
        {
            if (encodingInfo.CodePage == 932)
            {
                isSupported = true;
                break; 
            }
        }

        if (isSupported)  // Initialize range data only if encoding is supported.
        {
            // Each entry is inclusive at both ends, and no two entries overlap; several entries
            // can share one name, so a name does not identify a single range.
            ranges.Add(new ShiftJisHelper.KuRange(0x8140, 0x819E, "01区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x819F, 0x81AC, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x81B8, 0x81BF, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x81C8, 0x81CE, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x81DA, 0x81E8, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x81F0, 0x81F7, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x81FC, 0x81FC, "02区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x824F, 0x8258, "03区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8260, 0x8279, "03区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8281, 0x829A, "03区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x829F, 0x82F1, "04区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8340, 0x8396, "05区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x839F, 0x83B6, "06区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x83BF, 0x83D6, "06区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8440, 0x8460, "07区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8470, 0x8491, "07区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x849F, 0x84BE, "08区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x889F, 0x88FC, "16区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8940, 0x899E, "17区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x899F, 0x89FC, "18区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8A40, 0x8A9E, "19区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8A9F, 0x8AFC, "20区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8B40, 0x8B9E, "21区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8B9F, 0x8BFC, "22区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8C40, 0x8C9E, "23区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8C9F, 0x8CFC, "24区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8D40, 0x8D9E, "25区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8D9F, 0x8DFC, "26区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8E40, 0x8E9E, "27区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8E9F, 0x8EFC, "28区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8F40, 0x8F9E, "29区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x8F9F, 0x8FFC, "30区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9040, 0x909E, "31区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x909F, 0x90FC, "32区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9140, 0x919E, "33区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x919F, 0x91FC, "34区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9240, 0x929E, "35区"));
            // This entry follows 35区 directly, keeping the ascending
            // order the binary search depends on.
            ranges.Add(new ShiftJisHelper.KuRange(0x929F, 0x92FC, "36区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9340, 0x939E, "37区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x939F, 0x93FC, "38区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9440, 0x949E, "39区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x949F, 0x94FC, "40区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9540, 0x959E, "41区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x959F, 0x95FC, "42区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9640, 0x969E, "43区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x969F, 0x96FC, "44区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9740, 0x979E, "45区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x979F, 0x97FC, "46区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9840, 0x9872, "47区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x989F, 0x98FC, "48区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9940, 0x999E, "49区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x999F, 0x99FC, "50区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9A40, 0x9A9E, "51区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9A9F, 0x9AFC, "52区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9B40, 0x9B9E, "53区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9B9F, 0x9BFC, "54区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9C40, 0x9C9E, "55区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9C9F, 0x9CFC, "56区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9D40, 0x9D9E, "57区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9D9F, 0x9DFC, "58区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9E40, 0x9E9E, "59区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9E9F, 0x9EFC, "60区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9F40, 0x9F9E, "61区"));
            ranges.Add(new ShiftJisHelper.KuRange(0x9F9F, 0x9FFC, "62区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE040, 0xE09E, "63区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE09F, 0xE0FC, "64区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE140, 0xE19E, "65区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE19F, 0xE1FC, "66区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE240, 0xE29E, "67区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE29F, 0xE2FC, "68区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE340, 0xE39E, "69区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE39F, 0xE3FC, "70区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE440, 0xE49E, "71区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE49F, 0xE4FC, "72区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE540, 0xE59E, "73区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE59F, 0xE5FC, "74区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE640, 0xE69E, "75区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE69F, 0xE6FC, "76区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE740, 0xE79E, "77区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE79F, 0xE7FC, "78区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE840, 0xE89E, "79区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE89F, 0xE8FC, "80区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE940, 0xE99E, "81区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xE99F, 0xE9FC, "82区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xEA40, 0xEA9E, "83区"));
            ranges.Add(new ShiftJisHelper.KuRange(0xEA9F, 0xEAA4, "84区"));
        }
        #endregion
    }

    private static System.Text.Encoding ShiftJisEncoding
    {
        get
        {
            // Double-checked locking: the outer test avoids the lock once the encoding exists, and
            // the inner test stops a thread that waited on the lock from creating it a second
            // time.
            if (encoding == null)
            {
                lock (syncRoot)
                {
                    if (encoding == null)
                    {
                        try
                        {
                            encoding = System.Text.Encoding.GetEncoding(932);
                        }
                        catch
                        {
                            // Falling back to ASCII keeps the property non-null. A caller that
                            // passed its isSupported check just before this still gets ASCII once,
                            // which yields one byte per character, so FindRange's two-byte test
                            // fails and it returns null.
                            isSupported = false;
                            encoding = System.Text.Encoding.ASCII;
                        }
                    }
                }
            }
            return encoding;
        }
    }

    /// <summary>
    /// 指定した文字が全角かどうか調べる。
    /// </summary>
    /// <param name="c">調査対象の文字</param>
    /// <returns>true=全角文字、false=半角文字</returns>
    public static bool IsRoundTripChar(char c)
    {
        // Returns true for any character that survives the round trip, whether it encodes to one
        // byte or two.
        return ShiftJisHelper.RoundTrips(new char[] { c });
    }

    /// <summary>
    /// 指定した文字列内の全ての文字が全角かどうか調べる。
    /// </summary>
    /// <param name="chars">調査対象の文字列</param>
    /// <returns>true=全て全角文字、false=途中に半角文字あり</returns>
    public static bool RoundTrips(char[] chars)
    {
        // When the code page is available, an empty array returns true, because nothing is left to
        // fail the comparison.
        if (ShiftJisHelper.isSupported)
        {
            System.Text.Encoding encoding = ShiftJisHelper.ShiftJisEncoding;
            // A character the code page cannot represent is replaced during encoding, so decoding
            // gives back a different character or a different count, and the checks below return
            // false.
            char[] value = encoding.GetChars(encoding.GetBytes(chars));
            if (chars.Length != value.Length)
            {
                return false;
            }
            for (int i = 0; i < chars.Length; i++)
            {
                // Subtracting two chars yields an int, so this is a plain inequality test between
                // each original character and its decoded counterpart.
                if (chars[i] - value[i] != '\0')
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 指定した文字が含まれているレンジを調べる。
    /// </summary>
    /// <param name="c">調査対象の文字</param>
    /// <returns>見つけたレンジ。見つけてないと null。</returns>
    private static ShiftJisHelper.KuRange FindRange(char c)
    {
        if (!ShiftJisHelper.isSupported)
        {
            return null;
        }
        System.Text.Encoding encoding = ShiftJisHelper.ShiftJisEncoding;
        // Encodes the single character, then decodes the bytes to confirm it maps back to itself.
        byte[] bytes = encoding.GetBytes(new char[]
        {
            c
        });
        char[] chars = encoding.GetChars(bytes);
        // Only characters that encode to exactly two bytes and decode back to themselves are
        // looked up; one-byte and unmappable characters fall through to null.
        if (bytes.Length == 2 && chars.Length == 1 && chars[0] - c == '\0')
        {
            // The first byte becomes the high byte of a 16-bit code: bytes 0x82 and 0xA0 give
            // 0x82A0. That code lies in the 0x829F–0x82F1 entry, so TryGetKuName yields "04区" for
            // it.
            int num = ((int)bytes[0] << 8 & 65280 | (int)bytes[1]) & 65535;
            int i = 0;
            int last = ShiftJisHelper.ranges.Count - 1;
            while (i <= last)
            {
                // Shift binds looser than addition, so this is (i + last) / 2; with the 86 table
                // entries, the first probe is index 42.
                int num2 = i + last >> 1;
                ShiftJisHelper.KuRange range = ShiftJisHelper.ranges[num2];
                if (range.Contains(num))
                {
                    return range;
                }
                // The range lies entirely below the code, so the search continues in the upper
                // half; otherwise the code is below this range's start and the lower half is
                // searched.
                if (range.IsAbove(num))
                {
                    i = num2 + 1;
                }
                else
                {
                    last = num2 - 1;
                }
            }
        }
        // Also reached when a valid two-byte code falls in a gap between entries, for example
        // between 0x84BE and 0x889F.
        return null;
    }

    /// <summary>
    /// 指定した文字が全角かどうか調べる。
    /// <br>（指定した文字が指定するエンコードの配列からはみ出す場合、false を返します。）</br>
    /// </summary>
    /// <param name="c">調査対象の文字。</param>
    /// <returns>true=全角文字、false=半角文字</returns>
    public static bool IsInKuRange(char c)
    {
        ShiftJisHelper.KuRange range = ShiftJisHelper.FindRange(c);
        if (range == null)
        {
            return false;
        }
        // Any range found counts, whatever its name.
        return true;
    }

    /// <summary>
    /// 指定した文字が全角で、かつその全角文字の名前を調べる。
    /// </summary>
    /// <param name="c">調査対象の文字</param>
    /// <param name="name">見つけた場合、その名前。見つけてない場合 string.Empty。</param>
    /// <returns>true=調査対象エンコードの全角文字、false=それ以外</returns>
    public static bool TryGetKuName(char c, out string name)
    {
        ShiftJisHelper.KuRange range = ShiftJisHelper.FindRange(c);
        if (range == null)
        {
            name = string.Empty;
            return false;
        }
        // The name comes from the matching table entry, and entries that share a name give the
        // same result.
        name = range.Name;
        return true;
    }

    public static bool IsSingleByteChar(char c)
    {
        if (!ShiftJisHelper.isSupported)
        {
            return false;
        }
        System.Text.Encoding encoding = ShiftJisHelper.ShiftJisEncoding;
        byte[] bytes = encoding.GetBytes(new char[]
        {
            c
        });
        char[] chars = encoding.GetChars(bytes);
        // Requires exactly one byte and an exact round trip, so two-byte and unmappable characters
        // give false.
        if (bytes.Length == 1 && chars.Length == 1 && chars[0] - c == '\0')
        {
            byte b = bytes[0];
            // Only byte values 32 to 126 and 161 to 223 count; any other single byte, such as 0 to
            // 31, gives false.
            if ((b >= 32 && b <= 126) || (b >= 161 && b <= 223))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 全角文字の範囲データ
    /// </summary>
    private class KuRange
    {
        /// <summary>
        /// 開始コード
        /// </summary>
        private int frontCode = 0;

        private int rearCode = 0;
        private string name = null;

        /// <summary>
        /// 構築
        /// </summary>
        /// <param name="frontCode">開始コード</param>
        /// <param name="rearCode">終了コード</param>
        /// <param name="name">全角文字範囲の名前</param>
        public KuRange(int frontCode, int rearCode, string name)
        {
            // The constructor stores the bounds as given and does not check that frontCode is no
            // greater than rearCode.
            this.frontCode = frontCode;
            this.rearCode = rearCode;
            this.name = name;
        }

        /// <summary>
        /// 全角文字範囲の名前
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// 指定したコードが、この範囲内に含まれるか調べる。
        /// </summary>
        /// <param name="code">コード</param>
        /// <returns>true=含まれる。false=含まれない。</returns>
        public bool Contains(int code)
        {
            // Inclusive test, so a one-code entry such as 0x81FC–0x81FC contains exactly that
            // code.
            return code >= this.frontCode && code <= this.rearCode;
        }

        /// <summary>
        /// 指定したコードが、この範囲より小さくて外にあることを調べる。
        /// </summary>
        /// <param name="code">コード</param>
        /// <returns>true=外にある。false=外にない。</returns>
        public bool IsBelow(int code)
        {
            return code < this.frontCode;
        }

        /// <summary>
        /// 指定したコードが、この範囲より大きくて外にあることを調べる。
        /// </summary>
        /// <param name="code">コード</param>
        /// <returns>true=外にある。false=外にない。</returns>
        public bool IsAbove(int code)
        {
            // FindRange uses this to decide which half of the sorted table to search next.
            return code > this.rearCode;
        }
    }
}
