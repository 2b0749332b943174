/*
 * Adapts one pipe inspection record (RZustand) to the Damage interface used by the calculation,
 * reading its code, characterizations, quantities and positions straight from the record. Its
 * Bewertung is built from the environment settings of the object that owns the parent station.
 * Line damages are recognized by a filled running number. Together with the line damage code, that
 * number is what Calculator uses to merge records.
 */
using System;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs;

namespace ZustandsDataLoad.Model
{
    public class DamagePipe : Damage
    {
        public DamagePipe(Station parent, RZustand r)
            : base(parent)
        {
            RZustand = r;
            // Reads parent.Parent, so the station must already belong to an object whose
            // environment settings are in place before this damage is created.
            Bewertung = new BewertungPipe(parent.Parent.UmweltSettings);
        }

        public RZustand RZustand { get; private set; }

        public override string Kode{ get { return RZustand.InspektionsKode; } }
        public override string Ch1{ get { return RZustand.Charakterisierung1; } }
        public override string Ch2{ get { return RZustand.Charakterisierung2; } }
        public override double Q1           
        {
            get 
            {
                double quant = 0.0;
                // The numeric field may arrive as text or as a double. Null gives 0.0, text such
                // as "12.5" is parsed with the current culture, and a double is returned
                // unchanged. Any other type, including a boxed int, throws.
                object value = RZustand.Auswahlelement1Numerisch;
                if (value == null)
                    quant = 0.0;
                else if (value is string)
                {
                    if (!double.TryParse(value as string, out quant))
                        throw new Exception("Quantifizierung1Text is not a number! Value: \"" + (value != null ? value.ToString() : null) + "\"");
                }
                else if (value is double)
                {
                    quant = (double)value;
                }
                else
                {
                    throw new Exception("Quantifizierung1Text is not a number!"); 
                }

                return quant; 
            }
        }
        public override double Q2           
        {
            get 
            {
                double quant = 0.0;
                // Uses the same conversion rules as Q1, applied to the second quantity field.
                object value = RZustand.Auswahlelement2Numerisch;
                if (value == null)
                    quant = 0.0;
                else if (value is string)
                {
                    if (!double.TryParse(value as string, out quant))
                        throw new Exception("Quantifizierung1Text is not a number! Value: \"" + (value != null ? value.ToString() : null) + "\"");
                }
                else if (value is double)
                {
                    quant = (double)value;
                }
                else
                {
                    throw new Exception("Quantifizierung1Text is not a number!");
                }

                return quant; 
            }
        }
        public override int PositionVon{ get { return RZustand.PositionVon; } }
        public override int PositionBis { get { return RZustand.PositionBis; } }
        /// <summary>
        /// Whether an end position exists is judged by its formatted text, not by the numeric
        /// value, so an empty text means unset whatever number is stored.
        /// </summary>
        public override bool PositionBisSet { get { return !String.IsNullOrEmpty(RZustand.PositionBisFormatted); } }

        public override bool IsLineDamage()
        {
            // The line damage test also looks at the formatted running number, and GetCodeAndId
            // then supplies the numeric id used for grouping.
            return !String.IsNullOrEmpty(RZustand.StreckenschadenLfdNrFormatted);
        }

        public override void GetCodeAndId(ref string code, ref int id)
        {
            code = RZustand.Streckenschaden;
            id = RZustand.StreckenschadenLfdNr;
        }

        /// <summary>
        /// Returns a fixed 0.3 for every pipe damage.
        /// </summary>
        public override double GetDefaultLenght()
        {
            return 0.3;
        }

        
    }
}
