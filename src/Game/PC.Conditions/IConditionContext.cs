using System.Collections.Generic;

namespace PC.Conditions
{
	/// <summary>
	/// What conditions, costs and texts are read in (an event, a quest), with its named values: a
	/// text's {[Name]} shows the value of that name, and an amount given as a name counts as its number.
	/// </summary>
	public interface IConditionContext
	{
		Dictionary<string, string> GetContextParameters();

		/// <summary>The number an amount stands for: itself, or the context's value of that name.</summary>
		int GetValue(string amount) => int.TryParse(amount, out int number) ? number : int.Parse(GetContextParameters()[amount]);
	}
}
