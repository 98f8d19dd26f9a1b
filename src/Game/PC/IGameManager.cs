using System;
using PC.Statistics;

namespace PC
{
	/// <summary>
	/// The running game: tells the view models when the game is ready to play, and saves and loads it.
	/// </summary>
	public interface IGameManager
	{
		event Action EventGameReadyToPlay;

		/// <summary>Raised when a save starts, before anything is written.</summary>
		event Action EventBeforeGameSaved;

		/// <summary>Raised once a save's file is written.</summary>
		event Action EventAfterGameSaveCompleted;

		bool IsGameReadyToPlay();

		/// <summary>
		/// Removes a ready-to-play listener once the event has been raised, so it runs only once.
		/// </summary>
		void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener);

		/// <summary>Whether a save may start now.</summary>
		bool CanSave(bool isAutoSave);

		bool IsSaveExist(string saveName);

		/// <summary>Starts saving the game under that name (a file of the saves folder), replacing a save of that name.</summary>
		void Save(string saveName, bool isAutoSave);

		/// <summary>Replaces the running game's state with the save's.</summary>
		void Load(string saveName);

		/// <summary>The run's statistics.</summary>
		PCStatisticsManager StatisticsManager();
	}
}
