using System.Collections.Generic;
using VelteNor.Common.Types;

namespace VelteNor.Model.Interfaces
{
    /// <summary>
    /// Finds the matches of the search string within one line.
    /// </summary>
    public interface ITextSearcher
    {
        string SearchString { get; set; }
        bool CaseSensitive { get; set; }
        bool WholeWord { get; set; }
        bool UseRegEx { get; set; }

        List<LineStat> Search(string line);
    }
}
