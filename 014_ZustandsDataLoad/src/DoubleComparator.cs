/// <summary>
/// Compares doubles at thousandth resolution by scaling and truncating to int: 1.0004 and 1.0009
/// both become 1000, so LessThan returns false.
/// </summary>
public class DoubleComparator
{
	public static bool LessThan(double x1, double x2)
	{
		return ((int)(x1 * 1000) < (int)(x2 * 1000));
	}

	public static bool LessOrEqualThan(double x1, double x2)
	{
		return ((int)(x1 * 1000) <= (int)(x2 * 1000));
	}

	public static bool GreaterThan(double x1, double x2)
	{
		return ((int)(x1 * 1000) > (int)(x2 * 1000));
	}

	public static bool GreaterOrEqualThan(double x1, double x2)
	{
		return ((int)(x1 * 1000) >= (int)(x2 * 1000));
	}
}
