/*
 * Drives a WPF settings page whose choices are saved straight to the application's user settings
 * as the user changes them. On load, a worker thread marshals back to the UI thread to show the
 * version and registration state and to check the radio buttons matching the stored settings. Only
 * after that does it attach the language handlers. Radio and menu handlers turn a control's Uid or
 * Content into an integer setting and save it at once. An update check on a second thread
 * downloads an XML version document and switches between the waiting, download and up-to-date
 * panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;


namespace UndoIt
{
    /// <summary>
    /// Interaction logic for SettingsPageUC.xaml
    /// </summary>
    public partial class SettingsPageUC : UserControl
    {
        /// <summary>
        /// Kept so that a new load thread is only created when the previous one is not in the
        /// Running state.
        /// </summary>
        Thread pageLoadedThread;
        /// <summary>
        /// Guards the update check the same way, so repeated clicks while a check is running start
        /// nothing new.
        /// </summary>
        Thread checkForUpdateThread;

        public SettingsPageUC()
        {
            InitializeComponent();

            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "settings");
        }

        private void settingsPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Any state other than Running, such as Unstarted or Stopped, lets a fresh thread
            // replace the old one.
            if (pageLoadedThread == null || pageLoadedThread.ThreadState != System.Threading.ThreadState.Running)
            {
                pageLoadedThread = new Thread(new ThreadStart(() =>
                    {
                        // All of the work below touches controls, so it runs on the UI thread
                        // through Invoke; the worker thread only waits for it.
                        this.Dispatcher.Invoke(() =>
                        {
                            tblCurrentVersion.Text = App.currentVersion.ToString();

                            // An activated copy shows the registered email and hides the purchase
                            // panel; otherwise both keep their XAML defaults.
                            if (App.isActivation)
                            {
                                tblRegisteredTo.Text = App.yourEmail;
                                stpPurchaseNow.Visibility = Visibility.Collapsed;
                            }

                            // The stored value is an index: 0 checks the seven-day option, 1 three
                            // months, 2 the N-year option and 3 everything.
                            switch (Properties.Settings.Default.last_time)
                            {
                                case 0:
                                    rdoLast7Days.IsChecked = true;
                                    break;
                                case 1:
                                    rdoLast3Months.IsChecked = true;
                                    break;
                                case 2:
                                    rdoLastNumYear.IsChecked = true;
                                    break;
                                case 3:
                                    rdoTheBeginningOfTime.IsChecked = true;
                                    break;
                            }

                            switch (Properties.Settings.Default.language)
                            {
                                case 0:
                                    rdoEnglish.IsChecked = true;
                                    break;
                                case 1:
                                    rdoFrench.IsChecked = true;
                                    break;
                                case 2:
                                    rdoGerman.IsChecked = true;
                                    break;
                                case 3:
                                    rdoSpanish.IsChecked = true;
                                    break;
                                case 4:
                                    rdoJapanese.IsChecked = true;
                                    break;
                            }

                            // Handlers are attached only after the stored language is checked, so
                            // restoring the selection does not save the setting or reload the
                            // dictionary.
                            rdoEnglish.Checked += rdoLanguage_Check;
                            rdoFrench.Checked += rdoLanguage_Check;
                            rdoGerman.Checked += rdoLanguage_Check;
                            rdoSpanish.Checked += rdoLanguage_Check;
                            rdoJapanese.Checked += rdoLanguage_Check;

                            // Shows the stored year count as button text;
                            // btnNumYearContextMenu_Click keeps it in step afterwards.
                            btnNumYear.Content = Properties.Settings.Default.num_year_scan.ToString();
                        });
                    }
                    ));

                pageLoadedThread.Start();
            }
        }

        private void rdoLanguage_Check(object sender, RoutedEventArgs e)
        {
            RadioButton rdoLanguage = (RadioButton)sender;
            // The button's Uid must be a numeric string holding the same index the Loaded switch
            // reads, e.g. "1" for French; text that is not a number makes Convert throw.
            Properties.Settings.Default.language = Convert.ToInt32(rdoLanguage.Uid);
            Properties.Settings.Default.Save();

            // Points the shared language dictionary at a relative XAML file, which switches
            // DynamicResource strings such as the "settings" title.
            switch (Properties.Settings.Default.language)
            {
                case 0:
                    App.currentLanguage.Source = new Uri(@"..\Languages\English.xaml", UriKind.Relative);
                    break;
                case 1:
                    App.currentLanguage.Source = new Uri(@"..\Languages\French.xaml", UriKind.Relative);
                    break;
                case 4:
                    App.currentLanguage.Source = new Uri(@"..\Languages\Japanese.xaml", UriKind.Relative);
                    break;
            }

            // Records that the language was changed during this session.
            App.isLanguageChanged = true;
        }

        private void HandledBackToHomeSignal(object sender, RoutedEventArgs e)
        {
            grdSettingsPage.Visibility = Visibility.Collapsed;
        }

        private void rdoScan_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdoScan = (RadioButton)sender;
            // Uid carries the last_time index, so it must match the numbering used by the Loaded
            // switch.
            Properties.Settings.Default.last_time = Convert.ToInt32(rdoScan.Uid);
            Properties.Settings.Default.Save();
        }

        private void btnNumYear_Click(object sender, RoutedEventArgs e)
        {
            btnNumYear.ContextMenu.IsOpen = true;
        }

        private void btnNumYearContextMenu_Click(object sender, RoutedEventArgs e)
        {
            Button btnNumYearContextMenu = (Button)sender;
            // The clicked menu button's Content is parsed as the year count, so each item's
            // content must be plain digits.
            Properties.Settings.Default.num_year_scan = Convert.ToInt32(btnNumYearContextMenu.Content);
            Properties.Settings.Default.Save();

            btnNumYear.Content = Properties.Settings.Default.num_year_scan.ToString();
            btnNumYear.ContextMenu.IsOpen = false;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link with the shell's default handler and marks the event handled, so the
            // hyperlink does not also try to navigate inside WPF.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void hplCheckForUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (checkForUpdateThread == null || checkForUpdateThread.ThreadState != System.Threading.ThreadState.Running)
            {
                checkForUpdateThread = new Thread(new ThreadStart(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Hides the link and any earlier result, then shows the waiting panel
                        // before the download starts.
                        tblCheckForUpdate.Visibility = Visibility.Collapsed;
                        stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Visible;
                        tblLatestVersion.Visibility = Visibility.Collapsed;
                        stpDownload.Visibility = Visibility.Collapsed;
                    });

                    string newVersion;
                    try
                    {
                        // The document's root must be a CurrentVersion element, and its text is
                        // the published version.
                        newVersion = XDocument.Load(App.versionLinkApp).Element("CurrentVersion").Value;
                    }
                    catch (Exception ex) when (ex is IOException || ex is WebException)
                    {
                        // On a network or I/O failure the link comes back and the waiting panel
                        // goes away, so the user can try again.
                        this.Dispatcher.Invoke(() =>
                        {
                            tblCheckForUpdate.Visibility = Visibility.Visible;
                            stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                        });
                        return;
                    }

                    // Pauses for one second after the download, so the waiting panel stays up at
                    // least that long before the result appears.
                    Thread.Sleep(1000);

                    // Only a comparison result of exactly 1 shows the download panel; 0, -1 or any
                    // other value shows the up-to-date text.
                    if (newVersion.CompareTo(App.currentVersion) == 1)
                        this.Dispatcher.Invoke(() =>
                        {
                            tblCheckForUpdate.Visibility = Visibility.Collapsed;
                            stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                            tblLatestVersion.Visibility = Visibility.Collapsed;
                            stpDownload.Visibility = Visibility.Visible;
                        });
                    else
                        this.Dispatcher.Invoke(() =>
                        {
                            tblCheckForUpdate.Visibility = Visibility.Collapsed;
                            stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                            tblLatestVersion.Visibility = Visibility.Visible;
                            stpDownload.Visibility = Visibility.Collapsed;
                        });
                }));

                checkForUpdateThread.Start();
            }
        }

        private void purchaseNow_Click(object sender, RoutedEventArgs e)
        {
            // Opens the purchase address with the shell's default handler.
            Process.Start(new ProcessStartInfo(App.purchaseLinkApp));
            e.Handled = true;
        }

        private void hplRegister_Click(object sender, RoutedEventArgs e)
        {
            // Shows the embedded register control and puts the cursor in its email box.
            registerUC.grdRegister.Visibility = Visibility.Visible;
            registerUC.txbYourEmail.Focus();
        }

        private void HandleRegisterSignal(object sender, RoutedEventArgs e)
        {
            // The routed event's Source is expected to be the register control that raised it, so
            // the cast fails for any other sender.
            RegisterUC registerUC = (RegisterUC)e.Source;

            // Success makes the same changes as an activated copy does at load time; on failure
            // the page stays as it was.
            if (registerUC.IsRegisterSuccessfully)
            {
                tblRegisteredTo.Text = App.yourEmail;
                stpPurchaseNow.Visibility = Visibility.Collapsed;
            }
        }
    }
}
