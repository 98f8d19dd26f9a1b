using System;
using VM;

namespace PC.Core
{
	/// <summary>A game event asset with a kind of building or road as its argument (a construction started...).</summary>
	public class PCCoreEventIBuildableArchetypeParameter : VMSerializableScriptableObject
	{
		public event Action<IBuildableArchetype> Event;

		public void Invoke(IBuildableArchetype archetype) => Event?.Invoke(archetype);
	}
}
