// Part of the stand-in for the CAD host's .NET API (replaces the host's jig and point-monitor
// types): Editor.Drag samples a DrawJig with the script's answers and lets it draw.
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus { OK, NoChange, Cancel }

    [Flags]
    public enum UserInputControls
    {
        Default = 0,
        NoZeroResponseAccepted = 1,
        NoNegativeResponseAccepted = 2,
        DontEchoCancelForCtrlC = 4,
        AcceptOtherInputString = 8,
        NullResponseAccepted = 32,
        Accept3dCoordinates = 128,
        GovernedByOrthoMode = 1024,
        GovernedByUCSDetect = 4096,
    }

    public abstract class JigPromptOptions
    {
        protected JigPromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public UserInputControls UserInputControls { get; set; }
    }

    public class JigPromptPointOptions : JigPromptOptions
    {
        public JigPromptPointOptions(string message) : base(message) { }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public class JigPrompts
    {
        readonly Editor editor;
        internal JigPrompts(Editor editor) { this.editor = editor; }

        /// <summary>The point the cursor is at: the script's next point.</summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            if (Repeat && Last != null)
                return Last;
            // Unlike AutoCAD, which samples the live cursor, this stub asks an ordinary point
            // prompt, so each call consumes one scripted answer; of UserInputControls only
            // NullResponseAccepted is carried over, and the other flags are ignored.
            var ppo = new PromptPointOptions(options.Message)
            {
                AllowNone = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0,
                UseBasePoint = options.UseBasePoint,
                BasePoint = options.BasePoint,
            };
            foreach (Keyword k in options.Keywords)
                ppo.Keywords.Add(k.GlobalName, k.LocalName, k.DisplayName);
            return Last = editor.GetPoint(ppo);
        }

        /// <summary>The last point acquired (null before the first).</summary>
        internal PromptPointResult Last { get; private set; }

        /// <summary>The cursor stays where it is: the last point is acquired again.</summary>
        internal bool Repeat { get; set; }
    }

    public abstract class Jig
    {
    }

    public abstract class DrawJig : Jig
    {
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
        protected internal abstract bool WorldDraw(WorldDraw draw);
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    public class InputPointContext
    {
        /// <summary>
        /// Both points are the same here, whereas in AutoCAD ComputedPoint may differ from RawPoint
        /// after object snaps.
        /// </summary>
        internal InputPointContext(Point3d point) { ComputedPoint = point; RawPoint = point; }
        public Point3d ComputedPoint { get; }
        public Point3d RawPoint { get; }
    }

    public class PointMonitorEventArgs : EventArgs
    {
        internal string ToolTipText = "";
        internal PointMonitorEventArgs(InputPointContext context) { Context = context; }
        public InputPointContext Context { get; }
        public void AppendToolTipText(string text) { ToolTipText += text; }
    }
}
