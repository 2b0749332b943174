using System.Runtime.CompilerServices;

// The tests reach DrawService (internal) as LoadParcels does.
[assembly: InternalsVisibleTo("DraviTix.Tests")]
