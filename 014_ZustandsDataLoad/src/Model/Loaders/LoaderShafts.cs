/*
 * Turns the inspected facilities of an ISYBAU document into sewage objects for shafts only,
 * skipping entries without an optical inspection. For each shaft it looks up the master data by
 * object name and copies its environment parameters into the object's settings. It then groups the
 * node condition records by their formatted vertical position, creating one station per distinct
 * position. Every record becomes a DamageShaft on its station. Records with inspection start or
 * end codes are also stored on the object as its start and end damage.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Loaders.Loading;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs;

namespace ZustandsDataLoad.Model.Loaders
{
    public class LoaderShafts : Loader
    {
        /// <summary>
        /// Returns a new list on each call, and because facilities of other types are skipped, the
        /// result may be empty.
        /// </summary>
        public override System.Collections.Generic.List<SewageObject> Start(IsybauStatusWrapper wrapper)
        {
            List<SewageObject> tmpObjects = new List<SewageObject>();

            foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen inspek in wrapper.InspizierteAbwasserCollection)
            {
                if (inspek.Anlagentyp != 3) // wir brauchen nur die Schächte
                    continue;

                if (inspek.OptischeInspektion == null)// falls Haltung noch nicht überprüft wurde -> kein vollständiger Datensatz vorhanden
                    continue;                

                tmpObjects.Add(createObject(wrapper, inspek));                
            }

            return tmpObjects;            
        }

        private SewageObject createObject(IsybauStatusWrapper wrapper, Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen start)
        {

            // Master data may be missing for a shaft, in which case null is passed on and the
            // environment settings stay as the new object created them.
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen anlagen = wrapper.GetAbwasserSchacht(start.Objektbezeichnung);

            SewageObject objTmp = new SewageObject(start);
            setUmweltSettings(objTmp, anlagen?.Umweltparameter);


            Dictionary<string, List<KZustand >> stationList = new Dictionary<string,List<KZustand>>();
            // Without a selection element the object gets no stations and no damages.
            if (start.OptischeInspektion.Auswahlelement != null)
            {
                // The selection element is cast directly to Knoten, so any other type raises an
                // InvalidCastException here.
                List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand> tmpKZustandList =
                    ((Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten)start.OptischeInspektion.Auswahlelement).KZustands;



                foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand kZustand in tmpKZustandList)
                {
                    // The grouping key is the formatted text, so positions written differently,
                    // such as "1.5" and "1.50", end up on separate stations.
                    if (!stationList.ContainsKey(kZustand.VertikaleLageFormatted))
                        stationList.Add(kZustand.VertikaleLageFormatted, new List<KZustand>());

                    stationList[kZustand.VertikaleLageFormatted].Add(kZustand);
                }


                // erstelle die Stationen
                foreach (KeyValuePair<string, List<KZustand>> stationDates in stationList)
                {
                    Station station = new Station(objTmp);
                    foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand kZustand in stationDates.Value)
                    {
                        Damage damage = new DamageShaft(station, kZustand);
                        // If several records carry a start or end code, the last one read wins.
                        if (ShaftControlCodes.IsInspectionStartCode(damage.Kode))
                            objTmp.StartInspectionDamage = damage;
                        else if(ShaftControlCodes.IsInspectionEndCode(damage.Kode))
                            objTmp.EndInspectionDamage = damage;

                        station.Damages.Add(damage);
                    }
                    // The grouping key is stored unparsed, and Calculator converts it to a number
                    // when it sets the object's start and end.
                    station.Distance = stationDates.Key;
                    objTmp.AddStation(station);                    
                }
            }

            return objTmp;
        }

        /// <summary>
        /// Each parameter is applied only when its formatted field is filled. Empty fields and
        /// values not listed in a switch leave the current setting untouched.
        /// </summary>
        private void setUmweltSettings(SewageObject o, Umweltparameter u)
        {
            Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten t = o.InspizierteAbwasser.OptischeInspektion.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;

            if (u != null)
            {
                // Only the value 3 changes Abwasserart, and every other value keeps the existing
                // setting.
                if (u.AbwasserartFormatted != "" && u.Abwasserart == 3)
                    o.UmweltSettings.Abwasserart = Abwasserart.WASSERGEFAHR;

                if (u.WasserschutzzoneFormatted != "")
                {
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
                        // Code 6 maps to ZONE_I, while codes 4 and 5 have no case and leave the
                        // zone unchanged.
                        case 6:
                            o.UmweltSettings.Wasserschutzzone = WasserschutzzonePipe.ZONE_I;
                            break;

                    }
                }

                if (u.GWabstandFormatted != "")
                {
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

                if (u.BodenartFormatted != "")
                {
                    switch (u.Bodenart)
                    {
                        
                        case 0:
                            o.UmweltSettings.Bodenart = Bodenart.MITTEL;
                            break;
                        // Values 1 and 2 both map to SANDIGER.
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
