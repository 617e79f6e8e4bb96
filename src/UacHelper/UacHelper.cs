/*
 * Supplies the UAC shield image for WPF and reports whether UAC is switched on. When the OS major
 * version is 6 or higher the shield comes from the shell stock icon, otherwise from
 * SystemIcons.Shield. The image is cached in a static field after the first successful load
 * through ShieldBitmapSource.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Drawing;            //Need to add library System.Drawing
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;

namespace UacHelper
{
    class UacHelper
    {
        /// <summary>
        /// Shared cache; it stays null after a failed load, so the next access to
        /// ShieldBitmapSource tries again.
        /// </summary>
        private static BitmapSource shieldSource;

        [Flags]
        public enum SHGSI : uint
        {
            SHGSI_ICONLOCATION = 0,
            SHGSI_ICON = 0x000000100,
            SHGSI_SYSICONINDEX = 0x000004000,
            SHGSI_LINKOVERLAY = 0x000008000,
            SHGSI_SELECTED = 0x000010000,
            SHGSI_LARGEICON = 0x000000000,
            SHGSI_SMALLICON = 0x000000001,
            SHGSI_SHELLICONSIZE = 0x000000004
        }

        [DllImport("Shell32.dll", SetLastError = false)]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, SHGSI uFlags, ref SHSTOCKICONINFO psii);

        public enum SHSTOCKICONID : uint
        {
            SIID_SHIELD = 77
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHSTOCKICONINFO
        {
            /// <summary>
            /// Must hold the struct's marshalled size before the call, which GetUacShieldBitmap
            /// sets.
            /// </summary>
            public uint cbSize;
            public IntPtr hIcon;
            public int iSysIconIndex;
            public int iIcon;
            /// <summary>
            /// Fixed 260-character inline buffer that matches the native structure's layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }
        [DllImport("user32.dll", SetLastError = false)]
        public static extern IntPtr DestroyIcon(IntPtr hIcon);

        private static BitmapSource GetUacShieldBitmap()
        {
            try {
                if (Environment.OSVersion.Version.Major >= 6) {
                    SHSTOCKICONINFO ssii = new SHSTOCKICONINFO();
                    ssii.cbSize = (uint)Marshal.SizeOf(typeof(SHSTOCKICONINFO));
                    // A failing HRESULT becomes an exception, which the catch below reports in a
                    // message box.
                    Marshal.ThrowExceptionForHR(
                        SHGetStockIconInfo(
                            SHSTOCKICONID.SIID_SHIELD,
                            SHGSI.SHGSI_ICON | SHGSI.SHGSI_SMALLICON,
                            ref ssii)
                        );

                    shieldSource = Imaging.CreateBitmapSourceFromHIcon(
                        ssii.hIcon,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());

                    // Releases the native icon handle once the BitmapSource has been created from
                    // it.
                    DestroyIcon(ssii.hIcon);
                } else {
                    shieldSource = Imaging.CreateBitmapSourceFromHIcon(
                        SystemIcons.Shield.Handle,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }
            }
            catch (Exception ex) {
                // After an error the method returns whatever shieldSource already holds, which may
                // be null.
                MessageBox.Show("GetUacShieldBitmap - Exception >> " + ex.ToString());
            }
            return shieldSource;
        }

        public static bool IsUacEnabled()
        {
            try {
                // GetValue returns the default 0 when the value is missing and null when the key
                // is missing. A value that is not an integer makes the cast throw, which is shown
                // and leads to false. For example, EnableLUA = 1 gives true and 0 gives false.
                object res = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", "EnableLUA", 0);
                return (res != null) && (0 != (int)res);
            }
            catch(Exception ex) {
                MessageBox.Show("IsUacEnabled - Exception >> " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Značka obrázku 'UAC Shield'.
        /// </summary>
        public static BitmapSource ShieldBitmapSource
        {
            get
            {
                // The first access loads the image; GetUacShieldBitmap also writes the field
                // itself.
                if (shieldSource == null)
                    shieldSource = GetUacShieldBitmap();

                return shieldSource;
            }
        }
    }
}
