/*
 * Builds the whole result document in memory as a LINQ to XML tree and saves it in one call. The
 * tree holds the search options, then one File element per result carrying a Lines element with
 * each line's content and match locations.
 */
using System.Linq;
using System.Xml.Linq;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model.Exporters
{
    public class XMLExporter : IResultsExporter
    {
        public void Save(ExportResultsEventArgs args)
        {
            var results = new XElement("Results",
                                new XElement("SearchOptions", 
                                    new XElement("TextToFind", new XCData(args.SearchString)), 
                                    new XElement("SearchFolder", args.SearchFolder)),
                                new XElement("Files",
                                    args.SearchedResults.Select(result => new XElement("File", 
                                                                            new XAttribute("Name", result.FileName),
                                                                            AddLines(result)))));
            // XElement.Save overwrites the target file and adds an XML declaration.
            results.Save(args.FileName);
        }

        /// <summary>
        /// Returns null when a result has no Lines; XElement ignores null content, so that File
        /// element gets only its Name attribute.
        /// </summary>
        private static XElement AddLines(SearchedResult result)
        {
            if (result.Lines == null)
                return null;
            // Offset is zero-based, as its use with string.Insert in HTMLExporter shows, and is
            // written one-based here: a match at the first character is stored as Offset 1. Length
            // is written unchanged, and line content also goes into CDATA unescaped.
            return new XElement("Lines", result.Lines.Select(line =>
                                                             new XElement("Line",
                                                                          new XAttribute("Number", line.LineNumber),
                                                                          new XElement("Content",
                                                                                       new XCData(line.Content)),
                                                                          new XElement("Locations",
                                                                                       line.LineStats.Select(
                                                                                           lineStat =>
                                                                                           new XElement("Location",
                                                                                                        new XAttribute(
                                                                                                            "Offset",
                                                                                                            lineStat.
                                                                                                                Offset + 1),
                                                                                                        new XAttribute(
                                                                                                            "Length",
                                                                                                            lineStat.
                                                                                                                Length)))))));
        }
    }
}
