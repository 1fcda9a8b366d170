/*
 * Shows a registration prompt overlay. Cancel only collapses the grid. Register sets
 * IsRequireRegister, collapses the grid and raises the bubbling Tap routed event, so a parent can
 * react and read the flag.
 */
using System.Windows;
using System.Windows.Controls;

using System.Diagnostics;


namespace UndoIt
{
    /// <summary>
    /// Interaction logic for RequireRegisterUC.xaml
    /// </summary>
    public partial class RequireRegisterUC : UserControl
    {
        #region "IsRequireRegister(Task)"

        public bool IsRequireRegister { get; set; }

        #endregion


        #region "HandledRegisterSignal(Event)"

        /// <summary>
        /// The event is registered once per type, and Bubble routing lets any ancestor element
        /// handle Tap without a direct reference to this control.
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent(
            "Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RequireRegisterUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        #endregion


        public RequireRegisterUC()
        {
            InitializeComponent();
        }


        #region "Event Handle"

        private void purchaseNow_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(App.purchaseLinkApp));
            // Marking the click handled keeps it from bubbling on to ancestor click handlers after
            // the purchase link is opened.
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel raises no Tap and leaves IsRequireRegister as it was.
            grdRequireRegister.Visibility = Visibility.Collapsed;
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the event is raised so that Tap handlers already see true,
            // and nothing in this control sets it back to false.
            IsRequireRegister = true;
            grdRequireRegister.Visibility = Visibility.Collapsed;
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        #endregion
    }
}
