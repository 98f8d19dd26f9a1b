/*
 * Changes a tribe's unrest by the first value's id, reading the amount through the context (a
 * number or a named value), and logs the change.
 */
using PC.Citizens;
using PC.Conditions;
using PC.GameEvents;
using Zenject;

namespace PC.Effects
{
	/// <summary>Adds unrest to a tribe (values: its id, the amount; below 0 calms it).</summary>
	public class PCEffectTribeAddUnrest : PCEffect
	{
		[Inject] PCCitizenManager CitizenManager;

		public override PCGameEventsLogEntry Execute(PCEffectDescription description, IConditionContext context)
		{
			var tribe = CitizenManager.GetTribes().Find(found => found.GetId() == description.Values[0]);
			int amount = context.GetValue(description.Values[1]);
			tribe.TribeUnrest.ChangeUnrest(tribe, amount);
			// A rise is bad news. For example, 5 logs as Negative with "+5", while -3 logs as
			// Positive with "-3".
			return Log(amount > 0 ? PCGameEventsLogEntry.ELogType.Negative : PCGameEventsLogEntry.ELogType.Positive, tribe.GetName(),
				amount > 0 ? "+" + amount : amount.ToString(), context);
		}
	}
}
