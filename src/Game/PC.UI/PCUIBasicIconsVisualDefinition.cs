using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.UI
{
	/// <summary>The interface's basic icons: each phase of the day's, by the phase's id.</summary>
	public class PCUIBasicIconsVisualDefinition : VMSerializableScriptableObject
	{
		public Dictionary<string, Sprite> PhaseIconByPhaseNameDictionary = new Dictionary<string, Sprite>();
	}
}
