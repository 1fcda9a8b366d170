// Stand-in for the outside library KFS (KFS.FileSystems): what a scan finds and how it is read back.
using System;
using System.IO;

namespace KFS.FileSystems
{
    public interface IFileSystem
    {
    }

    public interface IFileSystemStore
    {
        /// <summary>
        /// The file system on the store, or null when it is not one that can be scanned.
        /// </summary>
        IFileSystem FS { get; }

        /// <summary>
        /// The drive, such as "C:".
        /// </summary>
        string DeviceID { get; }
    }

    public enum FileRecoveryStatus
    {
        Unknown,
        Resident,
        Recoverable,
        MaybeOverwritten,
        PartiallyOverwritten,
        Overwritten
    }

    /// <summary>
    /// A deleted file as a scan finds it.
    /// </summary>
    public interface INodeMetadata
    {
        string Name { get; }

        /// <summary>
        /// Last modification, in local time.
        /// </summary>
        DateTime LastModified { get; }

        FileRecoveryStatus ChanceOfRecovery { get; }

        bool IsDriveChecked { get; set; }

        IFileSystemNode GetFileSystemNode();
    }

    /// <summary>
    /// A deleted file's place and data.
    /// </summary>
    public interface IFileSystemNode
    {
        /// <summary>
        /// The full path with the drive, such as C:\docs\report.docx.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Size in bytes.
        /// </summary>
        long Size { get; }

        /// <summary>
        /// Reads the file's data as it still stands on the volume.
        /// </summary>
        Stream GetStream();
    }
}
