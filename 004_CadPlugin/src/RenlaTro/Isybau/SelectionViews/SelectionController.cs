/*
 * Lets the user pick one name through a modal SelectionView. The chosen name is returned on OK and
 * null otherwise, and the dialog is disposed when the call returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CadPlugin.RenlaTro.Isybau.SelectionViews
{
    internal class SelectionController : IIsybauElementSelection
    {
        public string SelectName(IEnumerable<string> names)
        {
            using (SelectionView v = new SelectionView())
            {
                v.Initialize(names);

                string result = null;
                if (v.ShowDialog() == DialogResult.OK)
                {
                    result = v.Result;
                }

                return result;
            }
        }

        public string SelectStartingShaft(IEnumerable<string> shafts)
        {
            return SelectName(shafts);
        }
    }
}
