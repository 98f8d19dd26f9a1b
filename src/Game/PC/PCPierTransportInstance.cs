using System;
using VM;

namespace PC
{
	/// <summary>The ferry of a transfer, on its way between two piers.</summary>
	public class PCPierTransportInstance : VMSerializableScriptableObject
	{
		/// <summary>Where the ferry is.</summary>
		[Serializable]
		public class PositionManager
		{
			public PositionChangeCommand PositionChangeCommand = new PositionChangeCommand();
		}

		/// <summary>The ferry's journey, a step a game tick; tells each step.</summary>
		[Serializable]
		public class PositionChangeCommand
		{
			public int Steps = 20;
			public int CurrentStep;

			public event Action<int, int> EventProgress;

			public bool IsFinished => CurrentStep >= Steps;

			public float GetProgress() => Steps > 0 ? (float)CurrentStep / Steps : 1f;

			public void Advance()
			{
				if (IsFinished) return;
				CurrentStep++;
				EventProgress?.Invoke(CurrentStep, Steps);
			}
		}

		public PositionManager Position = new PositionManager();

		public PositionManager ProvidePositionManager => Position;
	}
}
