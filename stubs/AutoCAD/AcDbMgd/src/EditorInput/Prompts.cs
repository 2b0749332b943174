// Part of the stand-in for the CAD host's .NET API (replaces the host's EditorInput prompt types):
// the options the code sets on a prompt and the results the editor gives back from the script.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// The members here are numbered 0 to 5 in declaration order. The host's PromptStatus gives
    /// them other fixed values, so code that casts a status to int sees different numbers.
    /// </summary>
    public enum PromptStatus { None, OK, Cancel, Error, Keyword, Other }

    public class Keyword
    {
        internal Keyword(string globalName, string localName, string displayName)
        {
            GlobalName = globalName;
            LocalName = localName;
            DisplayName = displayName;
        }
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
    }

    public class KeywordCollection : IEnumerable
    {
        readonly List<Keyword> keywords = new List<Keyword>();

        public int Count => keywords.Count;
        public Keyword this[int index] => keywords[index];
        /// <summary>Global name of the keyword that Enter chooses.</summary>
        public string Default { get; set; }

        public void Add(string globalAndLocalName) => Add(globalAndLocalName, globalAndLocalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName)
        {
            keywords.Add(new Keyword(globalName, localName, displayName));
        }

        public IEnumerator GetEnumerator() => keywords.GetEnumerator();

        /// <summary>The keyword an answer names: its whole name first, else the only one it begins.</summary>
        internal Keyword Find(string answer)
        {
            if (string.IsNullOrEmpty(answer))
                return null;
            foreach (var k in keywords)
                if (k.Enabled && (Same(k.GlobalName, answer) || Same(k.LocalName, answer) || Same(k.DisplayName, answer)))
                    return k;
            Keyword found = null;
            foreach (var k in keywords)
                if (k.Enabled && k.LocalName.StartsWith(answer, StringComparison.OrdinalIgnoreCase))
                {
                    if (found != null)
                        return null;
                    found = k;
                }
            return found;
        }

        internal string Display()
        {
            var shown = new List<string>();
            foreach (var k in keywords)
                if (k.Visible)
                    shown.Add(k.DisplayName);
            return shown.Count == 0 ? "" : " [" + string.Join("/", shown) + "]";
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;

        internal string Text => (Message ?? "").TrimEnd(' ') + (AppendKeywordsToMessage ? Keywords.Display() : "") + " ";
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        internal readonly List<KeyValuePair<Type, bool>> AllowedClasses = new List<KeyValuePair<Type, bool>>();
        internal string RejectMessage = "Invalid object.";

        public PromptEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }

        /// <summary>
        /// The host throws when AddAllowedClass is called before SetRejectMessage. This stub starts
        /// with a reject message already set, so it accepts either order.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch)
        {
            RemoveAllowedClass(type);
            AllowedClasses.Add(new KeyValuePair<Type, bool>(type, exactMatch));
        }

        public void RemoveAllowedClass(Type type) => AllowedClasses.RemoveAll(c => c.Key == type);

        public void SetRejectMessage(string message) { RejectMessage = message; }

        internal bool Allows(DBObject obj)
        {
            if (AllowedClasses.Count == 0)
                return true;
            foreach (var c in AllowedClasses)
                if (c.Value ? obj.GetType() == c.Key : c.Key.IsInstanceOfType(obj))
                    return true;
            return false;
        }
    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
    }

    public class PromptStringOptions : PromptOptions
    {
        string defaultValue = "";
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public bool UseDefaultValue { get; set; }
        /// <summary>Setting a default also makes Enter take it.</summary>
        public string DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
    }

    public class PromptIntegerOptions : PromptOptions
    {
        int defaultValue;
        public PromptIntegerOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public int LowerLimit { get; set; } = int.MinValue;
        public int UpperLimit { get; set; } = int.MaxValue;
        public bool UseDefaultValue { get; set; }
        public int DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
    }

    public class PromptDoubleOptions : PromptOptions
    {
        double defaultValue;
        public PromptDoubleOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowNegative { get; set; } = true;
        public bool AllowZero { get; set; } = true;
        public bool AllowArbitraryInput { get; set; }
        public bool UseDefaultValue { get; set; }
        public double DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
    }

    public class PromptResult
    {
        /// <summary>A prompt without a text answer (cancelled, or a point or entity) has an empty one.</summary>
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult ?? "";
        }
        public PromptStatus Status { get; }
        public string StringResult { get; }
        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string stringResult, Point3d value) : base(status, stringResult) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId id, Point3d pickedPoint) : base(status, stringResult)
        {
            ObjectId = id;
            PickedPoint = pickedPoint;
        }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, string stringResult, int value) : base(status, stringResult) { Value = value; }
        public int Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string stringResult, double value) : base(status, stringResult) { Value = value; }
        public double Value { get; }
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, null) { Value = value; }
        public SelectionSet Value { get; }
    }
}
