using VM;

namespace PC.Conditions
{
	/// <summary>
	/// A kind of condition (the city has a building, a law in force, an amount of a resource): it
	/// measures a value, which a condition description compares with the value it requires.
	/// </summary>
	public abstract class PCCondition : VMAsset
	{
		/// <summary>How the measured value is compared with the required one.</summary>
		public enum EOperator
		{
			GreaterOrEqual,
			LessOrEqual,
			Equal,
			/// <summary>A count of at least the required value, which may go past it.</summary>
			CountGreaterOrEqual,
			/// <summary>A count not less than or equal to the required value: above it.</summary>
			CountNotLessOrEqual
		}

		/// <summary>The kind's name: its id.</summary>
		public string ConditionType => GetId();

		/// <summary>The value measured for the description, of what it names before its operator.</summary>
		public abstract int GetValue(PCConditionDescription description, IConditionContext context);
	}
}
