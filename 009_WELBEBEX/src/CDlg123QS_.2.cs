using System.Windows.Forms;


namespace WELBEBEX
{
}
