using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A resource's content asset: its table record, icon, text icon and summary category.</summary>
	public class PCResourceAsset : VMAsset<PCDataGameResourcesTuple>
	{
		public bool ShowInResourceSummaryView = true;
		/// <summary>The rich-text sprite tag that draws the icon inside a text.</summary>
		public string TextIcon;
		public Sprite Icon;
		public PCResourceUiCategoryAsset Category;
	}
}
