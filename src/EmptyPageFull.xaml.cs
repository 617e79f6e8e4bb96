/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
namespace Setup.Bootstrapper
{
    using System.Windows.Controls;

    public partial class EmptyPageFull : UserControl
    {
        public EmptyPageFull()
        {
            this.InitializeComponent();
        }
    }
}
