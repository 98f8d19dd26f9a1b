using System;
using System.Collections.Generic;
using PC.TechTree;
using PC.Traits.ReflectionComposition;

namespace PC.Traits
{
	/// <summary>The traits that content gives: per tech-tree perk, the traits it is composed with.</summary>
	[Serializable]
	public class PCTraitsHolder
	{
		public Dictionary<PCTechTreePerk, List<PCComposedTrait>> PerksTraits = new Dictionary<PCTechTreePerk, List<PCComposedTrait>>();
	}
}
