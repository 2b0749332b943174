/*
 * Turns a cross-section shape into the creator that builds it and returns the shared Instance of
 * that creator. An ISYBAU S104 profile type is first converted to a PipeProfile and then takes the
 * same switch.
 */
using Isybau2015.Isybau2015.ReferenceTableEnums;

namespace CadPlugin.Sewage.Pipe3dProfiles
{
  using PipeProfileCreators;

  /// <summary>
  /// Hands out the profile creator of a profile shape; a shape without a creator of its own
  /// (Other) is drawn as a circle.
  /// </summary>
  public static class Pipe3dProfileManager
  {
    public static IPipeProfileCreator GetProfile(PipeProfile profile)
    {
      switch (profile)
      {
        case PipeProfile.Egg: return PipeProfileEgg.Instance;
        case PipeProfile.Mouth: return PipeProfileMouth.Instance;
        case PipeProfile.RectangleClosed: return PipeProfileRectangleClosed.Instance;
        case PipeProfile.Ring: return PipeProfileRing.Instance;
        case PipeProfile.RectangleOpen: return PipeProfileRectangleOpen.Instance;
        case PipeProfile.EggUnequal: return PipeProfileEggUnequal.Instance;
        case PipeProfile.MouthUnequal: return PipeProfileMouthUnequal.Instance;
        case PipeProfile.Trapez: return PipeProfileTrapez.Instance;
        case PipeProfile.TrapezDouble: return PipeProfileTrapezDouble.Instance;
        case PipeProfile.RectangleArc: return PipeProfileRectangleArc.Instance;
        // Other, U and PipeDrawingUFunction have no case of their own, so they get the circle
        // creator.
        default: return PipeProfileCircle.Instance;
      }
    }

    public static IPipeProfileCreator GetProfile(S104_Profiltyp profile)
    {
      // Whatever shape FromS104 returns goes through the switch above, so it falls back to the
      // circle in the same way.
      return GetProfile(PipeProfileIsybauConverter.FromS104(profile));
    }
  }
}
