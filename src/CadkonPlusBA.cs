using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Forms;
using Setup.Bootstrapper.Properties;  //Dla klasy zasobów

[assembly: BootstrapperApplication(typeof(Setup.Bootstrapper.CadkonPlusBA))]

namespace Setup.Bootstrapper {
	/// <summary>
	/// CadkonPlus Bootstrapper
	/// </summary>
	public class CadkonPlusBA : BootstrapperApplication {


		/// <summary>
		/// Instacja aplikacji bootstrap IstallerBundle.exe
		/// </summary>
		public static CadkonPlusBA App {
			// Set at the start of Run. Until then, Log does nothing.
			get;
			private set;
		}

		/// <summary>
		/// Model danych
		/// </summary>
		public static Model Model {
			get;
			private set;
		}

		/// <summary>
		/// Obługa logiki okna aplikacji głownej
		/// </summary>
		public static MainViewModel MainViewModel {
			get;
			private set;
		}

		/// <summary>
		/// Główne okno aplikacji
		/// </summary>
		public static MainWindow View {
			get;
			private set;
		}

		/// <summary>
		/// Czy okno aplikacji jest dostępne
		/// </summary>
		/// <value><c>true</c> if this instance is view; otherwise, <c>false</c>.</value>
		public static bool IsView {
			get {
				// Null when Display is neither Passive nor Full, because only those modes create
				// the window.
				return View != null;
			}
		}

		/// <summary>
		/// Wątek w kontekście którego wykonywana jest aplikacja
		/// </summary>
		/// <value>The bootstrapper dispatcher.</value>
		public static Dispatcher BootstrapperDispatcher {
			get;
			private set;
		}

		/// <summary>
		/// Planowanie operacji instalcji produktu
		/// </summary>
		/// <param name="action">Action.</param>
		public static void Plan(LaunchAction action) {
			// The action is stored before planning so it can be read while plan events arrive.
			Model.PlannedAction = action;
			Model.Engine.Plan(Model.PlannedAction);
		} 

		/// <summary>
		/// Log zdarzeń instalatora
		/// </summary>
		/// <param name="level">Poziom logowania</param>
		/// <param name="message">Komunikat</param>
		public static void Log(LogLevel level, string message) {
		    if (App != null)
		    {
		        App.Engine.Log(level, message);
		    }
		}

		/// <summary>
		/// Planowanie layout instalatora
		/// </summary>
		public static void PlanLayout() {
			
			Log(LogLevel.Verbose, "PlanLayout...");

			try {

				// With no layout folder on the command line, the current directory is the default.
				// Only the Full UI lets the user choose another folder before planning.
				if (string.IsNullOrEmpty(Model.Command.LayoutDirectory)) {

					Model.LayoutDirectory = Directory.GetCurrentDirectory();
					if (Model.Command.Display == Display.Full) {

						// The folder dialog must run on the UI dispatcher, and Invoke waits for it
						// to close.
						BootstrapperDispatcher.Invoke(new Action(() => {
							using (FolderBrowserDialog ofd = new FolderBrowserDialog()) {
								ofd.RootFolder = Environment.SpecialFolder.MyComputer;
								ofd.SelectedPath  = Model.LayoutDirectory;
								var result = ofd.ShowDialog();
								if (DialogResult.OK == result) {
									Model.LayoutDirectory = ofd.SelectedPath;
									Plan(Model.Command.Action);
								}
								else {
									// Cancelling the dialog closes the main window without
									// planning.
									View.Close();	
								}
							}
						}));
					}
					else {
						Plan(Model.Command.Action);
					}

				}
				else {
					Model.LayoutDirectory = Model.Command.LayoutDirectory;
					Plan(Model.Command.Action);
				}
			}
			catch (Exception x) {
				// Exceptions are only logged, and no plan is started.
				Log(LogLevel.Error, "Exception - PlanLayout >> " + x.Message);
			}
		}

		/// <summary>
		/// Uruchomienie objektu BootstrapperApplication
		/// </summary>
		protected override void Run() {
			try {
				//1. Per Aplikacja
				CadkonPlusBA.App = this;
				// App is set first so that Log works. The dispatcher is captured on this thread
				// before the view models are created, because handlers marshal back to it.
				this.Engine.Log(LogLevel.Verbose, "Launching custom CadkonPlusBA");
				CadkonPlusBA.BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
                
				//2. Per Model i ViewModel
				CadkonPlusBA.Model = new Model(this);              
				CadkonPlusBA.MainViewModel = new MainViewModel(this);
				
				//3. Obsługa właściwa
				//3.a) parametry uruchomienia instalatora -?
				if (CadkonPlusBA.Model.Command.Action == LaunchAction.Help) {
					// The splash screen is closed before the help box so the box is not hidden.
					// Help exits with 0 without running Detect.
					Model.Engine.CloseSplashScreen();			
					string message = "";
					message += "Command-line argument\tLaunchAction value";
					message += "\n";
					message += "\n";
					message += "/layout\t\t\tLayout - create a local image of the bootstrapper";
					message += "\n";
					message += "/help, /?\t\t\tHelp";
					message += "\n";
					message += "/uninstall\t\t\tUninstall (or install if not installed)";
					message += "\n";
					message += "/install or no argument\tInstall";
					message += "\n";
					message += "/modify\t\t\tModify (or install if not installed)";
					message += "\n";
					message += "/repair\t\t\tRepair (or install if not installed)";
					message += "\n";
					message += "\n";
					message += "-passive\t\t\tProgress bar only install";
					message += "\n";
					message += "-q, -quiet, -s, -silent\t\tSilent install";
					message += "\n";
					message += "-l, -log\t\t\tLog to a specific file";
					message += "\n";
					message += "\n";
					message += "CADKON+ properties:";
					message += "\n";
					message += "InstallFolder\t\tChange install folder";
					message += "\n";
					message += "InstallModules\t\tChange install modules (Arch,MEP,Basic)";
					message += "\n";
					message += "\n";
					message += "Sample:";
					message += "\n";
					message += "SetupCadkonPlus.exe  InstallFolder=\"C:\\Program Files\\VelteLio\\Cadkon+ 2016\"";
					message += "\n";
					message += "SetupCadkonPlus.exe  InstallModules=\"Arch,MEP\"";
                    System.Windows.MessageBox.Show(message);
					this.Engine.Quit(0);
					return;
				}

				//3.b) Standardowa
				
				if (CadkonPlusBA.Model.Command.Display == Display.Passive ||
				    CadkonPlusBA.Model.Command.Display == Display.Full) {
			        this.Engine.Log(LogLevel.Verbose, "Creating a UI CadkonPlusBA.");
			        // The UI language is set before the window is constructed so the window uses
			        // it.
			        Switcher.UserUiLanguage = Switcher.GetSystemLanguage();
			        CadkonPlusBA.View = new MainWindow(CadkonPlusBA.MainViewModel);
			    }

			    // The splash closes at once for non-Full display or for layout. A Full install
			    // closes it later through the timer.
			    if (CadkonPlusBA.Model.Command.Display != Display.Full || CadkonPlusBA.Model.Command.Action == LaunchAction.Layout)
			    {
			        //Logo i okno progresu bez opóźnienia
			        CadkonPlusBA.Model.Engine.CloseSplashScreen();
			    }
			    else
			    {
			        //Logo i okno progresu z opóźnieniem
			        CadkonPlusBA.MainViewModel.InstallationViewModel.StartTimeSplashScreen();
			    }

			    // Detect only starts detection. Dispatcher.Run blocks until the dispatcher is shut
			    // down, and only then does Quit send Model.Result.
			    this.Engine.Detect();
			    Dispatcher.Run();
			    this.Engine.Log(LogLevel.Verbose, "Quit custom CadkonPlusBA");
			    this.Engine.Quit(CadkonPlusBA.Model.Result);

			}

			catch (Exception x) {
				this.Engine.Log(LogLevel.Error, "Exception - CadkonPlusBA.Run >> " + x.Message);
				System.Windows.MessageBox.Show("CadkonPlusBA.Run - Exception >> " + x.Message);
				this.Engine.Quit(x.HResult);
			}
		}

	    public CadkonPlusBA()
	    {
	    }
	}
}
