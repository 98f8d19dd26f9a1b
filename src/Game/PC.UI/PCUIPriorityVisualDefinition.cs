using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.UI
{
	/// <summary>The icons of job priorities: one a level, the top priority's and the plain one.</summary>
	public class PCUIPriorityVisualDefinition : VMSerializableScriptableObject
	{
		[SerializeField] List<Sprite> LevelIcons = new List<Sprite>();
		public Sprite VeryHighPriority;
		public Sprite DefaultPriority;

		/// <summary>The icon of the level; none for a level without one.</summary>
		public Sprite GetIcon(int level) => level >= 0 && level < LevelIcons.Count ? LevelIcons[level] : null;
	}
}
