/*
 * Event arguments carrying a batch of FileToSearch entries, stored as passed rather than copied.
 */
using System;
using System.Collections.Generic;

namespace VelteNor.Common.Types
{
    public class FilesFoundEventArgs : EventArgs
    {
        public FilesFoundEventArgs(IEnumerable<FileToSearch> files)
        {
            Files = files;
        }

        public IEnumerable<FileToSearch> Files { get; private set; }
    }
}
