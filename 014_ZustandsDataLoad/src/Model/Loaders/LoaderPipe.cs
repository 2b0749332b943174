/*
 * Builds one SewageObject per inspected pipe that has an optical inspection, where a pipe is an
 * inspected object with Anlagentyp 1 or 2. Start filters the wrapper's inspected objects and hands
 * each match to createObject. createObject finds the matching master-data record by
 * Objektbezeichnung and passes its Umweltparameter to setUmweltSettings. It then groups the pipe's
 * RZustand records by formatted station into Station objects holding DamagePipe entries. Along the
 * way it records the damages whose codes mark the start and end of the inspection.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using Isybau2015.ReferenceTables.U;
using System.Collections.Generic;
using System.Diagnostics;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Loaders.Loading;

namespace ZustandsDataLoad.Model.Loaders
{
    public class LoaderPipe : Loader
    {
        #region Overrided methods


        /// <summary>
        /// Returns the objects in the order the wrapper's collection yields them, and an empty list
        /// when nothing qualifies; entries of any other Anlagentyp are ignored.
        /// </summary>
        public override List<SewageObject> Start(IsybauStatusWrapper wrapper)
        {
            List<SewageObject> objects = new List<SewageObject>();
            foreach (InspizierteAbwassertechnischeAnlagen isybauObject in wrapper.InspizierteAbwasserCollection)
            {
                //pipe
                if(isybauObject.Anlagentyp == 1 || isybauObject.Anlagentyp == 2)
                {
                    // An object without OptischeInspektion is skipped, because createObject and
                    // setUmweltSettings both read OptischeInspektion.Auswahlelement without a null
                    // check.
                    if(isybauObject.OptischeInspektion != null)
                    {
                        objects.Add(this.createObject(wrapper, isybauObject));
                    }
                }
            }
            return objects;
        }

        #endregion

        /// <summary>
        /// Master data is looked up first so the environmental settings are in place before
        /// stations and damages are attached.
        /// </summary>
        private SewageObject createObject(IsybauStatusWrapper wrapper, InspizierteAbwassertechnischeAnlagen start)
        {
            string type = U103.Instance.GetValue(start.Anlagentyp.ToString());
            AbwassertechnischeAnlagen abwassertechnischeAnlage = null;
            // Type 1 is looked up as a Haltung and type 2 as a Leitung. Any other type only logs
            // and leaves abwassertechnischeAnlage null, which setUmweltSettings then receives as a
            // null Umweltparameter.
            switch (start.Anlagentyp)
            {
                //Haltung
                case 1:
                    abwassertechnischeAnlage = wrapper.GetAbwasserPipeHaltung(start.Objektbezeichnung);
                    break;
                //Leitung
                case 2:
                    abwassertechnischeAnlage = wrapper.GetAbwasserPipeLeitung(start.Objektbezeichnung);
                    break;
                default:
                    Debug.WriteLine("Pipe <" + start.Objektbezeichnung + "> is not Haltung nor Lietung");
                    break;
            }
            SewageObject sewageObject = new SewageObject(start);

            // When no master record is found, null is passed and only the settings derived from
            // the inspection's Kanalart are applied.
            this.setUmweltSettings(sewageObject, abwassertechnischeAnlage != null ? abwassertechnischeAnlage.Umweltparameter : null);
            
            // Records that share a StationFormatted value end up in one list; for example, three
            // records at "12.50" become one Station with three damages.
            Dictionary<string, List<RZustand>> rZustandDict = new Dictionary<string, List<RZustand>>();
            // This is a direct cast, so an Auswahlelement that is not a Rohrleitung throws here
            // rather than being skipped.
            List<RZustand> rZustandList = ((Rohrleitung)start.OptischeInspektion.Auswahlelement).RZustands;
            foreach(RZustand rZustand in rZustandList)
            {
                
                if (!rZustandDict.ContainsKey(rZustand.StationFormatted))
                {
                    rZustandDict.Add(rZustand.StationFormatted, new List<RZustand>());
                }
                rZustandDict[rZustand.StationFormatted].Add(rZustand);

            }
            //Add the Stations and the Damages
            foreach(KeyValuePair<string, List<RZustand>> stationPair in rZustandDict)
            {
                Station station = new Station(sewageObject);
                foreach (RZustand rzustand in stationPair.Value)
                {
                    // Each damage gets a reference to its Station, and the Station gets a
                    // reference to the SewageObject.
                    Damage damage = new DamagePipe(station, rzustand);
                    //Set the Inspection Start Damage
                    if (PipeControlCodes.IsInspectionStartCode(damage.Kode))
                    {
                        // If several damages carry a start code, the last one visited wins; the
                        // same applies to end codes below.
                        sewageObject.StartInspectionDamage = damage;
                    }
                    else if (PipeControlCodes.IsInspectionEndCode(damage.Kode))
                    {
                        sewageObject.EndInspectionDamage = damage;
                    }
                    station.Damages.Add(damage);
                }
                // The station's distance is the grouping key, so it is the formatted station text
                // shared by all its damages.
                station.Distance = stationPair.Key;
                sewageObject.AddStation(station);
            }

            return sewageObject;
        }

        /// <summary>
        /// Each setting is assigned only when its source value is present and matches a listed
        /// code; otherwise that UmweltSettings property keeps whatever value it already had.
        /// </summary>
        private void setUmweltSettings(SewageObject o, Umweltparameter u)
        {
            Rohrleitung rohrleitung = o.InspizierteAbwasser.OptischeInspektion.Auswahlelement as Rohrleitung;
            // The Length > 1 check guards the read of the second character just below.
            if (rohrleitung != null && rohrleitung.RGrunddaten != null && rohrleitung.RGrunddaten.Kanalart != null && rohrleitung.RGrunddaten.Kanalart.Length > 1)
            {
                // Only the second character of Kanalart decides the system; for example, a value
                // whose second letter is 'S' yields SCHMUTZWASSER, and any letter other than R, S,
                // M or W changes nothing.
                switch (rohrleitung.RGrunddaten.Kanalart[1])
                {
                    case 'R':
                        o.UmweltSettings.Entwasserungssystem = Entwasserungssystem.REGENWASSER;
                        break;
                    case 'S':
                        o.UmweltSettings.Entwasserungssystem = Entwasserungssystem.SCHMUTZWASSER;
                        break;
                    case 'M':
                        o.UmweltSettings.Entwasserungssystem = Entwasserungssystem.MISCHWASSER;
                        break;
                    case 'W':
                        o.UmweltSettings.Entwasserungssystem = Entwasserungssystem.FLIESSGEWASSER;
                        break;
                }
            }

            // u is null when createObject found no master-data record for this pipe.
            if(u != null)
            {
                // An empty formatted value is treated as "not given", and only Abwasserart code 3
                // sets a value here.
                if (u.AbwasserartFormatted != "")
                {
                    if(u.Abwasserart == 3)
                        o.UmweltSettings.Abwasserart = Abwasserart.WASSERGEFAHR;
                }
                    
                if (u.WasserschutzzoneFormatted != "")
                {
                    // Codes 0, 1, 2, 3 and 6 are mapped, and any other code, such as 4 or 5,
                    // leaves the zone unchanged.
                    switch (u.Wasserschutzzone)
                    {
                        case 0:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.AUSSERHALB;
                            break;
                        case 1:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.ZONE_III_B;
                            break;
                        case 2:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.ZONE_III_A;
                            break;
                        case 3:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.ZONE_II;
                            break;
                        case 6:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.ZONE_I;
                            break;
                            
                    }
                }
                
                if(u.GWabstandFormatted != "")
                {
                    // Only codes 0 to 2 are mapped, and any other value keeps the previous
                    // setting.
                    switch (u.GWabstand)
                    {
                        case 0:
                            o.UmweltSettings.Grundwasserabstand = Grundwasserabstand.OBERHALB;
                            break;
                        case 1:
                            o.UmweltSettings.Grundwasserabstand = Grundwasserabstand.WECHSELZONE;
                            break;
                        case 2:
                            o.UmweltSettings.Grundwasserabstand = Grundwasserabstand.GRUNDWASSER;
                            break;
                    }
                }
                if(u.BodenartFormatted != "")
                {
                    switch (u.Bodenart)
                    {
                        case 0:
                            o.UmweltSettings.Bodenart = Bodenart.MITTEL;
                            break;
                        // Codes 1 and 2 both map to SANDIGER, so this enum has fewer soil classes
                        // than the source codes.
                        case 1:
                        case 2:
                            o.UmweltSettings.Bodenart = Bodenart.SANDIGER;
                            break;
                        case 3:
                            o.UmweltSettings.Bodenart = Bodenart.TON;
                            break;
                    }
                }
            }
            
        }
    }
}
