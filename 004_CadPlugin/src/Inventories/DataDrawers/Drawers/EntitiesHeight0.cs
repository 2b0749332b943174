/*
 * Moves drawing entities to one Z level (0 by default) and keeps their X and Y. SetZ tries each
 * supported entity type in turn through an `as` cast. A failed cast gives null, which CheckEntity
 * rejects, so the next type is tried, and the first match ends the search. Entities of any other
 * type are left as they are.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DataDrawers.Drawers;

internal class EntitiesHeight0
{
    public static void SetZ(IEnumerable<Entity> entities, Transaction tr, double newZ = 0)
    {
        foreach (var e in entities)
        {
            if (SetZ(e as Line, newZ, tr)) continue;
            if (SetZ(e as BlockReference, newZ, tr)) continue;
            if (SetZ(e as Circle, newZ, tr)) continue;
            if (SetZ(e as DBPoint, newZ, tr)) continue;
            if (SetZ(e as Polyline, newZ, tr)) continue;
            if (SetZ(e as Polyline3d, newZ, tr)) continue;
            if (SetZ(e as DBText, newZ, tr)) continue;
            if (SetZ(e as MText, newZ, tr)) continue;
        }
    }

    /// <summary>
    /// Null means the cast did not match. Otherwise the entity is opened for write when needed,
    /// because the setters below modify it.
    /// </summary>
    private static bool CheckEntity(Entity? e)
    {
        if (e == null) return false;
        if (!e.IsWriteEnabled) e.UpgradeOpen();
        
        return true;
    }

    private static bool SetZ(Line? l, double z, Transaction tr)
    {
        if (!CheckEntity(l)) return false;

        l!.StartPoint = new Point3d(l.StartPoint.X, l.StartPoint.Y, z);
        l.EndPoint = new Point3d(l.EndPoint.X, l.EndPoint.Y, z);

        return true;
    }

    private static bool SetZ(BlockReference? br, double z, Transaction tr)
    {
        if (!CheckEntity(br)) return false;

        // The reference is moved by the Z difference through a transformation rather than by
        // assigning Position. A block at Z 5 with target 0 gets d = 5 and is displaced by -5.
        var d = br!.Position.Z - z;
        var offsetMatrix = Matrix3d.Displacement(new Vector3d(0, 0, -d));
        br.TransformBy(offsetMatrix);

        return true;
    }

    private static bool SetZ(Circle? c, double z, Transaction tr)
    {
        if (!CheckEntity(c)) return false;

        c!.Center = new Point3d(c.Center.X, c.Center.Y, z);

        return true;
    }

    private static bool SetZ(DBPoint? p, double z, Transaction tr)
    {
        if (!CheckEntity(p)) return false;

        p!.Position = new Point3d(p.Position.X, p.Position.Y, z);

        return true;
    }

    private static bool SetZ(Polyline? pl, double z, Transaction tr)
    {
        if (!CheckEntity(pl)) return false;

        // A 2D polyline's vertices lie in a plane at its Elevation, so this one assignment moves
        // all of them.
        pl!.Elevation = z;

        return true;
    }

    private static bool SetZ(Polyline3d? pl, double z, Transaction tr)
    {
        if (!CheckEntity(pl)) return false;
        
        // 3D polyline vertices carry their own Z, so the transaction is passed on to the SetZ
        // helper called here.
        pl!.SetZ(tr, z);
        
        return true;
    }

    private static bool SetZ(DBText? t, double z, Transaction tr)
    {
        if (!CheckEntity(t)) return false;

        t!.Position = new Point3d(t.Position.X, t.Position.Y, z);

        return true;
    }
    private static bool SetZ(MText? t, double z, Transaction tr)
    {
        if (!CheckEntity(t)) return false;

        t!.Location = new Point3d(t.Location.X, t.Location.Y, z);

        return true;
    }
}
