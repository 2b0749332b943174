/*
 * Describes a pipe-start control code with an image and a description; classification is refused.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BCD : BaseClassTable
    {
        public override Image GetImage() { return Resources.steuerkodes_inspection; }

        public override string GetDescription()
        {
            return "BCD - Rohranfang";
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            // Control codes carry no damage class, so any request to classify one raises
            // NotSupportedException instead of returning a number.
            throw new NotSupportedException("Control code can't be classified!");
        }
    }
}
