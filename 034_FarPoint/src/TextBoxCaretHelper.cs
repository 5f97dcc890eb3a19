using FarPoint.Win;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

internal class TextBoxCaretHelper
{
    /// <summary>
    /// The Win32 call returns the caret position in client coordinates of the window that owns the
    /// caret, not necessarily this text box.
    /// </summary>
    [DllImport("user32", EntryPoint = "GetCaretPos")]
    private static extern int GetCaretPos(ref Point lpPoint);

    /// <summary>
    /// Checks whether the caret location differs from the location of the specified character.
    /// </summary>
    /// <param name="textBox">The text box to test.</param>
    /// <param name="charIndex">The index of the character position to check.</param>
    /// <returns>1 when the caret location differs, otherwise 0.</returns>
    private static int CheckCursorLocation(TextBoxBase textBox, int charIndex)
    {
        // Returns 1 when the caret is not where charIndex would be drawn. Callers subtract this to
        // step back one character, for example when the caret sits at the start of a wrapped line.
        Point cLoc = Point.Empty;
        GetCaretPos(ref cLoc);
        Point gtPoint = textBox.GetPositionFromCharIndex(charIndex);
        int isValid = 0; ;
        if (cLoc != gtPoint)
            isValid = 1;
        return isValid;

    }

    /// <summary>
    /// Returns the (character) column where the cursor appears on a <see cref="TextBox"/>'s text.
    /// </summary>
    /// <param name="textBox">The text box to get the column from.</param>
    /// <param name="charIndex">The character position to check.</param>
    /// <returns>The column number.</returns>
    /// <remarks>
    /// The column is different from obtaining the character position. The cursor position is on the 
    /// separation on the two characters. The column means where on a character appears.
    /// </remarks>
    public static int GetCaretCharIndex(TextBoxBase textBox, int charIndex)
    {
        // Index 0 always maps to column 0 without querying the control.
        if (charIndex == 0)
        {
            return 0;
        }
        int track = CheckCursorLocation(textBox, charIndex);
        Point gtPt = textBox.GetPositionFromCharIndex(charIndex - track);
        // X == 1 is treated as the left edge of the line and gives column 1.
        if (gtPt.X == 1)
        {
            // For when the text box is single lined.
            return 1;
        }
        else
        {
            // Looks at the left edge of the same row. Only a result of exactly 1 counts as the
            // zero-column case; example: charIndex 5 with that result gives column 5, otherwise 6.
            gtPt.X = 0;
            int isZeroColumn = textBox.GetCharIndexFromPosition(gtPt);
            isZeroColumn = isZeroColumn == 1 ? 1 : 0;
            return charIndex - isZeroColumn + 1;
        }
    }

    /// <summary>
    /// Returns the one-based line number of the specified character in the TextBox control.
    /// </summary>
    /// <param name="textBox">The text box to get the line from</param>
    /// <param name="charIndex">The character position within the text to check</param>
    /// <returns>The line number.</returns>
    public static int GetLineNumber(TextBoxBase textBox, int charIndex)
    {
        // One-based: line 0 becomes 1, minus 1 when the caret is away from charIndex.
        int track = CheckCursorLocation(textBox, charIndex);
        int lineNum = textBox.GetLineFromCharIndex(charIndex);
        int row = lineNum - track;
        row++;
        return row;
    }

    /// <summary>
    /// Returns the <see cref="System"/>.<see cref="Point"/> at the specified index.
    /// </summary>
    /// <param name="t">The target <see cref="TextBoxBase"/>.</param>
    /// <param name="charIndex">The character index.</param>
    /// <returns>The location of the caret at the character index.</returns>
    public static Point GetCaretLocation(TextBoxBase t, int charIndex)
    {
        // Clamped so an index past the end asks for the position after the last character.
        charIndex = Math.Min(charIndex, t.Text.Length);
        Point pt = t.GetPositionFromCharIndex(charIndex);
        // An Empty position for an index above 0 is read as the control not reporting a position,
        // usually at the end of the text or while a selection is being dragged.
        if (charIndex > 0 && pt == Point.Empty)
        {
            // try this in case of when text box is empty when user clicks off
            if (t.SelectionLength == 0)
            {
                // With no selection the real caret position is used directly.
                GetCaretPos(ref pt);
                return pt;
            }
            // or when selecting the text when holding down the left mouse button
            int line = t.GetLineFromCharIndex(charIndex);
            int lineIndex = t.GetFirstCharIndexFromLine(line);
            if (lineIndex == charIndex)
            {// caret is at arrow start
                pt.X = 0;
                // Measures on a scratch box with one extra character, so charIndex has a real
                // character to report a position for. The box is never disposed.
                TextBox tb = new TextBox();
                tb.Text = t.Text + "a";
                tb.Multiline = t.Multiline;
                tb.Size = t.Size;
                tb.Select(charIndex, 0);
                tb.WordWrap = t.WordWrap;
                Point newpt = tb.GetPositionFromCharIndex(charIndex);

                pt.X = newpt.X;
                // Keeps Y on the last fully visible line. Example: a client height of 50 and a
                // line height of 13 give (3 - 1) * 13 = 26.
                int max = Math.Max((t.ClientSize.Height / (int)t.Font.GetHeight() - 1) * (int)t.Font.GetHeight(), 0);
                pt.Y = Math.Min(newpt.Y, max);

            }
            else if (lineIndex < charIndex)
            {
                // caret is at middle or end of arrow
                Point arPt = t.GetPositionFromCharIndex(charIndex - 1);
                // Position after the previous character is its left edge plus its measured width.
                if (arPt.X >= 0)
                {
                    string text = t.Text.Substring(charIndex - 1, 1);
                    int charWidth = MeasureCharWidth(t, text[0]);
                    pt.X = arPt.X + charWidth;
                }
                else if (pt.X == 0)
                {
                    string text = t.Text.Substring(charIndex - 1, 1);
                    int charWidth = MeasureCharWidth(t, text[0]);
                    pt.X = arPt.X + charWidth;
                }

                if (t.Multiline)
                {
                    // On multiline boxes Y is taken from the first character of the caret's line.
                    pt.Y = t.GetPositionFromCharIndex(lineIndex).Y;
                }
            }
        }
        else if(charIndex == 0  && t.Text.Length == 0 && pt == Point.Empty)
        {
            //For Tab strip text, when clicking tab divider, caret position will value 0 becase didn't come break
            GetCaretPos(ref pt);
            return pt;
        }

        return pt;
    }

    /// <summary>
    /// Gets the width of the current character.
    /// </summary>
    /// <param name="t">The target <see cref="TextBoxBase"/>.</param>
    /// <param name="c">The character being caculated.</param>
    /// <returns>The width of the character in pixels.</returns>
    public static int MeasureCharWidth(TextBoxBase t, char c)
    {
        // Measures the character by the difference in width it makes after a fixed prefix, which
        // avoids the padding that measuring it alone would add.
        string letters = "aAEad";
        Size sz1 = TextRenderer.MeasureText(letters, t.Font, t.ClientSize, TextFormatFlags.NoPadding);
        Size sz2 = TextRenderer.MeasureText(letters + c, t.Font, t.ClientSize, TextFormatFlags.NoPadding);
        return sz2.Width - sz1.Width;
    }
    /// <summary>
    /// Gets whether the current character position is visible in the client area of the control.
    /// </summary>
    /// <param name="t">The target <see cref="TextBoxBase"/>.</param>
    /// <param name="point">The current character position of the text.</param>
    /// <returns>true when the current character position is visible; otherwise false.</returns>
    public static bool IsPointVisible(TextBoxBase t, Point point)
    {
        // height of one line of text
        int scrollOffset = (int)t.Font.GetHeight();
        // Changes the point from client to screen coordinates to match the screen rectangle.
        Rectangle area = t.RectangleToScreen(t.ClientRectangle);
        point.X += area.X;
        point.Y += area.Y;
        // A cursor one pixel wide and one line tall. The area is grown by one pixel so a caret
        // exactly on the edge still counts as visible.
        Rectangle cursorRect = new Rectangle(point, new Size(1, scrollOffset));
        area.Inflate(1, 1);
        return area.IntersectsWith(cursorRect);
    }

    /// <summary>
    /// Maps a screen location to a character index while moving past the edges. index is the
    /// current index, or -1 to use SelectionStart.
    /// </summary>
    public static int GetIndexAtLocation(TextBoxBase t, LocationChangedEventArgs e, int index)
    {       
        Rectangle rect = t.RectangleToScreen(t.ClientRectangle);
        Point pt = t.PointToClient(e.NewLocation);
        //Temporary to resolve the issue for Singleline since charIdx did not return correct value
        if (!t.Multiline)
        {
            // Single-line boxes are queried at the top row so Y cannot push the lookup off the
            // line.
            pt.Y = 0;
        }
        pt.Y = Math.Max(0, pt.Y);
        //Control the char index when moving the mouse outside the edit text range
        if (pt.X > rect.Width)
        {
            if(index == -1)
            {
                return t.SelectionStart;
            }
            int currIdx = t.GetLineFromCharIndex(index);
            int nextIdx = t.GetLineFromCharIndex(index + 1);
            if (currIdx == nextIdx)
            {
                return Math.Min(index + 1, t.Text.Length);
            }
            else
            {
                return index;
            }
            
        }
        else if (pt.X >= 0 && pt.X <= rect.Width)
        {
            // Width of the character under the right edge; used as the margin that counts as "at
            // the end of the line".
            int lastCharWidth = MeasureCharWidth(t, t.GetCharFromPosition(new Point(rect.Width, pt.Y)));

            if (pt.X >= (rect.Width - lastCharWidth))
            {                
                int charIdx = index > -1 ? index : t.SelectionStart;
                //When charIdx is at the last char at each row, try to enable movement onto next Row1
                if (lastCharWidth == 0)
                {
                    if (index > 0)
                    {
                        int currIdx = t.GetLineFromCharIndex(index);
                        int nextIdx = t.GetLineFromCharIndex(index + 1);
                        if (currIdx == nextIdx)
                        {
                            return Math.Min(index + 1, t.Text.Length);
                        }
                        else
                        {
                            return index;
                        }
                    }
                }
                else
                {
                    pt.X = (rect.Width - lastCharWidth);
                    charIdx = t.GetCharIndexFromPosition(pt);  
                    int currRow = t.GetLineFromCharIndex(charIdx);
                    if (index > 0)
                    {
                        charIdx = Math.Max(index, charIdx);
                    }
                    // Move past the last visible character only if the next one is on the same
                    // row.
                    if (((t.GetLineFromCharIndex(charIdx + 1) == currRow) && (charIdx < t.Text.Length)))
                    {
                        charIdx++;
                    }   
                }

                return charIdx;
            }            
        }
        else if (pt.X < 0)
        {
            if (index == 0)
            {
                return 0;
            }
            else
            {
                //when Left key is pressed, sletctionStart contain value, if not moving with mouse.
                int charIdx = index - 1;
                if (index == -1)
                {
                    index = t.SelectionStart;
                    if (t.SelectionStart > 0)
                    {
                        charIdx = t.SelectionStart - 1;
                    }
                    else
                    {
                        charIdx = 0;
                    }
                }
                
                //Enable moving mouse onto previous row.
                if(t.Multiline)
                {
                    // Multiline boxes do not move onto the previous row; the step is kept only if
                    // the line stays the same.
                    int currIdx = t.GetLineFromCharIndex(index);
                    int prevIdx = t.GetLineFromCharIndex(charIdx);
                    //check of the char at previous row, if yes, new char position, if not, return same idx.
                    if (currIdx == prevIdx)
                    {
                        return charIdx;
                    }
                    else
                    {
                        return index;
                    }
                }
                else
                {
                    return charIdx; 
                }
                
            }
        }

        
        //error when nlines long, cursor sits on last point
        int index2 = t.GetCharIndexFromPosition(pt);
        // On the last character of a multiline box, a point below that character's row means the
        // end of the text.
        if (index2 == t.Text.Length - 1 && t.Multiline)
        {           
            // error in GDI, when down, cursor not going down
            if (t.GetPositionFromCharIndex(index2).Y < pt.Y)
            {
                return index2 + 1;
            }
            else
            {
                return index2;
            }
        }
        //if the click is from the left of the character then subtract 1 so it starts at 0
        Point ptIdx = t.GetPositionFromCharIndex(index2);
        // A point more than a pixel right of the character's left edge picks the next index,
        // unless that index wraps to a new line.
        if (pt.X > ptIdx.X + 1 && t.GetLineFromCharIndex(index2 + 1) == t.GetLineFromCharIndex(index2))
        {
            index2++;          
        }

        return index2;
    }

    /// <summary>
    /// Packs two 16-bit values as in a Win32 LPARAM: lo in bits 0–15 and hi shifted into bits
    /// 16–31. hi is not masked, so high bits of hi beyond 16 are lost or go into the sign bit.
    /// Example: lo 3, hi 2 gives 0x00020003.
    /// </summary>
    public static int MakeLParam(int lo, int hi)
    {
        return ((hi << 16) | (lo & 0xffff));
    }

}
