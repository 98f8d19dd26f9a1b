using VM;

namespace PC.Laws
{
	/// <summary>A law: whether it is in force (established and not suspended) and what it costs a day.</summary>
	public class PCLaw : VMSerializableScriptableObject
	{
		public bool Established;
		public bool IsSuspended;
		public PCResourceSet ResourcesNeeded;
	}
}
