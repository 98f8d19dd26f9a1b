namespace PC.Logistics
{
	/// <summary>The kind of job a storage is looked up for.</summary>
	public enum ERequestConstrain
	{
		REQUEST_CONSTRUCTION,
		REQUEST_DERELICT,
		DeconstructBuilding
	}
}
