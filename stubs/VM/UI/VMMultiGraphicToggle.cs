// Stand-in for the VM framework's VMMultiGraphicToggle: a toggle that swaps several graphics with its
// state; here only the toggle itself.
using UnityEngine.UI;

namespace VM.UI
{
	public class VMMultiGraphicToggle : Toggle
	{
	}
}
