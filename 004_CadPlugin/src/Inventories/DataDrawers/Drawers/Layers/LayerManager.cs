/*
 * Keeps the fixed set of drawing-layer names the plugin draws into and hands out the right one for
 * each sewage object. The private constructor fills eight lookup tables (storm, combined, foul and
 * other, each plain and label) plus the status and rehabilitation names, reached through the lazy
 * `Instance` property. `Initialize` gathers every name into the static `allLayers` set and creates
 * the missing layers in a drawing. `Clean` later deletes the managed layers that no model-space
 * entity uses. `GetMainDataLayer` and `GetStatusDataLayer` choose names from the object's
 * drainage-type code and object kind.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Layers
{
    /// <summary>
    /// Pairs the layer for the highest object classification with the layer for station (damage)
    /// data.
    /// </summary>
    class StatusDataLayers
    {
        public readonly string HighestObjectClass;
        public readonly string Station;

        /// <summary>
        /// Uses one name for both roles, as the unknown-object fallback does.
        /// </summary>
        public StatusDataLayers(string singleLayer) : this(singleLayer, singleLayer)
        {
        }

        public StatusDataLayers(string highest, string station)
        {
            HighestObjectClass = highest;
            Station = station;
        }
    }

    class LayerManager
    {
        static LayerManager _Instance = null;
        /// <summary>
        /// Created on first access; every caller then shares the same tables and layer set.
        /// </summary>
        public static LayerManager Instance
        {
            get
            {
                if(_Instance == null)
                    _Instance = new LayerManager();
                return _Instance;
            }
        }
        //status layers
        private const string UnknownLayer = "TALNORIO_inventary_others";
        /// <summary>
        /// Returned for any object kind other than 1 or 2, with both roles on the others layer.
        /// </summary>
        StatusDataLayers UnknownLayers = new StatusDataLayers("TALNORIO_inventary_others");
        private const string StatusPipeHighestObjectLayer = "123_Kanal_Zustand_Klassifizierung";
        private const string StatusPipeDamageLayer = "123_Kanal_Zustand";
        public const string SanierungConceptLayerPipe = "123_sanierung_konzept_kante";
        public const string SanierungConceptLayerShaft = "123_sanierung_konzept_knoten";
        public const string SanierungProcedureLayerPipe = "123_sanierung_verfahren_kante";
        public const string SanierungProcedureLayerShaft = "123_sanierung_verfahren_knoten";
        /// <summary>
        /// These hold the same strings as the pipe status constants, so pipes and shafts get
        /// identical status layer names.
        /// </summary>
        private const string StatusShaftHighestObjectLayer = "123_Kanal_Zustand_Klassifizierung";
        private const string StatusShaftDamageLayer = "123_Kanal_Zustand";
        //main layers

        Dictionary<int, string> mainLayersRW = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersMW = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersSW = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersOthers = new Dictionary<int, string>();
        private const string LabelSuffix = "_label";
        Dictionary<int, string> mainLayersRWLabel = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersMWLabel = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersSWLabel = new Dictionary<int, string>();
        Dictionary<int, string> mainLayersOthersLabel = new Dictionary<int, string>();

        /// <summary>
        /// Static, so it is shared by all instances; `Clean` only considers names in this set.
        /// </summary>
        static HashSet<string> allLayers;
        

        StatusDataLayers pipeLayers;
        StatusDataLayers shaftLayers;

        /// <summary>
        /// Fills all eight tables and the status pairs; the layer set is built here only if no
        /// earlier run has built it.
        /// </summary>
        private LayerManager()
        {
            // Builds names as "123_" + prefix + kind + suffix, e.g. prefix "RW" with the label
            // suffix at key 5 gives "123_RW_Schacht_label".
            Action<Dictionary<int, string>,string, string> fill = (dic, suffix, entw) =>
            {
                dic.Add(0, "123_" + entw + "_Haltung" + suffix);
                dic.Add(1, "123_" + entw + "_Leitung" + suffix);
                dic.Add(2, "123_" + entw + "_Rinne" + suffix);
                dic.Add(3, "123_" + entw + "_Gerinne" + suffix);
                //haltung, leitung, rinne, gerinne
                dic.Add(5, "123_" + entw + "_Schacht" + suffix);
                dic.Add(6, "123_" + entw + "_Anschlussspunkte" + suffix);
                dic.Add(7, "123_" + entw + "_Bauwerk" + suffix);
                //schacht, Anschluss, Bauwerk
            }; 
            string suffix = "";
            fill(mainLayersRW, suffix, "RW");
            fill(mainLayersMW, suffix, "MW");
            fill(mainLayersSW, suffix, "SW");
            // The prefix already starts with an underscore, so key 0 here becomes
            // "123__Sonstige_Haltung".
            fill(mainLayersOthers, suffix, "_Sonstige");
            suffix = LabelSuffix;
            fill(mainLayersRWLabel, suffix, "RW");
            fill(mainLayersMWLabel, suffix, "MW");
            fill(mainLayersSWLabel, suffix, "SW");
            fill(mainLayersOthersLabel, suffix, "_Sonstige");


            pipeLayers = new StatusDataLayers(StatusPipeHighestObjectLayer, StatusPipeDamageLayer);
            shaftLayers = new StatusDataLayers(StatusShaftHighestObjectLayer, StatusShaftDamageLayer);

            if (allLayers == null)
            {
                allLayers = new HashSet<string>(mainLayersRW.Values.Concat(
                mainLayersSW.Values.Concat(
                    mainLayersMW.Values.Concat(
                    mainLayersOthers.Values.Concat(
                        mainLayersSWLabel.Values.Concat(
                            mainLayersSWLabel.Values.Concat(
                                mainLayersMWLabel.Values.Concat(
                                    mainLayersOthersLabel.Values)))))))
                                    .Distinct().ToArray());
                allLayers.Add(UnknownLayer);
                allLayers.Add(StatusPipeDamageLayer);
                allLayers.Add(StatusPipeHighestObjectLayer);
                allLayers.Add(SanierungConceptLayerPipe);
                allLayers.Add(SanierungConceptLayerShaft);
                allLayers.Add(SanierungProcedureLayerPipe);
                allLayers.Add(SanierungProcedureLayerShaft);
                if (!allLayers.Contains(StatusPipeDamageLayer)) allLayers.Add(StatusPipeDamageLayer);
                if (!allLayers.Contains(StatusPipeHighestObjectLayer)) allLayers.Add(StatusPipeHighestObjectLayer);
            }

        }
        /// <summary>
        /// Must run before `Clean`, which relies on the set built here to know which layers it may
        /// delete.
        /// </summary>
        public void Initialize(Database db)
        {
            // Starts from the status and rehabilitation names; the repeated entries collapse
            // because it is a set.
            allLayers = new HashSet<string>() { UnknownLayer, SanierungProcedureLayerPipe, SanierungProcedureLayerShaft, SanierungConceptLayerPipe, SanierungConceptLayerShaft, StatusPipeHighestObjectLayer, StatusPipeDamageLayer, StatusPipeHighestObjectLayer, StatusPipeDamageLayer };
            // Adds the names of all eight tables; the new HashSet removes duplicates between them.
            allLayers = new HashSet<string>(
                allLayers.Concat( 
                mainLayersRW.Select(x1 => x1.Value).Concat(
                    mainLayersMW.Select(x2 => x2.Value).Concat(
                        mainLayersSW.Select(x3 => x3.Value).Concat(
                            mainLayersOthers.Select(x4 => x4.Value).Concat(
                                mainLayersRWLabel.Select(x4 => x4.Value).Concat(
                                    mainLayersMWLabel.Select(x4 => x4.Value).Concat(
                                        mainLayersSWLabel.Select(x4 => x4.Value).Concat(
                                            mainLayersOthersLabel.Select(x4 => x4.Value))))))))));
            // Creates each managed layer the drawing lacks, leaving existing ones untouched.
            foreach (var l in allLayers)
                db.AddLayerIfDoesntExist(l);
        }

        /// <summary>
        /// Deletes managed layers that no model-space entity sits on; layers outside the managed
        /// set are never touched.
        /// </summary>
        public void Clean(Database db)
        {
            System.Diagnostics.Debug.WriteLine("Starting layers cleaning.");

            // Every managed name starts as unused, false, and is flipped to true when an entity on
            // it is found.
            var layerOccupationDictionary = allLayers.ToDictionary(x => x, y => false);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObjectRead<BlockTable>(db.BlockTableId, false);
                BlockTableRecord btr = tr.GetObjectRead<BlockTableRecord>(bt[BlockTableRecord.ModelSpace], false);
                // Only model space is scanned, so an entity on a managed layer elsewhere does not
                // keep that layer alive.
                foreach (ObjectId btrObjId in btr)
                {
                    
                    Entity ent = tr.GetObjectRead<Entity>(btrObjId, false);
                    // Objects that come back as null entities are skipped.
                    if (ent == null) continue;

                    if (layerOccupationDictionary.ContainsKey(ent.Layer))
                        layerOccupationDictionary[ent.Layer] = true;
                }
                tr.Commit();
            }

            // Runs after the read transaction has committed, passing every name still marked
            // false.
            db.DeleteLayers(layerOccupationDictionary.Where(x => x.Value == false).Select(x => x.Key).ToArray());

            System.Diagnostics.Debug.WriteLine("Finished layers cleaning");
        }

        /// <summary>
        /// Picks the layer for an object in two steps: the drainage-type code selects the table,
        /// the object kind and edge or node type select the slot.
        /// </summary>
        public string GetMainDataLayer(AbwassertechnischeAnlagen ab, bool labelLayer = false)
        {
            string result = UnknownLayer;
            var layers = labelLayer ? mainLayersRWLabel : mainLayersRW;
            // A null object or null code becomes an empty string, and upper-casing makes "ks"
            // match "KS".
            var entType = (ab?.Entwaesserungsart ?? "").ToUpper();
            switch (entType)
            {
                // Codes ending in R keep the storm-water table chosen above.
                case "KR":
                case "DR":
                case "GR":
                    break;
                case "KM":
                case "DM":
                case "GM":
                    layers = labelLayer ? mainLayersMWLabel : mainLayersMW;
                    break;
                case "KS":
                case "DS":
                case "GS":
                    layers = labelLayer ? mainLayersSWLabel : mainLayersSW;
                    break;
                // Any other code, including empty, takes the plain others table whatever
                // `labelLayer` says.
                default:
                    layers = mainLayersOthers;
                    break;
            }
            // Kind 1 reads the element as an edge, kind 2 as a node; if the cast fails the result
            // stays the unknown layer.
            switch (ab.Objektart)
            {
                case 1:
                    {
                        var kt = ab.Auswahlelement as Kante;
                        if (kt != null)
                        {
                            G200_Kantentyp t = G200_Kantentyp.Haltung;
                            // An edge type outside 0 to 3 keeps the `Haltung` default.
                            switch (kt.KantenTyp)
                            {
                                case 0 : t = G200_Kantentyp.Haltung; break;
                                case 1 : t = G200_Kantentyp.Leitung; break;
                                case 2: t = G200_Kantentyp.Rinne; break;
                                case 3: t = G200_Kantentyp.Gerinne; break;
                            }
                            // The enum value is used directly as the table key, so it has to land
                            // on one of keys 0 to 3.
                            result = (layers[(int)t]);
                        }
                        break;
                    }
                case 2:
                    {
                        var k = ab.Auswahlelement as Knoten;
                        if (k != null)
                        {
                            G300_Knotentyp t = G300_Knotentyp.Schacht;
                            switch (k.KnotenTyp)
                            {
                                case 0: t = G300_Knotentyp.Schacht; break;
                                case 1: t = G300_Knotentyp.Anschlusspunkt; break;
                                case 2: t = G300_Knotentyp.Bauwerk; break;
                            }
                            // Node slots start at key 5, so the node enum value is shifted by 5 to
                            // reach keys 5 to 7.
                            result = (layers[(int)t + 5]);

                        }
                        break;
                    }
                default:
                    // Returns at once for any other kind, skipping the table lookup.
                    return UnknownLayer;
            }
            return result;
        }

        /// <summary>
        /// Kind 1 gets the pipe pair, kind 2 the shaft pair, and anything else the unknown pair.
        /// </summary>
        public StatusDataLayers GetStatusDataLayer(AbwassertechnischeAnlagen ab)
        {
            switch (ab.Objektart)
            {
                case 1: return pipeLayers;
                case 2: return shaftLayers;
                default:
                    return UnknownLayers;
            }
        }
    }
}
