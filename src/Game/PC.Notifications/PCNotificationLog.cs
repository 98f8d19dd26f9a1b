using System;
using UnityEngine;

namespace PC.Notifications
{
	/// <summary>
	/// A notification on the HUD feed: its kind, and how long it stays on screen (seconds of real time)
	/// before it leaves, unless its timer is cancelled.
	/// </summary>
	public class PCNotificationLog : PCNotification
	{
		[field: SerializeField] public ENotificationType NotificationType { get; private set; }
		[SerializeField] float DisplayTime = 5f;

		PCCoroutineManager CoroutineManager;
		Coroutine DisplayCoroutine;

		/// <summary>Its time on screen is over.</summary>
		public event Action<PCNotificationLog> EventNotificationDisplayTimeEnded;

		/// <summary>Whether it is on screen now.</summary>
		public bool IsDisplayed { get; private set; }

		/// <summary>Goes on screen, its timer run by the coroutine manager.</summary>
		internal void Display(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			IsDisplayed = true;
			ResetNotificationDisplayCoroutine();
		}

		/// <summary>Told again while shown: it counts once more, and its display time starts again unless it is kept on screen.</summary>
		internal void StackOnDisplay()
		{
			Stack();
			if (DisplayCoroutine != null) ResetNotificationDisplayCoroutine();
		}

		/// <summary>It stays on screen until the timer is started again.</summary>
		public void CancelNotificationDisplayCoroutine()
		{
			CoroutineManager.CancelCoroutine(DisplayCoroutine);
			DisplayCoroutine = null;
		}

		/// <summary>Its full display time starts again.</summary>
		public void ResetNotificationDisplayCoroutine()
		{
			CancelNotificationDisplayCoroutine();
			DisplayCoroutine = CoroutineManager.DelayedCall(DisplayTime, EndDisplay, true);
		}

		/// <summary>Dropped from the feed before its time is over: it leaves the screen as at the end of its time.</summary>
		public void EndDisplayEarly()
		{
			CancelNotificationDisplayCoroutine();
			EndDisplay();
		}

		void EndDisplay()
		{
			DisplayCoroutine = null;
			IsDisplayed = false;
			ResetStack();
			EventNotificationDisplayTimeEnded?.Invoke(this);
		}
	}
}
