using System;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// A wizard page that Switcher can prepare and re-translate.
    /// </summary>
    public interface ISwitchable
    {
        void UtilizeState(Object state);

        void ChangeLanguage(string strLanguage);

        ChangeLangArea ControlChangeLangArea { get; }

        NavigateArea ControlNavigateArea { get; }
    }
}
