/*
 * Groups every label section under one "Labels" section and runs Load or Save on each child in a
 * fixed sequence. Each child is obtained through GetSection and receives the same LabelManager,
 * except the KHNeu blocks section, which works on the manager's KhNeuBlocks member.
 */
using BrameFen.CADModels.Labels;
using BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods;

public class LabelsNOD : SectionNOD
{
    public override string SectionName => "Labels";

    public LabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Load(LabelManager labels)
    {
        // Load and Save visit the child sections in the same order. The children shown each call
        // AssignExisting with only their own list filled in.
        GetSection<PipeLabelsNOD>().Load(labels);
        GetSection<ShaftLabelsNOD>().Load(labels);
        GetSection<ConnectionPipesLabelsNOD>().Load(labels);
        GetSection<ConnectionPipesAPLabelsNOD>().Load(labels);
        GetSection<ConnectionPipesStationLabelsNOD>().Load(labels);
        // This child receives labels.KhNeuBlocks rather than the whole manager.
        GetSection<KHNeuBlocksLabelsNOD>().Load(labels.KhNeuBlocks);
        GetSection<ConnectionStartShaftLabelsNOD>().Load(labels);
    }

    public void Save(LabelManager labels)
    {
        GetSection<PipeLabelsNOD>().Save(labels);
        GetSection<ShaftLabelsNOD>().Save(labels);
        GetSection<ConnectionPipesLabelsNOD>().Save(labels);
        GetSection<ConnectionPipesAPLabelsNOD>().Save(labels);
        GetSection<ConnectionPipesStationLabelsNOD>().Save(labels);
        GetSection<KHNeuBlocksLabelsNOD>().Save(labels.KhNeuBlocks);
        GetSection<ConnectionStartShaftLabelsNOD>().Save(labels);
    }
}
