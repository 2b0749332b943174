using System.Windows.Forms;
using SewageCommands.CreateShaftBlock;

namespace SewageCommands.AttributeForm
{
    /// <summary> Opens the attribute format dialog on a block's settings, which it edits in place. </summary>
    public static class AttributeController
    {
        public static void StartForm(ShaftBlockSettings settings)
        {
            using (var form = new AttributeData())
            {
                form.Initialize(settings);
                form.ShowDialog();
            }
        }
    }
}
