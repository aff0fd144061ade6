/*
 * Declares the kernel32 functions and Windows structures used to open a file or folder, read its
 * volume and 64-bit file index back from the handle, open it again by that index, and turn a
 * handle into its current path. CreateFile or OpenFileById yields a SafeFileHandle, which
 * GetFileInformationByHandle and GetFinalPathNameByHandle then read; the handle is closed when the
 * SafeFileHandle is disposed. The error constants take their values from EFileErr.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace pelretix.Libs.WinApi
{
    /// <summary>
    /// kernel32.dll declarations for opening a file by its volume and file ID, with Windows' own
    /// structure layouts.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// Each import sets SetLastError, so after a failed call Marshal.GetLastWin32Error returns
        /// a code that can be matched against these constants.
        /// </summary>
        public const int ERROR_ACCESS_DENIED = (int)EFileErr.AccessDenied;
        public const int ERROR_SHARING_VIOLATION = (int)EFileErr.SharingViolation;
        public const int ERROR_LOCK_VIOLATION = (int)EFileErr.LockViolation;
        public const int ERROR_INVALID_PARAMETER = (int)EFileErr.InvalidParameter;

        public enum EFileErr : int
        {
            AccessDenied = 5,
            SharingViolation = 32,
            LockViolation = 33,
            InvalidParameter = 87
        }

        [Flags]
        public enum EFileAttributes : uint
        {
            Normal = 0x00000080,
            /// <summary>
            /// BackupSemantics lets CreateFile return a handle to a directory, which the folder
            /// test relies on when it opens its temp folder.
            /// </summary>
            BackupSemantics = 0x02000000
        }

        public enum FILE_ID_TYPE : int
        {
            /// <summary>
            /// Type 0 selects the 64-bit file ID, which is why only the first 8 bytes of the union
            /// are mapped, as FileId.
            /// </summary>
            FileIdType = 0
        }

        /// <summary>
        /// The FileId shares a 16-byte union with the object ID, so the structure is 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        public struct FILE_ID_DESCRIPTOR
        {
            [FieldOffset(0)]
            public UInt32 dwSize;
            [FieldOffset(4)]
            public FILE_ID_TYPE Type;
            [FieldOffset(8)]
            public Int64 FileId;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BY_HANDLE_FILE_INFORMATION
        {
            public UInt32 FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public UInt32 VolumeSerialNumber;
            public UInt32 FileSizeHigh;
            public UInt32 FileSizeLow;
            public UInt32 NumberOfLinks;
            public UInt32 FileIndexHigh;
            /// <summary>
            /// The file index is split into two halves; the 64-bit index is ((long)FileIndexHigh
            /// &lt;&lt; 32) | FileIndexLow, so High 1 and Low 2 give 4294967298.
            /// </summary>
            public UInt32 FileIndexLow;
        }

        /// <summary>
        /// The .NET FileAccess, FileShare and FileMode enums are marshaled as 32-bit unsigned
        /// values straight into the Win32 parameters.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(
            string lpFileName,
            [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
            [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle OpenFileById(
            SafeFileHandle hVolumeHint,
            ref FILE_ID_DESCRIPTOR lpFileId,
            [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
            [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwFlagsAndAttributes);

        /// <summary>
        /// cchFilePath counts characters in the StringBuilder; the call returns the path length,
        /// the needed size when the buffer is too short, and zero on failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFinalPathNameByHandleW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetFinalPathNameByHandle(
            SafeFileHandle hFile,
            StringBuilder lpszFilePath,
            int cchFilePath,
            uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetFileInformationByHandle(
            SafeFileHandle hFile,
            ref BY_HANDLE_FILE_INFORMATION lpFileInformation);
    }
}
