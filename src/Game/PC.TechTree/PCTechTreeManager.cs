using Zenject;

namespace PC.TechTree
{
	/// <summary>The tech tree: its categories, perk assets and perks, and the resource (research points) it is paid in.</summary>
	public class PCTechTreeManager : PCManagerWithState<PCTechTreeManagerState>
	{
		[Inject] PCResourceManager ResourceManager;
		[Inject] PCDefaults Defaults;

		public PCTechTreePerkAssetSet PerkSet = new PCTechTreePerkAssetSet();
		public PCTechTreeCategoryAssetSet TechTreeCategoriesSet = new PCTechTreeCategoryAssetSet();
		/// <summary>The perk of the radio tower, which is rebuilt from a derelict rather than built new.</summary>
		public PCTechTreePerkAsset RadioTowerPerk;

		public PCTechTreePerk GetPerkById(string id) => id != null && State.PerksById.TryGetValue(id, out var perk) ? perk : null;

		/// <summary>The research points: the resource of the defaults' tech-tree currency id; null when the city has none.</summary>
		public PCResource TryGetTechTreeCurrencyResource() => ResourceManager.GetResource(Defaults.TechTreeCurrencyID);
	}
}
