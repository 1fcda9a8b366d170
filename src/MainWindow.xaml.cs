/*
 * Creates each page on its first opening and adds it to the main grid over the home content. On
 * later openings the same instance is just made visible again, so its state survives between
 * visits.
 */
using System.Windows;
using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the home page, with the other pages laid over it.
    /// Each page hides its own grid to go back home.
    /// </summary>
    public partial class MainWindow : Window
    {
        private ScanByTypePageUC scanByTypePageUC;
        private SettingsPageUC settingsPageUC;
        private AboutAppUC aboutAppUC;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void hardDiskSpaceOnWindowsUC_Tap(object sender, RoutedEventArgs e)
        {
            if (scanByTypePageUC == null)
            {
                AddPage(scanByTypePageUC = new ScanByTypePageUC());
            }
            // This runs on every tap, including the first, because a page may have hidden its own
            // grid since it was last shown.
            scanByTypePageUC.grdScanByTypePage.Visibility = Visibility.Visible;
        }

        public void OpenSettingsPage()
        {
            if (settingsPageUC == null)
            {
                AddPage(settingsPageUC = new SettingsPageUC());
            }
            settingsPageUC.grdSettingsPage.Visibility = Visibility.Visible;
        }

        public void OpenAboutApp()
        {
            if (aboutAppUC == null)
            {
                AddPage(aboutAppUC = new AboutAppUC());
            }
            aboutAppUC.grdAboutApp.Visibility = Visibility.Visible;
        }

        private void AddPage(UserControl page)
        {
            // Spanning both rows makes the page cover the whole window; as the last child added,
            // it is drawn above earlier ones.
            Grid.SetRowSpan(page, 2);
            grdMain.Children.Add(page);
        }
    }
}
