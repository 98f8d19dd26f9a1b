using System.Linq;
using Zenject;

namespace PC.Conditions
{
	/// <summary>How much the city holds of the resource whose id the description names first.</summary>
	public class PCConditionCityHasResource : PCCondition
	{
		[Inject] PCResourceManager ResourceManager;

		public override int GetValue(PCConditionDescription description, IConditionContext context) =>
			ResourceManager.GetResourceAmount(description.ValuesBeforeOperator.FirstOrDefault());
	}
}
