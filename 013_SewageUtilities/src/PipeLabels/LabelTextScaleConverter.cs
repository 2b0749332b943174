/*
 * Maps a LabelTextScale value to a text height through an extension method, and names S500 as the
 * default scale.
 */
namespace SewageUtilities.PipeLabels
{
    public static class LabelTextScaleConverter
    {
        public const LabelTextScale DefaultScale = LabelTextScale.S500;

        public static double GetTextSize(this LabelTextScale scale)
        {
            // Any scale the switch does not list keeps this height of 1; for example, S500 returns
            // 0.8 and S1000 returns 1.6.
            double height = 1;

            switch (scale)
            {
            case LabelTextScale.S50:
                height = 0.1;
                break;

            case LabelTextScale.S100:
                height = 0.2;
                break;

            case LabelTextScale.S250:
                height = 0.5;
                break;

            case LabelTextScale.S500:
                height = 0.8;
                break;

            case LabelTextScale.S1000:
                height = 1.6;
                break;

            default:
                break;
            }

            return height;
        }
    }
}
