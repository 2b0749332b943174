/*
 * Loads the plugin's companion libraries into AutoCAD and wires its document events. The static
 * constructor builds two C# stub sources, records assembly loads while LoadModules pulls DLLs from
 * the plugin folder or its Libraries subfolder, then writes those records to the trace log. For
 * the inventory and dynamic-curves libraries, the stubs are compiled in memory and given a
 * callback into MyCommands, so their commands exist only when those libraries are present.
 * Initialize hooks modified, erased and command-ended events on open and newly created documents,
 * runs toolbar and test set-up and may load a partial menu; Terminate clears the stub callbacks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows.ToolPalette;
using System.IO;
using System.Data;
using System.Windows.Forms;

using BlocksAttributes;
using Manager;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Diagnostics;
using System.Globalization;
using MyLog;
using System.Windows;
using CadPlugin.Commands;
using CadPlugin.HatchToolbars;
using CadPlugin.LinetypeToolbars;

namespace CadPlugin
{
    public class MyPlugin : IExtensionApplication
    {
        /// <summary>
        /// Source text of the inventory stub; filled by the static constructor before LoadModules
        /// compiles it.
        /// </summary>
        static string inventoryClass;

        static string dynamicCurvesClass;

        /// <summary>
        /// Assembly compiled from inventoryClass; it stays null when Inventary.dll is missing or
        /// compilation fails, and Terminate then skips it.
        /// </summary>
        private static Assembly inventoryAssembly;

        private static Assembly dynamicCurvesAssembly;

        /// <summary>
        /// Load messages gathered by the AssemblyLoad handler before the trace source is
        /// initialized; FlushMessages writes them out.
        /// </summary>
        static List<string> loadedAssemblies;



        private static string GetLibrariesLocation()
        {
            // Cuts the path at the last separator, so a DLL at C:\P\plugin.dll gives C:\P, which
            // becomes C:\P\Libraries when that folder exists.
            string loc = Assembly.GetExecutingAssembly().Location;
            loc = loc.Substring(0, loc.LastIndexOf(Path.DirectorySeparatorChar));
            string res_loc = loc;
            if (Directory.Exists(loc + "\\Libraries"))
                res_loc += "\\Libraries";

            return res_loc;
        }

        private static void LoadModules()
        {
            // The first three libraries are loaded unconditionally, so LoadFrom throws out of the
            // static constructor if one is missing; the rest are skipped when absent.
            Console.WriteLine("LOADING MODULES MANUALLY!!!");

            var loc = GetLibrariesLocation();
            string fullName;

            fullName = loc + "\\Islands acad.dll";
            Assembly.LoadFrom(fullName);

            fullName = loc + "\\Axis acad.dll";
            Assembly.LoadFrom(fullName);

            fullName = loc + "\\DTM acad.dll";
            Assembly.LoadFrom(fullName);

            fullName = loc + "\\BlockAttributes_acad.dll";
            if (File.Exists(fullName))
                Assembly.LoadFrom(fullName);

            fullName = loc + "\\Sewage acad.dll";
            if (File.Exists(fullName))
                Assembly.LoadFrom(fullName);

            fullName = loc + "\\Inventary.dll";
            if (File.Exists(fullName))
            {
                Assembly.LoadFrom(fullName);
                // The callback is built only after the library has loaded, so the stub's command
                // routes into MyCommands.
                Action f = ((Action)(() => { MyCommands.Command_123Inventory(); }));
                // The class name must match the namespace and class declared in the stub source,
                // or GetType returns null.
                LoadCompiledClass(inventoryClass, "CadPlugin_Compiled.Sewage", "init", f, ref inventoryAssembly);
            }

            fullName = loc + "\\DYC acad.dll";
            if (File.Exists(fullName))
            {

                Assembly.LoadFrom(fullName);
                Action f = ((Action)(() => { MyCommands.Command_123DynamicalCurves(); }));
                LoadCompiledClass(dynamicCurvesClass, "CadPlugin_Compiled.DynamicCurves", "init", f, ref dynamicCurvesAssembly);

            }

        }

        /// <summary>
        /// Compiles classCode in memory against the AutoCAD managed assemblies already loaded in
        /// this domain, then calls the public static methodName with the callback. The compiled
        /// assembly is returned through the ref parameter so the caller's field keeps it for
        /// Terminate.
        /// </summary>
        private static void LoadCompiledClass(string classCode, string className, string methodName, Action commandCallback, ref Assembly assembly)
        {

            CSharpCodeProvider cp = new CSharpCodeProvider();

            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;
            parameters.GenerateExecutable = false;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            int cnt = 0;

            // Each name found is set to null and counted, so it is referenced once, and the scan
            // ends early when cnt reaches 3.
            string[] searchForAssemblyDlls = new string[3] { "AcCoreMgd.dll", "AcDbMgd.dll", "AcMgd.dll" };


            foreach (Assembly ass in assemblies)
            {
                for (int i = 0; i < searchForAssemblyDlls.Length; i++)
                {
                    if (searchForAssemblyDlls[i] == null) continue;


                    // Case-insensitive suffix match on the file path of each loaded assembly.
                    if (ass.Location.EndsWith(searchForAssemblyDlls[i], true, CultureInfo.InvariantCulture))
                    {

                        parameters.ReferencedAssemblies.Add(ass.Location);
                        cnt++;
                        searchForAssemblyDlls[i] = null;
                        break;
                    }
                }

                if (searchForAssemblyDlls.Length == cnt)
                {
                    break;
                }
            }

            // Base references the stub needs for Action and the attribute types.
            parameters.ReferencedAssemblies.Add("mscorlib.dll");
            parameters.ReferencedAssemblies.Add("System.dll");


            parameters.IncludeDebugInformation = false;


            CompilerResults results = cp.CompileAssemblyFromSource(parameters, classCode);

            // Compile errors and warnings are written to debug output; on errors the stub is not
            // loaded and the command stays unregistered.
            if (results.Errors.Count > 0)
                Debug.WriteLine(results.Errors);
            if (results.Errors.HasErrors)
                return;

            // Assigned only after an error-free compile, so a failed compile leaves the caller's
            // field at null, as set by the static constructor.
            assembly = results.CompiledAssembly;
            MethodInfo method = assembly.GetType(className).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public);

            try
            {
                // The generated init stores the callback; the compiled command methods then invoke
                // it, so 123Inventary and 123DC reach MyCommands through this delegate.
                method.Invoke(null, new object[] { commandCallback });
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(ex);
            }

        }


        /// <summary>
        /// Runs once before MyPlugin is first used, so modules and stub commands are prepared
        /// before Initialize is called.
        /// </summary>
        static MyPlugin()
        {

            #region PREPARE COMPILED COMMANDS CLASSES

            // The stub keeps an Action in a static field and its command method only invokes it;
            // the CommandClass assembly attribute names the class that holds the command.
            inventoryClass =  "using Autodesk.AutoCAD.Runtime;" +
                                "using System;" +
                                "[assembly: CommandClass(typeof(CadPlugin_Compiled.Sewage))]" +
                     "namespace CadPlugin_Compiled" +
                "{" +
                    "public class Sewage" +
                    "{" +
                        "private static Action call;" +
                        "public static void init(Action a)" +
                        "{" +
                            "call = a;" +
                        "}" +

                        "[CommandMethod(\"123Inventary\")]" +
                        "public static void Command_123Inventory()" +
                        "{" +
                            "call.Invoke();" +
                        "}" +

                        "public static void Dispose()" +
                        "{" +
                            "call = null;" +
                        "}" +
                    "}" +
                "}";


            // Same shape as the inventory stub, registering the 123DC command.
            dynamicCurvesClass = "using Autodesk.AutoCAD.Runtime;" +
                                    "using System;" +
                                    "[assembly: CommandClass(typeof(CadPlugin_Compiled.DynamicCurves))]" +
                         "namespace CadPlugin_Compiled" +
                    "{" +
                        "public class DynamicCurves" +
                        "{" +
                             "private static Action call;" +
                            "public static void init(Action a)" +
                            "{" +
                                "call = a;" +
                            "}" +

                            "[CommandMethod(\"123DC\")]" +
                            "public static void Command_123DynamicalCurves()" +
                            "{" +
                                "call.Invoke();" +
                            "}" +
                            "public static void Dispose()" +
                            "{" +
                                "call = null;" +
                            "}" +
                        "}" +
                    "}";
            #endregion

            //class variables
            inventoryAssembly = null;
            dynamicCurvesAssembly = null;
            loadedAssemblies = new List<string>();
            // Handlers are attached before LoadModules so that every assembly loaded during module
            // loading is recorded, and MyLog can be found in the Libraries folder; the load handler
            // is detached right after loading, the resolve handler once logging has started.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
            // Set before modules load so WPF resource lookups resolve against this assembly.
            System.Windows.Application.ResourceAssembly = Assembly.GetExecutingAssembly();
            LoadModules();
            AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
            // Must come after LoadModules so every recorded load is written.
            FlushMessages();
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Initializes the trace source first, then writes each recorded load as an information
        /// entry in load order.
        /// </summary>
        private static void FlushMessages()
        {
            MyTraceSource.Initialize();
            string[] loaded = loadedAssemblies.ToArray();
            foreach (var item in loaded)
                MyTraceSource.Information(item);
        }


        /// <summary>
        /// fires, when some .dll cannot be found to load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only requests whose name contains MyLog are answered, from the library folder;
            // returning null leaves every other request unresolved by this handler.
            if (args.Name.Contains("MyLog"))
            {
                string loc = GetLibrariesLocation();
                string fullName = loc + "\\MyLog.dll";
                return Assembly.LoadFrom(fullName);
            }

            return null;
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private static void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
        }

        /// <summary>
        /// fires after an assembly has been loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Each entry is stamped with local time at the moment of loading.
            loadedAssemblies.Add("Time: " + DateTime.Now.ToString() + "Asembly loaded: " + args.LoadedAssembly.FullName);
        }
        #region IExtensionApplication Members

        void IExtensionApplication.Initialize()
        {

            DI.LoadCad();

            // Subscribed before the loop so documents created later are wired through
            // DocumentCreated.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += DocumentManager_DocumentCreated;


            foreach (Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                InitiDocument(doc);
            }

            var ap = new BlocksAttributes.AttributePlugin();
            ap.Initialize();


            HatchToolbar.ApplicationInitialized();
            LinetypeToolbar.ApplicationInitialized();
            Tests.TestManager.RunTests();

            LoadCui();




        }

        /// <summary>
        /// Loads the partial menu only when CuiLoaded is absent from the user's registry key. The
        /// value is written before loading, so a failed load is not retried on later starts; any
        /// exception, such as a missing key, ends in a logged warning.
        /// </summary>
        public static void LoadCui()
        {
            try
            {
                

                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\talnorio", true))
                {
                    var loadedValue = regKey.GetValue("CuiLoaded");
                    
                    if (loadedValue != null)
                    {
                        return;
                    }
                    regKey.SetValue("CuiLoaded", 0);
                    

                    string loc = regKey.GetValue("LocationDir") as string;
                    // LocationDir is appended to without a separator, so it must already end with
                    // one.
                    string path = loc + "Support\\";

                    // The file name carries Version's major and minor parts, so 2 and 5 give a
                    // name ending in 2.5-black.cuix.
                    path = path + "talnorio " + Version.Major.ToString() + "." + Version.Minor.ToString() + "-black.cuix";
                    Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(path);
                }

            }
            catch (System.Exception ex)
            {
                MyTraceSource.Warning("Unable to load cui file. " + ex.Message);

            }
        }

        /// <summary>
        /// Forwards every erased object to both the hatch and linetype plugins.
        /// </summary>
        private void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            HatchPlugin.ObjectErased(e.DBObject);
            LinetypePlugin.ObjectErased(e.DBObject);
        }

        /// <summary>
        /// Runs after each command in a document, following the ObjectModified and ObjectErased
        /// calls made during that command.
        /// </summary>
        private void MdiActiveDocument_CommandEnded(object sender, Autodesk.AutoCAD.ApplicationServices.CommandEventArgs e)
        {
            HatchPlugin.ApplyUpdates();
            LinetypePlugin.ApplyUpdates();
        }


        private void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
            HatchPlugin.ObjectUpdated(e.DBObject);
            LinetypePlugin.ObjectUpdated(e.DBObject);
        }

        /// <summary>
        /// Subscribes to the database and command events of a document
        /// (called for every open document at start-up and for each newly created one).
        /// </summary>
        private void InitiDocument(Document doc)
        {

            // Each call adds handlers without removing any, so a document must pass through here
            // only once or every event is handled twice.
            doc.Database.ObjectModified += Database_ObjectModified;
            doc.Database.ObjectErased += Database_ObjectErased;

            doc.CommandEnded += MyCommands.MdiActiveDocument_CommandEnded;

            doc.CommandEnded += MdiActiveDocument_CommandEnded;
        }

        private void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            InitiDocument(e.Document);
        }

        /// <summary>
        /// Clears each stub's callback through reflection; each block catches its own failure so
        /// one cannot stop the other, and errors are dropped during shutdown.
        /// </summary>
        void IExtensionApplication.Terminate()
        {
            try
            {
                if (inventoryAssembly != null)
                {
                    Type t = inventoryAssembly.GetType("CadPlugin_Compiled.Sewage");
                    MethodInfo m = t.GetMethod("Dispose", BindingFlags.Static | BindingFlags.Public);
                    m.Invoke(null, null);
                    // Nulling the field makes a repeated Terminate skip this block.
                    inventoryAssembly = null;
                }
            }
            catch (System.Exception)
            {

            }

            try
            {
                if (dynamicCurvesAssembly != null)
                {
                    Type t = dynamicCurvesAssembly.GetType("CadPlugin_Compiled.DynamicCurves");
                    MethodInfo m = t.GetMethod("Dispose", BindingFlags.Static | BindingFlags.Public);
                    m.Invoke(null, null);
                    dynamicCurvesAssembly = null;
                }
            }
            catch (System.Exception)
            {

            }
        }

        #endregion

    }

}
