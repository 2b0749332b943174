/*
 * Reads and writes a station's construction as an XML document with a PROFILER root that carries a
 * version attribute and three children in fixed order: construction objects, conditions and
 * intersection points. Loading keeps those three children in fields, checks every object name,
 * then turns each node into a data object and runs an ADD or EDIT action for it, all between
 * StartConstructionLoading and EndConstructionLoading. Conditions are pulled from the stored
 * conditions node when a point refers to one, and intersection points are added in bulk. Saving
 * walks the station's points, lines and polylines, writes any line a point depends on ahead of
 * that point, and gathers conditions and intersection points to write in their own sections
 * afterwards. Both directions share one set of short string codes for sides, booleans, parameter
 * types and operators.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Profiler.Actions;
using Profiler.Condition;
using Profiler.Enums;
using Profiler.IntersectionPoint;
using Profiler.Select;
using Profiler.Settings;


namespace Profiler.Construction
{
    /// <summary>
    /// Class takes care of load and save construciton files.
    /// </summary>
    public class Construction
    {
        #region Load

        /// <summary>
        /// Set by LoadConstruction from the root's children. addCondition, addAllIntersectionPoints
        /// and addIntersectionPoint read these fields, so they only work after a LoadConstruction
        /// call has reached that point.
        /// </summary>
        private XmlNode nodeConstruction;
        private XmlNode nodeConditions;
        private XmlNode nodeIntersection;

        /// <summary>
        /// Holds one entry per load that reached its end. A failed load adds nothing, and loading
        /// the same file twice adds its name twice.
        /// </summary>
        private List<string> loadedCnsFiles = new List<string>();

        internal Construction(Station station)
        {
            this.MyStation = station;
        }

         public virtual Station MyStation { get; protected set; }

        internal List<string> GetLoadedCnsFiles()
        {
            // Returns the list itself, not a copy, so anything the caller changes shows up in
            // later calls.
            return this.loadedCnsFiles; 
        }

        /// <summary>
        /// XmlDocument.Load throws on a missing file or malformed XML. The indexer returns null
        /// when the root element is not named PROFILER, and that null then fails inside
        /// LoadConstruction's try block.
        /// </summary>
        public static XmlNode LoadConstructionFile(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document["PROFILER"];
        }

        public void LoadConstruction(string fileName)
        {
            // Exceptions from reading the file come from outside LoadConstruction's try block, so
            // they reach the caller instead of the message box.
            XmlNode root = LoadConstructionFile(fileName);
            this.LoadConstruction(root, fileName);
        }

        public void LoadConstruction(XmlNode root, string fileName)
        {
            try
            {
                // EndConstructionLoading sits in the finally block, so the pair stays matched even
                // after either early return below.
                Actions.Action.StartConstructionLoading();
                // get version of document so we can operate with old saves
                string[] version = root.Attributes["version"].Value.Split('.');
                
                // A version part that is not a number makes int.Parse throw. The outer catch
                // reports it to the user, ends the load, and nothing is added.
                int major = int.Parse(version[0]);

                // Minor and build parts are parsed only when present, so a version such as "2" or
                // "2.1" loads, while a non-numeric part in any position fails the load.
                if (version.Length > 1)
                {
                    int minor = int.Parse(version[1]);
                }

                if (version.Length > 2)
                {
                    int build = int.Parse(version[2]);
                }
                
                // There is only 3 adresable nodes - construction itself, conditions and intersection points  
                this.nodeConstruction = root.ChildNodes[0];
                // The children are taken by position, not by name, so a file whose first three
                // children are out of this order is read wrongly.
                this.nodeConditions =  root.ChildNodes[1];
                this.nodeIntersection = root.ChildNodes[2];

                try
                {
                    // The check methods signal an invalid file only by throwing; their bool
                    // results are ignored here.
                    this.isConstructionValid();
                }
                catch (System.Exception)
                {
                    MessageBox.Show("invalid construction");
                    return;
                }


                // Intersection points are added before the objects and again after them. The
                // second pass reads the same nodes, and addIntersectionPoint skips any name and
                // side already present, so it adds only the ones still missing.
                this.addAllIntersectionPoints();

                // Nodes are added in document order, and node names other than the four below are
                // ignored. SaveConstruction writes a referenced line ahead of the point that uses
                // it, so that order is kept when the file is read back.
                foreach (XmlNode node in this.nodeConstruction.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "POINT":
                            this.addPoint(node); 
                            break;
                        case  "LINE":
                            this.addLine(node); 
                            break;
                        case "ARC":
                            this.addArc(node); 
                            break;
                        case "POLYLINE":
                            this.addPolyline(node); 
                            break;
                    }
                }

                this.addAllIntersectionPoints();

                this.loadedCnsFiles.Add(fileName);

                // This refreshes the station held by the selection, which is not necessarily
                // MyStation.
                Select.Selection.SelectedStation.Refresh();
            }
            catch (System.Exception)
            {
                // Any exception, including one thrown while an action executes, ends here with the
                // same message. Objects added before the failure are not removed by this code.
                MessageBox.Show("invalid construction");
                return;
            }
            finally
            {
                Actions.Action.EndConstructionLoading();                
            }
           
        }
        
        /// <summary>
        /// For each construction node, the name must either be allowed on its side in the selected
        /// stations or be reserved; otherwise FormatException is thrown. POLYLINE nodes have no
        /// side attribute and are checked as LEFT. A node without a basic child throws as well, and
        /// that also counts as invalid.
        /// </summary>
        protected bool CheckNodesOfConstruction()
        {
            foreach (XmlNode node in this.nodeConstruction.ChildNodes)
            {
                string type = node.Name;
                string name = node["basic"].Attributes["name"].Value;
                DisplaySide side = type == "POLYLINE" ? DisplaySide.LEFT : this.SideFromString(node["basic"].Attributes["side"].Value);

                if (!Provider.Instance.IsNameAllowedInSelectedStations(name, side))
                {
                    if (!Provider.Instance.IsNameReserved(name))
                    {
                        throw new System.FormatException();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Hook for subclasses; the base version accepts every file.
        /// </summary>
        protected virtual bool CheckConditionsAndIntersection()
        {
            return true;
        }

        private void isConstructionValid()
        {
            this.CheckNodesOfConstruction();
            this.CheckConditionsAndIntersection();
        }

        /// <summary>
        /// Creates the point through an ADD action, then applies the draw and label flags that the
        /// action does not carry.
        /// </summary>
        protected void addPoint(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            PointData data = this.readPointXml(node, ref draw, ref label);

            // kvoli zleroznych cut in fill bodom ktore nepocita
            // kvoli pridaniu bodu ktory je aj na parametre
            bool addAction = true;
            // Either cut-and-fill point is added only if the selected station has no point of that
            // name and side yet, so loading a file that contains one does not create it twice.
            if (data.Name == BasicObjectsNames.CutAndFillPoint1 || data.Name == BasicObjectsNames.CutAndFillPoint2)
            {
                if (Selection.SelectedStation.GetPointForEdit(data.Name, data.Side) != null)
                {
                    addAction = false;
                }
            }
            
            if (addAction)
            {
                Actions.Action.CreateAction(ActionType.ADD, ActionCategory.POINT, data).Execute();
            }
            
            // Both flags default to true, so the station is told only when the file turns one of
            // them off. For example, draw T with label F calls PointDrawLabelChanged(id, true,
            // false). The point is looked up by name and side after the action has created it.
            if (!(draw && label))
            {
                this.MyStation.PointDrawLabelChanged(this.MyStation.GetPointForEdit(data.Name, data.Side).MyId, draw, label);
            }
        }

        /// <summary>
        /// Same as addPoint, but runs an EDIT action and has no cut-and-fill special case.
        /// </summary>
        protected void editPoint(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            PointData data = this.readPointXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.EDIT, ActionCategory.POINT, data).Execute();
            
            if (!(draw && label))
            {
                this.MyStation.PointDrawLabelChanged(this.MyStation.GetPointForEdit(data.Name, data.Side).MyId, draw, label);
            }
        }

        /// <summary>
        /// Builds PointData from a POINT node and returns the draw and label flags through the ref
        /// parameters. Middle points store only a direction sign and a length. Side points store a
        /// typed parameter, a delta and an optional condition.
        /// </summary>
        private PointData readPointXml(XmlNode node, ref bool draw, ref bool label)
        {
            string name;
            string prefix = "";
            DisplaySide side;
            string idOfFromPoint;
            // Spelled as it stands; used for the horizontal-delta flag passed to every
            // PointParameter built below.
            bool delaHorizontally;

            // basic node
            XmlAttributeCollection bNode = node["basic"].Attributes;
            name = bNode["name"].Value;
            side = this.SideFromString(bNode["side"].Value);
            idOfFromPoint = bNode["fromPoint"].Value;
            draw = this.BoolFromString(bNode["draw"].Value);
            label = this.BoolFromString(bNode["label"].Value);

            // parameter node
            XmlNode parameterNode = node["parameters"];
            XmlAttributeCollection pNode = parameterNode.Attributes;
            PointParameter parameters = null;
            PointCondition pCondition = null; 
            double parameterValue, parameterLenght;

            // For a middle point only the sign of the stored value is kept, and it becomes a fixed
            // degree value. Example: 2.5 becomes 90, while 0 or -3 becomes -90. Prefix stays
            // empty, delta is 0 and no condition is read.
            if (side == DisplaySide.MIDDLE)
            {
                parameterValue = AppSettings.GetDoubleFromString(pNode["value"].Value);

                if (parameterValue > 0) 
                {
                    parameterValue = 90;
                }
                else
                {
                    parameterValue = -90;
                }

                parameterLenght = AppSettings.GetDoubleFromString(pNode["lenght"].Value);

                parameters = new PointParameter(PointParameterType.DEGREE, parameterValue, parameterLenght, 0, false);
            }
            else
            {
                prefix = bNode["prefix"].Value;
                PointParameterType parameterType = this.GetPointParameterType(pNode["type"].Value);
                double delta = AppSettings.GetDoubleFromString(pNode["delta"].Value);

                // Files written without this attribute load with the horizontal delta turned off.
                if (pNode["useDeltaHorizontally"] != null) // old save
                {
                    delaHorizontally = this.BoolFromString(pNode["useDeltaHorizontally"].Value);
                }
                else
                {
                    delaHorizontally = false;
                }

                // GetPointParameterType only returns the six types handled here and throws on
                // anything else, so parameters is always set on this path.
                switch (parameterType)
                {
                    case PointParameterType.ONE_N:
                    case PointParameterType.N_ONE:
                    case PointParameterType.DEGREE:
                    case PointParameterType.PERCENT:
                        parameterValue = AppSettings.GetDoubleFromString(pNode["value"].Value);
                        parameterLenght = AppSettings.GetDoubleFromString(pNode["lenght"].Value);
                        parameters = new PointParameter(parameterType, parameterValue, parameterLenght, delta, delaHorizontally);
                        break;
                    case PointParameterType.SLOPE_POINTS:
                        // When the slope length is used, the lenght attribute is not read and the
                        // length is 0. writePoint leaves that attribute out in the same case, so
                        // both sides agree.
                        bool useSlopeLenght = this.BoolFromString(pNode["useSlopeLenght"].Value);
                        parameterLenght = 0;
                        if (!useSlopeLenght)
                        {
                            parameterLenght = AppSettings.GetDoubleFromString(pNode["lenght"].Value);
                        }
                        string slopeFrom1 = pNode["startPoint"].Value;
                        string slopeFrom2 = pNode["endPoint"].Value;
                        parameters = new PointParameter(slopeFrom1, slopeFrom2, useSlopeLenght, parameterLenght, delta, delaHorizontally);
                        break;
                    case PointParameterType.SLOPE_LINE:
                        bool useSlopeLenght2 = this.BoolFromString(pNode["useSlopeLenght"].Value);
                        parameterLenght = 0;
                        if (!useSlopeLenght2)
                        {
                            parameterLenght = AppSettings.GetDoubleFromString(pNode["lenght"].Value);
                        }
                        // The slopeLine attribute holds the name of a line; SaveConstruction
                        // writes that line before this point.
                        parameters = new PointParameter(pNode["slopeLine"].Value, useSlopeLenght2, parameterLenght, delta, delaHorizontally);
                        break;
                }

                // condition node
                pCondition = null;
                // The condition child is optional. Without it, MyCondition stays null.
                XmlNode cNode = node.SelectSingleNode("condition");
                if (cNode != null)
                {
                    XmlAttributeCollection conditionNode = cNode.Attributes;
                    string conName = conditionNode["name"].Value;
                    double conValue = AppSettings.GetDoubleFromString(conditionNode["value"].Value);
                    double conLenght = AppSettings.GetDoubleFromString(conditionNode["lenght"].Value);
                    // The constructor takes the length before the value, which is the reverse of
                    // the attribute order above.
                    pCondition = new PointCondition(conName, conLenght, conValue, true);
                    // Loads the named condition's full definition from the CONDITIONS section
                    // right away, before the point's action runs.
                    this.addCondition(conName, side);
                }
            }
            
            PointData data = new PointData()
            {
                Name = name,
                Prefix = prefix,
                Side = side,
                FromPoint = idOfFromPoint,
                Parameter = parameters,
                MyCondition = pCondition
            };

            return data;
        }

        /// <summary>
        /// Creates the line through an ADD action, then applies the draw and label flags only if
        /// one of them is off.
        /// </summary>
        protected void addLine(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            LineData data = this.readLineXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.ADD, ActionCategory.LINE, data).Execute();
            
            if (!(draw && label))
            {
                this.MyStation.LineDrawLabelChanged(this.MyStation.GetLineForEdit(data.Name, data.Side).MyId, draw, label);
            }
        }

        /// <summary>
        /// start and end hold point names, not coordinates.
        /// </summary>
        private LineData readLineXml(XmlNode node, ref bool draw, ref bool label)
        {
            string name;
            DisplaySide side;
            string startPoint;
            string endPoint;


            // basic node
            XmlAttributeCollection bNode = node["basic"].Attributes;
            name = bNode["name"].Value;
            side = this.SideFromString(bNode["side"].Value);
            draw = this.BoolFromString(bNode["draw"].Value);
            label = this.BoolFromString(bNode["label"].Value);

            // points node
            XmlAttributeCollection pNode = node["points"].Attributes;
            startPoint = pNode["start"].Value;
            endPoint = pNode["end"].Value;


            LineData data = new LineData()
            {
                Name = name,
                Side = side,
                StartPoint = startPoint,
                EndPoint = endPoint
            };

            return data;
        }

        /// <summary>
        /// When a flag is off, the change is applied both to the arc and to the point with the same
        /// name and side.
        /// </summary>
        protected void addArc(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            ArcData data = this.readArcXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.ADD, ActionCategory.ARC, data).Execute();

            if (!(draw && label))
            {
                this.MyStation.ArcDrawLabelChanged(this.MyStation.GetArcForEdit(data.Name, data.Side).MyId, draw, label);
                this.MyStation.PointDrawLabelChanged(this.MyStation.GetPointForEdit(data.Name, data.Side).MyId, draw, label);
            }
        }

        /// <summary>
        /// EDIT counterpart of addArc, with the same handling of the draw and label flags.
        /// </summary>
        protected void editArc(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            ArcData data = this.readArcXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.EDIT, ActionCategory.ARC, data).Execute();

            if (!(draw && label))
            {
                this.MyStation.ArcDrawLabelChanged(this.MyStation.GetArcForEdit(data.Name, data.Side).MyId, draw, label);
                this.MyStation.PointDrawLabelChanged(this.MyStation.GetPointForEdit(data.Name, data.Side).MyId, draw, label);
            }
        }

        /// <summary>
        /// An ARC node carries either a lenght child (length and depth) or an angle child (radius,
        /// angles, inverted flag). The lenght child is checked first, and a node with neither child
        /// throws, which fails the load.
        /// </summary>
        private ArcData readArcXml(XmlNode node, ref bool draw, ref bool label)
        {
            string name;
            string prefix = "";
            DisplaySide side;
            string startPoint;
            int numberOfPoints;

            
            // basic node 
            XmlAttributeCollection bNode = node["basic"].Attributes;
            name = bNode["name"].Value;
            side = this.SideFromString(bNode["side"].Value);
            startPoint = bNode["fromPoint"].Value;
            draw = this.BoolFromString(bNode["draw"].Value);
            label = this.BoolFromString(bNode["label"].Value);
            // int.Parse throws on a missing or non-integer count, which also fails the load.
            numberOfPoints = int.Parse(bNode["numberOfPoints"].Value);


            // parameters node
            IArcParameter parameters = null;

            XmlNode paramNode = node.SelectSingleNode("lenght");
            if (paramNode != null)
            {
                XmlAttributeCollection innerNode = paramNode.Attributes;
                double lenght = AppSettings.GetDoubleFromString(innerNode["lenght"].Value);
                double depth = AppSettings.GetDoubleFromString(innerNode["depth"].Value);
                parameters = new ArcDepthParameters(lenght, depth, numberOfPoints);
            }
            else
            {
                paramNode = node.SelectSingleNode("angle");

                if (paramNode == null)
                {
                    throw new System.Exception();
                }

                XmlAttributeCollection innerNode = paramNode.Attributes;
                double rad = AppSettings.GetDoubleFromString(innerNode["radius"].Value);
                double sAngle = AppSettings.GetDoubleFromString(innerNode["startAngle"].Value);
                double eAngle = AppSettings.GetDoubleFromString(innerNode["endAngle"].Value);
                bool isInverted = this.BoolFromString(innerNode["inverted"].Value);
                // Angles are stored in degrees. The arc centre is passed as (0,0), and the
                // inverted flag picks ArcType.CONVEX over CONCAVE.
                parameters = new ArcAngleParameters(rad, Angle.CreateFromDegrees(sAngle), Angle.CreateFromDegrees(eAngle), numberOfPoints,  new Format066Holder.Point2D(0,0), isInverted ? Profiler.Enums.ArcType.CONVEX : Profiler.Enums.ArcType.CONCAVE);
            }

            ArcData data = new ArcData()
            {
                Name = name,
                Prefix = prefix,
                Side = side,
                FromPoint = startPoint,
                NumberOfPoints = numberOfPoints,
                Parameter = parameters
            };

            return data;
        }

        /// <summary>
        /// Polylines are looked up by name alone because they have no side.
        /// </summary>
        protected void addPolyline(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            PolylineData data = this.readPolylineXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.ADD, ActionCategory.POLYLINE, data).Execute();

            if (!(draw && label))
            {
                this.MyStation.PolylineDrawLabelChanged(this.MyStation.GetPolylineForEdit(data.Name).MyId, draw, label);
            }
        }

        /// <summary>
        /// EDIT counterpart of addPolyline.
        /// </summary>
        protected void editPolyline(XmlNode node)
        {
            bool draw = true;
            bool label = true;
            PolylineData data = this.readPolylineXml(node, ref draw, ref label);

            Actions.Action.CreateAction(ActionType.EDIT, ActionCategory.POLYLINE, data).Execute();

            if (!(draw && label))
            {
                this.MyStation.PolylineDrawLabelChanged(this.MyStation.GetPolylineForEdit(data.Name).MyId, draw, label);
            }
        }

        /// <summary>
        /// Each object child becomes an ID inside this station's axis and station, so the listed
        /// names must resolve within MyStation. A polyline with no object children gets an empty
        /// list.
        /// </summary>
        private PolylineData readPolylineXml(XmlNode node, ref bool draw, ref bool label)
        {
            string name;
            int levellineNumber;

            // basic node
            XmlAttributeCollection bNode = node["basic"].Attributes;
            name = bNode["name"].Value;
            // levelline must be an integer, or int.Parse throws.
            levellineNumber = int.Parse(bNode["levelline"].Value);
            draw = this.BoolFromString(bNode["draw"].Value);
            label = this.BoolFromString(bNode["label"].Value);

            // files subnodes
            List<ID> listOfObjects = new List<ID>();
            XmlNodeList nodeList = node.SelectNodes("object"); 

            foreach (var item in nodeList)
            {
                XmlAttributeCollection innerNode = ((XmlNode)item).Attributes;

                string objectName = innerNode["name"].Value;
                DisplaySide objectSide = this.SideFromString(innerNode["side"].Value);
                ID tmpID = new ID(this.MyStation.MyID.AxisID, this.MyStation.MyID.StationId, objectName, objectSide);
                listOfObjects.Add(tmpID);
            }

            PolylineData data = new PolylineData()
            {
                Name = name,
                LevellineNumber = levellineNumber,
                ListOfObjects = listOfObjects
            };

            return data;
        }

        /// <summary>
        /// Both "M" and "A" read as MIDDLE. SideToString writes "A", and "M" is still accepted on
        /// read. Any other code throws, which fails the load.
        /// </summary>
        protected DisplaySide SideFromString(string s)
        {
            switch (s)
            {
                case "R":
                    return DisplaySide.RIGHT;
                    
                case "L":
                    return DisplaySide.LEFT;
                    
                case "M":
                case "A":
                    return DisplaySide.MIDDLE;
                default :
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Inverse of SideFromString. MIDDLE is always written as "A".
        /// </summary>
        protected string SideToString(DisplaySide side)
        {
            switch (side)
            {
                case DisplaySide.LEFT:
                    return "L";
                case DisplaySide.MIDDLE:
                    return "A";
                case DisplaySide.RIGHT:
                    return "R";
                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// These codes belong to the parameter type attribute. Here "L" means SLOPE_LINE, unrelated
        /// to the side code "L".
        /// </summary>
        protected PointParameterType GetPointParameterType(string s)
        {
            switch (s)
            {
                case "1":
                    return PointParameterType.ONE_N;
                case "N":
                    return PointParameterType.N_ONE;
                case "D":
                    return PointParameterType.DEGREE;
                case "%":
                    return PointParameterType.PERCENT;
                case "P":
                    return PointParameterType.SLOPE_POINTS;
                case "L":
                    return PointParameterType.SLOPE_LINE;
                default :
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Inverse of GetPointParameterType, used by writePoint.
        /// </summary>
        protected string SetPointParameterType(PointParameterType type)
        {
            switch (type)
            {
                case PointParameterType.ONE_N:
                    return "1";
                case PointParameterType.N_ONE:
                    return "N";
                case PointParameterType.DEGREE:
                    return "D";
                case PointParameterType.PERCENT:
                    return "%";
                case PointParameterType.SLOPE_POINTS:
                    return "P";
                case PointParameterType.SLOPE_LINE:
                    return "L";
                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Scans the whole CONDITIONS section and passes every node matching both name and side to
        /// the node overload. If nothing matches, nothing is added and no error is raised.
        /// </summary>
        protected virtual void addCondition(string name, DisplaySide side)
        {
            foreach (XmlNode conditionNode in this.nodeConditions.ChildNodes)
            {
                XmlAttributeCollection bNode = conditionNode["basic"].Attributes;
                
                if (bNode["name"].Value != name || this.SideFromString(bNode["side"].Value) != side)
                {
                    continue;
                }
                else
                {
                    this.addCondition(conditionNode);
                }
            }
        }

        /// <summary>
        /// Reads a CONDITION node and runs an EDIT action with it.
        /// </summary>
        protected void editCondition(XmlNode node)
        {
            ConditionData data = this.readConditionXml(node);

            Actions.Action.CreateAction(ActionType.EDIT, ActionCategory.CONDITION, data).Execute();
        }

        /// <summary>
        /// If either operand is HumusLine and the humus line is not set yet, it is created first
        /// with the default offset. The condition is added only when no condition of that name and
        /// side exists, so a second point using the same condition does not add it again.
        /// </summary>
        protected void addCondition(XmlNode node)
        {
            ConditionData data = this.readConditionXml(node);

            if (data.FirstPoint == "HumusLine" || data.SecondPoint == "HumusLine")
            {
                if (!Level.IsHumusLineSet)
                {
                    Actions.Action.CreateAction(ActionType.CREATE, ActionCategory.HUMUSLINE, new OtherActionData<double>(DefaultValues.HumusLineOffset)).Execute();
                }
            }

            if (!Conditions.Instance.DoesConditionExist(data.Name, data.Side))
            {
                Actions.Action.CreateAction(ActionType.ADD, ActionCategory.CONDITION, data).Execute();
            }
        }

        /// <summary>
        /// Reads the basic and data children of a CONDITION node. A missing child or attribute
        /// throws.
        /// </summary>
        private ConditionData readConditionXml(XmlNode node)
        {
            // basic node
            XmlAttributeCollection bNode = node["basic"].Attributes;
            string name = bNode["name"].Value;
            DisplaySide side = this.SideFromString(bNode["side"].Value);

            // data node
            XmlAttributeCollection dNode = node["data"].Attributes;
            ComparingProperties properties = this.ConditionComparingPropertiesFromString(dNode["parameter"].Value);
            Operations operator1 = this.ConditionOperationsFromString(dNode["operation"].Value);
            string point1 = dNode["point1"].Value;
            string point2 = dNode["point2"].Value;

            ConditionData data = new ConditionData()
            {
                Name = name,
                Side = side,
                Properties = properties,
                Operation = operator1,
                FirstPoint = point1,
                SecondPoint = point2
            };

            return data;
        }

        /// <summary>
        /// Only HEIGHT is supported. Any other text throws NotSupportedException and fails the
        /// load.
        /// </summary>
        protected ComparingProperties ConditionComparingPropertiesFromString(string s)
        {
            if (s == "HEIGHT")
            {
                return ComparingProperties.HEIGHT;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }

        protected string ConditionComparingPropertiesToString(ComparingProperties p)
        {
            if (p == ComparingProperties.HEIGHT)
            {
                return "HEIGHT";
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// The six operator symbols map one to one to Operations. Anything else, including "=",
        /// throws.
        /// </summary>
        protected Operations ConditionOperationsFromString(string s)
        {
            switch (s)
            {
                case ">":
                    return Operations.GREATER;
                case ">=":
                    return Operations.GREATER_EQUAL;
                case "==" :
                    return Operations.EQUAL;
                case "!=":
                    return Operations.NOT_EQUAL;
                case "<=":
                    return Operations.LESS_EQUAL;
                case "<":
                    return Operations.LESS;
                default :
                    throw new System.NotSupportedException();
            }
        }

        protected string ConditionOperationsToString(Operations o)
        {
            switch (o)
            {
                case Operations.GREATER:
                    return ">";
                case Operations.GREATER_EQUAL:
                    return ">=";
                case Operations.EQUAL:
                    return "==";
                case Operations.NOT_EQUAL:
                    return "!=";
                case Operations.LESS_EQUAL:
                    return "<=";
                case Operations.LESS:
                    return "<";
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Only the exact string "T" is true. "F", "t", "true", an empty string or null all read as
        /// false.
        /// </summary>
        protected bool BoolFromString(string s)
        {
            return s == "T";
        }

        /// <summary>
        /// Writes "T" or "F", the codes BoolFromString reads.
        /// </summary>
        protected string BoolToString(bool b)
        {
            return b ? "T" : "F";
        }

        /// <summary>
        /// Virtual, so a subclass can replace the bulk pass that LoadConstruction makes twice.
        /// </summary>
        protected virtual void addAllIntersectionPoints()
        {
            
            foreach (XmlNode node in this.nodeIntersection.ChildNodes)
            {
                this.addIntersectionPoint(node);
            }
        }

        /// <summary>
        /// Reads every node in the section, so a malformed node anywhere throws. Every node
        /// matching name and side is added, with no existence check and no humus line creation.
        /// </summary>
        protected void addIntersectionPoint(string name, DisplaySide side)
        {
            IntersectionPointData data;
            
            foreach (XmlNode node in this.nodeIntersection.ChildNodes)
            {
                data = this.readIntersectionPointXml(node);

                if (name == data.Name && side == data.Side)
                {
                    Actions.Action.CreateAction(ActionType.ADD, ActionCategory.INTERSECTION_POINT, data).Execute();
                }
            }
        }

        /// <summary>
        /// Like addCondition(XmlNode): creates the humus line if either line refers to it, and adds
        /// the point only if its name and side are not present yet.
        /// </summary>
        protected void addIntersectionPoint(XmlNode node)
        {
            IntersectionPointData data = this.readIntersectionPointXml(node);

            if (data.FirstLine == "HumusLine" || data.SecondLine == "HumusLine")
            {
                if (!Level.IsHumusLineSet)
                {
                    Actions.Action.CreateAction(ActionType.CREATE, ActionCategory.HUMUSLINE, new OtherActionData<double>(DefaultValues.HumusLineOffset)).Execute();
                }
            }
                
            if (!IntersectionPoints.Instance.DoesIntersectionPointExist(data.Name, data.Side))
            {
                Actions.Action.CreateAction(ActionType.ADD, ActionCategory.INTERSECTION_POINT, data).Execute();
            }
        }

        /// <summary>
        /// Reads an INTERSECTION node and runs an EDIT action with it.
        /// </summary>
        protected void editIntersectionPoint(XmlNode node)
        {
            IntersectionPointData data = this.readIntersectionPointXml(node);

            Actions.Action.CreateAction(ActionType.EDIT, ActionCategory.INTERSECTION_POINT, data).Execute();
        }

        /// <summary>
        /// first and second are line names, possibly HumusLine.
        /// </summary>
        private IntersectionPointData readIntersectionPointXml(XmlNode node)
        {
            string name;
            DisplaySide side;

            // basic node
            XmlAttributeCollection bNode = node["basic"].Attributes;
            name = bNode["name"].Value;
            side = this.SideFromString(bNode["side"].Value);

            // points node
            XmlAttributeCollection pNode = node["lines"].Attributes;
            string fLine = pNode["first"].Value;
            string sLine = pNode["second"].Value;

            IntersectionPointData data = new IntersectionPointData()
            {
                Name = name,
                Side = side,
                FirstLine = fLine,
                SecondLine = sLine
            };
            return data;
        }

        #endregion // Load



        #region Save

        /// <summary>
        /// XmlTextWriter creates or overwrites the file, and the using block closes it.
        /// </summary>
        public void SaveConstruction(string fileName)
        {   
            using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                writer.WriteStartDocument();
                writer.WriteComment("IMPORTANT Avoid editing this document, especially names of objects, because program can crash! ");
                writer.WriteStartElement("PROFILER");


                // LoadConstruction splits this string on dots and parses each part as an integer,
                // so it must keep that form to be read back.
                string version = Program.Version;
                writer.WriteAttributeString("version", version);


                // Conditions and intersection points found while writing points, written later in
                // their own sections. One condition used by two points is collected twice; on
                // load, the existence check in addCondition skips the repeat.
                List<ConditionSingle> con = new List<ConditionSingle>();
                List<IntersectionPointSingle> inp = new List<IntersectionPointSingle>();
                
                writer.WriteStartElement("CONSTRUCTION");
                
                List<IPointData> pts = this.MyStation.GetAllPoints();
                // IDs of lines already written ahead of a point. The later line loop uses this
                // list to skip them, so each line is written once.
                List<ID> savedLines = new List<ID>();

                int numberOfEls = 0;

                foreach (IPointData p in pts)
                {
                    // Points named A, L or R are never written.
                    if (p.Name == "A" || p.Name == "L" || p.Name == "R")
                    {
                        continue;
                    }

                    numberOfEls ++;


                    // A point whose slope comes from a line other than the two default ones needs
                    // that line. It is written here, ahead of the point, unless it has already
                    // been written.
                    if (p.ParameterType == PointParameterType.SLOPE_LINE && p.SlopeFrom[0] != BasicObjectsNames.DefaultLAName && p.SlopeFrom[0] != BasicObjectsNames.DefaultRAName)
                    {
                        ILineData line = this.MyStation.GetLineForEdit(p.SlopeFrom[0], p.Side);
                        
                        if (!savedLines.Contains(line.MyId))
                        {
                            savedLines.Add(line.MyId);                        
                            this.writeLine(line, writer);
                        }

                        numberOfEls ++;
                    }

                    // save arcs
                    if (p.IsArc)
                    {
                        IArcData arc = this.MyStation.GetArcForEdit(p.Name, p.Side);
                        this.writeArc(arc, writer);
                    }
                    else // save others points
                    {

                    // save neccessary levelines
                    if (p.IsIntersectionPoint)
                    {
                        IntersectionPointSingle data = IntersectionPoints.Instance.GetIntersectionPoint(p.Name, p.Side);


                        if (!data.IsFirstLineMainLevelline)
                        {
                            ID lineId = this.MyStation.GetLineForEdit(data.firstLine, data.side).MyId;

                            if (!savedLines.Contains(lineId))
                            {
                                savedLines.Add(lineId);
                                this.writeLine(this.MyStation.GetLineForEdit(lineId.ObjectName, lineId.ObjectSide), writer);
                            }
                        }

                        if (!data.IsSecondLineMainLevelline)
                        {
                            ID lineId = this.MyStation.GetLineForEdit(data.secondLine, data.side).MyId;

                            if (!savedLines.Contains(lineId))
                            {
                                savedLines.Add(lineId);
                                this.writeLine(this.MyStation.GetLineForEdit(lineId.ObjectName, lineId.ObjectSide), writer);
                            }
                        }

                        inp.Add(IntersectionPoints.Instance.GetIntersectionPoint(p.Name, p.Side));
                    }

                    if (p.UseCondition)
                    {
                        con.Add(Conditions.Instance.GetCondition(p.ConditionName, p.Side));
                    }

                    this.writePoint(p, writer);
                    }
                }

                // Writes the remaining lines. Default lines are skipped, and a line already
                // written ahead of a point is removed from savedLines and skipped.
                List<ILineData> lns = this.MyStation.GetAllLines();

                foreach (ILineData line in lns)
                {
                    if (line.Name == BasicObjectsNames.DefaultLAName || line.Name == BasicObjectsNames.DefaultRAName)
                    {
                        continue;
                    }

                    numberOfEls ++;


                    if (savedLines.Contains(line.MyId))
                    {
                        savedLines.Remove(line.MyId);
                        continue;    
                    }

                    this.writeLine(line, writer);
                }

                // Polylines come last in CONSTRUCTION, after the points and lines their objects
                // name.
                List<IPolylineData> pls = this.MyStation.GetAllPolylines();

                foreach (IPolylineData item in pls)
                {
                    numberOfEls ++;

                    this.writePolyline(item, writer);
                }

                writer.WriteEndElement();

                // Save all neccessary conditions
                writer.WriteStartElement("CONDITIONS");

                foreach (ConditionSingle item in con)
                {
                    this.writeCondition(item, writer);
                }

                writer.WriteEndElement();
                
                // Save all neccessary intersection points
                writer.WriteStartElement("INTERSECTION");

                foreach (IntersectionPointSingle item in inp)
                {
                    this.writeIntersectionPoint(item, writer);
                }


                // Closes INTERSECTION and then PROFILER, so the three children appear in the order
                // LoadConstruction reads by index.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        protected void writePoint(IPointData data, XmlTextWriter writer)
        {
            writer.WriteStartElement("POINT"); // opener for the whole node and desired node name  
            
            writer.WriteStartElement("basic"); // start node for the various types of node
            writer.WriteAttributeString("name", data.Name); // for each node
            writer.WriteAttributeString("side", this.SideToString(data.Side)); // for some nodes, if attribut not exsist cause some null errors
            writer.WriteAttributeString("fromPoint", data.FromPoint);
            
            // Middle points get no prefix attribute, matching readPointXml, which reads prefix
            // only for side points.
            if (data.Side != DisplaySide.MIDDLE)
            {
                writer.WriteAttributeString("prefix", data.Prefix);
            }

            writer.WriteAttributeString("draw", this.BoolToString(data.Drawed));
            writer.WriteAttributeString("label", this.BoolToString(data.Label));
            writer.WriteEndElement();

            writer.WriteStartElement("parameters");

            // Middle points store only value and lenght, with no type or delta, which is what
            // readPointXml's middle branch expects.
            if (data.Side == DisplaySide.MIDDLE)
            {
                writer.WriteAttributeString("value", AppSettings.FormatDoubleForDisplay(data.ParameterValue));
                writer.WriteAttributeString("lenght", AppSettings.FormatDoubleForDisplay(data.ParameterLenght));
            }
            else
            {
                // parametry
                writer.WriteAttributeString("type", this.SetPointParameterType(data.ParameterType));

                switch (data.ParameterType)
                {
                    case PointParameterType.ONE_N:
                    case PointParameterType.N_ONE:
                    case PointParameterType.DEGREE:
                    case PointParameterType.PERCENT:
                        writer.WriteAttributeString("value", AppSettings.FormatDoubleForDisplay(data.ParameterValue));
                        writer.WriteAttributeString("lenght", AppSettings.FormatDoubleForDisplay(data.ParameterLenght));
                       break;
                    case PointParameterType.SLOPE_POINTS:
                    case PointParameterType.SLOPE_LINE:
                       if (data.ParameterType == PointParameterType.SLOPE_POINTS)
                       {
                           writer.WriteAttributeString("startPoint", data.SlopeFrom[0]);
                           writer.WriteAttributeString("endPoint", data.SlopeFrom[1]);
                       }
                       else
                       {
                           writer.WriteAttributeString("slopeLine", data.SlopeFrom[0]);
                       }

                       // lenght is written only when the slope length is not used; readPointXml
                       // reads it under the same condition.
                       if (!data.UseSlopeLenght)
                       {
                           writer.WriteAttributeString("lenght", AppSettings.FormatDoubleForDisplay(data.ParameterLenght));
                       }

                       writer.WriteAttributeString("useSlopeLenght", this.BoolToString(data.UseSlopeLenght));
                       break;
                }

                writer.WriteAttributeString("delta", AppSettings.FormatDoubleForDisplay(data.Delta));
                // Always written for side points, so files from this writer never take the
                // old-save default on load.
                writer.WriteAttributeString("useDeltaHorizontally", this.BoolToString(data.UseDeltaHorizontaly));
            }

            writer.WriteEndElement();

            // Only the name, value and length are written here. The condition's full definition
            // goes into CONDITIONS through the list collected in SaveConstruction.
            if (data.UseCondition)
            {
                writer.WriteStartElement("condition");
                
                writer.WriteAttributeString("name", data.ConditionName);
                
                writer.WriteAttributeString("value", AppSettings.FormatDoubleForDisplay(data.ValueOfCondition));
                writer.WriteAttributeString("lenght", AppSettings.FormatDoubleForDisplay(data.LenghtOfCondition));
               
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); // closer for node POINT
        }

        protected void writeLine(ILineData data, XmlTextWriter writer)
        {
            writer.WriteStartElement("LINE");

            writer.WriteStartElement("basic");
            writer.WriteAttributeString("name", data.Name);
            writer.WriteAttributeString("side", this.SideToString(data.Side));
            writer.WriteAttributeString("draw", this.BoolToString(data.Drawed));
            writer.WriteAttributeString("label", this.BoolToString(data.Label));
            writer.WriteEndElement();

            writer.WriteStartElement("points");
            writer.WriteAttributeString("start", data.StartPoint);
            writer.WriteAttributeString("end", data.EndPoint);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// The arc's point-count, flags and prefix go into basic. The shape goes into a lenght or
        /// angle child chosen by the size of Parameters.
        /// </summary>
        protected void writeArc(IArcData data, XmlTextWriter writer)
        {
            writer.WriteStartElement("ARC");

            writer.WriteStartElement("basic");
            writer.WriteAttributeString("name", data.Name);
            writer.WriteAttributeString("side", this.SideToString(data.Side));
            writer.WriteAttributeString("fromPoint", data.StartPoint);
            writer.WriteAttributeString("prefix", data.Prefix);
            writer.WriteAttributeString("numberOfPoints", data.NumberOfPoints.ToString());
            writer.WriteAttributeString("draw", this.BoolToString(data.Drawed));
            writer.WriteAttributeString("label", this.BoolToString(data.Label));
            writer.WriteEndElement();

            double[] val = data.Parameters;

            // Two values mean length and depth. Otherwise at least four are read: radius, start
            // angle, end angle and a flag value. Example: [5, 0, 90, 1] writes radius 5,
            // startAngle 0, endAngle 90, inverted T.
            if (val.Length == 2)
            {
                writer.WriteStartElement("lenght");
                writer.WriteAttributeString("lenght", AppSettings.FormatDoubleForDisplay(val[0]));
                writer.WriteAttributeString("depth", AppSettings.FormatDoubleForDisplay(val[1]));
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("angle");
                writer.WriteAttributeString("radius", AppSettings.FormatDoubleForDisplay(val[0]));
                writer.WriteAttributeString("startAngle", AppSettings.FormatDoubleForDisplay(val[1]));
                writer.WriteAttributeString("endAngle", AppSettings.FormatDoubleForDisplay(val[2]));
                writer.WriteAttributeString("inverted", this.BoolToString((val[3] > 0)));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The basic child has no side attribute, and each referenced object is written as its name
        /// and side. readPolylineXml rebuilds the IDs from these.
        /// </summary>
        protected void writePolyline(IPolylineData data, XmlTextWriter writer)
        {
            writer.WriteStartElement("POLYLINE");
            writer.WriteStartElement("basic");
            writer.WriteAttributeString("name", data.Name);
            writer.WriteAttributeString("levelline", data.Level.ToString());
            writer.WriteAttributeString("draw", this.BoolToString(data.Drawed));
            writer.WriteAttributeString("label", this.BoolToString(data.Label));
            writer.WriteEndElement();

            foreach (ID item in data.Objects)
            {
                writer.WriteStartElement("object");
                writer.WriteAttributeString("name", item.ObjectName);
                writer.WriteAttributeString("side", this.SideToString(item.ObjectSide));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Mirrors readConditionXml, writing the same attribute names and the same operator and
        /// property codes.
        /// </summary>
        protected void writeCondition(ConditionSingle data, XmlTextWriter writer)
        {
            writer.WriteStartElement("CONDITION");
            
            writer.WriteStartElement("basic");
            writer.WriteAttributeString("name", data.Name);
            writer.WriteAttributeString("side", this.SideToString(data.Side));
            writer.WriteEndElement();

            writer.WriteStartElement("data");
            writer.WriteAttributeString("parameter", this.ConditionComparingPropertiesToString(data.Comparing));
            writer.WriteAttributeString("operation", this.ConditionOperationsToString(data.Operation));
            writer.WriteAttributeString("point1", data.FirstPoint);
            writer.WriteAttributeString("point2", data.SecondPoint);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Mirrors readIntersectionPointXml. The first and second line names are written as they
        /// stand, including HumusLine.
        /// </summary>
        protected void writeIntersectionPoint(IntersectionPointSingle data, XmlTextWriter writer)
        {
            writer.WriteStartElement("INTERSECTION");
            
            writer.WriteStartElement("basic");
            writer.WriteAttributeString("name", data.Name);
            writer.WriteAttributeString("side", this.SideToString(data.Side));
            writer.WriteEndElement();

            writer.WriteStartElement("lines");
            writer.WriteAttributeString("first", data.firstLine);
            writer.WriteAttributeString("second", data.secondLine);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion // Save
    }
}
