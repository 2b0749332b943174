/*
 * Chooses a linetype name for a sewage object, with subclasses deciding how; the shared helper
 * maps the drainage-type code onto one.
 */
using CadPlugin.Inventories.Linetypes;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Linetypes
{
    abstract class PipeLinetype
    {
        protected SewageObject obj { get; private set; }

        /// <summary>
        /// Stores the object, then calls `Refresh` so subclasses can update from it; subclasses
        /// that read `obj` need this called before `GetLinetype`.
        /// </summary>
        public void SetSewageObject(SewageObject s)
        {
            obj = s;
            Refresh();
        }

        protected virtual void Refresh()
        {

        }

        /// <summary>
        /// The match is case-sensitive: codes ending in R give Dashed_21, S gives Continuous, M
        /// gives Dashed_31p1, and anything else, null included, keeps the literal "CONTINUOUS".
        /// </summary>
        protected static string GetEntwaesserungsartLinetype(AbwassertechnischeAnlagen ab)
        {
            string result = "CONTINUOUS";
            switch (ab.Entwaesserungsart)
            {
                case "KR":
                case "DR":
                case "GR":
                    result = LinetypeManager.Dashed_21;
                    break;
                case "KS":
                case "DS":
                case "GS":
                    result = LinetypeManager.Continuous;
                    break;
                case "KM":
                case "DM":
                case "GM":
                    result = LinetypeManager.Dashed_31p1;
                    break;
            }
            return result;
        }

        public abstract string GetLinetype();
    }
}
