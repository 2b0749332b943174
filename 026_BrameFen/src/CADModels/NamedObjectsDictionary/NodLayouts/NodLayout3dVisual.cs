/*
 * Keeps the 3D visual variant of pipes and shafts in a layout dictionary of the drawing database.
 * The constructor opens or creates the pipe and shaft sub-dictionaries in a committed transaction
 * and builds a handler for each from its ObjectId. Saving and loading accept only the visual 3D
 * entity subtypes and forward to the handlers. Batch saves run every item in one transaction, and
 * the single-item saves wrap their argument and call the batch versions. Id queries read the
 * sub-dictionary keys and parse them into ints.
 */
namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layouts3dVisuals;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals;
using CadPlugin.Common;

/// <summary>
/// Вариант 3d представления сетей
/// </summary>
class NodLayout3dVisual : NodLayoutBase
{
    /// <summary>
    /// Handler for the pipes sub-dictionary; the constructor assigns it and every pipe method below
    /// relies on it.
    /// </summary>
    NodPipe3dVisuals pipe;
    NodShaft3dVisuals shaft;
    public NodLayout3dVisual(Document doc, ObjectId layoutId)
        : base(doc, layoutId)
    {
        // Ids leave the using block so the handlers are only constructed once the sub-dictionaries
        // are committed.
        ObjectId pipeLayoutId;
        ObjectId shaftLayoutId;
        using (var tr = doc.StartTransaction())
        {
            // Opened for write because the pipe or shaft entry may have to be created under this
            // dictionary.
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutId);
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);
            var shaftLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, ShaftsLayoutNodEntry);
            pipeLayoutId = pipeLayoutDic.ObjectId;
            shaftLayoutId = shaftLayoutDic.ObjectId;
            tr.Commit();
        }

        pipe = new NodPipe3dVisuals(doc, pipeLayoutId);
        shaft = new NodShaft3dVisuals(doc, shaftLayoutId);
    }
    /// <summary>
    /// Turns one pipe into a one-element sequence so SavePipes performs the check and the single
    /// commit.
    /// </summary>
    public override void SavePipe(PipeEntity pe)
    {
        this.SavePipes(Enumerable.Repeat(pe, 1));
    }
    public override void SaveShaft(ShaftEntity se)
    {
        this.SaveShafts(Enumerable.Repeat(se, 1));
    }
    public override void LoadPipe(PipeEntity pe)
    {
        // Any PipeEntity other than the visual 3D subtype is rejected with an ArgumentException
        // naming the given type.
        if (pe is not PipeEntityLayout3dVisual pipeDIN) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout3dVisual, provided " + pe.GetType().Name);

        // No transaction is passed for loading; the handler receives null here.
        this.pipe.LoadPipe(pipeDIN, null);
    }
    public override void LoadShaft(ShaftEntity se)
    {
        if (se is not ShaftEntityLayout3dVisual shaftDIN) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout3dVisual, provided " + se.GetType().Name);

        this.shaft.LoadShaft(shaftDIN, null);
    }
    public override void SavePipes(IEnumerable<PipeEntity> pipes)
    {
        // A single transaction spans the batch. A wrongly typed entity throws before Commit, and
        // an empty sequence simply commits.
        using (var tr = doc.StartTransaction())
        {
            foreach (var pipe in pipes)
            {
                if (pipe is not PipeEntityLayout3dVisual pipeDIN) throw new ArgumentException("Wrong PipeEntity! Required Required PipeEntityLayout3dVisual, provided " + pipe.GetType().Name);

                // The foreach variable hides the field of the same name, hence this.pipe, and the
                // batch transaction is handed on.
                this.pipe.SavePipe(pipeDIN, tr);
            }
            tr.Commit();
        }
    }
    public override void SaveShafts(IEnumerable<ShaftEntity> shafts)
    {
        using (var tr = doc.StartTransaction())
        {
            foreach (var shaft in shafts)
            {
                if (shaft is not ShaftEntityLayout3dVisual shaftDIN) throw new ArgumentException("Wrong ShaftEntity! Required Required ShaftEntityLayout3dVisual, provided " + shaft.GetType().Name);

                this.shaft.SaveShaft(shaftDIN, tr);
            }
            tr.Commit();
        }
    }
    /// <summary>
    /// Forwarded directly to the handler; nothing is type-checked and no transaction is started
    /// here.
    /// </summary>
    public override void DeletePipes(params PipeEntity[] pipes)
    {
        this.pipe.DeletePipes(pipes);
    }
    public override void DeleteShafts(params ShaftEntity[] shafts)
    {
        this.shaft.DeleteShafts(shafts);
    }
    /// <summary>
    /// Gathers ids into a list during the transaction so the returned value does not depend on the
    /// transaction afterwards.
    /// </summary>
    public override IEnumerable<int> GetAllPipeIds()
    {
        List<int> ids = new List<int>();
        using (var tr = doc.StartTransaction())
        {
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutNodDic);
            // Because OpenOrCreateSubDictionary is used, listing ids may add an empty pipe
            // sub-dictionary.
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry entry in pipeLayoutDic)
            {
                // ParseElementId turns each key into an int id; the order is the dictionary's
                // enumeration order.
                ids.Add(ParseElementId(entry.Key));
            }

            tr.Commit();
        }

        return ids;
    }
    public override IEnumerable<int> GetAllShaftIds()
    {
        List<int> ids = new List<int>();
        using (var tr = doc.StartTransaction())
        {
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutNodDic);
            var shaftLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, ShaftsLayoutNodEntry);

            foreach (DBDictionaryEntry entry in shaftLayoutDic)
            {
                ids.Add(ParseElementId(entry.Key));
            }

            tr.Commit();
        }

        return ids;
    }

    public override void DeleteLayout()
    {
    }
}
