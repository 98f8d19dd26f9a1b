using System;
using System.Collections.Generic;
using PC.Extensions;
using UnityEngine;

namespace PC.Conditions
{
	/// <summary>
	/// A condition as a quest or a choice asks it: what it measures (the values before the operator),
	/// how it compares, the value it requires, its text and icon.
	/// </summary>
	[Serializable]
	public class PCConditionDescription
	{
		/// <summary>The condition's id within its quest.</summary>
		public string Id;
		public PCCondition Condition;
		public PCCondition.EOperator Operator;
		public List<string> ValuesBeforeOperator = new List<string>();
		/// <summary>The value required: a number, or the name of a value of the context.</summary>
		public string ValueAfterOperator = "1";
		/// <summary>Its text; {[Current]} shows the value measured, {[Value]} the one required.</summary>
		[SerializeField] string LogKey;
		[SerializeField] Sprite Icon;

		public Sprite GetIcon() => Icon;

		public int GetValue(IConditionContext context) => Condition.GetValue(this, context);

		public int GetRequiredValue(IConditionContext context) => context.GetValue(ValueAfterOperator);

		public bool IsFulfilled(IConditionContext context)
		{
			int value = GetValue(context);
			int required = GetRequiredValue(context);
			return Operator switch
			{
				PCCondition.EOperator.LessOrEqual => value <= required,
				PCCondition.EOperator.Equal => value == required,
				PCCondition.EOperator.CountNotLessOrEqual => value > required,
				_ => value >= required
			};
		}

		public string GetLog(IConditionContext context) => LogKey.GetTranslationFromId(new Dictionary<string, string>
		{
			{ "Current", GetValue(context).ToString() },
			{ "Value", GetRequiredValue(context).ToString() }
		}, context: context);
	}
}
