using System;
using System.Collections;
using System.Text;

public static class ExceptionExtension
{
	/// <summary>
	/// Returns the message, then one tab-indented "key : value" line for each Data entry. Inner
	/// exceptions are not included.
	/// </summary>
	public static string ToStringData( this Exception e )
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine( e.Message );
		foreach ( DictionaryEntry p in e.Data )
			sb.AppendLine( string.Format( "\t{0} : {1}", p.Key, p.Value ) );

		return sb.ToString();
	}
}
