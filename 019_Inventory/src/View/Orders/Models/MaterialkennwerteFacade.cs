/*
 * Wraps a Materialkennwerte record so its three material codes can be bound as strings, and copies
 * set codes to another record. Each getter returns an empty string while the field's IsSet flag is
 * false. Each setter stores non-empty text, and null or empty only clears the flag, leaving the
 * old text in place. CopyValuesTo passes on only codes whose flags are set, so a destination keeps
 * its own values for the rest.
 */
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs.Massnahmens;

namespace Inventory.View.Orders.Models
{
    class MaterialkennwerteFacade
    {
        public string MaterialPrimaer
        {
            get
            {
                if (source.MaterialPrimaerIsSet)
                    return source.MaterialPrimaer;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.MaterialPrimaer = value;
                else
                    source.MaterialPrimaerIsSet = false;
            }
        }
        public string MaterialVerbund1
        {
            get
            {
                if (source.MaterialVerbund1IsSet)
                    return source.MaterialVerbund1;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.MaterialVerbund1 = value;
                else
                    source.MaterialVerbund1IsSet = false;
            }
        }
        public string MaterialVerbund2
        {
            get
            {
                if (source.MaterialVerbund2IsSet)
                    return source.MaterialVerbund2;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.MaterialVerbund2 = value;
                else
                    source.MaterialVerbund2IsSet = false;
            }
        }

        /// <summary>
        /// The wrapped record, which the setters change in place.
        /// </summary>
        public Materialkennwerte source { get; private set; }

        public MaterialkennwerteFacade(Materialkennwerte src)
        {
            source = src;
        }

        /// <summary>
        /// For example, with only MaterialPrimaer set, the destination gets that code and keeps its
        /// existing Verbund1 and Verbund2 values.
        /// </summary>
        public void CopyValuesTo(Materialkennwerte destination)
        {
            if (source.MaterialPrimaerIsSet)
                destination.MaterialPrimaer = source.MaterialPrimaer;

            if (source.MaterialVerbund1IsSet)
                destination.MaterialVerbund1 = source.MaterialVerbund1;

            if (source.MaterialVerbund2IsSet)
                destination.MaterialVerbund2 = source.MaterialVerbund2;
        }
    }
}
