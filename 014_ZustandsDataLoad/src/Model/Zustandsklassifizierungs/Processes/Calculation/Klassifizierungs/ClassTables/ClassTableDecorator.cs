/*
 * Wraps another class table and passes its description and image through. CalculateClass first
 * sets the inner table's Area to the shaft's Bereich, or null for a non-shaft damage, then
 * delegates. When the class is below 1 it clears the damage's flag for the tested feature, so
 * BewertungManager gives that feature 0 points.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
	class ClassTableDecorator : BaseClassTable
	{
		public BaseClassTable ClassTable { get; private set; }

		public ClassTableDecorator(BaseClassTable obj)
		{
			ClassTable = obj;
		}

		public override string GetDescription()
		{
			return ClassTable.GetDescription();
		}
		public override Image GetImage()
		{
			return ClassTable.GetImage();
		}

		public override int CalculateClass(Damage d, FeatureTested f)
		{
			ClassTable.Area = (d as DamageShaft)?.Bereich;
			int cl = ClassTable.CalculateClass(d, f);
			if (cl < 1)
			{
				switch (f)
				{
					case FeatureTested.Dichtheit: d.Dichtheit = false; break;
					case FeatureTested.Standsicherheit: d.Standsicherheit = false; break;
					case FeatureTested.Betriebssicherheit: d.Betriebssicherheit = false; break;
				}
			}
			return cl;
		}
	}

}
