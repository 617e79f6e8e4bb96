/*
 * Drives the installer's window from the bootstrapper engine's detect, plan, apply and error
 * events. Detection fills BundlePackageList with packages and MSI features and lets
 * RelatedBundleManager record related bundles by version. OnDetectComplete then sets the module
 * and language check flags and derives InstallState, and either shows pages or, in non-full
 * display, copies the flags into requested states and starts planning. During planning the
 * handlers read those requested states back. OnPlanComplete starts Apply, and OnApplyComplete
 * picks result pages or shuts the dispatcher down. InstallState, PreApplyState, the package list
 * and the check flags are shared by all these handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Setup.Bootstrapper.InstallData;

namespace Setup.Bootstrapper
{
	public class InstallationViewModel : ViewModelBase
	{
		#region Constructors

		public InstallationViewModel(MainViewModel rootViewModel)
		{
			this.rootViewModel = rootViewModel;

			// Stays Initializing until OnDetectBegin sets the first detected state.
			this.InstallState = InstallationState.Initializing;

			// Handlers run on the engine's callback thread, so any window or page work inside them
			// goes through a dispatcher Invoke.
			CadkonPlusBA.Model.Bootstrapper.DetectBegin += OnDetectBegin;
			CadkonPlusBA.Model.Bootstrapper.DetectRelatedBundle += OnDetectedRelatedBundle;
			CadkonPlusBA.Model.Bootstrapper.DetectUpdate += OnDetectUpdate;
			CadkonPlusBA.Model.Bootstrapper.DetectPackageComplete += OnDetectPackageComplete;
			CadkonPlusBA.Model.Bootstrapper.DetectMsiFeature += OnDetectMsiFeature;
			CadkonPlusBA.Model.Bootstrapper.DetectComplete += OnDetectComplete;

			CadkonPlusBA.Model.Bootstrapper.PlanPackageBegin += OnPlanPackageBegin;
			CadkonPlusBA.Model.Bootstrapper.PlanRelatedBundle += OnPlanRelatedBundle;
			CadkonPlusBA.Model.Bootstrapper.PlanMsiFeature += OnPlanMsiFeature;
			CadkonPlusBA.Model.Bootstrapper.PlanComplete += OnPlanComplete;

			CadkonPlusBA.Model.Bootstrapper.ApplyBegin += OnApplyBegin;
			CadkonPlusBA.Model.Bootstrapper.ApplyComplete += OnApplyComplete;

			CadkonPlusBA.Model.Bootstrapper.CacheAcquireBegin += OnCacheAcquireBegin;
			CadkonPlusBA.Model.Bootstrapper.CacheAcquireComplete += OnCacheAcquireComplete;

			CadkonPlusBA.Model.Bootstrapper.ExecutePackageBegin += OnExecutePackageBegin;
			CadkonPlusBA.Model.Bootstrapper.ExecutePackageComplete += OnExecutePackageComplete;

			CadkonPlusBA.Model.Bootstrapper.Error += OnError;
			CadkonPlusBA.Model.Bootstrapper.ResolveSource += OnResolveSource;
		}

		/// <summary>
		/// Filled during detection and read by every plan handler and the Is/Set package helpers.
		/// </summary>
		public BundlePackageList BundlePackageList => bundlePackageList;

		#endregion

		#region Event handlers

		private void OnDetectBegin(Object sender, DetectBeginEventArgs e)
		{
			// A fresh manager on each detect pass, so related-bundle flags from an earlier pass
			// are not kept.
			RelatedBundleManager = new RelatedBundleManager();
			RelatedBundleManager.IsInstalled = e.Installed;

			// Only a first guess; SetInstallStateFromDetectBundles replaces it at detect
			// completion with a finer state.
			this.InstallState = e.Installed ? InstallationState.DetectedPresent : InstallationState.DetectedAbsent;
			CadkonPlusBA.Model.PlannedAction = LaunchAction.Unknown;

			// Emptied so a repeated detect does not keep packages or features left over from an
			// earlier pass.
			this.BundlePackageList.Clear();
		}

		private void OnDetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
		{
			// Related-bundle events before OnDetectBegin find no manager and are ignored.
			if (RelatedBundleManager != null)
			{
				// hledam shodu v nainstalovanych balicich s balicem CkInstall
				if (e.BundleTag == "")
				{
					// Each known entry is matched by exact version. One bundle may flag several
					// entries if their versions are equal.
					if (RelatedBundleManager.CkInstall_Ver6_0_0021.ckVersion == e.Version)
						RelatedBundleManager.CkInstall_Ver6_0_0021.isDetected = true;
					if (RelatedBundleManager.CkInstall_Ver6_1_0007.ckVersion == e.Version)
						RelatedBundleManager.CkInstall_Ver6_1_0007.isDetected = true;
					if (RelatedBundleManager.CkInstall_Ver6_2_0017.ckVersion == e.Version)
						RelatedBundleManager.CkInstall_Ver6_2_0017.isDetected = true;
					if (RelatedBundleManager.CkInstall_VerCurrent.ckVersion == e.Version)
						RelatedBundleManager.CkInstall_VerCurrent.isDetected = true;

					// overuji jestli pres prudkou zmenu verze neprebiji puvodni instalaci 6.x
					if (e.Version > RelatedBundleManager.CkInstall_VerCurrent.ckVersion)
						RelatedBundleManager.AddToListCkInstall_NewerVer(e.Version.ToString(), e.ProductCode);
				} // if BundleTag = ""

				// hledam shodu v nainstalovanych balicich s balicem CkHotfix
				if (e.BundleTag.Contains("Hotfix"))
				{
					// A bundle whose tag contains the word is treated as a hotfix. Its version is
					// matched against the current hotfix entry, but its newer-than check uses the
					// current install version.
					if (RelatedBundleManager.CkHotfix_VerCurrent.ckVersion == e.Version)
					{
						RelatedBundleManager.CkHotfix_VerCurrent.isDetected = true;
					}

					// overuji jestli nebyl tento Hotfix instalovan z vyssi verze instalatoru
					if (e.Version > RelatedBundleManager.CkInstall_VerCurrent.ckVersion)
						RelatedBundleManager.AddToListCkHotfix_NewerVer(e.Version.ToString(), e.ProductCode);
				} // if BundleTag = "Hotfix"
			} // if RelatedBundleManager != null
		}

		private void OnDetectUpdate(object sender, DetectUpdateEventArgs e)
		{
		}

		private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
		{
			// FindBundlePackage returns null when the ID is not yet listed.
			BundlePackage existPackage = BundlePackageList.FindBundlePackage(e.PackageId);
			if (existPackage == null)
			{
				// The first report of a package ID adds it with the detected state.
				this.BundlePackageList.Add(new BundlePackage { PackageId = e.PackageId, State = e.State });
			}
			else
			{
				// The current bundle may contain packages with the same ID as a previously detected related bundle
				// Update the state of the existing package since what we really care about is the current bundle
				// (and the current bundle is what we'll be acting upon)
				existPackage.State = e.State;
			}
		}

		private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
		{
			// Feature events may arrive before their package is listed, so a missing package is
			// created further down.
			BundlePackage existPackage = BundlePackageList.FindBundlePackage(e.PackageId);
			if (existPackage != null)
			{
				MsiFeature existFeature = existPackage.FindMsiFeature(e.FeatureId);
				if (existFeature == null)
				{
					// RequestedState starts equal to the detected state, so a plan run without
					// user changes keeps each feature as it is.
					existPackage.AddMsiFeature(new MsiFeature
					{
						PackageId = e.PackageId,
						FeatureId = e.FeatureId,
						State = e.State,
						RequestedState = e.State
					});
				}
				else
				{
					// Update the state on an existing feature
					existFeature.State = e.State;
				}
			}
			else
			{
				// Placeholder state Unknown. A later OnDetectPackageComplete for the same ID finds
				// this entry and overwrites its state.
				BundlePackage newPackage = new BundlePackage { PackageId = e.PackageId, State = PackageState.Unknown };
				newPackage.AddMsiFeature(new MsiFeature
				{
					PackageId = e.PackageId,
					FeatureId = e.FeatureId,
					State = e.State,
					RequestedState = e.State
				});

				BundlePackageList.Add(newPackage);
			}
		}

		private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
		{
			if (Hresult.Succeeded(e.Status))
			{
				// Order matters: base flags first, then command-line overrides, then
				// installed-state overrides, so each later step wins.
				if (CadkonPlusBA.Model.Command.Display == Display.Full)
					CheckDefaultStateFeatures();    // volam prvni, aby nasledna volani muzem prepsat
				else
					CheckAllStateFeatures();        // volam prvni, aby nasledna volani muzem prepsat

				ParseCommandLine();             // nastavim priznaky IsCheckedState_ feature polozek

				// For an installed product or a patch bundle, the module and language flags follow
				// what is actually installed. This replaces anything ParseCommandLine set.
				if (InstallState == InstallationState.DetectedPresent || CadkonPlusBA.Model.BundleIsPatch)
				{
					// pokud je aktualni balik Instalace a je vice balicu pak nastavim i checked priznaky z nataze nainstalovanych verzi
					// zaroven je to pripraveno i pro upgrade a editaci ------> sdruzim pak metody do jedne
					CheckInstalledStateFeatures();  // overuji stavy priznaku ciste z instalovanych packageId                
				}

				// Runs after the flags are set. It may change InstallState to a failure state,
				// start layout planning, or take the state from RelatedBundleManager.
				SetInstallStateFromDetectBundles(); // vypinam TRUE,FALSE u Checked polozek - analyza hodnot je a behem exe instalace muze vyvolat varovani o nesouladu dat

				CadkonPlusBA.Log(LogLevel.Verbose, "Detect InstallState = " + InstallState);

				if (CadkonPlusBA.Model.Command.Display == Display.Full)
				{
					// In full display the window is shown only when both this call and the splash
					// timer have called ShowDelayedMainView; see the gate there.
					ShowDelayedMainView();
				}
				else
				{
					// Only these states allow unattended planning. Any other state in non-full
					// display ends detection with no plan started.
					if (InstallState == InstallationState.dsHotfix_ReadyToInstall ||
						InstallState == InstallationState.dsInst_ReadyToInstall ||
						InstallState == InstallationState.dsInst_DetectedPresent ||
						InstallState == InstallationState.dsHotfix_DetectedPresent ||
						InstallState == InstallationState.dsHotfix_Uninstall
						)
					{
						CadkonPlusBA.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");

						if (CadkonPlusBA.View != null)
						{
							if (CadkonPlusBA.Model.Command.Display == Display.Passive)
							{
								try
								{
									CadkonPlusBA.Log(LogLevel.Verbose, "Show Ui passive.");
									// The action from the command line becomes the user's action,
									// so later handlers such as OnPlanRelatedBundle and
									// OnApplyComplete see it.
									rootViewModel.UserAction = CadkonPlusBA.Model.Command.Action;

									CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
									{
										// probehlo na jejim vlastnim dispatcheru snad to nespadne
										CadkonPlusBA.View.Show();
									}));
								}
								catch (Exception ex)
								{
									CadkonPlusBA.Log(LogLevel.Error, "Exception - Show Ui passive >> " + ex.Message);
								}


							}

						}

						// Must run before Plan, because OnPlanPackageBegin and OnPlanMsiFeature
						// read the requested states this writes.
						SaveCheckFeaturesToRequestState();
						CadkonPlusBA.Plan(CadkonPlusBA.Model.Command.Action);
					}
				}
			}
			else
			{
				// A failed detect status leaves the UI unplanned in Failed state.
				InstallState = InstallationState.Failed;
			}
		}

		private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
		{
			BundlePackage existPackage = BundlePackageList.FindBundlePackage(e.PackageId);

			// Only packages marked through SetPackagePresent override the engine's proposed state,
			// and only for Modify, Install or Repair.
			if (existPackage != null && existPackage.IsEditRequestState)
			{
				if (CadkonPlusBA.Model.PlannedAction == LaunchAction.Modify || CadkonPlusBA.Model.PlannedAction == LaunchAction.Install || CadkonPlusBA.Model.PlannedAction == LaunchAction.Repair)
				{
					e.State = existPackage.RequestedPresent ? RequestState.Present : RequestState.Absent;
				}
			}

			// made change for SoftlockCz instalation package - for always install and with a consideration with Bundle patch package
			if (e.PackageId.Contains("AbSoftlockCz_package"))
				if (CadkonPlusBA.Model.PlannedAction != LaunchAction.Uninstall)
				{
					// This package ID is forced present on every action except Uninstall, unless
					// the bundle is a patch, in which case it is left alone with None.
					e.State = RequestState.Present;
					if (CadkonPlusBA.Model.BundleIsPatch)
						e.State = RequestState.None;
				}

			// runtime prerequisite packages are not installed again on repair
			if (CadkonPlusBA.Model.PlannedAction == LaunchAction.Repair)
			{
				// Applied last, so on Repair it overrides any earlier setting. For example, a
				// package whose ID contains Netfx4Full gets None even if it was requested present.
				if (e.PackageId.Contains("Netfx35") || e.PackageId.Contains("Netfx4Full") ||
					e.PackageId.Contains("VCredist_x86_2008SP1") || e.PackageId.Contains("VCredist_x64_2008SP1") ||
					e.PackageId.Contains("VCredist_x86_2010SP1") || e.PackageId.Contains("VCredist_x64_2010SP1") ||
					e.PackageId.Contains("VCredist_x86_2012") || e.PackageId.Contains("VCredist_x64_2012")
					)
					e.State = RequestState.None;

			}

		}

		private void OnPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e)
		{
			// By default related bundles are left untouched during planning.
			e.State = RequestState.None;

			if (!CadkonPlusBA.Model.BundleIsPatch)
			{
				// Both the command-line action and the action chosen in the UI count, so an
				// uninstall picked on a page also removes matching hotfix bundles.
				if (CadkonPlusBA.Model.Command.Action == LaunchAction.Uninstall || rootViewModel.UserAction == LaunchAction.Uninstall)
				{
					if (RelatedBundleManager != null)
					{
						// Only related bundles the manager knows as hotfixes are set Absent; other
						// related bundles keep None.
						RelatedBundleManager.CkBundleData bundleDetectInfo = RelatedBundleManager.GetHotfixDetectByBundleId(e.BundleId);
						if (bundleDetectInfo != null)
							e.State = RequestState.Absent;
					}
				}
			}
		}

		private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
		{
			BundlePackage existPackage = BundlePackageList.FindBundlePackage(e.PackageId);
			if (existPackage != null)
			{
				MsiFeature existFeature = existPackage.FindMsiFeature(e.FeatureId);
				if (existFeature != null)
				{
					// Features not in the list keep the state the engine proposed.
					e.State = existFeature.RequestedState;
				}
			}

			// made change for CadkonPlus installation package - FeatureState.Reinstall doesn't work through layout functions
			if (e.PackageId.Contains("CadkonPlus_package") && e.FeatureId.Contains("ReinstallFeature"))
				e.State = FeatureState.Local;

		}

		private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
		{
			if (Hresult.Succeeded(e.Status))
			{
				// Saved before switching to Applying so OnError can restore it and OnApplyComplete
				// can tell whether the state changed during apply.
				this.PreApplyState = this.InstallState;
				this.InstallState = InstallationState.Applying;

				// Start the engine apply
				CadkonPlusBA.Model.Engine.Apply(rootViewModel.ViewWindowHandle);
			}
			else
			{
				this.InstallState = InstallationState.Failed;
			}
		}

		private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
		{
			// Engine variables are set here, before any package runs, from the check flags as they
			// stand at apply time.
			SetVariableCkSoftlockModules();     // z rozhodnuti uzivatele
			SetVariableCkProgramDataFolderBackup();

			if (CadkonPlusBA.IsView)
				CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
				{
					// probehlo na jejim vlastnim dispatcheru snad to nespadne
					rootViewModel.EnabledBtn_StartSetup = false;
					// Page changes touch the window, so they run on the bootstrapper dispatcher.
					Switcher.ActualPageName = Switcher.PageName.InstallProgressPage;
				}));
		}

		private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
		{
			// The raw apply status is stored on the model whatever the display mode.
			CadkonPlusBA.Model.Result = e.Status;

			if (CadkonPlusBA.Model.Command.Display != Display.Full)
			{
				if (CadkonPlusBA.Model.Command.Display == Display.Passive)
				{
					// Automatically close the window
					CadkonPlusBA.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install");
					// In passive and silent modes, ending the dispatcher closes the bootstrapper
					// with no result page.
					CadkonPlusBA.BootstrapperDispatcher.InvokeShutdown();
				}
				else
					CadkonPlusBA.BootstrapperDispatcher.InvokeShutdown();
			}
			else if (Hresult.Succeeded(e.Status) && CadkonPlusBA.Model.PlannedAction == LaunchAction.UpdateReplace)
			{
				// Automatically close the window
				CadkonPlusBA.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");
				// After a successful update-replace in full display, the window closes on its own.
				CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
					{
						// this exit window through flag CanClose with MessageBox ask
						CadkonPlusBA.View.Close();
					}));
			}

			if (CadkonPlusBA.IsView)
				if (CadkonPlusBA.Model.Command.Display == Display.Full)
				{
					if (Hresult.Succeeded(e.Status))
					{
						if (rootViewModel.UserAction == LaunchAction.Uninstall)
						{
							// After a successful uninstall the module flags return to all checked
							// for any further pages.
							rootViewModel.IsCheckedState_CkBasic = true;
							rootViewModel.IsCheckedState_CkArch = true;
							rootViewModel.IsCheckedState_CkMep = true;
						}
						CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
						{
							// probehlo na jejim vlastnim dispatcheru snad to nespadne
							Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(CadkonPlusBA.Model.BundleIsPatch ? Switcher.SequenceAfterInstallPatch : Switcher.SequenceAfterInstall);
							Switcher.ActualPageName = Switcher.GetFirstPageName();
						}));
					}
					else
					{
						CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
						{
							// probehlo na jejim vlastnim dispatcheru snad to nespadne
							Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
							Switcher.ActualPageName = Switcher.GetFirstPageName();
						}));
					}
				}

			// If OnError restored PreApplyState after a cancel, the states match and the result is
			// not changed. For example, a cancel during an MSI dialog leaves the pre-apply state
			// instead of Failed.
			if (InstallState != this.PreApplyState)
			{
				InstallState = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;
			}
		}

		private void OnCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
		{
		}

		private void OnCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
		{
		}

		private void OnExecutePackageBegin(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecutePackageBeginEventArgs e)
		{
		}

		private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
		{
		}

		private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
		{
			// For these three package IDs, errors with these two codes are logged and stored but
			// get no message box.
			bool isAdvanceCadError1917 = e.ErrorCode == 1917 &&
				(e.PackageId == "AdvanceCAD_Cz_package" || e.PackageId == "AdvanceCAD_En_package" || e.PackageId == "AdvanceCAD_Pl_package");
			bool isAdvanceCadError1316 = e.ErrorCode == 1316 &&
				(e.PackageId == "AdvanceCAD_Cz_package" || e.PackageId == "AdvanceCAD_En_package" || e.PackageId == "AdvanceCAD_Pl_package");

			// Locks the same object as ShowDelayedMainView, so error handling and showing the main
			// view do not interleave.
			lock (this)
			{
				if (!rootViewModel.Canceled)
				{
					CadkonPlusBA.Log(LogLevel.Error, "OnError - PackageId=" + e.PackageId + "; ErrorCode=" + e.ErrorCode.ToString() + "; ErrorMessage=" + e.ErrorMessage);

					// Per the inner comment, this code during Applying counts as a cancel, and
					// only the state is rolled back; the message is not stored.
					if (InstallationState.Applying == this.InstallState && 1223 == e.ErrorCode)
					{
						// Preserve the state of the install regardless of the user's cancel request during an MSI's UI sequence
						this.InstallState = this.PreApplyState;
					}
					else
					{
						this.ErrorMessage = e.ErrorMessage;

						if (Display.Full == CadkonPlusBA.Model.Command.Display && !isAdvanceCadError1917 && !isAdvanceCadError1316)
						{
							MessageBoxButton msgbox = MessageBoxButton.OK;
							// The low four bits of the hint choose the buttons; 0, 1, 3 and 4
							// match the MessageBoxButton numeric values.
							switch (e.UIHint & 0x000F)
							{
								case 0:
									msgbox = MessageBoxButton.OK;
									break;
								case 1:
									msgbox = MessageBoxButton.OKCancel;
									break;
								case 3:
									msgbox = MessageBoxButton.YesNoCancel;
									break;
								case 4:
									msgbox = MessageBoxButton.YesNo;
									break;
								default:
									break;
							}

							MessageBoxResult result = MessageBoxResult.None;

							// Shown synchronously on the view's dispatcher; the closure writes the
							// user's choice into result.
							CadkonPlusBA.View.Dispatcher.Invoke(new Action(() => { result = MessageBox.Show(CadkonPlusBA.View, e.ErrorMessage, CadkonPlusBA.MainViewModel.TextTitleMain, msgbox, MessageBoxImage.Error); }));

							// The answer is passed back only when the hint matched a handled
							// value. For example, hint 2 falls to default, leaves OK (0) and does
							// not match, so e.Result is left unchanged.
							if ((e.UIHint & 0x000F) == (int)msgbox)
							{
								e.Result = (Result)result;
							}
						}
					}
				}
				else
				{
					// Once the user has cancelled, every further error is answered with Cancel and
					// is neither logged nor shown.
					e.Result = Result.Cancel;
				}
			}
		}

		private void OnResolveSource(object sender, ResolveSourceEventArgs e)
		{
		}

		#endregion

		#region Methods

		public InstallationState InstallState { get; set; }

		public InstallationState PreApplyState { get; set; }

		public string ErrorMessage { get; set; }

		/// <summary>
		/// Null until the first OnDetectBegin; handlers that use it check for null.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public RelatedBundleManager RelatedBundleManager { get; set; }

		/// <summary>
		/// The ds-prefixed states are assigned only from RelatedBundleManager at detect completion;
		/// ShowDelayedMainView and OnDetectComplete branch on them.
		/// </summary>
		public enum InstallationState
		{
			Initializing,
			DetectedAbsent,
			DetectedPresent,
			Applying,
			Applied,
			Failed,
			Failed_RunningIcad,
			Failed_UnsupportedSystem,

			dsHotfix_ReadyToInstall,
			dsHotfix_Uninstall,
			dsHotfix_DetectedPresent,
			dsHotfix_NoDetectedBaseVersion,
			dsHotfix_DetectedActualBaseVersion,
			dsHotfix_DetectedNewerBaseVersion,
			dsHotfix_DetectedNewerHotfixVersion,

			dsInst_ReadyToInstall,
			dsInst_DetectedPresent,
			dsInst_DetectOlderVersion,
			dsInst_DetectNewerVersion,
			dsInst_DetectNewerHotfixVersion,
			dsInst_DetectActualHotfixVersion,


		}

		private void onEndTimeSplashScreen(Object state)
		{
			// The single-argument Timer constructor passes the timer itself as state, so the
			// callback can dispose it.
			Timer timer = (Timer)state;
			timer.Dispose();

			// This call counts as the splash timer's half of the two-call gate in
			// ShowDelayedMainView.
			ShowDelayedMainView();
		}
		private void ParseCommandLine()
		{
			try
			{
				// Arguments are matched by case-insensitive prefix; any other argument is ignored.
				string[] arrayArgs = CadkonPlusBA.Model.Command.GetCommandLineArgs();

				int i = 0;
				for (i = 0; i < arrayArgs.Length; i++)
				{
					if (arrayArgs[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
					{
						// The split is limited to two parts, so an equals sign inside the value is
						// kept. The prefix check guarantees part [1] exists.
						string[] verzeDir = arrayArgs[i].Split(new char[] { '=' }, 2);
						// Path.Combine returns the second part unchanged when it is rooted. A
						// relative value such as sub is placed under the current directory.
						CadkonPlusBA.Model.InstallDirectory = Path.Combine(Environment.CurrentDirectory, verzeDir[1]);
						CadkonPlusBA.Log(LogLevel.Verbose, "ParseCommandLine - InstallDirectory = " + CadkonPlusBA.Model.InstallDirectory);
					}

					if (arrayArgs[i].StartsWith("InstallModules=", StringComparison.InvariantCultureIgnoreCase))
					{
						bool isBasic = false;
						bool isArch = false;
						bool isMep = false;
						string[] verzeModules = arrayArgs[i].Split(new char[] { '=' }, 2);
						if (!string.IsNullOrEmpty(verzeModules[1]))
						{
							// Modules may be separated by commas, semicolons, spaces or tabs. For
							// example, Basic,MEP sets Basic and MEP and clears Arch.
							string[] arrayModules = verzeModules[1].Split(new char[] { ',', ';', ' ', '\t' });
							foreach (string arrayModule in arrayModules)
							{
								if (arrayModule.Equals("Basic", StringComparison.InvariantCultureIgnoreCase))
									isBasic = true;
								if (arrayModule.Equals("Arch", StringComparison.InvariantCultureIgnoreCase))
									isArch = true;
								if (arrayModule.Equals("MEP", StringComparison.InvariantCultureIgnoreCase))
									isMep = true;
							}
						}

						// A present InstallModules argument always replaces all three module
						// flags. An empty value such as InstallModules= clears all three.
						IsCheckedState_CkBasic = isBasic;
						IsCheckedState_CkArch = isArch;
						IsCheckedState_CkMep = isMep;
						if (!string.IsNullOrEmpty(verzeModules[1]))
							CadkonPlusBA.Log(LogLevel.Verbose, "ParseCommandLine - InstallModules = " + verzeModules[1]);
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception stops parsing; flags set before it are kept.
				CadkonPlusBA.Log(LogLevel.Error, "Exception - ParseCommandLine >> " + ex.Message);
			}
		}

		public void StartTimeSplashScreen()
		{
			// Arms the gate so that the splash timer and detect completion must both call
			// ShowDelayedMainView before the window shows.
			isDetectCompleteOrDelayed = false;
			Timer timerSplashScreen = new Timer(onEndTimeSplashScreen);
			// A period of 0 makes the timer fire once after the splash delay.
			timerSplashScreen.Change(InstallDefine.timeSplashScreen, 0);
		}

		public void SetInstallStateFromDetectBundles()
		{
			// A running process with the given name blocks installation before any other check.
			if (IsIcadRun())
			{
				this.InstallState = InstallationState.Failed_RunningIcad;
				return;
			}

			if (!CadkonPlusBA.Model.IsSupportedSystem)
			{
				this.InstallState = InstallationState.Failed_UnsupportedSystem;
				return;
			}

			if (CadkonPlusBA.Model.Command.Action == LaunchAction.Layout)
			{
				// Layout starts planning directly and leaves InstallState as detected.
				CadkonPlusBA.PlanLayout();
				return;
			}

			if (RelatedBundleManager != null)
			{
				this.InstallState = RelatedBundleManager.GetInstallStateFromDetectBundles();
			}
		}

		public void ShowDelayedMainView()
		{
			lock (this)
			{
				// The gate flag starts true, so without StartTimeSplashScreen the first call shows
				// the window. After StartTimeSplashScreen, the first call only sets the flag and
				// the second call shows the window.
				if (isDetectCompleteOrDelayed)
				{
					try
					{
						// hide splashscreen
						CadkonPlusBA.Model.Engine.CloseSplashScreen();

						if (CadkonPlusBA.View != null)
							if (CadkonPlusBA.Model.Command.Display == Display.Passive || CadkonPlusBA.Model.Command.Display == Display.Full)
							{
								CadkonPlusBA.Log(LogLevel.Verbose, "Show a UI CadkonPlusBA.");
								CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() =>
								{
									// probehlo na jejim vlastnim dispatcheru snad to nespadne
									CadkonPlusBA.View.Show();

									// Pushes the check flags to the UI before the page sequence is
									// chosen.
									rootViewModel.FeatureCheckedStateToUi();

									switch (InstallState)
									{
										case InstallationState.Failed_UnsupportedSystem:
										case InstallationState.dsInst_ReadyToInstall:
										case InstallationState.dsInst_DetectOlderVersion:
										case InstallationState.dsInst_DetectNewerVersion:
										case InstallationState.dsInst_DetectNewerHotfixVersion:
										case InstallationState.dsInst_DetectActualHotfixVersion:
											// All fresh-install states, and also
											// Failed_UnsupportedSystem, start the normal install
											// page sequence.
											rootViewModel.UserAction = LaunchAction.Install;
											Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceInstall);
											Switcher.ActualPageName = Switcher.GetFirstPageName();
											break;

										case InstallationState.dsHotfix_ReadyToInstall:
											rootViewModel.UserAction = LaunchAction.Install;
											Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUpgrade);
											Switcher.ActualPageName = Switcher.GetFirstPageName();
											break;

										case InstallationState.dsInst_DetectedPresent:
											switch (CadkonPlusBA.Model.Command.Action)
											{
												case LaunchAction.Uninstall:
													rootViewModel.UserAction = LaunchAction.Uninstall;
													Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceUninstall);
													// An uninstall request skips the start of the
													// sequence and opens directly on the verify page.
													Switcher.ActualPageName = Switcher.PageName.InstallVerifyReadyPage;
													break;

												case LaunchAction.Modify:
												case LaunchAction.Repair:
													rootViewModel.UserAction = LaunchAction.Unknown;
													Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceMaintenance);
													Switcher.ActualPageName = Switcher.GetFirstPageName();
													break;

												default:
													rootViewModel.UserAction = LaunchAction.Install;
													Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceInstall);
													Switcher.ActualPageName = Switcher.GetFirstPageName();
													break;
											}
											break;

										// Failures and every hotfix state except ReadyToInstall
										// lead to the fatal error sequence.
										case InstallationState.Failed:
										case InstallationState.Failed_RunningIcad:
										case InstallationState.dsHotfix_Uninstall:
										case InstallationState.dsHotfix_DetectedPresent:
										case InstallationState.dsHotfix_NoDetectedBaseVersion:
										case InstallationState.dsHotfix_DetectedActualBaseVersion:
										case InstallationState.dsHotfix_DetectedNewerBaseVersion:
										case InstallationState.dsHotfix_DetectedNewerHotfixVersion:
											rootViewModel.UserAction = LaunchAction.Unknown;
											Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
											Switcher.ActualPageName = Switcher.GetFirstPageName();
											break;

										default:
											rootViewModel.UserAction = LaunchAction.Unknown;
											Switcher.ActualSequenceOfPages = new List<Switcher.PageName>(Switcher.SequenceFatalError);
											Switcher.ActualPageName = Switcher.GetFirstPageName();
											MessageBox.Show("ShowDelayedMainView - " + this.InstallState);
											break;
									}
								}));
							}
					}
					catch (Exception e)
					{
						CadkonPlusBA.Log(LogLevel.Error, "Exception - ShowMainView >> " + e.Message);
					}
				}

				// Set on every call, so each call after the first also passes the gate.
				isDetectCompleteOrDelayed = true;
			}
		}

		public bool IsPackageExist(string packageId)
		{
			return BundlePackageList.FindBundlePackage(packageId) != null;
		}

		public bool IsPackagePresent(string packageId)
		{
			BundlePackage package = BundlePackageList.FindBundlePackage(packageId);

			// Superseded counts as present as well as Present.
			return package != null && (package.State == PackageState.Present || package.State == PackageState.Superseded);
		}

		public bool IsFeaturePresent(string packageId, string featureId)
		{
			BundlePackage package = BundlePackageList.FindBundlePackage(packageId);
			// A feature counts as present only if its package is present and the feature's
			// detected state is Local; any missing piece gives false.
			if (package != null)
				if (package.State == PackageState.Present || package.State == PackageState.Superseded)
				{
					MsiFeature feature = package.FindMsiFeature(featureId);
					if (feature != null)
						return feature.State == FeatureState.Local;
				}

			return false;
		}

		public void SetPackagePresent(string packageId, bool isPresent)
		{
			BundlePackage package = BundlePackageList.FindBundlePackage(packageId);
			if (package != null)
			{
				package.RequestedPresent = isPresent;
				package.IsEditRequestState = true;
			}
		}

		public void SetFeaturePresent(string packageId, string featureId, bool isPresent)
		{
			BundlePackage package = BundlePackageList.FindBundlePackage(packageId);
			if (package != null)
			{
				MsiFeature feature = package.FindMsiFeature(featureId);
				if (feature != null)
				{
					// No edit flag is needed, because OnPlanMsiFeature always uses RequestedState
					// for listed features.
					feature.RequestedState = isPresent ? FeatureState.Local : FeatureState.Absent;
				}
			}
		}

		public void SetFeaturePresentAllPackages(string featureId, bool isPresent)
		{
			// Packages that lack the feature are skipped inside SetFeaturePresent.
			foreach (BundlePackage package in this.BundlePackageList)
			{
				SetFeaturePresent(package.PackageId, featureId, isPresent);
			}
		}

		#endregion

		#region Methods - Radiobox Basic/Arch/Mep

		public bool IsCheckedState_CkBasic { get; set; }
		public bool IsCheckedState_CkArch { get; set; }
		public bool IsCheckedState_CkMep { get; set; }
		public bool IsCheckedState_LangCz { get; set; }
		public bool IsCheckedState_LangEn { get; set; }
		public bool IsCheckedState_LangPl { get; set; }

		//default check state (when first run in install command line)
		public void CheckDefaultStateFeatures()
		{
			IsCheckedState_CkBasic = false;
			IsCheckedState_CkArch = false;
			IsCheckedState_CkMep = false;
			// Defaults to Czech with no modules. A bundle built for English or Polish instead
			// checks Basic and its own language.
			IsCheckedState_LangCz = true;
			IsCheckedState_LangEn = false;
			IsCheckedState_LangPl = false;

			if (CadkonPlusBA.Model.IsLangEnCompile || CadkonPlusBA.Model.IsLangPlCompile)
			{
				IsCheckedState_CkBasic = true;
				IsCheckedState_LangCz = false;
				IsCheckedState_LangEn = CadkonPlusBA.Model.IsLangEnCompile;
				IsCheckedState_LangPl = CadkonPlusBA.Model.IsLangPlCompile;
			}
		}

		//check all callable state (when command line was parsed)
		public void CheckAllStateFeatures()
		{
			IsCheckedState_CkBasic = true;
			IsCheckedState_CkArch = true;
			IsCheckedState_CkMep = true;
			// Each language is checked only if its package exists in this bundle.
			IsCheckedState_LangCz = IsPackageExist("CadkonPlusCz_package");
			IsCheckedState_LangEn = IsPackageExist("CadkonPlusEn_package");
			IsCheckedState_LangPl = IsPackageExist("CadkonPlusPl_package");
		}

		//check state by data in this.BundlePackageList (when the was detect package in registry and wix was run for installed)
		public void CheckInstalledStateFeatures()
		{
			// Reflects the installed product: modules from the main package's features and
			// languages from their packages' presence.
			IsCheckedState_CkBasic = IsFeaturePresent("CadkonPlus_package", "CadkonBasicFeature");
			IsCheckedState_CkArch = IsFeaturePresent("CadkonPlus_package", "CadkonArchFeature");
			IsCheckedState_CkMep = IsFeaturePresent("CadkonPlus_package", "CadkonMepFeature");
			IsCheckedState_LangCz = IsPackagePresent("CadkonPlusCz_package");
			IsCheckedState_LangEn = IsPackagePresent("CadkonPlusEn_package");
			IsCheckedState_LangPl = IsPackagePresent("CadkonPlusPl_package");
		}


		public void SaveCheckFeaturesToRequestState()
		{
			SetFeaturePresentAllPackages("CadkonBasicFeature", IsCheckedState_CkBasic);
			SetFeaturePresentAllPackages("CadkonArchFeature", IsCheckedState_CkArch);
			SetFeaturePresentAllPackages("CadkonMepFeature", IsCheckedState_CkMep);

			// The main package is always requested present. Each language package and its Db
			// package follow the same language flag.
			SetPackagePresent("CadkonPlus_package", true);
			SetPackagePresent("CadkonPlusCz_package", IsCheckedState_LangCz);
			SetPackagePresent("CadkonPlusEn_package", IsCheckedState_LangEn);
			SetPackagePresent("CadkonPlusPl_package", IsCheckedState_LangPl);

			SetPackagePresent("CadkonPlusDbCz_package", IsCheckedState_LangCz);
			SetPackagePresent("CadkonPlusDbEn_package", IsCheckedState_LangEn);
			SetPackagePresent("CadkonPlusDbPl_package", IsCheckedState_LangPl);
		}
		#endregion

		#region Methods - SetVariables when beginning type

		public void SetVariableCkProgramDataFolderBackup()
		{
			if (!string.IsNullOrEmpty(CadkonPlusBA.Model.CkProgramDataFolder))
				CadkonPlusBA.Model.CkProgramDataFolderBackup = CadkonPlusBA.Model.CkProgramDataFolder + " {" + Guid.NewGuid().ToString() + "}_backup"; //kvuli backup pri deinstalaci tak nutne vytvorit Guid string
		}

		public void SetVariableCkSoftlockModules()
		{
			// softlock enum musi obsahovat modul - pokud nastane v pozdejsi fazi uninstalace nebo zmeny pouze Custom, Upgrade, autoupdate! Detekuji v AllPagesViewModel a Switcher
			string result = "";
			// Letters are appended in fixed order: Basic and MEP checked give BH, and none checked
			// gives an empty string.
			if (IsCheckedState_CkBasic) result += "B";
			if (IsCheckedState_CkArch) result += "D";
			if (IsCheckedState_CkMep) result += "H";

			CadkonPlusBA.Model.CkSoftlockModules = result;            
			
		}

		#endregion

		#region IsIcadRunning
		public bool IsIcadRun()
		{
			// True when at least one process with this exact name is running.
			Process[] runIcadProc = Process.GetProcessesByName("icad");
			return runIcadProc.Length > 0;
		}
		#endregion

		#region Methods - Field
		private MainViewModel rootViewModel = null;
		/// <summary>
		/// Starts true so the first ShowDelayedMainView call shows the window when the splash timer
		/// is never armed.
		/// </summary>
		private bool isDetectCompleteOrDelayed = true;
		private BundlePackageList bundlePackageList = new BundlePackageList();
		#endregion
	}
}
