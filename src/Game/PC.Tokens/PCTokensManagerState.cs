using System;
using System.Collections.Generic;

namespace PC.Tokens
{
	/// <summary>The tokens manager's state: every token by its id, and the tokens the city has been given.</summary>
	[Serializable]
	public class PCTokensManagerState
	{
		public Dictionary<string, PCToken> TokenByID = new Dictionary<string, PCToken>();
		public List<PCToken> CollectedTokens = new List<PCToken>();
	}
}
