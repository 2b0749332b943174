/*
 * Supplies the label texts of a pipe as SingleText items.
 */
using System.Collections.Generic;
using SewageCommands.CreatePipe.PipeLabelDatas;

namespace SewageCommands.CreatePipe
{
    interface IPipeLabelData
    {
        IEnumerable<SingleText> GetTexts();         
    }
}
