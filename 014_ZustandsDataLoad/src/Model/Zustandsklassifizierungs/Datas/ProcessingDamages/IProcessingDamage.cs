using System.Collections.Generic;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages
{
    /// <summary> A point damage or a line damage (several damages with one running number). </summary>
    public interface IProcessingDamage
    {
        int Index { get; set; }
        SewageObject Parent { get; }
        Damage DamageObject { get; }
        Damage StartDamageObject { get; }
        Damage EndDamageObject { get; }
        bool IsLineDamage { get; }
        double StartStation { get; }
        double EndStation { get; }
        double Lenght { get; }
        void AddDamage(Damage d);
        IEnumerable<string> GetStationsSorted();
    }
}
