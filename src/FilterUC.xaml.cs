namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FilterUC.xaml
    /// </summary>
    public partial class FilterUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterUC"/> class.
        /// </summary>
        public FilterUC()
        {
            this.InitializeComponent();
        }
    }
}
