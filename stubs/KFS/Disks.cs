// Stand-in for the outside library KFS (KFS.Disks): the machine's logical volumes, read raw.
using KFS.FileSystems;
using KFS.FileSystems.NTFS;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace KFS.Disks
{
    /// <summary>
    /// A disk that can be scanned; ToString() names the drive and its type.
    /// </summary>
    public abstract class Disk
    {
    }

    public static class DiskLoader
    {
        /// <summary>
        /// The machine's logical volumes, each read raw through \\.\X:.
        /// </summary>
        public static List<Disk> LoadLogicalVolumes()
        {
            List<Disk> disks = new List<Disk>();
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                string deviceID = driveInfo.Name.TrimEnd('\\');
                disks.Add(new WinLogicalDisk(deviceID, @"\\.\" + deviceID));
            }
            return disks;
        }
    }

    /// <summary>
    /// A logical volume such as C:, read from its device path (or from a disk image file).
    /// </summary>
    public class WinLogicalDisk : Disk, IFileSystemStore
    {
        private const uint GENERIC_READ = 0x80000000;
        private readonly string path;
        private readonly Lazy<IFileSystem> fileSystem;

        public WinLogicalDisk(string deviceID, string path)
        {
            DeviceID = deviceID;
            this.path = path;
            fileSystem = new Lazy<IFileSystem>(LoadFileSystem);
        }

        public string DeviceID { get; }

        /// <summary>
        /// The volume's NTFS file system; null when the volume holds another one or cannot be read.
        /// </summary>
        public IFileSystem FS => fileSystem.Value;

        private IFileSystem LoadFileSystem()
        {
            try
            {
                Stream volume = OpenVolume();
                byte[] bootSector = new byte[512];
                volume.Read(bootSector, 0, bootSector.Length);
                if (Encoding.ASCII.GetString(bootSector, 3, 8) == "NTFS    ")
                {
                    return new FileSystemNTFS(volume, bootSector, DeviceID);
                }
                volume.Dispose();
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return null;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, FileShare shareMode, IntPtr securityAttributes, FileMode creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        /// <summary>
        /// Opens the volume unbuffered, so that every read stays on whole sectors; a device path (\\.\C:)
        /// through Windows' CreateFile, a disk image file as a plain file.
        /// </summary>
        private Stream OpenVolume()
        {
            if (!path.StartsWith(@"\\.\"))
            {
                return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            }
            SafeFileHandle handle = CreateFile(path, GENERIC_READ, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                throw new IOException("Cannot open " + path, Marshal.GetHRForLastWin32Error());
            }
            return new FileStream(handle, FileAccess.Read, 1);
        }

        public override string ToString()
        {
            DriveType driveType = new DriveInfo(DeviceID).DriveType;
            return string.Format("{0} ({1})", DeviceID, driveType == DriveType.CDRom ? "CompactDisc" : driveType.ToString());
        }
    }
}
