/*
 * Event arguments reporting the lines found in one file, tagged with that file's long search
 * index.
 */
using System;
using System.Collections.Generic;

namespace VelteNor.Common.Types
{
    public class LinesFoundEventArgs : EventArgs
    {
        public LinesFoundEventArgs(long searchIndex, string fileName, List<Line> lines)
        {
            SearchIndex = searchIndex;
            FileName = fileName;
            Lines = lines;
        }

        public long SearchIndex { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// A mutable List held by reference, so changes made by handlers reach the caller's list.
        /// </summary>
        public List<Line> Lines { get; private set; }
    }
}
