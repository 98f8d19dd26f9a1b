namespace PC
{
	/// <summary>The game's interface: what it has the player placing now, which windows are open, and the structure whose panel is open.</summary>
	public interface IUIController
	{
		/// <summary>What the structures being placed cost; null while nothing is placed.</summary>
		PCResourceSet GetMaterialsForNewBuilds();

		/// <summary>Whether one of the game's windows is open (the save/load menu and the quest window aside).</summary>
		bool AnyWindowActive();

		bool SaveOrLoadMenuActive();

		bool QuestWindowActive();

		/// <summary>A structure's panel is open: the structure selected on the map.</summary>
		bool IsBuildingPanelActive(out PCStructureInstance structureInstance);
	}
}
