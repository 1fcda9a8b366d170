using KFS.FileSystems;
using KFS.FileSystems.NTFS;
using System;
using System.Threading;

namespace UndoIt
{
    /// <summary>
    /// Goes through a drive's MFT records on its own thread and reports each deleted file.
    /// </summary>
    public class Scanner
    {
        private const ulong progressStep = 1000;
        private IFileSystem fileSystem;
        private volatile bool isCancelled;

        public delegate void FileScannedDelegate(INodeMetadata _nodeMetadata);
        public delegate void ProgressScannedDelegate();

        public event FileScannedDelegate fileScannedDelegate;
        public event ProgressScannedDelegate progressScannedDelegate;
        public event EventHandler ScanFinished;

        /// <summary>
        /// Whether the whole drive was checked, rather than a folder on it chosen.
        /// </summary>
        public bool isDriveChecked;

        public Scanner(IFileSystem _fileSystem)
        {
            fileSystem = _fileSystem;
        }

        /// <summary>
        /// How many MFT records the drive holds.
        /// </summary>
        public ulong TotalFIleCanScan { get; set; }

        public void StartScan()
        {
            new Thread(Scan) { IsBackground = true }.Start();
        }

        public void CancelScan()
        {
            isCancelled = true;
        }

        private void Scan()
        {
            FileSystemNTFS ntfs = fileSystem as FileSystemNTFS;
            for (ulong record = 0; ntfs != null && record < TotalFIleCanScan && !isCancelled; record++)
            {
                INodeMetadata nodeMetadata = ntfs.GetDeletedFile((long)record);
                App.totalFilesScanned++;
                if (nodeMetadata != null)
                {
                    nodeMetadata.IsDriveChecked = isDriveChecked;
                    App.iNodeMetadataList.Add(nodeMetadata);
                    fileScannedDelegate?.Invoke(nodeMetadata);
                }
                if (record % progressStep == 0)
                {
                    progressScannedDelegate?.Invoke();
                }
            }
            progressScannedDelegate?.Invoke();
            ScanFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}
