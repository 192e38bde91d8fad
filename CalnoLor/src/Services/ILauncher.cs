/*
 * Exposes a single Launch operation, taking a folder string, to COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace CalnoLor.Services
{
    /// <summary>
    /// COM clients bind to this fixed GUID, so changing it breaks existing registrations.
    /// </summary>
    [Guid("4C8E1B8D-46E7-4D9B-9F8F-F7233913C16C")]
    [ComVisible(true)]
    public interface ILauncher
    {
        [DispId(1)]
        void Launch(string folder);
    }
}
