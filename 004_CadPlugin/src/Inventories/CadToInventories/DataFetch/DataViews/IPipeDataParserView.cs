/*
 * Describes a WinForms view that raises parameterless events for the select, apply and cancel
 * actions. It also exposes its diameter, slope and material text boxes for other code to read or
 * fill.
 */
using System;
using System.Windows.Forms;

namespace CadPlugin.Inventories.CadToInventories.DataFetch.DataViews
{
    interface IPipeDataParserView
    {
        event Action SelectDiameter;
        event Action SelectMaterial;
        event Action SelectSlope;
        event Action SelectAll;
        event Action Apply;
        event Action Cancel;

        TextBox Diameter { get; }
        TextBox Slope { get; }
        TextBox Material { get; }
    }
}
