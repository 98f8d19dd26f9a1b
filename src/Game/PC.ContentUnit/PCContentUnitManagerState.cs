using System;
using System.Collections.Generic;
using PC.Extensions;

namespace PC.ContentUnit
{
	/// <summary>The content unit manager's state: the localisation key of each content id.</summary>
	[Serializable]
	public class PCContentUnitManagerState
	{
		public Dictionary<string, string> ContentKeysById = new Dictionary<string, string>();

		/// <summary>The translated content of that id; "" when the game has none of it.</summary>
		public string ContentForId(string id) => ContentKeysById.TryGetValue(id, out string key) ? key.GetTranslationFromId() : "";
	}
}
