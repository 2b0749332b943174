using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace C123GUI
{
    /// <summary>
    /// One area (closed) or length (open) of the cross section as the areas tab shows it: read
    /// from the module's area object, drawn into the area display, its type written back by
    /// StoreData. Vertices are numbered from 1 (_aVIndices); _iSelectedVert is the selected one's
    /// number, -1 for none.
    /// </summary>
    public class C123AreaContainer
    {
        public string _strName;
        public string _strType;
        public bool _bClosed;
        public bool _bReal;
        public double _dValue;
        public int _iSelectedVert = -1;
        public ArrayList _aVIndices = new ArrayList();
        private readonly ArrayList _aX = new ArrayList();
        private readonly ArrayList _aY = new ArrayList();
        private readonly UsrCtrlAreaDisplay _pDisplay;

        /// <summary>Reads the area that is active in itfArea.</summary>
        public C123AreaContainer(I123QSectArea itfArea, UsrCtrlAreaDisplay pDisplay)
        {
            _pDisplay = pDisplay;
            _strName = itfArea.Name;
            _strType = itfArea.AreaType;
            _bClosed = itfArea.Closed != 0;
            _bReal = itfArea.Real != 0;
            _dValue = itfArea.Value;
            for (short i = 0; i < itfArea.VertexCount; i++)
            {
                double x, y;
                itfArea.GetVertex(i, out x, out y);
                _aVIndices.Add(i + 1);
                _aX.Add(x);
                _aY.Add(y);
            }
        }

        /// <summary>Writes the (possibly renamed) area type back to the area.</summary>
        public void StoreData(I123QSectArea itfArea)
        {
            itfArea.SetActiveArea(_strName);
            if (itfArea.AreaType != _strType)
                itfArea.AreaType = _strType;
        }

        public void UpdateVertexListView(ListView lv)
        {
            lv.BeginUpdate();
            lv.Items.Clear();
            for (int i = 0; i < _aVIndices.Count; i++)
            {
                var item = new ListViewItem(_aVIndices[i].ToString());
                item.SubItems.Add(((double)_aX[i]).ToString(C123SECTOPT.CoordFormat));
                item.SubItems.Add(((double)_aY[i]).ToString(C123SECTOPT.CoordFormat));
                item.Selected = (int)_aVIndices[i] == _iSelectedVert;
                lv.Items.Add(item);
            }
            lv.EndUpdate();
        }

        /// <summary>Draws the outline (closed or open); the selected area in yellow, its selected vertex marked.</summary>
        public void Paint(Graphics pGr, Pen pPen, bool bSelected)
        {
            if (_aX.Count < 2) return;
            var pts = new Point[_aX.Count];
            for (int i = 0; i < pts.Length; i++)
                pts[i] = new Point(_pDisplay.GetGraphX((double)_aX[i]), _pDisplay.GetGraphY((double)_aY[i]));
            pPen.Color = bSelected ? DEF.GetColor(2) : DEF.GetColor(_bClosed ? 3 : 4);
            if (_bClosed)
                pGr.DrawPolygon(pPen, pts);
            else
                pGr.DrawLines(pPen, pts);
            if (bSelected && _iSelectedVert > 0 && _iSelectedVert <= pts.Length)
            {
                Point p = pts[_iSelectedVert - 1];
                pGr.DrawRectangle(pPen, p.X - 3, p.Y - 3, 6, 6);
            }
        }

        double Min(ArrayList l) { double m = double.MaxValue; foreach (double d in l) if (d < m) m = d; return m; }
        double Max(ArrayList l) { double m = double.MinValue; foreach (double d in l) if (d > m) m = d; return m; }

        public double GetMinX() { return Min(_aX); }
        public double GetMinY() { return Min(_aY); }
        public double GetMaxX() { return Max(_aX); }
        public double GetMaxY() { return Max(_aY); }
    }
}
