/*
 * Classifies inspection damages by their code: each code is routed to a class table, and that
 * table computes the Dichteit, Standsicherheit and Betriebssicherheit values written into the
 * damage. Tables are created on first request and wrapped in ClassTableDecorator. They are kept in
 * one static dictionary that all callers share, with additions guarded by a single lock object, so
 * each key maps to one instance for the life of the process. The public entry points
 * CalculateTheClass, GetCodeDescription and GetCodeTableImage all go through GetKodeHandler, which
 * picks the table by code and, for BDC, also by the second characterization. The BAA table depends
 * on the pipe material, and when that material cannot be mapped, the MaterialKodeRequired event
 * asks subscribers for a replacement.
 */
using System.Collections.Generic;

using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using System.Drawing;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables.Inspection;
using Isybau2015.ReferenceTables;
using Isybau2015.ReferenceTables.G;
using MyUtilities;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes
{
    public partial class ClassificationManager
    {

        /// <summary>
        /// Single lock object shared by the cache and by the raising of MaterialKodeRequired. Every
        /// addition to kodesCollection happens while it is held, because Dictionary does not
        /// support concurrent writes.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Cache of class tables keyed by code, or by code plus a suffix (BAA_W, BAA_S, BDC_A
        /// through BDC_Z). Entries are added once and never removed, so every later lookup for the
        /// same key returns the same decorated instance.
        /// </summary>
        static Dictionary<string, BaseClassTable> kodesCollection = new Dictionary<string, BaseClassTable>();

        /// <summary>
        /// Raised when a pipe's material code has no bending type; a subscriber is expected to fill
        /// Result on the ObjectStringRequiredEventArgs with a material code to use instead.
        /// </summary>
        public static event StringRequiredDelegate MaterialKodeRequired;

        /// <summary>
        /// Asks subscribers for a material code for the named object and returns whatever they left
        /// in Result.
        /// </summary>
        private static string OnMaterialKodeRequired(string name, string type)
        {
            // The object name and type are passed along so the handler knows which facility the
            // request is about.
            ObjectStringRequiredEventArgs a = new ObjectStringRequiredEventArgs() { ObjectName = name, ObjectType = type };

            // With no subscriber the args come back untouched, and Result keeps the default value
            // of ObjectStringRequiredEventArgs.
            if (MaterialKodeRequired != null)
                lock (locker)
                {
                    // Handlers run while locker is held, so other threads adding cache entries
                    // wait until the handler returns, and two threads never raise the request at
                    // the same time.
                    MaterialKodeRequired(a);
                }

            return a.Result;
        }


        /// <summary>
        /// Decides whether a damage code takes part in classification. BCD, BCE and BDC have cases
        /// in GetKodeHandler but fall to the default here and return false, as do DAK and any
        /// unknown code. Those codes can still get descriptions and images but are not classified.
        /// Every code that returns true has a case in GetKodeHandler.
        /// </summary>
        public static bool IsDamageForClassification(Damage d)
        {
            switch (d.Kode)
            {
                case "BAA":
                case "BAB":
                case "BAC":
                case "BAD":
                case "BAE":
                case "BAF":
                case "BAG":
                case "BAI":
                case "BAJ":
                case "BAK":
                case "BAL":
                case "BAM":
                case "BAN":
                case "BAO":
                case "BAP":
                case "BBA":
                case "BBB":
                case "BBC":
                case "BBD":
                case "BBE":
                case "BBF":
                case "BBG":
                case "BDE":
                    return true;
                // BAH is classified except when Ch1 is "A" or "E". For example, BAH with Ch1 "B"
                // returns true and BAH with Ch1 "A" returns false; a null Ch1 also returns true.
                case "BAH":
                    if (d.Ch1 == "A" || d.Ch1 == "E") return false;
                    return true;
                case "DAA":
                case "DAB":
                case "DAC":
                case "DAD":
                case "DAE":
                case "DAF":
                case "DAG":
                case "DAH":
                case "DAI":
                case "DAJ":
                case "DAL":
                case "DAM":
                case "DAN":
                case "DAO":
                case "DAP":
                case "DAQ":
                case "DAR":
                case "DBA":
                case "DBB":
                case "DBC":
                case "DBD":
                case "DBE":
                case "DBF":
                case "DBG":
                case "DCH":
                case "DCI":
                case "DCJ":
                case "DCL":
                case "DCM":
                case "DCN":
                case "DDE":
                    // Codes of the D group write their code to the debug output, which only
                    // appears in builds with DEBUG defined, before being accepted; the B group
                    // writes nothing.
                    System.Diagnostics.Debug.WriteLine("Classification code: " + d.Kode);
                    return true;
            }

            // A null or empty code, and any code not listed above, is excluded.
            return false;
        }

        /// <summary>
        /// Resolves the inspected facility through the damage's grandparent and passes on the code
        /// and both characterizations.
        /// </summary>
        static BaseClassTable GetKodeHandler(Damage d)
        {
            return GetKodeHandler(d.Parent.Parent.InspizierteAbwasser, d.Kode, d.Ch1, d.Ch2);
        }

        /// <summary>
        /// Maps a code to its cached table. Only BAA reads the facility and only BDC reads ch2,
        /// while ch1 is accepted but not used here. Codes without a case return null;
        /// GetCodeDescription turns that into an empty string, whereas GetCodeTableImage passes it
        /// through as null.
        /// </summary>
        static BaseClassTable GetKodeHandler(InspizierteAbwassertechnischeAnlagen iab, string kode, string ch1 = "", string ch2 = "")
        {
            switch (kode)
            {
                case "BAA":
                    return GetBAA(iab);
                case "BAB":
                    return GetBAB();
                case "BAC":
                    return GetBAC();
                case "BAD":
                    return GetBAD();
                case "BAE":
                    return GetBAE();
                case "BAF":
                    return GetBAF();
                case "BAG":
                    return GetBAG();
                case "BAH":
                    return GetBAH();
                case "BAI":
                    return GetBAI();
                case "BAJ":
                    return GetBAJ();
                case "BAK":
                    return GetBAK();
                case "BAL":
                    return GetBAL();
                case "BAM":
                    return GetBAM();
                case "BAN":
                    return GetBAN();
                case "BAO":
                    return GetBAO();
                case "BAP":
                    return GetBAP();
                case "BBA":
                    return GetBBA();
                case "BBB":
                    return GetBBB();
                case "BBC":
                    return GetBBC();
                case "BBD":
                    return GetBBD();
                case "BBE":
                    return GetBBE();
                case "BBF":
                    return GetBBF();
                case "BBG":
                    return GetBBG();
                case "BDE":
                    return GetBDE();
                case "BCD":
                    return GetBCD();
                case "BCE":
                    return GetBCE();
                case "BDC":
                    // BDC is split into separate tables by the second characterization.
                    return GetBDC(ch2);
                case "DAA":
                    return GetDAA();
                case "DAB":
                    return GetDAB();
                case "DAC":
                    return GetDAC();
                case "DAD":
                    return GetDAD();
                case "DAE":
                    return GetDAE();
                case "DAF":
                    return GetDAF();
                case "DAG":
                    return GetDAG();
                case "DAH":
                    return GetDAH();
                case "DAI":
                    return GetDAI();
                case "DAJ":
                    return GetDAJ();
                case "DAL":
                    return GetDAL();
                case "DAM":
                    return GetDAM();
                case "DAN":
                    return GetDAN();
                case "DAO":
                    return GetDAO();
                case "DAP":
                    return GetDAP();
                case "DAQ":
                    return GetDAQ();
                case "DAR":
                    return GetDAR();
                case "DBA":
                    return GetDBA();
                case "DBB":
                    return GetDBB();
                case "DBC":
                    return GetDBC();
                case "DBD":
                    return GetDBD();
                case "DBE":
                    return GetDBE();
                case "DBF":
                    return GetDBF();
                case "DBG":
                    return GetDBG();
                case "DCH":
                    return GetDCH();
                case "DCI":
                    return GetDCI();
                case "DCJ":
                    return GetDCJ();
                case "DCL":
                    return GetDCL();
                case "DCM":
                    return GetDCM();
                case "DCN":
                    return GetDCN();
                case "DDE":
                    return GetDDE();
            }
            // Reached for a null code and for any code without a case, such as DAK.
            return null;
        }

        #region caclulations
        #region BAA
        /// <summary>
        /// Chooses between two BAA tables by the bending type of the pipe material: Weich gives key
        /// BAA_W and Starr gives BAA_S. The inspected object's Auswahlelement must be a
        /// Rohrleitung, otherwise the cast throws InvalidCastException.
        /// </summary>
        static BaseClassTable GetBAA(InspizierteAbwassertechnischeAnlagen iab)
        {
            string material = ((Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung)iab.OptischeInspektion.Auswahlelement).RGrunddaten.Material;

            // GetBending returns null when G102 has no bending type for the material code.
            PipeBending? bending = G102.Instance.GetBending(material);
            if (bending == null)
            {
                // The answer is written back into the pipe's base data. Later BAA damages on the
                // same object then find a mapped material and do not raise the event again.
                material = OnMaterialKodeRequired(iab.Objektbezeichnung, iab.Anlagentyp.ToString());
                ((Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung)iab.OptischeInspektion.Auswahlelement).RGrunddaten.Material = material;
                bending = G102.Instance.GetBending(material);
                // If the supplied material still has no bending type, including when no subscriber
                // answered, classification of this damage stops with an IsybauException that names
                // the object.
                if (bending == null) throw new IsybauException("Material is not set for BAA kode for object <" + iab.Objektbezeichnung + ">!");
            }

            // bending is non-null at this point, so the cast only unwraps the nullable value.
            PipeBending pb = (PipeBending)bending;
            string key = "";
            switch (pb)
            {
                case PipeBending.Weich:
                    key = "BAA_W";

                    // Checking and adding under the lock keeps two threads from both adding the
                    // same key, which would make Dictionary.Add throw ArgumentException.
                    lock (locker)
                        if (!kodesCollection.ContainsKey(key))
                            kodesCollection.Add(key, new ClassTableDecorator(new BAA_Weich()));
                    break;
                case PipeBending.Starr:
                    key = "BAA_S";

                    lock (locker)
                        if (!kodesCollection.ContainsKey(key))
                            kodesCollection.Add(key, new ClassTableDecorator(new BAA_Steif()));
                    break;
            }

            // For both bending types handled above, the key has been added by this point.
            return kodesCollection[key];
        }
        #endregion


        #region BAB
        /// <summary>
        /// Same lazy pattern as every plain code that follows. The key equals the code, the table
        /// is created and decorated on its first request, and the cached instance is returned from
        /// then on.
        /// </summary>
        static BaseClassTable GetBAB()
        {
            string key = "BAB";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAB()));

            // The read happens after the lock is released; the key is present because it was added
            // above and entries are never removed.
            return kodesCollection[key];
        }
        #endregion

        #region BAC
        static BaseClassTable GetBAC()
        {
            string key = "BAC";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAC()));

            return kodesCollection[key];
        }
        #endregion

        #region BAD
        static BaseClassTable GetBAD()
        {
            string key = "BAD";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAD()));

            return kodesCollection[key];
        }
        #endregion

        #region BAE
        static BaseClassTable GetBAE()
        {
            string key = "BAE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAE()));

            return kodesCollection[key];
        }
        #endregion

        #region BAF
        static BaseClassTable GetBAF()
        {
            string key = "BAF";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAF()));

            return kodesCollection[key];
        }
        #endregion

        #region BAG
        static BaseClassTable GetBAG()
        {
            string key = "BAG";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAG()));

            return kodesCollection[key];
        }
        #endregion

        #region BAH
        static BaseClassTable GetBAH()
        {
            string key = "BAH";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAH()));

            return kodesCollection[key];
        }
        #endregion

        #region BAI
        static BaseClassTable GetBAI()
        {
            string key = "BAI";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAI()));

            return kodesCollection[key];
        }
        #endregion

        #region BAJ
        static BaseClassTable GetBAJ()
        {
            string key = "BAJ";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAJ()));

            return kodesCollection[key];
        }
        #endregion

        #region BAK
        static BaseClassTable GetBAK()
        {
            string key = "BAK";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAK()));

            return kodesCollection[key];
        }
        #endregion

        #region BAL
        static BaseClassTable GetBAL()
        {
            string key = "BAL";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAL()));

            return kodesCollection[key];
        }
        #endregion

        #region BAM
        static BaseClassTable GetBAM()
        {
            string key = "BAM";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAM()));

            return kodesCollection[key];
        }
        #endregion

        #region BAN
        static BaseClassTable GetBAN()
        {
            string key = "BAN";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAN()));

            return kodesCollection[key];
        }
        #endregion

        #region BAO
        static BaseClassTable GetBAO()
        {
            string key = "BAO";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAO()));

            return kodesCollection[key];
        }
        #endregion

        #region BAP
        static BaseClassTable GetBAP()
        {
            string key = "BAP";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BAP()));

            return kodesCollection[key];
        }
        #endregion

        #region BBA
        static BaseClassTable GetBBA()
        {
            string key = "BBA";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBA()));

            return kodesCollection[key];
        }
        #endregion

        #region BBB
        static BaseClassTable GetBBB()
        {
            string key = "BBB";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBB()));

            return kodesCollection[key];
        }
        #endregion

        #region BBC
        static BaseClassTable GetBBC()
        {
            string key = "BBC";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBC()));

            return kodesCollection[key];
        }
        #endregion

        #region BBD
        static BaseClassTable GetBBD()
        {
            string key = "BBD";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBD()));

            return kodesCollection[key];
        }
        #endregion

        #region BBE
        static BaseClassTable GetBBE()
        {
            string key = "BBE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBE()));

            return kodesCollection[key];
        }
        #endregion

        #region BBF
        static BaseClassTable GetBBF()
        {
            string key = "BBF";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBF()));

            return kodesCollection[key];
        }
        #endregion

        #region BBG
        static BaseClassTable GetBBG()
        {
            string key = "BBG";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BBG()));

            return kodesCollection[key];
        }
        #endregion

        #region BDE
        static BaseClassTable GetBDE()
        {
            string key = "BDE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BDE()));

            return kodesCollection[key];
        }
        #endregion

        #region BCD
        /// <summary>
        /// BCD and BCE tables are reachable only through GetKodeHandler, for descriptions and
        /// images, because IsDamageForClassification does not admit these codes.
        /// </summary>
        static BaseClassTable GetBCD()
        {
            string key = "BCD";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BCD()));

            return kodesCollection[key];
        }
        #endregion

        #region BCE
        static BaseClassTable GetBCE()
        {
            string key = "BCE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new BCE()));

            return kodesCollection[key];
        }
        #endregion

        #region BDC
        /// <summary>
        /// Picks one of seven BDC tables by ch2, using the key "BDC_" plus ch2. For example, ch2
        /// "B" gives key BDC_B and a BDC_B table, while a null or empty ch2 is treated as "Z" and
        /// gives BDC_Z.
        /// </summary>
        static BaseClassTable GetBDC(string ch2)
        {
            if (string.IsNullOrEmpty(ch2)) ch2 = "Z";
            string key = "BDC_" + ch2;

            // Unlike the other getters, the presence test comes first, and only a missing key
            // takes the lock.
            if (!kodesCollection.ContainsKey(key))
                lock (locker)
                {
                    // A ch2 outside Y, A, B, C, D, E and Z adds nothing, so the lookup at the end
                    // throws KeyNotFoundException.
                    switch (ch2)
                    {
                        case "Y":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_Y()));
                            break;
                        case "A":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_A()));
                            break;
                        case "B":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_B()));
                            break;
                        case "C":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_C()));
                            break;
                        case "D":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_D()));
                            break;
                        case "E":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_E()));
                            break;
                        case "Z":
                            kodesCollection.Add(key, new ClassTableDecorator(new BDC_Z()));
                            break;
                    }
                }
            return kodesCollection[key];
        }
        #endregion

        #region DAB
        /// <summary>
        /// The D-group tables follow the same pattern as the B group. Their keys are the plain
        /// codes, which cannot collide with the suffixed BAA_ and BDC_ keys in the shared
        /// dictionary.
        /// </summary>
        static BaseClassTable GetDAB()
        {
            string key = "DAB";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAB()));

            return kodesCollection[key];
        }
        #endregion

        #region DAC
        static BaseClassTable GetDAC()
        {
            string key = "DAC";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAC()));

            return kodesCollection[key];
        }
        #endregion

        #region DAD
        static BaseClassTable GetDAD()
        {
            string key = "DAD";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAD()));

            return kodesCollection[key];
        }
        #endregion

        #region DAE
        static BaseClassTable GetDAE()
        {
            string key = "DAE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAE()));

            return kodesCollection[key];
        }
        #endregion

        #region DAF
        static BaseClassTable GetDAF()
        {
            string key = "DAF";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAF()));

            return kodesCollection[key];
        }
        #endregion

        #region DAG
        static BaseClassTable GetDAG()
        {
            string key = "DAG";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAG()));

            return kodesCollection[key];
        }
        #endregion

        #region DAH
        static BaseClassTable GetDAH()
        {
            string key = "DAH";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAH()));

            return kodesCollection[key];
        }
        #endregion

        #region DAI
        static BaseClassTable GetDAI()
        {
            string key = "DAI";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAI()));

            return kodesCollection[key];
        }
        #endregion

        #region DAJ
        static BaseClassTable GetDAJ()
        {
            string key = "DAJ";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAJ()));

            return kodesCollection[key];
        }
        #endregion

        #region DAK
        static BaseClassTable GetDAK()
        {
            string key = "DAK";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAK()));

            return kodesCollection[key];
        }
        #endregion

        #region DAL
        static BaseClassTable GetDAL()
        {
            string key = "DAL";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAL()));

            return kodesCollection[key];
        }
        #endregion

        #region DAM
        static BaseClassTable GetDAM()
        {
            string key = "DAM";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAM()));

            return kodesCollection[key];
        }
        #endregion

        #region DAN
        static BaseClassTable GetDAN()
        {
            string key = "DAN";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAN()));

            return kodesCollection[key];
        }
        #endregion

        #region DAO
        static BaseClassTable GetDAO()
        {
            string key = "DAO";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAO()));

            return kodesCollection[key];
        }
        #endregion

        #region DAP
        static BaseClassTable GetDAP()
        {
            string key = "DAP";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAP()));

            return kodesCollection[key];
        }
        #endregion

        #region DAQ
        static BaseClassTable GetDAQ()
        {
            string key = "DAQ";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAQ()));

            return kodesCollection[key];
        }
        #endregion

        #region DAR
        static BaseClassTable GetDAR()
        {
            string key = "DAR";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAR()));

            return kodesCollection[key];
        }
        #endregion

        #region DBA
        /// <summary>
        /// Like every getter here, this wraps the table in ClassTableDecorator before caching it,
        /// so callers receive the decorator through the BaseClassTable type.
        /// </summary>
        static BaseClassTable GetDBA()
        {
            string key = "DBA";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBA()));

            return kodesCollection[key];
        }
        #endregion

        #region DBB
        static BaseClassTable GetDBB()
        {
            string key = "DBB";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBB()));

            return kodesCollection[key];
        }
        #endregion

        #region DBC
        static BaseClassTable GetDBC()
        {
            string key = "DBC";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBC()));

            return kodesCollection[key];
        }
        #endregion

        #region DBD
        static BaseClassTable GetDBD()
        {
            string key = "DBD";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBD()));

            return kodesCollection[key];
        }
        #endregion

        #region DBE
        static BaseClassTable GetDBE()
        {
            string key = "DBE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBE()));

            return kodesCollection[key];
        }
        #endregion

        #region DBF
        static BaseClassTable GetDBF()
        {
            string key = "DBF";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBF()));

            return kodesCollection[key];
        }
        #endregion

        #region DBG
        static BaseClassTable GetDBG()
        {
            string key = "DBG";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DBG()));

            return kodesCollection[key];
        }
        #endregion

        #region DCH
        /// <summary>
        /// DCH through DCN are among the D codes that IsDamageForClassification logs to the debug
        /// output before accepting them.
        /// </summary>
        static BaseClassTable GetDCH()
        {
            string key = "DCH";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCH()));

            return kodesCollection[key];
        }
        #endregion

        #region DCI
        static BaseClassTable GetDCI()
        {
            string key = "DCI";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCI()));

            return kodesCollection[key];
        }
        #endregion

        #region DCJ
        static BaseClassTable GetDCJ()
        {
            string key = "DCJ";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCJ()));

            return kodesCollection[key];
        }
        #endregion

        #region DCL
        static BaseClassTable GetDCL()
        {
            string key = "DCL";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCL()));

            return kodesCollection[key];
        }
        #endregion

        #region DCM
        static BaseClassTable GetDCM()
        {
            string key = "DCM";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCM()));

            return kodesCollection[key];
        }
        #endregion

        #region DCN
        static BaseClassTable GetDCN()
        {
            string key = "DCN";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DCN()));

            return kodesCollection[key];
        }
        #endregion

        #region DDE
        /// <summary>
        /// DDE is the last code in both switch statements.
        /// </summary>
        static BaseClassTable GetDDE()
        {
            string key = "DDE";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DDE()));

            return kodesCollection[key];
        }
        #endregion

        #endregion

        /// <summary>
        /// Computes the three classification values for a damage, using one cached table for all
        /// three FeatureTested values. Codes accepted by IsDamageForClassification all have a
        /// handler; any other code yields null, and the first CalculateClass call then throws
        /// NullReferenceException. For BAA the lookup may raise MaterialKodeRequired and may throw
        /// IsybauException.
        /// </summary>
        public static void CalculateTheClass(Damage damage)
        {
            BaseClassTable bct = GetKodeHandler(damage);

            // The results are assigned one by one to the matching Klassifizierung properties, so
            // if a later call throws, the properties already set keep their new values.
            damage.Klassifizierung.Dichteit = bct.CalculateClass(damage, FeatureTested.Dichtheit);
            damage.Klassifizierung.Standsicherheit = bct.CalculateClass(damage, FeatureTested.Standsicherheit);
            damage.Klassifizierung.Betriebssicherheit = bct.CalculateClass(damage, FeatureTested.Betriebssicherheit);
        }

        /// <summary>
        /// Returns the table's description for a code. The result is an empty string when the code
        /// is null or empty, when it has no handler, or when the description itself is null; for
        /// example, code "XYZ" matches no case, the handler is null, and "" is returned.
        /// </summary>
        public static string GetCodeDescription(InspizierteAbwassertechnischeAnlagen iab, string code, string ch1 = "", string ch2 = "")
        {
            if (string.IsNullOrEmpty(code)) return "";
            // For BAA this still reads the pipe material and can raise MaterialKodeRequired or
            // throw, even though only the description is wanted.
            return GetKodeHandler(iab, code, ch1, ch2)?.GetDescription() ?? "";
        }

        /// <summary>
        /// Overload that resolves the facility from the damage's grandparent, in the same way as
        /// GetKodeHandler(Damage).
        /// </summary>
        public static string GetCodeDescription(Damage d)
        {
            return GetCodeDescription(d.Parent.Parent.InspizierteAbwasser, d.Kode, d.Ch1, d.Ch2);
        }

        /// <summary>
        /// Resolves the facility from the damage's grandparent and delegates to the overload below.
        /// </summary>
        public static Image GetCodeTableImage(Damage d)
        {
            return GetCodeTableImage(d.Parent.Parent.InspizierteAbwasser, d.Kode, d.Ch1, d.Ch2);
        }

        /// <summary>
        /// A null or empty code falls back to the facility's default image. A code without a
        /// handler returns null, since unlike GetCodeDescription there is no fallback on this path.
        /// </summary>
        public static Image GetCodeTableImage(InspizierteAbwassertechnischeAnlagen iab, string code, string ch1 = "", string ch2 = "")
        {
            if (string.IsNullOrEmpty(code))
            {
                return GetDefaultImage(iab);
            }
            return GetKodeHandler(iab, code, ch1, ch2)?.GetImage();
        }

        /// <summary>
        /// Starts from the logo resource and replaces it only for Anlagentyp 1 or 2. Types 3 and 4
        /// explicitly keep the logo, and so does any other type or a null facility.
        /// </summary>
        public static Image GetDefaultImage(InspizierteAbwassertechnischeAnlagen iab)
        {
            Image ret = Properties.Resources._talnorioLogo;
            if (iab != null)
            {
                switch (iab.Anlagentyp)
                {
                    case 1:
                    case 2:
                        ret = Properties.Resources.steuerkodes_inspection;
                        break;
                    case 3:
                    case 4:
                        break;
                }
            }
            return ret;
        }
    }
}
