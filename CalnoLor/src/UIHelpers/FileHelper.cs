/*
 * Wraps two shell32 calls through P/Invoke. One opens the Windows Properties dialog for a path,
 * and the other asks the shell for a file's type description. Type lookups are cached in a static
 * dictionary keyed by extension, so only the first file with a given extension reaches the shell;
 * later ones are answered from memory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

namespace CalnoLor.UIHelpers
{
    public class FileHelper
    {
        #region DLLImports
        /// <summary>
        /// Field order and sequential layout must match the native structure for marshalling.
        /// CharSet.Auto matches the import, so the strings and the entry point use the same
        /// character width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpVerb;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpFile;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        private static class FILE_ATTRIBUTE
        {
            public const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        }

        [DllImport("shell32.dll", CharSet=CharSet.Auto)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        [DllImport("shell32.dll")]
        private static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbSizeFileInfo,
            uint uFlags);

        #region SHFILEINFO Struct

        struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        private static class SHGFI
        {
            public const uint SHGFI_TYPENAME = 0x000000400;
            public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
        }
        #endregion
        #endregion

        /// <summary>
        /// Keyed by the extension exactly as Path.GetExtension returns it, dot included. The
        /// dictionary uses its default case-sensitive comparison, so ".CS" and ".cs" get separate
        /// entries.
        /// </summary>
        private static Dictionary<string, string> fileTypes = new Dictionary<string, string>();

        public static void ShowFileProperties(string filename)
        {
            int SW_SHOW = 5;
            uint SEE_MASK_INVOKEIDLIST = 12;
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            // The shell uses cbSize to validate the structure, so it must hold the marshalled size
            // of the struct.
            info.cbSize = Marshal.SizeOf(info);
            info.lpVerb = "properties";
            info.lpFile = filename;
            info.nShow = SW_SHOW;
            // This mask lets the shell resolve the "properties" verb to the file's Properties
            // dialog.
            info.fMask = SEE_MASK_INVOKEIDLIST;
            ShellExecuteEx(ref info);
        }

        public static string GetFileType(string filename)
        {
            var extension = Path.GetExtension(filename);
            string fileType = string.Empty;
            if (fileTypes.TryGetValue(extension, out fileType))
                return fileType;

            SHFILEINFO shinfo = new SHFILEINFO();  // shell file information
            uint dwAttributes = FILE_ATTRIBUTE.FILE_ATTRIBUTE_NORMAL;  // file attributes
            // USEFILEATTRIBUTES makes the shell answer from the name and the given attributes
            // alone, so the file need not exist on disk. TYPENAME requests the description in
            // szTypeName.
            uint uFlags = SHGFI.SHGFI_TYPENAME | SHGFI.SHGFI_USEFILEATTRIBUTES;  // flags to specify file type

            SHGetFileInfo(filename, dwAttributes, ref shinfo, (uint)Marshal.SizeOf(shinfo), uFlags);
            // The call's return value is not checked. Whatever szTypeName holds afterwards is both
            // cached and returned.
            fileTypes.Add(extension, shinfo.szTypeName);
            return shinfo.szTypeName;
        }
    }
}
