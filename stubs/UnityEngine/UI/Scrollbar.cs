// Stand-in for the engine's UnityEngine.UI.Scrollbar: holds its value (0..1) and direction, and fires
// onValueChanged when the value moves.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : MonoBehaviour
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		public class ScrollEvent : UnityEvent<float>
		{
		}

		float Value;

		public Direction direction { get; set; }

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

		public float value
		{
			get => Value;
			set
			{
				float clamped = value < 0f ? 0f : value > 1f ? 1f : value;
				if (clamped == Value) return;
				Value = clamped;
				onValueChanged.Invoke(Value);
			}
		}
	}
}
