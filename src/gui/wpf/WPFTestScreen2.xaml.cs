using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for WPFTestScreen2.xaml
    /// </summary>
    public partial class WPFTestScreen2 : UserControl
    {
        public WPFTestScreen2()
        {
            // Loads the content defined in XAML. Named elements are null until this runs.
            InitializeComponent();
        }
    }
}
