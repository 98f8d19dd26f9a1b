using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC
{
	/// <summary>The portraits of people whose names are not known yet (expeditors to pick, strangers in a derelict).</summary>
	[Serializable]
	public class PCNoNameCitizensVisualDefinition
	{
		public List<Sprite> NoNameCitizensPortraitsList = new List<Sprite>();
	}
}
