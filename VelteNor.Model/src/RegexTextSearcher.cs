using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VelteNor.Common.Types;

namespace VelteNor.Model
{
    /// <summary>
    /// Searches lines with one Regex built from the options. A Regex may be used by several
    /// threads at once, so the line iterators share one instance of this class.
    /// </summary>
    public class RegexTextSearcher : BaseTextSearcher
    {
        private volatile Regex _regex;

        /// <summary>
        /// Plain text is escaped so it matches literally; WholeWord allows no word character
        /// right before or after a match.
        /// </summary>
        protected override void Reset()
        {
            if (string.IsNullOrEmpty(SearchString))
            {
                _regex = null;
                return;
            }
            var pattern = UseRegEx ? SearchString : Regex.Escape(SearchString);
            if (WholeWord)
            {
                pattern = @"(?<!\w)(?:" + pattern + @")(?!\w)";
            }
            _regex = new Regex(pattern, CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// One LineStat for each non-empty match, from left to right.
        /// </summary>
        public override List<LineStat> Search(string line)
        {
            var lineStats = new List<LineStat>();
            var regex = _regex;
            if (regex != null)
            {
                for (var match = regex.Match(line); match.Success; match = match.NextMatch())
                {
                    if (match.Length > 0)
                    {
                        lineStats.Add(new LineStat(match.Index, match.Length));
                    }
                }
            }
            return lineStats;
        }

        /// <summary>
        /// Null for a valid regular expression, otherwise the parser's message.
        /// </summary>
        public static string Validate(string pattern)
        {
            try
            {
                new Regex(pattern);
                return null;
            }
            catch (ArgumentException err)
            {
                return err.Message;
            }
        }
    }
}
