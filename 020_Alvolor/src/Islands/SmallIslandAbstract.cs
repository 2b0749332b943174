/*
 * Abstract base for small islands that adds no members of its own and passes its editor, database
 * and two lines on to Island.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Islands
{
    /// <summary>
    /// Abstrakte Klasse für ein kleines Dreieck
    /// </summary>
    public abstract class SmallIslandAbstract : Island
    {
        #region Konstruktor

        /// <summary>
        /// Protected on an abstract class, so it is called only from derived constructors; all four
        /// arguments go unchanged to the Island constructor.
        /// </summary>
        protected SmallIslandAbstract(Editor e, Database d, LineInfo ml, LineInfo sl) : base(e, d, ml, sl) { }

        #endregion
    }
}
