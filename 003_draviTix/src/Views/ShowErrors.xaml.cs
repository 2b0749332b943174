namespace _draviTix.Views
{
    /// <summary> Lists the errors of a NAS load (one per line). </summary>
    public partial class ShowErrors : System.Windows.Window
    {
        public ShowErrors(string errorText)
        {
            InitializeComponent();
            DataContext = errorText;
        }
    }
}
