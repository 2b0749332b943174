using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Models.Core;
using SlopeMarker.Marking.Services;
using SlopeMarker.Models;
using SlopeMarker.PolylineReader;
using SlopeMarker.Resources;
using SlopeMarker.Samples;
using SlopeMarker.Samples.Create.Model;

namespace SlopeMarker.Services
{
    /// <summary>
    /// The sample polyline groups (embedded JSON arrays of polylines, as PrintPolylineJson writes
    /// them) loaded, drawn side by side in one row and marked with the older algorithm.
    /// </summary>
    internal class SampleProcessorService
    {
        private readonly Document doc;
        private readonly List<GroupDisplayed> groups = new List<GroupDisplayed>();

        public SampleProcessorService(Document doc)
        {
            this.doc = doc;
        }

        /// <summary> The groups the manager includes (by file name without extension). </summary>
        public void Load(MarkGroupManager mgm)
        {
            groups.Clear();
            foreach (var item in ResourceLoader.LoadAll())
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(item.FileName);
                if (!mgm.IsGroupIncluded(name)) continue;
                var data = JsonConvert.DeserializeObject<List<PolylineDataBase>>(item.Content, PrintPolylineJson.JsonSettings);
                groups.Add(new GroupDisplayed(new SourceGroup(data, name)));
            }
        }

        /// <summary> Each group in its own cell, the cells in one row. </summary>
        public void Draw(MarkGroupManager mgm)
        {
            using (var tw = doc.StartTransaction())
            {
                double x = 0;
                foreach (var g in groups)
                {
                    GroupDrawer.Create(tw, g);
                    g.SetPosition(tw, new Point3d(x, 0, 0), g.Width, g.Height);
                    x += g.Width * 1.2;
                }
            }
        }

        /// <summary> The slope marks between the two polylines of every pair. </summary>
        public void Process(MarkGroupManager mgm)
        {
            using (var tw = doc.StartTransaction())
                foreach (var g in groups)
                    foreach (var pair in g.PolylinesPairs)
                    {
                        var config = new MarkConfiguration();
                        var side = new LeftSideManager(pair.Id1);
                        Curve c1 = tw.GetObjectRead<Curve>(pair.Id1), c2 = tw.GetObjectRead<Curve>(pair.Id2);
                        if (c1 is Polyline3d a3 && c2 is Polyline3d b3) MarkerService.Execute(tw, a3, b3, config, side);
                        else if (c1 is Polyline2d a2 && c2 is Polyline2d b2) MarkerService.Execute(tw, a2, b2, config, side);
                        else if (c1 is Polyline a && c2 is Polyline b) MarkerService.Execute(tw, a, b, config, side);
                    }
        }
    }
}
