using System.Windows.Controls;

namespace UndoIt
{
    /// <summary>
    /// Lógica de interacción para HardDiskSpaceUC.xaml
    /// </summary>
    public partial class HardDiskSpaceUC : UserControl
    {
        public HardDiskSpaceUC()
        {
            // No behaviour of its own; InitializeComponent loads everything from the XAML.
            InitializeComponent();
        }
    }
}
