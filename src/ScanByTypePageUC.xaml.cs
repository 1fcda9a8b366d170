/*
 * Drives the scan-by-type page, which finds deleted files on NTFS volumes, filters them by file
 * type, chance of recovery, modification date, folder and search text, and saves the chosen ones
 * elsewhere. Volumes load on a background thread, and a scan runs one disk at a time: each
 * Scanner's ScanFinished event starts the next unscanned disk. Every found node goes through
 * AddUndeleteFile, which applies all current filters on the UI thread and adds matches to the
 * shared App.undeleteList that the grid shows. Changing a filter later re-runs FilterMatches over
 * the kept App.iNodeMetadataList instead of rescanning. Saving to the source drive first shows a
 * warning, and the chosen files wait in UndeleteListRecovery until the user answers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using KFS.Disks;
using KFS.FileSystems;
using KFS.DataStream;
using System.Drawing;
using UndoIt.Properties;

namespace UndoIt
{
    /// <summary>
    /// Interaction logic for ScanByTypePageUC.xaml
    /// </summary>
    public partial class ScanByTypePageUC : UserControl
    {
        /// <summary>
        /// Every loaded volume except those whose name contains COMPACTDISC; null until the
        /// LoadLogicalDisk thread has run.
        /// </summary>
        private List<TreeViewItemDisk> treeViewItemObjList;
        /// <summary>
        /// Disks taken into the current scan: the checked ones plus, when only a folder was chosen,
        /// that folder's drive. State_ScanFinished walks this list.
        /// </summary>
        private List<TreeViewItemDisk> treeViewItemObjSelectedList;
        /// <summary>
        /// The "all" type filter; while it is selected, AddUndeleteFile skips the extension test.
        /// </summary>
        private Filter AllFileTypeFilter { get; set; }
        /// <summary>
        /// Chance-of-recovery filters; stays null until the menu is first opened, and while null no
        /// recovery-status filtering happens.
        /// </summary>
        private List<Filter> filterCORList;
        private ContextMenu contextMenuCOR;
        /// <summary>
        /// Built lazily in AddUndeleteFile, so each distinct extension gets one ExtensionInfo no
        /// matter how many files share it.
        /// </summary>
        private Dictionary<string, ExtensionInfo> extensionMap = new Dictionary<string, ExtensionInfo>(); // Mapping from Extensions to System Name, Short Description and Image
        /// <summary>
        /// Maps each recovery status to the string stored in Undelete.ChanceOfRecovery; it covers
        /// the six statuses that the filter menu also offers.
        /// </summary>
        private Dictionary<FileRecoveryStatus, string> recoveryDescriptions = new Dictionary<FileRecoveryStatus, string>
        {
            {FileRecoveryStatus.Unknown, "unknown"},
            {FileRecoveryStatus.Resident, "excellent"},
            {FileRecoveryStatus.Recoverable, "good"},
            {FileRecoveryStatus.MaybeOverwritten, "calculating_dot" },
            {FileRecoveryStatus.PartiallyOverwritten, "bad_1"},
            {FileRecoveryStatus.Overwritten, "bad_2"}
        };

        private ContextMenu contextMenuFilterTypes;
        /// <summary>
        /// Empty means no folder restriction, because every path starts with the empty string in
        /// AddUndeleteFile.
        /// </summary>
        private string folderPath = "";
        /// <summary>
        /// Already trimmed and lower-cased by txbSearch_TextChanged; empty matches every name.
        /// </summary>
        private string filter = string.Empty;             // filter for searched
        /// <summary>
        /// Snapshot of the selected recovery filters, taken when a scan or re-filter starts; null
        /// while filterCORList is null.
        /// </summary>
        private List<Filter> filterCORSelectedList = new List<Filter>(); // File recovery status filter
        private List<Filter> filterTypesList = new List<Filter>();
        /// <summary>
        /// Snapshot of the selected type filters, leaving out the "more" button filter, read by
        /// AddUndeleteFile.
        /// </summary>
        private List<Filter> filterTypesSelectedList = new List<Filter>();
        private ProgressBarCustom progressBarScan;
        /// <summary>
        /// Set by the cancel button and checked by the FilterMatches loop after each item, so
        /// cancelling stops a re-filter as well as the scanners.
        /// </summary>
        private bool isCancelFilter = false;
        private Thread filterMatchesThread;
        /// <summary>
        /// Set inside the filter thread, so a second request is rejected even while that thread is
        /// blocked in Dispatcher.Invoke and its ThreadState is not Running.
        /// </summary>
        private bool isFilterMatches = false;
        private Thread createProgressBarScanThread;
        private Thread createFilterTypesToolThread;
        /// <summary>
        /// Re-entry guard for CreateMoreFilterTypesTool, since both a click and a right-click call
        /// it.
        /// </summary>
        private bool isCreateMoreFilterTypesToolClicked = false;
        private Thread chanceOfRecoveryToolThread;
        private Thread loadLogicalDiskThread;
        private FileSavingQueue fileSavingQueue = new FileSavingQueue();
        /// <summary>
        /// Files waiting for the user to answer the same-drive warning; HandleWarningSaveFileSignal
        /// saves them.
        /// </summary>
        private List<Undelete> UndeleteListRecovery = new List<Undelete>();

        /// <summary>
        /// Full file path for a single save, folder path for a multiple save; which one applies is
        /// decided by RecoveryType.
        /// </summary>
        private string PathSaveFile { get; set; }
        private Enums.RecoveryType RecoveryType { get; set; }

        /// <summary>
        /// Binds the grid to the shared App.undeleteList and creates the "all" type filter already
        /// selected, so a new page shows every type until a specific type is picked.
        /// </summary>
        public ScanByTypePageUC()
        {
            InitializeComponent();
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "scan_by_type");
            dtgUndeleteFile.ItemsSource = App.undeleteList;

            AllFileTypeFilter = new Filter("all", new AllIconUC(), false)
            {
                FilterButton = new Button()
                {
                    Margin = new Thickness(0, 0, 50, 0)
                },
                IsSelected = true
            };
            AllFileTypeFilter.filterSelectedChangedDelegate += AllFileTypeFilterSelectedChangedDelegate;
            grdFileTypeFilter.Children.Add(AllFileTypeFilter.FilterButton);
        }

        /// <summary>
        /// Keeps the "all" filter and the specific type filters exclusive: selecting "all" clears
        /// each non-"more" type, and deselecting it is undone at once if no type remains selected,
        /// so some type choice is always active.
        /// </summary>
        private void AllFileTypeFilterSelectedChangedDelegate(bool _isSelected)
        {
            if (_isSelected)
            {
                filterTypesList.ForEach(_filter =>
                {
                    if (!_filter.IsMore)
                    {
                        _filter.IsSelected = false;
                    }
                });
            }
            else
            {
                foreach (var l in filterTypesList)
                {
                    if (l.IsSelected)
                    {
                        return;
                    }
                }
                AllFileTypeFilter.IsSelected = true;
            }
        }

        /// <summary>
        /// Clears the shared scan results and counters so the next visit starts empty;
        /// progressBarScan must already exist, and CreateProgressBarScan creates it when the page
        /// loads.
        /// </summary>
        private void HandledBackToHomeSignal(object sender, RoutedEventArgs e)
        {
            grdScanByTypePage.Visibility = Visibility.Collapsed;
            App.totalFiles = 0;
            App.totalFilesScanned = 0;
            App.iNodeMetadataList.Clear();
            App.undeleteList.Clear();
            runTotalFile.Text = "0";
            progressBarScan.PerCompleted = 0;
        }

        /// <summary>
        /// Each of these three starts a background thread that marshals its work back to the UI
        /// thread, so the drives, the progress bar and the type buttons appear after this handler
        /// returns.
        /// </summary>
        private void scanAllPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            LoadLogicalDisk();
            CreateProgressBarScan();
            CreateFilterTypesTool();
        }

        /// <summary>
        /// Resets every counter and result list, then gives each disk a fresh Scanner wired to the
        /// page callbacks. Each -= before += keeps a handler attached once.
        /// </summary>
        private void btnScanNow_Click(object sender, RoutedEventArgs e)
        {
            grdLoading.Visibility = Visibility.Visible;
            tblPercent.Visibility = Visibility.Collapsed;
            runTotalFile.Text = "0";
            tblCurrentFileScan.Visibility = Visibility.Visible;
            tblCurrentFileScan.Text = "";
            progressBarScan.PerCompleted = 0;
            isCancelFilter = false;
            App.totalFilesScanned = 0;
            App.totalFiles = 0;
            App.iNodeMetadataList.Clear();
            App.undeleteList.Clear();
            treeViewItemObjList.ForEach(trv =>
            {
                trv.IsScanned = false;
                trv.Scanner = new Scanner(((IFileSystemStore)trv.Disk).FS);
                trv.Scanner.fileScannedDelegate -= INodeMetadata_Added;
                trv.Scanner.fileScannedDelegate += INodeMetadata_Added;
                trv.Scanner.progressScannedDelegate -= PerProgress_Scanned;
                trv.Scanner.progressScannedDelegate += PerProgress_Scanned;
                trv.Scanner.ScanFinished -= State_ScanFinished;
                trv.Scanner.ScanFinished += State_ScanFinished;
            });
            // The filter selections are copied before scanning because AddUndeleteFile reads these
            // snapshots for every node the scanners report.
            filterTypesSelectedList = filterTypesList.FindAll(x => x.IsSelected && !x.IsMore);
            filterCORSelectedList = filterCORList?.FindAll(x => x.IsSelected);
            StartScan();
        }

        /// <summary>
        /// Collects the disks to scan, counts their MFT records into App.totalFiles for the
        /// progress bar, then starts the first disk through State_ScanFinished.
        /// </summary>
        private void StartScan()
        {
            treeViewItemObjSelectedList = treeViewItemObjList.FindAll(x => x.IsChecked);
            if (!string.IsNullOrWhiteSpace(folderPath))
            {
                // Keeps everything up to and including the first backslash, so a folder of
                // D:\Photos\Trip gives "D:\", which matches a DrivePath. A path with no backslash
                // gives "" and matches no drive.
                var rootPath = folderPath.Substring(0, folderPath.IndexOf("\\") + 1);
                // The folder's drive is added only when it is unchecked; a checked drive is
                // already in the list and is scanned in full.
                var treeViewItem = treeViewItemObjList.Find(x => x.DrivePath == rootPath && !x.IsChecked);
                if (treeViewItem != null)
                {
                    treeViewItemObjSelectedList.Add(treeViewItem);
                }
            }
            if(treeViewItemObjSelectedList != null)
            {
                treeViewItemObjSelectedList.ForEach(_treeViewItemDisk =>
                {
                    // An unchecked drive taken in for a folder passes false here, which makes
                    // AddUndeleteFile keep only nodes under folderPath.
                    _treeViewItemDisk.Scanner.isDriveChecked = _treeViewItemDisk.IsChecked;
                    IFileSystem fs = ((IFileSystemStore)_treeViewItemDisk.Disk).FS;
                    if (fs is KFS.FileSystems.NTFS.FileSystemNTFS)
                    {
                        var ntfs = fs as KFS.FileSystems.NTFS.FileSystemNTFS;
                        // The number of MFT records is the MFT stream length divided by the record
                        // size. For example, a 262144-byte MFT with 2 sectors of 512 bytes per
                        // record gives 262144 / 1024 = 256 records. Only NTFS volumes add to the
                        // total.
                        _treeViewItemDisk.TotalFileCanScan = (ulong)ntfs.MFT.StreamLength / (ulong)(ntfs.SectorsPerMFTRecord * ntfs.BytesPerSector);
                        App.totalFiles += _treeViewItemDisk.TotalFileCanScan;
                    }
                });
                // A total of zero means no NTFS disk was selected, so the notification is shown
                // instead of starting a scan.
                if(App.totalFiles > 0)
                {
                    // Called directly to scan the first disk; later disks start when each Scanner
                    // raises ScanFinished, which calls the same method.
                    State_ScanFinished(null, null);
                }
                else
                {
                    grdLoading.Visibility = Visibility.Collapsed;
                    tblCurrentFileScan.Visibility = Visibility.Collapsed;
                    notificationUC.grdNotification.Visibility = Visibility.Visible;
                    notificationUC.tblNotification.Text = this.FindResource("you_have_not_slected_any_disk_or_folder_yet_or_file_not_found").ToString();
                }
            }
        }

        /// <summary>
        /// Scanner callback for each found node; it goes through the same filtering as a re-filter.
        /// </summary>
        void INodeMetadata_Added(INodeMetadata _nodeMetadata)
        {
            AddUndeleteFile(_nodeMetadata);
        }

        /// <summary>
        /// Rebuilds App.undeleteList from every node kept from the scan, using the current filter
        /// selections, on a background thread; it reports progress in runPercent and can be stopped
        /// by the cancel button.
        /// </summary>
        private void FilterMatches()
        {
            // A run already in progress is left alone instead of being restarted.
            if (filterMatchesThread != null && filterMatchesThread.ThreadState == System.Threading.ThreadState.Running)
            {
                return;
            }
            if (isFilterMatches)
            {
                return;
            }
            filterMatchesThread = new Thread(() =>
            {
                isFilterMatches = true;
                isCancelFilter = false;
                // Selections are re-read here because this runs after a filter toggle or a search,
                // not after a scan start.
                filterTypesSelectedList = filterTypesList.FindAll(x => x.IsSelected && !x.IsMore);
                filterCORSelectedList = filterCORList?.FindAll(x => x.IsSelected);
                Dispatcher.Invoke(new Action(() =>
                {
                    grdLoading.Visibility = Visibility.Visible;
                    App.undeleteList.Clear();
                    runTotalFile.Text = App.undeleteList.Count.ToString();
                }));
                double total = App.iNodeMetadataList.Count;
                // Dispatcher.Invoke is synchronous, so the i captured in the lambda is still the
                // current index when the percent is computed.
                for (int i = 0; i < total; i++)
                {
                    AddUndeleteFile(App.iNodeMetadataList[i]);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // i * 100 is integer math, then divided by the double total. For example,
                        // i = 49 with 200 nodes gives 4900 / 200 = 24.5, which rounds up to 25.
                        runPercent.Text = Math.Ceiling((i * 100) / total).ToString();
                    }));
                    if (isCancelFilter)
                    {
                        break;
                    }
                }
                Dispatcher.Invoke(new Action(() =>
                {
                    grdLoading.Visibility = Visibility.Collapsed;
                }));
                isFilterMatches = false;
            });
            filterMatchesThread.Start();
        }

        /// <summary>
        /// Applies, in order, the folder, date, type, recovery-status and name filters to one node
        /// and adds a grid row when all pass. Everything runs synchronously on the UI thread, so
        /// calls from scanner callbacks and from the filter thread never touch the collection at
        /// the same time.
        /// </summary>
        private void AddUndeleteFile(INodeMetadata _nodeMetadata)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                IFileSystemNode fileSystemNode = _nodeMetadata.GetFileSystemNode();
                string fileExtension = string.Empty;
                // Path.GetExtension throws ArgumentException for names with invalid path
                // characters; such a name falls back to the empty extension.
                try
                {
                    fileExtension = Path.GetExtension(_nodeMetadata.Name);
                }
                catch (ArgumentException)
                {
                }
                if (!extensionMap.ContainsKey(fileExtension))
                {
                    extensionMap[fileExtension] = new ExtensionInfo(fileExtension);
                }
                ExtensionInfo extensionInfo = extensionMap[fileExtension];
                // Nodes from a fully checked drive always pass; nodes from a drive added only for
                // a folder must lie under folderPath.
                if(!_nodeMetadata.IsDriveChecked && !fileSystemNode.Path.StartsWith(folderPath))
                {
                    return;
                }
                // last_time 0 keeps the last 7 days, 1 the last 90 days and 2 the last
                // num_year_scan years. Each of these also drops future timestamps. Any other value
                // applies no date filter. For example, with num_year_scan = 2, a file modified
                // three years ago is dropped.
                switch (UndoIt.Properties.Settings.Default.last_time)
				{
					case 0 when _nodeMetadata.LastModified < DateTime.Now.AddDays(-7) || _nodeMetadata.LastModified > DateTime.Now:
                        return;
                    case 1 when _nodeMetadata.LastModified < DateTime.Now.AddDays(-90) || _nodeMetadata.LastModified > DateTime.Now:
                        return;
                    case 2 when _nodeMetadata.LastModified < DateTime.Now.AddYears(-UndoIt.Properties.Settings.Default.num_year_scan) || _nodeMetadata.LastModified > DateTime.Now:
                        return;
                }

                bool isMatchedType = true;
                if (!AllFileTypeFilter.IsSelected)
                {
                    // The test is a plain substring search of the filter's Extension text for the
                    // lower-cased SystemName followed by "*". The star marks where an extension
                    // ends: with the word filter ".doc* .docx*", ".docx" gives ".docx*" and
                    // matches, while ".do" gives ".do*" and does not.
                    isMatchedType = filterTypesSelectedList?.Find(x => x.Extension.Contains(string.Format("{0}{1}", extensionInfo.SystemName.ToLower(), "*"))) != null;
                }

                // An empty selection, with every recovery status unticked, matches nothing. A null
                // list, when the menu has never been opened, is treated as no filter on the next
                // lines.
                bool isMatchedCOR = filterCORSelectedList?.Find(x => x.FileRecoveryStatus == _nodeMetadata.ChanceOfRecovery) != null;
                // Nodes whose ExtensionInfo has an empty SystemName are never listed, even when
                // "all" is selected.
                if (isMatchedType && !string.IsNullOrEmpty(extensionInfo.SystemName))
                {
                    if (isMatchedCOR || filterCORSelectedList == null)
                    {
                        // Both sides are lower-cased, so the search ignores case; an empty filter
                        // is contained in every name.
                        if (_nodeMetadata.Name.ToLower().Contains(filter.ToLower()))
                        {
                            var undelete = new Undelete()
                            {
                                Icon = extensionInfo.Image,
                                Name = _nodeMetadata.Name,
                                Extension = extensionInfo.SystemName,
                                Type = extensionInfo.FriendlyName,
                                Size = Util.FileSizeToHumanReadableString(fileSystemNode.Size),
                                LastModified = _nodeMetadata.LastModified.ToString(CultureInfo.CurrentCulture),
                                Path = fileSystemNode.Path,
                                ChanceOfRecovery = recoveryDescriptions[_nodeMetadata.ChanceOfRecovery],
                                IFileSystemNode = _nodeMetadata.GetFileSystemNode()
                            };
                            tblCurrentFileScan.Text = undelete.Path;
                            App.undeleteList.Add(undelete);
                            runTotalFile.Text = App.undeleteList.Count.ToString();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Starts the first disk in the selected list that is not yet scanned. It marks the disk
        /// first so that the next ScanFinished moves on to the one after it. When none remain,
        /// nothing happens.
        /// </summary>
        private void State_ScanFinished(object sender, EventArgs e)
        {
            TreeViewItemDisk trvChild = treeViewItemObjSelectedList.Find(x => !x.IsScanned);
            if (trvChild != null)
            {
                trvChild.IsScanned = true;
                trvChild.Scanner.TotalFIleCanScan = trvChild.TotalFileCanScan;
                trvChild.Scanner.StartScan();
            }
        }

        /// <summary>
        /// Cancels every selected disk's scanner and, through isCancelFilter, any running
        /// re-filter; the results found so far stay in the grid.
        /// </summary>
        private void btlCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            treeViewItemObjSelectedList.ForEach(_treeViewItem =>
            {
                isCancelFilter = true;
                _treeViewItem.Scanner.CancelScan();
            });
            grdLoading.Visibility = Visibility.Collapsed;
            tblCurrentFileScan.Visibility = Visibility.Collapsed;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            FilterMatches();
        }

        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_Click(null, null);
            }
        }

        /// <summary>
        /// The new text only takes effect when nodes are filtered again: during a running scan, or
        /// after Search or Enter calls FilterMatches.
        /// </summary>
        private void txbSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            filter = txbSearch.Text.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// Asks for a target file and compares its drive letter with the source path's, text before
        /// the first backslash, ignoring case. For example, "D:\out\a.txt" against "d:\docs\a.txt"
        /// gives "d:" both times, so the warning is shown and the file waits in
        /// UndeleteListRecovery. Otherwise it is saved at once and its folder is opened.
        /// </summary>
        private void PromptUserToSaveFile(Undelete _undelete)
        {
            if (_undelete != null)
            {
                var sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.OverwritePrompt = true;
                sfd.InitialDirectory = Environment.ExpandEnvironmentVariables("%SystemDrive%");
                sfd.FileName = _undelete.Name;
                sfd.Filter = "Any Files|*.*";
                sfd.Title = "Select a Location";
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PathSaveFile = sfd.FileName;
                    if (PathSaveFile.Substring(0, PathSaveFile.IndexOf("\\")).ToLower() == _undelete.Path.Substring(0, _undelete.Path.IndexOf("\\")).ToLower())
                    {
                        warningSaveFileUC.grdWarningSaveFileUC.Visibility = Visibility.Visible;
                        RecoveryType = Enums.RecoveryType.Single;
                        UndeleteListRecovery.Clear();
                        UndeleteListRecovery.Add(_undelete);
                    }
                    else
                    {
                        SaveSingleFile(_undelete, sfd.FileName);
                        Process.Start(Directory.GetParent(sfd.FileName).FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the checked rows into UndeleteListRecovery. Only the first checked file's drive
        /// is compared with the chosen folder to decide whether to warn; a cancelled dialog or no
        /// checked rows does nothing.
        /// </summary>
        private void PromptUserToSaveFiles(ObservableCollection<Undelete> _undeleteList)
        {
            var fbd = new System.Windows.Forms.FolderBrowserDialog();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                UndeleteListRecovery.Clear();
                foreach (Undelete undelete in _undeleteList)
                {
                    if (undelete != null && undelete.IsChecked)
                    {
                        UndeleteListRecovery.Add(undelete);
                    }
                }
                if (UndeleteListRecovery.Count > 0)
                {
                    PathSaveFile = fbd.SelectedPath;
                    if (PathSaveFile.Substring(0, PathSaveFile.IndexOf("\\")).ToLower() == UndeleteListRecovery[0].Path.Substring(0, UndeleteListRecovery[0].Path.IndexOf("\\")).ToLower())
                    {
                        warningSaveFileUC.grdWarningSaveFileUC.Visibility = Visibility.Visible;
                        RecoveryType = Enums.RecoveryType.Multiple;
                    }
                    else
                    {
                        SaveMultipleFiles(UndeleteListRecovery, fbd.SelectedPath);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the target path and file-system node to fileSavingQueue and marks the row as
        /// recovered right away.
        /// </summary>
        private void SaveSingleFile(Undelete _undelete, string _filePath)
        {
            fileSavingQueue.Push(_filePath, _undelete.IFileSystemNode);
            _undelete.IsRecoveried = true;
        }

        /// <summary>
        /// Saves each file on a background thread under a name made valid by PathUtils, updating
        /// runPercent as it goes, then opens the target folder.
        /// </summary>
        private void SaveMultipleFiles(List<Undelete> _undeleteList, string _folderPath)
        {
            new Thread(() =>
            {
                double total = _undeleteList.Count;
                double totalSuccess = 0;
                Dispatcher.Invoke(new Action(() =>
                {
                    grdLoading.Visibility = Visibility.Visible;
                }));
                foreach (Undelete undelete in _undeleteList)
                {
                    string undeleteName = PathUtils.MakeFileNameValid(undelete.Name);
                    string filePath = Path.Combine(_folderPath, undeleteName);
                    // A name already on disk gets a counter: if "report.pdf" exists, "report
                    // (1).pdf" is tried, then "report (2).pdf", until a free name is found.
                    if (File.Exists(filePath))
                    {
                        int i = 1;
                        while (true)
                        {
                            string file = Path.Combine(Path.GetDirectoryName(filePath),
                                string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(filePath), i,
                                              Path.GetExtension(filePath)));
                            if (!File.Exists(file))
                            {
                                filePath = file;
                                break;
                            }
                            i++;
                        }
                    }
                    SaveSingleFile(undelete, filePath);
                    undelete.IsRecoveried = true;
                    totalSuccess++;
                    // Each file is followed by a 150 ms pause before the percent is updated, so
                    // saving n files takes at least n × 0.15 seconds.
                    Thread.Sleep(150);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // For example, the third of eight files gives 3 × 100 / 8 = 37.5, which
                        // rounds up to 38.
                        runPercent.Text = Math.Ceiling(totalSuccess * 100 / total).ToString();
                    }));
                }
                Dispatcher.Invoke(new Action(() =>
                {
                    grdLoading.Visibility = Visibility.Collapsed;
                }));
                Process.Start(_folderPath);
            }).Start();
        }

        /// <summary>
        /// The thread only marshals back to the UI thread, and progressBarScan stays null until
        /// that queued work runs.
        /// </summary>
        private void CreateProgressBarScan()
        {
            if(createProgressBarScanThread != null && createProgressBarScanThread.ThreadState == System.Threading.ThreadState.Running)
            {
                return;
            }
            createProgressBarScanThread = new Thread(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    progressBarScan = new ProgressBarCustom();
                    grdProgressBarScanAndRestore.Children.Add(progressBarScan.ParGrid);
                }));
            });
            createProgressBarScanThread.Start();
        }

        /// <summary>
        /// Scanner progress callback. It turns the global counters into a percent, for example 4950
        /// of 5000 gives 99, and any value of 99 or more is shown as 100 and ends the loading
        /// display.
        /// </summary>
        private void PerProgress_Scanned()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                progressBarScan.PerCompleted = Math.Ceiling(App.totalFilesScanned * 100d / App.totalFiles);
                if(progressBarScan.PerCompleted >= 99)
                {
                    progressBarScan.PerCompleted = 100;
                    tblCurrentFileScan.Visibility = Visibility.Collapsed;
                    grdLoading.Visibility = Visibility.Collapsed;
                    tblPercent.Visibility = Visibility.Visible;
                }
            }));
        }

        private void btnChanceOfRecovery_Click(object sender, RoutedEventArgs e)
        {
            CreateChanceOfRecoveryTool();
        }

        /// <summary>
        /// A right-click opens the same menu as a left click.
        /// </summary>
        private void btnChanceOfRecovery_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnChanceOfRecovery_Click(null, null);
        }
        
        /// <summary>
        /// Adds the five fixed type buttons to stpFilter, with "more" last. Each Extension is a
        /// space-separated list of patterns ending in "*" for the substring test in
        /// AddUndeleteFile. Only the "more" button gets a context menu, filled later by
        /// CreateMoreFilterTypesTool.
        /// </summary>
        private void CreateFilterTypesTool()
        {
            if (createFilterTypesToolThread != null && createFilterTypesToolThread.ThreadState == System.Threading.ThreadState.Running)
            {
                return;
            }
            createFilterTypesToolThread = new Thread(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    filterTypesList.Add(new Filter("excel", new ExcelUC(), false)
                    {
                        FilterButton = new Button(),
                        IsSelected = false,
                        Extension = ".xls*" + " " + ".xlsx*" + " " + ".csv*"
                    });
                    filterTypesList.Add(new Filter("word", new WordUC(), false)
                    {
                        FilterButton = new Button(),
                        IsSelected = false,
                        Extension = ".doc*" + " " + ".docx*"
                    });
                    filterTypesList.Add(new Filter("powerpoint", new PowerpointUC(), false)
                    {
                        FilterButton = new Button(),
                        IsSelected = false,
                        Extension = ".pps*" + " " + ".ppt*" + " " + ".pptx*"
                    });
                    filterTypesList.Add(new Filter("pdf", new PdfUC(), false)
                    {
                        FilterButton = new Button(),
                        IsSelected = false,
                        Extension = ".pdf*"
                    });
                    // IsMore is true only for this button; it opens the extra types and is left
                    // out of every type selection.
                    filterTypesList.Add(new Filter("more_dot", new MoreUC(), true)
                    {
                        FilterButton = new Button(),
                        IsSelected = false
                    });
                    filterTypesList.ForEach(_filter =>
                    {
                        _filter.filterSelectedChangedDelegate += FilterTypeSelectedChangedDelegate;
                        stpFilter.Children.Add(_filter.FilterButton);
                        if (_filter.IsMore)
                        {
                            contextMenuFilterTypes = new ContextMenu()
                            {
                                Style = Application.Current.Resources["contextMenuStyle1"] as Style
                            };
                            _filter.FilterButton.ContextMenu = contextMenuFilterTypes;
                            _filter.FilterButton.Click += (obj, e) =>
                            {
                                CreateMoreFilterTypesTool(_filter.FilterButton);
                            };
                            _filter.FilterButton.MouseRightButtonDown += (obj, e) =>
                            {
                                CreateMoreFilterTypesTool(_filter.FilterButton);
                            };
                        }
                    });
                }));
            });
            createFilterTypesToolThread.Start();
        }

        /// <summary>
        /// The first time the menu opens, fills it with the extra extension filters;
        /// filterTypesList.Count == 5 means only the fixed buttons exist, so the extras are added
        /// once.
        /// </summary>
        private void CreateMoreFilterTypesTool(Button _button)
        {
            if (isCreateMoreFilterTypesToolClicked)
            {
                return;
            }
            isCreateMoreFilterTypesToolClicked = true;
            // The menu is opened before FindName so that its template is applied and wpnMoreFilter
            // can be found.
            _button.ContextMenu.IsOpen = true;
            if (filterTypesList.Count == 5)
            {
                ContextMenu contextMenu = _button.ContextMenu;
                WrapPanel wpnMoreFilter = (WrapPanel)contextMenu.Template.FindName("wpnMoreFilter", contextMenu);
                filterTypesList.Add(new Filter("cs", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".cs*"
                });
                filterTypesList.Add(new Filter("dll", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".dll*"
                });
                filterTypesList.Add(new Filter("ico", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".ico*"
                });
                filterTypesList.Add(new Filter("iso", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".iso*"
                });
                filterTypesList.Add(new Filter("jpeg", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".jpeg*" + " " + ".jpg*"
                });
                filterTypesList.Add(new Filter("js", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".js*"
                });
                filterTypesList.Add(new Filter("html", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".htm*" + " " + ".html*"
                });
                filterTypesList.Add(new Filter("log", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".log*"
                });
                filterTypesList.Add(new Filter("mp3", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".mp3*"
                });
                filterTypesList.Add(new Filter("mp4", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".mp4*"
                });
                filterTypesList.Add(new Filter("avi", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".avi*"
                });
                filterTypesList.Add(new Filter("flv", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".flv*"
                });
                filterTypesList.Add(new Filter("msi", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".msi*"
                });
                filterTypesList.Add(new Filter("png", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".png*"
                });
                filterTypesList.Add(new Filter("rar", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".rar*"
                });
                filterTypesList.Add(new Filter("zip", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".zip*"
                });
                filterTypesList.Add(new Filter("txt", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".txt*"
                });
                filterTypesList.Add(new Filter("xml", new FilterUC(), false)
                {
                    ContextMenuGrid = new Grid(),
                    Extension = ".xml*"
                });
                // Starts at index 5 so that only the new extras get the handler and go into the
                // wrap panel; the fixed buttons were wired in CreateFilterTypesTool.
                for (int i = 5; i < filterTypesList.Count; i++)
                {
                    filterTypesList[i].filterSelectedChangedDelegate += FilterTypeSelectedChangedDelegate;
                    wpnMoreFilter.Children.Add(filterTypesList[i].ContextMenuGrid);
                }
            }
            isCreateMoreFilterTypesToolClicked = false;
        }

        /// <summary>
        /// Builds the recovery-status menu on first use and opens it each time. All six statuses
        /// start selected, so the menu filters nothing until the user unticks one.
        /// </summary>
        private void CreateChanceOfRecoveryTool()
        {
            if (chanceOfRecoveryToolThread != null && chanceOfRecoveryToolThread.ThreadState == System.Threading.ThreadState.Running)
            {
                return;
            }
            chanceOfRecoveryToolThread = new Thread(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if(contextMenuCOR == null)
                    {
                        contextMenuCOR = new ContextMenu()
                        {
                            Style = Application.Current.Resources["contextMenuStyle"] as Style
                        };
                        btnChanceOfRecovery.ContextMenu = contextMenuCOR;
                    }
                    // After a language change, the existing menu titles are looked up again by
                    // their resource keys.
                    if (App.isLanguageChanged && filterCORList != null)
                    {
                        foreach (Filter filter in filterCORList)
                        {
                            filter.TitleContextMenu = this.FindResource(filter.Title).ToString();
                        }
                    }
                    contextMenuCOR.IsOpen = true;
                    if (filterCORList == null)
                    {
                        filterCORList = new List<Filter>();
                        StackPanel stpMoreFilter = (StackPanel)contextMenuCOR.Template.FindName("stpMoreFilter", contextMenuCOR);
                        filterCORList.Add(new Filter("unknown", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.Unknown
                        });
                        filterCORList.Add(new Filter("excellent", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.Resident
                        });
                        filterCORList.Add(new Filter("calculating_dot", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.MaybeOverwritten
                        });
                        filterCORList.Add(new Filter("good_no_lost_data_detected", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.Recoverable
                        });
                        filterCORList.Add(new Filter("bad_data_partially_overritten", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.PartiallyOverwritten
                        });
                        filterCORList.Add(new Filter("bad_data_completed_overritten", new FilterUC(), false)
                        {
                            ContextMenuGrid = new Grid(),
                            IsSelected = true,
                            FileRecoveryStatus = FileRecoveryStatus.Overwritten
                        });
                        for (int i = 0; i < filterCORList.Count; i++)
                        {
                            // Every toggle re-runs FilterMatches at once, so the grid follows the
                            // recovery selection without another scan.
                            filterCORList[i].filterSelectedChangedDelegate += FilterCORSelectedChangedDelegate;
                            stpMoreFilter.Children.Add(filterCORList[i].ContextMenuGrid);
                        }
                    }
                }));
            });
            chanceOfRecoveryToolThread.Start();
        }

        /// <summary>
        /// Mirrors AllFileTypeFilterSelectedChangedDelegate: selecting a type clears "all", and
        /// unselecting the last selected type turns "all" back on.
        /// </summary>
        private void FilterTypeSelectedChangedDelegate(bool _isSelected)
        {
            if (!_isSelected)
            {
                foreach (var l in filterTypesList)
                {
                    if (l.IsSelected)
                    {
                        return;
                    }
                }
                AllFileTypeFilter.IsSelected = true;
            }
            else
            {
                if (AllFileTypeFilter.IsSelected)
                {
                    AllFileTypeFilter.IsSelected = false;
                }
            }
        }

        private void FilterCORSelectedChangedDelegate(bool _isSelected)
        {
            FilterMatches();
        }

        /// <summary>
        /// Lists logical volumes on a background thread and adds one tree item per volume on the UI
        /// thread. Only the volume at index 0 starts checked, and it is not checked when it is
        /// skipped. Any exception ends loading quietly before btnScanNow is enabled.
        /// </summary>
        private void LoadLogicalDisk()
        {
            if (loadLogicalDiskThread != null && loadLogicalDiskThread.ThreadState == System.Threading.ThreadState.Running)
            {
                return;
            }
            loadLogicalDiskThread = new Thread(() =>
            {
                try
                {
                    treeViewItemObjList = new List<TreeViewItemDisk>();
                    var diskList = DiskLoader.LoadLogicalVolumes();
                    for (int i = 0; i < diskList.Count; i++)
                    {
                        if (diskList[i].ToString().ToUpper().Contains("COMPACTDISC"))
                        {
                            continue;
                        }
                        // Invoke is synchronous, so the closure reads the current i for
                        // diskList[i] and for the i == 0 test.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            TreeViewItemDisk treeViewItemDisk = new TreeViewItemDisk()
                            {
                                Disk = diskList[i],
                                DrivePath = $"{((IFileSystemStore)diskList[i]).DeviceID}\\",
                                DriveTreeViewItem = new TreeViewItem()
                            };
                            trvAllDrives.Items.Add(treeViewItemDisk.DriveTreeViewItem);
                            treeViewItemObjList.Add(treeViewItemDisk);

                            if (i == 0)
                            {
                                treeViewItemDisk.IsChecked = true;
                            }
                        }));
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        runTotalDrives.Text = treeViewItemObjList.Count.ToString();
                        btnScanNow.IsEnabled = true;
                    }));
                }
                catch (Exception) { }
            });
            loadLogicalDiskThread.Start();
        }

        /// <summary>
        /// A top-level item is a drive: folderPath becomes its root and the checked drives are
        /// kept. A deeper item is a folder: every drive is unchecked, so StartScan scans only that
        /// folder's drive and AddUndeleteFile filters by path.
        /// </summary>
        private void trvAllDrives_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem trvSelectedFolder = (TreeViewItem)((TreeView)sender).SelectedItem;
            if (trvSelectedFolder.Parent.GetType().Equals(typeof(TreeView)))
            {
                IFileSystemStore fileSystemStore = (IFileSystemStore)trvSelectedFolder.Tag;
                folderPath = $"{fileSystemStore.DeviceID}\\";
                tblSelectedFolderPath.Text = folderPath;
                tblSelectedFolderName.Text = fileSystemStore.ToString();
            }
            else
            {
                folderPath = trvSelectedFolder.Tag.ToString();
                tblSelectedFolderPath.Text = folderPath;
                // Shows the last path part, for example "Trip" for D:\Photos\Trip.
                tblSelectedFolderName.Text = folderPath.Substring(folderPath.LastIndexOf("\\") + 1);
                treeViewItemObjList.ForEach(trv =>
                {
                    trv.IsChecked = false;
                });
            }
        }

        private void btnBrowseFolderScan_Click(object sender, RoutedEventArgs e)
        {
            var fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowNewFolderButton = false;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folderPath = fbd.SelectedPath;
                tblSelectedFolderPath.Text = folderPath;
                // For a drive root such as "D:\" nothing follows the last backslash, so the whole
                // path is shown instead.
                tblSelectedFolderName.Text = folderPath.Substring(folderPath.LastIndexOf("\\") + 1);
                if (string.IsNullOrWhiteSpace(tblSelectedFolderName.Text))
                {
                    tblSelectedFolderName.Text = folderPath;
                }
            }
        }

        /// <summary>
        /// Applies only to rows currently in the grid; rows hidden by filters are not in
        /// App.undeleteList.
        /// </summary>
        private void chkCheckAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Undelete undelete in App.undeleteList)
            {
                undelete.IsChecked = true;
            }
        }

        private void chkCheckAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (Undelete undelete in App.undeleteList)
            {
                undelete.IsChecked = false;
            }
        }
        
        /// <summary>
        /// Saving needs activation; without it only the registration prompt is shown.
        /// </summary>
        private void btnRecoveryThisFile_Click(object sender, RoutedEventArgs e)
        {
            dtgUndeleteFile.ContextMenu.IsOpen = false;
            if(!App.isActivation)
            {
                requireRegisterUC.grdRequireRegister.Visibility = Visibility.Visible;
                return;
            }
            var undelete = dtgUndeleteFile.SelectedItem;
            if (undelete != null)
            {
                Undelete aUndelete = undelete as Undelete;
                PromptUserToSaveFile(aUndelete);
            }
        }

        /// <summary>
        /// Removes the row from the grid only; the node stays in App.iNodeMetadataList, so the next
        /// FilterMatches brings it back.
        /// </summary>
        private void btnRemoveThisFile_Click(object sender, RoutedEventArgs e)
        {
            var undelete = dtgUndeleteFile.SelectedItem;
            if (undelete != null)
            {
                Undelete aUndelete = undelete as Undelete;
                App.undeleteList.Remove(aUndelete);
                runTotalFile.Text = App.undeleteList.Count.ToString();
                dtgUndeleteFile.ContextMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Marks the row as recovered without saving anything.
        /// </summary>
        private void btnHasBeenRestoredFile_Click(object sender, RoutedEventArgs e)
        {
            var undelete = dtgUndeleteFile.SelectedItem;
            if (undelete != null)
            {
                Undelete aUndelete = undelete as Undelete;
                aUndelete.IsRecoveried = true;
                dtgUndeleteFile.ContextMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// The loop only checks that at least one row is checked; PromptUserToSaveFiles selects the
        /// checked rows itself.
        /// </summary>
        private void btnRestoreFiles_Click(object sender, RoutedEventArgs e)
        {
            if (!App.isActivation)
            {
                requireRegisterUC.grdRequireRegister.Visibility = Visibility.Visible;
                return;
            }
            foreach (Undelete undelete in App.undeleteList)
            {
                if (undelete != null && undelete.IsChecked)
                {
                    PromptUserToSaveFiles(App.undeleteList);
                    return;
                }
            }
            notificationUC.grdNotification.Visibility = Visibility.Visible;
            notificationUC.tblNotification.Text = this.FindResource("there_is_no_data_or_you_need_to_select_at_least_one_file").ToString();
            
        }

        private void HandleRequireRegisterSignal(object sender, RoutedEventArgs e)
        {
            RequireRegisterUC source = (RequireRegisterUC)e.Source;
            if(source.IsRequireRegister)
            {
                registerUC.grdRegister.Visibility = Visibility.Visible;
                registerUC.txbYourEmail.Focus();
            }
        }

        /// <summary>
        /// Completes a save that was waiting for the same-drive warning. Single saves the first
        /// waiting file to PathSaveFile as a file path, and Multiple saves them all into it as a
        /// folder. Unlike the direct single save, this does not open a folder afterwards.
        /// </summary>
        private void HandleWarningSaveFileSignal(object sender, RoutedEventArgs e)
        {
            WarningSaveFileUC warningSaveFileUC = (WarningSaveFileUC)e.Source;
            if(warningSaveFileUC.IsYesSaveFile && UndeleteListRecovery.Count > 0)
            {
                switch (RecoveryType)
                {
                    case Enums.RecoveryType.Single:
                        SaveSingleFile(UndeleteListRecovery[0], PathSaveFile);
                        break;
                    case Enums.RecoveryType.Multiple:
                        SaveMultipleFiles(UndeleteListRecovery, PathSaveFile);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
