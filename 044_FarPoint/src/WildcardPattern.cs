/*
 * Parses and matches wildcard patterns in which '*' stands for any run of characters, '?' for one
 * character and '~' makes the next character literal, plus helpers that add or strip those '~'
 * escapes. Parse turns a pattern into PatternToken values ending with an End token. MatchTokens
 * walks those tokens against a string case-insensitively and backtracks to the latest star on a
 * mismatch. LongIntUnion overlays a long with two ints. BitVector is a resizable bit array packed
 * into uint words; its insert and remove operations shift the trailing bits through GetBits,
 * Length and SetBits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;


/// <summary>
/// Low shares the first four bytes of Raw and High the next four; which half of the number each one
/// sees follows the machine's byte order.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct LongIntUnion
{
    [FieldOffset(0)]
    public long Raw;
    [FieldOffset(0)]
    public int Low;
    [FieldOffset(4)]
    public int High;
    public LongIntUnion(long num)
    {
        // A struct constructor must assign every field, so Low and High are zeroed before Raw
        // overwrites the same eight bytes.
        High = 0;
        Low = 0;
        Raw = num;
    }
}


[Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PatternToken
{
    // Fields
    public const int Star = 0;
    public const int AnyChar = 1;
    public const int Literal = 2;
    public const int End = 3;
    /// <summary>
    /// One of Star, AnyChar, Literal or End.
    /// </summary>
    public int Kind;
    /// <summary>
    /// The single character a Literal token matches; empty for the other kinds.
    /// </summary>
    internal string Text;

    public PatternToken(int num)
    {
        Kind = num;
        Text = string.Empty;
    }

    public PatternToken(char cha)
    {
        Kind = Literal;
        Text = cha.ToString();
    }
}



internal class WildcardPattern
{
    public static bool MatchTokens(PatternToken[] tokens, string text)
    {
        // start is where the current attempt begins in text, and tokenStart is the token after the
        // latest star. After a star, each mismatch retries from tokenStart with start one
        // character later, letting the star take one more character. Example: the tokens for "a*c"
        // against "abc" match 'a', record the star at text position 1, fail 'c' against 'b', retry
        // from position 2 and match.
        int start = 0;
        int length = text.Length;
        int last = tokens.Length - 1;
        int tokenStart = 0;
        int position;
        int index;
        bool afterStar = false;
        while (true)
        {
            position = start;
            index = tokenStart;
            bool restart = false;
            while (position < length && !restart)
            {
                switch (tokens[index].Kind)
                {
                    case PatternToken.AnyChar:
                        index++;
                        position++;
                        break;

                    case PatternToken.Literal:
                        // Compares one character under current-culture, case-insensitive rules.
                        if (string.Compare(text, position, tokens[index].Text, 0, 1, StringComparison.CurrentCultureIgnoreCase) != 0)
                        {
                            if (!afterStar)
                            {
                                return false;
                            }
                            start++;
                            restart = true;
                            break;
                        }
                        index++;
                        position++;
                        break;

                    // Reaching End with text still left fails unless a star can take more
                    // characters.
                    case PatternToken.End:
                        if (!afterStar)
                        {
                            return false;
                        }
                        start++;
                        restart = true;
                        break;

                    case PatternToken.Star:
                        afterStar = true;
                        start = position;
                        tokenStart = index + 1;
                        // A star at the last index matches whatever remains at once.
                        if (index >= last)
                        {
                            return true;
                        }
                        restart = true;
                        break;
                }
            }
            if (!restart)
            {
                break;
            }
        }
        // The text is used up. The match holds if every token was consumed, if only a star and one
        // final token remain, or if only End remains.
        return (index > last) || ((index == (last - 1)) && (tokens[index].Kind == PatternToken.Star)) || ((index == last) && (tokens[index].Kind == PatternToken.End));
    }

    /// <summary>
    /// A '~' skips the character after it, so "~*" holds no wildcard but "~~*" does.
    /// </summary>
    internal static bool HasWildcard(string str)
    {
        string prfLst = "?*";
        char prf = '~';
        int pos = 0;
        for (; pos < str.Length; pos++)
        {
            char c = str[pos];
            if (c == prf)
            {
                pos++;
            }
            else if (prfLst.Contains(c.ToString()))
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Returns null for null or empty input. A run of stars becomes one Star token, and a '~' at
    /// the very end is dropped. Example: "a**~?" gives Literal a, Star, Literal ?, End.
    /// </summary>
    public static PatternToken[] Parse(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        List<PatternToken> list = new List<PatternToken>();
        for (int i = 0, last = name.Length - 1; i <= last; i++)
        {
            char ch = name[i];
            switch (ch)
            {
                case '*':
                    list.Add(new PatternToken(PatternToken.Star));
                    while ((i < last) && (name[i + 1] == '*'))
                    {
                        i++;
                    }
                    continue;
                case '?':
                    list.Add(new PatternToken(PatternToken.AnyChar));
                    continue;
            }

            if (ch == '~')
            {
                if (i < last)
                {
                    i++;
                    list.Add(new PatternToken(name[i]));
                }
            }
            else
            {
                list.Add(new PatternToken(name[i]));
            }
        }
        list.Add(new PatternToken(PatternToken.End));
        return list.ToArray();
    }

    private static char[] wildcardChars = new char[] { '?', '*' };

    /// <summary>
    /// Leaves the string alone unless it holds '?' or '*'. Tildes are doubled first so the tildes
    /// added before '?' and '*' are not doubled again: "a~b?" becomes "a~~b~?".
    /// </summary>
    internal static string EscapeWildcards(string str)
    {
        if (str.IndexOfAny(wildcardChars) >= 0)
        {
            return str.Replace("~", "~~").Replace("?", "~?").Replace("*", "~*");
        }
        return str;
    }

    /// <summary>
    /// Keeps only literal characters and drops wildcards; null gives an empty string.
    /// </summary>
    internal static string ToLiteralText(PatternToken[] tokens)
    {
        if (tokens == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(tokens.Length);
        foreach (PatternToken token in tokens)
        {
            if (token.Kind == PatternToken.Literal)
            {
                builder.Append(token.Text);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// True only when the string ends in an unpaired '~'. Each '~' consumes the character after it,
    /// so "a~" gives true and "a~~" false.
    /// </summary>
    internal static bool HasEscape(string s_trings)
    {
        if (string.IsNullOrEmpty(s_trings))
        {
            return false;
        }
        char prot = '~';
        for (int i = 0; i < s_trings.Length; i++)
        {
            if (s_trings[i] == prot)
            {
                if (i < (s_trings.Length - 1))
                {
                    i++;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Strings without '?' or '*' come back unchanged, even if they hold '~'. Otherwise each '~' is
    /// dropped and the character after it kept as is, and a trailing lone '~' is dropped: "~*a~~"
    /// becomes "*a~".
    /// </summary>
    internal static string Unescape(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        if (str.IndexOfAny(wildcardChars) < 0)
        {
            return str;
        }
        StringBuilder builder = new StringBuilder();
        int startIndex = 0;
        int lastIndex = str.Length - 1;
        while (true)
        {
            int index = str.IndexOf('~', startIndex);
            if (index == -1)
            {
                builder.Append(str, startIndex, (lastIndex - startIndex) + 1);
                break;
            }

            if (index > startIndex)
            {
                 builder.Append(str, startIndex, index - startIndex);
            }
            index++;
            if (index > lastIndex)
            {
                break;
            }
            builder.Append(str[index]);
            if (index == lastIndex)
            {
                break;
            }
            startIndex = index + 1;
        }
        return builder.ToString();
    }

}



/// <summary>
/// Bit i lives in word i / 32 under mask 1 &lt;&lt; (i % 32). The Length setter zeroes bits when
/// shrinking, so bits at or beyond length stay zero and later growth exposes cleared bits.
/// </summary>
internal class BitVector
{
    // Fields
    private uint[] m_bitArray;
    private const int MAXLENGTH = 0x7fffffff;
    private const int MINLENGTH = 0x20;


    protected int length;

    /// <summary>
    /// Returns a word count, not a bit count: the words needed, rounded up to a power of two of at
    /// least 32. For 5000 bits, 157 words round up to 256, and any length up to 1024 bits gets 32
    /// words.
    /// </summary>
    private int To32uintL(int length)
    {
        int wordCount = length / 0x20;
        if ((length % 0x20) != 0)
        {
            wordCount++;
        }
        int capacity = 0x20;
        while ((capacity < wordCount) && (capacity <= MAXLENGTH))
        {
            capacity = capacity << 1;
        }
        if (capacity < 0)
        {
            capacity = MAXLENGTH;
        }
        return capacity;
    }

    // Methods
    public BitVector(int num1)
    {
        if ((num1 < 0) || (num1 > MAXLENGTH))
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidLength"),
                new object[] { num1.ToString(), MAXLENGTH.ToString() }));
        }
        int length = this.To32uintL(num1);
        this.m_bitArray = new uint[length];
        this.length = num1;
    }

    public bool[] GetBits(int index, int count)
    {
        // index must lie inside the vector even when count is 0, and a count of 0 returns null
        // rather than an empty array.
        if ((index < 0) || (index >= this.length))
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        if (this.length < (index + count))
        {
            throw new ArgumentException();
        }
        if (count == 0)
        {
            return null;
        }
        bool[] sets = new bool[count];
        int wordIndex = index / 0x20;
        int bitIndex = index % 0x20;
        int i = 0;
        while (i < count)
        {
            uint word = this.m_bitArray[wordIndex];
            uint mask = ((uint)1) << bitIndex;
            while (i < count)
            {
                sets[i] = (word & mask) == mask;
                bitIndex++;
                i++;
                // Reading moves to the next word once the bit position reaches 32.
                if (bitIndex == 0x20)
                {
                    bitIndex = 0;
                    wordIndex++;
                    break;
                }
                mask = mask << 1;
            }
        }
        return sets;
    }

     
    public void ClearRange(int index, int count)
    {
        if (index < 0 || index >= this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        if (this.length < (index + count))
        {
            throw new ArgumentException();
        }
        if (count != 0)
        {
            int firstWord = index / 0x20;
            int lastIndex = (index + count) - 1;
            int lastWord = lastIndex / 0x20;
            // Partial words at either end go through SetBits with arrays of false, and the whole
            // words between them are zeroed directly.
            if (firstWord == lastWord)
            {
                bool[] sets = new bool[count];
                this.SetBits(index, sets);
            }
            else
            {
                int firstBit = index % 0x20;
                if (firstBit > 0)
                {
                    bool[] sets2 = new bool[0x20 - firstBit];
                    this.SetBits(index, sets2);
                }
                else
                {
                    // The range starts on a word boundary, so stepping firstWord back lets the
                    // loop below zero that word whole; lastWord++ does the same at the other end.
                    // Example: index 40, count 60 clears bits 40-63 and 96-99 through SetBits and
                    // zeroes word 2 directly.
                    firstWord--;
                }
                int lastBit = lastIndex % 0x20;
                if (lastBit < 0x1f)
                {
                    bool[] sets3 = new bool[lastBit + 1];
                    this.SetBits(lastIndex - lastBit, sets3);
                }
                else
                {
                    lastWord++;
                }
                for (int i = firstWord + 1; i < lastWord; i++)
                {
                    this.m_bitArray[i] = 0;
                }
            }
        }
    }

    public void ClearAll()
    {
        for (int i = 0; i < this.m_bitArray.Length; i++)
        {
            this.m_bitArray[i] = 0;
        }

    }


    
    public void SetBits(int index, bool[] value)
    {
        if (index < 0 || index >= this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        // index is validated before a null or empty value returns early.
        if (value == null || value.Length == 0)
        {
            return;
        }
        int count = value.Length;
        if (this.length < (index + count))
        {
            throw new ArgumentException();
        }
        int wordIndex = index / 0x20;
        int bitIndex = index % 0x20;
        int i = 0;
        // Each word is read once, updated bit by bit, and written back before moving on.
        while (i < count)
        {
            uint word = this.m_bitArray[wordIndex];
            uint mask = ((uint)1) << bitIndex;
            while (i < count)
            {
                if (value[i])
                {
                    word |= mask;
                }
                else
                {
                    word &= ~mask;
                }
                bitIndex++;
                i++;
                if (bitIndex == 0x20)
                {
                    break;
                }
                mask = mask << 1;
            }
            this.m_bitArray[wordIndex] = word;
            if (bitIndex == 0x20)
            {
                bitIndex = 0;
                wordIndex++;
            }
        }
    }

    /// <summary>
    /// index may equal Length, which appends. Example: with length 10, InsertBits(3, 2) saves bits
    /// 3-9, grows to 12, clears 3-4 and writes the saved bits to 5-11.
    /// </summary>
    public void InsertBits(int index, int count)
    {
        if ((index < 0) || (index > this.length))
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"),
                new object[] { index.ToString(), this.length.ToString() }));
        }
        if (((count <= 0) || (count + this.length) > MAXLENGTH))
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"),
                new object[] { count.ToString(), (MAXLENGTH - this.length).ToString() }));
        }
        bool[] UnderLowArea = (index == this.length) ? null : this.GetBits(index, this.length - index);
        this.Length = this.length + count;
        // The gap still holds the old bits that were just copied out, so it must be cleared.
        this.ClearRange(index, count);
        if (UnderLowArea != null)
        {
            this.SetBits(index + count, UnderLowArea);
        }
    }


    /// <summary>
    /// Saves the bits after the removed range, shrinks Length, which zeroes the vacated tail, and
    /// writes the saved bits back at index. Example: with length 10, RemoveBits(2, 3) saves bits
    /// 5-9, shrinks to 7 and writes them to 2-6.
    /// </summary>
    public void RemoveBits(int index, int count)
    {
        if (index < 0 || index >= this.length)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"),
                new object[] { index.ToString(), this.length.ToString() }));
        }
        if ((count <= 0) || (count > (this.length - index)))
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"),
                new object[] { count.ToString(), this.length.ToString() }));
        }

        bool[] UnderLowArea = (index == (this.length - count)) ? null : this.GetBits(index + count, ((this.length - index) - count));
        this.Length = this.length - count;
        if (UnderLowArea != null)
        {
            this.SetBits(index, UnderLowArea);
        }

    }


    // Properties
    public int Length
    {
        get
        {
            return this.length;
        }
        set
        {
            if ((value < 0) || (value > MAXLENGTH))
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidLength"),
                    new object[] { value.ToString(), MAXLENGTH.ToString() }));
            }
            // Storage only ever grows.
            int num = this.To32uintL(value);
            if (num > this.m_bitArray.Length)
            {
                Array.Resize<uint>(ref this.m_bitArray, num);
            }
            // Bits from value to the old length are cleared while length still holds the old
            // value, which ClearRange's bounds check needs.
            if (this.length > value)
            {
                this.ClearRange(value, this.length - value);
            }
            this.length = value;
        }
    }

    /// <summary>
    /// Reads or writes one bit through GetBits and SetBits, so the same index checks apply.
    /// </summary>
    public bool this[int index]
    {
        get
        {
            bool[] sets = this.GetBits(index, 1);
            return sets[0];
        }
        set
        {
            bool[] list = new bool[] { value };
            this.SetBits(index, list);
        }
    }


}
