using CadPlugin.Common;

namespace CadPlugin.Sewage.Pipe3dProfiles
{
  /// <summary>
  /// Makes the cross-section entities of one profile shape for sweeping a pipe solid.
  /// </summary>
  public interface IPipeProfileCreator
  {
    /// <summary> Width of the whole cross-section (all its parts side by side). </summary>
    double GetBaseTotalWidth(PipeParameters pipeParameters);

    /// <summary> Adds one profile manager per part of the cross-section; true when made. </summary>
    bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities);

    /// <summary> Height of the profile's centre above its bottom. </summary>
    double CenterOffset(PipeParameters parameters);
  }
}
