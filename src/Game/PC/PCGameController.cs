namespace PC
{
	/// <summary>The game session's control; tells whether the game is being reloaded or quit.</summary>
	public class PCGameController
	{
		/// <summary>True while a reload or quit tears the scene down, when managers may already be gone.</summary>
		public static bool gameReloadingOrQuitting;
	}
}
