using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A skill of the game, that tribes learn and level up to its highest level.</summary>
	public class PCCitizenSkill : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenSkillAsset Asset { get; private set; }
		[field: SerializeField] public int MaxLevel { get; private set; } = 3;

		public string GetId() => Asset.Data.ID;
	}
}
