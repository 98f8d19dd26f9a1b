using System.Collections.Generic;
using System.Linq;
using PC.Conditions;
using PC.Effects;
using UnityEngine;
using VM;

namespace PC.GameEvents
{
	/// <summary>
	/// A choice of a game event: its text, when it is offered (potential conditions), what it asks
	/// (conditions, shown under it), what it costs in resources and influence, and its effects.
	/// Amounts are numbers or names of the context's values.
	/// </summary>
	public class PCGameEventChoiceAsset : VMAsset<PCDataGameEventChoicesTuple>
	{
		[SerializeField] List<PCConditionDescription> PotentialConditionDescriptions = new List<PCConditionDescription>();
		[SerializeField] List<PCConditionDescription> ConditionDescriptions = new List<PCConditionDescription>();
		[SerializeField] List<PCEffectDescription> EffectDescriptions = new List<PCEffectDescription>();
		[SerializeField] Dictionary<PCResource, string> ResourceCost = new Dictionary<PCResource, string>();
		[SerializeField] string InfluenceCost = "0";

		public IReadOnlyList<PCConditionDescription> PotentialConditionDescriptionsReadOnly => PotentialConditionDescriptions;
		public IReadOnlyList<PCConditionDescription> ConditionDescriptionsReadOnly => ConditionDescriptions;
		public IReadOnlyList<PCEffectDescription> EffectDescriptionsReadOnly => EffectDescriptions;

		public Dictionary<PCResource, int> GetResourceAmountById(IConditionContext context) => ResourceCost.ToDictionary(cost => cost.Key, cost => context.GetValue(cost.Value));

		public int GetInfluenceAmountById(IConditionContext context) => context.GetValue(InfluenceCost);
	}
}
