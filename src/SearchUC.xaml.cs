namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SearchUC.xaml
    /// </summary>
    public partial class SearchUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchUC"/> class.
        /// </summary>
        public SearchUC()
        {
            this.InitializeComponent();
        }
    }
}
