/*
 * Backs the windows of a WiX Burn bootstrapper with bindable page texts, checkbox states,
 * visibility flags, hyperlink targets and relay commands, all raising MvvmLight PropertyChanged
 * notifications. Assigning UserAction reloads every page text from resources through
 * GetTextFromRes, which runs each string through the engine's FormatString. The navigation
 * commands rewrite Switcher's active page sequence and current page name. StartInstallCommand
 * copies the checkbox states into InstallationViewModel, saves them as request states and calls
 * CadkonPlusBA.Plan. The install directory, bundle flags and engine live in the shared
 * CadkonPlusBA.Model, and InstallationViewModel's install state picks the texts and pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace Setup.Bootstrapper
{
	public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
	{
		#region Init/Load

		//Fields
		private LaunchAction userAction = LaunchAction.Unknown;

		/// <summary>
		/// The DefaultValue attributes in this class are only metadata for designers and
		/// serializers and assign nothing. Each property starts at its type's default or at
		/// whatever the constructor or a field initializer sets.
		/// </summary>
		[DefaultValue(null)]
		public BootstrapperApplication Bootstrapper { get; private set; }

		[DefaultValue(0)]
		public IntPtr ViewWindowHandle { get; set; }

		[DefaultValue(null)]
		public InstallationViewModel InstallationViewModel { get; private set; }

		[DefaultValue(null)]
		public ProgressViewModel ProgressViewModel { get; private set; }


		/// <summary>
		/// The setter stores the action and at once reloads every page text for it. Bindings learn
		/// of the new texts through the text setters, each of which raises its own PropertyChanged.
		/// </summary>
		public LaunchAction UserAction
		{
			get
			{
				return userAction;
			}
			set
			{
				userAction = value;
				// Runs on every assignment, even when the value is unchanged. Assigning Unknown
				// therefore still recomputes the fatal error message from the current install
				// state.
				SetTextPropsByUserAction(value);
			}
		}
		/// <summary>
		/// Read by SetTextPropsByUserAction through CadkonPlusBA.MainViewModel. There, true wins
		/// over every install state and selects the cancel message for the fatal error page.
		/// </summary>
		[DefaultValue(false)]
		public bool Canceled { get; set; }
		/// <summary>
		/// Set to true by ExitExecute, under a lock on this instance, when the user tries to exit
		/// while the install state is Applying.
		/// </summary>
		[DefaultValue(false)]
		public bool Waiting { get; set; }

 		private bool isEnabled_CkBasic =true;
 		/// <summary>
 		/// Both initializers read the compile language flags once, when the instance is created.
 		/// For example, with IsLangEnCompile true, Arch and Mep both start disabled, and only their
 		/// public setters can change that later.
 		/// </summary>
 		private bool isEnabled_CkArch =!CadkonPlusBA.Model.IsLangEnCompile && !CadkonPlusBA.Model.IsLangPlCompile; //anglicka / polska verze - schovat subinstalaci Archi 
		private bool isEnabled_CkMep = !CadkonPlusBA.Model.IsLangEnCompile && !CadkonPlusBA.Model.IsLangPlCompile; //anglicka / polska verze - schovat subinstalaci Mepak

		/// <summary>
		/// Both start false and change only through the public setters of IsButtonBackEnable and
		/// IsButtonNextEnable.
		/// </summary>
		private bool isButtonBackEnable;
		private bool isButtonNextEnable;
		private bool enabledBtn_StartSetup = true;
		/// <summary>
		/// These visibility flags start true, but SetTextPropsByUserAction overwrites all five from
		/// the user action and the bundle flags. The initial values therefore last only until its
		/// first run.
		/// </summary>
		private bool isVisibleBtn_RunCadkon = true;
		private bool isVisibleTextMessage_InstallVerifyReadyPage = true;
		private bool isVisibleTextMessageHyp_InstallVerifyReadyPage = true;
		private bool isVisibleTextMessageHyp_InstallExitPage = true;
		private bool isVisibleBtn_RunAuthorize = true;
		private string comboLanguage;

#pragma warning disable 1591
		/// <summary>
		/// Both child view models receive this instance before Bootstrapper is assigned, so
		/// Bootstrapper is still null while they are being constructed.
		/// </summary>
		public MainViewModel(BootstrapperApplication bootstrapper)
#pragma warning restore 1591
		{
			InstallationViewModel = new InstallationViewModel(this);
			ProgressViewModel = new ProgressViewModel(this);

			this.Bootstrapper = bootstrapper;
		}

		/// <summary>
		/// Back and Next enablement raise PropertyChanged through a lambda, so renaming the
		/// property keeps the notified name in step with it.
		/// </summary>
		public bool IsButtonBackEnable
		{
			get
			{
				return isButtonBackEnable;
			}
			set
			{
				isButtonBackEnable = value;
				RaisePropertyChanged(() => IsButtonBackEnable);
			}
		}

		public bool IsButtonNextEnable
		{
			get
			{
				return isButtonNextEnable;
			}
			set
			{
				isButtonNextEnable = value;
				RaisePropertyChanged(() => IsButtonNextEnable);
			}
		}

		/// <summary>
		/// ComboLanguage raises no change notification, so a new value reaches bindings only when
		/// they read the property again.
		/// </summary>
		public string ComboLanguage
		{
			get
			{
				return comboLanguage;
			}
			set
			{
				comboLanguage = value;
			}
		}
		#endregion

		#region Texts

		private string textButton_StartAction;
		/// <summary>
		/// Every page text below has a private setter that raises PropertyChanged. Within this
		/// class, only SetTextPropsByUserAction assigns them, filling each from a resource key.
		/// </summary>
		public string TextButton_StartAction
		{
			get
			{
				return textButton_StartAction;
			}
			private set
			{
				textButton_StartAction = value;
				RaisePropertyChanged(() => TextButton_StartAction);
			}
		}
		private string textTitleMain;
		public string TextTitleMain
		{
			get
			{
				return textTitleMain;
			}
			private set
			{
				textTitleMain = value;
				// This setter names its property with a string instead of a lambda. Renaming
				// TextTitleMain therefore requires changing this string too, or bindings stop
				// receiving updates.
				RaisePropertyChanged("TextTitleMain");
			}
		}
		private string textTitle_InstallWelcomePage;
		public string TextTitle_InstallWelcomePage
		{
			get
			{
				return textTitle_InstallWelcomePage;
			}
			private set
			{
				textTitle_InstallWelcomePage = value;
				RaisePropertyChanged(() => TextTitle_InstallWelcomePage);
			}
		}
		private string textMessage_InstallWelcomePage;
		public string TextMessage_InstallWelcomePage
		{
			get
			{
				return textMessage_InstallWelcomePage;
			}
			private set
			{
				textMessage_InstallWelcomePage = value;
				RaisePropertyChanged(() => TextMessage_InstallWelcomePage);
			}
		}
		private string textTitle_InstallMaintenanceWelcomePage;
		public string TextTitle_InstallMaintenanceWelcomePage
		{
			get
			{
				return textTitle_InstallMaintenanceWelcomePage;
			}
			private set
			{
				textTitle_InstallMaintenanceWelcomePage = value;
				RaisePropertyChanged(() => TextTitle_InstallMaintenanceWelcomePage);
			}
		}
		private string textMessage_InstallMaintenanceWelcomePage;
		public string TextMessage_InstallMaintenanceWelcomePage
		{
			get
			{
				return textMessage_InstallMaintenanceWelcomePage;
			}
			private set
			{
				textMessage_InstallMaintenanceWelcomePage = value;
				RaisePropertyChanged(() => TextMessage_InstallMaintenanceWelcomePage);
			}
		}
		private string textTitle_InstallMaintenanceTypePage;
		public string TextTitle_InstallMaintenanceTypePage
		{
			get
			{
				return textTitle_InstallMaintenanceTypePage;
			}
			private set
			{
				textTitle_InstallMaintenanceTypePage = value;
				RaisePropertyChanged(() => TextTitle_InstallMaintenanceTypePage);
			}
		}
		private string textTitle_InstallLicensePage;
		public string TextTitle_InstallLicensePage
		{
			get
			{
				return textTitle_InstallLicensePage;
			}
			private set
			{
				textTitle_InstallLicensePage = value;
				RaisePropertyChanged(() => TextTitle_InstallLicensePage);
			}
		}
		private string textTitle_InstallDirPage;
		public string TextTitle_InstallDirPage
		{
			get
			{
				return textTitle_InstallDirPage;
			}
			private set
			{
				textTitle_InstallDirPage = value;
				RaisePropertyChanged(() => TextTitle_InstallDirPage);
			}
		}
		private string textMessage_InstallDirPage;
		public string TextMessage_InstallDirPage
		{
			get
			{
				return textMessage_InstallDirPage;
			}
			private set
			{
				textMessage_InstallDirPage = value;
				RaisePropertyChanged(() => TextMessage_InstallDirPage);
			}
		}
		private string textTitle_InstallFeaturesPage;
		public string TextTitle_InstallFeaturesPage
		{
			get
			{
				return textTitle_InstallFeaturesPage;
			}
			private set
			{
				textTitle_InstallFeaturesPage = value;
				RaisePropertyChanged(() => TextTitle_InstallFeaturesPage);
			}
		}
		private string textMessage_InstallFeaturesPage;
		public string TextMessage_InstallFeaturesPage
		{
			get
			{
				return textMessage_InstallFeaturesPage;
			}
			private set
			{
				textMessage_InstallFeaturesPage = value;
				RaisePropertyChanged(() => TextMessage_InstallFeaturesPage);
			}
		}
		private string textTitle_InstallLanguagesPage;
		public string TextTitle_InstallLanguagesPage
		{
			get
			{
				return textTitle_InstallLanguagesPage;
			}
			private set
			{
				textTitle_InstallLanguagesPage = value;
				RaisePropertyChanged(() => TextTitle_InstallLanguagesPage);
			}
		}
		private string textMessage_InstallLanguagesPage;
		public string TextMessage_InstallLanguagesPage
		{
			get
			{
				return textMessage_InstallLanguagesPage;
			}
			private set
			{
				textMessage_InstallLanguagesPage = value;
				RaisePropertyChanged(() => TextMessage_InstallLanguagesPage);
			}
		}
		private string textTitle_InstallVerifyReadyPage;
		public string TextTitle_InstallVerifyReadyPage
		{
			get
			{
				return textTitle_InstallVerifyReadyPage;
			}
			private set
			{
				textTitle_InstallVerifyReadyPage = value;
				RaisePropertyChanged(() => TextTitle_InstallVerifyReadyPage);
			}
		}
		private string textMessage_InstallVerifyReadyPage;
		public string TextMessage_InstallVerifyReadyPage
		{
			get
			{
				return textMessage_InstallVerifyReadyPage;
			}
			private set
			{
				textMessage_InstallVerifyReadyPage = value;
				RaisePropertyChanged(() => TextMessage_InstallVerifyReadyPage);
			}
		}
		private string textTitle_InstallProgressPage;
		public string TextTitle_InstallProgressPage
		{
			get
			{
				return textTitle_InstallProgressPage;
			}
			private set
			{
				textTitle_InstallProgressPage = value;
				RaisePropertyChanged(() => TextTitle_InstallProgressPage);
			}
		}
		private string textMessage_InstallProgressPage;
		public string TextMessage_InstallProgressPage
		{
			get
			{
				return textMessage_InstallProgressPage;
			}
			private set
			{
				textMessage_InstallProgressPage = value;
				RaisePropertyChanged(() => TextMessage_InstallProgressPage);
			}
		}
		private string textTitle_InstallFatalErrorPage;
		public string TextTitle_InstallFatalErrorPage
		{
			get
			{
				return textTitle_InstallFatalErrorPage;
			}
			private set
			{
				textTitle_InstallFatalErrorPage = value;
				RaisePropertyChanged(() => TextTitle_InstallFatalErrorPage);
			}
		}
		private string textMessage_InstallFatalErrorPage;
		public string TextMessage_InstallFatalErrorPage
		{
			get
			{
				return textMessage_InstallFatalErrorPage;
			}
			private set
			{
				textMessage_InstallFatalErrorPage = value;
				RaisePropertyChanged(() => TextMessage_InstallFatalErrorPage);
			}
		}
		private string textTitle_InstallExitPage;
		public string TextTitle_InstallExitPage
		{
			get
			{
				return textTitle_InstallExitPage;
			}
			private set
			{
				textTitle_InstallExitPage = value;
				RaisePropertyChanged(() => TextTitle_InstallExitPage);
			}
		}
		private string textMessage_InstallExitPage;
		public string TextMessage_InstallExitPage
		{
			get
			{
				return textMessage_InstallExitPage;
			}
			private set
			{
				textMessage_InstallExitPage = value;
				RaisePropertyChanged(() => TextMessage_InstallExitPage);
			}
		}
		private string textThanks_InstallExitPage;
		public string TextThanks_InstallExitPage
		{
			get
			{
				return textThanks_InstallExitPage;
			}
			private set
			{
				textThanks_InstallExitPage = value;
				RaisePropertyChanged(() => TextThanks_InstallExitPage);
			}
		}
		#endregion

		#region Действия в момент установки

		/// <summary>
		/// These enable flags are independent of the checked states. Changing one raises only its
		/// own notification and leaves IsValidCheckedFeature as it was.
		/// </summary>
		public bool IsEnabled_CkBasic
		{
			get
			{
				return isEnabled_CkBasic;
			}
			set
			{
				isEnabled_CkBasic = value;
				RaisePropertyChanged(() => IsEnabled_CkBasic);
			}
		}
		public bool IsEnabled_CkArch
		{
			get
			{
				return isEnabled_CkArch;
			}
			set
			{
				isEnabled_CkArch = value;
				RaisePropertyChanged(() => IsEnabled_CkArch);
			}
		}
 		public bool IsEnabled_CkMep
 		{
 			get
 			{
 				return isEnabled_CkMep;
 			}
 			set
 			{
 				isEnabled_CkMep = value;
 				RaisePropertyChanged(() => IsEnabled_CkMep);
 			}
 		}

		private bool isCheckedState_CkBasic;
		/// <summary>
		/// Each feature checkbox setter also raises IsValidCheckedFeature. That property is
		/// computed from the three checked states and has no setter that could notify on its own.
		/// </summary>
		public bool IsCheckedState_CkBasic
		{
			get
			{
				return isCheckedState_CkBasic;
			}
			set
			{
				isCheckedState_CkBasic = value;
				RaisePropertyChanged(() => IsCheckedState_CkBasic);
				RaisePropertyChanged(() => IsValidCheckedFeature);

			}
		}
		private bool isCheckedState_CkArch;
		public bool IsCheckedState_CkArch
		{
			get
			{
				return isCheckedState_CkArch;
			}
			set
			{
				isCheckedState_CkArch = value;
				RaisePropertyChanged(() => IsCheckedState_CkArch);
				RaisePropertyChanged(() => IsValidCheckedFeature);
			}
		}
		private bool isCheckedState_CkMep;
		public bool IsCheckedState_CkMep
		{
			get
			{
				return isCheckedState_CkMep;
			}
			set
			{
				isCheckedState_CkMep = value;
				RaisePropertyChanged(() => IsCheckedState_CkMep);
				RaisePropertyChanged(() => IsValidCheckedFeature);
			}
		}

		private bool isCheckedState_LangCz;
		/// <summary>
		/// The language setters likewise raise IsValidCheckedLanguage, which is computed from the
		/// three language flags.
		/// </summary>
		public bool IsCheckedState_LangCz
		{
			get
			{
			return isCheckedState_LangCz;
			}
			set
			{
			isCheckedState_LangCz = value;
			RaisePropertyChanged(() => IsCheckedState_LangCz);
			RaisePropertyChanged(() => IsValidCheckedLanguage);
            }
		}
        private bool isCheckedState_LangEn;
        public bool IsCheckedState_LangEn
		{
			get
			{
				return isCheckedState_LangEn;
			}
			set
			{
				isCheckedState_LangEn = value;
				RaisePropertyChanged(() => IsCheckedState_LangEn);
				RaisePropertyChanged(() => IsValidCheckedLanguage);
            }
            }
        private bool isCheckedState_LangPl;
        public bool IsCheckedState_LangPl
        {
            get
            {
                return isCheckedState_LangPl;
            }
            set
            {
                isCheckedState_LangPl = value;
                RaisePropertyChanged(() => IsCheckedState_LangPl);
                RaisePropertyChanged(() => IsValidCheckedLanguage);
            }
        }

        //ověření, zda uživatel zvolil nějakou součást
        public bool IsValidCheckedFeature
        {
            get
            {
                // True as soon as any one feature is checked. For example, Basic off, Arch off and
                // Mep on gives true, while all three off gives false.
                return IsCheckedState_CkBasic || IsCheckedState_CkArch || IsCheckedState_CkMep;
            }
        }
        //ověření, zda uživatel zvolil nějaký jazyk
        public bool IsValidCheckedLanguage
        {
            get
            {
                // Reads the backing fields instead of the properties, which gives the same values
                // because the getters return those fields unchanged. For example, only Pl checked
                // yields true.
                return isCheckedState_LangCz || isCheckedState_LangEn || isCheckedState_LangPl;
            }
        }

		/// <summary>
		/// Starts true and changes only through this public setter.
		/// </summary>
		public bool EnabledBtn_StartSetup
		{
			get
			{
				return enabledBtn_StartSetup;
			}
			set
			{
				enabledBtn_StartSetup = value;
				RaisePropertyChanged(() => EnabledBtn_StartSetup);
			}
		}
		public bool IsVisibleBtn_RunCadkon
		{
			get
			{
				return isVisibleBtn_RunCadkon;
			}
			set
			{
				isVisibleBtn_RunCadkon = value;
				RaisePropertyChanged(() => IsVisibleBtn_RunCadkon);
			}
		}
		public bool IsVisibleTextMessage_InstallVerifyReadyPage
		{
			get
			{
				return isVisibleTextMessage_InstallVerifyReadyPage;
			}
			set
			{
				isVisibleTextMessage_InstallVerifyReadyPage = value;
				RaisePropertyChanged(() => IsVisibleTextMessage_InstallVerifyReadyPage);
			}
		}
		public bool IsVisibleTextMessageHyp_InstallVerifyReadyPage
		{
			get
			{
				return isVisibleTextMessageHyp_InstallVerifyReadyPage;
			}
			set
			{
				isVisibleTextMessageHyp_InstallVerifyReadyPage = value;
				RaisePropertyChanged(() => IsVisibleTextMessageHyp_InstallVerifyReadyPage);
			}
		}
		public bool IsVisibleTextMessageHyp_InstallExitPage
		{
			get
			{
				return isVisibleTextMessageHyp_InstallExitPage;
			}
			set
			{
				isVisibleTextMessageHyp_InstallExitPage = value;
				RaisePropertyChanged(() => IsVisibleTextMessageHyp_InstallExitPage);
			}
		}
		public bool IsVisibleBtn_RunAuthorize
		{
			get
			{
				return isVisibleBtn_RunAuthorize;
			}
			set
			{
				isVisibleBtn_RunAuthorize = value;
				RaisePropertyChanged(() => IsVisibleBtn_RunAuthorize);
			}
		}
		#endregion

		#region Основная установка

		/// <summary>
		/// The getter expands the stored value through the engine's FormatString on every read, so
		/// a path holding bracketed Burn variables comes back resolved. The setter stores the value
		/// unexpanded in the shared model.
		/// </summary>
		public string InstallDirectory
		{
			get
			{
				return CadkonPlusBA.Model.Engine.FormatString(CadkonPlusBA.Model.InstallDirectory);
			}
			set
			{
				CadkonPlusBA.Model.InstallDirectory = value;
				// Raised after the model is updated, so a binding that re-reads gets the newly
				// formatted path.
				RaisePropertyChanged(() => InstallDirectory);
			}
		}
		#endregion

		#region Гиперссылки

		private string hyperlinkFile_InstallationGuide;
		/// <summary>
		/// Hyperlink targets have private setters and are filled only by SetHyperlinksProps, so
		/// they are null until it runs.
		/// </summary>
		public string HyperlinkFile_InstallationGuide
		{
			get
			{
				return hyperlinkFile_InstallationGuide;
			}
			private set
			{
				hyperlinkFile_InstallationGuide = value;
				RaisePropertyChanged(() => HyperlinkFile_InstallationGuide);
			}
		}
		private string hyperlinkFile_InstallationPatch;
		public string HyperlinkFile_InstallationPatch
		{
			get
			{
				return hyperlinkFile_InstallationPatch;
			}
			private set
			{
				hyperlinkFile_InstallationPatch = value;
				RaisePropertyChanged(() => HyperlinkFile_InstallationPatch);
			}
		}
		private string hyperlinkFile_SysRequirements;
		public string HyperlinkFile_SysRequirements
		{
			get
			{
				return hyperlinkFile_SysRequirements;
			}
			private set
			{
				hyperlinkFile_SysRequirements = value;
				RaisePropertyChanged(() => HyperlinkFile_SysRequirements);
			}
		}
		private string hyperlinkFile_LicenceAgreement;
		public string HyperlinkFile_LicenceAgreement
		{
			get
			{
				return hyperlinkFile_LicenceAgreement;
			}
			private set
			{
				hyperlinkFile_LicenceAgreement = value;
				RaisePropertyChanged(() => HyperlinkFile_LicenceAgreement);
			}
		}		
		private string hyperlinkCK_A1;
		public string HyperlinkCK_A1
		{
			get
			{
				return hyperlinkCK_A1;
			}
			private set
			{
				hyperlinkCK_A1 = value;
				RaisePropertyChanged(() => HyperlinkCK_A1);
			}
		}
		private string hyperlinkCK_A2;
		public string HyperlinkCK_A2
		{
			get
			{
				return hyperlinkCK_A2;
			}
			private set
			{
				hyperlinkCK_A2 = value;
				RaisePropertyChanged(() => HyperlinkCK_A2);
			}
		}

		private string hyperlinkCK_A3;
		public string HyperlinkCK_A3
		{
			get
			{
				return hyperlinkCK_A3;
			}
			private set
			{
				hyperlinkCK_A3 = value;
				RaisePropertyChanged(() => HyperlinkCK_A3);
			}
		}
		private string hyperlinkCK_B1;
		public string HyperlinkCK_B1
		{
			get
			{
				return hyperlinkCK_B1;
			}
			private set
			{
				hyperlinkCK_B1 = value;
				RaisePropertyChanged(() => HyperlinkCK_B1);
			}
		}
		private string hyperlinkCK_B2;
		public string HyperlinkCK_B2
		{
			get
			{
				return hyperlinkCK_B2;
			}
			private set
			{
				hyperlinkCK_B2 = value;
				RaisePropertyChanged(() => HyperlinkCK_B2);
			}
		}
		private string hyperlinkCK_B3;
		public string HyperlinkCK_B3
		{
			get
			{
				return hyperlinkCK_B3;
			}
			private set
			{
				hyperlinkCK_B3 = value;
				RaisePropertyChanged(() => HyperlinkCK_B3);
			}
		}
		private string hyperlinkCK_B4;
		public string HyperlinkCK_B4
		{
			get
			{
				return hyperlinkCK_B4;
			}
			private set
			{
				hyperlinkCK_B4 = value;
				RaisePropertyChanged(() => HyperlinkCK_B4);
			}
		}
		private string hyperlinkCK_C1;
		public string HyperlinkCK_C1
		{
			get
			{
				return hyperlinkCK_C1;
			}
			private set
			{
				hyperlinkCK_C1 = value;
				RaisePropertyChanged(() => HyperlinkCK_C1);
			}
		}
		private string hyperlinkCK_C2;
		public string HyperlinkCK_C2
		{
			get
			{
				return hyperlinkCK_C2;
			}
			private set
			{
				hyperlinkCK_C2 = value;
				RaisePropertyChanged(() => HyperlinkCK_C2);
			}
		}
		private string hyperlinkCK_A1_En;
		public string HyperlinkCK_A1_En
		{
			get
			{
				return hyperlinkCK_A1_En;
			}
			private set
			{
				hyperlinkCK_A1_En = value;
				RaisePropertyChanged(() => HyperlinkCK_A1_En);
			}
		}

		private string hyperlinkCK_A2_En;
		public string HyperlinkCK_A2_En
		{
			get
			{
				return hyperlinkCK_A2_En;
			}
			private set
			{
				hyperlinkCK_A2_En = value;
				RaisePropertyChanged(() => HyperlinkCK_A2_En);
			}
		}
		#endregion

		#region Обработчик событий


		#region Исполняемые функции для команд

		/// <summary>
		/// Acts on the current install state. ReadyToInstall just moves to the next page, and the
		/// listed detection and unsupported-system states divert to the fatal error sequence. Every
		/// other state leaves the wizard where it is.
		/// </summary>
		private void StartCkSetupExecute()
		{
			switch (InstallationViewModel.InstallState)
			{
				case InstallationViewModel.InstallationState.dsInst_ReadyToInstall:
					NextExecute();
					break;
				case InstallationViewModel.InstallationState.Failed_UnsupportedSystem:
				case InstallationViewModel.InstallationState.dsInst_DetectedPresent:
				case InstallationViewModel.InstallationState.dsInst_DetectOlderVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectNewerVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion:
				case InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion:
					// Assigning UserAction reruns SetTextPropsByUserAction, which picks the fatal
					// error message from the current InstallState. Unknown matches no case in its
					// action switch, so the action-specific texts keep their previous values.
					UserAction = LaunchAction.Unknown;
					// A new list is built so that later edits to the active sequence do not change
					// SequenceFatalError itself.
					Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
					Switcher.ActualPageName = Switcher.GetFirstPageName();
					break;
			}
		}
		private void BackExecute()
		{
			// Back and Next both compute the target from the current page name, so their result
			// depends on which sequence is active in Switcher at that moment.
			Switcher.ActualPageName = Switcher.GetBackPageName(Switcher.ActualPageName);
		}
		private void NextExecute()
		{
			Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
		}
		/// <summary>
		/// While the install state is Applying, exit only raises the Waiting flag and shows no
		/// dialog. In any other state the user is asked to confirm, and only Yes shuts the
		/// dispatcher down.
		/// </summary>
		private void ExitExecute()
		{
			if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Applying)
			{
				lock (this)
				{
					Waiting = true;
				}
			}
			else if (MessageBox.Show(CadkonPlusBA.View, GetTextFromRes("StrQuestionCancelInstallation"), CadkonPlusBA.MainViewModel.TextTitleMain, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				// InvokeShutdown stops the bootstrapper dispatcher's message loop. Answering No
				// leaves the wizard running.
				CadkonPlusBA.BootstrapperDispatcher.InvokeShutdown();
			}
		}
		private void EndExecute()
		{
			// Unlike ExitExecute, this shuts down without asking, whatever the install state.
			CadkonPlusBA.BootstrapperDispatcher.InvokeShutdown();
		}
		private void DirChangeExecute()
		{
			// Dispatcher.Invoke runs the dialog synchronously on the bootstrapper dispatcher's
			// thread, so this method returns only after the dialog closes.
			CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
			{
				System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
				dlg.RootFolder = Environment.SpecialFolder.MyComputer;
				// The dialog opens at the current install directory, already expanded by the
				// InstallDirectory getter.
				dlg.SelectedPath = InstallDirectory;
				dlg.Description = GetTextFromRes("StrMessageInstallDirDlg");
				System.Windows.Forms.DialogResult retval = dlg.ShowDialog();
				// Only OK writes back, and Cancel leaves the model's directory untouched. A new
				// choice goes through the InstallDirectory setter, which stores it and raises the
				// notification.
				if (retval == System.Windows.Forms.DialogResult.OK)
				{
					InstallDirectory = dlg.SelectedPath;
				}
			}));
		}
		#endregion

		#region Обработчик событий для Гипперсылок

		#region Установка текста
		/// <summary>
		/// The parameter shares the name of the UserAction property, so inside this method
		/// UserAction means the argument. The method first loads the shared texts, then chooses the
		/// fatal error message by state, then sets the action-specific texts and the visibility
		/// flags.
		/// </summary>
		public void SetTextPropsByUserAction(LaunchAction UserAction)
		{
			TextTitleMain = GetTextFromRes("StrTitleMainWindow");
			TextTitle_InstallLicensePage = GetTextFromRes("StrTitleInstallLicensePage");

			//действия при выборе homepage
			TextTitle_InstallWelcomePage = GetTextFromRes("StrTitleInstallWelcomePage");
			TextMessage_InstallWelcomePage = GetTextFromRes("StrMessageInstallWelcomePage");

			//действия при выборе Modify, Upgrade
			TextTitle_InstallMaintenanceWelcomePage = GetTextFromRes("StrTitleInstallMaintenanceWelcomePage");
			TextMessage_InstallMaintenanceWelcomePage = GetTextFromRes("StrMessageInstallMaintenanceWelcomePage");

			//действия при выборе Modify
			TextTitle_InstallMaintenanceTypePage = GetTextFromRes("StrTitleInstallMaintenanceTypePage");

			//Install Page - Исталация основной функциональности + solution
			TextTitle_InstallFeaturesPage = GetTextFromRes("StrTitleInstallFeaturesPage");
			TextMessage_InstallFeaturesPage = GetTextFromRes("StrMessageInstallFeaturesPage");

			//Install Page - выбор языка
			TextTitle_InstallLanguagesPage = GetTextFromRes("StrTitleInstallLanguagesPage");
			TextMessage_InstallLanguagesPage = GetTextFromRes("StrMessageInstallLanguagesPage");

			//Install Page - выбор пути установки
			TextTitle_InstallDirPage = GetTextFromRes("StrTitleInstallDirPage");
			TextMessage_InstallDirPage = GetTextFromRes("StrMessageInstallDirPage");

			TextTitle_InstallFatalErrorPage = GetTextFromRes("StrTitleInstallFatalErrorPage");

			// Branches are tried in order and the first match wins. A cancelled run therefore
			// always shows the cancel message, even when the install state would have matched a
			// later branch.
			if (CadkonPlusBA.MainViewModel.Canceled)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageCancelInstallFatalErrorPage");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Failed_RunningIcad)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageDetectedRunningIcadInstallFatalErrorPage");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Failed_UnsupportedSystem)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageUnsupportedSystemInstallFatalErrorPage");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_Uninstall)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsHotfixUninstall");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_NoDetectedBaseVersion)
			{
				// Within this state the text depends on the bundle kind. With BundleIsSpecHotfix
				// true the hotfix-specific message is used, otherwise the general
				// missing-base-version message.
				TextMessage_InstallFatalErrorPage = (CadkonPlusBA.Model.BundleIsSpecHotfix) ? GetTextFromRes("StrMessage_dsNoBaseVersionForHotfix") : GetTextFromRes("StrMessage_dsNoBaseVersion");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_DetectedPresent || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_DetectedActualBaseVersion || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_DetectedPresent || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_DetectActualHotfixVersion)
			{
				// Hotfix and install states that found the same version already present share one
				// message, as do the four newer-version states in the next branch.
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsActual");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_DetectedNewerBaseVersion || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsHotfix_DetectedNewerHotfixVersion || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_DetectNewerVersion || InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_DetectNewerHotfixVersion)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsNewerVersion");
			}
			else if (InstallationViewModel.InstallState == InstallationViewModel.InstallationState.dsInst_DetectOlderVersion)
			{
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessage_dsOlderVersion");
			}
			else
			{
				// Any state not named above, for example ReadyToInstall or Applying, gets the
				// generic fatal error message.
				TextMessage_InstallFatalErrorPage = GetTextFromRes("StrMessageInstallFatalErrorPage");
			}


			// Only Install, Modify, Repair and Uninstall are handled. Any other action, including
			// Unknown, leaves the button, ready, progress, exit and thanks texts at their previous
			// values.
			switch (UserAction)
			{
				case LaunchAction.Install:
					TextButton_StartAction = GetTextFromRes("StrBtnStartInstall");
					// BundleIsSpecHotfix is tested before BundleIsPatch, so a bundle flagged as
					// both gets the hotfix texts.
					if (CadkonPlusBA.Model.BundleIsSpecHotfix)
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleHotfixInstallVerifyReadyPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageHotfixInstallVerifyReadyPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleHotfixInstallExitPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageHotfixInstallExitPage");
					}
					else if (CadkonPlusBA.Model.BundleIsPatch)
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitlePatchInstallVerifyReadyPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessagePatchInstallVerifyReadyPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPatchPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPatchPage");
					}
					else
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleInstallVerifyReadyPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageInstallVerifyReadyPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
					}

					// The progress and thanks texts for Install are the same for hotfix, patch and
					// full bundles.
					TextTitle_InstallProgressPage = GetTextFromRes("StrTitleInstallProgressPage");
					TextMessage_InstallProgressPage = GetTextFromRes("StrMessageInstallProgressPage");

					TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
					break;

				case LaunchAction.Modify:
					TextButton_StartAction = GetTextFromRes("StrBtnStartModify");
					TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleModifyVerifyReadyPage");
					TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageModifyVerifyReadyPage");
					TextTitle_InstallProgressPage = GetTextFromRes("StrTitleModifyProgressPage");
					TextMessage_InstallProgressPage = GetTextFromRes("StrMessageModifyProgressPage");
					TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
					TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
					TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
					break;

				case LaunchAction.Repair:
					TextButton_StartAction = GetTextFromRes("StrBtnStartRepair");
					TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleRepairVerifyReadyPage");
					TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageRepairVerifyReadyPage");
					TextTitle_InstallProgressPage = GetTextFromRes("StrTitleRepairProgressPage");
					TextMessage_InstallProgressPage = GetTextFromRes("StrMessageRepairProgressPage");
					TextTitle_InstallExitPage = GetTextFromRes("StrTitleInstallExitPage");
					TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
					TextThanks_InstallExitPage = GetTextFromRes("StrThanksInstallExitPage");
					break;

				case LaunchAction.Uninstall:
					TextButton_StartAction = GetTextFromRes("StrBtnStartUninstall");
					// Uninstall uses the same hotfix-before-patch order as Install.
					if (CadkonPlusBA.Model.BundleIsSpecHotfix)
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleHotfixUninstallVerifyReadyPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageHotfixUninstallVerifyReadyPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleHotfixUninstallExitPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageHotfixUninstallExitPage");
					}
					else if (CadkonPlusBA.Model.BundleIsPatch)
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleUninstallVerifyReadyPatchPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageUninstallVerifyReadyPatchPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleUninstallExitPatchPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageUninstallExitPatchPage");
					}
					else
					{
						TextTitle_InstallVerifyReadyPage = GetTextFromRes("StrTitleUninstallVerifyReadyPage");
						TextMessage_InstallVerifyReadyPage = GetTextFromRes("StrMessageUninstallVerifyReadyPage");
						TextTitle_InstallExitPage = GetTextFromRes("StrTitleUninstallExitPage");
						TextMessage_InstallExitPage = GetTextFromRes("StrMessageInstallExitPage");
					}
					TextTitle_InstallProgressPage = GetTextFromRes("StrTitleUninstallProgressPage");
					TextMessage_InstallProgressPage = GetTextFromRes("StrMessageUninstallProgressPage");
					TextThanks_InstallExitPage = GetTextFromRes("StrThanksUninstallExitPage");
					break;
			}

			// These flags are set for every action, including Unknown. For example, a full Install
			// shows the run button, a patch Install hides it, and any Uninstall hides it.
			IsVisibleBtn_RunCadkon = (UserAction != LaunchAction.Uninstall) && !CadkonPlusBA.Model.BundleIsPatch;
			// The authorize button is hidden only for Uninstall.
			IsVisibleBtn_RunAuthorize = !(UserAction == LaunchAction.Uninstall);
			// The hyperlink message and the plain message on the ready page exclude each other.
			// BundleIsPatch true with BundleIsSpecHotfix false shows the hyperlink version and
			// hides the plain text, and every other combination gives the reverse.
			IsVisibleTextMessageHyp_InstallVerifyReadyPage = CadkonPlusBA.Model.BundleIsPatch && !CadkonPlusBA.Model.BundleIsSpecHotfix;
			IsVisibleTextMessage_InstallVerifyReadyPage = !IsVisibleTextMessageHyp_InstallVerifyReadyPage;
			// Uses the same condition as the ready page hyperlink message, applied to the exit
			// page.
			IsVisibleTextMessageHyp_InstallExitPage = CadkonPlusBA.Model.BundleIsPatch && !CadkonPlusBA.Model.BundleIsSpecHotfix;
		}
		/// <summary>
		/// Must be called explicitly for the hyperlink properties to hold values. File links are
		/// resource file names combined into paths by Switcher.CombinePathAssembly. The CK links
		/// are taken as plain resource strings, except HyperlinkCK_A2_En, which is also combined
		/// into a path.
		/// </summary>
		public void SetHyperlinksProps()
		{
			HyperlinkFile_InstallationGuide = Switcher.CombinePathAssembly(GetTextFromRes("FileName_InstallationGuide"));
			HyperlinkFile_SysRequirements = Switcher.CombinePathAssembly(GetTextFromRes("FileName_SystemRequirements"));
			HyperlinkFile_LicenceAgreement = Switcher.CombinePathAssembly(GetTextFromRes("FileName_LicenceAgreement"));
			HyperlinkFile_InstallationPatch = Switcher.CombinePathAssembly(GetTextFromRes("FileName_InstallationPatch"));

			HyperlinkCK_A1 = GetTextFromRes("HyperlinkCK_A1");
			HyperlinkCK_A2 = GetTextFromRes("HyperlinkCK_A2");
			HyperlinkCK_A3 = GetTextFromRes("HyperlinkCK_A3");
			HyperlinkCK_B1 = GetTextFromRes("HyperlinkCK_B1");
			HyperlinkCK_B2 = GetTextFromRes("HyperlinkCK_B2");
			HyperlinkCK_B3 = GetTextFromRes("HyperlinkCK_B3");
			HyperlinkCK_B4 = GetTextFromRes("HyperlinkCK_B4");
			HyperlinkCK_C1 = GetTextFromRes("HyperlinkCK_C1");
			HyperlinkCK_C2 = GetTextFromRes("HyperlinkCK_C2");
			HyperlinkCK_A1_En = GetTextFromRes("HyperlinkCK_A1_En");
			HyperlinkCK_A2_En = Switcher.CombinePathAssembly(GetTextFromRes("HyperlinkCK_A2_En"));
		}
		#endregion

		/// <summary>
		/// Every page text, button caption and hyperlink value in this class passes through this
		/// lookup.
		/// </summary>
		public string GetTextFromRes(string resourceKey)
		{
			// The as cast yields null when the resource exists but is not a string. The found text
			// is then run through the engine's FormatString, which expands any Burn variable
			// references in it.
			string text = Switcher.pageSwitcher.FindResource(resourceKey) as string;
			return CadkonPlusBA.Model.Engine.FormatString(text);
		}
		#endregion

		#region Для передачи состояния CheckedState фичей в InstallationViewModel (и обратно)
		/// <summary>
		/// Copies all six checkbox states from InstallationViewModel into the bindable properties.
		/// Each assignment raises its own notification and the matching validity property.
		/// </summary>
		public void FeatureCheckedStateToUi()
		{
			IsCheckedState_CkBasic = InstallationViewModel.IsCheckedState_CkBasic;
			IsCheckedState_CkArch = InstallationViewModel.IsCheckedState_CkArch;
			IsCheckedState_CkMep = InstallationViewModel.IsCheckedState_CkMep;
			IsCheckedState_LangCz = InstallationViewModel.IsCheckedState_LangCz;
			IsCheckedState_LangEn = InstallationViewModel.IsCheckedState_LangEn;
			IsCheckedState_LangPl = InstallationViewModel.IsCheckedState_LangPl;
		}
		/// <summary>
		/// Copies in the reverse direction. It must run before
		/// InstallationViewModel.SaveCheckFeaturesToRequestState, or the saved request states
		/// reflect the values from before the user's last changes.
		/// </summary>
		public void FeatureCheckedStateFromUi()
		{
			InstallationViewModel.IsCheckedState_CkBasic=IsCheckedState_CkBasic;
			InstallationViewModel.IsCheckedState_CkArch=IsCheckedState_CkArch;
			InstallationViewModel.IsCheckedState_CkMep = IsCheckedState_CkMep;
			InstallationViewModel.IsCheckedState_LangCz = IsCheckedState_LangCz;
			InstallationViewModel.IsCheckedState_LangEn = IsCheckedState_LangEn;
			InstallationViewModel.IsCheckedState_LangPl = IsCheckedState_LangPl;
        }
		#endregion 
		#endregion

		#region COMMANDS
		#region BackCommand
		/// <summary>
		/// Each command is created on first access and then cached, so bindings always get the same
		/// instance. None passes a canExecute delegate, so RelayCommand reports every one as always
		/// executable.
		/// </summary>
		private GalaSoft.MvvmLight.Command.RelayCommand backCommand;
		public GalaSoft.MvvmLight.Command.RelayCommand BackCommand
		{
			get
			{
				if (backCommand == null)
				{
					backCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							BackExecute();
						});
				}
				return backCommand;
			}
		}
		#endregion
		#region NextCommand
		private GalaSoft.MvvmLight.Command.RelayCommand nextCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand NextCommand
		{
			get
			{
				if (nextCommand == null)
				{
					nextCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							NextExecute();
						});
				}
				return nextCommand;
			}
		}
		#endregion
		#region StartCkSetupCommand
		private GalaSoft.MvvmLight.Command.RelayCommand startCkSetupCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand StartCkSetupCommand
		{
			get
			{
				if (startCkSetupCommand == null)
				{
					startCkSetupCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							StartCkSetupExecute();
						});
				}
				return startCkSetupCommand;
			}
		}
		#endregion
		#region ExitCommand
		private GalaSoft.MvvmLight.Command.RelayCommand exitCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand ExitCommand
		{
			get
			{
				if (exitCommand == null)
				{
					exitCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							ExitExecute();
						});
				}
				return exitCommand;
			}
		}
		#endregion
		#region MinimizeCommand
		private GalaSoft.MvvmLight.Command.RelayCommand minimizeCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand MinimizeCommand
		{
			get
			{
				if (minimizeCommand == null)
				{
					minimizeCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Minimizes the bootstrapper's main view directly, without any page
							// change.
							CadkonPlusBA.View.WindowState = WindowState.Minimized;
						});
				}
				return minimizeCommand;
			}
		}
		#endregion
		#region EndCommand
		private GalaSoft.MvvmLight.Command.RelayCommand endCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand EndCommand
		{
			get
			{
				if (endCommand == null)
				{
					endCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Closes without confirmation, through EndExecute.
							EndExecute();
						});
				}
				return endCommand;
			}
		}
		#endregion

		#region StartInstallCommand
		private GalaSoft.MvvmLight.Command.RelayCommand startInstallCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand StartInstallCommand
		{
			get
			{
				if (startInstallCommand == null)
				{
					startInstallCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Order matters here. The UI states go to InstallationViewModel first,
							// are then saved as request states, and only then is planning started
							// for the current UserAction.
							FeatureCheckedStateFromUi();
							InstallationViewModel.SaveCheckFeaturesToRequestState();
							CadkonPlusBA.Plan(UserAction);
						});
				}
				return startInstallCommand;
			}
		}

		#endregion

		#region InstallModifyCommand
		private GalaSoft.MvvmLight.Command.RelayCommand installModifyCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand InstallModifyCommand
		{
			get
			{
				if (installModifyCommand == null)
				{
					installModifyCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Assigning the action first reloads the texts. The page sequence is
							// then replaced by a copy of the modify sequence, and the next page is
							// looked up for the current page name within that new sequence.
							UserAction = LaunchAction.Modify;
							Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceModify);
							Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
						});
				}
				return installModifyCommand;
			}
		}

		#endregion

		#region InstallRepairCommand
		private GalaSoft.MvvmLight.Command.RelayCommand installRepairCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand InstallRepairCommand
		{
			get
			{
				if (installRepairCommand == null)
				{
					installRepairCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Follows the same pattern as the modify command, with the repair
							// sequence.
							UserAction = LaunchAction.Repair;
							Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceRepair);
							Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
						});
				}
				return installRepairCommand;
			}
		}

		#endregion

		#region InstallRemoveCommand
		private GalaSoft.MvvmLight.Command.RelayCommand installRemoveCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand InstallRemoveCommand
		{
			get
			{
				if (installRemoveCommand == null)
				{
					installRemoveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Follows the same pattern with the uninstall sequence. The action
							// change also hides the run and authorize buttons through
							// SetTextPropsByUserAction.
							UserAction = LaunchAction.Uninstall;
							Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUninstall);
							Switcher.ActualPageName = Switcher.GetNextPageName(Switcher.ActualPageName);
						});
				}
				return installRemoveCommand;
			}
		}

		#endregion
		#region InstallAbSoftlockCommand
		private GalaSoft.MvvmLight.Command.RelayCommand installAbSoftlockCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand InstallAbSoftlockCommand
		{
			get
			{
				if (installAbSoftlockCommand == null)
				{
					installAbSoftlockCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							try
							{
								// The executable is looked up next to the executing assembly,
								// under the language subdirectory for the current UI language.
								string lang = Switcher.GetLangSubdir(Switcher.UserUiLanguage);
								// CodeBase is a URI, so it is parsed and its LocalPath gives a
								// file system path before the directory is taken.
								string programFilesFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
								string setupExe = Path.Combine(programFilesFolder, lang, "AbSoftlock4.exe");
								// Any exception from building the path or starting the process is
								// swallowed by the empty catch, and the user sees nothing.
								System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(setupExe));
							}
							catch
							{}
						});
				}
				return installAbSoftlockCommand;
			}
		}

		#endregion

		#region RunCadkonCommand
		private GalaSoft.MvvmLight.Command.RelayCommand runCadkonCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand RunCadkonCommand
		{
			get
			{
				if (runCadkonCommand == null)
				{
					runCadkonCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							try
							{
								// The program path is built from the formatted install directory,
								// the same value the InstallDirectory getter returns. A failed
								// start is swallowed.
								string cadkonExePath = Path.Combine(CadkonPlusBA.Model.Engine.FormatString(CadkonPlusBA.Model.InstallDirectory), "Cadkon2D.exe");
								System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(cadkonExePath));
							}
                            catch
							{}
						});
				}
				return runCadkonCommand;
			}
		}

		#endregion
		#region RunAuthorizeCommand
		private GalaSoft.MvvmLight.Command.RelayCommand runAuthorizeCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand RunAuthorizeCommand
		{
			get
			{
				if (runAuthorizeCommand == null)
				{
					runAuthorizeCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							try
							{
								// Reads the Burn built-in CommonFiles64Folder variable. If the
								// lookup or the process start throws, the empty catch leaves the
								// user with no message.
								var commonFilesFolder = CadkonPlusBA.Model.Engine.StringVariables[@"CommonFiles64Folder"];
								string setupExe =Path.Combine(commonFilesFolder, @"VelteLio Shared", "AbSoftApp4.exe");
								System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(setupExe));
							}
							catch
							{}
						});
				}
				return runAuthorizeCommand;
			}
		}

		#endregion
		#region DirChangeCommand
		private GalaSoft.MvvmLight.Command.RelayCommand dirChangeCommand;

		public GalaSoft.MvvmLight.Command.RelayCommand DirChangeCommand
		{
			get
			{
				if (dirChangeCommand == null)
				{
					dirChangeCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
						() =>
						{
							// Delegates to DirChangeExecute, which blocks until the folder dialog
							// closes.
							DirChangeExecute();
						});
				}
				return dirChangeCommand;
			}
		}
		#endregion
		#endregion
	}
}
