using System;

namespace PC.Traits.ReflectionComposition
{
	/// <summary>A trait that a perk or law is composed with: the trait in play it gives.</summary>
	[Serializable]
	public class PCComposedTrait
	{
		public PCTraitInstance Trait;
	}
}
