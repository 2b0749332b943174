using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using SewageCommands.CreatePipe.Selections;

namespace SewageCommands.CreatePipe
{
    /// <summary>
    /// Label of a gravity pipe: slope (‰), diameter, material, plan length; each text but the last
    /// ends in " -", which a row break drops (SingleText's short form).
    /// </summary>
    class NormalPipeSystemLabel : IPipeLabelData
    {
        readonly double length2d, slopeThousands;
        readonly UserSelectOptions opts;

        public NormalPipeSystemLabel(double length2d, double slopeThousands, UserSelectOptions opts)
        {
            this.length2d = length2d;
            this.slopeThousands = slopeThousands;
            this.opts = opts;
        }

        public IEnumerable<PipeLabelDatas.SingleText> GetTexts()
        {
            var ic = CultureInfo.InvariantCulture;
            yield return Part(string.Format(ic, "I={0:0.00}‰", slopeThousands));
            yield return Part("DN " + opts.SelectedDiameterMM);
            yield return Part(opts.SelectedMaterial);
            yield return new PipeLabelDatas.SingleText(string.Format(ic, "L={0:0.00}m", length2d));
        }

        internal static PipeLabelDatas.SingleText Part(string text) => new PipeLabelDatas.SingleText(text, text + " -");
    }

    /// <summary> Label of a pressure pipe: diameter, material, pressure (bar), plan length. </summary>
    class PressuredPipeSystemLabel : IPipeLabelData
    {
        readonly double length2d;
        readonly UserSelectOptions opts;

        public PressuredPipeSystemLabel(double length2d, UserSelectOptions opts)
        {
            this.length2d = length2d;
            this.opts = opts;
        }

        public IEnumerable<PipeLabelDatas.SingleText> GetTexts()
        {
            var ic = CultureInfo.InvariantCulture;
            yield return NormalPipeSystemLabel.Part("DN " + opts.SelectedDiameterMM);
            yield return NormalPipeSystemLabel.Part(opts.SelectedMaterial);
            yield return NormalPipeSystemLabel.Part(string.Format(ic, "{0:0.##} bar", opts.SelectedPipePressure));
            yield return new PipeLabelDatas.SingleText(string.Format(ic, "L={0:0.00}m", length2d));
        }
    }

    /// <summary> A text's extents as a rectangle (width and height in the XY plane). </summary>
    class RectangleD : MyUtilities.Geometry.Rectangle<double>
    {
    }

    static class ExtentsExtensions
    {
        public static RectangleD ToRectangle(this Extents3d ext)
            => new RectangleD { X = ext.MinPoint.X, Y = ext.MinPoint.Y, Width = ext.MaxPoint.X - ext.MinPoint.X, Height = ext.MaxPoint.Y - ext.MinPoint.Y };
    }
}
