/*
 * Implements IPipeProfileCreator for trapezoidal pipes by handing the diameter to TrapezProfil.
 * TrapezProfil supplies the outer width and the single profile, which is added to the collection
 * only when it is not null.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileTrapez : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileTrapez _Instance;
    /// <summary>
    /// Built once, on first access, and returned unchanged after that.
    /// </summary>
    public static PipeProfileTrapez Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileTrapez();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The width is TrapezProfil's outer diameter for this nominal diameter.
      return TrapezProfil.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = TrapezProfil.CreateProfile(pipeParameters.Diameter);
      if (cpp != null)
        entities.Add(new ComplexSolidProfileManager(cpp));
      return cpp != null;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      throw new NotImplementedException();
    }
  }
}
