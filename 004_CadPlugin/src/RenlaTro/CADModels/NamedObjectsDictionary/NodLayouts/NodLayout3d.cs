/*
 * Persists the pipe and shaft entities of a 3d layout in a layout dictionary of the named objects
 * dictionary, and accepts only the 3d entity subtypes. Construction ensures the pipes and shafts
 * subdictionaries exist and gives their ids to a pipe helper and a shaft helper, which handle each
 * element. Saves of one or many elements share one transaction per call, and the id queries turn
 * each stored key back into an integer through the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3ds;
using MyUtilities.Helpers;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts {
internal class NodLayout3d : NodLayoutBase {
    /// <summary>
    /// Helpers bound to the two subdictionary ids; every single-element load, save and delete below
    /// is forwarded to one of them.
    /// </summary>
    private readonly NodPipe3d pipe;
    private readonly NodShaft3d shaft;

    public NodLayout3d(Document doc, ObjectId layoutId) : base(doc, layoutId) {
        ObjectId? pipes;
        ObjectId? shafts;
        using (TransactionWrapper tw = doc.StartTransaction()) {
            DBDictionary layout = tw.GetObjectWrite<DBDictionary>(layoutId, false);

            DBDictionary p = layout.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);
            DBDictionary s = layout.OpenOrCreateSubDictionary(tw.Tr, ShaftsLayoutNodEntry);

            pipes  = p.ObjectId;
            shafts = s.ObjectId;

            // Commit comes before the helpers are built, so entries created here exist under the
            // ids they are given.
            tw.Commit();
        }

        pipe  = new(doc, pipes.Value);
        shaft = new(doc, shafts.Value);
    }

    /// <summary>
    /// Routes one pipe through the batch method as a one-element sequence, keeping a single path
    /// for checking and committing.
    /// </summary>
    public override void SavePipe(PipeEntity           pe) => SavePipes(Enumerable.Repeat(pe, 1));
    public override void SaveShaft(ShaftEntity         se) => SaveShafts(Enumerable.Repeat(se, 1));
    public override void LoadPipe(PipeEntity           pe) {
        if (pe is not PipeEntityLayout3d p) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout3d, provided " + pe.GetType().Name);
        pipe.LoadPipe(p);
    }
    public override void LoadShaft(ShaftEntity         se) {
        // Loads require the 3d subtype; any other ShaftEntity throws with its runtime type name in
        // the message.
        if (se is not ShaftEntityLayout3d s) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout3d, provided " + se.GetType().Name);
        shaft.LoadShaft(s);
    }

    /// <summary>
    /// All pipes are written in one transaction committed after the loop, and the helper is handed
    /// that transaction for each pipe.
    /// </summary>
    public override void SavePipes(IEnumerable<PipeEntity> pipes) {
        using (var tw = doc.StartTransaction()) {
            foreach (PipeEntity pe in pipes) {
                if (pe is not PipeEntityLayout3d p) throw new ArgumentException("Wrong PipeEntity! Required Required PipeEntityLayout3d, provided " + pe.GetType().Name);

                pipe.SavePipe(p, tw);
            }

            tw.Commit();
        }
    }

    public override void SaveShafts(IEnumerable<ShaftEntity> shafts) {
        using (var tw = doc.StartTransaction()) {
            foreach (ShaftEntity se in shafts) {
                // A mismatched shaft throws inside the loop, so Commit is skipped for the whole
                // batch.
                if (se is not ShaftEntityLayout3d s) throw new ArgumentException("Wrong ShaftEntity! Required Required ShaftEntityLayout3d, provided " + se.GetType().Name);

                shaft.SaveShaft(s, tw);
            }

            tw.Commit();
        }
    }

    public override void DeletePipe(PipeEntity     pipe) => this.pipe.DeletePipe(pipe);
    /// <summary>
    /// Unlike loads and saves, deletes skip the 3d type check and pass the base entity on.
    /// </summary>
    public override void DeleteShaft(ShaftEntity   shaft) => this.shaft.DeleteShaft(shaft);

    public override IEnumerable<int> GetAllPipeIds() {
        List<int> ids = [];

        using (var tw = doc.StartTransaction()) {
            // Write access is needed because the shafts entry may be created here, so listing ids
            // can add an empty subdictionary.
            DBDictionary df = tw.GetObjectWrite<DBDictionary>(layoutNodDic, openErased: false);
            DBDictionary p  = df.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry de in p) {
                ids.Add(ParseElementId(de.Key));
            }

            tw.Commit();
        }

        return ids;
    }

    public override IEnumerable<int> GetAllShaftIds() {
        List<int> ids = [];

        using (var tw = doc.StartTransaction()) {
            DBDictionary df = tw.GetObjectWrite<DBDictionary>(layoutNodDic, openErased: false);
            DBDictionary s  = df.OpenOrCreateSubDictionary(tw.Tr, ShaftsLayoutNodEntry);

            // Each key in the shafts subdictionary is one stored shaft, parsed back into its
            // integer id.
            foreach (DBDictionaryEntry de in s) {
                ids.Add(ParseElementId(de.Key));
            }

            tw.Commit();
        }

        // A filled list is returned, so enumeration never happens after the transaction has
        // closed.
        return ids;
    }
    public override void DeleteLayout() { }
}
}
