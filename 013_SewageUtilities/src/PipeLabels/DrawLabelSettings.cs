/*
 * Holds one flag, ApplyPipeOffset, as a setting for drawing labels.
 */
namespace SewageUtilities.PipeLabels
{
    public class DrawLabelSettings
    {
        public bool ApplyPipeOffset { get; set; }
    }
}
