using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SewageCommands.NameManager
{
    /// <summary>
    /// Presenter of the naming dialog: fills the view (the street id, start and step last used come
    /// from the registry), rebuilds the preview on every change and, on Ok, gives the NameCreator:
    /// the parts in the order of the grid's columns, the id column's counter in the middle.
    /// </summary>
    public class NameManagerController
    {
        /// <summary> Counter formats with leading zeros, by digit count - 1: "{0:000}" for 3 digits. </summary>
        public static readonly string[] intFormats = Enumerable.Range(1, 8).Select(i => "{0:" + new string('0', i) + "}").ToArray();

        /// <summary> Longest name that fits the ISYBAU object name. </summary>
        public const int MaxNameLength = 15;

        const string streetKey = "NameStreetId", startKey = "NameStartId", stepKey = "NameStepId";

        readonly INameManagerView view;
        bool accepted;

        public NameManagerController(INameManagerView view)
        {
            this.view = view;
            view.PipeTypes = new List<string> { "R", "S", "M" };
            view.ShaftTypes = new List<string> { "ME", "E", "A" };
            view.StreetId = RegistryManager.GetValue(streetKey) ?? "";
            view.StartId = RegistryManager.GetValue(startKey) ?? "10";
            view.StepId = RegistryManager.GetValue(stepKey) ?? "10";
            view.DataChanged += Refresh;
            view.CloseOk += () =>
            {
                if (GetCreator() == null)
                    return;
                accepted = true;
                view.Close();
            };
            view.CloseCancel += view.Close;
            Refresh();
        }

        /// <summary> Opens the dialog; the name creator when closed with Ok, else null. </summary>
        public static NameCreator Start()
        {
            using (var view = new NameManagerView())
            {
                var controller = new NameManagerController(view);
                view.ShowDialog();
                if (!controller.accepted)
                    return null;
                var creator = controller.GetCreator();
                RegistryManager.SetValue(streetKey, view.StreetId);
                RegistryManager.SetValue(stepKey, view.StepId);
                return creator;
            }
        }

        /// <summary> Remembers where the counter stopped, so the next run goes on from there. </summary>
        public static void SaveNextCounter(NameCreator creator)
            => RegistryManager.SetValue(startKey, creator.Counter.ToString(CultureInfo.InvariantCulture));

        /// <summary> Null while the start or step is not a whole number. </summary>
        public NameCreator GetCreator()
        {
            if (!int.TryParse(view.StartId, out int start) || !int.TryParse(view.StepId, out int step))
                return null;
            var parts = new List<(int index, string text)>();
            if (view.IsStreetIdUsed) parts.Add((view.StreetIdColumnIndex, view.StreetId));
            if (view.IsPipeTypeUsed) parts.Add((view.PipeTypeColumnIndex, view.PipeType));
            if (view.IsShaftTypeUsed) parts.Add((view.ShaftTypeColumnIndex, view.ShaftType));
            int idIndex = view.PipeIdColumnIndex;
            return new NameCreator
            {
                Prefix = string.Concat(parts.Where(p => p.index < idIndex).OrderBy(p => p.index).Select(p => p.text)),
                Suffix = string.Concat(parts.Where(p => p.index > idIndex).OrderBy(p => p.index).Select(p => p.text)),
                Counter = start,
                Step = step,
                DigitsNr = int.Parse(view.DigitsCount) - 1,
                CounterPrefix0 = view.Is0Displayed,
            };
        }

        void Refresh()
        {
            var creator = GetCreator();
            if (creator == null)
            {
                view.Preview1Color = Color.Red;
                view.PreviewLabel1 = "?";
                view.PreviewLabel2 = view.PreviewLabel3 = "";
                view.CharacterCounterText = "";
                return;
            }
            var first = creator.GetNextName();
            view.PreviewLabel1 = first;
            view.PreviewLabel2 = creator.GetNextName();
            view.PreviewLabel3 = creator.GetNextName();
            bool fits = first.Length <= MaxNameLength;
            view.Preview1Color = fits ? SystemColors.ControlText : Color.Red;
            view.CharacterCounterColor = fits ? SystemColors.ControlText : Color.Red;
            view.CharacterCounterText = first.Length + " / " + MaxNameLength;
        }
    }
}
