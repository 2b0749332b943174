/*
 * Declares two contracts for a damages display: one to load a sewage object, clear, select a
 * damage and raise double-click events with that damage, the other giving its grid and label
 * texts.
 */
using System.Windows.Forms;

using ZustandsDataLoad.Model;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;

namespace ZustandsDataLoad.View.ObjectDamagesDataControl
{
    public delegate void DamageDelegate(IProcessingDamage p);

    public interface IObjectDamagesData
    {
        event DamageDelegate DamageDoubleClick;
        void Clear();
        void SetData(SewageObject d);
        void SelectDamage(IProcessingDamage pd);
    }

    public interface IObjectDamagesDataView
    {
        DataGridView DGVDamagesData { get; }
        /// <summary>
        /// These label properties are write-only, so callers can set the texts but never read them
        /// back.
        /// </summary>
        string LabelSLZ { set; }
        string LabelOZv { set; }
        string LabelUL { set; }
        string LabelSLZ_OZv_UL { set; }
        string LabelSL { set; }
        string LabelOZe { set; }
        string LabelOK { set; }
    }
}
