// Stand-in for the VM framework's MVVMBindProperty: a view component that binds one property of a
// view model to a view; the player draws no views, so it holds nothing.
using UnityEngine;

namespace VM.MVVM
{
	public class MVVMBindProperty : MonoBehaviour
	{
	}
}
