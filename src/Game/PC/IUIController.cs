namespace PC
{
	/// <summary>The game's interface: what it has the player placing now, and the structure whose panel is open.</summary>
	public interface IUIController
	{
		/// <summary>What the structures being placed cost; null while nothing is placed.</summary>
		PCResourceSet GetMaterialsForNewBuilds();

		/// <summary>A structure's panel is open: the structure selected on the map.</summary>
		bool IsBuildingPanelActive(out PCStructureInstance structureInstance);
	}
}
