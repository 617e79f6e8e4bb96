/*
 * Drives page navigation for the installer window and its language resources, all through static
 * state. A PageName is turned into a newly built page, which is initialised through ISwitchable,
 * handed to the MainWindow stored in pageSwitcher and recorded as the current page. The Back and
 * Next button states then follow from the page's position in ActualSequenceOfPages, so callers
 * assign pageSwitcher and a sequence before switching. Language changes merge a translation
 * dictionary into the window and the current page, after which the main view model refreshes its
 * texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BraviRa = Setup.Bootstrapper.CadkonPlusBA;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Used to change the active userControl in the presentation window.
    /// </summary>
    public static class Switcher
    {
        #region Page enums
        // Enum for pages identification
        public enum PageName
        {
            NoPage,
            EmptyPage,
            EmptyPageFull,
            InstallStartPage,
            InstallWelcomePage,
            InstallLicensePage,
            InstallFeaturesPage,
            InstallLanguagesPage,
            InstallDirPage,
            InstallLibraryPage,            
            InstallVerifyReadyPage,
            InstallProgressPage,
            InstallAuthorizePage,
            InstallExitPage,
            InstallExitPatchPage,
            InstallMaintenanceWelcomePage,
            InstallMaintenanceTypePage,
            InstallYesNoPage,
            InstallFatalErrorPage
        };
        #endregion
        
        #region Switch logic
        /// <summary>
        /// Switch userControl dont use directly - only from enum
        /// </summary>
        /// <param name="newPage">new userControl</param> 
        private static void Switch(UserControl newPage)
        {
            // Navigate belongs to the MainWindow held in pageSwitcher, so that field must be set
            // before any switch.
            pageSwitcher.Navigate(newPage);
        }

        /// <summary>
        /// Switch userControl dont use directly - only from enum
        /// </summary>
        /// <param name="newPage">new userControl</param>
        /// <param name="state">parameter</param>
        private static void Switch(UserControl newPage, Object state)
        {
            // Variant that hands a state object to Navigate together with the page.
            pageSwitcher.Navigate(newPage, state);
        }
        #endregion
        
        #region Page definitions
        /// <summary>
        /// Holds the page instance last passed to Navigate and stays null until the first
        /// successful switch.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public static UserControl ActualPage { get; private set; }
                
        /// <summary>
        /// Starts at NoPage and changes only after a page was actually built and shown.
        /// </summary>
        private static PageName _actualPageName = PageName.NoPage;
        /// <summary>
        /// Assigning a name does not just store it: the setter runs the full Switch, which builds
        /// and shows a new page.
        /// </summary>
        public static PageName ActualPageName
        {
            get { return _actualPageName; }
            set { Switch(value); }
        }

        /// <summary>
        /// Switch userControl - only this method should use
        /// </summary>
        /// <param name="newPageName">new userControl page name</param>
        public static void Switch(PageName newPageName)
        {
            // Each call builds a new page object, even when a page with the same name is already
            // showing.
            UserControl newPage = null;
            switch (newPageName)
            {
                case PageName.EmptyPage:
                    newPage = new EmptyPage();
                    break;
                case PageName.EmptyPageFull:
                    newPage = new EmptyPageFull();
                    break;
                case PageName.InstallStartPage:
                    newPage = new InstallStartPage();
                    break;
                case PageName.InstallWelcomePage:
                    newPage = new InstallWelcomePage();
                    break;
                case PageName.InstallLicensePage:
                    newPage = new InstallLicensePage();
                    break;
                case PageName.InstallFeaturesPage:
                    newPage = new InstallFeaturesPage();
                    break;
                case PageName.InstallLanguagesPage:
                    newPage = new InstallLanguagesPage();
                    break;
                case PageName.InstallDirPage:
                    newPage = new InstallDirPage();
                    break;
                case PageName.InstallVerifyReadyPage:
                    newPage = new InstallVerifyReadyPage();
                    break;
                case PageName.InstallProgressPage:
                    newPage = new InstallProgressPage();
                    break;                
                case PageName.InstallExitPage:
                    // English and Polish builds share the En page and every other build gets the
                    // Cz variant; the same rule picks the patch exit and maintenance type pages
                    // below.
                    if (BraviRa.Model.IsLangEnCompile || BraviRa.Model.IsLangPlCompile) {
                        newPage = new InstallExitPageEn();
                    }
                    else {
                        newPage = new InstallExitPageCz();
                    }
                    break;
                case PageName.InstallExitPatchPage:
                    if (BraviRa.Model.IsLangEnCompile || BraviRa.Model.IsLangPlCompile) {
                        newPage = new InstallExitPatchPageEn();
                    }
                    else {
                        newPage = new InstallExitPatchPageCz();
                    }
                    break;
                case PageName.InstallMaintenanceWelcomePage:
                    newPage = new InstallMaintenanceWelcomePage();
                    break;
                case PageName.InstallMaintenanceTypePage:
                    if (BraviRa.Model.IsLangEnCompile || BraviRa.Model.IsLangPlCompile) {
                        newPage = new InstallMaintenanceTypePageEn();
                    }
                    else {
                        newPage = new InstallMaintenanceTypePageCz();
                    }
                    break;
                case PageName.InstallFatalErrorPage:
                    newPage = new InstallFatalErrorPage();
                    break;
            }

            // NoPage and any name without a case leave newPage null, so nothing is shown and the
            // current page, its name and the button states stay as they were.
            if (newPage != null)
            {
                // The page receives its state before navigation, so it has prepared itself by the
                // time it is shown.
                if (newPage is ISwitchable)
                {
                    (newPage as ISwitchable).UtilizeState(null);
                }
                Switch(newPage);
                ActualPage = newPage;
                // Writes the backing field directly, because going through ActualPageName would
                // call Switch again.
                _actualPageName = newPageName;
                // Button states are computed after the name is stored, from the new name and the
                // current ActualSequenceOfPages; assigning a sequence later does not update them
                // until the next switch.
                SetBackNextButtonEnable(newPageName);
            }
        }
        #endregion

        #region PageSequences
        /// <summary>
        /// Assigning one of these lists to ActualSequenceOfPages shares the list rather than
        /// copying it, so changing the list changes navigation for every later switch.
        /// </summary>
        public static List<PageName> SequenceInstall = new List<PageName> {
            PageName.InstallStartPage,
            PageName.InstallLicensePage,
            PageName.InstallFeaturesPage,            
            PageName.InstallDirPage,
            PageName.InstallVerifyReadyPage,
        };

        /// <summary>
        /// In a one-page sequence both Back and Next are disabled, because the only page has
        /// neither a predecessor nor a successor.
        /// </summary>
        public static List<PageName> SequenceUpgrade = new List<PageName> {
            PageName.InstallVerifyReadyPage,
        };
        
        public static List<PageName> SequenceModify = new List<PageName> {
            PageName.InstallMaintenanceTypePage,
            PageName.InstallFeaturesPage,
            PageName.InstallVerifyReadyPage,
        };

        public static List<PageName> SequenceRepair = new List<PageName> {
            PageName.InstallMaintenanceTypePage,
            PageName.InstallVerifyReadyPage,
        };

        public static List<PageName> SequenceUninstall = new List<PageName> {
            PageName.InstallMaintenanceTypePage,
            PageName.InstallVerifyReadyPage,
        };
        
        public static List<PageName> SequenceUninstallNoBack = new List<PageName> {
            PageName.InstallVerifyReadyPage,
        };

        public static List<PageName> SequenceMaintenance = new List<PageName> {
            PageName.InstallMaintenanceTypePage,
        };

        public static List<PageName> SequenceAfterInstall = new List<PageName> {
            PageName.InstallExitPage,
        };

        public static List<PageName> SequenceAfterInstallPatch = new List<PageName> {
            PageName.InstallExitPatchPage,
        };

        public static List<PageName> SequenceAfterModify = new List<PageName> {
            PageName.InstallExitPage,
        };
        
        public static List<PageName> SequenceAfterRepair = new List<PageName> {
            PageName.InstallExitPage,
        };
        
        public static List<PageName> SequenceAfterUninstall = new List<PageName> {
            PageName.InstallExitPage,
        };

        public static List<PageName> SequenceFatalError = new List<PageName> {
            PageName.InstallFatalErrorPage,
        };

        /// <summary>
        /// Null until a caller assigns it; while it is null every page gets NoPage for both Back
        /// and Next.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public static List<PageName> ActualSequenceOfPages { get; set; }
        #endregion
        
        #region AddOns with sequences
        /// <summary>
        /// Returns NoPage for a null or empty sequence.
        /// </summary>
        public static PageName GetFirstPageName() {
            if ((ActualSequenceOfPages != null) && (ActualSequenceOfPages.Count > 0)) {
                return ActualSequenceOfPages[0];
            }

            return PageName.NoPage;
        }

        /// <summary>
        /// IndexOf finds the first occurrence, and index 0 or -1 (page absent) both give NoPage.
        /// For example, InstallDirPage sits at index 3 in SequenceInstall, so Back is
        /// InstallFeaturesPage.
        /// </summary>
        public static PageName GetBackPageName(PageName actualPageName) {
            PageName backPageName = PageName.NoPage;

            if ((ActualSequenceOfPages != null)) {
                int index = ActualSequenceOfPages.IndexOf(actualPageName);
                if (index > 0) {
                    backPageName = ActualSequenceOfPages[index - 1];
                }
            }

            return backPageName;
        }

        /// <summary>
        /// The last page yields NoPage; in SequenceInstall, InstallVerifyReadyPage is at index 4 of
        /// count 5, so Next is NoPage. A page absent from a non-empty sequence gets index -1, which
        /// passes the check, so Next returns the first page; InstallProgressPage in SequenceInstall
        /// gives InstallStartPage.
        /// </summary>
        public static PageName GetNextPageName(PageName actualPageName) {
            PageName nextPageName = PageName.NoPage;

            if ((ActualSequenceOfPages != null)) {
                int index = ActualSequenceOfPages.IndexOf(actualPageName);
                if (index < (ActualSequenceOfPages.Count - 1)) {
                    nextPageName = ActualSequenceOfPages[index + 1];
                }
            }

            return nextPageName;
        }
        
        /// <summary>
        /// Each button is enabled exactly when the matching neighbour exists; on InstallStartPage
        /// in SequenceInstall, Back is off and Next is on.
        /// </summary>
        public static void SetBackNextButtonEnable(PageName actualPageName) {
            BraviRa.MainViewModel.IsButtonBackEnable = GetBackPageName(actualPageName) != PageName.NoPage;            
            BraviRa.MainViewModel.IsButtonNextEnable = GetNextPageName(actualPageName) != PageName.NoPage;
        }
        #endregion

        #region Multilanguage
        /// <summary>
        /// Written by ChangeLanguage after the dictionary source has loaded and before it is
        /// merged, so it keeps the new value if a later step throws.
        /// </summary>
        public static string UserUiLanguage { get; set; }
        /// <summary>
        /// The returned value comes from the compile-language flags: English builds return en-US,
        /// Polish builds pl-PL and all other builds cs-CZ.
        /// </summary>
        public static string GetSystemLanguage() {
            string systemLanguege = "";
            foreach (var language in InstallDefine.supportLangueges) {
                if (language.Equals(System.Globalization.CultureInfo.CurrentUICulture.Name)) {
                    systemLanguege = System.Globalization.CultureInfo.CurrentUICulture.Name;
                    break;
                }
            }

            if (string.IsNullOrEmpty(systemLanguege)) {
                systemLanguege = "en-US";
            }
            
            // check for override because we have bundle extension
            if (BraviRa.Model.IsLangEnCompile) {
                systemLanguege = "en-US";
            }
            else if (BraviRa.Model.IsLangPlCompile) {
                systemLanguege = "pl-PL";
            }
            else {
                systemLanguege = "cs-CZ";
            }
                        
            return systemLanguege;
        }

        /// <summary>
        /// Unknown codes load the English dictionary, but UserUiLanguage still records the code as
        /// passed. Dictionaries are added and never removed, so each call stacks one more; in WPF
        /// lookup the most recently merged dictionary takes precedence, so the latest language
        /// wins.
        /// </summary>
        public static void ChangeLanguage(string language, UserControl pageView) {
            try {                
                //Update all translation resources...
                ResourceDictionary resources = new ResourceDictionary();
                switch (language) {
                    case "en-US":
                        resources.Source = new Uri(@"pack://application:,,,/BraviRa;component/Resources\Lang.en-US.xaml", UriKind.Absolute);
                        break;
                    case "cs-CZ":
                        resources.Source = new Uri(@"pack://application:,,,/BraviRa;component/Resources\Lang.cs-CZ.xaml", UriKind.Absolute);
                        break;
                    case "pl-PL":
                        resources.Source = new Uri(@"pack://application:,,,/BraviRa;component/Resources\Lang.pl-PL.xaml", UriKind.Absolute);
                        break;
                    default:
                        resources.Source = new Uri(@"pack://application:,,,/BraviRa;component/Resources\Lang.en-US.xaml", UriKind.Absolute);
                        break;
                }

                UserUiLanguage = language;

                // The window, the page and the page's language and navigation areas each get the
                // dictionary, so lookups from any of them see the new strings.
                if (pageSwitcher != null) {
                    pageSwitcher.Resources.MergedDictionaries.Add(resources);
                }

                if (pageView != null) {
                    pageView.Resources.MergedDictionaries.Add(resources);
                    ISwitchable pageSwitch = pageView as ISwitchable;
                    if ((pageSwitch != null) && (pageSwitch.ControlChangeLangArea != null)) {
                        pageSwitch.ControlChangeLangArea.Resources.MergedDictionaries.Add(resources);
                    }
                    if ((pageSwitch != null) && (pageSwitch.ControlNavigateArea != null)) {
                        pageSwitch.ControlNavigateArea.Resources.MergedDictionaries.Add(resources);
                    }
                }

                // Runs after merging, so the view model rebuilds its texts while the new
                // dictionary is in place.
                BraviRa.MainViewModel.SetTextPropsByUserAction(BraviRa.MainViewModel.UserAction);
                BraviRa.MainViewModel.SetHyperlinksProps();
            }
            catch (ArgumentNullException ex) {
                BraviRa.Log(LogLevel.Error, "ArgumentNullException - ChangeLanguage >> " + ex.Message);
            }
            catch (UriFormatException ex) {
                BraviRa.Log(LogLevel.Error, "UriFormatException - ChangeLanguage >> " + ex.Message);
            }
            catch (Exception ex) {
                BraviRa.Log(LogLevel.Error, "Exception - ChangeLanguage >> " + ex.Message);
            }
        }

        /// <summary>
        /// Get subdirectory for concrete language
        /// </summary>
        /// <param name="language">tested language</param>
        /// <returns>return subdirectory for contingenting language</returns>
        public static string GetLangSubdir(string language) {
            // Unknown codes map to En, matching the dictionary fallback in ChangeLanguage.
            string subdir = "";
            switch (language) {
                case "en-US":
                    subdir = "En";
                    break;
                case "cs-CZ":
                    subdir = "Cs";
                    break;
                case "pl-PL":
                    subdir = "Pl";
                    break;
                default:
                    subdir = "En";
                    break;
            }
            return subdir;
        }
        #endregion

        /// <summary>
        /// Get lincense file for language
        /// </summary>
        /// <param name="language">tested language</param>
        /// <returns>return licence file for contingenting language</returns>
        public static string GetLicenceFile(string language) {
            // The folder is that of the executing assembly, taken from its CodeBase URI converted
            // to a local path. The file name comes from the FileName_LicenceAgreementRtf resource
            // found through pageSwitcher, so it follows the language dictionary merged last, and
            // pageSwitcher must be set.
            string rootDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string licenceFile = pageSwitcher.FindResource("FileName_LicenceAgreementRtf") as string;
            return Path.Combine(rootDir, licenceFile);
        }

        /// <summary>
        /// Get full pathname of file located in the BA root directory
        /// </summary>
        /// <param name="fileName">tested filename</param>
        /// <returns>full pathname of file located in the BA root directory</returns>
        public static string CombinePathAssembly(string fileName) {
            string rootDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string fullPathOfFile = Path.Combine(rootDir, fileName);
            return String.Format("file://{0}", fullPathOfFile);
        }

        /// <summary>
        /// Selects the first item with a desired tag
        /// </summary>
        /// <param name="comboBox">An instance of a ComboBox</param>
        /// <param name="tag">Desired tag to search for</param>

        public static void SelectByTag(this ComboBox comboBox, string tag) {
            // Extension method. The foreach casts every item to ComboBoxItem, so the box is
            // expected to hold ComboBoxItem objects with tags set. Equals compares the tag object
            // with the string, so only string tags with the same text match, and with no match the
            // selection stays unchanged.
            foreach (ComboBoxItem cbi in comboBox.Items) {
                if (cbi.Tag.Equals(tag)) {
                    comboBox.SelectedItem = cbi;
                    break;
                }
            }
        }

        /// <summary>
        /// Window through which all navigation and resource merging go; null until assigned.
        /// </summary>
        public static MainWindow pageSwitcher = null;
    }
}
