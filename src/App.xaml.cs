/*
 * Loads the user's chosen language dictionary at startup, merges it into the application
 * resources, then creates and shows the main window. Its static fields hold state shared across
 * the program, such as the activation flag and e-mail set on registration, the deleted-file lists
 * and the scan counters.
 */
using KFS.FileSystems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

namespace UndoIt
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static MainWindow mainWindow;
        public static string currentVersion = "1.0.0";
        public static bool isActivation = false;
        public static string yourEmail = string.Empty;
        public static string purchaseLinkApp = "https://www.microsoft.com/store";
        /// <summary>
        /// Resolved against the program's base directory, so it does not depend on the current
        /// working directory.
        /// </summary>
        public static string versionLinkApp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CurrentVersion.xml");
        public static ResourceDictionary currentLanguage = new ResourceDictionary();
        public static bool isLanguageChanged = false;
        public static ObservableCollection<Undelete> undeleteList = new ObservableCollection<Undelete>();
        public static List<INodeMetadata> iNodeMetadataList = new List<INodeMetadata>();
        public static ulong totalFiles;
        /// <summary>
        /// The scanner increments this once per record, whether or not the record is a deleted
        /// file.
        /// </summary>
        public static ulong totalFilesScanned;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Only 1 and 4 pick their own dictionary; every other value, including 0, loads
            // English.
            switch (UndoIt.Properties.Settings.Default.language)
            {
                case 1:
                    currentLanguage.Source = new Uri(@"..\Languages\French.xaml", UriKind.Relative);
                    break;
                case 4:
                    currentLanguage.Source = new Uri(@"..\Languages\Japanese.xaml", UriKind.Relative);
                    break;
                default:
                    currentLanguage.Source = new Uri(@"..\Languages\English.xaml", UriKind.Relative);
                    break;
            }
            Resources.MergedDictionaries.Add(currentLanguage);

            mainWindow = new MainWindow();
            mainWindow.Show();
        }
    }
}
