using System;

namespace PC.LevelGenerator
{
	/// <summary>
	/// The state of the level generator: the base seed that the current map was made from.
	/// </summary>
	[Serializable]
	public class PCLevelGeneratorManagerState
	{
		public int CurrentBaseSeed;
	}
}
