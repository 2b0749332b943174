/*
 * Translates between the plugin's PipeProfile enum and the two ISYBAU profile enums,
 * S104_Profiltyp and G205_Profilart, and formats profile types as long or short labels. The
 * PipeProfile and G205 overloads of the text methods first convert to S104 (G205 by way of
 * PipeProfile) and then share the S104 switch. As a result, every label and every index prefix
 * comes from an S104 value. Values with no PipeProfile counterpart collapse to Other, and on the
 * way back Other becomes the S104 or G205 "other" member.
 */
using System;
namespace CadPlugin.Sewage.Pipe3dProfiles
{
  using Isybau2015.Isybau2015.ReferenceTableEnums;

  public class PipeProfileIsybauConverter
  {
    /// <summary>
    /// Konvertiert das Enum vom Typ S104_Profiltyp in das entsprechende Enum vom Typ PipeProfile
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static PipeProfile FromS104(S104_Profiltyp p)
    {
      // Other is the fallback for any value without a case, including S104 members not listed
      // below, such as andereProfilart.
      var result = PipeProfile.Other;
      switch (p)
      {
        case S104_Profiltyp.Kreisprofil:
          result = PipeProfile.Circle;
          break;
        case S104_Profiltyp.Eiprofil_auf_2:
          result = PipeProfile.Egg;
          break;
        case S104_Profiltyp.Maulprofil_auf_2:
          result = PipeProfile.Mouth;
          break;
        case S104_Profiltyp.Rechteckprofil_geschlossen:
          result = PipeProfile.RectangleClosed;
          break;
        case S104_Profiltyp.Kreisprofil_doppelwandig:
          result = PipeProfile.Ring;
          break;
        case S104_Profiltyp.Rechteckprofil_offen:
          result = PipeProfile.RectangleOpen;
          break;
        case S104_Profiltyp.Eiprofil_nicht_auf_2:
          result = PipeProfile.EggUnequal;
          break;
        case S104_Profiltyp.Maulprofil_nicht_auf_2:
          result = PipeProfile.MouthUnequal;
          break;
        case S104_Profiltyp.Trapezprofil:
          result = PipeProfile.Trapez;
          break;
        case S104_Profiltyp.Doppeltrapezprofil:
          result = PipeProfile.TrapezDouble;
          break;
        case S104_Profiltyp.U_foermig:
          result = PipeProfile.RectangleArc;
          break;
        // Bogenfoermig and oval have no PipeProfile member and stay Other, so a round trip through
        // ToS104 yields andereProfilart.
        case S104_Profiltyp.Bogenfoermig:
          break;
        case S104_Profiltyp.oval:
          break;

      }
      // Returns the mapped value; unknown input yields Other and no exception is thrown.
      return result;
    }

    /// <summary>
    /// Konvertiert das Enum vom Typ G205_Profilart in das entsprechende Enum vom Typ PipeProfile
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static PipeProfile FromG205(G205_Profilart p)
    {
      // Mirrors FromS104 case for case, since the G205 member names match the S104 ones.
      var result = PipeProfile.Other;
      switch (p)
      {
        case G205_Profilart.Kreisprofil:
          result = PipeProfile.Circle;
          break;
        case G205_Profilart.Eiprofil_auf_2:
          result = PipeProfile.Egg;
          break;
        case G205_Profilart.Maulprofil_auf_2:
          result = PipeProfile.Mouth;
          break;
        case G205_Profilart.Rechteckprofil_geschlossen:
          result = PipeProfile.RectangleClosed;
          break;
        case G205_Profilart.Kreisprofil_doppelwandig:
          result = PipeProfile.Ring;
          break;
        case G205_Profilart.Rechteckprofil_offen:
          result = PipeProfile.RectangleOpen;
          break;
        case G205_Profilart.Eiprofil_nicht_auf_2:
          result = PipeProfile.EggUnequal;
          break;
        case G205_Profilart.Maulprofil_nicht_auf_2:
          result = PipeProfile.MouthUnequal;
          break;
        case G205_Profilart.Trapezprofil:
          result = PipeProfile.Trapez;
          break;
        case G205_Profilart.Doppeltrapezprofil:
          result = PipeProfile.TrapezDouble;
          break;
        case G205_Profilart.U_foermig:
          result = PipeProfile.RectangleArc;
          break;
        // As in FromS104, these two members fall back to Other.
        case G205_Profilart.Bogenfoermig:
          break;
        case G205_Profilart.oval:
          break;

      }
      return result;
    }

    /// <summary>
    /// Konvertiert das Enum vom Typ PipeProfile in das entsprechende Enum vom Typ S104_Profiltyp
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static S104_Profiltyp ToS104(PipeProfile p)
    {
      // Other and any unlisted PipeProfile value end as andereProfilart.
      S104_Profiltyp result = S104_Profiltyp.andereProfilart;
      switch (p)
      {
        case PipeProfile.Other:
          break;
        case PipeProfile.Circle:
          result = S104_Profiltyp.Kreisprofil;
          break;
        case PipeProfile.Egg:
          result = S104_Profiltyp.Eiprofil_auf_2;
          break;
        case PipeProfile.Mouth:
          result = S104_Profiltyp.Maulprofil_auf_2;
          break;
        case PipeProfile.RectangleClosed:
          result = S104_Profiltyp.Rechteckprofil_geschlossen;
          break;
        case PipeProfile.Ring:
          result = S104_Profiltyp.Kreisprofil_doppelwandig;
          break;
        case PipeProfile.RectangleOpen:
          result = S104_Profiltyp.Rechteckprofil_offen;
          break;
        case PipeProfile.EggUnequal:
          result = S104_Profiltyp.Eiprofil_nicht_auf_2;
          break;
        case PipeProfile.MouthUnequal:
          result = S104_Profiltyp.Maulprofil_nicht_auf_2;
          break;
        case PipeProfile.Trapez:
          result = S104_Profiltyp.Trapezprofil;
          break;
        case PipeProfile.TrapezDouble:
          result = S104_Profiltyp.Doppeltrapezprofil;
          break;
        case PipeProfile.RectangleArc:
          result = S104_Profiltyp.U_foermig;
          break;
      }
      // Together with FromS104, every PipeProfile member handled here comes back unchanged, Other
      // included by way of andereProfilart; only S104 values such as Bogenfoermig are lost.
      return result;
    }

    /// <summary>
    /// Konvertiert das Enum vom Typ PipeProfile in das entsprechende Enum vom Typ G205_Profilart
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static G205_Profilart ToG205(PipeProfile p)
    {
    // Uses the same mapping as ToS104, but into G205_Profilart, with andere_Profilart as the
    // fallback for Other and unlisted values.
    G205_Profilart result = G205_Profilart.andere_Profilart;
      switch (p)
      {
        case PipeProfile.Other:
          break;
        case PipeProfile.Circle:
          result = G205_Profilart.Kreisprofil;
          break;
        case PipeProfile.Egg:
          result = G205_Profilart.Eiprofil_auf_2;
          break;
        case PipeProfile.Mouth:
          result = G205_Profilart.Maulprofil_auf_2;
          break;
        case PipeProfile.RectangleClosed:
          result = G205_Profilart.Rechteckprofil_geschlossen;
          break;
        case PipeProfile.Ring:
          result = G205_Profilart.Kreisprofil_doppelwandig;
          break;
        case PipeProfile.RectangleOpen:
          result = G205_Profilart.Rechteckprofil_offen;
          break;
        case PipeProfile.EggUnequal:
          result = G205_Profilart.Eiprofil_nicht_auf_2;
          break;
        case PipeProfile.MouthUnequal:
          result = G205_Profilart.Maulprofil_nicht_auf_2;
          break;
        case PipeProfile.Trapez:
          result = G205_Profilart.Trapezprofil;
          break;
        case PipeProfile.TrapezDouble:
          result = G205_Profilart.Doppeltrapezprofil;
          break;
        case PipeProfile.RectangleArc:
          result = G205_Profilart.U_foermig;
          break;
      }
      // ToG205 and FromG205 round-trip the same way, so G205 and S104 agree through PipeProfile
      // for every shared member.
      return result;
    }

    /// <summary>
    /// Die Profilart als Text mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToLongString(PipeProfile p, bool includeIndex = true)
    {
      // Goes through S104 so that all three overloads share one label table; the printed index is
      // therefore the S104 integer.
      var p2 = ToS104(p);
      return ToLongString(p2, includeIndex);
    }

    /// <summary>
    /// Die Profilart als Text mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToLongString(G205_Profilart p, bool includeIndex = true)
    {
      // G205 is first mapped to PipeProfile and then to S104, so G205 Bogenfoermig or oval become
      // Other, then andereProfilart, and print as "andere Profilart" rather than their own labels.
      var p2 = ToS104(FromG205(p));
      return ToLongString(p2, includeIndex);
    }

    /// <summary>
    /// Die Profilart als Text mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToLongString(S104_Profiltyp p, bool includeIndex = true)
    {
      // Bogenfoermig and oval get their own labels only when passed in directly as S104 values,
      // because ToS104 never produces them.
      string result = "";
      switch (p)
      {
        case S104_Profiltyp.Kreisprofil:
          result = "Kreisprofil";
          break;
        case S104_Profiltyp.Eiprofil_auf_2:
          result = "Eiprofil (H/B=3/2)";
          break;
        case S104_Profiltyp.Maulprofil_auf_2:
          result = "Maulprofil (H/B=1.66/2)";
          break;
        case S104_Profiltyp.Rechteckprofil_geschlossen:
          result = "Rechteckprofil (geschlossen)";
          break;
        case S104_Profiltyp.Kreisprofil_doppelwandig:
          result = "Kreisprofil (doppelwandig)";
          break;
        case S104_Profiltyp.Rechteckprofil_offen:
          result = "Rechteckprofil (offen)";
          break;
        case S104_Profiltyp.Eiprofil_nicht_auf_2:
          result = "Eiprofil (H/B ungleich 3/2)";
          break;
        case S104_Profiltyp.Maulprofil_nicht_auf_2:
          result = "Maulprofil (H/B ungleich 1.66/2)";
          break;
        case S104_Profiltyp.Trapezprofil:
          result = "Trapezprofil";
          break;
        case S104_Profiltyp.Doppeltrapezprofil:
          result = "Doppeltrapezprofil";
          break;
        case S104_Profiltyp.U_foermig:
          result = "U-förmig";
          break;
        case S104_Profiltyp.Bogenfoermig:
          result = "Bogenförmig";
          break;
        case S104_Profiltyp.oval:
          result = "oval";
          break;
        // andereProfilart and any value without its own case land here.
        default:
          result = "andere Profilart";
          break;
      }
      // The prefix is the S104 enum's integer followed by " - ", so a member whose value is 7
      // prints as "7 - " plus its label; with includeIndex false, only the label is returned.
      if (includeIndex)
        result = ((int)p).ToString() + " - " + result;

      // Every path assigns a non-empty label, so the result is never empty.
      return result;
    }

    /// <summary>
    /// Die Profilart als Text (Kürzel) mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToShortString(PipeProfile p, bool includeIndex = true)
    {
      // Because the conversion goes through ToS104, PipeProfile.Other becomes andereProfilart and
      // prints as "AP".
      var p2 = ToS104(p);
      return ToShortString(p2, includeIndex);
    }

    /// <summary>
    /// Die Profilart als Text (Kürzel) mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToShortString(G205_Profilart p, bool includeIndex = true)
    {
      // As in ToLongString, G205 Bogenfoermig and oval pass through Other and print as "AP", not
      // "BG" or "O".
      var p2 = ToS104(FromG205(p));
      return ToShortString(p2, includeIndex);
    }

    /// <summary>
    /// Die Profilart als Text (Kürzel) mit führender Index-Nummer für die drops-down listen der Schnittstelle
    /// </summary>
    /// <param name="p"></param>
    /// <param name="includeIndex"></param>
    /// <returns></returns>
    public static string ToShortString(S104_Profiltyp p, bool includeIndex = true)
    {
      // Labels need not be unique: Maulprofil_auf_2 and Maulprofil_nicht_auf_2 both give "M", and
      // the two egg types differ only by letter case ("EI" and "Ei").
      string result = "";
      switch (p)
      {
        case S104_Profiltyp.Kreisprofil:
          result = "DN";
          break;
        case S104_Profiltyp.Eiprofil_auf_2:
          result = "EI";
          break;
        case S104_Profiltyp.Maulprofil_auf_2:
          result = "M";
          break;
        case S104_Profiltyp.Rechteckprofil_geschlossen:
          result = "RG";
          break;
        case S104_Profiltyp.Kreisprofil_doppelwandig:
          result = "DND";
          break;
        case S104_Profiltyp.Rechteckprofil_offen:
          result = "RO";
          break;
        case S104_Profiltyp.Eiprofil_nicht_auf_2:
          result = "Ei";
          break;
        case S104_Profiltyp.Maulprofil_nicht_auf_2:
          result = "M";
          break;
        case S104_Profiltyp.Trapezprofil:
          result = "T";
          break;
        case S104_Profiltyp.Doppeltrapezprofil:
          result = "DT";
          break;
        case S104_Profiltyp.U_foermig:
          result = "U";
          break;
        case S104_Profiltyp.Bogenfoermig:
          result = "BG";
          break;
        case S104_Profiltyp.oval:
          result = "O";
          break;
        default:
          result = "AP";
          break;
      }
      // Uses the same prefix rule as ToLongString: the S104 integer and " - " are prepended only
      // when includeIndex is true.
      if (includeIndex)
        result = ((int)p).ToString() + " - " + result;

      return result;
    }
  }
}
