// Stand-in for the engine's UnityEngine.UI.InputField: a text box; onEndEdit fires with its text when
// the player ends editing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour, IPointerClickHandler
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
	}
}
