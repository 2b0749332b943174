/*
 * Writes a DrawingSettings object into this section's dictionary as one Xrecord per value under
 * fixed string keys, and rebuilds it from them. The top-level flags and modes, the two colors and
 * the seven network line flags all share the same flat dictionary, so every key name must be
 * distinct. Colors are stored as ARGB integers and turned back into AutoCAD colors on load. Load
 * returns null when the dictionary is missing or when any read that is not guarded throws. Three
 * later flags and the color and network line groups are optional, and when they are absent the
 * defaults of a new DrawingSettings stay in place.
 */
using CadPlugin.Common;
using BrameFen.CADModels.SewageColors;
using BrameFen.CADModels.Layouts;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods
{
    public class DrawingSettingsNOD : SectionNOD
    {
        public override string SectionName => "DrawingSettings";

        public DrawingSettingsNOD(Document doc) : base(doc)
        {
        }

        /// <summary>
        /// Save and Load address each value by key, so their order may differ, but a key renamed in
        /// one method must also be renamed in the other.
        /// </summary>
        public void Save(DrawingSettings settings)
        {
            using (var tw = doc.StartTransaction(true))
            {
                var dic = GetDbDictionary(tw);
                dic.SetXrecordValue(tw.Tr, "DrawSingleLine", settings.DrawSingleLine);
                dic.SetXrecordValue(tw.Tr, "PipeDrawMode", settings.PipeDraw);
                dic.SetXrecordValue(tw.Tr, "LayoutModes", settings.LayoutDraw);
                dic.SetXrecordValue(tw.Tr, "PipeLabel", settings.DrawPipeLabel);
                dic.SetXrecordValue(tw.Tr, "ShaftLabel", settings.DrawShaftLabel);
                dic.SetXrecordValue(tw.Tr, "PipeConnectionLabel", settings.DrawConnectionPipeLabel);
                dic.SetXrecordValue(tw.Tr, "PipeConnectionAPLabel", settings.DrawConnectionAPLabel);
                dic.SetXrecordValue(tw.Tr, "PipeConnectionStationLabel", settings.DrawConnectionStationLabel);
                dic.SetXrecordValue(tw.Tr, "LabelTextScale", settings.LabelScale);
                dic.SetXrecordValue(tw.Tr, "ColorSource", settings.ColorSource);
                dic.SetXrecordValue(tw.Tr, "KSNeuBlocks", settings.DrawKSNeuBlocks);
                dic.SetXrecordValue(tw.Tr, "ConnStartShaftBlocks", settings.DrawConnStartShaftBlocks);
                dic.SetXrecordValue(tw.Tr, "AlignShaftDMPWithRoadAxis", settings.AlignShaftDMPWithRoadAxis);
                // The colors and network line flags are written into the same dictionary, not into
                // sub-dictionaries.
                SaveColors(tw, dic, settings.Colors);
                SaveNetworkLine(tw, dic, settings.NetworkLine);
            }
        }

        public DrawingSettings Load()
        {
            DrawingSettings result = null;
            using (var tw = doc.StartTransaction(true))
            {
                var dic = GetDbDictionary(tw);
                // A missing section dictionary gives null, the same result as a failed read, so
                // callers cannot tell the two cases apart.
                if (dic == null) return null;
                result = new DrawingSettings();
                // One buffer is shared by the three optional flags, and each property is assigned
                // only when its own TryGetXrecordValue call returns true.
                bool boolbuf = false;
                // The keys read with GetXrecordValue are required: an exception from any of them,
                // or from the color and network line helpers, drops the partly filled result and
                // makes Load return null.
                try
                {
                    result.DrawSingleLine = dic.GetXrecordValue<bool>(tw, "DrawSingleLine");
                    result.PipeDraw = dic.GetXrecordValue<PipeDrawMode>(tw, "PipeDrawMode");
                    result.LayoutDraw = dic.GetXrecordValue<LayoutModes>(tw, "LayoutModes");
                    result.Colors = LoadColors(tw, dic);
                    result.DrawPipeLabel = dic.GetXrecordValue<bool>(tw, "PipeLabel");
                    result.DrawShaftLabel = dic.GetXrecordValue<bool>(tw, "ShaftLabel");
                    result.DrawConnectionPipeLabel = dic.GetXrecordValue<bool>(tw, "PipeConnectionLabel");
                    result.DrawConnectionAPLabel = dic.GetXrecordValue<bool>(tw, "PipeConnectionAPLabel");
                    result.DrawConnectionStationLabel = dic.GetXrecordValue<bool>(tw, "PipeConnectionStationLabel");
                    result.LabelScale = dic.GetXrecordValue<SewageUtilities.PipeLabels.LabelTextScale>(tw, "LabelTextScale");
                    result.ColorSource = dic.GetXrecordValue<BrameFen.CADModels.Layouts.SewageColorSource>(tw, "ColorSource");
                    // These three keys are read with Try calls, so a drawing without them still
                    // loads, and the properties keep the values set by new DrawingSettings().
                    if (dic.TryGetXrecordValue(tw, "KSNeuBlocks", ref boolbuf))
                        result.DrawKSNeuBlocks = boolbuf;
                    if (dic.TryGetXrecordValue(tw, "ConnStartShaftBlocks", ref boolbuf))
                        result.DrawConnStartShaftBlocks = boolbuf;
                    if (dic.TryGetXrecordValue(tw, "AlignShaftDMPWithRoadAxis", ref boolbuf))
                        result.AlignShaftDMPWithRoadAxis = boolbuf;
                    // Fills the NetworkLine object that result already holds instead of assigning
                    // a new one.
                    LoadNetworkLine(tw, dic, result.NetworkLine);
                }
                catch (System.Exception)
                {
                    Console.WriteLine("Settings not found in dwg. Using default values");
                    result = null;
                }
            }
            return result;
        }


        #region Private
        /// <summary>
        /// Each of the seven flags goes into its own Xrecord, keyed by its name, in the settings
        /// dictionary.
        /// </summary>
        private void SaveNetworkLine(TransactionWrapper tw, DBDictionary settingsDic, 
            BrameFen.CADModels.NetworkLines.NetworkLineSettings settings)
        {
            settingsDic.SetXrecordValue(tw.Tr, "IsDrawnSMP", settings.IsDrawnSMP);
            settingsDic.SetXrecordValue(tw.Tr, "IsDrawnDMP", settings.IsDrawnDMP);
            settingsDic.SetXrecordValue(tw.Tr, "DrawSMP", settings.DrawSMP);
            settingsDic.SetXrecordValue(tw.Tr, "DrawSMP2", settings.DrawSMP2);
            settingsDic.SetXrecordValue(tw.Tr, "DrawRAP", settings.DrawRAP);
            settingsDic.SetXrecordValue(tw.Tr, "DrawLHP", settings.DrawLHP);
            settingsDic.SetXrecordValue(tw.Tr, "DrawKMP", settings.DrawKMP);
        }

        private void LoadNetworkLine(TransactionWrapper tw, DBDictionary settingsDic,
            BrameFen.CADModels.NetworkLines.NetworkLineSettings settings)
        {
            // "IsDrawnSMP" marks the whole group: without it every network line flag keeps its
            // current value, and with it the other six keys are read unchecked, so an exception
            // from them reaches the catch in Load.
            if (!settingsDic.Contains("IsDrawnSMP")) return;
            settings.IsDrawnSMP = settingsDic.GetXrecordValue<bool>(tw, "IsDrawnSMP");
            settings.IsDrawnDMP = settingsDic.GetXrecordValue<bool>(tw, "IsDrawnDMP");
            settings.DrawSMP = settingsDic.GetXrecordValue<bool>(tw, "DrawSMP");
            settings.DrawSMP2 = settingsDic.GetXrecordValue<bool>(tw, "DrawSMP2");
            settings.DrawKMP = settingsDic.GetXrecordValue<bool>(tw, "DrawKMP");
            settings.DrawLHP = settingsDic.GetXrecordValue<bool>(tw, "DrawLHP");
            settings.DrawRAP = settingsDic.GetXrecordValue<bool>(tw, "DrawRAP");
        }

        /// <summary>
        /// Each color is flattened to a 32-bit ARGB int; opaque red, for example, is stored as
        /// 0xFFFF0000, which is -65536.
        /// </summary>
        private void SaveColors(TransactionWrapper tw, DBDictionary settingsDic, IColors colors)
        {
            settingsDic.SetXrecordValue(tw.Tr, "PipeColor", colors.PipeColor.ColorValue.ToArgb());
            settingsDic.SetXrecordValue(tw.Tr, "ShaftColor", colors.ShaftColor.ColorValue.ToArgb());
        }

        /// <summary>
        /// Starts from DefaultColor and replaces both colors only when "PipeColor" exists;
        /// "ShaftColor" is then read without its own check. A stored -65536 goes through
        /// System.Drawing.Color.FromArgb to opaque red and then to an AutoCAD Color.
        /// </summary>
        private IColors LoadColors(TransactionWrapper tw, DBDictionary settingsDic)
        {
            IColors result = new DefaultColor();
            if (settingsDic.Contains("PipeColor"))
            {
                result.PipeColor = Color.FromColor(
                    System.Drawing.Color.FromArgb(
                        settingsDic.GetXrecordValue<int>(tw, "PipeColor")
                    )
                );

                result.ShaftColor = Color.FromColor(
                    System.Drawing.Color.FromArgb(
                        settingsDic.GetXrecordValue<int>(tw, "ShaftColor")
                    )
                );
            }

            return result;
        }
        #endregion
    }
}
