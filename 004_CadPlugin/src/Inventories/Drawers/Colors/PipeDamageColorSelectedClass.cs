using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Isybau2015.Isybau2015.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Verändert die Farbe der einzelnen Schadensklasse, ausgewählte bekommen die richtige Farbe, alles andere grau
    /// </summary>
    class PipeDamageColorSelectedClass : DamageColor
    {
        /// <summary>
        /// Welche Klasse soll dargestellt werden, andere grau
        /// </summary>
        HashSet<DamageClass> selectedClasses { get; set; }

        /// <summary>
        /// Farbe der nicht gewünschten Schadensklasse
        /// </summary>
        public static Color NonSelectedClass { get; private set; }

        /// <summary>
        /// Erstellt das Objekt
        /// </summary>
        /// <param name="selected">Welche Schadensklassen sollen dargestellt werden, die anderen grau</param>
        public PipeDamageColorSelectedClass(IEnumerable<DamageClass> selected)
        {
            // Duplicate classes are ignored.
            this.selectedClasses = new HashSet<DamageClass>();
            foreach (var s in selected)
                if (!this.selectedClasses.Contains(s))
                    this.selectedClasses.Add(s);

            // The static colour is shared by every instance; the shaft variant has its own.
            // Each construction writes it again.
            NonSelectedClass = Color.FromColor(System.Drawing.Color.Gray);
        }

        public override Color GetDamageColor(DamageClass dg)
        {
            if (this.selectedClasses.Contains(dg))
                return ColorAssociations.GetDamageClassColor(dg);
            return NonSelectedClass;
        }
    }
}
