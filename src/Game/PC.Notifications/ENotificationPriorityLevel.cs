namespace PC.Notifications
{
	/// <summary>
	/// How pressing a notification is: a task is normal, important or urgent; a log on the feed is
	/// alarming or critical when it isn't plain.
	/// </summary>
	public enum ENotificationPriorityLevel
	{
		normal,
		important,
		urgent,
		Alarming,
		Critical
	}
}
