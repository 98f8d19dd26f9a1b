using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A category of the tech tree: its table record, art and colour.</summary>
	public class PCTechTreeCategoryAsset : VMAsset<PCDataTechTreeCategoriesTuple>
	{
		[field: SerializeField] public Sprite Background { get; private set; }
		[field: SerializeField] public Sprite Foreground { get; private set; }
		[field: SerializeField] public Color CategoryColor { get; private set; } = Color.white;
	}
}
