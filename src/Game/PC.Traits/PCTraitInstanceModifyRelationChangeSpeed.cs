using PC.Citizens;
using UnityEngine;

namespace PC.Traits
{
	/// <summary>A trait that speeds up or slows down the change of relations: of one tribe, or of all when it names none.</summary>
	public class PCTraitInstanceModifyRelationChangeSpeed : PCTraitInstance
	{
		[SerializeField] PCCitizenTribe Tribe;

		public PCCitizenTribe GetTribe() => Tribe;
	}
}
