/*
 * Tests file identity and the service's timed file removal against the service started by
 * ServiceFixture, with Kernel32 taken through the extern alias service. Every test instance gets
 * its own temp folder, deleted with its contents in Dispose, and a fresh user id, so its timers
 * stay apart from other tests. Timers are registered as the app does, and the tests then poll the
 * service until its remover has run a pass.
 */
extern alias service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using pelretix.Apps.RemoveTimer;
using pelretix.Apps.RemoveTimer.RemoveTimerServiceReference;
using Xunit;
using Kernel32 = service::pelretix.Libs.WinApi.Kernel32;

namespace RemoveTimer.Tests
{
    /// <summary>
    /// File IDs through the kernel32 stand-in, the app's timer rows, and timed removal by the
    /// running service.
    /// </summary>
    [Collection("Service")]
    public class FileRemoverTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "RemoveTimer.Tests." + Guid.NewGuid().ToString("N"));
        readonly RemoveTimerServiceClient _client = ServiceFixture.NewClient();
        readonly string _userId = Guid.NewGuid().ToString();

        public FileRemoverTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        string NewFile(string name)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path, name);
            return path;
        }

        /// <summary>As MainWindowViewModel.RegisterTimer does.</summary>
        XElement Register(string path, DateTime fire, bool activate)
        {
            var fileID = FileID.NewFileID(path);
            // The file index goes to the service as a decimal string, the path as the option, and
            // activate decides whether the remover may act on the timer.
            return _client.RegisterTimer(_userId, "File", fileID.Device, fileID.FileIndex.ToString(), fire, activate, path, ServiceTests.AccessKey);
        }

        bool HasTimer(XElement timer)
        {
            return _client.GetTimer(_userId, timer.Attribute("id").Value, ServiceTests.AccessKey) != null;
        }

        /// <summary>Waits until the timer is dropped, and for a few intervals after that.</summary>
        void WaitForRemovalOf(XElement timer)
        {
            // Polls at most 100 times, 100 ms apart, so about 10 seconds, before the assertion
            // fails.
            for (int i = 0; i < 100 && HasTimer(timer); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(HasTimer(timer));
            // 1000 ms is five of the 200 ms intervals ServiceFixture sets, so a pass that wrongly
            // removed another file would show before the test checks.
            Thread.Sleep(1000);
        }

        [Fact]
        public void FileIDFindsTheFileAfterARenameAndNotAfterItsRemoval()
        {
            var path = NewFile("a.txt");
            var fileID = FileID.NewFileID(path);
            Assert.Equal(path, fileID.Path);
            // A second FileID built from the same path must hash and compare equal to the first.
            Assert.True(new HashSet<FileID> { fileID }.Contains(FileID.NewFileID(path)));

            var renamed = Path.Combine(_dir, "b.txt");
            File.Move(path, renamed);
            // Rebuilt from device and index alone, the FileID follows the file to its new name.
            Assert.Equal(renamed, FileID.NewFileID(fileID.Device, fileID.FileIndex).Path);

            File.Delete(renamed);
            Assert.Throws<FileNotFoundException>(() => FileID.NewFileID(fileID.Device, fileID.FileIndex));
        }

        [Fact]
        public void TimerInfoIsBuiltFromTheServicesTimer()
        {
            var path = NewFile("c.txt");
            // Two days ahead, so the remover does not act on this active timer while the test
            // reads it.
            var fire = DateTime.Today.AddDays(2);
            var timer = Register(path, fire, true);

            var info = TimerInfo.NewTimerInfo(timer);
            Assert.Equal(timer.Attribute("id").Value, info.TimerId);
            Assert.Equal(FileID.NewFileID(path), info.FileID);
            Assert.Equal("c.txt", info.Name);
            Assert.Equal(_dir, info.Directory);
            Assert.Equal(fire, info.FireDateTime);
            Assert.Equal(ActivateState.TimerStarted, info.ActivateState);

            timer.Attribute("registered").Remove();
            // Without the registered attribute NewTimerInfo refuses the element.
            Assert.Throws<ArgumentException>(() => TimerInfo.NewTimerInfo(timer));
        }

        [Fact]
        public void DueActivatedTimerRemovesItsFileAndOthersStay()
        {
            var due = NewFile("due.txt");
            var paused = NewFile("paused.txt");
            var later = NewFile("later.txt");
            // Past and active, past and paused, future and active: only the first is due for
            // removal.
            var dueTimer = Register(due, DateTime.Now.AddMinutes(-1), true);
            var pausedTimer = Register(paused, DateTime.Now.AddMinutes(-1), false);
            var laterTimer = Register(later, DateTime.Now.AddDays(1), true);

            WaitForRemovalOf(dueTimer);
            Assert.False(File.Exists(due));
            Assert.True(File.Exists(paused) && HasTimer(pausedTimer));
            Assert.True(File.Exists(later) && HasTimer(laterTimer));
        }

        [Fact]
        public void TimerOfAFileAlreadyGoneIsDropped()
        {
            var gone = NewFile("gone.txt");
            var timer = Register(gone, DateTime.Now.AddMinutes(-1), true);
            // Deleting the file before the remover reaches the timer leaves it with no file to
            // find.
            File.Delete(gone);

            WaitForRemovalOf(timer);
        }

        [Fact]
        public void FileHeldOpenWithoutSharingStaysWithItsTimer()
        {
            var held = NewFile("held.txt");
            var other = NewFile("other.txt");
            var heldTimer = Register(held, DateTime.Now.AddMinutes(-1), false);
            // The timer is activated only while the file is open with no sharing, so the remover
            // meets a locked file; the other timer's removal proves a pass ran in the meantime.
            using (new FileStream(held, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                _client.ActivateTimer(_userId, heldTimer.Attribute("id").Value, ServiceTests.AccessKey);
                WaitForRemovalOf(Register(other, DateTime.Now.AddMinutes(-1), true));
                Assert.True(File.Exists(held) && HasTimer(heldTimer));
            }
        }

        [Fact]
        public void FolderBehindAFileIDStaysWithItsTimer()
        {
            var info = new Kernel32.BY_HANDLE_FILE_INFORMATION();
            using (var handle = Kernel32.CreateFile(_dir, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, (uint)Kernel32.EFileAttributes.BackupSemantics, IntPtr.Zero))
            {
                Kernel32.GetFileInformationByHandle(handle, ref info);
            }
            // The cast to long comes before the shift, since shifting a uint by 32 is masked to a
            // shift by 0 and would fold the high half into the low one.
            var index = ((long)info.FileIndexHigh << 32) | info.FileIndexLow;
            // The folder is registered under the same File type with its own index and path, as if
            // it were a file.
            var folderTimer = _client.RegisterTimer(_userId, "File", "/", index.ToString(), DateTime.Now.AddMinutes(-1), true, _dir, ServiceTests.AccessKey);

            // Removal of this new file proves the remover has run past the folder's timer.
            WaitForRemovalOf(Register(NewFile("next.txt"), DateTime.Now.AddMinutes(-1), true));
            Assert.True(Directory.Exists(_dir) && HasTimer(folderTimer));
        }
    }
}
