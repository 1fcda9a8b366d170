/*
 * Checks the typed e-mail and licence key and asks the licence server to register them. On success
 * it records activation in the shared application state, hides the form and raises a bubbling Tap
 * event so containing elements can react.
 */
using System.Windows;
using System.Windows.Controls;


namespace UndoIt
{
    /// <summary>
    /// Interaction logic for RegisterUC.xaml
    /// </summary>
    public partial class RegisterUC : UserControl
    {
        #region "IsRegisterSuccessfully(Task)"

        /// <summary>
        /// Set to true only after the server accepts; nothing here sets it back.
        /// </summary>
        public bool IsRegisterSuccessfully { get; set; }

        #endregion


        #region "HandledRegisterSignal(Event)"

        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent(
            "Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RegisterUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        #endregion


        public RegisterUC()
        {
            InitializeComponent();
        }


        #region "Event Handle"

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            string email = txbYourEmail.Text.Trim();
            string licenseKey = txbLicenseKey.Text.Trim();
            // The error text is shown up front and hidden again only on success, so each early
            // return leaves its message visible.
            tblError.Visibility = Visibility.Visible;
            // Both values are trimmed first, so input of spaces alone counts as empty and never
            // reaches the server.
            if (email.Length == 0 || licenseKey.Length == 0)
            {
                tblError.Text = "Please enter your e-mail and your licence key.";
                return;
            }
            if (!LicenseServer.Register(email, licenseKey))
            {
                tblError.Text = "The licence server did not accept this e-mail and key.";
                return;
            }
            App.isActivation = true;
            App.yourEmail = email;
            IsRegisterSuccessfully = true;
            tblError.Visibility = Visibility.Collapsed;
            grdRegister.Visibility = Visibility.Collapsed;
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            grdRegister.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
