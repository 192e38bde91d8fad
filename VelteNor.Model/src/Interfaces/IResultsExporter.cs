/*
 * Exposes one method, Save, which receives an ExportResultsEventArgs.
 */
using VelteNor.Common.Types;

namespace VelteNor.Model.Interfaces
{
    public interface IResultsExporter
    {
        void Save(ExportResultsEventArgs args);
    }
}
