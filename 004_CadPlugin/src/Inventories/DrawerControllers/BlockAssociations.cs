/*
 * Builds, for one AutoCAD database, a two-level map from each main drawer type (V_101_xx) to the
 * drawer classes found by reflection in its ".Drawers" namespace, records a block name and folder
 * for each drawer, and loads those block definitions into the database through CADBlockHelper.
 * Initialize2d or Initialize3d must run once on an instance before GetBlockPath is useful; the two
 * differ only in the block chosen for the SMP drawers of V_101_01, V_101_02 and V_101_03. A second
 * Initialize call on the same instance throws from Dictionary.Add, since the map is never cleared.
 * GetBlockPath then looks up a (main type, drawer type) pair and logs an error and returns null
 * when no entry exists.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_02s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_08s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_09s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_10s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_11s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_12s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_13s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_15s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_16s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_18s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_19s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_20s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_21s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_22s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_23s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_24s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_25s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_26s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_27s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_28s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_29s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_30s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_31s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_33s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_34s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_35s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_36s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_37s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_38s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_39s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_40s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_41s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_42s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_50s;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_51s;
using MyLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Inventories.DrawerControllers
{
  /// <summary>
  /// All lookup state lives in the instance map, so each instance must be initialized for its own
  /// database.
  /// </summary>
  class BlockAssociations
  {
    /// <summary>
    /// Read by Initialize at call time and loaded into the database, but never added to the map, so
    /// GetBlockPath cannot return it.
    /// </summary>
    public static string PolygonBlockName = "Bauwerk";

    /// <summary>
    /// Outer key is a main drawer type, inner key a drawer class implementing ICustomDrawer; inner
    /// entries start as empty SingleBlock objects and are filled in place by SetBlock, so an entry
    /// never passed to SetBlock keeps null Name and Path.
    /// </summary>
    private Dictionary<Type, Dictionary<Type, SingleBlock>> types = new Dictionary<Type, Dictionary<Type, SingleBlock>>();
    /// <summary>
    /// Path holds the folder the block is loaded from, not a full file path; Name is the block name
    /// inside it.
    /// </summary>
    public class SingleBlock
    {
      public string Path { get; set; }
      public string Name { get; set; }
    }

    /// <summary>
    /// The map stays empty until Initialize2d or Initialize3d runs; GetBlockPath before that logs
    /// an error and returns null for every pair.
    /// </summary>
    public BlockAssociations()
    {
    }

    public void Initialize2d(Database db)
    {
      Initialize(db, false);
    }

    public void Initialize3d(Database db)
    {
      Initialize(db, true);
    }

    /// <summary>
    /// Steps must stay in this order: register the main types, discover their drawer classes, then
    /// fill and load blocks, because SetBlock indexes both levels of the map directly.
    /// </summary>
    private void Initialize(Database db, bool is3d)
    {
      var assembly = System.Reflection.Assembly.GetExecutingAssembly();
      var controllerClass = GetType();
      var controllerNsParts = controllerClass.Namespace;
      string drawerNs = controllerNsParts + ".MainDrawers";

      // Each main type may be added only once; a duplicate, or a repeated Initialize on this
      // instance, throws ArgumentException here.
      types.Add(typeof(V_101_01), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_02), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_03), new Dictionary<Type, SingleBlock>());

      types.Add(typeof(V_101_08), new Dictionary<Type, SingleBlock>());

      types.Add(typeof(V_101_09), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_10), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_11), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_12), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_13), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_14), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_15), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_16), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_17), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_18), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_19), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_20), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_21), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_22), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_23), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_24), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_25), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_26), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_27), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_28), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_29), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_30), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_31), new Dictionary<Type, SingleBlock>());

      //Kein type 32

      types.Add(typeof(V_101_33), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_34), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_35), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_36), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_37), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_38), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_39), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_40), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_41), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_42), new Dictionary<Type, SingleBlock>());

      //Kein type 43 außerhalb des Kanalnetzes

      types.Add(typeof(V_101_50), new Dictionary<Type, SingleBlock>());
      types.Add(typeof(V_101_51), new Dictionary<Type, SingleBlock>());

      // Takes the parent of V_101_01's namespace, e.g. a namespace ending in
      // ".MainDrawers.V_101_01s" becomes the one ending in ".MainDrawers", so the search below
      // covers every main drawer's namespace.
      drawerNs = typeof(V_101_01).Namespace;
      drawerNs = drawerNs.Substring(0, drawerNs.LastIndexOf('.'));
      // Contains is a substring test, so classes in any namespace containing that prefix are kept;
      // the null check skips types without a namespace.
      var namespaceDrawers = DI.LoadableTypes(assembly).Where(x => x.IsClass && x.Namespace != null && x.Namespace.Contains(drawerNs)).ToList();
      // GetInterface below matches by simple name, so any implemented interface named
      // ICustomDrawer qualifies, whatever its namespace.
      var drawer = typeof(ICustomDrawer);
      foreach (var typebase in types)
      {
        // Drawers must sit exactly in the main type's namespace plus ".Drawers"; the equality test
        // below excludes deeper namespaces.
        var tNs = typebase.Key.Namespace + ".Drawers";

        var myDrawers = namespaceDrawers.Where(x => x.Namespace == tNs && x.GetInterface(drawer.Name) != null).ToArray();
        // Where never returns null, so only the empty case matters; such a main type keeps an
        // empty inner map and any SetBlock for it throws KeyNotFoundException.
        if (myDrawers == null || myDrawers.Length == 0)
        {
          continue;
        }

        foreach (var data in myDrawers)
        {
          // Each class gets its own SingleBlock, so drawers that share a block name still have
          // separate entries.
          typebase.Value.Add(data, new SingleBlock());
        }
      }

      // Indexes both map levels directly, so a pair whose drawer class was not discovered above
      // throws KeyNotFoundException and stops Initialize; otherwise it fills the existing
      // SingleBlock, which is the object later returned by GetBlockPath, and loads the block into
      // db.
      Action<Type, Type, string, string> SetBlock = (type, subtype, name, path) =>
      {
        var tb = types[type];
        var block = tb[subtype];
        block.Name = name;
        block.Path = path;
        CADBlockHelper.LoadBlockFromOutside(db, block.Path, block.Name);
      };

      // Every block comes from this one folder (in Common Files), in 2D and in 3D.
      string blockPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\TALNORIO Blöcke\";
      // Loaded first and separately from the map, in both 2D and 3D.
      string blockName = PolygonBlockName;
      CADBlockHelper.LoadBlockFromOutside(db, blockPath, blockName);

      // Example: in 2D the V_101_01 SMP drawer gets "RegelSchacht", in 3D "cylinder"; the DMP
      // drawer below gets "Schachtdeckel" in both.
      blockName = "RegelSchacht";
      if (is3d)
      {
        blockName = "cylinder";
      }
      SetBlock(typeof(V_101_01), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s.Drawers.SMP), blockName, blockPath);
      SetBlock(typeof(V_101_01), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s.Drawers.DMP), "Schachtdeckel", blockPath);

      // blockName is reused, so each main type sets it again before its SMP call.
      blockName = "Schacht_Eckig";
      if (is3d)
      {
        blockName = "quader";
      }
      SetBlock(typeof(V_101_02), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_02s.Drawers.SMP), blockName, blockPath);
      SetBlock(typeof(V_101_02), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_02s.Drawers.DMP), "Schachtdeckel_Eckig", blockPath);

      // This reset is needed because blockName still holds V_101_02's value; without it V_101_03's
      // SMP would get "Schacht_Eckig" or "quader".
      blockName = "RegelSchacht";
      if (is3d)
      {
        blockName = "cylinder";
      }
      SetBlock(typeof(V_101_03), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s.Drawers.SMP), blockName, blockPath);
      SetBlock(typeof(V_101_03), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s.Drawers.DMP), "Schachtdeckel", blockPath);
      // From here on every name is fixed and is the same in 2D and 3D.
      SetBlock(typeof(V_101_03), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s.Drawers.SBW), "Bauwerkspunkt", blockPath);

      SetBlock(typeof(V_101_08), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_08s.Drawers.AP), "Anschlusspunkt_Haltung", blockPath);

      SetBlock(typeof(V_101_09), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_09s.Drawers.NN), "Anschlusspunkt", blockPath);
      SetBlock(typeof(V_101_10), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_10s.Drawers.GA), "Anschlusspunkt", blockPath);
      SetBlock(typeof(V_101_11), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_11s.Drawers.RA), "Anschlusspunkt", blockPath);
      SetBlock(typeof(V_101_12), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_12s.Drawers.SE), "Anschlusspunkt_Strasseneinlauf", blockPath);
      SetBlock(typeof(V_101_13), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_13s.Drawers.ER), "Rinne", blockPath);
      // V_101_14, V_101_15 and V_101_17 use the same three drawer class names with the same
      // blocks.
      SetBlock(typeof(V_101_14), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers.SBD), "Bauwerkspunkt_Haupt", blockPath);
      SetBlock(typeof(V_101_14), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers.KOP), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_14), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_15), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_15s.Drawers.SBD), "Bauwerkspunkt_Haupt", blockPath);
      SetBlock(typeof(V_101_15), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_15s.Drawers.KOP), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_15), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_15s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_16), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_16s.Drawers.ZLK), "Klaeranlage", blockPath);
      SetBlock(typeof(V_101_16), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_16s.Drawers.KOP), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_17), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s.Drawers.SBD), "Bauwerkspunkt_Haupt", blockPath);
      SetBlock(typeof(V_101_17), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s.Drawers.KOP), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_17), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      // Each of these main types has one drawer class named Shared, which receives the type's
      // single block.
      SetBlock(typeof(V_101_18), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_18s.Drawers.Shared), "Pumpe", blockPath);
      SetBlock(typeof(V_101_19), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_19s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_20), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_20s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_21), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_21s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_22), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_22s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_23), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_23s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      // A main type can have both a Shared and an SBW drawer; both get "Bauwerkspunkt" here.
      SetBlock(typeof(V_101_23), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_23s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_24), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_24s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_25), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_25s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_25), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_25s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_26), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_26s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_27), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_27s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_28), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_28s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_29), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_29s.Drawers.Shared), "Zisterne", blockPath);
      SetBlock(typeof(V_101_31), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_31s.Drawers.Shared), "Versickerungsanlage", blockPath);
      SetBlock(typeof(V_101_31), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_31s.Drawers.SBW), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_33), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_33s.Drawers.Shared), "Versickerungsanlage", blockPath);
      SetBlock(typeof(V_101_34), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_34s.Drawers.Shared), "Rohrende_Verschlossen", blockPath);
      SetBlock(typeof(V_101_35), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_35s.Drawers.Shared), "Entwaesserungspunkt_Gebaeude", blockPath);
      SetBlock(typeof(V_101_36), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_36s.Drawers.Shared), "Bodenablauf", blockPath);
      SetBlock(typeof(V_101_37), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_37s.Drawers.Shared), "Gerinne_Zulauf", blockPath);
      SetBlock(typeof(V_101_38), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_38s.Drawers.Shared), "Drainage", blockPath);
      SetBlock(typeof(V_101_39), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_39s.Drawers.Shared), "Gerinnepunkt", blockPath);
      SetBlock(typeof(V_101_40), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_40s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_41), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_41s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_42), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_42s.Drawers.Shared), "Bauwerkspunkt", blockPath);
      SetBlock(typeof(V_101_50), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_50s.Drawers.Shared), "Hofeinlauf", blockPath);
      // Every pair passed to SetBlock must have a drawer class discovered above, or Initialize
      // throws before finishing.
      SetBlock(typeof(V_101_51), typeof(CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_51s.Drawers.Shared), "Gelaende_Oberkante", blockPath);
    }

    /// <summary>
    /// Returns the stored SingleBlock object itself, so changes a caller makes to it are seen by
    /// every later lookup; type must not be null, since Dictionary.ContainsKey throws
    /// ArgumentNullException on a null key.
    /// </summary>
    public SingleBlock GetBlockPath(Type type, Type subtype)
    {
      SingleBlock s = null;
      if (types.ContainsKey(type))
      {
        // A null subtype skips the lookup, so the result is null and an error is logged.
        if (subtype != null)
        {
          var d = types[type];
          if (d.ContainsKey(subtype))
            s = d[subtype];
        }
      }

      // Logs for an unknown main type, a null subtype or an unregistered drawer class; the ?.
      // keeps a null subtype from throwing while the message is built.
      if (s == null)
        MyTraceSource.Error("No block found for type " + type.Name + " and subtype" + subtype?.Name);

      // May be null; callers must check before reading Name or Path.
      return s;
    }
  }
}
