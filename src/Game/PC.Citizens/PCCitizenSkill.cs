using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A skill of the game, that tribes learn and level up.</summary>
	public class PCCitizenSkill : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenSkillAsset Asset { get; private set; }

		public string GetId() => Asset.Data.ID;
	}
}
