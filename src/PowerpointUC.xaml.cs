namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PowerpointUC.xaml
    /// </summary>
    public partial class PowerpointUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerpointUC"/> class.
        /// </summary>
        public PowerpointUC()
        {
            this.InitializeComponent();
        }
    }
}
