using System.Windows;
using System.Windows.Controls;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for PageFullArea.xaml
    /// </summary>
    public partial class PageFullArea : UserControl
    {
        /// <summary>
        /// Shows pages taller than 400, or with no set Height. The title bar is hidden while this
        /// area is visible.
        /// </summary>
        public PageFullArea()
        {
            InitializeComponent();
        }
    }
}
