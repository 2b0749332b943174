/*
 * Plain holder for the L, A and Theta values and two radii. Each radius can only be written
 * through its setter, which stores it together with a flag marking that radius as infinite.
 */
namespace FileConverter.Axis.Models;

internal class ClothoideParameters
{
	public double L { get; set; }
	public double A { get; set; }
	public double StartRadius { get; private set; }
	public double EndRadius { get; private set; }
	public bool IsStartRadiusInfinity { get; private set; }
	public bool IsEndRadiusInfiniti { get; private set; }
	public double Theta { get; set; }

	public void SetStartRadius(double radius, bool isInfinity = false)
	{
		IsStartRadiusInfinity = isInfinity;
		StartRadius = radius;
	}
	public void SetEndRadius(double radius, bool isInfinity = false)
	{
		IsEndRadiusInfiniti = isInfinity;
		EndRadius = radius;
	}
}
