namespace CalnoLor.Presenters
{
    /// <summary>
    /// The settings that only the Settings dialog edits. They are copied from
    /// Global.Configuration when the dialog opens, and written back only by Save.
    /// </summary>
    public class SettingsPresenter : BasePresenter
    {
        public SettingsPresenter()
        {
            ExternalViewer = Global.Configuration.ExternalViewer;
            ExternalViewerArgs = Global.Configuration.ExternalViewerArgs;
            SearchHistoryCount = Global.Configuration.SearchHistoryCount;
            TxtFileNumBytes = Global.Configuration.TxtFileNumBytes;
            TxtFilePercent = Global.Configuration.TxtFilePercent;
        }

        public string ExternalViewer { get; set; }

        /// <summary>
        /// %1 stands for the file, %2 for the column and %3 for the line.
        /// </summary>
        public string ExternalViewerArgs { get; set; }

        public int SearchHistoryCount { get; set; }

        public int TxtFileNumBytes { get; set; }

        public int TxtFilePercent { get; set; }

        public void Save()
        {
            Global.Configuration.ExternalViewer = ExternalViewer ?? string.Empty;
            Global.Configuration.ExternalViewerArgs = ExternalViewerArgs ?? string.Empty;
            Global.Configuration.SearchHistoryCount = SearchHistoryCount;
            Global.Configuration.TxtFileNumBytes = TxtFileNumBytes;
            Global.Configuration.TxtFilePercent = TxtFilePercent;
        }
    }
}
