/*
 * Turns formula text into a calc-engine Expression and back, and answers case-insensitive name
 * lookups. Tokenize scans the text once and collects runs of name or reference characters in a
 * buffer. It cuts each run into a Parser.Token when it meets a quote, bracket, operator,
 * parenthesis, separator, brace or whitespace, and it reads quoted text, error keywords and
 * numeric literals with TryReadQuoted, ReadDelimited, MatchKeyword and IsNumberLiteral.
 * ParseExpression walks that token list with an operator stack and an operand stack. Three flags
 * decide whether an operand, an operator or an empty argument may come next, and function calls,
 * parentheses and array constants are built when their closing tokens arrive. Unparse and the
 * FormatExpression methods set the parser's culture first and then write the expression through
 * AppendExpression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This class is provides helper methods to work with formulae.
    /// </summary>
    public partial class Parser
    {
        /// <summary>
        /// Splits formula text into tokens in a single left-to-right pass. The buffer holds the
        /// pending run, start is the text offset where that run began, and markers holds
        /// RangeMarker entries whose offsets are relative to start. Whenever the run becomes a
        /// token, it is built from buffer, start and markers, and then the buffer is cleared and
        /// markers set to null. Every other branch below either extends the run or flushes it and
        /// appends its own token.
        /// </summary>
        private Parser.TokenList Tokenize(string text)
        {
            // Begins non-null, but after the first flush it is null and is created again only when
            // a quote or '!' needs to record a marker.
            Parser.MarkerSlots markers = new Parser.MarkerSlots();
            Parser.TokenList tokens = new Parser.TokenList();
            // Holds one entry for each '(' that is still open. The ')' branch pops it to choose
            // which closing kind to emit.
            Parser.NodeStack groups = new Parser.NodeStack();
            int length = text.Length;
            StringBuilder buffer = new StringBuilder();
            // Text offset of the first character of the current run. It is also used as the base
            // for marker offsets.
            int start = 0;
            for (int index = 0; index < length; index++)
            {
                char ch = text[index];
                // A double quote inside a run is kept as an ordinary character. Only at the start
                // of a run does it begin a string literal.
                if (ch == '"')//'"'
                {
                    if (buffer.Length > 0)
                    {
                        buffer.Append(ch);
                    }
                    else
                    {
                        int end;
                        string value = null;
                        // With keepDoubled false, a doubled quote collapses to one. For example,
                        // "a""b" gives the value a"b with end at the closing quote. A closed
                        // string becomes an Unset/CloseGroup token, which ParseExpression turns
                        // into a StringExpression.
                        if (TryReadQuoted(text, index, '"', false, out value, out end))
                        {
                            tokens.Append(new Parser.Token(value, Parser.TokenKind.Unset, Parser.TokenSubKind.CloseGroup, index));
                            // end is the index of the closing quote. The loop's increment then
                            // resumes just after it.
                            index = end;
                            start = index + 1;
                        }
                        else
                        {
                            // The string has no closing quote, so the rest of the text becomes a
                            // Separator token. That kind is not one of the cases in
                            // ParseExpression's switch.
                            tokens.Append(new Parser.Token(value, Parser.TokenKind.Separator, index));
                            index = end;
                            start = index + 1;
                        }
                    }
                }
                else if (ch == '\'')//'\''
                {
                    // An apostrophe in the middle of a run is literal. At the start of a run it
                    // opens a quoted name, such as a sheet name containing spaces.
                    if (buffer.Length > 0)
                    {
                        buffer.Append(ch);
                    }
                    else
                    {
                        int end;
                        string value = null;
                        // keepDoubled is true, so a doubled apostrophe stays doubled and the
                        // quotes are written back, which keeps the run re-parsable. For 'a b'!A1
                        // at offset 0, the Anchor marker spans 0 to 4, the positions of both
                        // quotes relative to start. start is left unchanged because the quoted
                        // text stays part of the run.
                        if (TryReadQuoted(text, index, '\'', true, out value, out end))
                        {
                            buffer.Append('\'');
                            buffer.Append(value);
                            buffer.Append('\'');
                            if (markers == null)
                            {
                                markers = new Parser.MarkerSlots();
                            }
                            markers.Add(new Parser.RangeMarker(index - start, end - start, Parser.MarkerKind.Anchor));
                        }
                        else
                        {
                            // When no closing apostrophe exists, only the opening one plus the
                            // rest of the text are kept. Since end is the last index, the loop
                            // ends and the run is flushed after it.
                            buffer.Append('\'');
                            buffer.Append(value);
                        }
                        index = end;
                    }
                }
                else if (ch == '[')//'['
                {
                    int end;
                    string value = null;
                    // A bracketed part is added to the current run whatever the run holds, so
                    // R[-1]C[2] stays one run. Nested brackets are counted, so [a[1]] reads to the
                    // outer ']'. An apostrophe escapes the next character and both are kept.
                    if (ReadDelimited(text, index, '[', ']', true, true, true, '\'', out value, out end))
                    {
                        buffer.Append('[');
                        buffer.Append(value);
                        buffer.Append(']');
                    }
                    else
                    {
                        buffer.Append('[');
                        buffer.Append(value);
                    }
                    index = end;
                }
                else if (ch == '#')//'#'
                {
                    // An error keyword is recognised only at the start of a run. Inside a run, '#'
                    // is an ordinary character.
                    if (buffer.Length == 0)
                    {
                        int end;
                        // Returns the first entry of errorStrings that matches at this position,
                        // or null. On a match, end is the keyword's last character.
                        string keyword = MatchKeyword(text, index, out end);
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            // Unset/Colon tokens become ErrorExpression operands in
                            // ParseExpression.
                            tokens.Append(new Parser.Token(keyword, Parser.TokenKind.Unset, Parser.TokenSubKind.Colon, index));
                            index = end;
                        }
                        else
                        {
                            buffer.Append(ch);
                        }
                    }
                    else if (buffer.Length > 0)
                    {
                        buffer.Append(ch);
                    }
                }
                
                else if (ch == '+' || ch == '-')//'+', '-'
                {
                    // The token before the sign decides whether the sign is binary or unary when
                    // no run is pending.
                    Parser.Token previous = tokens[tokens.Count - 1];
                    char last;
                    // A pending run such as A1 in A1-2 is flushed first, and the sign becomes a
                    // binary (Name kind) token.
                    if (buffer.Length != 0)
                    {
                        last = buffer[buffer.Length - 1];
                        // A minus that directly follows a '[' at the end of the run stays inside
                        // the run as part of a relative offset.
                        if (ch == '-' && last == '[')//'['
                        {
                            buffer.Append(ch);
                        }
                        else
                        {
                            tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                            markers = null;
                            tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Name, index));
                            buffer.Length = 0;
                            start = index + 1;
                        }
                    }
                    else if (previous != null && ((previous.Kind == Parser.TokenKind.Literal && previous.Role == Parser.TokenSubKind.Sequence || previous.Kind == Parser.TokenKind.Function && previous.Role == Parser.TokenSubKind.Sequence) || previous.Kind == Parser.TokenKind.Group || previous.Kind == Parser.TokenKind.Unset))
                    {
                        // A sign counts as binary after a closing parenthesis of either kind,
                        // after a postfix (Group) token, or after any Unset token such as a
                        // number, string or error. In 3-2 the 3 is Unset, so the '-' is binary.
                        tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Name, index));
                        start = index + 1;
                    }
                    else
                    {
                        // In every other position, such as at the start, after an operator, after
                        // a list separator or after '(', the sign is a prefix operator.
                        // ParseExpression resolves it with FindPrefixOperator.
                        tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Array, index));
                        start = index + 1;
                    }
                }
                else if (ch == '{')//'{'
                {
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    // Opens an array constant. ParseExpression's Reference2 case reads the
                    // elements that follow up to the matching '}'.
                    tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Reference2, Parser.TokenSubKind.Operand, index));
                    start = index + 1;
                }
                else if (ch == '}')//'}'
                {
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    // Reference2/Sequence is the closing brace that the array reader in
                    // ParseExpression requires as its last token.
                    tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Reference2, Parser.TokenSubKind.Sequence, index));
                    start = index + 1;
                }
                else if (ch == '%')//'%'
                {
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    // The percent sign becomes a Group token, which ParseExpression treats as a
                    // postfix operator on the operand before it.
                    tokens.Append(new Parser.Token(text[index].ToString(), Parser.TokenKind.Group, index));
                    start = index + 1;


                }
                else if (ch == '*' || ch == '/' || ch == '=' || ch == '>' || ch == '<' || ch == '&' || ch == '^')//'*', '/', '=', '>', '<', '&', '^'
                {
                    
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    // Checks for the two-character operators <=, >= and <>. The index+2 <= length
                    // test makes sure text[index+1] exists. The index++ skips the second
                    // character, so it is not read again.
                    if (index + 2 <= length && ((ch == '<' && text[index + 1] == '=') || (ch == '>' && text[index + 1] == '=') || (ch == '<' && text[index + 1] == '>')))//'<', '=', '>', '<', '>'
                    {
                        tokens.Append(new Parser.Token(text.Substring(index, 2), Parser.TokenKind.Name, index));
                        index++;
                        start = index + 1;
                    }
                    else
                    {
                        tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Name, index));
                        start = index + 1;
                    }
                }
                else if (ch == '(')//'('
                {
                    
                    // A run directly before '(' is a function name. Its token takes the run's
                    // markers as Scope and is pushed on groups so the matching ')' emits a Literal
                    // close.
                    if (buffer.Length > 0)
                    {
                        Parser.Token functionToken = new Parser.Token(buffer.ToString(), Parser.TokenKind.Literal, Parser.TokenSubKind.Operand, start);
                        functionToken.Scope = markers;
                        groups.Push(tokens.Append(functionToken));
                        buffer.Length = 0;
                        markers = null;
                    }
                    else
                    {
                        Parser.Token previousToken = tokens[tokens.Count - 1];
                        // When whitespace separated a name from its '(', the name is already a
                        // token. An Unset token with role Value is retyped in place into a
                        // function-name token and becomes the opener.
                        if (previousToken != null && (previousToken.Kind == Parser.TokenKind.Unset) && (previousToken.Role == Parser.TokenSubKind.Value))
                        {
                            previousToken.Kind = Parser.TokenKind.Literal;
                            previousToken.Role = Parser.TokenSubKind.Operand;
                            groups.Push(previousToken);
                        }
                        else
                        {
                            // Otherwise the parenthesis only groups. An empty Function/Operand
                            // token is emitted, and ParseExpression marks it with calcLock.
                            groups.Push(tokens.Append(new Parser.Token("", Parser.TokenKind.Function, Parser.TokenSubKind.Operand, index)));
                        }
                    }
                    start = index + 1;
                }
                else if (ch == this.listSeparator)
                {
                    
                    // The list separator is configurable. Each one becomes an Operator token, used
                    // both between function arguments and between array columns.
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    tokens.Append(new Parser.Token(this.listSeparator.ToString(), Parser.TokenKind.Operator, index));
                    start = index + 1;
                }
                else if (ch == ')')//')'
                {
                    
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                    }
                    // The opener decides the kind of the closing token. A function opener gives
                    // Literal/Sequence and ParseExpression builds a FunctionExpression. Any other
                    // opener, or a null result, gives Function/Sequence and ParseExpression builds
                    // a ParenthesesExpression.
                    Parser.Token group = groups.Pop();
                    if (group != null && group.Kind == Parser.TokenKind.Literal)
                    {
                        tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Literal, Parser.TokenSubKind.Sequence, index));
                    }
                    else
                    {
                        tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Function, Parser.TokenSubKind.Sequence, index));
                    }
                    start = index + 1;
                }
                else if (ch == ':')//':'
                {
                    // A number just before ':' (Unset/Comma) has its role changed to Value, so it
                    // is no longer parsed as a numeric literal. This covers forms such as 1:3.
                    if (tokens.Count > 0 && tokens[tokens.Count - 1].Kind == Parser.TokenKind.Unset && (tokens[tokens.Count - 1].Role == Parser.TokenSubKind.Comma))
                    {
                        tokens[tokens.Count - 1].Role = Parser.TokenSubKind.Value;
                    }

                    if (buffer.Length > 0)
                    {
                        // The run before the colon is flushed with its markers. The markers are
                        // cleared only after this, which is why the order of these steps matters.
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                    }

                    tokens.Append(new Parser.Token(":", Parser.TokenKind.Error, index));

                    start = index + 1;
                    buffer.Length = 0;
                    markers = null;
                }
                else if (ch == '!')//'!'
                {
                    buffer.Append(ch);
                    if (markers == null)
                    {
                        markers = new Parser.MarkerSlots();
                    }
                    // Records where the '!' sits in the run as a Begin marker. For Sheet1!A1
                    // starting at offset 0, the marker is at 6. The whitespace branch reads this
                    // marker to let a space follow the '!' without ending the run.
                    markers.Add(new Parser.RangeMarker(index - start, index - start, Parser.MarkerKind.Begin));
                }
                else if ((ch == this.decimalSeparator || char.IsDigit(ch)))
                {
                    
                    // Digits and the decimal separator inside a run, as in A1, only extend it. A
                    // number literal is tried only when no run is pending.
                    if (buffer.Length > 0)
                    {
                        buffer.Append(ch);
                    }
                    else
                    {
                        int end;
                        // For 12.5E+3) this reads 12.5E+3 and stops before ')'. When it returns
                        // false, as for 1.2.3, the digit starts an ordinary run instead.
                        if (IsNumberLiteral(text, index, this.decimalSeparator, out end))
                        {
                            string number = text.Substring(index, (end - index) + 1);
                            // A number right after the ':' token is created without a role. In
                            // every other position it gets role Comma, which ParseExpression
                            // parses as a DoubleExpression.
                            if (tokens.Count > 0 && tokens[tokens.Count - 1].Kind == Parser.TokenKind.Error)
                            {
                                tokens.Append(new Parser.Token(number, Parser.TokenKind.Unset, index));
                            }
                            else
                            {
                                tokens.Append(new Parser.Token(number, Parser.TokenKind.Unset, Parser.TokenSubKind.Comma, index));
                            }
                            // end is the last digit of the literal. Both indexes move past it so
                            // the next character starts fresh.
                            start = end + 1;
                            index = end;
                        }
                        else
                        {
                            buffer.Append(ch);
                        }
                    }
                }
                else if (ch == rowSeparator)
                {
                    if (buffer.Length > 0)
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        buffer.Length = 0;
                    }
                    // Ends one row of an array constant. The array reader in ParseExpression
                    // counts rows on this Reference2/OpenGroup token.
                    tokens.Append(new Parser.Token(ch.ToString(), Parser.TokenKind.Reference2, Parser.TokenSubKind.OpenGroup, index));
                }
                else if (char.IsWhiteSpace(ch))
                {
                    
                    // Whitespace with no pending run only moves start forward, so leading spaces
                    // are not included in the next run's position.
                    if (buffer.Length <= 0)
                    {
                        start = index + 1;
                    }
                    else if (markers != null && markers.Begin != null && markers.Begin.End == buffer.Length - 1)
                    {
                        // If the run currently ends in '!', the space is skipped and the run
                        // continues, so "Sheet1! A1" stays one run.
                        continue;
                    }
                    else
                    {
                        tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                        markers = null;
                        buffer.Length = 0;
                        start = index + 1;
                    }
                }
                else
                {
                    buffer.Append(ch);
                }
            }
            // Any run still pending at the end of the text becomes the final token.
            if (buffer.Length > 0)
            {
                tokens.Append(new Parser.Token(buffer.ToString(), start, markers));
                markers = null;
            }
            return tokens;
        }

        /// <summary>
        /// Reads a quoted literal with the same character as opener and closer. Escape handling is
        /// turned off, so only a doubled quote can place a quote inside the value.
        /// </summary>
        private static bool TryReadQuoted(string text, int start, char quote, bool keepDoubled, out string value, out int end)
        {
            return ReadDelimited(text, start, quote, quote, keepDoubled, false, false, '\'', out value, out end);
        }

        /// <summary>
        /// Reads from the character after start until the closer that balances the opener, and
        /// returns the content without the outer delimiters. It returns true with end at that
        /// closer. If the text ends first, it returns false with end at the last index and value
        /// holding everything read.
        /// </summary>
        private static bool ReadDelimited(string text, int start, char open, char close, bool keepDoubled, bool allowEscape, bool keepEscape, char escapeChar, out string value, out int end)
        {
            int length = text.Length;
            StringBuilder builder = new StringBuilder();
            // With distinct delimiters the opener already counts as depth 1, so the closer that
            // brings depth to 0 ends the read. With a single quote character both tests below
            // match every quote, so depth goes up and back down and stays at 0.
            int depth = (open != close) ? 1 : 0;
            for (int index = start + 1; index < length; index++)
            {
                char ch = text[index];
                // The escape is honoured only when another character follows it. That next
                // character is copied literally, so an escaped bracket does not change depth.
                if (allowEscape && ch == escapeChar && (index + 2 <= length))
                {
                    if (keepEscape)
                    {
                        builder.Append(escapeChar);
                    }
                    index++;
                    builder.Append(text[index]);
                }
                else
                {
                    if (ch == open)
                    {
                        depth++;
                    }
                    if (ch == close)
                    {
                        depth--;
                        // A quote followed by the same quote is a doubled quote, not the end. For
                        // "a""b" the pair at positions 2 and 3 adds one quote (two if
                        // keepDoubled), and the read continues to the quote at 5.
                        if (open == close && index + 2 <= length && text[index + 1] == open)
                        {
                            builder.Append(open);
                            if (keepDoubled)
                            {
                                builder.Append(open);
                            }
                            index++;
                        }
                        else if (depth != 0)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            end = index;
                            value = builder.ToString();
                            return true;
                        }
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                }
            }
            end = length - 1;
            value = builder.ToString();
            return false;
        }

        /// <summary>
        /// Tries each entry of errorStrings in order and returns the first one found at start,
        /// compared either exactly or against the text upper-cased. Matching is therefore
        /// case-insensitive only for keywords stored in upper case. Both length checks keep
        /// Substring inside the text.
        /// </summary>
        private static string MatchKeyword(string text, int start, out int end)
        {
            int length = text.Length;
            StringBuilder builder = new StringBuilder();
            int remaining = length - start;
            foreach (string keyword in errorStrings)
            {
                if ((start + keyword.Length) <= text.Length)
                {
                    string candidate = text.Substring(start, keyword.Length);
                    if (keyword.Length <= remaining)
                    {
                        if ((keyword == candidate) || (keyword == candidate.ToUpper()))
                        {
                            end = (start + keyword.Length) - 1;
                            return keyword;
                        }
                    }
                }
            }
            // When nothing matches, end stays at start and null is returned. The caller then
            // treats '#' as an ordinary run character.
            end = start;
            return null;
        }

        /// <summary>
        /// Scans a numeric literal with a small state machine and sets end to its last character.
        /// Idle goes to Lead on a sign and to Trail on a digit. A decimal separator goes from Idle
        /// or Lead to Quote, and from Trail to Bracket. A digit after Quote gives Bracket, E after
        /// Trail or Bracket gives Hash, a sign after Hash gives At, and a digit after Hash or At
        /// gives Colon. Only Trail, Bracket and Colon are accepting states.
        /// </summary>
        private static bool IsNumberLiteral(string text, int start, char decimalChar, out int end)
        {
            int length = text.Length;
            end = start;
            Parser.NumberState state = Parser.NumberState.Idle;
            for (int i = start; i < length; i++)
            {
                char ch = text[i];
                if (char.IsDigit(ch))
                {
                    // Digits in Trail, Bracket or Colon change nothing, so runs such as 123 stay
                    // in one state.
                    if (state == Parser.NumberState.Idle)
                    {
                        state = Parser.NumberState.Trail;
                    }
                    else if (state == Parser.NumberState.Quote)
                    {
                        state = Parser.NumberState.Bracket;
                    }
                    else if (state == Parser.NumberState.Lead)
                    {
                        state = Parser.NumberState.Trail;
                    }
                    else if ((state == Parser.NumberState.Hash) || (state == Parser.NumberState.At))
                    {
                        state = Parser.NumberState.Colon;
                    }
                }
                else if (ch == decimalChar)
                {
                    if (state == Parser.NumberState.Trail)
                    {
                        state = Parser.NumberState.Bracket;
                    }
                    else
                    {
                        // A second decimal separator, or one after the exponent, rejects the
                        // literal. For example, 1.2.3 fails at its second separator.
                        if ((state != Parser.NumberState.Idle) && (state != Parser.NumberState.Lead))
                        {
                            return false;
                        }
                        state = Parser.NumberState.Quote;
                    }
                }
                else if ((ch == '+') || (ch == '-'))
                {
                    if (state == Parser.NumberState.Idle)
                    {
                        state = Parser.NumberState.Lead;
                    }
                    else
                    {
                        // A sign in any state other than Idle or Hash ends the literal just before
                        // it. This is how 3-2 yields the number 3, while in 1E-5 the sign after E
                        // is kept.
                        if (state != Parser.NumberState.Hash)
                        {
                            end = i - 1;
                            return true;
                        }
                        state = Parser.NumberState.At;
                    }
                }
                else if ((ch == 'E') || (ch == 'e'))
                {
                    // An exponent marker is allowed only after mantissa digits. .E or a leading E
                    // rejects the literal.
                    if ((state != Parser.NumberState.Trail) && (state != Parser.NumberState.Bracket))
                    {
                        return false;
                    }
                    state = Parser.NumberState.Hash;
                }
                else if (((state == Parser.NumberState.Trail) || (state == Parser.NumberState.Bracket)) || (state == Parser.NumberState.Colon))
                {
                    end = i - 1;
                    return true;
                }
            }
            // Reaching the end of the text accepts only a complete literal. For example, 3. ends
            // in Bracket and is accepted, while 2E ends in Hash and is rejected.
            if (((state == Parser.NumberState.Trail) || (state == Parser.NumberState.Bracket)) || (state == Parser.NumberState.Colon))
            {
                end = length - 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the name occurs in the names returned by the enumerator.
        /// </summary>
        /// <param name="enumerator">An enumerator that enumerates names.</param>
        /// <param name="name">The name that is to be checked.</param>
        /// <returns><paramref name="true"/> if the name is found; otherwise <paramref name="false"/>.</returns>
        /// <example>
        /// <code lang="C#">
        /// object stack = ...
        /// string name = "MyName";
        /// bool foundName = Parser.HasName(stack.GetEnumerator(), name);
        /// </code>
        /// </example>
        public static bool HasName(IEnumerator enumerator, string name)
        {
            // True exactly when CheckName finds a match. The enumerator is advanced in the
            // process.
            return CheckName(enumerator, name) != null;
        }


        /// <summary>
        /// Checks if the name occurs in the names returned by the enumerator.
        /// </summary>
        /// <param name="enumerator">An enumerator that enumerates names.</param>
        /// <param name="name">The name that is to be checked.</param>
        /// <returns>The name if found; otherwise, null.</returns>
        /// <example>
        /// <code lang="C#">
        /// object stack = ...
        /// string name = "MyName";
        /// string foundName = Parser.CheckName(stack.GetEnumerator(), name);
        /// </code>
        /// </example>
        public static string CheckName(IEnumerator enumerator, string name)
        {
            // A null enumerator simply yields null. The enumerator is used from its current
            // position and is not reset, so a used one may miss names.
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    // Compares ignoring case, and returns the enumerated spelling rather than the
                    // one passed in.
                    if (string.Compare(enumerator.Current.ToString(), name, true) == 0)
                        return enumerator.Current.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if the name occurs in the names returned by the custom name support object.
        /// </summary>
        /// <param name="dataModel">An object (such as the <see cref="FarPoint.Win.Spread.Model.FpDataModel"/>) that implements <see cref="FarPoint.Win.Spread.Model.ICustomNameSupport3"/> or <see cref="FarPoint.Win.Spread.Model.ICustomNameSupport"/>.</param>
        /// <param name="name">The name that is to be checked.</param>
        /// <returns><paramref name="true"/> if the name is found; otherwise <paramref name="false"/>.</returns>
        /// <example>
        /// <code lang="C#">
        /// FpDataModel dataModel = ...
        /// string name = "MyName";
        /// bool foundName = Parser.HasCommonName(dataModel, name);
        /// </code>
        /// </example>
        public static bool HasCommonName(object dataModel, string name)
        {
            // True when FindCustomName returns a spelling, from either of the two supported
            // interfaces.
            return FindCustomName(dataModel, name) != null;
        }

        /// <summary>
        /// Checks if the name occurs in the scope names returned by the enhanced custom name support object.
        /// </summary>
        /// <param name="dataModel">An object (such as the <see cref="FarPoint.Win.Spread.Model.FpDataModel"/>) that implements <see cref="FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport2"/> or <see cref="FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport"/>.</param>
        /// <param name="name">The name that is to be checked.</param>
        /// <returns><paramref name="true"/> if the name is found; otherwise <paramref name="false"/>.</returns>
        /// <example>
        /// <code lang="C#">
        /// FpDataModel dataModel = ...
        /// string name = "MyName";
        /// bool foundName = Parser.HasScopeName(dataModel, name);
        /// </code>
        /// </example>
        public static bool HasScopeName(object dataModel, string name)
        {
            // True when FindModelScopeName returns a spelling for a model-scope name.
            return FindModelScopeName(dataModel, name) != null;
        }


        private static string FindCustomName(object dataModel, string name)
        {
            // The ICustomNameSupport3 lookup is tried first, so an object implementing both
            // interfaces never reaches the enumeration below. Objects implementing neither
            // interface give null.
            if (dataModel is ICustomNameSupport3)
            {
                return ((ICustomNameSupport3)dataModel).CheckName(name);
            }
            if (dataModel is ICustomNameSupport)
            {
                IEnumerator enumerator = ((ICustomNameSupport)dataModel).GetCustomNameEnumerator();
                while (enumerator.MoveNext())
                {
                    // Case-insensitive match, returning the stored spelling of the custom name.
                    if (string.Compare(enumerator.Current.ToString(), name, true) == 0)
                    {
                        return enumerator.Current.ToString();
                    }
                }
            }
            return null;
        }

        private static string FindModelScopeName(object dataModel, string name)
        {
            // The IEnhancedCustomNameSupport2 lookup takes priority over enumerating model-scope
            // names, in the same way as FindCustomName.
            if (dataModel is IEnhancedCustomNameSupport2)
            {
                return ((IEnhancedCustomNameSupport2)dataModel).CheckModelScopeName(name);
            }
            if (dataModel is IEnhancedCustomNameSupport)
            {
                IEnumerator enumerator = ((IEnhancedCustomNameSupport)dataModel).GetModelScopeNameEnumerator();
                while (enumerator.MoveNext())
                {
                    if (string.Compare(enumerator.Current.ToString(), name, true) == 0)
                    {
                        return enumerator.Current.ToString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the specified textual formula into its equivalent Expression object.
        /// </summary>
        /// <param name="text">A textual formula to be converted into its equivalent <see cref="FarPoint.CalcEngine.Expression">Expression</see> object.</param>
        /// <param name="customFunctions">A hashtable of custom function extensions that can be used by the converter when matching function names. The key identifies the name of the custom function and the value is an instance of the CustomFunctionInfo class.</param>
        /// <param name="customNames">A hashtable of custom name extensions that can be used by the converter when matching function names.</param>
        /// <returns>The formula converted into its equivalent <see cref="FarPoint.CalcEngine.Expression">Expression</see> object.</returns>
        /// <example>
        /// <code lang="C#">
        /// //Converts the formula string "SUM(1,2,3)" into an instance of a SumInfo object.
        /// Hashtable customFunctions = (Hashtable)null;
        /// Hashtable customNames = (Hashtable)null;
        /// 
        /// Parser p = new Parser();
        /// Expression expr = p.ParseExpression("SUM(1,2,3)", customFunctions, customNames);
        /// if(expr is SumInfo)
        ///     Debug.WriteLine("Function name is sum.");
        /// </code>
        /// </example>
        public Expression ParseExpression(string text, Hashtable customFunctions, Hashtable customNames)
        {
            // Empty or null text gives a null expression instead of an exception. All other
            // problems are reported as ParseException with a text position.
            if ((text == null) || (text.Length == 0))
            {
                return null;
            }
            Parser.TokenList tokens = Tokenize(text);
            Parser.Token token = null;
            // operators holds FunctionInfo and operator-info entries, the argumentSeparator and
            // calcLock markers and, while an array constant is read, its raw element values.
            // operands holds finished Expression objects.
            Stack operators = new Stack();
            Stack operands = new Stack();
            string tokenText;
            int position;
            CalcError error;
            UnaryOperatorInfo unaryInfo;
            BinaryOperatorInfo binaryInfo;
            // hasOperand means the last token completed an operand. expectOperand means an operand
            // must come next, as after an operator or a comma. allowMissing means an empty
            // argument may be filled in here, as just after a function's '(' or after a comma.
            bool hasOperand = false;
            bool expectOperand = false;
            bool allowMissing = false;

            while (tokens.MoveNext())
            {
                token = tokens.Current;
                tokenText = token.Name;
                position = token.Position;
                switch (token.Kind)
                {
                    case Parser.TokenKind.Unset:
                        if (token.Role == Parser.TokenSubKind.Comma)
                        {
                            // Two operands in a row are rejected. For example, "1 2" fails on the
                            // second number with UnexpectedOperandEncountered.
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            // The number is parsed with the invariant culture, so the text must
                            // use the invariant decimal point.
                            operands.Push(new DoubleExpression(double.Parse(tokenText, System.Globalization.CultureInfo.InvariantCulture)));
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        else if (token.Role == Parser.TokenSubKind.CloseGroup)
                        {
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            operands.Push(new StringExpression(tokenText));
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        else if (token.Role == Parser.TokenSubKind.Colon)
                        {
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            error = this.FindCalcError(token.Name);
                            operands.Push(new ErrorExpression(error));
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        else if (token.Role == Parser.TokenSubKind.Value && this.StartsOperand(token))
                        {
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            // TRUE and FALSE are checked, ignoring case, before IsName, so these
                            // words always become BooleanExpression values and never names.
                            if (string.Compare(tokenText, "FALSE", true, CultureInfo.InvariantCulture) == 0)
                            {
                                operands.Push(new BooleanExpression(false));
                                hasOperand = true;
                                expectOperand = false;
                                allowMissing = false;
                            }
                            else if (string.Compare(tokenText, "TRUE", true, CultureInfo.InvariantCulture) == 0)
                            {
                                operands.Push(new BooleanExpression(true));
                                hasOperand = true;
                                expectOperand = false;
                                allowMissing = false;
                            }
                            else if (IsName(tokenText))
                            {
                                operands.Push(new NameExpression(tokenText));
                                hasOperand = true;
                                expectOperand = false;
                                allowMissing = false;
                            }
                            else
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                            }
                        }
                        else
                        {
                            // Any other Unset token, such as a name that StartsOperand rejects, is
                            // invalid here.
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                        }
                        break;

                    case Parser.TokenKind.Literal:
                        if (token.Role == Parser.TokenSubKind.Operand)
                        {
                            if (!this.StartsOperand(token))
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                            }
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            // customFunctions is searched together with the built-in functions. A
                            // name that IsName accepts but that resolves to nothing becomes an
                            // UndefinedFunctionInfo, so formulas may call functions that are not
                            // yet known.
                            FunctionInfo function = this.ResolveFunction(tokenText, customFunctions);
                            if (function == null)
                            {
                                if (!IsName(tokenText))
                                {
                                    throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnrecognizedFunctionEncountered"), position);
                                }
                                function = new UndefinedFunctionInfo(tokenText);
                            }
                            operators.Push(function);
                            hasOperand = false;
                            expectOperand = false;
                            // allowMissing is set while expectOperand is not, so F() is a call
                            // with zero arguments, and F(,1) gets a MissingArgumentExpression
                            // before the comma.
                            allowMissing = true;
                        }
                        else
                        {
                            // After a trailing comma, as in F(1,), the empty last argument becomes
                            // a MissingArgumentExpression. After a trailing operator, as in F(1+),
                            // expectOperand is still set and the call is rejected.
                            if (expectOperand && allowMissing)
                            {
                                operands.Push(new MissingArgumentExpression());
                                hasOperand = true;
                                expectOperand = false;
                                allowMissing = false;
                            }
                            if (expectOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedClosingParenthesesEncountered"), position);
                            }
                            int argumentCount = 0;
                            // Pending operators are folded into operands at precedence 0 before
                            // the arguments are counted. A false result is reported through
                            // ThrowUnexpectedToken.
                            if (!this.ReduceOperators(operands, operators, 0, customNames))
                            {
                                this.ThrowUnexpectedToken(tokens);
                            }
                            // Each separator marker on top of the stack stands for one finished
                            // argument. They are matched by reference because Peek returns object.
                            // For SUM(1,2,3) two markers are popped, and with the last operand
                            // that makes 3 arguments.
                            while ((operators.Count > 0) && (operators.Peek() == this.argumentSeparator))
                            {
                                operators.Pop();
                                argumentCount++;
                            }
                            // The closing parenthesis must meet a FunctionInfo once the markers
                            // are removed. A calcLock or an empty stack means the parentheses do
                            // not match.
                            if ((operators.Count <= 0) || !(operators.Peek() is FunctionInfo))
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedClosingParentheses"), position);
                            }
                            int totalArgs = argumentCount + (hasOperand ? 1 : 0);
                            FunctionInfo closing = (FunctionInfo)operators.Pop();
                            Expression[] arguments = new Expression[totalArgs];
                            // The argument count is checked against the function's MinArgs and
                            // MaxArgs before any operand is popped.
                            if ((totalArgs < closing.MinArgs) || (closing.MaxArgs < totalArgs))
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidNumberOfParameter"), position);
                            }
                            // Operands come off the stack in reverse order, so filling from the
                            // last index keeps arguments[0] as the first written argument.
                            for (int argIndex = totalArgs - 1; argIndex >= 0; argIndex--)
                            {
                                arguments[argIndex] = (Expression)operands.Pop();
                            }
                            // Unknown functions are stored by name only, and known ones keep their
                            // FunctionInfo.
                            if (closing is UndefinedFunctionInfo)
                            {
                                operands.Push(new FunctionExpression(closing.Name, arguments));
                            }
                            else
                            {
                                operands.Push(new FunctionExpression(closing, arguments));
                            }
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        break;

                    case Parser.TokenKind.Reference2:
                        // Only an opening brace may start an array. A stray '}' or row separator
                        // in operand position is rejected here.
                        if (token.Role != Parser.TokenSubKind.Operand)
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                        }
                        int rows = 0;
                        int columns = 0;
                        int itemCount = 0;
                        if (hasOperand)
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                        }
                        // Reads the whole array constant inline by pulling tokens directly. Each
                        // element is an optional '-', then a number, string, error or TRUE/FALSE,
                        // then a list separator, a row separator or the closing brace. The element
                        // values are parked on operators until the array is built.
                        while (true)
                        {
                            if (!tokens.MoveNext())
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ClosingBracketMissing"), text.Length);
                            }
                            token = tokens.Current;
                            tokenText = token.Name;
                            position = token.Position;
                            // A minus is recognised by its text alone, and the element after it
                            // must be a number, otherwise the check below rejects it.
                            bool negate = string.Compare(tokenText, "-", false, CultureInfo.InvariantCulture) == 0;
                            if (negate)
                            {
                                if (!tokens.MoveNext())
                                {
                                    throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ClosingBracketMissing"), text.Length);
                                }
                                token = tokens.Current;
                                tokenText = token.Name;
                                position = token.Position;
                            }
                            if (token.Kind != Parser.TokenKind.Unset)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered"), position);
                            }
                            switch (token.Role)
                            {
                                case Parser.TokenSubKind.Comma:
                                    operators.Push(double.Parse(tokenText, CultureInfo.InvariantCulture));
                                    break;

                                case Parser.TokenSubKind.CloseGroup:
                                    // A doubled quote left in the string is collapsed once more
                                    // before it is stored.
                                    operators.Push(tokenText.Replace("\"\"", "\""));
                                    break;

                                case Parser.TokenSubKind.Colon:
                                    error = this.FindCalcError(tokenText);
                                    operators.Push(error);
                                    break;

                                default:
                                    if (string.Compare(tokenText, "FALSE", true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        operators.Push(false);
                                    }
                                    else
                                    {
                                        if (string.Compare(tokenText, "TRUE", true, CultureInfo.InvariantCulture) != 0)
                                        {
                                            // Any other bare word in an array, such as a name or
                                            // function, is invalid. Arrays accept only literal
                                            // constants.
                                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered"), position);
                                        }
                                        operators.Push(true);
                                    }
                                    break;
                            }
                            if (negate)
                            {
                                if (!(operators.Peek() is double))
                                {
                                    throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered"), position);
                                }
                                operators.Push(-1.0 * (double)operators.Pop());
                            }
                            if (!tokens.MoveNext())
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ClosingBracketMissing"), text.Length);
                            }
                            token = tokens.Current;
                            tokenText = token.Name;
                            position = token.Position;
                            // A list separator ends one column of the current row and the loop
                            // reads the next element.
                            if (token.Kind == Parser.TokenKind.Operator)
                            {
                                itemCount++;
                                columns++;
                                continue;
                            }
                            if (token.Kind != Parser.TokenKind.Reference2)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered"), position);
                            }
                            if (token.Role != Parser.TokenSubKind.OpenGroup)
                            {
                                break;
                            }
                            // A row separator ends a row. itemCount must equal rows*columns so
                            // every row is as long as the first. For {1,2;3,4} this gives 2==1*2,
                            // then 4==2*2 at the closing brace.
                            itemCount++;
                            columns++;
                            rows++;
                            if (itemCount != (rows * columns))
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InconsistentNumberOfItemsInArrayRows"), position);
                            }
                            columns = 0;
                        }
                        // The only other Reference2 token allowed after an element is the closing
                        // brace, Reference2/Sequence.
                        if (token.Role != Parser.TokenSubKind.Sequence)
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered"), position);
                        }
                        itemCount++;
                        columns++;
                        rows++;
                        // The last row is checked at the closing brace. For {1,2;3} this gives 3
                        // items for 2 rows of 1 column, so the array is rejected.
                        if (itemCount != (rows * columns))
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InconsistentNumberOfItemsInArrayRows"), position);
                        }
                        object[,] arrayValues = new object[rows, columns];
                        // Values were pushed in reading order, so popping from the last row and
                        // last column back restores row-major positions.
                        for (int row = rows - 1; row >= 0; row--)
                        {
                            for (int column = columns - 1; column >= 0; column--)
                            {
                                arrayValues[row, column] = operators.Pop();
                            }
                        }
                        operands.Push(new ArrayExpression(arrayValues));
                        hasOperand = true;
                        expectOperand = false;
                        allowMissing = false;
                        break;

                    case Parser.TokenKind.Operator:
                        // A comma with no operand before it, directly after '(' or another comma,
                        // supplies an empty argument. In other positions it is an error.
                        if (!hasOperand & allowMissing)
                        {
                            operands.Push(new MissingArgumentExpression());
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        if (!hasOperand)
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedCommaEncountered"), position);
                        }
                        // The argument before the comma is folded completely before the separator
                        // marker is pushed. Later operators then cannot reach across the comma.
                        if (!this.ReduceOperators(operands, operators, 0, customNames))
                        {
                            this.ThrowUnexpectedToken(tokens);
                        }
                        operators.Push(this.argumentSeparator);
                        hasOperand = false;
                        expectOperand = true;
                        allowMissing = true;
                        break;

                    case Parser.TokenKind.Function:
                        if (token.Role == Parser.TokenSubKind.Operand)
                        {
                            if (hasOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedOperandEncountered"), position);
                            }
                            // A plain '(' pushes the calcLock marker so the matching ')' can find
                            // where the group began. allowMissing stays false, so "()" is rejected
                            // as an unexpected closing parenthesis.
                            operators.Push(this.calcLock);
                            hasOperand = false;
                            expectOperand = true;
                            allowMissing = false;
                        }
                        else
                        {
                            if (expectOperand && allowMissing)
                            {
                                operands.Push(new MissingArgumentExpression());
                                hasOperand = true;
                                expectOperand = false;
                                allowMissing = false;
                            }
                            if (expectOperand)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedClosingParenthesesEncountered"), position);
                            }
                            int commaCount = 0;
                            if (!this.ReduceOperators(operands, operators, 0, customNames))
                            {
                                this.ThrowUnexpectedToken(tokens);
                            }
                            while ((operators.Count > 0) && (operators.Peek() == this.argumentSeparator))
                            {
                                operators.Pop();
                                commaCount++;
                            }
                            // calcLock is matched with Equals. Not finding it means this ')' has
                            // no plain '(' to match.
                            if (((operators.Count <= 0) || !(this.calcLock.Equals(operators.Peek()) == true)))
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedClosingParentheses"), position);
                            }
                            // A comma inside plain parentheses, as in (1,2), is an error, because
                            // the group must hold exactly one expression.
                            if (commaCount > 0)
                            {
                                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.UnexpectedCommaBeforeClosingParentheses"), position);
                            }
                            operators.Pop();
                            Expression inner = (Expression)operands.Pop();
                            // The group is kept as a ParenthesesExpression so the parentheses can
                            // be written back when the expression is unparsed.
                            operands.Push(new ParenthesesExpression(inner));
                            hasOperand = true;
                            expectOperand = false;
                            allowMissing = false;
                        }
                        break;

                    case Parser.TokenKind.Array:
                        // A prefix operator is valid only where an operand is expected. Its
                        // operator info comes from FindPrefixOperator for the sign text.
                        if (hasOperand || ((unaryInfo = this.FindPrefixOperator(tokenText)) == null))
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                        }
                        // Prefix operators are pushed without reducing, because they apply to the
                        // operand that is still to come.
                        operators.Push(unaryInfo);
                        hasOperand = false;
                        expectOperand = true;
                        allowMissing = false;
                        break;

                    case Parser.TokenKind.Name:
                        // A binary operator needs a finished left operand, and its text must
                        // resolve through FindBinaryOperator.
                        if (!hasOperand || ((binaryInfo = this.FindBinaryOperator(tokenText)) == null))
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                        }
                        // Pending operators are reduced against this operator's precedence before
                        // it is pushed. This is where precedence between binary operators is
                        // settled.
                        if (!this.ReduceOperators(operands, operators, this.GetOperatorPrecedence(binaryInfo), customNames))
                        {
                            this.ThrowUnexpectedToken(tokens);
                        }
                        operators.Push(binaryInfo);
                        hasOperand = false;
                        expectOperand = true;
                        allowMissing = false;
                        break;

                    case Parser.TokenKind.Group:
                        if (!hasOperand || ((unaryInfo = this.FindPostfixOperator(tokenText)) == null))
                        {
                            throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                        }
                        if (!this.ReduceOperators(operands, operators, this.GetOperatorPrecedence(unaryInfo), customNames))
                        {
                            this.ThrowUnexpectedToken(tokens);
                        }
                        // A postfix operator applies at once. It wraps the top operand, and
                        // hasOperand stays true, so 50%*2 can continue with a binary operator.
                        operands.Push(new UnaryOperatorExpression(unaryInfo, (Expression)operands.Pop()));
                        hasOperand = true;
                        expectOperand = false;
                        allowMissing = false;
                        break;

                    default:
                        throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTokenEncountered2"), position);
                }
            }

            // A formula that ends right after an operator or comma still expects an operand, and
            // the error points at the end of the text.
            if (expectOperand)
            {
                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.MissingOperand"), text.Length);
            }
            if (!this.ReduceOperators(operands, operators, 0, customNames))
            {
                this.ThrowUnexpectedToken(tokens);
            }
            // Any operator left after the final reduce is an unclosed function or group marker.
            if (operators.Count != 0)
            {
                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ClosingParenthesesMissing"), text.Length);
            }
            // Exactly one operand must remain. More than one would mean separate expressions with
            // nothing joining them.
            if (operands.Count != 1)
            {
                throw new ParseException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidExpression"), text.Length);
            }
            return (Expression)operands.Pop();
        }

        /// <summary>
        /// Converts the specified expression to string.
        /// </summary>
        /// <param name="expr">An <see cref="FarPoint.CalcEngine.Expression">expression</see> that is to be converted to string.</param>
        /// <param name="baseRow">The base row to use when converting to the string. This parameter is relevant 
        /// if the <paramref name="useR1C1"/> parameter is set to <b>false</b>.</param>
        /// <param name="baseColumn">The base column to use when converting to the string. This parameter is relevant 
        /// if the <paramref name="useR1C1"/> parameter is set to <b>false</b>.</param>
        /// <param name="useR1C1"><b>true</b> if the parser should use the R1C1 reference style (ie. RC[-1]); otherwise <b>false</b>.</param>
        /// <returns>The specified expression as a string.</returns>
        /// <example>
        /// <code lang="C#">
        /// //Converts the formula string " SUM(1,2,3) + SUM(A1,2,3) + SUM(3ꂂA)" into an text equivalent version.
        /// Hashtable customFunctions = (Hashtable)null;
        /// Hashtable customNames = (Hashtable)null;
        /// 
        /// Parser p = new Parser();
        /// Expression expr = p.ParseExpression("SUM(1,2,3) + SUM(A1,2,3) + SUM(3ꂂA)", customFunctions, customNames);
        /// Debug.Assert(expr != null);
        /// Debug.WriteLine(p.Unparse(expr, 0, 0, false));
        /// </code>
        /// </example>
        public string Unparse(Expression expr, int baseRow, int baseColumn, bool useR1C1)
        {
            // Formats without the extra option flag. AppendExpression's success result is dropped,
            // so whatever text it produced is returned.
            return FormatExpression(expr, baseRow, baseColumn, useR1C1, false);
        }

        internal string FormatExpression(Expression expression, int baseRow, int baseColumn, bool useR1C1, bool formatOption)
        {
            CultureInfo provider = CultureInfo.InvariantCulture;
            // The current culture is used only when local support is both requested and not
            // ignored. Otherwise the invariant culture is used.
            if (this.UseLocalCulture && !this.ignoreLocalSupport)
            {
                provider = CultureInfo.CurrentCulture;
            }
            // The culture is applied to the parser before writing, so separators and number
            // formats match the chosen provider for this and later calls.
            this.SetCulture(provider);
            StringBuilder sb = new StringBuilder();
            AppendExpression(expression, sb, baseRow, baseColumn, useR1C1, formatOption);
            return sb.ToString();
        }

        internal bool TryFormatExpression(Expression expression, int baseRow, int baseColumn, bool useR1C1, out string result)
        {
            return TryFormatExpressionWithOptions(expression, baseRow, baseColumn, useR1C1, out result, false);
        }

        internal bool TryFormatExpressionWithOptions(Expression expression, int baseRow, int baseColumn, bool useR1C1, out string result, bool formatOption)
        {
            // A null expression formats as an empty string and counts as success, whereas
            // FormatExpression passes null on to AppendExpression.
            if (expression == null)
            {
                result = string.Empty;
                return true;
            }
            CultureInfo provider = CultureInfo.InvariantCulture;
            if (this.UseLocalCulture && !this.ignoreLocalSupport)
            {
                provider = CultureInfo.CurrentCulture;
            }
            this.SetCulture(provider);
            StringBuilder sb = new StringBuilder();
            // The text built so far is returned even when AppendExpression reports failure, so
            // callers should check the result before using it.
            bool succeeded = AppendExpression(expression, sb, baseRow, baseColumn, useR1C1, formatOption);
            result = sb.ToString();
            return succeeded;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether <see cref="FarPoint.Win.Spread.Column">columns</see> in workbooks are created by the latest version of Excel (version 2007).
        /// </summary>
        public bool IsExcel12
        {
            get 
            {
                // Reads the excel12Mode field directly. The setter below stores the value without
                // any other effect.
                return this.excel12Mode;
            }
            set
            {
                this.excel12Mode = value;
            }
        }

        /// <summary>
        /// Gets or sets the source of name references used by this instance of the <see cref="FarPoint.Win.Spread.Model.Parser">Parser</see> class.
        /// </summary>
        /// <value>An implementation of the <see cref="FarPoint.Win.Spread.Model.INameSupport">INameSupport</see> interface.</value>
        public INameSupport Source
        {
            get
            {
                // Returns the name source exactly as it was assigned, which may be null.
                return this.nameSource;
            }
            set
            {
                this.nameSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of row header columns used by <see cref="Spread.DynamicRowHeaderSheetView">DynamicRowHeaderSheetView</see>.
        /// </summary>
        /// <value>An integer value specifying the number of row header columns used by <see cref="Spread.DynamicRowHeaderSheetView">DynamicRowHeaderSheetView</see>.</value>
        public int RowHeaderColumnCount
        {
            get
            {
                // The row header column count is kept in columnOffset. The setter accepts any
                // integer without a range check.
                return this.columnOffset;
            }
            set
            {
                this.columnOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of column header rows used by <see cref="Spread.DynamicRowHeaderSheetView">DynamicRowHeaderSheetView</see>.
        /// </summary>
        /// <value>An integer value specifying the number of column header rows used by <see cref="Spread.DynamicRowHeaderSheetView">DynamicRowHeaderSheetView</see>.</value>
        public int ColumnHeaderRowCount
        {
            get
            {
                // Backed by columnHeaderRows. The setter below accepts any integer without
                // validation.
                return columnHeaderRows;
            }
            set
            {
                columnHeaderRows = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parser parses expressions with row header and column header dynamic areas.
        /// </summary>
        /// <value>A <see cref="System.Boolean">Boolean</see> value indicating whether the parser parses expressions with row header and column header dynamic areas.</value>
        public bool ContainCustomRowOrColumnHeaders
        {
            get
            {
                // Backed by hasCustomHeaders. The setter below only stores the flag.
                return this.hasCustomHeaders;
            }
            set
            {
                this.hasCustomHeaders = value;
            }
        }
    }
}
