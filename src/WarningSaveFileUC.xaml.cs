/*
 * Shows a save-file confirmation overlay. No only collapses the grid. Yes sets IsYesSaveFile,
 * collapses the grid and raises the bubbling Tap routed event, so a parent can act on the answer.
 */
using System.Windows;
using System.Windows.Controls;


namespace UndoIt
{
    /// <summary>
    /// Interaction logic for WarningSaveFileUC.xaml
    /// </summary>
    public partial class WarningSaveFileUC : UserControl
    {
        #region "IsYesSaveFile(Task)"

        public bool IsYesSaveFile { get; set; }

        #endregion


        #region "HandledYesSaveFileSignal(Event)"

        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent(
            "Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WarningSaveFileUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        #endregion


        public WarningSaveFileUC()
        {
            InitializeComponent();
        }


        #region "Event Handle"

        private void btnNoSaveFile_Click(object sender, RoutedEventArgs e)
        {
            // Declining raises no event and leaves IsYesSaveFile unchanged, so listeners hear only
            // about a confirmed save.
            grdWarningSaveFileUC.Visibility = Visibility.Collapsed;
        }

        private void btnYesSaveFile_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before RaiseEvent so that Tap handlers read true, and it stays true
            // on later displays because nothing here clears it.
            IsYesSaveFile = true;
            grdWarningSaveFileUC.Visibility = Visibility.Collapsed;
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        #endregion
    }
}
