// Stand-in for an I2 Localization language source asset: the terms of the game's language, which
// LocalizationManager reads while the asset is enabled.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public class LanguageSourceAsset : ScriptableObject
	{
		public Dictionary<string, string> Terms = new Dictionary<string, string>();

		void OnEnable() => LocalizationManager.Sources.Add(this);

		void OnDisable() => LocalizationManager.Sources.Remove(this);
	}
}
