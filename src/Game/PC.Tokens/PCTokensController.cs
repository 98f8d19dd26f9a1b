using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Tokens
{
	/// <summary>The tokens an expedition collected.</summary>
	[Serializable]
	public class PCTokensController
	{
		[SerializeField] List<PCToken> Tokens = new List<PCToken>();

		public IEnumerable<PCToken> GetTokens() => Tokens;
	}
}
