namespace SewageUtilities.PipeLabels
{
    /// <summary> Drawing scale of labels, 1:50 to 1:1000 (LabelTextScaleConverter gives the text height). </summary>
    public enum LabelTextScale
    {
        S50,
        S100,
        S250,
        S500,
        S1000
    }
}
