/*
 * Handles the DIN variant of pipes and shafts stored under a layout dictionary in the drawing
 * database. On construction it opens or creates the pipe and shaft sub-dictionaries, commits, and
 * builds a DIN pipe handler and a DIN shaft handler from their ObjectIds. Save and load calls
 * check for the DIN entity subtypes and delegate to the handlers. Batch saves share one
 * transaction that commits once at the end, and single saves are routed through them. Id queries
 * parse the keys of the matching sub-dictionary into ints.
 */
namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayoutDINs;
using BrameFen.CADModels.Layouts.LayoutDINs;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals;
using CadPlugin.Common;

/// <summary>
/// 3D представление сетей DIN
/// </summary>
internal class NodLayoutDIN : NodLayoutBase
{
    /// <summary>
    /// DIN pipe handler bound to the pipes sub-dictionary; it is assigned only in the constructor.
    /// </summary>
    NodPipeDIN pipe;
    NodShaftDIN shaft;
    public NodLayoutDIN(Document doc, ObjectId layoutId)
        : base(doc, layoutId)
    {
        // These ids outlive the transaction, so the handlers are created after the
        // sub-dictionaries have been committed.
        ObjectId pipeLayoutId;
        ObjectId shaftLayoutId;
        using (var tr = doc.StartTransaction())
        {
            // Write access lets OpenOrCreateSubDictionary add the pipe or shaft entry when it is
            // missing.
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutId);
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);
            var shaftLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, ShaftsLayoutNodEntry);
            pipeLayoutId = pipeLayoutDic.ObjectId;
            shaftLayoutId = shaftLayoutDic.ObjectId;
            tr.Commit();
        }

        pipe = new NodPipeDIN(doc, pipeLayoutId);
        shaft = new NodShaftDIN(doc, shaftLayoutId);
    }
    /// <summary>
    /// Reuses SavePipes through a one-element sequence, keeping single and batch saves on the same
    /// path.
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
        // Only the DIN pipe subtype passes; nameof keeps the expected type name in the message in
        // step with the class.
        if (pe is not PipeEntityLayoutDIN pipeDIN) throw new ArgumentException("Wrong PipeEntity! " +
            $"Required {nameof(PipeEntityLayoutDIN)}, provided {pe.GetType().Name}");

        // Loading passes null as the transaction argument, unlike the save methods, which pass
        // their open one.
        pipe.LoadPipe(pipeDIN, null);
    }
    public override void LoadShaft(ShaftEntity se)
    {
        if (se is not ShaftEntityLayoutDIN shaftDIN) throw new ArgumentException("Wrong ShaftEntity! " +
            $"Required {nameof(ShaftEntityLayoutDIN)}, provided {se.GetType().Name}");

        shaft.LoadShaft(shaftDIN, null);
    }
    public override void SavePipes(IEnumerable<PipeEntity> pipes)
    {
        // Every pipe in the batch is saved under this one transaction. An item of the wrong type
        // throws before Commit, and an empty input commits with nothing written.
        using (var tr = doc.StartTransaction())
        {
            foreach (var pipe in pipes)
            {
                if (pipe is not PipeEntityLayoutDIN pipeDIN) throw new ArgumentException("Wrong PipeEntity! " +
                    $"Required Required {nameof(PipeEntityLayoutDIN)}, provided {pipe.GetType().Name}");

                // this.pipe is required because the loop variable shadows the handler field; the
                // shared transaction goes with each call.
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
                if (shaft is not ShaftEntityLayoutDIN shaftDIN) throw new ArgumentException("Wrong ShaftEntity! " +
                    $"Required Required {nameof(ShaftEntityLayoutDIN)}, provided {shaft.GetType().Name}");

                this.shaft.SaveShaft(shaftDIN, tr);
            }
            tr.Commit();
        }
    }
    /// <summary>
    /// Goes straight to the DIN handler, without a subtype check or a transaction of its own.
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
    /// Ids are collected into a list while the transaction is open, so the caller receives a
    /// complete list.
    /// </summary>
    public override IEnumerable<int> GetAllPipeIds()
    {
        List<int> ids = new List<int>();
        using (var tr = doc.StartTransaction())
        {
            var layoutDic = tr.GetObjectWrite<DBDictionary>(layoutNodDic);
            // Even as a query, this may create the pipe sub-dictionary when it does not exist.
            var pipeLayoutDic = layoutDic.OpenOrCreateSubDictionary(tr.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry entry in pipeLayoutDic)
            {
                // Each key is parsed into an int by ParseElementId, following the dictionary's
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
