namespace _TALNORIO_COM_Diagnose.Models
{
    /// <summary>
    /// Repräsentiert eine konkrete Versions-ID (X.Y) einer CAD-Version.
    /// </summary>
    public struct VersionId
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public bool IsDevelopment { get; set; }

        /// <summary>
        /// Fordert ein neues Objekt der VersionId-Klasse.
        /// </summary>
        /// <param name="major">Hauptversion, z. B. 21 für Version „21.03“.</param>
        /// <param name="minor">Nebenversion, z. B. 3 für Version „21.03“.</param>
        /// <param name="isDevelopment">Bestimmt, ob das Objekt die Entwicklungsversion der TALNORIO Software repräsentiert.</param>
        public VersionId(int major, int minor, bool isDevelopment = false)
        {
            Major = major;
            Minor = minor;
            IsDevelopment = isDevelopment;
        }

        /// <summary>
        /// Gibt den Ordner-Namen der aktuellen Versionsinstanz zurück.
        /// </summary>
        /// <returns>Ordner-Name, z. B. TALNORIO 21.03</returns>
        public string GetFolderName()
        {
            string output = "TALNORIO ";
            // A development build always gets the folder "TALNORIO Dev", whatever its major and
            // minor.
            if (IsDevelopment) output += "Dev";
            else output += ToString();

            return output;
        }

        public static bool operator ==(VersionId v1, VersionId v2)
        {
            // IsDevelopment is not compared, so a development build and a release with the same
            // major and minor count as equal.
            return v1.Major == v2.Major && v1.Minor == v2.Minor;
        }

        public static bool operator !=(VersionId v1, VersionId v2)
        {
            return !(v1 == v2);
        }

        public override string ToString()
        {
            // Minor is padded to at least two digits, so 21 and 3 give "21.03"; a minor of 123
            // gives "21.123".
            return string.Format("{0}.{1:00}", Major, Minor);
        }
    }
}
