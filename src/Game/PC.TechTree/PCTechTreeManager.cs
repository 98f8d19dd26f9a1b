using Zenject;

namespace PC.TechTree
{
	/// <summary>The tech tree: its perks.</summary>
	public class PCTechTreeManager : PCManagerWithState<PCTechTreeManagerState>
	{
		[Inject] PCDefaults Defaults;
		[Inject] PCResourceManager ResourceManager;

		/// <summary>The resource the tech tree is paid in; none when the game has no such resource.</summary>
		public PCResource TryGetTechTreeCurrencyResource() => ResourceManager.GetResource(Defaults.TechTreeCurrencyID);

		public PCTechTreePerk GetPerkById(string id) => id != null && State.PerksById.TryGetValue(id, out var perk) ? perk : null;
	}
}
