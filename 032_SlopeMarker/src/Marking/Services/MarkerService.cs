/*
 * Entry point that marks the slope between two curves of the same kind. There are overloads for 2d
 * polylines, lightweight polylines and 3d polylines. Each overload builds slope sections with the
 * matching section type and picks a height manager: the 2d one gets the ids of both curves, and
 * the 3d one gets nothing. ProcessSections then wraps the sections in a SlopeSectionsManager and
 * creates marks on each wrapper in turn. The point index is carried from one wrapper to the next,
 * so numbering runs through all sections without restarting. The manager is returned.
 */
using CadPlugin.Common;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Models.Builders;
using SlopeMarker.Marking.Models.Core;
using SlopeMarker.Marking.Models.PlSections.Core;
using SlopeMarker.Marking.PointProcessors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services
{
    internal class MarkerService
    {
        public static SlopeSectionsManager Execute(TransactionWrapper tw, Polyline2d c1, Polyline2d c2,
            MarkConfiguration config, ISideManager sideManager)
        {
            var sections = new SectionBuilder().CreateSections<PlSection2d<Polyline2d>>(tw, c1, c2);
            var heightManager = new HeightManager2d(c1.Id, c2.Id);

            return ProcessSections(tw, config, sections, heightManager, sideManager);
        }

        public static SlopeSectionsManager Execute(TransactionWrapper tw, Polyline c1, Polyline c2,
            MarkConfiguration config, ISideManager sideManager)
        {
            var sections = new SectionBuilder().CreateSections<PlSection2d<Polyline>>(tw, c1, c2);
            var heightManager = new HeightManager2d(c1.Id, c2.Id);

            return ProcessSections(tw, config, sections, heightManager, sideManager);
        }


        public static SlopeSectionsManager Execute(TransactionWrapper tw, Polyline3d c1, Polyline3d c2,
            MarkConfiguration config, ISideManager sideManager)
        {
            var sections = new SectionBuilder().CreateSections<PlSection3dParam>(tw, c1, c2);
            var heightManager = new HeightManager3d();

            return ProcessSections(tw, config, sections, heightManager, sideManager);
        }


        private static SlopeSectionsManager ProcessSections(TransactionWrapper tw, MarkConfiguration config,
            System.Collections.Generic.List<SlopeSection> sections, IHeightManager heightManager, ISideManager sideManager)
        {
            var manager = new SlopeSectionsManager(tw, config, sections);

            // Each wrapper starts at the index the previous one stopped at. With 5 points in the
            // first section, the second starts at 5.
            var startingPointIndex = 0;
            foreach (var wrapper in manager.Wrappers)
            {
                wrapper.NextPointIndex = startingPointIndex;
                // The processors are passed as factories so each section gets fresh instances
                // bound to its own SectionEntities. Because the foreach variable is scoped per
                // iteration, each lambda sees its own wrapper.
                wrapper.CreateMarks(
                    (src, other) => new LineAdjustProcessor(tw, src, other, wrapper.SectionEntities),
                    () => new SlopeSectionIntersectionProcessor(tw, wrapper.SectionEntities),
                    new LineDrawerService(tw, config, wrapper.SectionEntities),
                    heightManager,
                    sideManager);

                startingPointIndex = wrapper.NextPointIndex;
            }

            return manager;
        }
    }
}
