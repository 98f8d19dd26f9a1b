using System;
using System.Collections.Generic;
using PC.Conditions;
using PC.GameEvents;

namespace PC.Effects
{
	/// <summary>An effect as a choice or a quest gives it: the kind and its values (ids, amounts).</summary>
	[Serializable]
	public class PCEffectDescription
	{
		public PCEffect Effect;
		public List<string> Values = new List<string>();

		public PCGameEventsLogEntry Execute(IConditionContext context) => Effect.Execute(this, context);
	}
}
