namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AllIconUC.xaml
    /// </summary>
    public partial class AllIconUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllIconUC"/> class.
        /// </summary>
        public AllIconUC()
        {
            this.InitializeComponent();
        }
    }
}
