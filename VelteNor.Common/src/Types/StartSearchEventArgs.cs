/*
 * Mutable search options: an Id, the search string and folder, include and exclude masks each held
 * as a single string, and flags for all text files, case sensitivity, whole word, subfolders and
 * regular expressions.
 */
using System;

namespace VelteNor.Common.Types
{
    public class StartSearchEventArgs : System.EventArgs
    {
        public int Id { get; set; }

        public string SearchString { get; set; }

        public string SearchFolder { get; set; }

        public string IncludeMasks { get; set; }

        public string ExcludeMasks { get; set; }

        public bool AllTextFiles { get; set; }

        public bool CaseSensitive { get; set; }

        public bool WholeWord { get; set; }

        public bool SubFolders { get; set; }

        public bool UseRegEx { get; set; }
    }
}
