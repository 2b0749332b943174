namespace Inventory.Filters
{
    /// <summary> The object kind the grids show: its value is the ISYBAU Objektart (1 edge, 2 node). </summary>
    public enum MainObjects { PIPE = 1, SHAFT = 2 }

    /// <summary> Edge types (G200 KantenTyp). </summary>
    public enum PipeSubtypes { Haltung = 0, Leitung = 1, Rinne = 2, Gerinne = 3 }

    /// <summary> Node types (G300 KnotenTyp). </summary>
    public enum ShaftSubtypes { Schacht = 0, Anschlusspunkt = 1, Bauwerk = 2 }
}
