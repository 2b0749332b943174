/*
 * Receives pairs of sewage objects and their ObjectMassnahmes in a single SetObjectMassnahmes
 * call.
 */
using System;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung
{
    interface ISanierungDataSource
    {
        void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, Inventory.CAD.ObjectMassnahmes>> objs);
    }
}
