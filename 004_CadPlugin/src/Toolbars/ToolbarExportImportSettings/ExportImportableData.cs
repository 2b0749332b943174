using System;

namespace CadPlugin.Toolbars.ToolbarExportImportSettings
{
    /// <summary>
    /// Marks a property whose declared type is a base class: the types it may hold, for the XML
    /// export and import of the toolbar entries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExportImportableDataAttribute : Attribute
    {
        public Type[] Types { get; private set; }

        public ExportImportableDataAttribute(params Type[] types)
        {
            Types = types;
        }
    }
}
