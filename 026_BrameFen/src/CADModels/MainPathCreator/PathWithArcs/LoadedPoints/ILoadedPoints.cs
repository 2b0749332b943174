/*
 * Empty marker interface shared by the shaft, fake shaft and pipe point sets.
 */
namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
    public interface ILoadedPoints
    {
	}
}
