/*
 * Language picker control: when its combo box selection changes, the selected item's Tag is used
 * as the language code, first for Switcher and then for the host page.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Setup.Bootstrapper;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for ChangeLangArea.xaml
    /// </summary>
    public partial class ChangeLangArea : UserControl
    {
        [DefaultValue(null)]
        public UserControl ParentPageWiew { get; set; }

        public ChangeLangArea()
        {
            InitializeComponent();
        }

        private void cbLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Switcher.ChangeLanguage((((ComboBox)sender).SelectedItem as ComboBoxItem).Tag.ToString(), ParentPageWiew);

            // The host page is told only when ParentPageWiew is set and implements ISwitchable.
            // Otherwise only Switcher gets the new language.
            if (ParentPageWiew != null && ParentPageWiew is ISwitchable)
                (ParentPageWiew as ISwitchable).ChangeLanguage((((ComboBox)sender).SelectedItem as ComboBoxItem).Tag.ToString());
        }
    }
}
