/*
 * Converts a wildcard pattern, with '*' for any run and '?' for one character, into a .NET regular
 * expression and searches a string with it from a start index. SearchPattern and MatchExact
 * rebuild and compile the regex at once, while RegularExpressionPattern takes raw text that Find
 * compiles later. MatchIndex, MatchLength and MatchString read the result of the last Find.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using FarPoint.Web.Spread;


namespace FarPoint.Web.Spread
{
    internal class StringSearch
    {
        bool matchExact;
        Match match;
        String value;
        String regExPattern;
        Regex regEx;
        bool isGreedy;
        string pattern;
        bool isRegExPatternUserSet;

        public StringSearch()
        {
        }

        /// <summary>
        /// The regex is built and compiled at once, so a null pattern fails here in Trim.
        /// </summary>
        public StringSearch(String pattern)
        {
            this.pattern = pattern;
            regExPattern = BuildRegExprPattern(pattern);
            regEx = new Regex(regExPattern, RegexOptions.Compiled);
        }

        public String SearchPattern
        {
            set
            {
                pattern = value;
                regExPattern = BuildRegExprPattern(pattern);
                regEx = new Regex(regExPattern, RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// Read only inside BuildRegExprPattern, so a change takes effect at the next rebuild from
        /// SearchPattern or MatchExact.
        /// </summary>
        public bool Greedy
        {
            get { return isGreedy; }
            set { isGreedy = value; }
        }

        public String RegularExpressionPattern
        {
            get { return regExPattern; }
            set
            {
                // The flag stops later MatchExact changes from replacing this hand-written
                // expression with one rebuilt from the wildcard pattern.
                isRegExPatternUserSet = true;
                regExPattern = value;
                // Cleared so that the next Find compiles the new text.
                regEx = null;
            }
        }

        public bool MatchExact
        {
            get { return matchExact; }
            set
            {
                matchExact = value;
                // Rebuilds only a wildcard-derived regex, and only once a pattern exists, since
                // building from null would throw.
                if (!isRegExPatternUserSet && pattern != null)
                {
                    regExPattern = BuildRegExprPattern(pattern);
                    regEx = new Regex(regExPattern, RegexOptions.Compiled);
                }
            }
        }

        public int MatchIndex { get { return match.Index; } }

        public int MatchLength { get { return match.Length; } }

        public String MatchString
        {
            get
            {
                // Cuts from the string passed to the last Find, so Find must have run first.
                return value.Substring(match.Index, match.Length);
            }
        }

        private string BuildRegExprPattern(String pattern)
        {
            StringBuilder regExpr = new StringBuilder();
            bool prefixStar = false;
            bool newPattern = false;

            // Trimmed first, so the first and last positions tested for '*' belong to visible
            // characters.
            pattern = pattern.Trim();

            for (int i = 0; i < pattern.Length; i++)
            {
                switch (pattern[i])
                {
                    // Outside exact mode every star becomes .* and an inner one gets ? appended
                    // unless greedy: "a*b" becomes a.*?b, while "ab*" ends in a plain .*.
                    case '*':
                        if (!matchExact)
                        {
                            regExpr.Append(".*");
                        }
                        // In exact mode a leading or trailing '*' appends nothing; it only
                        // records whether the wildcard sat at the start or end, which picks the
                        // word-boundary anchor below. An inner one spans a gap within one word.
                        if (i == 0)  // if a wildcard is at the beginning of the pattern, remember it so the pattern can be fixed later
                        {
                            prefixStar = true;
                        }
                        else if (i == pattern.Length - 1)  // if a wildcard is at the end of the pattern
                        {
                            newPattern = true;
                        }
                        else if (matchExact)
                        {
                            // An inner star in exact mode may not cross whitespace, so "a*b"
                            // becomes a\S*?b, or a\S*b when greedy.
                            regExpr.Append(isGreedy ? "\\S*" : "\\S*?");
                        }
                        else if (!isGreedy && i < pattern.Length - 1)
                        {
                                regExpr.Append("?");
                        }
                        break;

                    case '?':
                        // In exact mode the single-character placeholder cannot match whitespace
                        // either.
                        if (matchExact)
                        {
                            regExpr.Append("\\S");
                        }
                        else
                        {
                            regExpr.Append(".");
                        }
                        break;

                    // Regex metacharacters in the pattern are escaped so they match literally.
                    case '$': regExpr.Append("\\$"); break;
                    case '+': regExpr.Append("\\+"); break;
                    case '.': regExpr.Append("\\."); break;
                    case '(': regExpr.Append("\\("); break;
                    case ')': regExpr.Append("\\)"); break;
                    case '#': regExpr.Append("\\#"); break;
                    case '\\': regExpr.Append("\\\\"); break;
                    case '^': regExpr.Append("\\^"); break;
                    case '{': regExpr.Append("\\{"); break;
                    case '|': regExpr.Append("\\|"); break;
                    case '[': regExpr.Append("\\["); break;
                    default: regExpr.Append(pattern[i]); break;
                }
            }

            // Exact mode anchors to a word edge only when a star sat at exactly one end: "ab*"
            // gives (\s|^)ab, a word starting with ab; "*ab" gives ab(\s|$); "*ab*" stays
            // unanchored.
            if (matchExact)
            {
                if (newPattern && !prefixStar)
                {
                    return "(\\s|^)" + regExpr.ToString();
                }
                else if (prefixStar && !newPattern)
                {
                    return regExpr.ToString() + "(\\s|$)";
                }
      
            }
            return regExpr.ToString();
        }

        public bool Find(String value, int startIndex)
        {
            this.value = value;

            // A null regex means raw text was set through RegularExpressionPattern or no pattern
            // was given at all; only the latter raises the exception.
            if (regEx == null)
            {
                if (regExPattern == null)
                {
                    throw new SystemException("No search pattern was specified.");
                }
                else
                {
                    regEx = new Regex(regExPattern, RegexOptions.Compiled);
                }
            }

            // The match is kept for the Match properties; a startIndex beyond the string length
            // makes Regex.Match throw.
            match = regEx.Match(value, startIndex);

            return match.Success;
        }
    }
}
