namespace VelteNor.Model.Interfaces
{
    /// <summary>
    /// Walks the search folder and reports the files that match the masks.
    /// </summary>
    public interface IFileSearcher
    {
        string SearchPath { get; set; }
        bool SubFolders { get; set; }
        bool AllTextFiles { get; set; }
        string IncludeMasks { get; set; }
        string ExcludeMasks { get; set; }
        IFileAnalyzer FileAnalyzer { get; set; }

        void Start();
        void Stop();
    }
}
