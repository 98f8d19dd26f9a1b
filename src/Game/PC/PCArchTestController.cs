using UnityEngine;

namespace PC
{
	/// <summary>The developers' test controller, present only in their test scenes: it can build at once.</summary>
	public class PCArchTestController : MonoBehaviour
	{
		public static PCArchTestController Instance { get; private set; }

		public bool InstantBuilding;

		void Awake()
		{
			Instance = this;
		}
	}
}
