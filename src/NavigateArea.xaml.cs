/*
 * Navigation bar control with four buttons: Back, Next, Cancel and Start install. Each button has
 * dependency properties for caption, enabled state, visibility and command, so a page can set or
 * bind them. The start-install button also shows a shield icon, whose visibility is decided in the
 * constructor from UacHelper and can later be changed through a plain wrapper property. Two
 * hyperlink handlers pass a link's target to Process.Start, one as an absolute URI and one as a
 * local path. Both swallow any exception.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;


namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for NavigateArea.xaml
    /// </summary>
    public partial class NavigateArea : UserControl
    {
        /// <summary>
        /// CLR wrapper for the dependency property. WPF bindings and XAML call SetValue directly
        /// and bypass this getter and setter, so logic added here would not run for them.
        /// </summary>
        public string ButtonBackContent
        {
            get { return (string)GetValue(ButtonBackContentProperty); }
            set { SetValue(ButtonBackContentProperty, value); }
        }
        /// <summary>
        /// Registered with a default of "", so an unset caption reads as an empty string rather
        /// than null.
        /// </summary>
        public static readonly DependencyProperty ButtonBackContentProperty =
            DependencyProperty.Register("ButtonBackContent", typeof(string), typeof(NavigateArea), new PropertyMetadata(""));

        /// <summary>
        /// Same wrapper pattern. Reads false until a value is set or bound.
        /// </summary>
        public bool ButtonBackIsEnabled
        {
            get { return (bool)GetValue(ButtonBackIsEnabledProperty); }
            set { SetValue(ButtonBackIsEnabledProperty, value); }
        }
        /// <summary>
        /// No metadata is given, so the default is false, the bool type default.
        /// </summary>
        public static readonly DependencyProperty ButtonBackIsEnabledProperty =
            DependencyProperty.Register("ButtonBackIsEnabled", typeof(bool), typeof(NavigateArea));

        /// <summary>
        /// Unset visibility reads Visible, since that is the enum's zero value.
        /// </summary>
        public Visibility ButtonBackVisibility
        {
            get { return (Visibility)GetValue(ButtonBackVisibilityProperty); }
            set { SetValue(ButtonBackVisibilityProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so it takes the type default, like the other visibility
        /// properties.
        /// </summary>
        public static readonly DependencyProperty ButtonBackVisibilityProperty =
            DependencyProperty.Register("ButtonBackVisibility", typeof(Visibility), typeof(NavigateArea));

        /// <summary>
        /// Reads null until a command is set or bound.
        /// </summary>
        public ICommand ButtonBackCommand
        {
            get { return (ICommand)GetValue(ButtonBackCommandProperty); }
            set { SetValue(ButtonBackCommandProperty, value); }
        }
        public static readonly DependencyProperty ButtonBackCommandProperty =
            DependencyProperty.Register("ButtonBackCommand", typeof(ICommand), typeof(NavigateArea));


        /// <summary>
        /// The Next group repeats the Back pattern: an empty-string caption, enabled false, Visible
        /// and a null command by default.
        /// </summary>
        public string ButtonNextContent
        {
            get { return (string)GetValue(ButtonNextContentProperty); }
            set { SetValue(ButtonNextContentProperty, value); }
        }
        public static readonly DependencyProperty ButtonNextContentProperty =
            DependencyProperty.Register("ButtonNextContent", typeof(string), typeof(NavigateArea), new PropertyMetadata(""));

        public bool ButtonNextIsEnabled
        {
            get { return (bool)GetValue(ButtonNextIsEnabledProperty); }
            set { SetValue(ButtonNextIsEnabledProperty, value); }
        }
        public static readonly DependencyProperty ButtonNextIsEnabledProperty =
            DependencyProperty.Register("ButtonNextIsEnabled", typeof(bool), typeof(NavigateArea));

        public Visibility ButtonNextVisibility
        {
            get { return (Visibility)GetValue(ButtonNextVisibilityProperty); }
            set { SetValue(ButtonNextVisibilityProperty, value); }
        }
        public static readonly DependencyProperty ButtonNextVisibilityProperty =
            DependencyProperty.Register("ButtonNextVisibility", typeof(Visibility), typeof(NavigateArea));

        public ICommand ButtonNextCommand
        {
            get { return (ICommand)GetValue(ButtonNextCommandProperty); }
            set { SetValue(ButtonNextCommandProperty, value); }
        }
        public static readonly DependencyProperty ButtonNextCommandProperty =
            DependencyProperty.Register("ButtonNextCommand", typeof(ICommand), typeof(NavigateArea));


        /// <summary>
        /// Cancel group, with the same defaults as Back and Next.
        /// </summary>
        public string ButtonCancelContent
        {
            get { return (string)GetValue(ButtonCancelContentProperty); }
            set { SetValue(ButtonCancelContentProperty, value); }
        }
        public static readonly DependencyProperty ButtonCancelContentProperty =
            DependencyProperty.Register("ButtonCancelContent", typeof(string), typeof(NavigateArea), new PropertyMetadata(""));

        public bool ButtonCancelIsEnabled
        {
            get { return (bool)GetValue(ButtonCancelIsEnabledProperty); }
            set { SetValue(ButtonCancelIsEnabledProperty, value); }
        }
        public static readonly DependencyProperty ButtonCancelIsEnabledProperty =
            DependencyProperty.Register("ButtonCancelIsEnabled", typeof(bool), typeof(NavigateArea));

        public Visibility ButtonCancelVisibility
        {
            get { return (Visibility)GetValue(ButtonCancelVisibilityProperty); }
            set { SetValue(ButtonCancelVisibilityProperty, value); }
        }
        public static readonly DependencyProperty ButtonCancelVisibilityProperty =
            DependencyProperty.Register("ButtonCancelVisibility", typeof(Visibility), typeof(NavigateArea));

        public ICommand ButtonCancelCommand
        {
            get { return (ICommand)GetValue(ButtonCancelCommandProperty); }
            set { SetValue(ButtonCancelCommandProperty, value); }
        }
        public static readonly DependencyProperty ButtonCancelCommandProperty =
            DependencyProperty.Register("ButtonCancelCommand", typeof(ICommand), typeof(NavigateArea));

        /// <summary>
        /// Start-install group, with the same defaults. Its icon is handled separately below.
        /// </summary>
        public string ButtonStartInstallContent
        {
            get { return (string)GetValue(ButtonStartInstallContentProperty); }
            set { SetValue(ButtonStartInstallContentProperty, value); }
        }
        public static readonly DependencyProperty ButtonStartInstallContentProperty =
            DependencyProperty.Register("ButtonStartInstallContent", typeof(string), typeof(NavigateArea), new PropertyMetadata(""));

        public bool ButtonStartInstallIsEnabled
        {
            get { return (bool)GetValue(ButtonStartInstallIsEnabledProperty); }
            set { SetValue(ButtonStartInstallIsEnabledProperty, value); }
        }
        public static readonly DependencyProperty ButtonStartInstallIsEnabledProperty =
            DependencyProperty.Register("ButtonStartInstallIsEnabled", typeof(bool), typeof(NavigateArea));

        public Visibility ButtonStartInstallVisibility
        {
            get { return (Visibility)GetValue(ButtonStartInstallVisibilityProperty); }
            set { SetValue(ButtonStartInstallVisibilityProperty, value); }
        }
        public static readonly DependencyProperty ButtonStartInstallVisibilityProperty =
            DependencyProperty.Register("ButtonStartInstallVisibility", typeof(Visibility), typeof(NavigateArea));

        public ICommand ButtonStartInstallCommand
        {
            get { return (ICommand)GetValue(ButtonStartInstallCommandProperty); }
            set { SetValue(ButtonStartInstallCommandProperty, value); }
        }
        public static readonly DependencyProperty ButtonStartInstallCommandProperty =
            DependencyProperty.Register("ButtonStartInstallCommand", typeof(ICommand), typeof(NavigateArea));

        /// <summary>
        /// UAC shield
        /// </summary>
        public Visibility ButtonStartInstallIconVisibility
        {
            // Not a dependency property: it reads and writes the image element directly, so it
            // cannot be a binding target and raises no change notification.
            get { return btnIconStartInstall.Visibility; }
            set { btnIconStartInstall.Visibility = value; }
        }


        public NavigateArea()
        {
            // InitializeComponent must run first, because it creates btnIconStartInstall, which
            // the next statements set.
            InitializeComponent();
            // Set the icons
            btnIconStartInstall.Visibility =
            UacHelper.UacHelper.IsUacEnabled() && UacHelper.UacHelper.ShieldBitmapSource != null
                ? Visibility.Visible : Visibility.Collapsed;

            // Same condition as for the visibility. The shield bitmap is used only when UAC is
            // enabled and the bitmap exists; otherwise Source is cleared to null.
            btnIconStartInstall.Source =
            UacHelper.UacHelper.IsUacEnabled() && UacHelper.UacHelper.ShieldBitmapSource != null
            ? UacHelper.UacHelper.ShieldBitmapSource : null;
        }
        

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The absolute URI string is handed to Process.Start. Handled is set only when no
                // exception occurs, and any failure is silently ignored.
                Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch { }
        }
        private void HyperlinkLocalPath_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // LocalPath gives the file-system form of a file URI, with backslashes, before it
                // goes to Process.Start. Failures are ignored as in the handler above.
                Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.LocalPath));
                e.Handled = true;
            }
            catch { }
        }
    }
}
