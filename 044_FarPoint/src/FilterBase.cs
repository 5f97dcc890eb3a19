using System;
using System.Collections.Generic;

/// <summary>
/// Base for the character filters; subclasses override MatchAt and ScanSegment, and this class
/// turns their answers into accepted or dropped text.
/// </summary>
[Serializable]
internal class FilterBase
{
    /// <summary>
    /// Indicate this filter is positive character filter or not.     
    /// If this value is true, all characters are valid except the characters that the filter does not include.
    /// If this value is false, all characters are not valid except the characters that the filter includes.
    /// </summary>
    private bool isPositive = true;

    /// <summary>
    /// When true, a rejected position gets a second chance through ScanSegment and text-element
    /// matching before it is dropped.
    /// </summary>
    private bool isSurrogateFilterEnabled = true; 
    /// <summary>
    /// Initializes a new instance of the <see cref="FilterBase"/> class.
    /// </summary>
    public FilterBase()
    {
    }

    /// <summary>
    /// Indicate this filter is positive character filter or not.     
    /// If this value is true, all characters are valid except the characters that the filter does not include.
    /// If this value is false, all characters are not valid except the characters that the filter includes.
    /// </summary>
    public bool Matching
    {
        get { return this.isPositive; }
        set { this.isPositive = value; }
    }

    public bool Searching
    {
        get { return this.isSurrogateFilterEnabled; }
        set { this.isSurrogateFilterEnabled = value; }
    }

    /// <summary>
    /// Judge the given character is valid or invalid
    /// </summary>
    /// <param name="ch">The character to judge</param>
    /// <returns>The judging result</returns>
    public bool AcceptsChar(char ch)
    {
        int frontIndex;
        // The single character is wrapped in a string so the same MatchAt path serves both per-key
        // and per-string checks; the length it reports is ignored here.
        return this.MatchAt(ch.ToString(), 0, out frontIndex);
    }

    /// <summary>
    /// Judge the 1 or 2 depth character string is valid or invalid
    /// </summary>
    /// <param name="inputString">The target string</param>
    /// <param name="startIndex">The start index to the target string</param>
    /// <param name="frontIndex">In this, the front indexgot from judging</param>
    public virtual bool MatchAt(string inputString, int startIndex, out int frontIndex)
    {
        // Reports a length of one so that callers always advance, even though this base class
        // accepts nothing.
        frontIndex = 1;
        return false;
    }

    /// <summary>
    /// Remove the invalid character from the given string
    /// </summary>
    /// <param name="inputString">The target string</param>
    /// <param name="startIndex">The startIndex</param>
    /// <returns>Removed result</returns>
    public string ReadNext(string inputString, ref int startIndex)
    {
        int frontIndex = 1;
        int baseStartIndex = startIndex;
        string returnString = this.ReadToken(inputString, ref startIndex, out frontIndex);
        //---- removed result is null(string empty)
        if (string.IsNullOrEmpty(returnString))
        {
            // Nothing was kept, so the cursor is put back where it was and the caller sees no
            // progress from this read.
            startIndex = baseStartIndex;
        }
        return returnString;
    }

    public string ReadToken(string inputString, ref int startIndex, out int frontIndex)
    {
        // Out-of-range or empty input still moves the cursor on by one, so a loop that reads until
        // the end cannot spin in place.
        if (inputString == null || inputString.Length == 0 || startIndex < 0 || startIndex >= inputString.Length) 
        {
            frontIndex = 1;
            startIndex += 1;
            return string.Empty; 
        }

        string returnString = string.Empty;
        frontIndex = 1;

        // The character or string in current startIndex is valid or invalid
        bool isValid = this.MatchAt(inputString, startIndex, out frontIndex);

        //---- 1 or 2 depth character string is valid
        if ((isValid && this.isPositive) || (!isValid && !this.isPositive))
        {
            returnString = inputString.Substring(startIndex, frontIndex);
        }
        else if (this.isSurrogateFilterEnabled)
        {
            returnString = RemoveInvalidStringWithSurrogate(inputString, startIndex, ref frontIndex);
        }
        
        // A zero length from MatchAt or the surrogate path is raised to one, so the cursor always
        // moves forward at least one position.
        if (frontIndex == 0) frontIndex = 1;

        startIndex += frontIndex;

        return returnString;
    }

    /// <summary>
    /// Second chance for a rejected position: first the segment from ScanSegment is tried, and then
    /// each text element starting at startIndex, using the same positive or negative rule as
    /// ReadToken.
    /// </summary>
    private string RemoveInvalidStringWithSurrogate(string inputString, int startIndex, ref int frontIndex)
    {
        bool isValid = false;
        bool validSurrogate;
        string retString = this.ScanSegment(inputString, startIndex, ref frontIndex, out validSurrogate);
        if (!string.IsNullOrEmpty(retString))
        {
            for (int i = 0; i < retString.Length; i++)
            {
                int frontIndex2 = 1;
                // Every character in the segment has to pass, honouring multi-character matches; a
                // single failure rejects the whole segment.
                isValid = this.isPositive ? this.MatchAt(retString, i, out frontIndex2) : !this.MatchAt(retString, i, out frontIndex2);
                if (!isValid)
                {
                    break;
                }
                i += (frontIndex2 - 1);
            }

            if (isValid)
            {
                return retString;
            }
        }

        // When ScanSegment marked the segment as a valid surrogate but it failed the check,
        // nothing is kept and the text-element fallback is skipped.
        if (validSurrogate) return string.Empty;

        TextElement element = TextElement.FromString(inputString, startIndex);
        CharCursor enumerator = element.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string elementString = new string(enumerator.Current);
            for (int i = 0; i < elementString.Length; i++)
            {
                int frontIndex2 = 1;
                isValid = this.isPositive ? this.MatchAt(elementString, i, out frontIndex2) : !this.MatchAt(elementString, i, out frontIndex2);
                if (!isValid)
                {
                    break;
                }
                i += (frontIndex2 - 1);
            }

            if (isValid)
            {
                // On success the cursor advances past the whole element, not just the first
                // character.
                frontIndex = element.Characters.Length;
                return elementString;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Base version finds no segment and reports no surrogate, so RemoveInvalidStringWithSurrogate
    /// goes straight to the text-element fallback.
    /// </summary>
    public virtual string ScanSegment(string inputString, int startIndex, ref int frontIndex, out bool validSurrogate)
    {
        validSurrogate = false;
        return string.Empty;
    }
    
    /// <summary>
    /// Add the filter instance to the list
    /// </summary>
    /// <typeparam name="T">The target type</typeparam>
    /// <returns>The list contains the type instance</returns>
    public virtual List<T> CollectFilters<T>() where T : FilterBase
    {
        List<T> returnTypeInstancesList = new List<T>();

        // Returns a list holding this filter only if it is a T; otherwise the list is empty, never
        // null.
        T instance = this as T;

        if (instance != null)
            returnTypeInstancesList.Add(instance);

        return returnTypeInstancesList;
    }
}
