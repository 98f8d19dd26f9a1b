using UnityEngine;

namespace PC
{
	/// <summary>Something the player can build: a kind of building or of road.</summary>
	public interface IBuildableArchetype
	{
		string GetNameKey();

		Sprite GetIcon();

		/// <summary>The translated description.</summary>
		string GetDescription();

		PCResourceSet GetConstructionMaterials();
	}
}
