using System.Collections.Generic;
using System.Linq;
using CadPlugin.Inventories.DataDrawers.Drawers;

namespace CadPlugin.Inventories.View.SelectDrawingOptionsTypes
{
    /// <summary> How pipes and shafts are drawn: 2D lines, 3D lines, or visual 3D solids. </summary>
    public enum DrawView
    {
        View2d,
        View3d,
        ViewVisual3d,
    }

    /// <summary> Which damages are drawn. </summary>
    public enum DrawDamage
    {
        All,
        HighestPipeClassOnly,
        HighestStationClassOnly,
        SelectedClasses,
    }

    /// <summary> The lines drawn for a pipe besides (or instead of) its centre line. </summary>
    public enum AdditionalPipeLinetype
    {
        None,
        SingleLineWidthWidth,
        Double,
        DoubleFilledMiddle,
        DoubleFilledAll,
    }

    /// <summary> What the colours of pipes and shafts show. </summary>
    public enum ObjectColors
    {
        None,
        Status,
        Owner,
    }

    /// <summary> Damages as description texts or as images along or across the pipe. </summary>
    public enum DamageDescriptionDisplayType
    {
        Description,
        ImageHorizontal,
        ImagePerpendicular,
    }

    /// <summary> A choice of damage classes; all of them unless some are picked. </summary>
    public class DamageClassSelection
    {
        private readonly HashSet<DamageClass> selected = new HashSet<DamageClass>();

        public bool DrawAll { get; set; } = true;

        public void Select(DamageClass c) => selected.Add(c);

        public IEnumerable<DamageClass> GetSelectedClasses() => selected.ToList();
    }

    /// <summary> The options the user chose for drawing an inventory. </summary>
    public class SelectedDrawingOptions
    {
        public DrawView DrawType { get; set; } = DrawView.View2d;
        public bool DrawSingleLine { get; set; } = true;
        public AdditionalPipeLinetype DrawAdditionalLines { get; set; } = AdditionalPipeLinetype.None;
        public ObjectColors ColorOfObjects { get; set; } = ObjectColors.None;
        public bool UseOnlyContinuousLinetype { get; set; }
        public DrawDamage DrawDamageSource { get; set; } = DrawDamage.All;
        public DamageClassSelection DrawDamagesWithClasses { get; set; } = new DamageClassSelection();
        public DamageClassSelection ColorDamagesWithClasses { get; set; } = new DamageClassSelection();
        public bool DrawObjectWithHighestDamageClass { get; set; }
        public DamageDescriptionDisplayType DamageDisplayType { get; set; } = DamageDescriptionDisplayType.Description;
        public Scale TextScale { get; set; } = Scale._500;
        public bool DrawOnlySanierung { get; set; }
        public bool DrawSanierungConcept { get; set; }
        public bool DrawSanierungProcedures { get; set; }
    }
}
