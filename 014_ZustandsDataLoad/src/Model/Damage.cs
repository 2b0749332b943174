using System.Collections.Generic;
using System.Linq;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;

namespace ZustandsDataLoad.Model
{
    /// <summary>
    /// One recorded damage (an RZustand or KZustand) at a station. The class table writes the
    /// feature flags and the unit of Q1; the classification and rating results are kept here.
    /// </summary>
    public abstract class Damage
    {
        protected Damage(Station parent)
        {
            Parent = parent;
            Klassifizierung = new Klassifizierung();
        }

        public Station Parent { get; private set; }

        public abstract string Kode { get; }
        public abstract string Ch1 { get; }
        public abstract string Ch2 { get; }
        public abstract double Q1 { get; }
        public abstract double Q2 { get; }
        public abstract int PositionVon { get; }
        public abstract int PositionBis { get; }
        public abstract bool PositionBisSet { get; }

        public abstract bool IsLineDamage();
        public abstract void GetCodeAndId(ref string code, ref int id);
        public abstract double GetDefaultLenght();

        public MeasureUnit Q1MeasureUnit { get; set; }

        /// <summary> Which features this damage is classified for (set by its class table). </summary>
        public bool Dichtheit { get; set; }
        public bool Standsicherheit { get; set; }
        public bool Betriebssicherheit { get; set; }

        public Klassifizierung Klassifizierung { get; private set; }
        public Bewertung Bewertung { get; protected set; }

        /// <summary> Largest single damage number SZe over the classified features, its class and feature. </summary>
        public int PointsSZe { get; set; }
        public int KlassSKe { get; set; }
        public FeatureTested MaxPointsType { get; set; }
    }

    public enum PipeTestDirection { NONE, DOWNSTREAM, UPSTREAM }

    /// <summary>
    /// An inspected object (pipe or shaft) of the status data with its stations, the damages to
    /// process and the object assessment.
    /// </summary>
    public class SewageObject
    {
        readonly List<Station> stations = new List<Station>();
        readonly List<IProcessingDamage> processingDamages = new List<IProcessingDamage>();

        public SewageObject(InspizierteAbwassertechnischeAnlagen inspizierte)
        {
            InspizierteAbwasser = inspizierte;
            UmweltSettings = new ObjectUmweltSettings();
            Beurteilung = new Beurteilung();
        }

        public InspizierteAbwassertechnischeAnlagen InspizierteAbwasser { get; private set; }
        public string Bezeichnung { get { return InspizierteAbwasser.Objektbezeichnung; } }
        public ObjectUmweltSettings UmweltSettings { get; private set; }
        public Beurteilung Beurteilung { get; private set; }

        /// <summary> Inspection direction of a pipe: "O" (in flow direction) or "U" (against it). </summary>
        public PipeTestDirection TestDirection
        {
            get
            {
                switch ((InspizierteAbwasser.OptischeInspektion?.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung)?.Inspektionsrichtung)
                {
                    case "O": return PipeTestDirection.DOWNSTREAM;
                    case "U": return PipeTestDirection.UPSTREAM;
                }
                return PipeTestDirection.NONE;
            }
        }

        public Damage StartInspectionDamage { get; set; }
        public Damage EndInspectionDamage { get; set; }

        public IEnumerable<Station> Stations { get { return stations; } }
        public void AddStation(Station s) { stations.Add(s); }

        public IEnumerable<IProcessingDamage> ProcessingDamages { get { return processingDamages; } }
        public int NumberOfProcessingDamages { get { return processingDamages.Count; } }
        public void AddProcessingDamage(IProcessingDamage d) { processingDamages.Add(d); }

        public double StartStation { get; private set; }
        public double EndStation { get; private set; }
        /// <summary> Inspected length: from the first to the last station. </summary>
        public double TotalLenght { get { return EndStation - StartStation; } }

        public void SetStartAndEndStation(double start, double end)
        {
            StartStation = start;
            EndStation = end;
        }
    }

    /// <summary> Builds the sewage objects of one kind from the status data. </summary>
    public abstract class Loader
    {
        public abstract List<SewageObject> Start(IsybauStatusWrapper wrapper);
    }

    /// <summary>
    /// The inspected objects to classify, with the master data of the Identifikation they belong
    /// to (looked up by object name for the environment parameters).
    /// </summary>
    public class IsybauStatusWrapper
    {
        readonly List<AbwassertechnischeAnlagen> anlagen;

        public IsybauStatusWrapper(Isybau2015.Identifikation ident, IEnumerable<InspizierteAbwassertechnischeAnlagen> statusObjects)
        {
            InspizierteAbwasserCollection = statusObjects.ToList();
            anlagen = ident?.Datenkollektive?.Stammdatenkollektiv.SelectMany(s => s.AbwassertechnischeAnlagen).ToList() ?? new List<AbwassertechnischeAnlagen>();
        }

        public List<InspizierteAbwassertechnischeAnlagen> InspizierteAbwasserCollection { get; private set; }

        public AbwassertechnischeAnlagen GetAbwasserPipeHaltung(string name)
        {
            return anlagen.FirstOrDefault(a => a.Objektbezeichnung == name && a.Auswahlelement is Kante k && k.KantenTyp == 0);
        }

        public AbwassertechnischeAnlagen GetAbwasserPipeLeitung(string name)
        {
            return anlagen.FirstOrDefault(a => a.Objektbezeichnung == name && a.Auswahlelement is Kante k && k.KantenTyp == 1);
        }

        public AbwassertechnischeAnlagen GetAbwasserSchacht(string name)
        {
            return anlagen.FirstOrDefault(a => a.Objektbezeichnung == name && a.Auswahlelement is Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten);
        }
    }

    /// <summary> One processing damage in the object assessment: its SZe, length and their product. </summary>
    public class CalculatedSingleDamage
    {
        public CalculatedSingleDamage(IProcessingDamage d)
        {
            ProcessingDamage = d;
        }

        public IProcessingDamage ProcessingDamage { get; private set; }
        public double maxSZe { get; set; }
        public double dln { get { return ProcessingDamage.Lenght; } }
        public double maxSZe_dln { get { return maxSZe * dln; } }
    }
}
