/*
 * Copies per-attribute display settings for shafts between a modifier and a drawing dictionary
 * section. The class is marked obsolete in favour of settings kept on the computer. Save writes,
 * for each attribute key, a sub-dictionary with five Xrecords: IsVisible, Prefix, Suffix, IsDouble
 * and DecimalPlaces. Load goes the other way, filling the modifier's existing settings objects
 * from those Xrecords.
 */
using System;

using BrameFen.CADModels.AttributeSettings;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods;

[Obsolete("Not saving to drawing anymore - use settings from computer.")]
class ShaftAttributesNod : SectionNOD
{
    public override string SectionName => "MainShaftAttributes";

    public ShaftAttributesNod(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Save(MainShaftAttributeModifier modifier)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);

            // Entries are written for every attribute the modifier knows, keyed by the same
            // dictionary key.
            foreach (var attributeKvp in modifier.AttributeModifier.AttributeSettings)
            {
                var settings = attributeKvp.Value;

                DBDictionary attDict = targetDict.OpenOrCreateSubDictionary(tr, attributeKvp.Key);
                attDict.SetXrecordValue(tr, "IsVisible", settings.IsVisible);
                attDict.SetXrecordValue(tr, "Prefix", settings.Prefix);
                attDict.SetXrecordValue(tr, "Suffix", settings.Suffix);
                attDict.SetXrecordValue(tr, "IsDouble", settings.IsDouble);
                attDict.SetXrecordValue(tr, "DecimalPlaces", settings.DecimalPlaces);
            }
        }

        // Runs after the transaction block has been disposed, so the drawing writes are finished
        // before the modifier's own SaveSettings.
        modifier.SaveSettings();
    }

    public void Load(ShaftAttributeModifier modifier)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);

            // The loop follows the modifier's keys, not the stored ones, so stored attributes that
            // the modifier lacks are ignored.
            foreach (var attributeKvp in modifier.AttributeSettings)
            {
                var settings = attributeKvp.Value;

                // The values are assigned one by one. If a read throws, for example at Prefix,
                // then IsVisible keeps its new value, the later ones keep their old values, and
                // the exception is swallowed.
                try
                {
                    DBDictionary attDict = targetDict.OpenOrCreateSubDictionary(tr, attributeKvp.Key);
                    // A sub-dictionary without "IsVisible" is treated as never saved, and that
                    // attribute's settings stay as they were.
                    if (attDict.Contains("IsVisible") == false) continue;
                    settings.IsVisible = attDict.GetXrecordValue<bool>(tr, "IsVisible", 0);
                    settings.Prefix = attDict.GetXrecordValue<string>(tr, "Prefix", 0);
                    settings.Suffix = attDict.GetXrecordValue<string>(tr, "Suffix", 0);
                    settings.IsDouble = attDict.GetXrecordValue<bool>(tr, "IsDouble", 0);
                    settings.DecimalPlaces = attDict.GetXrecordValue<int>(tr, "DecimalPlaces", 0);
                }
                catch
                {
                }
            }
        }
    }
}
