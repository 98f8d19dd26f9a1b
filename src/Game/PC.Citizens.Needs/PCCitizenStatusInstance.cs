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

		public PCDataCitizenStatusesTuple.EProblemTier ProblemTier => Data.ProblemTier;

		public string LocalizedName => Data.NameKey.GetTranslationFromId();
	}
}
