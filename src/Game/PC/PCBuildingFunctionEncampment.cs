namespace PC
{
	/// <summary>The first camp of the city, a scavenger camp that grows into a settlement.</summary>
	public class PCBuildingFunctionEncampment : PCBuildingFunctionScavengerCamp
	{
	}
}
