namespace PC
{
	/// <summary>Work that runs in a production cycle (a construction, a deconstruction).</summary>
	public interface IProductionClient
	{
		PCProductionCycle GetProductionCycle();
	}
}
