using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The categories of the resource summary, in their order.</summary>
	public class PCResourceUiCategoriesAsset : VMSerializableScriptableObject
	{
		[SerializeField] List<PCResourceUiCategoryAsset> Categories = new List<PCResourceUiCategoryAsset>();

		public List<PCResourceUiCategoryAsset> GetCategoriesAssets() => Categories;
	}
}
