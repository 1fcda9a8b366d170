namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RecoverFileUC.xaml
    /// </summary>
    public partial class RecoverFileUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoverFileUC"/> class.
        /// </summary>
        public RecoverFileUC()
        {
            this.InitializeComponent();
        }
    }
}
