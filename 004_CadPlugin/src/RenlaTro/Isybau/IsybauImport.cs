/*
 * Reads an ISYBAU 2015 XML data set and turns one flow path of it into a SewageNetwork.
 * LoadNetworkFromFile parses the file and passes the Identifikation to LoadNetworkFromIsybau. That
 * method indexes the shafts by Objektbezeichnung, asks ShaftSelection for a start shaft, builds a
 * NetworkTree from it and loads the first path as the main line through LoadPathToNetwork. It then
 * attaches each Leitung edge whose outflow node names a shaft or pipe on that main line.
 * CreateShaft, CreatePipe and CreatePipeSegments convert single ISYBAU objects, with their points
 * and edges, into Shaft and Pipe instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin.RenlaTro.Calculations.Connections;
using CadPlugin.RenlaTro.Isybau.NetworkTrees;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using Isybau2015;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using MyLog;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Isybau
{
    internal class IsybauImport
    {
        /// <summary>
        /// Resolved through DI when the instance is created and asked for the start shaft name;
        /// FirstElementSelection below is one implementation.
        /// </summary>
        public IIsybauElementSelection ShaftSelection = DI.Get<IIsybauElementSelection>();
         /// <summary>
         /// Set by CreatePipe from the kind of the Kante: Haltung gives Main, Leitung gives
         /// Connection, anything else None. LoadPathToNetwork only inserts Main pipes into the main
         /// path.
         /// </summary>
         enum PipeType
        {
            None,
            Main,
            Connection,
        }

        /// <summary>
        /// Any exception during loading or conversion is shown in a message box and turns into a
        /// null result. LoadNetworkFromIsybau also returns null when data or a start shaft is
        /// missing.
        /// </summary>
        public SewageNetwork LoadNetworkFromFile(string fileName)
        {
            try
            {
                var ident = IsybauLoader.LoadFromXMLFile(fileName);

                // A fresh instance does the conversion, so its own DI-resolved ShaftSelection is
                // used, not the one on this instance.
                var network = new IsybauImport().LoadNetworkFromIsybau(ident);

                return network;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Unable to load Isybau file.\n" + e);
                return null;
            }
        }

        public SewageNetwork LoadNetworkFromIsybau(Identifikation ident)
        {
            var network = new SewageNetwork();

            // Only the first Stammdatenkollektiv is read; the null-conditional chain yields null
            // if any level is absent.
            var stammdatenkollektiv =
                ident?.Datenkollektive?.Stammdatenkollektiv?.FirstOrDefault();
            if (stammdatenkollektiv == null)
                return null;

            // ToDictionary throws on a duplicate or null Objektbezeichnung, which
            // LoadNetworkFromFile reports as a load failure.
            var shafts = stammdatenkollektiv?.AbwassertechnischeAnlagen
                .Where(x => ShaftHelper.IsObjectShaft(x))
                .ToDictionary(x => x.Objektbezeichnung, y => y);

            var shaftNames =
                shafts.Keys;

            // A null selection cancels the whole import.
            var startSchaftName = ShaftSelection.SelectStartingShaft(shaftNames);
            if (startSchaftName is null)
                return null;

            var tree = new NetworkTree();
            tree.CreateFromAbwasser(stammdatenkollektiv.AbwassertechnischeAnlagen, startSchaftName);
            // Only the first path returned by the tree is loaded; the rest are ignored.
            var path = tree.GetNetworkPaths(1).FirstOrDefault();

            if (path == null)
            {
                MyTraceSource.Information("No paths found for shaft " + startSchaftName);
                return null;
            }

            LoadPathToNetwork(network, path);

            // Gathers every Leitung edge in the data set; the pattern match in Where guarantees
            // that the casts in Select succeed.
            var ruecklaesigeLeitungen = stammdatenkollektiv.AbwassertechnischeAnlagen
                .Where(x => x.Auswahlelement is Kante kante && kante.Auswahlelement is Leitung)
                .Select(x => ((Kante) x.Auswahlelement).Auswahlelement as Leitung).ToList();

            // Both lookups cover only elements already placed on the main path, so side pipes can
            // only attach to those.
            var shaftDictByName =
                network.GetMainPathElements().Where(x => x is Shaft).ToDictionary(x => x.Name, y => y as Shaft);
            var pipesByName =
                network.GetMainPathElements().Where(x => x is Pipe).ToDictionary(x => x.Name, y => y as Pipe);

            foreach (var leitung in ruecklaesigeLeitungen)
            {
                // leitung.Parent is the Kante holding the node references and
                // leitung.Parent.Parent its AbwassertechnischeAnlagen. Edges with no outflow node
                // type are skipped, and outflow types other than the two cases below fall through
                // the switch unchanged.
                if (!leitung.Parent.KnotenAblaufTypIsSet)
                    continue;


                switch ((KnotenAblaufTyp) leitung.Parent.KnotenAblaufTyp)
                {
                    case KnotenAblaufTyp.KnotenAblaufTyp_ABW_Schacht:
                    {
                        // The outflow node must be a shaft already on the main path, otherwise the
                        // Leitung is dropped.
                        if (!shaftDictByName.TryGetValue(leitung.Parent.KnotenAblauf, out var shaft))
                            break;
                        // The pipe type is not needed here because the edge is known to be a
                        // Leitung.
                        var pipe = CreatePipe(leitung.Parent.Parent, out var dummy);
                        Shaft zuflussShaft = null;
                        // The inflow shaft is created new from the ISYBAU data and only when the
                        // inflow node names a known shaft; otherwise null is passed on.
                        if (leitung.Parent.KnotenZulaufIsSet
                            && !string.IsNullOrEmpty(leitung.Parent.KnotenZulauf)
                            && shafts.ContainsKey(leitung.Parent.KnotenZulauf))
                        {
                            zuflussShaft = CreateShaft(shafts[leitung.Parent.KnotenZulauf]);
                        }

                        var connectionPosition = new ConnectionPosition();
                        // Distance2d holds the height of the pipe end above the shaft bottom, e.g.
                        // end Z 101.5 and CenterSMP.Z 100.0 give 1.5.
                        connectionPosition.Distance2d = pipe.End.Z - shaft.CenterSMP.Z;
                        // The shaft centre is moved to the pipe end's height, so the vector is
                        // horizontal and the angle depends only on the plan position.
                        var vector = pipe.End.GetVectorTo(shaft.CenterSMP.GetOnZ(pipe.End.Z));
                        connectionPosition.AngleDeg = PipeConnectionCalculation.GetInputShaftAngleDeg(vector);

                        network.AddInputPipe(pipe, shaft, connectionPosition,
                            zuflussShaft, true);
                        break;
                    }

                    case KnotenAblaufTyp.KnotenAblaufTyp_ABW_Teileinsatz:
                    {
                        // For a Teileinsatz outflow, the outflow node names a pipe on the main
                        // path rather than a shaft.
                        if (!pipesByName.TryGetValue(leitung.Parent.KnotenAblauf, out var mainPipe))
                            break;
                        {
                            var pipe = CreatePipe(leitung.Parent.Parent, out var dummy);
                            Shaft zuflussShaft = null;
                            if (leitung.Parent.KnotenZulaufIsSet
                                && !string.IsNullOrEmpty(leitung.Parent.KnotenZulauf)
                                && shafts.ContainsKey(leitung.Parent.KnotenZulauf))
                            {
                                zuflussShaft = CreateShaft(shafts[leitung.Parent.KnotenZulauf]);
                            }

                            var connectionPosition = new ConnectionPosition();
                            // The connection point is the spot on the main pipe nearest the side
                            // pipe's end, measured as 2D distance along the main pipe.
                            connectionPosition.Distance2d = mainPipe.GetClosestPointDistance2d(pipe.End);

                            var closestPoint = mainPipe.GetClosestPointTo(pipe.End);
                            // The target is raised by the main pipe radius above the closest point
                            // before the direction is taken.
                            var vector = pipe.End.GetVectorTo(closestPoint).Add(new Vector3d(0, 0, mainPipe.Radius));
                            // A near-zero vector gives no usable direction, so the side pipe's own
                            // direction at its end is used instead.
                            if (vector.Length < 0.0001)
                            {
                                vector = pipe.GetDirectionAtDistance2d(pipe.Length2d);
                            }

                            // The angle is measured between the main pipe's direction at the
                            // connection distance and the incoming vector.
                            connectionPosition.AngleDeg = PipeConnectionCalculation.GetConnectionPipeAngleDeg(
                                mainPipe.GetDirectionAtDistance2d(connectionPosition.Distance2d),
                                vector);

                            network.AddConnectionPipe(pipe, mainPipe, connectionPosition,
                                zuflussShaft, true);
                        }

                        break;
                    }
                }
            }

            return network;
        }

        /// <summary>
        /// Walks the path in order. The first shaft becomes the start shaft. Each later shaft is
        /// appended after the current end shaft together with the last pipe seen since the previous
        /// shaft, and only if that pipe is a Main pipe. After a Connection or None pipe, the shaft
        /// is not added.
        /// </summary>
        private void LoadPathToNetwork(SewageNetwork network, NetworkPath path)
        {
            Pipe lastPipe = null;
            PipeType lastPipeTyp = PipeType.None;
            foreach (var t in path)
            {
                // Shaft and pipe checks are independent, so one path item goes through both tests.
                if (ShaftHelper.IsObjectShaft(t.Parent))
                {
                    var shaft = CreateShaft(t.Parent);
                    if (network.StartShaft == null)
                    {
                        network.TrySetStartShaft(shaft, true);
                    }
                    else
                    {
                        switch (lastPipeTyp)
                        {
                            case PipeType.None:
                                break;
                            case PipeType.Main:
                                ((Shaft) network.GetMainPathElements().Last()).PipeOutHeight = lastPipe.Start.Z;
                                shaft.PipeInHeight = lastPipe.End.Z;
                                network.InsertAfterEndShaft(lastPipe, shaft, true);
                                break;
                            case PipeType.Connection:
                                break;
                        }

                        // Clearing the pipe stops it from being reused for the next shaft.
                        lastPipe = null;
                    }
                }

                if (PipeHelper.IsObjectPipe(t.Parent))
                {
                    lastPipe = CreatePipe(t.Parent, out lastPipeTyp);
                }
            }
        }

        /// <summary>
        /// The cast to Knoten throws if the object is an edge; a Knoten that is not a Schacht gives
        /// null.
        /// </summary>
        private Shaft CreateShaft(AbwassertechnischeAnlagen ab)
        {
            var knoten = (Knoten) ab.Auswahlelement;
            var schacht = knoten.Auswahlelement as Schacht;
            if (schacht == null)
                return null;
            var shaft = new Shaft()
                {Name = ab.Objektbezeichnung, Status = (Isybau2015.Isybau2015.ReferenceTableEnums.G105_Status) ab.Status};

            // The bottom point sets CenterSMP and also serves as the default outlet height; the
            // cover centre point sets CenterDMP. A later point with the same attribute overwrites
            // an earlier one.
            var geoD = ab.Geometrie?.GeometrieDaten;
            if (geoD?.Punkts != null)
                foreach (var point in geoD.Punkts)
                {
                    var p = point.GetPoint3d();
                    if (point.PunktattributAbwasser == Isybau2015.Isybau2015.ReferenceTableEnums
                        .V106_PunktattributAbwasser.SCHACHTART_LAGEPUNKT
                        .ToString())
                    {
                        shaft.CenterSMP = p;
                        shaft.PipeOutHeight = p.Z;
                    }

                    if (point.PunktattributAbwasser == Isybau2015.Isybau2015.ReferenceTableEnums
                        .V106_PunktattributAbwasser.SCHACHT_DECKELMITTE
                        .ToString())
                    {
                        shaft.CenterDMP = p;
                    }
                }

            // Size and material come from the Aufbau when present, else from the Unterteil. Unlike
            // pipe diameters, no division by 1000 is applied here.
            var size = schacht.Aufbau != null ? schacht.Aufbau.LaengeAufbau : schacht.Unterteil.LaengeUnterteil;
            shaft.Material = schacht.Aufbau != null ? schacht.Aufbau.MaterialAufbau : schacht.Unterteil.MaterialUnterteil;
            shaft.Diameter = size;
            // Depth is cover centre height minus bottom height, e.g. 102.3 − 99.8 = 2.5.
            shaft.TotalDepth = shaft.CenterDMP.Z - shaft.CenterSMP.Z;

            // The cover diameter is only assigned when the data marks it as set.
            if (schacht.Abdeckung != null && schacht.Abdeckung.LaengeDeckelIsSet)
                shaft.DiameterCover = schacht.Abdeckung.LaengeDeckel;

            return shaft;
        }

        private Pipe CreatePipe(AbwassertechnischeAnlagen ab, out PipeType pt)
        {
            var kante = (Kante) ab.Auswahlelement;

            var pipe = new Pipe((string)null)
                {Name = ab.Objektbezeichnung, Status = (Isybau2015.Isybau2015.ReferenceTableEnums.G105_Status) ab.Status};
            // The Pipe's own default material stays when the Kante has none.
            pipe.Material = kante.Material ?? pipe.Material;

            if (kante.Profil != null)
            {
                // Profile width is preferred over height and divided by 1000, so a width of 300
                // gives a diameter of 0.3.
                var profilDiameter = kante.Profil.ProfilbreiteIsSet ? kante.Profil.Profilbreite : kante.Profil.Profilhoehe;
                pipe.Diameter = profilDiameter / 1000.0;
            }

            CreatePipeSegments(ab, pipe);

            if (kante.Auswahlelement is Haltung) pt = PipeType.Main;
            else if (kante.Auswahlelement is Leitung) pt = PipeType.Connection;
            else pt = PipeType.None;

            return pipe;
        }

        /// <summary>
        /// Each geometry edge of the object becomes one PipeSegment, kept in file order. Objects
        /// without Kantes leave the pipe without segments.
        /// </summary>
        private static void CreatePipeSegments(AbwassertechnischeAnlagen ab, Pipe pipe)
        {
            var geoD = ab.Geometrie?.GeometrieDaten;
            if (geoD?.Kantes == null)
                return;
            
            var rap = Isybau2015.Isybau2015.ReferenceTableEnums.V106_PunktattributAbwasser
                .V106_PunktattributAbwasser_RAP
                .ToString();
            var lhp = Isybau2015.Isybau2015.ReferenceTableEnums.V106_PunktattributAbwasser
                .V106_PunktattributAbwasser_LHP
                .ToString();

            // An edge is dropped only when its start is RAP and its end is LHP together; every
            // dropped edge is logged.
            var kanten = geoD.Kantes.Where(p =>
                {
                    var result =
                        p.Start.PunktattributAbwasser != rap
                        || p.Ende.PunktattributAbwasser != lhp;
                    if (!result)
                    {
                        var msg =
                            $"Pipe {pipe.Name} has point <{p.Start.PunktattributAbwasser}> and {p.Ende.PunktattributAbwasser} which is not RAP nor LHP";
                        MyTraceSource.Information(msg);
                    }

                    return result;
                })
                .Select(p =>
                {
                    var start = p.Start.GetPoint3d();
                    var end = p.Ende.GetPoint3d();
                    // The middle point is optional, so it is carried as a nullable point and marks
                    // an arc segment when present.
                    var mitte = p.Mitte?.GetPoint3d();

                    return new SegmentPoints<Point3d, Point3d, Point3d?>(start, end, mitte);
                })
                .ToList();

            if (kanten.Count > 0)
            {
                var segments = new PipeSegment[kanten.Count];
                for (var i = 0; i < kanten.Count; i++)
                {
                    var pipeLocal = kanten[i];
                    var pipeSegment = new PipeSegment()
                        {Start = pipeLocal.Start, End = pipeLocal.End};
                    if (pipeLocal.Middle != null)
                    {
                        pipeSegment.SetArcPoint(pipeLocal.Middle.Value);
                    }

                    segments[i] = pipeSegment;
                }

                // All segments are handed over in a single call; when every edge was filtered out,
                // only a log entry is written.
                pipe.AddPipeSegment(segments);
            }
            else
                MyTraceSource.Information("Pipe " + pipe.Name + " does not have Geometry!");
        }

        /// <summary>
        /// Picks the first name in enumeration order; First throws when the sequence is empty.
        /// </summary>
        public class FirstElementSelection : IIsybauElementSelection
        {
            public string SelectStartingShaft(IEnumerable<string> shafts)
            {
                return shafts.First();
            }
        }

        private class SewageElement<T> where T : IObjektChild
        {
            public T Obj { get; set; }

            public SewageElement(T obj)
            {
                Obj = obj;
            }
        }

        /// <summary>
        /// Holds an edge's start, end and optional middle point between the LINQ projection and the
        /// segment loop.
        /// </summary>
        private class SegmentPoints<TStart, TEnd, TMiddle>
        {
            public TStart Start { get; }
            public TEnd End { get; }
            public TMiddle Middle { get; }

            public SegmentPoints(TStart start, TEnd end, TMiddle middle)
            {
                Start = start;
                End = end;
                Middle = middle;
            }
        }
    }
}
