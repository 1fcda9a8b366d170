/*
 * Builds the tree node for one disk: a header with a check box, a disk usage control and the
 * disk's name. Its folders are loaded only when the node is expanded. Disk must be set before
 * DriveTreeViewItem, whose setter tags the item with the disk, creates the header and adds a
 * placeholder child. On expansion the placeholder is replaced by one TreeViewItemFolder node per
 * subdirectory. Each of those nodes gets the same handler and placeholder, so deeper levels load
 * the same way.
 */
using KFS.Disks;
using KFS.FileSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace UndoIt
{
    public class TreeViewItemDisk : PropertyChangedBase
    {
        /// <summary>
        /// Placeholder child that marks a node whose subfolders have not been listed yet;
        /// Folder_Expanded compares against it.
        /// </summary>
        object dummyNode;
        private bool _IsChecked;
        private CheckBox _DriveCheckBox;
        private TextBlock _DriveTextBlock;
        private StackPanel _DriveStackPanel;
        private TreeViewItem _DriveTreeViewItem;
        /// <summary>
        /// Thread from the last expansion. A new one starts only when this one is not in the
        /// Running state.
        /// </summary>
        Thread folderExpandedThread;

        public string DrivePath { get; set; }

        private TreeView tv = new TreeView();

        public TreeViewItemDisk() { }

        /// <summary>
        /// Diskin Taranaca襤 Objesi
        /// </summary>
        public Scanner Scanner { get; set; }

        /// <summary>
        /// Disk Nesnesi
        /// </summary>
        public Disk Disk { get; set; }

        /// <summary>
        /// Taranaca襤 Dosya Say覺s覺
        /// </summary>
        public ulong TotalFileCanScan { get; set; }

        /// <summary>
        /// ISe癟ilmi mi
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }

            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// ISe癟erek taranm覺 m覺 ?
        /// </summary>
        public bool IsScanned { get; set; }

        /// <summary>
        /// Se癟im Kutucu覺u
        /// </summary>
        public CheckBox DriveCheckBox
        {
            get { return _DriveCheckBox; }
            set
            {
                if (_DriveCheckBox != value)
                {
                    _DriveCheckBox = value;
                    _DriveCheckBox.VerticalAlignment = VerticalAlignment.Center;

                    // Two-way binding: clicking the box updates IsChecked, and setting IsChecked
                    // from code updates the box.
                    Binding DriveCheckBoxCheckedBingind = new Binding { Source = this, Path = new System.Windows.PropertyPath("IsChecked"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                    BindingOperations.SetBinding(_DriveCheckBox, CheckBox.IsCheckedProperty, DriveCheckBoxCheckedBingind);

                    // Checking selects the tree item, while unchecking leaves the selection as it
                    // is. DriveTreeViewItem is already set here because this check box is created
                    // inside its setter.
                    _DriveCheckBox.Checked += (o, e) => { DriveTreeViewItem.IsSelected = true; };
                }
            }
        }

        /// <summary>
        /// Disk kullan覺m y羹zdesi g繹re zere 癟izgi al覺yor
        /// </summary>
        private HardDiskUC HardDiskUC { get; set; }

        /// <summary>
        /// Disk Nesne Metin Blou
        /// </summary>
        public TextBlock DriveTextBlock
        {
            get { return _DriveTextBlock; }
            set
            {
                if (_DriveTextBlock != value)
                {
                    _DriveTextBlock = value;
                    _DriveTextBlock.VerticalAlignment = VerticalAlignment.Center;

                    // Disk must be assigned before this runs, since the label is taken from
                    // Disk.ToString().
                    _DriveTextBlock.Text = Disk.ToString();
                }
            }
        }

        /// <summary>
        /// DriveTreeViewItem Header StackPanel Nesnesi
        /// </summary>
        public StackPanel DriveStackPanel
        {
            get { return _DriveStackPanel; }
            set
            {
                if (_DriveStackPanel != value)
                {
                    _DriveStackPanel = value;
                    _DriveStackPanel.Orientation = Orientation.Horizontal;
                    _DriveStackPanel.Children.Add(DriveCheckBox = new CheckBox());
                    _DriveStackPanel.Children.Add(HardDiskUC = new HardDiskUC());
                    _DriveStackPanel.Children.Add(DriveTextBlock = new TextBlock());
                }
            }
        }

        public TreeViewItem DriveTreeViewItem
        {
            get { return _DriveTreeViewItem; }
            set
            {
                if (_DriveTreeViewItem != value)
                {
                    _DriveTreeViewItem = value;
                    _DriveTreeViewItem.Padding = new Thickness(5);

                    _DriveTreeViewItem.Expanded += new RoutedEventHandler(Folder_Expanded);

                    DriveStackPanel = new StackPanel();

                    // The Tag holds the Disk object. Folder_Expanded tests its type to choose
                    // DrivePath over Tag.ToString().
                    _DriveTreeViewItem.Tag = Disk;
                    _DriveTreeViewItem.Header = _DriveStackPanel;

                    _DriveTreeViewItem.Items.Add(dummyNode);
                }
            }
        }

        private void Folder_Expanded(object sender, RoutedEventArgs e)
        {
            if (folderExpandedThread == null || folderExpandedThread.ThreadState != System.Threading.ThreadState.Running)
            {
                // The new thread only hands the work to the UI dispatcher and waits for it, so the
                // listing and tree changes run on the UI thread.
                folderExpandedThread = new Thread(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {

                        TreeViewItem item = (TreeViewItem)sender;

                        // Children are listed only while the placeholder is the sole child. After
                        // that, further expansions that reach this handler leave the node
                        // unchanged.
                        if (item.Items.Count == 1 && item.Items[0] == dummyNode)
                        {
                            item.Items.Clear();
                            // Any exception while listing, such as a folder that cannot be read,
                            // is swallowed. The node stays empty because the placeholder was
                            // already cleared.
                            try
                            {
                                string SubPath = string.Empty;
                                // Drive nodes list DrivePath. Folder nodes carry their full path
                                // in Tag, set by TreeViewItemFolder.
                                if (item.Tag.GetType().Equals(typeof(WinLogicalDisk)))
                                {
                                    SubPath = DrivePath;
                                }
                                else
                                {
                                    SubPath = item.Tag.ToString();
                                }



                                IEnumerable<string> folderListe = Directory.GetDirectories(SubPath);

                                foreach (string folder in folderListe)
                                {
                                    // The initializer assigns FolderPath before
                                    // FolderTreeViewItem, because that setter needs the path to
                                    // tag the item and build its label.
                                    TreeViewItemFolder folderItem = new TreeViewItemFolder { FolderPath = folder, FolderTreeViewItem = new TreeViewItem() };
                                    folderItem.FolderTreeViewItem.Expanded += new RoutedEventHandler(Folder_Expanded);
                                    folderItem.FolderTreeViewItem.Items.Add(dummyNode);
                                    item.Items.Add(folderItem.FolderTreeViewItem);
                                }
                            }
                            catch (Exception) { }
                        }

                    });
                });
                folderExpandedThread.Start();
            }
        }
    }
}
