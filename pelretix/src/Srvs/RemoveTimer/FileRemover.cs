/*
 * Deletes files whose timers have come due and reports each outcome over remoting. Start runs a
 * repeating System.Timers.Timer, and each tick reads all timers from App.DB. For every activated
 * timer whose fire time has passed, it resolves the stored file ID on the stored volume to a path
 * and deletes the file. Depending on which exception comes back, it then either unregisters the
 * timer or keeps it for the next tick. Results go out as small XML notifications through
 * RemoveTimerRemotingClient, one client per message.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.Text;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Xml.Linq;
using Microsoft.Win32.SafeHandles;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using pelretix.Libs.WinApi;
using pelretix.Libs.Diagnostics;
using pelretix.Apps.RemoveTimer;

namespace pelretix.Srvs.RemoveTimer
{
    class FileRemover
    {
        System.Timers.Timer _timer = null;

        public void Start()
        {
            // The interval is in milliseconds, read from the application settings; the default is
            // 30000, which is 30 seconds.
            _timer = new System.Timers.Timer(Properties.Settings.Default.FileRemoverTimerInterval);
            _timer.AutoReset = true;
            _timer.Enabled = true;
            _timer.Elapsed += _timer_Elapsed;
        }

        public void Stop()
        {
            // Stop assumes Start has run; _timer is null otherwise.
            _timer.Enabled = false;
            _timer.Dispose();
            _timer = null;
        }

        void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs args)
        {
            // System.Timers.Timer can raise Elapsed on several pool threads at once when a pass
            // outlasts the interval; the lock makes passes run one after another.
            lock (this)
            {
                var xtimers = App.DB.GetAllTimers();
                foreach (var xtimer in xtimers)
                {
                    var date = DateTime.Parse(xtimer.Attribute("fire").Value);
                    // Fire times are compared with local time. A due timer that is not activated
                    // is left alone and checked again on every tick.
                    if (date <= DateTime.Now)
                    {
                        string timerId = xtimer.Attribute("id").Value;
                        // The chain runs Timer, Timers, User, so this reads the owning user's id,
                        // which is "*" for timers registered without one.
                        string userId = xtimer.Parent.Parent.Attribute("id").Value;
                        string device = xtimer.Attribute("device").Value;
                        string objectId = xtimer.Attribute("objectId").Value;
                        var isActivated = Convert.ToBoolean(xtimer.Attribute("isActivated").Value);

                        // Built up front so that every catch below can log the full timer record
                        // with its exception.
                        var debug = string.Format("[Timer Info]\n{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}",
                            timerId,
                            xtimer.Attribute("type").Value,
                            device,
                            objectId,
                            date.ToString("o"),
                            xtimer.Attribute("option").Value,
                            xtimer.Attribute("registered").Value,
                            isActivated);

                        if (isActivated)
                        {
                            try
                            {
                                // objectId holds the file ID as a decimal number. A non-numeric
                                // value makes Convert.ToInt64 throw FormatException, which lands
                                // in the general catch.
                                this.DeleteFileWithException(device, Convert.ToInt64(objectId));
                                App.DB.UnregisterTimer(userId, timerId);
                                this.NotifyFileRemoved(device, objectId);
                            }
                            catch (UnauthorizedAccessException ua)
                            {
                                // Access denied keeps the timer, so the delete is tried again on
                                // the next tick and a failure is reported each time.
                                string message = String.Format("{0}\n\n{1}", debug, ua.ToString());
                                Log.WriteEntry(App.Name, message, System.Diagnostics.EventLogEntryType.Warning, 0);
                                this.NotifyRemoveFailed(device, objectId);
                            }
                            catch (FileNotFoundException fe)
                            {
                                // A file that cannot be found counts as already removed, so the
                                // timer is dropped and removal is reported. This catch must stay
                                // ahead of IOException, from which FileNotFoundException derives.
                                string message = String.Format("{0}\n\n{1}", debug, fe.ToString());
                                Log.WriteEntry(App.Name, message, System.Diagnostics.EventLogEntryType.Warning, 0);
                                App.DB.UnregisterTimer(userId, timerId);
                                this.NotifyFileRemoved(device, objectId);
                            }
                            catch (IOException io)
                            {
                                // Sharing and lock violations, and paths that are not files, keep
                                // the timer for another try on the next tick.
                                string message = String.Format("{0}\n\n{1}", debug, io.ToString());
                                Log.WriteEntry(App.Name, message, System.Diagnostics.EventLogEntryType.Warning, 0);
                                this.NotifyRemoveFailed(device, objectId);
                            }
                            catch (Exception ex)
                            {
                                // Any other failure drops the timer for good and reports that the
                                // removal failed.
                                string message = String.Format("{0}\n\n{1}", debug, ex.ToString());
                                Log.WriteEntry(App.Name, message, System.Diagnostics.EventLogEntryType.Warning, 0);
                                App.DB.UnregisterTimer(userId, timerId);
                                this.NotifyRemoveFailed(device, objectId);
                            }
                        }
                    }
                }
            }
        }

        void DeleteFileWithException(String device, long fileId)
        {
            while (true)
            {
                string filePath = String.Empty;
                try
                {
                    // Get file path from ID.
                    filePath = this.GetFilePathFromFileID(device, fileId);
                    // A null or empty path becomes FileNotFoundException, which the caller treats
                    // as already removed.
                    if (String.IsNullOrEmpty(filePath))
                    {
                        throw new FileNotFoundException();
                    }

                    if (File.Exists(filePath))
                    {
                        // Clear Read Only and System attributes.
                        var finfo = new FileInfo(filePath);
                        // Clearing ReadOnly lets the delete-on-close open below succeed; the mask
                        // keeps every other attribute as it was.
                        finfo.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.System);

                        // Open file with ShareMode.None to check file is opened by another process.
                        // The file is being removed with FileOptions.DeleteOnClose.
                        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None, 1, FileOptions.DeleteOnClose))
                        {
                        }
                    }
                    else
                    {
                        // A path that is not a file, such as a folder, is never removed here.
                        throw new IOException(String.Format("Not a file.[{0}]", filePath));
                    }
                }
                catch (Exception ex)
                {
                    // filePath is still empty here when the ID lookup itself threw. Rethrowing the
                    // same exception object keeps its type, so the caller's typed catches still
                    // apply.
                    string message = String.Format("Could not delete file.[{0}]\n", filePath);
                    Log.WriteEntry(App.Name, message, System.Diagnostics.EventLogEntryType.Warning, 0);
                    throw ex;
                }
            }
        }

        void NotifyFileRemoved(string device, string objectId)
        {
            // The message carries the action, RemovedFiles here, and names the file by the same
            // device and objectId the timer was registered with.
            var message = new XElement("Lanvotro",
                new XElement("mu.Apps.RemoveTimer", new XAttribute("version", "1.0.0"),
                    new XElement("Remoting",
                        new XElement("Messages",
                            new XElement("Message", new XAttribute("type", "Notification"), new XAttribute("action", "RemovedFiles"),
                                new XElement("Items",
                                    new XElement("Item", new XAttribute("objectId", objectId), new XAttribute("device", device))
                                )
                            )
                        )
                    )
                )
            );

            // A fresh client is created for each notification, and its channel is released right
            // after sending.
            var client = new RemoveTimerRemotingClient();
            client.SendMessage(message);
            client.ReleaseChannel();
        }

        void NotifyRemoveFailed(string device, string objectId)
        {
            // Same layout as NotifyFileRemoved; only the action differs, set to FailedRemove.
            var message = new XElement("Lanvotro",
                new XElement("mu.Apps.RemoveTimer", new XAttribute("version", "1.0.0"),
                    new XElement("Remoting",
                        new XElement("Messages",
                            new XElement("Message", new XAttribute("type", "Notification"), new XAttribute("action", "FailedRemove"),
                                new XElement("Items",
                                    new XElement("Item", new XAttribute("objectId", objectId), new XAttribute("device", device))
                                )
                            )
                        )
                    )
                )
            );

            var client = new RemoveTimerRemotingClient();
            client.SendMessage(message);
            client.ReleaseChannel();
        }

        /// <summary>
        /// Turns a volume path and a 64-bit file ID into a full path, or into null when the
        /// resolved path lacks the \\?\ prefix. Win32 failures become exceptions, and their types
        /// steer how the caller handles the timer.
        /// </summary>
        String GetFilePathFromFileID(String device, long fileId)
        {
            SafeFileHandle hDevice = null;
            SafeFileHandle hFile = null;
            try
            {
                // Open drive volume.
                hDevice = Kernel32.CreateFile(
                    device,
                    (FileAccess)0x0000,
                    FileShare.ReadWrite,
                    IntPtr.Zero,
                    FileMode.Open,
                    (uint)FileAttributes.Normal | (uint)FileAttributes.Directory | (uint)Kernel32.EFileAttributes.BackupSemantics,
                    IntPtr.Zero
                );

                // The volume handle, opened with zero access and BackupSemantics, serves only as
                // the volume hint for OpenFileById. If it is invalid, a plain Exception is thrown,
                // which the caller handles in its general catch.
                if (hDevice.IsInvalid)
                {
                    throw new Exception(String.Format("Volume Open Error ({0})", Marshal.GetLastWin32Error()));
                }

                // Open file handle from ID.
                var lpFileId = new Kernel32.FILE_ID_DESCRIPTOR();
                // dwSize must hold the struct's marshaled size.
                lpFileId.dwSize = (UInt32)Marshal.SizeOf(lpFileId);
                lpFileId.Type = Kernel32.FILE_ID_TYPE.FileIdType;
                lpFileId.FileId = fileId;
                hFile = Kernel32.OpenFileById(hDevice, ref lpFileId, (FileAccess)0x0000, FileShare.Read, IntPtr.Zero, (uint)FileAttributes.Normal);

                if (hFile.IsInvalid)
                {
                    var error = Marshal.GetLastWin32Error();
                    // Access, sharing and lock errors become IOException, so the caller keeps the
                    // timer. ERROR_INVALID_PARAMETER becomes FileNotFoundException, so the timer
                    // is dropped as removed. Anything else becomes Exception, so the timer is
                    // dropped as failed.
                    switch (error)
                    {
                        case Kernel32.ERROR_ACCESS_DENIED:
                            throw new IOException(String.Format("File Open Error (ERROR_ACCESS_DENIED({0}))", Kernel32.ERROR_ACCESS_DENIED));
                        case Kernel32.ERROR_SHARING_VIOLATION:
                            throw new IOException(String.Format("File Open Error (ERROR_SHARING_VIOLATION({0}))", Kernel32.ERROR_SHARING_VIOLATION));
                        case Kernel32.ERROR_LOCK_VIOLATION:
                            throw new IOException(String.Format("File Open Error (ERROR_LOCK_VIOLATION({0}))", Kernel32.ERROR_LOCK_VIOLATION));
                        case Kernel32.ERROR_INVALID_PARAMETER:
                            throw new FileNotFoundException(String.Format("File Open Error (ERROR_INVALID_PARAMETER({0}))", Kernel32.ERROR_INVALID_PARAMETER));
                        default:
                            throw new Exception(String.Format("File Open Error (UNEXPECTED({0}))", error));
                    }
                }

                // Convert file handle to file path.
                var buffer = new StringBuilder(4096);
                Kernel32.GetFinalPathNameByHandle(hFile, buffer, buffer.Capacity, 0);
                var filePath = buffer.ToString();
                // With flags 0, the path comes back normalized with the \\?\ prefix; stripping
                // four characters turns \\?\C:\dir\a.txt into C:\dir\a.txt. Any other result, an
                // empty buffer included, gives null.
                return (filePath.StartsWith(@"\\?\") ? filePath.Substring(4) : null);
            }
            finally
            {
                // Both handles are closed on every path, including the throws above.
                if (hFile != null)
                {
                    if (!hFile.IsClosed)
                    {
                        hFile.Close();
                    }
                }
                if (hDevice != null)
                {
                    if (!hDevice.IsClosed)
                    {
                        hDevice.Close();
                    }
                }
            }
        }
    }
}
