using System;
using System.Collections.Generic;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Notifications
{
	/// <summary>
	/// What the game tells the player: a text (its {[StackValue]} the number of times it was told while
	/// shown), an icon, how pressing it is, and the structure it is about, which it can jump to.
	/// </summary>
	public abstract class PCNotification : VMSerializableScriptableObject
	{
		[SerializeField] string TextKey;
		[field: SerializeField] public Sprite Icon { get; private set; }
		[field: SerializeField] public ENotificationPriorityLevel NotificationPriorityLevel { get; private set; }
		/// <summary>The structure it is about; none when it is about no place.</summary>
		[field: SerializeField] public PCStructureInstance Location { get; private set; }

		/// <summary>How many times it was told while it was shown.</summary>
		public int StackValue { get; private set; } = 1;

		/// <summary>What jumping to its location does; set by whoever tells it.</summary>
		public Action GoToLocationAction;

		public event Action<int> EventNotificationStackValueChanged;

		public string Text => TextKey.GetTranslationFromId(new Dictionary<string, string> { { "StackValue", StackValue.ToString() } });

		public void CallGoToLocationAction() => GoToLocationAction?.Invoke();

		/// <summary>Told again while shown: it counts once more.</summary>
		internal void Stack()
		{
			StackValue++;
			EventNotificationStackValueChanged?.Invoke(StackValue);
		}

		/// <summary>No longer shown: the next time it is told counts from one.</summary>
		internal void ResetStack() => StackValue = 1;
	}
}
