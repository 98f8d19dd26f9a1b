// Stand-in for the engine's UnityEngine.UI.ToggleGroup: the toggles under it, of which the first that
// is on is the active one.
using System.Linq;

namespace UnityEngine.UI
{
	public class ToggleGroup : MonoBehaviour
	{
		public Toggle GetFirstActiveToggle() => GetComponentsInChildren<Toggle>().FirstOrDefault(toggle => toggle.isOn);
	}
}
