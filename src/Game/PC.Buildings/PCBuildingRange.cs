namespace PC.Buildings
{
	/// <summary>A building's ranges.</summary>
	public class PCBuildingRange
	{
		/// <summary>The range in tiles within which the building works.</summary>
		public struct RangeData
		{
			public int ActiveRange;
		}
	}
}
