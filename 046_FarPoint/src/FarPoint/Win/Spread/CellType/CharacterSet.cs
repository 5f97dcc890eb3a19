using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.CellType
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/Enumerations.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Specifies the CharacterSet for a <see cref="FarPoint.Win.Spread.CellType.TextCellType"/>.
    /// <seealso cref="FarPoint.Win.Spread.InputMapMode"/>
    /// </summary>
    public enum CharacterSet { 
        /// <summary>
        /// No restriction on the value the user can enter.
        /// </summary>
        Ascii, 
        /// <summary>
        /// <para>Restricts the user to entering alphabetic characters.</para>
        /// <para>If the end-user types a non-alphabetic character, warnings are sent.</para>
        /// </summary>
        Alpha,
        /// <summary>
        /// <para>Restricts the user to entering alphanumeric characters.</para>
        /// <para>If the end-user types a non-alphanumeric character, warnings are sent.</para>
        /// </summary>
        AlphaNumeric,
        /// <summary>
        /// <para>Restricts the user to entering numeric characters.</para>
        /// <para>If the end-user types a non-numeric character, warnings are sent.</para>
        /// </summary>
        Numeric, 
        /// <summary>
        /// <para>Restricts the user to entering Hiragana characters.</para>
        /// <para>If the end-user types a non-Hiragana character, warnings are sent.</para>
        /// </summary>
        Hiragana, 
        /// <summary>
        /// <para>Restricts the user to entering Half-Katakana characters.</para>
        /// <para>If the end-user types a non-Half-Katakana character, warnings are sent.</para>
        /// <para>If the end-user types a Katakana character, the Switch to Half-Width warning is sent and the Katakana character is converted to Half-Katakana.</para>
        /// </summary>
        KatakanaHalf, 
        /// <summary>
        /// <para>Restricts the user to entering Katakana characters.</para>
        /// <para>If the end-user types a non-Katakana character, warnings are sent.</para>
        /// <para>If the end-user types a Half-Katakana character, the Switch to Full-Width warning is sent and the Half-Katakana character is converted to Katakana.</para>
        /// </summary>
        Katakana, 
        /// <summary>
        /// Allows the end user to use the Off state of the IME that was set with the ImeMode property to input characters, including Kanji.
        /// </summary>
        KanjiOnly, 
        /// <summary>
        /// Allows the end user to use the ON state of the IME that was set with the ImeMode property to input characters, including Kanji.
        /// </summary>
        KanjiOnlyIME,
        /// <summary>
        /// Allows the end user to use both the Off and ON state of the IME that was set with the ImeMode property to input characters, including Kanji.
        /// </summary>
        AllIME,
    }
}
