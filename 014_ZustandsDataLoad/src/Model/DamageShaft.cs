/*
 * Adapts one manhole condition record (KZustand) to the Damage base class, so that shaft damages
 * pass through the same overridden members as other damages. Most overrides forward directly to
 * the record. Q1 and Q2 convert loosely typed numeric fields to double. The evaluation object is a
 * BewertungSchacht built from the environment settings of the parent station's own parent.
 */
using System;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation;

namespace ZustandsDataLoad.Model
{
    public class DamageShaft : Damage
    {
        public DamageShaft(Station parent, Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand k)
            : base(parent)
        {
            KZustand = k;
            // parent.Parent must already carry its UmweltSettings, because BewertungSchacht keeps
            // that reference and reads its criteria from it later.
            Bewertung = new BewertungSchacht(parent.Parent.UmweltSettings);
        }
		
		public Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand KZustand { get; private set; }

		public override string Kode
		{ 
			get { return this.KZustand.InspektionsKode; }
		}

		public override string Ch1 { get { return KZustand.Charakterisierung1; } }

		public string Bereich { get { return KZustand.Schachtbereich; } }
		public override string Ch2 { get { return KZustand.Charakterisierung2; } }
		public override double Q1
		{
			get
			{
				double result = 0;
				// Null counts as 0. A string must parse with double.TryParse under the current
				// culture, so "12.5" gives 12.5 where the decimal separator is a dot. A boxed
				// double is unboxed, and any other type, such as a boxed int, throws.
				object o = this.KZustand.Auswahlelement1Numerisch;

				if (o == null)
					result = 0;
				else if (o is string)
				{
					if (!double.TryParse(o as string, out result))
						throw new Exception($"Quantifizierung1Text is not a number! Value: \"{o}\"");
				}
				else if (o is double)
					result = (double)o;
				else
					throw new Exception($"Quantifizierung1Text is not a number!");


				return result;
			}
		}

        /// <summary>
        /// Applies the same conversion rules as Q1 to Auswahlelement2Numerisch.
        /// </summary>
        public override double Q2 { get
            {
				double result = 0;
				object o = this.KZustand.Auswahlelement2Numerisch;

				if (o == null)
					result = 0;
				else if (o is string)
				{
					if (!double.TryParse(o as string, out result))
						throw new Exception($"Quantifizierung1Text is not a number! Value: \"{o}\"");
				}
				else if (o is double)
					result = (double)o;
				else
					throw new Exception($"Quantifizierung1Text is not a number!");


				return result;
			}
		}

		public override int PositionVon { get { return KZustand.PositionVon; } }
		public override int PositionBis { get { return this.KZustand.PositionBis; } }
		/// <summary>
		/// Whether an end position exists is decided from the formatted text, because the integer
		/// PositionBis has no empty state of its own.
		/// </summary>
		public override bool PositionBisSet { get { return !string.IsNullOrEmpty(this.KZustand.PositionBisFormatted); } }

		/// <summary>
		/// A record counts as a line damage only when its formatted running number for the line
		/// damage is non-empty.
		/// </summary>
		public override bool IsLineDamage()
		{
			return !string.IsNullOrEmpty(this.KZustand.StreckenschadenLfdNrFormatted);
		}

		public override void GetCodeAndId(ref string code, ref int id)
		{
			// Both ref parameters are overwritten, so whatever the caller passed in is discarded.
			code = KZustand.Streckenschaden;
			id = KZustand.StreckenschadenLfdNr;
		}

		/// <summary>
		/// Every shaft damage gets the fixed default length 0.5, and no field of the record is
		/// consulted.
		/// </summary>
		public override double GetDefaultLenght()
		{
			return 0.5;
		}
	}
}
