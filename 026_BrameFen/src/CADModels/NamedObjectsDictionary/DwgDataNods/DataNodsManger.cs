/*
 * Builds a fixed tree of SectionNOD objects whose root is a DwgDataNOD named "DwgData" and placed
 * under a parent dictionary given by the caller. The tree is built once in the constructor, and
 * callers reach any node by type through GetSection, which hands the search to the root. A
 * LabelsNOD sits between the root and the seven label sections, while the other four sections hang
 * directly off the root.
 */
using BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods
{
    public class DwgDataNOD : SectionNOD
    {
        private ObjectId parentDicId;

        public override string SectionName => "DwgData";

        public DwgDataNOD(Document doc, ObjectId dbDictionary) : base(doc)
        {
            parentDicId = dbDictionary;
        }

        /// <summary>
        /// Returns the dictionary id passed to the constructor, so "DwgData" is placed under that
        /// dictionary instead of under the base class's choice.
        /// </summary>
        protected override ObjectId GetParentDictionary() => parentDicId;
    }

    public class DwgDataNODManager
    {
        SectionNOD Root;
        Document doc;
        ObjectId networkDictionary;

        public DwgDataNODManager(Document doc, ObjectId networkDictionary)
        {
            this.doc = doc;
            this.networkDictionary = networkDictionary;
            Initialize();
        }

        /// <summary>
        /// Each child is added to the node that should contain it, so the tree's shape follows
        /// these calls: the label sections become children of labels, not of Root.
        /// </summary>
        void Initialize()
        {
            Root = new DwgDataNOD(doc, networkDictionary);
            var labels = new LabelsNOD(doc);
            Root.AddChild(labels);
            labels.AddChild(new PipeLabelsNOD(doc));
            labels.AddChild(new ShaftLabelsNOD(doc));
            labels.AddChild(new ConnectionPipesLabelsNOD(doc));
			labels.AddChild(new ConnectionPipesAPLabelsNOD(doc));
			labels.AddChild(new ConnectionPipesStationLabelsNOD(doc));
			labels.AddChild(new ConnectionStartShaftLabelsNOD(doc));
            labels.AddChild(new KHNeuBlocksLabelsNOD(doc));
            Root.AddChild(new ShaftAttributesNod(doc));
            Root.AddChild(new DrawingSettingsNOD(doc));
            Root.AddChild(new NetworkLineNOD(doc));
            Root.AddChild(new AxisSettingsNod(doc));
        }

        /// <summary>
        /// The lookup searches the tree built in Initialize, so only section types attached there
        /// can be found.
        /// </summary>
        public T GetSection<T>() where T : SectionNOD
        {
            return Root.GetSection<T>();
        }
    }
}
