using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SewageCommands.NameManager
{
    /// <summary>
    /// The view for the naming dialog; the id settings are strings and still need parsing.
    /// </summary>
    public interface INameManagerView 
    {
        #region properties

        /// <summary>
        /// id and shaft  name controls
        /// </summary>
        string StreetId { get; set; }

        /// <summary>
        /// id and shaft  name controls
        /// </summary>
        string PipeType { get; set; }

        /// <summary>
        /// Available pipe types
        /// </summary>
        List<string> PipeTypes { get; set; }

        /// <summary>
        /// id and shaft  name controls
        /// </summary>
        string ShaftType { get; set; }

        /// <summary>
        /// Available shaft types
        /// </summary>
        List<string> ShaftTypes { get; set; }

        /// <summary>
        /// starting id for shafts
        /// </summary>
        string StartId { get; set; }

        /// <summary>
        /// Id increment for shafts
        /// </summary>
        string StepId { get; set; }

        /// <summary>
        /// Index of column in dataGridView 
        /// </summary>
        int StreetIdColumnIndex { get; }

        /// <summary>
        /// Index of column in dataGridView 
        /// </summary>
        int PipeTypeColumnIndex { get; }

        /// <summary>
        /// Index of column in dataGridView 
        /// </summary>
        int ShaftTypeColumnIndex { get; }

        /// <summary>
        /// Index of column in dataGridView 
        /// </summary>
        int PipeIdColumnIndex { get; }

        /// <summary>
        /// Bool if we will use Street Id from shaft
        /// </summary>
        bool IsStreetIdUsed { get; }

        /// <summary>
        /// Bool if we will use Pipe Type from shaft
        /// </summary>
        bool IsPipeTypeUsed { get; }

        /// <summary>
        /// Bool if we will use Shaft Type from shaft
        /// </summary>
        bool IsShaftTypeUsed { get; }

        /// <summary>
        /// Combobox representing format of the id
        /// </summary>
        string DigitsCount { get; }

        /// <summary>
        /// CheckBox representing zero filling of the id
        /// </summary>
        bool Is0Displayed { get; }

        /// <summary>
        /// Color representing validity of the ids
        /// </summary>
        Color Preview1Color { set; }

        /// <summary>
        /// Color representing validity of the ids
        /// </summary>
        Color CharacterCounterColor { set; }

        /// <summary>
        /// Label representing number of characters actually used
        /// </summary>
        string CharacterCounterText { set; }

        /// <summary>
        /// Preview texts of the generated names, refreshed when DataChanged is raised.
        /// </summary>
        string PreviewLabel1 { set; }
        string PreviewLabel2 { set; }
        string PreviewLabel3 { set; }


        #endregion properties

        #region events

        /// <summary>
        /// close means ok here, I am doing changes to file, reload it after close
        /// </summary>
        event Action CloseOk;

        /// <summary>
        /// cancel all, close view
        /// </summary>
        event Action CloseCancel;

        /// <summary>
        /// id and shaft  name controls
        /// </summary>
        event Action DataChanged;

        /// <summary>
        /// Closes the view.
        /// </summary>
        void Close();

        #endregion events
    }
}
