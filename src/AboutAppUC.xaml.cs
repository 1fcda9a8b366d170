/*
 * About panel that shows App.currentVersion and hides its grid when the close button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Lógica de interacción para AboutAppUC.xaml
    /// </summary>
    public partial class AboutAppUC : UserControl
    {
        public AboutAppUC()
        {
            InitializeComponent();
            runCurrentVersion.Text = App.currentVersion;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The panel is hidden, not removed, so it keeps its place in the layout.
            grdAboutApp.Visibility = Visibility.Hidden;
        }
    }
}
