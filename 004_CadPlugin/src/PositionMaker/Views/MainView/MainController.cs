using System;
using System.Linq;
using CadPlugin.PositionMaker.Models;
using CadPlugin.PositionMaker.Models.CadInterface;
using CadPlugin.PositionMaker.Models.Importing;
using Inventory.Positions;

namespace CadPlugin.PositionMaker.Views.MainView
{
    /// <summary>
    /// Runs the positions window: loads the positions of a D8X file, measures a position's
    /// quantity from drawing objects (through SelectObjects, answered by the CAD side), reads
    /// quantities from the position blocks in the drawing, imports prices and saves the XML.
    /// </summary>
    class MainController
    {
        /// <summary>Asks the CAD side to measure a selection; it fills in the event args.</summary>
        public event Action<SelectObjectsEventArgs> SelectObjects;

        private readonly MainForm view;
        // Typed object: the plug-in's start scans its types (DI.LoadCad), and Mono then loads the
        // type of every field, while Inventary.dll (Inventory.Positions) is optional.
        private object positionsManager = new PositionsManager();
        private PositionsManager positions { get => (PositionsManager)positionsManager; set => positionsManager = value; }
        private readonly UnitAssociations units = new UnitAssociations();

        public MainController(MainForm view)
        {
            this.view = view;
            units.SetUnit(Unit.Piece, new[] { "St", "Stk", "Stück", "psch" });
            units.SetUnit(Unit.Meter, new[] { "m", "lfm" });
            units.SetUnit(Unit.SquareMeter, new[] { "m2", "m²", "qm" });

            view.LoadRequested += Load;
            view.MeasureRequested += Measure;
            view.ReadFromDrawingRequested += ReadFromDrawing;
            view.ImportPricesRequested += file => Show(ImportPrice.ImportPriceFromCsvFile(positions, file) ? "" : "Keine Preise gefunden.");
            view.SaveRequested += file => ExportXml.SaveFile(positions, file);
        }

        private void Load(string fileName)
        {
            try
            {
                positions = D8X.LoadFromFile(fileName);
                Show("");
            }
            catch (D8xFormatException e)
            {
                view.ShowPositions(new SegmentData[0], e.Message);
            }
        }

        /// <summary>
        /// The group is the one the user chose, else the one the position's unit names.
        /// </summary>
        private void Measure(string positionId, CadObjectGroup? group)
        {
            var data = positions.GetSegmentData(positionId);
            if (data == null)
                return;
            if (group == null)
            {
                switch (units.GetUnit(data.UnitOfMeasurement))
                {
                    case Unit.Piece: group = CadObjectGroup.Count; break;
                    case Unit.Meter: group = CadObjectGroup.Length; break;
                    case Unit.SquareMeter: group = CadObjectGroup.Area; break;
                    default: Show("Einheit \"" + data.UnitOfMeasurement + "\" passt zu keiner Auswahl."); return;
                }
            }
            var args = new SelectObjectsEventArgs(group.Value);
            SelectObjects?.Invoke(args);
            if (args.TotalObjectsSelected > 0)
                data.Quantity = args.TotalSum;
            Show(args.TotalObjectsSelected + " Objekte gewählt.");
        }

        private void ReadFromDrawing()
        {
            PositionReader.ReadPositions(positions.GetAllSegmentData());
            Show("");
        }

        private void Show(string message)
        {
            view.ShowPositions(positions.GetAllSegmentData().ToList(), message);
        }
    }
}
