/*
 * Identifies a file by its volume root and 64-bit file index rather than by path, so the same file
 * can be found again after a rename or move within the volume. NewFileID(path) reads the index
 * from an open handle, the other overload checks that an index still opens, and Path resolves the
 * current name through OpenFileById on every read. Equality compares the index and the root
 * case-insensitively.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using pelretix.Libs.WinApi;


namespace pelretix.Apps.RemoveTimer
{
    class FileID
    {
        private FileID(String device, Int64 fileIndex)
        {
            FileIndex = fileIndex;
            Device = device;
        }

        public String Device { get; private set; }

        public Int64 FileIndex { get; private set; }

        /// <summary>
        /// Not cached: each read opens the volume and the file, so it can throw IOException or
        /// FileNotFoundException.
        /// </summary>
        public String Path { get { return GetFilePathFromFileIndex(Device, FileIndex); } }


        public static bool operator ==(FileID f1, FileID f2)
        {
            // Casting to object keeps these null tests from calling this operator recursively.
            object o1 = f1;
            object o2 = f2;
            if (o1 == null && o2 == null)
                return true;
            if (o1 != null)
                return f1.Equals(f2);
            return f2.Equals(f1);
        }

        public static bool operator !=(FileID f1, FileID f2) => !(f1 == f2);

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            FileID other = obj as FileID;
            if (other == null)
                return false;

            return (FileIndex == other.FileIndex)
                && (Device.ToLower() == other.Device.ToLower());
        }

        public override int GetHashCode()
        {
            // Lower-cases the device exactly as Equals does, so equal IDs hash equally.
            return FileIndex.GetHashCode() ^ Device.ToLower().GetHashCode();
        }

        /// <param name="filePath">ファイルフルパス</param>
        public static FileID NewFileID(String filePath)
        {
            // ByHandleFile
            Kernel32.BY_HANDLE_FILE_INFORMATION ByHandleFile = new Kernel32.BY_HANDLE_FILE_INFORMATION();

            try
            {
                // The file must exist and be readable, or FileStream throws before any index is
                // read.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    
                    Kernel32.GetFileInformationByHandle(fs.SafeFileHandle, ref ByHandleFile);
                    // Joins the two halves: High 1 and Low 5 give 0x100000005, which is
                    // 4294967301.
                    Int64 fileIndex = ((long)ByHandleFile.FileIndexHigh << 32) | ByHandleFile.FileIndexLow;
                    // GetRealPath yields a path such as "C:\dir\a.txt" and GetPathRoot reduces it
                    // to "C:\"; a "UNC\..." result has no root, so the string is empty and the
                    // exception below follows.
                    String device = System.IO.Path.GetPathRoot(GetRealPath(fs.SafeFileHandle));

                    if (String.IsNullOrEmpty(device))
                        throw new ArgumentException("The specified file is not a local drive file.");

                    return new FileID(device, fileIndex);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        //------------------------------------------------
        // 上書きオーバーロード
        //------------------------------------------------
        public static FileID NewFileID(String device, Int64 fileIndex)
        {
            try
            {
                // The path is resolved only to prove the index opens on that device; the result is
                // discarded and any failure propagates.
                GetFilePathFromFileIndex(device, fileIndex); return new FileID(device, fileIndex);
            }
            catch( Exception e )
            {
                throw e;
            }
        }
        //------------------------------------------------
        // ファイルハンドルからファイル名取得
        // ※代替手段はwin api のしか今はない
        //------------------------------------------------
        private static String GetRealPath(SafeFileHandle handle)
        {
            StringBuilder finalPath = new StringBuilder(4096);
            // Capacity is passed as the limit; a longer final path leaves the buffer unfilled.
            Kernel32.GetFinalPathNameByHandle(handle, finalPath, finalPath.Capacity, 0);
            var finalPathResult = finalPath.ToString();
            // Only results with the \\?\ prefix are accepted, with those four characters dropped;
            // anything else returns null, which callers report as not a local drive file.
            if (finalPathResult.StartsWith(@"\\?\"))
                return finalPathResult.Substring(4);
            else
                return null;
        }

        // デバイスとINDEXから、ファイル名を割り出す
        private static String GetFilePathFromFileIndex(String device, Int64 fileIndex)
        {
            SafeFileHandle hDevice = null;
            SafeFileHandle hFile = null;

            try
            {
                // Opens the root named by device; BackupSemantics lets CreateFile return a handle
                // to a directory, and OpenFileById uses that handle only to find the volume.
                hDevice = Kernel32.CreateFile(device,
                                              System.IO.FileAccess.Read,
                                              System.IO.FileShare.ReadWrite,
                                              IntPtr.Zero,
                                              System.IO.FileMode.Open,
                                              (uint)(Kernel32.EFileAttributes.BackupSemantics | Kernel32.EFileAttributes.Normal),
                                              IntPtr.Zero);

                if (hDevice.IsInvalid)
                    throw new Exception(String.Format("Volume Open Error ({0})", Marshal.GetLastWin32Error()));

                Kernel32.FILE_ID_DESCRIPTOR fileID;
                fileID = new Kernel32.FILE_ID_DESCRIPTOR();
                // The descriptor must carry its own marshalled size before the call.
                fileID.dwSize = (uint)Marshal.SizeOf(fileID);
                fileID.Type = Kernel32.FILE_ID_TYPE.FileIdType;
                fileID.FileId = fileIndex;

                hFile = Kernel32.OpenFileById(hDevice, ref fileID, FileAccess.Read, FileShare.Read, IntPtr.Zero, (uint)Kernel32.EFileAttributes.Normal);
                if (hFile.IsInvalid)
                {
                    int error = Marshal.GetLastWin32Error();
                    // Win32 errors become exception types; invalid parameter is reported as
                    // FileNotFoundException, so callers treat the index as gone.
                    switch (error)
                    {
                        case (int)Kernel32.EFileErr.AccessDenied:
                            throw new IOException("File Open Error (ERROR_ACCESS_DENIED(5))");
                        case (int)Kernel32.EFileErr.SharingViolation:
                            throw new IOException("File Open Error (ERROR_SHARING_VIOLATION(32))");
                        case (int)Kernel32.EFileErr.LockViolation:
                            throw new IOException("File Open Error (ERROR_LOCK_VIOLATION(33))");
                        case (int)Kernel32.EFileErr.InvalidParameter:
                            throw new System.IO.FileNotFoundException("File Open Error (ERROR_INVALID_PARAMETER(87))");
                        default:
                            throw new Exception(String.Format("File Open Error (UNEXPECTED({0}))", error));
                    }

                }

                String result = GetRealPath(hFile);

                if (String.IsNullOrEmpty(result))
                    throw new ArgumentException("The specified file is not a local drive file.");

                return result;

            } finally {

                // windows Server では、Closeしないと、動かないことあり
                if (hFile != null && !hFile.IsClosed)
                    hFile.Close();

                // Checked separately because hDevice can be open while hFile is still null; this
                // runs after the return and after any throw above.
                if (hDevice != null && !hDevice.IsClosed)
                    hDevice.Close();
            }

        }
    }
}
