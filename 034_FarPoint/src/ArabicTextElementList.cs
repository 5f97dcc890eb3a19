using System;
using System.Globalization;
using System.Text;

class ArabicTextElementList : ICloneable
{
    #region "Fields"

    // the list that holds the Text elements which make up the
    // string.
    private System.Collections.ArrayList _text = new System.Collections.ArrayList();

    #endregion

    #region "Constructors"
    /// <summary>
    /// base constructor. Creates an ArabicTextElementList containing the
    /// text elements of the passed string.
    /// </summary>
    /// <param name="s"></param>
    public ArabicTextElementList(string s)
    {
        // A null or empty string gives an empty list.
        if (s != null && s != string.Empty && s.Length >= 1)
        {
            TextElementEnumerator tee = StringInfo.GetTextElementEnumerator(s);
            while (tee.MoveNext())
            {
                string str = tee.GetTextElement();
                // A lam followed directly by an alef is stored as one element so the pair stays
                // joined; any other follower is added on its own.
                if (str.Equals("ل"))
                {
                    if (tee.MoveNext())
                    {
                        if (tee.GetTextElement().Equals("ا"))
                        {
                            str += tee.GetTextElement();
                            _text.Add(str);
                        }
                        else
                        {
                            _text.Add(str);
                            // The enumerator has already moved past this element, so it is added
                            // here; going back to the loop head would skip it.
                            _text.Add(tee.GetTextElement());
                        }
                    }
                    else
                    {
                        // A lam at the end of the string stays a single element.
                        _text.Add(str);
                    }
                }
                else
                {
                    _text.Add(str);
                }
            }
        }
    }
    #endregion

    #region "Methods"

    // gets an empty list
    public static ArabicTextElementList Empty
    {
        get
        {
            return new ArabicTextElementList(string.Empty);
        }
    }

    // the indexer. Returns the individual text elements that make up the string.
    public string this[int index]
    {
        get
        {
            if (index >= _text.Count || index < 0)
                throw new IndexOutOfRangeException();
            else
                return (string)_text[index];
        }
    }

    // Obtains the number of text elements
    public int Count
    {
        get
        {
            return _text.Count;
        }
    }
    /// <summary>
    /// creates a copy of this ArabicTextElementList.
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // The copy shares the same element list, so ReverseOrder on either one changes both.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// Joins the given number of text elements, starting at the given index.
    /// </summary>
    public string GetText(int start, int length)
    {
        // Bounds are not checked; a range past Count raises ArgumentOutOfRangeException from the
        // ArrayList.
        StringBuilder sb = new StringBuilder();
        for (int i = start; i < start + length; i++)
            sb.Append(_text[i]);
        return sb.ToString();
    }

    /// <summary>
    /// Finds the first element at or after the given index that starts with one of the given characters.
    /// </summary>
    public int FindNextMatch(char[] chars, int start)
    {
        if (start >= _text.Count || start < 0)
            throw new IndexOutOfRangeException();

        for (int i = start; i < _text.Count; i++)
        {
            string element = (string)_text[i];
            // Only a match at position 0 counts, so a character later in an element, such as the
            // alef in a joined lam-alef, does not match.
            if (element.IndexOfAny(chars) == 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Finds the last element at or before the given index that starts with one of the given characters.
    /// </summary>
    public int FindPreviousMatch(char[] chars, int start)
    {
        if (start >= _text.Count || start < 0)
            throw new IndexOutOfRangeException();

        // The search runs backward and includes start itself, returning -1 when no element down to
        // index 0 matches.
        for (int i = start; i >= 0; i--)
        {
            string element = (string)_text[i];
            if (element.IndexOfAny(chars) == 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Reverses the indexed text chunks in this ArabicTextElementList.
    /// </summary>
    public void ReverseOrder()
    {
        _text.Reverse();
    }
    #endregion
}
