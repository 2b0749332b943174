/*
 * Reads a LandXML file into a LandXMLStructure with one axis per Alignment element, numbered from
 * 1 in file order. For each alignment it loads horizontal geometry from the first CoordGeom
 * through line, curve and spiral importers, and profile points from Profile/ProfAlign through
 * ProfileImport. Each parabolic curve point then gets diagnostics computed from its neighbours.
 * The profile polyline and those diagnostics are drawn into the active AutoCAD document. The
 * importer list is kept in a static field that LoadFromFile sets and LoadSections reads.
 */
using CadPlugin.Common;
using FileConverter.Helpers;
using FileConverter.Loaders.LandXML;
using FileConverter.Loaders.LandXML.Core;
using FileConverter.Models.LandXML;
using FileConverter.Models.LandXML.Profiles;
using FileConverter.Services.LandXML.Loaders;
using FileConverter.Services.LandXML.ProfileLoaders;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.Formats
{
    internal class LandXMLLoader
    {
        private static List<ImportBase> loaders;

        #region public
        public LandXMLStructure LoadFromFile(string filePath, IndexManager indexManager)
        {
            // The list is rebuilt on every call and reaches LoadSections only through the static
            // field, so it has to be set before the alignment loop.
            loaders = new List<ImportBase>
            {
                new LineImport(),
                new CurveImport(),
                new SpiralImport()
            };

            var structure = new LandXMLStructure(Path.GetFileName(filePath));

            var xml = new XmlWrapper(filePath);
            var alignmentListAxesEl = xml.GetFirstChildren("Alignments", "Alignment");
            for (var i = 0; i < alignmentListAxesEl.Count; i++)
            {
                var el = alignmentListAxesEl[i];

                var axis = new LandXMLAxis(indexManager);
                structure.Axes.Add(axis);
                axis.AxisNumber = i + 1;
                // Attribute("name") is read without a null check, so an alignment without a name
                // throws NullReferenceException. length is read through GetAttribute, which
                // behaves the same way.
                axis.AxisName = el.Attribute("name").Value;
                axis.Length = xml.GetAttributeAsDouble(el, "length");
                // staStart is optional in LandXML; without it the axis starts at 0.
                if (el.Attribute("staStart") != null) axis.StationStart = xml.GetAttributeAsDouble(el, "staStart");

                LoadSections(xml, el, axis);
                LoadProfiles(xml, el, axis);
            }

            return structure;
        }
        #endregion

        #region private
        private static void LoadSections(XmlWrapper xml, XElement axisEl, LandXMLAxis axis)
        {
            // Only the first CoordGeom is read, and First throws InvalidOperationException when
            // there is none. Its child elements are handled in file order.
            var listSubEls = xml.GetFirstChildren(axisEl, "CoordGeom").First().Elements().ToList();
            for (var j = 0; j < listSubEls.Count; j++)
            {
                var el = listSubEls[j];

                // Each element is offered to every importer, and every importer that matches adds
                // a section. Each importer that does not match writes a debug message, even when
                // another importer matches.
                foreach (ImportBase loader in loaders.Cast<ImportBase>())
                {
                    if (!loader.IsLocalNameMatch(el))
                    {
                        Debug.WriteLine(string.Format("No loader found for ({0})", el.Name));
                        continue;
                    }

                    var section = loader.LoadSection(xml, el);
                    axis.AddSection(section);
                }
            }
        }

        private static void LoadProfiles(XmlWrapper xml, XElement axisEl, LandXMLAxis axis)
        {
            var profilesEl = xml.GetFirstChildren(axisEl, "Profile", "ProfAlign");
            // An alignment without Profile/ProfAlign gets no profile points and skips both the
            // parabola step and the drawing.
            if (profilesEl == null || profilesEl.Count == 0) return;

            // Only the first ProfAlign is used, and elements for which ProfileImport returns null
            // are skipped with a debug message.
            var nodeEls = profilesEl.First().Elements().ToList(); // get all Profile subelements (PVIs)
            var profilesLoader = new ProfileImport();
            for (var j = 0; j < nodeEls.Count; j++)
            {
                XElement profElement = nodeEls[j];
                var profile = profilesLoader.Load(xml, profElement);

                if (profile == null)
                {
                    Debug.WriteLine("No loader found for Profile (" + profElement.Name.LocalName + ")");
                    continue;
                }

                axis.Profiles.AddProfile(profile);
            }

            CalculateParaCurveRadius(axis.Profiles.Profiles);
        }

        private static void CalculateParaCurveRadius(IReadOnlyList<LandXMLProfile> profiles)
        {
            var list = new List<ParaCurveDiagnostics>();
            for (int i = 0; i < profiles.Count; i++)
            {
                var profile = profiles[i];
                if (profile.Profile != LandXMLProfileType.ParaCurve) continue;
                // A parabolic curve needs a point on each side. In [PVI, ParaCurve, PVI] the
                // middle point is calculated from indexes 0 and 2, but at either end the whole
                // load stops with NotSupportedException.
                if (i == 0 || i + 1 == profiles.Count)
                {
                    throw new System.NotSupportedException("ParaCurve can't be first or last!");
                }

                var prev = profiles[i - 1];
                var next = profiles[i + 1];
                var p = ParaCurveRadiusCalculator.Calculate(prev, profile, next);
                list.Add(p);
            }

            // Drawing takes place even when no ParaCurve point exists. The profile becomes a gray
            // polyline with station on X and height on Y.
            using (var trn = Application.DocumentManager.MdiActiveDocument.StartTransaction(true))
            {
                var points = profiles.Select(x => new Point2d(x.Station, x.Height)).ToList();
                Polyline poly = trn.CreateEntity<Polyline>();
                poly.AddPoints(points);
                poly.Color = Color.FromColor(System.Drawing.Color.Gray);

                var debugLayers = new List<string>();
                for (var i = 0; i < list.Count; i++)
                {
                    var diag = list[i];
                    // The layer names of every diagnostic except the first are collected and
                    // frozen after all diagnostics are drawn.
                    if (i > 0)
                    {
                        debugLayers.Add(diag.Layer);
                    }
                    diag.Draw(trn);
                }

                trn.Doc.SetLayersFrozenState(true, debugLayers.ToArray());
            }
        }
        #endregion
    }
}
