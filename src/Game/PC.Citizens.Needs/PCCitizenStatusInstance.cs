using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens.Needs
{
	/// <summary>A status that citizens can have (thirsty, sick...): its table record and its category.</summary>
	public class PCCitizenStatusInstance : VMAsset<PCDataCitizenStatusesTuple>
	{
		[SerializeField] PCCitizenStatusCategoryAsset Category;

		public PCCitizenStatusCategoryAsset CategoryAsset => Category;

		/// <summary>The status's content asset: the status holds its own record.</summary>
		public PCCitizenStatusInstance Asset => this;

		public PCDataCitizenStatusesTuple.EProblemTier ProblemTier => Data.ProblemTier;

		public string NameKey => Data.NameKey;

		public string LocalizedName => Data.NameKey.GetTranslationFromId();

		/// <summary>A status that a relation level gives, named after the tribes at that level.</summary>
		public bool IsRelationshipStatus => Data.IsRelationshipStatus;

		/// <summary>A status that holds for a whole tribe rather than for some of its citizens.</summary>
		public bool IsTribeWide => Data.IsTribeWide;
	}
}
