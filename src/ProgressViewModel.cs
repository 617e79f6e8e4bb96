/*
 * Shows installer progress and lets the user cancel it while the bootstrapper engine applies a
 * plan. The constructor subscribes its handlers to engine events on
 * CadkonPlusBA.Model.Bootstrapper, so that Model must exist before this view model is built. Plan
 * events record which packages will run. Cache and execute events combine their percentages into
 * Progress, and ExecutePackageBegin sets Message to a readable package name. Most apply-time
 * handlers also check the root view model's Waiting flag, ask the user on the UI dispatcher
 * whether to cancel, and return Cancel or Ok to the engine through eventArgs.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Setup.Bootstrapper {
	public class ProgressViewModel : ViewModelBase
	{
		private MainViewModel rootViewModel;
		/// <summary>
		/// Maps each package ID planned for execution to its position in that plan: 0 for the
		/// first, 1 for the next, and so on. It is cleared when each new plan begins.
		/// </summary>
		private Dictionary<string, int> executingPackageOrderIndex;
		/// <summary>
		/// Phase count reported by the engine through ApplyPhaseCount. It is the divisor of the
		/// overall percentage, so it must be set to a nonzero value before any cache or execute
		/// progress arrives.
		/// </summary>
		private int progressPhases;
		private int progress;
		/// <summary>
		/// Last reported cache and execute percentages, each 0 to 100. They are kept apart so that
		/// each phase's report can be recombined with the other's.
		/// </summary>
		private int cacheProgress;
		private int executeProgress;
		private string message;

		/// <summary>
		/// Konstruktor proces instalacji
		/// </summary>
		/// <param name="rootViewModel"></param>
		public ProgressViewModel(MainViewModel rootViewModel) {
			this.rootViewModel = rootViewModel;
			this.executingPackageOrderIndex = new Dictionary<string, int>();

		    // Each handler is attached to engine events for the life of the bootstrapper
		    // application; none is detached here.
		    CadkonPlusBA.Model.Bootstrapper.ExecuteMsiMessage += this.ExecuteMsiMessage;
			CadkonPlusBA.Model.Bootstrapper.ExecuteProgress += this.ApplyExecuteProgress;
			CadkonPlusBA.Model.Bootstrapper.PlanBegin += this.PlanBegin;
			CadkonPlusBA.Model.Bootstrapper.PlanPackageComplete += this.PlanPackageComplete;
			CadkonPlusBA.Model.Bootstrapper.ApplyPhaseCount += this.ApplyPhaseCount;
			CadkonPlusBA.Model.Bootstrapper.Progress += this.ApplyProgress;
			CadkonPlusBA.Model.Bootstrapper.CacheAcquireProgress += this.CacheAcquireProgress;
			CadkonPlusBA.Model.Bootstrapper.CacheComplete += this.CacheComplete;
			CadkonPlusBA.Model.Bootstrapper.ExecutePackageBegin += this.ExecutePackageBegin;
		}


		/// <value><c>true</c> if [progress enabled]; otherwise, <c>false</c>.</value>
		public bool ProgressEnabled {
			get {
				// True only while the installation view model is in the Applying state. No change
				// notification is raised for this property in this class.
				return this.rootViewModel.InstallationViewModel.InstallState == InstallationViewModel.InstallationState.Applying;
			}
		}

		/// <summary>
		/// Procent zaawansowania instalacji
		/// </summary>
		/// <value>The progress.</value>
		public int Progress {
			get { return this.progress; }
			set {
				// The change check keeps repeated identical percentages from the engine from
				// raising PropertyChanged again.
				if (this.progress != value) {
					this.progress = value;
					this.RaisePropertyChanged(() => this.Progress);
				}
			}
		}

		/// <summary>
		/// komunikar 
		/// </summary>
		/// <value>The message.</value>
		public string Message {
			get { return this.message; }
			set {
				if (this.message != value) {
					this.message = value;
					this.RaisePropertyChanged(() => this.Message);
				}
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="PlanBeginEventArgs"/>instance containing the event data.</param>
		private void PlanBegin(object sender, PlanBeginEventArgs eventArgs) {
			lock (this) {
				// A new plan starts its package order from scratch. Otherwise the next Add in
				// PlanPackageComplete would see earlier IDs and throw on duplicates.
				this.executingPackageOrderIndex.Clear();
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="PlanPackageCompleteEventArgs"/> instance containing the event data.</param>
		private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs eventArgs) {
			// Only packages with an execute action are indexed. Packages planned as None keep
			// their IDs out of the map and do not take up an order number.
			if (eventArgs.Execute != ActionState.None) {
				lock (this) {
					// The current Count becomes the new index, so indexes stay dense and in
					// planning order. Within one plan, a repeated package ID makes Add throw.
					this.executingPackageOrderIndex.Add(eventArgs.PackageId, this.executingPackageOrderIndex.Count);
				}
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="ExecuteMsiMessageEventArgs"/>instance containing the event data.</param>
		private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs eventArgs) {
			// Engine callbacks share this object's state, so each handler holds the lock while it
			// reads or changes fields.
			lock (this) {
				// Waiting means a cancel request is pending. The question is asked here, inside
				// the engine callback, so the answer can be returned straight away as this event's
				// result.
				if (this.rootViewModel.Waiting) {
					this.QuestionCancelInstall();
				}
				// Returning Cancel tells the engine to stop applying. Once Canceled is true, every
				// later handler that sets a result also returns Cancel.
				eventArgs.Result = this.rootViewModel.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="ExecutePackageBeginEventArgs"/>instance containing the event data.</param>
		private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs eventArgs) {
			lock (this) {
				// Shows the name of the package that is starting before the cancel check runs.
				this.Message = GetPackageDispName(eventArgs.PackageId);
				if (this.rootViewModel.Waiting) {
					this.QuestionCancelInstall();
				}
				eventArgs.Result = this.rootViewModel.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="ApplyPhaseCountArgs"/>instance containing the event data.</param>
		private void ApplyPhaseCount(object sender, ApplyPhaseCountArgs eventArgs) {
			// For example, the engine may report 2 phases when packages are cached and then
			// executed, or 1 phase when only execution runs.
			this.progressPhases = eventArgs.PhaseCount;
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="ProgressEventArgs"/>instance containing the event data.</param>
		private void ApplyProgress(object sender, ProgressEventArgs eventArgs) {
			lock (this) {
				if (this.rootViewModel.Waiting) {
					this.QuestionCancelInstall();
				}
				eventArgs.Result = this.rootViewModel.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="CacheAcquireProgressEventArgs"/>instance containing the event data.</param>
		private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs eventArgs) {
			lock (this) {
				this.cacheProgress = eventArgs.OverallPercentage;
				// Overall progress is the average of the phase percentages. With 2 phases, cache
				// at 100 and execute at 40, Progress becomes (100 + 40) / 2 = 70, using integer
				// division.
				this.Progress = (this.cacheProgress + this.executeProgress) / this.progressPhases;
				if (this.rootViewModel.Waiting) {
					this.QuestionCancelInstall();
				}
				eventArgs.Result = this.rootViewModel.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="CacheCompleteEventArgs"/>instance containing the event data.</param>
		private void CacheComplete(object sender, CacheCompleteEventArgs eventArgs) {
			lock (this) {
				// Forces the cache share to full, so the execute percentage starts from half of
				// the bar when there are 2 phases.
				this.cacheProgress = 100;
				this.Progress = (this.cacheProgress + this.executeProgress) / this.progressPhases;
			}
		}

		/// <param name="sender">The source of the event.</param>
		/// <param name="eventArgs">The <see cref="ExecuteProgressEventArgs"/>instance containing the event data.</param>
		private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs eventArgs) {
			lock (this) {
				this.executeProgress = eventArgs.OverallPercentage;
				this.Progress = (this.cacheProgress + this.executeProgress) / this.progressPhases;
				// In embedded mode, both the current package percentage and the combined overall
				// value are sent on to the parent process.
				if (CadkonPlusBA.Model.Command.Display == Display.Embedded) {
					CadkonPlusBA.Model.Engine.SendEmbeddedProgress(eventArgs.ProgressPercentage, this.Progress);
				}
				if (this.rootViewModel.Waiting) {
					this.QuestionCancelInstall();
				}
				eventArgs.Result = this.rootViewModel.Canceled ? Result.Cancel : Result.Ok;
			}
		}
		
		private void QuestionCancelInstall() {			
			// Invoke blocks the engine thread until the user answers, because the message box must
			// run on the UI dispatcher thread.
			CadkonPlusBA.BootstrapperDispatcher.Invoke(new Action(() => {
				// Clearing Waiting first means the question is asked only once per request.
				this.rootViewModel.Waiting = false;
				// Only a Yes answer cancels; No lets the installation go on.
				this.rootViewModel.Canceled = MessageBoxResult.Yes == MessageBox.Show(
					CadkonPlusBA.View, 
					this.rootViewModel.GetTextFromRes("StrQuestionCancelInstallation"),
					CadkonPlusBA.MainViewModel.TextTitleMain,
					MessageBoxButton.YesNo,
					MessageBoxImage.Question);
			}));
		}
		
		/// <returns>The package dispname.</returns>
		/// <param name="packageId">Dispname ID</param>
		private string GetPackageDispName(string packageId) {
			// Maps a package ID from the bundle to the text shown in Message. Two entries map to
			// an empty string, which leaves the message blank while those packages run.
			string dispname = "";
			switch(packageId) {
				case "AdvanceCAD_Cz_package":
				dispname = "CAD basic cz";
				break;
				case "AdvanceCAD_En_package":
				dispname = "CAD basic en";
				break;
				case "AdvanceCAD_Pl_package":
				dispname = "CAD basic pl";
				break;
				case "AdvanceCAD_Patch_package":
				dispname = "CAD basic Patch";
				break;
				case "CadkonPlus_package":
				dispname = "CadkonPlus";
				break;
				case "CadkonPlusCz_package":
				dispname = "CadkonPlusCz";
				break;
				case "CadkonPlusEn_package":
				dispname = "CadkonPlusEn";
				break;
				case "CadkonPlusPl_package":
				dispname = "CadkonPlusPl";
				break;
				case "CadkonPlusDbCz_package":
				dispname = "CadkonPlusDbCz";
				break;
				case "CadkonPlusDbEn_package":
				dispname = "CadkonPlusDbEn";
				break;
				case "CadkonPlusDbPl_package":
				dispname = "CadkonPlusDbPl";
				break;
				case "CadkonPlusPatch_package":
				dispname = "CadkonPlus Patch";
				break;
				case "CadkonPlusCzPatch_package":
				dispname = "CadkonPlusCz Patch";
				break;
				case "CadkonPlusEnPatch_package":
				dispname = "CadkonPlusEn Patch";
				break;
				case "CadkonPlusPlPatch_package":
				dispname = "CadkonPlusPl Patch";
				break;
				case "CadkonPlusDbCzPatch_package":
				dispname = "CadkonPlusDbCz Patch";
				break;
				case "CadkonPlusDbEnPatch_package":
				dispname = "CadkonPlusDbEn Patch";
				break;
				case "CadkonPlusDbPlPatch_package":
				dispname = "CadkonPlusDbPl Patch";
				break;
				case "CadkonPlusHotfix_package":
				dispname = "CadkonPlus Hotfix";
				break;
				case "AbProtect_package":
				dispname = "AbProtect";
				break;
				case "AbSoftlockCz_package":
				dispname = "AbSoftlock cz";
				break;
				case "AbSoftlockEn_package":
				dispname = "AbSoftlock en";
				break;
				case "AbSoftlockPl_package":
				dispname = "AbSoftlock pl";
				break;
				case "VCredist_x86_2008SP1":
				dispname = "Microsoft Visual C++ Redistributable 2008 x86";
				break;
				case "VCredist_x64_2008SP1":
				dispname = "Microsoft Visual C++ Redistributable 2008 x64";
				break;
				case "VCredist_x86_2010SP1":
				dispname = "Microsoft Visual C++ Redistributable 2010 x86";
				break;
				case "VCredist_x64_2010SP1":
				dispname = "Microsoft Visual C++ Redistributable 2010 x64";
				break;
				case "VCredist_x86_2012":
				dispname = "Microsoft Visual C++ Redistributable 2012 x86";
				break;
				case "VCredist_x64_2012":
				dispname = "Microsoft Visual C++ Redistributable 2012 x64";
				break;
				case "Netfx35":
				dispname = "Microsoft .NET Framework 3.5";
				break;
				case "Microsoft .NET Framework 4":
				dispname = "";
				break;
				case "AccessDatabaseEngine_X64":
				dispname = "Microsoft Access Database Engine 2010";
				break;
				case "Office 2010 kb2516475 x64":
				dispname = "";
				break;
				case "GraitecBIMConnectx64":
				dispname = "GraitecBIMConnectx64";
				break;
				default:
				// Any ID that is not listed is shown as it is, so new packages still show
				// something readable.
				dispname = packageId;
				break;
			}
			return dispname;
		}
	}
}
