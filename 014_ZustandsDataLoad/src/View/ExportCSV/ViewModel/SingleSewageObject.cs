/*
 * Wraps a sewage object for the export dialog. It keeps an Export flag that starts true, and it
 * derives a name, object type and subtype from the inspected installation. The constructor rejects
 * a null object, or one without InspizierteAbwasser, before anything is derived.
 */
using System;
using ZustandsDataLoad.Model;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Isybau2015.ReferenceTableEnums;

namespace ZustandsDataLoad.View.ExportCSV.ViewModel
{
    internal class SingleSewageObject
    {
        /// <summary>
        /// Read through Object on every access rather than stored.
        /// </summary>
        public InspizierteAbwassertechnischeAnlagen Inspizierte { get => Object.InspizierteAbwasser; }

        public SewageObject Object { get; private set; }

        public bool Export { get; set; }

        public string Name { get; private set; }

        public G100_Objektart ObjectType { get; private set; }

        public ObjectSubtype Subtype { get; private set; }

        public SingleSewageObject(SewageObject obj)
        {
            if (obj == null || obj.InspizierteAbwasser == null) throw new NullReferenceException("Can't be null!");
            
            Export = true;
            Object = obj;
            
            // Must run after Object is set, because Refresh reads through Inspizierte.
            Refresh();
        }

        private void Refresh()
        {
            Name = Inspizierte.Objektbezeichnung;

            // Anlagentyp 1 and 2 give the pipe object type as Haltung or Leitung, and 3 and 4 give
            // Schacht as Schacht or Bauwerk. For example, 4 yields _62101_Schacht with subtype
            // Bauwerk. Any other value leaves both at their enum defaults.
            switch (Inspizierte.Anlagentyp)
            {
                case 1:
                    ObjectType = G100_Objektart._61101_Haltungsfl_geb_Abwasserbehandlungsanlage;
                    Subtype = ObjectSubtype.Haltung;
                    break;
                case 2:
                    ObjectType = G100_Objektart._61101_Haltungsfl_geb_Abwasserbehandlungsanlage;
                    Subtype = ObjectSubtype.Leitung;
                    break;
                case 3:
                    ObjectType = G100_Objektart._62101_Schacht;
                    Subtype = ObjectSubtype.Schacht;
                    break;
                case 4:
                    ObjectType = G100_Objektart._62101_Schacht;
                    Subtype = ObjectSubtype.Bauwerk;
                    break;
            }
        }
    }
}
