/*
 * Decides what to do after a field of the start shaft, end shaft or pipe is edited. It returns two
 * flags: whether the pipe and shaft data must be recalculated, and whether the chosen pipe end
 * point must be cancelled. Each method starts both flags false, sets them in a switch over the
 * edited field and returns them together, so a field with no case leaves both false. Several rules
 * read current state from the data: whether the pipe uses segments or angle stepping, whether an
 * end shaft exists with its minimum pipe-out delta in use, and whether the minimum pipe slope is
 * applied.
 */
using CadPlugin.Sewage.Plannings;
using CadPlugin.Sewage.Create.Settings;

namespace CadPlugin.Sewage.Create
{
    /// <summary>
    /// Result of the state manager methods; both flags default to false.
    /// </summary>
    struct ActionsRequired
    {
        public bool Recalculate { get; set; }
        public bool CancelEndPoint { get; set; }
    }

    class DataViewStateManager
    {
        /// <summary>
        /// Diameter always sets both flags. Terrain, TerrainPipeOutDelta and PipeOut always
        /// recalculate, but cancel the end point only when the pipe uses segments and an end shaft
        /// exists with MinPipeOutDeltaUsed set. For example, with segments on and an end shaft
        /// whose flag is off, the result is Recalculate true and CancelEndPoint false.
        /// </summary>
        public static ActionsRequired StartShaftValueChanged(ShaftFields field, IPipeShaftData data)
        {
            bool recalculate = false;
            bool deletePipeEndPoint = false;
            switch (field)
            {
                case ShaftFields.Diameter:
                    recalculate = true;
                    deletePipeEndPoint = true;
                    break;
                // InnerSlope, Cover, CoverTerrainDelta, PipeOutBottomDelta and Bottom request
                // nothing, the same as a field with no case.
                case ShaftFields.InnerSlope:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Cover:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.CoverTerrainDelta:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Terrain:
                    recalculate = true;
                    // The end-shaft null check comes first so the cast to ShaftData is only
                    // reached when an end shaft exists; any other implementation there would throw
                    // InvalidCastException.
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.TerrainPipeOutDelta:
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.PipeOut:
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.PipeOutBottomDelta:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Bottom:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
            }

            return new ActionsRequired()
            {
                Recalculate = recalculate,
                CancelEndPoint = deletePipeEndPoint
            };
        }

        /// <summary>
        /// Applies the same mapping as StartShaftValueChanged, case for case, including the
        /// condition read from the end shaft.
        /// </summary>
        public static ActionsRequired EndShaftValueChanged(ShaftFields field, IPipeShaftData data)
        {
            bool recalculate = false;
            bool deletePipeEndPoint = false;
            switch (field)
            {
                case ShaftFields.Diameter:
                    recalculate = true;
                    deletePipeEndPoint = true;
                    break;
                case ShaftFields.InnerSlope:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Cover:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.CoverTerrainDelta:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Terrain:
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.TerrainPipeOutDelta:
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.PipeOut:
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    break;
                case ShaftFields.PipeOutBottomDelta:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case ShaftFields.Bottom:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
            }

            return new ActionsRequired()
            {
                Recalculate = recalculate,
                CancelEndPoint = deletePipeEndPoint
            };
        }

        /// <summary>
        /// Pipe edits mostly follow the pipe's current mode flags, so the same edit can request
        /// nothing in one mode and both actions in another. Diameter requests nothing.
        /// </summary>
        public static ActionsRequired PipeValueChanged(PipeFields field, IPipeShaftData data)
        {
            bool recalculate = false;
            bool deletePipeEndPoint = false;
            switch (field)
            {
                case PipeFields.Diameter:
                    recalculate = false;
                    deletePipeEndPoint = false;
                    break;
                case PipeFields.MinSlope:
                    recalculate = true;
                    // A new minimum slope always triggers recalculation, but cancels the end point
                    // only when segments are used and the minimum pipe slope is applied.
                    deletePipeEndPoint = data.Pipe.SegmentsUsed && data.ApplyMinPipeSlope;
                    break;
                case PipeFields.SegmentLength:
                    // For both segment length fields and the segments toggle, both flags equal the
                    // current SegmentsUsed value, so with segments off these edits request
                    // nothing.
                    recalculate = data.Pipe.SegmentsUsed;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed;
                    break;
                case PipeFields.StartEndSegmentLength:
                    recalculate = data.Pipe.SegmentsUsed;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed;
                    break;
                case PipeFields.SegmentsUsed:
                    recalculate = data.Pipe.SegmentsUsed;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed;
                    break;
                case PipeFields.StepAngle:
                    // Step-angle edits behave the same way, keyed on AngleSteppingUsed instead of
                    // SegmentsUsed.
                    recalculate = data.Pipe.AngleSteppingUsed;
                    deletePipeEndPoint = data.Pipe.AngleSteppingUsed;
                    break;
                case PipeFields.StepAngleUsed:
                    recalculate = data.Pipe.AngleSteppingUsed;
                    deletePipeEndPoint = data.Pipe.AngleSteppingUsed;
                    break;
                case PipeFields.Slope:
                    // A slope change always recalculates and cancels the end point only in segment
                    // mode.
                    recalculate = true;
                    deletePipeEndPoint = data.Pipe.SegmentsUsed;
                    break;
                case PipeFields.MinDelta:
                    // MinDelta only matters when an end shaft uses its minimum pipe-out delta;
                    // CancelEndPoint then copies Recalculate, so the two flags always agree for
                    // this field.
                    recalculate = data.EndShaft != null && ((ShaftData)data.EndShaft).MinPipeOutDeltaUsed;
                    deletePipeEndPoint = recalculate;
                    break;
            }

            return new ActionsRequired()
            {
                Recalculate = recalculate,
                CancelEndPoint = deletePipeEndPoint
            };
        }
    }
}
