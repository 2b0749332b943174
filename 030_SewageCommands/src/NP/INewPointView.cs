/*
 * Contract for the new-point form: two button-click events and direct access to its coordinate
 * text boxes, layer and block combo boxes, association grid and error provider.
 */
using System;

namespace SewageCommands.NP
{
    public interface INewPointView
    {
        event Action SelectBlockButtonClick;
        event Action OkButtonClick;
        System.Windows.Forms.TextBox TextBoxXCoordinate { get; }
        System.Windows.Forms.TextBox TextBoxYCoordinate { get; }
        System.Windows.Forms.TextBox TextBoxZCoordinate { get; }

        System.Windows.Forms.ComboBox ComboBoxLayers { get; }
        System.Windows.Forms.ComboBox ComboBoxBlocks { get; }

        System.Windows.Forms.DataGridView DGVAssotiation { get; }
        System.Windows.Forms.ErrorProvider ErrorProviderTextBox { get; }
    }
}
