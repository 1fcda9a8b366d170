namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MenuUC.xaml
    /// </summary>
    public partial class MenuUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuUC"/> class.
        /// </summary>
        public MenuUC()
        {
            this.InitializeComponent();
        }
    }
}
