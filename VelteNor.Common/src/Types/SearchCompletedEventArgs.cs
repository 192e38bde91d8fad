/*
 * Final totals for the search with the given Id, plus an OnlySearchedFiles flag.
 */
namespace VelteNor.Common.Types
{
    public class SearchCompletedEventArgs : System.EventArgs
    {
        public int Id { get; set; }

        public long FilesFound { get; set; }

        public long MatchesFound { get; set; }

        public bool OnlySearchedFiles { get; set; }
    }
}
