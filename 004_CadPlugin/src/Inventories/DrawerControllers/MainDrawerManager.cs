/*
 * Builds, once per process, a table from object kind number to one main drawer instance. It does
 * this by scanning the assembly for classes named V_101_<number> below the MainDrawers namespace.
 * GetFactory hands out that shared instance, or null for numbers with no class.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s;

namespace CadPlugin.Inventories.DrawerControllers
{
    internal class MainDrawerManager
    {
        #region Private Fields

        private static Dictionary<int, MainDrawer> factories = new();

        #endregion Private Fields

        #region Static Constructors

        static MainDrawerManager()
        {
            // Reflection: find all main drawers (classes named 'V_101_xx' below the drawers namespace)
            Type type = typeof(V_101_01);

            // Cuts the last segment off V_101_01's namespace, so "...MainDrawers.V_101_01s"
            // becomes "...MainDrawers", the root that all kinds live under.
            string drawerNamespace = type.Namespace.Remove(type.Namespace.LastIndexOf('.'));

            int namespaceLength = drawerNamespace.Length;
            List<Type> factoryTypes = DI.LoadableTypes(Assembly.GetExecutingAssembly())
                               .Where(a =>
                               {
                                   var out_ = a.IsClass && a.Namespace != null && a.Namespace.Length > namespaceLength;
                                   if (out_)
                                   {
                                       var namespace_ = a.Namespace.Substring(0, namespaceLength);
                                       // Point drawer classes such as NN or Shared are excluded
                                       // because their names lack "V_101".
                                       if (!namespace_.Equals(drawerNamespace) || !a.Name.Contains("V_101"))
                                           out_ = false;
                                   }

                                   return out_;
                               })
                               .OrderBy(x => int.Parse(x.Name.Substring("V_101_".Length)))
                               .ToList();

            // Instantiate and add them to the factories dictionary
            // Use the number in the class name as the key
            foreach (Type item in factoryTypes)
            {
                // The key is the text after "V_101_", so V_101_08 gives 8. A suffix that is not an
                // integer, or two classes giving the same number, throws inside this static
                // constructor, and type initialization fails.
                var type_ = int.Parse(item.Name.Substring("V_101_".Length));
                // Creating each instance runs MainDrawer's constructor, which collects that kind's
                // point drawers.
                factories.Add(type_, (MainDrawer)Activator.CreateInstance(item));
            }
        }

        #endregion Static Constructors

        #region Public Methods

        public static MainDrawer GetFactory(int objektArt)
        {
            if (factories.ContainsKey(objektArt)) return factories[objektArt];
            else return null;
        }

        #endregion Public Methods
    }
}
