/*
 * Chooses a DrawBase view by DrawType and forwards drawing, edge flips, memento calls and isoline
 * marking to it. Draw builds a new view from the model's own _drawType on every call, so any
 * handles the previous view held are dropped, and FlipEdge and the memento methods act on
 * whichever view was created last. A polyface mesh request falls back to separate faces when the
 * model has more than 32000 vertices, and DrawTypeValue records the type actually used.
 */
using DTM.DTM;
using DTM.Save;
using System;
using Autodesk.AutoCAD.Geometry;
using Utility;

namespace DTM.Draw
{
    public class DrawDtm
    {
        private DrawType _drawType;
        private DrawBase _draw;

        public DrawDtm()
        {
            DrawTypeValue = DrawType.PolyFaceMesh;
            _draw = new PolyFaceDraw();
        }

        public DrawDtm(DrawType drawType, DtmObject dtmObject)
        {
            DrawTypeValue = drawType;
            // A DrawType not listed here leaves _draw null, so later forwarded calls would throw.
            switch (DrawTypeValue)
            {
                case DrawType.None:
                    _draw = new NoneDraw();
                    break;
                case DrawType.Lines:
                    _draw = new LinesDraw();
                    break;
                case DrawType.Faces:
                    _draw = new FacesDraw();
                    break;
                case DrawType.PolyFaceMesh:
                    // At 32001 vertices or more the view becomes FacesDraw and DrawTypeValue
                    // becomes Faces, so callers can see the substitution.
                    if (dtmObject.Vertices.Count > 32000)
                    {
                        _draw = new FacesDraw();
                        DrawTypeValue = DrawType.Faces;
                    }
                    else
                    {
                        _draw = new PolyFaceDraw();
                    }
                    break;
                case DrawType.SubDMesh:
                    _draw = new DMeshDraw();
                    break;
                case DrawType.ConvexHull:
                    _draw = new ConvexHullDraw();
                    break;
                case DrawType.Grid:
                    _draw = new GridDraw();
                    break;
                case DrawType.Isolines:
                    _draw = new IsolinesDraw();
                    break;
            }
        }

        public DrawType DrawTypeValue
        {
            get
            {
                return _drawType;
            }
            set
            {
                _drawType = value;
            }
        }

        /// <summary>
        /// Sets the type of drawing from dtmObject and draws it
        /// </summary>
        /// <param name="dtmObject">Object to draw</param>
        public void Draw(DtmObject dtmObject)
        {
            // The model's stored type overrides whatever the constructor chose.
            DrawTypeValue = dtmObject._drawType;
            switch (DrawTypeValue)
            {
                case DrawType.None:
                    _draw = new NoneDraw();
                    break;
                case DrawType.Lines:
                    _draw = new LinesDraw();
                    break;
                case DrawType.Faces:
                    _draw = new FacesDraw();
                    break;
                case DrawType.PolyFaceMesh:
                    if (dtmObject.Vertices.Count > 32000)
                    {
                        _draw = new FacesDraw();
                        DrawTypeValue = DrawType.Faces;
                    }
                    else
                    {
                        _draw = new PolyFaceDraw();
                    }
                    break;
                case DrawType.SubDMesh:
                    _draw = new DMeshDraw();
                    break;
                case DrawType.ConvexHull:
                    _draw = new ConvexHullDraw();
                    break;
                case DrawType.Grid:
                    _draw = new GridDraw();
                    break;
                case DrawType.Isolines:
                    _draw = new IsolinesDraw();
                    break;
            }

            _draw.Draw(dtmObject);
        }

        public void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
            _draw.FlipEdge(dtmObject, clickPoint, handle);
        }

        /// <summary>
        /// Gets necessary value that need to be restored
        /// </summary>
        /// <param name="memento">Memento from dtmObject</param>
        public void GetMemento(MementoDtmObject memento)
        {
            _draw.GetMemento(memento);
        }

        /// <summary>
        /// Sets values that were saved for actual dtmObject to manipulate with objects on the CAD enviroment
        /// </summary>
        /// <param name="memento">From actual dtmObject</param>
        public void SetMemento(MementoDtmObject memento)
        {
            // Writes into the current view, so it must follow the Draw or constructor call that
            // created the view it belongs to.
            _draw.SetMemento(memento);
        }

        public void MarkIsoline(Alvolor.LineInfo lineInfo)
        {

            // Does nothing unless the current view is an IsolinesDraw.
            if (_draw is IsolinesDraw)
            {
                IsolinesDraw isolineDraw = (_draw as IsolinesDraw);
                bool exit = true;
                // Calls MarkIsoline(lineInfo) again until it returns false.
                while (exit)
                {
                    exit = isolineDraw.MarkIsoline(lineInfo);
                }
            }
        }

        public void MarkIsoline(Point2d clickPoint, long handle)
        {
            // Clicks are ignored for views other than IsolinesDraw.
            if (_draw is IsolinesDraw)
                (_draw as IsolinesDraw).MarkIsoline(clickPoint, handle);
        }
    }
}
