using System.Runtime.CompilerServices;

// The tests drive the dialogs through their fields and OK handlers.
[assembly: InternalsVisibleTo("Profiler.Tests")]
