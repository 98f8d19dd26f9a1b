namespace PC
{
	/// <summary>The game's interface: what it has the player placing now, and which windows are open.</summary>
	public interface IUIController
	{
		/// <summary>What the structures being placed cost; null while nothing is placed.</summary>
		PCResourceSet GetMaterialsForNewBuilds();

		/// <summary>Whether one of the game's windows is open (the save/load menu and the quest window aside).</summary>
		bool AnyWindowActive();

		bool SaveOrLoadMenuActive();

		bool QuestWindowActive();
	}
}
