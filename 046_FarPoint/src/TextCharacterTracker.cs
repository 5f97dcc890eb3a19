/*
 * Keeps a set of characters in step with Text and decides whether to push the text to the
 * validation host. Setting Text to a new value calls UpdateCharacters, which classifies each
 * character with char.Is* tests and rebuilds the set. When every character passes the flag test,
 * the text is copied to Parent.Text. Otherwise every character of the text joins the set. Empty or
 * null text loads the built-in default characters instead and clears Parent.Text. ContainsString
 * then queries the set.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;

class TextCharacterTracker
{
    private const string _defaultCharacters = "This string is meaningless, and users are not expacted to see this in plain code.";

    private ValidationContainer _container;

    public ValidationHost CachedParent;

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            // Re-assigning the same string skips the rebuild. Because _text starts empty, a first
            // assignment of "" does nothing, while null still triggers a rebuild that is treated
            // as empty.
            if (value != _text)
            {
                _text = value;
                UpdateCharacters(value);
            }
        }
    }

    public ValidationHost Parent
    {
        get
        {
            // Resolves the host lazily from the container and keeps it afterwards; CachedParent is
            // public, so outside code can also set it directly.
            if (CachedParent == null && _container != null)
            {
                CachedParent = _container.Host;
            }
            return CachedParent;
        }
    }

    private string _text = string.Empty;

    /// <summary>
    /// Keyed by character code, with each value holding that character as a one-character string;
    /// ContainsString searches the values.
    /// </summary>
    private Dictionary<int, string> _characters = new Dictionary<int, string>();

    public TextCharacterTracker(ValidationContainer container)
    {
        _container = container;
    }

    private void UpdateCharacters(string text)
    {
        _characters.Clear();
        if (!string.IsNullOrEmpty(text))
        {
            // Counts characters whose class flags pass the test below; only a count equal to the
            // text length pushes the text to Parent.
            int matchCount = 0;
            for (int i = 0; i < text.Length; i++)
            {
                var character = text[i];
                // Each char.Is* test that holds sets its own bit, so one character can carry
                // several bits, such as letter, letter-or-digit and lower case.
                uint flags = 0u;
                if (char.IsControl(character))
                {
                    flags |= 1u;
                }
                if (char.IsDigit(character))
                {
                    flags |= 4u;
                }
                if (char.IsHighSurrogate(character))
                {
                    flags |= 2u;
                }
                if (char.IsLetter(character))
                {
                    flags |= 16u;
                }
                if (char.IsLetterOrDigit(character))
                {
                    flags |= 64u;
                }
                if (char.IsLower(character))
                {
                    flags |= 128u;
                }
                if (char.IsLowSurrogate(character))
                {
                    flags |= 2048u;
                }
                if (char.IsNumber(character))
                {
                    flags |= 8192u;
                }
                if (char.IsPunctuation(character))
                {
                    flags |= 65536u;
                }
                if (char.IsSeparator(character))
                {
                    flags |= 524288u;
                }
                if (char.IsSurrogate(character))
                {
                    flags |= 8388608u;
                }
                if (char.IsSymbol(character))
                {
                    flags |= 16777216u;
                }
                if (char.IsUpper(character))
                {
                    flags |= 134217728u;
                }
                if (char.IsWhiteSpace(character))
                {
                    flags |= 1073741824u;
                }
                // A character counts when "its flags hit either of the first two masks" and "its
                // flags hit the third mask" are both true or both false.
                if (!(((flags & 0x84221110u) > 0u || (flags & 0x10444224u) != 0) ^ (flags & 0x22108448u) != 0))
                {
                    matchCount++;
                }
                // Records characters that also appear in the default set, each only once.
                if (TextCharacterTracker._defaultCharacters.IndexOf(character) >= 0 && !_characters.ContainsKey(character))
                {
                    _characters.Add(character, character.ToString());
                }
            }
            // If even one character of a five-character text fails, all distinct characters of the
            // text are added and Parent.Text is left unchanged.
            if (matchCount < text.Length)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    char key = text[i];
                    if (!_characters.ContainsKey(key))
                    {
                        _characters.Add(key, key.ToString());
                    }
                }
            }
            else
            {
                // Requires Parent to resolve to a host; a null Parent makes this assignment throw.
                Parent.Text = text;
            }
        }
        else
        {
            for (int i=0; i < TextCharacterTracker._defaultCharacters.Length; i++)
            {
                char key = TextCharacterTracker._defaultCharacters[i];
                if (!_characters.ContainsKey(key))
                {
                    _characters.Add(key, key.ToString());
                }
            }
            Parent.Text = "";
        }
    }

    public bool ContainsString(string value)
    {
        // An empty set always answers false, and only one-character strings can ever match.
        if (_characters.Count > 0)
        {
            return _characters.ContainsValue(value);
        }
        return false;
    }
}
