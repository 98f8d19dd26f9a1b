using UnityEngine;
using VM;

namespace PC
{
	/// <summary>One run of a production: whether it runs and how far it got, 1 when done.</summary>
	public class PCProductionCycle : VMSerializableScriptableObject
	{
		[SerializeField] float Progress;
		[SerializeField] bool Running;

		public bool IsRunning() => Running;

		public float GetProgress() => Progress;

		public void StartCycle()
		{
			Running = true;
			Progress = 0;
		}

		public void Advance(float delta) => Progress = Mathf.Min(1f, Progress + delta);

		public void StopCycle() => Running = false;
	}
}
