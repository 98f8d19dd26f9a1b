using Zenject;

namespace PC.Notifications
{
	/// <summary>
	/// Tells the player what happens: logs on the HUD feed (a log told again while shown stacks) and the
	/// tasks of the task list. Jumping to a notification's location focuses the camera on its structure.
	/// </summary>
	public class PCNotificationManager : PCManagerWithState<PCNotificationManagerState>
	{
		PCCoroutineManager CoroutineManager;
		PCCameraController CameraController;

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager, PCCameraController cameraController)
		{
			CoroutineManager = coroutineManager;
			CameraController = cameraController;
			foreach (var task in State.Tasks) SetGoToLocationAction(task);
		}

		/// <summary>Shows the log on the feed, or stacks it when it is shown already.</summary>
		public void AddNotificationLog(PCNotificationLog log)
		{
			SetGoToLocationAction(log);
			if (log.IsDisplayed)
			{
				log.StackOnDisplay();
				return;
			}
			log.Display(CoroutineManager);
			State.InvokeNotificationLogAdded(log);
		}

		/// <summary>Lists the task, or stacks it when it is listed already.</summary>
		public void AddTask(PCNotificationTask task)
		{
			SetGoToLocationAction(task);
			if (State.Tasks.Contains(task))
			{
				task.Stack();
				return;
			}
			State.Tasks.Add(task);
			State.InvokeTaskAdded(task);
		}

		/// <summary>The task is done: it leaves the list.</summary>
		public void RemoveTask(PCNotificationTask task)
		{
			if (!State.Tasks.Remove(task)) return;
			task.ResetStack();
			State.InvokeTaskRemoved(task);
		}

		void SetGoToLocationAction(PCNotification notification)
		{
			if (notification.Location) notification.GoToLocationAction = () => CameraController.FocusOn(notification.Location);
		}
	}
}
