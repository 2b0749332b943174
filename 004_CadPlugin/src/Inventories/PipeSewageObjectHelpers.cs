/*
 * Reads the pipe diameter from the Profilbreite of the object's Auswahlelement, after checking
 * each link, and scales it by one thousandth.
 */
using Ak = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;
using Aa = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;

namespace CadPlugin.Inventories
  {
    class PipeSewageObjectHelpers
    {
        /// <summary>
        /// Vraa prcnik (mm) cevi.
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool GetPipeDiameter(Aa ab, ref double d)
        {
            if (ab.Auswahlelement == null)
                return false;

            // Any Auswahlelement that is not an Ak, or has no Profil, yields false and leaves d
            // unchanged.
            Ak ak = ab.Auswahlelement as Ak;

            if (ak == null || ak.Profil == null)
                return false;

            if (!ak.Profil.ProfilbreiteIsSet) 
                return false;

            // Profilbreite is divided by 1000, so 300 gives d = 0.3.
            d = (ak.Profil.Profilbreite / 1000.0);
            return true;
        }
    }
  }
