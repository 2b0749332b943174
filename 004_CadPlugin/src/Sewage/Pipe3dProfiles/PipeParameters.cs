namespace CadPlugin.Sewage.Pipe3dProfiles
{
  /// <summary>
  /// Sizes of a pipe's cross-section: the profile creators read the diameter, the sewage network
  /// stores them all with the pipe.
  /// </summary>
  public class PipeParameters
  {
    public double Diameter { get; set; }
    public double Height { get; set; }
    public double WallThickness { get; set; }
    public double DoublePipeDistance { get; set; }
    public PipeProfile Profile { get; set; } = PipeProfile.Circle;
    /// <summary> The ISYBAU edge type (stored with the pipe by the sewage network editor). </summary>
    public Isybau2015.Isybau2015.ReferenceTableEnums.G200_Kantentyp PipeType { get; set; }

    public PipeParameters(double diameter)
    {
      Diameter = diameter;
      Height = diameter;
    }

    public static PipeParameters CreateCircle(double diameter)
    {
      return new PipeParameters(diameter) { Profile = PipeProfile.Circle };
    }
  }
}
