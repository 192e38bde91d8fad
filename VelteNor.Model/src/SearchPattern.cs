using System;
using System.Text.RegularExpressions;

namespace VelteNor.Model
{
    /// <summary>
    /// One file-name mask such as "*.txt" or "report?.doc": '*' stands for any run of characters
    /// and '?' for one character; everything else is matched literally against the whole name.
    /// </summary>
    public class SearchPattern
    {
        private readonly Regex _regex;

        /// <summary>
        /// Throws ArgumentException for an empty mask.
        /// </summary>
        public SearchPattern(string mask, bool ignoreCase)
        {
            if (string.IsNullOrWhiteSpace(mask))
            {
                throw new ArgumentException("The mask is empty.", "mask");
            }
            var pattern = "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            _regex = new Regex(pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        /// <summary>
        /// True when the file name (without its folder) fits the mask.
        /// </summary>
        public bool IsMatch(string fileName)
        {
            return _regex.IsMatch(fileName);
        }
    }
}
