/*
 * Records user actions as an XML step list and replays such a list to rebuild a construction.
 * StartCapturingSteps opens a writer and the PROFILER and STEPS wrappers, AddAction appends one
 * element per action, and StopCapturingSteps closes both wrappers and the file. The three share
 * the writer field and the capturing flag, so capture has to start before any step is added.
 * LoadProject reads the same layout back, routing each step by element name and child name to base
 * add, edit or delete helpers or to Action.CreateAction(...).Execute(). Loading sits between
 * Action.StartConstructionLoading and EndConstructionLoading, the latter in a finally block.
 */
using System;
using System.Collections.Generic;
using Profiler.Condition;
using Profiler.Enums;
using Profiler.Settings;
using Profiler.Actions;
using Profiler.Select;
using Profiler.IntersectionPoint;
using System.Diagnostics;
using System.Xml;
using Action = Profiler.Actions.Action;

namespace Profiler.Construction
{
    /// <summary>
    /// Single construction object whose station is whatever is selected at the moment; its
    /// condition and intersection hooks are overridden to do nothing or to report true.
    /// </summary>
    public class Project : Construction
    {        
        /// <summary>
        /// Open only between StartCapturingSteps and StopCapturingSteps; AddAction writes every
        /// recorded step through it.
        /// </summary>
        private XmlTextWriter writer;
        /// <summary>
        /// Lazily created single instance handed out by Instance.
        /// </summary>
        private static Project _this;
        /// <summary>
        /// Set by StartCapturingSteps and cleared by the first StopCapturingSteps, so a later stop
        /// call returns without writing end elements a second time.
        /// </summary>
        private bool capturing;


        /// <summary>
        /// Passes null as the base constructor argument; other code normally reaches the object
        /// through Instance.
        /// </summary>
        internal Project()
            : base(null)
        {
            
        }

        /// <summary>
        /// Creates the Project on first read and returns that same object on every later read.
        /// </summary>
        internal static Project Instance
        {
            get
            {
                if (_this == null)
                {
                    _this = new Project();
                }
                return _this;
            }
        }

        /// <summary>
        /// Evaluated on each read, so it follows Selection.SelectedStation as the selection changes
        /// during recording or replay.
        /// </summary>
        public override Station MyStation
        {
            get { return Selection.SelectedStation; }
        }
        
        
        /// <summary>
        /// Returns true no matter what state the project is in.
        /// </summary>
        protected override bool CheckConditionsAndIntersection()
        {
            return true;
        }

        /// <summary>
        /// Does nothing for the project, and neither does the addCondition override below.
        /// </summary>
        protected override void addAllIntersectionPoints()
        {
        }

        protected override void addCondition(string name, DisplaySide side)
        {
        }
        
        /// <summary>
        /// Replays a step file in the layout that AddAction writes. The root must be PROFILER with
        /// a version attribute and a STEPS child. Each STEPS child is handled by its own name and,
        /// for most kinds, by the name of its first child. Names that no switch case matches are
        /// passed over.
        /// </summary>
        internal void LoadProject(string fileName)
        {
            // Paired with EndConstructionLoading in the finally block, so loading mode ends even
            // when a step throws.
            Action.StartConstructionLoading();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                // If the document has no PROFILER root element, root is null and the next line
                // throws, so control goes straight to the catch block.
                XmlNode root = doc["PROFILER"];

                // The version text is split on dots, e.g. "2.0.0" gives three parts. Each part
                // that is present must parse as an integer, or a FormatException stops the load
                // before any step runs.
                string[] version = root.Attributes["version"].Value.Split('.');
                int major = int.Parse(version[0]);
                if (version.Length > 1)
                    int.Parse(version[1]);
                if (version.Length > 2)
                    int.Parse(version[2]);

                XmlElement steps = root["STEPS"];
                // construction_name and side carry over from one step to the next.
                // ALL_INTERSECTION_POINTS reuses both, and ALL_POLYLINES reuses the name, as left
                // by the last DELETE or APPLY step that set them, or "" and MIDDLE if none did.
                string construction_name = "";
                DisplaySide side = DisplaySide.MIDDLE;

                // The loop variable's type forces a cast to XmlElement, so a comment node placed
                // directly under STEPS throws InvalidCastException.
                foreach (XmlElement step in steps.ChildNodes)
                {
                    switch (step.Name)
                    {
                        // ADD passes its single child element to the base loader for that kind.
                        // The child's name picks the loader, and the step element itself carries
                        // no data.
                        case "ADD":
                            switch (step.ChildNodes[0].Name)
                            {
                                case "POINT":
                                    addPoint(step.ChildNodes[0]);
                                    break;
                                case "LINE":
                                    addLine(step.ChildNodes[0]);
                                    break;
                                case "ARC":
                                    addArc(step.ChildNodes[0]);
                                    break;
                                case "POLYLINE":
                                    addPolyline(step.ChildNodes[0]);
                                    break;
                                case "CONDITION":
                                    addCondition(step.ChildNodes[0]);
                                    break;
                                case "INTERSECTION":
                                    addIntersectionPoint(step.ChildNodes[0]);
                                    break;
                            }
                            break;
                        // EDIT recognises point, arc, polyline, condition and intersection
                        // children; any other child name falls through and the step has no effect.
                        case "EDIT":
                            switch (step.ChildNodes[0].Name)
                            {
                                case "POINT":
                                    editPoint(step.ChildNodes[0]);
                                    break;
                                case "ARC":
                                    editArc(step.ChildNodes[0]);
                                    break;
                                case "POLYLINE":
                                    editPolyline(step.ChildNodes[0]);
                                    break;
                                case "CONDITION":
                                    editCondition(step.ChildNodes[0]);
                                    break;
                                case "INTERSECTION":
                                    editIntersectionPoint(step.ChildNodes[0]);
                                    break;
                            }
                            break;
                        case "DELETE":
                            // Every DELETE child needs a name attribute. side is reset to MIDDLE
                            // and then overwritten only for kinds whose element carries a side.
                            construction_name = step.ChildNodes[0].Attributes["name"].Value;
                            side = DisplaySide.MIDDLE;
                            switch (step.ChildNodes[0].Name)
                            {                                
                                case "POINT":
                                case "LINE":
                                case "ARC":
                                    side = SideFromString(step.ChildNodes[0].Attributes["side"].Value);
                                    deleteConstructionObject(construction_name, side, step.ChildNodes[0].Name);
                                    break;
                                // AddAction writes polyline deletes without a side attribute, so
                                // the MIDDLE value set above is passed through.
                                case "POLYLINE":
                                    deleteConstructionObject(construction_name, side, "POLYLINE");
                                    break;
                                case "CONDITION":
                                    side = SideFromString(step.ChildNodes[0].Attributes["side"].Value);
                                    deleteCondition(construction_name, side);
                                    break;
                                case "INTERSECTION":
                                    side = SideFromString(step.ChildNodes[0].Attributes["side"].Value);
                                    deleteIntersectionPoint(construction_name, side);
                                    break;
                            }
                            break;
                        case "APPLY":
                            switch (step.ChildNodes[0].Name)
                            {
                                case "INTERSECTION":
                                    construction_name = step.ChildNodes[0].Attributes["name"].Value;
                                    side = SideFromString(step.ChildNodes[0].Attributes["side"].Value);
                                    // The ID carries 0 for axis and station, and the name and side
                                    // read from the file.
                                    Action.CreateAction(ActionType.APPLY, ActionCategory.INTERSECTION_POINT, new ID(0, 0, construction_name, side)).Execute();
                                    break;
                                // Reuses construction_name and side from an earlier step. For
                                // example, after an APPLY INTERSECTION step for object X, this ID
                                // holds X and that step's side.
                                case "ALL_INTERSECTION_POINTS":
                                    Action.CreateAction(ActionType.APPLY, ActionCategory.ALL_INTERSECTION_POINTS, new ID(0, 0, construction_name, side)).Execute();
                                    break;
                                case "POLYLINE":
                                    construction_name = step.ChildNodes[0].Attributes["name"].Value;
                                    Action.CreateAction(ActionType.APPLY, ActionCategory.POLYLINE, new ID(0, 0, construction_name, DisplaySide.MIDDLE)).Execute();
                                    break;
                                case "ALL_POLYLINES":
                                    Action.CreateAction(ActionType.APPLY, ActionCategory.ALL_POLYLINES, new ID(0, 0, construction_name, DisplaySide.MIDDLE)).Execute();
                                    break;
                            }
                            break;
                        // The path attribute sits on the LOAD066 element itself rather than on a
                        // child, which matches how AddAction writes it.
                        case "LOAD066":
                            string path = step.Attributes["path"].Value;
                            Action.CreateAction(ActionType.LOAD, ActionCategory.FILE_066, new OtherActionData<string>(path)).Execute();
                            break;
                        case "SELECT":                            
                            switch (step.ChildNodes[0].Name)
                            {
                                // axis and station must be integer text; AddAction writes them
                                // from ID.AxisID and ID.StationId.
                                case "SINGLE":                                                                        
                                    int axis = int.Parse(step.ChildNodes[0].Attributes["axis"].Value);
                                    int station = int.Parse(step.ChildNodes[0].Attributes["station"].Value);
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.SINGLE, new ID(axis, station, "", DisplaySide.MIDDLE)).Execute();
                                    break;
                                case "MASTER":                                   
                                    // MASTER passes null as its action data.
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.MASTER, null).Execute();
                                    break;
                                case "MULTIPLE":                                    
                                    // The MULTIPLE element's stations, condition filters and
                                    // intersection filters are rebuilt by createSingleSelection.
                                    SingleSelection selection = createSingleSelection(step.ChildNodes[0]);
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.MULTIPLE, new OtherActionData<SingleSelection>(selection)).Execute();
                                    break;
                                case "GL":
                                    // GL, HL and COTR each read an integer level attribute, which
                                    // AddAction wrote from id.AxisID, and pass it on as
                                    // OtherActionData<int>.
                                    int index = int.Parse(step.ChildNodes[0].Attributes["level"].Value);
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.GROUNDLEVEL,  new OtherActionData<int>(index)).Execute();                                    
                                    break;
                                case "HL":
                                    index = int.Parse(step.ChildNodes[0].Attributes["level"].Value);
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.HUMUSLINE, new OtherActionData<int>(index)).Execute();
                                    break;
                                case "COTR":
                                    index = int.Parse(step.ChildNodes[0].Attributes["level"].Value);
                                    Action.CreateAction(ActionType.SELECT, ActionCategory.CROWN_OF_THE_ROAD, new OtherActionData<int>(index)).Execute();
                                    break;

                            }
                            break;
                        case "CREATE":
                            // Only an HL child is acted on. Its offset text is what AddAction
                            // wrote from id.ObjectName, converted back to a double by
                            // AppSettings.GetDoubleFromString.
                            if (step.ChildNodes[0].Name == "HL")
                            {
                                double offset = AppSettings.GetDoubleFromString(step.ChildNodes[0].Attributes["offset"].Value);
                                Action.CreateAction(ActionType.CREATE, ActionCategory.HUMUSLINE, new OtherActionData<double>(offset)).Execute();
                            }
                            break;
                        case "CLEAR":
                            // CLEAR has no child elements and passes null as its action data.
                            Action.CreateAction(ActionType.CLEAR, ActionCategory.CLEAR_STATION, null).Execute();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs after normal completion and after a caught exception alike, so the load
                // always leaves construction-loading mode.
                Action.EndConstructionLoading();
            }
            
            
        }
        /// <summary>
        /// Rebuilds a selection from a MULTIPLE element in the layout AddAction writes: a STATIONS
        /// child first, then optional CONDITIONS and INTERSECTIONS groups. The first child is taken
        /// as the stations element by position, not by name.
        /// </summary>
        private SingleSelection createSingleSelection(XmlNode node)
        {
            XmlNode child = node.ChildNodes[0];
            string name = node.Attributes["name"].Value;
            bool is_alternative = false;
            bool alternative_value = false;

            // The presence of an alternative attribute switches the result type. Its value counts
            // as true only when the text starts with a lowercase 't', so "true" gives true while
            // "True" and "false" give false.
            if (node.Attributes.GetNamedItem("alternative") != null)
            {
                is_alternative = true;
                alternative_value = node.Attributes.GetNamedItem("alternative").Value[0] == 't';
            }

            // all uses the same first-letter test. "true" leaves stations null, and AddAction
            // writes a null list back as all="true".
            bool all = child.Attributes["all"].Value[0] == 't';

            List<ID> stations = null;
            if (!all)
            {
                stations = new List<ID>();
                // InnerText is a comma-separated list of axis|station pairs. For example,
                // "1|4,2|7" gives IDs (1,4) and (2,7), each with an empty name and MIDDLE side.
                // Empty text with all="false" splits into one empty string, and int.Parse then
                // throws.
                string[] list = child.InnerText.Split(',');
                foreach (string s in list)
                {
                    string[] splitted = s.Split('|');                    
                    ID st = new ID(int.Parse(splitted[0]), int.Parse(splitted[1]), "", DisplaySide.MIDDLE);
                    stations.Add(st);
                }
            }            

            List<StringBoolPair> conditions = new List<StringBoolPair>();
            List<StringBoolPair> intersections = new List<StringBoolPair>();

            // Starts at 1 to skip the STATIONS child. Groups named other than CONDITIONS or
            // INTERSECTIONS are ignored.
            for (int i = 1; i < node.ChildNodes.Count; i++)
            {
                XmlNode group = node.ChildNodes[i];
                if(group.Name == "CONDITIONS")
                {
                    foreach(XmlNode con in group.ChildNodes)
                    {
                        string c_name = con.Attributes["name"].Value;
                        // The side is LEFT only when the text starts with 'L'. AddAction writes
                        // the enum name, so "LEFT" maps back to LEFT, while both "RIGHT" and
                        // "MIDDLE" become RIGHT.
                        DisplaySide c_side = con.Attributes["side"].Value[0] == 'L' ? DisplaySide.LEFT : DisplaySide.RIGHT;
                        // The value is lowercased before the test. This matters because AddAction
                        // writes bool.ToString() output, which is "True" or "False".
                        bool c_value = char.ToLowerInvariant(con.Attributes["value"].Value[0]) == 't';
                        StringBoolPair pair = new StringBoolPair(c_name, c_value, c_side);
                        conditions.Add(pair);
                    }
                }
                else if(group.Name == "INTERSECTIONS")
                {
                    foreach (XmlNode inter in group.ChildNodes)
                    {
                        string i_name = inter.Attributes["name"].Value;
                        DisplaySide i_side = inter.Attributes["side"].Value[0] == 'L' ? DisplaySide.LEFT : DisplaySide.RIGHT;
                        bool i_value = char.ToLowerInvariant(inter.Attributes["exists"].Value[0]) == 't';
                        StringBoolPair pair = new StringBoolPair(i_name, i_value, i_side);
                        intersections.Add(pair);
                    }
                }
            }
            // An alternative selection keeps only the first intersection pair and drops stations
            // and conditions. It needs at least one INTERSECTION entry, or intersections[0]
            // throws.
            if(is_alternative)
            {
                return new SingleSelectionAlternativePoints(name, intersections[0], alternative_value);
            }
            return new SingleSelection(name, stations, conditions, intersections);
        }
        /// <summary>
        /// Maps the element name to a category. Any name other than POINT, LINE or ARC keeps the
        /// POLYLINE default, which is how LoadProject's POLYLINE delete reaches this method.
        /// </summary>
        private void deleteConstructionObject(string name, DisplaySide side, string type)
        {
            ActionCategory category = ActionCategory.POLYLINE;
            switch (type)
            {
                case "POINT":
                    category = ActionCategory.POINT;
                    break;
                case "LINE":
                    category = ActionCategory.LINE;
                    break;
                case "ARC":
                    category = ActionCategory.ARC;
                    break;
            }
            Action.CreateAction(ActionType.DELETE, category, new ID(0, 0, name, side)).Execute();
        }        
        /// <summary>
        /// Same ID shape as the other deletes: axis and station 0, with the object picked out by
        /// name and side.
        /// </summary>
        private void deleteCondition(string name, DisplaySide side)
        {
            Action.CreateAction(ActionType.DELETE, ActionCategory.CONDITION, new ID(0, 0, name, side)).Execute();
        }
        private void deleteIntersectionPoint(string name, DisplaySide side)
        {
            Action.CreateAction(ActionType.DELETE, ActionCategory.INTERSECTION_POINT, new ID(0, 0, name, side)).Execute();
        }
        /// <summary>
        /// Builds the same action that LoadProject's APPLY INTERSECTION case builds inline with
        /// Action.CreateAction.
        /// </summary>
        private void applyIntersection(string name, DisplaySide side)
        {
            Action.CreateAction(ActionType.APPLY, ActionCategory.INTERSECTION_POINT, new ID(0, 0, name, side)).Execute();
        }

        /// <summary>
        /// Creates or overwrites fileName as UTF-8 and opens PROFILER and STEPS. These elements
        /// stay open so AddAction can write into them until StopCapturingSteps closes them.
        /// </summary>
        internal void StartCapturingSteps(string fileName)
        {            
            writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
            // Together with IndentChar and Formatting, indents each nesting level by one tab.
            writer.Indentation = 1;
            writer.IndentChar = '\t';
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("PROFILER");
            string version = "2.0.0";
            writer.WriteAttributeString("version", version);
            writer.WriteStartElement("STEPS");
            capturing = true;
        }

        internal void StopCapturingSteps()
        {
            // Clearing the flag first means a repeated call, or a call when no capture was
            // started, returns without touching writer.
            if (capturing)
                capturing = false;
            else
                return;
            if (Debugger.IsAttached)
                Trace.WriteLine("project file closed");
            // Closes STEPS and then PROFILER, the reverse of the order in which
            // StartCapturingSteps opened them, before flushing and closing the file.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Appends one step element for action and the object in id, in the layout LoadProject
        /// parses. It returns at once unless Program.TEST_PROJECT is set, and otherwise writes
        /// through writer, which StartCapturingSteps must have opened. For ADD, EDIT and DUPLICATE
        /// the object's current state is read from the selected station or from the condition or
        /// intersection registry and written out in full.
        /// </summary>
        internal void AddAction(Action action, ID id)
        {
            if (!Program.TEST_PROJECT)
                return;
            if(Debugger.IsAttached && id != null)
            {
                Trace.WriteLine("Add prj object " + id.AxisID.ToString() + " station= " + id.StationId.ToString() + "  name= " + id.ObjectName + "   side = " + id.ObjectSide.ToString());
            }
            // Read once, so every branch takes objects from the station that is selected when the
            // action is recorded.
            Station selected = Selection.SelectedStation;
            
            switch (action.Type)
            {                
                case ActionType.ADD:
                case ActionType.EDIT:
                case ActionType.DUPLICATE:   
                    // DUPLICATE is stored as ADD, so a duplicate is rebuilt on replay by adding
                    // the copied object's recorded state.
                    if(action.Type != ActionType.EDIT)
                        writer.WriteStartElement("ADD");
                    else
                        writer.WriteStartElement("EDIT");
                    switch (action.Category)
                    {
                        case ActionCategory.POINT:
                        // A middle point is written like a point, so it replays through the POINT
                        // path.
                        case ActionCategory.MIDDLE_POINT:
                            // The object is looked up by name and side and handed to the base
                            // writer for its kind.
                            writePoint(selected.GetPointForEdit(id.ObjectName, id.ObjectSide), writer);
                            break;
                        case ActionCategory.LINE:
                            writeLine(selected.GetLineForEdit(id.ObjectName, id.ObjectSide), writer);
                            break;
                        case ActionCategory.ARC:
                            writeArc(selected.GetArcForEdit(id.ObjectName, id.ObjectSide), writer);
                            break;
                        case ActionCategory.POLYLINE:
                            // Polylines are looked up by name only, which matches the POLYLINE
                            // elements elsewhere in the file that carry no side.
                            writePolyline(selected.GetPolylineForEdit(id.ObjectName), writer);
                            break;
                        case ActionCategory.CONDITION:
                            writeCondition(Conditions.Instance.GetCondition(id.ObjectName, id.ObjectSide), writer);
                            break;
                        case ActionCategory.INTERSECTION_POINT:
                            writeIntersectionPoint(IntersectionPoints.Instance.GetIntersectionPoint(id.ObjectName, id.ObjectSide), writer);
                            break;
                    }
                    // Closes ADD or EDIT; a category with no case here leaves that element empty.
                    writer.WriteEndElement();
                    break;
                case ActionType.DELETE:                
                    // For the listed categories, DELETE wraps one element with a name and, except
                    // for polylines, a side. The first end call below closes that inner element
                    // and the second closes DELETE.
                    writer.WriteStartElement("DELETE");
                    switch (action.Category)
                    {                        
                        case ActionCategory.POINT:
                            writer.WriteStartElement("POINT");
                            writer.WriteAttributeString("name", id.ObjectName);
                            // SideToString here and SideFromString in LoadProject convert the side
                            // in opposite directions, so the two have to stay inverse for replay
                            // to find the same object.
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            break;
                        case ActionCategory.LINE:
                            writer.WriteStartElement("LINE");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            break;
                        case ActionCategory.ARC:
                            writer.WriteStartElement("ARC");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            break;
                        case ActionCategory.POLYLINE:
                            writer.WriteStartElement("POLYLINE");
                            writer.WriteAttributeString("name", id.ObjectName);
                            break;
                        case ActionCategory.CONDITION:
                            writer.WriteStartElement("CONDITION");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            break;
                        case ActionCategory.INTERSECTION_POINT:
                            writer.WriteStartElement("INTERSECTION");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            break;
                    }                    
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    break;
                case ActionType.APPLY:
                    // Unlike DELETE, each APPLY case closes its own inner element, leaving a
                    // single end call for APPLY.
                    writer.WriteStartElement("APPLY");                    
                    switch(action.Category)
                    {
                        case ActionCategory.INTERSECTION_POINT:                            
                            writer.WriteStartElement("INTERSECTION");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteAttributeString("side", SideToString(id.ObjectSide));
                            writer.WriteEndElement();
                            break;
                        // The ALL_ forms write no name or side; on replay they take those values
                        // from an earlier step.
                        case ActionCategory.ALL_INTERSECTION_POINTS:
                            writer.WriteStartElement("ALL_INTERSECTION_POINTS");
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.POLYLINE:
                            writer.WriteStartElement("POLYLINE");
                            writer.WriteAttributeString("name", id.ObjectName);
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.ALL_POLYLINES:
                            writer.WriteStartElement("ALL_POLYLINES");
                            writer.WriteEndElement();
                            break;
                    }
                    writer.WriteEndElement();
                    break;
                case ActionType.LOAD:
                    // The path travels in id.ObjectName; other LOAD categories write nothing at
                    // all.
                    if(action.Category == ActionCategory.FILE_066)
                    {
                        writer.WriteStartElement("LOAD066");
                        writer.WriteAttributeString("path", id.ObjectName);
                        writer.WriteEndElement();                       
                    }
                    break;
                case ActionType.SELECT:
                    writer.WriteStartElement("SELECT");
                    switch (action.Category)
                    {
                        case ActionCategory.SINGLE:
                            writer.WriteStartElement("SINGLE");
                            writer.WriteAttributeString("axis", id.AxisID.ToString());
                            writer.WriteAttributeString("station", id.StationId.ToString());
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.MASTER:
                            writer.WriteStartElement("MASTER");
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.MULTIPLE:
                            writer.WriteStartElement("MULTIPLE");
                            // The selection details come from Selection.LastSelection at record
                            // time, not from id.
                            SingleSelection ss = Selection.LastSelection;
                            writer.WriteAttributeString("name", ss.Name);
                            if (ss is SingleSelectionAlternativePoints)
                                writer.WriteAttributeString("alternative", (ss as SingleSelectionAlternativePoints).IsAlternative ? "true" : "false");
                            writer.WriteStartElement("STATIONS");
                            // A null station list is the all-stations form. Otherwise entries are
                            // joined as axis|station with commas, e.g. IDs (1,4) and (2,7) become
                            // "1|4,2|7".
                            if (ss.Stations == null)
                            {
                                writer.WriteAttributeString("all", "true");
                            }
                            else
                            {
                                writer.WriteAttributeString("all", "false");
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                foreach (ID id1 in ss.Stations)
                                {
                                    if (sb.Length != 0)
                                        sb.Append(',');
                                    sb.Append(id1.AxisID.ToString() + '|' + id1.StationId.ToString());
                                }
                                // The joined list becomes the text content of STATIONS, which
                                // createSingleSelection reads back through InnerText.
                                writer.WriteValue(sb.ToString());
                            }                                                             
                            writer.WriteEndElement();
                            // Empty groups are left out entirely, and createSingleSelection then
                            // builds empty lists for them.
                            if(ss.Conditions.Count > 0)
                            {
                                writer.WriteStartElement("CONDITIONS");
                                foreach(StringBoolPair pair in ss.Conditions)
                                {
                                    writer.WriteStartElement("CONDITION");
                                    writer.WriteAttributeString("name", pair.TextValue);
                                    // Tag has to hold a boxed DisplaySide: if it is null or of
                                    // another type, the as-cast yields null and .Value throws.
                                    writer.WriteAttributeString("side", (pair.Tag as DisplaySide?).Value.ToString());
                                    writer.WriteAttributeString("value", pair.BoolValue.ToString());
                                    writer.WriteEndElement();
                                }                                
                                writer.WriteEndElement();
                            }
                            if (ss.IntersectionPoints.Count > 0)
                            {
                                writer.WriteStartElement("INTERSECTIONS");
                                foreach (StringBoolPair pair in ss.IntersectionPoints)
                                {
                                    writer.WriteStartElement("INTERSECTION");
                                    writer.WriteAttributeString("name", pair.TextValue);
                                    writer.WriteAttributeString("side", (pair.Tag as DisplaySide?).Value.ToString());
                                    writer.WriteAttributeString("exists", pair.BoolValue.ToString());
                                    writer.WriteEndElement();
                                }
                                writer.WriteEndElement();
                            }                                
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.GROUNDLEVEL:
                            writer.WriteStartElement("GL");
                            // The level index travels in id.AxisID and is written as the level
                            // attribute for GL here and for HL and COTR below.
                            writer.WriteAttributeString("level", id.AxisID.ToString());
                            writer.WriteEndElement();
                            break;
                        case ActionCategory.HUMUSLINE:
                            writer.WriteStartElement("HL");
                            writer.WriteAttributeString("level", id.AxisID.ToString());
                            writer.WriteEndElement();                            
                            break;
                        case ActionCategory.CROWN_OF_THE_ROAD:
                            writer.WriteStartElement("COTR");
                            writer.WriteAttributeString("level", id.AxisID.ToString());
                            writer.WriteEndElement();
                            break;
                        // These categories write an empty SELECT element with no child.
                        case ActionCategory.CONDITIONS_SELECTION:
                            break;
                        case ActionCategory.INTERSECTION_POINT_SELECTION:
                            break;
                        case ActionCategory.LEVELLINES:
                            break;
                        case ActionCategory.CONSTRUCTION:
                            break;

                    }
                    writer.WriteEndElement();
                    break;
                case ActionType.CREATE:
                    // Only a humus line is recorded, with its offset taken as text from
                    // id.ObjectName; any other category leaves CREATE empty.
                    writer.WriteStartElement("CREATE");
                    if(action.Category == ActionCategory.HUMUSLINE)
                    {                        
                        writer.WriteStartElement("HL");
                        writer.WriteAttributeString("offset", id.ObjectName);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    break;
                case ActionType.CLEAR:
                    // CLEAR carries no payload, and on replay it issues a CLEAR_STATION action.
                    writer.WriteStartElement("CLEAR");                    
                    writer.WriteEndElement();
                    break;
            }
        }
    }
}
