using KFS.Disks;
using KFS.FileSystems;
using KFS.FileSystems.NTFS;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UndoIt;
using Xunit;

namespace UndoIt.Tests
{
    public class ScanAndRecoverTests
    {
        [Fact]
        public void DeletedFilesAreFoundOnAnNtfsImageAndRecoveredByteForByte()
        {
            string folder = Directory.CreateTempSubdirectory("undoit").FullName;
            string image = Path.Combine(folder, "volume.img");
            string mount = Path.Combine(folder, "mnt");
            byte[] small = Encoding.ASCII.GetBytes("a small file, kept inside its MFT record");
            byte[] large = new byte[100000];
            new Random(7).NextBytes(large);

            Directory.CreateDirectory(mount);
            Run($"truncate -s 8M {image} && mkntfs -F -f -q {image} && ntfs-3g {image} {mount} && mkdir -p {mount}/docs {mount}/emptied");
            File.WriteAllBytes(Path.Combine(mount, "docs", "small.txt"), small);
            File.WriteAllBytes(Path.Combine(mount, "docs", "large.bin"), large);
            Run($"rm -r {mount}/docs && rmdir {mount}/emptied && umount {mount}");

            // The record count and the record-by-record call, as StartScan and Scanner use them.
            FileSystemNTFS ntfs = (FileSystemNTFS)((IFileSystemStore)new WinLogicalDisk("E:", image)).FS;
            long records = ntfs.MFT.StreamLength / (ntfs.SectorsPerMFTRecord * ntfs.BytesPerSector);
            Dictionary<string, INodeMetadata> found = new Dictionary<string, INodeMetadata>();
            for (long record = 0; record < records; record++)
            {
                INodeMetadata nodeMetadata = ntfs.GetDeletedFile(record);
                if (nodeMetadata != null)
                {
                    found.Add(nodeMetadata.Name, nodeMetadata);
                }
            }

            Assert.Equal(new[] { "large.bin", "small.txt" }, found.Keys.OrderBy(name => name));
            Assert.Equal(FileRecoveryStatus.Resident, found["small.txt"].ChanceOfRecovery);
            Assert.Equal(FileRecoveryStatus.Recoverable, found["large.bin"].ChanceOfRecovery);
            Assert.Equal(@"E:\docs\large.bin", found["large.bin"].GetFileSystemNode().Path);
            Assert.Equal(large.Length, found["large.bin"].GetFileSystemNode().Size);

            FileSavingQueue fileSavingQueue = new FileSavingQueue();
            foreach (INodeMetadata nodeMetadata in found.Values)
            {
                fileSavingQueue.Push(Path.Combine(folder, nodeMetadata.Name), nodeMetadata.GetFileSystemNode());
            }
            AssertWritten(Path.Combine(folder, "small.txt"), small);
            AssertWritten(Path.Combine(folder, "large.bin"), large);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void APushedFileIsMadeAtOnceSoThatTheNextUniqueNameSeesIt()
        {
            // SaveMultipleFiles picks "name (1).ext" when File.Exists finds a file pushed just before,
            // while the queue may still be busy writing an earlier one.
            string folder = Directory.CreateTempSubdirectory("undoit").FullName;
            ManualResetEventSlim release = new ManualResetEventSlim();
            FileSavingQueue fileSavingQueue = new FileSavingQueue();
            fileSavingQueue.Push(Path.Combine(folder, "busy.txt"), new HeldNode(release));
            fileSavingQueue.Push(Path.Combine(folder, "next.txt"), new HeldNode(release));

            Assert.True(File.Exists(Path.Combine(folder, "next.txt")));
            release.Set();
            AssertWritten(Path.Combine(folder, "next.txt"), HeldNode.Data);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AFileThatCannotBeSavedLeavesTheQueueSavingTheNextOnes()
        {
            // A target that cannot be made, and a deleted file whose data cannot be read.
            string folder = Directory.CreateTempSubdirectory("undoit").FullName;
            FileSavingQueue fileSavingQueue = new FileSavingQueue();
            fileSavingQueue.Push(Path.Combine(folder, "gone", "lost.txt"), new UnreadableNode());
            fileSavingQueue.Push(Path.Combine(folder, "unreadable.txt"), new UnreadableNode());
            fileSavingQueue.Push(Path.Combine(folder, "next.txt"), new HeldNode(new ManualResetEventSlim(true)));

            AssertWritten(Path.Combine(folder, "next.txt"), HeldNode.Data);
            Directory.Delete(folder, true);
        }

        private class UnreadableNode : IFileSystemNode
        {
            public string Path => string.Empty;

            public long Size => 1;

            public Stream GetStream() => throw new IOException("The disk could not be read.");
        }

        /// <summary>
        /// A deleted file whose data can be read only once the test releases it.
        /// </summary>
        private class HeldNode : IFileSystemNode
        {
            public static readonly byte[] Data = { 1, 2, 3 };
            private readonly ManualResetEventSlim release;

            public HeldNode(ManualResetEventSlim release)
            {
                this.release = release;
            }

            public string Path => string.Empty;

            public long Size => Data.Length;

            public Stream GetStream()
            {
                release.Wait();
                return new MemoryStream(Data);
            }
        }

        private static void AssertWritten(string path, byte[] expected)
        {
            SpinWait.SpinUntil(() => File.Exists(path) && new FileInfo(path).Length == expected.Length, TimeSpan.FromSeconds(10));
            Assert.Equal(expected, File.ReadAllBytes(path));
        }

        private static void Run(string command)
        {
            using Process process = Process.Start("bash", new[] { "-c", command });
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }
}
