using System.Collections.Generic;
using System.Linq;
using PC.Actors;
using PC.Citizens;
using PC.Conditions;
using PC.Extensions;
using PC.Logistics;
using PC.Quests;
using UnityEngine;
using VM;
using Zenject;

namespace PC.GameEvents
{
	/// <summary>
	/// A game event that has happened (a story beat, a choice...): its content, the actor who speaks,
	/// the quest it starts or ends, the clan it finds or banishes, its named values, where workers
	/// answer it, and the choice made with what it did. A choice is made once: its conditions must
	/// hold and the city must have its resources and influence, which are paid, its effects run, and
	/// a starting quest begins (the end of an ended one is closed).
	/// </summary>
	public class PCGameEventInstance : VMAsset, IConditionContext
	{
		public PCLogisticRequestProvider RequestProvider;
		[field: SerializeField] public PCGameEventHubAsset HubAsset { get; private set; }
		[field: SerializeField] public PCQuest Quest { get; private set; }
		/// <summary>Making a choice starts the quest.</summary>
		public bool StartingQuest;
		[SerializeField] PCActorInstance Actor;
		public PCCitizenTribe NewClanDiscovered;
		public PCCitizenTribe BanishedClan;
		[SerializeField] Dictionary<string, string> Parameters = new Dictionary<string, string>();
		[SerializeField] PCGameEventChoiceAsset SelectedChoice;
		[SerializeField] List<PCGameEventsLogEntry> LastChoiceLogs = new List<PCGameEventsLogEntry>();

		[Inject] PCCitizenInfluenceManager InfluenceManager;
		[Inject] PCQuestManager QuestManager;

		/// <summary>The events' state this event is kept in; set by the events manager.</summary>
		public PCGameEventsManagerState RuntimeEventManager { get; internal set; }

		/// <summary>
		/// What each choice's texts, conditions and effects are read in: the event (its amounts are read
		/// in its quest, when it has one).
		/// </summary>
		public Dictionary<PCGameEventChoiceAsset, IConditionContext> ChoicesContext => HubAsset.ChoicesReadOnly.ToDictionary(choice => choice, choice => (IConditionContext)this);

		public Dictionary<string, string> GetContextParameters() => Parameters;

		/// <summary>The event's header as the events hub lists it.</summary>
		public string GetHubHeader() => HubAsset.Data.EventHeaderLocalizationKey.GetTranslationFromId(context: this);

		public string GetHubBody() => HubAsset.Data.BodyLocalizationKey.GetTranslationFromId(context: this);

		public PCQuest GetQuest() => Quest;

		public PCActorInstance GetAssignActor() => Actor;

		/// <summary>Whether the choice is offered: its potential conditions hold.</summary>
		public bool CheckChoicePotentialCondition(PCGameEventChoiceAsset choice) => choice.PotentialConditionDescriptionsReadOnly.All(condition => condition.IsFulfilled(this));

		/// <summary>The choice made and its effects' lines, one a line; null before a choice.</summary>
		public string GetLastChoiceWithEffectsLog() => SelectedChoice == null ? null
			: string.Join("\n", LastChoiceLogs.Select(log => log.ToString()).Prepend(SelectedChoice.Data.BodyLocalizationKey.GetTranslationFromId(context: this)));

		public List<PCGameEventsLogEntry> GetLastChoiceWithEffectsLogs() => LastChoiceLogs;

		public void SelectChoice(PCGameEventChoiceAsset choice)
		{
			var context = ChoicesContext[choice];
			// Amounts are read as the choice's view reads them: in the quest, when there is one.
			IConditionContext amountsContext = Quest ? Quest : this;
			var costs = choice.GetResourceAmountById(amountsContext);
			int influenceCost = choice.GetInfluenceAmountById(amountsContext);
			if (SelectedChoice != null || !choice.ConditionDescriptionsReadOnly.All(condition => condition.IsFulfilled(context))
				|| costs.Any(cost => cost.Key.GetResourceValue() < cost.Value) || InfluenceManager.Influence < influenceCost) return;
			foreach (var cost in costs)
			{
				cost.Key.SetResourceValue(cost.Key.GetResourceValue() - cost.Value);
			}
			InfluenceManager.ChangeInfluence(-influenceCost);
			SelectedChoice = choice;
			LastChoiceLogs = choice.EffectDescriptionsReadOnly.Select(effect => effect.Execute(context)).ToList();
			if (Quest && StartingQuest)
			{
				QuestManager.StartQuest(Quest);
			}
			else if (Quest)
			{
				QuestManager.CloseQuest(Quest);
			}
		}
	}
}
