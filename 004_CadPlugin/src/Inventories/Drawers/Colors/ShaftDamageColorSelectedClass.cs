using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Verändert die Farbe der einzelnen Schadensklasse, ausgewählte bekommen die richtige Farbe, alles andere grau
    /// </summary>
    class ShaftDamageColorSelectedClass : DamageColor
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
        public ShaftDamageColorSelectedClass(IEnumerable<DamageClass> selected)
        {
            this.selectedClasses = new HashSet<DamageClass>();
            // Duplicates are ignored; a HashSet would drop them anyway.
            foreach (var s in selected)
                if (!this.selectedClasses.Contains(s))
                    this.selectedClasses.Add(s);

            NonSelectedClass = Color.FromColor(System.Drawing.Color.Gray);
        }

        public override Color GetDamageColor(DamageClass dg)
        {
            if (this.selectedClasses.Contains(dg))
                return ColorAssociations.GetDamageClassColor(dg);
            // Non-selected classes get the static colour NonSelectedClass (grey).
            return NonSelectedClass;
        }
    }
}
