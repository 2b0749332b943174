namespace Alvolor.Islands
{
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.EditorInput;

	/// <summary>
	/// Großer Tropfen für einen spitzen Knoten (unter 80 gon), bei dem die Nebenachse zum Anfang
	/// der Hauptachse hin geneigt ist. Es ist die Konstruktion von BigIslandHighAngle, an der
	/// Senkrechten zur Hauptachse gespiegelt (wie SmallIslandLowAngle zu SmallIslandHighAngle):
	/// der Hauptkreis liegt auf der anderen Seite der Nebenachse, Versätze an der Nebenachse und an
	/// den abgeleiteten Linien wechseln das Vorzeichen, Versätze an der Hauptachse nicht, und jeder
	/// Bogen läuft vom früheren End- zum früheren Startwinkel.
	/// </summary>
	public class BigIslandLowAngle : BigIslandHighAngle
	{
		public BigIslandLowAngle(Editor e, Database d, LineInfo ml, LineInfo sl)
		: base(e, d, ml, sl)
		{
			this.mirrored = true;
		}
	}
}
