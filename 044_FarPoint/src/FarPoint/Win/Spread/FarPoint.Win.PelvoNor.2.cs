using System;
using System.Collections;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
/** 
 * A character unit used when comparing text.
 */
internal abstract class TextElement {
    /** 
     * Gets the characters that make up the element.
     * @return char[]
     */
    public abstract char[] Characters {
        get;
    }
    /** 
     * Gets the normalized base character used for comparison.
     * @return char
     */
    public abstract char BaseChar {
        get;
    }
    /** 
     * Gets a cursor over the character variants of the element.
     * @return CharCursor
     */
    public abstract CharCursor GetEnumerator();
    /** 
     * Checks for equality.
     * @param obj The object to compare against
     * @return bool
     */
    public override bool Equals(object obj) {
        // Equality ignores the concrete subtype and the character count, so a one-character
        // element and a two-character element with the same base character are equal.
        return obj is TextElement && BaseChar == ((TextElement)obj).BaseChar;
    }
    /** 
     * Gets hashcode
     * @return int
     */
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    /** 
     * Checks for equality
     * @param left left object
     * @param right right object
     * @return bool
     */
    public static bool operator ==(TextElement left, TextElement right) {
        // Same reference, including both null, counts as equal; a single null never equals an
        // element, and otherwise only BaseChar decides.
        if (ReferenceEquals(left, right)) {
            return true;
        }
        if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) {
            return false;
        }
        return left.BaseChar == right.BaseChar;
    }
    /** 
     * Checks for inequality
     * @param left left object
     * @param right right object
     * @return bool
     */
    public static bool operator !=(TextElement left, TextElement right) {
        return !(left == right);
    }
    /** 
     * Factory to create an element from a character.
     * @param ch character
     * @return TextElement
     */
    public static TextElement FromChar(char ch) {
        if (CharClassifier.m_ab(ch)) {
            return new SingleCharTextElement(ch);
        }
        if (CharClassifier.m_j(ch) || CharClassifier.m_l(ch)) {
            return new ComposedTextElement(ch);
        }
        return new DefaultTextElement(ch);
    }
    /** 
     * Factory to create an element from a character and the character that follows it.
     * @param first character
     * @param second following character
     * @return TextElement
     */
    public static TextElement FromCharPair(char first, char second) {
        // The classification order matches FromChar, so a pair only yields a two-character element
        // when the first character passes m_j or m_l; other kinds ignore the second character.
        if (CharClassifier.m_ab(first)) {
            return new SingleCharTextElement(first);
        }
        if (CharClassifier.m_j(first) || CharClassifier.m_l(first)) {
            return new ComposedTextElement(first, second);
        }
        return new DefaultTextElement(first);
    }
    /** 
     * Factory to create an element from a string at a specified position.
     * @param text string
     * @param index position within the string
     * @return TextElement
     */
    public static TextElement FromString(string text, int index) {
        // At the last position there is no following character, so the single-character factory is
        // used; index must be within the string or the indexer throws.
        if (text.Length <= index + 1) {
            return FromChar(text[index]);
        }
        return FromCharPair(text[index], text[index + 1]);
    }
    protected TextElement() {
    }
}
/** 
 * An element that may combine a character with a following modifier.
 */
internal class ComposedTextElement : TextElement {
    /** 
     * characters representing the element
     */
    private char[] characters;
    /** 
     * Create element.
     */
    public ComposedTextElement(char ch) {
        Initialize(new char[] { ch });
    }
    /** 
     * Create element w/ 2 chars
     */
    public ComposedTextElement(char first, char second) {
        Initialize(new char[] { first, second });
    }
    /** 
     * Stores both characters if they combine, else only the first.
     * @param chars characters
     */
    private void Initialize(char[] chars) {
        bool composed = false;
        // A pair is kept only when the first character passes m_j, fails m_e, and m_aj reports
        // through its out flag that the two combine; otherwise the second character is dropped.
        if (chars.Length == 2 && CharClassifier.m_j(chars[0]) && !CharClassifier.m_e(chars[0])) {
            CharClassifier.m_aj(out composed, chars);
        }
        if (composed) {
            characters = chars;
            return;
        }
        characters = new char[] { chars[0] };
    }
    /** 
     * Gets a copy of the characters of the element.
     * @return char[]
     */
    public override char[] Characters {
        get {
            // A clone is returned so callers cannot alter the stored characters that BaseChar and
            // the cursor read.
            return (char[])characters.Clone();
        }
    }
    /** 
     * Gets the normalized base character.
     * @return char
     */
    public override char BaseChar {
        get {
            char c;
            // When the first character fails m_e, m_aj reduces the stored characters to one before
            // m_ao normalizes it; its out flag is not needed here.
            if (!CharClassifier.m_e(characters[0])) {
                bool discarded;
                c = CharClassifier.m_aj(out discarded, characters);
                c = CharClassifier.m_ao(c);
            }  else  {
                c = CharClassifier.m_ao(characters[0]);
            }
            // A character passing m_ag is mapped through m_av so that both forms compare under the
            // same base character.
            if (!CharClassifier.m_ag(c)) {
                return c;
            }
            return CharClassifier.m_av(c);
        }
    }
    /** 
     * @return CharCursor
     */
    public override CharCursor GetEnumerator() {
        return new ComposedTextElement.ElementEnumerator(this);
    }
    /** 
     * Cursor over the character variants of a ComposedTextElement.
     */
    private class ElementEnumerator : CharCursor {
        /** 
         * Variants, as character arrays
         */
        private char[][] entries;
        /** 
         * Index of the current variant.
         */
        private int index;
        /** 
         * Add a character and its variant to the collection.
         * @param ch character to add
         * @param list collection to add ch to
         */
        private static void AddCharVariants(char ch, ArrayList list) {
            list.Add(new char[] { ch });
            if (CharClassifier.m_ag(ch)) {
                list.Add(new char[] { CharClassifier.m_av(ch) });
                return;
            }
            if (CharClassifier.m_ah(ch)) {
                list.Add(new char[] { CharClassifier.m_aw(ch) });
            }
        }
        /** 
         * Add a base character and its variant to the collection.
         * @param ch base character
         * @param list output collection
         */
        private static void AddBaseCharVariants(char ch, ArrayList list) {
            list.Add(new char[] { ch });
            if (CharClassifier.m_ag(ch)) {
                list.Add(new char[] { CharClassifier.m_av(ch) });
                return;
            }
            if (CharClassifier.m_ah(ch)) {
                list.Add(new char[] { CharClassifier.m_aw(ch) });
            }
        }
        /** 
         * Add a character sequence and its variant to the collection.
         * @param chars character sequence
         * @param list output collection
         */
        private static void AddSequenceVariants(char[] chars, ArrayList list) {
            // The input is cloned first so the caller's array is never modified, and the unchanged
            // copy is added before the first character is replaced.
            chars = (char[])chars.Clone();
            list.Add(chars.Clone());
            if (CharClassifier.m_ag(chars[0])) {
                chars[0] = CharClassifier.m_av(chars[0]);
                // The modified array is added only in one branch, so each sequence contributes one
                // or two entries.
                list.Add(chars);
                return;
            }
            if (CharClassifier.m_ah(chars[0])) {
                chars[0] = CharClassifier.m_aw(chars[0]);
                list.Add(chars);
            }
        }
        /** 
         * @param owner ComposedTextElement
         */
        public ElementEnumerator(ComposedTextElement owner) {
            ArrayList variants = new ArrayList();
            char c;
            // Variants are added in a fixed order, the element's own form first and the normalized
            // forms after; callers walking the cursor see them in this order, and duplicates are
            // not removed.
            if (CharClassifier.m_l(owner.characters[0])) {
                c = owner.characters[0];
                ComposedTextElement.ElementEnumerator.AddCharVariants(c, variants);
                c = CharClassifier.m_am(c);
                ComposedTextElement.ElementEnumerator.AddBaseCharVariants(c, variants);
                ComposedTextElement.ElementEnumerator.AddSequenceVariants(CharClassifier.m_al(c), variants);
            }  else  {
                if (!CharClassifier.m_e(owner.characters[0])) {
                    ComposedTextElement.ElementEnumerator.AddSequenceVariants(owner.characters, variants);
                    bool discarded;
                    c = CharClassifier.m_aj(out discarded, owner.characters);
                    ComposedTextElement.ElementEnumerator.AddBaseCharVariants(c, variants);
                }  else  {
                    c = owner.characters[0];
                    ComposedTextElement.ElementEnumerator.AddBaseCharVariants(c, variants);
                    ComposedTextElement.ElementEnumerator.AddSequenceVariants(CharClassifier.m_al(c), variants);
                }
                c = CharClassifier.m_ao(c);
                ComposedTextElement.ElementEnumerator.AddCharVariants(c, variants);
            }
            // ToArray with the char[] element type yields an array castable to char[][].
            entries = (char[][])variants.ToArray(new char[0].GetType());
            // The cursor starts before the first variant, so MoveNext must be called before
            // Current returns an entry.
            index = -1;
        }
        /** 
         * Returns the current variant
         * @return char[]
         */
        public char[] Current {
            get {
                // Before the first MoveNext or after the end, Current returns null instead of
                // throwing.
                if (index >= 0 && index < entries.Length) {
                    return entries[index];
                }
                return null;
            }
        }
        /** 
         * Reset iterator.
         */
        public void Reset() {
            index = -1;
        }
        /** 
         * Move iterator to next element and return res.
         * @return bool
         */
        public bool MoveNext() {
            // The index keeps increasing past the end on repeated calls; Current stays null and
            // Reset returns to the start.
            index++;
            return index < entries.Length;
        }
    }
}
namespace FarPoint.Win.Spread {
    /** 
     * Holds the control and the value used when a dynamic style is determined.
     */
    public class DynamicStyleInfoContext {
        /** 
         * The control
         */
        private RalraNo spread;
        /** 
         * The value
         */
        private object value;
        /** 
         * Gets the RalraNo of the currently activated cell.
         * @return FarPoint.Win.Spread.RalraNo
         */
        public RalraNo Spread {
            get {
                return spread;
            }
        }
        /** 
         * Gets the value.
         * @return object
         */
        public object Value {
            get {
                return value;
            }
        }
        /** 
         * Constructor for a DynamicStyleInfoContext object.
         * @param ralrano FarPoint.Win.Spread.RalraNo
         * @param value object
         */
        public DynamicStyleInfoContext(RalraNo ralrano, object value) {
            // Both arguments are stored as given, without null checks.
            this.spread = ralrano;
            this.value = value;
        }
    }
}
