/*
 * Contract for drawing one Punkt of a sewage object at a given position. The implementer uses the
 * transaction data, block associations and drawer manager it is passed, and returns a
 * BlockReference.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;

namespace CadPlugin.Inventories.DrawerControllers
{
    interface ICustomDrawerPunkt
    {
        BlockReference Draw(CadPlugin.Common.TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer);
    }
}
