using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Lógica de interacción para FolderUC.xaml
    /// </summary>
    public partial class FolderUC : UserControl
    {
        public FolderUC()
        {
            // No behaviour of its own; InitializeComponent loads everything from the XAML.
            InitializeComponent();
        }
    }
}
