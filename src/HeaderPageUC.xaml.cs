/*
 * Title bar for the main window. The menu button raises a bubbling Tap routed event. The other
 * buttons and a left-drag on the header act directly on App.mainWindow to move, minimize, toggle
 * maximize or close it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UndoIt
{
    /// <summary>
    /// Lógica de interacción para HeaderPageUC.xaml
    /// </summary>
    public partial class HeaderPageUC : UserControl
    {
        /// <summary>
        /// Shares the name Tap with other controls' events but is owned by HeaderPageUC, so
        /// handlers must attach through this field.
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent(
            name: "Tap",
            routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(RoutedEventHandler),
            ownerType: typeof(HeaderPageUC)
        );
        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }
        public HeaderPageUC()
        {
            InitializeComponent();
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        /// <summary>
        /// DragMove needs the left button held down, which this MouseLeftButtonDown handler
        /// ensures.
        /// </summary>
        private void grdHeaderPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            App.mainWindow.DragMove();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            App.mainWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Any state other than Normal, such as Maximized or Minimized, goes back to Normal.
        /// </summary>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (App.mainWindow.WindowState == System.Windows.WindowState.Normal)
            {
                App.mainWindow.WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                App.mainWindow.WindowState = System.Windows.WindowState.Normal;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            App.mainWindow.Close();
        }
    }
}
