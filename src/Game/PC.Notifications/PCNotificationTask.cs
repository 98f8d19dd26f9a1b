namespace PC.Notifications
{
	/// <summary>Something the player has to see to, listed on the task list until it is done.</summary>
	public class PCNotificationTask : PCNotification
	{
	}
}
