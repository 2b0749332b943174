namespace CadPlugin.Inventories.Damages
{
    /// <summary>
    /// Speichert die Information für einen einzelnen Schaden
    /// </summary>
    public abstract class SingleDamage
    {
        /// <summary>
        /// Code des Schadens
        /// </summary>
        public abstract string Code { get; }

        /// <summary>
        /// Beschreibung des Schadens
        /// </summary>
        public abstract string Ch1 { get; }

        /// <summary>
        /// Beschreibung des Schadens
        /// </summary>
        public abstract string Ch2 { get; }

        /// <summary>
        /// Beschreibung des Schadens
        /// </summary>
        public abstract string Q1 { get; }

        /// <summary>
        /// Beschreibung des Schadens
        /// </summary>
        public abstract string Q2 { get; }

        /// <summary>
        /// Schadensklasse
        /// </summary>
        public DamageClass DamageClass { get; set; }

        /// <summary>
        /// Linien-Schaden, hier gibt es eine Überschrift
        /// </summary>
        public bool IsLineDamage { get; set; }

        /// <summary>
        /// Länge des Schadens
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// Gibt es diesen Schaden im Projekt auch wirklich?
        /// Wenn Quantifizierung etwas nagativm dann false, sonst true!
        /// </summary>
        public bool IsDrawn { get; set; } = true;

        /// <summary>
        /// Position in der Uhr 
        /// </summary>
        public int ClockPosition { get; set; } = 0;

        public SingleDamage() { }

        public string GetDisplayText()
        {
            // The spaces between the braces are not printed, so this gives "Code Ch1 Ch2". A null
            // part becomes empty, which leaves a double space.
            return $"{ Code} { Ch1} { Ch2}";
        }
    }
}
