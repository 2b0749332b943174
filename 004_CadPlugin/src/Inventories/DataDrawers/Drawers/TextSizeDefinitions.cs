/*
 * Text heights for shaft block attributes, damage texts and pipe labels. The parameterless
 * constructor keeps the field defaults. The Scale constructor overwrites all four heights for
 * Scale._5000, _1000, _500 and _250, and any other scale keeps the defaults.
 */
using CadPlugin.Inventories.View.SelectDrawingOptionsTypes;

namespace CadPlugin.Inventories.DataDrawers.Drawers;

internal class TextSizeDefinitions
{
    public double ShaftBlockAttributeName = 0.5, ShaftBlockAttributeNotName = 0.4, DamageText = 0.4, PipeTextSize = 0.5;

    public TextSizeDefinitions()
    {
        
    }

    public TextSizeDefinitions(Scale scale)
    {
        switch (scale)
        {
            case Scale._5000:
                ShaftBlockAttributeName = 2;
                ShaftBlockAttributeNotName = 1.9;
                DamageText = 2;
                PipeTextSize = 2;
                break;
            case Scale._1000:
                ShaftBlockAttributeName = 1.62;
                ShaftBlockAttributeNotName = 1.52;
                DamageText = 0.8;
                PipeTextSize = 1.6;
                break;
            case Scale._500:
                ShaftBlockAttributeName = 0.81;
                ShaftBlockAttributeNotName = 0.72;
                DamageText = 0.5;
                PipeTextSize = 0.8;
                break;
            // Differs from the defaults only in ShaftBlockAttributeNotName, which is 0.45 instead
            // of 0.4.
            case Scale._250:
                ShaftBlockAttributeName = 0.5;
                ShaftBlockAttributeNotName = 0.45;
                DamageText = 0.5;
                PipeTextSize = 0.5;
                break;
        }
    }
}
