using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Interaction logic for FileRemoveUC.xaml
    /// </summary>
    public partial class FileRemoveUC : UserControl
    {
        public FileRemoveUC()
        {
            InitializeComponent();
        }
    }
}
