/*
 * Rebuilds the status (ZUS) data collectives of an identification so that each new collective
 * keeps at most one shaft inspection, or one pipe inspection per direction, for each object and
 * date. Process flattens every inspected object from every existing collective, groups them by
 * object designation, and splits each group into pipe and shaft records ordered by inspection
 * date. The nth distinct inspection date of each record set goes into the nth new collective, and
 * further entries for the same date are logged and dropped. The old collectives are then cleared
 * and replaced by ZUS01, ZUS02 and so on, and a warning box reports how many entries were dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.Model.DWA
{
    class ZustandDuplicateManager
    {
        public static void Process(Isybau2015.Identifikation id)
        {
            int skippedPipe = 0;
            int skippedShaft = 0;

            MyLog.MyTraceSource.Information("Started reorganizing ZUS");

            var zus = id.Datenkollektive.Zustandsdatenkollektiv.SelectMany(x => x.InspizierteAbwassertechnischeAnlagens);
            // Objects with the same designation from different source collectives land in one
            // group, so their inspections are compared together.
            var groupped = zus.GroupBy(x => x.Objektbezeichnung);
            // Anlagentyp 1 and 2 count as pipes, and every other type value counts as a shaft.
            int pipe = 1;
            int sewPipe = 2;
            var zusObjects = groupped.Select(x => new
            {
                x.Key,
                Pipes = x.Where(y => y.Anlagentyp == pipe || y.Anlagentyp == sewPipe),
                Shafts = x.Where(y => y.Anlagentyp != pipe && y.Anlagentyp != sewPipe)
            }).ToDictionary(t => t.Key, q => new Tuple<List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>,
                List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>>(q.Pipes.ToList(), q.Shafts.ToList()));

            // There is one output row per non-empty subset, so an object with both pipe and shaft
            // entries counts twice; three objects, one of them with both, give 4.
            int outputCount = zusObjects.Sum(x => (x.Value.Item1.Count > 0 ? 1 : 0) + (x.Value.Item2.Count > 0 ? 1 : 0));
            var zusArray = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen[outputCount][];

            // Parallel to zusArray, this tells the second loop which duplicate rule applies; shaft
            // rows keep the default false.
            bool[] isPipe = new bool[outputCount];

            int index = 0;
            foreach (var kvItem in zusObjects)
            {
                if (kvItem.Value.Item1.Count > 0)
                {
                    zusArray[index] = kvItem.Value.Item1.OrderBy(x => x.OptischeInspektion.Inspektionsdatum).ToArray();
                    isPipe[index] = true;
                    index++;
                }

                if (kvItem.Value.Item2.Count > 0)
                    zusArray[index++] = kvItem.Value.Item2.OrderBy(x => x.OptischeInspektion.Inspektionsdatum).ToArray();
            }

            List<List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>> zusCollection
                = new List<List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>>();

            // Grows zusCollection with empty lists until index zusIndex exists, so an object with
            // many dates can open new collectives while others with fewer dates fill only the
            // first ones.
            Action<int, Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> safeAdd = (zusIndex, iab) =>
                {
                    while (zusCollection.Count <= zusIndex)
                        zusCollection.Add(new List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>());
                    zusCollection[zusIndex].Add(iab);
                };

            // Example: pipe S1 inspected in directions O and U on one date and in direction O on a
            // later date yields ZUS01 with both first-date entries and ZUS02 with the later one.
            for (int i = 0; i < zusArray.Length; i++)
            {
                var zusSubObj = zusArray[i];

                // GroupBy keeps source order within each date, so the entry kept for a date is the
                // first one enumerated from the original collectives.
                var byDate = from a in zusSubObj
                             group a by a.OptischeInspektion.Inspektionsdatum into dateGroup
                             orderby dateGroup.Key
                             select dateGroup;
                // zc restarts for each row, so the k-th distinct date of a row goes into output
                // collection k, counted from zero.
                int zc = 0;
                if (isPipe[i])
                {

                    foreach (var dateGroup in byDate)
                    {
                        bool firstInGroup = false;
                        bool secondInGroup = false;

                        foreach (var ele in dateGroup)
                        {
                            // The explicit cast throws InvalidCastException if a pipe record's
                            // selection element is not a Rohrleitung.
                            var pipeInspection = (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung)ele.OptischeInspektion.Auswahlelement;

                            // Only directions "O" and "U" are handled; an entry with any other
                            // value is neither added nor counted as skipped.
                            switch (pipeInspection.Inspektionsrichtung)
                            {
                                case "O":
                                    {
                                        if (!firstInGroup)
                                        {
                                            safeAdd(zc, ele);
                                            firstInGroup = true;
                                            
                                        }
                                        else
                                        {
                                            skippedPipe++;
                                            MyLog.MyTraceSource.Information(String.Format("Skipping status pipe upstream: {0} of date {1}",ele.Objektbezeichnung,dateGroup.Key));
                                        }
                                        

                                        break;
                                    }
                                case "U":
                                    {
                                        if (!secondInGroup)
                                        {
                                            safeAdd(zc, ele);
                                            secondInGroup = true;
                                          
                                        }
                                        else
                                        {
                                            skippedPipe++;
                                            MyLog.MyTraceSource.Information(String.Format("Skipping status pipe upstream: {0} of date {1}", ele.Objektbezeichnung, dateGroup.Key));
                                        }

                                        break;
                                    }
                            }
                        }
                        // zc advances once per date group even when entries in it were skipped,
                        // which keeps every later date in its own collective.
                        zc++;
                    }
                }
                else
                {
                    foreach (var dateGroup in byDate)
                    {
                        bool writeAtLestOnce = false;

                        foreach (var ele in dateGroup)
                        {
                            if (!writeAtLestOnce)
                            {
                                safeAdd(zc, ele);
                                writeAtLestOnce = true;
                            }
                            else
                            {
                                skippedShaft++;
                                MyLog.MyTraceSource.Information(String.Format("Skipping status shaft: {0} of date {1}", ele.Objektbezeichnung, dateGroup.Key));
                            }
                        }
                        zc++;
                    }
                }
               
            }

            // Clearing happens only after every kept object reference sits in zusCollection, which
            // is re-added below.
            id.Datenkollektive.Zustandsdatenkollektiv.Clear();
            int k = 1;
            foreach (var ele in zusCollection)
            {
                // Numbering starts at 1 and has at least two digits: ZUS01, ZUS02, and ZUS100 for
                // the hundredth.
                string zusName = "ZUS" + (k++).ToString("00");
                var zusF = id.AddStatusData(zusName);
                foreach (var ele1 in ele)
                {
                    // Parent is reset so each moved object refers to its new collective rather
                    // than the cleared one.
                    ele1.Parent = zusF;
                    zusF.InspizierteAbwassertechnischeAnlagens.Add(ele1);
                }

            }
            MyLog.MyTraceSource.Information("End reorganizing ZUS");

            // The log lines written above carry the per-object details; the dialog shows only the
            // totals.
            if (skippedPipe > 0 || skippedShaft > 0)
            {
                string message = "Duplicates status objects had been removed! \n";
                message += String.Format("Total pipes {0} \n Total shafts {1} \n", skippedPipe, skippedShaft);
                message += "Check log file for details.";
                MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
