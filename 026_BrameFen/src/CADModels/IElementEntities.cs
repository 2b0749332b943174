using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels
{
    /// <summary>
    /// The entities drawn for one network element: its geometry and its texts.
    /// </summary>
    internal interface IElementEntities
    {
        IEnumerable<ObjectId> Texts { get; }
        IEnumerable<ObjectId> Entities { get; }
    }
}
