/*
 * Stores named settings under one current-user registry key: integers and booleans as numbers,
 * doubles and strings as text.
 */
using Microsoft.Win32;

namespace WELBEBEX
{
	/// <summary>
	/// Settings of the dialogs in the current user's registry under Key (e.g.
	/// "Software\talnorio\QSect"). A value not stored yet reads as 0, false or an empty string.
	/// </summary>
	public class C123Defaults
	{
		public string Key = @"Software\talnorio";

		object Get(string name)
		{
			// OpenSubKey gives null for a missing key, so reading never creates it; only Set does.
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Key))
				return k == null ? null : k.GetValue(name);
		}

		void Set(string name, object value)
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key))
				k.SetValue(name, value);
		}

		public bool Boolean(string name)
		{
			return Int(name) != 0;
		}

		public double Double(string name)
		{
			double d;
			// Invariant culture is used on both sides, so 1.5 stays "1.5" whatever the locale;
			// unparsable text reads as 0.
			return double.TryParse(String(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		public int Int(string name)
		{
			object o = Get(name);
			// Only a stored integer counts; a string such as "5" reads as 0.
			return o is int ? (int)o : 0;
		}

		public string String(string name)
		{
			object o = Get(name);
			return o == null ? "" : o.ToString();
		}

		public void SetBoolean(string name, bool value)
		{
			SetInteger(name, value ? 1 : 0);
		}

		public void SetDouble(string name, double value)
		{
			// The round-trip format lets Double read back the exact value.
			Set(name, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public void SetInteger(string name, int value)
		{
			Set(name, value);
		}

		public void SetString(string name, string value)
		{
			Set(name, value ?? "");
		}
	}
}
