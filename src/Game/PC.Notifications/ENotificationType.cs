namespace PC.Notifications
{
	/// <summary>What a notification tells of; the feed lets some of them jump to where it happened.</summary>
	public enum ENotificationType
	{
		/// <summary>A notification of no particular kind.</summary>
		None,
		EnemyAwarenessValueChanged,
		EnemyAwarenessStateChanged,
		EnemyLostAwarenessOfPlayer,
		AutomaticDoorsOpened,
		AutomaticDoorsFailedToOpen,
		PitFellInto,
		ElevatorOpening,
		ElevatorOpened,
		ElevatorClosing,
		ElevatorClosed,
		EnemyDetectingNoise,
		EnemyDetectingUncoveredBodies,
		ThreatFocusTimeEnded,
		NpcStateThreatPartnerKoDUpdate,
		NpcStateThreatPartnerDeadUpdate,
		TeleportationUtilityUsed,
		StealthUtilityUsed,
		BreachUtilityUsed,
		MachineDestroyed,
		MachineHasStartedHacking,
		MachineHasFinishedHacking,
		OrderExecutionRemainingHoursInfo,
		ActionTargetChanged,
		OrderExecutionStarted,
		EnemySpottedPlayer,
		EnemyAlarmRaised,
		AlarmTriggered,
		CameraDetectedPlayer,
		DoorsLocked,
		DoorsUnlocked,
		ItemPickedUp,
		BodyHidden,
		NpcKnockedOut,
		NpcKilled,
		NpcStateThreatUpdate,
		TerminalHacked,
		DistractionUsed
	}
}
