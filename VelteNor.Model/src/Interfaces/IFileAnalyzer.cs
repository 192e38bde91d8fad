/*
 * FileSearcher asks this only for extensions that neither configured list names.
 */
namespace VelteNor.Model.Interfaces
{
    public interface IFileAnalyzer
    {
        bool IsTextFile(string file, string extension);
    }
}
