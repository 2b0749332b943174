/*
 * Holds wrappers and settings used while classifying sewer damages. ProcessingDamageInspectionOnly
 * puts exactly one Damage behind the IProcessingDamage interface, so the start damage, the end
 * damage and the selected damage are all that one object. StationComparerDistanceAscending orders
 * Station objects by the numeric value of their Distance text. ObjectUmweltSettings carries five
 * environment parameters for one object, and each starts at NONE.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas
{
    public class ProcessingDamageInspectionOnly : ProcessingDamages.IProcessingDamage
    {
        /// <summary>
        /// Stores the damage and its owning sewage object, which stay fixed after construction
        /// because both setters are private.
        /// </summary>
        public ProcessingDamageInspectionOnly(SewageObject parent, Damage d)
        {
            this.DamageObject = d;
            this.Parent = parent;
        }

        #region IProcessingDamage Members

        public Damage DamageObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Like StartDamageObject, returns the single wrapped damage, so the start and end of this
        /// damage are the same object.
        /// </summary>
        public Damage EndDamageObject
        {
            get { return this.DamageObject; }
        }

        public double EndStation
        {
            get { throw new NotImplementedException(); }
        }

        public int Index
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// A wrapper around one damage cannot span several stations, so it never reports a line
        /// damage.
        /// </summary>
        public bool IsLineDamage
        {
            get { return false; }
        }

        public double Lenght
        {
            get { throw new NotImplementedException(); }
        }

        public SewageObject Parent
        {
            get;
            private set;
        }

        public Damage StartDamageObject
        {
            get { return this.DamageObject; }
        }

        public double StartStation
        {
            get { throw new NotImplementedException(); }
        }

        public void AddDamage(Damage d)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetStationsSorted()
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class StationComparerDistanceAscending : IComparer<Station>
    {

        #region IComparer<Station> Members

        /// <summary>
        /// Parses both Distance strings with the invariant culture on every call, so "2.5" sorts
        /// before "10.0" even though a text comparison would put it after. double.Parse throws if
        /// either Distance is null or is not a number.
        /// </summary>
        public int Compare(Station x, Station y)
        {
            return double.Parse(x.Distance, CultureInfo.InvariantCulture).CompareTo(double.Parse(y.Distance, CultureInfo.InvariantCulture));
        }

        #endregion
    }

    /// <summary>
    /// Parameter für Umweltgefährungsklasse pro Objekt, die pro Schaden die 
    /// Umweltgefährungsklasse als Q_2 parameter befüllt. Anderenfalls muss
    /// man in jeder Kanalstrecke den Parameter setzen
    /// </summary>
    public class ObjectUmweltSettings
    {
        /// <summary>
        /// Sets every parameter to NONE, so an object carries no environment values until a caller
        /// assigns them.
        /// </summary>
        public ObjectUmweltSettings()
        {
            this.Entwasserungssystem = Processes.Calculation.Bewertungs.Entwasserungssystem.NONE;
            this.Abwasserart = Processes.Calculation.Bewertungs.Abwasserart.NONE;
            this.Wasserschutzzone = Processes.Calculation.Bewertungs.WasserschutzzonePipe.NONE;
            this.Grundwasserabstand = Processes.Calculation.Bewertungs.Grundwasserabstand.NONE;
            this.Bodenart = Processes.Calculation.Bewertungs.Bodenart.NONE;
        }

        public Processes.Calculation.Bewertungs.Entwasserungssystem Entwasserungssystem { get; set; }
        public Processes.Calculation.Bewertungs.Abwasserart Abwasserart { get; set; }
        public Processes.Calculation.Bewertungs.WasserschutzzonePipe Wasserschutzzone { get; set; }
        public Processes.Calculation.Bewertungs.Grundwasserabstand Grundwasserabstand { get; set; }
        public Processes.Calculation.Bewertungs.Bodenart Bodenart { get; set; }
    }
}
