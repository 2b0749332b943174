/*
 * Kinds of element in a DA40 axis: straight line, circular arc and clothoid.
 */
using FileConverter.Axis.Models; using FileConverter.Clothoide; using MyUtilities.Geometry; using System;
using System.Collections.Generic; using System.Linq; using Autodesk.AutoCAD.Geometry; using LineCAD = Autodesk.AutoCAD.DatabaseServices.Line;
using System.IO; using System.Runtime.InteropServices;
namespace FileConverter.Models.DA40
{
    enum DA40SectionType { Line, Arc, Clothoide }
}
