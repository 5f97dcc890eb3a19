using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A key an input map binds to an action: a key code with its modifier keys (pressed or, when
    /// OnKeyRelease is set, released), or a typed character.
    /// </summary>
    [Serializable]
    public struct Keystroke : IEquatable<Keystroke>
    {
        private readonly Keys keyCode;
        private readonly Keys modifiers;
        private readonly char keyChar;
        private readonly bool onKeyRelease;

        /// <summary>
        /// Creates a keystroke from key data: the key code and the modifier keys in one value.
        /// </summary>
        public Keystroke(Keys keyData)
            : this(keyData & Keys.KeyCode, keyData & Keys.Modifiers, false)
        {
        }

        /// <summary>
        /// Creates a keystroke for a key pressed with the given modifier keys.
        /// </summary>
        public Keystroke(Keys keyCode, Keys modifiers)
            : this(keyCode, modifiers, false)
        {
        }

        /// <summary>
        /// Creates a keystroke for a key pressed, or released when onKeyRelease is true, with the
        /// given modifier keys.
        /// </summary>
        public Keystroke(Keys keyCode, Keys modifiers, bool onKeyRelease)
        {
            this.keyCode = keyCode;
            this.modifiers = modifiers;
            this.keyChar = '\0';
            this.onKeyRelease = onKeyRelease;
        }

        /// <summary>
        /// Creates a keystroke for a typed character.
        /// </summary>
        public Keystroke(char keyChar)
        {
            this.keyCode = Keys.None;
            this.modifiers = Keys.None;
            this.keyChar = keyChar;
            this.onKeyRelease = false;
        }

        /// <summary>Gets the key code.</summary>
        public Keys KeyCode
        {
            get { return keyCode; }
        }

        /// <summary>Gets the modifier keys.</summary>
        public Keys Modifiers
        {
            get { return modifiers; }
        }

        /// <summary>Gets the typed character, or '\0' for a key-code keystroke.</summary>
        public char KeyChar
        {
            get { return keyChar; }
        }

        /// <summary>Gets whether the keystroke is the release of the key rather than its press.</summary>
        public bool OnKeyRelease
        {
            get { return onKeyRelease; }
        }

        /// <summary>
        /// True when the two keystrokes name the same key, modifiers and character, whether pressed
        /// or released.
        /// </summary>
        public static bool EqualButKeyUp(Keystroke a, Keystroke b)
        {
            return a.keyCode == b.keyCode && a.modifiers == b.modifiers && a.keyChar == b.keyChar;
        }

        public static bool operator ==(Keystroke a, Keystroke b)
        {
            return EqualButKeyUp(a, b) && a.onKeyRelease == b.onKeyRelease;
        }

        public static bool operator !=(Keystroke a, Keystroke b)
        {
            return !(a == b);
        }

        public bool Equals(Keystroke other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Keystroke && this == (Keystroke)obj;
        }

        public override int GetHashCode()
        {
            return ((int)keyCode | (int)modifiers) ^ (keyChar << 8) ^ (onKeyRelease ? 1 << 30 : 0);
        }
    }
}
