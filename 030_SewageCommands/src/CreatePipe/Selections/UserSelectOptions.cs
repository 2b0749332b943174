/*
 * Asks the user in the AutoCAD command line for the settings of a new pipe: type, diameter,
 * material, inner slope, system type and, for Druckleitung, pressure. Each Select method shows one
 * prompt, stores the answer in an instance property and returns false when the prompt does not end
 * with OK, so callers can stop. The last answers live in static properties and become the defaults
 * of the same prompts on later instances for as long as the process runs.
 * SelectPipePressureIfNeeded reads PipeSystem, so SelectSystemType has to run before it.
 */
using Autodesk.AutoCAD.EditorInput;
using MyLog;
using SewageCommands.CreatePipe.Selections;

namespace SewageCommands.CreatePipe.Selections
{
    class UserSelectOptions
    {
        #region PROPERTIES

        /// <summary>
        /// Editor used for every prompt, set by the constructor.
        /// </summary>
        public Editor currentEditor { get; set; }

        /// <summary>
        /// Static so the last answer carries over to the next UserSelectOptions; the initial values
        /// are the defaults of the very first prompt.
        /// </summary>
        static string lastPipeTypeName { get; set; } = "Regenwasser";
        static int lastPipeDiameter { get; set; } = 100;
        static string lastMaterial { get; set; } = "B";
        static string lastInnerSlope { get; set; } = "Ja";

        /// <summary>
        /// Null until a system type has been chosen once; until then SelectSystemType falls back to
        /// the first keyword, Freispiegelleitung.
        /// </summary>
        static string? lastSystemType { get; set; } = null;

        static double lastPipePressure { get; set; } = 1;

        /// <summary>
        /// Instance results start with these values and keep them if the matching Select method is
        /// never called or is cancelled.
        /// </summary>
        public PipeType SelectedPipeType { get; set; } = PipeType.REGENWASSER;
        public string SelectedMaterial { get; set; } = "";
        public ShaftInnerSlope InnerSlope { get; set; } = ShaftInnerSlope.Exists;
        public PipeSystem PipeSystem { get; set; } = PipeSystem.Freispiegelleitung;

        #endregion PROPERTIES

        public UserSelectOptions(Editor e)
        {
            currentEditor = e;
        }

        #region METHODS

        public bool SelectInnerSlope()
        {
            PromptKeywordOptions pko = new PromptKeywordOptions("Gerinne-Neigung oder Absturz im Schacht: ");
            pko.Keywords.Add("Ja");
            pko.Keywords.Add("Nein");
            pko.AllowArbitraryInput = false;
            pko.AllowNone = false;
            // The stored keyword is shown as default, so accepting it repeats the previous choice.
            pko.Keywords.Default = UserSelectOptions.lastInnerSlope;
            PromptResult pr = currentEditor.GetKeywords(pko);

            if (pr.Status == PromptStatus.OK)
            {
                UserSelectOptions.lastInnerSlope = pr.StringResult;
                // With arbitrary input off only the two keywords can come back, and each has its
                // own case.
                switch (UserSelectOptions.lastInnerSlope)
                {
                    case "Ja":
                        { InnerSlope = ShaftInnerSlope.Exists; break; }
                    case "Nein":
                        { InnerSlope = ShaftInnerSlope.NoInnerSlope; break; }
                }
            }
            else
            {
                MyTraceSource.Information("Inner slope selection canceled");
                return false;
            }
            return true;
        }

        public bool SelectSystemType()
        {
            PromptKeywordOptions pko = new PromptKeywordOptions("Haltungs-Art: ");
            // Keywords are the enum member names, which is why the switch below compares against
            // those strings.
            pko.Keywords.Add(PipeSystem.Freispiegelleitung.ToString());
            pko.Keywords.Add(PipeSystem.Druckleitung.ToString());
            pko.AllowArbitraryInput = false;
            pko.AllowNone = false;
            // Keywords[0] is Freispiegelleitung, added first above.
            pko.Keywords.Default = UserSelectOptions.lastSystemType ?? pko.Keywords[0].DisplayName;
            PromptResult pr = currentEditor.GetKeywords(pko);
            if (pr.Status == PromptStatus.OK)
            {
                UserSelectOptions.lastSystemType = pr.StringResult;
                switch (UserSelectOptions.lastSystemType)
                {
                    case "Freispiegelleitung": { PipeSystem = PipeSystem.Freispiegelleitung; break; }
                    case "Druckleitung": { PipeSystem = PipeSystem.Druckleitung; break; }
                }
            }
            else
            {
                MyTraceSource.Information("Pipe system selection canceled");
                return false;
            }
            return true;
        }

        // On success returns true. On failure it returns false indicating user did not provide valid input.
        public bool SelectPipePressureIfNeeded()
        {
            // Only a pressure pipe asks for a value; for Freispiegelleitung the method succeeds
            // without a prompt and SelectedPipePressure keeps 0.
            if (PipeSystem == PipeSystem.Druckleitung)
            {
                PromptDoubleOptions pdo = new PromptDoubleOptions("Rohr-Druck (bar): ");
                pdo.AllowNone = false;
                // The starting default is 1; afterwards the last entered pressure is offered.
                pdo.DefaultValue = UserSelectOptions.lastPipePressure;
                PromptDoubleResult pdr = currentEditor.GetDouble(pdo);
                if (pdr.Status == PromptStatus.OK)
                {
                    UserSelectOptions.lastPipePressure = pdr.Value;
                    SelectedPipePressure = pdr.Value;
                    return true;
                }
                else
                {
                    MyTraceSource.Information("Pipe pressure selection canceled");
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        // On success returns true. On failure it returns false indicating user did not provide valid input.
        public bool SelectPipeType()
        {
            PromptKeywordOptions pko = new PromptKeywordOptions("Entwässerungs-Art: ");
            pko.Keywords.Add("Mischwasser");
            pko.Keywords.Add("Regenwasser");
            pko.Keywords.Add("Schmutzwasser");
            pko.AllowArbitraryInput = false;
            pko.AllowNone = false;
            // The keyword order does not set the default; the remembered name does, starting with
            // Regenwasser.
            pko.Keywords.Default = UserSelectOptions.lastPipeTypeName;
            PromptResult pr = currentEditor.GetKeywords(pko);
            if (pr.Status == PromptStatus.OK)
            {
                UserSelectOptions.lastPipeTypeName = pr.StringResult;
                switch (UserSelectOptions.lastPipeTypeName)
                {
                    case "Mischwasser": { SelectedPipeType = PipeType.MISCHWASSER; break; }
                    case "Regenwasser": { SelectedPipeType = PipeType.REGENWASSER; break; }
                    case "Schmutzwasser": { SelectedPipeType = PipeType.SCHMUTZWASSER; break; }
                }
            }
            else
            {
                MyTraceSource.Information("Pipe type selection canceled");
                return false;
            }
            return true;
        }

        public bool SelectDiameter()
        {
            PromptIntegerOptions pio = new PromptIntegerOptions("Durchmesser-Rohr (mm): ");
            pio.AllowNone = false;
            // The remembered diameter, 100 mm at first, is offered as default.
            pio.DefaultValue = UserSelectOptions.lastPipeDiameter;
            PromptIntegerResult pir = currentEditor.GetInteger(pio);
            if (pir.Status == PromptStatus.OK)
            {
                UserSelectOptions.lastPipeDiameter = pir.Value;
                SelectedDiameterMM = pir.Value;
            }
            else
            {
                MyTraceSource.Information("Pipe diameter selection canceled");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stays 0 until SelectDiameter succeeds.
        /// </summary>
        public int SelectedDiameterMM { get; set; } = 0;

        public bool SelectMaterial()
        {
            PromptStringOptions pso = new PromptStringOptions("Material-Rohr ");
            pso.DefaultValue = UserSelectOptions.lastMaterial;
            // Spaces are allowed, so a space does not end the input; the remembered material,
            // initially B, is the default.
            pso.AllowSpaces = true;

            PromptResult pr = currentEditor.GetString(pso);
            if (pr.Status == PromptStatus.OK)
            {
                UserSelectOptions.lastMaterial = pr.StringResult;
                // Instance and static values are set from the same answer, so the next prompt
                // offers this material.
                SelectedMaterial = UserSelectOptions.lastMaterial;
            }
            else
            {
                MyTraceSource.Information("Pipe material selection canceled");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only set for Druckleitung; otherwise stays 0.
        /// </summary>
        public double SelectedPipePressure { get; set; } = 0;

        #endregion METHODS
    }
}
