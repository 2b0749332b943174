/*
 * Collects one or more Damage records that form a single processing damage, and treats more than
 * one record as a line damage. Each AddDamage call picks the representative damage again by
 * highest Q1. It also recomputes start station, end station and length from the first and last
 * entries in insertion order. The constructor then replaces the length of a lone damage with its
 * default length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Isybau2015;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages
{
    public class ProcessingDamage : IProcessingDamage
    {
        /// <summary>
        /// Never empty after construction, so the index-based getters below always find an element.
        /// </summary>
        List<Damage> damageObjects = new List<Damage>();

        /// <summary>
        /// Index into damageObjects of the first damage with the largest Q1, as chosen by
        /// AddDamage.
        /// </summary>
        int selectedIndex = 0;

        public ProcessingDamage(SewageObject parent, Damage d)
        {
            this.Parent = parent;
            this.AddDamage(d);
            // Must run after AddDamage. For one damage, AddDamage sets Lenght to 0 because start
            // and end are the same station, and this line replaces it with the damage's default
            // length. A later AddDamage overwrites it again.
            this.Lenght = d.GetDefaultLenght();
        }

        #region IProcessingDamage Members

        public int Index { get; set; }

        public SewageObject Parent { get; private set; }

        public Damage DamageObject
        {
            get
            {
                return this.damageObjects[this.selectedIndex];
            }
        }

        public Damage StartDamageObject
        {
            get
            {
                return this.damageObjects[0];
            }
        }

        public Damage EndDamageObject
        {
            get
            {
                return this.damageObjects[this.damageObjects.Count - 1];
            }
        }

        /// <summary>
        /// Linienschäden besitzen mehrere Schadensobjekte
        /// </summary>
        public bool IsLineDamage
        {
            get
            {
                return this.damageObjects.Count > 1;
            }
        }

        public double StartStation { get; private set; }

        public double EndStation { get; private set; }

        /// <summary>
        /// Ein Schaden darf nur mehrmals hinzugefügt werden,
        /// wenn es sich um einen Linienschaden handelt
        /// </summary>
        /// <param name="d"></param>
        public void AddDamage(Damage d)
        {
            this.damageObjects.Add(d);
            this.selectedIndex = 0;
            // The strict comparison keeps the earliest damage on ties, so Q1 values 2, 5, 5 select
            // index 1.
            double maxS = this.damageObjects[0].Q1;
            for (int i = 1; i < damageObjects.Count; i++)
            {
                if (maxS < damageObjects[i].Q1)
                {
                    selectedIndex = i;
                    maxS = damageObjects[i].Q1;
                }
            }
            // Uses insertion order, not sorted order: distances "12.5" and then "20.0" give
            // StartStation 12.5, EndStation 20.0 and Lenght 7.5.
            double startS = GlobalData.ParseDouble(damageObjects[0].Parent.Distance);
            double endS = GlobalData.ParseDouble(damageObjects[damageObjects.Count - 1].Parent.Distance);

            Lenght = endS - startS;

            StartStation = startS;

            EndStation = endS;
        }

        public double Lenght { get; private set; }

        public IEnumerable<string> GetStationsSorted()
        {
            // Sorts by parsed value, so "10.0" comes after "2.5". ToList builds a separate list,
            // so later AddDamage calls don't change a result already returned.
            return this.damageObjects.Select(e => e.Parent.Distance).OrderBy(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
        }

        #endregion
    }
}
