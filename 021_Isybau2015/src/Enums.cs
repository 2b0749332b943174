namespace Isybau2015 {
    /// <summary> How a date column shows and edits its value. </summary>
    public enum DateTimeIsybauFormat { Full, DateOnly, TimeOnly, Time, Year, YearMonth, Month }

    // Codes written by the converters into the model's int fields.
    public enum E_AbwassertechnischeAnlage { KANTE = 1, KNOTEN = 2 }
    public enum E_KantenTyp { KANTE = 0 }
    public enum E_Knotentyp { ALLGEMEIN = 0 }
    public enum E_Abwasserart { UNBEKANNT = 0 }
    public enum E_ArtVideoreferenz { UMWELTLABORINDEX = 0 }
    public enum E_Auftragskennung { WERTERHALTUNG = 0 }
    public enum E_Auskleidung { UNBEKANNT = 0 }
    public enum E_BezugspunktLage { ANFANG = 0 }
    public enum E_HerkunftMaterial { AUS_EVTL_KAT = 0 }
    public enum E_HerkunftProfilmasse { AUS_QUERSCHNITTHOEHEN = 0 }
    public enum E_Inspektionsart { NORMKAMERA = 0 }
    public enum E_Inspektionsverfahren { UNBEKANNT = 0 }
    public enum E_ProfilartStandard { GESCHLOSSEN_KREISPROFIL = 0 }
    public enum E_Wasserhaltung { UNBEKANNT = 0 }
    public enum E_Wetter { TROCKEN = 0 }
    public enum E_Zustaendigkeit { ABWASSERBETRIEB = 0 }
}

namespace Isybau2015.Isybau2015.ReferenceTableEnums {
    /// <summary> Object kinds of G100 as the CSV export names them. </summary>
    public enum G100_Objektart { _61101_Haltungsfl_geb_Abwasserbehandlungsanlage = 61101, _62101_Schacht = 62101 }

    /// <summary> Status codes of G105; callers only cast the model's int to it. </summary>
    public enum G105_Status { }

    /// <summary> Edge types (Kante.KantenTyp). </summary>
    public enum G200_Kantentyp { Haltung = 0, Leitung = 1, Rinne = 2, Gerinne = 3 }

    /// <summary> Profile kinds (Profil.Profilart); the numbering is the one of table G205. </summary>
    public enum G205_Profilart {
        Kreisprofil = 0, Eiprofil_auf_2 = 1, Maulprofil_auf_2 = 2, Rechteckprofil_geschlossen = 3, Kreisprofil_doppelwandig = 4,
        Rechteckprofil_offen = 5, Eiprofil_nicht_auf_2 = 6, Maulprofil_nicht_auf_2 = 7, Trapezprofil = 8, Doppeltrapezprofil = 9,
        U_foermig = 10, Bogenfoermig = 11, oval = 12, andere_Profilart = 13
    }

    /// <summary> Node types (Knoten.KnotenTyp, Kante.KnotenZulaufTyp/KnotenAblaufTyp). </summary>
    public enum G300_Knotentyp { Schacht = 0, Anschlusspunkt = 1, Bauwerk = 2 }

    /// <summary> Shape of a shaft's riser (Aufbau.Aufbauform "R"/"E"). </summary>
    public enum G305_Aufbauform { Rund = 0, Eckig = 1 }

    public enum ObjectSubtype { Haltung, Leitung, Schacht, Bauwerk }

    /// <summary> Profile kinds as the 3D profiles know them; same numbering as G205. </summary>
    public enum S104_Profiltyp {
        Kreisprofil = 0, Eiprofil_auf_2 = 1, Maulprofil_auf_2 = 2, Rechteckprofil_geschlossen = 3, Kreisprofil_doppelwandig = 4,
        Rechteckprofil_offen = 5, Eiprofil_nicht_auf_2 = 6, Maulprofil_nicht_auf_2 = 7, Trapezprofil = 8, Doppeltrapezprofil = 9,
        U_foermig = 10, Bogenfoermig = 11, oval = 12, andereProfilart = 13, AndersnotierterQuerschnittToDo = 14
    }

    /// <summary> Point attributes (Punkt.PunktattributAbwasser holds the name as text). </summary>
    public enum V106_PunktattributAbwasser {
        HALTUNGSPUNKT, LEITUNGSPUNKT, HYDRO_ZWANGSPUNKT, KURVENPUNKT, SCHACHTART_LAGEPUNKT, SCHACHT_DECKELMITTE,
        V106_PunktattributAbwasser_GOK_SMP, V106_PunktattributAbwasser_S_DMP, V106_PunktattributAbwasser_RAP, V106_PunktattributAbwasser_LHP
    }
}
