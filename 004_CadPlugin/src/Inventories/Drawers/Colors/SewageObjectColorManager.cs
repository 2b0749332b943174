using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Zusammenspielen der Farben für die Haltungen
    /// </summary>
    class SewageObjectColorManager
    {
        /// <summary>
        /// Haltung, welche Farbe bekommen soll
        /// </summary>
        protected SewageObject obj { get; private set; }

        /// <summary>
        /// Farbe der Haltung
        /// </summary>
        public SewageObjectColor ObjectColor { get; private set; }

        /// <summary>
        /// Farbe der Schäden
        /// </summary>
        public DamageColor DamageColor { get; private set; }


        /// <summary>
        /// Erzeugen des Zusammenspiels der Farben
        /// </summary>
        /// <param name="p">Farbe der Haltung</param>
        /// <param name="dmg">Farbe der Schäden</param>
        public SewageObjectColorManager(SewageObjectColor p, DamageColor dmg)
        {
            // The two strategies are kept by reference, and Initialize rebinds them to each object
            // in turn.
            ObjectColor = p;
            DamageColor = dmg;
        }

        /// <summary>
        /// Setzt das Objekt, welches die Farben bekommt
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Initialize(SewageObject obj)
        {
            // The manager and both strategies must point at the same object before any colour is
            // read.
            this.obj = obj;
            ObjectColor.SetSewageObject(obj);
            DamageColor.SetSewageObject(obj);
        }
    }
}
