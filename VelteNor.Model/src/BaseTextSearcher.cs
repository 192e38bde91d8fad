/*
 * Keeps the option state shared by text searchers: a search string and four flags. Each setter
 * calls Reset only when the assigned value differs from the stored one. Derived classes override
 * Reset to discard anything built from earlier options, and implement Search to return the
 * LineStat matches found in one line.
 */
using System.Collections.Generic;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model
{
    public abstract class BaseTextSearcher : ITextSearcher
    {
        private string _searchString;
        private bool _caseSensitive;
        private bool _wholeWord;
        private bool _useRegEx;
        private bool _trimContent;

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                if (_searchString == value) return;
                _searchString = value;
                Reset();
            }
        }

        public bool CaseSensitive
        {
            get { return _caseSensitive; }
            set
            {
                if (_caseSensitive == value) return;
                _caseSensitive = value;

                Reset();
            }
        }

        public bool WholeWord
        {
            get { return _wholeWord; }
            set
            {
                if (_wholeWord == value) return;
                _wholeWord = value;

                Reset();
            }
        }

        public bool UseRegEx
        {
            get { return _useRegEx; }
            set
            {
                if (_useRegEx == value) return;
                _useRegEx = value;

                Reset();
            }
        }

        public bool TrimContent
        {
            get { return _trimContent; }
            set
            {
                if (_trimContent == value) return;
                _trimContent = value;

                Reset();
            }
        }

        /// <summary>
        /// Runs after the new value is already stored, so an override reads the current options.
        /// Assigning an unchanged value never reaches it.
        /// </summary>
        protected virtual void Reset()
        {
        }

        public abstract List<LineStat> Search(string line);
    }
}
