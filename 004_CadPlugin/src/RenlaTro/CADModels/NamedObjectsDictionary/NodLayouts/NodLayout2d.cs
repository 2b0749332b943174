/*
 * Stores and restores the pipe and shaft entities of a 2d layout in a layout dictionary of the
 * drawing's named objects dictionary. The constructor makes sure the layout dictionary has a pipes
 * subdictionary and a shafts subdictionary, then hands their ids to two helpers that do the
 * per-element work. Each save call, for one element or many, writes through a single transaction
 * that is committed after the loop. Id queries parse the subdictionary keys back into integers
 * through the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds;
using MyUtilities.Helpers;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts {
internal class NodLayout2d : NodLayoutBase {
    /// <summary>
    /// Every per-pipe load, save and delete is delegated to this helper, which is bound to the
    /// pipes subdictionary id found in the constructor.
    /// </summary>
    private readonly NodPipe2d pipe;
    private readonly NodShaft2d shaft;

    public NodLayout2d(Document doc, ObjectId layoutId)
        : base(doc, layoutId) {
        // Declared outside the using block so the ids captured inside the transaction are still
        // reachable when the helpers are built after it closes.
        ObjectId? pipes;
        ObjectId? shafts;
        using (TransactionWrapper tw = doc.StartTransaction()) {
            // Opened for write because the subdictionaries below are opened or created under it.
            DBDictionary layout = tw.GetObjectWrite<DBDictionary>(layoutId, openErased: false);

            DBDictionary p = layout.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);
            DBDictionary s = layout.OpenOrCreateSubDictionary(tw.Tr, ShaftsLayoutNodEntry);

            pipes  = p.ObjectId;
            shafts = s.ObjectId;

            // Committed before the helpers are built, so a subdictionary created here exists under
            // the id they receive.
            tw.Commit();
        }

        pipe  = new(doc, pipes.Value);
        shaft = new(doc, shafts.Value);
    }

    /// <summary>
    /// A single save becomes a one-element batch, so it gets the same type check and single
    /// transaction as SavePipes.
    /// </summary>
    public override void SavePipe(PipeEntity           pe) => SavePipes(Enumerable.Repeat(pe, 1));
    public override void SaveShaft(ShaftEntity         se) => SaveShafts(Enumerable.Repeat(se, 1));
    public override void LoadPipe(PipeEntity           pe) {
        if (pe is not PipeEntityLayout2d p) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout2d, provided " + pe.GetType().Name);
        pipe.LoadPipe(p);
    }
    public override void LoadShaft(ShaftEntity         se) {
        if (se is not ShaftEntityLayout2d s) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout2d, provided " + se.GetType().Name);
        shaft.LoadShaft(s);
    }

    public override void SavePipes(IEnumerable<PipeEntity> pipes) {
        using (var tw = doc.StartTransaction()) {
            foreach (PipeEntity pe in pipes) {
                // The check runs per element inside the open transaction, so a wrong type part way
                // through throws before Commit is reached, after earlier pipes were already
                // written into it.
                if (pe is not PipeEntityLayout2d p) throw new ArgumentException("Wrong PipeEntity! Required PipeEntityLayout2d, provided " + pe.GetType().Name);

                pipe.SavePipe(p, tw);
            }

            tw.Commit();
        }
    }

    public override void SaveShafts(IEnumerable<ShaftEntity> shafts) {
        using (var tw = doc.StartTransaction()) {
            foreach (ShaftEntity se in shafts) {
                if (se is not ShaftEntityLayout2d s) throw new ArgumentException("Wrong ShaftEntity! Required ShaftEntityLayout2d, provided " + se.GetType().Name);

                shaft.SaveShaft(s, tw);
            }

            tw.Commit();
        }
    }

    /// <summary>
    /// Deletes pass the base entity straight to the helper, without the 2d type check that loads
    /// and saves apply.
    /// </summary>
    public override void DeletePipe(PipeEntity     pipe) => this.pipe.DeletePipe(pipe);
    public override void DeleteShaft(ShaftEntity   shaft) => this.shaft.DeleteShaft(shaft);

    public override IEnumerable<int> GetAllPipeIds() {
        List<int> ids = [];

        using (var tw = doc.StartTransaction()) {
            // Opened for write because the pipes entry is opened or created here, so even listing
            // ids can add an empty subdictionary, which then yields an empty list.
            DBDictionary df = tw.GetObjectWrite<DBDictionary>(layoutNodDic, openErased: false);
            DBDictionary p  = df.OpenOrCreateSubDictionary(tw.Tr, PipesLayoutNodEntry);

            foreach (DBDictionaryEntry de in p) {
                ids.Add(ParseElementId(de.Key));
            }

            tw.Commit();
        }

        // A filled list is returned rather than a lazy sequence, so the transaction is already
        // closed when callers enumerate the ids.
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
