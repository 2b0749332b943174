/*
 * Maps inventory values to AutoCAD colors: the static constructor fills fixed RGB colors and
 * converts the shared damage-class colors, GetDamageClassColor picks one of those stored colors by
 * DamageClass, and GetEntwaesserungColor maps a short string code to a color.
 */
using Autodesk.AutoCAD.Colors;
using Inventory.CAD;

namespace CadPlugin.Inventories.Colors
{
  internal class ColorAssociations
  {
    /// <summary>
    /// The setters are public, so any caller can replace a color; GetDamageClassColor reads the
    /// current value at each call, while GetEntwaesserungColor builds new colors and ignores these
    /// properties.
    /// </summary>
    public static Color DamageClassNotSet { get; set; }
    public static Color DamageClass0 { get; set; }
    public static Color DamageClass1 { get; set; }
    public static Color DamageClass2 { get; set; }
    public static Color DamageClass3 { get; set; }
    public static Color DamageClass4 { get; set; }
    public static Color DamageClass5 { get; set; }
    public static Color DefaultPipeColor { get; set; }
    public static Color DefaultShaftColor { get; set; }
    public static Color RainWater { get; set; }
    public static Color MixedWater { get; set; }
    public static Color SewageWater { get; set; }
    public static Color OwnerInactive { get; set; }

    static ColorAssociations()
    {
        RainWater = Color.FromRgb(173, 216, 230);
      SewageWater = Color.FromRgb(210, 146, 134);
      MixedWater = Color.FromRgb(241, 154, 242);

      // Converted with Color.FromColor from the System.Drawing colors held by
      // Inventory.CAD.DamageClassColors.
      DamageClassNotSet = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClassNotSet);
      DamageClass0 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass0);
      DamageClass1 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass1);
      DamageClass2 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass2);
      DamageClass3 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass3);
      DamageClass4 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass4);
      DamageClass5 = Color.FromColor(Inventory.CAD.DamageClassColors.DamageClass5);
      OwnerInactive = Color.FromColor(System.Drawing.Color.Gray);

    }

    public static Color GetDamageClassColor(DamageClass dmg)
    {
      // Starts at DamageClassNotSet, so any DamageClass value other than Class0 to Class5 matches
      // no case and keeps that color.
      Color res = DamageClassNotSet;
      switch (dmg)
      {
        case DamageClass.Class0:
          res = DamageClass0;
          break;
        case DamageClass.Class1:
          res = DamageClass1;
          break;
        case DamageClass.Class2:
          res = DamageClass2;
          break;
        case DamageClass.Class3:
          res = DamageClass3;
          break;
        case DamageClass.Class4:
          res = DamageClass4;
          break;
        case DamageClass.Class5:
          res = DamageClass5;
          break;
      }
      return res;
    }

    public static Color GetEntwaesserungColor(string s)
    {
      // Index 7 is returned for any code not listed, including null, because a switch on a null
      // string matches no case; matching is exact and case-sensitive, so "kr" also gets index 7.
      Color col = Color.FromColorIndex(ColorMethod.ByColor, 7);
      switch (s)
      {
        case "KR":
        case "DR":
        case "GR":
          col = Color.FromRgb(14, 81, 141);
          break;
        case "KS":
        case "DS":
        case "GS":
          col = Color.FromRgb(90, 58, 41);
          break;
        case "KM":
        case "DM":
        case "GM":
          col = Color.FromRgb(255, 0, 255);
          break;
        // KW and GW get the same RGB as KR, DR and GR.
        case "KW":
        case "GW":
          col = Color.FromRgb(14, 81, 141);
          break;
      }
      return col;
    }
  }
}
