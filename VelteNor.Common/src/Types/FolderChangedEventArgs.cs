/*
 * Event arguments holding one folder path, which is set only through the constructor.
 */
using System;

namespace VelteNor.Common.Types
{
    public class FolderChangedEventArgs : EventArgs
    {
        public FolderChangedEventArgs(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; private set; }
    }
}
