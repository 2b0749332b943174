using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    abstract class ColorBase
    {
        /// <summary>
        /// Welches Objekt besitzt die Farben
        /// </summary>
        protected SewageObject obj { get; private set; }

        /// <summary>
        /// Setzt die Haltung
        /// </summary>
        /// <param name="s"></param>
        public void SetSewageObject(SewageObject s)
        {
            // obj is set before Refresh runs, so overrides can read it.
            this.obj = s;
            this.Refresh();
        }

        /// <summary>
        /// Aktualisiert nach dem Setzen der Haltung
        /// </summary>
        protected virtual void Refresh()
        {
        }
    }
}
