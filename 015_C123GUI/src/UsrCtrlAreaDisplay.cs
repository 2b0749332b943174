/*
 * Fits a set of areas into the panel and paints them. CalculateDisplayAreas takes the combined
 * bounding box of every area and sets a uniform scale and a world origin, centring the box along
 * the axis with spare room. GetGraphX and GetGraphY use those three fields to turn world
 * coordinates into pixels, so they give meaningful results only after CalculateDisplayAreas has
 * run. PaintAreas clears the panel, draws each non-active area, then draws the active one last so
 * it sits on top.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C123GUI
{
    /// <summary>
    /// Area display panel - renders areas with scaled projection.
    /// </summary>
    public class UsrCtrlAreaDisplay : System.Windows.Forms.Panel
    {
        private System.ComponentModel.IContainer components;

        // --- Constants ---
        public const int C123AD_HOR_SPACING = 5;
        /// <summary>
        /// Pixel margin at each edge; the "- 10" in CalculateDisplayAreas reserves this margin on
        /// both sides.
        /// </summary>
        public const int C123AD_VER_SPACING = 5;

        // --- Private fields ---
        private double _dStartX;
        private double _dStartY;
        /// <summary>
        /// Pixels per world unit. It stays zero, mapping every point to the margin, until
        /// CalculateDisplayAreas sets it.
        /// </summary>
        private double _dFactor;

        // --- Constructor ---
        public UsrCtrlAreaDisplay()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.Name = "UsrCtrlAreaDisplay";
        }

        // --- Public methods ---
        public int GetGraphX(double dX)
        {
            // Conversion.Int floors the scaled offset before the margin is added. With factor 2
            // and start 0, dX 100 gives 205; the checked cast throws OverflowException outside the
            // int range.
            return checked((int)System.Math.Round(Microsoft.VisualBasic.Conversion.Int((dX - this._dStartX) * this._dFactor) + C123AD_HOR_SPACING));
        }

        public int GetGraphY(double dY)
        {
            // Y is flipped so larger world Y appears higher on screen: the scaled offset is
            // subtracted from the panel height, minus the bottom margin.
            return checked((int)System.Math.Round(this.Height - Microsoft.VisualBasic.Conversion.Int((dY - this._dStartY) * this._dFactor) - C123AD_VER_SPACING));
        }

        public void CalculateDisplayAreas(ref ArrayList collAreas)
        {
            // An empty list leaves the previous scale and origin in place.
            if (collAreas.Count == 0) return;

            // Extremes start at the opposite limits so the first area's bounds always replace
            // them.
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double minX = double.MaxValue;
            double minY = double.MaxValue;

            foreach (C123AreaContainer pArea in collAreas)
            {
                double dMaxX = pArea.GetMaxX();
                if (dMaxX > maxX) maxX = dMaxX;
                double dMaxY = pArea.GetMaxY();
                if (dMaxY > maxY) maxY = dMaxY;
                double dMinX = pArea.GetMinX();
                if (dMinX < minX) minX = dMinX;
                double dMinY = pArea.GetMinY();
                if (dMinY < minY) minY = dMinY;
            }

            double w = maxX - minX;
            double h = maxY - minY;

            // A box wider than the panel, relative to its height, is fitted to the width and
            // centred vertically. Example: a 210x110 panel with a 100x50 box gives ratio 2 > 1.91,
            // so factor 200/100=2, dYOffset (110-100)/2=5, start Y minY-2.5.
            if (w / h > (double)this.Width / (double)this.Height)
            {
                this._dFactor = (double)(this.Width - 10) / w;
                double dYOffset = (this.Height - h * this._dFactor) * 0.5;
                this._dStartX = minX;
                // The pixel offset is divided by the factor to convert it into world units for the
                // origin.
                this._dStartY = minY - dYOffset / this._dFactor;
            }
            else
            {
                this._dFactor = (double)(this.Height - 10) / h;
                double dXOffset = (this.Width - w * this._dFactor) * 0.5;
                // Mirror case: fit the height and centre horizontally.
                this._dStartX = minX - dXOffset / this._dFactor;
                this._dStartY = minY;
            }
        }

        public void PaintAreas(ref C123AreaContainer pArea, ref ArrayList collAreas)
        {
            string strActiveName;
            // A null active area yields an empty name, so every area whose name differs is drawn
            // unselected.
            if (pArea == null)
                strActiveName = "";
            else
                strActiveName = pArea._strName;

            Pen pPen = new Pen(Color.White);
            Graphics pGr = this.CreateGraphics();
            pGr.Clear(DEF.GetColor(9));

            // Paint unselected areas first
            foreach (C123AreaContainer area in collAreas)
            {
                // Binary, case-sensitive name comparison. Every area sharing the active name is
                // skipped in this pass.
                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(strActiveName, area._strName, false) != 0)
                    area.Paint(pGr, pPen, false);
            }

            // Paint selected area on top
            foreach (C123AreaContainer area in collAreas)
            {
                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(strActiveName, area._strName, false) == 0)
                {
                    area.Paint(pGr, pPen, true);
                    // Only the first area with the active name is drawn as selected.
                    break;
                }
            }
        }
    }
}
