/*
 * Lists the machine's ready drives, except CD drives, as bar charts of used and free space, three
 * to a row. On load, GetDrives clears earlier results and starts a background thread. That thread
 * fills barChartList, then uses the Dispatcher to add one horizontal StackPanel of HardDiskSpaceUC
 * views per row to stpDrives. The scan button raises a bubbling Tap routed event for a parent to
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.IO;
using System.Diagnostics;

namespace UndoIt
{
    /// <summary>
    /// Lógica de interacción para HardDiskSpaceOnWindowsUC.xaml
    /// </summary>
    public partial class HardDiskSpaceOnWindowsUC : UserControl
    {
        /// <summary>
        /// A binary gigabyte is 1,073,741,824 bytes, which fits in an int. Sizes are divided as
        /// double so the long byte counts aren't truncated.
        /// </summary>
        public const int bytesPerGb = 1024 * 1024 * 1024;
        /// <summary>
        /// Filled on the worker thread and read inside Dispatcher callbacks.
        /// </summary>
        private List<BarChart> barChartList = new List<BarChart>();
        /// <summary>
        /// Bubbling, so an ancestor element can listen for Tap from the scan button.
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent(
            name: "Tap",
            routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(RoutedEventHandler),
            ownerType: typeof(HardDiskSpaceOnWindowsUC)
        );
        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }
        private Thread getDrivesThread;

        public HardDiskSpaceOnWindowsUC()
        {
            InitializeComponent();
        }

        private void hardDiskSpaceOnWindowsUC_Loaded(object sender, RoutedEventArgs e)
        {
            GetDrives();
        }

        private void GetDrives()
        {
            // Skips a new scan while the previous thread reports Running; otherwise the old charts
            // and rows are cleared first.
            if (getDrivesThread == null || getDrivesThread.ThreadState != System.Threading.ThreadState.Running)
            {
                barChartList.Clear();
                stpDrives.Children.Clear();
                getDrivesThread = new Thread(() =>
                {
                    foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                    {
                        // Drives that aren't ready are skipped, because reading sizes from them
                        // throws.
                        if (driveInfo.DriveType != DriveType.CDRom && driveInfo.IsReady)
                        {
                            // Sizes are rounded to one decimal of GB. UsedWidth scales the 300
                            // maximum by the used fraction: 500 GB total with 125 free gives
                            // 300*375/500 = 225.
                            BarChart barChart = new BarChart
                            {
                                VolumeLable = driveInfo.VolumeLabel,
                                DiskName = driveInfo.Name,
                                TotalSpace = Math.Round(driveInfo.TotalSize /
                                             (double)bytesPerGb, 1),
                                FreeSpace = Math.Round(driveInfo.TotalFreeSpace /
                                            (double)bytesPerGb, 1),
                                MaxWidth = 300,
                                UsedWidth = 300 *
                                            ((driveInfo.TotalSize -
                                              driveInfo.TotalFreeSpace) /
                                             (double)driveInfo.TotalSize),
                            };
                            barChartList.Add(barChart);
                        }
                    }

                    var totalDrivesCount = barChartList.Count;
                    // Number of rows of three: 7 drives give ceiling(7/3) = 3 rows.
                    var count = Math.Ceiling(totalDrivesCount / (decimal)3);
                    for (int i = 0; i < count; ++i)
                    {
                        // Exclusive end index of row i, capped at the drive count; for 7 drives,
                        // row 2 covers only index 6.
                        int total = i * 3 + 3;
                        if (total > totalDrivesCount)
                        {
                            total = totalDrivesCount;
                        }
                        // Invoke blocks the worker until the row is added, so the captured i and
                        // total still hold this iteration's values.
                        this.Dispatcher.Invoke(() =>
                        {
                            var stackPanel = new StackPanel
                            {
                                Orientation = Orientation.Horizontal,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                Margin = new Thickness(0, 15, 0, 5),
                            };
                            for (int j = i * 3; j < total; ++j)
                            {
                                stackPanel.Children.Add(barChartList[j].HardDiskSpaceUC);
                            }

                            stpDrives.Children.Add(stackPanel);

                        });
                    }
                });
                getDrivesThread.Start();
            }
        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's URL through the shell and marks the event handled.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void btnScanNow_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }
    }
}
