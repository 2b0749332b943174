using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes
{
    public partial class ClassificationManager
    {
        #region DAA
        /// <summary>
        /// Shaft deformation. The shaft inspection carries no material, so the table for rigid
        /// materials is taken (DAA_Weich stays for a caller that knows the material).
        /// </summary>
        static BaseClassTable GetDAA()
        {
            string key = "DAA_S";

            lock (locker)
                if (!kodesCollection.ContainsKey(key))
                    kodesCollection.Add(key, new ClassTableDecorator(new DAA_Steif()));

            return kodesCollection[key];
        }
        #endregion
    }
}
