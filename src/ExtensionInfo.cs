/*
 * Asks the Windows shell for an extension's type name and small icon, copies the icon into a
 * frozen WPF bitmap and frees the native handle. All of this happens in the constructor, so every
 * property is fixed once the object exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UndoIt
{
    /// <summary>
    /// A file extension with Windows' name and small icon for its type.
    /// </summary>
    public class ExtensionInfo
    {
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_TYPENAME = 0x400;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        /// <summary>
        /// Field order, types and fixed lengths must match the native structure, because the
        /// marshaler copies it field by field in both directions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public ExtensionInfo(string extension)
        {
            SystemName = extension ?? string.Empty;
            SHFILEINFO info = new SHFILEINFO();
            // With the use-file-attributes flag the shell judges only the name and the normal
            // attribute, so no such file needs to exist; the return value is not checked.
            SHGetFileInfo(SystemName, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), SHGFI_USEFILEATTRIBUTES | SHGFI_TYPENAME | SHGFI_ICON | SHGFI_SMALLICON);
            FriendlyName = info.szTypeName;
            // When no icon handle comes back, Image stays null.
            if (info.hIcon != IntPtr.Zero)
            {
                Image = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                Image.Freeze();
                // The handle is released only after the bitmap has copied its pixels; freezing
                // lets the image be used from other threads.
                DestroyIcon(info.hIcon);
            }
        }

        /// <summary>
        /// The extension, such as ".docx"; empty when there is none.
        /// </summary>
        public string SystemName { get; }

        /// <summary>
        /// Windows' name for the type, such as "Microsoft Word Document".
        /// </summary>
        public string FriendlyName { get; }

        public ImageSource Image { get; }
    }
}
