/*
 * Carries the two collectives the DWA loaders write into. FromDwa creates a single instance
 * holding STA01 and ZUS01 and passes that same instance to every pipe and shaft loader. As a
 * result, all loaded objects end up in those two collectives rather than in one per element.
 */
using SD = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv;
using SAW = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using SObp = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using SK = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;
using SKnot = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten;
using SProf = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Profil;
using SKShaft = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht;
using SStrang = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung;
using SAufb = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau;

using ZD = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektiv;
using ZAW = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using ZObp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using ZInsp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using ZKnot = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
using ZStrang = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung;
using ZFilm = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Film;
using ZFobj = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Filmes.Films.FilmObjekt;
namespace Inventory.Model.DWA
{
    class LoaderData
    {
        /// <summary>
        /// The reference cannot change after construction; the collective itself stays writable.
        /// </summary>
        public readonly SD Stam;
        /// <summary>
        /// Status-data collective, fixed at construction like Stam.
        /// </summary>
        public readonly ZD Zus;

        /// <summary>
        /// Stores the references as given, with no null check; FromDwa passes the collectives
        /// returned by AddMainData and AddStatusData.
        /// </summary>
        public LoaderData(SD st, ZD zu)
        {
            Stam = st;
            Zus = zu;
        }
    }
}
