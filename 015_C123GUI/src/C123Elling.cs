using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace C123GUI
{
    /// <summary>
    /// Quantities by Elling's method for the active axis group: its area types, billing positions
    /// and cross sections (the real ones of the group's axis and its null sections), rebuilt from
    /// the module's axis data and sections.
    /// </summary>
    public class C123Elling
    {
        public I123AxisData _itfAxData;
        public ArrayList _aAccountPos = new ArrayList();
        public ArrayList _aAreaTypes = new ArrayList();
        public ArrayList _aQSects = new ArrayList();
        public C123AreaType _pActiveArea;
        private readonly C123SECTOPT _Opt;
        private readonly Dictionary<string, bool> _checked = new Dictionary<string, bool>();

        public C123Elling(I123AxisData itfAxData, C123SECTOPT opt)
        {
            _itfAxData = itfAxData;
            _Opt = opt;
        }

        public void RebuildAll()
        {
            // The active area type is kept by name across the rebuild. If that name no longer
            // exists the first type becomes active, and with no types it is null.
            string active = _pActiveArea == null ? null : _pActiveArea._strName;
            _aAccountPos.Clear();
            foreach (string p in _itfAxData.GetAccountPositions())
                _aAccountPos.Add(new C123AccountPos(p, this));
            _aAreaTypes.Clear();
            _pActiveArea = null;
            foreach (string name in _itfAxData.GetAreaTypeNames())
            {
                var t = new C123AreaType(name, _itfAxData);
                _aAreaTypes.Add(t);
                // The first type is taken as a fallback and is replaced once the remembered name
                // comes up.
                if (name == active || _pActiveArea == null)
                    _pActiveArea = t;
            }
            _aQSects.Clear();
            short iSect, iType;
            int type;
            // The loop below changes the module's active section. The current one is saved here
            // and restored at the end.
            _Opt.ISect.GetCurrentSectInfo(out iSect, out type);
            foreach (int i in _itfAxData.GetQSects())
            {
                // The section must be active before it is built, because the constructor reads it
                // from opt.ISect.
                _Opt.ISect.SetActiveQSect(i);
                _aQSects.Add(new C123EllingQSectBase(this, _Opt, i));
            }
            foreach (string n in _itfAxData.GetNullQSects())
            {
                // Each entry must hold "station|area type", and the station is written with
                // invariant culture.
                string[] f = n.Split('|');
                double station = double.Parse(f[0], System.Globalization.CultureInfo.InvariantCulture);
                // Entries whose stations lie within 0.0005 share one null section. Only null
                // sections are matched, so a real section at the same station stays separate.
                var qs = _aQSects.Cast<C123EllingQSectBase>().FirstOrDefault(q => q._bNull && Math.Abs(q.GetStation() - station) < 0.0005);
                if (qs == null)
                    _aQSects.Add(qs = new C123EllingQSectBase(this, station));
                // An area type name not found among the group's types gets a bare C123AreaType
                // with default settings.
                qs._aAreaTypes.Add(_aAreaTypes.Cast<C123AreaType>().FirstOrDefault(t => t._strName == f[1]) ?? new C123AreaType(f[1]));
            }
            // The list is ordered by station. OrderBy is stable, so at equal stations the real
            // sections stay ahead of null sections added later.
            var sorted = _aQSects.Cast<C123EllingQSectBase>().OrderBy(q => q.GetStation()).ToList();
            _aQSects.Clear();
            _aQSects.AddRange(sorted);
            // The earlier section is restored only when the saved type is 0 and its index is
            // valid.
            if (type == 0 && iSect >= 0)
                _Opt.ISect.SetActiveQSect(iSect);
        }

        internal bool IsChecked(C123EllingQSectBase qs, string areaType)
        {
            bool b;
            // The key is the station's round-trip text plus "|" plus the type. A pair never set
            // counts as checked.
            return !_checked.TryGetValue(qs.GetStation().ToString("R") + "|" + areaType, out b) || b;
        }

        internal void SetChecked(C123EllingQSectBase qs, string areaType, bool value)
        {
            _checked[qs.GetStation().ToString("R") + "|" + areaType] = value;
        }
    }

    /// <summary>An area type (REB 21.013) of the axis group with its billing settings.</summary>
    public class C123AreaType
    {
        public string _strName;
        public string _strDescription = "";
        public bool _bArea = true;
        public string _strAccountPos = "";
        public bool _bNegative;
        public double _dLengthWidth;

        public C123AreaType(string name)
        {
            _strName = name;
        }

        public C123AreaType(string name, I123AxisData itfAxData) : this(name)
        {
            string upper, lower, left, right;
            int isArea, negative;
            itfAxData.GetAreaType(name, out _strDescription, out isArea, out upper, out lower, out left, out right);
            itfAxData.GetAreaTypeBilling(name, out _strAccountPos, out negative, out _dLengthWidth);
            _bArea = isArea != 0;
            _bNegative = negative != 0;
        }

        public override string ToString()
        {
            return _strName;
        }
    }

    /// <summary>A billing position ("nr|description") and the area types billed under it.</summary>
    public class C123AccountPos
    {
        public string _strPosNr;
        public string _strDescription;
        private readonly C123Elling _Elling;

        public C123AccountPos(string entry, C123Elling elling)
        {
            string[] f = entry.Split('|');
            _strPosNr = f[0];
            _strDescription = f.Length > 1 ? f[1] : "";
            _Elling = elling;
        }

        /// <summary>One row for the position, then one for each of its area types with its quantity.</summary>
        public void MakeListViewEntries(ref ListView lv)
        {
            // Negative types count with sign -1. For example, types of 12.5 and a negative 2.0
            // give rows of 12.500 and -2.000 and a head of 10.500.
            var types = _Elling._aAreaTypes.Cast<C123AreaType>().Where(t => t._strAccountPos == _strPosNr).ToList();
            double sum = 0;
            var rows = new List<ListViewItem>();
            foreach (C123AreaType t in types)
            {
                double v = _Elling._itfAxData.GetAreaTypeSum(t._strName) * (t._bNegative ? -1 : 1);
                sum += v;
                var row = new ListViewItem("");
                row.SubItems.Add(t._strName);
                row.SubItems.Add(v.ToString("#0.000"));
                rows.Add(row);
            }
            // The head row is built after its type rows because it needs their sum, but it is
            // listed above them.
            var head = new ListViewItem(_strPosNr);
            head.SubItems.Add(_strDescription);
            head.SubItems.Add(sum.ToString("#0.000"));
            // Only head rows carry a Tag, which is the position itself.
            head.Tag = this;
            lv.Items.Add(head);
            foreach (ListViewItem r in rows)
                lv.Items.Add(r);
        }

        public override string ToString()
        {
            return _strPosNr + " " + _strDescription;
        }
    }

    /// <summary>
    /// One cross section of the Elling list: a real section with its areas by type, or a null
    /// section (area 0 for its area types) at a station.
    /// </summary>
    public class C123EllingQSectBase
    {
        public bool _bNull;
        /// <summary>Area types the null section stands for.</summary>
        public ArrayList _aAreaTypes = new ArrayList();
        public int _iIndex = -1;
        public string _strDescription = "";
        private readonly double _dStation;
        private readonly double _dRadius;
        private readonly Dictionary<string, double[]> _areas = new Dictionary<string, double[]>();
        private readonly C123Elling _Elling;

        public C123EllingQSectBase(C123Elling elling, double station)
        {
            _Elling = elling;
            _bNull = true;
            _dStation = station;
            _strDescription = "Nullprofil";
        }

        /// <summary>Reads the section that is active in opt: its areas' sums and centres by type.</summary>
        public C123EllingQSectBase(C123Elling elling, C123SECTOPT opt, int index)
        {
            _Elling = elling;
            _iIndex = index;
            _dStation = opt.ISect.QSStation;
            _dRadius = opt.ISect.Curve;
            _strDescription = opt.ISect.Description;
            foreach (string name in opt.ISect.GetAreas())
            {
                opt.IArea.SetActiveArea(name);
                double[] a;
                // Areas of the same type are summed into a[0], and a[1] keeps their area-weighted
                // centre x. For example, 2 at x=1 and 6 at x=3 give a[0]=8 and a[1]=(2+18)/8=2.5.
                if (!_areas.TryGetValue(opt.IArea.AreaType, out a))
                    _areas[opt.IArea.AreaType] = a = new double[2];
                double v = opt.IArea.Value;
                // When the summed area is 0 the centre is set to 0, which avoids a division by
                // zero.
                a[1] = a[0] + v == 0 ? 0 : (a[1] * a[0] + opt.IArea.CenterX * v) / (a[0] + v);
                a[0] += v;
            }
        }

        public double GetStation()
        {
            return _dStation;
        }

        public bool HasArea(string areaType)
        {
            return _bNull ? _aAreaTypes.Cast<C123AreaType>().Any(t => t._strName == areaType) : _areas.ContainsKey(areaType);
        }

        public void StoreChecked(string areaType, bool value)
        {
            _Elling.SetChecked(this, areaType, value);
        }

        public bool IsChecked(string areaType)
        {
            return _Elling.IsChecked(this, areaType);
        }

        /// <summary>
        /// A null section has area 0 and ys 0 for every type.
        /// </summary>
        double Area(string t) { double[] a; return !_bNull && _areas.TryGetValue(t, out a) ? a[0] : 0; }
        double Ys(string t) { double[] a; return !_bNull && _areas.TryGetValue(t, out a) ? a[1] : 0; }

        /// <summary>Elling's correction for a section in a curve: 1 - ys / R (1 on a straight).</summary>
        double Correction(string t) { return _dRadius == 0 ? 1 : 1 - Ys(t) / _dRadius; }

        /// <summary>
        /// Writes the row's area, ys, radius, correction, the quantity since the last checked row
        /// before it ((A1 k1 + A2 k2) / 2 times the distance) and the running total; returns the total.
        /// </summary>
        public double CalculateResults(ListViewItem curItem, ListViewItem lastItem)
        {
            string t = _Elling._pActiveArea._strName;
            double single = 0, total = 0;
            if (lastItem != null)
            {
                var last = (C123EllingQSectBase)lastItem.Tag;
                // Example: A1=10 and A2=14, both with k=1, 20 m apart give (10+14)/2*20 = 240.
                single = (last.Area(t) * last.Correction(t) + Area(t) * Correction(t)) / 2 * (_dStation - last._dStation);
                // The running total is read back from the last row's text. That row must already
                // be computed, and each step carries the 3-decimal rounding of the text.
                total = Convert.ToDouble(lastItem.SubItems[8].Text) + single;
            }
            // The row is padded to 9 sub-items so that indexes 3 to 8 exist. Without a last row
            // the quantity and the total start at 0.
            while (curItem.SubItems.Count < 9)
                curItem.SubItems.Add("");
            curItem.SubItems[3].Text = Area(t).ToString("#0.000");
            curItem.SubItems[4].Text = Ys(t).ToString("#0.000");
            curItem.SubItems[5].Text = _dRadius.ToString("#0.000");
            curItem.SubItems[6].Text = Correction(t).ToString("#0.0000");
            curItem.SubItems[7].Text = single.ToString("#0.000");
            curItem.SubItems[8].Text = total.ToString("#0.000");
            return total;
        }
    }
}
