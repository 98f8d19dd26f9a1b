using UnityEngine;

namespace PC
{
	/// <summary>
	/// The game's default settings asset.
	/// </summary>
	public class PCDefaults : ScriptableObject
	{
		public PCCommonVisualDefinition CommonVisualDefinition = new PCCommonVisualDefinition();
	}
}
