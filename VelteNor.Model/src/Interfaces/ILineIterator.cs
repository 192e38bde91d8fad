using System.Collections.Concurrent;
using VelteNor.Common.Types;

namespace VelteNor.Model.Interfaces
{
    /// <summary>
    /// Reads the queued files line by line and reports the lines that have matches.
    /// </summary>
    public interface ILineIterator
    {
        ITextSearcher TextSearcher { get; set; }
        BlockingCollection<FileToSearch> FilesToSearch { get; set; }

        void Start();
        void Stop();
    }
}
