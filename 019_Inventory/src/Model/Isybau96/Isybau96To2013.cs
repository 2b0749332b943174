/*
 * Builds an Isybau2015 Identifikation that holds one AbwassertechnischeAnlagen per Isybau96 item,
 * mapping pipes to edges (Kante) and shafts to nodes that hold a Schacht. All items are first
 * indexed by name, so that a pipe can look up the shafts named as its start and end nodes. Pipe
 * endpoints are not the shaft centres: CalculatePipePoints moves each end from the shaft's SMP
 * point toward the other shaft by half that shaft's AufbauBreite. Values still at the -1 or null
 * defaults of the item classes are treated as absent and are not copied.
 */
using Inventory.CAD.Geometry;
using Inventory.Model.Isybau96.IsybauItems;
using Isybau2015;
using Identifikations = Isybau2015.Identifikations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Inventory.Model.Isybau96
{
    class Isybau96To2013
    {
        /// <summary>
        /// Names must be unique among pipes and among shafts, as GetItems produces them, because
        /// ToDictionary throws on a duplicate key. Output objects follow the input order.
        /// </summary>
        public static Identifikation Convert(IEnumerable<Isybau96Item> items)
        {
            var Identifikation = new Identifikation();
            Identifikation.AddDefaultAdminData();
            Identifikation.AddMainData("STA01");

            // Every generated object goes into this first Stammdatenkollektiv.
            var stammdaten = Identifikation.Datenkollektive.Stammdatenkollektiv.First();

            #region Index pipes and shafts in dictionaries for faster access time

            var pipesData = items.Select(x => x as Isybau96Pipe).Where(x => x != null).ToDictionary(x => x.Name, x => x);
            var shaftsData = items.Select(x => x as Isybau96Shaft).Where(x => x != null).ToDictionary(x => x.Name, x => x);

            #endregion

            foreach (var isybau96Item in items)
            {
                // The object is added before it is filled, so every item appears in the output
                // even when it carries no usable record.
                var item = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen(stammdaten);
                item.Objektbezeichnung = isybau96Item.Name;
                stammdaten.AbwassertechnischeAnlagen.Add(item);

                if (isybau96Item is Isybau96Pipe pipe)
                {
                    item.Objektart = 1; // Kanal
                    item.Geometrie = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie(item);
                    item.Geometrie.GeometrieDaten = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedaten(item.Geometrie);
                    
                    item.Geometrie.GeoObjektart = 4; // Kante

                    var geometriedaten = item.Geometrie.GeometrieDaten;
                    var kante = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante(item);
                    item.Auswahlelement = kante;
                    // Without record 1, the edge has no nodes, profile, heights or geometry.
                    if (pipe.Pipe1 != null)
                    {
                        kante.KnotenZulauf = pipe.Pipe1.StartShaft;
                        kante.KnotenAblauf = pipe.Pipe1.EndShaft;
                        var profile = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Profil(kante);
                        kante.Profil = profile;
                        // The horizontal diameter decides for both values: when it was parsed, the
                        // vertical one is copied too, even if it is still -1.
                        if (pipe.Pipe1.DiameterHorizontalMM >= 0)
                        {
                            profile.Profilbreite = pipe.Pipe1.DiameterHorizontalMM;
                            profile.Profilhoehe = pipe.Pipe1.DiameterVerticalMM;
                        }
                        if (pipe.Pipe1.ProfilArt >= 0)
                            profile.Profilart = pipe.Pipe1.ProfilArt;
                        // Heights are copied unconditionally, so an unparsed height arrives as 0.
                        kante.SohlhoeheZulauf = pipe.Pipe1.StartHeight;
                        kante.SohlhoeheAblauf = pipe.Pipe1.EndHeight;

                        // These stay at null, 0 and the default point for any end whose shaft is
                        // missing or incomplete.
                        Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt _punktStart = null, _punktEnd = null;
                        double _startDiameterMM = 0, _endDiameterMM = 0;
                        MyUtilities.Geometry.Point3d _smpStart = default, _smpEnd = default;

                        // A shaft gives an endpoint only when it exists and has both record 1 (X,
                        // Y) and record 2 (SMP height), because the point combines the two.
                        if (shaftsData.ContainsKey(kante.KnotenZulauf)
                            && shaftsData[kante.KnotenZulauf].Shaft1 != null && shaftsData[kante.KnotenZulauf].Shaft2 != null)
                        {
                            var startShaft = shaftsData[kante.KnotenZulauf];
                            _punktStart = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(geometriedaten);
                            _smpStart = new MyUtilities.Geometry.Point3d(
                                startShaft.Shaft1.CenterX,
                                startShaft.Shaft1.CenterY,
                                startShaft.Shaft2.SmpZ
                            );
                            // The shaft's AufbauBreite serves as its diameter when placing the
                            // pipe end.
                            _startDiameterMM = startShaft.Shaft2.AufbauBreite;
                        }
                        if (shaftsData.ContainsKey(kante.KnotenAblauf)
                            && shaftsData[kante.KnotenAblauf].Shaft1 != null && shaftsData[kante.KnotenAblauf].Shaft2 != null)
                        {
                            var endShaft = shaftsData[kante.KnotenAblauf];
                            _punktEnd = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(geometriedaten);
                            _smpEnd = new MyUtilities.Geometry.Point3d(
                                endShaft.Shaft1.CenterX,
                                endShaft.Shaft1.CenterY,
                                endShaft.Shaft2.SmpZ
                            );
                            _endDiameterMM = endShaft.Shaft2.AufbauBreite;
                        }

                        MyUtilities.Geometry.Point3d pipeStart, pipeEnd;
                        // This is called even when one or both shafts are missing. Its result is
                        // applied only to the ends that have a Punkt.
                        CalculatePipePoints(_smpStart, _smpEnd, _startDiameterMM, _endDiameterMM, out pipeStart, out pipeEnd);

                        // Pipe points are typed RAP and are reachable only through the edge;
                        // unlike the shaft points, they are not added to geometriedaten.Punkts.
                        if (_punktStart != null)
                            new Point(pipeStart.X, pipeStart.Y, pipeStart.Z, PointType.RAP).ApplyToPunkt3d(_punktStart);
                        if (_punktEnd != null)
                            new Point(pipeEnd.X, pipeEnd.Y, pipeEnd.Z, PointType.RAP).ApplyToPunkt3d(_punktEnd);

                        // The edge is added even without geometry. It gets Start and Ende only
                        // when both ends are known; otherwise a warning is logged.
                        var edge = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Kante(geometriedaten);
                        geometriedaten.Kantes.Add(edge);
                        if (_punktStart != null && _punktEnd != null)
                        {
                            edge.Start = _punktStart;
                            edge.Ende = _punktEnd;
                        }
                        else
                        {
                            MyLog.MyTraceSource.Warning($"Pipe <{isybau96Item.Name}> does not have geometry!");
                        }
                    }
                    // Record 2 values are copied only when they were set. Material goes on the
                    // Kante even when record 1 was absent.
                    if (pipe.Pipe2 != null)
                    {
                        if (pipe.Pipe2.Status >= 0)
                            item.Status = pipe.Pipe2.Status;
                        if(!string.IsNullOrEmpty(pipe.Pipe2.EntwaesserungsArt))
                            item.Entwaesserungsart = pipe.Pipe2.EntwaesserungsArt;
                        if (!string.IsNullOrEmpty(pipe.Pipe2.Material))
                            kante.Material = pipe.Pipe2.Material;
                    }
                }
                else if (isybau96Item is Isybau96Shaft shaft)
                {
                    item.Objektart = 2; // Knoten
                    item.Geometrie = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie(item);
                    item.Geometrie.GeometrieDaten = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedaten(item.Geometrie);
                    var geometriedaten = item.Geometrie.GeometrieDaten;

                    var knoten = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten(item);
                    item.Auswahlelement = knoten;

                    var schacht = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht(knoten);
                    knoten.Auswahlelement = schacht;
                    if (shaft.Shaft1 != null)
                    {
                        if (shaft.Shaft1.Status >= 0)
                            item.Status = shaft.Shaft1.Status;

                        // The DMP point combines the centre with DmpZ from record 1 alone.
                        var punktDmp = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(geometriedaten);
                        var pointDmp = new Point(shaft.Shaft1.CenterX, shaft.Shaft1.CenterY, shaft.Shaft1.DmpZ, PointType.DMP);
                        pointDmp.ApplyToPunkt3d(punktDmp);
                        geometriedaten.Punkts.Add(punktDmp);
                    }
                    if (shaft.Shaft2 != null)
                    {
                        // For items from GetItems, AufbauBreite is at least 0.0001 after
                        // CheckDiameters, so Aufbau is always written. DeckelBreite is forced only
                        // when AufbauBreite was missing, so a parsed width with an unparsed cover
                        // skips Abdeckung.
                        if (shaft.Shaft2.AufbauBreite >= 0)
                        {
                            var aufbau = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau(schacht);
                            schacht.Aufbau = aufbau;
                            aufbau.BreiteAufbau = shaft.Shaft2.AufbauBreite;
                            aufbau.LaengeAufbau = shaft.Shaft2.AufbauLaenge;
                        }
                        if (shaft.Shaft2.DeckelBreite >= 0)
                        {
                            var deckel = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Abdeckung(schacht);
                            schacht.Abdeckung = deckel;
                            deckel.LaengeDeckel = shaft.Shaft2.DeckelLaenge;
                            deckel.BreiteDeckel = shaft.Shaft2.DeckelBreite;
                        }

                        var shapeInt = (int)shaft.Shaft2.Shape;
                        // Rund maps to 1 and Eckig to 2. A shaft without record 2 gets no
                        // GeoObjektart.
                        item.Geometrie.GeoObjektart = shapeInt == (int)ShaftShape.Rund ? 1 : 2;
                    }
                    // Depth needs both records; for example, DmpZ 102.50 and SmpZ 100.00 give a
                    // Schachttiefe of 2.50.
                    if (shaft.Shaft1 != null && shaft.Shaft2 != null)
                    {
                        var punktSohle = new Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(geometriedaten);
                        var pointSohle = new Point(shaft.Shaft1.CenterX, shaft.Shaft1.CenterY, shaft.Shaft2.SmpZ, PointType.SMP);
                        pointSohle.ApplyToPunkt3d(punktSohle);
                        geometriedaten.Punkts.Add(punktSohle);
                        schacht.Schachttiefe = shaft.Shaft1.DmpZ - shaft.Shaft2.SmpZ;
                    }
                }
            }

            return Identifikation;
        }

        /// <summary>
        /// Shortens the line between two shaft centres so that each pipe end sits on its shaft's
        /// rim. For example, with centres at (0,0) and (10,0) in plan and diameters 1.0 and 2.0,
        /// the unit direction is (1,0), the start moves to (0.5,0) and the end moves back to
        /// (9.0,0).
        /// </summary>
        static void CalculatePipePoints(
            MyUtilities.Geometry.Point3d startShaftCenterSmp, MyUtilities.Geometry.Point3d endShaftCenterSmp,
            double startShaftDiameter, double endShaftDiameter,
            out MyUtilities.Geometry.Point3d startPipe, out MyUtilities.Geometry.Point3d endPipe
            )
        {
            var vectorZToA = startShaftCenterSmp.GetVectorTo(endShaftCenterSmp);
            // Only the plan direction is used, so the offset is computed in X and Y regardless of
            // the height difference.
            var halfDiameterUnit = vectorZToA.GetAs2d().GetUnitVector();

            var startVector2d = halfDiameterUnit.Multiply(startShaftDiameter / 2);
            startPipe = startShaftCenterSmp.Add(startVector2d.GetAs3d());

            var endVector2d = halfDiameterUnit.Multiply(endShaftDiameter / 2).Negate();
            endPipe = endShaftCenterSmp.Add(endVector2d.GetAs3d());
        }
    }
}
