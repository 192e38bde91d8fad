/*
 * Event arguments naming one selected file, which is set only at construction.
 */
using System;

namespace VelteNor.Common.Types
{
    public class FileSelectedEventArgs : System.EventArgs
    {
        public FileSelectedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
