/*
 * Builds sewage shafts and pipes from a user-selected AutoCAD 3D polyline, then lets the user
 * attach connection pipes to those elements. LoadMainPathElements has to run first. Through
 * Initialize, it asks for the shaft point layout, picks a path type and prompts for the main and
 * optional terrain polylines. It then chooses manual or automatic point selection and turns the
 * loaded points into Shaft and Pipe objects. GetConnectionPipes depends on the MainElements,
 * MainPathType, MainPathPolyline3d and mainInitialization state left by that call. It lazily
 * yields one ConnectionPipeData per accepted pipe and deletes the main selection marker when
 * enumeration ends.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.Calculations.Connections;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using KSopt.Exceptions;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs
{

	#region class MainPathWithArcs : ICreateMainPath
	/// <summary>
	/// Represents a pseudo factory class to create 
	/// sewage elements from external polyline 3d.
	/// </summary>
	class MainPathWithArcs : ICreateMainPath
	{
		Document doc { get; }

		/// <summary>
		/// Set by Initialize. GetConnectionPipes uses it to reject the main pipe as a connection
		/// and to measure positions along the path.
		/// </summary>
		ObjectId MainPathPolyline3d { get; set; }

		#region public IEnumerable<SewageElement> MainElements { get; private set; }
		public IEnumerable<SewageElement> MainElements { get; private set; }
		#endregion
		#region private IPathType MainPathType { get; set; }
		/// <summary>
		/// Used twice: Initialize compares its MinimumPointsCount with the vertex count, and
		/// GetConnectionPipes maps a polyline parameter to an index in MainElements.
		/// </summary>
		IPathType MainPathType { get; set; }
		#endregion
		#region private Initialization mainInitialization { get; set; }
		/// <summary>
		/// Result of the last Initialize call, or null if the user cancelled. GetConnectionPipes
		/// calls DeleteMarker on its Selection, so it must be non-null by then.
		/// </summary>
		Initialization mainInitialization { get; set; }
		#endregion



		#region public MainPathWithArcs(Document doc)
		/// <summary>
		/// Represents constructor for creating 
		/// main path with specified document in parameters.
		/// </summary>
		/// <param name="doc">Autodesk AutoCAD document</param>
		public MainPathWithArcs(Document doc)
		{
			this.doc = doc;
		}
		#endregion









		#region protected virtual ShaftPointsUsed GetUsedPoints()
		/// <summary>
		/// The base version shows a modal WPF dialog and returns the layout chosen there. Closing
		/// the dialog without confirming throws UserCanceledException, which Initialize turns into
		/// a null result.
		/// </summary>
		protected virtual ShaftPointsUsed GetUsedPoints()
		{
			ShaftPointWPF mainWindow = new ShaftPointWPF();
			mainWindow.ShowDialog();
			if (!mainWindow.CloseOk) throw new MyExceptions.UserCanceledException("Cancel used points selection.");

			ShaftPointsUsed up = ShaftPoints.PointsUsed;
			up = mainWindow.PointsUsed;
			return up;
		}
		#endregion


		#region private Initialization Initialize()

		/// <summary>
		/// Runs every prompt in order and returns null as soon as any prompt is cancelled.
		/// MainPathType is assigned before the polyline prompts, so it has already changed when a
		/// later cancel returns null.
		/// </summary>
		Initialization Initialize()
		{
			try
			{
				UserData userData = new UserData();
				ShaftPointsUsed usedPoints = GetUsedPoints();

				IPathType pathType = null;
				// Each ShaftPointsUsed value maps to the path type class that describes that
				// sequence of shaft points.
				switch (usedPoints)
				{
					case ShaftPointsUsed.SingleSMP:
						pathType = new PathTypes.SMP();
						break;
					case ShaftPointsUsed.DoubleSMP:
						pathType = new PathTypes.SMP2_SMP();
						break;
					case ShaftPointsUsed.RAP:
						pathType = new PathTypes.RAP_RAP();
						break;
					case ShaftPointsUsed.DoubleSMP_RAP:
						pathType = new PathTypes.RAP_SMP2_SMP_RAP();
						break;
					case ShaftPointsUsed.DoubleRAP_SMP:
						pathType = new PathTypes.RAP_SMP_RAP();
						break;
				}

				MainPathType = pathType;


				ObjectId poly3d = ObjectId.Null;
				ObjectId? terrain = null;
				bool polyOk = false;
				// The loop repeats only when the picked polyline is already part of a network.
				// Cancelling the main prompt ends initialization through the exception.
				do
				{
					var opt = new PromptEntityOptions($"Select main Polyline3d: ");
					opt.SetRejectMessage("Not a Polyline3d!");
					opt.AddAllowedClass(typeof(Polyline3d), true);
					var res = doc.Editor.GetEntity(opt);
					if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
						throw new MyExceptions.UserCanceledException();

					bool doesBelongNetwork = XDataManager.DoesBelongToNetwork(doc, res.ObjectId);
					if (doesBelongNetwork)
					{
						doc.Editor.WriteMessage("Polyline already belongs to network! Select another one.");
						continue;
					}
					polyOk = true;
					poly3d = res.ObjectId;


					// Reuses the same options, so only a Polyline3d is accepted here too.
					// AllowNone lets Enter skip the terrain, leaving it null, while any other
					// non-OK status counts as a cancel.
					opt.Message = "Select terrain Polyline3d: ";
					opt.AllowNone = true;
					res = doc.Editor.GetEntity(opt);
					if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
						terrain = res.ObjectId;
					else if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.None)
						throw new MyExceptions.UserCanceledException();
				}
				while (!polyOk);

				// A polyline with exactly the path type's minimum vertex count skips the segment
				// question and always uses automatic selection. For example, if the minimum is 4,
				// a four-vertex polyline never asks about LHP or KMP points.
				bool useManualSelect = false;
				using (var tw = doc.StartTransaction())
				{
					var p3d = tw.GetObjectRead<Polyline3d>(poly3d);
					var pts = p3d.GetPoints(tw);
					if (pts.Count() == MainPathType.MinimumPointsCount) useManualSelect = true;
					else useManualSelect = false;
					tw.Commit();
				}


				if (!useManualSelect)
				{
					PromptKeywordOptions keyOpt = new PromptKeywordOptions("Segments exist (LHP or KMP points)? ");
					keyOpt.Keywords.Add("Yes");
					keyOpt.Keywords.Add("No");
					keyOpt.Keywords.Default = keyOpt.Keywords[0].DisplayName;
					keyOpt.AllowArbitraryInput = false;
					keyOpt.AllowNone = false;
					var kres = doc.Editor.GetKeywords(keyOpt);
					if (kres.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
						throw new MyExceptions.UserCanceledException();
					// Only the keyword "Yes" (compared lower-cased) sends the user to
					// ManualSelection; "No" gives AutoSelection.
					userData.IsManual = kres.StringResult.ToLower() == "yes";
				}
				else userData.IsManual = false;



				userData.UsedPoints = usedPoints;
				userData.Poly3d = poly3d;
				MainPathPolyline3d = poly3d;

				PointsSelection selection = null;
				if (userData.IsManual)
					selection = new ManualSelection(doc, userData.Poly3d, pathType, terrain);
				else
					selection = new AutoSelection(doc, userData.Poly3d, pathType, terrain);

				return new Initialization
				{
					PathType = pathType,
					Selection = selection
				};
			}
			catch (MyExceptions.UserCanceledException) { return null; }
		}
		#endregion




		#region public IEnumerable<ConnectionPipeData> GetConnectionPipes()
		/// <summary>
		/// An iterator, so no prompt appears until the caller enumerates it. The finally block runs
		/// when the enumeration finishes or the enumerator is disposed, including after an
		/// exception.
		/// </summary>
		public IEnumerable<ConnectionPipeData> GetConnectionPipes()
		{
			try
			{
				// The marker is tied to the main polyline. Input and connection pipes are added to
				// it as they are accepted.
				using (SelectionMarker marker = new SelectionMarker(doc, MainPathPolyline3d))
				{
					IPathType pathtype = new ConnectionAP();

					var connectionPipesId = new HashSet<ObjectId>();

					int connectionPipesCounter = 0;
					int inputPipesCounter = 0;

					// Enter ends the loop normally, and any other non-OK status stops the
					// iteration. Picking the main polyline or an already chosen one just prints a
					// message and prompts again.
					while (true)
					{
						var opt = new PromptEntityOptions("Select connection pipe (press Enter to continue):");
						opt.AllowNone = true;
						opt.SetRejectMessage("Not a 3d Polyline!");
						opt.AddAllowedClass(typeof(Polyline3d), true);
						var res = doc.Editor.GetEntity(opt);
						if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.None)
							break;
						else if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
							yield break;
						else
						{
							if (MainPathPolyline3d == res.ObjectId)
							{
								doc.Editor.WriteMessage("\nMain pipe can't be selected!!\n");
								continue;
							}
							if (connectionPipesId.Contains(res.ObjectId))
							{
								doc.Editor.WriteMessage("\nPolyline has already been selected!\n");
								continue;
							}
							connectionPipesId.Add(res.ObjectId);
						}
						var connPoly3dId = res.ObjectId;
						double connectionParameter = 0;
						using (var pl = connPoly3dId.GetObject(OpenMode.ForRead) as Polyline3d)
						using (var mainPl = MainPathPolyline3d.GetObject(OpenMode.ForRead) as Polyline3d)
						{
							// A connection pipe is accepted only if its end point lies on the main
							// polyline. The parameter at that point decides which main element it
							// attaches to.
							if (!mainPl.IsPointOnPolyline(pl.EndPoint))
							{
								doc.Editor.WriteMessage("\nEnd point of connection pipe is not on polyline!\n");
								continue;
							}
							connectionParameter = mainPl.GetParameterAtPoint(pl.EndPoint);
						}




						PointsSelection selection = new ConnectionManualSelection(doc, connPoly3dId, pathtype);

						// MainElements keeps the order of the loaded points, so this index is only
						// meaningful for the path type that produced them.
						int elementIndex = MainPathType.GetElementIndex(connectionParameter);
						var element = MainElements.ElementAt(elementIndex);

						var shaft = element as Shaft;
						var pipe = element as Pipe;

						var loadedPoints = selection.GetPoints();

						// createForConnection turns the two points into the start shaft (first)
						// and the pipe (last). The casts below and in ConnectionPipeData depend on
						// that order.
						if (loadedPoints.Count() != 2) throw new PathException("Connection must have 2 points.");


						var elements = createForConnection(loadedPoints, element);
						Pipe connectionPipe = (Pipe)elements.Last();

						ConnectionPipeData cpd;
						using (var tw = doc.StartTransaction())
						{
							var pl3d = tw.GetObjectRead<Polyline3d>(MainPathPolyline3d);
							var connPl3d = tw.GetObjectRead<Polyline3d>(connPoly3dId);

							ConnectionPosition pos = new ConnectionPosition();
							Autodesk.AutoCAD.Geometry.Vector3d connectionPipeVector;
							// Shaft case: the connection's last vertex is replaced by the shaft's
							// SMP centre, so the pipe ends in the shaft. Its direction comes from
							// the last 0.01 of parameter. It counts as an input pipe with distance
							// 0.
							if (shaft != null)
							{
								var points = connPl3d.GetPoints(tw).ToList();
								points.RemoveAt(points.Count - 1);
								points.Add(shaft.CenterSMP.ToCADPoint());
								connPl3d.UpgradeOpen();
								connPl3d.ReplacePoints(tw, points.ToArray());

								var p1 = connPl3d.GetPointAtParameter(connPl3d.EndParam - .01);
								var p2 = connPl3d.EndPoint;

								connectionPipeVector = p1.GetVectorTo(p2);
								marker.AddInput(connPoly3dId);

								inputPipesCounter++;
								double distance = 0;
								pos.Distance2d = distance;

								double angle = PipeConnectionCalculation.GetInputShaftAngleDeg(connectionPipeVector.FromCADVector());
								pos.AngleDeg = angle;
							}
							else if (pipe != null)
							{
								var p1 = connPl3d.GetPointAtParameter(connPl3d.EndParam - .01);
								var p2 = connPl3d.GetPointAtParameter(connPl3d.EndParam);

								connectionPipeVector = p1.GetVectorTo(p2);
								marker.AddConnection(connPoly3dId);
								connectionPipesCounter++;


								// Passing false keeps the closest point on the polyline itself,
								// without extending it, so GetDistAtPoint gets a point on the
								// curve. Example: the pipe start maps to 12.0 and the connection
								// end to 15.5, giving a Distance2d of 3.5.
								var pipeStartFixed = pl3d.GetClosestPointTo(pipe.Start.ToCADPoint(), false);
								double distance1 = pl3d.GetDistAtPoint(pipeStartFixed);
								double distance2 = pl3d.GetDistAtPoint(connPl3d.EndPoint);

								double distance = distance2 - distance1;

								pos.Distance2d = distance;

								// Main-path direction at the connection, taken over the last 0.01
								// of length before it. It is compared with the connection pipe's
								// own end direction.
								p1 = pl3d.GetPointAtDist(distance2 - .01);
								p2 = pl3d.GetPointAtDist(distance2);

								var pipeVector = p1.GetVectorTo(p2);

								double angle = PipeConnectionCalculation.GetConnectionPipeAngleDeg(pipeVector.FromCADVector(), connectionPipeVector.FromCADVector());
								pos.AngleDeg = angle;
							}

							cpd = new ConnectionPipeData
							{
								MainElement = element,
								StartShaft = (Shaft)elements.First(),
								ConnectionPipe = (Pipe)elements.Last(),
								Position = pos
							};

							// Committing keeps the vertex replacement made in the shaft case.
							tw.Commit();
						}


						doc.Editor.WriteMessage($"\nPipe selected!\n Connection pipes:{connectionPipesCounter} " +
							$" Input pipes:{inputPipesCounter}\n");

						yield return cpd;
					}
				}
			}
			finally
			{
				// Paired with ManuallyDeleteMarker being set in LoadMainPathElements, so the main
				// selection marker outlives point loading and is removed here.
				mainInitialization.Selection.DeleteMarker();
			}
		}
		#endregion



		#region private IEnumerable<SewageElement> createForConnection(IEnumerable<ILoadedPoints> pts, SewageElement mainPathElement)

		/// <summary>
		/// Builds one element per loaded point, in order, and skips points of any other type. Fake
		/// shaft points are checked first, so they take precedence over the other casts.
		/// </summary>
		IEnumerable<SewageElement> createForConnection(IEnumerable<ILoadedPoints> pts, SewageElement mainPathElement)
		{
			var arr = pts.ToArray();

			var elements = new List<SewageElement>();

			for (int j = 0; j < arr.Length; j++)
			{
				var p = arr[j];

				var shLoadedPoints = p as LoadedPoints.ShaftLoadedPoints;
				var pipeLoadedPoints = p as LoadedPoints.PipeLoadedPoints;
				var fakeLoadedPoints = p as LoadedPoints.FakeShaftLoadedPoints;

				if(fakeLoadedPoints != null)
				{
					// Placeholder shaft at the outgoing RAP: diameter 0.0001, depth 1, and DMP
					// placed TotalDepth along +Z from the SMP.
					FakeShaft fakeShaft = new FakeShaft();
					fakeShaft.CenterSMP = fakeLoadedPoints.OutRAP.FromCADPoint();
					fakeShaft.Diameter = .0001;
					fakeShaft.PipeOutHeight = fakeLoadedPoints.OutRAP.Z;
					fakeShaft.TotalDepth = 1;
					fakeShaft.CenterDMP = fakeShaft.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, fakeShaft.TotalDepth));
					elements.Add(fakeShaft);
				}
				else if (shLoadedPoints != null)
				{
					Shaft shaft = new Shaft();					
					ReadConnectionShaft(shLoadedPoints, shaft);
					elements.Add(shaft);
				}
				else if (pipeLoadedPoints != null)
				{
					Pipe pipe = new Pipe();
					ReadConnectionPipe(pipeLoadedPoints, pipe);
					elements.Add(pipe);
				}
			}
			return elements;
		}
		#endregion

		#region public void LoadMainPathElements()
		/// <summary>
		/// Returns early, leaving MainElements unchanged, on a cancel or when no points are loaded.
		/// </summary>
		public void LoadMainPathElements()
		{
			mainInitialization = Initialize();
			if (mainInitialization == null) return;

			var loadedPoints = mainInitialization.Selection.GetPoints();
			if (loadedPoints == null || loadedPoints.Count() == 0) return;
			mainInitialization.Selection.ManuallyDeleteMarker = true;

			var arr = loadedPoints.ToArray();

			var elements = new List<SewageElement>();

			// Only shaft and pipe points become elements. Others are skipped, so MainElements can
			// be shorter than the loaded point list.
			for (int j = 0; j < arr.Length; j++)
			{
				var p = arr[j];

				var shLoadedPoints = p as LoadedPoints.ShaftLoadedPoints;
				var pipeLoadedPoints = p as LoadedPoints.PipeLoadedPoints;

				if (shLoadedPoints != null)
				{
					Shaft shaft = new Shaft();
					ReadShaft(shLoadedPoints, shaft);
					elements.Add(shaft);
				}
				else if (pipeLoadedPoints != null)
				{
					Pipe pipe = new Pipe();
					ReadPipe(pipeLoadedPoints, pipe);
					elements.Add(pipe);
				}
			}
			MainElements = elements;
		}
		#endregion




		#region internal static void ReadConnectionShaft(ShaftLoadedPoints lsp, Shaft s)
		/// <summary>
		/// Requires SMP, and requires OutRAP whenever InRAP is set, because its Value is read
		/// without a check. The in-height comes from SMP2 if present, else from SMP.
		/// </summary>
		internal static void ReadConnectionShaft(LoadedPoints.ShaftLoadedPoints lsp, Shaft s)
		{
			var p = lsp.SMP ?? throw new NotSupportedException("SMP point must exist at this place.");

			s.CenterSMP = p.FromCADPoint();
			s.PipeInHeight = lsp.SMP2 != null ? lsp.SMP2.Value.Z : p.Z;
			s.PipeOutHeight = s.CenterSMP.Z;

			s.Diameter = KsoptDefaults.Current.ShaftDiameter;

			// With RAPs, the diameter is twice the horizontal distance from InRAP to SMP. For
			// example, InRAP at (0,0) and SMP at (0.5,0) give 1.0 and a cover of 0.6.
			if (lsp.InRAP != null)
			{
				s.PipeInHeight = lsp.InRAP.Value.Z;
				s.PipeOutHeight = lsp.OutRAP.Value.Z;
				double length = lsp.InRAP.Value.GetWithHeight(0)
				   .GetVectorTo(lsp.SMP.Value.GetWithHeight(0)).Length;
				s.Diameter = length * 2;
			}

			double diameter = s.Diameter;
			s.DiameterCover = .6 * diameter;

			// Depth is in-height minus SMP height, plus 0.5 and the cone depth. For example, 103 −
			// 100 + 0.5 + 0.6 gives 4.1. The DMP is offset by 0.1×diameter in X and Y.
			s.TotalDepth = s.PipeInHeight - s.CenterSMP.Z + .5 + s.ConeDepth;
			s.CenterDMP = (p.Add(new Autodesk.AutoCAD.Geometry.Vector3d(.1 * diameter, .1 * diameter, s.TotalDepth))).FromCADPoint();
		}
		#endregion
		#region internal static void ReadConnectionPipe(PipeLoadedPoints plp, Pipe p)
		/// <summary>
		/// Each loaded segment becomes a PipeSegment, and a middle point makes it an arc. ToArray
		/// runs the lazy Select before the segments are added.
		/// </summary>
		internal static void ReadConnectionPipe(LoadedPoints.PipeLoadedPoints plp, Pipe p)
		{
			p.Diameter = KsoptDefaults.Current.ConnectionPipeDiameter;

			var segments = plp.Segments.Select((sg) =>
			{
				PipeSegment s = new PipeSegment
				{
					Start = sg.Start.FromCADPoint(),
					End = sg.End.FromCADPoint(),
				};

				if (sg.Middle != null)
					s.SetArcPoint(sg.Middle.Value.FromCADPoint());


				return s;
			});
			p.AddPipeSegment(segments.ToArray());
		}
		#endregion

		#region internal static void ReadShaft(ShaftLoadedPoints lsp, Shaft s)
		/// <summary>
		/// Same height and diameter rules as ReadConnectionShaft. A loaded DMP is used directly,
		/// with depth equal to its Z minus the SMP Z. Without a DMP, the depth adds 1 instead of
		/// 0.5 and the DMP is offset by 0.1×diameter.
		/// </summary>
		internal static void ReadShaft(ShaftLoadedPoints lsp, Shaft s)
		{
			var p = lsp.SMP ?? throw new NotSupportedException("SMP point must exist at this place.");

			s.CenterSMP = p.FromCADPoint();
			s.PipeInHeight = lsp.SMP2 != null ? lsp.SMP2.Value.Z : p.Z;
			s.PipeOutHeight = s.CenterSMP.Z;

			s.Diameter = KsoptDefaults.Current.ShaftDiameter;

			if (lsp.InRAP != null)
			{
				s.PipeInHeight = lsp.InRAP.Value.Z;
				s.PipeOutHeight = lsp.OutRAP.Value.Z;
				double length = lsp.InRAP.Value.GetWithHeight(0)
				   .GetVectorTo(lsp.SMP.Value.GetWithHeight(0)).Length;
				s.Diameter = length * 2;
			}

			double diameter = s.Diameter;
			s.DiameterCover = .6 * diameter;

			double heightdif = 0;
			if (lsp.DMP != null)
			{
				heightdif = lsp.DMP.Value.Z - s.CenterSMP.Z;
			}
			else heightdif = s.PipeInHeight - s.CenterSMP.Z + 1 + s.ConeDepth;

			if (lsp.DMP != null)
				s.CenterDMP = lsp.DMP.Value.FromCADPoint();
			else s.CenterDMP = (p.Add(new Autodesk.AutoCAD.Geometry.Vector3d(.1 * diameter, .1 * diameter, heightdif))).FromCADPoint();
			s.TotalDepth = heightdif;
		}
		#endregion
		#region internal static void ReadPipe(PipeLoadedPoints plp, Pipe p)
		/// <summary>
		/// Same segment conversion as ReadConnectionPipe, but uses the default main pipe diameter.
		/// </summary>
		internal static void ReadPipe(PipeLoadedPoints plp, Pipe p)
		{
			p.Diameter = KsoptDefaults.Current.PipeDiameter;

			var segments = plp.Segments.Select((sg) =>
			{
				PipeSegment s = new PipeSegment
				{
					Start = sg.Start.FromCADPoint(),
					End = sg.End.FromCADPoint(),
				};

				if (sg.Middle != null)
					s.SetArcPoint(sg.Middle.Value.FromCADPoint());


				return s;
			});
			p.AddPipeSegment(segments.ToArray());
		}
		#endregion




		#region private class UserData
		/// <summary>
		/// Holds the choices gathered inside Initialize, used to route to manual or automatic
		/// selection.
		/// </summary>
		class UserData
		{
			#region public ShaftPointsUsed UsedPoints { get; set; }
			public ShaftPointsUsed UsedPoints { get; set; }
			#endregion
			#region public bool IsManual { get; set; }
			public bool IsManual { get; set; }
			#endregion
			#region public ObjectId Poly3d { get; set; }
			public ObjectId Poly3d { get; set; }
			#endregion
		}
		#endregion
		#region private class Initialization
		/// <summary>
		/// The result of Initialize. Its Selection is kept after loading so GetConnectionPipes can
		/// delete its marker.
		/// </summary>
		class Initialization
		{
			#region public IPathType PathType { get; set; }
			public IPathType PathType { get; set; }
			#endregion
			#region public PointsSelection Selection { get; set; }
			public PointsSelection Selection { get; set; }
			#endregion
		}
		#endregion
	}
	#endregion

	#region class PointsLoader
	class PointsLoader
	{
		#region public IEnumerable<ILoadedPoints> LoadPoints(Document doc, ObjectId polyline3d, PointsSelection selectionMgr)
		public IEnumerable<ILoadedPoints> LoadPoints
			(Document doc, ObjectId polyline3d, PointsSelection selectionMgr)
		{
			// Rejects a null id, then opens the object inside a transaction and throws
			// ArgumentException if it is not a Polyline3d.
			if (polyline3d.IsNull) throw new ArgumentNullException();

			var ptsStore = new List<ILoadedPoints>();

			using (var tw = doc.StartTransaction())
			{
				var p3d = tw.GetObjectRead<Polyline3d>(polyline3d);
				if (p3d == null) throw new ArgumentException("Provided object is not Polyline3d!");

				tw.Commit();
			}
			return ptsStore;
		}
		#endregion
	}
	#endregion
}
