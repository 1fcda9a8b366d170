namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WordUC.xaml
    /// </summary>
    public partial class WordUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordUC"/> class.
        /// </summary>
        public WordUC()
        {
            this.InitializeComponent();
        }
    }
}
