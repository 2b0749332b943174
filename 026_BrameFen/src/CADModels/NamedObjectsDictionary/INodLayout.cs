using System.Collections.Generic;
using BrameFen.CADModels.Layouts.Entities;

namespace BrameFen.CADModels.NamedObjectsDictionary
{
    /// <summary>
    /// Where a layout keeps, in the drawing's named objects, which entities were drawn for which
    /// pipe and shaft (NodLayoutBase and its 2d, 3d, 3d visual and DIN layouts).
    /// </summary>
    internal interface INodLayout
    {
        void SavePipe(PipeEntity pipe);
        void SaveShaft(ShaftEntity shaft);
        void SavePipes(IEnumerable<PipeEntity> pipes);
        void SaveShafts(IEnumerable<ShaftEntity> shafts);
        void LoadPipe(PipeEntity pipe);
        void LoadShaft(ShaftEntity shaft);
        IEnumerable<int> GetAllPipeIds();
        IEnumerable<int> GetAllShaftIds();
        void DeleteLayout();
        void DeletePipes(params PipeEntity[] pipe);
        void DeleteShafts(params ShaftEntity[] shaft);
    }
}
