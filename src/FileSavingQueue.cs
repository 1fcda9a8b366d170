using KFS.FileSystems;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UndoIt
{
    /// <summary>
    /// Writes recovered files one after another on a background thread.
    /// </summary>
    public class FileSavingQueue
    {
        private BlockingCollection<KeyValuePair<string, IFileSystemNode>> queue = new BlockingCollection<KeyValuePair<string, IFileSystemNode>>();

        public FileSavingQueue()
        {
            new Thread(SaveFiles) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Queues the node's data to be written to filePath. The file is made at once, so that a
        /// name pushed next can be checked against it. A file that cannot be made is not queued.
        /// </summary>
        public void Push(string filePath, IFileSystemNode node)
        {
            try
            {
                File.Create(filePath).Dispose();
                queue.Add(new KeyValuePair<string, IFileSystemNode>(filePath, node));
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// A file that cannot be read or written is passed over, so that the next ones are still saved.
        /// </summary>
        private void SaveFiles()
        {
            foreach (KeyValuePair<string, IFileSystemNode> file in queue.GetConsumingEnumerable())
            {
                try
                {
                    using (Stream input = file.Value.GetStream())
                    using (FileStream output = File.Create(file.Key))
                    {
                        input.CopyTo(output);
                    }
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }
}
