using System.Linq;
using Zenject;

namespace PC.Conditions
{
	/// <summary>How many buildings stand of the kind whose id the description names first.</summary>
	public class PCConditionCityHasBuilding : PCCondition
	{
		[Inject] PCBuildingManager BuildingManager;

		public override int GetValue(PCConditionDescription description, IConditionContext context) =>
			BuildingManager.GetState().BuildingById.TryGetValue(description.ValuesBeforeOperator.FirstOrDefault() ?? "", out var building) ? building.BuildingInstances.Count : 0;
	}
}
