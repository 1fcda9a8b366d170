// Stand-in for the outside library KFS (KFS.FileSystems.NTFS): finds deleted files in an NTFS volume's
// master file table (MFT), through DiscUtils.
using DiscUtils.Ntfs;
using DiscUtils.Ntfs.Internals;
using DiscUtils.Streams;
using System;
using System.IO;
using System.Linq;

namespace KFS.FileSystems.NTFS
{
    public class FileSystemNTFS : IFileSystem
    {
        private readonly NtfsFileSystem ntfs;
        private readonly MasterFileTable masterFileTable;
        private readonly string deviceID;

        /// <summary>
        /// Reads the NTFS volume in whole sectors, since a raw Windows volume reads no other way.
        /// </summary>
        public FileSystemNTFS(Stream volume, byte[] bootSector, string deviceID)
        {
            this.deviceID = deviceID;
            BytesPerSector = BitConverter.ToUInt16(bootSector, 0x0B);
            long totalSectors = BitConverter.ToInt64(bootSector, 0x28);
            SparseStream sectors = new LengthWrappingStream(SparseStream.FromStream(volume, Ownership.Dispose), totalSectors * BytesPerSector, Ownership.Dispose);
            ntfs = new NtfsFileSystem(new AligningStream(sectors, Ownership.Dispose, BytesPerSector));

            sbyte clustersPerMFTRecord = (sbyte)bootSector[0x40];
            int bytesPerMFTRecord = clustersPerMFTRecord > 0 ? clustersPerMFTRecord * (int)ntfs.ClusterSize : 1 << -clustersPerMFTRecord;
            SectorsPerMFTRecord = bytesPerMFTRecord / BytesPerSector;

            masterFileTable = ntfs.GetMasterFileTable();
            MFT = new MFTFile(DataAttribute(masterFileTable[MasterFileTable.MasterFileTableIndex]).ContentLength);
        }

        public MFTFile MFT { get; }

        public int SectorsPerMFTRecord { get; }

        public int BytesPerSector { get; }

        /// <summary>
        /// Reads MFT record number <paramref name="recordNumber"/>: the deleted file it holds, or null when
        /// it holds none (in use, a directory, or never written).
        /// </summary>
        public INodeMetadata GetDeletedFile(long recordNumber)
        {
            MasterFileTableEntry entry = masterFileTable[recordNumber];
            FileNameAttribute fileName = FileName(entry);
            if (fileName == null || (entry.Flags & (MasterFileTableEntryFlags.InUse | MasterFileTableEntryFlags.IsDirectory)) != 0)
            {
                return null;
            }
            return new MFTRecord(this, entry, fileName);
        }

        private static FileNameAttribute FileName(MasterFileTableEntry entry)
        {
            return entry.Attributes.OfType<FileNameAttribute>().FirstOrDefault(name => name.FileNameNamespace != NtfsNamespace.Dos);
        }

        private static GenericAttribute DataAttribute(MasterFileTableEntry entry)
        {
            return entry.Attributes.FirstOrDefault(attribute => attribute.AttributeType == AttributeType.Data && string.IsNullOrEmpty(attribute.Name));
        }

        public class MFTFile
        {
            public MFTFile(long streamLength)
            {
                StreamLength = streamLength;
            }

            /// <summary>
            /// The length of the MFT's data, in bytes.
            /// </summary>
            public long StreamLength { get; }
        }

        /// <summary>
        /// A deleted file's MFT record.
        /// </summary>
        private class MFTRecord : INodeMetadata, IFileSystemNode
        {
            private readonly MasterFileTableEntry entry;
            private readonly GenericAttribute data;

            public MFTRecord(FileSystemNTFS fileSystem, MasterFileTableEntry entry, FileNameAttribute fileName)
            {
                this.entry = entry;
                data = DataAttribute(entry);
                Name = fileName.FileName;
                LastModified = entry.Attributes.OfType<StandardInformationAttribute>().First().ModificationTime.ToLocalTime();
                Size = data == null ? 0 : data.ContentLength;
                ChanceOfRecovery = GetRecoveryStatus(fileSystem.ntfs);

                string path = Name;
                MasterFileTableReference parent = fileName.ParentDirectory;
                while (parent.RecordIndex != MasterFileTable.RootDirectoryIndex)
                {
                    MasterFileTableEntry parentEntry = fileSystem.masterFileTable[parent.RecordIndex];
                    FileNameAttribute parentName = FileName(parentEntry);
                    // Stop where the parent's record no longer holds that folder: it is no folder now, or it is in use
                    // under another sequence number. A deleted folder's record is not in use, and keeps its name.
                    if (parentName == null || (parentEntry.Flags & MasterFileTableEntryFlags.IsDirectory) == 0
                        || ((parentEntry.Flags & MasterFileTableEntryFlags.InUse) != 0 && parentEntry.SequenceNumber != parent.RecordSequenceNumber))
                    {
                        break;
                    }
                    path = parentName.FileName + "\\" + path;
                    parent = parentName.ParentDirectory;
                }
                Path = fileSystem.deviceID + "\\" + path;
            }

            public string Name { get; }

            public DateTime LastModified { get; }

            public FileRecoveryStatus ChanceOfRecovery { get; }

            public bool IsDriveChecked { get; set; }

            public string Path { get; }

            public long Size { get; }

            public IFileSystemNode GetFileSystemNode()
            {
                return this;
            }

            public Stream GetStream()
            {
                // The attribute's own content, since MasterFileTableEntry.Open needs the parent folder to be live.
                return data == null ? Stream.Null : new BufferStream(data.Content, FileAccess.Read);
            }

            private FileRecoveryStatus GetRecoveryStatus(NtfsFileSystem ntfs)
            {
                if (data == null)
                {
                    return FileRecoveryStatus.Unknown;
                }
                if (data.IsResident)
                {
                    return FileRecoveryStatus.Resident;
                }
                long clusters = 0;
                long clustersInUse = 0;
                foreach (Range<long, long> run in entry.GetClusters(data))
                {
                    for (long cluster = run.Offset; cluster < run.Offset + run.Count; cluster++)
                    {
                        clusters++;
                        if (ntfs.IsClusterInUse(cluster))
                        {
                            clustersInUse++;
                        }
                    }
                }
                if (clustersInUse == 0)
                {
                    return FileRecoveryStatus.Recoverable;
                }
                return clustersInUse == clusters ? FileRecoveryStatus.Overwritten : FileRecoveryStatus.PartiallyOverwritten;
            }
        }
    }
}
