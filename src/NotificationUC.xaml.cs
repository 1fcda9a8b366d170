/*
 * The close button collapses the inner grid rather than removing the control, so showing the
 * notification again only needs that grid made visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Interaction logic for NotificationUC.xaml
    /// </summary>
    public partial class NotificationUC : UserControl
    {
        public NotificationUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdNotification.Visibility = Visibility.Collapsed;
        }
    }
}
