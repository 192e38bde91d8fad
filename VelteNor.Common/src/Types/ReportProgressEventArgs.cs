/*
 * Progress counters for the search with the given Id; every property is settable and starts at
 * zero.
 */
namespace VelteNor.Common.Types
{
    public class ReportProgressEventArgs : System.EventArgs
    {
        public int Id { get; set; }

        public long FilesSearched { get; set; }

        public int PendingFiles { get; set; }

        public long FilesFound { get; set; }

        public long MatchesFound { get; set; }
    }
}
