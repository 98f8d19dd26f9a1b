using System;
using System.Collections.Generic;
using System.Linq;
using PC.Actors;
using PC.GameEvents;
using UnityEngine;
using VM;

namespace PC.Quests
{
	/// <summary>
	/// A quest under way or ended: its state, the game ticks passed, whether the toolbar shows it, its
	/// conditions, and what its success did. The quest manager checks it every tick.
	/// </summary>
	public class PCQuestInstance : VMSerializableScriptableObject
	{
		public enum EQuestInstanceState
		{
			InProgress,
			/// <summary>Just succeeded: its end is being shown.</summary>
			Completed,
			/// <summary>Succeeded, its end shown.</summary>
			Succeeded,
			Failed
		}

		[field: SerializeField] public PCQuest Quest { get; private set; }
		[field: SerializeField] public EQuestInstanceState State { get; internal set; }
		public int TimePassed;
		public bool ShowOnQuestToolbar;
		public bool IsSelectedInQuestWindow;
		public List<PCGameEventsLogEntry> EffectLogs = new List<PCGameEventsLogEntry>();

		List<PCQuestConditionInstance> Success = new List<PCQuestConditionInstance>();
		List<PCQuestConditionInstance> Failure = new List<PCQuestConditionInstance>();

		/// <summary>After each check of the quest.</summary>
		public event Action<PCQuestInstance> EventNonSerializedCheckPerformed;

		/// <summary>The manager that checks it; set by the manager.</summary>
		internal PCQuestManager Manager { get; set; }

		public IReadOnlyList<PCQuestConditionInstance> SuccessConditions => Success;
		public IReadOnlyList<PCQuestConditionInstance> FailureConditions => Failure;

		/// <summary>A quest the player hands in, under way, with all its success conditions holding.</summary>
		public bool CanManuallyReturnQuest => Quest.Asset.Data.PlayerFinalization && State == EQuestInstanceState.InProgress && Success.All(condition => condition.IsFulfilled());

		void OnEnable()
		{
			if (Quest) Begin(Quest);
		}

		/// <summary>Takes the quest's conditions.</summary>
		internal void Begin(PCQuest quest)
		{
			Quest = quest;
			Success = quest.Asset.SuccessConditionDescriptions.Select(description => new PCQuestConditionInstance(this, description, true)).ToList();
			Failure = quest.Asset.FailtureConditionDescriptions.Select(description => new PCQuestConditionInstance(this, description, false)).ToList();
		}

		public PCActorInstance GetAssignActor() => Quest.GetAssignActor();

		/// <summary>Hands in a fulfilled quest that waits for the player.</summary>
		public void ReturnQuestManually()
		{
			if (CanManuallyReturnQuest) Manager.SucceedQuest(this);
		}

		internal void NotifyCheckPerformed() => EventNonSerializedCheckPerformed?.Invoke(this);
	}
}
