// Stand-in for the VM framework's build data asset: the game's version and revision number.
using UnityEngine;

namespace VM.BuildData
{
	public class VMBuildData : ScriptableObject
	{
		public string Version;
		public int RevisionNumber;
	}
}
