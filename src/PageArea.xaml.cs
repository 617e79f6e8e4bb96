using System.Windows;
using System.Windows.Controls;

namespace Setup.Bootstrapper
{
    /// <summary>
    /// Interaction logic for PageArea.xaml
    /// </summary>
    public partial class PageArea : UserControl
    {
        /// <summary>
        /// Shows pages up to 400 high below the product title bar. MainWindow fills pageContent.
        /// </summary>
        public PageArea()
        {
            InitializeComponent();
        }
    }
}
