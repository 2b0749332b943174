using System;
using System.Globalization;
using System.Linq;

public static class DoubleHelper
{
	/// <summary>
	/// Format strings cached per decimal count, indexed by that count, so 29 decimals is the
	/// maximum.
	/// </summary>
	private static string[] decimals = new string[30];

	static public string ToStringInvariant( this double d, int decimalPlaces, bool thousandSeparator = false )
	{
		if ( decimalPlaces < 0 )
			decimalPlaces = 0;

		// Out-of-range counts are clamped instead of throwing: -3 gives 0 decimals, 50 gives 29.
		if ( decimalPlaces >= decimals.Length )
			decimalPlaces = decimals.Length - 1;

		if ( decimals[ decimalPlaces ] == null )
			decimals[ decimalPlaces ] = "0." + string.Concat( Enumerable.Repeat( "0", decimalPlaces ) );

		string format = decimals[ decimalPlaces ];

		if ( thousandSeparator )
			format = "0," + format;

		return d.ToString( format, CultureInfo.InvariantCulture );
	}

	static public double ParseInvariantDouble( string s )
	{
		// No exponent is allowed, so "1e3" fails, while "1,234.5" parses as 1234.5.
		var style = NumberStyles.AllowLeadingWhite |
					NumberStyles.AllowTrailingWhite |
					NumberStyles.AllowLeadingSign |
					NumberStyles.AllowDecimalPoint |
					NumberStyles.AllowThousands;
		return Double.Parse( s, style, CultureInfo.InvariantCulture );
	}

	static public bool IsValidString( string s )
	{
		var style = NumberStyles.AllowLeadingWhite |
					NumberStyles.AllowTrailingWhite |
					NumberStyles.AllowLeadingSign |
					NumberStyles.AllowDecimalPoint |
					NumberStyles.AllowThousands;
		double r;
		return Double.TryParse( s, style, CultureInfo.InvariantCulture, out r );
	}

	static public bool TryParseInvariant(string s, out double d)
	{
		var style = NumberStyles.AllowLeadingWhite |
					NumberStyles.AllowTrailingWhite |
					NumberStyles.AllowLeadingSign |
					NumberStyles.AllowDecimalPoint |
					NumberStyles.AllowThousands;
		if ( !Double.TryParse( s, style, CultureInfo.InvariantCulture, out d ) )
			return false;
		return true;
	}

	[Obsolete( "Switch to MyUtilities DoubleHelper" )]
	static public bool AreEqual( double d1, double d2, double precision )
	{
		double diff = Math.Abs( d1 - d2 );
		return diff < precision;
	}
}
