/*
 * Converts a user-entered wildcard pattern into a case-insensitive .NET regular expression and
 * runs it over strings. A pattern comes in through the constructor or SearchPattern, is translated
 * by ConvertToRegularExpression using the current MatchExact and Greedy settings, and is compiled
 * into regex. RegularExpressionPattern instead stores a raw expression that Find compiles on first
 * use. Find records the searched string and the resulting Match, which MatchIndex, MatchLength and
 * MatchString then read, so those properties are only meaningful after a Find call.
 */
namespace FarPoint.Win
{
	using System;
	using System.Text;
	using System.Text.RegularExpressions;

    public class StringSearch
	{
        /// <summary>
        /// Chooses word-bounded translation: \w* for *, \S for ?, and anchors added around the
        /// pattern.
        /// </summary>
        private bool exact = false;
        private Match match;
        private String searchString = string.Empty;
        private String pattern = null;
        private Regex regex = null;
        /// <summary>
        /// When false, each * between other characters becomes lazy. It is read only during
        /// conversion, so a change takes effect at the next SearchPattern or MatchExact set.
        /// </summary>
        private bool greedy = false;
        private String originalPattern = null;
        /// <summary>
        /// Set once a raw expression is supplied and never cleared; it stops MatchExact from
        /// rebuilding pattern out of originalPattern.
        /// </summary>
        private bool bHasRegularExpressionPattern;


        public StringSearch()
        {

        }


        public StringSearch(string pattern)
        {
            this.originalPattern = pattern;

            // Unlike the SearchPattern setter, a pattern that fails to compile here throws from
            // the constructor instead of leaving regex null.
            this.pattern = ConvertToRegularExpression(pattern);
            regex = new Regex(this.pattern,RegexOptions.IgnoreCase);
        }


        public string SearchPattern
        {
            set
            {
                this.originalPattern = value;

                this.pattern = ConvertToRegularExpression(this.originalPattern);

                try
                {
                    regex = new Regex(this.pattern, RegexOptions.IgnoreCase);
                }
                catch
                {
                    // A pattern that does not compile leaves regex null, so Find retries the compile
                    // and returns false rather than throwing.
                    regex = null;
                }
            }
        }


        public bool Greedy
        {
            get
            {
                return greedy;
            }
            set
            {
                greedy = value;
            }
        }


        public string RegularExpressionPattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                // Marks the pattern as caller-written, so MatchExact leaves it alone from now on.
                this.bHasRegularExpressionPattern = true;
                this.pattern = value;
                // Clearing regex makes Find compile the new expression on its next call, returning
                // false if it does not compile.
                regex = null;
            }
        }


        public bool MatchExact
        {
            get
            {
                return exact;
            }
            set
            {
                this.exact = value;
                // Rebuilds the translated pattern so the new exact setting applies, unless a raw
                // expression was set or no wildcard pattern exists yet.
                if (!this.bHasRegularExpressionPattern && this.originalPattern != null)
                {
                    this.pattern = ConvertToRegularExpression(this.originalPattern);
                    regex = new Regex(this.pattern, RegexOptions.IgnoreCase);
                }
            }
        }

        
        public int MatchIndex
        {
            get
            {
                // Requires a prior Find call, which is what sets match.
                return match.Index;
            }
        }


        public int MatchLength
        {
            get
            {
                return match.Length;
            }
        }


        public string MatchString
        {
            get
            {
                // Uses the string passed to the last Find; match.Index and match.Length always fall inside
                // it.
                return searchString.Substring(match.Index, match.Length);
            }
        }



        private string ConvertToRegularExpression(string sPattern)
        {
            StringBuilder outPattern = new StringBuilder();

            bool bBeginsWithWildcard = false;
            bool bEndsWithWildcard = false;

            // Surrounding whitespace is dropped before translation; a null pattern throws here.
            sPattern = sPattern.Trim();
            for (int x = 0; x < sPattern.Length; x++)
            {
                switch (sPattern[x])
                {
                    // Example, non-greedy and not exact: "a*b*c" becomes "a.*?b.*?c", while "*ab"
                    // becomes ".*ab" because first and last stars get no lazy marker.
                    case '*':
                        if (this.exact == false)
                        {
                            outPattern.Append(".*");
                        }
                        else
                        {
                            outPattern.Append(@"\w*");
                        }
                        // A lone "*" counts only as a leading wildcard, since the first test wins.
                        if (x == 0)
                        {
                            bBeginsWithWildcard = true;
                        }
                        else if (x == sPattern.Length - 1)
                        {
                            bEndsWithWildcard = true;
                        }

                        else if (!greedy && x < sPattern.Length - 1)
                        {
                            outPattern.Append("?");
                        }

                        break;

                    case '?':
                        if (this.exact == true) outPattern.Append(@"\S");
                        else outPattern.Append(".");
                        break;


                    // Regex metacharacters that have no wildcard meaning are escaped so they match
                    // literally.
                    case '\\':
                        outPattern.Append("\\\\");
                        break;


                    case '^':
                        outPattern.Append("\\^");
                        break;


                    case '$':
                        outPattern.Append("\\$");
                        break;


                    case '+':
                        outPattern.Append("\\+");
                        break;


                    case '.':
                        outPattern.Append("\\.");
                        break;


                    case '(':
                        outPattern.Append("\\(");
                        break;


                    case ')':
                        outPattern.Append("\\)");
                        break;


                    case '{':
                        outPattern.Append("\\{");
                        break;

                    case '#':
                        outPattern.Append("\\#");
                        break;


                    case '|':
                        outPattern.Append("\\|");
                        break;

                    case '[':
                        outPattern.Append("\\[");
                        break;


                    default:
                        outPattern.Append(sPattern[x]);
                        break;

                }
            }
            

            //If we are looking for exact we need to add appropriate wildcard matches to ensure the 
            //whole word is matched (not just a substring of the word)

            if (this.exact == true)
            {
                // Exact examples: "ab*" gives "^ab\w*", "*ab" gives "\w*ab$", "ab" gives
                // "^ab(\W|$)", and "*ab*" gets no anchors.
                if (bEndsWithWildcard == true && bBeginsWithWildcard == false)
                {
                    outPattern.Insert(0, "^");      //^ is a special RE symbol staating anything matched must be at the begining
                                                    //of the match to be a match. Like wise $ means this must be at the end to be a match
                } else if (bBeginsWithWildcard == true && bEndsWithWildcard == false)
                {
                    outPattern.Append("$");
                } else if (bBeginsWithWildcard == false && bEndsWithWildcard == false)
                {
                    outPattern.Insert(0, "^");
                    outPattern.Append(@"(\W|$)");
                }
            }
            return outPattern.ToString();
        }

        public bool Find(String value, int startIndex)
        {
            // Kept so MatchString can cut the matched text out of it.
            this.searchString = value;

            // Compiles lazily after RegularExpressionPattern or a failed SearchPattern compile. A
            // pattern that still fails returns false, while no pattern at all throws.
            if (regex == null)
            {
                if (pattern == null)
                    throw new SystemException(FpWinResource.ResourceManager.GetString("FpWin.NullSearchPattern"));
                try
                {
                    regex = new Regex(pattern, RegexOptions.IgnoreCase);
                }
                catch
                {
                    return false;
                }
            }

            // startIndex must lie within value, as Regex.Match requires; the match is kept for the
            // Match properties.
            match = regex.Match(value, startIndex);
            return match.Success;
        }

    }
}
