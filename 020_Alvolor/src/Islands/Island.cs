using Alvolor.Hatches;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Alvolor.Islands
{
    public abstract class Island
    {
        protected Editor editor;
        protected Database database;
        protected LineInfo mainLine;
        protected LineInfo secondaryLine;

        /// <summary>
        /// Creating the geometry of the Island
        /// </summary>
        public abstract void CreateIsland();

        /// <summary>
        /// Hatches stays null unless a caller assigns it; the default is no hatches.
        /// </summary>
        public bool CreateHatches = false;

        public LargeCustomHatches Hatches = null;

        /// <summary>
        /// Abstract class for Islands
        /// </summary>
        /// <param name="e">The Editor</param>
        /// <param name="d">The Database</param>
        /// <param name="ml">The MainLine</param>
        /// <param name="sl">The BackLine</param>
        protected Island(Editor e, Database d, LineInfo ml, LineInfo sl)
        {
            this.editor = e;
            this.database = d;
            this.mainLine = ml;
            this.secondaryLine = sl;
        }
    }
}
