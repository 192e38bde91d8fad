/*
 * Event arguments pairing a path with an error message, both set only through the constructor.
 */
using System;

namespace VelteNor.Common.Types
{
    public class SearchFailedEventArgs : EventArgs
    {
        public SearchFailedEventArgs(string path, string errorMsg)
        {
            Path = path;
            ErrorMsg = errorMsg;
        }

        public string Path { get; private set; }

        public string ErrorMsg { get; private set; }
    }
}
