/*
 * Loads the plugin's module libraries and registers its extra CAD commands, then hooks every
 * drawing so hatch and linetype toolbar state follows database changes. The static constructor
 * runs first: it loads module DLLs from the libraries folder and compiles small in-memory command
 * stubs whose commands call back into CadPlugin.Commands.MyCommands. It then starts logging and
 * registers the DI modules. When the host calls Initialize, each open and each later-created
 * document gets erase, modify and command-ended handlers, and a one-time CUI load is queued.
 * Terminate clears each stub's stored callback through reflection, and the DEBUG define keeps this
 * file's Debug.WriteLine calls compiled in.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows;

using Microsoft.Win32;
using Microsoft.CSharp;

using BAb = BlocksAttributes;
using Cmds = CadPlugin.Commands;

namespace CadPlugin
{
    using Inventary;

    public class MyPlugin : Teigha.Runtime.IExtensionApplication
    {
       #region [ LoadModules ]
        /// <summary>
        /// Cuts the executing assembly's path at its last backslash to get the plugin folder, so
        /// "X\plugin.dll" becomes "X". If "X\Libraries" exists that folder is returned, otherwise
        /// the plugin folder itself.
        /// </summary>
        static string GetLibrariesLocation()
        {
            string pluginDir = System.Reflection.Assembly.GetExecutingAssembly().Location;
            pluginDir = pluginDir.Substring(0, pluginDir.LastIndexOf('\\'));
            string result = pluginDir;

            if (System.IO.Directory.Exists(pluginDir + "\\Libraries"))
                result += "\\Libraries";

            return result;
        }

        /// <summary>
        /// C# source that LoadCompiledClass compiles at runtime. The CommandClass assembly
        /// attribute points the host at the class, whose 123Inventary command invokes the Action
        /// stored by init, and Dispose drops that Action. init must run before the command is used,
        /// because invoking a null call throws.
        /// </summary>
        static string inventoryClass = "using Teigha.Runtime;" +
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

        /// <summary>
        /// Same stub pattern as inventoryClass, registering the 123DC command on the class
        /// DynamicCurves.
        /// </summary>
        static string dynamicCurvesClass = "using Teigha.Runtime;" +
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

        /// <summary>
        /// Same stub pattern again, registering 123DTM_NEW on the class DTMFast.
        /// </summary>
        static string dtmFastClass = "using Teigha.Runtime;" +
                                     "using System;" +
                                     "[assembly: CommandClass(typeof(CadPlugin_Compiled.DTMFast))]" +
                                     "namespace CadPlugin_Compiled" +
                                     "{" +
                                     "public class DTMFast" +
                                     "{" +
                                     "private static Action call;" +
                                     "public static void init(Action a)" +
                                     "{" +
                                     "call = a;" +
                                     "}" +
                                     "[CommandMethod(\"123DTM_NEW\")]" +
                                     "public static void Command_123DTMFast()" +
                                     "{" +
                                     "call.Invoke();" +
                                     "}" +
                                     "public static void Dispose()" +
                                     "{" +
                                     "call = null;" +
                                     "}" +
                                     "}" +
                                     "}";

        /// <summary>
        /// Hold the compiled stub assemblies, written through the ref parameter of
        /// LoadCompiledClass. A field stays null when its module file was missing or the stub
        /// failed to compile, and Terminate skips it then.
        /// </summary>
        private static Assembly inventoryAssembly = null;
        private static Assembly dynamicCurvesAssembly = null;
        private static Assembly dtmFastAssembly = null;

        /// <summary>
        /// Module paths are built as libDir + "\Name " + suffix + ".dll", e.g. "Axis bcad.dll".
        /// BrameFen, Islands, Axis and Autotrack are loaded without an existence check, so a
        /// missing one makes LoadFrom throw out of the static constructor. The remaining modules
        /// load only if their file exists.
        /// </summary>
        private static void LoadModules()
        {
            Console.WriteLine("LOADING MODULES MANUALLY!!!");
            string curModule;
            string libDir = GetLibrariesLocation();

            string suffix = "[suffix not set!]";
            suffix = "bcad";

            curModule = libDir + @"\SharedUtilities " + suffix + ".dll";

            curModule = libDir + @"\SewageUtilities " + suffix + ".dll";

            curModule = libDir + @"\BrameFen " + suffix + ".dll";
            Assembly.LoadFrom(curModule);

            curModule = libDir + @"\Islands " + suffix + ".dll";
            Assembly.LoadFrom(curModule);

            curModule = libDir + @"\FileConverter " + suffix + ".dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            curModule = libDir + @"\Axis " + suffix + ".dll";
            Assembly.LoadFrom(curModule);
            
            curModule = libDir + @"\Autotrack " + suffix + ".dll";
            Assembly.LoadFrom(curModule);

            curModule = libDir + @"\DTM " + suffix + ".dll";
            if (System.IO.File.Exists(curModule))
            {
                Assembly.LoadFrom(curModule);
                // Set only when the DTM module file exists and loads, telling MyCommands the
                // module is available.
                Cmds.MyCommands.loadedDTM = true;
            }

            curModule = libDir + @"\BlockAttributes_" + suffix + ".dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            

            curModule = libDir + @"\Sewage " + suffix + ".dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            curModule = libDir + @"\SlopeMarker " + suffix + ".dll";

            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);


            // This module name has no suffix. Its command is reachable only through the compiled
            // stub, whose Action forwards to MyCommands.Command_123Inventory.
            curModule = libDir + @"\Inventary.dll";

            if (System.IO.File.Exists(curModule))
            {

                Assembly.LoadFrom(curModule);
                Action invenCmd = () => { Commands.MyCommands.Command_123Inventory(); };
                // The compiled assembly comes back through ref into inventoryAssembly, so
                // Terminate can later call the stub's Dispose.
                LoadCompiledClass(inventoryClass, "CadPlugin_Compiled.Sewage", "init", invenCmd, ref inventoryAssembly);
            }


            curModule = libDir + @"\PresentationFramework.Aero.dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            curModule = libDir + @"\PresentationFramework.Aero2.dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            curModule = libDir + @"\draviTix bcad.dll";
            if (System.IO.File.Exists(curModule))
                Assembly.LoadFrom(curModule);

            // Looked up in the DC_old subfolder of the libraries directory, with the suffix
            // written literally in the name.
            curModule = libDir + @"\DC_old\DYC bcad.dll";
            if (System.IO.File.Exists(curModule))
            {
                Assembly.LoadFrom(curModule);

                Action dcCmd = () => { Commands.MyCommands.Command_123DynamicalCurves(); };
                LoadCompiledClass(dynamicCurvesClass, "CadPlugin_Compiled.DynamicCurves", "init", dcCmd, ref dynamicCurvesAssembly);
            }


            curModule = libDir + @"\DTMNew bcad.dll";
            if (System.IO.File.Exists(curModule))
            {
                System.Reflection.Assembly.LoadFrom(curModule);

                Action dtmFastCmd = () => { Commands.MyCommands.Command_123DTMFast(); };
                LoadCompiledClass(dtmFastClass, "CadPlugin_Compiled.DTMFast", "init", dtmFastCmd, ref dtmFastAssembly);
            }
        }

        /// <summary>
        /// Compiles classCode in memory, then invokes the public static method methodName on
        /// className with commandCallback. The host assemblies the source needs are taken from
        /// those already loaded in the AppDomain. The ref argument is assigned only when
        /// compilation has no errors, so on failure the caller's field keeps its previous value.
        /// </summary>
        static void LoadCompiledClass(string classCode, string className, string methodName, Action commandCallback, ref Assembly assembly)
        {
            CSharpCodeProvider csProvider = new CSharpCodeProvider();
            CompilerParameters csParams = new CompilerParameters();
            csParams.GenerateInMemory = true;
            csParams.GenerateExecutable = false;

            //add assemblies
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();

            // File names of the host's managed assemblies, which supply Teigha.Runtime to the stub
            // source. A match is a case-insensitive suffix test on the loaded assembly's location.
            // Each matched entry is nulled so it is added once, and the outer loop stops when
            // found reaches 2; if neither is loaded, the stub cannot resolve Teigha.Runtime and
            // compilation fails.
            string[] refAssemblies = { "td_mgd.dll", "brxmgd.dll" };
            int found = 0;
            foreach (Assembly curAsm in asms)
            {
                for (int i = 0; i < refAssemblies.Length; ++i)
                {
                    if (refAssemblies[i] == null)
                        continue;

                    if (curAsm.Location.EndsWith(refAssemblies[i], true,
                                                System.Globalization.CultureInfo.InvariantCulture))
                    {
                        csParams.ReferencedAssemblies.Add(curAsm.Location);
                        ++found;
                        refAssemblies[i] = null;

                        break;
                    }
                }

                if (refAssemblies.Length == found)
                    break;
            }

            // mscorlib and system provide System.Action, which the stubs' init and call field use.
            csParams.ReferencedAssemblies.Add("mscorlib.dll");
            csParams.ReferencedAssemblies.Add("system.dll");

            csParams.IncludeDebugInformation = false;
            CompilerResults cResult;

            cResult = csProvider.CompileAssemblyFromSource(csParams, classCode);

            // Compile errors and warnings are written to debug output; on errors the stub is not
            // loaded and the command stays unregistered.
            if (cResult.Errors.Count > 0)
                Debug.WriteLine(cResult.Errors);
            if (cResult.Errors.HasErrors)
                return;


            // Assigned before init runs, so the field is set even if the invoke below throws.
            // Terminate then still reaches Dispose.
            assembly = cResult.CompiledAssembly;

            // className must be the full name declared in classCode, e.g.
            // "CadPlugin_Compiled.Sewage". Only public static methods are searched, matching the
            // stubs' init.
            MethodInfo mThis = assembly.GetType(className).
                                            GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);

            // An exception from init goes to debug output and is not rethrown, so loading
            // continues with the next module.
            try
            {
                mThis.Invoke(null, new object[] { commandCallback });
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        /// <summary>
        /// Buffers one message per assembly loaded while the AssemblyLoad handler is attached.
        /// FlushMessages writes them once logging is initialised, and the list is never cleared.
        /// </summary>
        static List<string> loadedAssemblies = new List<string>();

        /// <summary>
        /// Handler order matters here. AssemblyResolve is attached before LoadModules so references
        /// to MyLog resolve from the libraries folder while modules load. AssemblyLoad only buffers
        /// names, because the log is initialised later in FlushMessages. AssemblyLoad is detached
        /// before logging starts, AssemblyResolve once it has started (MyLog is resolved then), and
        /// the DI modules are registered only after all libraries are loaded.
        /// </summary>
        static MyPlugin()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);

            // Makes WPF resolve application resource URIs against this plugin assembly instead of
            // the host executable. WPF throws if ResourceAssembly is set again after it has been
            // used.
            System.Windows.Application.ResourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            LoadModules();

            // Removal works with a new delegate instance because delegates to the same static
            // method compare equal.
            AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);

            FlushMessages();

            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            SharedUtilities.GlobalDependencyInjection.GlobalDI.LoadModule<CadPlugin.Common.DIModule>();
            SharedUtilities.GlobalDependencyInjection.GlobalDI.LoadModuleCad<CadPlugin.Common.DIModuleCad>();

        }

        /// <summary>
        /// Initialize must come before any write to the trace source. The buffered messages are
        /// then logged in load order at Information level.
        /// </summary>
        static void FlushMessages()
        {
            MyLog.MyTraceSource.Initialize();
            string[] messages = loadedAssemblies.ToArray();
            foreach (string curMsg in messages)
                MyLog.MyTraceSource.Information(curMsg);

        }

        /// <summary>
        /// Returns MyLog.dll from the libraries folder for any requested name containing "MyLog".
        /// Returning null for other names leaves the runtime's normal resolution failure in place.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains("MyLog"))
            {
                string libDir = GetLibrariesLocation();
                string myLog = libDir + @"\MyLog.dll";

                return System.Reflection.Assembly.LoadFrom(myLog);
            }
            else
                return null;
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("EXCEPTION " + e);
        }

        static void CurrentDomain_FirstChanceException(object sender,
                                                       System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            Debug.WriteLine("First change exception" + e.Exception?.ToString());
        }

        /// <summary>
        /// Each entry combines the current local time and the loaded assembly's full name. The
        /// runtime-compiled stubs are logged too, since they load while this handler is attached.
        /// </summary>
        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            loadedAssemblies.Add("Time: " + DateTime.Now.ToString() + "Asembly loaded: " + args.LoadedAssembly.FullName);
        }
        #endregion


        /// <summary>
        /// Documents already open get their handlers from the loop, and documents opened later get
        /// them through DocumentCreated. LoadCui runs last because it sends its command to
        /// MdiActiveDocument.
        /// </summary>
        void Teigha.Runtime.IExtensionApplication.Initialize()
        {
            Bricscad.ApplicationServices.Application.DocumentManager.DocumentCreated += this.DocumentManager_DocumentCreated;
            foreach (Bricscad.ApplicationServices.Document doc in Bricscad.ApplicationServices.Application.DocumentManager)
            {
                InitiDocument(doc);
            }

            BAb.AttributePlugin plugin = new BAb.AttributePlugin();
            plugin.Initialize();

            Cmds.HatchToolbar.ApplicationInitialized();
            Cmds.LinetypeToolbar.ApplicationInitialized();

            CadPlugin.Tests.TestManager.RunTests();

            LoadCui();
        }


        /// <summary>
        /// Runs once per user. If the CuiLoaded value already exists under the current-user key, it
        /// returns at once; otherwise it writes the value before queuing the load, so later
        /// sessions skip it even if the cuiload command fails. If the key is absent, OpenSubKey
        /// returns null and the resulting exception is caught below and logged as a warning.
        /// </summary>
        public static void LoadCui()
        {
            try
            {
                using (RegistryKey localMachine = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\talnorio", true))
                {
                    object cuiLoaded = localMachine.GetValue("CuiLoaded");
                    if (cuiLoaded != null) return;
                    localMachine?.SetValue("CuiLoaded", 0);

                    string locationDir = localMachine.GetValue("LocationDir") as string;
                    string locationDir_l = locationDir + "Support\\";
                    // The file name ends in the major and minor parts of Version, e.g. version 2.3
                    // gives "... 2.3-white.cui" under LocationDir + "Support\".
                    locationDir_l += "talnorio " + Version.Major.ToString() + "." + Version.Minor.ToString() + "-white.cui";
                    // Backslashes are doubled because the path is embedded in a LISP string
                    // literal, where a backslash starts an escape.
                    locationDir_l = locationDir_l.Replace(@"\", @"\\");

                    // The expression is queued for the active document, and the trailing newline
                    // submits it to the command line.
                    Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(
                        "(command \"_.cuiload\" \"" + locationDir_l + "\")\n", false, false, false);

                }
            }
            catch (Exception e)
            {
                MyLog.MyTraceSource.Warning("Unable to load cui file. " + e.Message);
            }
        }

        /// <summary>
        /// Erase notifications arrive once per object and are passed to both toolbar plugins. Their
        /// ApplyUpdates runs only when a command ends.
        /// </summary>
        void Database_ObjectErased(object sender, Teigha.DatabaseServices.ObjectErasedEventArgs e)
        {
            CadPlugin.HatchToolbars.HatchPlugin.ObjectErased(e.DBObject);
            CadPlugin.LinetypeToolbars.LinetypePlugin.ObjectErased(e.DBObject);
       }

        /// <summary>
        /// Runs after MyCommands' own CommandEnded handler because it was subscribed second, and
        /// applies the hatch and linetype changes collected during the command.
        /// </summary>
        void MdiActiveDocument_CommandEnded(object sender, Bricscad.ApplicationServices.CommandEventArgs e)
        {
            CadPlugin.HatchToolbars.HatchPlugin.ApplyUpdates();
            CadPlugin.LinetypeToolbars.LinetypePlugin.ApplyUpdates();
        }

        void Database_ObjectModified(object sender, Teigha.DatabaseServices.ObjectEventArgs e)
        {
            CadPlugin.HatchToolbars.HatchPlugin.ObjectUpdated(e.DBObject);
            CadPlugin.LinetypeToolbars.LinetypePlugin.ObjectUpdated(e.DBObject);
        }

        /// <summary>
        /// Must run once per document, since each call adds another set of subscriptions and
        /// repeats every notification. The two CommandEnded handlers run in subscription order.
        /// </summary>
        void InitiDocument(Bricscad.ApplicationServices.Document doc)
        {
            doc.Database.ObjectModified += this.Database_ObjectModified;
            doc.Database.ObjectErased += this.Database_ObjectErased;

            doc.CommandEnded += Commands.MyCommands.MdiActiveDocument_CommandEnded;
            doc.CommandEnded += this.MdiActiveDocument_CommandEnded;
        }

        void DocumentManager_DocumentCreated(object sender, Bricscad.ApplicationServices.DocumentCollectionEventArgs e)
        {
            InitiDocument(e.Document);
        }
        

        /// <summary>
        /// Each stub is disposed in its own try block, so a failure in one still lets the others
        /// run. A field is reset to null only when its Dispose call succeeded.
        /// </summary>
        void Teigha.Runtime.IExtensionApplication.Terminate()
        {
            try
            {
                if (inventoryAssembly != null)
                {
                    Type type = inventoryAssembly.GetType("CadPlugin_Compiled.Sewage");
                    MethodInfo mDispose = type.GetMethod("Dispose"
                                                       , BindingFlags.Public | BindingFlags.Static);
                    mDispose.Invoke(null, null);
                    inventoryAssembly = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (dynamicCurvesAssembly != null)
                {
                    Type type = dynamicCurvesAssembly.GetType("CadPlugin_Compiled.DynamicCurves");
                    MethodInfo mDispose = type.GetMethod("Dispose"
                                                       , BindingFlags.Public | BindingFlags.Static);
                    mDispose.Invoke(null, null);
                    dynamicCurvesAssembly = null;
                }
            }
            catch (Exception)
            {
            }
            
            try
            {
                if (dtmFastAssembly != null)
                {
                    Type type = dtmFastAssembly.GetType("CadPlugin_Compiled.DTMFast");
                    MethodInfo mDispose = type.GetMethod("Dispose"
                                                       , BindingFlags.Public | BindingFlags.Static);
                    mDispose.Invoke(null, null);
                    dtmFastAssembly = null;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
