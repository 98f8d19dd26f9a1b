using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Tokens
{
	/// <summary>The tokens an expedition collected, and per token whether its effect struck (true) or was cured (false).</summary>
	[Serializable]
	public class PCTokensController
	{
		[SerializeField] List<PCToken> Tokens = new List<PCToken>();
		public Dictionary<PCToken, bool> TokenExecutionState = new Dictionary<PCToken, bool>();

		public event Action EventNonSerializedTokensExecuted;

		public IEnumerable<PCToken> GetTokens() => Tokens;
	}
}
