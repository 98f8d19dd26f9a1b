namespace PC
{
	/// <summary>The game's interface: what it has the player placing now.</summary>
	public interface IUIController
	{
		/// <summary>What the structures being placed cost; null while nothing is placed.</summary>
		PCResourceSet GetMaterialsForNewBuilds();
	}
}
