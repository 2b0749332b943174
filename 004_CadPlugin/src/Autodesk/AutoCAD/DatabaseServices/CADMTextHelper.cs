/*
 * Places AutoCAD MText entities along a direction vector from an anchor point, and pulls single
 * lines out of MText contents. Each text is first laid out in an unrotated local frame, where the
 * chosen alignment, TextDelta and an X offset decide its Location. One matrix then optionally
 * turns it 180° to keep it readable, rotates it by the direction's angle about the origin and
 * moves it to the anchor. The collection overload lines texts up one after another by passing each
 * a running X offset to the same private routine that the single-text overload calls with offset
 * 0. All calls change the texts' Rotation, Location and geometry in place, so the entities must be
 * writable.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using MyUtilities.Helpers;
using Point2d = MyUtilities.Geometry.Point2d;
using Vector2d = MyUtilities.Geometry.Vector2d;

namespace Autodesk.AutoCAD.DatabaseServices
{


	static public class CADMTextHelper
	{
		/// <summary>
		/// GetTextInLine turns this upper-cased line-break code into '\n' before splitting.
		/// string.Replace matches case-sensitively, so only this casing is recognised.
		/// </summary>
		static public readonly string NewlineCharacter = MText.LineBreak.ToUpper();

		/// <summary>
		/// The Left, Right and Middle groups decide the horizontal offsets in AlignWithVector and
		/// GetTextAlignmentVector. The top row adds TextDelta to Y and the bottom row subtracts it.
		/// </summary>
		public enum TextAlignment
		{
			TopLeft,
			TopRight,
			BottomRight,
			BottomLeft,

			TopMiddle,
			RightMiddle,
			BottomMiddle,
			LeftMiddle,

			MidCenter
		}

		/// <summary>
		/// Picks how the 180° flip is done: TextCenterPoint only turns the text about its box
		/// center, while TextMiddlePointOnLine first reflects the location's Y across height/2.
		/// </summary>
		public enum HorizontRotation
		{
			TextCenterPoint,
			TextMiddlePointOnLine
		}

		/// <summary>
		/// Defaults are TopLeft, no offset, no flip and center-point rotation.
		/// </summary>
		public class MTextParameters
		{
			public TextAlignment TextAlignment { get; set; }
			/// <summary>
			/// Added to Y for top-row alignments, subtracted for bottom-row ones, and ignored for
			/// LeftMiddle, RightMiddle and MidCenter.
			/// </summary>
			public double TextDelta { get; set; }
			/// <summary>
			/// When true, a direction whose angle from +X is above 90 or below -90 degrees adds a
			/// 180° turn.
			/// </summary>
			public bool RotateToKeepHorizont { get; set; }
			public HorizontRotation RotationType { get; set; }

			public MTextParameters()
			{
				TextAlignment = TextAlignment.TopLeft;
				TextDelta = 0;
				RotateToKeepHorizont = false;
				RotationType = HorizontRotation.TextCenterPoint;
			}
		}

		static public void AlignWithVector( this IEnumerable<MText> texts, Point2d position, Vector2d direction, MTextParameters parameters )
		{
			// Gives the X offset passed to AlignWithVectorInternal for one text. Left alignments
			// use the running offset alone, right ones add the full padded width and middle ones
			// add half of it.
			Func<TextAlignment, double, double, double> func = ( alignment, width, desiredDelta ) =>
			{
				double result = 0;
				switch ( alignment )
				{
					case TextAlignment.TopLeft:
					case TextAlignment.BottomLeft:
					case TextAlignment.LeftMiddle:
						result = desiredDelta;
						break;

					case TextAlignment.TopRight:
					case TextAlignment.BottomRight:
					case TextAlignment.RightMiddle:
						result = desiredDelta + width; ;
						break;

					case TextAlignment.TopMiddle:
					case TextAlignment.BottomMiddle:
					case TextAlignment.MidCenter:
						result = desiredDelta + width / 2;
						break;
				}

				return result;
			};

			// Measured from the extents as the text currently stands, before
			// AlignWithVectorInternal resets its rotation. Half the height is added as spacing, so
			// extents 4 wide and 2 high give 5.
			Func<MText, double> widthWithPadding = t =>
			{
				double width = t.GeometricExtents.MaxPoint.X - t.GeometricExtents.MinPoint.X;
				double padding = ( t.GeometricExtents.MaxPoint.Y - t.GeometricExtents.MinPoint.Y ) * 0.5;

				return width + padding;
			};

			// The sequence is enumerated here and again in the loop; an empty one gives 0 and
			// places nothing.
			double totalWidth = texts.Sum( x => widthWithPadding( x ) );

			double deltaX = 0;
			// Sets the start of the row so the whole group sits left of, right of or centred on
			// the anchor for the chosen alignment; it is negated below.
			switch ( parameters.TextAlignment )
			{
				case TextAlignment.TopLeft:
				case TextAlignment.BottomLeft:
				case TextAlignment.LeftMiddle:
					deltaX = 0;
					break;

				case TextAlignment.TopRight:
				case TextAlignment.BottomRight:
				case TextAlignment.RightMiddle:
					deltaX = totalWidth;
					break;

				case TextAlignment.TopMiddle:
				case TextAlignment.BottomMiddle:
				case TextAlignment.MidCenter:
					deltaX = totalWidth / 2;
					break;
			}

			deltaX = -deltaX;
			foreach ( var text in texts )
			{
				double width = widthWithPadding( text );

				// Example with two texts, each 5 wide padded: TopLeft gives dX 0 then 5. MidCenter
				// starts deltaX at -5, giving dX -2.5 then 2.5.
				double dX = func( parameters.TextAlignment, width, deltaX );

				AlignWithVectorInternal(
							   text,
							   position,
							   direction,
							   parameters,
							   dX );

				// Advances by the padded width, so each later text is shifted further along the
				// direction.
				deltaX = deltaX + width;
			}
		}

		/// <summary>
		/// Places one text with no row offset.
		/// </summary>
		static public void AlignWithVector( this MText text, Point2d position, Vector2d direction, MTextParameters parameters )
		{
			AlignWithVectorInternal( text, position, direction, parameters, 0 );
		}

		static private void AlignWithVectorInternal( MText text, Point2d position, Vector2d direction, MTextParameters parameters, double deltaX )
		{
			Vector2d XZero = new Vector2d( 1, 0 );

			// Measures the direction's angle from +X, then converts it to radians for
			// Matrix3d.Rotation.
			double angleDeg = XZero.GetAngleDeg( direction );
			double angleRad = Calculations.DegreesToRadians( angleDeg );

			bool nedd180RotationAroundZ = false;
			if ( parameters.RotateToKeepHorizont )
			{
				if ( angleDeg > 90 || angleDeg < -90 )
					nedd180RotationAroundZ = true;
			}


			// Zeroing Rotation makes GeometricExtents report the unrotated width and height,
			// because the matrix below supplies the final orientation; any earlier rotation is
			// discarded.
			text.Rotation = 0;

			var Extents3d = text.GeometricExtents;
			double width = Extents3d.MaxPoint.X - Extents3d.MinPoint.X;
			double height = Extents3d.MaxPoint.Y - Extents3d.MinPoint.Y;

			Vector2d vAlignment = GetTextAlignmentVector( width, height, parameters.TextDelta, parameters.TextAlignment ); // moves left bottom corner relative to point object

			// Location in the local frame, with the anchor at the origin: the alignment vector
			// moved left by deltaX.
			text.Location = ( new Vector2d( deltaX, 0 ).Negate().
									Add( vAlignment ) ).
									GetAsPoint().GetAsPoint3d().ToCADPoint();

			#region Transform
			// Starts from an identity matrix (zero displacement), so the no-flip path only rotates
			// and moves.
			var transformMatrix = Matrix3d.Displacement( new Vector3d() );

			if ( nedd180RotationAroundZ )
			{
				if ( parameters.RotationType == HorizontRotation.TextMiddlePointOnLine )
				{
					var tl = text.Location;
					// Reflects Y across height/2: with height 2, a Y of -2 becomes 4.
					text.Location = new Point3d( tl.X, -tl.Y + height, tl.Z );
				}

				// The point half a width right of and half a height below Location, about which
				// the 180° turn is made.
				Point3d pMiddle = new Point3d( text.Location.X + width / 2, text.Location.Y - height / 2, text.Location.Z );
				transformMatrix = transformMatrix.PreMultiplyBy( Matrix3d.Rotation( Math.PI, new Vector3d( 0, 0, 1 ), pMiddle ) );
			}

			// PreMultiplyBy puts each new matrix on the left, so they apply in order: flip,
			// rotation about the origin, then displacement. Rotating after the move would swing
			// the text around the world origin instead of the anchor.
			transformMatrix = transformMatrix.PreMultiplyBy( Matrix3d.Rotation( angleRad, new Vector3d( 0, 0, 1 ), new Point3d() ) );
			transformMatrix = transformMatrix.PreMultiplyBy( Matrix3d.Displacement( position.GetAsPoint3d().GetAsVector().ToCADVector() ) );

			text.TransformBy( transformMatrix );
			#endregion
		}

		/// <summary>
		/// Returns the Location offset from the anchor for an alignment in the unrotated frame: X
		/// is 0, half or full width, and Y is 0, minus half or minus full height, plus the signed
		/// delta. Example: BottomRight, width 4, height 2, delta 0.5 gives (4, -2.5).
		/// </summary>
		static private Vector2d GetTextAlignmentVector( double width, double height, double delta, TextAlignment align )
		{
			double haldWidth = width / 2;
			double haldHeight = height / 2;

			Vector2d v = new Vector2d();
			double odivala = 0;

			switch ( align )
			{
				case TextAlignment.TopLeft:
					//nothing
					odivala = delta;
					break;
				case TextAlignment.TopRight:
					v = new Vector2d( width, 0 );
					odivala = delta;
					break;
				case TextAlignment.BottomRight:
					v = new Vector2d( width, -height );
					odivala = -delta;
					break;
				case TextAlignment.BottomLeft:
					v = new Vector2d( 0, -height );
					odivala = -delta;
					break;
				case TextAlignment.TopMiddle:
					v = new Vector2d( haldWidth, 0 );
					odivala = delta;
					break;
				case TextAlignment.RightMiddle:
					v = new Vector2d( width, -haldHeight );
					break;
				case TextAlignment.BottomMiddle:
					v = new Vector2d( haldWidth, -height );
					odivala = -delta;
					break;
				case TextAlignment.LeftMiddle:
					v = new Vector2d( 0, -haldHeight );
					break;
				case TextAlignment.MidCenter:
					v = new Vector2d( haldWidth, -haldHeight );
					break;
			}

			// Delta moves only along Y; values not in the switch leave both v and the delta at
			// zero.
			v = v.Add( new Vector2d( 0, odivala ) );

			return v;
		}

		/// <summary>
		/// Returns the zero-based line, or null when the index is out of range. Contents "A",
		/// line-break code, "B" give "B" for index 1 and null for 2. Plain '\n' characters in the
		/// contents also split lines.
		/// </summary>
		static public string GetTextInLine( this MText t, int lineIndex )
		{
			string line = null;

			string contents = t.Contents.Replace( NewlineCharacter, "\n" );
			var cs = contents.Split( '\n' );

			if ( lineIndex >= 0 && lineIndex < cs.Length )
				line = cs[ lineIndex ];

			return line;
		}

	}
}
