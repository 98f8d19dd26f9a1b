using PC.Conditions;

namespace PC.Quests
{
	/// <summary>One condition of a quest under way, read in the quest's context: whether it holds, and its progress.</summary>
	public class PCQuestConditionInstance
	{
		public PCQuestConditionInstance(PCQuestInstance questInstance, PCConditionDescription conditionDescription, bool isSuccessCondition)
		{
			QuestInstance = questInstance;
			ConditionDescription = conditionDescription;
			IsSuccessCondition = isSuccessCondition;
		}

		public PCQuestInstance QuestInstance { get; }
		public PCConditionDescription ConditionDescription { get; }
		/// <summary>A condition that fulfils the quest; else one that fails it.</summary>
		public bool IsSuccessCondition { get; }

		public bool IsFulfilled() => ConditionDescription.IsFulfilled(QuestInstance.Quest);

		public int GetProgress() => ConditionDescription.GetValue(QuestInstance.Quest);

		public int GetRequiredValue() => ConditionDescription.GetRequiredValue(QuestInstance.Quest);

		public string GetLog() => ConditionDescription.GetLog(QuestInstance.Quest);
	}
}
