/*
 * Hosts a NotesUC in grdAppNotes and opens its grdNotes context menu on left click, first swapping
 * in a new NotesUC while App.isLanguageChanged is set.
 */
namespace UndoIt
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for AppNotesUC.xaml
    /// </summary>
    public partial class AppNotesUC : UserControl
    {
        private NotesUC notesUC;

        public AppNotesUC()
        {
            this.InitializeComponent();

            notesUC = new NotesUC();
            grdAppNotes.Children.Add(notesUC);
        }

        private void grdAppNotes_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flag is not cleared here, so every click rebuilds the control while it stays
            // set.
            if (App.isLanguageChanged)
            {
                grdAppNotes.Children.Remove(notesUC);
                notesUC = new NotesUC();
                grdAppNotes.Children.Add(notesUC);
            }

            // Requires grdNotes to have a ContextMenu; a null menu throws here.
            notesUC.grdNotes.ContextMenu.IsOpen = true;
        }
    }
}
