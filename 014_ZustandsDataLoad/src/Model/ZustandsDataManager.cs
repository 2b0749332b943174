/*
 * Holds an ISYBAU document together with the pipe and shaft objects loaded from it. It also
 * defines two small model classes: Station groups damages under one distance string for its parent
 * object, and SingleBewertung holds three scores starting at zero.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Loaders.Loading;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using ZustandsDataLoad.Model.Loaders;
namespace ZustandsDataLoad.Model
{
    public class ZustandsDataManager
    {
        public ZustandsDataManager(IsybauStatusWrapper wrapper)
        {
            IsybauDocument = wrapper;
            // Both lists start empty so they can be read before ProcessData runs.
            Pipes = new List<SewageObject>();
            Schachts = new List<SewageObject>();
        }

        /// <summary>
        /// Runs the pipe loader and then the shaft loader on the same document and replaces both
        /// lists, so calling it again discards earlier results rather than appending to them.
        /// </summary>
        public void ProcessData()
        {
            Loader loaderPipe  = new LoaderPipe();
            Loader loaderShaft = new LoaderShafts();
            
            Pipes   = loaderPipe.Start(IsybauDocument);
            Schachts= loaderShaft.Start(IsybauDocument);
        }

        public IsybauStatusWrapper IsybauDocument { get; private set; }

        public List<SewageObject> Pipes { get; private set; }

        public List<SewageObject> Schachts { get; private set; }

        
    }

    public class Station
    {
        public SewageObject Parent { get; private set; }
        public Station(SewageObject parent)
        {
            Parent = parent;
            Damages = new System.Collections.Generic.List<Damage>();
        }
        public string Distance { get; set; }
        public int Klass { get; set; }
        public System.Collections.Generic.List<Damage> Damages { get; private set; }

    }

    public class SingleBewertung
    {
        public SingleBewertung()
        {
            Dichteit = 0;
            Standsicherheit = 0;
            Betriebssicherheit = 0;
        }

        public int Dichteit { get; set; }
        public int Standsicherheit { get; set; }
        public int Betriebssicherheit { get; set; }
    }
}
