/*
 * Writes search results to an XHTML page: a header with the encoded search string and folder, then
 * one list item per file. A file with no Lines shows only its name. Otherwise the item shows the
 * name, the total match count and each matching line with the matched spans in bold.
 */
using System.IO;
using System.Linq;
using System.Net;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;

namespace VelteNor.Model.Exporters
{
    public class HTMLExporter : IResultsExporter
    {
        public void Save(ExportResultsEventArgs args)
        {
            using (var writer = new StreamWriter(args.FileName, false))
            {
                writer.WriteLine(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">");
                writer.WriteLine(@"<html lang=""en"" xmlns=""http://www.w3.org/1999/xhtml"">");
                writer.WriteLine(@"<head>");
                writer.WriteLine(@"<title>VelteNor Results</title>");
                WriteCSS(writer);
                writer.WriteLine(@"</head>");
                writer.WriteLine(@"<body>");
                writer.WriteLine("Search string : {0}<br/>", WebUtility.HtmlEncode(args.SearchString));
                writer.WriteLine("Search folder : {0}", WebUtility.HtmlEncode(args.SearchFolder));
                writer.WriteLine("<hr/>");
                writer.WriteLine("<ul>");
                foreach (var result in args.SearchedResults)
                {
                    writer.WriteLine(@"<li>");
                    if (result.Lines != null)
                    {
                        writer.WriteLine(@"<h5>{0}</h5> ({1} matches) <br/>", WebUtility.HtmlEncode(result.FileName), result.Lines.Sum(line => line.LineStats.Count));
                        foreach (var line in result.Lines)
                        {
                            // Marker text goes into the raw line first, because the LineStat
                            // offsets refer to unencoded text and HtmlEncode would shift them. The
                            // markers contain no characters that HtmlEncode changes, so they
                            // survive encoding and are swapped for tags afterwards.
                            var content = line.Content;
                            int offset = 0;
                            // Each insertion lengthens the string, so offset grows by 3 or 4 per
                            // marker; this lines up only when LineStats come in ascending,
                            // non-overlapping order. For "foo bar" with Offset 4 and Length 3, the
                            // opening marker goes at 4 and the closing one at 4+3+3=10, giving
                            // "foo #b%bar#/b%".
                            foreach (var lineStat in line.LineStats)
                            {
                                content = content.Insert(lineStat.Offset + offset, "#b%");
                                offset += 3;
                                content = content.Insert(lineStat.Offset + lineStat.Length + offset, "#/b%");
                                offset += 4;
                            }
                            // Trim runs only after all markers are placed, since removing leading
                            // whitespace earlier would invalidate the offsets.
                            content = WebUtility.HtmlEncode(content).Trim();
                            content = content.Replace("#b%", "<b>").Replace("#/b%", "</b>");
                            writer.WriteLine(@"<div class=""grays"">Line {0} : </div>{1}", line.LineNumber, content);
                            writer.WriteLine(@"<br/>");
                        }
                    }
                    else
                    {
                        writer.WriteLine(@"<h6>{0}</h6>", WebUtility.HtmlEncode(result.FileName));
                    }
                }
                writer.WriteLine("</ul>");
                writer.WriteLine(@"</body>");
                writer.WriteLine(@"</html>");
                writer.Flush();
            }
        }

        private void WriteCSS(StreamWriter writer)
        {
            writer.WriteLine(@"<style TYPE=""text/css"">");
            writer.WriteLine(@"html,");
            writer.WriteLine(@"body { font-family: Verdana; font-size: 13px;}");
            writer.WriteLine(@"li { padding-bottom: 5px;}");
            writer.WriteLine(@"h5 { text-decoration: underline; font-weight: normal; font-size: 13px; margin: 0px; color: #AA0000; display: inline}");
            writer.WriteLine(@"h6 { font-weight: normal; font-size: 13px; margin: 0px; color: #AA0000}");
            writer.WriteLine(@".grays {display: inline; color :#808080}");
            writer.WriteLine(@"</style>");
        }
    }
}
