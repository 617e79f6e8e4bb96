/*
 * Main installer window. It uses the view model as its data context and passes it the native
 * window handle. It then registers itself with Switcher as the page host and applies the user's UI
 * language. Navigate shows a page either in a compact area below a title or in a full-size area,
 * chosen by the page's height. The overload with state also hands that state to the page, which
 * must be ISwitchable. A close request runs the view model's exit command, and the window's own
 * close is cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MainViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();

            // EnsureHandle creates the Win32 handle before the window is shown, so the view model
            // has a valid handle from construction on.
            viewModel.ViewWindowHandle = new WindowInteropHelper(this).EnsureHandle();

            // Registering here makes this window the target of later Switcher navigation. The
            // language is applied only afterwards, with no page given.
            Switcher.pageSwitcher = this;
            Switcher.ChangeLanguage(Switcher.UserUiLanguage, null);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            CadkonPlusBA.MainViewModel.ExitCommand.Execute(null);
            // Cancelling keeps the window open at this point; ending the program is left to the
            // exit command.
            e.Cancel = true;
            base.OnClosing(e);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Set initial location to center of the display the first time
            // the window gets rendered.
            if (IsActive && WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                // Switching to Manual makes the centering run once, on the first size change while
                // the window is active. Later resizes keep the position.
                WindowStartupLocation = WindowStartupLocation.Manual;
                // Example: on a 1920-pixel-wide screen a 600-pixel-wide window gets Left = 960 -
                // 300 = 660.
                Left = SystemParameters.PrimaryScreenWidth / 2.0 - ActualWidth / 2.0;
                Top = SystemParameters.PrimaryScreenHeight / 2.0 - ActualHeight / 2.0;
            }
        }

        public void Navigate(UserControl nextPage)
        {
            // Height is the page's declared Height. An unset Height is NaN, which fails this test,
            // so such a page goes to the full area.
            if (nextPage.Height <= 400) //400 minimum height for next title ui
            {
                spTitle.Visibility = Visibility.Visible;
                spFull.Visibility = Visibility.Collapsed;
                this.PageArea.pageContent.Content = nextPage;
            }
            else
            {
                spTitle.Visibility = Visibility.Collapsed;
                spFull.Visibility = Visibility.Visible;
                this.PageFullArea.pageContent.Content = nextPage;
            }
            
        }

        public void Navigate(UserControl nextPage, object state)
        {
            // The content is replaced before the ISwitchable check, so a rejected page stays
            // displayed when the exception is thrown.
            Navigate(nextPage);

            var changeable = nextPage as ISwitchable;
            if (changeable != null)
                changeable.UtilizeState(state);
            else
                throw new ArgumentException("NextPage is not ISwitchable! " + nextPage.Name.ToString());
        }        
    }
}
