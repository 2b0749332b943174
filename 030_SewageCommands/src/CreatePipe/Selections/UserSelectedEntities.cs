/*
 * Asks the user to pick, one after another, the block references that define a pipe run: the start
 * shaft, the two RAP points when the shaft has an inner slope, and the end shaft. Each pick shows
 * its prompt text at the cursor through UserSelectionTooltip1 and stores the chosen ObjectId in a
 * property. A missed pick throws a GeneralException, which is caught inside the same method,
 * logged as a warning and turned into a false result. Ids chosen before that point keep their new
 * values.
 */
using Autodesk.AutoCAD.ApplicationServices;
using MyLog;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SewageCommands.CreatePipe.Selections
{
    class UserSelectedEntities
    {
        #region Properties

        public ObjectId StartShaftId { get; set; } = ObjectId.Null;
        public ObjectId EndShaftId { get; set; } = ObjectId.Null;
        public ObjectId PipeOutId { get; set; } = ObjectId.Null;
        public ObjectId PipeInId { get; set; } = ObjectId.Null;

        #endregion Properties

        #region Methods

        /// <summary>
        /// The pipeSystem parameter is a ShaftInnerSlope and decides whether the RAP picks are
        /// asked for. When isFirstIteration is false no start shaft is asked for, and StartShaftId
        /// keeps whatever value it already holds.
        /// </summary>
        public bool PerformSelection(Document doc, bool isFirstIteration, ShaftInnerSlope pipeSystem)
        {
            bool ok = true;
            try
            {
                ObjectId? selectedId;
                // The using block unhooks the tooltip handler when the block is left, also when an
                // exception is thrown.
                using (UserSelectionTooltip1 tooltip = new UserSelectionTooltip1(doc.Editor))
                {
                    if (isFirstIteration)
                    {
                        string message = "Wähle Start-Schacht:";
                        tooltip.DisplayedText = message;
                        tooltip.ShowTooltip();
                        selectedId = MyCommands.selectBlockReference(doc, message, true);
                        // The tooltip is hidden right after each pick, before the result is
                        // checked, so the next prompt starts with fresh text.
                        tooltip.HideTooltip();
                        if (selectedId.HasValue)
                            StartShaftId = selectedId.GetValueOrDefault();
                        else
                        {
                            MyTraceSource.Information("Start shaft not selected");
                            throw new MyExceptions.GeneralException("Start shaft selection canceled", null);
                        }
                    }

                    if (pipeSystem == ShaftInnerSlope.Exists)
                    {
                        string message = "Wähle RAP-A:";
                        tooltip.DisplayedText = message;
                        tooltip.ShowTooltip();
                        selectedId = MyCommands.selectBlockReference(doc, message, true);
                        tooltip.HideTooltip();
                        if (selectedId.HasValue)
                            PipeOutId = selectedId.GetValueOrDefault();
                        else
                        {
                            MyTraceSource.Information("Pipe out not selected");
                            throw new MyExceptions.GeneralException("Pipe out selection canceled", null);
                        }
                    }
                    else
                        PipeOutId = StartShaftId;

                    if (pipeSystem == ShaftInnerSlope.Exists)
                    {
                        string message = "Wähle RAP-E: ";
                        tooltip.DisplayedText = message;
                        tooltip.ShowTooltip();
                        selectedId = MyCommands.selectBlockReference(doc, message, true);
                        tooltip.HideTooltip();
                        if (selectedId.HasValue)
                            PipeInId = selectedId.GetValueOrDefault();
                        else
                        {
                            MyTraceSource.Information("Pipe in not selected");

                            throw new MyExceptions.GeneralException("Pipe in selection canceled", null);
                        }
                    }

                    {
                        string message = "Wähle End-Schacht: ";
                        tooltip.DisplayedText = message;
                        tooltip.ShowTooltip();
                        selectedId = MyCommands.selectBlockReference(doc, message, true);
                        tooltip.HideTooltip();
                        if (selectedId.HasValue)
                            EndShaftId = selectedId.GetValueOrDefault();
                        else
                        {
                            MyTraceSource.Information("End shaft not selected");
                            throw new MyExceptions.GeneralException("End shaft selection canceled", null);
                        }
                    }

                    if (pipeSystem == ShaftInnerSlope.NoInnerSlope)
                    {
                        // These ids should not be used anyways, but lets make them less confusing.
                        PipeInId = EndShaftId;
                    }
                }
            }
            catch (MyExceptions.GeneralException exc)
            {
                ok = false;
                MyTraceSource.Warning($"{exc}");
            }

            return ok;
        }

        #endregion Methods
    }
}
