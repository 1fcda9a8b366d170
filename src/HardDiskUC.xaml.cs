namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HardDiskUC.xaml
    /// </summary>
    public partial class HardDiskUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardDiskUC"/> class.
        /// </summary>
        public HardDiskUC()
        {
            this.InitializeComponent();
        }
    }
}
