/*
 * Groups the per-criterion SingleBewertung results for one inspected object and exposes the
 * environment criteria that feed them. The base constructor creates one SingleBewertung for each
 * general criterion. The five environment criteria are read on every access from the
 * ObjectUmweltSettings passed in, so later changes to those settings show up at once.
 * BewertungPipe and BewertungSchacht add location results, created in their own constructors after
 * the base constructor has run. They also add settable criterion properties that stay at their
 * default until assigned.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs;

namespace ZustandsDataLoad.Model
{
    public class Bewertung
    {
		public ObjectUmweltSettings UmweltSettings { get; private set; }

		public Bewertung(ObjectUmweltSettings o)
        {
            this.UmweltSettings = o;

            // Every result slot is created here and its setter is private, so callers fill these
            // existing SingleBewertung instances rather than swapping them out.
            SchadenszahlSZv             = new SingleBewertung();
            Entwasserungssystem         = new SingleBewertung();
            Abwasserart                 = new SingleBewertung();
            Wasserschutzzone            = new SingleBewertung();
            Grundwasserabstand          = new SingleBewertung();
            Bodenart                    = new SingleBewertung();
            EinzelschadenszahlSZe       = new SingleBewertung();
            EinzelschadensklasseSKe     = new SingleBewertung();
        }

        public SingleBewertung SchadenszahlSZv { get; private set; }

        public SingleBewertung Entwasserungssystem { get; private set; }
        public SingleBewertung Abwasserart { get; private set; }
        public SingleBewertung Wasserschutzzone { get; private set; }
        public SingleBewertung Grundwasserabstand { get; private set; }
        public SingleBewertung Bodenart { get; private set; }
        public SingleBewertung EinzelschadenszahlSZe { get; private set; }
        public SingleBewertung EinzelschadensklasseSKe { get; private set; }

        /// <summary>
        /// These criteria are not stored here: each getter forwards to UmweltSettings, which the
        /// constructor assigns without a null check, so a null settings object only fails when one
        /// of these getters is read.
        /// </summary>
        public Entwasserungssystem EntwasserungssystemKriterium
        {
            get { return UmweltSettings.Entwasserungssystem; }
        }

        public Abwasserart AbwasserartKriterium
        {
            get { return UmweltSettings.Abwasserart; }
        }

        public WasserschutzzonePipe WasserschutzzoneKriterium
        {
            get { return UmweltSettings.Wasserschutzzone; }
        }

        public Grundwasserabstand GrundwasserabstandKriterium
        {
            get { return UmweltSettings.Grundwasserabstand; }
        }

        public Bodenart BodenartKriterium
        {
            get { return UmweltSettings.Bodenart; }
        }

    }

    public class BewertungPipe : Bewertung
    {
        public BewertungPipe(ObjectUmweltSettings o) : base(o)
        {
            LageUmfang      = new SingleBewertung();
            LageVerbindung  = new SingleBewertung();
        }


        public SingleBewertung LageUmfang { get; private set; }
        public SingleBewertung LageVerbindung { get; private set; }

        /// <summary>
        /// Unlike the environment criteria above, these are plain settable values that do not come
        /// from UmweltSettings.
        /// </summary>
        public LageUmfang               LageUmfangKriterium { get; set; }
        public LageVerbindung           LageVerbindungKriterium { get; set; }
        
    }

    public class BewertungSchacht : Bewertung
    {
        public BewertungSchacht(ObjectUmweltSettings o) : base (o)
        {
            LageBauteilverbindung = new SingleBewertung();
        }

        public SingleBewertung LageBauteilverbindung { get; private set; }

        /// <summary>
        /// A shaft has a single location result, for the joint between components, instead of the
        /// pipe's two.
        /// </summary>
        public LageBauteilverbindung    LageBauteilverbindungKriterium { get; set; }
    }
}
