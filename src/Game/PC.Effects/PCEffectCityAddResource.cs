using PC.Conditions;
using PC.GameEvents;
using Zenject;

namespace PC.Effects
{
	/// <summary>Adds to the city's stock of a resource (values: its id, the amount; below 0 takes away).</summary>
	public class PCEffectCityAddResource : PCEffect
	{
		[Inject] PCResourceManager ResourceManager;

		public override PCGameEventsLogEntry Execute(PCEffectDescription description, IConditionContext context)
		{
			var resource = ResourceManager.GetResource(description.Values[0]);
			int amount = context.GetValue(description.Values[1]);
			resource.SetResourceValue(resource.GetResourceValue() + amount);
			return Log(amount < 0 ? PCGameEventsLogEntry.ELogType.Negative : PCGameEventsLogEntry.ELogType.Positive, resource.GetName,
				amount < 0 ? amount.ToString() : "+" + amount, context);
		}
	}
}
