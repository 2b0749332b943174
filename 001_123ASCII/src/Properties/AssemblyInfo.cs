using System.Runtime.CompilerServices;

// The tests' plug-in shows step 1 (FileLoadAndFormatting is internal).
[assembly: InternalsVisibleTo("Ascii.Tests")]
