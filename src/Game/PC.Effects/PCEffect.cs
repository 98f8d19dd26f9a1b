using System.Collections.Generic;
using PC.Conditions;
using PC.Extensions;
using PC.GameEvents;
using UnityEngine;
using VM;

namespace PC.Effects
{
	/// <summary>
	/// A kind of effect that a choice or a quest's end has (a resource gained, unrest added, a token, a
	/// perk unlocked); its id names it. Taking effect gives one log line: a header (none without a
	/// header key) and a text, where {[Name]} is what changed and {[Value]} by how much.
	/// </summary>
	public abstract class PCEffect : VMAsset
	{
		[SerializeField] string HeaderKey;
		[SerializeField] string LogKey;

		public string EffectId => GetId();

		/// <summary>Takes effect as the description says, in the context; returns its log line.</summary>
		public abstract PCGameEventsLogEntry Execute(PCEffectDescription description, IConditionContext context);

		protected PCGameEventsLogEntry Log(PCGameEventsLogEntry.ELogType type, string name, string value, IConditionContext context)
		{
			var parameters = new Dictionary<string, string> { { "Name", name }, { "Value", value } };
			return new PCGameEventsLogEntry
			{
				LogType = type,
				Header = string.IsNullOrEmpty(HeaderKey) ? "" : HeaderKey.GetTranslationFromId(parameters, context: context),
				Text = LogKey.GetTranslationFromId(parameters, context: context)
			};
		}
	}
}
