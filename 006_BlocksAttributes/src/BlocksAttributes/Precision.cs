/*
 * Fixed decimal tolerances from 0.1 down to 0.00001, exposed as read-only properties;
 * CadProgressBar uses Decimal1 to tell a zero tick spacing from a real one.
 */
namespace BlocksAttributes
{
    static public class Precision
    {
        static public double Decimal1
        {
            get { return 1e-1; }
        }
        static public double Decimal2
        {
            get { return 1e-2; }
        }
        static public double Decimal3
        {
            get { return 1e-3; }
        }
        static public double Decimal4
        {
            get { return 1e-4; }
        }
        static public double Decimal5
        {
            get { return 1e-5; }
        }
    }
}
