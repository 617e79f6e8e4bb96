/*
 * Code-behind for a wizard page that exposes its language and navigation areas through ISwitchable
 * and opens hyperlink targets with Process.Start, either as absolute URIs or as local file paths.
 */
namespace Setup.Bootstrapper
{
    using System;
    using System.Diagnostics;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    public partial class InstallExitPageEn : UserControl, ISwitchable
    {
        public InstallExitPageEn()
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
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Handled is set only once Process.Start returns; any exception it throws is
                // caught and dropped, leaving the event unhandled.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch { }
        }

        private void HyperlinkLocalPath_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.LocalPath));
                e.Handled = true;
            }
            catch { }
        }
    }
}
