/*
 * Runs the condition calculation over a list of sewage objects. For each object it first builds
 * the processing damages from the station damages if none exist yet. It then classifies every
 * processing damage, computes each one's Bewertung and finally runs the Beurteilung on the whole
 * object. ExtractProcessingDamages merges line damages that share an id into one processing damage
 * and numbers the results from 1. It also records the smallest and largest station distance as the
 * object's start and end. The elapsed time is written to debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Beurteilung;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs;

namespace ZustandsDataLoad.Model
{
    public class Calculator
    {

        /// <summary>
        /// Processes the objects one after another in list order, and a null list is not allowed.
        /// </summary>
        public static void CalculateData(List<SewageObject> objects)
        {
            System.Diagnostics.Contracts.Contract.Assert(objects != null);

            Stopwatch watch = new Stopwatch();
            watch.Start();

            foreach (SewageObject obj in objects)
            {
                // Objects that already carry processing damages keep them, so a later call only
                // reruns the calculation passes on the existing set.
                if (obj.NumberOfProcessingDamages == 0)
                    ExtractProcessingDamages(obj);

                processSingleObject(obj);
            }
            watch.Stop();

            Debug.WriteLine("Data is recalculated with parallel for in " + watch.ElapsedMilliseconds.ToString() + " ms");
        }

        /// <summary>
        ///  extracts all damages which are from type processing and sets 
        ///  the abstand
        /// </summary>
        /// <param name="obj"></param>
        public static void ExtractProcessingDamages(SewageObject obj)
        {
            List<IProcessingDamage> procDamageList = new List<IProcessingDamage>();
            // Maps a line damage id to the processing damage created for its first record. Later
            // records with the same id are appended to that entry instead of creating a new one,
            // so the list holds one entry per id.
            Dictionary<int, IProcessingDamage> lineDamageDictionary = new Dictionary<int, IProcessingDamage>();
            bool startStation = true;

            double minDistance = 0.0;
            double maxDistance = 0.0;    

            foreach (Station station in obj.Stations)
            {
                foreach (Damage damage in station.Damages)
                {
                    // Damages not meant for classification are skipped, but their station still
                    // counts toward the minimum and maximum distance below.
                    if (!ClassificationManager.IsDamageForClassification(damage))
                        continue;

                    if (damage.IsLineDamage())
                    {
                        int id = 0;
                        string code = "";
                        damage.GetCodeAndId(ref code, ref id);
                        if (!lineDamageDictionary.ContainsKey(id))
                        {
                            IProcessingDamage procDamage = new ProcessingDamage(obj, damage);
                            lineDamageDictionary.Add(id, procDamage);

                            procDamageList.Add(procDamage);
                        }
                        else
                        {
                            lineDamageDictionary[id].AddDamage(damage);
                        }
                        continue;
                    }
                    procDamageList.Add(new ProcessingDamage(obj, damage));
                }

                // setze den minimalsten Wert und den maximalsten Wert                   
                if (startStation)
                {
                    startStation = false;
                    minDistance = Isybau2015.GlobalData.ParseDouble(station.Distance);
                    maxDistance = minDistance;
                }
                else
                {
                    // Distances are kept as strings on the station and parsed here. For stations
                    // at "0", "12.5" and "4" the result is a minimum of 0 and a maximum of 12.5,
                    // and with no stations both stay 0.0.
                    double distanceStation = Isybau2015.GlobalData.ParseDouble(station.Distance);
                    if (distanceStation < minDistance)
                        minDistance = distanceStation;
                    else if (distanceStation > maxDistance)
                        maxDistance = distanceStation;
                }                
            }            

            obj.SetStartAndEndStation(minDistance, maxDistance);

            // Indices start at 1 and follow list order, so a merged line damage takes the position
            // of its first record.
            int counter = 1;
            procDamageList.ForEach(pd =>
            {
                pd.Index = counter++;
                obj.AddProcessingDamage(pd);
            });
                      
        }


        /// <summary>
        /// Runs three separate passes: all classes are calculated before any Bewertung, and the
        /// object-level Beurteilung comes last.
        /// </summary>
        private static void processSingleObject(SewageObject obj)
        {

            foreach (ProcessingDamage dam in obj.ProcessingDamages)
                ClassificationManager.CalculateTheClass(dam.DamageObject);

            foreach (ProcessingDamage d in obj.ProcessingDamages)
                BewertungManager.CalculateBewertungs(d.DamageObject);
            
            BeurteilungManager.ProcessData(obj);

        }
    }
}
