/*
 * One text line: its content, line number, long index, trimmed length, a list of LineStat spans
 * and an untyped payload.
 */
using System;
using System.Collections.Generic;

namespace VelteNor.Common.Types
{
    public class Line
    {
        public long Index { get; set; }

        public string Content { get; set; }

        public int LineNumber { get; set; }

        public int TrimmedLength { get; set; }

        public List<LineStat> LineStats { get; set; }

        public object Data { get; set; }
    }
}
