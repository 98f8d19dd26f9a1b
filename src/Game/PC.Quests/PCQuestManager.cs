using System.Linq;
using UnityEngine;
using Zenject;

namespace PC.Quests
{
	/// <summary>
	/// The quests: it starts them and checks those under way every game tick. A quest fails when a
	/// failure condition holds or its time runs out, and succeeds when all its success conditions hold
	/// (one the player hands in waits for that); its success effects then run. An ended quest joins the
	/// succeeded or failed ones and stays among those under way until a choice closes its end event.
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
			instance.name = quest.name;
			instance.Begin(quest);
			instance.Manager = this;
			instance.ShowOnQuestToolbar = true;
			State.ActiveQuestInstances.Add(instance);
			return instance;
		}

		/// <summary>The quest's end was shown: an ended quest leaves those under way, a completed one as succeeded.</summary>
		public void CloseQuest(PCQuest quest)
		{
			var instance = State.ActiveQuestInstances.Find(found => found.Quest == quest && found.State != PCQuestInstance.EQuestInstanceState.InProgress);
			if (!instance) return;
			State.ActiveQuestInstances.Remove(instance);
			if (instance.State == PCQuestInstance.EQuestInstanceState.Completed) instance.State = PCQuestInstance.EQuestInstanceState.Succeeded;
		}

		void OnTick(int tick)
		{
			foreach (var quest in State.ActiveQuestInstances.Where(quest => quest.State == PCQuestInstance.EQuestInstanceState.InProgress).ToList())
			{
				quest.TimePassed++;
				if (quest.FailureConditions.Any(condition => condition.IsFulfilled()) || (quest.Quest.IsTimed() && quest.TimePassed >= quest.Quest.TimeLimit))
				{
					quest.State = PCQuestInstance.EQuestInstanceState.Failed;
					State.FailedQuestInstances.Add(quest);
				}
				else if (!quest.Quest.Asset.Data.PlayerFinalization && quest.SuccessConditions.All(condition => condition.IsFulfilled()))
				{
					SucceedQuest(quest);
				}
				quest.NotifyCheckPerformed();
			}
		}

		/// <summary>The quest succeeds: its success effects run, and their lines are its outcome.</summary>
		internal void SucceedQuest(PCQuestInstance quest)
		{
			quest.EffectLogs = quest.Quest.Asset.SuccessEffectsReadOnly.Select(effect => effect.Execute(quest.Quest)).ToList();
			quest.State = PCQuestInstance.EQuestInstanceState.Completed;
			State.SucceededQuestInstances.Add(quest);
		}
	}
}
