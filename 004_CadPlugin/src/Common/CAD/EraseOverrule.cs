/*
 * Object overrule that refuses erasing: its Erase throws an AutoCAD NotApplicable exception
 * instead of calling the base.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using System;

namespace CadPlugin.Common.CAD
{
    public class EraseOverrule : ObjectOverrule
    {
        public override void Erase(DBObject dbObject, bool erasing)
        {
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable);
        }
    }

}
