/*
 * Implements IPipeProfileCreator for closed rectangular pipes by handing the diameter to
 * RectangleProfileClosed. RectangleProfileClosed supplies the total width and the single profile,
 * which is added to the collection only when it is not null.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;


  internal class PipeProfileRectangleClosed : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileRectangleClosed _Instance;
    /// <summary>
    /// Built once, on the first read of Instance, and shared by all later callers.
    /// </summary>
    public static PipeProfileRectangleClosed Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileRectangleClosed();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      return RectangleProfileClosed.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = RectangleProfileClosed.CreateProfile(pipeParameters.Diameter);
      // The boolean result mirrors whether a profile was added, so callers can tell an empty
      // result apart.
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
