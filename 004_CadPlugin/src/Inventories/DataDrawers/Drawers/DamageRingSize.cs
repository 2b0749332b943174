/*
 * Derives the diameters of rings drawn around pipes for damages, as multiples of the pipe
 * diameter. The static constructor and SetNewMinimumPercentage both rebuild a per-class factor
 * table from MinimumRingPercentageSize, so the factors follow the latest minimum.
 */
namespace CadPlugin.Inventories.DataDrawers.Drawers;

internal class DamageRingSize
{
    /// <summary>
    /// The size of damage ring for minimum damage. Damage ring for bigger damages will be proportionly bigger.
    /// </summary>
    public static double MinimumRingPercentageSize { get; private set; } = 1.005;
    private static double[] classesPercentage;

    static DamageRingSize()
    {
        // 0 => DamageClass.ClassNotSet
        // 1 => DamageClass.Class0
        // 2 => DamageClass.Class1
        // 3 => DamageClass.Class2
        // 4 => DamageClass.Class3
        // 5 => DamageClass.Class4
        // 6 => DamageClass.Class5
        classesPercentage = new double[6 + 1];
        UpdateClasses();
    }
    
    public static void SetNewMinimumPercentage(double p)
    {
        MinimumRingPercentageSize = p;
        UpdateClasses();
    }

    private static void UpdateClasses()
    {
        // Each class step adds the minimum's excess over 1. With 1.005 the step is 0.005, so index
        // 0 gives 1.005 and index 6 gives 1.035.
        var minimalDiameterPlus = MinimumRingPercentageSize - 1;

        for (var d = DamageClass.ClassNotSet; d <= DamageClass.Class5; d++)
        {
            var dd = (int)d;
            dd++;
            
            var p = MinimumRingPercentageSize + (dd * minimalDiameterPlus);
            classesPercentage[dd] = p;
        }
    }

    public static double GetRingDiameterForDamage(double pipeDiameter, DamageClass dmg)
    {
        // The table index is the class's integer value plus one, matching UpdateClasses. A 0.3
        // pipe at index 6 yields 0.3 * 1.035 = 0.3105.
        var d = (int)dmg;
        d++;
        return pipeDiameter * classesPercentage[d];
    }

    public static double GetRingDiamaterForCompletePipe(double pipeDiameter, DamageClass dmg)
    {
        var ret = 0.0;

        var method = 1;
        
        var ringDifference = MinimumRingPercentageSize - 1;
        
        switch (method)
        {
            case 1:
                // Half of the minimum's excess is added, so with 1.005 a 0.3 pipe gives 0.3 *
                // 1.0025 = 0.30075.
                ret = pipeDiameter * (1 + (ringDifference / 2));
                break;
            case 2:
                var d = (int)dmg;
                d++;
                ret = pipeDiameter * (classesPercentage[d] - ringDifference);
                break;
        }

        return ret;
    }
}
