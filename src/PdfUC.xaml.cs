namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PdfUC.xaml
    /// </summary>
    public partial class PdfUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfUC"/> class.
        /// </summary>
        public PdfUC()
        {
            this.InitializeComponent();
        }
    }
}
