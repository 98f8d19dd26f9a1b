namespace PC.TechTree
{
	/// <summary>The tech tree: its perks.</summary>
	public class PCTechTreeManager : PCManagerWithState<PCTechTreeManagerState>
	{
		public PCTechTreePerk GetPerkById(string id) => id != null && State.PerksById.TryGetValue(id, out var perk) ? perk : null;
	}
}
