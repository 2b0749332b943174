/*
 * Maps integer codes 0 to 5 to the DamageClass members Class0 to Class5, and maps those members
 * back to the matching digit as a string. Both directions use a fixed switch, so neither depends
 * on the enum's underlying values.
 */
namespace CadPlugin.Inventories
{
    class DamageClassConverter
    {
        public static DamageClass Convert(int i)
        {
            // Any integer without a case keeps this default, so Convert(6) or Convert(-1) returns
            // ClassNotSet.
            var dmg = DamageClass.ClassNotSet;

            switch (i)
            {
                case 0:
                    dmg = DamageClass.Class0;
                    break;
                case 1:
                    dmg = DamageClass.Class1;
                    break;
                case 2:
                    dmg = DamageClass.Class2;
                    break;
                case 3:
                    dmg = DamageClass.Class3;
                    break;
                case 4:
                    dmg = DamageClass.Class4;
                    break;
                case 5:
                    dmg = DamageClass.Class5;
                    break;
            }
            return dmg;
        }
        public static string ToString(DamageClass dmg)
        {
            // ClassNotSet, or any member not listed below, yields an empty result, so it cannot be
            // told apart from other unlisted members.
            string format = "";
            switch (dmg)
            {
                case DamageClass.Class0:
                    format = "0";
                    break;
                case DamageClass.Class1:
                    format = "1";
                    break;
                case DamageClass.Class2:
                    format = "2";
                    break;
                case DamageClass.Class3:
                    format = "3";
                    break;
                case DamageClass.Class4:
                    format = "4";
                    break;
                case DamageClass.Class5:
                    format = "5";
                    break;
            }
            return format;
        }
    }
}
