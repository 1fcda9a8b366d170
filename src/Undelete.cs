/*
 * Holds one deleted file's display values and its file-system node. Only the checked and recovered
 * flags raise change notifications, so later changes to the other properties are not signalled to
 * bindings.
 */
using KFS.FileSystems;
using System.Windows.Media;

namespace UndoIt
{
    /// <summary>
    /// A row of the deleted files' grid.
    /// </summary>
    public class Undelete : PropertyChangedBase
    {
        private bool _IsChecked;

        private bool _IsRecoveried;

        public ImageSource Icon { get; set; }

        public string Name { get; set; }

        public string Extension { get; set; }

        public string Type { get; set; }

        public string Size { get; set; }

        public string LastModified { get; set; }

        public string Path { get; set; }

        public string ChanceOfRecovery { get; set; }

        public IFileSystemNode IFileSystemNode { get; set; }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Because of the equality check, setting the same value again raises no event and
                // bindings are not refreshed for nothing.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsRecoveried
        {
            get { return _IsRecoveried; }
            set
            {
                if (_IsRecoveried != value)
                {
                    _IsRecoveried = value;
                    OnPropertyChanged("IsRecoveried");
                }
            }
        }
    }
}
