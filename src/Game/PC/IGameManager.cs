using System;

namespace PC
{
	/// <summary>
	/// The running game: tells the view models when the game is ready to play.
	/// </summary>
	public interface IGameManager
	{
		event Action EventGameReadyToPlay;

		bool IsGameReadyToPlay();

		/// <summary>
		/// Removes a ready-to-play listener once the event has been raised, so it runs only once.
		/// </summary>
		void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener);
	}
}
