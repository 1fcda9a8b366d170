namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MoreUC.xaml
    /// </summary>
    public partial class MoreUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoreUC"/> class.
        /// </summary>
        public MoreUC()
        {
            this.InitializeComponent();
        }
    }
}
