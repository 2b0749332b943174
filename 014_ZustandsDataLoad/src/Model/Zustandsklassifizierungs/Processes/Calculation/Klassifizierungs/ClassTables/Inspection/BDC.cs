/*
 * Describes the seven BDC inspection control codes, one class for each suffix A, B, Z, E, D, C and
 * Y. Each supplies a German description and the same control-code image for display. Each refuses
 * classification by throwing NotSupportedException from CalculateClass, so a caller that asks any
 * of them for a class gets an exception instead of a value. None of them holds state or registers
 * handlers.
 */
using System;
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables.Inspection
{
    /// <summary>
    /// Control code for an inspection that reached its goal; it can be shown but not graded.
    /// </summary>
    public class BDC_A : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            // All seven classes return this same resource, so changing it changes the image for
            // every BDC code.
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Inspektionsziel erreicht";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            // Throws for every damage and feature, so no BDC code ever yields a class value.
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Control code for a client who waives further inspection. It has the same image and the same
    /// refusal to classify as BDC_A.
    /// </summary>
    public class BDC_B : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Auftraggeber verzichtet auf weitere Inspektion";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Catch-all BDC code for other cases; it behaves like the other BDC classes.
    /// </summary>
    public class BDC_Z : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - andere";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Control code for when it is unknown whether the far end was reached.
    /// </summary>
    public class BDC_E : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Unbekannt, ob Gegenseite erreicht";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Control code for an inspection that did not reach the far end.
    /// </summary>
    public class BDC_D : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Gegenseite nicht erreicht";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Control code for an inspection that reached the far end.
    /// </summary>
    public class BDC_C : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Gegenseite erreicht";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }

    /// <summary>
    /// Control code for an aborted inspection; like the others, it can be described and shown but
    /// not classified.
    /// </summary>
    public class BDC_Y : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override Image GetImage()
        {
            return Properties.Resources.steuerkodes_inspection;
        }

        public override string GetDescription()
        {
            return "BDC - Abbruch der Inspektion";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            throw new NotSupportedException("Control code can't be classified!");
        }

        #endregion
    }
}
