using System.Collections.Generic;
using PC.Conditions;
using PC.Effects;
using UnityEngine;
using VM;

namespace PC.Quests
{
	/// <summary>A quest's content: its record, what fulfils it, what fails it, and what its success does.</summary>
	public class PCQuestAsset : VMAsset<PCDataQuestsTuple>
	{
		public List<PCConditionDescription> SuccessConditionDescriptions = new List<PCConditionDescription>();
		public List<PCConditionDescription> FailtureConditionDescriptions = new List<PCConditionDescription>();
		[SerializeField] List<PCEffectDescription> SuccessEffects = new List<PCEffectDescription>();

		public IReadOnlyList<PCEffectDescription> SuccessEffectsReadOnly => SuccessEffects;
	}
}
