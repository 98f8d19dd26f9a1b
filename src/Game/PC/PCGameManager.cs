using System;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// The game's IGameManager: the game is ready to play once the scene has started.
	/// </summary>
	public class PCGameManager : MonoBehaviour, IGameManager
	{
		bool GameReadyToPlay;

		public event Action EventGameReadyToPlay;

		public bool IsGameReadyToPlay() => GameReadyToPlay;

		public void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener)
		{
			if (GameReadyToPlay)
			{
				EventGameReadyToPlay -= listener;
			}
		}

		void Start()
		{
			GameReadyToPlay = true;
			EventGameReadyToPlay?.Invoke();
		}
	}
}
