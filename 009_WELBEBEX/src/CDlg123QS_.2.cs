using System.Windows.Forms;

using C123Helper;

namespace WELBEBEX
{
}
