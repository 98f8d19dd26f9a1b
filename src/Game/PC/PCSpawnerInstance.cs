using VM;

namespace PC
{
	/// <summary>A place on the map where something grows back (deposits...).</summary>
	public abstract class PCSpawnerInstance : VMSerializableScriptableObject
	{
	}
}
