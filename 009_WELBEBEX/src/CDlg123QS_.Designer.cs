namespace WELBEBEX
{
    using System.Windows.Forms;
    using Microsoft.Win32;
}
