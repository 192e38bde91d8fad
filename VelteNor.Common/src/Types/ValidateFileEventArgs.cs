/*
 * Arguments for checking one path, where IsTextFile starts false and a handler can set it.
 */
using System;
using System.IO;

namespace VelteNor.Common.Types
{
    public class ValidateFileEventArgs : EventArgs
    {
        public ValidateFileEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public bool IsTextFile { get; set; }
    }
}
