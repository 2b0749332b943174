/*
 * Holds process-wide static switches for construction drawing: which labels, which geometry kinds,
 * which side of the axis and which of three level lines are shown. The static constructor turns
 * everything on except ground level, crown of the road and humus line. The three side flags can
 * only be changed through SetDrawingSide.
 */
using System.Windows;
using Profiler.Enums;
using Profiler.Construction;

namespace Profiler.Drawing
{
    public class ConstructionDrawingOptions
    {

        public static bool DrawAllLabels
        {
            get;
            set;
        }

        public static bool DrawLabelsPoints
        {
            get;
            set;
        }
        public static bool DrawLabelsLines
        {
            get;
            set;
        }
        public static bool DrawLabelsArcs
        {
            get;
            set;
        }
        public static bool DrawLabelsPolylines
        {
            get;
            set;
        }
        
        public static bool DrawPoints
        {
            get;
            set;
        } 
        public static bool DrawLines
        {
            get;
            set;
        }
        public static bool DrawArcs
        {
            get;
            set;
        }
        public static bool DrawPolylines
        {
            get;
            set;
        }
        
        
        public static bool DrawLeft
        {
            get;
            private set;
        }
        public static bool DrawRight
        {
            get;
            private set;
        }
        public static bool DrawBoth
        {
            get;
            private set;
        }

        /// <summary>
        /// Clears all three side flags first, then sets exactly one: LEFT sets DrawLeft, MIDDLE
        /// sets DrawBoth, RIGHT sets DrawRight. Any other DisplaySide value leaves all three false.
        /// </summary>
        public static void SetDrawingSide(Enums.DisplaySide side)
        {
            DrawLeft = false;
            DrawRight = false;
            DrawBoth = false;

            switch (side)
            {
                case Enums.DisplaySide.LEFT:
                    {
                        DrawLeft = true;
                    }
                    break;
                case Enums.DisplaySide.MIDDLE:
                    {
                        DrawBoth = true;
                    }
                    break;
                case Enums.DisplaySide.RIGHT:
                    {
                        DrawRight = true;
                    }
                    break;
            }
        }

        public static bool DrawCrownOfTheRoad
        {
            get;
            set;
        }

        public static bool DrawGroundLevel
        {
            get;
            set;
        }

        public static bool DrawHumusLine
        {
            get;
            set;
        }

        static ConstructionDrawingOptions()
        {
            DrawAllLabels = true;
            DrawLabelsPoints = true;
            DrawLabelsLines = true;
            DrawLabelsArcs = true;
            DrawLabelsPolylines = true;

            DrawPoints = true;
            DrawLines = true;
            DrawArcs = true;
            DrawPolylines = true;

            // Until SetDrawingSide is first called, all three side flags are true at once, a state
            // SetDrawingSide itself never produces.
            DrawLeft = true;
            DrawRight = true;
            DrawBoth = true;
            
            // These level-line overlays start hidden and stay so until a caller switches them on.
            DrawGroundLevel = false;
            DrawCrownOfTheRoad = false;
            DrawHumusLine = false;
        }
    }
}
