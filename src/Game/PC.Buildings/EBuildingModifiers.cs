namespace PC.Buildings
{
	/// <summary>The values of a building that traits change.</summary>
	public enum EBuildingModifiers
	{
		BUILDINGCAPACITYMODIFIER
	}
}
