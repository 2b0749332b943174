using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CadPlugin.PipeEntitiesJigs
{
	/// <summary>
	/// Drags the end of a line from its start, moving the entities that go with the picked end
	/// (its shaft circle, its texts) along; the point the line goes to comes from the jigger
	/// calculation. A keyword ends the drag with JigKeywordEntered set.
	/// </summary>
	class LineWithEntitiesJigger : DrawJig
	{
		readonly Line line;
		readonly IList<Entity> entities;
		readonly JiggerCalculation calculation;
		readonly Matrix3d ucs;
		Point3d lastPoint;
		string message = "";
		string[] keywords = new string[0];

		public bool JigKeywordEntered { get; private set; }
		public string EnteredKeyword { get; private set; }

		public LineWithEntitiesJigger(Line line, IList<Entity> entities, JiggerCalculation calculation, Matrix3d ucs)
		{
			this.line = line;
			this.entities = entities;
			this.calculation = calculation;
			this.ucs = ucs;
			lastPoint = line.StartPoint;
		}

		/// <summary> The prompt and its keywords (separated by blanks). </summary>
		public void SetMessage(string message, string keywords)
		{
			this.message = message;
			this.keywords = keywords.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		}

		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
			var opts = new JigPromptPointOptions(message);
			foreach (var k in keywords)
				opts.Keywords.Add(k);
			opts.UseBasePoint = true;
			opts.BasePoint = line.StartPoint;
			opts.UserInputControls = UserInputControls.Accept3dCoordinates | UserInputControls.GovernedByUCSDetect;
			var res = prompts.AcquirePoint(opts);
			if (res.Status == PromptStatus.Keyword)
			{
				JigKeywordEntered = true;
				EnteredKeyword = res.StringResult;
				return SamplerStatus.OK;
			}
			if (res.Status != PromptStatus.OK)
				return SamplerStatus.Cancel;

			var point = calculation.Calculate(res.Value);
			if (point.IsEqualTo(lastPoint))
				return SamplerStatus.NoChange;
			var move = Matrix3d.Displacement(lastPoint.GetVectorTo(point));
			foreach (var e in entities)
				e.TransformBy(move);
			line.EndPoint = point;
			lastPoint = point;
			return SamplerStatus.OK;
		}

		protected override bool WorldDraw(WorldDraw draw)
		{
			draw.Geometry.Draw(line);
			foreach (var e in entities)
				draw.Geometry.Draw(e);
			return true;
		}
	}
}
