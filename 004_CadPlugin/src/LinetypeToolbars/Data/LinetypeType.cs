/*
 * Holds a serializable line style of five values: linetype name, colour, transparency, linetype
 * scale and lineweight. ApplyPattern writes them onto any AutoCAD entity, and the copy constructor
 * and Clone copy the same five values.
 */
using Autodesk.AutoCAD.DatabaseServices;

#pragma warning disable CA1065
namespace CadPlugin.LinetypeToolbars.Data
{

    [System.Serializable]
    public class LinetypeType
    {
        #region properties
        /// <summary>
        /// Backing value; the setter keeps it within 0–90, so 120 is stored as 90 and -5 as 0.
        /// </summary>
        int __Transparency; // 0-90 %
        /// <summary>
        /// 0-90% (clamped), 0 - opaque
        /// </summary>
        public int TransparencyLevel
        {
            get
            {
                return this.__Transparency;
            }
            set
            {
                this.__Transparency = value;
                if (value < 0)
                    this.__Transparency = 0;
                else if (value > 90)
                    this.__Transparency = 90;
            }
        }
        public virtual string PatternName { get; set; }
        public ColorPersistence PatternColor { get; set; }
        /// <summary>
        ///  0.1x-10x
        /// </summary>
        public double Scale { get; set; }
        public LineWeight Weight { get; set; }
        #endregion properties

        #region constructors
        public LinetypeType()
        {
            // Defaults are the colour from the toolbar text colour setting, a continuous linetype,
            // scale 1, lineweight by layer, and transparency 0, which is opaque.
            PatternColor = new ColorPersistence(ToolbarColorSettings.Instance.TextColor);
            PatternName = "Continuous";
            Scale = 1;
            Weight = LineWeight.ByLayer;
        }
        public LinetypeType(LinetypeType t)
        {
            this.PatternColor = t.PatternColor;
            this.PatternName = t.PatternName;
            // Goes through the setter, so the clamp applies again.
            this.TransparencyLevel = t.TransparencyLevel;
            this.Scale = t.Scale;
            this.Weight = t.Weight;
        }
        #endregion constructors

        public void ApplyPattern(Entity h)
        {
            h.Linetype = PatternName;

            // Converts percent transparency to an alpha byte where 255 is opaque: 0% gives 255,
            // 40% gives 255 - 102 = 153, and 90% gives 255 - 229 = 26 after 229.5 is truncated.
            int transparenciLevel = 255 - ((int)(TransparencyLevel * 2.55));
            if (transparenciLevel > 255)
                transparenciLevel = 255;
            h.Transparency = new Autodesk.AutoCAD.Colors.Transparency((byte)transparenciLevel);
            h.Color = Autodesk.AutoCAD.Colors.Color.FromColor(PatternColor.ToColor());
            h.LineWeight = Weight;
            h.LinetypeScale = Scale;
        }

        protected virtual void SetLinetypePattern(Entity e)
        {
            e.Linetype = this.PatternName;
        }
        /// <summary>
        /// Builds a plain LinetypeType holding the five values; a derived type keeps its own type
        /// only through an override.
        /// </summary>
        public virtual LinetypeType Clone()
        {
            LinetypeType toReturn = new LinetypeType();
            toReturn.PatternName = this.PatternName;
            toReturn.PatternColor = this.PatternColor;
            toReturn.TransparencyLevel = this.TransparencyLevel;
            toReturn.Weight = this.Weight;
            toReturn.Scale = this.Scale;
            return toReturn;
        }


    }
}
