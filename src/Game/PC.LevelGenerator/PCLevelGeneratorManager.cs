namespace PC.LevelGenerator
{
	/// <summary>
	/// The level generator that made the current map.
	/// </summary>
	public class PCLevelGeneratorManager : PCManagerWithState<PCLevelGeneratorManagerState>
	{
		public int CurrentBaseSeed => State.CurrentBaseSeed;
	}
}
