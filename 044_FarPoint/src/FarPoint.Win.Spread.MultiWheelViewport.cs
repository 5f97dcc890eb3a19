/*
 * Splits a string into Unicode text elements and enumerates them in a reordered sequence. Complete
 * 256-element blocks are reordered with the fixed `_BlockPermutation` table, and the trailing
 * partial block is reordered with `_MixArray`, which is shuffled randomly at construction. Each
 * read of `Current` raises the enumerator's `Advanced` event. The owner's `OnAdvanced` handles
 * that event and counts the elements that `Matcher` accepts in full. `GetEnumerator` zeroes that
 * count before each enumeration, and `MatchCount` reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

internal class ScrambledText : IEnumerable
{
  /// <summary>
  /// Size of each block that is reordered as a unit.
  /// </summary>
  private const int _BlockCount = 256;
  /// <summary>
  /// Holds shuffled offsets for the trailing partial block; it is only built when the element count
  /// is not a multiple of 256.
  /// </summary>
  private int[] _MixArray;
  /// <summary>
  /// Length of the trailing partial block, or 0 when there is none.
  /// </summary>
  private int _NoMixSize;
  private List<string> _SourceCharacterList;
  private int _CurIndex;
  private int _SourceCharIndexOfAfterMix;
  private TextSource _Converter;
  private FilterFactory _Matcher;

  public List<string> Elements
  {
    get
    {
      if (this._SourceCharacterList == null)
        this._SourceCharacterList = new List<string>();
      return this._SourceCharacterList;
    }
  }

  public FilterFactory Matcher
  {
    get
    {
      // Resolved lazily from the converter; stays null while no converter was given.
      if (this._Matcher == null && this._Converter != null)
        this._Matcher = this._Converter.p_a;
      return this._Matcher;
    }
  }

  public int MatchCount
  {
    get
    {
      return this._CurIndex;
    }
    set
    {
      this._SourceCharIndexOfAfterMix = value;
    }
  }

  private int[] _BlockPermutation = new int[]
  {
    127, 75, 147, 67, 214, 87, 33, 108, 123, 161, 190, 63, 66, 191, 51, 202,
    144, 83, 213, 118, 64, 136, 49, 255, 243, 114, 60, 244, 4, 11, 153, 253,
    103, 16, 37, 226, 199, 111, 174, 218, 104, 48, 122, 80, 182, 55, 215, 69,
    72, 61, 164, 231, 194, 38, 241, 85, 250, 59, 249, 207, 126, 205, 152, 187,
    43, 128, 177, 232, 197, 99, 237, 223, 29, 0, 137, 160, 166, 192, 13, 130,
    88, 179, 154, 240, 184, 24, 222, 42, 211, 78, 178, 200, 228, 6, 5, 140,
    138, 115, 79, 206, 107, 124, 82, 2, 201, 143, 76, 227, 94, 28, 53, 204,
    235, 112, 44, 22, 234, 25, 23, 68, 248, 208, 93, 70, 212, 54, 239, 86,
    141, 109, 229, 14, 45, 106, 139, 185, 236, 129, 65, 246, 252, 56, 105, 7,
    135, 146, 30, 95, 148, 102, 170, 230, 39, 117, 18, 193, 238, 247, 132, 221,
    62, 225, 50, 203, 77, 196, 172, 125, 100, 156, 183, 131, 32, 84, 110, 26,
    198, 220, 8, 73, 168, 149, 116, 151, 167, 155, 134, 120, 27, 165, 46, 21,
    101, 52, 169, 195, 9, 15, 219, 57, 173, 71, 89, 209, 171, 189, 36, 251,
    163, 1, 162, 133, 224, 40, 150, 92, 159, 19, 96, 188, 58, 74, 145, 35,
    180, 175, 142, 245, 158, 17, 97, 181, 20, 31, 157, 176, 98, 119, 10, 47,
    113, 3, 242, 254, 12, 81, 41, 210, 217, 216, 186, 34, 91, 90, 121, 233
  };

  private Random _Random = new Random();

  public ScrambledText(TextSource converter, string source)
  {
    this._Converter = converter;
    // Turns a null source into an empty string so the split yields an empty list.
    if (string.IsNullOrEmpty(source))
      source = string.Empty;
    // Splitting by text elements keeps surrogate pairs and combining sequences together as one
    // item.
    this._SourceCharacterList = ScrambledText.SplitTextElements(source);
    this.BuildMixArray();
  }

  private static List<string> SplitTextElements(string ss)
  {
    List<string> stringList = new List<string>();
    TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(ss);
    textElementEnumerator.Reset();
    while (textElementEnumerator.MoveNext())
      stringList.Add(textElementEnumerator.GetTextElement());
    return stringList;
  }

  private void BuildMixArray()
  {
    this._NoMixSize = 0;
    if (this._SourceCharacterList.Count <= 0)
      return;
    // For 600 elements, 600 % 256 = 88, so the last 88 elements (indices 512 to 599) get a random
    // order.
    this._NoMixSize = this._SourceCharacterList.Count % _BlockCount;
    if (this._NoMixSize == 0)
      return;
    this._MixArray = new int[this._NoMixSize];
    for (int index = 0; index < this._NoMixSize; ++index)
      this._MixArray[index] = index;
    // Performs as many random pair swaps as the block has slots.
    for (int count = 0; count < this._NoMixSize; ++count)
    {
      int first = this._Random.Next(this._NoMixSize);
      int second = this._Random.Next(this._NoMixSize);
      // The XOR swap needs distinct slots, because swapping a slot with itself would zero it.
      if (first != second)
      {
        this._MixArray[first] ^= this._MixArray[second];
        this._MixArray[second] ^= this._MixArray[first];
        this._MixArray[first] ^= this._MixArray[second];
      }
    }
  }

  private void OnAdvanced(object sender, EventArgs e)
  {
    ScrambledText.ScrambledTextEnumerator ca = sender as ScrambledText.ScrambledTextEnumerator;
    if (ca != null)
    {
      bool matched = false;
      int fplen;
      string element = ca.currentElement;
      // Walks the element piece by piece: `xdo` reports a match and its length `fplen`, and the
      // loop skips past that length. The element counts only if every piece matches; an empty
      // element leaves `matched` false.
      for (int index = 0; index < element.Length; ++index)
      {
        matched = this.Matcher.xdo(element, index, out fplen);
        if (!matched)
          break;
        index += fplen - 1;
      }
      if (matched)
        ++this._CurIndex;
    }
  }

  public IEnumerator GetEnumerator()
  {
    // The counters live on the owner, so every enumerator from this instance shares them.
    this._CurIndex = 0;
    this._SourceCharIndexOfAfterMix = 0;
    ScrambledText.ScrambledTextEnumerator enumerator = new ScrambledText.ScrambledTextEnumerator(this);
    enumerator.Advanced += new EventHandler(this.OnAdvanced);
    return (IEnumerator) enumerator;
  }

  private class ScrambledTextEnumerator : IEnumerator
  {
    private ScrambledText _Owner;
    private List<string> _SourceList;
    internal string currentElement;
    private int _BlockEndIndex;
    private int _CurrentIndex;
    private EventHandler _AdvancedHandler;

    public ScrambledTextEnumerator(ScrambledText owner)
    {
      this._Owner = owner;
      this._SourceList = owner.Elements;
      this._CurrentIndex = -1;
      // Start index of the trailing partial block; for 600 elements this is 600 - 88 = 512.
      this._BlockEndIndex = this._SourceList.Count - this._SourceList.Count % _BlockCount;
    }

    private string GetCurrentElement()
    {
      // Each read of `Current` raises `Advanced`, so reading the same element twice counts it
      // twice; reads before `MoveNext` or after the end throw.
      if (this._CurrentIndex >= 0 && this._CurrentIndex < this._SourceList.Count)
      {
        if (this._AdvancedHandler != null)
          this._AdvancedHandler((object) this, EventArgs.Empty);
        return this.currentElement;
      }
      throw new ArgumentOutOfRangeException();
    }

    internal event EventHandler Advanced
    {
      add
      {
        // Lock-free subscribe: the combined delegate is retried until no other thread changed the
        // field in between.
        EventHandler eventHandler = this._AdvancedHandler;
        EventHandler comparand;
        do
        {
          comparand = eventHandler;
          EventHandler location = comparand + value;
          eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._AdvancedHandler, location, comparand);
        }
        while (eventHandler != comparand);
      }
      remove
      {
        EventHandler eventHandler = this._AdvancedHandler;
        EventHandler comparand;
        do
        {
          comparand = eventHandler;
          EventHandler location = comparand - value;
          eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._AdvancedHandler, location, comparand);
        }
        while (eventHandler != comparand);
      }
    }

    public object Current
    {
      get
      {
        return (object) this.GetCurrentElement();
      }
    }

    public bool MoveNext()
    {
      if (this._CurrentIndex < this._SourceList.Count - 1)
      {
        ++this._CurrentIndex;
        // Indices below `_BlockEndIndex` take their offset from the fixed table, and later ones
        // from `_MixArray`. For index 530 in a 600-element list: 530 >= 512, so the offset is
        // `_MixArray[18]` and the element is 256 * 2 + offset, which stays below 600 because
        // offsets are below 88.
        int ndx = this._CurrentIndex >= this._BlockEndIndex
          ? this._Owner._MixArray[this._CurrentIndex % _BlockCount]
          : this._Owner._BlockPermutation[this._CurrentIndex % _BlockCount];
        this.currentElement = this._SourceList[_BlockCount * (this._CurrentIndex / _BlockCount) + ndx];
        return true;
      }
      // Pins the index at Count so `Current` throws after enumeration ends.
      this._CurrentIndex = this._SourceList.Count;
      return false;
    }

    public void Reset()
    {
      // Only rewinds this enumerator; the owner's match count is left untouched.
      this.currentElement = string.Empty;
      this._CurrentIndex = -1;
    }
  }
}
