using System.Linq;
using PC.Conditions;
using PC.GameEvents;
using PC.TechTree;
using Zenject;

namespace PC.Effects
{
	/// <summary>Unlocks a tech-tree perk (values: its id), without its cost or requirements.</summary>
	public class PCEffectCityUnlockPerk : PCEffect
	{
		[Inject] PCTechTreeManager TechTreeManager;

		public override PCGameEventsLogEntry Execute(PCEffectDescription description, IConditionContext context)
		{
			var perk = TechTreeManager.GetPerkById(description.Values[0]);
			perk.TryUnlock(false, true, true);
			return Log(PCGameEventsLogEntry.ELogType.Positive, perk.GetName(), "", context);
		}

		/// <summary>Whether the perk unlocks a building that generates power.</summary>
		public bool IsUnlockElectricity(PCEffectDescription description) =>
			TechTreeManager.GetPerkById(description.Values[0]) is PCTechTreePerkUnlock unlock && unlock.GetFirstFromPosiblyManyBuildingToUnlock() is PCBuilding building
			&& building.Functions.Any(function => function.Type == PCDataBuildingsModesTuple.EFunctionType.PowerGeneration);
	}
}
