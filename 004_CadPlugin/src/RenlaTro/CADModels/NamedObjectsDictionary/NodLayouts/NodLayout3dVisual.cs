/*
 * Keeps pipes and shafts of a visual 3d layout in that layout's dictionary under the named objects
 * dictionary, accepting only the visual 3d entity subtypes. The constructor opens or creates the
 * pipes and shafts subdictionaries, commits, and builds two helpers from their ids. Saving a pipe
 * records the id of its drawn solid, and loading it brings that solid back. Batch saves pass one
 * shared transaction down to the helpers and commit it once at the end, and single saves go
 * through the batch path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals;
using MyUtilities.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts {
internal class NodLayout3dVisual : NodLayoutBase {
    /// <summary>
    /// The pipe helper stores each pipe's solid id under the pipe's element key and restores that
    /// solid on load.
    /// </summary>
    private readonly NodPipe3dVisuals pipe;
    private readonly NodShaft3dVisuals shaft;

    public NodLayout3dVisual(Document doc, ObjectId layoutId) : base(doc, layoutId) {
        ObjectId? pipes;
        ObjectId? shafts;
        using (TransactionWrapper tw = doc.StartTransaction()) {
            // Opened for write so the two subdictionaries below can be created when the layout
            // does not have them yet.
            DBDictionary layout = tw.GetObjectWrite<DBDictionary>(layoutId, openErased: false);

            DBDictionary p = layout.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);
            DBDictionary s = layout.OpenOrCreateSubDictionary(tw.Tr, ShaftsLayoutNodEntry);

            pipes  = p.ObjectId;
            shafts = s.ObjectId;

            // Commit keeps any newly created subdictionaries, so the ids handed to the helpers
            // refer to existing objects.
            tw.Commit();
        }

        pipe  = new(doc, pipes.Value);
        shaft = new(doc, shafts.Value);
    }

    /// <summary>
    /// Wrapping the single entity reuses the batch path, so it gets the same type check and a
    /// single committed transaction.
    /// </summary>
    public override void SavePipe(PipeEntity           pe) => SavePipes(Enumerable.Repeat(pe, 1));
    public override void SaveShaft(ShaftEntity         se) => SaveShafts(Enumerable.Repeat(se, 1));
    public override void LoadPipe(PipeEntity           pe) {
        // The helper's load unerases the saved solid, so this check limits that path to visual 3d
        // pipes.
        if (pe is not PipeEntityLayout3dVisual p)
            throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout3dVisual, provided " + pe.GetType().Name);
        pipe.LoadPipe(p);
    }
    public override void LoadShaft(ShaftEntity se) {
        if (se is not ShaftEntityLayout3dVisual s)
            throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout3dVisual, provided " + se.GetType().Name);
        shaft.LoadShaft(s);
    }

    public override void SavePipes(IEnumerable<PipeEntity> pipes) {
        using (var tw = doc.StartTransaction()) {
            foreach (PipeEntity pe in pipes) {
                if (pe is not PipeEntityLayout3dVisual p)
                    throw new ArgumentException("Wrong PipeEntity! Required Required PipeEntityLayout3dVisual, provided " + pe.GetType().Name);

                // The shared transaction is passed down, so the helper writes into it instead of
                // opening and committing its own.
                pipe.SavePipe(p, tw);
            }

            tw.Commit();
        }
    }

    public override void SaveShafts(IEnumerable<ShaftEntity> shafts) {
        using (var tw = doc.StartTransaction()) {
            foreach (ShaftEntity se in shafts) {
                if (se is not ShaftEntityLayout3dVisual s)
                    throw new ArgumentException("Wrong ShaftEntity! Required Required ShaftEntityLayout3dVisual, provided " + se.GetType().Name);

                shaft.SaveShaft(s, tw);
            }

            tw.Commit();
        }
    }

    /// <summary>
    /// The helper removes the pipe's whole entry from the pipes subdictionary; it takes any
    /// PipeEntity and, with no transaction passed, opens and commits its own.
    /// </summary>
    public override void DeletePipe(PipeEntity   pipe) => this.pipe.DeletePipe(pipe);
    public override void DeleteShaft(ShaftEntity shaft) => this.shaft.DeleteShaft(shaft);

    public override IEnumerable<int> GetAllPipeIds() {
        List<int> ids = [];

        using (var tw = doc.StartTransaction()) {
            // Opened for write because the pipes entry is opened or created here, so listing can
            // add an empty subdictionary and return no ids.
            DBDictionary df = tw.GetObjectWrite<DBDictionary>(layoutNodDic, openErased: false);
            DBDictionary p  = df.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry de in p) {
                ids.Add(ParseElementId(de.Key));
            }

            tw.Commit();
        }

        // A materialized list, so the keys are read while the transaction is still open.
        return ids;
    }

    public override IEnumerable<int> GetAllShaftIds() {
        List<int> ids = [];

        using (var tw = doc.StartTransaction()) {
            DBDictionary df = tw.GetObjectWrite<DBDictionary>(layoutNodDic, openErased: false);
            DBDictionary s  = df.OpenOrCreateSubDictionary(tw.Tr, ShaftsLayoutNodEntry);

            foreach (DBDictionaryEntry de in s) {
                ids.Add(ParseElementId(de.Key));
            }

            tw.Commit();
        }

        return ids;
    }

    public override void DeleteLayout() { }
}
}
