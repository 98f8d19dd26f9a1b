using System.Collections.Generic;
using PC.Actors;
using PC.Conditions;
using PC.Laws;
using UnityEngine;
using VM;

namespace PC.Quests
{
	/// <summary>
	/// A quest: its content, the actor who gives it, the law it asks for, if any, the game ticks it
	/// must be done in (0 for no limit) and the named values its texts and amounts read.
	/// </summary>
	public class PCQuest : VMAsset, IConditionContext
	{
		public PCLaw RequestedLaw;
		[field: SerializeField] public PCQuestAsset Asset { get; private set; }
		public int TimeLimit;
		[SerializeField] PCActorInstance AssignedActor;
		[SerializeField] Dictionary<string, string> Parameters = new Dictionary<string, string>();

		public string Name => Asset.Data.Name;

		public bool IsPromiseQuest => Asset.Data.IsPromiseQuest;

		public bool IsTimed() => TimeLimit > 0;

		public PCActorInstance GetAssignActor() => AssignedActor;

		public string GetConditionDescriptionText(PCConditionDescription description) => description.GetLog(this);

		public Dictionary<string, string> GetContextParameters() => Parameters;
	}
}
