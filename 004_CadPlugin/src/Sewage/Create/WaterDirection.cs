namespace CadPlugin.Sewage.Create
{
	/// <summary>
	/// Which way a line is planned: downstream from the first shaft picked, or upstream from the
	/// last one (the one the water flows to).
	/// </summary>
	enum WaterDirection
	{
		Downstream,
		Upstream,
	}
}
