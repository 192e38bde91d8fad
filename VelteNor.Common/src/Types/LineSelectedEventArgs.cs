/*
 * Event arguments pairing a file name with one Line, both fixed at construction, and the Line is
 * held by reference.
 */
using System;

namespace VelteNor.Common.Types
{
    public class LineSelectedEventArgs : System.EventArgs
    {
        public LineSelectedEventArgs(string fileName, Line line)
        {
            FileName = fileName;
            Line = line;
        }

        public Line Line { get; private set; }

        public string FileName { get; private set; }

    }
}
