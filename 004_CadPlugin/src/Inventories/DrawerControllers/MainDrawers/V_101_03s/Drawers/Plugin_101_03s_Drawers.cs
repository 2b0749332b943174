/*
 * Three point drawers turn a V_101_03 sewage object's point into an AutoCAD block reference. Each
 * one fills a dictionary of attribute tags and texts from the object's Abwasser data, then inserts
 * a block that BlockAssociations resolves from V_101_03 and the drawer's own type. DMP scales its
 * block by the shaft cover length and hides the attributes, and SBW returns its block as inserted.
 * SMP collects shaft depth, function, material, owner, status and inspection date, colors the
 * label and scales the block by the shaft diameter.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.DrawerControllers.Helpers;
using CadPlugin.SewageHelpers;
using Isybau2015.ReferenceTables.G;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s.Drawers
{
    /// <summary>
    /// Inserts the block through MainDrawer. It then sizes the block from the shaft cover, so the
    /// symbol follows the recorded cover length.
    /// </summary>
    internal class DMP : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj,
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt point,
            Point3d position,
            BlockAssociations blocks, DrawerManager drawer)
        {
            var sewageObject = obj.Abwasser;

            var att = new Dictionary<string, string>();
            att.Add(Attributes.BEZEICHNUNG, sewageObject.Objektbezeichnung);
            att.Add(Attributes.TYPE, GetType().Name);
            att.Add(Attributes.HOEHE, DoubleHelper.ToStringInvariant(position.Z, 3));
            var blockRef = MainDrawer.CreateBlockReference(data, typeof(V_101_03), GetType(), blocks, sewageObject, point, position, att);

            // This fallback scale holds when there is no shaft, no cover or no cover length. For
            // example, a cover with LaengeDeckel set to 0.8 scales the block by 0.8.
            double standartDim_Value = 0.625;
            var x = ShaftSewageObjectHelper.GetSchacht(sewageObject);
            if (x != null)
            {
                if (x.Abdeckung != null)
                {
                    var abdeck = x.Abdeckung;
                    if (abdeck.LaengeDeckelIsSet)
                        standartDim_Value = abdeck.LaengeDeckel;
                }
            }

            CADBlockHelper.ScaleBlockReference(data.Tr, blockRef, standartDim_Value);
            // The attributes keep their values on the block but are not shown in the drawing.
            CADBlockHelper.MakeAttributesInvisible(blockRef, data.Tr);

            return blockRef;
        }
    }

    internal class SBW : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj,
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt point,
            Point3d position,
            BlockAssociations blocks, DrawerManager drawer)
        {
            var sewageObject = obj.Abwasser;

            var att = new Dictionary<string, string>();
            att.Add(Attributes.BEZEICHNUNG, sewageObject.Objektbezeichnung);
            att.Add(Attributes.TYPE, GetType().Name);
            att.Add(Attributes.HOEHE, DoubleHelper.ToStringInvariant(position.Z, 3));

            var b = blocks.GetBlockPath(typeof(V_101_03), GetType()).Name;

            // Unlike DMP, SBW does no scaling or hiding, so the block keeps its defined size and
            // its attributes.
            return MainDrawer.CreateBlockReference(data, typeof(V_101_03), GetType(), blocks, sewageObject, point, position, att);
        }
    }

    internal class SMP : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj,
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt point,
            Point3d position,
            BlockAssociations blocks, DrawerManager drawer)
        {
            var sewageObject = obj.Abwasser;
            // Stays 0.0 unless a point tagged DMP is found below. It is used only for the
            // DECKELHOEHE attribute.
            double height_deckel = 0.0;
            double height_sohle = position.Z;
            var BlockAttribut = new Dictionary<string, string>();

            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt p =
                sewageObject.GetPunktByAttribut("DMP");

            //Adding Attributs to BlockReferences            
            BlockAttribut.Add(Attributes.BEZEICHNUNG, sewageObject.Objektbezeichnung);
            BlockAttribut.Add(Attributes.TYPE, GetType().Name);
            // The bottom height is written only when the given point has its Hochwert set,
            // although the value written is position.Z.
            if (point.HochwertIsSet)
                BlockAttribut.Add(Attributes.SOHLHOEHE, DoubleHelper.ToStringInvariant(position.Z, 3));
            // The cover height comes from the point carrying the attribute DMP. Without such a
            // point no DECKELHOEHE entry is made.
            if (p != null)
            {
                height_deckel = p.GetPoint3d().Z;

                if (p.HochwertIsSet)
                    BlockAttribut.Add(Attributes.DECKELHOEHE, DoubleHelper.ToStringInvariant(height_deckel, 3));
            }
            double schachttiefe = 0.0;
            // GetSchachtDepth writes the depth into schachttiefe and reports success through its
            // return value. On false no TIEFE entry is added.
            if (ShaftSewageObjectHelper.GetSchachtDepth(sewageObject, ref schachttiefe))
                BlockAttribut.Add(Attributes.TIEFE, DoubleHelper.ToStringInvariant(schachttiefe, 3));

            //Select Schacht
            var schacht = ShaftSewageObjectHelper.GetSchacht(sewageObject);

            //Getting all attributs for Schacht              
            ShaftSewageObjectHelper.SMPData smpData = ShaftSewageObjectHelper.Get_SMP_Data(schacht, null);

            //Get Owner
            string owner = sewageObject?.GetOwner();

            // The function is written as its code, a dash and the G301 text for that code. With
            // function code 7, a TIEFE entry added above is removed again.
            if (schacht != null && schacht.SchachtFunktionIsSet)
            {
                string schachtfunktion = schacht.SchachtFunktion.ToString();
                BlockAttribut.Add(Attributes.FUNKTION, schachtfunktion + "- " + Isybau2015.ReferenceTables.G.G301.Instance.GetValue(schachtfunktion));
                if (schacht.SchachtFunktion == 7 && BlockAttribut.ContainsKey(Attributes.TIEFE)) BlockAttribut.Remove(Attributes.TIEFE);
            }
            BlockAttribut.Add(Attributes.MATERIAL, smpData.Material);

            if (owner != null)
                BlockAttribut.Add(Attributes.BETREIBER, owner);

            // The status is written as its code followed by the G105 text for that code.
            BlockAttribut.Add(Attributes.STATUS, sewageObject.Status + " - " + Isybau2015.ReferenceTables.G.G105.Instance.GetValue(sewageObject.Status.ToString()));

            // The same Laenge is shown as DURCHMESSER and also used as the final scale factor.
            double durchmesser = smpData.Laenge;
            BlockAttribut.Add(Attributes.DURCHMESSER, DoubleHelper.ToStringInvariant(durchmesser, 3));

            if (obj.Inspizierte?.OptischeInspektion != null)
            {
                BlockAttribut.Add(Attributes.DATE_INSP, obj.Inspizierte.OptischeInspektion.InspektionsdatumFormatted);
            }

            // SMP resolves the block name itself because it inserts through CADBlockHelper
            // directly and not through MainDrawer.CreateBlockReference.
            var b = blocks.GetBlockPath(typeof(V_101_03), GetType()).Name;

            //Creating Colors
            var DicColor = new Dictionary<string, Autodesk.AutoCAD.Colors.Color>();
            // Only the BEZEICHNUNG attribute gets a color, taken from the shaft drawer's object
            // color.
            var colorBezeichnung = drawer.Shaft.ColorManager.ObjectColor.GetObjectColor();
            DicColor.Add(Attributes.BEZEICHNUNG, colorBezeichnung);

            //Creating Blockreference for Stand_Drawer
            var blockRef = CADBlockHelper.CreateBlockReference(data.Tr, data.Bt, data.Btr, b, position, BlockAttribut, DicColor);

            //Skalieren
            CADBlockHelper.ScaleBlockReference(data.Tr, blockRef, durchmesser);

            return blockRef;
        }
    }
}
