/*
 * Persists the 3D variant of pipes and shafts under a layout dictionary in the drawing database.
 * Construction opens or creates the pipe and shaft sub-dictionaries in one committed transaction
 * and passes their ObjectIds to a pipe handler and a shaft handler. All later calls are delegated
 * to those handlers. Saves check that each entity is the 3D subtype and run a whole batch in one
 * transaction, while loads pass no transaction. Listing ids walks the keys of the matching
 * sub-dictionary and parses each one into an int.
 */
namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout3ds;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3ds;
using CadPlugin.Common;

/// <summary>
/// Вариант 3d представления сетей
/// </summary>
class NodLayout3d : NodLayoutBase
{
    /// <summary>
    /// Pipe handler tied to the pipes sub-dictionary created or found by the constructor.
    /// </summary>
    NodPipe3d pipe;
    NodShaft3d shaft;
    public NodLayout3d(Document doc, ObjectId layoutId)
        : base(doc, layoutId)
    {
        // Declared outside the using block so the ids survive the commit and the handlers are
        // created afterwards.
        ObjectId pipeLayoutId;
        ObjectId shaftLayoutId;
        using (var tr = doc.StartTransaction())
        {
            // Write access is needed since either sub-dictionary entry may be created here.
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutId);
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);
            var shaftLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, ShaftsLayoutNodEntry);
            pipeLayoutId = pipeLayoutDic.ObjectId;
            shaftLayoutId = shaftLayoutDic.ObjectId;
            tr.Commit();
        }

        pipe = new NodPipe3d(doc, pipeLayoutId);
        shaft = new NodShaft3d(doc, shaftLayoutId);
    }
    /// <summary>
    /// A one-item sequence reuses SavePipes, so single and batch saves share the same check and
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
        // Rejects any PipeEntity that is not the 3D layout subtype, naming the type actually
        // given.
        if (pe is not PipeEntityLayout3d pipe3d) throw new ArgumentException("Wrong PipeEntity! " +
            "Required PipeEntityLayout3d, provided " + pe.GetType().Name);

        // Load is called with null for the transaction argument, whereas the save path passes its
        // open transaction.
        this.pipe.LoadPipe(pipe3d, null);
    }
    public override void LoadShaft(ShaftEntity se)
    {
        if (se is not ShaftEntityLayout3d shaft3d) throw new ArgumentException("Wrong ShaftEntity! " +
            "Required ShaftEntityLayout3d, provided " + se.GetType().Name);

        this.shaft.LoadShaft(shaft3d, null);
    }
    public override void SavePipes(IEnumerable<PipeEntity> pipes)
    {
        // All pipes are saved under this one transaction. A wrong type on any item throws out of
        // the loop before Commit, and an empty input commits with no writes.
        using (var tr = doc.StartTransaction())
        {
            foreach (var pipe in pipes)
            {
                if (pipe is not PipeEntityLayout3d pipe3d) throw new ArgumentException("Wrong PipeEntity! " +
                    "Required Required PipeEntityLayout3d, provided " + pipe.GetType().Name);

                // this. picks the handler field, because the loop variable of the same name hides
                // it.
                this.pipe.SavePipe(pipe3d, tr);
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
                if (shaft is not ShaftEntityLayout3d shaft3d) throw new ArgumentException("Wrong ShaftEntity! " +
                    "Required Required ShaftEntityLayout3d, provided " + shaft.GetType().Name);

                this.shaft.SaveShaft(shaft3d, tr);
            }
            tr.Commit();
        }
    }
    /// <summary>
    /// Passed on unchanged to the handler, with no type check and no transaction opened in this
    /// class.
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
    /// The list is filled while the transaction is open and returned after it closes, so callers
    /// get a finished collection.
    /// </summary>
    public override IEnumerable<int> GetAllPipeIds()
    {
        List<int> ids = new List<int>();
        using (var tr = doc.StartTransaction())
        {
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutNodDic);
            // Opening or creating means this query can add an empty pipe sub-dictionary if none
            // exists yet.
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry entry in pipeLayoutDic)
            {
                // Each dictionary key becomes an element id through ParseElementId, in enumeration
                // order.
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
