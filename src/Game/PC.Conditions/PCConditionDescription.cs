using System;
using System.Collections.Generic;

namespace PC.Conditions
{
	/// <summary>One condition as the game's tables write it: the values (ids) before its operator.</summary>
	[Serializable]
	public class PCConditionDescription
	{
		public List<string> ValuesBeforeOperator = new List<string>();
	}
}
