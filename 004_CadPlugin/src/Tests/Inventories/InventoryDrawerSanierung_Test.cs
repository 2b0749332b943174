/*
 * Builds a catalogue of drawing-option combinations for renovation display and lays their text
 * labels out in the active drawing as a table. A local lambda fills 25 option variants for each of
 * the 2D and 3D spaces and each colour mode, and seven are built by hand for Visual 3D. Each
 * variant is a label string paired with a SelectedDrawingOptions made by createOpts. A second
 * lambda writes one row per space and colour mode, shifting every entity in the target record so
 * that columns and rows line up. Masks choose which spaces, colour modes and columns are drawn.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using Inventory.CAD;
using CadPlugin.Common;
using CadPlugin.Inventories.View;
using CadPlugin.Inventories.View.SelectDrawingOptionsTypes;
using System.Collections.Generic;

namespace CadPlugin.Tests.Inventories
{
    /// <summary>
    /// Holds a manual entry point that runs inside the open AutoCAD document, plus the helpers it
    /// uses to build and label option sets.
    /// </summary>
    class InventoryDrawerSanierung_Test
    {
        /// <summary>
        /// Reads the active document, its database and its editor. It then builds the option table
        /// and draws it through transactions on that database.
        /// </summary>
        public static void Test()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            DisplayData displayData = null;

            if (displayData == null)
                throw new System.Exception("Testing InventoryManager failed!");

            var opts2 = new SelectedDrawingOptions()
            {
                DrawType = DrawView.View2d,
                DrawSingleLine = false,
                DrawAdditionalLines = AdditionalPipeLinetype.None,
                ColorOfObjects = ObjectColors.None,
                DrawDamageSource = DrawDamage.All,
                DrawObjectWithHighestDamageClass = false
            };

            var spaceData = new SingleSpaceData[3];
            var mainTypesList = new List<Tuple<string, SelectedDrawingOptions>>[3];


            // These locals are captured by fillMainList and by the Visual 3D block below. Each
            // createOpts call reads whatever values they hold at that moment, so the order of
            // assignments defines every combination.
            var spaceT = "2d"; var single_line = false; var add_lines = "none"; var continuous = false; var main = "default"; var damage = "all"; var high_pipe = false;

            SingleSpaceData c_space;

            // Returns 25 combinations for one space and colour mode. It starts from all defaults
            // and changes a few settings before each Add, so each entry inherits every value not
            // reassigned since the previous one. For example, #7 keeps continuous=true, damage
            // "h_pipe" and high_pipe=true from #6 and only switches to double lines without a
            // centre line.
            Func<string, string, List<Tuple<string, SelectedDrawingOptions>>> fillMainList = (spaceName, mainType) =>
            {
                var combineList = new List<Tuple<string, SelectedDrawingOptions>>();

                // The captured locals must be reset here because a previous call leaves them at
                // the values of entry #24.
                spaceT = spaceName;
                single_line = false;
                add_lines = "none";
                continuous = false;
                main = mainType;
                damage = "all";
                high_pipe = false;
                //  #0
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                single_line = true;
                //  #1
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                // From #2 onward, continuous stays true for every remaining entry, because nothing
                // in this lambda sets it back to false.
                add_lines = "s_width";
                continuous = true;
                //  #2
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_station";
                //  #3
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #4
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_pipe";
                high_pipe = false;
                //  #5
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #6
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));

                //  #7
                single_line = false;
                // Entries #7 to #12 use double lines. Entries #13 to #18 use a filled middle, and
                // #19 to #24 are fully filled. Each group varies the centre line and the damage
                // settings.
                add_lines = "double";
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));

                single_line = true;
                damage = "all";
                //  #8
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_station";
                high_pipe = false;
                //  #9
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #10
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_pipe";
                high_pipe = false;
                //  #11
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #12
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));

                //  #13
                single_line = false;
                // #13 resets damage and high_pipe but not continuous, so the filled-middle
                // variants still use only continuous linetypes.
                add_lines = "d_fill";
                damage = "all";
                high_pipe = false;
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #14
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_station";
                high_pipe = false;
                //  #15
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #16
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                single_line = true;
                damage = "h_pipe";
                high_pipe = false;
                //  #17
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #18
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));

                //  #19
                add_lines = "d_full";
                damage = "all";
                high_pipe = false;
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #20
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_station";
                high_pipe = false;
                //  #21
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #22
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                damage = "h_pipe";
                high_pipe = false;
                //  #23
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
                high_pipe = true;
                //  #24
                combineList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));

                // The list always has 25 entries. drawColumnMask is sized from this count.
                return combineList;
            };

            // c_space is reused as the handle to the entry just stored, so the lists are assigned
            // onto that array element.
            spaceData[0] = c_space = new SingleSpaceData() { Space = "2D" };
            c_space.MainDefault = fillMainList("2d", "default");
            c_space.MainEntwaess = fillMainList("2d", "entwaess");
            c_space.MainOwner = fillMainList("2d", "owner");
            //  spaceData[0] filled

            spaceData[1] = c_space = new SingleSpaceData() { Space = "3D" };
            c_space.MainDefault = fillMainList("3d", "default");
            c_space.MainEntwaess = fillMainList("3d", "entwaess");
            c_space.MainOwner = fillMainList("3d", "owner");
            //  spaceData[1] filled

            spaceData[2] = c_space = new SingleSpaceData() { Space = "Visual 3D" };
            // Visual 3D is filled by hand. All captured locals are reassigned first, because
            // fillMainList left them at the values of entry #24.
            spaceT = "v3d";
            single_line = false; add_lines = "none"; continuous = false; main = "default"; damage = "all"; high_pipe = false;
            // Each Visual 3D list has seven slots. Slots 1 and 2 are null so that the four damage
            // variants at indices 3–6 fall in the same columns as the damage settings of entries
            // #3–#6 in the other spaces.
            var mainList = c_space.MainDefault = new List<Tuple<string, SelectedDrawingOptions>>();
            //  m_default
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            // Null slots draw no label, but the draw loop still shifts for them, so the column
            // stays empty.
            mainList.Add(null);
            mainList.Add(null);
            damage = "h_station";
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            damage = "h_pipe";
            high_pipe = false;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            //  end m_default

            single_line = false; add_lines = "none"; continuous = false; main = "entwaess"; damage = "all"; high_pipe = false;
            // Same pattern as MainDefault, with only the colour mode changed.
            mainList = c_space.MainEntwaess = new List<Tuple<string, SelectedDrawingOptions>>();
            //  main_entwaess
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            mainList.Add(null);
            mainList.Add(null);
            damage = "h_station";
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            damage = "h_pipe";
            high_pipe = false;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            //  end main_entwaess
            single_line = false; add_lines = "none"; continuous = false; main = "owner"; damage = "all"; high_pipe = false;
            // Same seven-slot layout, coloured by owner.
            mainList = c_space.MainOwner = new List<Tuple<string, SelectedDrawingOptions>>();
            //  main_owner
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            mainList.Add(null);
            mainList.Add(null);
            damage = "h_station";
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            damage = "h_pipe";
            high_pipe = false;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            high_pipe = true;
            mainList.Add(createOpts(spaceT, single_line, add_lines, continuous, main, damage, high_pipe));
            //  end main_owner
            //  spaceData[2] filled
            bool[] drawColumnMask = new bool[spaceData[0].MainDefault.Count];

            // An empty array turns every column on. Otherwise each listed index marks one column
            // as shown, for example {0,1,2,6}. An index of 25 or more would throw.
            int[] colMask = new int[] {  };
            if (colMask.Length == 0)
                drawColumnMask = Enumerable.Repeat(true, drawColumnMask.Length).ToArray();
            else
            {
                for (int i = 0; i < colMask.Length; i++)
                {
                    int j = colMask[i];
                    drawColumnMask[j] = true;
                }
            }
            //  drawColumnMask-mask for data columns positions in the table. 
            //  Format: {0,1,2,6} where 'n' simply is column number

            bool[] sp_drawSpaceMask = new bool[] { true, true, true, };
            bool sp_drawMains_Default = true,
                sp_drawMains_Entwaess = true,
                sp_drawMains_Owner = true;
            //  sp_drawSpaceMask-mask for output to true/false for each element of spaceData. 
            //  Format: {0,1,2} where 'n' simply is space number
            //  sp_drawMains_X - draw or not for block with specified main color

            sp_drawMains_Owner = false; 

            // Each row moves the whole table up by 20 units, and each column step moves everything
            // 15 units left.
            Vector3d verticalTranslate = new Vector3d(0.0, 20.0, 0.0);
            Vector3d horizontalTranslate = new Vector3d(-15, 0, 0);
            Matrix3d translate = Matrix3d.Displacement(horizontalTranslate);
            // Collects the sum of the column shifts made in the current row, so the second
            // transaction can undo them exactly.
            Vector3d totalHorizontalMove = new Vector3d(0, 0, 0);

            // sp_drawMains_Owner was set to false above, so each enabled space draws only its
            // default and Entwaess rows.
            for (int i = 0; i < spaceData.Length; i++)
            {
                if (!sp_drawSpaceMask[i]) continue;

                var cSpace = spaceData[i];
                // Draws one row in two committed transactions. The first adds a header and then
                // the labels. After each column it shifts every entity in the record 15 units
                // left. The second shifts everything back by the total amount and up by 20. For 25
                // columns, entry j is created at x=-3 and then moved by -15·(25−j) and +375, which
                // places it at x=-3+15j and y=17. Earlier rows move up by another 20 with each new
                // row.
                Action<SingleSpaceData, List<Tuple<string, SelectedDrawingOptions>>, string> drawData = (space, list, rowHeader) =>
                {
                    using (var transaction = db.TransactionManager.StartTransaction())
                    {
                        var tData = new TransactionData(doc, transaction);
                        // The row header is created before any shift. It starts at (-18, 3.67) and
                        // ends at about (-18, 23.67), to the left of and above column 0.
                        var text = transaction.CreateEntity<MText>(tData.Btr);
                        text.Contents = space.Space + MText.LineBreak.ToUpper() + rowHeader;
                        text.TextHeight = 0.5;
                        text.Location = new Point3d(-3.0, -3.0, 0).Add(horizontalTranslate).Add(verticalTranslate / 3);

                        for (int j = 0; j < list.Count; j++)
                        {
                            var item = list[j];
                            // Null placeholders and masked columns add no text, but the shift
                            // below still runs, which keeps every column at a fixed 15-unit pitch.
                            if (item != null && drawColumnMask[j])
                            {
                                text = transaction.CreateEntity<MText>(tData.Btr);
                                text.Contents = item.Item1;
                                text.TextHeight = 0.5;
                                text.Location = new Point3d(-3.0, -3.0, 0);
                            }

                            // Every entity in the record moves, including earlier rows and
                            // anything already in the drawing. This is what moves the whole table
                            // up row by row.
                            foreach (var id in tData.Btr)
                            {
                                var ent = transaction.GetObject(id, OpenMode.ForWrite) as Entity;
                                if (ent == null) continue;
                                ent.TransformBy(translate);
                            }
                            // Grows by (-15,0,0) for every position in the list, including skipped
                            // ones, so it always equals the count times the column shift.
                            totalHorizontalMove = totalHorizontalMove.Add(horizontalTranslate);
                        }
                        transaction.Commit();
                    }
                    using (var transaction = db.TransactionManager.StartTransaction())
                    {
                        var tData = new TransactionData(doc, transaction);
                        // Negating the accumulated move cancels the column shifts. Adding
                        // verticalTranslate lifts the finished row, and with it everything drawn
                        // earlier, by 20.
                        var topTranslate = Matrix3d.Displacement(totalHorizontalMove.Negate().Add(verticalTranslate));
                        foreach (var id in tData.Btr)
                        {
                            var ent = transaction.GetObject(id, OpenMode.ForWrite) as Entity;
                            if (ent == null) continue;
                            ent.TransformBy(topTranslate);
                        }

                        // Reset so the next row's first transaction starts counting from zero.
                        totalHorizontalMove = new Vector3d(0, 0, 0);

                        transaction.Commit();
                    }
                };
                // The header passed here only labels the row. The colour mode was already fixed in
                // each option set by createOpts.
                if (sp_drawMains_Default) drawData(cSpace, cSpace.MainDefault, "default");
                if (sp_drawMains_Entwaess) drawData(cSpace, cSpace.MainEntwaess, "Entwaess");
                if (sp_drawMains_Owner) drawData(cSpace, cSpace.MainOwner, "Owner");
            }
        }

        /// <summary>
        /// Groups the three option lists of one drawing space with the caption shown in its row
        /// headers.
        /// </summary>
        private class SingleSpaceData
        {
            public string Space;
            public List<Tuple<string, SelectedDrawingOptions>> MainDefault;
            public List<Tuple<string, SelectedDrawingOptions>> MainEntwaess;
            public List<Tuple<string, SelectedDrawingOptions>> MainOwner;
        }



        /// <summary>
        /// Maps the short codes to a SelectedDrawingOptions that always has the three renovation
        /// flags on. Unknown codes leave the defaults set in the initializer. For example, ("3d",
        /// true, "s_width", true, "default", "h_station", false) yields View3d, a single centre
        /// line, SingleLineWidthWidth, continuous linetype only, no object colour and
        /// HighestStationClassOnly.
        /// </summary>
        static Tuple<string, SelectedDrawingOptions> createOpts(string space = "2d", bool center_line_pipe = false, string additional_lines = "none", bool continuous = false, string main_color = "default", string dmg = "all", bool damage_line = false)
        {
            // These defaults are the fallback for any code the switches below do not recognise.
            var opts = new SelectedDrawingOptions()
            {
                DrawType = DrawView.View2d,
                DrawSingleLine = false,
                DrawAdditionalLines = AdditionalPipeLinetype.None,
                ColorOfObjects = ObjectColors.None,
                DrawDamageSource = DrawDamage.All,
                DrawObjectWithHighestDamageClass = false,
                DrawOnlySanierung = true,
                DrawSanierungConcept = true,
                DrawSanierungProcedures = true
            };

            switch (space)
            {
                case "2d": opts.DrawType = DrawView.View2d; break;
                case "3d": opts.DrawType = DrawView.View3d; break;
                case "v3d": opts.DrawType = DrawView.ViewVisual3d; break;
            }
            opts.DrawSingleLine = center_line_pipe;
            // "none" keeps AdditionalPipeLinetype.None from the initializer.
            switch (additional_lines)
            {
                case "none": break;
                case "s_width": opts.DrawAdditionalLines = AdditionalPipeLinetype.SingleLineWidthWidth; break;
                case "double": opts.DrawAdditionalLines = AdditionalPipeLinetype.Double; break;
                case "d_fill": opts.DrawAdditionalLines = AdditionalPipeLinetype.DoubleFilledMiddle; break;
                case "d_full": opts.DrawAdditionalLines = AdditionalPipeLinetype.DoubleFilledAll; break;
            }
            // Only this setting and the DrawType are left out of the label. Rows therefore tell
            // the spaces apart, and labels show no linetype.
            opts.UseOnlyContinuousLinetype = continuous;
            opts.ColorOfObjects = ObjectColors.None;
            // Any main_color other than these two stays ObjectColors.None.
            if (main_color == "entwaess") opts.ColorOfObjects = ObjectColors.Status;
            if (main_color == "owner") opts.ColorOfObjects = ObjectColors.Owner;
            switch (dmg)
            {
                case "all": opts.DrawDamageSource = DrawDamage.All; break;
                case "h_pipe": opts.DrawDamageSource = DrawDamage.HighestPipeClassOnly; break;
                case "h_station": opts.DrawDamageSource = DrawDamage.HighestStationClassOnly; break;
                case "selected": opts.DrawDamageSource = DrawDamage.SelectedClasses; break;
            }
            opts.DrawObjectWithHighestDamageClass = damage_line;

            // The label joins centre line, extra lines, damage source and highest-damage flag with
            // MText line breaks, one setting per line. The colour mode is not in the label, so the
            // default and Entwaess rows show the same texts.
            var br = MText.LineBreak.ToUpper();
            string str = "";
            str += "center_line: " + (opts.DrawSingleLine ? "yes" : "no") + br;
            str += "add_lines: " + opts.DrawAdditionalLines.ToString() + br;
            str += "status: " + opts.DrawDamageSource.ToString() + br;
            str += "pipe_dmg_color: "
                + opts.DrawObjectWithHighestDamageClass.ToString() + br;

            return new Tuple<string, SelectedDrawingOptions>(str, opts);
        }
        
    }
}
