namespace Profiler.Loaders
{
    /// <summary>
    /// A file loader.
    /// </summary>
    public interface IFileLoad
    {
    }
}
