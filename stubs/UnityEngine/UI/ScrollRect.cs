// Stand-in for the engine's UnityEngine.UI.ScrollRect: a scrolled list whose vertical scroll bar moves
// it; onValueChanged fires with the normalized position (y: 1 at the top, 0 at the bottom).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public Scrollbar verticalScrollbar;

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		void OnEnable()
		{
			if (verticalScrollbar) verticalScrollbar.onValueChanged.AddListener(OnScrollbarMoved);
		}

		void OnDisable()
		{
			if (verticalScrollbar) verticalScrollbar.onValueChanged.RemoveListener(OnScrollbarMoved);
		}

		void OnScrollbarMoved(float value) => onValueChanged.Invoke(new Vector2(0f, value));
	}
}
