// Stand-in for the engine's UnityEngine.UI.Slider: holds its value within minValue..maxValue and fires
// onValueChanged when it moves (not when set without notify).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : MonoBehaviour
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float Value;

		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get => Value;
			set
			{
				float clamped = value < minValue ? minValue : value > maxValue ? maxValue : value;
				if (clamped == Value) return;
				Value = clamped;
				onValueChanged.Invoke(Value);
			}
		}

		public void SetValueWithoutNotify(float value) => Value = value < minValue ? minValue : value > maxValue ? maxValue : value;
	}
}
