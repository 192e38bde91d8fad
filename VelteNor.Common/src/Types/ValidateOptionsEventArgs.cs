/*
 * Carries the search options to be checked, with Error and ErrorMessage left settable so a
 * validator can write its result back.
 */
using System;

namespace VelteNor.Common.Types
{
    public class ValidateOptionsEventArgs : EventArgs
    {
        public string SearchString { get; set; }
        public string SearchPath { get; set; }
        public string IncludeMasks { get; set; }
        public string ExcludeMasks { get; set; }
        public bool UseRegEx { get; set; }
        public ValidationError Error { get; set; }
        public string ErrorMessage { get; set; }
    }

    public enum ValidationError
    {
        /// <summary>
        /// NoError is 0, so a new arguments object reports no error until Error is set.
        /// </summary>
        NoError =0,
        SearchFolderIsEmpty =1,
        CannotFindSearchFolder =2,
        InvalidSearchString = 3,
        InvalidIncludeMasks =4,
        InvalidExcludeMasks =5
    }

}
