/*
 * Code-behind for a wizard page that gives callers its language and navigation areas through
 * ISwitchable; UtilizeState ignores its argument and prepares the language area.
 */
namespace Setup.Bootstrapper
{
    using System;
    using System.Windows.Controls;

    public partial class InstallFatalErrorPage : UserControl, ISwitchable
    {
        public InstallFatalErrorPage()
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
            // ParentPageWiew is set before Switcher.SelectByTag receives cbLanguage and
            // Switcher.UserUiLanguage.
            Switcher.SelectByTag(this.ChangeLangArea.cbLanguage, Switcher.UserUiLanguage);
        }

        public void ChangeLanguage(string strLanguage)
        {
        }
    }
}
