/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

namespace PC.UI.MVVM
{
	public class PCUITribeView : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
