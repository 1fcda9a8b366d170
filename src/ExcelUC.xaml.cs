namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ExcelUC.xaml
    /// </summary>
    public partial class ExcelUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelUC"/> class.
        /// </summary>
        public ExcelUC()
        {
            this.InitializeComponent();
        }
    }
}
