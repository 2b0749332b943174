/*
 * Places and maintains one AutoCAD block reference that marks a connection start shaft, choosing
 * the block by the shaft kind code. CreateOrUpdate resolves the block name through the static code
 * table, loads the block definition if the drawing lacks it, and reuses the stored block reference
 * when its name still matches. Otherwise it creates a new reference, then sets scale, layer,
 * position, attribute values and the attribute label. BlockId is the only state between calls, and
 * Delete and GetAllIds both read it.
 */
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using MyUtilities.Geometry;
using CadPlugin.Common;
using _TALNORIOAttributes;
using MyUtilities.Extensions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using System;

namespace BrameFen.CADModels.Labels
{
    public class ConnectionShaftStartLabel
    {
        static ConnectionShaftStartLabel()
        {
            // Keys are the two-letter shaft kind codes read from ShaftKind.Code; a code missing
            // here makes GetBlockName throw, and that shaft is then skipped with a warning.
            blockNames = new Dictionary<string, string>
            {
                { "AP", "Anschlusspunkt_AP"},
                { "ER", "Shaft_Entwaesserungsrinne_ER"},
                { "GA", "Shaft_Gebaeudeanschluss_GA"},
                { "RR", "Shaft_Regenfallrohr_RR"},
                { "SE", "Shaft_Strasseneinlauf_SE"},
                { "NN", "Shaft_Anschlusspunkt_NN"},
                { "AV", "Shaft_Versickerungsanlage_AV"},
                { "RV", "Shaft_Rohrende_Verschlossen_RV"},
                { "EG", "Shaft_Gebaeudeentwaesserungspunkt_EG"},
                { "BA", "Shaft_Bodenablauf_BA" },
                { "ZG", "Shaft_ZuAblauf_Gerinne_ZG" },
                { "DR", "Shaft_Drainage_Anfang_DR" },
                { "GP", "Shaft_GerinnePunkt_Allgemein_GP" },
                { "HR", "Schacht_HA" }
            };
        }
        private static Dictionary<string, string> blockNames;
        /// <summary>
        /// Returns the dictionary instance itself, so any change a caller makes to it also changes
        /// later block name lookups.
        /// </summary>
        public static Dictionary<string, string> BlockNames { get => blockNames; }


        public int Id { get; }
        /// <summary>
        /// Stays null until the first successful CreateOrUpdate, and Delete sets it back to null.
        /// </summary>
        public ObjectId BlockId { get; private set; }

        public ConnectionShaftStartLabel(int shaftId)
        {
            Id = shaftId;
        }
        /// <summary>
        /// Lets a label take over a block reference that already exists, so CreateOrUpdate can
        /// update it instead of creating a second one.
        /// </summary>
        public ConnectionShaftStartLabel(int shaftId, ObjectId blockId)
        {
            this.Id = shaftId;
            this.BlockId = blockId;
        }
        private string GetBlockName(CadPlugin.RenlaTro.SewageElements.ConnectionStartShaft shaft)
        {
            var r = "";
            // For example, code "SE" resolves to "Shaft_Strasseneinlauf_SE"; any code outside the
            // table throws instead of returning an empty name.
            if (blockNames.ContainsKey(shaft.ShaftKind.Code))
            {
                r = blockNames[shaft.ShaftKind.Code];
            }
            else
            {
                throw new NotSupportedException($"Not supported StartShaftType (doesn't have block name): '{shaft.ShaftKind.Code}'");
            }
            return r;
        }

        public void CreateOrUpdate(TransactionWrapper tw, string layerName, CadPlugin.RenlaTro.SewageElements.ConnectionStartShaft shaft, CadPlugin.RenlaTro.Networks.ISewageNetwork network,
            AttributeSettings.ConnectionShaftAttributeModifier attributesModifier,
            Color nameColor = null,
            bool is2d = false)
        {
            string blockName = "";
            // An unknown code or a failed block load ends in the same catch, which logs a warning
            // and returns without drawing. When GetBlockName was the call that threw, blockName is
            // still "" in the message.
            try
            {
                blockName = GetBlockName(shaft);
                if (!tw.DoesBlockNameExist(blockName))
                {
                    tw.Doc.LoadBlockFromBlocksFolder(blockName);
                }
            }
            catch (Exception)
            {
                var ex = $"Block '{blockName}' for StartConnShaft '{shaft.Name}' with type '{shaft.ShaftKind.Description}' not found!";
                MyLog.MyTraceSource.Warning(ex);
                return;
            }

            Func<double, string> to2Dec = (d) => d.ToStringInvariant(2);

            var attributes = new Dictionary<string, string>();
            // The modifier is chosen per shaft kind code, and AdjustAttributeVisibility at the end
            // depends on that same modifier.
            var attributeModifier = attributesModifier.GetForCode(shaft.ShaftKind.Code);
            attributeModifier.AddAttribute(attributes, "BEZEICHNUNG", shaft.Name);
            attributeModifier.AddAttribute(attributes, "SMP", shaft.CenterSMP.Z);
            // GOK and DMP both take the Z value of CenterDMP.
            attributeModifier.AddAttribute(attributes, "GOK", shaft.CenterDMP.Z);
            attributeModifier.AddAttribute(attributes, "DMP", shaft.CenterDMP.Z);
            attributeModifier.AddAttribute(attributes, "ART", shaft.ShaftKind.Code);

            var smp = shaft.CenterSMP;

            BlockReference br = null;
            // Reuses the stored reference only if it can be opened and still uses the resolved
            // block name. For example, if the shaft kind changes from "RR" to "SE", the old
            // "Shaft_Regenfallrohr_RR" reference is deleted together with its label, and a new one
            // is created below.
            if (!BlockId.IsNull)
            {
                try
                {
                    br = tw.GetObjectWrite<BlockReference>(BlockId);
                    if (br.Name != blockName)
                    {
                        this.Delete(tw);
                        br = null;
                    }
                }
                catch
                {
                    // Any failure while opening the stored id, such as an erased object, leads to
                    // a new block reference instead of an error.
                    br = null;
                }
            }
            if (br == null)
            {
                // The reference is created at the 2D SMP point, and its Position is then set to
                // the full 3D SMP point below.
                br = tw.CreateBlockReference(blockName, CADGraphicsConverter.ToCADPoint(smp.GetAs2d()));
            }

            var colors = new Dictionary<string, Color>();
            if (nameColor != null) colors.Add("BEZEICHNUNG", nameColor);
            // Only the BEZEICHNUNG attribute gets a color override, and only when nameColor is
            // given; otherwise the colors dictionary stays empty.
            tw.UpdateBlockReference(br, null, colors);

            tw.Tr.ScaleBlockReferenceTo(br, shaft.Diameter, false);
            // BlockId has to be set before CreateLabel runs, because the label is built from
            // this.BlockId.
            this.BlockId = br.Id;

            br.Layer = layerName;
            br.Position = CADGraphicsConverter.ToCADPoint(smp);
            // In 2D mode the Z value of the SMP point is dropped and the block sits at Z 0.
            if (is2d) br.Position = br.Position.GetOnZ(0);

            attributeModifier.AdjustAttributeVisibility(br, tw);
            br.SetAttributesValues(tw, attributes);

            //Create Label                    
            BlockAttributesFacade.CreateLabel(tw.Doc, tw.Db, new ObjectId[] { this.BlockId }, (_123AttributesProperties)7);
        }

        /// <summary>
        /// Yields either no id or exactly one id, the current block reference.
        /// </summary>
        public IEnumerable<ObjectId> GetAllIds()
        {
            if (this.BlockId.IsNull) yield break;
            yield return this.BlockId;
        }

        public void Delete(TransactionWrapper tw)
        {
            if (!this.BlockId.IsNull)
            {
                // The attribute label is removed before the block reference is erased. BlockId is
                // reset to null whether or not anything was drawn.
                BlockAttributesFacade.DeleteLabel(tw.Doc, tw.Db, new ObjectId[] { this.BlockId });
                tw.GetObjectWrite<Entity>(this.BlockId, true).Erase();
            }
            this.BlockId = ObjectId.Null;
        }
    }
}
