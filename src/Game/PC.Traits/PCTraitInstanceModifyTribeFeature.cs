using System.Collections.Generic;
using PC.Citizens;

namespace PC.Traits
{
	/// <summary>A trait that changes something of the tribes it affects, by its values, at its scale.</summary>
	public class PCTraitInstanceModifyTribeFeature : PCTraitInstance
	{
		public List<PCCitizenTribe> AffectedTribes = new List<PCCitizenTribe>();
		public PCDataTraitsTuple.EScale TraitScale;
		public List<int> IntValues = new List<int>();
		public List<float> FloatValues = new List<float>();
	}
}
