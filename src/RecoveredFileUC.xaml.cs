namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RecoveredFileUC.xaml
    /// </summary>
    public partial class RecoveredFileUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoveredFileUC"/> class.
        /// </summary>
        public RecoveredFileUC()
        {
            this.InitializeComponent();
        }
    }
}
