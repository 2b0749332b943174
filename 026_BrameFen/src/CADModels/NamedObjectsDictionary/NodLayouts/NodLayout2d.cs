/*
 * Stores and reads the 2D variant of pipes and shafts in one layout dictionary of the drawing
 * database. The constructor ensures the layout dictionary holds a pipe sub-dictionary and a shaft
 * sub-dictionary, then gives each sub-dictionary's ObjectId to its own handler, and every later
 * save, load and delete goes through those two handlers. Batch saves share a single transaction
 * across all items, and the single-item saves route through them. The id listings read the
 * sub-dictionary keys directly. Each entity passed in for saving or loading must be the 2D
 * subtype, otherwise an ArgumentException is thrown.
 */
namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout2ds;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds;
using CadPlugin.Common;

/// <summary>
/// Вариант 2D представления сетей
/// </summary>
class NodLayout2d : NodLayoutBase
{
    /// <summary>
    /// Handler bound to the pipes sub-dictionary; it is set once in the constructor and used by
    /// every pipe operation below.
    /// </summary>
    NodPipe2d pipe;
    NodShaft2d shaft;
    public NodLayout2d(Document doc, ObjectId layoutId)
        : base(doc, layoutId)
    {
        // The ids are carried out of the using block so the handlers are built only after the
        // transaction that opened or created the sub-dictionaries has committed.
        ObjectId pipeLayoutId;
        ObjectId shaftLayoutId;
        using (var tr = doc.StartTransaction())
        {
            // Opened for write because OpenOrCreateSubDictionary may add a missing pipe or shaft
            // entry here.
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutId);
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);
            var shaftLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, ShaftsLayoutNodEntry);
            pipeLayoutId = pipeLayoutDic.ObjectId;
            shaftLayoutId = shaftLayoutDic.ObjectId;
            tr.Commit();
        }

        pipe = new NodPipe2d(doc, pipeLayoutId);
        shaft = new NodShaft2d(doc, shaftLayoutId);
    }
    /// <summary>
    /// Wraps the entity in a one-element sequence so a single save takes the same type check and
    /// transaction path as SavePipes.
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
        // Only the 2D pipe subtype is accepted; any other PipeEntity fails here before the handler
        // is reached.
        if (pe is not PipeEntityLayout2d pipe2D) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout2d, provided " + pe.GetType().Name);

        // Unlike saving, loading hands the handler null instead of a transaction.
        this.pipe.LoadPipe(pipe2D, null);
    }
    public override void LoadShaft(ShaftEntity se)
    {
        if (se is not ShaftEntityLayout2d shaft2D) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout2d, provided " + se.GetType().Name);

        this.shaft.LoadShaft(shaft2D, null);
    }
    public override void SavePipes(IEnumerable<PipeEntity> pipes)
    {
        // One transaction covers the whole batch, and Commit runs once after the last item. A
        // wrong-typed item throws before Commit is reached, and an empty sequence commits with
        // nothing saved.
        using (var tr = doc.StartTransaction())
        {
            foreach (var pipe in pipes)
            {
                if (pipe is not PipeEntityLayout2d pipe2D) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout2d, provided " + pipe.GetType().Name);

                // The loop variable shadows the pipe field, so this. is needed to reach the
                // handler, which receives the shared transaction.
                this.pipe.SavePipe(pipe2D, tr);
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
                if (shaft is not ShaftEntityLayout2d shaft2D) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout2d, provided " + shaft.GetType().Name);

                this.shaft.SaveShaft(shaft2D, tr);
            }
            tr.Commit();
        }
    }
    /// <summary>
    /// Deletion goes straight to the handler, with no subtype check and no transaction opened here.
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
    /// Ids are gathered into a list inside the transaction, so the returned result is complete
    /// before the transaction is disposed.
    /// </summary>
    public override IEnumerable<int> GetAllPipeIds()
    {
        List<int> ids = new List<int>();

        using (var tr = doc.StartTransaction())
        {
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutNodDic);
            // Because the sub-dictionary is opened or created, even this read can add the pipe
            // entry when it is absent.
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry entry in pipeLayoutDic)
            {
                // ParseElementId turns each key into an int, and the list follows the dictionary's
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
