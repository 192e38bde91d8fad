/*
 * Writes search results as plain text: the search string and folder, a blank line, then each file
 * name. When a file has Lines, its total match count follows, then each trimmed matching line.
 */
using System.IO;
using System.Linq;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model.Exporters
{
    public class TextExporter : IResultsExporter
    {
        public void Save(ExportResultsEventArgs args)
        {
            using (var writer = new StreamWriter(args.FileName, false))
            {
                writer.WriteLine("Search string : " + args.SearchString);
                writer.WriteLine("Search folder : " + args.SearchFolder);
                writer.WriteLine("");
                foreach (var item in args.SearchedResults)
                {
                    if (item.Lines == null)
                    {
                        writer.WriteLine(item.FileName);
                        continue;
                    }
                    writer.WriteLine("{0} ({1} matches)", item.FileName, item.Lines.Sum(line => line.LineStats.Count));
                    foreach (var line in item.Lines)
                    {
                        var lineNumber = "  Line " + line.LineNumber;
                        lineNumber = lineNumber.PadRight(13);
                        writer.WriteLine("{0}: {1}", lineNumber, line.Content.Trim());
                    }
                }
                writer.Flush();
            }
        }
    }
}
