// Stand-in for the VM framework's fixed tooltip: a tooltip component that a view shows in a fixed place.
using UnityEngine;

namespace VM
{
	public class VMFixedTooltip : MonoBehaviour
	{
	}
}
