using System;
using System.Collections.Generic;

namespace PC.Tokens
{
	/// <summary>The tokens an expedition carries, and per token whether its effect struck (true) or was cured (false).</summary>
	[Serializable]
	public class PCTokensController
	{
		public List<PCToken> Tokens = new List<PCToken>();
		public Dictionary<PCToken, bool> TokenExecutionState = new Dictionary<PCToken, bool>();

		public event Action EventNonSerializedTokensExecuted;

		public IEnumerable<PCToken> GetTokens() => Tokens;
	}
}
