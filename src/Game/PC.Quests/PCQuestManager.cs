using System.Linq;
using UnityEngine;
using Zenject;

namespace PC.Quests
{
	/// <summary>
	/// The quests: it starts them and checks those under way every game tick. A quest fails when a
	/// failure condition holds or its time runs out; when all its success conditions hold, it succeeds
	/// (its success effects run) or, if the player hands it in, waits as completed.
	/// </summary>
	public class PCQuestManager : PCManagerWithState<PCQuestManagerState>
	{
		[Inject]
		void Initialize(PCTimeManager timeManager)
		{
			State.ActiveQuestInstances.ForEach(quest => quest.Manager = this);
			timeManager.AddStateTimeMilestoneProgressUpdatedListener(OnTick);
		}

		public PCQuestInstance StartQuest(PCQuest quest)
		{
			var instance = ScriptableObject.CreateInstance<PCQuestInstance>();
			instance.Begin(quest);
			instance.Manager = this;
			instance.ShowOnQuestToolbar = true;
			State.ActiveQuestInstances.Add(instance);
			return instance;
		}

		void OnTick(int tick)
		{
			foreach (var quest in State.ActiveQuestInstances.ToList())
			{
				quest.TimePassed++;
				Check(quest);
			}
		}

		void Check(PCQuestInstance quest)
		{
			if (quest.FailureConditions.Any(condition => condition.IsFulfilled()) || (quest.Quest.IsTimed() && quest.TimePassed >= quest.Quest.TimeLimit))
			{
				End(quest, PCQuestInstance.EQuestInstanceState.Failed);
			}
			else if (quest.SuccessConditions.All(condition => condition.IsFulfilled()))
			{
				if (quest.Quest.Asset.Data.PlayerFinalization) quest.State = PCQuestInstance.EQuestInstanceState.Completed;
				else SucceedQuest(quest);
			}
			else
			{
				quest.State = PCQuestInstance.EQuestInstanceState.InProgress;
			}
			quest.NotifyCheckPerformed();
		}

		/// <summary>The quest succeeds: its success effects run, and their lines are its outcome.</summary>
		internal void SucceedQuest(PCQuestInstance quest)
		{
			quest.EffectLogs = quest.Quest.Asset.SuccessEffectsReadOnly.Select(effect => effect.Execute(quest.Quest)).ToList();
			End(quest, PCQuestInstance.EQuestInstanceState.Succeeded);
		}

		void End(PCQuestInstance quest, PCQuestInstance.EQuestInstanceState state)
		{
			quest.State = state;
			State.ActiveQuestInstances.Remove(quest);
			(state == PCQuestInstance.EQuestInstanceState.Succeeded ? State.SucceededQuestInstances : State.FailedQuestInstances).Add(quest);
		}
	}
}
