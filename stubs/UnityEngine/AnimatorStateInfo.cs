// Stand-in for the engine's UnityEngine.AnimatorStateInfo: the state an animator layer is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string StateName;

		public AnimatorStateInfo(string stateName) => StateName = stateName;

		public bool IsName(string name) => StateName == name;
	}
}
