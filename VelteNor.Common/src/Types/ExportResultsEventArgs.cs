/*
 * Bundles what an export needs: the output format, the target file name, the search string and
 * folder, and the matched lines grouped per file.
 */
using System;
using System.Collections.Generic;

namespace VelteNor.Common.Types
{
    public class ExportResultsEventArgs : EventArgs
    {
        public ExportResultsEventArgs(ResultsFileFormat format, string fileName, string searchString, string searchFolder, IEnumerable<SearchedResult> searchedResults)
        {
            FileFormat = format;
            FileName = fileName;
            SearchString = searchString;
            SearchFolder = searchFolder;
            SearchedResults = searchedResults;
        }

        public ResultsFileFormat FileFormat { get; private set; }
        public string FileName { get; private set; }
        public string SearchString { get; private set; }
        public string SearchFolder { get; private set; }
        /// <summary>
        /// The sequence is stored as passed, not copied, so a lazy sequence is re-evaluated each
        /// time it is enumerated.
        /// </summary>
        public IEnumerable<SearchedResult> SearchedResults { get; private set; }
    }

    public enum ResultsFileFormat
    {
        /// <summary>
        /// Numbering starts at 1, so default(ResultsFileFormat), which is 0, matches no named
        /// format.
        /// </summary>
        Text =1,
        HTML =2,
        XML =3
    }

    /// <summary>
    /// Groups one file name with its matched lines, and both values are fixed at construction.
    /// </summary>
    public class SearchedResult
    {
        public SearchedResult(string fileName, IEnumerable<Line> lines)
        {
            FileName = fileName;
            Lines = lines;
        }

        public string FileName { get; private set; }
        public IEnumerable<Line> Lines { get; private set; }
    }

}
