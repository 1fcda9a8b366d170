namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NotesUC.xaml
    /// </summary>
    public partial class NotesUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotesUC"/> class.
        /// </summary>
        public NotesUC()
        {
            this.InitializeComponent();
        }

        private void mniSettings_Click(object sender, RoutedEventArgs e)
        {
            App.mainWindow.OpenSettingsPage();
        }

        private void mniAbout_Click(object sender, RoutedEventArgs e)
        {
            App.mainWindow.OpenAboutApp();
        }
    }
}
