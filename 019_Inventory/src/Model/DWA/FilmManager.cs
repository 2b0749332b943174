/*
 * Turns the film names gathered during loading into ISYBAU Film entries. AddStatus records each
 * inspected object under its film name while loading runs. GenerateFilms, called once afterwards,
 * regroups those objects by the Kennung of their parent collective and sets the Film flag on the
 * matching Kennungen entries. It then builds one Film per group, with one FilmObjekt per recorded
 * object, and links them through a shared video storage reference.
 */
using System.Collections.Generic;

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
using ZObp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen;
using ZInsp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using ZKnot = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
using ZStrang = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung;
using ZFilm = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Film;
using ZFobj = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Filmes.Films.FilmObjekt;


namespace Inventory.Model.DWA
{
    class FilmManager
    {
        /// <summary>
        /// Maps each film name to its inspected objects in the order they were added; an object
        /// added twice under one name is listed twice.
        /// </summary>
        Dictionary<string, List<ZObp>> allFilmNames = new Dictionary<string, List<ZObp>>();

        /// <summary>
        /// The list for a name is created on its first use.
        /// </summary>
        public void AddStatus(string filmName,ZObp iab)
        {
            if (!allFilmNames.ContainsKey(filmName))
                allFilmNames.Add(filmName,new List<ZObp>());
            allFilmNames[filmName].Add(iab);
        }

        public void GenerateFilms(Isybau2015.Identifikation id)
        {
            //group films per stammkennung
            Dictionary<string,Dictionary<string,List<ZObp>>> filmsPerStKennung = new Dictionary<string, Dictionary<string, List<ZObp>>>();
            // The outer key is the parent collective's Kennung and the inner key is the film name,
            // so a film shared by objects of two collectives becomes one Film in each.
            foreach (var kv in allFilmNames)
            {
                //per film create list of status
                foreach (ZObp iab in kv.Value)
                {
                    string stKennung = iab.Parent.Kennung;
                    if(!filmsPerStKennung.ContainsKey(stKennung))
                        filmsPerStKennung.Add(stKennung,new Dictionary<string, List<ZObp>>());
                    Dictionary<string, List<ZObp>> filmNamesAndAbws = filmsPerStKennung[stKennung];

                    if(!filmNamesAndAbws.ContainsKey(kv.Key))
                        filmNamesAndAbws.Add(kv.Key,new List<ZObp>());
                    filmNamesAndAbws[kv.Key].Add(iab);
                }
            }

            //set film flag for zustands where films are defined
            foreach (ZD zust in id.Datenkollektive.Zustandsdatenkollektiv)
            {
                // A status collective with no recorded films gets Film false. The matching entry's
                // element is cast directly, so it must be a Zustandsdaten.
                foreach (Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektiv kenn in id.Datenkollektive.Kennungen.Kollektiv)
                {
                    if (kenn.Kennung != zust.Kennung)
                        continue;
                    ((Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs.Zustandsdaten)kenn.Auswahlelement).Film = filmsPerStKennung.ContainsKey(kenn.Kennung); 
                }

            }
            //generate films in Isybau
            foreach (KeyValuePair<string,Dictionary<string,List<ZObp>>> kvStKen in filmsPerStKennung)
            {
                // The counter restarts for each Kennung: the first film name of a collective gets
                // suffix 0 and the next gets 1, and another collective starts again at 0.
                int filmID = 0;
                foreach (KeyValuePair<string, List<ZObp>> kvNamesAbws in kvStKen.Value)
                {
                    string videoAblageId = $"123_id_{filmID++}";
                    ZFilm film = null;
                    foreach (ZObp iab in kvNamesAbws.Value)
                    {
                        // The Film is created with the group's first object and added to that
                        // object's parent collective.
                        if (film == null)
                        {
                            film = new ZFilm(iab.Parent);
                            iab.Parent.Films.Add(film);
                            film.Filmname = kvNamesAbws.Key;
                            film.Videoablagereferenz = videoAblageId;
                        }

                        // Every object in the group gets the same reference on its optical
                        // inspection, which must therefore exist.
                        iab.OptischeInspektion.Videoablagereferenz = videoAblageId;

                        ZFobj fobj = new ZFobj(film);
                        film.Filmobjekts.Add(fobj);
                        fobj.Objektbezeichnung = iab.Objektbezeichnung;
                        fobj.Typ = iab.Anlagentyp;
                        // Taken from the pipe inspection's direction; other inspection kinds, or a
                        // pipe inspection with no direction, get O.
                        fobj.Inspektionsrichtung = ((iab.OptischeInspektion.Auswahlelement as ZStrang)?.Inspektionsrichtung) ?? "O";

                    }
                }
            }
        }
    }
}
