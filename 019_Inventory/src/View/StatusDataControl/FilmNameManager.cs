using System.Collections.Generic;
using System.Linq;
using Isybau2015;

namespace Inventory.View.StatusDataControl
{
    /// <summary> The films of the shown status-data collective, by object and direction and by video reference. </summary>
    public class FilmNameManager
    {
        readonly Dictionary<string, string> byObject = new Dictionary<string, string>();
        readonly Dictionary<string, string> byReference = new Dictionary<string, string>();

        /// <summary> Reads the films of the collective with Kennung zusName (none when id is null). </summary>
        public void Initialize(Identifikation id, string zusName)
        {
            byObject.Clear();
            byReference.Clear();
            var zus = id?.Datenkollektive.Zustandsdatenkollektiv.FirstOrDefault(z => z.Kennung == zusName);
            if (zus == null) return;
            foreach (var film in zus.Films)
            {
                if (!string.IsNullOrEmpty(film.Videoablagereferenz) && !byReference.ContainsKey(film.Videoablagereferenz))
                    byReference.Add(film.Videoablagereferenz, film.Filmname);
                foreach (var o in film.Filmobjekts)
                {
                    string key = Key(o.Objektbezeichnung, string.IsNullOrEmpty(o.Inspektionsrichtung) ? 'O' : o.Inspektionsrichtung[0]);
                    if (!byObject.ContainsKey(key)) byObject.Add(key, film.Filmname);
                }
            }
        }

        /// <summary> Film of an object inspected in direction ('O' or 'U'); "" when there is none. </summary>
        public string GetFilmName(string objectName, char direction)
        {
            return byObject.TryGetValue(Key(objectName, direction), out var name) ? name : "";
        }

        /// <summary> Film with the video reference; "" when there is none. </summary>
        public string GetFilmNameById(string videoReference)
        {
            return byReference.TryGetValue(videoReference ?? "", out var name) ? name : "";
        }

        static string Key(string name, char direction) => name + "\n" + direction;
    }
}
