using PC.Extensions;
using PC.Logistics;
using PC.Quests;
using UnityEngine;
using VM;

namespace PC.GameEvents
{
	/// <summary>A game event that has happened (a story beat, a choice...): its header, its quest, and where workers answer it.</summary>
	public class PCGameEventInstance : VMAsset
	{
		public PCLogisticRequestProvider RequestProvider;
		[SerializeField] string HubHeaderKey;
		[field: SerializeField] public PCQuest Quest { get; private set; }

		/// <summary>The event's header as the events hub lists it.</summary>
		public string GetHubHeader() => HubHeaderKey.GetTranslationFromId();
	}
}
