/*
 * Shows a license as rich text that can be reloaded in another language, and opens links from the
 * page in external programs. UtilizeState gives the language area a reference to this page and
 * selects the current UI language in its combo box, while ChangeLanguage swaps the license text.
 */
namespace Setup.Bootstrapper
{
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    public partial class InstallLicensePage : UserControl, ISwitchable
    {
        public InstallLicensePage()
        {
            this.InitializeComponent();
        }
        public ChangeLangArea ControlChangeLangArea
        {
            get { return this.ChangeLangArea; }
        }

        public NavigateArea ControlNavigateArea
        {
            get { return this.NavigateArea; }
        }

        public void UtilizeState(Object state)
        {
            this.ChangeLangArea.ParentPageWiew = this;
            Switcher.SelectByTag(this.ChangeLangArea.cbLanguage, Switcher.UserUiLanguage);
        }

        public void ChangeLanguage(string strLanguage)
        {
            try
            {
                // Clearing first means a file that cannot be opened or parsed leaves the box
                // empty, because the exception is swallowed below.
                this.rtfLicense.Document.Blocks.Clear();
                using (FileStream licenseStream = new FileStream(Switcher.GetLicenceFile(strLanguage), FileMode.Open))
                {
                    // After the clear, the selection spans the empty document, so the loaded RTF
                    // becomes its whole content.
                    this.rtfLicense.Selection.Load(licenseStream, DataFormats.Rtf);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void HyperlinkLocalPath_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // LocalPath passes a file system path instead of the URI, for links that point to
            // local files.
            Process.Start(new ProcessStartInfo(e.Uri.LocalPath));
            e.Handled = true;
        }
    }
}
