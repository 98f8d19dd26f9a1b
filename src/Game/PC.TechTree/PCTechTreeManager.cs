namespace PC.TechTree
{
	/// <summary>The tech tree: its perks, looked up by id.</summary>
	public class PCTechTreeManager : PCManagerWithState<PCTechTreeManagerState>
	{
		/// <summary>The perk of that id; null for an unknown or missing id.</summary>
		public PCTechTreePerk GetPerkById(string id) => id != null && State.PerksById.TryGetValue(id, out var perk) ? perk : null;
	}
}
