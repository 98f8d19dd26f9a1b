using System;
using System.Collections.Generic;

namespace PC.Notifications
{
	/// <summary>The notification manager's state: the tasks open now; tells when a log is shown and a task comes or goes.</summary>
	[Serializable]
	public class PCNotificationManagerState
	{
		public List<PCNotificationTask> Tasks = new List<PCNotificationTask>();

		public event Action<PCNotificationLog> EventNotificationLogAdded;
		public event Action<PCNotificationTask> EventTaskAdded;
		public event Action<PCNotificationTask> EventTaskRemoved;

		public List<PCNotificationTask> GetCurrentTasks() => Tasks;

		internal void InvokeNotificationLogAdded(PCNotificationLog log) => EventNotificationLogAdded?.Invoke(log);

		internal void InvokeTaskAdded(PCNotificationTask task) => EventTaskAdded?.Invoke(task);

		internal void InvokeTaskRemoved(PCNotificationTask task) => EventTaskRemoved?.Invoke(task);
	}
}
