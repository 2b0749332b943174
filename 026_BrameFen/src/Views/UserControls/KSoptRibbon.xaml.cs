using System.Windows.Controls;

namespace BrameFen.Views.UserControls
{
    /// <summary>
    /// The editor window's ribbon; KSoptView hooks its menu items and delete buttons.
    /// </summary>
    public partial class KSoptRibbon : UserControl
    {
        public KSoptRibbon()
        {
            InitializeComponent();
        }
    }
}
