using System.Windows.Controls;

namespace POSCelulares_WPF.CustomControls
{
    /// <summary>
    /// Interaction logic for AccentColorPicker.xaml
    /// </summary>
    public partial class AccentColorPicker : UserControl
    {
        /// <summary>
        /// The grid is empty; the control only loads its markup.
        /// </summary>
        public AccentColorPicker()
        {
            InitializeComponent();
        }
    }
}
