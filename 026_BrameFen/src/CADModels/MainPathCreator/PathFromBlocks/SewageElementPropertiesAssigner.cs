/*
 * Turns the attribute texts of a loaded block into shaft values and joins two shafts with a pipe,
 * using the attribute names mapped in an AttributesAssignModel. Numbers are pulled out of the
 * texts, missing values are derived from the chosen attribute combination, and pipe heights are
 * kept between the SMP and DMP heights.
 */
using System;
using static Autodesk.AutoCAD.Geometry.CADGeometryExtensions;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;

namespace BrameFen.CADModels.MainPathCreator.PathFromBlocks
{
    public class SewageElementPropertiesAssigner
    {
        public AttributesAssignModel source { get; }

        public SewageElementPropertiesAssigner(AttributesAssignModel model)
        {
            this.source = model;
        }

        public void AssignPipe(Shaft startShaft, Shaft endShaft, Pipe el)
        {
            // The pipe takes the start shaft's name and a single segment from the start shaft's
            // out height to the end shaft's in height.
            el.Name = startShaft.Name;
            var segment = new PipeSegment();
            segment.Start = startShaft.CenterDMP.GetOnZ(startShaft.PipeOutHeight);
            segment.End = endShaft.CenterDMP.GetOnZ(endShaft.PipeInHeight);
            el.AddPipeSegment(segment);
        }

        public void AssignShaft(LoadedBlock shaft, Shaft el)
        {
            if (!string.IsNullOrEmpty(source.Name) && shaft.Attributes.ContainsKey(source.Name))
                el.Name = shaft.Attributes[source.Name];

            double d = 0;

            // d is only read when tryAssign succeeds, so a value left over from an earlier
            // attribute is never applied to the wrong property.
            if (tryAssign(source.DMP, ref d, shaft)) el.CenterDMP = shaft.Position.GetWithHeight(d).FromCADPoint();
            if (tryAssign(source.SMP, ref d, shaft)) el.CenterSMP = shaft.Position.GetWithHeight(d).FromCADPoint();
            if (tryAssign(source.Depth, ref d, shaft)) el.TotalDepth = d;

            // Derives the missing value; e.g. DmpDepth with DMP Z 105 and depth 3 puts SMP at Z
            // 102.
            switch (source.Combo)
            {
                case AttributeCombination.DmpSmp:
                    el.TotalDepth = el.CenterDMP.Z - el.CenterSMP.Z;
                    break;
                case AttributeCombination.DmpDepth:
                    el.CenterSMP = el.CenterDMP.Add(new Vector3d(0, 0, -el.TotalDepth));
                    break;
                case AttributeCombination.SmpDepth:
                    el.CenterDMP = el.CenterSMP.Add(new Vector3d(0, 0, el.TotalDepth));
                    break;
                default:
                    break;
            }

            if (tryAssign(source.Diameter, ref d, shaft)) el.Diameter = d;
            // The cover diameter is always 0.8 of the diameter, e.g. 1.0 gives 0.8.
            el.DiameterCover = 0.8 * el.Diameter;
            if (tryAssign(source.PipeIn, ref d, shaft)) el.PipeInHeight = d;
            if (tryAssign(source.PipeOut, ref d, shaft)) el.PipeOutHeight = d;

            // Heights outside the SMP..DMP range fall back to SMP Z; e.g. with SMP 102 and DMP
            // 105, an in height of 106 becomes 102.
            if (el.PipeInHeight < el.CenterSMP.Z || el.CenterDMP.Z < el.PipeInHeight) el.PipeInHeight = el.CenterSMP.Z;
            if (el.PipeOutHeight < el.CenterSMP.Z || el.CenterDMP.Z < el.PipeOutHeight) el.PipeOutHeight = el.CenterSMP.Z;

            // Depth is recomputed last, so it always matches the final DMP and SMP.
            el.TotalDepth = el.CenterDMP.Z - el.CenterSMP.Z;
        }

        private bool tryExtractNumber(string s, ref double d)
        {
            string result = "";

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Keeps the first run of digits and dots: "H=123.45m" gives "123.45"; a minus sign
                // is not part of the run.
                if ('0' <= c && c <= '9' || c == '.') result += c;
                else if (result.Length > 0) break;
            }

            if (DoubleHelper.TryParseInvariant(result, out var _d))
            {
                d = _d;
                return true;
            }
            else return false;
        }

        private bool tryAssign(string attribute, ref double d, LoadedBlock shaft)
        {   
            // False when the attribute is unmapped or the block lacks it.
            if (string.IsNullOrEmpty(attribute) || !shaft.Attributes.ContainsKey(attribute)) return false;
            return tryExtractNumber(shaft.Attributes[attribute], ref d);
		}
    }
}
