using System;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace Setup.Bootstrapper {
	/// <summary>
	/// Winows Model view
	/// </summary>
	public class Model {

		/// <summary>
		/// Cached on the first read of Version and reused afterwards.
		/// </summary>
		private Version version = null;
		
		/// <summary>
		/// Constructor inicjalizuje model danymi + wartości domyślne.
		/// </summary>						
		public Model(BootstrapperApplication bootstrapper) {
			this.Bootstrapper = bootstrapper;		
			this.PlannedAction = LaunchAction.Unknown;			
			// Stays zero unless set elsewhere; Run passes it to Engine.Quit as the process exit
			// code.
			this.Result = 0;
		}

		/// <summary>
		/// Silnik instalatora.
		/// </summary>
		/// <value>Engine.</value>
		public BootstrapperApplication Bootstrapper {
			get;
			private set;
		}

		/// <summary>
		/// Parametry przekazane do silnika instalatora.
		/// </summary>
		/// <value>Command.</value>
		public Command Command {
			get {
				return this.Bootstrapper.Command;
			}
		}

		public Engine Engine {
			get {
				return this.Bootstrapper.Engine;
			}
		}

		public int Result {
			get;
			set;
		}

		/// <summary>
		/// Planowana akcja.
		/// </summary>
		/// <value>The planned action.</value>		
		public LaunchAction PlannedAction {
			get;
			set;
		}

		/// <summary>
		/// Wersja aplikacji
		/// </summary>
		/// <value>The version.</value>
		public Version Version {
			get {
				if (null == this.version) {
					Assembly assembly = Assembly.GetExecutingAssembly();
					FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
					// Uses the file version, not the assembly version; a missing or non-numeric
					// FileVersion makes the Version constructor throw here.
					this.version = new Version(fvi.FileVersion);
				}
				return this.version;
			}
		}
				
		/// <summary>
		/// Nazwa instalowanego produktu.
		/// </summary>
		/// <value>Nam eof the product.</value>
		public string ProductName {
			get {			
				// Each variable getter returns null when the Burn variable is not defined, so
				// callers must handle null.
				if (!this.Engine.StringVariables.Contains("WixBundleName")) {
					return null;
				}
				return this.Engine.StringVariables["WixBundleName"];
			}
		}

		/// <summary>
		/// Folder instalacji Aplikacji.
		/// </summary>
		/// <value>The install directory.</value>
		public string InstallDirectory {
			get {
				if (!this.Engine.StringVariables.Contains("CkInstallFolder")) {
					return null;
				}
				return this.Engine.StringVariables["CkInstallFolder"];
			}
			set {
				// Setting a value creates or overwrites the Burn variable, and later engine steps
				// read the new value.
				this.Engine.StringVariables["CkInstallFolder"] = value;
			}
		}

		/// <summary>
		/// Backup folder instalacji na Aplikacji.
		/// </summary>
		/// <value>The install directory.</value>
		public string CkProgramDataFolderBackup {
			get {
				if (!this.Engine.StringVariables.Contains("CkProgramDataFolderBackup")) {
					return null;
				}
				return this.Engine.StringVariables["CkProgramDataFolderBackup"];
			}
			set
			{
			    Engine.StringVariables["CkProgramDataFolderBackup"] = value;
			}
		}

		/// <summary>
		/// Moduły Softlock.
		/// </summary>
		/// <value>The softlock modules.</value>
		public string CkSoftlockModules {
			get {
				if (!this.Engine.StringVariables.Contains("CkSoftlockModules")) {
					return null;
				}
				return this.Engine.StringVariables["CkSoftlockModules"];
			}
			set
			{
			    Engine.StringVariables["CkSoftlockModules"] = value;
			}
		}

		/// <summary>
		/// Folder danych Aplikacji.
		/// </summary>
		/// <value>The program data directory.</value>
		public string CkProgramDataFolder {
			get {
				if (!this.Engine.StringVariables.Contains("CkProgramDataFolder")) {
					return null;
				}
				return this.Engine.StringVariables["CkProgramDataFolder"];
			}
		}

		/// <summary>
		/// Directory instalatora. W przypadku wywołania install jest to current directory pracy instalatora.
		/// </summary>
		/// <value>The layout directory.</value>
		public string LayoutDirectory {
			get {
				if (!this.Engine.StringVariables.Contains("WixBundleLayoutDirectory")) {
					return null;
				}
				return this.Engine.StringVariables["WixBundleLayoutDirectory"];
			}
			set
			{
			    Engine.StringVariables["WixBundleLayoutDirectory"] = value;
			}
		}

		/// <summary>
		/// Tag zestawu instalacyjnego.
		/// </summary>
		/// <value>The bundle tag.</value>
		public string BundleTag {
			get {
				if (!this.Engine.StringVariables.Contains("WixBundleTag")) {
					return null;
				}
				return this.Engine.StringVariables["WixBundleTag"];
			}
		}		

		/// <summary>
		/// Sprawdzenie czy wspierany OS.
		/// </summary>
		/// <value><c>true</c> if is supported system; otherwise, <c>false</c>.</value>
		public bool IsSupportedSystem {
			get {
				Version minVersion = new Version(6, 0);
				string os = this.Engine.StringVariables.Contains("VersionNT64") ? this.Engine.StringVariables["VersionNT64"] : "0.0.0.0";
				return new Version(os) >= minVersion;
			}
		}	

		/// <summary>
		/// Sprawdzenie czt bundle jest hotfixem
		/// </summary>
		/// <value><c>true</c> if bundle is hotfix; otherwise, <c>false</c>.</value>
		public bool BundleIsPatch {
			get {			
				if (this.BundleTag == null) {
					return false;
				}			
				// This is a case-sensitive substring match. A tag such as "CkPatchHotfix" makes
				// both this and BundleIsSpecHotfix true.
				return this.BundleTag.Contains("Hotfix");
			}
		}

		/// <summary>
		/// Sprawdzenie czt bundle jest patchem
		/// </summary>
		/// <value><c>true</c> if bundle is patch; otherwise, <c>false</c>.</value>
		public bool BundleIsSpecHotfix {
			get {			
				if (this.BundleTag == null) {
					return false;
				}			
				return this.BundleTag.Contains("CkPatch");
			}
		}

		public bool IsLangEnCompile {
			get {			
				if (!this.Engine.StringVariables.Contains("CkLanguage")) {
					return false;
				}				
				// This is an exact, case-sensitive match. "en" or a missing variable gives false,
				// so both language flags can be false at once.
				return this.Engine.StringVariables["CkLanguage"].Equals("EN");
			}
		}      
       
		public bool IsLangPlCompile {
			get {			
				if (!this.Engine.StringVariables.Contains("CkLanguage")) {
					return false;
				}			
				return this.Engine.StringVariables["CkLanguage"].Equals("PL");
			}
		} 
	}
}
