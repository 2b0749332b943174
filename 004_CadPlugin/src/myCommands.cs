using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices.PreferencesSystem;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Alvolor;
using BlocksAttributes;
using BlocksAttributes.AttributeEdit;
using BlocksAttributes.BlockElementsForm;
using DTM;
using System.Reflection;
using MyLog;
using Ninject;
using CadPlugin.Commands;
using CadPlugin.Common;
using CadPlugin.PointReduction;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


[assembly: CommandClass(typeof(CadPlugin.MyCommands))]

// This class is instantiated by AutoCAD for each document when
// a command is called by the user the first time in the context
// of a given document. In other words, non static data in this class
// is implicitly per-document!

namespace CadPlugin
{
    /// <summary>
    /// AutoCAD creates one instance per document. The static fields, including oldCulture and
    /// loadedDTM, are shared across all documents.
    /// </summary>
    public class MyCommands
    {
        #region Constants

        static System.Globalization.CultureInfo oldCulture = null;

        const string _123Bogen3d = "123Bogen3d";
        const string _123BlockExport = "123BlockExport";
        const string _123PEdit3d = "123PEdit3d";
        const string _123QDrape = "123QDrape";

        //Messen
        const string _123ASCII = "123ASCII";
        const string _123EsriGridImport = "123ESRIGridImport";

        const string _123Align = "123Align";

        //Layout Modul
        const string _123AttRegenAll = "123AttRegenAll"; //Alle Beschriftungsblöcke neu erzeugen
        const string _123AttLabel = "123AttLabel"; //Beschriftung Erstellen
        const string _123AttReset = "123AttReset";//Beschriftungsblöcke Reset
        const string _123AttMove = "123AttMove";//Beschriftungsblöcke Verschieben
        const string _123AttMoveCenter = "123AttMoveCenter";//Beschriftungsblöcke Verschieben in die Objekmitte
        const string _123AttSize = "123AttSize";//Beschriftungsblöcke dialog geöffnet
        const string _123AttSymbolScale = "123AttSymbolScale";//Beschriftungsblöcke Skalieren
        const string _123AttNameGenerator = "123AttNameGenerator";

        //Sewage Modul
        const string _123CreateShaft = "123KSNEU";//Erzeuge neuen Schacht
        const string _123PipeNetworkCreate = "123KS"; //VCD Haltungsnetzeditor
        const string _123PipeNetworkCreateRefresh = "123KSRegen"; //VCD Refresh Haltungsnetz
        const string _123PipeNetworkIsybauLoad = "123KSIsybau";
        const string _123PipeNetworkEdit = "123KSOPT"; //VCD Haltung bearbeiten
        const string _123RenameShaft = "123KSNAME";//VCD Schützen Umbenenne Command
        const string _123CreatePipe = "123KDraw";//VCD Erzeuge  Haltung

        const string _123KBlock = "123KBlock";//VCD Wasserfluss Anzeigen



        //Alignment Modul
        const string _123FlaecheToolbar = "123FlaecheToolbar";
        const string _123LaengeToolbar = "123LaengeToolbar";
        const string _123Gripeinfueg = "123Gripeinfueg";
        const string _123Gripentf = "123Gripentf";
        const string _123Attr2 = "123Attr2";
        const string _123ReducePoints= "123ReduceXYZ";
        const string _123ReducePointsTest = "123ReduceXYZPerformanceTest";

        //Axes Modul
        const string _123PipeCreate = "123KHNEU";
        const string _123AxOrtho66 = "123AxOrtho66";

        //Crossection Modul
        const string _123Prof = "123Prof";
        const string _123QSLabel = "123QSLabel";

        //Inventory Modul
        public const string _123Inventory = "123Inventary";
        // 123Inventary
        private const string _talnoRioToInventary = "talnoRioToInventary";

        //weitere Commands
        public const String _123Positions = "123Positions";
        private const string _123ClearProfilerData = "123ClearProfilerData";
        private const string _123ClearLabels = "123ClearLabels";
        private const string _123VersionInfo = "123VersionInfo";
        private const string _123Help = "123Help";
        private const string _123BATMAN = "123Battman";
        private const String _123BlockTextExplode = "123ATTURSPRUNG";
        private const string _123LogFile = "123LogFile";
        private const string _123NOD_XML = "123NOD_XML";
        private const string _123RectangleTest = "123RectangleTest";
        private const string _123HatchExtensionExport = "123HatchExtensionExport";


        #region Arc2011

        public const string _123Dc = "123DC";
        private const string _123Island = "123Island";
        private const string _123Axis = "123Axis";
        private const string _123Auto = "123Auto";
        private const string _123DTM = "123Dtm";
        private const string _123Hatches = "123Hatches";

        #endregion
        #endregion


        public static bool loadedDTM = true;

        [CommandMethod("MyGroup", "MyCommand", "MyCommandLocal", CommandFlags.Modal)]
        public void MyCommand()
        {
        }

        [CommandMethod("MyGroup", "MyPickFirst", "MyPickFirstLocal", CommandFlags.UsePickSet)]
        public void MyPickFirst() // This method can have any name
        {
            PromptSelectionResult result = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection();
            if (result.Status !=
                Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return; // No objects were selected
            }
        }

        [CommandMethod("MyGroup", "MySessionCmd", "MySessionCmdLocal",
          CommandFlags.Session)]
        public void MySessionCmd()
        {
        }

        /// <summary>
        /// These follow whichever document is active at the moment they are read. They throw if no
        /// document is open.
        /// </summary>
        public static Document CurrentDocument => Application.DocumentManager.MdiActiveDocument;
        public static Database CurrentDatabase => CurrentDocument.Database;
        public static Editor CurrentEditor => CurrentDocument.Editor;

        public static void MdiActiveDocument_CommandEnded(object sender, CommandEventArgs e)
        {
            // GlobalCommandName is upper case, and an underscore-prefixed form is listed next to
            // each plain one so both spellings match. After either spelling of 123LSOPT the
            // longitudinal sections are refreshed; after the other listed commands the cross-section
            // labels (text, size and position at their level lines).
            switch(e.GlobalCommandName)
            {
                case "_123AXOPT":
                case "123AXOPT":
                case "123PROF":
                case "_123PROF":

                case "_123CLEARLABELS":
                case "123CLEARLABELS":

                case "_123QSLABEL":
                case "123QSLABEL":

                case "_123CLEARPROFILERDATA":
                case "123CLEARPROFILERDATA":
                    CadPlugin.Commands.Labels.Refresh(CurrentDocument);
                    break;

                case "123LSOPT":
                case "_123LSOPT":

                    CadPlugin.Commands.KsoptCommands.RefreshAllLS();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The numeric values are sent to the licence manager as module ids, so they must not be
        /// renumbered.
        /// </summary>
        private enum Modules
        {
            NotSet = -1,
            Layout = 0,
            Axis = 1,
            Longitudinal = 2,
            Crossection = 3,
            Inventary = 5
        }
        /// <summary>
        /// This maps a command name to the licence module whose activation it requires. Names are
        /// matched exactly and case-sensitively against the constants, so a call must pass the
        /// constant and not the typed spelling. Any name not listed returns NotSet (-1).
        /// </summary>
        private static int GetCommandModule(String command)
        {
            Modules module = Modules.NotSet;

            switch(command)
            {
                // The sewage, label, alignment, measuring and DTM commands all share the Layout
                // licence module (0).
                case _123AttSymbolScale:
                case _123AttNameGenerator:
                case _123CreateShaft:
                case _123CreatePipe:
                case _123PipeNetworkCreate:
                case _123PipeNetworkCreateRefresh:
                case _123PipeNetworkIsybauLoad:
                case _123PipeNetworkEdit:
                case _123RenameShaft:
                case _123KBlock:

                case _123AttRegenAll: //Alle Beschriftungsblöcke neu erzeugen
                case _123AttLabel: //Beschriftung Erstellen
                case _123AttReset://Beschriftungsblöcke Reset
                case _123AttMove://Beschriftungsblöcke Verschieben
                case _123AttMoveCenter://Beschriftungsblöcke Verschieben in die Objekmitte
                case _123AttSize://Beschriftungsblöcke dialog geöffnet --> NEU AttributeEdit

                case _123Align:
                case _123FlaecheToolbar:
                case _123LaengeToolbar:
                case _123Gripeinfueg:
                case _123Gripentf:
                case _123Attr2:
                case _123ReducePoints:
                case _123ReducePointsTest:

                case _123Bogen3d:
                case _123BlockExport:
                case _123PEdit3d:
                case _123DTM:
                case _123QDrape:
                case _123ASCII:
                case _123EsriGridImport:
                    module = Modules.Layout;
                    break;

                case _123Axis:
                case _123Auto:
                case _123Dc:
                case _123PipeCreate:
                case _123AxOrtho66:
                case _123Island:
                case _123Hatches:
                    module = Modules.Axis;
                    break;

                // The Longitudinal module (2) has no command mapped to it here. Cross section
                // commands use module 3, and the enum leaves out the value 4.
                case _123Prof:
                case _123QSLabel:
                    module = Modules.Crossection;
                    break;

                case _123Inventory:
                case _talnoRioToInventary:
                case _123Positions:
                    module = Modules.Inventary;
                    break;

                default:
                    module = Modules.NotSet;
                    break;
            }
            return (int)module;
        }

        /// <summary>
        /// These invokers wrap an action and its arguments so the call can be passed around as one
        /// object, for example to RunWithInvariantCulture.
        /// </summary>
        private interface IInvoke
        {
            void Invoke();
        }

        private abstract class InvokerBase : IInvoke
        {
            protected System.Globalization.CultureInfo oldCulture { get; set; }

            public void Invoke()
            {
                this.InvokeInner();
            }

            protected abstract void InvokeInner();
        }
      

        private class Invoker : InvokerBase
        {
            public System.Action A1 { get; }

            public Invoker(System.Action a) => this.A1 = a;

            protected override void InvokeInner() => this.A1.Invoke();
        }

        /// <summary>
        /// This stores one argument, captured when the invoker is built, so the document is read at
        /// construction and not when Invoke runs.
        /// </summary>
        private class Invoker<T> : InvokerBase
        {
            public System.Action<T> A { get; }
            public T Parameter { get; }

            public Invoker(System.Action<T> a, T doc)
            {
                this.A = a;
                this.Parameter = doc;
            }

            protected override void InvokeInner() => this.A.Invoke(this.Parameter);
        }

        private class Invoker<T, R> : InvokerBase
        {
            public System.Action<T, R> A { get; }
            public T Parameter1 { get; }
            public R Parameter2 { get; }

            public Invoker(System.Action<T, R> a, T t, R r)
            {
                this.A = a;
                this.Parameter1 = t;
                this.Parameter2 = r;
            }

            protected override void InvokeInner() => this.A.Invoke(this.Parameter1, this.Parameter2);
        }


        private static void RunWithInvariantCulture(IInvoke i)
        {
            // The thread culture is switched to en-US around the call so number parsing and
            // formatting inside it use '.' as the decimal separator. The previous culture is kept
            // in a static field, so a nested or concurrent call would overwrite it before it is
            // restored.
            oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // If the invoked action throws, the two lines below never run, and the thread stays on
            // en-US with oldCulture still set.
            i.Invoke();
            System.Threading.Thread.CurrentThread.CurrentCulture = oldCulture;
            oldCulture = null;
        }

        public static bool IsCommandActivated(String command)
        {
            int module = GetCommandModule(command);

            bool commandIsActivated = false;

            // A new licence manager is created on every check, so each command call queries the
            // licence again and keeps no cached result.
            WELBEBEXCManager.WELBEBEXCManager manager = new WELBEBEXCManager.WELBEBEXCManager();

            int result = -1;

            // Commands that map to no module (-1) are never checked against the licence. With
            // result still -1 the switch falls to default, so they count as not activated and
            // print no message.
            if (module != -1)
            {
                // Only a result of 0 activates the command. The values 1 to 3 pick the console
                // message for an inactive product, module or version, and any other value denies
                // the command silently.
                result = manager.IsModuleActivated(Version.Number, module);
            }


            
            switch (result)
            {
                case 0:
                    commandIsActivated = true;
                    break;
                case 1:
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(" TALNORIO ist nicht aktiv.\n");
                    break;
                case 2:
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(" Dieses Modul ist nicht aktiv.\n");
                    break;
                case 3:
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(" " + Version.ToString() + " ist nicht aktiv.\n");
                    break;
                default:
                    break;
            }

            // Every check is written to the trace log, whether it is granted or denied, together
            // with the version and the command name.
            MyTraceSource.Information("Command("+Version.ToString()+"): <" + command + "> is " + ( commandIsActivated ? "" : "not ") +" activated.");
            return commandIsActivated;
        }


        // NOD
        public static void NOD()
        {
            CadPlugin.Commands.Private.Nod.InvokeOld(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod("123ObjectHandle")]
        public static void _123objectHandle()
        {
            Common.CADHandleHelpers.WriteObjectHandle( Application.DocumentManager.MdiActiveDocument );            
        }

        [CommandMethod("123ObjectSelectHandle")]
        public static void _123objectSelectHandle()
        {
            Common.CADHandleHelpers.SelectObjectByHandle(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod("123NOD_XML")]
        public static void _123NodXML()
        {
            // The transaction is never committed, so it is rolled back when disposed. Only read
            // access to the named objects dictionary is expected.
            using (Transaction transaction = CurrentDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary nameObjectDictionary = transaction.GetObject(CurrentDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                CadPlugin.Commands.Private.Nod.InvokeNew(transaction, nameObjectDictionary);
            }
        }

        // Extension Dictionary
        [CommandMethod("123ExtensionDic")]
        public static void ExtensionDic()
        {
            CadPlugin.Commands.Private.ExtensionDic.ShowForObject(Application.DocumentManager.MdiActiveDocument);
        }

        // CUI
        public static void LoadCUI()
        {
            Commands.Private.Unclassified.LoadCUI();
        }

        // Unclassified
        [CommandMethod("123CheckEntityCreator")]
        public static void CheckObjectSource()
        {
            Commands.CheckEntityCreator.Start();
        }

        // Log
        [CommandMethod("123LogFile")]
        public void Command_123LogFile()
        {
            // Flushing the trace source.
            MyTraceSource.Current.Flush();

            // Opening the log file.
            string _logFile = MyTraceSource.CurrentSourceFileName;
            // The log is flushed first so the file opened by its associated program holds every
            // entry written so far.
            System.Diagnostics.Process.Start(_logFile);
        }
        
        public void Commanda()
        {
            Document _doc = DI.Kernel.Get<Document>();

            using (var transactionWrapper = _doc.StartTransaction())
            {
                var circle = transactionWrapper.CreateEntity<Circle>(null);
                circle.Diameter = 2;

                transactionWrapper.Commit();
            }
        }

        #region Profiler

        [CommandMethod("123Prof")]
        public void Command_123Profiler()
        {
            if (IsCommandActivated(_123Prof) == false)
            {
                return;
            }

            CadPlugin.Commands._Profiler.Invoke(MyCommands.CurrentDocument);
        }

        #endregion

        #region QSLabel

        [CommandMethod("123QSLabel")]
        public void Command_123QsLabel()
        {
            if (IsCommandActivated(_123QSLabel) == false)
            {
                return;
            }
            CadPlugin.Commands.Labels.DisplayLabel(MyCommands.CurrentDocument);
        }

        #endregion

        [CommandMethod("123ClearProfilerData")]
        public void Command_123ClearProfilerData()
        {
            CadPlugin.Commands.Labels.ClearProfilerData(MyCommands.CurrentDocument);
        }

        [CommandMethod("123ClearLabels")]
        public void Command_123ClearLabels()
        {
            CadPlugin.Commands.Labels.Clear(MyCommands.CurrentDocument);
        }
        
        #region Axis

        [CommandMethod("123AxOrtho66")]
        public static void Command_123AxOrtho66()
        {
            if (IsCommandActivated(_123AxOrtho66) == false)
            {
                return;
            }

            CadPlugin.Commands.AxOrtho66.LoadStation3DPolylines(MyCommands.CurrentDocument);

        }

        [CommandMethod("123Bogen3d")]
        public static void Command_123Bogen3d()
        {
            if (IsCommandActivated(_123Bogen3d) == false)
            {
                return;
            }

            CadPlugin.Commands.Bogen3d.ArcTo3dPolyline(MyCommands.CurrentDocument);
        }

        [CommandMethod("123BlockExport")]
        public void Command_123BlockExport()
        {
            if (IsCommandActivated(_123BlockExport) == false)
            {
                return;
            }

            CadPlugin.Commands.BlockExport.Invoke(MyCommands.CurrentDocument);
        }

        #endregion

        #region Measuring

        [CommandMethod("123ASCII")]
        public static void Command_123ascii()
        {
            if (IsCommandActivated(_123ASCII) == false)
            {
                return;
            }

            // The invoker is called directly here and not through RunWithInvariantCulture, so
            // Ascii.Invoke runs under the user's current culture.
            var invoker = new Invoker<Document>(Ascii.Invoke, MyCommands.CurrentDocument);

            invoker.Invoke();
        }
        #endregion

        #region Alignment
        [CommandMethod("123Align")]
        public static void Command_123Align()
        {
            if (IsCommandActivated(_123Align) == false)
            {
                return;
            }

            CadPlugin.Commands.Align.Invoke(MyCommands.CurrentDocument);
        }

        [CommandMethod("123VersionInfo")]
        public static void Command_123VersionInfo()
        {
            // This returns the file version attribute, or an empty string when the assembly has
            // none.
            Func<Assembly, String> getVersion=(a1 => {
                var attributes = a1.GetCustomAttribute(typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (attributes != null)
                    return attributes.Version;
                return "";
            });

            Assembly a = Assembly.GetExecutingAssembly();

            MyCommands.CurrentDocument.Editor.WriteMessage(a.FullName + " " + getVersion(a) + "\n");
            var references = a.GetReferencedAssemblies();
            var referenceDictionary = new Dictionary<String, AssemblyName>();
            foreach(var item in references)
            {
                // Dictionary.Add throws on a duplicate key. Each referenced assembly name is
                // expected to appear only once.
                referenceDictionary.Add(item.FullName, item);
            }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Only loaded assemblies whose full name exactly matches a reference are listed. A
            // reference that resolved to another version does not match and is left out.
            foreach(var asse in assemblies)
            {
                if (referenceDictionary.ContainsKey(asse.FullName))
                {
                    CurrentDocument.Editor.WriteMessage(asse.FullName + " " + getVersion(asse) + "(" + referenceDictionary[asse.FullName].Version.ToString() + ")\n");
                }
            }
        }

        [CommandMethod(_123BlockTextExplode)]
        public void command_123BlockTextExplode()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            CadPlugin.Commands.BlockExplode.StartSelectedBlock(doc);
            
        }

        [CommandMethod(_123Help)]
        public void command_123Help()
        {
            string registryQuery = @"HKEY_CURRENT_USER\SOFTWARE\talnorio";
            string helpfileName = "Help.chm";
            // GetValue returns null when the key or value is missing. Process.Start then throws on
            // a null path.
            string path = (string)Microsoft.Win32.Registry.GetValue(registryQuery, helpfileName, null);
            Process.Start(path);
        }

        [CommandMethod("123PEdit3d")]
        public void Command_123Pedit()
        {
            if (IsCommandActivated(_123PEdit3d) == false)
            {
                return;
            }

            CadPlugin.Commands.Pedit3d.Invoke();
        }
        #endregion

        #region Layout

        [CommandMethod(_123AttRegenAll)]
        public void command_123AttRegenAll()
        {
            BlockCommands.AllBlocksRefresh(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }

        [CommandMethod(_123AttLabel)]
        public void Command_123AttLabel()
        {
            if (IsCommandActivated(_123AttLabel) == false)
            {
                return;
            }
            BlockCommands.BlockCreate(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor, null, null);
        }

        [CommandMethod(_123AttReset)]
        public void Command_123AttReset()
        {
            if (IsCommandActivated(_123AttReset) == false)
            {
                return;
            }
            BlockCommands.BlockAttributesReset(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }
        [CommandMethod(_123AttMove)]
        public void Command_123AttMove()
        {
            if (IsCommandActivated(_123AttMove) == false)
            {
                return;
            }
            BlockCommands.BlockMove(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }
        [CommandMethod(_123AttMoveCenter)]
        public void Command_123AttMoveCenter()
        {
            if (IsCommandActivated(_123AttMoveCenter) == false)
            {
                return;
            }

            BlockCommands.BlockCenterMove(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }
        [CommandMethod(_123AttSize)]
        public void Command_123AttSize()
        {
            if (IsCommandActivated(_123AttSize) == false)
            {
                return;
            }

            AttributeEditController.AttributeEdit(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }

        public void BlockRefresh()
        {
            // "123AttRegen" is not one of the mapped names, so GetCommandModule returns -1 and
            // this check always fails.
            if (IsCommandActivated("123AttRegen") == false)
            {
                return;
            }
            BlockCommands.BlockRefresh(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }

        public void BlockBoxRemove()
        {
         
            BlockCommands.BlockBoxRemove(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);
        }

        public void BlockBoxCreate()
        {
            BlockCommands.BlockBoxCreate(MyCommands.CurrentDocument, MyCommands.CurrentDatabase, MyCommands.CurrentEditor);

        }


        public void BlockLeaderCreate()
        {
        }

        public void BlockLeaderRemove()
        {
        }


        [CommandMethod(_123AttSymbolScale)]
        public static void CommandAttSymbolScale()
        {
            if (IsCommandActivated(_123AttSymbolScale) == false)
            {
                return;
            }
            SewageCommands.MyCommands.scaleSymbol();
        }


        [CommandMethod(_123AttNameGenerator)]
        public static void Command_123AttNameGenerator()
        {
            if (IsCommandActivated(_123AttNameGenerator) == false)
            {
                return;
            }

            // This calls the same routine as 123KSNAME, but under its own name so that the licence
            // check applies to it.
            SewageCommands.MyCommands.ShaftRename();
        }


        #endregion Layout

        #region Sewage
        [CommandMethod(_123CreateShaft)]
        public static void Command_123CreateShaft()
        {
            if (IsCommandActivated(_123CreateShaft) == false)
            {
                return;
            }
            SewageCommands.MyCommands.CreateShaft();
        }

        [CommandMethod(_123PipeNetworkCreate)]
        public static void Command_123PipeNetwork()
        {
            if (IsCommandActivated(_123PipeNetworkCreate) == false)
            {
                return;
            }
            KsoptCommands.StartKSoptNew(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123PipeNetworkCreateRefresh)]
        public static void Command_123PipeNetworkRefresh()
        {
            if (IsCommandActivated(_123PipeNetworkCreateRefresh) == false)
            {
                return;
            }
            KsoptCommands.RefreshAllLS();
        }

        [CommandMethod(_123PipeNetworkIsybauLoad)]
        public static void Command_123PipeNetworkIsybauLoad()
        {
            if (IsCommandActivated(_123PipeNetworkIsybauLoad) == false)
            {
                return;
            }
            KsoptCommands.CommandKSOPT_LoadIsybau();
        }

        [CommandMethod(_123PipeNetworkEdit)]
        public static void Command_123PipeNetworkEdit()
        {
            if (IsCommandActivated(_123PipeNetworkEdit) == false)
            {
                return;
            }
            KsoptCommands.StartKSoptEdit(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123RenameShaft)]
        public static void Command_123RenameShaft()
        {
            if (IsCommandActivated(_123RenameShaft) == false)
            {
                return;
            }

            SewageCommands.MyCommands.ShaftRename();
        }

        [CommandMethod(_123CreatePipe)]
        public static void Command_123CreatePipe()
        {
            if (IsCommandActivated(_123CreatePipe) == false)
            {
                return;
            }
            SewageCommands.MyCommands.CreatePipe();
        }

        [CommandMethod(_123KBlock)]
        public static void Command_123KBlock()
        {
            if (IsCommandActivated(_123KBlock) == false)
            {
                return;
            }
            SewageCommands.MyCommands.CreatePolylineBlocks();
        }
        #endregion

        #region Attributes of BlockReferences

        [CommandMethod(_123Attr2)]
        public static void CommandAttr()
        {
            if (IsCommandActivated(_123Attr2) == false)
            {
                return;
            }

            Commands.Attr.Start(Application.DocumentManager.MdiActiveDocument);
        }

        #endregion

        #region Point Reduction

        [CommandMethod(_123ReducePoints)]
        public static void ReducePoints()
        {
            if (IsCommandActivated(_123ReducePoints) == false)
            {
                return;
            }

            PointReductionCommand.Run(MyCommands.CurrentDocument);
        }
        
        [CommandMethod(_123ReducePointsTest)]
        public static void ReducePointsTest()
        {
            if (IsCommandActivated(_123ReducePointsTest) == false)
            {
                return;
            }

            PointReductionCommand.RunPerformanceTests(MyCommands.CurrentDocument);
        }

        #endregion Point Reduction
        public static void Command_RectangleTest()
        {
            Commands.Private.RectangleAlgorithmTest.TestRectangle();
        }

        [CommandMethod("123SolidTest")]
        public static void CommandSolidTest()
        {
            Commands.Private.SolidPipeTransformTest.Invoke();
        }

        [CommandMethod("123MeshTest")]
        public static void CommandMeshTest()
        {
            Commands.Private.MeshPipeTest.Invoke();
        }

        public static void Command_123Inventory()
        {
            if (IsCommandActivated(_123Inventory) == false)
            {
                return;
            }
            Commands.InventoryCommands.StartCommand(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod("123ESRIGridImport")]
        public static void Command_123LoadSpecialAscii()
        {
            if (IsCommandActivated(_123EsriGridImport) == false)
            {
                return;
            }
            Commands.SpecialAsciiLoader.Start(Application.DocumentManager.MdiActiveDocument);
        }

        public static void Command_talnoRioToInventory()
        {
            if (IsCommandActivated(_talnoRioToInventary) == false)
            {
                return;
            }

            CadToInventory.Invoke(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123Positions)]
        public static void Command_123Positions()
        {
            if (IsCommandActivated(_123Positions) == false)
            {
                return;
            }

            CadPlugin.PositionMaker.Models.CadInterface.CadPositionManager.Start(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123BATMAN)]
        public static void Command_123Batman()
        {
            Commands.BlockAttributeManager.Invoke(Application.DocumentManager.MdiActiveDocument);
        }

        public static void test()
        {
            Tests.TestManager.RunTests();
        }

        public static void TestKeyword()
        {
            Commands.Private.KeywordTests.TestKeyword();
        }

        [CommandMethod("123KHNEU")]
        public static void Pipecreate()
        {
            if (IsCommandActivated(_123PipeCreate) == false)
            {
                return;
            }
            Commands.PipeBySegment.CreateShaftPipe(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123FlaecheToolbar, CommandFlags.Redraw)]
        public static void HatchToolbarShow()
        {
            if (IsCommandActivated(_123FlaecheToolbar) == false)
            {
                return;
            }

            Commands.HatchToolbar.ToolbarShow();
        }

        [CommandMethod(_123LaengeToolbar, CommandFlags.Redraw)]
        public static void LinetypeToolbarShow()
        {
            if (IsCommandActivated(_123LaengeToolbar) == false)
            {
                return;
            }

            Commands.LinetypeToolbar.ToolbarShow();
        }

        [CommandMethod(_123HatchExtensionExport, CommandFlags.Redraw)]
        public static void Command_ExportExtensionDic()
        {
            Commands.HatchToolbar.ExportExtensionDic(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123Gripeinfueg)]
        public static void Command_InsertPolylineVertex()
        {
            if (IsCommandActivated(_123Gripeinfueg) == false)
            {
                return;
            }

            Commands.PolylineVertex.Insert(Application.DocumentManager.MdiActiveDocument);
        }

        [CommandMethod(_123Gripentf)]
        public static void Command_ReemovePolylineVertex()
        {
            if (IsCommandActivated(_123Gripentf) == false)
            {
                return;
            }

            Commands.PolylineVertex.Remove(Application.DocumentManager.MdiActiveDocument);
        }

        #region Arc2011

        /// <summary>
        /// The Session flag runs this command in the application context rather than the document
        /// context.
        /// </summary>
        [CommandMethod(_123Island, "123Island", "123Island", CommandFlags.Session)]
        public void Command_123Island()
        {
            if (IsCommandActivated(_123Island) == false)
            {
                return;
            }
            Alvolor.MyCommands arc13 = new Alvolor.MyCommands();
            arc13.IslandsCommand();
        }

        [CommandMethod(_123Hatches, "123Hatches", "123Hatches", CommandFlags.Session)]
        public static void Command_123Hatches()
        {
            if (IsCommandActivated(_123Hatches) == false)
            {
                return;
            }
            Alvolor.MyCommands arc13 = new Alvolor.MyCommands();
            arc13.OurHatchesCommand();
        }

        [CommandMethod(_123Axis)]
        public static void Command_123axis()
        {
            if (IsCommandActivated(_123Axis) == false)
            {
                return;
            }
            // The axis commands also return silently when the Klotoida version is below 2, even
            // after a licence check that succeeded.
            if (Klotoida.MyCommands.version < 2)
            {
                return;
            }
            Klotoida.MyCommands.CommandAxis();
        }

        [CommandMethod(_123Auto)]
        public static void Command_123Auto()
        {

            if (IsCommandActivated(_123Auto) == false)
            {
                return;
            }

            if (Klotoida.MyCommands.version < 2)
            {
                return;
            }

            Klotoida.MyCommands.CommandAuto();
        }


        [CommandMethod(_123DTM)]
        public static void _123Dtm()
        {
            if (IsCommandActivated(_123DTM) == false)
            {
                return;
            }

            new DTM.MyCommands().CommandDtm();
        }

        [CommandMethod(_123QDrape)]
        public static void Command_123QDrape()
        {
            if (IsCommandActivated(_123QDrape) == false)
            {
                return;
            }

            new DTM.MyCommands().DrapeCommand();
        }

        public static void Command_123DynamicalCurves()
        {
            if (IsCommandActivated(_123Dc) == false)
            {
                return;
            }

#if DYNAMIC_CURVES   // DynamicCurves (DYC acad.dll) has no source anywhere: never defined, 123DC stays unregistered
            new DynamicCurves.MyCommands().CommandDC();
#endif
        }



        #endregion
    }
}
