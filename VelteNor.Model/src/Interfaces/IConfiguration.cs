/*
 * FileSearcher reads the two extension lists when AllTextFiles is set, and SettingsPresenter
 * copies five of these values and writes them back only on Save.
 */
using System.Collections.Generic;

namespace VelteNor.Model.Interfaces
{
    /// <summary>
    /// The settings that the search engine and the search screens read and write.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Extensions are stored without the dot and compared ignoring case; FileSearcher checks
        /// this list before InvalidTextExtensions, so an extension in both counts as text.
        /// </summary>
        List<string> ValidTextExtensions { get; }
        List<string> InvalidTextExtensions { get; }
        List<string> SearchStringHistory { get; }
        List<string> SearchPathHistory { get; }
        List<string> IncMasksHistory { get; }
        List<string> ExcMasksHistory { get; }
        int TxtFileNumBytes { get; set; }
        int TxtFilePercent { get; set; }
        int SearchHistoryCount { get; set; }
        string ExternalViewer { get; set; }
        string ExternalViewerArgs { get; set; }
        string LastSearchString { get; set; }
        string LastSearchPath { get; set; }
        string LastIncludeMasks { get; set; }
        string LastExcludeMasks { get; set; }
        bool UseRegEx { get; set; }
        bool CaseSensitive { get; set; }
        bool SubFolders { get; set; }
        bool WholeWord { get; set; }
    }
}
