/*
 * A file name paired with a long search index, both mutable.
 */
namespace VelteNor.Common.Types
{
    public class FileToSearch
    {
        public long SearchIndex { get; set; }
        public string FileName { get; set; }
    }
}
