// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Host namespaces that the code imports with `using` but takes no type from (shared/parts/cad-api.md §2.1).
// A C# namespace exists only while some type is declared in it, so each gets one internal placeholder;
// nothing else belongs here (Windows has a real type, Window, in ApplicationServices/Application.cs).
namespace Autodesk.AutoCAD.Windows.ToolPalette { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.Internal { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.PlottingServices { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.BoundaryRepresentation { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.DatabaseServices.Filters { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.ApplicationServices.PreferencesSystem { internal static class NamespacePlaceholder { } }
