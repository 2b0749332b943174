namespace WELBEBEX
{
	/// <summary>
	/// One role of a label block's attributes (numbering, fixed text, a computed value): which
	/// attribute of the block shows it and how. The type tells the role: 0 numbering, 1 fixed text,
	/// above that a numeric value. Each role keeps its settings in the registry under _Defaults.Key,
	/// its values named after its registry name.
	/// </summary>
	public class BlockAttribute
	{
		protected C123Defaults _Defaults = new C123Defaults();
		protected readonly string RegName;
		readonly string _strText;

		public string Attr;
		public int Type;
		public string Value = "";
		public string Prefix = "";
		public string Suffix = "";
		public int Precision;

		public BlockAttribute(string strRegName, string strText, int iType)
		{
			RegName = strRegName;
			_strText = strText;
			Type = iType;
		}

		public bool Numbering { get { return Type == 0; } }
		public virtual bool Static { get { return Type == 1; } }
		public virtual bool Numeric { get { return Type > 1; } }

		public virtual void ReadFromRegistry()
		{
			string attr = _Defaults.String(RegName + "_Attr");
			Attr = attr.Length > 0 ? attr : null;
			Value = _Defaults.String(RegName + "_Value");
			Prefix = _Defaults.String(RegName + "_Prefix");
			Suffix = _Defaults.String(RegName + "_Suffix");
			Precision = _Defaults.Int(RegName + "_Precision");
		}

		public virtual void WriteToRegistry()
		{
			_Defaults.SetString(RegName + "_Attr", Attr);
			_Defaults.SetString(RegName + "_Value", Value);
			_Defaults.SetString(RegName + "_Prefix", Prefix);
			_Defaults.SetString(RegName + "_Suffix", Suffix);
			_Defaults.SetInteger(RegName + "_Precision", Precision);
		}

		public override string ToString()
		{
			return _strText;
		}
	}

	/// <summary>
	/// Roles of the polyline-segment labels: 0 numbering, 1 fixed text, 2 2D length, 3 3D length,
	/// 4 slope, 5 delta Z, 6 special field (a text of its own). Slope and delta Z have a sign
	/// option, the slope a scale (percent, per mille, tangent); the lengths a correction value,
	/// given in Value.
	/// </summary>
	public class CPolySegAttribute : BlockAttribute
	{
		public string SpecialText = "";
		public int Sign = 1;
		public int ScaleInt;

		public CPolySegAttribute(string strRegName, string strText, int iType) :
			base(strRegName, strText, iType)
		{
			_Defaults.Key = Dlg123POLYSEG.C123_POLY_SEG_REG_KEY;
		}

		public bool Special { get { return Type == 6; } }
		public override bool Numeric { get { return Type > 1 && Type < 6; } }
		public bool HasSign { get { return Type == 4 || Type == 5; } }
		public bool HasScale { get { return Type == 4; } }
		public bool HasCorrValue { get { return Type == 2 || Type == 3; } }

		public double Scale
		{
			get { return !HasScale ? 1 : ScaleInt == 0 ? 100 : ScaleInt == 1 ? 1000 : 1; }
		}

		public double CorrValue
		{
			get
			{
				double d;
				return HasCorrValue && double.TryParse(Value, out d) ? d : 0;
			}
		}

		public override void ReadFromRegistry()
		{
			base.ReadFromRegistry();
			SpecialText = _Defaults.String(RegName + "_SpecialText");
			Sign = _Defaults.Int(RegName + "_Sign");
			ScaleInt = _Defaults.Int(RegName + "_Scale");
		}

		public override void WriteToRegistry()
		{
			base.WriteToRegistry();
			_Defaults.SetString(RegName + "_SpecialText", SpecialText);
			_Defaults.SetInteger(RegName + "_Sign", Sign);
			_Defaults.SetInteger(RegName + "_Scale", ScaleInt);
		}
	}
}
