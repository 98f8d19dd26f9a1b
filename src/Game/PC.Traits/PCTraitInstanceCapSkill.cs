using System.Collections.Generic;
using PC.Citizens;

namespace PC.Traits
{
	/// <summary>A trait that caps the level of the skills it targets, for the tribes it affects.</summary>
	public class PCTraitInstanceCapSkill : PCTraitInstance
	{
		public List<PCCitizenTribe> AffectedTribes = new List<PCCitizenTribe>();
	}
}
