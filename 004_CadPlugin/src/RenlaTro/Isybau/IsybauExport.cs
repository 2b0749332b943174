/*
 * Builds an Isybau2015 Identifikation object tree from a SewageNetwork and writes it out as XML.
 * FromNetworkInternal walks the network's main path in order. Each pipe brings its connection
 * pipes along, and each shaft brings its input pipes; both also bring the start shafts of those
 * pipes. Every exported pipe or shaft gets its own AbwassertechnischeAnlagen entry in a single
 * master data collection, and pipe and shaft names are checked for duplicates separately.
 * CreatePipe fills in the edge data, node links, profile and segment geometry, and CreateShaft
 * fills in the node, cover, structure, base and two position points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using Isybau2015;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using KSopt.Exceptions;
using MyLog;

namespace CadPlugin.RenlaTro.Isybau
{
    class IsybauExport
    {
        /// <summary>
        /// Builds the whole tree first and then passes it to IsybauSave, so no file is written if
        /// building throws.
        /// </summary>
        public void SaveToFile(string fileName, SewageNetwork network)
        {
            var id = FromNetwork(network);
            IsybauSave.SaveToXMLFile(fileName, id, true, true);
        }

        public Identifikation FromNetwork(SewageNetwork network)
        {
            Identifikation id = null;
            try
            {
                id = FromNetworkInternal(network);

            }
            catch (IsybauException e)
            {

                // ToStringData records the name pairs attached through AddData, and the bare throw
                // keeps the original stack trace for the caller.
                MyTraceSource.Error(e.ToStringData());
                throw;
            }
            return id;
        }

        private Identifikation FromNetworkInternal(SewageNetwork network)
        {
            var id = new Identifikation();

            id.AddDefaultAdminData();
            // Every pipe and shaft entry below is appended to this one master data collection.
            var stamm = id.AddMainData("STA01");

            // The order of these elements sets the order of the entries in the output.
            var mainPath = network.GetMainPathElements();

            // Pipes and shafts have separate name sets, so a pipe and a shaft may share a name; a
            // repeat within one kind aborts the export.
            HashSet<string> pipes = new HashSet<string>();
            HashSet<string> shafts = new HashSet<string>();

            Action<Pipe, bool> addPipeAction = (pi, isConnection) =>
            {
                var ab = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen(stamm);
                stamm.AbwassertechnischeAnlagen.Add(ab);

                // The entry is appended before this check, but the exception leaves FromNetwork,
                // so a partly built tree is never returned.
                if (!pipes.Add(pi.Name)) throw new IsybauException("Duplicate pipe name is not allowed!")
                    .AddData(new StringPair("name", pi.Name));
                CreatePipe(ab, network, pi, isConnection);
            };

            Action<Shaft> addShaftAction = (sh) =>
            {
                var ab = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen(stamm);
                stamm.AbwassertechnischeAnlagen.Add(ab);
                if (!shafts.Add(sh.Name)) throw new IsybauException("Duplicate shaft name is not allowed!")
                    .AddData(new StringPair("name", sh.Name));
                CreateShaft(ab, sh);
            };



            foreach (var element in mainPath)
            {
                Pipe pipe = element as Pipe;
                Shaft shaft = element as Shaft;
                if (pipe != null)
                {
                    addPipeAction(pipe, false);
                    foreach (var connection in network.GetConnectionPipes(pipe))
                    {
                        addPipeAction(connection, true);
                        Shaft shaft2 = network.GetConnectionStartShaft(connection);
                        // Shafts of type ConnectionStartShaft are not exported as shafts;
                        // CreatePipe also leaves them out of KnotenZulauf.
                        if (!(shaft2 is ConnectionStartShaft)) addShaftAction(shaft2);
                    }
                }
                else if (shaft != null)
                {
                    addShaftAction(shaft);
                    foreach (var pipe2 in network.GetInputPipes(shaft))
                    {
                        // Input pipes of a main-path shaft are exported as connections, with
                        // isConnection set to true.
                        addPipeAction(pipe2, true);
                        Shaft shaft3 = network.GetConnectionStartShaft(pipe2);
                        if (!(shaft3 is ConnectionStartShaft)) addShaftAction(shaft3);
                    }
                }
            }

            return id;
        }

        private void CreatePipe(Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen ab, SewageNetwork network, Pipe p, bool isConnection = false)
        {
            ab.Objektbezeichnung = p.Name;
            ab.Objektart = 1;
            ab.Status = (int)p.Status;

            var k = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante(ab);
            ab.Auswahlelement = k;
            k.KantenTyp = isConnection ? 1 : 0; // 0 - Normal Pipe, 1- Connnection
            if (!string.IsNullOrEmpty(p.Material)) k.Material = p.Material;


            {//shaft start

                var s = network.GetStartShaft(p);
                // A ConnectionStartShaft counts as having no start node, so KnotenZulauf stays
                // unset for such pipes.
                if (s is ConnectionStartShaft) s = null;
                if (s != null) k.KnotenZulauf = s.Name;
            }


            {
                //shaft end
                var s = network.GetEndShaft(p);
                // A pipe ending in a shaft refers to that shaft with KnotenAblaufTyp 0. Otherwise
                // it refers to the pipe it runs into, with type 1. If the pipe has neither, the
                // export fails with the pipe name attached.
                if (s != null)
                {
                    k.KnotenAblauf = s.Name;
                    k.KnotenAblaufTyp = 0;
                }
                else
                {
                    var p2 = network.GetEndPipe(p);
                    if (p2 != null)
                    {
                        k.KnotenAblauf = p2.Name;
                        k.KnotenAblaufTyp = 1;
                    }
                    else throw new PathException("Connection pipe does not have an end!", null)
                        .AddData(new StringPair("name", p.Name));
                }

            }

            // The cast gives the conditional a common IKanteChild type: connections get a Leitung
            // and other pipes a Haltung.
            k.Auswahlelement = isConnection ? (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.IKanteChild)new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Leitung(k) : new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung(k);

            {
                var pro = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Profil(k);
                k.Profil = pro;
                // The diameter is scaled by 1000 and cut toward zero by the int cast, so 0.25
                // gives 250 and 0.0004 gives 0; width and height are equal.
                pro.Profilbreite = (int)(p.Diameter * 1000);
                pro.Profilhoehe = (int)(p.Diameter * 1000);
            }




            {
                var g = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie(ab);
                ab.Geometrie = g;
                g.GeoObjektart = isConnection ? 5 : 4;
                var gd = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedaten(g);
                g.GeometrieDaten = gd;
                // The segments are copied to an array so the index of the last one is known for
                // the end-point test.
                var segments = p.Segments.ToArray();
                for (int i = 0; i < segments.Length; i++)
                {
                    // Only the outer ends of the pipe get the pipe-kind attribute, and inner
                    // joints get HYDRO_ZWANGSPUNKT. For three segments, segment 0 runs
                    // HALTUNGSPUNKT to HYDRO_ZWANGSPUNKT, segment 1 is HYDRO_ZWANGSPUNKT at both
                    // ends, and segment 2 ends at HALTUNGSPUNKT. With one segment both ends carry
                    // the pipe-kind attribute, and with none no edges are written.
                    var sp = i == 0
                        ? (isConnection ? V106_PunktattributAbwasser.LEITUNGSPUNKT : V106_PunktattributAbwasser.HALTUNGSPUNKT).ToString()
                        : V106_PunktattributAbwasser.HYDRO_ZWANGSPUNKT.ToString();
                    var ep = i == segments.Length - 1
                        ? (isConnection ? V106_PunktattributAbwasser.LEITUNGSPUNKT : V106_PunktattributAbwasser.HALTUNGSPUNKT).ToString()
                        : V106_PunktattributAbwasser.HYDRO_ZWANGSPUNKT.ToString();
                    var s = segments[i];
                    var segment = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Kante(gd);
                    gd.Kantes.Add(segment);
                    // Each segment gets its own new start and end points, so a shared joint is
                    // written twice, once as the end of one segment and once as the start of the
                    // next.
                    var start = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(gd);
                    var end = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(gd);
                    IsybauHelpers.SetPoint3d(start, s.Start);
                    IsybauHelpers.SetPoint3d(end, s.End);
                    segment.Start = start;
                    segment.Ende = end;
                    start.PunktattributAbwasser = sp;
                    end.PunktattributAbwasser = ep;
                    // Arc segments also get a middle point marked KURVENPUNKT; straight segments
                    // have no Mitte.
                    if (s.IsArc)
                    {
                        var mp = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(gd);
                        IsybauHelpers.SetPoint3d(mp, s.GetMiddlePoint());
                        mp.PunktattributAbwasser = V106_PunktattributAbwasser.KURVENPUNKT.ToString();
                        segment.Mitte = mp;
                    }
                }
            }
        }

        private void CreateShaft(Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen ab, Shaft s)
        {
            ab.Objektbezeichnung = s.Name;
            ab.Objektart = 2; //2 - Knoten
            ab.Status = (int)s.Status;

            var sch = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten(ab);
            ab.Auswahlelement = sch;
            sch.KnotenTyp = 2; //2 - Schacht


            var sch_part = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht(sch);
            sch.Auswahlelement = sch_part;
            sch_part.Schachttiefe = s.TotalDepth;

            {
                var abd = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Abdeckung(sch_part);
                sch_part.Abdeckung = abd;

                // Cover length and width both come from DiameterCover, while the structure and
                // base below use Diameter.
                abd.LaengeDeckel = s.DiameterCover;
                abd.BreiteDeckel = s.DiameterCover;

                abd.Deckelform = "R"; //Round
            }
            {
                var a = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau(sch_part);
                sch_part.Aufbau = a;

                a.MaterialAufbau = s.Material;
                a.LaengeAufbau = s.Diameter;
                a.BreiteAufbau = s.Diameter;
                a.Aufbauform = "R"; //Round
            }
            {
                var ab2 = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Unterteil(sch_part);
                sch_part.Unterteil = ab2;
                ab2.LaengeUnterteil = s.Diameter;
                ab2.BreiteUnterteil = s.Diameter;
            }



            ab.Geometrie = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie(ab);
            ab.Geometrie.GeoObjektart = 1; //Punkt
            ab.Geometrie.GeometrieDaten = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedaten(ab.Geometrie);

            var gd = ab.Geometrie.GeometrieDaten;
            // The position point is taken from CenterSMP, and the second point, the cover middle,
            // from CenterDMP.
            var ap = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(gd);
            gd.Punkts.Add(ap);
            {
                ap.PunktattributAbwasser = V106_PunktattributAbwasser.SCHACHTART_LAGEPUNKT.ToString();
                IsybauHelpers.SetPoint3d(ap, s.CenterSMP);
            }

            var dp = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt(gd);
            gd.Punkts.Add(dp);
            {
                dp.PunktattributAbwasser = V106_PunktattributAbwasser.SCHACHT_DECKELMITTE.ToString();
                IsybauHelpers.SetPoint3d(dp, s.CenterDMP);
            }
        }




        
    }
}
