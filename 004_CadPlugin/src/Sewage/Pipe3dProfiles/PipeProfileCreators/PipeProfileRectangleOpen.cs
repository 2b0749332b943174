/*
 * Implements IPipeProfileCreator for open rectangular pipes by handing the diameter to
 * RectangleProfileOpen. RectangleProfileOpen supplies the outer width and the one profile, which
 * is wrapped and added only when it is not null.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileRectangleOpen : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileRectangleOpen _Instance;
    /// <summary>
    /// Created on first access to Instance and reused afterwards.
    /// </summary>
    public static PipeProfileRectangleOpen Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileRectangleOpen();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The width is RectangleProfileOpen's outer diameter for the given nominal diameter.
      return RectangleProfileOpen.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = RectangleProfileOpen.CreateProfile(pipeParameters.Diameter);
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
