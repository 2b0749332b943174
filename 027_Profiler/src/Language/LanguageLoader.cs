/*
 * Overwrites the default wording in the static string fields of the Profiler.Language classes with
 * text from an XML file. For each public static string field of each type in that namespace it
 * selects /ProfilerLanguage/<type name>/<field name>, takes the first child element named after
 * the chosen language and stores its inner text in the field; a missing node or child keeps the
 * current value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using Profiler.Enums;

namespace Profiler.Language
{
    public class LanguageLoader
    {
        public static void LoadLanguageFile(string fileName, Languages language)
        {
            // Every value other than English maps to the ger child element.
            string lang = ((int)language == (int)Languages.English) ? "eng" : "ger";

            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);

            Type[] ttypes = Assembly.GetExecutingAssembly().GetTypes();
            List<Type> types = new List<Type>();
            foreach (var x in ttypes)
                if (x.Namespace == "Profiler.Language")
                    types.Add(x);

            foreach (var x in types)
            {
                string typeName = x.Name;
                doc.GetElementById(typeName);

                var valueFields = x.GetFields();
                foreach (var f in valueFields)
                {
                    // Instance fields and non-string fields are skipped.
                    if (f.IsStatic && f.IsPublic && f.FieldType == typeof(string))
                    {
                        var node = doc.SelectSingleNode("/ProfilerLanguage/" + typeName + "/" + f.Name);
                        if (node != null)
                        {
                            XmlNode languageContainer = null;
                            foreach (XmlNode innerNode in node.ChildNodes)
                            {
                                if (innerNode.Name == lang)
                                {
                                    languageContainer = innerNode;
                                    break;
                                }
                            }
                            if (languageContainer != null)
                            {
                                var s = languageContainer.InnerText;
                                // The null target works because the field is static.
                                x.GetField(f.Name).SetValue(null, s);
                            }
                        }
                    }
                }

            }



        }
    }
}
