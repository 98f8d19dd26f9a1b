using System.Linq;
using PC.Laws;
using Zenject;

namespace PC.Conditions
{
	/// <summary>1 while the law whose id the description names first is in force, else 0.</summary>
	public class PCConditionCityHasLaw : PCCondition
	{
		[Inject] PCLawManager LawManager;

		public override int GetValue(PCConditionDescription description, IConditionContext context) =>
			LawManager.GetState().LawsById.TryGetValue(description.ValuesBeforeOperator.FirstOrDefault() ?? "", out var law) && law.IsLawInForce ? 1 : 0;
	}
}
