/*
 * Converts between stored numeric forms and .NET values: a byte buffer into a reader, a serial day
 * number into day, month and year, and colour indices into System.Drawing colours and back. Colour
 * indices 0 to 7 are fixed colours, while 8 to 63 address rows 0 to 55 of a 56-row RGB palette.
 * That palette is either the shared static Palette or a working palette passed in by the caller.
 * Turning a colour into an index tries an exact named-colour match, then an exact ARGB match, then
 * a table of packed RGB values, and finally the palette row nearest by RGB distance. In
 * custom-palette mode CustomizePalette replaces those lookups: it reuses a matching palette row or
 * writes the colour into a row picked by a cursor that the caller keeps between calls.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace FarPoint.Excel
{
    #region Utilities

    /// <summary>
    /// Holds only static helpers. The two lookup tables below are built once, when the class's
    /// static fields are first initialized, and are only read after that.
    /// </summary>
    internal class Utilities
    {
		/// <summary>
		/// The reader starts at offset 0 of the buffer and owns the MemoryStream, so disposing the
		/// reader also closes the stream. A null buffer makes the MemoryStream constructor throw
		/// ArgumentNullException.
		/// </summary>
		public static BinaryReader ByteArrayToReader(byte[] byteBuffer)
        {
            MemoryStream ms = new MemoryStream(byteBuffer);
            return new BinaryReader(ms);
        }



        /// <summary>
        /// Turns a serial day number into a 1-based day, month and year. Year counting starts
        /// at 1900, or at 1904 in the 1904 system, and each pass of the year loop strips off one whole year of 365 or 366
        /// days.
        /// </summary>
        public static void dmyFromJulian(long julianDate, short julianStartYear, ref short day, ref short month, ref short year)
        {
            // Rows are the months January to December. Column 0 holds a month's length in a common
            // year and column 1 its length in a leap year, so only February differs.
            int[,] daysInMonth = new int[,] { { 31, 31 }, { 28, 29 }, { 31, 31 }, { 30, 30 }, { 31, 31 }, { 30, 30 }, { 31, 31 }, { 31, 31 }, { 30, 30 }, { 31, 31 }, { 30, 30 }, { 31, 31 } };
            // These are the defaults for the 1900 system. The ref outputs are overwritten whatever
            // the caller passed in.
            year = 1900;
            month = 0;
            day = 0;

            // Only 1904 selects the 1904 system; any other start year, not just 1900, takes the
            // default branch.
            switch (julianStartYear)
            {
                // The 1904 serial is used as the offset from 1 January 1904 with no adjustment.
                case 1904:
                    year = 1904;
                    break;

                default:
                    // In the 1900 system the serial is made a 0-based day offset from 1 January
                    // 1900. Serials above 60 lose one more day, so the count skips an extra day.
                    // For example, 32 becomes 31, which is 1 February 1900, and 367 becomes 365,
                    // which is 1 January 1901.
                    if (julianDate <= 60)
                        --julianDate;
                    else
                        julianDate -= 2;
                    break;
            }
            // Strips whole years until the remaining offset fits inside the current year.
            // Afterwards the offset is below 365, or below 366 in a leap year, which keeps the
            // month loop inside the 12 rows. For example, 1904-system serial 400 starts in leap
            // year 1904, loses 366 days and leaves offset 34 in 1905.
            while ((julianDate >= 365 && !DateTime.IsLeapYear(year)) || (julianDate >= 366 && DateTime.IsLeapYear(year)))
            {
                // Removes the length of the year being left, 365 plus one for a leap year. The
                // leap test must run before ++year so that it checks that year and not the next
                // one.
                julianDate -= 365;
                if (DateTime.IsLeapYear(year))
                    --julianDate;
                ++year;
            }
            month = 0;
            // Subtracts month lengths from the remaining offset, choosing the column by the year
            // just found. Continuing the example, 34 is at least 31, so January is removed and 3
            // remains, which is less than February's 28.
            while (julianDate >= daysInMonth[month, (DateTime.IsLeapYear(year) ? 1 : 0)])
            {
                julianDate -= daysInMonth[month, (DateTime.IsLeapYear(year) ? 1 : 0)];
                ++month;
            }
            // Turns the 0-based month count into a 1-based month, so the example ends in month 2.
            ++month;
            // The leftover offset is 0-based within the month, so 3 becomes day 4 and serial 400
            // gives 4 February 1905. Serial 0 in the 1900 system reaches this line as -1 and gives
            // day 0 of January 1900.
            day = (short)(julianDate + 1);
        }

        /// <summary>
        /// Opaque overload: it uses alpha 255 and the shared static Palette for indices 8 to 63.
        /// </summary>
        public static Color ColorFromIndex(int index)
        {
            return ColorFromIndex(index, 255, null);
        }

        /// <summary>
        /// Same as the overload above but with the caller's alpha. Color.FromArgb throws
        /// ArgumentException for an alpha outside 0 to 255.
        /// </summary>
        public static Color ColorFromIndex(int index, int alpha)
        {
            return ColorFromIndex(index, alpha, null);
        }

        /// <summary>
        /// Maps a colour index to a Color. 0x7fff and any index from 64 upward give Color.Empty,
        /// and 0 to 7 give fixed colours. Indices 8 to 63 read row index - 8 of the given palette,
        /// or of the static Palette when palette is null. Index 10, for instance, reads row 2 and
        /// yields opaque red (0xff, 0x00, 0x00).
        /// </summary>
        public static Color ColorFromIndex(int index, int alpha, byte[,] palette)
        {
            Color result = Color.Empty;

            // 0x7fff is checked before the switch and returns Color.Empty.
            if (index == 0x7fff) return result;

            switch (index)
            {
                // Indices 0 to 7 never consult a palette, so writing palette rows cannot change
                // them.
                case 0x00: result = Color.FromArgb(alpha, 0x00, 0x00, 0x00); break;
                case 0x01: result = Color.FromArgb(alpha, 0xff, 0xff, 0xff); break;
                case 0x02: result = Color.FromArgb(alpha, 0xff, 0x00, 0x00); break;
                case 0x03: result = Color.FromArgb(alpha, 0x00, 0xff, 0x00); break;
                case 0x04: result = Color.FromArgb(alpha, 0x00, 0x00, 0xff); break;
                case 0x05: result = Color.FromArgb(alpha, 0xff, 0xff, 0x00); break;
                case 0x06: result = Color.FromArgb(alpha, 0xff, 0x00, 0xff); break;
                case 0x07: result = Color.FromArgb(alpha, 0x00, 0xff, 0xff); break;
                default:
                    // A palette passed here needs at least index - 7 rows with three channel
                    // columns, so 56 rows are enough to cover index 63.
                    if (index < 64)
                    {
                        if (palette == null)
                            result = Color.FromArgb(alpha, Palette[index - 8, 0], Palette[index - 8, 1], Palette[index - 8, 2]);
                        else
                            result = Color.FromArgb(alpha, palette[index - 8, 0], palette[index - 8, 1], palette[index - 8, 2]);
                    }
                    break;
            }

            return result;
        }
        /// <summary>
        /// Finds or assigns a 0-based row of the working palette for color, returning that row or
        /// -1 when no row can be given. An exact RGB match among rows 0 to 55 is reused and flagged
        /// in usedPaletteEntries. Otherwise the colour is written into the row named by
        /// paletteOverrideIndex, and that cursor moves on to the next row to overwrite. The caller
        /// must keep useCustomPalette, the palette (56 rows, at least 4 columns),
        /// usedPaletteEntries (56 flags) and the cursor across calls, because each call reads and
        /// updates them.
        /// </summary>
        public static int CustomizePalette(ref byte useCustomPalette, byte[,] palette, bool[] usedPaletteEntries, ref short paletteOverrideIndex, Color color, int emptyVal)
        {
            // Captures the cursor before it moves, so the row just written is the row returned.
            int result = paletteOverrideIndex;
            // Check to see if this is a palette statement that was given and check to see if we need to reset the colors
            if (useCustomPalette == (byte)eCustomizeColors.DoNotUse && paletteOverrideIndex < 0)
                return -1; //shouldn't happen

            byte r = color.R;
            byte g = color.G;
            byte b = color.B;
            // Look for an existing palette match, if we can find one just return it
            for (int i = 0; i < 56; i++)
            {
                if (palette[i, 0] == color.R && palette[i, 1] == color.G && palette[i, 2] == color.B)
                {
                    usedPaletteEntries[i] = true;
                    return i;
                }
            }
            //This color is not in the palette. So change the use flag to remaining colors
            if (useCustomPalette == (byte)eCustomizeColors.NotSet)
                useCustomPalette = (byte)eCustomizeColors.RemainingColors;
            //Save the color in the palette
            if (paletteOverrideIndex >= 0)
            {
                palette[paletteOverrideIndex, 0] = color.R;
                palette[paletteOverrideIndex, 1] = color.G;
                palette[paletteOverrideIndex, 2] = color.B;
                palette[paletteOverrideIndex, 3] = 0;
            }
            // Advances the cursor after a write. If the cursor starts at 17, successive new
            // colours land in rows 17, 19, 24, 25 and so on up to 31, after which the cursor jumps
            // to 55; each of these rows is flagged as used. From 55 the cursor walks downward past
            // flagged rows, and the fixed jumps 32 to 23, 20 to 18 and 18 to 16 skip the rows in
            // between.
            switch (paletteOverrideIndex)
            {
                case 17: // These are system colors so adjust the palette index to use another
                    {
                        usedPaletteEntries[paletteOverrideIndex] = true;
                        paletteOverrideIndex = 19;
                        break;
                    }
                case 19:
                    {
                        usedPaletteEntries[paletteOverrideIndex] = true;
                        paletteOverrideIndex = 24;
                        break;
                    }
                // Rows 24 to 30 advance the cursor one row at a time; row 31 then hands over to
                // row 55.
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                    {
                        usedPaletteEntries[paletteOverrideIndex] = true;
                        paletteOverrideIndex++;
                        break;
                    }
                case 31:
                    {
                        usedPaletteEntries[paletteOverrideIndex] = true;
                        paletteOverrideIndex = 55;
                        break;
                    }
                default:
                    {
                        // These three jumps return at once and, unlike the cases above, leave the
                        // written row unflagged in usedPaletteEntries.
                        switch (paletteOverrideIndex)
                        {
                            case 18:
                                paletteOverrideIndex = 16;
                                return result;
                            case 20:
                                paletteOverrideIndex = 18;
                                return result;
                            case 32:
                                paletteOverrideIndex = 23;
                                return result;
                        }
                        if (paletteOverrideIndex >= 0)
                        {
                            // Steps below the row just written and skips rows already flagged; for
                            // example, from 55 with row 54 flagged, the cursor stops at 53. If the
                            // walk passes row 0, -1 is returned, and IndexFromColor2 then snaps
                            // the colour to the nearest palette row.
                            paletteOverrideIndex--;
                            while (paletteOverrideIndex >= 0 && usedPaletteEntries[paletteOverrideIndex] == true)
                                paletteOverrideIndex--;
                            // If we are out of colors then just use the existing palette. This should never happen...
                            if (paletteOverrideIndex < 0)
                                result = -1;
                        }
                        else
                            result = -1;
                        // A cursor that was already negative on entry means no row was written, so
                        // the else branch above returns -1.
                        break;
                    }
            }
            return result;
        }


        /// <summary>
        /// Turns a colour into an index from 8 to 63, or into emptyVal for an empty or transparent
        /// colour. Unless useCustomPalette is DoNotUse, the colour goes through CustomizePalette,
        /// which may write it into the caller's working palette. In DoNotUse mode the same lookup
        /// sequence as IndexFromColor runs against the static tables and Palette. The ref arguments
        /// are the same shared state that CustomizePalette updates, so they have to be carried from
        /// one call to the next.
        /// </summary>
        public static int IndexFromColor2(ref byte useCustomPalette, byte[,] palette, bool[] usedPaletteEntries, ref short paletteOverrideIndex, Color color, int emptyVal)
        {
            int result = 0;
            // Runs before any palette work, so empty and transparent colours never take a palette
            // row. Color equality also compares names, so only the named Color.Transparent is
            // caught here, not a FromArgb colour with the same ARGB value.
            if (color.IsEmpty || color.Equals(Color.Transparent)) return emptyVal;
            // Any mode other than DoNotUse, including NotSet, goes through the working palette.
            if (useCustomPalette != (byte)eCustomizeColors.DoNotUse)
            {
                result = CustomizePalette(ref useCustomPalette, palette, usedPaletteEntries, ref paletteOverrideIndex, color, emptyVal);
                // A negative result means no row was found or written. The colour is then snapped
                // to the nearest row of the working palette, which already holds any colours
                // written by earlier calls.
                if (result >= 0)
                {
                    // Converts the 0-based row into a colour index, matching the index - 8 used by
                    // ColorFromIndex; row 17 becomes index 25.
                    result += 8;
                }
                else
                    result = SnapToColor(color, emptyVal, palette);
            }
            else
            {
                //if the color is known and is not a system color, 
                //the index can be looked up using hashtable
                if (color.IsKnownColor && !color.IsSystemColor)
                    return colorToIndexMap[color];
                //color can also be a named color like teal ... which are not part of the enum KnownColors
                result = rgbColorToNamedColorMap[color];
                // The ARGB lookup returns -1 on a miss. A hit catches FromArgb colours equal to a
                // named colour: Color.FromArgb(0, 128, 128) has Teal's ARGB value and gives 57,
                // while the named-colour key lookup would miss it because Color equality also
                // compares names.
                if (result != -1)
                    return result;
                // ASAP we don't know what to do, thus is going to go thru this computation again and again
                result = 0;
                // Packs red into the low byte, green into the middle byte and blue into the high
                // byte, dropping alpha, so the cases read as 0xBBGGRR. A half-transparent red
                // misses the ARGB table but packs to 0x0000ff here and gets index 10. Likewise
                // 0x00800000 is blue 0x80, which is index 18 and Palette row 10.
                int c = color.R + (color.G << 8) + (color.B << 16);
                switch (c)
                {
                    case 0x00000000: result = 8; break;
                    case 0x00ffffff: result = 9; break;
                    case 0x000000ff: result = 10; break;
                    case 0x0000ff00: result = 11; break;
                    case 0x00ff0000: result = 12; break;
                    case 0x0000ffff: result = 13; break;
                    case 0x00ff00ff: result = 14; break;
                    case 0x00ffff00: result = 15; break;
                    case 0x00000080: result = 16; break;
                    case 0x00008000: result = 17; break;
                    case 0x00800000: result = 18; break;
                    case 0x00008080: result = 19; break;
                    case 0x00800080: result = 20; break;
                    case 0x00808000: result = 21; break;
                    case 0x00c0c0c0: result = 22; break;
                    case 0x00808080: result = 23; break;
                    case 0x00ff9999: result = 24; break;
                    case 0x00ccffff: result = 26; break;
                    case 0x00660066: result = 28; break;
                    case 0x008080ff: result = 29; break;
                    case 0x00cc6600: result = 30; break;
                    case 0x00ffcccc: result = 31; break;
                    case 0x00ffcc00: result = 40; break;
                    case 0x00ffffcc: result = 41; break;
                    case 0x00ccffcc: result = 42; break;
                    case 0x0099ffff: result = 43; break;
                    case 0x00ffcc99: result = 44; break;
                    case 0x00cc99ff: result = 45; break;
                    case 0x00ff99cc: result = 46; break;
                    case 0x0099ccff: result = 47; break;
                    case 0x00ff6633: result = 48; break;
                    case 0x00cccc33: result = 49; break;
                    case 0x0000cc99: result = 50; break;
                    case 0x0000ccff: result = 51; break;
                    case 0x000099ff: result = 52; break;
                    case 0x000066ff: result = 53; break;
                    case 0x00996666: result = 54; break;
                    case 0x00969696: result = 55; break;
                    case 0x00663300: result = 56; break;
                    case 0x00669933: result = 57; break;
                    case 0x00003300: result = 58; break;
                    case 0x00003333: result = 59; break;
                    case 0x00003399: result = 60; break;
                    case 0x00663399: result = 61; break;
                    case 0x00993333: result = 62; break;
                    case 0x00333333: result = 63; break;
                    default:
                        // With no exact value match, the nearest row of the static Palette is
                        // taken. This branch runs only in DoNotUse mode, so the caller's working
                        // palette is not consulted.
                        result = SnapToColor(color, emptyVal, Palette);
                        break;
                }
            }
            return result;

        }


        /// <summary>
        /// Maps a colour to an index from 8 to 63 using only the static tables and Palette, or
        /// returns emptyVal for an empty or transparent colour. The steps repeat the DoNotUse
        /// branch of IndexFromColor2 line for line. The two methods therefore give the same index
        /// for a colour only while both copies stay the same.
        /// </summary>
        public static int IndexFromColor(Color color, int emptyVal)
        {
            int result = 0;
            if (color.IsEmpty || color.Equals(Color.Transparent)) return emptyVal;
            //if the color is known and is not a system color, 
            //the index can be looked up using hashtable
            if (color.IsKnownColor && !color.IsSystemColor)
                return colorToIndexMap[color];
            //color can also be a named color like teal ... which are not part of the enum KnownColors
            result = rgbColorToNamedColorMap[color];
            // A -1 from the ARGB table means no named colour has this exact ARGB value, alpha
            // included, so the packed-RGB table below is tried next.
            if (result != -1)
                return result;
            // ASAP we don't know what to do, thus is going to go thru this computation again and again
            result = 0;
            // Uses the same 0xBBGGRR packing as IndexFromColor2; alpha plays no part here.
            int c = color.R + (color.G << 8) + (color.B << 16);
            switch (c)
            {
                case 0x00000000: result = 8; break;
                case 0x00ffffff: result = 9; break;
                case 0x000000ff: result = 10; break;
                case 0x0000ff00: result = 11; break;
                case 0x00ff0000: result = 12; break;
                case 0x0000ffff: result = 13; break;
                case 0x00ff00ff: result = 14; break;
                case 0x00ffff00: result = 15; break;
                case 0x00000080: result = 16; break;
                case 0x00008000: result = 17; break;
                case 0x00800000: result = 18; break;
                case 0x00008080: result = 19; break;
                case 0x00800080: result = 20; break;
                case 0x00808000: result = 21; break;
                case 0x00c0c0c0: result = 22; break;
                case 0x00808080: result = 23; break;
                case 0x00ff9999: result = 24; break;
                case 0x00ccffff: result = 26; break;
                case 0x00660066: result = 28; break;
                case 0x008080ff: result = 29; break;
                case 0x00cc6600: result = 30; break;
                case 0x00ffcccc: result = 31; break;
                case 0x00ffcc00: result = 40; break;
                case 0x00ffffcc: result = 41; break;
                case 0x00ccffcc: result = 42; break;
                case 0x0099ffff: result = 43; break;
                case 0x00ffcc99: result = 44; break;
                case 0x00cc99ff: result = 45; break;
                case 0x00ff99cc: result = 46; break;
                case 0x0099ccff: result = 47; break;
                case 0x00ff6633: result = 48; break;
                case 0x00cccc33: result = 49; break;
                case 0x0000cc99: result = 50; break;
                case 0x0000ccff: result = 51; break;
                case 0x000099ff: result = 52; break;
                case 0x000066ff: result = 53; break;
                case 0x00996666: result = 54; break;
                case 0x00969696: result = 55; break;
                case 0x00663300: result = 56; break;
                case 0x00669933: result = 57; break;
                case 0x00003300: result = 58; break;
                case 0x00003333: result = 59; break;
                case 0x00003399: result = 60; break;
                case 0x00663399: result = 61; break;
                case 0x00993333: result = 62; break;
                case 0x00333333: result = 63; break;
                default:
                	// Falls back to the nearest of the 56 static Palette rows. Since SnapToColor
                	// always takes at least one row, this result lies between 8 and 63.
                	result = SnapToColor(color, emptyVal, Palette);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Computes the Euclidean distance between two colours in RGB space. The arguments come in
        /// pairs per channel: r1 and r2, then g1 and g2, then b1 and b2. The result ranges from 0
        /// up to about 441.67, the distance from black to white, which is sqrt(3 × 255²).
        /// </summary>
        public static double FindColorDiff(short r1, short r2, short g1, short g2, short b1, short b2)
        {
            return System.Math.Sqrt(System.Math.Pow(r1 - r2, 2) + System.Math.Pow(g1 - g2, 2) + System.Math.Pow(b1 - b2, 2));
        }

        /// <summary>
        /// Returns the colour index (row + 8) of the palette row nearest to color by FindColorDiff,
        /// scanning rows 0 to 55. The palette must have at least 56 rows. For (250, 5, 5), row 2
        /// (pure red) is about 8.66 away and wins, giving index 10.
        /// </summary>
        public static int SnapToColor(Color color, int emptyVal, byte[,] palette)
        {
            byte r = color.R, g = color.G, b = color.B;
            // 1000 is larger than the largest possible distance of about 441.67, so row 0 always
            // replaces it and the result is never below 8.
            double minval = 1000, colorDiff;
            int rc = 0; //The color that's selected (so far)
            for (int i = 0; i < 56; i++) // Go through the 56 standard colors (not including pens, system colors, user colors, or temporary colors)
            {
                //Calculate the difference between the colors
                colorDiff = Utilities.FindColorDiff(r, palette[i, 0], g, palette[i, 1], b, palette[i, 2]);
                //If it's better, hold onto it.
                if (colorDiff < minval) //close
                {
                    minval = colorDiff;
                    rc = i + 8;
                }
            }
            return rc;
        }
/// <summary>
/// Holds 56 RGB rows, where row i holds colour index i + 8, as the bracketed numbers show. It is a
/// public, writable static shared by ColorFromIndex when no palette is given and by the fallback of
/// both IndexFromColor methods, so a write here changes their results everywhere. Its rows have
/// only three columns, while CustomizePalette writes a fourth, so a working palette for that method
/// has to be a separate array. Several colours appear twice, such as 0x00, 0x00, 0x80 in rows 10
/// and 24.
/// </summary>
public static byte[,] Palette = 
            {
                { 0x00, 0x00, 0x00 },   // (8)  Black
                { 0xff, 0xff, 0xff },   // (9)  White
                { 0xff, 0x00, 0x00 },   // (10) Red
                { 0x00, 0xff, 0x00 },   // (11) Bright Green
                { 0x00, 0x00, 0xff },   // (12) Blue
                { 0xff, 0xff, 0x00 },   // (13) Yellow
                { 0xff, 0x00, 0xff },   // (14) Pink
                { 0x00, 0xff, 0xff },   // (15) Turquoise
                { 0x80, 0x00, 0x00 },   // (16) Dark Red
                { 0x00, 0x80, 0x00 },   // (17) Green
                { 0x00, 0x00, 0x80 },   // (18) Dark Blue
                { 0x80, 0x80, 0x00 },   // (19) Dark Yellow
                { 0x80, 0x00, 0x80 },   // (20) Violet
                { 0x00, 0x80, 0x80 },   // (21) Teal
                { 0xC0, 0xC0, 0xC0 },   // (22) Gray-25%
                { 0x80, 0x80, 0x80 },   // (23) Gray-50%
                { 0x99, 0x99, 0xFF },   // (24) Periwinkle
                { 0x99, 0x33, 0x66 },   // (25) Plum
                { 0xFF, 0xFF, 0xCC },   // (26) Ivory
                { 0xCC, 0xFF, 0xFF },   // (27) Ice Blue
                { 0x66, 0x00, 0x66 },   // (28) Orchid
                { 0xFF, 0x80, 0x80 },   // (29) Coral
                { 0x00, 0x66, 0xCC },   // (30) Ocean Blue
                { 0xCC, 0xCC, 0xFF },   // (31) Ice Blue 2
                { 0x00, 0x00, 0x80 },   // (32) Dark Blue
                { 0xFF, 0x00, 0xFF },   // (33) Pink
                { 0xFF, 0xFF, 0x00 },   // (34) Yellow
                { 0x00, 0xFF, 0xFF },   // (35) Aqua
                { 0x80, 0x00, 0x80 },   // (36) Purple
                { 0x80, 0x00, 0x00 },   // (37) Dark Red
                { 0x00, 0x80, 0x80 },   // (38) Medium Teal
                { 0x00, 0x00, 0xFF },   // (39) Ultramarine
                { 0x00, 0xCC, 0xFF },   // (40) Sky Blue
                { 0xCC, 0xFF, 0xFF },   // (41) Light Turquoise
                { 0xCC, 0xFF, 0xCC },   // (42) Light Green
                { 0xFF, 0xFF, 0x99 },   // (43) Light Yellow
                { 0x99, 0xCC, 0xFF },   // (44) Light Blue
                { 0xFF, 0x99, 0xCC },   // (45) Rose
                { 0xCC, 0x99, 0xFF },   // (46) Lavender
                { 0xFF, 0xCC, 0x99 },   // (47) Tan
                { 0x33, 0x66, 0xFF },   // (48) Light Blue 2
                { 0x33, 0xCC, 0xCC },   // (49) Aqua 2
                { 0x99, 0xCC, 0x00 },   // (50) Lime
                { 0xFF, 0xCC, 0x00 },   // (51) Gold
                { 0xFF, 0x99, 0x00 },   // (52) Light Orange
                { 0xFF, 0x66, 0x00 },   // (53) Orange
                { 0x66, 0x66, 0x99 },   // (54) Blue-Gray
                { 0x96, 0x96, 0x96 },   // (55) Gray-40%
                { 0x00, 0x33, 0x66 },   // (56) Dark Teal
                { 0x33, 0x99, 0x66 },   // (57) Sea Green
                { 0x00, 0x33, 0x00 },   // (58) Dark Green
                { 0x33, 0x33, 0x00 },   // (59) Olive
                { 0x99, 0x33, 0x00 },   // (60) Brown
                { 0x99, 0x33, 0x66 },   // (61) Plum
                { 0x33, 0x33, 0x99 },   // (62) Indigo
                { 0x33, 0x33, 0x33 }    // (63) Gray-80%
            };
        /// <summary>
        /// Maps named colours to indices. It is static, so one instance is shared by every caller.
        /// </summary>
        private static ColorToIndexMap colorToIndexMap = new ColorToIndexMap();
        /// <summary>
        /// Maps ARGB values to indices. A miss gives -1 instead of throwing.
        /// </summary>
        private static RGBColorToNamedColorMap rgbColorToNamedColorMap = new RGBColorToNamedColorMap();
        
         /// <summary>
         /// Looks up an index by Color key. Hashtable compares keys with Color.Equals, which also
         /// compares names, so only a colour equal to the named known colour matches. Several names
         /// share one index; for example, Snow, Ivory and White all give 9.
         /// </summary>
         internal class ColorToIndexMap
        {
            private Hashtable map = new Hashtable();
            public ColorToIndexMap()
            {
                // Hashtable.Add throws ArgumentException on a repeated key. Cyan and Aqua, and
                // likewise Magenta and Fuchsia, are different keys here despite equal ARGB values,
                // so Cyan maps to 15 while Aqua maps to 35.
                map.Add(Color.AliceBlue, 27);
                map.Add(Color.AntiqueWhite, 26);
                map.Add(Color.Aqua, 35);
                map.Add(Color.Aquamarine, 42);
                map.Add(Color.Azure, 27);
                map.Add(Color.Beige, 26);
                map.Add(Color.Bisque, 47);
                map.Add(Color.Black, 8);
                map.Add(Color.BlanchedAlmond, 26);
                map.Add(Color.Blue, 12);
                map.Add(Color.BlueViolet, 20);
                map.Add(Color.Brown, 37);
                map.Add(Color.BurlyWood, 47);
                map.Add(Color.CadetBlue, 38);
                map.Add(Color.Chartreuse, 11);
                map.Add(Color.Chocolate, 60);
                map.Add(Color.Coral, 29);
                map.Add(Color.CornflowerBlue, 24);
                map.Add(Color.Cornsilk, 26);
                map.Add(Color.Crimson, 10);
                map.Add(Color.Cyan, 15);
                map.Add(Color.DarkBlue, 18);
                map.Add(Color.DarkCyan, 21);
                map.Add(Color.DarkGoldenrod, 19);
                map.Add(Color.DarkGray, 55);
                map.Add(Color.DarkGreen, 58);
                map.Add(Color.DarkKhaki, 19);
                map.Add(Color.DarkMagenta, 20);
                map.Add(Color.DarkOliveGreen, 19);
                map.Add(Color.DarkOrange, 53);
                map.Add(Color.DarkOrchid, 20);
                map.Add(Color.DarkRed, 16);
                map.Add(Color.DarkSalmon, 29);
                map.Add(Color.DarkSeaGreen, 57);
                map.Add(Color.DarkSlateBlue, 56);
                map.Add(Color.DarkSlateGray, 56);
                map.Add(Color.DarkTurquoise, 49);
                map.Add(Color.DarkViolet, 20);
                map.Add(Color.DeepPink, 33);
                map.Add(Color.DeepSkyBlue, 40);
                map.Add(Color.DimGray, 63);
                map.Add(Color.DodgerBlue, 48);
                map.Add(Color.Firebrick, 37);
                map.Add(Color.FloralWhite, 9);
                map.Add(Color.ForestGreen, 17);
                map.Add(Color.Fuchsia, 14);
                map.Add(Color.Gainsboro, 22);
                map.Add(Color.GhostWhite, 9);
                map.Add(Color.Gold, 51);
                map.Add(Color.Goldenrod, 52);
                map.Add(Color.Gray, 23);
                map.Add(Color.Green, 17);
                map.Add(Color.GreenYellow, 50);
                map.Add(Color.Honeydew, 42);
                map.Add(Color.HotPink, 45);
                map.Add(Color.IndianRed, 29);
                map.Add(Color.Indigo, 28);
                map.Add(Color.Ivory, 9);
                map.Add(Color.Khaki, 43);
                map.Add(Color.Lavender, 31);
                map.Add(Color.LavenderBlush, 31);
                map.Add(Color.LawnGreen, 11);
                map.Add(Color.LemonChiffon, 26);
                map.Add(Color.LightBlue, 40);
                map.Add(Color.LightCoral, 29);
                map.Add(Color.LightCyan, 41);
                map.Add(Color.LightGoldenrodYellow, 26);
                map.Add(Color.LightGray, 22);
                map.Add(Color.LightGreen, 57);
                map.Add(Color.LightPink, 45);
                map.Add(Color.LightSalmon, 29);
                map.Add(Color.LightSeaGreen, 57);
                map.Add(Color.LightSkyBlue, 44);
                map.Add(Color.LightSlateGray, 55);
                map.Add(Color.LightSteelBlue, 44);
                map.Add(Color.LightYellow, 43);
                map.Add(Color.Lime, 11);
                map.Add(Color.LimeGreen, 11);
                map.Add(Color.Linen, 26);
                map.Add(Color.Magenta, 14);
                map.Add(Color.Maroon, 16);
                map.Add(Color.MediumAquamarine, 57);
                map.Add(Color.MediumBlue, 12);
                map.Add(Color.MediumOrchid, 45);
                map.Add(Color.MediumPurple, 24);
                map.Add(Color.MediumSeaGreen, 57);
                map.Add(Color.MediumSlateBlue, 24);
                map.Add(Color.MediumSpringGreen, 57);
                map.Add(Color.MediumTurquoise, 49);
                map.Add(Color.MediumVioletRed, 25);
                map.Add(Color.MidnightBlue, 32);
                map.Add(Color.MintCream, 42);
                map.Add(Color.MistyRose, 45);
                map.Add(Color.Moccasin, 47);
                map.Add(Color.NavajoWhite, 47);
                map.Add(Color.Navy, 32);
                map.Add(Color.OldLace, 26);
                map.Add(Color.Olive, 19);
                map.Add(Color.OliveDrab, 19);
                map.Add(Color.Orange, 52);
                map.Add(Color.OrangeRed, 53);
                map.Add(Color.Orchid, 25);
                map.Add(Color.PaleGoldenrod, 43);
                map.Add(Color.PaleGreen, 42);
                map.Add(Color.PaleTurquoise, 35);
                map.Add(Color.PaleVioletRed, 25);
                map.Add(Color.PapayaWhip, 26);
                map.Add(Color.PeachPuff, 47);
                map.Add(Color.Peru, 52);
                map.Add(Color.Pink, 45);
                map.Add(Color.Plum, 45);
                map.Add(Color.PowderBlue, 27);
                map.Add(Color.Purple, 28);
                map.Add(Color.Red, 10);
                map.Add(Color.RosyBrown, 47);
                map.Add(Color.RoyalBlue, 30);
                map.Add(Color.SaddleBrown, 59);
                map.Add(Color.Salmon, 29);
                map.Add(Color.SandyBrown, 47);
                map.Add(Color.SeaGreen, 17);
                map.Add(Color.SeaShell, 26);
                map.Add(Color.Sienna, 60);
                map.Add(Color.Silver, 22);
                map.Add(Color.SkyBlue, 44);
                map.Add(Color.SlateBlue, 62);
                map.Add(Color.SlateGray, 23);
                map.Add(Color.Snow, 9);
                map.Add(Color.SpringGreen, 11);
                map.Add(Color.SteelBlue, 54);
                map.Add(Color.Tan, 47);
                map.Add(Color.Teal, 57);
                map.Add(Color.Thistle, 46);
                map.Add(Color.Tomato, 60);
                map.Add(Color.Turquoise, 49);
                map.Add(Color.Violet, 46);
                map.Add(Color.Wheat, 47);
                map.Add(Color.White, 9);
                map.Add(Color.WhiteSmoke, 9);
                map.Add(Color.Yellow, 13);
                map.Add(Color.YellowGreen, 50);
            }
            public int this[Color index]
            {
                get
                {
                    // A colour with no entry makes the Hashtable return null, and unboxing null to
                    // int throws NullReferenceException. The callers gate this lookup on
                    // IsKnownColor and !IsSystemColor.
                    return (int)map[index];
                }
            }
        }

        /// <summary>
        /// Looks up by the 32-bit ARGB value, so any Color with the same channels and alpha
        /// matches, however it was made. A colour that differs only in alpha misses.
        /// </summary>
        internal class RGBColorToNamedColorMap
        {
            private Hashtable map = new Hashtable();
            public RGBColorToNamedColorMap()
            {
                // Cyan and Magenta have no entries here because their ARGB values equal Aqua's and
                // Fuchsia's. Add throws ArgumentException on a repeated key, which would fail the
                // class's static initialization. A colour with Cyan's value therefore gets Aqua's
                // 35.
                map.Add(Color.AliceBlue.ToArgb(), 27);
                map.Add(Color.AntiqueWhite.ToArgb(), 26);
                map.Add(Color.Aqua.ToArgb(), 35);
                map.Add(Color.Aquamarine.ToArgb(), 42);
                map.Add(Color.Azure.ToArgb(), 27);
                map.Add(Color.Beige.ToArgb(), 26);
                map.Add(Color.Bisque.ToArgb(), 47);
                map.Add(Color.Black.ToArgb(), 8);
                map.Add(Color.BlanchedAlmond.ToArgb(), 26);
                map.Add(Color.Blue.ToArgb(), 12);
                map.Add(Color.BlueViolet.ToArgb(), 20);
                map.Add(Color.Brown.ToArgb(), 37);
                map.Add(Color.BurlyWood.ToArgb(), 47);
                map.Add(Color.CadetBlue.ToArgb(), 38);
                map.Add(Color.Chartreuse.ToArgb(), 11);
                map.Add(Color.Chocolate.ToArgb(), 60);
                map.Add(Color.Coral.ToArgb(), 29);
                map.Add(Color.CornflowerBlue.ToArgb(), 24);
                map.Add(Color.Cornsilk.ToArgb(), 26);
                map.Add(Color.Crimson.ToArgb(), 10);
                map.Add(Color.DarkBlue.ToArgb(), 18);
                map.Add(Color.DarkCyan.ToArgb(), 21);
                map.Add(Color.DarkGoldenrod.ToArgb(), 19);
                map.Add(Color.DarkGray.ToArgb(), 55);
                map.Add(Color.DarkGreen.ToArgb(), 58);
                map.Add(Color.DarkKhaki.ToArgb(), 19);
                map.Add(Color.DarkMagenta.ToArgb(), 20);
                map.Add(Color.DarkOliveGreen.ToArgb(), 19);
                map.Add(Color.DarkOrange.ToArgb(), 53);
                map.Add(Color.DarkOrchid.ToArgb(), 20);
                map.Add(Color.DarkRed.ToArgb(), 16);
                map.Add(Color.DarkSalmon.ToArgb(), 29);
                map.Add(Color.DarkSeaGreen.ToArgb(), 57);
                map.Add(Color.DarkSlateBlue.ToArgb(), 56);
                map.Add(Color.DarkSlateGray.ToArgb(), 56);
                map.Add(Color.DarkTurquoise.ToArgb(), 49);
                map.Add(Color.DarkViolet.ToArgb(), 20);
                map.Add(Color.DeepPink.ToArgb(), 33);
                map.Add(Color.DeepSkyBlue.ToArgb(), 40);
                map.Add(Color.DimGray.ToArgb(), 63);
                map.Add(Color.DodgerBlue.ToArgb(), 48);
                map.Add(Color.Firebrick.ToArgb(), 37);
                map.Add(Color.FloralWhite.ToArgb(), 9);
                map.Add(Color.ForestGreen.ToArgb(), 17);
                map.Add(Color.Fuchsia.ToArgb(), 14);
                map.Add(Color.Gainsboro.ToArgb(), 22);
                map.Add(Color.GhostWhite.ToArgb(), 9);
                map.Add(Color.Gold.ToArgb(), 51);
                map.Add(Color.Goldenrod.ToArgb(), 52);
                map.Add(Color.Gray.ToArgb(), 23);
                map.Add(Color.Green.ToArgb(), 17);
                map.Add(Color.GreenYellow.ToArgb(), 50);
                map.Add(Color.Honeydew.ToArgb(), 42);
                map.Add(Color.HotPink.ToArgb(), 45);
                map.Add(Color.IndianRed.ToArgb(), 29);
                map.Add(Color.Indigo.ToArgb(), 28);
                map.Add(Color.Ivory.ToArgb(), 9);
                map.Add(Color.Khaki.ToArgb(), 43);
                map.Add(Color.Lavender.ToArgb(), 31);
                map.Add(Color.LavenderBlush.ToArgb(), 31);
                map.Add(Color.LawnGreen.ToArgb(), 11);
                map.Add(Color.LemonChiffon.ToArgb(), 26);
                map.Add(Color.LightBlue.ToArgb(), 40);
                map.Add(Color.LightCoral.ToArgb(), 29);
                map.Add(Color.LightCyan.ToArgb(), 41);
                map.Add(Color.LightGoldenrodYellow.ToArgb(), 26);
                map.Add(Color.LightGray.ToArgb(), 22);
                map.Add(Color.LightGreen.ToArgb(), 57);
                map.Add(Color.LightPink.ToArgb(), 45);
                map.Add(Color.LightSalmon.ToArgb(), 29);
                map.Add(Color.LightSeaGreen.ToArgb(), 57);
                map.Add(Color.LightSkyBlue.ToArgb(), 44);
                map.Add(Color.LightSlateGray.ToArgb(), 55);
                map.Add(Color.LightSteelBlue.ToArgb(), 44);
                map.Add(Color.LightYellow.ToArgb(), 43);
                map.Add(Color.Lime.ToArgb(), 11);
                map.Add(Color.LimeGreen.ToArgb(), 11);
                map.Add(Color.Linen.ToArgb(), 26);
                map.Add(Color.Maroon.ToArgb(), 16);
                map.Add(Color.MediumAquamarine.ToArgb(), 57);
                map.Add(Color.MediumBlue.ToArgb(), 12);
                map.Add(Color.MediumOrchid.ToArgb(), 45);
                map.Add(Color.MediumPurple.ToArgb(), 24);
                map.Add(Color.MediumSeaGreen.ToArgb(), 57);
                map.Add(Color.MediumSlateBlue.ToArgb(), 24);
                map.Add(Color.MediumSpringGreen.ToArgb(), 57);
                map.Add(Color.MediumTurquoise.ToArgb(), 49);
                map.Add(Color.MediumVioletRed.ToArgb(), 25);
                map.Add(Color.MidnightBlue.ToArgb(), 32);
                map.Add(Color.MintCream.ToArgb(), 42);
                map.Add(Color.MistyRose.ToArgb(), 45);
                map.Add(Color.Moccasin.ToArgb(), 47);
                map.Add(Color.NavajoWhite.ToArgb(), 47);
                map.Add(Color.Navy.ToArgb(), 32);
                map.Add(Color.OldLace.ToArgb(), 26);
                map.Add(Color.Olive.ToArgb(), 19);
                map.Add(Color.OliveDrab.ToArgb(), 19);
                map.Add(Color.Orange.ToArgb(), 52);
                map.Add(Color.OrangeRed.ToArgb(), 53);
                map.Add(Color.Orchid.ToArgb(), 25);
                map.Add(Color.PaleGoldenrod.ToArgb(), 43);
                map.Add(Color.PaleGreen.ToArgb(), 42);
                map.Add(Color.PaleTurquoise.ToArgb(), 35);
                map.Add(Color.PaleVioletRed.ToArgb(), 25);
                map.Add(Color.PapayaWhip.ToArgb(), 26);
                map.Add(Color.PeachPuff.ToArgb(), 47);
                map.Add(Color.Peru.ToArgb(), 52);
                map.Add(Color.Pink.ToArgb(), 45);
                map.Add(Color.Plum.ToArgb(), 45);
                map.Add(Color.PowderBlue.ToArgb(), 27);
                map.Add(Color.Purple.ToArgb(), 28);
                map.Add(Color.Red.ToArgb(), 10);
                map.Add(Color.RosyBrown.ToArgb(), 47);
                map.Add(Color.RoyalBlue.ToArgb(), 30);
                map.Add(Color.SaddleBrown.ToArgb(), 59);
                map.Add(Color.Salmon.ToArgb(), 29);
                map.Add(Color.SandyBrown.ToArgb(), 47);
                map.Add(Color.SeaGreen.ToArgb(), 17);
                map.Add(Color.SeaShell.ToArgb(), 26);
                map.Add(Color.Sienna.ToArgb(), 60);
                map.Add(Color.Silver.ToArgb(), 22);
                map.Add(Color.SkyBlue.ToArgb(), 44);
                map.Add(Color.SlateBlue.ToArgb(), 62);
                map.Add(Color.SlateGray.ToArgb(), 23);
                map.Add(Color.Snow.ToArgb(), 9);
                map.Add(Color.SpringGreen.ToArgb(), 11);
                map.Add(Color.SteelBlue.ToArgb(), 54);
                map.Add(Color.Tan.ToArgb(), 47);
                map.Add(Color.Teal.ToArgb(), 57);
                map.Add(Color.Thistle.ToArgb(), 46);
                map.Add(Color.Tomato.ToArgb(), 60);
                map.Add(Color.Turquoise.ToArgb(), 49);
                map.Add(Color.Violet.ToArgb(), 46);
                map.Add(Color.Wheat.ToArgb(), 47);
                map.Add(Color.White.ToArgb(), 9);
                map.Add(Color.WhiteSmoke.ToArgb(), 9);
                map.Add(Color.Yellow.ToArgb(), 13);
                map.Add(Color.YellowGreen.ToArgb(), 50);
            }
            public int this[Color index]
            {
                get
                {
                    // -1 lies outside the 8 to 63 range of every value stored here, so callers can
                    // test for it as a miss.
                    int argb = index.ToArgb();
                    if(map.ContainsKey(argb))
                        return (int)map[index.ToArgb()];
                    else
                        return -1;
                }
            }
        }
    }
    
    #endregion
}
