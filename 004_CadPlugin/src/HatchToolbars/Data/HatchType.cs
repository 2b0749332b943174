/*
 * Holds the fill settings of a hatch toolbar entry and applies them to a Hatch. ApplyPattern lets
 * the derived type set its pattern first, then sets the hatch colour from PatternColor. Predefined
 * picks a named pattern and a scale, and UserDefined sets a line spacing. Clone copies the members
 * and gives the copy its own colour.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Xml.Serialization;

namespace CadPlugin.HatchToolbars.Data
{
    /// <summary>
    /// The fill of a toolbar entry's hatches (the twin of LinetypeToolbars.Data.LinetypeType): its
    /// colour and the pattern of the derived type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Predefined))]
    [XmlInclude(typeof(UserDefined))]
    public abstract class HatchType
    {
        public ColorPersistence PatternColor { get; set; }

        protected HatchType()
        {
            // New entries start in the toolbar's text colour.
            PatternColor = new ColorPersistence(ToolbarColorSettings.Instance.TextColor);
        }

        public void ApplyPattern(Hatch h)
        {
            SetHatchPattern(h);
            h.Color = Autodesk.AutoCAD.Colors.Color.FromColor(PatternColor.ToColor());
        }

        protected abstract void SetHatchPattern(Hatch h);

        public HatchType Clone()
        {
            var toReturn = (HatchType)MemberwiseClone();
            // MemberwiseClone shares the ColorPersistence reference, so a fresh one keeps colour
            // edits on the copy from changing the original.
            toReturn.PatternColor = new ColorPersistence(PatternColor.ToColor());
            return toReturn;
        }
    }

    /// <summary>A pattern of the host's pattern file by name, scaled.</summary>
    [Serializable]
    public class Predefined : HatchType
    {
        public string PatternName { get; set; }
        public double Scale { get; set; }

        public Predefined()
        {
            // A new entry starts as ANSI31 at scale 1.
            PatternName = "ANSI31";
            Scale = 1;
        }

        protected override void SetHatchPattern(Hatch h)
        {
            h.SetHatchPattern(HatchPatternType.PreDefined, PatternName);
            h.PatternScale = Scale;
        }
    }

    /// <summary>Parallel lines at a spacing.</summary>
    [Serializable]
    public class UserDefined : HatchType
    {
        public double Spacing { get; set; }

        public UserDefined()
        {
            Spacing = 1;
        }

        protected override void SetHatchPattern(Hatch h)
        {
            // Spacing is set before the pattern is chosen, so the user pattern is built with it.
            h.PatternSpace = Spacing;
            h.SetHatchPattern(HatchPatternType.UserDefined, "_USER");
        }
    }
}
