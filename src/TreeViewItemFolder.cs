/*
 * Builds the tree node for one folder: a header holding a folder icon control and the folder's
 * last path segment. Assigning FolderTreeViewItem tags the item with FolderPath, indents it and
 * creates the header, so FolderPath must be set first. The expansion handler and the placeholder
 * child are attached by TreeViewItemDisk when it creates these nodes.
 */
using System.Windows;
using System.Windows.Controls;

namespace UndoIt
{
    public class TreeViewItemFolder
    {
        private TextBlock _FolderTextBlock;
        private StackPanel _FolderStackPanel;
        private TreeViewItem _FolderTreeViewItem;

        public TreeViewItemFolder() { }

        /// <summary>
        /// Klas繹r Yolu
        /// </summary>
        public string FolderPath { get; set; }

        /// <summary>
        /// Klas繹r 襤konu
        /// </summary>
        private FolderUC FolderUC { get; set; }

        /// <summary>
        /// Klas繹r Metin Blou
        /// </summary>
        public TextBlock FolderTextBlock
        {
            get { return _FolderTextBlock; }
            set
            {
                if (_FolderTextBlock != value)
                {
                    _FolderTextBlock = value;
                    _FolderTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    _FolderTextBlock.Margin = new Thickness(10, 0, 0, 0);
                    // Shows the text after the last backslash, so C:\Users\Public gives Public.
                    // With no backslash, LastIndexOf returns -1, the start index becomes 0 and the
                    // whole path is shown.
                    _FolderTextBlock.Text = FolderPath.Substring(FolderPath.LastIndexOf(@"\") + 1);
                }
            }
        }

        /// <summary>
        /// FolderTreeViewItem  Header StackPanel Nesnesi
        /// </summary>
        public StackPanel FolderStackPanel
        {
            get { return _FolderStackPanel; }
            set
            {
                if (_FolderStackPanel != value)
                {
                    _FolderStackPanel = value;
                    _FolderStackPanel.Orientation = Orientation.Horizontal;
                    _FolderStackPanel.Children.Add(FolderUC = new FolderUC());
                    _FolderStackPanel.Children.Add(FolderTextBlock = new TextBlock());
                }
            }
        }

        /// <summary>
        /// Klas繹r Treeview Nesnelerinden biridir.
        /// </summary>
        public TreeViewItem FolderTreeViewItem
        {
            get { return _FolderTreeViewItem; }
            set
            {
                if (_FolderTreeViewItem != value)
                {
                    _FolderTreeViewItem = value;
                    // The expansion handler in TreeViewItemDisk lists subfolders from this Tag
                    // path.
                    _FolderTreeViewItem.Tag = FolderPath;
                    _FolderTreeViewItem.Margin = new Thickness(7.5, 0, 0, 0);
                    _FolderTreeViewItem.Padding = new Thickness(5);


                    // Creating the header also creates the text block, which reads FolderPath.
                    FolderStackPanel = new StackPanel();

                    _FolderTreeViewItem.Tag = FolderPath;
                    _FolderTreeViewItem.Header = _FolderStackPanel;
                }
            }
        }
    }
}
